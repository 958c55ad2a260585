/*
 * Loads a document from a URI through a storage provider, or takes inline text, and feeds it to a
 * JSON processor that hands rows back to ColumnFeedOperation.WriteRows through its callback.
 * ColumnFeedOperation configures Processor and then calls the inherited ProcessRequest, which
 * resolves the location, builds connection settings, downloads, closes the provider, and rethrows
 * any error parked in PendingException. When parsing is requested but there is no processor, an
 * OutputSizeWriter counts incoming characters and calls Complete after 4096, which ends the
 * download. The DOM operations share a static, locked registry in DomHandleManager that maps
 * numeric handle strings to open readers. Handles opened by DomOpenOperation stay registered until
 * ReleaseHandle is called.
 */
using System;

using EvdeFen.Sql;
using RSSBus;

namespace SharePointConnector
{
	#region HttpOperationBase.cs
	/// <summary>
	/// Base for operations that download and stream a document. WriteText and FinishProcessing
	/// store RSBExceptions in PendingException rather than throwing them, so callers must check
	/// that field after ProcessRequest.
	/// </summary>
	internal class HttpOperationBase
	{
		#region Member Variables

		/// <summary>
		/// Assigned only for Http and Https locations; for other kinds it stays null, which is why
		/// WriteRows checks it before reading headers.
		/// </summary>
		internal HeaderCollector ResponseHeaders;

		/// <summary>
		/// Provider created in ProcessRequest for one request; Complete flushes it and Finalize
		/// closes it.
		/// </summary>
		protected internal IFileStore Responder = null;

		/// <summary>
		/// When null, ProcessRequest attaches no result checker and WriteText ignores its text.
		/// </summary>
		protected internal ErrorReporter Processor;

		/// <summary>
		/// Created only when Processor is set. WaitForAsyncProtocolCompletion asks it for an error
		/// reported by the result-code check.
		/// </summary>
		private ResultChecker m_jsonExceptionCatcher;

		/// <summary>
		/// Later assignments overwrite earlier ones. ProcessRequest rethrows it from its finally
		/// block, and ColumnFeedOperation.Exec checks it again because the text path does not throw
		/// it.
		/// </summary>
		protected internal RSSBus.RSBException PendingException = null;

		/// <summary>
		/// Set by Complete. After that, an exception raised by the aborted download is swallowed in
		/// ProcessRequest, and later Complete calls return at once.
		/// </summary>
		private bool bFinalized = false;
		#endregion

		/// <summary>
		/// Chooses one of two paths. A non-empty uri goes through download; otherwise text is
		/// parsed directly. On the download path, the Responder is always closed before any error
		/// leaves this method.
		/// </summary>
		protected internal void ProcessRequest(RSSBus.RSBContext rsbContext)
		{
			// The same connection object is passed to storage detection, API key transformation
			// and connection configuration below.
			IDataConnection connection = (IDataConnection) rsbContext.GetObject("connection");

			string fileLocation = rsbContext.GetInput("filelocation");
			string uri = rsbContext.GetInput("uri");
			string text = rsbContext.GetInput("text");
			bool ignoreContentType = rsbContext.GetInput("ignorecontenttype").TryToBool(false);
			// noParse is true only when parsedata resolves to false; true is the fallback passed
			// to TryToBool.
			bool noParse = ! rsbContext.GetInput("parsedata").TryToBool(true);

			// When both uri and text are given, uri wins and text is ignored.
			if (uri.IsStringEmpty() && text.IsStringEmpty())
			{
				throw new AzureConfigException("The uri or text attribute must be specified.");
			}

			if (!uri.IsStringEmpty())
			{
				// Records whether the catch block ran, so the finally block does not replace an
				// exception already propagating with PendingException.
				bool exception = false;
				try
				{
					// Unknown kinds are rejected. File kinds have uri rebuilt from fileLocation
					// plus the path part of the given uri.
					EntryKind uriKind = ConnectionStringParser.DetectStorageType(uri, connection);
					if (uriKind == EntryKind.Unknown)
					{
						throw new AzureConfigException("Could not resolve URI " + uri + ", check that a file exists there");
					}
					else if (uriKind == EntryKind.File)
					{
						uri = StringUtil.CombinePath(fileLocation, StringUtil.GetPath(uri));
					}

					// Copies the caller's attributes into a fresh item and then overrides URI, so
					// the settings built below see the resolved location.
					RSSBus.RSBItem inputItem = rsbContext.CreateItem();
					rsbContext.GetInputItem().CopyAttributesTo(inputItem, false); // just pass on the input attributes as is
					inputItem.SetAttr("URI", uri);

					TableLookup.TransformApiKey(inputItem, connection);

					PathResolver.ConfigureConnection(rsbContext, inputItem, connection);
					ConnectionSettings settings = new ConnectionSettings(rsbContext, inputItem);
					if (Processor != null)
					{
						// Copies the three result-code attributes under the names ResultChecker
						// reads. They must be added before the checker is constructed from
						// inputItem.
						inputItem.AppendAttr("errorcodepath", inputItem.GetAttr("resultcodexpath"));
						inputItem.AppendAttr("successcodepath", inputItem.GetAttr("resultsuccesscode"));
						inputItem.AppendAttr("errormessagepath", inputItem.GetAttr("errormsgxpath"));

						m_jsonExceptionCatcher = new ResultChecker(inputItem);
						Processor.AddHandler(m_jsonExceptionCatcher);
						// The Processor itself becomes the settings handler, so downloaded data
						// flows into it. The checker only watches from inside it.
						settings.SetHandler(Processor);
					}
					// Without a JSON processor only the amount of incoming data is tracked
					else if (!noParse)
					{
						// When noParse is true and there is no Processor, neither branch runs and
						// no handler is attached.
						settings.SetHandler(new OutputSizeWriter(this));
					}

					if (uriKind == EntryKind.Http || uriKind == EntryKind.Https)
					{
						// Using a HeaderCollector lets the response Content-Type reach the
						// Processor and keeps the headers for WriteRows; non-HTTP kinds use the
						// plain Create.
						ResponseHeaders = new HeaderCollector(settings, Processor);
						ResponseHeaders.SetIgnoreContentType(ignoreContentType);
						Responder = StorageFactory.GetInstance().CreateProvider(settings, ResponseHeaders);
					}
					else
					{
						Responder = StorageFactory.GetInstance().Create(settings);
					}

					RemoteFileInfo file = new RemoteFileInfo(settings.GetStorageType(), settings.GetRemotePath());
					Responder.Download(file);
					// Runs after Download returns, so a result-code failure recorded by the
					// checker is thrown here when nothing is pending yet.
					WaitForAsyncProtocolCompletion();
				}
				catch (Exception ex)
				{
					exception = true;
					// An exception after Complete is the expected end of a cancelled download.
					// Resetting the flag lets the finally block still surface PendingException.
					if (bFinalized)
					{
						exception = false;
					}
					else if (ex is RSSBus.RSBException)
					{
						throw;
					}
					else
					{
						// Non-RSB exceptions are wrapped so callers only see the connector's
						// exception types.
						throw new AzureConfigException(ex);
					}
				}
				finally
				{
					// Closing happens whether or not the download failed; Responder may still be
					// null if the failure came before the provider was created.
					this.Finalize();
					if (!exception && PendingException != null)
					{
						throw PendingException; // error from ErrorHandler callback
					}
				}
			}
			else
			{
				// Text needs no provider. Errors from parsing or ending the document land in
				// PendingException and are not thrown from this branch.
				WriteText(text);
				FinishProcessing();
			}
		}

