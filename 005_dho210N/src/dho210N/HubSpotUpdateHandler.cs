/*
 * Turns an UPDATE on a supported HubSpot table into a request. For the contacts Additional Email
 * Addresses column, it becomes a series of DELETE and PUT requests instead. ez builds the
 * criteria, then a chain of case-insensitive table-name branches picks the endpoint kind. Each
 * branch takes the record id from a required filter and sets the URL, body and method, which is
 * POST unless the branch changes it. After that, column metadata is mapped and SendUpdateRequest
 * sends the request, and one row with @affectedrows 1 is pushed. An unsupported table raises an
 * error before any request is made.
 */
using System;
using EvdeFen.Sql;

namespace dho210N
{
    internal class HubSpotUpdateHandler : HubSpotRequestHandler, IO, Om
    {
        /// <summary>
        /// Filled near the end of ez. Aggregate columns are keyed by column name, and other columns
        /// by a key derived from their relative xpath.
        /// </summary>
        private wQJ<string, ColumnInfo> columnNameToColumnInfo = new wQJ<string, ColumnInfo>();
        private string builtRequestBody = "";
        private string _repeatElement = "";

        /// <summary>
        /// Set by UpdateAdditionalEmails when Additional Email Addresses is the only column in the
        /// SET list. In that case ez skips the profile POST and its own send, because the email
        /// requests have already run.
        /// </summary>
        private bool isDeleteEmail;


        /// <summary>
        /// Semicolon-separated addresses to add. It is filled only when the column's value
        /// expression can be evaluated; otherwise it stays empty.
        /// </summary>
        private string emailValues = "";


        /// <summary>
        /// Record id taken from the criteria. RemoveChildEmailList also uses it to read the
        /// contact's current addresses.
        /// </summary>
        private string updateId;

