/*
 * Implements connector operations: XML table metadata discovery, a connection test, handle
 * closing, loading a resource from a URI or inline text, and path queries over a loaded DOM.
 * XmlSchemaDiscoveryOperation turns configured or discovered XPaths into one or more table rows
 * and pushes each one as an item. ResourceLoader either downloads through a storage provider or
 * sends inline text to its Consumer. Errors from the Consumer are held in PendingException until
 * the load ends. ThresholdWriter cancels a load once its character budget is spent. The DOM
 * operations reach documents through DocumentFactory handles, and DomSearchOperation2 restores the
 * shared "_xml" context object afterwards.
 */
using System;
using RSSBus;

namespace SharePointConnector {

	/// <summary>
	/// Builds table rows for XML sources. Exec picks between a single-table compatibility path and
	/// EmitMetadataTables, which can push one row per discovered path.
	/// </summary>
	internal class XmlSchemaDiscoveryOperation : DataModelNames, RSSBus.RSBOperation {
		/// <summary>
		/// Set at the start of every Exec and written into each pushed row as BaseCatalogName and
		/// BaseSchemaName.
		/// </summary>
		internal String CatalogName;
		internal String SchemaName;

		public String Info() {
			return "";
		}

		/// <summary>
		/// BackwardsCompatibilityMode falls back to false. In compatibility mode only the first
		/// resolved URI is used, and at most one row is pushed. Otherwise the result of
		/// ValidateUris is stored, and later rows use it to decide whether they carry the
		/// pusherrorsinresultset flag.
		/// </summary>
		public void Exec(RSSBus.RSBContext context) {
			base.h(context);
			CatalogName = crf.GetCatalogName();
			SchemaName = crf.GetSchemaName();

			Boolean compat = StringUtil.ToBool(cre.GetAttr("BackwardsCompatibilityMode"), false);
			if (compat) {
				String[] uriList = PathResolver.ResolveFiles(cre.GetAttr("URI", 0), B, cre, true);
				// A null file list still reaches EmitTableOutput, with a null uri.
				EmitTableOutput(context, (uriList != null) ? uriList[0] : null);
			} else {
				PushErrorsInResultSet = PathResolver.ValidateUris(B, cre, R, this.G);
				EmitMetadataTables(context);
			}
		}

		/// <summary>
		/// A non-empty TableName connection property wins and gives one row under that name.
		/// Without it, a single XMLData row is pushed only when both the uri and xpath attributes
		/// are non-empty. Otherwise nothing is pushed.
		/// </summary>
		public void EmitTableOutput(RSSBus.RSBContext context, String uri) {
			if (!StringUtil.IsNullOrEmpty(crf.GetConnectionProperty("TableName"))) {
				B.SetOutput("tablename", crf.GetConnectionProperty("TableName"));
				B.SetOutput("other:uri", uri);
				SetBaseOutputs();
				B.PushItem();
				return;
			}
			Boolean flag = StringUtil.IsNullOrEmpty(cre.GetAttr("uri")) || StringUtil.IsNullOrEmpty(cre.GetAttr("xpath"));
			if (!flag) {
				B.SetOutput("tablename", "XMLData");
				B.SetOutput("other:uri", uri);
				SetBaseOutputs();
				B.PushItem();
			}
		}

