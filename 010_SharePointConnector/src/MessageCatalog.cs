/*
 * Holds a table of translated connector messages and a group of SharePoint operations, each an
 * RSSBus.RSBOperation. In every operation, Exec saves the RSBContext, builds a proxy or client and
 * configures it through SharePointConnectionBuilder.ConfigureConnection. Most operations then
 * switch to the platform HTTP client when StringUtil.q() is true, copy non-empty inputs into the
 * proxy, make the request inside a try block that logs failures and passes them to
 * ThrowMappedError, and write outputs before pushing an item. The callback interfaces are mostly
 * empty methods. The byte-array callbacks hand data to BlobUploader.c using the context saved by
 * Exec, so Exec must run before they can use it. MessageCatalog.Instance is the shared catalog
 * that FormatMessage and CreateException pass to ErrorFormatter.
 */
using System;
using System.IO;

namespace SharePointConnector
{
    /// <summary>
    /// Pairs English message texts with translated texts, and answers lookups for one language
    /// through Localize.
    /// </summary>
    internal class MessageCatalog : ConnectorBase4
    {
        // Initialize translated messages collection.
        private StringMap<string, string> translations = null;
        /// <summary>
        /// Fills the map with one pair per call. The first argument is the English text that
        /// callers pass in, and the second is the text returned for the matching language. A
        /// caller's message is translated only when translations.X finds non-empty text for it.
        /// </summary>
        protected internal MessageCatalog() : base()
        {
            translations = new StringMap<string, string>();
            // Placeholders such as {0} stay in the translated text, so the arguments can still be
            // substituted after the message is localized.
            translations.Wu("URL is null or empty.", "URL が null または空です。");
            translations.Wu("The new attachment URL could not be retrieved: {0}", "新しい添付ファイルのURLが取得できませんでした: {0}");
            translations.Wu("The local filename is invalid.", "指定されたローカルファイル名が無効です。");
            translations.Wu("Your parameter names and values must contain the same number of entries.", "パラメータ名のエントリ数はパラメータ値のエントリ数と同じでなければなりません。");
            translations.Wu("This operation is not supported in the GAE platform.", "この操作はGAEプラットフォームでサポートされていません。");
            translations.Wu("Invalid URL: {0}", "無効なURL: {0}");
            translations.Wu("The remote file must be specified.", "リモートファイルを指定する必要があります!");
            translations.Wu("The user, password, or site URL cannot be empty.", "ユーザー、パスワード、またはWebサイトのURLを空にすることはできません。");
            translations.Wu("The site URL cannot be empty.", "WebサイトのURLを空にすることはできません。");
            translations.Wu("Each MetadataName must have a corresponding MetadataValue.", "各MetadataNameに対応するMetadataValueを指定する必要があります。");
            translations.Wu("To perform Single Sign On, you must use the NTLM or NEGOTIATE Auth Scheme.", "NTLMとNEGOTIATE認証方式でシングルなサインオンのみを使用することができます。");
            translations.Wu("You must either set a password, provide an auth cookie, or enable SSO to connect to SharePoint.", "SharePointに接続するには、パスワードの設定、認証クッキーの設定、SSOの有効化のいずれかを行う必要があります。");
            translations.Wu("You must either set an auth cookie or specify a username and password to connect to SharePoint Online.", "SharePointオンラインに接続するには、認証クッキーを設定するか、またはユーザー名とパスワードを指定する必要があります。");
            translations.Wu("You must specify the Location connection string property or specify the Schema Directory where the schema file will be written.", "Location接続文字列プロパティを指定するか、またはスキーマファイルが書き込まれるSchemaDirectoryを指定する必要があります。");
            translations.Wu("The list must be specified.", "リストを指定する必要があります。");
            // Placeholders are positional, so a translation may reorder them: "{1}" appears before
            // "{0}" here, and the same arguments still land in the right places.
            translations.Wu("Specify the {0} to delete data from {1}.", "{1}からデータを削除するためには、{0}を指定します。");
            translations.Wu("The list in which the item is to be inserted must be specified.", "項目が挿入されるリストを指定する必要があります。");
            translations.Wu("Specify the {0} column  to update data in the {1} table.", "{1}テーブルにデータを更新するためには、{0}列を指定します。");
            translations.Wu("Invalid Id.", "無効なID。");
            translations.Wu("A taxonomy field with the name {0} could not be located.", "{0}という分類法フィールドが見つかりませんでした。");
            translations.Wu("Unsupported operator in filter criteria: [{0}]", "フィルタ基準にサポートされていない演算子があります: [{0}]");
            translations.Wu("There may be additional results to return that were missed by the query. Specify a higher page size to get all results.", "クエリによって返さない結果があるかもしれません。すべての結果を取得するためには、より大きなページサイズを指定してください。");
            // From this entry onward, several pairs use English text on both sides, so Localize
            // returns English for them even in the matching language.
            translations.Wu("The request to SharePoint Online could not be authenticated. {0}", "The request to SharePoint Online could not be authenticated. {0}");
            translations.Wu("The authentication cookie could not be retrieved from SharePoint Online.", "The authentication cookie could not be retrieved from SharePoint Online. {0}");
            translations.Wu("The table name is required", "The table name is required");
            translations.Wu("The File connection property is required", "The File connection property is required");
            translations.Wu("The connection Id does not exist.", "The connection Id does not exist.");
            translations.Wu("The URL is required", "The URL is required");
            translations.Wu("Connection set property error, Property: {0} , Value: {1}", "Connection set property error, Property: {0} , Value: {1}");
            translations.Wu("Connection set property failed.", "Connection set property failed.");
            translations.Wu("The XML could not be parsed: {0}", "The XML could not be parsed: {0}");
            translations.Wu("Retrieving SharePoint host name failed.", "Retrieving SharePoint host name is failed.");
            translations.Wu("Retrieving SharePoint realm failed.", "Retrieving SharePoint realm is failed.");
            translations.Wu("The {0} column is not found.", "The {0} column is not found.");
            translations.Wu("The {0} query is invalid. Error: {1}", "The {0} query is invalid. Error: {1}");
            translations.Wu("The value in set clause could not be evaluated.", "The value in set clause could not be evaluated.");
            translations.Wu("The column in set clause MUST be the general column.", "The column in set clause MUST be the general column.");
            translations.Wu("The statement is not an UPDATE statement.", "The statement is not the update statement.");
            translations.Wu("The '{0}' table is not supported in REST API.", "The '{0}' table is not supported in REST API.");
            translations.Wu("The batch operation is not supported for the '{0}' table.", "The batch operation does not support for the '{0}' table.");
            translations.Wu("Both a List and an ItemId must be specified to return Attachments.", "添付ファイルを返すには、ListとItemIdの両方を指定する必要があります。");
            translations.Wu("Both a List and an ColumnName must be specified to return GetValidTerms.", "Both a List and an ItemId must be specified to return GetValidTerms.");
            translations.Wu("The List must be specified to return Views.", "クエリで要求するビューの基になるリストを指定してください。");
        }