        public void ez(HubSpotOperationContext cmd)
        {
            LoadCall(cmd);

            SetCredentials();
            PrepareCriteria();
            criteriaBuilder.Build();
            HubSpotAddresses.Kind type = default(HubSpotAddresses.Kind);

            t = "POST";
            if (JavaStrings.EqualsIgnoreCase(callTable, "Contacts"))
            {
                // Runs before the profile branch. When other columns are set too, the email
                // requests go out first and the profile POST follows.
                UpdateAdditionalEmails();
                if (!isDeleteEmail)
                {
                    t = "POST";
                    type = HubSpotAddresses.Kind.pq;
                    // The VID filter value goes through ax.pI with the message to use when it is
                    // missing. WHERE VID='101' yields the base address followed by /101/profile.
                    updateId = ax.pI((string)criteriaBuilder.GetFilterValues().C("vid"), "VID should be specified for this operation!");
                    o = HubSpotAddresses.BaseAddress(type) + "/" + ax.dQ(updateId) + "/profile";
                    // Contacts pass property and value as the names to p, while companies, deals
                    // and tickets pass name and value.
                    builtRequestBody = p(callTable, "property", "value");
                }
            }
            else if (JavaStrings.EqualsIgnoreCase(callTable, "Companies"))
            {
                type = HubSpotAddresses.Kind.pv;
                updateId = ax.pI((string)criteriaBuilder.GetFilterValues().C("companyid"), "CompanyId should be specified for this operation!");
                o = HubSpotAddresses.BaseAddress(type) + "/" + ax.dQ(updateId);
                builtRequestBody = p(callTable, "name", "value");
                t = "PUT";
            }
            else if (JavaStrings.EqualsIgnoreCase(callTable, "Deals"))
            {
                type = HubSpotAddresses.Kind.qR;
                updateId = ax.pI((string)criteriaBuilder.GetFilterValues().C("dealid"), "DealId should be specified for this operation!");
                o = HubSpotAddresses.BaseAddress(type) + "/" + ax.dQ(updateId);
                builtRequestBody = p(callTable, "name", "value");
                t = "PUT";
            }
            else if (JavaStrings.EqualsIgnoreCase(callTable, "Tickets"))
            {
                type = HubSpotAddresses.Kind.Tickets;
                t = "PUT";
                updateId = ax.pI((string)criteriaBuilder.GetFilterValues().C("id"), "Id should be specified for this operation!");
                o = HubSpotAddresses.BaseAddress(type) + "/" + ax.dQ(updateId);
                builtRequestBody = p(callTable, "name", "value");
            }
            else if (JavaStrings.EqualsIgnoreCase(callTable, "ContactLists"))
            {
                type = HubSpotAddresses.Kind.ContactLists;
                updateId = ax.pI((string)criteriaBuilder.GetFilterValues().C("listid"), "ListId should be specified for this operation!");
                o = HubSpotAddresses.BaseAddress(type) + "/" + ax.dQ(updateId);
                builtRequestBody = H();
            }
            else if (JavaStrings.EqualsIgnoreCase(callTable, "CompanyProperties"))
            {
                type = HubSpotAddresses.Kind.CompanyPropertiesUnique;
                updateId = ax.pI((string)criteriaBuilder.GetFilterValues().C("name"), "Name should be specified for this operation!");
                o = HubSpotAddresses.BaseAddress(type) + "/" + ax.dQ(updateId);
                builtRequestBody = H();
                t = "PATCH";
            }
            else if (JavaStrings.EqualsIgnoreCase(callTable, "CompanyPropertyGroups"))
            {
                type = HubSpotAddresses.Kind.CompanyPropertyGroupsDelete;
                updateId = ax.pI((string)criteriaBuilder.GetFilterValues().C("name"), "Name should be specified for this operation!");
                o = HubSpotAddresses.BaseAddress(type) + "/" + ax.dQ(updateId);
                builtRequestBody = H();
                t = "PUT";
            }
            else if (JavaStrings.EqualsIgnoreCase(callTable, "ContactProperties"))
            {
                type = HubSpotAddresses.Kind.ContactProperties;
                updateId = ax.pI((string)criteriaBuilder.GetFilterValues().C("name"), "Name should be specified for this operation!");
                // Contact and ticket properties, and ticket property groups, add /named/ before
                // the id.
                o = HubSpotAddresses.BaseAddress(type) + "/named/" + ax.dQ(updateId);
                builtRequestBody = H();
                t = "PATCH";
            }
            else if (JavaStrings.EqualsIgnoreCase(callTable, "ContactPropertyGroups"))
            {
                type = HubSpotAddresses.Kind.ContactPropertyGroups;
                updateId = ax.pI((string)criteriaBuilder.GetFilterValues().C("name"), "Name should be specified for this operation!");
                o = HubSpotAddresses.BaseAddress(type) + "/" + ax.dQ(updateId);
                builtRequestBody = H();
            }
            else if (JavaStrings.EqualsIgnoreCase(callTable, "TicketProperties"))
            {
                type = HubSpotAddresses.Kind.TicketProperties;
                updateId = ax.pI((string)criteriaBuilder.GetFilterValues().C("name"), "Name should be specified for this operation!");
                o = HubSpotAddresses.BaseAddress(type) + "/named/" + ax.dQ(updateId);
                builtRequestBody = H();
                t = "PATCH";
            }
            else if (JavaStrings.EqualsIgnoreCase(callTable, "TicketPropertyGroups"))
            {
                type = HubSpotAddresses.Kind.TicketPropertyGroups;
                updateId = ax.pI((string)criteriaBuilder.GetFilterValues().C("name"), "Name should be specified for this operation!");
                o = HubSpotAddresses.BaseAddress(type) + "/named/" + ax.dQ(updateId);
                builtRequestBody = H();
                t = "PUT";
            }
            else if (JavaStrings.EqualsIgnoreCase(callTable, "DealProperties"))
            {
                type = HubSpotAddresses.Kind.DealPropertiesUnique;
                updateId = ax.pI((string)criteriaBuilder.GetFilterValues().C("name"), "Name should be specified for this operation!");
                o = HubSpotAddresses.BaseAddress(type) + "/" + ax.dQ(updateId);
                builtRequestBody = H();
                t = "PATCH";
            }
            else if (JavaStrings.EqualsIgnoreCase(callTable, "DealPropertyGroups"))
            {
                type = HubSpotAddresses.Kind.DealPropertyGroupsDelete;
                updateId = ax.pI((string)criteriaBuilder.GetFilterValues().C("name"), "Name should be specified for this operation!");
                o = HubSpotAddresses.BaseAddress(type) + "/" + ax.dQ(updateId);
                builtRequestBody = H();
                t = "PUT";
            }
            else if (JavaStrings.EqualsIgnoreCase(callTable, "Engagements"))
            {
                type = HubSpotAddresses.Kind.Engagements;
                updateId = ax.pI((string)criteriaBuilder.GetFilterValues().C("id"), "Id should be specified for this operation!");
                o = HubSpotAddresses.BaseAddress(type) + "/" + ax.dQ(updateId);
                builtRequestBody = H();
                t = "PUT";
            }
            else if (JavaStrings.EqualsIgnoreCase(callTable, "Forms"))
            {
                type = HubSpotAddresses.Kind.Forms;
                updateId = ax.pI((string)criteriaBuilder.GetFilterValues().C("guid"), "Guid should be specified for this operation!");
                o = HubSpotAddresses.BaseAddress(type) + "/" + ax.dQ(updateId);
                builtRequestBody = H();
            }
            else if (JavaStrings.EqualsIgnoreCase(callTable, "Products"))
            {
                t = "PUT";
                type = HubSpotAddresses.Kind.Products;
                updateId = ax.pI((string)criteriaBuilder.GetFilterValues().C("id"), "Id should be specified for this operation!");
                // Products and line items join the base address and id without a slash. They are
                // also the only branches that pass the extra false to p.
                o = HubSpotAddresses.BaseAddress(type) + ax.dQ(updateId);
                builtRequestBody = p(callTable, "name", "value", false);
            }
            else if (JavaStrings.EqualsIgnoreCase(callTable, "LineItems"))
            {
                t = "PUT";
                type = HubSpotAddresses.Kind.LineItems;
                updateId = ax.pI((string)criteriaBuilder.GetFilterValues().C("id"), "Id should be specified for this operation!");
                o = HubSpotAddresses.BaseAddress(type) + ax.dQ(updateId);
                builtRequestBody = p(callTable, "name", "value", false);
            }
            else if (JavaStrings.EqualsIgnoreCase(callTable, "EmailSubscriptions"))
            {
                string value = "";
                KeyValueTable columnValues = C(callStatement.GetColumns());
                type = HubSpotAddresses.Kind.EmailSubscriptions;
                updateId = ax.pI((string)criteriaBuilder.GetFilterValues().C("email"), "Email should be specified for this operation!");
                o = HubSpotAddresses.BaseAddress(type) + "/" + ax.dQ(updateId);
                // The body is assembled as text. The subscriptionid filter value is written raw as
                // the id, and each of issubscribed, legalbasis, legalbasisexplanation and optstate
                // is appended only when that column is in the SET list. For example, SET
                // IsSubscribed='true' WHERE Email='x' AND SubscriptionId=7 gives one status object
                // with id 7 and a subscribed field.
                builtRequestBody = "{\r\n  \"subscriptionStatuses\":[\r\n    {\r\n      \"id\": " + criteriaBuilder.GetFilterValues().C("subscriptionid");
                if (columnValues.ContainsKey("issubscribed"))
                {
                    value = (string)columnValues.C("issubscribed");
                    // An empty value is written as the JSON string "". Any other value goes
                    // through ax.dr.
                    builtRequestBody = builtRequestBody + ",\r\n      \"subscribed\": " + (ax.LZ(value) ? "\"\"" : ax.dr(value));
                }

                if (columnValues.ContainsKey("legalbasis"))
                {
                    value = (string)columnValues.C("legalbasis");
                    builtRequestBody = builtRequestBody + ",\r\n      \"legalBasis\": " + (ax.LZ(value) ? "\"\"" : ax.dr(value));
                }

                if (columnValues.ContainsKey("legalbasisexplanation"))
                {
                    value = (string)columnValues.C("legalbasisexplanation");
                    builtRequestBody = builtRequestBody + ",\r\n      \"legalBasisExplanation\": " + (ax.LZ(value) ? "\"\"" : ax.dr(value));
                }

                if (columnValues.ContainsKey("optstate"))
                {
                    value = (string)columnValues.C("optstate");
                    builtRequestBody = builtRequestBody + ",\r\n      \"optState\": " + (ax.LZ(value) ? "\"\"" : ax.dr(value));
                }

                builtRequestBody += "\r\n    }\r\n  ]\r\n}";
                // SendUpdateRequest later sets postdata again from builtRequestBody, which holds
                // this same text.
                T.SetValue("postdata", builtRequestBody);
                t = "PUT";
            }
            else if (JavaStrings.EqualsIgnoreCase(callTable, "MarketingEmails"))
            {
                type = HubSpotAddresses.Kind.MarketingEmails;
                updateId = ax.pI((string)criteriaBuilder.GetFilterValues().C("id"), "Id should be specified for this operation!");
                o = HubSpotAddresses.BaseAddress(type) + "/" + ax.dQ(updateId);
                builtRequestBody = H();
                t = "PUT";
            }
            else if (JavaStrings.EqualsIgnoreCase(callTable, "Settings"))
            {
                type = HubSpotAddresses.Kind.pD;
                string name = ax.pI((string)criteriaBuilder.GetFilterValues().C("name"), "A Name must be specified in order to update a setting.");
                // Name and optional value travel in the query string, each followed by &. No body
                // is built in this branch.
                o = HubSpotAddresses.BaseAddress(type) + "?name=" + name + "&";
                if (!ax.LZ(k("value")))
                {
                    o = o + "value=" + ax.dQ(k("value")) + "&";
                }

                t = "PUT";
            }
            else
            {
                // Any other table fails here, before the metadata lookup or any request.
                throw HubSpotErrors.D("Error", "{0} operation is not supported for table {1}", new string[] { "Update", callTable });
            }


            // When Contacts only updates emails, type keeps its default here. The email requests
            // have already gone out with _repeatElement still at its initial empty value.
            _repeatElement = HubSpotAddresses.RowsPath(type);

            ColumnInfo[] infos = gg.w(cmd, callTable);

            for (int i = 0; i < infos.Length; i++)
            {
                string relativeXPath = infos[i].GetExtraInfo("other:relativexpath");
                if (!ax.LZ(relativeXPath))
                {
                    if (ax.fM(infos[i].GetExtraInfo("other:isaggregate"), false))
                    {
                        // Aggregate columns are registered on T as position-matched
                        // aggregatexpaths# and aggregatenames# entries, each xpath prefixed by the
                        // rows path of the chosen kind.
                        T.SetValue("aggregatexpaths#", _repeatElement + infos[i].GetExtraInfo("other:relativexpath"));
                        T.SetValue("aggregatenames#", infos[i].GetColumnName());
                        columnNameToColumnInfo.V(infos[i].GetColumnName(), infos[i]);
                    }
                    else
                    {
                        // The key is built from the relative xpath: /a/b becomes _a_b, and
                        // Substring(1) drops the first character, leaving a_b.
                        columnNameToColumnInfo.V(
                            infos[i].GetExtraInfo("other:relativexpath").Replace('/', '_')
                                .Substring(1), infos[i]);
                    }
                }
            }

            // When only emails were updated, UpdateAdditionalEmails has already pushed the
            // affected-rows row, so neither a request nor a second row is made here.
            if (!isDeleteEmail)
            {
                SendUpdateRequest();
                v.SetOutput("@affectedrows", "1");
                v.PushItem();
            }
        }