		/// <summary>
		/// Chooses between three kinds of output. XMLTABLE format gives one row with row, name and
		/// value paths. An explicit TableName gives one row. When the upper-cased DataModel
		/// (default DataModelNames.crb) equals DataModelNames.X, there is one row per path with
		/// parent links. If none of these applies, one row is named after the shortest common path.
		/// </summary>
		public void EmitMetadataTables(RSSBus.RSBContext context) {
			// metadatadiscoveryuri is written back over the uri attribute, so every read of "uri"
			// below sees it.
			if (!StringUtil.IsNullOrEmpty(cre.GetAttr("metadatadiscoveryuri"))) {
				cre.SetAttr("uri", cre.GetAttr("metadatadiscoveryuri"));
			}
			// With no uri, the method returns without pushing anything.
			if (StringUtil.IsNullOrEmpty(cre.GetAttr("uri", 0))) {
				return;
			}
			String uri = cre.GetAttr("uri", 0);
			// attr is the fallback table name, used whenever no path segment can supply one.
			String attr = DataModelNames.b(cre, null);
			// A missing XMLFormat counts as "XML", and the comparison is case-insensitive.
			if (StringUtil.IfEmpty(crf.GetConnectionProperty("XMLFormat"), "XML").ToUpper().Equals("XMLTABLE")) {
				if (StringUtil.IsNullOrEmpty(cre.GetAttr("XPath"))) {
					throw new RSSBus.RSBException("XMLSysTables", "An XPath value must be specified when using the " + crf.GetConnectionProperty("XMLFormat").ToUpper() + " XMLFormat.");
				}
				B.SetOutput("BaseCatalogName", CatalogName);
				B.SetOutput("BaseSchemaName", SchemaName);
				// Each entry's prefix decides which output it sets. The lengths 5, 6 and 4 passed
				// below are the lengths of "name:", "value:" and "row:". An unprefixed entry is
				// taken as the rows path. A later entry overwrites an earlier one for the same
				// output.
				StringList<string> _xPaths = this.ParseXPaths(cre.GetAttr("xpath"));
				using (ItemEnumerator<string> enumerator = _xPaths.c()) {
					while (enumerator.MoveNext()) {
						String str = enumerator.Current;
						if (str.StartsWith("name:")) {
							B.SetOutput("columnnamepath", StringSlicer.P(str, 5));
						} else if (str.StartsWith("value:")) {
							B.SetOutput("columnvaluepath", StringSlicer.P(str, 6));
						} else if (str.StartsWith("row:")) {
							B.SetOutput("rowspath", StringSlicer.P(str, 4));
						} else {
							B.SetOutput("rowspath", str);
						}
					}
				}
				B.SetOutput("xmlformat", crf.GetConnectionProperty("XMLFormat").ToUpper());
				B.SetOutput("tablename", attr);
				B.SetOutput("TableType", "TABLE");
				if (PushErrorsInResultSet) {
					B.SetOutput("other:pusherrorsinresultset", "TRUE");
				}
				B.PushItem();
				return;
			}
			// flag1 selects the per-path table layout.
			Boolean flag1 = StringUtil.IfEmpty(crf.GetConnectionProperty("DataModel"), DataModelNames.crb).ToUpperInvariant().Equals(DataModelNames.X);
			// prefix joins parent segments onto a name when two paths would otherwise share a
			// table name.
			String prefix = StringUtil.IfEmpty(crf.GetConnectionProperty("PathSeparator"), "_");
			PathBuilder sb = new PathBuilder();
			StringList<string> vs;
			// With no XPath connection property, the candidate paths are the repeatelement values
			// of the items returned for FeedItemOperation. Otherwise they are parsed from the
			// xpath attribute.
			if (StringUtil.IsNullOrEmpty(crf.GetConnectionProperty("XPath"))) {
				RSSBus.RSBItem[] itm = B.GetFeed(new FeedItemOperation(), cre, null);
				vs = new StringList<string>();
				for (int i = 0; i < itm.Length; i++) {
					String str = itm[i].GetAttr("repeatelement");
					vs.Add(str);
				}
			} else {
				vs = this.ParseXPaths(cre.GetAttr("xpath"));
			}
			String[] xPath = StringUtil.Tg(vs.a(typeof(String)));
			// sb gets every path, with DataModelNames.cra passed to it between consecutive
			// entries. It later becomes the other:xpath output.
			for (Int32 i = 0; i < xPath.Length; i++) {
				String item = xPath[i];
				if (sb.b() > 0) {
					sb.mA(DataModelNames.cra);
				}
				sb.mA(item);
			}
			DataModelNames.q(vs, crf.GetConnectionProperty("DataModel"));
			String table = crf.GetConnectionProperty("TableName");
			// An explicit TableName only applies outside the per-path layout.
			if (!(flag1 || StringUtil.IsNullOrEmpty(table))) {
				B.SetOutput("tablename", table);
				B.SetOutput("other:metadatadiscoveryuri", uri);
				if (sb.b() > 0) {
					B.SetOutput("other:xpath", sb.ToString());
				}
				SetBaseOutputs();
				B.PushItem();
				return;
			}
			// Each path gets a unique table name. The name starts as the last segment, or the one
			// before it when the last equals PathConstants.f. On a clash, both the new name and
			// the earlier owner's name grow leftwards with parent segments joined by prefix.
			// Example: segments a,x,item and then b,y,item. The second path starts as item and
			// clashes. The first path's name grows to x_item (6 characters, longer than 4), and
			// the new one becomes y_item.
			if (flag1) {
				StringMap<string, string> tableNames = new StringMap<string, string>();
				StringMap<string, string> tablePaths = new StringMap<string, string>();
				for (int i = 0; i < vs.QG(); i++) {
					String item = vs.Cf(i);
					String[] split = StringUtil.wU(item, true, "/");
					Int32 n1 = 0;
					String str = attr;
					if (split.Length > 0) {
						n1 = split.Length - 1;
						str = split[n1];
					}
					if (str.Equals(PathConstants.f)) {
						n1--;
						str = split[n1];
					}
					// n1 > 0 stops the growth at the first segment.
					while (tableNames.ContainsKey(str) && n1 > 0) {
						tableNames.Wu(str, "");
						if (tablePaths.ContainsKey(str)) {
							String str1 = tablePaths.X(str);
							// The same path seen again keeps its current name.
							if (str1.Equals(item)) {
								break;
							}
							String[] str2 = StringUtil.wU(str1, true, "/");
							Int32 n2 = str2.Length - 1;
							String str3 = (n2 >= 0) ? str2[n2] : str;
							if (n2 >= 0 && str2[n2].Equals(PathConstants.f)) {
								n2--;
								str3 = str2[n2];
							}
							// The earlier owner's name grows until it is strictly longer than the
							// clashing candidate, so the two cannot end up equal again.
							while (str3.Length <= str.Length && n2 > 0) {
								n2--;
								str3 = str2[n2] + prefix + str3;
							}
							tablePaths.c(str);
							tablePaths.Wu(str3, str1);
							tableNames.Wu(str3, "");
						}
						n1--;
						str = split[n1] + prefix + str;
					}
					// Once the first segment is reached and the name is still taken, numeric
					// suffixes are tried from 2 upwards. If "item" and "item2" are taken, the name
					// becomes "item3".
					if (n1 == 0 && tablePaths.ContainsKey(str)) {
						Int32 suffix = 2;
						while (tablePaths.ContainsKey(str + suffix)) {
							suffix++;
						}
						str = str + suffix;
					}
					tableNames.Wu(str, "");
					tablePaths.Wu(str, item);
				}
				// tableNames was only needed for clash detection during naming.
				tableNames.Clear();
				// pathTables is the reverse lookup, from path to table name, and is used to name
				// each row's parent table.
				StringMap<string, string> pathTables = new StringMap<string, string>();
				KeyEnumerator keys = tablePaths.M();
				while (keys.mi()) {
					String key = (String) keys.mB();
					pathTables.Wu(tablePaths.X(key), key);
				}
				keys = tablePaths.M();
				// For each table, excludepaths lists the other paths nested under it, with a
				// trailing "/" plus PathConstants.f trimmed by two characters. The parent is the
				// longest other path that is an ancestor. Example: for /a/b, the path /a/b/c is
				// excluded and /a becomes the parent path.
				while (keys.mi()) {
					String key = (String) keys.mB();
					String currentPath = tablePaths.X(key);
					B.SetOutput("tablename", key);
					B.SetOutput("other:metadatadiscoveryuri", uri);
					B.SetOutput("other:xpath", currentPath);
					PathBuilder paths = new PathBuilder();
					String currentMatch = "";
					using (ItemEnumerator<string> enumerator = vs.c()) {
						while (enumerator.MoveNext()) {
							String _xPath = enumerator.Current;
							if (_xPath.Equals(currentPath)) {
								continue;
							}
							// The appended "/" keeps /a/bc from counting as nested under /a/b.
							if (_xPath.StartsWith(currentPath + "/")) {
								if (paths.b() > 0) {
									paths.mA(DataModelNames.cra);
								}
								if (_xPath.EndsWith("/" + PathConstants.f)) {
									paths.mA(StringSlicer.F(_xPath, 0, _xPath.Length - 2));
								} else {
									paths.mA(_xPath);
								}
							} else if (currentPath.StartsWith(_xPath + "/")) {
								if (_xPath.Length > currentMatch.Length) {
									currentMatch = _xPath;
								}
							}
						}
					}
					B.SetOutput("other:excludepaths", paths.ToString());
					// parenttablename is set only when an ancestor was found. When none was found,
					// parenttablepath is empty.
					if (pathTables.ContainsKey(currentMatch)) {
						B.SetOutput("other:parenttablename", pathTables.X(currentMatch));
					}
					B.SetOutput("other:parenttablepath", currentMatch);
					SetBaseOutputs();
					B.PushItem();
				}
				return;
			}
			String parentPath = "";
			using (ItemEnumerator<string> enumerator = vs.c()) {
				while (enumerator.MoveNext()) {
					String str4 = enumerator.Current;
					// This is a plain string prefix test, not a segment test. For [/a/b, /a] the
					// result is /a, and for [/a, /c] it stays /a.
					if (parentPath.Length == 0) {
						parentPath = str4;
					} else if (parentPath.StartsWith(str4)) {
						parentPath = str4;
					}
				}
			}
			String tableName = attr;
			// The name comes from the text after the last '/', so "/a/b" gives "b". A trailing '/'
			// falls back to attr. A final PathConstants.f segment is dropped and the segment
			// before it is used. A remainder of at most one character with no later '/', such as
			// "/", also falls back to attr.
			if (!StringUtil.IsNullOrEmpty(parentPath)) {
				Int32 n1 = parentPath.LastIndexOf('/');
				tableName = StringSlicer.P(parentPath, n1 + 1);
				if (StringUtil.IsNullOrEmpty(tableName)) {
					tableName = attr;
				} else if (tableName.Equals(PathConstants.f)) {
					parentPath = StringSlicer.F(parentPath, 0, n1);
					n1 = parentPath.LastIndexOf('/');
					if (n1 <= 0 && !(parentPath.Length > 1)) {
						tableName = attr;
					} else {
						tableName = StringSlicer.P(parentPath, n1 + 1);
					}
				}
			}
			B.SetOutput("tablename", tableName);
			B.SetOutput("other:metadatadiscoveryuri", uri);
			if (PushErrorsInResultSet) {
				B.SetOutput("other:pusherrorsinresultset", "TRUE");
			}
			if (sb.b() > 0) {
				B.SetOutput("other:xpath", sb.ToString());
			}
			SetBaseOutputs();
			B.PushItem();
		}

