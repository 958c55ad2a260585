/*
 * Creates, updates or deletes one property of a HubSpot object, chosen by operationName. ez
 * resolves the object name, plus the property name for update and delete, builds a flat JSON body
 * from the input columns and sends it with HubSpotHttpErrorIterator. fv turns each returned item
 * into an output row. The flow mirrors the custom-object procedure but targets the properties URL.
 */
using System;
using System.Linq;

namespace dho210N {
	using EvdeFen.Sql;

	internal class HubSpotCustomPropertyProcedure : HubSpotCallHandler, IO, Om {
		/// <summary>
		/// These flags are set in ez and read again by fv; with none true, the request goes out as
		/// DELETE.
		/// </summary>
		private bool DeleteCustomProperty = false;

		private bool UpdateCustomProperty = false;

		private bool CreateCustomProperty = false;

		public void ez(HubSpotOperationContext operation) {
			DeleteCustomProperty = ax.fc(operation.GetInput("operationName"), "DeleteCustomProperty");
			UpdateCustomProperty = ax.fc(operation.GetInput("operationName"), "UpdateCustomProperty");
			CreateCustomProperty = ax.fc(operation.GetInput("operationName"), "CreateCustomProperty");
			TakeCall(operation);
			JsonBodyBuilder dataToSend = new JsonBodyBuilder();
			// objectName is always part of the URL. propertyName is resolved only for update and
			// delete, where it goes into the URL instead of the body, so only create writes /name.
			string objectName = HubSpotCallHandler.t(operation);
			string propertyName = "";
			if (UpdateCustomProperty || DeleteCustomProperty) {
				propertyName = HubSpotCallHandler.F(operation, objectName);
			} else {
				CreateJsonObjectProperties("/name", "PropertyName", dataToSend, CreateCustomProperty, true);
			}
			// Label, group name, type and field type are checked only on create. Option paths take
			// only the value index, so each value of an options column becomes its own option
			// instead of being split on commas.
			CreateJsonObjectProperties("/label", "PropertyLabel", dataToSend, CreateCustomProperty, false);
			CreateJsonObjectProperties("/groupName", "PropertyGroupName", dataToSend, CreateCustomProperty, false);
			CreateJsonObjectPropertiesNoCheck("/description", "PropertyDescription", dataToSend);
			CreateJsonObjectPropertiesNoCheck("/options[{0}]/label", "PropertyOptionsLabel", dataToSend);
			CreateJsonObjectPropertiesNoCheck("/options[{0}]/value", "PropertyOptionsValue", dataToSend);
			CreateJsonObjectPropertiesNoCheck("/options[{0}]/description", "PropertyOptionsDescription", dataToSend);
			CreateJsonObjectPropertiesNoCheck("/options[{0}]/displayOrder", "PropertyOptionsDisplayOrder", dataToSend);
			CreateJsonObjectProperties("/options[{0}]/hidden", "PropertyOptionsHidden", dataToSend, false, true);
			CreateJsonObjectPropertiesNoCheck("/displayOrder", "PropertyDisplayOrder", dataToSend);
			CreateJsonObjectProperties("/hasUniqueValue", "PropertyHasUniqueValue", dataToSend, false, true);
			CreateJsonObjectProperties("/hidden", "PropertyHidden", dataToSend, false, true);
			CreateJsonObjectProperties("/type", "PropertyType", dataToSend, CreateCustomProperty, false);
			CreateJsonObjectProperties("/fieldType", "PropertyFieldType", dataToSend, CreateCustomProperty, false);
			CreateJsonObjectProperties("/formField", "FormField", dataToSend, false, true);
			string apiKey = this.O.GetValue("APIKey");
			string type = "";
			if (CreateCustomProperty) {
				type = "POST";
			} else if (UpdateCustomProperty) {
				type = "PATCH";
			} else {
				type = "DELETE";
			}
			string requestData = dataToSend.ToString();
			// An update whose serialized body is LZ pushes Success false without sending a
			// request.
			if (UpdateCustomProperty && ax.LZ(requestData)) {
				operation.SetOutput("Success", "false");
				operation.PushItem();
				return;
			}
			this.O.SetValue("requesttype", type);
			this.O.SetValue("repeatelement", "/json/total");
			// For objectName contacts and propertyName myprop, the URL is the N(false) base
			// followed by /properties/contacts/myprop; an empty propertyName drops the last
			// segment, and a non-LZ key appends ?hapikey= and the key.
			this.O.SetValue("url", HubSpotV3Urls.N(false) + "/properties/" + objectName + ((ax.LZ(propertyName)) ? "" : "/" + propertyName) + ((ax.LZ(apiKey)) ? "" : "?hapikey=" + apiKey));
			if (UpdateCustomProperty || CreateCustomProperty) {
				this.O.SetValue("postdata", requestData);
				this.O.SetValue("repeatelement", "/json");
			}
			try {
				operation.SendRequest(new HubSpotHttpErrorIterator(), this.O, this);
			} catch (VC ex) {
				// A missing object or property counts as nothing to do and produces no result row.
				// A 404 (NotFoundError) gives Success false.
				if (ax.US(ex.O(), "Unable to infer object type from:", true) || ax.US(ex.O(), "Couldn't find a Property with the given name", true)) {
					//do nothing, object doesn't exist
				} else {
					if (ex is NotFoundError) {
						operation.SetOutput("Success", "false");
						operation.PushItem();
					} else {
						throw ex;
					}
				}
			}
		}

