/*
 * Creates, updates or deletes a HubSpot custom-object schema, chosen by the operationName input.
 * ez sets the three mode flags, builds a JSON body from the input columns, picks POST, PATCH or
 * DELETE and the schema URL, then sends the request with HubSpotHttpErrorIterator as the error
 * handler. Each returned item comes back through fv, which reads the same flags to decide what
 * goes into the output row. The flags must therefore be set in ez before GetDataURL or fv run.
 */
using System;
using System.Linq;

namespace dho210N {
	using EvdeFen.Sql;

	internal class HubSpotCustomObjectProcedure : HubSpotCallHandler, IO, Om {
		/// <summary>
		/// The three flags are set together at the start of ez and read again by GetDataURL and fv,
		/// so one instance serves one operation; if none is true, the request is sent as a DELETE.
		/// </summary>
		private bool UpdateCustomObject = false;

		private bool DeleteCustomObject = false;

		private bool CreateCustomObject = false;

		public void ez(HubSpotOperationContext operation) {
			DeleteCustomObject = ax.fc(operation.GetInput("operationName"), "DeleteCustomObject");
			UpdateCustomObject = ax.fc(operation.GetInput("operationName"), "UpdateCustomObject");
			CreateCustomObject = ax.fc(operation.GetInput("operationName"), "CreateCustomObject");
			TakeCall(operation);
			string objectName = "";
			// Only update and delete address an existing schema, so objectName is resolved only
			// for them; the create URL has no name segment.
			if (UpdateCustomObject || DeleteCustomObject)
				objectName = HubSpotCallHandler.t(operation);
			JsonBodyBuilder dataToSend = new JsonBodyBuilder();
			// Each call maps one input column to a JSON path. The fourth argument is
			// CreateCustomObject only for the fields checked on create, and the fifth lowercases
			// values such as names, flags and the property key lists.
			CreateJsonObjectProperties("/name", "ObjectName", dataToSend, CreateCustomObject, false);
			CreateJsonObjectProperties("/labels/singular", "ObjectLabelSingular", dataToSend, CreateCustomObject, false);
			CreateJsonObjectProperties("/labels/plural", "ObjectLabelPlural", dataToSend, CreateCustomObject, false);
			CreateJsonObjectProperties("/primaryDisplayProperty", "PrimaryDisplayProperty", dataToSend, CreateCustomObject, true);
			CreateJsonObjectProperties("/properties[{0}]/name", "PropertyName", dataToSend, CreateCustomObject, true);
			CreateJsonObjectProperties("/properties[{0}]/label", "PropertyLabel", dataToSend, CreateCustomObject, false);
			CreateJsonObjectPropertiesNoCheck("/properties[{0}]/groupName", "PropertyGroupName", dataToSend);
			CreateJsonObjectPropertiesNoCheck("/properties[{0}]/description", "PropertyDescription", dataToSend);
			CreateJsonObjectPropertiesNoCheck("/properties[{0}]/options[{1}]/label", "PropertyOptionsLabel", dataToSend);
			CreateJsonObjectPropertiesNoCheck("/properties[{0}]/options[{1}]/value", "PropertyOptionsValue", dataToSend);
			CreateJsonObjectPropertiesNoCheck("/properties[{0}]/options[{1}]/description", "PropertyOptionsDescription", dataToSend);
			CreateJsonObjectPropertiesNoCheck("/properties[{0}]/options[{1}]/displayOrder", "PropertyOptionsDisplayOrder", dataToSend);
			CreateJsonObjectProperties("/properties[{0}]/options[{1}]/hidden", "PropertyOptionsHidden", dataToSend, false, true);
			CreateJsonObjectPropertiesNoCheck("/properties[{0}]/displayOrder", "PropertyDisplayOrder", dataToSend);
			CreateJsonObjectProperties("/properties[{0}]/hasUniqueValue", "PropertyHasUniqueValue", dataToSend, false, true);
			CreateJsonObjectProperties("/properties[{0}]/hidden", "PropertyHidden", dataToSend, false, true);
			CreateJsonObjectPropertiesNoCheck("/properties[{0}]/type", "PropertyType", dataToSend);
			CreateJsonObjectPropertiesNoCheck("/properties[{0}]/fieldType", "PropertyFieldType", dataToSend);
			CreateJsonObjectProperties("/requiredProperties[{0}]", "RequiredProperty", dataToSend, false, true);
			CreateJsonObjectProperties("/searchableProperties[{0}]", "SearchableProperty", dataToSend, false, true);
			CreateJsonObjectProperties("/secondaryDisplayProperties[{0}]", "SecondaryDisplayProperty", dataToSend, false, true);
			CreateJsonObjectPropertiesNoCheck("/associatedObjects[{0}]", "AssociatedObject", dataToSend);
			CreateJsonObjectProperties("/restorable", "Restorable", dataToSend, false, true);
			string apiKey = this.O.GetValue("APIKey");
			string type = "";
			if (CreateCustomObject) {
				type = "POST";
			} else if (UpdateCustomObject) {
				type = "PATCH";
			} else {
				type = "DELETE";
			}
			string requestData = dataToSend.ToString();
			// When updating and ax.LZ is true for the serialized body, a row with Success false is
			// pushed and no request is sent.
			if (UpdateCustomObject && ax.LZ(requestData)) {
				operation.SetOutput("Success", "false");
				operation.PushItem();
				return;
			}
			this.O.SetValue("requesttype", type);
			// /json/total stays the repeat element for deletes; create and update replace it with
			// /json and send the body as postdata.
			this.O.SetValue("repeatelement", "/json/total");
			this.O.SetValue("url", GetDataURL(objectName, apiKey));
			if (UpdateCustomObject || CreateCustomObject) {
                this.O.SetValue("postdata", requestData);
                this.O.SetValue("repeatelement", "/json");
			}
			try {
				operation.SendRequest(new HubSpotHttpErrorIterator(), this.O, this);
			} catch (VC ex) {
				// A 404 reaches here as NotFoundError and is reported as Success false. An "Unable to infer
				// object type" error is swallowed with no result row. Anything else is rethrown.
				if (ex is NotFoundError) {
					operation.SetOutput("Success", "false");
					operation.PushItem();
				} else {
					if (!ax.US(ex.O(), "Unable to infer object type from:", true)) {
						throw ex;
					}
				}
			}
		}