		/// <summary>
		/// Splits on DataModelNames.cra, normalizes each entry through PathConstants.e, and drops
		/// duplicates while keeping first-seen order.
		/// </summary>
		private StringList<string> ParseXPaths(String str) {
			String[] strArrays = StringUtil.wU(str, true, DataModelNames.cra);
			StringList<string> strings = new StringList<string>();
			String[] strArrays1 = strArrays;
			for (Int32 i = 0; i < strArrays1.Length; i++) {
				String str1 = strArrays1[i];
				String str2;
				if (StringUtil.IfEmpty(crf.GetConnectionProperty("XMLFormat"), "XML").ToUpper().Equals("XMLTABLE")) {
					// In XMLTABLE format, an entry such as "row:/a" keeps everything up to and
					// including the ':' as it is and normalizes only the path after it. num > 0
					// ignores a colon at index 0.
					int num = str1.IndexOf(":/");
					if (num > 0) {
						str2 = StringSlicer.F(str1, 0, num + 1) + PathConstants.e(StringSlicer.P(str1, num + 1), true);
					} else {
						str2 = PathConstants.e(str1, true);
					}
				} else {
					str2 = PathConstants.e(str1, true);
				}
				if (!strings.Contains(str2)) {
					strings.Add(str2);
				}
			}
			return strings;
		}

