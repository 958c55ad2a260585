/*
 * Turns an UPDATE into OData write requests. ExecuteUpdate sends an UPDATE without a SELECT source
 * straight to ODataUpdateStep and turns four not-found server messages into KeyNotFoundError. An
 * UPDATE fed by a SELECT goes to ExecuteBatch. ExecuteBatch reads the source rows from
 * dcr.GetQueryCache() and writes one HTTP request per row into a single multipart body, recording
 * an identifier for each row. It then removes #temp tables, passes the body through ReadHandler
 * and gives the responses with the identifiers to m. HttpMethod is read and may be overwritten by
 * ExecuteBatch.
 */
using System;
using System.Text;
using System.IO.Compression;
using System.Text.RegularExpressions;
using EvdeFen.Sql;
using System.Linq;
namespace DevOpsConnector
{
	internal class BatchUpdateHandler : RequestHandlerBase, IOperation
	{
		public string GetLabel()
		{
			return "";
		}

		public void Execute(IRequestContext exec)
		{
			L(exec);
			ExecuteUpdate(exec);
		}

		public void ExecuteUpdate(IRequestContext exec)
		{
			EvdeFen.Sql.SqlParser parser = (EvdeFen.Sql.SqlParser)exec.Di("query");
			// A direct update has no SELECT source, e.g. UPDATE t SET a=1 WHERE id=5; UPDATE ...
			// SELECT takes the batch path.
			if (parser.GetUpdate() != null && parser.GetUpdate().GetSelect() == null)
			{
				//need to do a direct update
				try
				{
					// UpdateHTTPMethod takes precedence over HttpMethod; when QL holds for both,
					// httpmethod on dcn is left as it was.
					if (!StringUtil.QL(dcr.GetConnectionProperty("UpdateHTTPMethod")))
					{
						//user specified a value, use it
						dcn.KU("httpmethod", dcr.GetConnectionProperty("UpdateHTTPMethod"));
					}
					else if (!StringUtil.QL(HttpMethod))
					{
						//sql insert method was patch or put, use it
						dcn.KU("httpmethod", HttpMethod);
					}
					g(exec, ColumnMap, new ODataUpdateStep(), ContinueOnError, "", EntitySetName, "update", parser.GetUpdate().GetCriteria());
				}
				catch (DataAccessException e)
				{
					// These four server messages count as a missing row and are rethrown as
					// KeyNotFoundError with the same text; any other DataAccessException is
					// rethrown.
					if (StringUtil.LD(e).Contains("Resource not found for the segment") || StringUtil.LD(e).Contains("The specified entity does not exist.") || StringUtil.LD(e).Contains("Resource could not be discovered.") || StringUtil.LD(e).Contains("Id is malformed."))
					{
						throw new KeyNotFoundError(StringUtil.LD(e));
					}
					else
					{
						throw e;
					}
				}
			}
			else
			{
				ExecuteBatch(exec);
			}
		}