        // method is used for providing translations.
        public string Localize(string language, string message)
        {
            // Starts from the input message, so a different language or a missing translation
            // returns the message unchanged. For example, an unmatched message "Oops" comes back
            // as "Oops".
            string result = message;
            // Calls Equals on language itself, so language must not be null. Only the single
            // language held in ErrorFormatter.q is ever translated.
            if (language.Equals(ErrorFormatter.q))
            {
                var translated = translations.X(message);

                // A null or empty lookup result is ignored, keeping the original text.
                if (!StringUtil.IsNullOrEmpty(translated))
                    result = translated;
            }
            return result;
        }

        // Used internally when we need to translate messages
        public static string FormatMessage(string message, params object[] args)
        {
            // Hands the shared Instance to the formatter together with the raw message and its
            // arguments, so callers never build a catalog themselves.
            return ErrorFormatter.w(Instance, message, args);
        }

        /// <summary>
        /// Builds an RSBException from a code, message and arguments, using the same shared catalog
        /// as FormatMessage.
        /// </summary>
        public static RSSBus.RSBException CreateException(string code, string message, params object[] args)
        {
            return ErrorFormatter.r(Instance, code, message, args);
        }

        /// <summary>
        /// Created once when the class is first used, which runs the constructor and fills the
        /// translation map. The constructor is protected internal, so other instances can still be
        /// created inside the assembly.
        /// </summary>
        public static MessageCatalog Instance = new MessageCatalog();
    }

    /// <summary>
    /// Updates one site group. Non-empty inputs are copied onto entry 0 of a fresh SessionProxy,
    /// Restore is called, and fields read back from the proxy are written as outputs.
    /// </summary>
    internal class UpdateSiteGroupOperation: RSSBus.RSBOperation
    {
        /// <summary>
        /// Replaced on every Exec. It is kept in a field only so the whole method can reach it
        /// after the try block.
        /// </summary>
        private SessionProxy sessionProxy = null;
        private RSSBus.RSBContext currentContext;

        public void Exec(RSSBus.RSBContext context)
        {
            currentContext = context;

            // The proxy is configured before the platform-client switch and before any item is
            // added, so every later call runs against the configured connection.
            sessionProxy = new SessionProxy();
            SharePointConnectionBuilder.ConfigureConnection(context, sessionProxy);

            // When StringUtil.q() holds, StringUtil.SU receives the context and the proxy is given
            // the configuration string "UsePlatformHTTPClient=true" through Query.
            if (StringUtil.q())
            {
                StringUtil.SU(context, null);
                sessionProxy.Query("UsePlatformHTTPClient=true");
            }

            try
            {
                // Adds the single entry that all the index-0 setters and getters below address.
                sessionProxy.AddItem();

                // Each field is set only when its input is non-empty, so an omitted input leaves
                // that field as the proxy has it.
                if (!StringUtil.IsNullOrEmpty(context.GetInput("name")))
                    sessionProxy.SetItemTitle(0, context.GetInput("name", 0));
                if (!StringUtil.IsNullOrEmpty(context.GetInput("newname")))
                    sessionProxy.SetItemNote(0, context.GetInput("newname", 0));
                if (!StringUtil.IsNullOrEmpty(context.GetInput("description")))
                    sessionProxy.SetItemLabel(0, context.GetInput("description", 0));
                if (!StringUtil.IsNullOrEmpty(context.GetInput("ownerlogin")))
                    sessionProxy.SetItemTag(0, context.GetInput("ownerlogin", 0));
                if (!StringUtil.IsNullOrEmpty(context.GetInput("defaultlogin")))
                    sessionProxy.SetItemText(0, context.GetInput("defaultlogin", 0));
                if (!StringUtil.IsNullOrEmpty(context.GetInput("ownertype")))
                {
                    // The input is lower-cased before comparing, so "User" and "USER" both give
                    // rank 0. Any other non-empty value, such as "Group", gives rank 1.
                    if (context.GetInput("ownertype", 0).ToLower().Equals("user"))
                        sessionProxy.SetItemRank(0, 0);
                    else
                        sessionProxy.SetItemRank(0, 1);
                }
                // Called only after every field of entry 0 is populated. A ConnectionException
                // from any step in the try block goes to the catch.
                sessionProxy.Restore();
            }
            catch (ConnectionException ex)
            {
                // The failure is logged with the proxy's state before the error is mapped.
                SharePointConnectionBuilder.LogConnectionFailure(context, sessionProxy, ex);
                SharePointConnectionBuilder.ThrowMappedError(context, ex);
            }

            // Outputs come from the proxy's entry 0, not from the inputs. Only name is guarded
            // with ?? "", so a null title becomes an empty string while the other values are
            // passed as returned.
            context.SetOutput("defaultlogin", sessionProxy.GetItemText(0));
            context.SetOutput("description", sessionProxy.GetItemLabel(0));
            context.SetOutput("name", (sessionProxy.GetItemTitle(0)) ?? "");
            context.SetOutput("ownerlogin", sessionProxy.GetItemNote(0));
            // Flag 0 is reported as "User", and every other value as "Group".
            if (sessionProxy.GetItemFlag(0) == 0)
                context.SetOutput("ownertype", "User");
            else
                context.SetOutput("ownertype", "Group");

            // Pushes one item, then logs the connection details after the push.
            context.PushItem();
            SharePointConnectionBuilder.LogConnectionDetails(context, sessionProxy);
        }