		/// <summary>
		/// These are the columns shared by every row except XMLTABLE rows, which set them
		/// individually.
		/// </summary>
		private void SetBaseOutputs() {
			B.SetOutput("BaseCatalogName", CatalogName);
			B.SetOutput("BaseSchemaName", SchemaName);
			B.SetOutput("TableType", "TABLE");
		}

		/// <summary>
		/// This field is only assigned in non-compatibility mode. It is read by the XMLTABLE and
		/// final single-row branches.
		/// </summary>
		internal Boolean PushErrorsInResultSet = false;

		public XmlSchemaDiscoveryOperation() {
		}
	}

	/// <summary>
	/// Tests the connection by listing tables, falling back to views, and then reading the columns
	/// of the first one found.
	/// </summary>
	internal class TestConnectionOperation : DataModelNames, RSSBus.RSBOperation {
		public String Info() {
			return "";
		}

		public void Exec(RSSBus.RSBContext context) {
			this.h(context);
			PathResolver.ValidateUris(B, cre, R, this.G);

			String uri = cre.GetAttr("uri", 0);
			try {
				// Every exception here is wrapped, including the RSBException thrown when no
				// tables, views or URI exist. The output "success" is reached only when nothing
				// throws.
				EvdeFen.Sql.TableInfo[] tables = crf.GetTables(crf.GetCatalogName(), crf.GetSchemaName(), null);
				if (tables == null || tables.Length == 0) {
					tables = crf.GetViews(crf.GetCatalogName(), crf.GetSchemaName(), null);
				}
				if (tables != null && tables.Length > 0) {
					crf.GetColumns(tables[0].GetCatalogName(), tables[0].GetSchemaName(), tables[0].GetTableName());
				} else if (StringUtil.IsNullOrEmpty(uri)) {
					throw new RSSBus.RSBException("TestConnection", "URI or DataSource must be set if schemas are not available in " + crf.st());
				}
			} catch (Exception e) {
				throw new AzureConfigException(e);
			}
			B.SetOutput("success", "true");
			B.PushItem();
		}

