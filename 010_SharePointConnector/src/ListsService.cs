/*
 * Drives SharePoint Lists service operations. Each public operation first calls P(), passes the
 * operation name to b together with a response buffer, adds named parameters and sends the
 * request. Read operations then walk the response by path and turn each element into an ItemRowSet
 * kept in rows. CreateItem, UpdateItem and DeleteItem all go through SubmitBatch, which writes the
 * rows already held in rows into one CAML Batch for UpdateListItems. Options are read and set by
 * name through ReadOption and restored by ResetState, and results reach the owning ConnectionBase
 * through RaiseStatus, NotifyRow and OnError.
 */
using System;

namespace SharePointConnector {
    internal sealed class ListsService : ISessionOps {
        /// <summary>
        /// connection stays null unless owner is a ConnectionBase. ResetState runs inside a catch
        /// that swallows CryptoException, so construction does not fail if ResetState throws one.
        /// </summary>
        public ListsService(object owner, object context) : base(owner, context) {
            bool notConnection = !(owner is ConnectionBase);

            if (!notConnection) {
                this.connection = (ConnectionBase)owner;
            }

            try {
                this.ResetState();
            }
            catch (CryptoException) {}
        }

        /// <summary>
        /// The value lives in localFile. AddAttachment reads that same field as a file path when
        /// AllowLocalFile is set, and UploadFile checks it before uploading.
        /// </summary>
        public string GetServiceUrl() {
            return this.localFile.b();
        }

        public void SetServiceUrl(string value) {
            this.localFile.V(value);
        }

        /// <summary>
        /// Puts every option served by ReadOption back to its default and clears rows, localStream
        /// and the paging position; GE() runs last, after all fields are reset.
        /// </summary>
        public void ResetState() {
            this.localFile.V("");
            this.listName.D("");
            this.query.D("");
            this.nextPosition.D("");
            this.scope.D("");
            this.rawEntry.D("");
            this.rowLimit.D("");
            this.subfolder.D("");
            this.queryOptions.D("");
            this.rows.Clear();
            this.viewId.D("");
            // The flags that start true are ReturnItems, IncludeUnspecifiedFields, ContinueOnError
            // and UseRawTagNames; every other flag starts false.
            this.returnItems = true;
            this.moderate = false;
            this.expandRecurrence = false;
            this.includeUnspecifiedFields = true;
            this.includeFieldsWithViewId = false;
            this.continueOnError = true;
            this.escapeXml = false;
            this.useRawTagNames = true;
            this.allowLocalFile = false;
            this.dateInUtc = false;
            this.localStream = null;
            this.GE();
        }

        /// <summary>
        /// Sends AddAttachment for one list item. The content comes from the first available
        /// source: localStream when it is set; else the localFile value when AllowLocalFile is true
        /// and localFile.q() is above zero; else the fileName argument itself.
        /// </summary>
        public void AddAttachment(string itemId, string fileName) {
            TextBuffer response = new TextBuffer();
            TextBuffer shortName = new TextBuffer();
            SoapFileContent content = new SoapFileContent();
            // In every operation here P() comes first, before the list name check and before any
            // parameter is added.
            this.P();
            this.EnsureListName();

            bool condition = this.localStream == null;

            if (!condition) {
                this.s(localStream, content);
            }
            else {
                condition = !this.allowLocalFile || !(this.localFile.q() > 0);

                if (!condition) {
                    this.r(this.localFile.b(), content);
                }
                else {
                    this.r(fileName, content);
                }
            }

            // The fileName parameter is always built from the argument, even when the content came
            // from localStream or localFile. It is passed to h at the position after the '/' that
            // VN reports, and only when VN returns a non-negative value.
            shortName.D(fileName);
            condition = shortName.VN('/') < 0;

            if (!condition) {
                shortName.h(shortName.VN('/') + 1);
            }

            this.b("AddAttachment", response);
            this.P("listName", this.listName.M());
            this.P("listItemID", itemId);
            this.P("fileName", shortName.M());
            // Both content.y() and content.e() are passed with the attachment; s or r above has
            // already filled content.
            this.g("attachment", content.y(), content.e());
            // This operation sends through q with true, while the other operations send through
            // base.h.
            this.q(this.E.M(), true);
        }