        public string Info()
        {
            return "";
        }
    }

    /// <summary>
    /// Updates list items in one of two modes. With itemcount, it builds itemCount rows whose
    /// fields are named by the fieldname inputs. Without itemcount, it builds one row whose first
    /// field is ID=itemid, followed by the name/value pairs. Both modes end with a single Flush.
    /// </summary>
    internal class UpdateListItemsOperation: RSSBus.RSBOperation, IAttachmentSink
    {
        private RSSBus.RSBContext currentContext;

        public void Exec(RSSBus.RSBContext context)
        {
            currentContext = context;

            // The proxy receives this object, whose u method is the only callback here with a
            // body.
            ConnectionProxy proxy = new ConnectionProxy(this);
            SharePointConnectionBuilder.ConfigureConnection(context, proxy);
            if (StringUtil.q())
            {
                StringUtil.SU(context, null);
                proxy.Query("UsePlatformHTTPClient=true");
            }

            // Both list and itemid are required even in itemcount mode, where itemid is not read.
            SharePointConnectionBuilder.RequireInput("list", context);
            SharePointConnectionBuilder.RequireInput("itemid", context);

            try
            {
                // The list input goes to SetPrefix. ContinueOnError is passed through as raw text,
                // only when it is non-empty.
                proxy.SetPrefix(context.GetInput("list"));
                if (!StringUtil.IsNullOrEmpty(context.GetInput("continueonerror")))
                    proxy.Query("ContinueOnError=" + context.GetInput("continueonerror"));
            }
            catch (ConnectionException ex)
            {
                SharePointConnectionBuilder.LogConnectionFailure(context, proxy, ex);
                SharePointConnectionBuilder.ThrowMappedError(context, ex);
            }

            // The name and value counts are compared before either mode runs. For example, three
            // names with two values throws "SharePoint Exception", even when itemcount is set and
            // the pairs are unused.
            int nameCount = context.GetInputCount("name");
            int valueCount = context.GetInputCount("value");

            if (nameCount != valueCount)
                throw MessageCatalog.CreateException("SharePoint Exception", "Your parameter names and values must contain the same number of entries.");

            try
            {
                if (!StringUtil.IsNullOrEmpty(context.GetInput("itemcount")))
                {
                    // The row count comes from StringUtil.YN. With a result of 0, no row is added
                    // and Flush runs with no items.
                    int itemCount = StringUtil.YN(context.GetInput("itemcount"));

                    for (int row = 0; row < itemCount; row++)
                    {
                        proxy.AddItem();
                        // Each row gets one field slot per fieldname input. For example, two
                        // fieldname inputs make the inner loop run twice for every row.
                        proxy.SetItemNumber(row, context.GetInputCount("fieldname"));

                        for (int field = 0; field < proxy.GetItemNumber(row); field++)
                        {
                            // For each field, the rank, text and key calls run in this order,
                            // matching the order used in the single-row branch below.
                            proxy.SetItemRank(row, field);
                            var fieldName = context.GetInput("fieldname", field);
                            proxy.SetItemText(row, fieldName);
                            // The value is read from the input named by the field, at the row's
                            // index. For example, fieldname "Title" on row 2 reads the third
                            // "Title" input.
                            var value = context.GetInput(proxy.GetItemText(row), row);
                            // Non-empty values pass through StringUtil.Bo, and null or empty
                            // values become "".
                            value = !StringUtil.IsNullOrEmpty(value) ? StringUtil.Bo(value) : "";
                            // The format is read per field index and defaults to "String". It is
                            // lower-cased, so "DateTime" and "datetime" both match.
                            var format = StringUtil.IfEmpty(context.GetInput("format", field), "String");
                            if (!StringUtil.IsNullOrEmpty(format))
                            {
                                format = format.ToLower();
                                // A non-empty datetime value is converted by ToIsoDateTime. A
                                // boolean value becomes "1" or "0", with false as the default, so
                                // an empty value gives "0".
                                if (format.Equals("datetime") && !StringUtil.IsNullOrEmpty(value))
                                    value = SharePointConnectionBuilder.ToIsoDateTime(value);
                                else if (format.Equals("boolean"))
                                    value = StringUtil.ToBool(value, false) ? ("1") : ("0");
                            }
                            proxy.SetItemKey(row, value);
                        }
                    }
                }
                else
                {
                    proxy.AddItem();

                    // The last index points at the item just added. The slot count is valueCount +
                    // 1 because slot 0 holds ID; for example, two values make three slots.
                    int lastIndex = proxy.GetItemCount() - 1;
                    proxy.SetItemNumber(lastIndex, valueCount + 1);
                    proxy.SetItemRank(lastIndex, 0);
                    proxy.SetItemText(lastIndex, "ID");
                    proxy.SetItemKey(lastIndex, context.GetInput("itemid"));

                    for (int index = 0; index < valueCount; index++)
                    {
                        // Each value is formatted by FormatFieldValue with its own format input
                        // and is written to slot index + 1, after the ID slot.
                        String formatted = SharePointConnectionBuilder.FormatFieldValue(context.GetInput("value", index), StringUtil.IfEmpty(context.GetInput("format", index), "String"));

                        proxy.SetItemRank(lastIndex, index + 1);
                        proxy.SetItemText(lastIndex, context.GetInput("name", index));
                        proxy.SetItemKey(lastIndex, formatted);
                    }
                }

                // Called once, after all rows are built.
                proxy.Flush();
            }
            catch (ConnectionException ex)
            {
                SharePointConnectionBuilder.LogConnectionFailure(context, proxy, ex);
                // In itemcount mode, an error whose I() is 909 is logged but not mapped, so Exec
                // goes on to return the SOAP response. Without itemcount, every error is mapped.
                if (StringUtil.IsNullOrEmpty(context.GetInput("itemcount")) || ex.I() != 909)
                    SharePointConnectionBuilder.ThrowMappedError(context, ex);
            }

            SharePointConnectionBuilder.LogConnectionDetails(context, proxy);

            // In itemcount mode the raw SOAPResponse query result is the only output.
            if (!StringUtil.IsNullOrEmpty(context.GetInput("itemcount")))
            {
                context.SetOutput("soapresponse", proxy.Query("SOAPResponse"));
                context.PushItem();
            }
            else
            {
                // The single-row mode always reports one affected row and result "true" once Flush
                // has returned.
                context.SetOutput("result", "true");
                context.SetOutput("@affectedrows", "1");
                context.PushItem("Successfully updated items on " + context.GetInput("list"), null);
            }
        }