		public TestConnectionOperation() {
		}
	}

	internal class CursorState : IDirectoryStore {
		/// <summary>
		/// Iterator must be non-null when this runs, because End is called on it before both fields
		/// are cleared.
		/// </summary>
		public void Release() {
			Iterator.End();
			Iterator = null;
			CurrentOperation = null;
		}

		public RSSBus.RSBIterator Iterator = null;
		public PassThroughOperation CurrentOperation = null;

		public CursorState() {
		}
	}

	internal class CloseHandleOperation : RSSBus.RSBOperation {
		public String Info() {
			return "";
		}

		public void Exec(RSSBus.RSBContext context) {
			String handle = context.GetInput("handle");
			// A missing or empty handle fails before anything else happens.
			if (StringUtil.IsNullOrEmpty(handle)) {
				throw new RSSBus.RSBException("Close", "Handle required by Close operation");
			}
			DocumentFactory.b(handle);
		}

		public CloseHandleOperation() {
		}
	}

	/// <summary>
	/// Loads a URI or inline text for the Consumer and records the first completion error so it can
	/// be raised after cleanup. cancelled is never cleared, so an instance stays cancelled after
	/// Cancel.
	/// </summary>
	internal class ResourceLoader {
		internal ResponseHeaderCollector ResponseHandler;
		internal DatabaseWriter Consumer;

		/// <summary>
		/// A uri takes precedence over text. parsedata falls back to true.
		/// </summary>
		protected internal void LoadResource(RSSBus.RSBContext context) {
			EvdeFen.Sql.IDataConnection connection = (EvdeFen.Sql.IDataConnection) context.GetObject("connection");
			String filelocation = context.GetInput("filelocation");
			String uri = context.GetInput("uri");
			String rawData = context.GetInput("text");
			Boolean parseData = StringUtil.ToBool(context.GetInput("parsedata"), true);

			if (StringUtil.IsNullOrEmpty(uri) && StringUtil.IsNullOrEmpty(rawData)) {
				throw new AzureConfigException("The uri or text attribute must be specified.");
			}
			Boolean failed = false;
			Completed = false;
			if (!StringUtil.IsNullOrEmpty(uri)) {
				try {
					try {
						// A None storage kind means the URI could not be resolved, and the load
						// stops.
						EntryKind kind = ConnectionStringParser.DetectStorageType(uri, connection);
						if (kind == EntryKind.None) {
							throw new AzureConfigException("Could not resolve URI " + uri + ", check that a file exists there");
						}
						if (kind == EntryKind.File) {
							uri = StringUtil.e(filelocation, StringUtil.e(uri));
							// With ShouldFetch false, a file is read whole, decoded and sent
							// directly, without a storage provider. The return still runs the
							// finally block, so CompleteCallback runs a second time and any
							// PendingException is thrown.
							if (!ShouldFetch) {
								byte[] data = StringUtil.U(context, uri);
								bool[] detected = new bool[1];
								int[] offset = new int[1];
								String charset = EncodingDetector.DecodeWithDetection(data, "utf-8", detected, offset);
								// A detected charset keeps its returned byte offset. Otherwise
								// decoding starts at byte 0.
								if (!detected[0]) {
									offset[0] = 0;
								}
								String text = StringUtil.l(data, offset[0], data.Length - offset[0], charset);
								// TextFormat must match exactly in upper case. The default "NONE"
								// leaves the text unchanged.
								if (TextFormat.Equals("BASE64")) {
									text = StringUtil.BQ(text);
								} else if (TextFormat.Equals("HTML")) {
									text = StringUtil.Bh(text);
								} else if (TextFormat.Equals("XML")) {
									text = StringUtil.BY(text);
								}
								SendText(text);
								CompleteCallback();
								return;
							}
						}
						RSSBus.RSBItem item = context.CreateItem();
						StringUtil.wK(context.GetInputItem(), item, false);
						item.SetAttr("URI", uri);
						TableLookup.b(item, connection);
						PathResolver.ConfigureConnection(context, item, connection);
						ConnectionSettings settings = new ConnectionSettings(context, item);
						// Handler order: a Consumer is used when present. Otherwise, when
						// parsedata is false, a ThresholdWriter is set, and it cancels the load
						// after 4096 characters.
						if (Consumer != null) {
							settings.SetHandler(Consumer);
						} else if (!parseData) {
							settings.SetHandler(new ThresholdWriter(this));
						}
						// HTTP and HTTPS collect response headers, files get charset detection,
						// and any other kind uses the plain provider.
						if (kind == EntryKind.Http || kind == EntryKind.Https) {
							this.ResponseHandler = new ResponseHeaderCollector(settings, Consumer);
							ResultRequest = StorageFactory.GetInstance().CreateProvider(settings, this.ResponseHandler);
						} else if (kind == EntryKind.File) {
							ResultRequest = StorageFactory.GetInstance().CreateProvider(settings, new EncodingDetector(settings));
						} else {
							ResultRequest = StorageFactory.GetInstance().Create(settings);
						}
						RemoteFileInfo file = new RemoteFileInfo(settings.GetStorageType(), settings.GetRemotePath());
						ResultRequest.Download(file);
					} catch (Exception ex) {
						failed = true;
						// An exception raised after Cancel counts as a normal end, so any held
						// PendingException can still surface. Only an RSBException is rethrown
						// unchanged; anything else is wrapped.
						if (cancelled) {
							failed = false;
						} else {
							if (ex is RSSBus.RSBException) {
								throw;
							}
							throw new AzureConfigException(ex);
						}
					}
				} finally {
					// The provider is closed and completion is signalled on every exit path. A
					// held consumer error is thrown only when the load itself did not fail, so a
					// real failure is never masked.
					ReleaseResult();
					CompleteCallback();
					if (!failed && PendingException != null) {
						throw PendingException;
					}
				}
			} else {
				SendText(rawData);
				CompleteCallback();
				if (PendingException != null) {
					throw PendingException;
				}
			}
		}