        /// <summary>
        /// CreateItem, UpdateItem and DeleteItem each send the rows currently held in rows as one
        /// batch. Only the Cmd value differs (New, Update or Delete), and the Moderate option
        /// replaces it for all three.
        /// </summary>
        public void CreateItem() {
            this.P();
            this.EnsureListName();
            this.SubmitBatch("New");
        }

        /// <summary>
        /// Sends DeleteAttachment for the given item and attachment url; the response is not
        /// parsed.
        /// </summary>
        public void RemoveAttachment(string itemId, string url) {
            TextBuffer response = new TextBuffer();
            this.P();
            this.EnsureListName();
            this.b("DeleteAttachment", response);
            this.P("listName", this.listName.M());
            this.P("listItemID", itemId);
            this.P("url", url);
            base.h(this.E.M());
        }

        public void DeleteItem() {
            this.P();
            this.EnsureListName();
            this.SubmitBatch("Delete");
        }

        /// <summary>
        /// Lists the attachments of one item. After sending, r is given the response path followed
        /// by '/Attachments', and r() then supplies the count. Each attachment is addressed
        /// one-based, so index 0 uses '/Attachments/[1]'. Each value read there passes through
        /// ResolvePath and is reported through RaiseStatus instead of being stored in rows.
        /// </summary>
        public void GetAttachments(string itemId) {
            TextBuffer response = new TextBuffer();
            TextBuffer path = new TextBuffer();
            int index, count;
            this.P();
            this.EnsureListName();
            this.b("GetAttachmentCollection", response);
            this.P("listName", this.listName.M());
            this.P("listItemID", itemId);
            base.h(this.E.M());
            path.D(response.M());
            path.V("/Attachments");
            this.r(path.M());
            count = this.r();
            index = 0;

            while (index < count) {
                TextBuffer itemPath = new TextBuffer();
                TextBuffer attachmentUrl = new TextBuffer();
                itemPath.D(path.M());
                itemPath.V("/[");
                itemPath.M(index + 1);
                itemPath.V("]");
                this.r(itemPath.M());
                this.ResolvePath(base.c(), attachmentUrl);
                this.RaiseStatus(attachmentUrl.M());
                index++;
            }

            ((ICryptoEngine)this).O();
        }

        /// <summary>
        /// Reads the version history of one field. The list is identified by the listId argument,
        /// and EnsureListName is not called, so this works with an empty listName. Nothing is
        /// parsed when f is false after sending.
        /// </summary>
        public void GetVersions(string listId, string itemId, string fieldName) {
            TextBuffer response = new TextBuffer();
            TextBuffer path = new TextBuffer();
            int count, fieldIndex, index;
            this.P();
            this.b("GetVersionCollection", response);
            this.P("strlistID", listId);
            this.P("strlistItemID", itemId);
            this.P("strFieldName", fieldName);
            base.h(this.E.M());
            bool noResult = !this.f;

            if (!noResult) {
                // The count is read at '/Versions/', but the elements are addressed as
                // '/Versions/Version[n]' with n one-based, so index 0 reads Version[1].
                path.D(response.M());
                path.V("/Versions/");
                this.r(path.M());
                count = this.r();
                index = 0;

                while (index < count) {
                    path.D(response.M());
                    path.V("/Versions/Version[");
                    path.M(index + 1);
                    path.V("]");
                    this.r(path.M());
                    // rows is not cleared in this method, so each version is appended after
                    // whatever rows it already holds: one ItemRowSet per version, with one entry
                    // per field.
                    ItemRowSet newRow = new ItemRowSet();
                    this.rows.Add(newRow);
                    ItemRowSet row = (ItemRowSet)this.rows.c();
                    fieldIndex = 0;

                    while (fieldIndex < this.F()) {
                        string name = this.F(fieldIndex);
                        row.AddRow();
                        row.SetId(name);
                        row.SetValue(X(fieldIndex));
                        fieldIndex++;
                    }

                    // rawEntry is set from base.q() just before NotifyRow, so reading the RawEntry
                    // option through ReadOption during the notification gives the current entry;
                    // t() is called on it right after.
                    this.rawEntry.D(base.q());
                    // Null is passed for id, title and created here, while the item notifications
                    // pass the ows_ values.
                    this.NotifyRow(index, null, null, null);
                    this.rawEntry.t();
                    index++;
                }
            }

            ((ICryptoEngine)this).O();
        }