		/// <summary>
		/// Walks every value of the requestHeader column by index i. Paths containing [{1}] split
		/// the value on commas and pass each part its position j as a second index. columnIndex
		/// advances for every part, including skipped ones, so in a three-part value the third part
		/// keeps index 2 even if the second was skipped.
		/// </summary>
		private void CreateJsonObjectProperties(string jsonEntry, string requestHeader, JsonBodyBuilder request, bool checkNotEmptyValues, bool valueToLower) {
			// This throws only when the check flag is set and the column has no values at all; a
			// column whose values are all skipped by ax.LZ still passes.
			if (checkNotEmptyValues && (this.O.GetValueCount(requestHeader) < 1))
				throw new VC("500", "At least ObjectName, ObjectLabelSingular, ObjectLabelPlural, PropertyName, PropertyLabel and PrimaryDisplayProperty are required when creating a Custom Object.");
			for (int i = 0; (i < this.O.GetValueCount(requestHeader)); i = (i + 1)) {
				HubSpotCallHandler.r(requestHeader, this.O, i);
				if (!ax.LZ(this.O.GetValueAt(requestHeader, i))) {
					if (ax.US(jsonEntry, "[{1}]", true)) {
						int columnIndex = 0;
						string[] multiElementColumn = ax.Vf(this.O.GetValueAt(requestHeader, i), ",");
						for (int j = 0; (j < multiElementColumn.Length); j = (j + 1)) {
							string element = multiElementColumn[j];
							string elementHolder = ax.di(element);
							if (!ax.LZ(elementHolder)) {
								request.q("/json" + ax.VD(jsonEntry, new string[] { i.ToString(), columnIndex.ToString() }), (valueToLower ? elementHolder.ToLower() : elementHolder), JsonValueKinds<FO>.T);
							}
							columnIndex = (columnIndex + 1);
						}
					} else {
						request.q(("/json" + ax.VH(jsonEntry, i.ToString())), (valueToLower ? this.O.GetValueAt(requestHeader, i).ToLower() : this.O.GetValueAt(requestHeader, i)), JsonValueKinds<FO>.T);
					}
				}
			}
		}

		private void CreateJsonObjectPropertiesNoCheck(string jsonEntry, string requestHeader, JsonBodyBuilder request) {
			CreateJsonObjectProperties(jsonEntry, requestHeader, request, false, false);
		}

		/// <summary>
		/// The output row starts from the input item. A status of error gives Success false. Create
		/// and update copy name and labels.plural, and Success is the bool's ToString, so it reads
		/// True or False rather than the lowercase false used elsewhere. Deletes copy the result's
		/// success field.
		/// </summary>
		public void fv(HubSpotScriptItem result) {
			HubSpotScriptItem finalResult = ciw.GetInputItem();
			finalResult.vy(true);
			ciw.GetOutputItem().vy(true);
			bool success = !ax.fc(result.GetValue("status"), "error");
			if (!success) {
				finalResult.SetValue("Success", "false");
			} else if ((CreateCustomObject || UpdateCustomObject)) {
				finalResult.SetValue("ObjectName", result.GetValue("name"));
				finalResult.SetValue("ObjectLabel", result.GetValue("labels.plural"));
				finalResult.SetValue("Success", (!ax.LZ(result.GetValue("name"))).ToString());
			} else {
				finalResult.SetValue("Success", result.GetValue("success"));
			}
			ciw.GetOutputItem().SetColumns(finalResult.GetColumns());
			ciw.GetOutputItem().SetRowValues(finalResult.GetRowValues());
			ciw.PushItem();
		}

		/// <summary>
		/// Starts from HubSpotV3Urls.N(true) plus the schemas path; update and delete append
		/// operationUrl, the resolved object name. If apiKey is not LZ, it is added as hapikey,
		/// joined with &amp; when M("?") is above -1 and with ? otherwise.
		/// </summary>
		private string GetDataURL(string operationUrl, string apiKey) {
			TextBuilder providerStr = new TextBuilder();
			providerStr.va(HubSpotV3Urls.N(true));
			if (CreateCustomObject) {
				providerStr.va("/crm-object-schemas/v3/schemas");
			} else if (UpdateCustomObject) {
				providerStr.va("/crm-object-schemas/v3/schemas/").va(operationUrl);
			} else {
				providerStr.va("/crm-object-schemas/v3/schemas/").va(operationUrl);
			}
			if (!ax.LZ(apiKey)) {
				providerStr.va((providerStr.M("?") > -1 ? "&" : "?")).va("hapikey").va("=").va(apiKey);
			}
			return providerStr.ToString();
		}

		public string fl() {
			return null;
		}
	}
}