		/// <summary>
		/// The flag is set before CompleteCallback so that a failure caused by the flush is treated
		/// as a cancellation. Repeat calls do nothing, and every exception is swallowed.
		/// </summary>
		public void Cancel() {
			if (cancelled) {
				return;
			}
			try {
				cancelled = true;
				CompleteCallback();
				if (ResultRequest != null) {
					ResultRequest.Flush();
				}
			} catch (Exception) {
			}
		}

		/// <summary>
		/// A later RSBException overwrites an earlier held one here, whereas CompleteCallback keeps
		/// the first.
		/// </summary>
		public void SendText(String data) {
			try {
				if (Consumer != null) {
					Consumer.c(data);
				}
			} catch (RSSBus.RSBException e) {
				this.PendingException = e;
			}
		}

		/// <summary>
		/// Keeps the first error only. Exceptions that are not RSBException are wrapped so they can
		/// be held in the same field.
		/// </summary>
		public void CompleteCallback() {
			try {
				if (Consumer != null) {
					Consumer.L();
				}
			} catch (RSSBus.RSBException ex) {
				if (PendingException == null) {
					this.PendingException = ex;
				}
			} catch (Exception cx) {
				if (PendingException == null) {
					this.PendingException = new AzureConfigException(cx);
				}
			}
		}

		private void ReleaseResult() {
			if (ResultRequest != null) {
				ResultRequest.Close();
			}
		}

		protected internal IFileStore ResultRequest = null;
		protected internal RSSBus.RSBException PendingException = null;
		private Boolean cancelled = false;
		protected internal Boolean ShouldFetch = true;
		protected internal Boolean Completed = false;
		protected internal String TextFormat = "NONE";

		public ResourceLoader() {
		}

		public static String DefaultNamespacePrefix = "pxml";
		public static String PathSeparator = "/";
	}

	internal sealed class EncodingDetector : StorageArgs {
		public EncodingDetector(ConnectionSettings settings) : base(settings) {
		}

		/// <summary>
		/// The result of StringUtil.wz is used first. When it does not detect a charset, the XML
		/// declaration is read. If reading it fails, the default charset is used.
		/// </summary>
		public static String DecodeWithDetection(byte[] data, String defaultCharset, bool[] detected, int[] offset) {
			String charset = StringUtil.wz(data, detected, offset);
			if (detected[0]) {
				return charset;
			}
			try {
				return ReadDeclaredEncoding(data, defaultCharset);
			} catch (RSSBus.RSBException) {
				return defaultCharset;
			}
		}