        public string Info()
        {
            return "";
        }

        /// <summary>
        /// The message and field callbacks are intentionally empty.
        /// </summary>
        public void pB(string message) { }

        public void QT(int index, string text) { }

        public void xZ(int index, string name, string value, string type) { }

        /// <summary>
        /// handled[0] is passed to BlobUploader.c along with the context saved by Exec, and is
        /// replaced by the result. If the call throws, the assignment does not happen and
        /// handled[0] keeps its earlier value.
        /// </summary>
        public void u(byte[] data, string name, string path, string contentType, bool[] handled)
        {
            try
            {
                handled[0] = BlobUploader.c(currentContext, data, (handled[0]));
            }
            catch (Exception)
            {
            }
        }

        public void pi(string message) { }
    }

    /// <summary>
    /// Updates list properties. Each property input that is non-empty is sent as its own
    /// Insert(listName, property, value) call, and the connection details are logged after each
    /// call.
    /// </summary>
    internal class UpdateListOperation: RSSBus.RSBOperation, IListCallback
    {
        RSSBus.RSBContext currentContext;

        public void Exec(RSSBus.RSBContext context)
        {
            currentContext = context;

            StreamProxy proxy = new StreamProxy(this);
            SharePointConnectionBuilder.ConfigureConnection(context, proxy);
            if (StringUtil.q())
            {
                StringUtil.SU(context, null);
                proxy.Query("UsePlatformHTTPClient=true");
            }

            // list is not required here, so a null or empty name goes to Insert as given.
            string listName = context.GetInput("list");
            try
            {
                // The properties are sent one at a time in this fixed order. Any exception jumps
                // to the catch, so the properties after a failing one are not sent.
                if (!StringUtil.IsNullOrEmpty(context.GetInput("allowmultiresponses")))
                {
                    proxy.Insert(listName, "AllowMultiResponses", context.GetInput("allowmultiresponses"));
                    SharePointConnectionBuilder.LogConnectionDetails(context, proxy);
                }
                if (!StringUtil.IsNullOrEmpty(context.GetInput("description")))
                {
                    proxy.Insert(listName, "Description", context.GetInput("description"));
                    SharePointConnectionBuilder.LogConnectionDetails(context, proxy);
                }
                if (!StringUtil.IsNullOrEmpty(context.GetInput("direction")))
                {
                    proxy.Insert(listName, "Direction", context.GetInput("direction"));
                    SharePointConnectionBuilder.LogConnectionDetails(context, proxy);
                }
                if (!StringUtil.IsNullOrEmpty(context.GetInput("enableassignedtoemail")))
                {
                    proxy.Insert(listName, "EnableAssignedToEmail", context.GetInput("enableassignedtoemail"));
                    SharePointConnectionBuilder.LogConnectionDetails(context, proxy);
                }
                if (!StringUtil.IsNullOrEmpty(context.GetInput("enableattachments")))
                {
                    proxy.Insert(listName, "EnableAttachments", context.GetInput("enableattachments"));
                    SharePointConnectionBuilder.LogConnectionDetails(context, proxy);
                }
                if (!StringUtil.IsNullOrEmpty(context.GetInput("enablemoderation")))
                {
                    proxy.Insert(listName, "EnableModeration", context.GetInput("enablemoderation"));
                    SharePointConnectionBuilder.LogConnectionDetails(context, proxy);
                }
                if (!StringUtil.IsNullOrEmpty(context.GetInput("enableversioning")))
                {
                    proxy.Insert(listName, "EnableVersioning", context.GetInput("enableversioning"));
                    SharePointConnectionBuilder.LogConnectionDetails(context, proxy);
                }
                if (!StringUtil.IsNullOrEmpty(context.GetInput("hidden")))
                {
                    proxy.Insert(listName, "Hidden", context.GetInput("hidden"));
                    SharePointConnectionBuilder.LogConnectionDetails(context, proxy);
                }
                if (!StringUtil.IsNullOrEmpty(context.GetInput("multipledatalist")))
                {
                    proxy.Insert(listName, "MultipleDataList", context.GetInput("multipledatalist"));
                    SharePointConnectionBuilder.LogConnectionDetails(context, proxy);
                }
                if (!StringUtil.IsNullOrEmpty(context.GetInput("ordered")))
                {
                    proxy.Insert(listName, "Ordered", context.GetInput("ordered"));
                    SharePointConnectionBuilder.LogConnectionDetails(context, proxy);
                }
                if (!StringUtil.IsNullOrEmpty(context.GetInput("showuser")))
                {
                    proxy.Insert(listName, "ShowUser", context.GetInput("showuser"));
                    SharePointConnectionBuilder.LogConnectionDetails(context, proxy);
                }
                if (!StringUtil.IsNullOrEmpty(context.GetInput("title")))
                {
                    proxy.Insert(listName, "Title", context.GetInput("title"));
                }
                // The final log runs even when no property input was given, and it also covers the
                // Title call.
                SharePointConnectionBuilder.LogConnectionDetails(context, proxy);
            }
            catch (Exception ex)
            {
                SharePointConnectionBuilder.LogConnectionFailure(context, proxy, ex);
                SharePointConnectionBuilder.ThrowMappedError(context, ex);
            }

            // Reports "success" once every requested Insert has returned.
            context.SetOutput("result", "success");
            context.PushItem();
        }

