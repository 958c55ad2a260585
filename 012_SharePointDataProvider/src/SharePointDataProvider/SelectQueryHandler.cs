/*
 * Sets up a select against the site's REST API before handing off to the inherited w. It sets a
 * timestamp format, stores 5000 in des and turns on M. For six special tables it builds the
 * request URL from the table's "other:tablehref" template, filling in values taken from the
 * query's criteria. Common settings are applied last, whether or not a statement was parsed.
 */
using System;
using EvdeFen.Sql;
namespace SharePointDataProvider {
    class SelectQueryHandler : QueryHandlerBase, IOperation {
        public void Execute(RequestContext f) {
            base.PrepareRequest(f);
            // A timestamp pattern with milliseconds and a zone offset.
            this.F("yyyy-MM-dd'T'HH:mm:ss.fffzzz");
            this.des = 5000;
            this.M = true;
            AuthSettingsProvider.ConfigureConnection(this.siteConnection, f, this.requestSettings);
            SqlParser ab = (SqlParser)f.GetNamedObject("query");
            // Without a parsed statement, the table-specific setup is skipped and only the common
            // settings below apply.
            if (ab != null && ab.GetStatement() != null) {
                string ae = ab.GetStatement().GetTableName();
                TableInfo af = CacheWriter.F(f, ae, true);
                this.b = new ListQueryRewriter();
                ((ListQueryRewriter)this.b).SetIncludeAll(StringHelper.ToBoolean(this.siteConnection.GetConnectionProperty("DisableFilterLimit"), false));
                ((ListQueryRewriter)this.b).SetCurrentTable(CacheWriter.o(this.siteConnection, null, null, ae, true, false));
                // Only these six tables get a custom URL here, and deq is turned off for them.
                if (StringHelper.EqualsIgnoreCase(ae, "Attachments") || StringHelper.EqualsIgnoreCase(ae, "RoleAssignments") || StringHelper.EqualsIgnoreCase(ae, "RoleAssignmentMember") || StringHelper.EqualsIgnoreCase(ae, "RoleDefinitionBindings") || StringHelper.EqualsIgnoreCase(ae, "Subsites") || StringHelper.EqualsIgnoreCase(ae, "Users")) {
                    this.deq = false;
                    // Values are read from the WHERE criteria; each may be empty, and only some
                    // tables require them.
                    string ah = CacheWriter.gs(ab.GetStatement().GetCriteria(), "list");
                    string ak = CacheWriter.gs(ab.GetStatement().GetCriteria(), "itemid");
                    string ax = CacheWriter.gs(ab.GetStatement().GetCriteria(), "groupid");
                    string ba = CacheWriter.gs(ab.GetStatement().GetCriteria(), "PrincipalId");
                    // Attachments need both a list and an item id; if either is missing, the query
                    // fails with a "500" error.
                    if ((StringHelper.IsNullOrEmpty(ah) || StringHelper.IsNullOrEmpty(ak)) && StringHelper.EqualsIgnoreCase(ae, "Attachments")) {
                        throw new ConnectorException("500", "Both a List and an ItemId must be specified to return Attachments.");
                    }
                    // RoleAssignmentMember and RoleDefinitionBindings require PrincipalId.
                    if ((StringHelper.EqualsIgnoreCase(ae, "RoleAssignmentMember") || StringHelper.EqualsIgnoreCase(ae, "RoleDefinitionBindings")) && StringHelper.IsNullOrEmpty(ba)) {
                        throw new ConnectorException("500", "PrincipalId must be specified to return " + ae);
                    }
                    if (StringHelper.EqualsIgnoreCase(ae, "Attachments") || StringHelper.EqualsIgnoreCase(ae, "Subsites")) {
                        // For Attachments, {List} and {ItemID} in the template are replaced with
                        // the criteria values. Subsites uses the template unchanged. Neither is
                        // prefixed with siteUrl.
                        this.n = this.del = StringHelper.EqualsIgnoreCase(ae, "Attachments") ? af.GetExtraInfo("other:tablehref").Replace("{List}", ah).Replace("{ItemID}", ak) : af.GetExtraInfo("other:tablehref");
                    }
                    else if (StringHelper.EqualsIgnoreCase(ae, "RoleAssignments") || StringHelper.EqualsIgnoreCase(ae, "RoleAssignmentMember") || StringHelper.EqualsIgnoreCase(ae, "RoleDefinitionBindings") || StringHelper.EqualsIgnoreCase(ae, "Users")) {
                        // The template holds two ";"-separated forms: the first is used without a
                        // list (or group), and the second takes the placeholder. For example, with
                        // the template "a;b{List}" and list "Docs", RoleAssignments gets siteUrl
                        // plus "bDocs".
                        string[] bb = StringHelper.nw(af.GetExtraInfo("other:tablehref"), ";");
                        if (StringHelper.EqualsIgnoreCase(ae, "RoleAssignments")) {
                            this.n = this.del = this.siteUrl + (StringHelper.IsNullOrEmpty(ah) ? bb[0] : StringHelper.Replace(bb[1], "{List}", ah));
                        }
                        else if (StringHelper.EqualsIgnoreCase(ae, "RoleAssignmentMember") || StringHelper.EqualsIgnoreCase(ae, "RoleDefinitionBindings")) {
                            this.n = this.del = this.siteUrl + (StringHelper.IsNullOrEmpty(ah) ? StringHelper.Replace(bb[0], "{PrincipalId}", ba) : StringHelper.Replace(StringHelper.Replace(bb[1], "{PrincipalId}", ba), "{List}", ah));
                        }
                        else {
                            // Users choose between the forms by groupid rather than by list.
                            this.n = this.del = this.siteUrl + (StringHelper.IsNullOrEmpty(ax) ? bb[0] : StringHelper.Replace(bb[1], "{GroupId}", ax));
                        }
                    }
                }
            }
            this.requestSettings.SetValue("url", this.siteUrl + "_api");
            this.requestSettings.SetValue("maxselectlength", "1500");
            this.requestSettings.SetValue("setIndexParentNodes", "true");
            this.w(f);
        }
    }
}