		/// <summary>
		/// Reads at most the first 100 bytes as UTF-8. For `&lt;?xml version="1.0"
		/// encoding="ISO-8859-1"?&gt;` the quote is at start+9, the length of "encoding=". The
		/// value runs from start+10 to the matching quote, which must come before "?&gt;".
		/// </summary>
		private static String ReadDeclaredEncoding(byte[] data, String defaultCharset) {
			try {
				String charset = defaultCharset;
				int length = Math.Min(data.Length, 100);
				String head = StringUtil.l(data, 0, length, "utf-8");
				if (head.StartsWith("<?xml")) {
					int start = head.IndexOf("encoding=");
					int end = head.IndexOf("?>");
					// start < end requires the attribute to appear inside the declaration.
					if (start < end) {
						int valueStart = start + 10;
						char quote = head[start + 9];
						int valueEnd = head.IndexOf(quote, valueStart);
						if ((quote == '\'' || quote == '"') && valueEnd != -1 && valueEnd < end) {
							charset = StringSlicer.F(head, valueStart, valueEnd);
						}
					}
				}
				return charset;
			} catch (Exception ex) {
				throw new RSSBus.RSBException("getXMLData", ex.Message, ex);
			}
		}

		protected internal override String xv(byte[] data, String defaultCharset, bool[] detected, int[] offset) {
			return DecodeWithDetection(data, defaultCharset, detected, offset);
		}
	}

	internal sealed class ResponseHeaderCollector : StorageArgs {
		private readonly DatabaseWriter consumer;
		private bool contentTypeHandled;
		private readonly StringMap<string, string> headers = new StringMap<string, string>();

		public ResponseHeaderCollector(ConnectionSettings settings, DatabaseWriter consumer) : base(settings) {
			this.consumer = consumer;
		}

		/// <summary>
		/// Headers are stored under lower-case names, and a repeated header is joined with commas:
		/// two Accept values "a" and "b" become "a,b". Set-Cookie, in any case, is not stored. A
		/// header named exactly "Content-Type" is also passed to the consumer.
		/// </summary>
		public override void p(String name, String value) {
			base.p(name, value);
			if (!StringUtil.EqualsIgnoreCase(name, "Set-Cookie")) {
				if (this.headers.ContainsKey(name.ToLower())) {
					value = this.headers.X(name.ToLower()) + "," + value;
				}
				this.headers.Wu(name.ToLower(), value);
			}
			if (consumer != null && !contentTypeHandled && name.Equals("Content-Type")) {
				consumer.s(value);
			}
		}

		/// <summary>
		/// Returns the live map, not a copy.
		/// </summary>
		public StringMap<string, string> GetHeaders() {
			return this.headers;
		}
	}

	internal sealed class ThresholdWriter : IRowWriter {
		private ResourceLoader owner;
		private bool stopped = false;
		/// <summary>
		/// remaining is a 4096-character budget shared by both write methods. Writes of 3000 and
		/// 1500 characters bring it to -404, which triggers Cancel. Later writes call Cancel again,
		/// and that call does nothing once cancelled.
		/// </summary>
		private int remaining = 4096;

		internal ThresholdWriter(ResourceLoader owner) {
			this.owner = owner;
		}

		public void WriteChars(char[] buffer) {
			if (!this.stopped) {
				remaining -= buffer.Length;
				if (remaining <= 0) {
					owner.Cancel();
				}
			}
		}

		/// <summary>The end of the data: a watcher has nothing to finish.</summary>
		public void N() { }

		public void K(char[] buffer, int offset, int count) {
			if (!this.stopped) {
				remaining -= count;
				if (remaining <= 0) {
					owner.Cancel();
				}
			}
		}

		/// <summary>
		/// Restores the full budget so the writer can watch another load.
		/// </summary>
		public void ResetBuffer() {
			this.stopped = false;
			remaining = 4096;
		}

		public void Close() {
		}
	}

	internal class DomGetOperation : RSSBus.RSBOperation {
		public String Info() {
			return "";
		}

