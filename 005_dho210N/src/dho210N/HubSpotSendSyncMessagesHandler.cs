/*
 * Sends a batch of ecommerce sync messages in one PUT request. ez sets credentials and the schema,
 * then builds the body from the PropertyAggregate input. Each object change becomes one JSON
 * action holding its integrator id, action, change timestamp and property map, and the actions are
 * collected into one array. The URL's object type is taken from the changes themselves, so the
 * body must be built before the URL is set.
 */
using System;

namespace dho210N
{
    internal class HubSpotSendSyncMessagesHandler : HubSpotRequestHandler, IO
    {

        private bF oldSchema;
        private string objectType;
        /// <summary>
        /// Starts with [, and every action is appended followed by a comma. The final comma is
        /// later turned into the closing bracket.
        /// </summary>
        private TextBuilder actions = new TextBuilder("[");

        public HubSpotSendSyncMessagesHandler() { }

        public void ez(HubSpotOperationContext cmd)
        {
            SetCredentials();

            oldSchema = a.ev();

            T.SetValue("requestType", "PUT");
            // This call has to come before the URL line because it assigns objectType. With
            // several changes, only the last change's objecttype reaches the URL.
            T.SetValue("postdata", GetRequestBodyForAllRows());
            o = "https://api.hubapi.com/extensions/ecomm/v1/sync-messages/" + objectType;
            T.SetValue("url", o);

            cmd.Call(new HubSpotPlainRequestOperation(), T);
        }

        private string GetRequestBodyForAllRows()
        {
            try
            {
                HubSpotScriptItem[] objectChanges = Es.a(oldSchema, v.GetInput("PropertyAggregate"), "", "", false, true);

                foreach (var objectChange in objectChanges)

                {
                    var integratorObjectId = objectChange.GetValue("integratorobjectid");
                    var action = objectChange.GetValue("action");
                    // The change time is parsed from its text form and converted to the long value
                    // written as changeOccurredTimestamp.
                    var changeOccurredTimestamp = ParsedDateTime.p(objectChange.GetValue("changeoccurreddatetime"), true, true)
                        .jE();
                    objectType = objectChange.GetValue("objecttype");
                    var properties = Es.a(oldSchema,
                        objectChange.GetValue("propertyaggregate"), "", "", false, true);

                    var newPropMap = new wQJ<string, string>();

                    foreach (var property in properties)
                    {
                        newPropMap.V(property.GetValue("key"), property.GetValue("value"));
                    }

                    AddActionToActions(integratorObjectId, action, changeOccurredTimestamp, newPropMap);
                }

                // Because every action ends with a comma, the body only becomes a closed array
                // once that trailing comma is replaced with ]. For example, [a,b, becomes [a,b].
                var rpos = actions.M(",");
                actions.L(rpos, rpos + 1, "]");

                return actions.ToString();
            }
            catch (Exception ex)
            {
                // Any failure while parsing the changes or building the body is rethrown wrapped
                // as Us(ex).
                throw new Us(ex);
            }
        }

        /// <summary>
        /// Builds one action object under /json. The timestamp is written with a different value
        /// kind from the string fields, and each property becomes its own key under
        /// propertyNameToValues.
        /// </summary>
        private void AddActionToActions(string integratorObjectId, string action, long changeOccurredTimestamp,
            wQJ<string, string> propertyNameToValues)
        {
            var builder = new JsonBodyBuilder();
            builder.q("/json/integratorObjectId", integratorObjectId, JsonValueKinds<FO>.T);
            builder.q("/json/action", action, JsonValueKinds<FO>.T);
            builder.q("/json/changeOccurredTimestamp", ax.LT(changeOccurredTimestamp), JsonValueKinds<FO>.m);

            ItemEnumeration keys = propertyNameToValues.b();
            while (keys.vy())
            {
                string key = (string)keys.vx();
                builder.q("/json/propertyNameToValues/" + key, propertyNameToValues.V(key),
                    JsonValueKinds<FO>.T);
            }

            // The trailing comma is required by the closing step in GetRequestBodyForAllRows.
            actions.va(builder.ToString()).va(",");
        }


        public string fl()
        {
            return null;
        }
    }
}