        /// <summary>
        /// Fetches list items with a CAML query and pages through nextPosition. A call made while
        /// nextPosition.h() is zero clears rows first. The response's
        /// ListItemCollectionPositionNext value is stored back in nextPosition. The next call sends
        /// that value as the Paging position and appends its rows to the earlier ones.
        /// </summary>
        public void GetListItems() {
            TextBuffer response = new TextBuffer();
            TextBuffer path = new TextBuffer();
            TextBuffer fields = new TextBuffer();
            TextBuffer options, rawName;
            int count, index;
            this.P();
            this.EnsureListName();
            this.b("GetListItems", response);
            this.P("listName", this.listName.M());
            this.P("viewName", this.viewId.M());
            this.F("query", this.query.M());
            // This check must come before the Paging step below, which calls t() on nextPosition.
            bool condition = this.nextPosition.h() != 0;

            if (!condition) {
                this.rows.Clear();
            }

            this.OM(fields, this.useRawTagNames);
            // With IncludeFieldsWithViewId true, fields is sent. Otherwise a ViewId for which
            // viewId.h() is above zero sends an empty string, and no ViewId sends fields.
            this.F("viewFields", this.includeFieldsWithViewId ? fields.M() : this.viewId.h() > 0 ? "" : fields.M());
            this.P("rowLimit", this.rowLimit.M());
            options = new TextBuffer();
            options.D("<QueryOptions>");
            // When queryOptions.h() is above zero, that text is inserted as is and every generated
            // element below (Folder, ExpandRecurrence, Paging, Scope, DateInUtc) is skipped.
            // nextPosition is then neither sent nor passed to t().
            condition = this.queryOptions.h() <= 0;

            if (!condition) {
                options.V(this.queryOptions.M());
            }
            else {
                condition = this.subfolder.h() <= 0;

                if (!condition) {
                    options.V("<Folder>");
                    options.V(this.subfolder.M());
                    options.V("</Folder>");
                }

                condition = !this.expandRecurrence;

                if (!condition) {
                    options.V("<ExpandRecurrence>TRUE</ExpandRecurrence>");
                }

                condition = this.nextPosition.h() <= 0;

                if (!condition) {
                    options.V("<Paging ListItemCollectionPositionNext=\"");
                    // The paging value is written through VO, while the other option values go
                    // through V. After it is written, t() is called on nextPosition, so its next
                    // value comes only from the response.
                    options.VO(this.nextPosition.M());
                    options.V("\" />");
                    this.nextPosition.t();
                }

                condition = this.scope.h() <= 0;

                if (!condition) {
                    options.V("<ViewAttributes Scope=\"");
                    options.V(this.scope.M());
                    options.V("\" />");
                }

                // DateInUtc is always written, as TRUE or FALSE, whenever no QueryOptions text is
                // given.
                options.V("<DateInUtc>");
                options.V(this.dateInUtc ? "TRUE" : "FALSE");
                options.V("</DateInUtc>");
            }

            options.V("</QueryOptions>");
            this.F("queryOptions", options.M());
            // webID is always sent as an empty string.
            this.P("webID", "");
            base.h(this.E.M());
            // When f is false nothing is parsed: rows keeps the state set above, and nextPosition
            // is not taken from the response.
            condition = !this.f;

            if (!condition) {
                path.D(response.M());
                path.V("/listitems/rs:data/");
                this.r(path.M());
                // The next position is read once per call, right after r is set to the rs:data
                // path and before the per-item loop.
                this.nextPosition.D(this.F("ListItemCollectionPositionNext"));
                count = this.r();
                index = 0;

                while (index < count) {
                    path.D(response.M());
                    path.V("/listitems/rs:data/[");
                    path.M(index + 1);
                    path.V("]");
                    this.r(path.M());
                    ItemRowSet newRow = new ItemRowSet();
                    this.rows.Add(newRow);
                    ItemRowSet row = (ItemRowSet)this.rows.c();
                    int fieldIndex = 0;

                    while (fieldIndex < this.F()) {
                        string name = this.F(fieldIndex);
                        TextBuffer converted = new TextBuffer();
                        // With UseRawTagNames false, each name first passes through w. The
                        // converted name is what X checks and what is stored, while the value is
                        // still taken by position with X(fieldIndex).
                        condition = this.useRawTagNames;

                        if (!condition) {
                            rawName = new TextBuffer();
                            rawName.D(name);
                            w(rawName, converted);
                            name = converted.M();
                        }

                        // A field is kept only when X(name, includeUnspecifiedFields) is true, so
                        // a row can hold fewer entries than its element has fields.
                        condition = !this.X(name, this.includeUnspecifiedFields);

                        if (!condition) {
                            row.AddRow();
                            row.SetId(name);
                            row.SetValue(X(fieldIndex));
                        }

                        fieldIndex++;
                    }

                    this.rawEntry.D(base.q());
                    // ows_ID, ows_Title and ows_Created are read by these names whatever
                    // UseRawTagNames is set to.
                    this.NotifyRow(index, this.F("ows_ID"), this.F("ows_Title"), this.F("ows_Created"));
                    this.rawEntry.t();
                    index++;
                }
            }

            ((ICryptoEngine)this).O();
        }