		/// <summary>
		/// Needs at least one map:* entry. Each non-empty repeatelement contributes the entries
		/// DomHelper.b returns for it, and an empty one contributes an empty base. ITEM mode (the
		/// case-insensitive default) pushes one item per base with only non-null values. Any other
		/// mode writes every value at index i of a single item, with null written as "".
		/// </summary>
		public void Exec(RSSBus.RSBContext context) {
			DomDocument data = DocumentFactory.q(context, context.GetInput("handle"));
			HeaderMap map = StringUtil.SR(context.GetInputItem(), "map:*");
			if (map.D() == 0) {
				throw new RSSBus.RSBException("DOMGet", "At least one entry for map:* required by DOMGet operation");
			}
			ArnPairList<string> elements = new ArnPairList<string>();
			if (context.GetInputCount("repeatelement") > 0) {
				Boolean recurseNodes = StringUtil.PA(context.GetInput("recursenodes"), false);
				for (Int32 i = 0; i < context.GetInputCount("repeatelement"); i++) {
					String elemName = StringUtil.IfEmpty(context.GetInput("repeatelement", i), "");
					if (StringUtil.IsNullOrEmpty(elemName)) {
						elements.Add("");
					} else {
						elements.P(DomHelper.b(data, elemName, recurseNodes));
					}
				}
			} else {
				elements.Add("");
			}
			Boolean itemMode = StringUtil.EqualsIgnoreCase(StringUtil.IfEmpty(context.GetInput("repeatmode"), "ITEM"), "ITEM");
			for (Int32 i = 0; i < elements.U(); i++) {
				String baseElemName = elements.s(i);
				// A "/" is added after the base, so base "/root/row" with point "name" is read as
				// "/root/row/name".
				if (!StringUtil.IsNullOrEmpty(baseElemName) && !baseElemName.EndsWith("/")) {
					baseElemName += "/";
				}
				KeyEnumerator enumerator = map.s();
				while (enumerator.mi()) {
					String elemName = (String) enumerator.mB();
					String point = (String) map.w(elemName);
					String val = DocumentFactory.F(data, baseElemName + point);
					if (itemMode) {
						if (val != null) {
							context.SetOutput(elemName, val);
						}
					} else {
						context.SetOutput(elemName, val == null ? "" : val, i);
					}
				}
				if (itemMode) {
					context.PushItem();
				}
			}
			if (!itemMode) {
				context.PushItem();
			}
		}

		public DomGetOperation() {
		}
	}

	internal class DomSearchOperation2 : RSSBus.RSBOperation {
		public String Info() {
			return "";
		}

		/// <summary>
		/// With a handle, matches are pushed straight from that document. Otherwise the cached
		/// "_xml" document is used, or it is reloaded from uri or text when IsSource does not
		/// match.
		/// </summary>
		public void Exec(RSSBus.RSBContext context) {
			Boolean recurseNodes = StringUtil.PA(context.GetInput("recursenodes"), false);
			String xpath = context.GetInput("xpath");
			String handle;
			ArnPairList<string> elements;
			if (StringUtil.IsNullOrEmpty(xpath)) {
				throw new RSSBus.RSBException("DOMSearch", "XPath required by DOMSearch operation");
			}
			xpath = xpath.Trim();
			handle = context.GetInput("handle");
			if (!StringUtil.IsNullOrEmpty(handle)) {
				elements = DomHelper.b(DocumentFactory.q(context, handle), xpath, recurseNodes);
				for (Int32 i = 0; i < elements.U(); i++) {
					context.SetOutput("xpath", elements.s(i));
					context.PushItem();
				}
				return;
			}
			Object o = context.GetObject("_xml");
			DomDocument xm = (DomDocument) o;
			String uri = context.GetInput("uri");
			String stringData = context.GetInput("text");
			if (!StringUtil.IsNullOrEmpty(uri)) {
				if (xm == null || !xm.IsSource(uri)) {
					handle = DocumentFactory.w(1, uri, context.GetInput("schemafile"), context);
					xm = DocumentFactory.q(context, handle);
				}
			} else if (!StringUtil.IsNullOrEmpty(stringData)) {
				if (xm == null || !xm.IsSource(stringData)) {
					handle = DocumentFactory.w(3, stringData, context.GetInput("schemafile"), context);
					xm = DocumentFactory.q(context, handle);
				}
			} else if (xm == null) {
				throw new RSSBus.RSBException("DOMSearch", "Unable to find XML object, make sure the file has been loaded.");
			}
			try {
				// When a new document was opened, the path is reset to "/" afterwards. Otherwise
				// the cached document's current path is restored.
				String oldPath = (handle == null) ? xm.CurrentPath() : "/";
				elements = DomHelper.b(xm, xpath, recurseNodes);
				// During each PushItem the context's "_xml" object is the searched document,
				// positioned on the match. The original object is put back afterwards.
				context.SetObject("_xml", xm);
				try {
					for (Int32 i = 0; i < elements.U(); i++) {
						xm.SetPath(elements.s(i));
						context.SetOutput("xpath", elements.s(i));
						context.SetOutput("xname", xm.CurrentName());
						context.PushItem();
						if (oldPath != null) {
							xm.SetPath(oldPath);
						}
					}
				} finally {
					if (oldPath != null) {
						xm.SetPath(oldPath);
					}
					context.SetObject("_xml", o);
				}
			} finally {
				if (handle != null) {
					// A handle opened in this call is passed to DocumentFactory.b, the same call
					// CloseHandleOperation makes.
					DocumentFactory.b(handle);
				}
			}
		}

		public DomSearchOperation2() {
		}
	}
}