		/// <summary>
		/// Writes one JSON entry per value index i. With the check flag set, a column with no
		/// values throws before anything is written.
		/// </summary>
		private void CreateJsonObjectProperties(string jsonEntry, string requestHeader, JsonBodyBuilder request, bool checkNotEmptyValues, bool valueToLower) {
			if (checkNotEmptyValues && (this.O.GetValueCount(requestHeader) < 1))
				throw new VC("500", "At least ObjectFullyQualifiedName or TableName, PropertyName, PropertyLabel, PropertyGroupName, PropertyType and PropertyFieldType are required when creating a Custom Property.");
			for (int i = 0; (i < this.O.GetValueCount(requestHeader)); i = (i + 1)) {
				HubSpotCallHandler.r(requestHeader, this.O, i);
				if (!ax.LZ(this.O.GetValueAt(requestHeader, i))) {
					request.q("/json" + ax.VH(jsonEntry, i.ToString()), (valueToLower ? this.O.GetValueAt(requestHeader, i).ToLower() : this.O.GetValueAt(requestHeader, i)), JsonValueKinds<FO>.T);
				}
			}
		}

		private void CreateJsonObjectPropertiesNoCheck(string jsonEntry, string requestHeader, JsonBodyBuilder request) {
			CreateJsonObjectProperties(jsonEntry, requestHeader, request, false, false);
		}

		/// <summary>
		/// Same mapping as for custom objects, but create and update report PropertyName and
		/// PropertyLabel from the name and label fields.
		/// </summary>
		public void fv(HubSpotScriptItem result) {
			HubSpotScriptItem finalResult = ciw.GetInputItem();
			finalResult.vy(true);
			ciw.GetOutputItem().vy(true);
			bool success = !ax.fc(result.GetValue("status"), "error");
			if (!success) {
				finalResult.SetValue("Success", "false");
			} else if ((CreateCustomProperty || UpdateCustomProperty)) {
				finalResult.SetValue("PropertyName", result.GetValue("name"));
				finalResult.SetValue("PropertyLabel", result.GetValue("label"));
				finalResult.SetValue("Success", (!ax.LZ(result.GetValue("name"))).ToString());
			} else {
				finalResult.SetValue("Success", result.GetValue("success"));
			}
			ciw.GetOutputItem().SetColumns(finalResult.GetColumns());
			ciw.GetOutputItem().SetRowValues(finalResult.GetRowValues());
			ciw.PushItem();
		}

		public string fl() {
			return null;
		}
	}
}