        /// <summary>
        /// Returns the value of the first field in row rowIndex whose id compares as 0 to name
        /// through M, or an empty string when none does. It moves that row's cursor with SetIndex,
        /// leaving it on the match or, when nothing matches, on the last field scanned.
        /// </summary>
        public string FindValueByName(int rowIndex, string name) {
            ItemRowSet row = (ItemRowSet)this.rows.g(rowIndex);
            int index = 0;

            while (index < row.GetCount()) {
                row.SetIndex(index);
                bool different = this.M(row.GetId(), name) != 0;

                if (!different) {
                    string result = row.GetValue();
                    return result;
                }

                index++;
            }

            string empty = "";
            return empty;
        }

        public void UpdateItem() {
            this.P();
            this.EnsureListName();
            this.SubmitBatch("Update");
        }

        /// <summary>
        /// Uploads a file under remoteName. Both checks throw CryptoException 908 before any
        /// transfer step runs: there must be a localFile value (localFile.q() not zero) or a dlv
        /// object, and remoteName must not be empty. A null remoteName throws
        /// NullReferenceException at the Length check instead.
        /// </summary>
        public void UploadFile(string remoteName) {
            bool valid = this.localFile.q() != 0 || this.dlv != null;

            if (!valid) {
                throw new CryptoException(908, "The local filename you provided is invalid.");
            }

            valid = remoteName.Length != 0;

            if (!valid) {
                throw new CryptoException(908, "The remote filename you provided is invalid.");
            }

            // The steps below run in this fixed order.
            this.GZ();
            this.db(1);
            this.U(this.U());
            this.O(base.y());
            oW();
            oo();
            // EL receives GetServiceUrl(), the same localFile value checked above, and only when
            // dlv is null.
            valid = this.dlv != null;

            if (!valid) {
                this.EL(GetServiceUrl());
            }

            this.s(remoteName);
            this.Vd(1);
        }

        /// <summary>
        /// Splits source at the position VV reports for '/' when the split condition holds. The
        /// recursive call handles the part before the split, then target.V receives '/' and
        /// target.VA the part after. When the condition does not hold, source goes to target
        /// through D, and this is the only branch that does not recurse.
        /// </summary>
        private void ResolvePath(string source, TextBuffer target) {
            TextBuffer prefix = new TextBuffer();
            TextBuffer suffix = new TextBuffer();
            prefix.D(source);
            int slash = prefix.VV("/");
            int doubleSlash = prefix.VV("//");
            // A split needs both positions to be non-negative and doubleSlash + 1 to differ from
            // slash. Example: slash 8 with doubleSlash 5 splits; slash 6 with doubleSlash 5 does
            // not.
            bool split = slash >= 0 && doubleSlash >= 0 && doubleSlash + 1 != slash;

            if (split) {
                suffix.D(prefix.Vw(slash + 1));
                prefix.b(0, slash);
                this.ResolvePath(prefix.M(), target);
                target.V("/");
                target.VA(suffix.M());
            }
            else {
                target.D(source);
            }
        }

        /// <summary>
        /// Throws CryptoException 903 when listName.h() is 0. Every operation that calls P() then
        /// calls this right after it, except GetVersions; UploadFile calls neither.
        /// </summary>
        private void EnsureListName() {
            bool missing = this.listName.h() == 0;

            if (!missing) {
                return;
            }

            throw new CryptoException(903, "No ListName has been specified.");
        }