        public string Info()
        {
            return "";
        }

        /// <summary>
        /// The list callbacks are empty because this operation reads nothing back from them.
        /// </summary>
        public void R(string list, string name, string type, bool required, string value) { }

        public void v(string list, string name, string type, string value, string text) { }

        public void Z(string list, string name, string type, string value, int number) { }

        public void Qu(int index, string text) { }

        public void H(string id, int itemCount, int template, string title, string description, string url, string created, int baseType, string modified) { }

        public void QR(string name, string value) { }

        public void dH(string name, string value, string type, string text) { }

        /// <summary>
        /// Uses the same blob hand-off as the other operations: the result replaces handled[0], and
        /// a thrown exception leaves it unchanged.
        /// </summary>
        public void xH(byte[] data, string name, string path, string contentType, bool[] handled)
        {
            try
            {
                handled[0] = BlobUploader.c(currentContext, data, (handled[0]));
            }
            catch (Exception)
            {
            }
        }

        public void pN(string message) { }
    }

    /// <summary>
    /// Finds an existing list and column, then changes that column. Begin has to report the list
    /// through H, setting listFound. Delete has to report columns through R, which sets columnFound
    /// and prunes the other entries. The inputs are then applied to entry 0 and sent with Remove.
    /// </summary>
    internal class CreateColumnOperation: RSSBus.RSBOperation, IListCallback
    {
        /// <summary>
        /// These flags are set only by the callbacks and Exec never clears them, so a second Exec
        /// on the same instance starts with the values from the first.
        /// </summary>
        private bool columnFound = false;
        private bool listFound = false;
        private string columnName = "";
        private string listName = "";
        /// <summary>
        /// Kept as a field so that R can remove entries from the client while Delete is running.
        /// </summary>
        internal StreamProxy ListClient = null;
        private RSSBus.RSBContext currentContext;

        public void Exec(RSSBus.RSBContext context)
        {
            currentContext = context;

            ListClient = new StreamProxy(this);
            SharePointConnectionBuilder.ConfigureConnection(context, ListClient);

            listName = context.GetInput("list");
            columnName = context.GetInput("ColumnName");

            // listFound can become true only inside H, so this check depends on Begin reporting
            // lists through that callback.
            ListClient.Begin();
            if (!listFound)
                throw MessageCatalog.CreateException("500", "The list {0} was not found.", listName);

            // A missing column, like a missing list, throws with code "500", and neither error
            // goes through the ConnectionException handler below.
            ListClient.Delete(listName);
            if (!columnFound)
                throw MessageCatalog.CreateException("500", "The {0} column is not found.", columnName);

            if (!StringUtil.IsNullOrEmpty(context.GetInput("DisplayName")))
                ListClient.SetItemLabel(0, context.GetInput("DisplayName"));
            if (!StringUtil.IsNullOrEmpty(context.GetInput("DefaultValue")))
                ListClient.SetItemTitle(0, context.GetInput("DefaultValue"));
            if (!StringUtil.IsNullOrEmpty(context.GetInput("ColumnType")))
                ListClient.SetItemText(0, SharePointConnectionBuilder.MapFieldType(context.GetInput("ColumnType")));
            if (!StringUtil.IsNullOrEmpty(context.GetInput("MaxLength")))
            {
                // MaxLength is parsed with 2000 as the default argument.
                int maxLength = StringUtil.ParseInt(context.GetInput("MaxLength"), 2000);
                ListClient.SetItemRank(0, maxLength);
            }
            if (!StringUtil.IsNullOrEmpty(context.GetInput("PrimaryKey")))
            {
                bool primaryKey = StringUtil.ToBool(context.GetInput("PrimaryKey"), false);
                ListClient.SetItemEnabled(0, primaryKey);
            }
            if (!StringUtil.IsNullOrEmpty(context.GetInput("ReadOnly")))
            {
                bool readOnly = StringUtil.ToBool(context.GetInput("ReadOnly"), false);
                ListClient.SetItemLocked(0, readOnly);
            }
            if (!StringUtil.IsNullOrEmpty(context.GetInput("Required")))
            {
                bool required = StringUtil.ToBool(context.GetInput("Required"), false);
                ListClient.SetItemVisible(0, required);
            }

            // Weight 2 is set on entry 0 unconditionally, whatever inputs were given.
            ListClient.SetItemWeight(0, 2);

            // Only Remove is inside the try, so failures from Begin or Delete are not mapped here.
            try
            {
                ListClient.Remove(listName);
            }
            catch (ConnectionException ex)
            {
                SharePointConnectionBuilder.ThrowMappedError(context, ex);
            }

            context.SetOutput("Result", "Success");
            context.PushItem();
        }