        private void SendUpdateRequest()
        {
            // Copies the current o, t, body and repeat element onto T on every call. This lets the
            // email loops reuse it by changing only o and t between calls. The handler is passed
            // as the receiver, and its fv does nothing.
            T.SetValue("postdata", builtRequestBody);
            T.SetValue("url", o);
            T.SetValue("requesttype", t);
            T.SetValue("repeatelement", _repeatElement);
            v.SendRequest(new HubSpotPlainRequestOperation(), T, this);
        }

        /// <summary>
        /// Scans every SET column for Additional Email Addresses, compared through ax.fc. flag
        /// records that the column appeared at all. isDeleteEmail ends up true only if it was the
        /// sole column. If the column appeared, each stored address is deleted and each address in
        /// the new list is added, one request per address, and then a single affected-rows row is
        /// pushed.
        /// </summary>
        private void UpdateAdditionalEmails()
        {
            bool flag = false;
            SqlCollection<SqlColumn> allColumns = L.GetStatement().GetColumns();
            foreach (SqlColumn currentColumn in allColumns)
            {
                if (ax.fc(currentColumn.GetColumnName(), "Additional Email Addresses"))
                {
                    isDeleteEmail = true;
                    flag = true;
                    if (currentColumn.GetValueExpr().IsEvaluatable())
                    {
                        emailValues = currentColumn.GetValueExpr().Evaluate().GetValueAsString("");
                    }
                }
            }

            // With two columns, such as Additional Email Addresses and Firstname, isDeleteEmail
            // goes back to false so ez still sends the profile update.
            if (allColumns.Size() > 1 && isDeleteEmail)
            {
                isDeleteEmail = false;
            }

            if (flag)
            {
                HubSpotAddresses.Kind type = HubSpotAddresses.Kind.nW;
                updateId = ax.pI((string)criteriaBuilder.GetFilterValues().C("vid"), "VID should be specified for this operation!");
                // The current addresses are read before any are deleted. Replacing the list means
                // removing every old address and then adding every new one.
                string[] emailArrayToRemove = RemoveChildEmailList();
                string[] emailArrayToAdd = ax.Vf(emailValues, ";");
                foreach (string email in emailArrayToRemove)
                {
                    o = HubSpotAddresses.BaseAddress(type) + "/" + ax.dQ(updateId) + "/email/" + email;
                    t = "DELETE";
                    SendUpdateRequest();
                }

                foreach (string email in emailArrayToAdd)
                {
                    o = HubSpotAddresses.BaseAddress(type) + "/" + ax.dQ(updateId) + "/email/" + email;
                    t = "PUT";
                    SendUpdateRequest();
                }

                v.SetOutput("@affectedrows", "1");
                v.PushItem();
            }
        }

        private string[] RemoveChildEmailList()
        {
            // Reads the current list with a separate SELECT over the same connection. Single
            // quotes in the VID are doubled so the literal stays intact. If no contact matches,
            // the empty result makes res[0] throw.
            HubSpotScriptItem[] res = StatementRunner.N("SELECT [Additional email addresses] FROM [Contacts] WHERE VID='" + updateId.Replace("'", "''") + "'", a);
            string parentEmails = res[0].GetValue("Additional email addresses");
            string[] emailArray = ax.Vf(parentEmails, ";");
            return emailArray;
        }


        public string fl()
        {
            return "";
        }

        public void fv(HubSpotScriptItem objResponse)
        {
        }
    }
}
