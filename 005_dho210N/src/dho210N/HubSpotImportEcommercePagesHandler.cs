/*
 * Sends one page of aggregate property data for an import as a PUT, then a second PUT that closes
 * the import with page and item counts. ez sets credentials, reads the page rows through
 * this.a.ev(), and calls SendPage before EndImport. That order matters because BuildAggregates
 * sets itemCount, which EndImport reports. Both URLs are built from the importstartedat,
 * objecttype and pagenumber inputs. Each request passes this handler as its third argument, and
 * its fv writes nothing.
 */
using dho210N;
using System;
using System.Windows.Forms;
using EvdeFen.Sql;
using System.Data.SqlTypes;
using System.Runtime.CompilerServices;

namespace dho210N {
	internal class HubSpotImportEcommercePagesHandler : HubSpotRequestHandler, IO, Om {
        	private bF pageData = null;
		/// <summary>
		/// JSON array under construction: it starts as "[" and gains one object plus a trailing ","
		/// for each row in BuildAggregates.
		/// </summary>
		private TextBuilder aggregatesJson = new TextBuilder("[");
		private int itemCount = 0;
		public HubSpotImportEcommercePagesHandler(){
		}

		public void ez(HubSpotOperationContext e) {
			base.SetCredentials();
			pageData = this.a.ev();
            SendPage();
            EndImport();
		}
        private void EndImport() { //marks the import as ended with its page and item counts
            T.SetValue("requestType", "PUT");
            this.o = "https://api.hubapi.com/import-pages/" + ParsedDateTime.p(v.GetInput("importstartedat"), true, true).jE() + "/" + v.GetInput("objecttype") + "/end";
            T.SetValue("url", this.o);
            // pageCount is the pagenumber input as given, so page 3 ends the import with pageCount
            // 3 and the itemCount counted while building this page.
            string s = "{\"pageCount\":" + v.GetInput("pagenumber") + ",\"itemCount\":" + this.itemCount + "}";
            T.SetValue("postdata", s);
            Om t = this;
            v.SendRequest(new HubSpotPlainRequestOperation(), T, t);
        }
		private void SendPage() { //sends the aggregate properties of the current page
            T.SetValue("requestType", "PUT");
            this.o = "https://api.hubapi.com/import-pages/" + ParsedDateTime.p(v.GetInput("importstartedat"), true, true).jE() + "/" + v.GetInput("objecttype") + "/" + v.GetInput("pagenumber");
            T.SetValue("url", this.o);
            T.SetValue("postdata", this.BuildAggregates());
            Om t = this;
            v.SendRequest(new HubSpotPlainRequestOperation(), T, t);
        }
        private string BuildAggregates() {
            string aggregates;
            try {
                // Each row becomes one object, with integratorObjectId from the row and one entry
                // under propertyNameToValues for each nested key/value item in that row's
                // propertyaggregate value.
                HubSpotScriptItem[] rows = Es.a(pageData, v.GetInput("PropertyAggregate"), "", "", false, true);
                this.itemCount = rows.Length;
                foreach (HubSpotScriptItem row in rows) {
                    string objectId = row.GetValue("integratorobjectid");
                    HubSpotScriptItem[] props = Es.a(pageData, row.GetValue("propertyaggregate"), "", "", false, true);
                    wQJ<string,string> properties = new wQJ<string, string>();
                    foreach (HubSpotScriptItem prop in props) {
                    properties.V(prop.GetValue("key"), prop.GetValue("value"));
                    }
                    JsonBodyBuilder json = new JsonBodyBuilder();
                    json.q("/json/integratorObjectId", objectId, JsonValueKinds<FO>.T);
                    ItemEnumeration names = properties.b();
                    while (names.vy())
                    {
                        string name = (string)names.vx();
                        json.q("/json/propertyNameToValues/" + name, properties.V(name), JsonValueKinds<FO>.T);
                    }
                    this.aggregatesJson.va(json.ToString()).va(",");
                }
                // Every object is followed by a comma, so the character at the position M reports
                // is replaced with "]" to close the array; when M reports -1, "]" is appended
                // instead, which turns a bare "[" into "[]".
                int last = this.aggregatesJson.M(",");
                if (last != -1) {
                    this.aggregatesJson.L(last, last+1, "]");
                } else {
                    this.aggregatesJson.va("]");
                }
                aggregates = this.aggregatesJson.ToString();
            } catch (Exception e) {
                throw new Us(e);
            }
            return aggregates;
        }
		public void fv(HubSpotScriptItem e) { //Don't really need to write anything since no messages can be returned
		}
		public string fl() {
			return null;
		}
	}
}