        public string Info()
        {
            // Returns null here, while the other operations return "".
            return null;
        }

        /// <summary>
        /// Column names are compared case-insensitively. Before a match, entry 0 is removed; after
        /// a match, entry 1 is removed. For columns A, Target, B with columnName "target", A is
        /// removed at 0 and B at 1, which leaves Target at index 0 if each reported column occupies
        /// the next index.
        /// </summary>
        public void R(string list, string name, string type, bool required, string value)
        {
            if (StringUtil.EqualsIgnoreCase(name, columnName))
                columnFound = true;
            else
                ListClient.RemoveItemAt(columnFound ? (1) : (0));
        }

        public void v(string list, string name, string type, string value, string text) { }

        public void Z(string list, string name, string type, string value, int number) { }

        public void Qu(int index, string text) { }

        /// <summary>
        /// Marks the list as found when a reported title matches listName, ignoring case.
        /// </summary>
        public void H(string id, int itemCount, int template, string title, string description, string url, string created, int baseType, string modified)
        {
            if (StringUtil.EqualsIgnoreCase(listName, title))
                listFound = true;
        }

        public void xH(byte[] data, string name, string path, string contentType, bool[] handled)
        {
            try
            {
                handled[0] = BlobUploader.c(currentContext, data, (handled[0]));
            }
            catch (Exception)
            {
            }
        }

        public void pN(string message) { }

        public void QR(string name, string value) { }

        public void dH(string name, string value, string type, string text) { }
    }

    /// <summary>
    /// Updates one role. Non-empty inputs go to record 0 of a new SessionProxy, Start is called,
    /// and the record is read back into the outputs.
    /// </summary>
    internal class UpdateRoleOperation: RSSBus.RSBOperation
    {
        private SessionProxy sessionProxy;
        private RSSBus.RSBContext currentContext;

        public void Exec(RSSBus.RSBContext context)
        {
            currentContext = context;

            sessionProxy = new SessionProxy();
            SharePointConnectionBuilder.ConfigureConnection(context, sessionProxy);
            if (StringUtil.q())
            {
                StringUtil.SU(context, null);
                sessionProxy.Query("UsePlatformHTTPClient=true");
            }

            try
            {
                // Adds the only record, which every setter and getter below addresses at index 0.
                sessionProxy.AddRecord();

                if (!StringUtil.IsNullOrEmpty(context.GetInput("name")))
                    sessionProxy.SetRecordValue(0, context.GetInput("name"));
                if (!StringUtil.IsNullOrEmpty(context.GetInput("description")))
                    sessionProxy.SetRecordName(0, context.GetInput("description"));
                // permissions is converted to a number with StringUtil.YN before it is stored.
                if (!StringUtil.IsNullOrEmpty(context.GetInput("permissions")))
                    sessionProxy.SetRecordNumber(0, StringUtil.YN(context.GetInput("permissions")));
                if (!StringUtil.IsNullOrEmpty(context.GetInput("newname")))
                    sessionProxy.SetRecordKey(0, context.GetInput("newname"));
                sessionProxy.Start();
            }
            catch (ConnectionException ex)
            {
                SharePointConnectionBuilder.LogConnectionFailure(context, sessionProxy, ex);
                SharePointConnectionBuilder.ThrowMappedError(context, ex);
            }

            context.SetOutput("name", sessionProxy.GetRecordValue(0));
            context.SetOutput("description", sessionProxy.GetRecordName(0));
            // Concatenating with "" turns the numeric permission value into its decimal text.
            context.SetOutput("permissions", "" + (sessionProxy.GetRecordNumber(0)));
            context.PushItem();
            SharePointConnectionBuilder.LogConnectionDetails(context, sessionProxy);
        }

        public string Info()
        {
            return "";
        }
    }

    /// <summary>
    /// Creates a user through group 0 of a new SessionProxy, copying name, loginname, email and
    /// notes when they are non-empty and then calling Stop.
    /// </summary>
    internal class CreateUserOperation: RSSBus.RSBOperation, ISessionListener
    {
        private SessionProxy sessionProxy;
        private RSSBus.RSBContext currentContext;

        public void Exec(RSSBus.RSBContext context)
        {
            currentContext = context;

            sessionProxy = new SessionProxy(this);
            SharePointConnectionBuilder.ConfigureConnection(context, sessionProxy);
            if (StringUtil.q())
            {
                StringUtil.SU(context, null);
                sessionProxy.Query("UsePlatformHTTPClient=true");
            }

            try
            {
                // Adds the entry at index 0 that the group setters and getters below address.
                sessionProxy.AddGroup();

                if (!StringUtil.IsNullOrEmpty(context.GetInput("name")))
                    sessionProxy.SetGroupTitle(0, context.GetInput("name"));
                if (!StringUtil.IsNullOrEmpty(context.GetInput("loginname")))
                    sessionProxy.SetGroupValue(0, context.GetInput("loginname"));
                if (!StringUtil.IsNullOrEmpty(context.GetInput("email")))
                    sessionProxy.SetGroupName(0, context.GetInput("email"));
                if (!StringUtil.IsNullOrEmpty(context.GetInput("notes")))
                    sessionProxy.SetGroupNote(0, context.GetInput("notes"));
                sessionProxy.Stop();
            }
            catch (ConnectionException ex)
            {
                SharePointConnectionBuilder.LogConnectionFailure(context, sessionProxy, ex);
                SharePointConnectionBuilder.ThrowMappedError(context, ex);
            }

            context.SetOutput("name", sessionProxy.GetGroupTitle(0));
            context.SetOutput("loginname", sessionProxy.GetGroupValue(0));
            // Only email and notes are guarded against null with ?? "". name and loginname are
            // passed as returned.
            context.SetOutput("email", (sessionProxy.GetGroupName(0)) ?? "");
            context.SetOutput("notes", (sessionProxy.GetGroupNote(0)) ?? "");
            // groupname is echoed from the input, with "" when absent, and is never sent to the
            // proxy.
            context.SetOutput("groupname", (context.GetInput("groupname")) ?? "");
            context.PushItem();
            SharePointConnectionBuilder.LogConnectionDetails(context, sessionProxy);
        }