        /// <summary>
        /// Writes every row in rows as one Method of a CAML Batch and sends it as the updates
        /// parameter of UpdateListItems. Example: two rows, command Update, default options and no
        /// subfolder give &lt;Batch OnError="Continue"&gt;&lt;Method ID="0"
        /// Cmd="Update"&gt;…&lt;/Method&gt;&lt;Method ID="1"
        /// Cmd="Update"&gt;…&lt;/Method&gt;&lt;/Batch&gt;.
        /// </summary>
        private void SubmitBatch(string command) {
            TextBuffer batch = new TextBuffer();
            TextBuffer fieldName = new TextBuffer();
            TextBuffer encodedName = new TextBuffer();
            TextBuffer response = new TextBuffer();
            TextBuffer path = new TextBuffer();
            int index;

            // OnError is Continue when ContinueOnError is true (the default) and Return otherwise.
            if (this.continueOnError) {
                batch.D("<Batch OnError=\"Continue\"");
            }
            else {
                batch.D("<Batch OnError=\"Return\"");
            }

            bool condition = this.subfolder.h() <= 0;

            if (!condition) {
                batch.V(" RootFolder=\"");
                batch.V(this.subfolder.M());
                batch.V("\"");
            }

            // The DateInUtc attribute is added only when the option is true; there is no False
            // form here.
            condition = !this.dateInUtc;

            if (!condition) {
                batch.V(" DateInUtc=\"True\"");
            }

            batch.V(">");
            index = 0;

            // Method IDs are zero-based row positions, unlike the one-based element paths used
            // when reading responses.
            while (index < this.rows.n()) {
                batch.V("<Method ID=\"");
                batch.M(index);
                batch.V("\" Cmd=\"");
                // With Moderate set, every method gets Cmd Moderate whatever command is.
                condition = !moderate;

                if (!condition) {
                    batch.V("Moderate");
                }
                else {
                    batch.V(command);
                }

                batch.V("\">");
                ItemRowSet row = (ItemRowSet)this.rows.g(index);
                int fieldIndex = 0;

                while (fieldIndex < row.GetCount()) {
                    row.SetIndex(fieldIndex);
                    // When base.y(label) is not zero, the label text is written as is in place of
                    // a Field element. Otherwise the id passes through a into encodedName, and the
                    // value is written through VO when EscapeXML is true or through V when it is
                    // false.
                    bool raw = base.y(row.GetLabel()) != 0;

                    if (!raw) {
                        fieldName.D(row.GetId());
                        this.a(fieldName, encodedName);
                        batch.V("<Field Name=\"");
                        batch.V(encodedName.M());
                        batch.V("\">");
                        raw = !this.escapeXml;

                        if (!raw) {
                            batch.VO(row.GetValue());
                        }
                        else {
                            batch.V(row.GetValue());
                        }

                        batch.V("</Field>");
                    }
                    else {
                        batch.V(row.GetLabel());
                    }

                    fieldIndex++;
                }

                batch.V("</Method>");
                index++;
            }

            batch.V("</Batch>");
            this.b("UpdateListItems", response);
            this.P("listName", this.listName.M());
            this.F("updates", batch.M());
            base.h(this.E.M());
            this.e("UpdateListItems", "");
            // With ReturnItems false, the submitted rows stay in rows; with it true, they are
            // cleared and replaced by the result rows.
            bool skipRows = !this.returnItems;

            if (!skipRows) {
                path.D(response.M());
                path.V("/Results/");
                this.r(path.M());
                this.rows.Clear();
                int count = this.r();
                index = 0;

                // index counts every Result, including those without a z:row, so the index passed
                // to NotifyRow can skip numbers and need not match the row's position in rows.
                while (index < count) {
                    path.D(response.M());
                    path.V("/Results/[");
                    path.M(index + 1);
                    path.V("]/z:row");
                    bool missing = !this.I(path.M());

                    if (!missing) {
                        this.r(path.M());
                        ItemRowSet newRow = new ItemRowSet();
                        this.rows.Add(newRow);
                        ItemRowSet row = (ItemRowSet)this.rows.c();
                        int fieldIndex = 0;

                        while (fieldIndex < this.F()) {
                            row.AddRow();
                            row.SetId(this.F(fieldIndex));
                            row.SetValue(X(fieldIndex));
                            fieldIndex++;
                        }

                        this.rawEntry.D(base.q());
                        this.NotifyRow(index, this.F("ows_ID"), this.F("ows_Title"), this.F("ows_Created"));
                        this.rawEntry.t();
                    }

                    index++;
                }
            }

            ((ICryptoEngine)this).O();
        }

