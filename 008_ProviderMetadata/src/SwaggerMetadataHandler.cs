/*
 * Builds a Swagger 2.0 JSON description of a service's actions, singletons and tables, and writes
 * it to the request's output stream. WriteSwaggerInfo sets the per-request options and starts the
 * root document with info, host, schemes, base path and media types. WriteEntry is then called for
 * each entity: actions go to WriteAction, singletons and tables to WriteEntitySet, and both add
 * path entries to Paths and schemas to Definitions. WriteDocument then embeds Paths, Definitions,
 * the shared error schemas and the security definitions into RootDocument, and sends the bytes.
 * The three builders are instance state shared by these calls, so the calls must come in that
 * order on one instance.
 */
using System;
namespace ProviderMetadata {
    /// <summary>
    /// Swagger writer plugged in as an IMetadataWriter. Its fields carry one document's state
    /// between WriteSwaggerInfo, the WriteEntry calls and WriteDocument, so an instance must not
    /// interleave two documents.
    /// </summary>
    internal class SwaggerMetadataHandler : MetadataHandlerBase, IMetadataWriter {
        /// <summary>
        /// Starts as ODataVersion.y and may be replaced in WriteSwaggerInfo. It is compared with
        /// ODataVersion.civ to decide whether entity responses are wrapped in a "d" object.
        /// </summary>
        protected internal double ServiceVersion = ODataVersion.y;
        /// <summary>
        /// Top-level document. WriteDocument embeds Paths and Definitions into it under "paths" and
        /// "definitions", then writes it out.
        /// </summary>
        protected internal JsonObjectBuilder RootDocument = new JsonObjectBuilder();
        /// <summary>
        /// Collects one entry per URL path, keyed by strings such as "/" + action or "/" + table,
        /// from WriteAction and WriteEntitySet.
        /// </summary>
        protected internal JsonObjectBuilder Paths = new JsonObjectBuilder();
        /// <summary>
        /// Receives every named schema. Entity schemas, action input and output schemas,
        /// StringResponse and the two EvdeFen error schemas all land here and are referenced
        /// through DefinitionsRefPrefix.
        /// </summary>
        protected internal JsonObjectBuilder Definitions = new JsonObjectBuilder();
        /// <summary>
        /// Set at the start of each WriteSwaggerInfo call. It decides whether ToPascalName rewrites
        /// names, whether errors use "400" or "default", and whether string results reference a
        /// StringResponse definition.
        /// </summary>
        protected internal bool UseV4Responses = false;
        /// <summary>
        /// JSON reference prefix for Swagger 2.0 schema definitions, so a $ref such as
        /// "#/definitions/Orders" points at a key written into Definitions.
        /// </summary>
        private static string DefinitionsRefPrefix = "#/definitions/";
        /// <summary>
        /// Ready-made JSON error response shared by every operation. Its $ref to EvdeFenError only
        /// resolves because WriteDocument adds that definition before closing Definitions.
        /// </summary>
        private static string ErrorResponseJson = "{\"description\":\"Unexpected error\",\"schema\":{\"$ref\":\"" +
            DefinitionsRefPrefix + "EvdeFenError\"}}";
        public SwaggerMetadataHandler() {
        }
        /// <summary>
        /// Must run first for each document: it sets UseV4Responses and ServiceVersion, which later
        /// calls read, and starts RootDocument, Paths and Definitions before any WriteEntry call
        /// adds to them.
        /// </summary>
        public virtual void WriteSwaggerInfo(RequestContext request) {
            // Recomputed on every call, so a reused instance picks up the current request's
            // setting rather than the previous one.
            UseV4Responses = ODataTools.E("aws", request.t);
            // The header is set only when a response object is returned. With no response, the
            // document is still built.
            var response = request.jx("");
            if (response != null) {
                response.TK("Content-Type", "application/json;charset=utf-8");
            }
            // An "odata:defaultversion" setting, when present, replaces ServiceVersion. The parse
            // falls back to ODataVersion.y when the text cannot be read.
            var defaultVersion = request.Y().TX("odata:defaultversion", true);
            if (!StringUtil.BH(defaultVersion)) {
                ServiceVersion = StringUtil.b(defaultVersion, ODataVersion.y, StringUtil.aqz);
            }
            // Default title. It stays as is when the lookup below returns nothing usable or
            // throws.
            var title = "Swagger API";
            try {
                var client = new MetadataClient(request);
                // Asks the service for the api.rsc info. When the first result has an
                // "info:title", it is put in front, so a title of "Orders" gives "Orders Swagger
                // API".
                var infos = client.ji("rsbGetInfo?name=api.rsc", null);
                // Both the array and its first element are checked, so an empty result or a
                // missing title leaves the default.
                if (((infos != null) && (infos.Length > 0)) && !StringUtil.BH(infos[0].BB("info:title"))) {
                    title = infos[0].BB("info:title") + " " + title;
                }
            } catch (Exception) {
            }
            // Marks the document as Swagger 2.0. This must come before the other root keys, so the
            // version appears first.
            RootDocument.c().k("swagger", "2.0");
            var info = new JsonObjectBuilder();
            info.c();
            info.k("title", title);
            info.k("version", "1.0.0");
            info.x();
            // The info object is built separately and then inserted as ready-made JSON text under
            // "info".
            RootDocument.F("info", info.ToString(), false);
            var service = ServiceContext.J();
            if (service != null) {
                var config = service.S();
                if (config != null) {
                    // Host and scheme come from the current service configuration. Without a
                    // service context or configuration, both keys are left out along with
                    // basePath.
                    RootDocument.k("host", config.X("host"));
                    // Exactly one scheme is listed: "https" when config.h("") equals "ON",
                    // otherwise "http".
                    RootDocument.O("schemes").R().F(StringUtil.NameEquals(config.h(""), "ON") ? "https" : "http").W();
                    var basePath = config.E();
                    // Finds the last "$swagger" in the base path, so the description's own URL
                    // segment can be cut off.
                    var index = StringUtil.BN(basePath).LastIndexOf("$swagger");
                    // The cut happens only when "$swagger" is found past position 0. For example,
                    // "/api/$swagger" becomes "/api/".
                    if (index > 0) {
                        basePath = StringCutter.SubstringBetween(basePath, 0, index);
                    }
                    // Strips every trailing slash, not just one: "/api//" becomes "/api". A base
                    // path of "/" ends up empty and is then checked below before it is written.
                    while (basePath.EndsWith("/")) {
                        basePath = StringCutter.SubstringBetween(basePath, 0, basePath.Length - 1);
                    }
                    if (!StringUtil.BH(basePath)) {
                        RootDocument.k("basePath", basePath);
                    }
                }
            }
            // The API is declared to both accept and return application/json. The count and $value
            // operations override this with text/plain.
            RootDocument.O("consumes").R().F("application/json").W();
            RootDocument.O("produces").R().F("application/json").W();
            // Paths and Definitions are started here, so WriteEntry calls can add entries to them
            // before WriteDocument reads them.
            Paths.c();
            Definitions.c();
            // Adds the StringResponse definition only when UseV4Responses is set. This matches
            // WriteStringResponseSchema, which only then references it.
            WriteStringResponseDefinition(Definitions);
        }
        /// <summary>
        /// Sends each entity to a writer based on its "odata:type": "action", "singleton" or
        /// "table". Any other type adds nothing to the document.
        /// </summary>
        public void WriteEntry(RequestContext request, EntityAnnotations entity) {
            var type = entity.W("odata:type");
            if (StringUtil.NameEquals("action", type)) {
                WriteAction(entity);
            } else if (StringUtil.NameEquals("singleton", type)) {
                WriteEntitySet(entity, true);
            } else if (StringUtil.NameEquals("table", type)) {
                WriteEntitySet(entity, false);
            }
        }
        /// <summary>
        /// Last step for a document. It must follow WriteSwaggerInfo and all WriteEntry calls,
        /// because it embeds the current contents of Paths and Definitions.
        /// </summary>
        public virtual void WriteDocument(RequestContext request) {
            Paths.x();
            // Paths is copied into RootDocument as text at this point, so entries added after this
            // line would not appear.
            RootDocument.F("paths", Paths.ToString(), false);
            // EvdeFenError has an "error" property that references EvdeFenInError. That in turn
            // has string "code" and "message" properties. Together they are the target of
            // ErrorResponseJson's $ref.
            Definitions.O("EvdeFenError").c().k("type", "object").O("properties").c().O("error").c().k("$ref", DefinitionsRefPrefix + "EvdeFenInError").x().x().x();
            Definitions.O("EvdeFenInError").c().k("type", "object").O("properties").c().O("code").c().k("type", "string").x().O("message").c().k("type", "string").x().x().x();
            Definitions.x();
            RootDocument.F("definitions", Definitions.ToString(), false);
            // The three scheme names written here (basic, authtoken_header, authtoken_query) must
            // match the names that WriteSecurity lists in each operation.
            RootDocument.O("securityDefinitions").c();
            RootDocument.O("basic").c().k("type", "basic").x();
            // The header API key uses the name held in AuthConstants.O.
            RootDocument.O("authtoken_header").c().k("type", "apiKey").k("in", "header").k("name", AuthConstants.O).x();
            // The query API key's parameter name is "@" followed by AuthConstants.X.
            RootDocument.O("authtoken_query").c().k("type", "apiKey").k("in", "query").k("name", "@" + AuthConstants.X).x();
            RootDocument.x().x();
            // The finished JSON is encoded to bytes and sent. Any write failure comes back as a
            // DataAccessException from WriteResponse.
            WriteResponse(request, TextEncoder.m(RootDocument.ToString()));
            // n() is called on the three builders only after the write succeeds. If WriteResponse
            // throws, these lines are skipped.
            Paths.n();
            Definitions.n();
            RootDocument.n();
        }
        /// <summary>
        /// When ServiceContext.J() returns nothing, nothing is done. Otherwise service.X().h() is
        /// called.
        /// </summary>
        public void FlushServiceModel(RequestContext request, DataAccessException error) {
            var service = ServiceContext.J();
            if (service != null) {
                service.X().h();
            }
        }
        /// <summary>
        /// Writes one POST path at "/" + action. Parameters whose "odata:pmode" is "input" become
        /// one JSON body schema, and parameters whose mode is "output" become an array-of-objects
        /// result schema. Both schemas are added to the shared Definitions.
        /// </summary>
        protected internal virtual void WriteAction(EntityAnnotations entity) {
            // Per-parameter annotations (prequired, pdescription, pmode, pdefault) are read by the
            // same position i as this name list, so the lists are treated as parallel.
            var parameterNames = entity.Td("odata:pname", false);
            var action = entity.W("odata:action");
            var operation = new JsonObjectBuilder();
            operation.c().O("post").c();
            operation.k("summary", entity.W("odata:description"));
            operation.k("description", entity.W("odata:description"));
            operation.O("tags").R().F(action).W();
            // Each of the three builders is created only when the first matching parameter is
            // seen. A null builder later means "no such section", and the related schema and $ref
            // are skipped.
            JsonObjectBuilder inputs = null, requiredInputs = null, outputs = null;
            if ((parameterNames != null) && (parameterNames.J() > 0)) {
                for (int i = 0; i < parameterNames.J(); i++) {
                    var name = (string)parameterNames.Y(i);
                    // A missing or unreadable "odata:prequired" counts as not required.
                    var isRequired = StringUtil.ParseBoolean(GetAnnotationValue(entity, "odata:prequired", i), false);
                    var description = GetAnnotationValue(entity, "odata:pdescription", i);
                    var mode = GetAnnotationValue(entity, "odata:pmode", i);
                    var defaultValue = GetAnnotationValue(entity, "odata:pdefault", i);
                    // Every input and output is typed as "string", whatever its real type.
                    // Parameters whose mode is neither "input" nor "output" are left out entirely.
                    if (StringUtil.NameEquals(mode, "input")) {
                        if (inputs == null) {
                            inputs = new JsonObjectBuilder();
                        }
                        inputs.O(name).c().k("type", "string").k("description", description);
                        if (isRequired) {
                            if (requiredInputs == null) {
                                requiredInputs = new JsonObjectBuilder();
                            }
                            // Only the names of required inputs are collected. They become the
                            // "required" list of the input schema.
                            requiredInputs.F(name);
                        }
                        // The default is written inside the same property, before it is finished
                        // by inputs.x().
                        if (!StringUtil.BH(defaultValue)) {
                            inputs.k("default", defaultValue);
                        }
                        inputs.x();
                    } else if (StringUtil.NameEquals(mode, "output")) {
                        if (outputs == null) {
                            outputs = new JsonObjectBuilder();
                        }
                        outputs.O(name).c().k("type", "string").k("description", description).x();
                    }
                }
            }
            if (inputs != null) {
                // All inputs travel as a single body parameter named after the action, rather than
                // as one parameter each.
                operation.O("parameters").R().c().k("name", action).k("in", "body");
                if (requiredInputs != null) {
                    // The body parameter is marked required as soon as at least one input is
                    // required.
                    operation.F("required", "true", false);
                }
                // The input schema name goes through ToPascalName. With UseV4Responses, action
                // "send_mail" gives "sendMailInput"; without it, "send_mail_input".
                operation.O("schema").c().k("$ref", DefinitionsRefPrefix + ToPascalName(action + "_input")).x().x().W();
                Definitions.O(ToPascalName(action + "_input")).c();
                Definitions.k("type", "object");
                // The collected input properties are inserted as ready-made JSON text into the
                // definition's "properties".
                Definitions.O("properties").c().c(inputs.ToString()).x();
                if (requiredInputs != null) {
                    // Required input names are copied into the definition's "required" list.
                    Definitions.O("required").R().c(requiredInputs.ToString()).W();
                }
                Definitions.x();
            }
            // The 200 response always carries the description "The action result". A schema is
            // added only when the action has outputs.
            operation.O("responses").c().O("200").c();
            operation.k("description", "The action result");
            if (outputs != null) {
                // The output schema name is built the same way as the input one, with "_output" as
                // the suffix.
                operation.O("schema").c().k("$ref", DefinitionsRefPrefix + ToPascalName(action + "_output")).x();
                Definitions.O(ToPascalName(action + "_output")).c();
                // Output definitions are arrays whose items are objects, so an action result is
                // described as a list of rows.
                Definitions.k("type", "array");
                Definitions.O("items").c().k("type", "object").O("properties").c();
                Definitions.c(outputs.ToString()).x().x().x();
            }
            // Every operation gets the shared error response, under "400" or "default" depending
            // on UseV4Responses.
            operation.x().F(GetErrorResponseCode(), ErrorResponseJson, false).x();
            // Must be written inside the "post" object so the security list belongs to this
            // operation.
            WriteSecurity(operation);
            operation.x().x();
            // Adds the whole action under "/" + action. The schemas for it were already added to
            // Definitions above.
            Paths.F("/" + action, operation.ToString(), false);
        }
        /// <summary>
        /// Writes one entity's schema under ToPascalName(table) and its paths: the collection path,
        /// the "$count" path and, for tables with keys, the key path and the property-value path.
        /// With isSingleton, delete and put go on the plain path and no key paths are written.
        /// </summary>
        protected internal virtual void WriteEntitySet(EntityAnnotations entity, bool isSingleton) {
            var columns = entity.Td("odata:cname", false);
            var table = entity.W("odata:table");
            // Supported HTTP methods come from the "odata:methods" annotation split on commas.
            // Only get, post, put and delete are matched below.
            var methods = StringUtil.p(entity.W("odata:methods"), true, ",", true);
            // Without columns, methods or a table name, nothing at all is written for this entity.
            if ((columns != null) && (columns.J() > 0) && (methods != null) && (methods.Length > 0) && table != null) {
                // Key column names and their raw data types are collected in column order. They
                // are later used to build the key path and its parameters.
                var keyNames = new CachedList<string>();
                var keyTypes = new CachedList<string>();
                var schema = new JsonObjectBuilder();
                JsonObjectBuilder requiredColumns = null;
                schema.c();
                schema.k("type", "object").O("properties").c();
                // One two-slot buffer is reused for every MapEdmType call. Each call overwrites
                // both slots, so one column's format never carries over to the next.
                var typeInfo = new string[] { null, null };
                for (int i = 0; i < columns.J(); i++) {
                    // Column names go through ODataTools.FE. The same changed names are used for
                    // properties, the required list and key parameters.
                    var columnName = ODataTools.FE((string)columns.Y(i));
                    var isKey = StringUtil.ParseBoolean(GetAnnotationValue(entity, "odata:iskey", i), false);
                    // Columns count as nullable unless annotated otherwise, while keys default to
                    // false. So a column with no annotations is optional and not a key.
                    var isNullable = StringUtil.ParseBoolean(GetAnnotationValue(entity, "odata:isnullable", i), true);
                    var dataType = GetAnnotationValue(entity, "odata:cdatatype", i);
                    // A missing or unparsable size gives -1, which means no maxLength is written.
                    var size = StringUtil.ToInt(GetAnnotationValue(entity, "odata:csize", i), -1);
                    var description = GetAnnotationValue(entity, "odata:cdescription", i);
                    schema.O(columnName).c();
                    schema.k("description", description);
                    // The column's EDM data type decides "type" and, for some types, "format". For
                    // example, "long" gives integer with int64.
                    MapEdmType(dataType, typeInfo);
                    schema.k("type", typeInfo[0]);
                    if (typeInfo[1] != null) {
                        schema.k("format", typeInfo[1]);
                    }
                    // A size of 0 still produces maxLength 0. Only -1 or less is skipped.
                    if (size > -1) {
                        schema.F("maxLength", StringUtil.BF(size), false);
                    }
                    // Key columns are always required, even when they are annotated as nullable.
                    if (!isNullable || isKey) {
                        if (requiredColumns == null) {
                            requiredColumns = new JsonObjectBuilder();
                            requiredColumns.R();
                        }
                        requiredColumns.F(columnName);
                    }
                    schema.x();
                    // Keys are recorded here, after the property is written. The order of keyNames
                    // and keyTypes therefore follows the column order.
                    if (isKey) {
                        keyNames.Add(columnName);
                        keyTypes.Add(dataType);
                    }
                }
                schema.x();
                // The "required" list is added only if at least one column is required.
                if (requiredColumns != null) {
                    requiredColumns.W();
                    schema.O("required").c(requiredColumns.ToString());
                }
                schema.x();
                // The finished entity schema is placed under the table's converted name. Every
                // $ref to ToPascalName(table) below relies on this key.
                Definitions.F(ToPascalName(table), schema.ToString(), false);
                // One builder is reused for all of this entity's paths. It is emptied with n()
                // before each new path is built.
                var operations = new JsonObjectBuilder();
                operations.c();
                for (int i = 0; i < methods.Length; i++) {
                    // The collection GET offers $select, $orderby, $top, $skip, $count and $filter
                    // as query parameters.
                    if (StringUtil.NameEquals(methods[i], "get")) {
                        operations.O("get").c();
                        operations.k("summary", "Return " + table);
                        operations.k("description", ("Returns records from the " + table + " entity that match the specified query parameters.  All records will be returned when no parameters are specified."));
                        operations.O("tags").R().F(table).W();
                        operations.k("operationId", "getAll" + table);
                        // Parameter descriptions are fixed text. Only the names and types carry
                        // meaning for clients.
                        operations.O("parameters").R();
                        operations.c().k("name", "$select").k("in", "query").k("type", "string").k("description", "A comma-separated list of properties to include in the results. When this field is left empty, all properties will be returned.").x();
                        operations.c().k("name", "$orderby").k("in", "query").k("type", "string").k("description", "Order the results by this property in ascending or descending order.  Example for ascending: \'Name ASC\' Example for descending: \'Name DESC\'").x();
                        operations.c().k("name", "$top").k("in", "query").k("type", "integer").k("description", "The number of results to return.").x();
                        operations.c().k("name", "$skip").k("in", "query").k("type", "integer").k("description", "This is the offset of results to skip when returning results.").x();
                        operations.c().k("name", "$count").k("in", "query").k("type", "boolean").k("description", "When set, the results will return a count of results and not the actual results.").x();
                        operations.c().k("name", "$filter").k("in", "query").k("type", "string").k("description", "Use this to filter the results by specific property values. For example, you can use the following filter to retrieve records with the name \'John\': $filter=Name eq \'John\'").x();
                        operations.W();
                        operations.O("responses").c();
                        operations.O("200").c();
                        operations.k("description", table + " response");
                        operations.O("schema").c();
                        operations.k("type", "object").O("properties").c();
                        // When ServiceVersion is at most ODataVersion.civ, the result array is
                        // described as "results" inside a "d" object. Otherwise it is a top-level
                        // "value" array.
                        if (ServiceVersion <= ODataVersion.civ)
                        {
                            operations.O("d").c().k("type", "object").O("properties").c().O("results");
                        }
                        else
                        {
                            operations.O("value");
                        }
                        // Each array item references the entity schema written above.
                        operations.c().k("type", "array").O("items").c().k("$ref", (DefinitionsRefPrefix + ToPascalName(table))).x().x();
                        // The extra wrapper levels opened for "d" must be closed here as well.
                        // Otherwise the closing calls below would end up at the wrong depth.
                        if (ServiceVersion <= ODataVersion.civ)
                        {
                            operations.x().x();
                        }
                        operations.x().x().x();
                        operations.F(GetErrorResponseCode(), ErrorResponseJson, false);
                        operations.x();
                        WriteSecurity(operations);
                        operations.x();
                    } else if (StringUtil.NameEquals(methods[i], "post")) {
                        operations.O("post").c();
                        operations.k("summary", ("Create " + table));
                        operations.k("description", ("Creates a new " + table + " object with the specified parameters."));
                        operations.O("tags").R().F(table).W();
                        operations.k("operationId", "create" + table);
                        operations.O("parameters").R().c();
                        // "required" is written as raw JSON text, so it appears as a boolean true
                        // rather than a string.
                        operations.k("name", table).k("in", "body").F("required", "true", false).k("description", ("The " + table + " entity to post"));
                        operations.O("schema").c().k("$ref", DefinitionsRefPrefix + ToPascalName(table)).x();
                        operations.x().W();
                        operations.O("responses").c();
                        operations.O("201").c();
                        operations.k("description", table + " created");
                        operations.O("schema").c();
                        // In the older response shape, the created entity is described as the "d"
                        // property of an object.
                        if (ServiceVersion <= ODataVersion.civ)
                        {
                            operations.k("type", "object").O("properties").c().O("d").c();
                        }
                        operations.k("$ref", DefinitionsRefPrefix + ToPascalName(table));
                        if (ServiceVersion <= ODataVersion.civ)
                        {
                            operations.x().x();
                        }
                        operations.x().x();
                        operations.F(GetErrorResponseCode(), ErrorResponseJson, false);
                        operations.x();
                        WriteSecurity(operations);
                        operations.x();
                    } else if (isSingleton && StringUtil.NameEquals(methods[i], "delete")) {
                        operations.O("delete").c();
                        operations.k("summary", ("Delete " + table));
                        operations.k("description", ("Deletes the specified " + table + " object."));
                        operations.O("tags").R().F(table).W();
                        operations.k("operationId", "delete" + table);
                        operations.O("parameters").R().W();
                        operations.O("responses").c();
                        operations.O("204").c().k("description", (table + " deleted")).x();
                        operations.F(GetErrorResponseCode(), ErrorResponseJson, false);
                        operations.x();
                        WriteSecurity(operations);
                        operations.x();
                    } else if (isSingleton && StringUtil.NameEquals(methods[i], "put")) {
                        operations.O("put").c();
                        operations.k("summary", ("Update " + table));
                        operations.k("description", ("Updates the specified " + table + " object."));
                        operations.O("tags").R().F(table).W();
                        operations.k("operationId", "update" + table);
                        operations.O("parameters").R();
                        operations.c().k("name", table).k("in", "body").F("required", "true", false).k("description", ("The " + table + " entity to update."));
                        operations.O("schema").c().k("$ref", DefinitionsRefPrefix + ToPascalName(table)).x().x();
                        operations.W();
                        operations.O("responses").c();
                        operations.O("204").c().k("description", (table + " updated")).x();
                        operations.F(GetErrorResponseCode(), ErrorResponseJson, false);
                        operations.x();
                        WriteSecurity(operations);
                        operations.x();
                    }
                }
                // Only the methods matched above make it into this path's entry, so an entity
                // listing only "put" adds "/" + table with no operations unless it is a singleton.
                operations.x();
                Paths.F(("/" + table), operations.ToString(), false);
                // A separate "/" + table + "/$count" path is written whenever "get" is among the
                // methods.
                for (int i = 0; i < methods.Length; i++) {
                    if (StringUtil.NameEquals(methods[i], "get")) {
                        // The builder is emptied first, because the collection operations written
                        // above were already copied into Paths.
                        operations.n().c().O("get").c();
                        operations.k("summary", "Return count of " + table);
                        operations.k("description", ("Returns count of records from the " + table + " entity that match the specified query parameters.  All count will be returned when no parameters are specified."));
                        operations.O("tags").R().F(table).W();
                        operations.k("operationId", "get" + (table + "Count"));
                        operations.O("parameters").R();
                        operations.c().k("name", "$filter").k("in", "query").k("type", "string").k("description", "Use this to filter the results by specific property values. For example, you can use the following filter to retrieve records with the name \'John\': $filter=Name eq \'John\'").x();
                        operations.W();
                        // Count responses are plain text, which overrides the document-wide
                        // application/json.
                        operations.O("produces").R().F("text/plain; charset=utf-8").W();
                        operations.O("responses").c();
                        operations.O("200").c();
                        operations.k("description", ("The count"));
                        operations.O("schema").c();
                        // The count schema either references StringResponse or is typed string,
                        // depending on UseV4Responses. In both cases it gets format int32.
                        WriteStringResponseSchema(operations, DefinitionsRefPrefix);
                        operations.k("format", "int32").x().x();
                        operations.F(GetErrorResponseCode(), ErrorResponseJson, false);
                        operations.x();
                        WriteSecurity(operations);
                        operations.x();
                        operations.x();
                        // Added inside the loop, so the count path appears once for each "get"
                        // entry in the methods list.
                        Paths.F(("/" + table + "/" + "$count"), operations.ToString(), false);
                    }
                }
                // Key-based paths exist only for non-singleton entities with at least one key
                // column.
                if (!isSingleton && (keyNames.I() > 0)) {
                    // Worked example: a single key "Id" gives "/Orders('{Id}')". Keys "Id" and
                    // "Line" give "/Orders(Id='{Id}',Line='{Line}')".
                    var keyPath = ("/" + table + "(");
                    var keyParameters = new JsonObjectBuilder();
                    for (int i = 0; i < keyNames.I(); i++) {
                        var keyName = keyNames.E(i);
                        keyParameters.c();
                        keyParameters.k("name", keyName).k("in", "path").k("description", ("The key " + keyName)).F("required", "true", false);
                        MapEdmType(keyTypes.E(i), typeInfo);
                        keyParameters.k("type", typeInfo[0]);
                        if (typeInfo[1] != null) {
                            keyParameters.k("format", typeInfo[1]);
                        }
                        keyParameters.x();
                        // The "name=" prefix is used only for composite keys. A single key is
                        // written by value alone.
                        if (keyNames.I() > 1) {
                            keyPath = (keyPath + (keyName + "="));
                        }
                        // Every key value is quoted and followed by a comma. The final comma is
                        // replaced below.
                        keyPath = (keyPath + ("\'{" + keyName + "}\'" + ","));
                    }
                    // Drops the trailing comma and closes the parenthesis, so "/Orders('{Id}',"
                    // becomes "/Orders('{Id}')".
                    keyPath = (StringCutter.SubstringBetween(keyPath, 0, keyPath.Length - 1) + ")");
                    // Starts a fresh builder content for the key path, after the "$count" entry
                    // was copied out.
                    operations.n().c();
                    for (int i = 0; i < methods.Length; i++) {
                        // Get by key takes every key parameter plus an optional $select, and
                        // returns one entity.
                        if (StringUtil.NameEquals(methods[i], "get")) {
                            operations.O("get").c();
                            operations.k("summary", ("Return a single " + table));
                            operations.k("description", ("Returns a single " + table + " object using the specified key."));
                            operations.O("tags").R().F(table).W();
                            operations.k("operationId", "get" + table);
                            operations.O("parameters").R();
                            // The prepared key parameter objects are inserted as JSON text into
                            // the parameters array, so the same text is reused by get, delete, put
                            // and the $value path.
                            operations.c(keyParameters.ToString());
                            operations.c().k("name", "$select").k("in", "query").k("type", "string").k("description", "Select structural property").x();
                            operations.W();
                            operations.O("responses").c();
                            operations.O("200").c();
                            operations.k("description", table + " response");
                            operations.O("schema").c();
                            // Same version rule as for POST: older services describe the single
                            // entity as the "d" property.
                            if (ServiceVersion <= ODataVersion.civ)
                            {
                                operations.k("type", "object").O("properties").c().O("d").c();
                            }
                            operations.k("$ref", DefinitionsRefPrefix + ToPascalName(table));
                            if (ServiceVersion <= ODataVersion.civ)
                            {
                                operations.x().x();
                            }
                            operations.x().x();
                            operations.F(GetErrorResponseCode(), ErrorResponseJson, false);
                            operations.x();
                            WriteSecurity(operations);
                            operations.x();
                        } else if (StringUtil.NameEquals(methods[i], "delete")) {
                            operations.O("delete").c();
                            operations.k("summary", ("Delete " + table));
                            operations.k("description", ("Deletes the specified " + table + " object."));
                            operations.O("tags").R().F(table).W();
                            operations.k("operationId", "delete" + table);
                            operations.O("parameters").R();
                            operations.c(keyParameters.ToString());
                            operations.W();
                            operations.O("responses").c();
                            operations.O("204").c().k("description", (table + " deleted")).x();
                            operations.F(GetErrorResponseCode(), ErrorResponseJson, false);
                            operations.x();
                            WriteSecurity(operations);
                            operations.x();
                        } else if (StringUtil.NameEquals(methods[i], "put")) {
                            operations.O("put").c();
                            operations.k("summary", ("Update " + table));
                            operations.k("description", ("Updates the specified " + table + " object."));
                            operations.O("tags").R().F(table).W();
                            operations.k("operationId", "update" + table);
                            operations.O("parameters").R();
                            operations.c(keyParameters.ToString());
                            // The body parameter follows the key parameters in the same parameters
                            // array.
                            operations.c().k("name", table).k("in", "body").F("required", "true", false).k("description", ("The " + table + " entity to update."));
                            operations.O("schema").c().k("$ref", DefinitionsRefPrefix + ToPascalName(table)).x().x();
                            operations.W();
                            operations.O("responses").c();
                            // The 200 response here is described as "EntitySet " + table, although
                            // it returns a single entity schema.
                            operations.O("200").c();
                            operations.k("description", ("EntitySet " + table));
                            operations.O("schema").c();
                            if (ServiceVersion <= ODataVersion.civ)
                            {
                                operations.k("type", "object").O("properties").c().O("d").c();
                            }
                            operations.k("$ref", DefinitionsRefPrefix + ToPascalName(table));
                            if (ServiceVersion <= ODataVersion.civ)
                            {
                                operations.x().x();
                            }
                            operations.x().x();
                            // 204 is listed next to 200, so clients may receive either response.
                            operations.O("204").c().k("description", (table + " updated")).x();
                            operations.F(GetErrorResponseCode(), ErrorResponseJson, false);
                            operations.x();
                            WriteSecurity(operations);
                            operations.x();
                        }
                    }
                    operations.x();
                    // All keyed operations share one path entry, so the path template must be
                    // identical for get, put and delete.
                    Paths.F(keyPath, operations.ToString(), false);
                    // A property-value path under the key path is added for each "get" entry in
                    // the methods list.
                    for (int i = 0; i < methods.Length; i++) {
                        if (StringUtil.NameEquals(methods[i], "get")) {
                            // Emptied again, because the keyed operations were already copied into
                            // Paths.
                            operations.n().c().O("get").c();
                            operations.k("summary", ("Return specified property value of specified " + table));
                            operations.k("description", ("Returns property value of " + table + " object using the specified key and property name."));
                            operations.O("tags").R().F(table).W();
                            operations.k("operationId", "get" + (table + "Property"));
                            operations.O("parameters").R();
                            operations.c(keyParameters.ToString());
                            operations.c().k("name", "propertyName").k("in", "path").k("type", "string").k("description", "The property name").F("required", "true", false).x();
                            operations.W();
                            // Property values are returned as plain text, typed as string whatever
                            // the column's real type.
                            operations.O("produces").R().F("text/plain; charset=utf-8").W();
                            operations.O("responses").c();
                            operations.O("200").c();
                            operations.k("description", "The property value");
                            operations.O("schema").c().k("type", "string").x().x();
                            operations.F(GetErrorResponseCode(), ErrorResponseJson, false);
                            operations.x();
                            WriteSecurity(operations);
                            operations.x();
                            operations.x();
                            // Worked example: "/Orders('{Id}')" becomes
                            // "/Orders('{Id}')/{propertyName}/$value".
                            Paths.F((keyPath + "/" + "{propertyName}" + "/" + "$value"), operations.ToString(), false);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Sends the finished bytes to the request's stream. Nothing happens when the request has
        /// no stream.
        /// </summary>
        protected internal void WriteResponse(RequestContext request, byte[] content) {
            try {
                var stream = request.cqi;
                if (stream != null) {
                    // Empty or null content is not written, but stream.BQ() is still called.
                    if ((content != null) && (content.Length > 0)) {
                        stream.ry(content);
                    }
                    // Called after the write, for both the empty and the non-empty case.
                    stream.BQ();
                }
            } catch (Exception ex) {
                // Any failure while writing becomes a DataAccessException with code
                // "rsb:swagger_definition" and the formatted cause in the message.
                throw new DataAccessException("rsb:" + "swagger_definition", "Unable to write an Swagger definition to the response stream. The write failed because of the following error. " + ExceptionFormatter.J(ex));
            }
        }
        /// <summary>
        /// Only with UseV4Responses and a name containing '_' does this change anything. Each
        /// underscore is dropped and the next character is passed to the builder in upper case. For
        /// example, "order_line_input" gives "orderLineInput". The first character is kept as is.
        /// </summary>
        protected internal string ToPascalName(string name) {
            // Names without an underscore, and every name when UseV4Responses is false, are
            // returned unchanged.
            if (UseV4Responses && (!StringUtil.BH(name)) && name.IndexOf('_') > -1) {
                var builder = new SqlTextBuilder();
                for (int i = 0; i < name.Length; i++) {
                    var ch = name[i];
                    if (ch == '_') {
                        // Upper-cases only a following non-underscore character and then skips it
                        // with i++. For "a__b", the first '_' is dropped and the second turns 'b'
                        // into 'B', giving "aB". A trailing '_' is simply dropped.
                        if ((i < (name.Length - 1)) && (name[i + 1] != '_')) {
                            builder.sK(char.ToUpper(name[i + 1]));
                            i++;
                        }
                        // Underscores themselves are never passed to the builder.
                        continue;
                    }
                    builder.sK(ch);
                }
                return builder.ToString();
            }
            return name;
        }
        /// <summary>
        /// Gives the responses key used for ErrorResponseJson in every operation, so all operations
        /// change together when UseV4Responses changes.
        /// </summary>
        protected internal string GetErrorResponseCode() {
            var code = UseV4Responses ? "400" : "default";
            return code;
        }
        /// <summary>
        /// Used for the count schema. It must agree with WriteStringResponseDefinition, which adds
        /// StringResponse under the same condition.
        /// </summary>
        protected internal void WriteStringResponseSchema(JsonObjectBuilder builder, string refPrefix) {
            if (UseV4Responses) {
                builder.k("$ref", refPrefix + "StringResponse");
            } else {
                builder.k("type", "string");
            }
        }
        /// <summary>
        /// Called from WriteSwaggerInfo once Definitions is started. Adding it only when
        /// UseV4Responses is set keeps unused definitions out of other documents.
        /// </summary>
        protected internal void WriteStringResponseDefinition(JsonObjectBuilder builder) {
            if (UseV4Responses) {
                builder.O("StringResponse").c().k("type", "string").x();
            }
        }
        /// <summary>
        /// Lists the three security schemes for one operation. Their names must match the keys that
        /// WriteDocument writes under "securityDefinitions".
        /// </summary>
        protected internal static void WriteSecurity(JsonObjectBuilder builder) {
            builder.O("security").R();
            builder.c().O("basic").R().W().x();
            builder.c().O("authtoken_header").R().W().x();
            builder.c().O("authtoken_query").R().W().x();
            builder.W();
        }
        /// <summary>
        /// Returns, as text, the value at position index in the named annotation list. It is used
        /// to read per-column and per-parameter values that run in parallel with a name list.
        /// </summary>
        protected internal static string GetAnnotationValue(EntityAnnotations entity, string name, int index) {
            try {
                // A null entity, a negative index or a name failing StringUtil.BH all give null
                // without looking anything up.
                if (((entity != null) && (!StringUtil.BH(name))) && (index >= 0)) {
                    var values = entity.Td(name, false);
                    // An index past the end of a shorter annotation list gives null, so a missing
                    // annotation reads as "not set" and callers apply their own defaults.
                    if ((values != null) && (index < values.J())) {
                        var value = values.P(index);
                        if (value != null) {
                            return value.ToString();
                        }
                    }
                }
            } catch (Exception) {
            }
            // Any exception during the lookup is also turned into null.
            return null;
        }
        /// <summary>
        /// Fills typeInfo[0] with the Swagger type and typeInfo[1] with the format, or null when
        /// there is none. typeInfo must have at least two slots.
        /// </summary>
        protected internal static void MapEdmType(string dataType, string[] typeInfo) {
            var type = "string";
            string format = null;
            if (StringUtil.NameEquals(dataType, "int")) {
                type = "integer";
                format = "int32";
            } else if (StringUtil.NameEquals(dataType, "long")) {
                type = "integer";
                format = "int64";
            } else if (StringUtil.NameEquals(dataType, "double")) {
                type = "number";
                format = "double";
            } else if (StringUtil.NameEquals(dataType, "boolean") || StringUtil.NameEquals(dataType, "bool")) {
                type = "boolean";
            } else if (StringUtil.NameEquals(dataType, "decimal")) {
                type = "number";
            } else if (StringUtil.NameEquals(dataType, "date")) {
                format = "date";
            } else if (StringUtil.NameEquals(dataType, "datetime")) {
                format = "date-time";
            }
            // Any unmatched or null data type falls through to type "string" with no format.
            typeInfo[0] = type;
            typeInfo[1] = format;
        }
    }
}