        public string Info()
        {
            return "";
        }

        public void Qv(int index, string text) { }

        public void xx(string name, string value, string type, string text, string extra) { }

        public void p(string name, bool flag, string login, string email, long id, string notes) { }

        /// <summary>
        /// Same blob hand-off as the other operations: the result replaces handled[0], and an
        /// exception leaves it unchanged.
        /// </summary>
        public void xd(byte[] data, string name, string path, string contentType, bool[] handled)
        {
            try
            {
                handled[0] = BlobUploader.c(currentContext, data, (handled[0]));
            }
            catch (Exception)
            {
            }
        }

        public void pf(string message) { }

        public void d(string name, string login, bool isAdmin, bool isDomainGroup, string email, string notes, string id, string sid) { }
    }

    /// <summary>
    /// Updates a view. viewid and type are required, the inputs are passed through the wrapper's
    /// setters, ClearCache makes the call, and the values read back from the wrapper's getters
    /// become the outputs.
    /// </summary>
    internal class UpdateViewOperation: RSSBus.RSBOperation, IViewCallback
    {
        private RSSBus.RSBContext currentContext;

        public void Exec(RSSBus.RSBContext context)
        {
            currentContext = context;

            ConnectionWrapper wrapper = new ConnectionWrapper(this);
            SharePointConnectionBuilder.ConfigureConnection(context, wrapper);
            if (StringUtil.q())
            {
                StringUtil.SU(context, null);
                wrapper.Translate("UsePlatformHTTPClient=true");
            }

            // Only viewid and type are required. list, name, fields and query may be null and are
            // passed on as they are.
            SharePointConnectionBuilder.RequireInput("viewid", context);
            SharePointConnectionBuilder.RequireInput("type", context);

            wrapper.SetUrl(context.GetInput("list"));
            wrapper.SetProxyServer(context.GetInput("name"));
            wrapper.SetPassword(context.GetInput("viewid"));
            wrapper.SetUserName(context.GetInput("fields"));
            // isdefault is converted with false as the default, so an empty or missing input means
            // false.
            wrapper.SetAutoCommit(StringUtil.ToBool(context.GetInput("isdefault"), false));
            wrapper.SetCulture(context.GetInput("query"));
            wrapper.SetEncoding(context.GetInput("type"));

            try
            {
                // All outputs are written inside the try, after the call, so a failure leaves none
                // of them set.
                wrapper.ClearCache();
                SharePointConnectionBuilder.LogConnectionDetails(context, wrapper);

                context.SetOutput("result", "true");
                context.SetOutput("viewid", (wrapper.GetConnectionString()));
                context.SetOutput("name", (wrapper.GetUserAgent()));
                context.SetOutput("list", (wrapper.GetSelection()));
                context.SetOutput("fields", (wrapper.GetServerName()));
                // A bool concatenated to "" becomes "True" or "False".
                context.SetOutput("isdefault", "" + (wrapper.IsReadOnly()));
                context.SetOutput("query", (wrapper.GetAuthScheme()));
                context.SetOutput("type", (wrapper.GetCulture()));
                context.PushItem("Successfully updated the view.", null);
            }
            catch (Exception ex)
            {
                SharePointConnectionBuilder.LogConnectionFailure(context, wrapper, ex);
                SharePointConnectionBuilder.ThrowMappedError(context, ex);
            }
        }

        public string Info()
        {
            return "";
        }

        public void QZ(int index, string text) { }

        /// <summary>
        /// Same blob hand-off: handled[0] is replaced by BlobUploader.c's result unless that call
        /// throws.
        /// </summary>
        public void xA(byte[] data, string name, string path, string contentType, bool[] handled)
        {
            try
            {
                handled[0] = BlobUploader.c(currentContext, data, (handled[0]));
            }
            catch (Exception)
            {
            }
        }

        public void pm(string message) { }

        public void xW(string name, string id, string url, string type, bool isDefault) { }
    }

    /// <summary>
    /// Uploads a document. The target comes from siteurl, library and name. The content comes from
    /// a BodyStream, from filecontent text, or from a local file, in that order. When ReturnID is
    /// "true", the returned item's attributes and its list ID are added to the outputs.
    /// </summary>
    internal class UploadDocumentOperation: RSSBus.RSBOperation, IDocumentCallback
    {
        RSSBus.RSBContext currentContext;