        /// <summary>
        /// Returns the live rows object: rows added to it are the ones SubmitBatch sends, and later
        /// operations can clear or replace its contents.
        /// </summary>
        public ResponseRowSets GetResponseRows() {
            return this.rows;
        }

        public void SetListName(string value) {
            this.listName.D(value);
        }

        /// <summary>
        /// A value for which nextPosition.h() is non-zero makes the next GetListItems keep the
        /// existing rows and, when no QueryOptions text is given, send the value as the Paging
        /// position.
        /// </summary>
        public void SetNextPosition(string value) {
            this.nextPosition.D(value);
        }

        public void SetQuery(string value) {
            this.query.D(value);
        }

        /// <summary>
        /// Does nothing when connection is null; otherwise forwards the message to connection.Ev.
        /// </summary>
        public void RaiseStatus(string message) {
            bool noConnection = this.connection != null;

            if (!noConnection) {
                return;
            }

            this.connection.Ev(message);
        }

        /// <summary>
        /// Does nothing when connection is null; otherwise forwards the row index and values to
        /// connection.dQ.
        /// </summary>
        public void NotifyRow(int index, string id, string title, string created) {
            bool noConnection = this.connection != null;

            if (!noConnection) {
                return;
            }

            this.connection.dQ(index, id, title, created);
        }

        /// <summary>
        /// Does nothing when connection is null; otherwise forwards the error to connection.BE.
        /// </summary>
        public override void OnError(int code, string message) {
            bool noConnection = this.connection != null;

            if (!noConnection) {
                return;
            }

            this.connection.BE(code, message);
        }