		/// Ends processing early and cancels the running download.
		public void Complete()
		{
			// Guarded so that repeated calls, for example from OutputSizeWriter after every later
			// chunk, do nothing.
			if (bFinalized)
			{
				return;
			}
			try
			{
				// Set before FinishProcessing and Flush, so the exception the cancelled download
				// raises in ProcessRequest is recognised and swallowed.
				bFinalized = true;

				// Any failure from ending the document is stored in PendingException; failures
				// from Flush are swallowed by the empty catch.
				FinishProcessing();
				if (Responder != null)
				{
					Responder.Flush();
				}
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Only RSBExceptions are captured for later; any other exception from ParseData propagates
		/// to the caller.
		/// </summary>
		public void WriteText(string text)
		{
			try
			{
				if (Processor != null)
				{
					Processor.ParseData(text);
				}
			}
			catch (RSBException e)
			{
				PendingException = e;
			} 
		}

		/// <summary>
		/// Ends the document on the Processor after the result-code check. Non-RSB failures are
		/// wrapped, and both kinds are stored rather than thrown.
		/// </summary>
		public void FinishProcessing()
		{
			try
			{
				WaitForAsyncProtocolCompletion();
				if (Processor != null)
				{
					Processor.EndDocument();
				}
			}
			catch (RSBException e)
			{
				PendingException = e;
			}
			catch (Exception e)
			{
				PendingException = new AzureConfigException(e);
			}
		}

		private void WaitForAsyncProtocolCompletion()
		{
			// Skipped when an error is already pending, so the error stored earlier is not
			// overwritten when FinishProcessing catches this throw.
			if (PendingException == null && m_jsonExceptionCatcher != null)
			{
				RSSBus.RSBException thrownException = m_jsonExceptionCatcher.GetException();
				if (thrownException != null)
				{
					throw thrownException;
				}
			}
		}

		/// <summary>
		/// Releases the provider created by ProcessRequest; does nothing if none was created.
		/// </summary>
		private void Finalize()
		{
			if (Responder != null)
			{
				Responder.Close();
			}
		}
	}
	#endregion
	#region HeaderCollector.cs
	/// <summary>
	/// Passed to the provider for HTTP downloads. It keeps a lowercase-keyed copy of the headers
	/// for WriteRows and forwards Content-Type to the JSON handler.
	/// </summary>
	sealed class HeaderCollector : StorageArgs
	{
		readonly ErrorReporter _JSONHandler;
		bool _ignoreContentType = false;
		readonly StringMap<string, string> _Headers = new StringMap<string, string>();

		public HeaderCollector (ConnectionSettings connectionProps, ErrorReporter handler) 
			:
			base(connectionProps)
		{
			this._JSONHandler = handler;
		}

		public void SetIgnoreContentType(bool ignore)
		{
			this._ignoreContentType = ignore;
		}

		public override void AddHeader(string name, string value)
		{
			base.AddHeader(name, value);

			// Since ContentType is coming in at a later time, notify the JSON handler so that it can use the correct parser 
			// when getting ready for data to come in
			if (!name.EqualsIgnoreCase("Set-Cookie")) // skip if the header is Set-Cookie
			{
				// Repeated headers are joined with commas under the lowercase name; for example,
				// Accept "a" then "b" gives "accept" = "a,b". Set-Cookie is never stored.
				if (_Headers.ContainsKey(name.ToLower())) // if there is already a header of the same name, append the value
				{
					value = _Headers.Get(name.ToLower()) + "," + value;
				}
				_Headers.Put(name.ToLower(), value);
			}

			// This name check is exact and case-sensitive, unlike the map key. A repeated
			// Content-Type forwards the comma-joined value built above.
			if (this._JSONHandler == null || this._ignoreContentType || !name.Equals("Content-Type"))
			{
				return;
			}
			this._JSONHandler.SetMimeType(value);
		}

		public StringMap<string, string> GetHeaders()
		{
			// Returns the live map, so later AddHeader calls are visible to holders of it.
			return _Headers;
		}
	}
	#endregion
	#region OutputSizeWriter.cs
	/// Counts the characters that arrive from the request, and once a threshold is reached
	/// completes the operation so that the download ends early.
	sealed class OutputSizeWriter : IRowWriter
	{
		/// The operation our characters are coming in for
		HttpOperationBase _httpConnection;

		/// Whether counting has stopped
		bool _bFinalized = false;

		/// The amount of characters left to receive before ending the download
		int _nBytesLeft = DEFAULT_BYTE_AMT;

		/// Default amount of characters to receive before ending the download
		const int DEFAULT_BYTE_AMT = 4096;

		/// <summary>
		/// Holds the operation whose Complete is called when the character budget runs out.
		/// </summary>
		internal OutputSizeWriter(HttpOperationBase cancellableHttpConnection)
		{
			this._httpConnection = cancellableHttpConnection;
		}

		/// <summary>
		/// Subtracts the whole array length. For example, chunks of 3000 and 1200 leave 1096 and
		/// then -104, and the second chunk triggers Complete.
		/// </summary>
		public void WriteChars(char[] b)
		{
			if (this._bFinalized)
			{
				return;
			}
			this._nBytesLeft -= b.Length;
			if (this._nBytesLeft <= 0) 
			{
				this._httpConnection.Complete();
			}
		}

		/// <summary>The end of the data: a watcher has nothing to finish.</summary>
		public void N() { }

		/// <summary>
		/// Same countdown as WriteChars, but only the given length counts, not the whole array.
		/// </summary>
		public void K(char[] ch, int start, int length)
		{
			if (this._bFinalized)
			{
				return;
			}
			this._nBytesLeft -= length;
			if (this._nBytesLeft <= 0)
			{
				this._httpConnection.Complete();
			}
		}

		/// <summary>
		/// Restores the full 4096-character budget so the writer can be reused.
		/// </summary>
		public void ResetState()
		{
			_bFinalized = false;
			this._nBytesLeft = DEFAULT_BYTE_AMT;
		}

		public void Close()
		{
			// No Action
		}
	}
	#endregion
	#region DomGetOperation2.cs
	/**
	 * DOMGet reads the mapped values of a JSON document for each repeat element
	 * and outputs them either as one item per repeat element or as one item
	 * holding indexed values.
	 */
	class DomGetOperation2 : RSSBus.RSBOperation
	{
		#region Methods

		public string Info()
		{
			return "";
		}

		public void Exec(RSSBus.RSBContext pContext)
		{
			// An empty handle makes GetReader open a new reader from the uri input instead of
			// using a registered one.
			JsonReaderWrapper sSource = DomHandleManager.GetReader(pContext, pContext.GetInput("handle"));

			// Track the map configuration
			HeaderMap rMap = pContext.GetInputItem().SelectElementItems("map:*");
			// Each map entry's key is the output name and its value is the path read under each
			// repeat element.
			if (rMap.Size() == 0)
			{
				throw new RSBException("DOMGet", "At least one entry for map:* required by DOMGet operation");
			}

			// Take list of repeat elements to operate over
			// Build list of results.
			ArnPairList<DomNode> rRepeatElement = new ArnPairList<DomNode>();

			{
				// An empty repeatelement path adds a placeholder node whose value is "", so map
				// paths are read from the root as given.
				if (pContext.GetInputCount("repeatelement") > 0)
				{ 
					for (int i = 0; i < pContext.GetInputCount("repeatelement"); i++)
					{
						string sPath = pContext.GetInput("repeatelement", i).TryToString("");
						if (sPath.IsStringEmpty())
						{
							rRepeatElement.Add(new DomNode("", ""));
						}
						else
						{
							// Each non-empty path adds every node ListEntries finds for it, so one
							// attribute can yield many repeat elements.
							rRepeatElement.AddAll(DomHandleManager.ListEntries(sSource, sPath));
						}
					}
				}
				else
				{
					rRepeatElement.Add(new DomNode("", ""));
				}
			}

			// repeatmode defaults to ITEM, giving one pushed item per repeat element. Any other
			// value builds indexed outputs in a single item.
			bool bPushRepeatElementAsItem
				= "ITEM".Equals( pContext.GetInput("repeatmode").TryToString("ITEM"), StringComparison.InvariantCultureIgnoreCase);

			// Process
			for (int i=0; i < rRepeatElement.Size(); i++)
			{
				// Define our base to read elements
				DomNode dRepeatElement = rRepeatElement.Get(i);
				string sBase = dRepeatElement.GetValue();
				// A separator is appended so paths join correctly; for example, base "/a/[1]" and
				// map path "name" read "/a/[1]/name". An empty base leaves the map path unchanged.
				if (sBase.IsStringEmpty() == false && sBase.EndsWith("/") == false)
				{
					sBase += "/";
				}

				// Read all elements. 
				// for each output column, read the path.
				KeyEnumerator eMapPath = rMap.Keys();
				while (eMapPath.HasMoreElements())
				{
					// Read marker
					string sMapName = (string)eMapPath.NextElement();

					// Which map path?
					string sMapPath = (string)rMap.Get(sMapName);

					// Read value
					string sValue = DomHandleManager.GetNodeValue(sSource, sBase + sMapPath);

					if (bPushRepeatElementAsItem)
					{
						// In item mode, a missing node, where GetNodeValue returns null, leaves
						// that output unset rather than empty.
						if (sValue != null)
						{
							pContext.SetOutput(sMapName, sValue);
						}
					}
					else
					{
						// In indexed mode, missing values become "" so every name keeps one value
						// per repeat element index i.
						pContext.SetOutput(sMapName, sValue == null? "": sValue, i);
					}
				}

				if (bPushRepeatElementAsItem)
				{
					pContext.PushItem();
				}
			}

			if (bPushRepeatElementAsItem == false)
			{
				pContext.PushItem();
			}
		}
		#endregion
	}
	#endregion
	#region DomSearchOperation3.cs
	/// <summary>
	/// Searches a JSON document by path and pushes one item per match with its path, name and type.
	/// It uses a registered handle when given, and otherwise a reader from the shared "_json"
	/// context object or a temporary handle.
	/// </summary>
	class DomSearchOperation3 : RSSBus.RSBOperation
	{
		#region Methods

		public string Info()
		{
			return "";
		}

		public void Exec(RSSBus.RSBContext pContext)
		{
			// The input handle for JSON Read operation or, if 'uri' or 'text' is provided, this is optional.
			string sHandle = pContext.GetInput("handle");

			// Input JSONPath string, which is mandatory.
			string sJSONPath = pContext.GetInput("jsonpath");

			// 1. Check for the path. 
			if (sJSONPath.IsStringEmpty())
			{
				throw new RSBException("DOMSearch", "JSONPath required by DOMSearch");
			} 

			// 2. Read node information.
			if (sHandle.IsStringEmpty() == false)
			{
				// A caller-supplied handle is searched but not released; its owner keeps it.
				ArnPairList<DomNode> rNodeRecord = DomHandleManager.ListEntries(DomHandleManager.GetReader(pContext, sHandle), sJSONPath);

				// 3. Push result to output
				for (int i=0; i < rNodeRecord.Size(); i++)
				{
					DomNode rRec = rNodeRecord.Get(i);
					if (rRec != null)
					{
						pContext.SetOutput("jsonpath", rRec.GetValue());
						pContext.SetOutput("name", rRec.GetName());
						pContext.SetOutput("type", rRec.GetDataType());
						pContext.PushItem();
					}
				}
			} 
			else
			{
				// Find 
				Object sDSObj = pContext.GetObject("_json");
				DomDocument rReader = (DomDocument) sDSObj;

				string sUri = pContext.GetInput("uri");
				string sText = pContext.GetInput("text");

				if (sUri.IsStringEmpty() == false)
				{
					// The "_json" reader is reused only if it was opened from this exact uri or
					// text string; otherwise a temporary handle is registered and released in the
					// finally block below.
					if (rReader == null || rReader.IsSource(sUri) == false)
					{
						sHandle = DomHandleManager.RegisterHandle(pContext, 1, sUri);
						rReader = (DomDocument) DomHandleManager.GetReader(pContext, sHandle);
					}
				} 
				else if (sText.IsStringEmpty() == false)
				{
					if (rReader == null || rReader.IsSource(sText) == false)
					{
						sHandle = DomHandleManager.RegisterHandle(pContext, 2, sText);
						rReader = (DomDocument) DomHandleManager.GetReader(pContext, sHandle);
					}
				}
				else if (rReader == null) {
					// With no uri or text, the existing "_json" reader is searched relative to its
					// current position.
					throw new RSBException("DOMSearch", "Unable to find Json object, make sure the file has been loaded.");
				}

				try
				{
					// Calculate source path
					String sParentPath = (sHandle == null) ? rReader.CurrentPath() : null;

					// Read nodes
					ArnPairList<DomNode> rNodeRecord = DomHandleManager.ListEntries((JsonReaderWrapper) rReader, CalcChildPath(sParentPath, sJSONPath));

					// The reader is published as "_json" while items are pushed and positioned at
					// each match, so work run for each item sees that node. The original object is
					// restored in the finally block.
					pContext.SetObject("_json", rReader);
					try
					{
						// Push result to output
						for (int i =0; i < rNodeRecord.Size(); i++)
						{
							DomNode rRec = rNodeRecord.Get(i);
							if (rRec != null)
							{
								rReader.SetPath(rRec.GetValue());
								pContext.SetOutput("jsonpath", rRec.GetValue());
								pContext.SetOutput("name", rRec.GetName());
								pContext.SetOutput("type", rRec.GetDataType());
								pContext.PushItem();

								if (sParentPath != null)
								{
									rReader.SetPath(sParentPath);
								}
							}
						}
					} finally {

						// Return base.
						if (sParentPath != null)
						{
							rReader.SetPath(sParentPath);
						}

						// Restore the state
						pContext.SetObject("_json", sDSObj);
					}
				} finally {
					// Releases the handle registered above; a failure during search still frees
					// it.
					if (sHandle != null)
					{
						DomHandleManager.ReleaseHandle(sHandle);
					}
				}
			}
		}

		/// <summary>
		/// Combine two path into one.
		/// For case
		/// 	CalcChildPath("/", "/a") return "/a"
		///		CalcChildPath("/a", "b") return "/a/b"
		///		CalcChildPath("/a/", "b") return "/a/b"
		/// </summary>
		/// <param name="sBase"></param>
		/// <param name="sSub"></param>
		/// <returns></returns>
		private String CalcChildPath (string sBase, string sSub)
		{
			// Follows the rules in the summary; for example, CalcChildPath(null, "b") returns "b"
			// because an empty base yields the sub path unchanged.
			String pReturn;
			if (sBase.IsStringEmpty()) {
				pReturn = sSub;
			} else if (sSub.IsStringEmpty()) {
				pReturn = sBase;
			} else if (sSub.StartsWith("/")) {
				pReturn = sSub;
			} else if (sBase.EndsWith("/") == false)
			{
				pReturn = sBase + "/" + sSub;
			} else
			{
				pReturn = sBase + sSub;
			}

			return pReturn;
		}
		#endregion
	}
	#endregion
	#region ColumnFeedOperation.cs
	/// <summary>
	/// Acts both as the operation and as the Processor's callback: Exec configures the Processor,
	/// and the Processor delivers parsed rows to WriteRows during ProcessRequest.
	/// </summary>
	class ColumnFeedOperation : HttpOperationBase, RSSBus.RSBOperation, IAuthCallback
	{
		#region Member Variables

		/// <summary>
		/// Kept so WriteRows, which is called back during ProcessRequest, can read inputs and push
		/// outputs.
		/// </summary>
		internal RSSBus.RSBContext Context;

		internal bool PushRowsNext = false;

		internal bool PushResponseHeaders = false;

		/// <summary>
		/// Counts rows across all WriteRows calls for this instance; with pushrowsnext it becomes
		/// each row's "rows@next" value.
		/// </summary>
		internal int RowCount = 0;

		#endregion

		#region Methods

		public string Info()
		{
			return "";
		}

		public void Exec(RSSBus.RSBContext pContext)
		{
			Context = pContext;
			// With parsedata false, Processor stays null, no handler is attached and this class
			// pushes no rows.
			if (!pContext.GetInput("parsedata").TryToBool(true))
			{
				ProcessRequest(pContext);
			}
			else
			{
				PushResponseHeaders = pContext.GetInputCount("pushresponseheader") > 0;
				PushRowsNext = pContext.GetInput("pushrowsnext").TryToBool(false);

				Processor = new ErrorReporter(pContext);
				Processor.SetCallback(this);
				Processor.SetPageSize(pContext.GetInput("pagesize").TryToInt(1000));
				Processor.SetUseVectorItems(pContext.GetInput("usevectoritems").TryToBool(false));
				Processor.SetPushPrefix(pContext.GetInput("pushprefix").TryToString(""));
				Processor.SetPushRepeatElementOrder(pContext.GetInput("pushrepeatelementorder").TryToBool(false));
				// Only the first character of pathdelimiter is used.
				Processor.SetPathDelimiter(pContext.GetInput("pathdelimiter").TryToString("_")[0]);
				Processor.SetPushRepeatElementName(pContext.GetInput("pushrepeatelementname").TryToBool(false),
					pContext.GetInput("pushrepeatelementattrname").TryToString("json:repeatElementName"));
				Processor.SetPushRowIfMissingSubRepeat(pContext.GetInput("pushrowifmissingsubrepeat").TryToBool(true));

				// Element, array, aggregate and delimited mappings
				HeaderMap rElementMap = ReadPathMap(pContext, "elementmappath", "elementmapname",
					pContext.GetInputItem().GetAttrCount("elementmappath"));

				Processor.SetElementArrayMap(ReadPathMap(pContext, "elementarraymappath", "elementarraymapname",
					pContext.GetInputCount("elementarraymappath")));
				Processor.SetFlattenRepeatElementDepth(pContext.GetInput("flattenrepeatelementdepth").TryToInt(-1));

				Processor.SetAggregateMap(ReadPathMap(pContext, "aggregatepath", "aggregatename",
					pContext.GetInputCount("aggregatepath")));
				Processor.SetAggregateFormat(pContext.GetInput("aggregateformat").TryToString(ErrorReporter.DefaultAggregateFormat));

				Processor.SetDelimitedMap(ReadPathMap(pContext, "delimitedpath", "delimitedname",
					pContext.GetInputCount("delimitedpath")));
				Processor.SetFieldDelimiter(pContext.GetInput("fielddelimiter").TryToString(","));
				Processor.SetMaxArrayDepth(pContext.GetInput("maxarraydepth").TryToInt(-1));
				Processor.SetIncludeZeroIndexes(pContext.GetInput("includezeroindexes").TryToBool(false));

				// Result code and error message paths are read as mapped elements too
				if (!pContext.GetInput("resultcodexpath").IsStringEmpty())
				{
					rElementMap.Put(pContext.GetInput("resultcodexpath"), "resultcodexpath");
				}
				if (!pContext.GetInput("resultsuccesscode").IsStringEmpty())
				{
					rElementMap.Put(pContext.GetInput("resultsuccesscode"), "resultsuccesscode");
				}
				if (!pContext.GetInput("errormsgxpath").IsStringEmpty())
				{
					rElementMap.Put(pContext.GetInput("errormsgxpath"), "errormsgxpath");
				}

				StringList<string> rRepeatElements = new StringList<string>();
				// Repeat elements are kept in attribute order.
				for (int i = 0; i < pContext.GetInputItem().GetAttrCount("repeatelement"); i++)
				{
					rRepeatElements.Add(pContext.GetInput("repeatelement", i));
				}

				StringList<string> rSubRepeatElements = new StringList<string>();
				for (int i = 0; i < pContext.GetInputItem().GetAttrCount("subrepeatelement"); i++)
				{
					rSubRepeatElements.Add(pContext.GetInput("subrepeatelement", i));
				}
				Processor.SetSubRepeatElements(rSubRepeatElements);

				Processor.SetIndexParentNodes(pContext.GetInput("indexparentnodes").TryToBool(true));
				Processor.SetTrimStartingParentIndexes(pContext.GetInput("trimstartingparentindexes").TryToBool(false));
				Processor.SetPushEmptyArrayObjects(pContext.GetInput("pushemptyarrayobjects").TryToBool(false));
				Processor.SetPushMissingArrayElements(pContext.GetInput("pushmissingarrayelements").TryToBool(false));

				if (!pContext.GetInput("primitivecollectionmode").IsStringEmpty())
				{
					Processor.SetPrimitiveCollectionMode(pContext.GetInput("primitivecollectionmode"));
				}
				else
				{
					Processor.SetPrimitiveCollectionMode(ErrorReporter.DefaultPrimitiveCollectionMode);
				}

				Processor.SetMappings(rElementMap, rRepeatElements, pContext.GetInput("getallrepeatelementtags").TryToBool(true));

				ProcessRequest(pContext);
				// Needed because the text path of ProcessRequest stores parse errors without
				// throwing them.
				if (PendingException != null)
				{
					throw PendingException;
				}

				// Check the result code returned by the service
				StringMap<string, ArnPairList<string>> rResults = Processor.GetResults();
				if (rResults.ContainsKey("resultcodexpath"))
				{
					// Compares the first result code with resultsuccesscode, ignoring case; for
					// example, "OK" and "ok" pass. On a mismatch, the first error message is
					// thrown.
					if (!rResults.Get("resultcodexpath").Get(0).ToLower().Equals(pContext.GetInput("resultsuccesscode").ToLower()))
					{
						throw new RSBException("JSONGetOps", rResults.Get("errormsgxpath").Get(0));
					}
				}
				else if (rResults.ContainsKey("errormsgxpath"))
				{
					// With no result code path, any returned error message counts as failure.
					throw new RSBException("JSONGetOps", rResults.Get("errormsgxpath").Get(0));
				}
			}
		}

		public void Initialize(RSSBus.RSBContext pContext)
		{
		}

		public void WriteRows(StringList<RSSBus.RSBItem> rows)
		{
			using (ItemEnumerator<RSSBus.RSBItem> items = rows.Iterator())
			{
				while (items.MoveNext())
				{
					RSSBus.RSBItem row = items.Current;
					RowCount++;
					// The running count is attached before the copy, so it appears on the pushed
					// output.
					if (PushRowsNext)
					{
						row.AppendAttr("rows@next", RowCount.TryToString());
					}

					RSSBus.RSBItem output = Context.GetOutputItem();
					output.UseVectorItem(Context.GetInput("usevectoritems").TryToBool(false));
					// All attributes are cleared before copying, so nothing from the previous row
					// remains on the shared output item.
					output.ClearAttrs("*");
					output.CopyFrom(row);

					if (ResponseHeaders != null && PushResponseHeaders)
					{
						StringMap<string, string> headers = ResponseHeaders.GetHeaders();
						for (int i = 0; i < Context.GetInputCount("pushresponseheader"); i++)
						{
							// Names are lowercased to match HeaderCollector's keys; for example,
							// pushresponseheader "Content-Type" yields the attribute
							// "header:content-type".
							string sHeader = Context.GetInput("pushresponseheader", i).ToLower();
							output.SetAttr("header:" + sHeader, headers.Get(sHeader));
						}
					}

					Context.PushItem();
				}
			}
		}

		/// <summary>
		/// Read the pairs of path and name attributes into a map, requiring both to be given the same number of times.
		/// </summary>
		private HeaderMap ReadPathMap(RSSBus.RSBContext pContext, string sPathAttr, string sNameAttr, int nCount)
		{
			// Both attributes must appear equally often. The map key is the path and the value is
			// the name.
			if (pContext.GetInputCount(sPathAttr) != pContext.GetInputCount(sNameAttr))
			{
				throw new RSBException("JSONGetOps", "You must specify an " + sPathAttr + " for each " + sNameAttr + ", and vice versa.");
			}

			HeaderMap rMap = new HeaderMap();
			for (int i = 0; i < nCount; i++)
			{
				rMap.Put(pContext.GetInput(sPathAttr, i), pContext.GetInput(sNameAttr, i));
			}
			return rMap;
		}

		#endregion
	}
	#endregion
	#region DomHandleManager.cs
	/// <summary>
	/// Static registry shared by all operations and threads, mapping decimal handle strings to open
	/// readers. Access to the map goes through the _key lock in every method except the pre-check
	/// in ReleaseHandle.
	/// </summary>
	class DomHandleManager
	{
		#region Member Variables

		// Handle History
		private static int m_nHandleHistory = 0;
		private static HeaderMap sm_Handles = new HeaderMap();
		private static readonly object _key = new Object();

		#endregion

		#region Methods
		/**
		 * Open a JSON document from a uri (mode 1) or text (mode 2) and register it under a new handle.
		 */
		public static string RegisterHandle(RSSBus.RSBContext pContext, int nMode, string sSource)
		{
			// 1. Open the reader
			Object sReader = OpenReader(pContext, nMode, sSource);

			// 2. Access to the handles
			lock (_key)
			{
				// 3. Store the reader
				string sRealHandle = NextHandle();
				sm_Handles.Put(sRealHandle, sReader);
				return sRealHandle;
			}
		}

		/**
		 * Release a JSON data store. Once released a handle is no longer valid and cannot
		 * be used to access data.
		 */
		public static void ReleaseHandle(string sHandle)
		{
			// Null or unknown handles throw instead of being ignored.
			if (sHandle != null && sm_Handles.ContainsKey(sHandle))
			{
				lock (_key)
				{
					sm_Handles.Remove(sHandle);
				}
			}
			else
			{ 
				throw new AzureConfigException("The handle '" + sHandle + "' is invalid.");
			}
		}

		#endregion
		#region Internal Method

		/**
		 * Convert the provided handle to a reader object.
		 */
		public static JsonReaderWrapper GetReader(RSSBus.RSBContext pContext, string sHandle)
		{
			JsonReaderWrapper sReturn;
			// An empty handle opens a new, unregistered reader from the uri input in mode 1; such
			// a reader is not released through the registry.
			if (sHandle.IsStringEmpty() == false)
			{
				Object sObj = LookupHandle(sHandle);
				if (sObj is JsonReaderWrapper)
				{
					sReturn = (JsonReaderWrapper)sObj;
				} else {
					throw new AzureConfigException("The mode is not matched. The handle is not a valid EJSON handle.");
				}
			} else {
				// Open the reader from the uri.
				sReturn = (JsonReaderWrapper) OpenFromUri(pContext, 1);
			}

			return sReturn;
		}

		#endregion

		#region Internal Method

		private static Object OpenFromUri(RSSBus.RSBContext pContext, int nMode)
		{
			// Build data source or verify it's open.
			string sPath = pContext.MapPath(pContext.GetInput("uri"));

			// Check result. 
			Object sReturn;
			if (sPath.IsStringEmpty() == false) { 
				// Open Reader
				try
				{
					sReturn = OpenReader(pContext, nMode, sPath);
				} catch (RSBException e) {
					throw e;
				} catch (Exception e) {
					throw new AzureConfigException("Opening the XML file failed. " + e.TryToString());
				}
			} else {
				throw new AzureConfigException("The attribute handle or uri is required by the current operation.");
			}

			return sReturn;
		}

		/// <summary>
		/// Mode 1 opens from a uri or path, and mode 2 from inline text. RSBExceptions pass through
		/// unchanged and other failures are wrapped with the message.
		/// </summary>
		private static Object OpenReader(RSSBus.RSBContext sContext, int nMode, string sPath)
		{
			try
			{
				// 1. Create the reader.
				JsonDocument JReader = new JsonDocument(sPath);

				JReader.GetEscaped("StringProcessingOptions=3");
				JReader.SetTrackComments(true);

				if (nMode == 1)
				{
					ConnectionInfo sDbConn = (ConnectionInfo)sContext.GetObject("connection");
					// Only the uri mode registers usage on the context's connection object.
					sDbConn.Register(FeatureType.Default, "JsonRead");

					JReader.SetStringValue(sPath);
				} else if (nMode == 2) {
					JReader.SetKeyName(sPath);
				} else
				{
					throw new AzureConfigException("Unknown open mode");
				}

				// The reader is advanced and skipped once after setup, before it is returned.
				JReader.MoveNext();

				JReader.Skip();

				// Set as the reader object.
				return JReader;

			} catch (RSBException e) {
				throw e;
			} catch (Exception e) {
				throw new AzureConfigException("Opening the Json file failed. " + e.TryToString());
			}
		}

		/**
		* Generates a valid handle.
		*/
		private static string NextHandle()
		{
			string value = null;
			lock (_key)
			{
				while (sm_Handles.ContainsKey(value = "" + ++m_nHandleHistory)) ;
				return value;
			}
		}

		/**
		 * Look up the object stored under a handle.
		 */
		private static Object LookupHandle(string sHandle)
		{
			lock (_key)
			{
				// Looks up the handle under the lock; a null or unknown handle throws.
				if (sHandle != null && sm_Handles.ContainsKey(sHandle))
				{
					return sm_Handles.Get(sHandle);
				}
				else
				{
					throw new AzureConfigException("The handle '" + sHandle + "' is invalid.");
				}
			}
		}

		/**
		 * Search the data source with JSONPath.
		 */
		public static ArnPairList<DomNode> ListEntries(JsonReaderWrapper pReader, string sPath)
		{
			// Check state
			if (pReader == null)
			{
				throw new AzureConfigException("Reader must be set");
			}

			// Track the result
			ArnPairList<DomNode> regResult = new ArnPairList<DomNode>();

			// Store the base
			String sBase = pReader.GetRawValue();
			try
			{
				// An empty or missing path returns an empty list rather than throwing.
				if (string.IsNullOrEmpty(sPath) == false && pReader.HasKey(sPath))
				{
					// Select the node.
					pReader.SetInput(sPath);

					// A trailing "/" lists the node's contents; without it only the node itself is
					// returned.
					if (sPath.EndsWith("/"))
					{
						int nCategory = pReader.GetTokenType();
						// Category 1 is enumerated by indexed lookup in AddArrayEntries; other
						// categories use the reader's child keys.
						if (nCategory == 1)
						{ 
							// Array elements
							AddArrayEntries(regResult, pReader, sPath);
						} else {
							// Child nodes
							int nCount = pReader.GetChildCount();
							if (nCount > 0)
							{
								for (int i = 0; i < nCount; i++)
								{
									DomNode item = new DomNode();
									String sIndexPath = pReader.GetChildKey(i);
									pReader.SetInput(sIndexPath);

									item.SetName(pReader.GetCurrentKey());
									item.SetDataType(pReader.GetTokenTypeName());
									item.SetPath(pReader.GetStringContent());
									item.SetValue(pReader.GetRawValue());
									regResult.Add(item);

									// Steps back to the parent so the next GetChildKey(i) is
									// resolved from the same node.
									pReader.SetInput("..");
								}
							} else
							{ 
								// A node with no children yields one entry named "@" describing
								// the node itself.
								DomNode item = new DomNode();
								item.SetName("@");
								item.SetDataType(pReader.GetTokenTypeName());
								item.SetPath(pReader.GetStringContent());
								item.SetValue(pReader.GetRawValue());
								regResult.Add(item);
							}
						}
					}
					else
					{
						// Single node
						DomNode item = new DomNode();
						item.SetName(pReader.GetCurrentKey());
						item.SetDataType(pReader.GetTokenTypeName());
						item.SetPath(pReader.GetStringContent());
						// The value here is the requested path, so DomGetOperation2 and
						// DomSearchOperation3 can use it as a base or a position.
						item.SetValue(sPath);
						regResult.Add(item);
					}
				}
			}
			finally
			{
				// Return the original position.
				pReader.SetInput(sBase);
			}

			return regResult;
		}

		/// <summary>
		/// Add an entry for each indexed array element found below the path, starting at index 1.
		/// </summary>
		/// <param name="regResult"></param>
		/// <param name="pReader"></param>
		/// <param name="sPath"></param>
		private static void AddArrayEntries(ArnPairList<DomNode> regResult, JsonReaderWrapper pReader, string sPath)
		{
			// Probes "[1]", "[2]" and so on until the first missing index; for example, with [1]
			// and [2] present and [3] absent, two entries are added. A gap stops the listing.
			int nIndex = 1;
			while (true)
			{
				string sIndexPath = BuildIndexPath(sPath, nIndex);

				if (pReader.HasKey(sIndexPath))
				{
					// Push the path.
					pReader.SetInput(sIndexPath);
					DomNode item = new DomNode();
					string sNewIndex = "[" + nIndex + "]";
					item.SetName(sNewIndex);
					item.SetDataType(pReader.GetTokenTypeName());
					item.SetPath(pReader.GetStringContent());
					item.SetValue(pReader.GetRawValue());
					regResult.Add(item);
				}
				else
				{
					break;
				}

				nIndex ++;
			}
		}

		// Build the array node joined path
		// given 'a' or 'a/', 2 -> 'a/[2]'
		private static string BuildIndexPath(string sPath, int nIndex)
		{
			// Result
			string sReturn;
			// Adds a separator only when the path lacks one, as the example above shows.
			if (sPath.EndsWith ("/")) {
				sReturn = sPath + "[" + nIndex + "]";
			} else {
				sReturn = sPath + "/" + "[" + nIndex + "]";
			}

			return sReturn;
		}

		/// <summary>
		/// Read the content of a node
		/// </summary>
		/// <param name="pReader"></param>
		/// <param name="sPath"></param>
		public static String GetNodeValue(JsonReaderWrapper pReader, string sPath)
		{
			if (pReader == null)
			{
				throw new AzureConfigException("Reader must be set");
			}

			// Saves and restores the position as ListEntries does, so repeated lookups from
			// DomGetOperation2 all start from the same place.
			String sBase = pReader.GetRawValue();

			String sStr;
			try
			{
				if (string.IsNullOrEmpty(sPath) == false && pReader.HasKey(sPath))
				{
					pReader.SetInput(sPath);
					sStr = pReader.GetStringContent();
				}
				else
				{
					// Node not found.
					sStr = null;
				}
			}
			finally
			{
				pReader.SetInput(sBase);
			}

			return sStr;
		}

		#endregion
	}
	#endregion
	#region JsonDocument.cs
	/// <summary>
	/// Adds the DomDocument view used by DomSearchOperation3 to the reader. Positions are exchanged
	/// as the strings from GetRawValue and SetInput.
	/// </summary>
	sealed class JsonDocument : JsonReaderWrapper, DomDocument 
	{
		#region Member Variables
		/// <summary>
		/// Holds the uri or text passed at open, which IsSource compares exactly.
		/// </summary>
		protected internal String FilePath = null;
		#endregion
		
		public JsonDocument(string sResourcePath)
		{
			this.FilePath = sResourcePath;
		}

		public String ResolveValue(String sPath) {
			return null;
		}
		
		/// <summary>
		/// Uses the same position string that ListEntries saves and restores.
		/// </summary>
		public string CurrentPath() { return GetRawValue(); }

		public void SetPath(string path) { SetInput(path); }

		public string CurrentName() { return GetCurrentKey(); }

		public bool IsSource(String sPath) {
			return (FilePath != null && FilePath.Equals(sPath));
		}
	}
	#endregion
	#region DomNode.cs
	/// <summary>
	/// Result record from ListEntries; only the name, type and value are read back by the
	/// operations.
	/// </summary>
	class DomNode
	{
		#region Member Variables

		private string m_sName;

		private string m_sType;

		private string m_sValue;

		private string m_sPath;

		#endregion

		#region New Function

		public DomNode() { }

		/// <summary>
		/// Sets type and value to "", so a placeholder node gives an empty base in
		/// DomGetOperation2; the default constructor leaves all fields null.
		/// </summary>
		public DomNode(string nm, string path)
		{
			m_sName = nm;
			m_sPath = path;
			m_sType = "";
			m_sValue = "";
		}

		public string GetValue() {
			return m_sValue;
		}

		public void SetValue(string v) {
			m_sValue = v;
		}

		public string GetDataType() {
			return m_sType;
		}

		public void SetDataType(string t) {
			m_sType = t;
		}

		public void SetPath(string p) {
			m_sPath = p;
		}

		public string GetName() {
			return m_sName;
		}

		public void SetName(string nm) {
			m_sName = nm;
		}

		#endregion
	}
	#endregion
	#region DomOpenOperation.cs
	/// <summary>
	/// Open operation. Opens a JSON document from a uri or text and outputs
	/// a handle for it.
	/// </summary>
	class DomOpenOperation : RSSBus.RSBOperation
	{
		#region Methods

		public string Info()
		{
			return "";
		}

		public void Exec(RSSBus.RSBContext pContext)
		{
			string sUri = pContext.GetInput("uri");
			string sText = pContext.GetInput("text");

			string sHandle = null;

			if (sUri.IsStringEmpty() && sText.IsStringEmpty())
			{
				throw new RSBException("Open", "URI or Text must be supplied.");
			}

			// When both are given, uri wins, matching ProcessRequest.
			if (sUri.IsStringEmpty() == false)
			{
				sHandle = DomHandleManager.RegisterHandle(pContext, 1, sUri);
			}
			else if (sText.IsStringEmpty() == false) {
				sHandle = DomHandleManager.RegisterHandle(pContext, 2, sText);
			}

			// Output the handle (the caller must notify when done with the handle).
			pContext.SetOutput("handle", sHandle);

			pContext.PushItem();
		}
		#endregion
	}
	#endregion
}