        public void Exec(RSSBus.RSBContext context)
        {
            currentContext = context;

            DocumentClient client = new DocumentClient(this);
            SharePointConnectionBuilder.ConfigureConnection(context, client);

            if (StringUtil.q())
            {
                StringUtil.SU(context, null);
                client.Yp("UsePlatformHTTPClient=true");
            }

            SharePointConnectionBuilder.RequireInput("library", context);

            String file = context.GetInput("file");
            String fileContent = context.GetInput("filecontent");
            // May be null or some other type; only a BodyStream is used as the content source.
            var uploadStream = context.GetObject("FileUploadStream");

            DocumentLocation location = SharePointConnectionBuilder.ResolveResourceLocation(context.GetInput("siteurl"), context.GetInput("library"), context.GetInput("name"));

            // When name does not yield a path, the path falls back to the name the file service
            // gives for the file input. An IOException from that lookup is wrapped and rethrown
            // before any request is made.
            if (StringUtil.IsNullOrEmpty(location.Path))
            {
                RSSBus.RSBFileService fileService = (RSSBus.RSBFileService)(context.GetService("file.service"));
                try
                {
                    location.Path = fileService.GetFileName(file);
                }
                catch (IOException ioException)
                {
                    throw new AzureConfigException(ioException);
                }
            }

            try
            {
                client.ox(location.SiteUrl);
                client.c(location.Library);

                // A BodyStream takes priority over filecontent text, which in turn takes priority
                // over the file path.
                if (uploadStream is BodyStream)
                {
                    client.oK((Stream)((BodyStream)(uploadStream)));
                }
                else if (!StringUtil.IsNullOrEmpty(fileContent))
                {
                    // The text is converted by StringUtil.BJ before being wrapped in a
                    // MemoryContentStream.
                    BodyStream stream = new MemoryContentStream(StringUtil.BJ(fileContent));
                    client.oK(stream);
                }
                else
                {
                    client.l(file);
                }
                // Called after the site, library and content are set, with the resolved path.
                client.ot(location.Path);

                SharePointConnectionBuilder.LogConnectionDetails(context, client);
                context.SetOutput("result", "true");

                // The double negation means the branch runs only when ReturnID is non-empty and
                // equals "true" ignoring case. For example, "TRUE" enters it and "1" does not.
                if (!(StringUtil.IsNullOrEmpty(context.GetInput("ReturnID")) || !StringUtil.EqualsIgnoreCase(context.GetInput("ReturnID"), "true")))
                {
                    // Builds an item from the client's TransferredData and copies every attribute
                    // to an output of the same name.
                    RSSBus.RSBItem item = SharePointConnectionBuilder.FetchItem(currentContext, (client.Yp("TransferredData")));
                    var attrs = item.ListAttrs();
                    for (int i = 0; i < attrs.Length; i++)
                    {
                        String attrName = attrs[i];
                        // document_name is also copied to FileRef, in addition to its own output.
                        if (StringUtil.EqualsIgnoreCase("document_name", attrName))
                        {
                            context.SetOutput("FileRef", item.GetAttr(attrName));
                        }
                        context.SetOutput(attrName, (item.GetAttr(attrName)));
                    }

                    try
                    {
                        // The ID lookup uses the list input, or the library when list is empty,
                        // together with the name input, or the upload path when name is empty.
                        DocumentLocation listLocation = SharePointConnectionBuilder.ResolveResourceLocation(context.GetInput("siteurl"), StringUtil.IfEmpty(context.GetInput("list"), context.GetInput("library")), ((StringUtil.IsNullOrEmpty(context.GetInput("name"))) ? (location.Path) : (context.GetInput("name"))));
                        client.c(listLocation.Library);

                        client.ol(listLocation.Path);
                        // Reads ows_ID from the first returned row of the list-items response.
                        context.SetOutput("ID", (client.oW("/soap:Envelope/soap:Body/GetListItemsResponse/GetListItemsResult/listitems/rs:data/z:row[1]/@ows_ID")));
                    }
                    catch (Exception lookupException)
                    {
                        // A failed ID lookup sets ID to "" and is logged without failing the
                        // upload, which has already completed.
                        context.SetOutput("ID", "");
                        SharePointConnectionBuilder.LogConnectionFailure(context, client, lookupException);
                    }
                    SharePointConnectionBuilder.LogConnectionDetails(context, client);
                }

                // The success message is pushed only when every step above has returned.
                context.PushItem("Successfully uploaded the document to document library " + context.GetInput("library"), null);
            }
            catch (Exception ex)
            {
                SharePointConnectionBuilder.LogConnectionFailure(context, client, ex);
                SharePointConnectionBuilder.ThrowMappedError(context, ex);
            }
        }

        public string Info()
        {
            return "";
        }

        /// <summary>
        /// These document callbacks are empty because the upload reads nothing back through them.
        /// </summary>
        public void OnStepStarted(int index, string text) { }

        public void OnFieldSet(string name, int index, string value) { }

        public void OnIndexNamed(int index, string name) { }

        public void OnDocumentProperties(string name, string url, string type, string created, string modified, string author, string editor, bool isFolder) { }

        public void OnDocumentSizeSet(string name, string url, string type, long size, string created, string modified) { }

        public void OnStepIndexed(int index) { }

        public void OnDocumentNamed(int index, string name) { }

        public void OnDocumentText(string name, string value) { }

        public void OnDocumentTriplet(int index, string name, string value) { }

        public void OnDocumentFlagged(string name, bool[] flags) { }

        public void OnDocumentAttributes(string name, string url, string type, string created, string modified, bool isFolder) { }

        /// <summary>
        /// Same blob hand-off as the other operations: the result replaces handled[0], and an
        /// exception leaves it unchanged.
        /// </summary>
        public void HandleDocumentFileContent(byte[] data, string name, string path, string contentType, bool[] handled)
        {
            try
            {
                handled[0] = BlobUploader.c(currentContext, data, (handled[0]));
            }
            catch (Exception)
            {
            }
        }

        public void OnDocumentMessage(string message) { }

        public void OnDocumentIndexed(int index) { }

        public void OnDocumentFormatted(string name, int index, string value) { }

        public void HandleDocumentBytes(int index, long position, int length, byte[] data) { }
    }
}