		private void ExecuteBatch(IRequestContext exec)
		{

			// useidurl mirrors base.N, which also decides later whether row identifiers are
			// request URIs or key-column values.
			dcn.KU("useidurl", base.N.ToString());

			EvdeFen.Sql.SqlParser parser = (EvdeFen.Sql.SqlParser)exec.Di("query");
            // A set HTTPTestFile fixes the boundaries to guid, or guid_1, guid_2 and so on per
            // record, so the body text is repeatable; otherwise the StringUtil.h result is used.
            bool isTestFile = !StringUtil.QL(dcr.GetConnectionProperty("HTTPTestFile"));
			//setup the boundaries for the batch
			string BATCH_ID = isTestFile ? "guid" : StringUtil.h();
			SqlTextBuilder output = new SqlTextBuilder();
			// With base.i the whole batch shares one changeset opened here and closed after the
			// loop; otherwise each record opens and closes its own batch part and changeset inside
			// the loop.
			if (base.i)
			{
				output.Uj("--batch_").Uj(BATCH_ID).Uj("\r\n");
			}
			string chboundary = isTestFile ? "guid" : StringUtil.h();
			if (base.i)
			{
				output.Uj("Content-Type: multipart/mixed; boundary=changeset_").Uj(chboundary).Uj("\r\n\r\n");
			}


			EvdeFen.Sql.TableInfo tInfo = RequestHandlerBase.q(dcr, exec, dcn, parser.GetStatement().GetTable().GetSchema(), parser.GetStatement().GetTableName(), true);

			string service = parser.GetUpdate().GetSelect().GetTable().GetName();

			string tableName = tInfo.GetTableName();
			string URI = tInfo.GetExtraInfo("other:TableHref");
			string hostNameWithPort = StringHelper.w(URI, URI.IndexOf("://") + 3);
			if (hostNameWithPort.Contains("/"))
			{
				hostNameWithPort = StringHelper.u(hostNameWithPort, 0, hostNameWithPort.IndexOf("/"));
			}

			double batchVersion = M();
			string contenttype = y(tInfo);
			CacheDictionary<string, ColumnMapping> metadata = new CacheDictionary<string, ColumnMapping>();
			CacheDictionary<string, string> colMap = new CacheDictionary<string, string>();
			ReferenceMap PKCOLS = new ReferenceMap();
			O(tableName, exec, metadata, colMap, PKCOLS);


			DataSource copyConnection = dcr.GetQueryCache();
			RecordReader srcCompilation = null;
			RecordSetBinding compilation = null;

			try
			{
				srcCompilation = copyConnection.q(new EvdeFen.Sql.SqlTable(service));

				compilation = new RecordSetBinding(srcCompilation, parser.GetUpdate().GetSelect().GetColumns(), parser.GetUpdate().GetColumns(), parser.GetUpdate().GetTable(), (IDataConnection)dcr);

			}
			catch (Exception e)
			{
				throw new ConnectorException(ErrorFormatter.y(e));
			}
			ChangeList insertedIds = new ChangeList();

			// Default verb when none is set: PATCH when M() is 3 or more, PUT below, so 4.0 gives
			// PATCH and 2.0 gives PUT. UpdateHTTPMethod then overrides either.
			if (StringUtil.QL(HttpMethod))
			{
				HttpMethod = M() >= 3 ? "PATCH" : "PUT";
			}


			if (!StringUtil.QL(dcr.GetConnectionProperty("UpdateHTTPMethod")))
			{
				//user wants patch or put specifically
				HttpMethod = StringUtil.TB(dcr.GetConnectionProperty("UpdateHTTPMethod"));
			}


			int etagPos = -1;
			// With no source records no request is written, and the body holds only boundary
			// lines.
			if (srcCompilation.HK() > 0)
			{

				for (int x = 0; srcCompilation.Hs(); x++)
				{

					if (x == 0 && srcCompilation.pN("etag") > -1)
					{ //all etags are the same for all records, just grab one
						etagPos = srcCompilation.pN("etag");
					}

					string etag = "";
					if (etagPos > -1)
					{
						etag = srcCompilation.pj(etagPos);
					}
					// Z is applied even to an empty etag; the If-Match header below falls back to
					// * when the result is empty.
					etag = Z(etag);

					DataRow2 temp = RequestHandlerBase.fA(dcm, srcCompilation, compilation);

					string fullURI = G(metadata, tInfo, M(), false, temp, "");




					if (!base.i)
					{

						//create sub boundary for each record
						chboundary = isTestFile ? "guid_" + (x + 1) : StringUtil.h();
						output.Uj("--batch_").Uj(BATCH_ID).Uj("\r\n");
						output.Uj("Content-Type: multipart/mixed; boundary=changeset_").Uj(chboundary).Uj("\r\n\r\n");
					}
					//start the request
					output.Uj("--changeset_").Uj(chboundary).Uj("\r\n");
					//set the Headers
					output.Uj("Content-Type: application/http\r\nContent-Transfer-Encoding: binary\r\n\r\n");
					// Content-ID is the 1-based record position, so the third record carries
					// Content-ID 3.
					output.Uj(HttpMethod).Uj(" ").Uj(fullURI).Uj(h()).Uj(" HTTP/1.1\r\nHost: ").Uj(hostNameWithPort).Uj("\r\nAccept-Encoding: gzip, deflate\r\nContent-Type: ").Uj(contenttype).Uj("\r\nContent-ID: ").Uj((x + 1)).Uj("\r\n");
					// dcy adds the cookie and CSRF token that CsrfTokenFetcher saves as _sapcookie
					// and _sapcsrftoken.
					if (dcy)
					{
						output.Uj("Cookie: ").Uj(dcr.GetConnectionProperty("_sapcookie")).Uj("\r\n");
						output.Uj("X-CSRF-Token: ").Uj(dcr.GetConnectionProperty("_sapcsrftoken")).Uj("\r\n");
					}
					if (contenttype.Equals("application/atom+xml"))
					{
						output.Uj("accept: application/atom+xml,application/atomsvc+xml,application/xml\r\n");
					}
					else
					{
						output.Uj("accept: application/json\r\n");
					}
					// With e set, each request carries If-Match with the record's etag, or * when
					// that etag is empty.
					if (e)
					{
						output.Uj(!StringUtil.QL(etag) ? "If-Match: " + etag + "\r\n" : "If-Match: *\r\n");
					}

					// One identifier per record is appended in record order, matching the
					// Content-ID numbering: the request URI when base.N is set, otherwise the
					// colMap key-column values.
					if (base.N)
					{
						ObjectDictionary insertedIdentifier = new ObjectDictionary();
						if (fullURI != null)
						{
							insertedIdentifier.G("Id", fullURI);
						}
						insertedIds.Add(insertedIdentifier);
					}
					else
					{
						//create Id from columns
						ObjectDictionary insertedIdentifier = new ObjectDictionary();
						Enumerator2 keysEnumerator = colMap.E();
						while (keysEnumerator.Ur())
						{ //build Id from primary key columns
							string col = (string)keysEnumerator.UY();
							string mapped = colMap.P(col);
							// Mapped names are lowercased before lookup; a key column missing from
							// the source or holding null is left out of the identifier.
							if (srcCompilation.pN(mapped.ToLower()) > -1)
							{
								string val = srcCompilation.pj(srcCompilation.pN(mapped.ToLower()));
								if (val != null)
								{
									insertedIdentifier.G(mapped, val);
								}
							}
						}
						insertedIds.Add(insertedIdentifier);
					}

					string requestData = R(srcCompilation, contenttype, batchVersion, PKCOLS, metadata, colMap, compilation, "", "update");

					// Only a non-empty XML payload gets the XML declaration; Content-Length is
					// taken from the length of Lc(requestData), not of requestData itself.
					if (!StringUtil.QL(requestData) && contenttype.Contains("xml"))
					{
						requestData = "<?xml version=\"1.0\" encoding=\"utf-8\" standalone=\"yes\"?>\r\n" + requestData;
					}


					output.Uj("Content-Length: ").Uj(StringUtil.Lc(requestData).Length).Uj("\r\n");

					output.Uj("\r\n").Uj(requestData).Uj("\r\n\r\n");
					if (!base.i)
					{
						output.Uj("--changeset_").Uj(chboundary).Uj("--\r\n\r\n");
					}

				}

				//drop any remaining #temp tables
				for (int x = 0; x < compilation.V.Length; x++)
				{
					// Each value read here at index compilation.y[x] that contains #temp after its
					// first character names a temp table handed to TempTableCleaner.S; any failure
					// there aborts the batch with ConnectorException.
					string temp = srcCompilation.pj(compilation.y[x]);
					if (temp != null)
					{
						if (temp.ToLower().IndexOf("#temp") > 0)
						{
							try
							{
								TempTableCleaner.S(dcr.GetQueryCache(), temp);
							}
							catch (Exception ex)
							{
								throw new ConnectorException(ex);
							}
						}
					}
				}
			}

			// Closes the single shared changeset opened before the loop.
			if (base.i)
			{
				output.Uj("--changeset_").Uj(chboundary).Uj("--\r\n\r\n");
			}

			output.Uj("--batch_").Uj(BATCH_ID).Uj("--\r\n");

			dcn.KU("batchid", BATCH_ID);
			dcn.KU("postdata", output.ToString());
			// Per-record changesets always send continueonerror true; the shared changeset uses
			// the connection's ContinueOnError value.
			dcn.KU("continueonerror", base.i ? dcr.GetConnectionProperty("ContinueOnError") : "true");

			k(dcn);
			dcn.KU("parentType", "Singleton");

			// The assembled body on dcn is passed to ReadHandler through exec.ge; its rows go to m
			// together with insertedIds, which is in record order.
			DataRow2[] responses =  exec.ge(new ReadHandler(), dcn);


			m(exec, copyConnection, colMap, responses, base.N, insertedIds);
		}

        /// <summary>
        /// ColumnMap is used only by the direct update; the batch path builds its own metadata,
        /// colMap and key maps through O.
        /// </summary>
        internal CacheDictionary<string, EvdeFen.Sql.ColumnInfo> ColumnMap = new CacheDictionary<string, EvdeFen.Sql.ColumnInfo>();
        protected internal string EntitySetName = "";
        protected internal string ContinueOnError = "";
        protected internal string HttpMethod = "";
    }
}
