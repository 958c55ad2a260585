/*
 * Builds one engagement record from the operation's inputs and sends it as a POST. ez writes the
 * engagement type, active flag, timestamp and four association id lists, then adds metadata fields
 * chosen by the engagement type. It sends the body to the engagement base address with
 * /json/engagement as the repeat element. AddField turns each raw input into JSON according to a
 * type tag and skips inputs that fail the ax.LZ test. fv copies each reply item into an output row
 * and pushes it.
 */
using dho210N;
using System;
using System.Windows.Forms;
using EvdeFen.Sql;



namespace dho210N {
	internal class HubSpotInsertEngagementHandler : HubSpotRequestHandler, IO, Om {
		public void ez(HubSpotOperationContext io) {
			JsonBodyBuilder sbRequestJsonString = new JsonBodyBuilder();

			string engagementType = io.GetInput("engagementtype");
			// When engagementtype fails the ax.LZ test, the engagement defaults to NOTE, so its
			// metadata comes from notebody.
			if (ax.LZ(engagementType)) {
				engagementType = "NOTE";
			}
			sbRequestJsonString.q("/json/engagement/type", engagementType, JsonValueKinds<FO>.T);


			this.AddField(sbRequestJsonString, "/json/engagement/active", io.GetInput("engagementisactive"), "boolean");
			this.AddField(sbRequestJsonString, "/json/engagement/timestamp", io.GetInput("engagementtime"), "datetime");
			
			
			this.AddField(sbRequestJsonString, "/json/associations/contactIds", io.GetInput("associatedcontacts"), "array");
			this.AddField(sbRequestJsonString, "/json/associations/companyIds", io.GetInput("associatedcompanies"), "array");
			this.AddField(sbRequestJsonString, "/json/associations/dealIds", io.GetInput("associateddeals"), "array");
			this.AddField(sbRequestJsonString, "/json/associations/ownerIds", io.GetInput("associatedowners"), "array");

			// string.Equals compares exactly, so "note" is sent as the type but gets no metadata
			// fields; any type outside these four also gets none.
			if(engagementType.Equals("NOTE")){
				this.AddField(sbRequestJsonString, "/json/metadata/body", io.GetInput("notebody"), "string");
			} else if(engagementType.Equals("EMAIL")){
				this.AddField(sbRequestJsonString, "/json/metadata/from/email", io.GetInput("fromemail"), "string");
				this.AddField(sbRequestJsonString, "/json/metadata/from/firstName", io.GetInput("fromfirstname"), "string");
				this.AddField(sbRequestJsonString, "/json/metadata/from/lastName", io.GetInput("fromlastname"), "string");
				this.AddField(sbRequestJsonString, "/json/metadata/to", io.GetInput("toemail"), "emailarray");
				this.AddField(sbRequestJsonString, "/json/metadata/cc", io.GetInput("emailcc"), "emailarray");
				this.AddField(sbRequestJsonString, "/json/metadata/bcc", io.GetInput("emailbcc"), "emailarray");
				this.AddField(sbRequestJsonString, "/json/metadata/subject", io.GetInput("emailsubject"), "string");
				this.AddField(sbRequestJsonString, "/json/metadata/html", io.GetInput(""), "string");
				this.AddField(sbRequestJsonString, "/json/metadata/text", io.GetInput("emailtext"), "string");
			} else if(engagementType.Equals("TASK")){
				this.AddField(sbRequestJsonString, "/json/metadata/body", io.GetInput("taskbody"), "string");
				this.AddField(sbRequestJsonString, "/json/metadata/status", io.GetInput("taskstatus"), "string");
				this.AddField(sbRequestJsonString, "/json/metadata/forObjectType", io.GetInput("taskforobjecttype"), "string");
			} else if(engagementType.Equals("MEETING")){
				this.AddField(sbRequestJsonString, "/json/metadata/body", io.GetInput("meetingbody"), "string");
				this.AddField(sbRequestJsonString, "/json/metadata/startTime", io.GetInput("meetingstarttime"), "datetime");
				this.AddField(sbRequestJsonString, "/json/metadata/endTime", io.GetInput("meetingendtime"), "datetime");
				this.AddField(sbRequestJsonString, "/json/metadata/title", io.GetInput("meetingtitle"), "string");
			}

			string temp = sbRequestJsonString.ToString();
			T.SetValue("postdata", temp);
			T.SetValue("url", HubSpotAddresses.BaseAddress(HubSpotAddresses.Kind.Engagement));
            T.SetValue("requesttype", "POST");

			T.SetValue("repeatelement", "/json/engagement");
			HubSpotPlainRequestOperation sbStrs;
			sbStrs = new HubSpotPlainRequestOperation();
			// The handler itself is the third argument, the same object whose fv turns reply items
			// into output rows.
			io.SendRequest(sbStrs,T,this);
		}

		public string fl()	{
				const string ColumnsSql = "";

			return ColumnsSql;
		}


		/// <summary>
		/// Writes one input at fieldpath according to its fieldtype tag. An unknown tag, or a value
		/// that fails the ax.LZ test, writes nothing, so unset optional inputs are left out of the
		/// body.
		/// </summary>
		private void AddField(JsonBodyBuilder sbrequestjsonstring, String fieldpath, String fieldvalue, String fieldtype) {
			if(!ax.LZ(fieldvalue)) {
				if(fieldtype.Equals("boolean")){
					// Boolean inputs go through ax.fM with true as the second argument and are
					// written as the bare words true or false.
					sbrequestjsonstring.q(fieldpath, ax.fM(fieldvalue, true)?"true":"false", JsonValueKinds<FO>.F);
				} else if(fieldtype.Equals("datetime")){ //milliseconds
					// The value from jU is multiplied by the long literal 1000L, so the product is
					// a long and cannot wrap at 32 bits; for example, 1700000000 becomes
					// "1700000000000".
					sbrequestjsonstring.q(fieldpath, ParsedDateTime.p(fieldvalue, false, true).jU()*1000L + "", JsonValueKinds<FO>.m);
				} else if(fieldtype.Equals("string")){
					sbrequestjsonstring.q(fieldpath, fieldvalue, JsonValueKinds<FO>.T);
				} else if (fieldtype.Equals("array")){
					// Each element returned by ax.Vp gets its own indexed path, so two elements
					// land at contactIds[0] and contactIds[1].
					string[] vs = ax.Vp(fieldvalue, true);
					for (int i = 0; i < vs.Length; i++) {
						sbrequestjsonstring.q(fieldpath+"["+i+"]", vs[i], JsonValueKinds<FO>.m);
					}
				} else if (fieldtype.Equals("emailarray")){
					string[] vs = ax.Vp(fieldvalue, true);
					for (int i = 0; i < vs.Length; i++) {
						// Email lists wrap each address in an object: the first address is written
						// at to[0]/email, the next at to[1]/email, and so on.
						sbrequestjsonstring.q(fieldpath+"["+i+"]/email", vs[i], JsonValueKinds<FO>.T);
					}
				}
			}
		}

		/// <summary>
		/// vy(true) is called on the output item, the reply item's row values and columns are
		/// copied into it, and it is pushed as one output row.
		/// </summary>
		public void fv(HubSpotScriptItem w) {
			this.v.GetOutputItem().vy(true);
			this.v.GetOutputItem().SetRowValues(w.GetRowValues());
			this.v.GetOutputItem().SetColumns(w.GetColumns());
			this.v.PushItem();
		}
	}
}
