/*
 * Turns a Delete on one of many HubSpot tables into a single HTTP call. ez matches callTable
 * without regard to case, reads the required key columns from the built criteria, and sets the
 * address in o, the method in t and any body or parameters in T. The request is sent with this
 * handler as receiver, and its fv collects rows into m. Output is one item reporting one affected
 * row, then one item per collected row carrying the first value of each of its fields.
 */
using System;

namespace dho210N
{
    /// <summary>
    /// Resulthandler for HubSpot.Delete operation.
    /// </summary>
    internal class HubSpotDeleteOperationResultHandler : HubSpotRequestHandler, IO, Om
    {
        /// <summary>
        /// Key of the deleted record in the single-id branches; DealAssociations, ContactsInList,
        /// EmailSubscriptions, Products, LineItems and CRMAssociations leave it unassigned.
        /// </summary>
        internal string deletedId;

        public void ez(HubSpotOperationContext statement)
        {
            // Order matters: the call is loaded and credentials are set before the criteria are
            // prepared, and Build runs before the branches below read GetFilterValues for their
            // key columns.
            LoadCall(statement);
            SetCredentials();
            PrepareCriteria();
            criteriaBuilder.Build();
            //set request type to DELETE
            t = "DELETE";
            // Every branch that falls through to the request assigns fxH, and the last else
            // throws, so fxH is always set when RowsPath reads it.
            HubSpotAddresses.Kind fxH;

            // Table names compare without regard to case, so companies and COMPANIES both take
            // this branch, while filter keys are read in lowercase.
            if (JavaStrings.EqualsIgnoreCase(callTable, "Companies"))
            {
                fxH = HubSpotAddresses.Kind.Delete;
                deletedId = ((string)criteriaBuilder.GetFilterValues().C("companyid")).pI("CompanyId should be specified for this operation!");
                // The id goes through dQ and is then appended after a slash, the same shape most
                // single-id branches below use.
                o = HubSpotAddresses.BaseAddress(fxH) + "/" + deletedId.dQ();
            }
            else if (JavaStrings.EqualsIgnoreCase(callTable, "Contacts"))
            {
                fxH = HubSpotAddresses.Kind.ContactsDelete;
                deletedId = ((string)criteriaBuilder.GetFilterValues().C("vid")).pI("VID should be specified for this operation!");
                o = HubSpotAddresses.BaseAddress(fxH) + "/" + deletedId.dQ();
            }
            else if (JavaStrings.EqualsIgnoreCase(callTable, "Tickets"))
            {
                fxH = HubSpotAddresses.Kind.TicketsDelete;
                deletedId = ((string)criteriaBuilder.GetFilterValues().C("id")).pI("Id should be specified for this operation!");
                o = HubSpotAddresses.BaseAddress(fxH) + "/" + deletedId.dQ();
            }
            else if (JavaStrings.EqualsIgnoreCase(callTable, "DealAssociations"))
            {
                var dealId = ((string)criteriaBuilder.GetFilterValues().C("dealid")).pI("DealId should be specified for this operation!");
                var associatedId = ((string)criteriaBuilder.GetFilterValues().C("associatedid")).pI("AssociatedId should be specified for this operation!");
                var associationType = ((string)criteriaBuilder.GetFilterValues().C("associationtype")).pI("AssociationType should be specified for this operation!");
                fxH = HubSpotAddresses.Kind.DealsDeleteAssociation;
                // string.Format fills the base address with the deal id and the upper-cased
                // association type, so contact becomes CONTACT; the associated id travels as a
                // paramnames#/paramvalues# pair in T rather than in the path.
                o = string.Format(HubSpotAddresses.BaseAddress(fxH), dealId, associationType.ToUpper());
                T.SetValue("paramnames#", "id");
                T.SetValue("paramvalues#", associatedId);
            }
            else if (JavaStrings.EqualsIgnoreCase(callTable, "Deals"))
            {
                fxH = HubSpotAddresses.Kind.DealsDelete;
                deletedId = ((string)criteriaBuilder.GetFilterValues().C("dealid")).pI("DealId should be specified for this operation!");
                o = HubSpotAddresses.BaseAddress(fxH) + "/" + deletedId.dQ();
            }
            else if (JavaStrings.EqualsIgnoreCase(callTable, "ContactsInList"))
            {
                var vid = ((string)criteriaBuilder.GetFilterValues().C("vid")).pI("VID is required for this operation!");
                var listid = ((string)criteriaBuilder.GetFilterValues().C("listid")).pI("ListId is required for this operation!");
                fxH = HubSpotAddresses.Kind.ListDeleteFromList;
                // This branch sends a POST rather than a DELETE, to the address formatted with
                // listid, with a body that H builds from vid.
                o = string.Format(HubSpotAddresses.BaseAddress(fxH), listid);
                var postdata = this.H(vid);
                T.SetValue("postdata", postdata);
                t = "POST";
            }
            else if (JavaStrings.EqualsIgnoreCase(callTable, "ContactLists"))
            {
                fxH = HubSpotAddresses.Kind.ListDelete;
                deletedId = ((string)criteriaBuilder.GetFilterValues().C("listid")).pI("ListId is required for this operation!");
                o = HubSpotAddresses.BaseAddress(fxH) + "/" + deletedId.dQ();
            }
            else if (JavaStrings.EqualsIgnoreCase(callTable, "CompanyProperties"))
            {
                fxH = HubSpotAddresses.Kind.CompanyPropertiesUnique;
                deletedId = ((string)criteriaBuilder.GetFilterValues().C("name")).pI("Name is required for this operation!");
                o = HubSpotAddresses.BaseAddress(fxH) + "/" + deletedId.dQ();
            }
            else if (JavaStrings.EqualsIgnoreCase(callTable, "CompanyPropertyGroups"))
            {
                fxH = HubSpotAddresses.Kind.CompanyPropertyGroupsDelete;
                deletedId = ((string)criteriaBuilder.GetFilterValues().C("name")).pI("Name is required for this operation!");
                o = HubSpotAddresses.BaseAddress(fxH) + "/" + deletedId.dQ();
            }
            else if (JavaStrings.EqualsIgnoreCase(callTable, "ContactProperties"))
            {
                fxH = HubSpotAddresses.Kind.ContactPropertyGet;
                deletedId = ((string)criteriaBuilder.GetFilterValues().C("name")).pI("Name is required for this operation!");
                // ContactProperties, TicketProperties and TicketPropertyGroups put /named/ between
                // the base address and the name, unlike the other property branches.
                o = HubSpotAddresses.BaseAddress(fxH) + "/named/" + deletedId.dQ();
            }
            else if (JavaStrings.EqualsIgnoreCase(callTable, "ContactPropertyGroups"))
            {
                fxH = HubSpotAddresses.Kind.ContactPropertyGroupsDeleteOne;
                deletedId = ((string)criteriaBuilder.GetFilterValues().C("name")).pI("Name is required for this operation!");
                o = HubSpotAddresses.BaseAddress(fxH) + "/" + deletedId.dQ();
            }
            else if (JavaStrings.EqualsIgnoreCase(callTable, "TicketProperties"))
            {
                fxH = HubSpotAddresses.Kind.TicketPropertyDeleteGet;
                deletedId = ((string)criteriaBuilder.GetFilterValues().C("name")).pI("Name is required for this operation!");
                o = HubSpotAddresses.BaseAddress(fxH) + "/named/" + deletedId.dQ();
            }
            else if (JavaStrings.EqualsIgnoreCase(callTable, "TicketPropertyGroups"))
            {
                fxH = HubSpotAddresses.Kind.TicketPropertyGroupsDeleteGet;
                deletedId = ((string)criteriaBuilder.GetFilterValues().C("name")).pI("Name is required for this operation!");
                o = HubSpotAddresses.BaseAddress(fxH) + "/named/" + deletedId.dQ();
            }
            else if (JavaStrings.EqualsIgnoreCase(callTable, "DealProperties"))
            {
                fxH = HubSpotAddresses.Kind.DealPropertiesUnique;
                deletedId = ((string)criteriaBuilder.GetFilterValues().C("name")).pI("Name is required for this operation!");
                o = HubSpotAddresses.BaseAddress(fxH) + "/" + deletedId.dQ();
            }
            else if (JavaStrings.EqualsIgnoreCase(callTable, "DealPropertyGroups"))
            {
                fxH = HubSpotAddresses.Kind.DealPropertyGroupsDelete;
                deletedId = ((string)criteriaBuilder.GetFilterValues().C("name")).pI("Name is required for this operation!");
                o = HubSpotAddresses.BaseAddress(fxH) + "/" + deletedId.dQ();
            }
            else if (JavaStrings.EqualsIgnoreCase(callTable, "Engagements"))
            {
                fxH = HubSpotAddresses.Kind.EngagementsDelete;
                deletedId = ((string)criteriaBuilder.GetFilterValues().C("id")).pI("Id is required for this operation!");
                o = HubSpotAddresses.BaseAddress(fxH) + "/" + deletedId.dQ();
            }
            else if (JavaStrings.EqualsIgnoreCase(callTable, "Forms"))
            {
                fxH = HubSpotAddresses.Kind.FormsDeleteForm;
                deletedId = ((string)criteriaBuilder.GetFilterValues().C("guid")).pI("Guid is required for this operation!");
                o = HubSpotAddresses.BaseAddress(fxH) + "/" + deletedId.dQ();
            }
            else if (JavaStrings.EqualsIgnoreCase(callTable, "Settings"))
            {
                fxH = HubSpotAddresses.Kind.SettingsSingleEntity;
                deletedId = ((string)criteriaBuilder.GetFilterValues().C("name")).pI("Name is required for this operation!");
                // Settings carries the name in a query string ending with & rather than as a path
                // segment.
                o = HubSpotAddresses.BaseAddress(fxH) + "?name=" + deletedId.dQ() + "&";
            }
            else if (JavaStrings.EqualsIgnoreCase(callTable, "SocialMediaMessages"))
            {
                fxH = HubSpotAddresses.Kind.SocialMediaDeleteSocialGetStatusBasedOnGuid;
                deletedId = ((string)criteriaBuilder.GetFilterValues().C("messageguid")).pI("MessageGuid is required for this operation!");
                o = HubSpotAddresses.BaseAddress(fxH) + "/" + deletedId.dQ();
            }
            else if (JavaStrings.EqualsIgnoreCase(callTable, "Workflows"))
            {
                fxH = HubSpotAddresses.Kind.WorkflowsDelete;
                deletedId = ((string)criteriaBuilder.GetFilterValues().C("id")).pI("Id is required for this operation!");
                o = HubSpotAddresses.BaseAddress(fxH) + "/" + deletedId.dQ();
            }
            else if (JavaStrings.EqualsIgnoreCase(callTable, "EmailSubscriptions"))
            {
                //update contact by email
                fxH = HubSpotAddresses.Kind.EmailSubscriptions;
                var email = ((string)criteriaBuilder.GetFilterValues().C("email")).pI("Email is required for this operation!");
                var subscriptionid = ((string)criteriaBuilder.GetFilterValues().C("subscriptionid")).pI("SubscriptionId is required for this operation!");
                o = HubSpotAddresses.BaseAddress(fxH) + "/" + email.dQ();
                // The body lists one subscription status, with the given id set to not subscribed
                // and OPT_OUT, and is sent by PUT to the address ending in the email; the id is
                // inserted unquoted after dr.
                var raw = @"{
  ""subscriptionStatuses"":[
    {
      ""id"": " + subscriptionid.dr() + @",
      ""subscribed"": false,
      ""optState"": ""OPT_OUT""
    }
  ]
}";
                T.SetValue("postdata", raw);
                t = "PUT";
            }
            else if (JavaStrings.EqualsIgnoreCase(callTable, "Products"))
            {
                var id = ((string)criteriaBuilder.GetFilterValues().C("id")).pI("Id is required for this operation!");
                // An id without a comma deletes one product, and its text is appended straight to
                // the base address with no slash added; with commas, the batch path is used
                // instead.
                if (id.IndexOf(",") < 0)
                {
                    fxH = HubSpotAddresses.Kind.CRMObjectGetSingle;
                    o = HubSpotAddresses.BaseAddress(fxH) + id.dQ();
                }
                else
                {
                    fxH = HubSpotAddresses.Kind.CRMBatchArchive;
                    o = HubSpotAddresses.BaseAddress(fxH);
                    // After the Ux calls on (, ) and ' the ids are placed in the JSON array: if
                    // the result is 11,12, the body holds "ids":[ 11,12 ] and is POSTed.
                    id = id.Ux("(", "");
                    id = id.Ux(")", "");
                    id = id.Ux("'", "");
                    //add the ids to the request
                    var batch = "{\r\n  \"ids\":[\r\n " + id + "\r\n]\r\n}";
                    T.SetValue("postdata", batch);
                    t = "POST";
                }
            }
            else if (JavaStrings.EqualsIgnoreCase(callTable, "LineItems"))
            {
                var id = ((string)criteriaBuilder.GetFilterValues().C("id")).pI("Id is required for this operation!");
                // Same split as Products: one id goes to the single line item address, and several
                // comma-separated ids go to the batch archive address as a POSTed ids array.
                if (id.IndexOf(",") < 0)
                {
                    fxH = HubSpotAddresses.Kind.CRMLineItemGetSingle;
                    o = HubSpotAddresses.BaseAddress(fxH) + id.dQ();
                }
                else
                {
                    fxH = HubSpotAddresses.Kind.CRMLineItemBatchArchive;
                    o = HubSpotAddresses.BaseAddress(fxH);
                    id = id.Ux("(", "");
                    id = id.Ux(")", "");
                    id = id.Ux("'", "");
                    //add the ids to the request
                    var batch = "{\r\n  \"ids\":[\r\n " + id + "\r\n]\r\n}";
                    T.SetValue("postdata", batch);
                    t = "POST";
                }
            }
            else if (JavaStrings.EqualsIgnoreCase(callTable, "CRMAssociations"))
            {
                var fromObjectId = ((string)criteriaBuilder.GetFilterValues().C("fromobjectid")).pI("FromObjectId is required for this operation!");
                var toObjectId = ((string)criteriaBuilder.GetFilterValues().C("toobjectid")).pI("ToObjectId is required for this operation!");
                var category = ((string)criteriaBuilder.GetFilterValues().C("category")).pI("Category is required for this operation!");
                var definitionId = ((string)criteriaBuilder.GetFilterValues().C("definitionid")).pI("DefinitionId is required for this operation!");
                fxH = HubSpotAddresses.Kind.CRMDeleteAssociation;
                // CRMAssociations sends a PUT with the body H builds, to the base address without
                // anything appended.
                t = "PUT";
                var raw = this.H();
                T.SetValue("postdata", raw);
                o = HubSpotAddresses.BaseAddress(fxH);
            }
            else if (JavaStrings.EqualsIgnoreCase(callTable, "MarketingEmails"))
            {
                fxH = HubSpotAddresses.Kind.CampaignDelete;
                deletedId = ((string)criteriaBuilder.GetFilterValues().C("id")).pI("Id is required for this operation!");
                o = HubSpotAddresses.BaseAddress(fxH) + "/" + deletedId.dQ();
            }
            else
            {
                // Any other table throws the error built from the operation name Delete and the
                // table name, before any request is sent.
                throw HubSpotErrors.D("Error", "{0} operation is not supported for table {1}", "Delete", callTable);
            }

            // T carries every request setting, including postdata or paramnames# set by a branch
            // above, and the element name RowsPath derives from fxH as repeatelement.
            var cachekey = HubSpotAddresses.RowsPath(fxH);
            T.SetValue("url", o);
            T.SetValue("requesttype", t);
            T.SetValue("repeatelement", cachekey);
            // This handler is passed as the receiver, and its fv adds each row it gets to m for
            // the loop below.
            statement.SendRequest(new HubSpotPlainRequestOperation(), T, this);

            //no information provided for delete
            v.GetOutputItem().SetValue("@affectedrows", "1");
            v.PushItem();

            // Each collected row becomes one output item holding the first value (index 0) of
            // every field name the row lists.
            foreach (HubSpotScriptItem row in m)
            {
                string[] keys = row.ListNames();
                for (int j = 0; j < keys.Length; j++)
                {
                    v.SetOutput(keys[j], row.GetValueAt(keys[j], 0));
                }
                v.PushItem();
            }
        }

        public string fl()
        {
            // Returns an empty string, where the other handlers here return null.
            return "";
        }

        public void fv(HubSpotScriptItem row)
        {
            // Rows are only stored here; ez writes them out after SendRequest returns.
            m.Add(row);
        }
    }
}