        /// <summary>
        /// Matches the option name against a fixed chain of names. For a match, option.g() true
        /// returns the current value, with flags written as True or False by string.Concat.
        /// option.g() false stores option.t() for text options or option.s() for flags, and then
        /// returns an empty string. Names that match nothing go to base.ReadOption.
        /// </summary>
        protected internal override string ReadOption(ClientOption option) {
            bool other = !option.g("RowLimit");

            if (!other) {
                bool setting = !option.g();

                if (!setting) {
                    string result = this.rowLimit.M();
                    return result;
                }

                // The stored text is sent unchanged as the rowLimit parameter of GetListItems.
                this.rowLimit.D(option.t());
            }
            else {
                other = !option.g("RawEntry");

                if (!other) {
                    bool setting = !option.g();

                    if (!setting) {
                        string result = this.rawEntry.M();
                        return result;
                    }

                    // A RawEntry value set here is overwritten whenever a row notification sets
                    // rawEntry.
                    this.rawEntry.D(option.t());
                }
                else {
                    other = !option.g("Subfolder");

                    if (!other) {
                        bool setting = !option.g();

                        if (!setting) {
                            string result = this.subfolder.M();
                            return result;
                        }

                        this.subfolder.D(option.t());
                    }
                    else {
                        other = !option.g("ExpandRecurrence");

                        if (!other) {
                            bool setting = !option.g();

                            if (!setting) {
                                string result = string.Concat(this.expandRecurrence);
                                return result;
                            }

                            this.expandRecurrence = option.s();
                        }
                        else {
                            other = !option.g("IncludeUnspecifiedFields");

                            if (!other) {
                                bool setting = !option.g();

                                if (!setting) {
                                    string result = string.Concat(this.includeUnspecifiedFields);
                                    return result;
                                }

                                this.includeUnspecifiedFields = option.s();
                            }
                            else {
                                other = !option.g("Scope");

                                if (!other) {
                                    bool setting = !option.g();

                                    if (!setting) {
                                        string result = this.scope.M();
                                        return result;
                                    }

                                    this.scope.D(option.t());
                                }
                                else {
                                    other = !option.g("QueryOptions");

                                    if (!other) {
                                        bool setting = !option.g();

                                        if (!setting) {
                                            string result = this.queryOptions.M();
                                            return result;
                                        }

                                        // Text stored here replaces all generated query options in
                                        // GetListItems.
                                        this.queryOptions.D(option.t());
                                    }
                                    else {
                                        other = !option.g("ViewId");

                                        if (!other) {
                                            bool setting = !option.g();

                                            if (!setting) {
                                                string result = this.viewId.M();
                                                return result;
                                            }

                                            this.viewId.D(option.t());
                                        }
                                        else {
                                            other = !option.g("ReturnItems");

                                            if (!other) {
                                                bool setting = !option.g();

                                                if (!setting) {
                                                    string result = string.Concat(this.returnItems);
                                                    return result;
                                                }

                                                this.returnItems = option.s();
                                            }
                                            else {
                                                other = !option.g("Moderate");

                                                if (!other) {
                                                    bool setting = !option.g();

                                                    if (!setting) {
                                                        string result = string.Concat(this.moderate);
                                                        return result;
                                                    }

                                                    this.moderate = option.s();
                                                }
                                                else {
                                                    other = !option.g("IncludeFieldsWithViewId");

                                                    if (!other) {
                                                        bool setting = !option.g();

                                                        if (!setting) {
                                                            string result = string.Concat(this.includeFieldsWithViewId);
                                                            return result;
                                                        }

                                                        this.includeFieldsWithViewId = option.s();
                                                    }
                                                    else {
                                                        other = !option.g("ContinueOnError");

                                                        if (!other) {
                                                            bool setting = !option.g();

                                                            if (!setting) {
                                                                string result = string.Concat(this.continueOnError);
                                                                return result;
                                                            }

                                                            this.continueOnError = option.s();
                                                        }
                                                        else {
                                                            other = !option.g("EscapeXML");

                                                            if (!other) {
                                                                bool setting = !option.g();

                                                                if (!setting) {
                                                                    string result = string.Concat(this.escapeXml);
                                                                    return result;
                                                                }

                                                                this.escapeXml = option.s();
                                                            }
                                                            else {
                                                                other = !option.g("UseRawTagNames");

                                                                if (!other) {
                                                                    bool setting = !option.g();

                                                                    if (!setting) {
                                                                        string result = string.Concat(this.useRawTagNames);
                                                                        return result;
                                                                    }

                                                                    this.useRawTagNames = option.s();
                                                                }
                                                                else {
                                                                    other = !option.g("AllowLocalFile");

                                                                    if (!other) {
                                                                        bool setting = !option.g();

                                                                        if (!setting) {
                                                                            string result = string.Concat(this.allowLocalFile);
                                                                            return result;
                                                                        }

                                                                        this.allowLocalFile = option.s();
                                                                    }
                                                                    else {
                                                                        other = !option.g("DateInUtc");

                                                                        if (!other) {
                                                                            bool setting = !option.g();

                                                                            if (!setting) {
                                                                                string result = string.Concat(this.dateInUtc);
                                                                                return result;
                                                                            }

                                                                            this.dateInUtc = option.s();
                                                                        }
                                                                        else {
                                                                            string inherited = base.ReadOption(option);
                                                                            return inherited;
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Reached only after a value has been stored.
            string empty = "";
            return empty;
        }

        /// <summary>
        /// Assigned only by the constructor, and only when owner is a ConnectionBase; the three
        /// notification methods check it for null.
        /// </summary>
        private ConnectionBase connection = null;
        private bool returnItems;
        private TextBuffer listName = new TextBuffer();
        private bool moderate;
        private bool continueOnError;
        private bool expandRecurrence;
        private TextBuffer query = new TextBuffer();
        /// <summary>
        /// Paging position: sent by GetListItems and replaced from each parsed response.
        /// </summary>
        private TextBuffer nextPosition = new TextBuffer();
        private TextBuffer scope = new TextBuffer();
        /// <summary>
        /// Set from base.q() just before each NotifyRow call, so handlers can read it through the
        /// RawEntry option.
        /// </summary>
        private TextBuffer rawEntry = new TextBuffer();
        private TextBuffer rowLimit = new TextBuffer();
        private TextBuffer subfolder = new TextBuffer();
        private TextBuffer queryOptions = new TextBuffer();
        private bool includeUnspecifiedFields;
        /// <summary>
        /// Read by GetServiceUrl, AddAttachment and UploadFile.
        /// </summary>
        private SoapFileName localFile = new SoapFileName();
        private TextBuffer viewId = new TextBuffer();
        private bool includeFieldsWithViewId;
        private bool escapeXml;
        private bool useRawTagNames;
        private bool allowLocalFile;
        private bool dateInUtc;
        /// <summary>
        /// Filled by the read operations, sent by SubmitBatch and exposed by GetResponseRows.
        /// </summary>
        private ResponseRowSets rows = new ResponseRowSets();
        private NativeStream localStream = null;
    }
}
