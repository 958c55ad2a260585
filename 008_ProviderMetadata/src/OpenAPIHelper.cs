/*
 * Turns provider metadata into two outputs: an OpenAPI 3.0.1 JSON document and a mobile HTML page,
 * plus an EntityAnnotations wrapper that forwards every call. OpenApiWriter is driven in order.
 * WriteSwaggerInfo sets up the document header, servers and shared builders. WriteAction and
 * WriteEntitySet then add path and schema entries to the Paths and Definitions builders.
 * WriteDocument adds the error and security sections and writes the serialized JSON to the
 * response. PhoneHtmlWriter streams a list page as items arrive and holds per-item detail pages
 * and error blocks until WritePageEnd. DelegatingWriter looks up its target through context.L() on
 * every call.
 */
using System;
using System.Transactions;
using System.ComponentModel;
using System.Security.Cryptography;
using System.Xml.Serialization;
using System.Xml.Xsl;
using System.Xml.XPath;

namespace ProviderMetadata {
	/// <summary>
	/// The ErrorResponse and PlainErrorResponse strings below refer to the EvdeFenError schema,
	/// which WriteDocument adds to Definitions. Every error response written by this class
	/// therefore depends on that method running.
	/// </summary>
	sealed class OpenApiWriter : SwaggerMetadataHandler {
		/// <summary>
		/// Prefix for every "$ref" value in the document; schema names from ToPascalName are
		/// appended to it.
		/// </summary>
		private static String SchemaPrefix = "#/components/schemas/";
		private static String ErrorResponse = "{\"description\":\"Unexpected error\",\"content\":{\"application/json\":{\"schema\":{\"$ref\":\"" + SchemaPrefix + "EvdeFenError\"}}}}";
		/// <summary>
		/// Same error body as ErrorResponse, but under a text/plain content type. It is used for
		/// the $count and $value paths, whose success responses are plain text.
		/// </summary>
		private static String PlainErrorResponse = "{\"description\":\"Unexpected error\",\"content\":{\"text/plain; charset=utf-8\":{\"schema\":{\"$ref\":\"" + SchemaPrefix + "EvdeFenError\"}}}}";

		/// <summary>
		/// Must run first: it writes the header entries and prepares Paths and Definitions.
		/// WriteAction and WriteEntitySet add to both afterwards, and WriteDocument serializes
		/// them.
		/// </summary>
		public override void WriteSwaggerInfo(RequestContext context) {
			this.UseV4Responses = ODataTools.E("aws",context.t);
			// The Content-Type header is only set when context.jx("") returns an object; otherwise
			// no header is set here.
			if (context.jx("")!=null) {
				context.jx("").SetHeader("Content-Type","application/json;charset=utf-8");
			}
			// ServiceVersion is only replaced when the "odata:defaultversion" text passes the
			// StringUtil.BH check. Otherwise the inherited value stays, and it later decides how
			// collection and entity responses are wrapped.
			if (!StringUtil.BH(context.Y().GetText("odata:defaultversion",true))) {
				this.ServiceVersion = StringUtil.b(context.Y().GetText("odata:defaultversion",true),ODataVersion.y,StringUtil.aqz);
			}
			// Default title. If the api.rsc info lookup yields a title, such as "Orders", it
			// becomes "Orders OpenAPI".
			String title = "OpenAPI";
			// Any exception from the metadata lookup is swallowed, so a failed lookup only leaves
			// the default title and never stops the document.
			try {
				MetadataClient client = new MetadataClient(context);
				ConnectionSettings[] info = client.ji("rsbGetInfo?name=api.rsc",null);
				if (info!=null && info.Length>0 && !StringUtil.BH(info[0].BB("info:title"))) {
					title = info[0].BB("info:title") + " " + title;
				}
			} catch (Exception) {}
			RootDocument.c().k("openapi","3.0.1");
			JsonObjectBuilder infoBuilder = new JsonObjectBuilder();
			infoBuilder.c();
			infoBuilder.k("title",title);
			infoBuilder.k("version","1.0.0");
			infoBuilder.x();
			RootDocument.F("info",infoBuilder.ToString(),false);

			// servers
			ServiceDescriptor descriptor = ServiceContext.J();
			// The servers entry is written only when both the descriptor and its config exist;
			// otherwise the document has no servers list.
			if (descriptor!=null) {
				ServiceConfig config = descriptor.S();
				if (config!=null) {
					String link = context.Y().W("odata:link");
					// An explicit "odata:link" setting is used as is. Only when StringUtil.BH
					// flags it is a URL built from the config.
					if (StringUtil.BH(link)) {
						String basePath = config.E();
						// Everything from the last "$oas" onward is cut, but only when it is found
						// past position 0. Example: "/api.rsc/$oas" cuts at index 9 to
						// "/api.rsc/", and the loop below strips the slash to give "/api.rsc".
						int index = StringUtil.BN(basePath).LastIndexOf("$oas");
						if (index > 0) {
							basePath = StringCutter.SubstringBetween(basePath,0,index);
						}
						// Repeats until no trailing slash is left, so "/api//" becomes "/api". The
						// host and this path are joined with no extra slash.
						while(basePath.EndsWith("/")) {
							basePath = StringCutter.SubstringBetween(basePath,0,basePath.Length-1);
						}
						// The scheme is "https" only when config.h("") equals "ON" by NameEquals;
						// any other value gives "http".
						link = StringUtil.NameEquals(config.h(""),"ON")?"https":"http";
						link = link + "://" + config.X("host") + basePath;
					}
					RootDocument.O("servers").R().c().k("url",link).x().W();
				}
			}
			//path
			this.Paths.c();
			//component
			this.Definitions.c();
			// The string response definition is added before any action or entity schema, so it
			// sits first in Definitions.
			WriteStringResponseDefinition(this.Definitions);
		}

		/// <summary>
		/// Finalizes and sends the document. Paths is serialized here, so every WriteAction and
		/// WriteEntitySet call must come before this one.
		/// </summary>
		public override void WriteDocument(RequestContext context) {
			this.Paths.x();
			RootDocument.F("paths",this.Paths.ToString(),false);
			//
			this.Definitions.O("EvdeFenError").c().k("type","object").O("properties").c().O("error").c();
			this.Definitions.k("$ref",SchemaPrefix+"EvdeFenInError");
			this.Definitions.x().x().x();
			this.Definitions.O("EvdeFenInError").c().k("type","object").O("properties").c().O("code").c().k("type","string").x().O("message").c().k("type","string").x().x().x();
			this.Definitions.x();
			// The schemas entry takes all of Definitions at this point, including the action and
			// entity schemas added since WriteSwaggerInfo.
			RootDocument.O("components").c().F("schemas",this.Definitions.ToString(),false);
			//
			RootDocument.O("securitySchemes").c();
			// Three security schemes are declared: an API key sent in a header named
			// AuthConstants.O, the same kind of key as a query parameter named "@" plus
			// AuthConstants.X, and HTTP basic. WriteSecurity is called on each operation.
			RootDocument.O("authtoken_header").c().k("type","apiKey").k("in","header").k("name",AuthConstants.O).x();
			RootDocument.O("authtoken_query").c().k("type","apiKey").k("in","query").k("name","@"+AuthConstants.X).x();
			RootDocument.O("basic").c().k("scheme","basic").k("type","http").x();
			RootDocument.x().x().x();

			// The whole JSON text goes to the response in one call, encoded by TextEncoder.m.
			WriteResponse(context,TextEncoder.m(RootDocument.ToString()));

			// n() is called on all three builders only after the response is written.
			Paths.n();
			Definitions.n();
			RootDocument.n();
		}

		/// <summary>
		/// Adds one POST path "/actionName" for an action. Its parameters are split into a request
		/// body schema and a response schema, both named from the action name.
		/// </summary>
		protected internal override void WriteAction(EntityAnnotations action) {
			// The "odata:pname" list lines up by index with the "odata:prequired",
			// "odata:pdescription", "odata:pmode" and "odata:pdefault" annotations read through
			// GetAnnotationValue below.
			ColumnItem parameterNames = action.GetNode("odata:pname",false);
			String actionName = action.W("odata:action");

			JsonObjectBuilder operation = new JsonObjectBuilder();
			operation.c().O("post").c();
			operation.k("summary",action.W("odata:description"));
			operation.k("description",action.W("odata:description"));
			operation.O("tags").R().F(actionName).W();

			// These stay null until a parameter of that kind shows up. Their null state later
			// decides whether a request body, a "required" list or an output schema is written at
			// all.
			JsonObjectBuilder inputs = null;
			JsonObjectBuilder requiredInputs = null;
			JsonObjectBuilder outputs = null;
			if (parameterNames != null && parameterNames.J() > 0) {
				for (int i = 0; i < parameterNames.J(); i++) {
					String parameterName = (String)parameterNames.Y(i);
					// A missing or unparsable "odata:prequired" value counts as false.
					bool isRequired = StringUtil.ParseBoolean(GetAnnotationValue(action,"odata:prequired",i),false);
					String description = GetAnnotationValue(action,"odata:pdescription",i);
					String mode = GetAnnotationValue(action,"odata:pmode",i);
					String defaultValue = GetAnnotationValue(action,"odata:pdefault",i);
					// Only parameters with mode "input" or "output" are used; any other mode, or
					// none, leaves the parameter out of the document. Every parameter is typed as
					// a string whatever its real type.
					if (StringUtil.NameEquals(mode,"input")) {
						if (inputs==null) {
							inputs = new JsonObjectBuilder();
						}
						inputs.O(parameterName).c();
						inputs.k("type","string");
						inputs.k("description",description);
						// Only input parameters can be required; there is no required handling for
						// outputs.
						if (isRequired) {
							if (requiredInputs==null) {
								requiredInputs = new JsonObjectBuilder();
							}
							requiredInputs.F(parameterName);
						}
						// A default is written only when StringUtil.BH flags nothing in it.
						if (!StringUtil.BH(defaultValue)) {
							inputs.k("default",defaultValue);
						}
						inputs.x();
					} else if (StringUtil.NameEquals(mode,"output")) {
						if (outputs==null) {
							outputs = new JsonObjectBuilder();
						}
						outputs.O(parameterName).c();
						outputs.k("type","string");
						outputs.k("description",description).x();
					}
				}
			}
			// Schema names come from ToPascalName of the action name with "_input" or "_output"
			// appended. Two actions whose names map to the same result would share one schema
			// name.
			String inputSchema = ToPascalName(actionName+"_input");
			String outputSchema = ToPascalName(actionName+"_output");

			// With no input parameters, the operation gets no requestBody and no input schema is
			// added.
			if (inputs!=null) {
				operation.O("requestBody").c().O("content").c().O("application/json").c();
				operation.O("schema").c();
				operation.k("$ref",SchemaPrefix+inputSchema);
				operation.x().x().x();
				// The body is marked required when at least one input is required. The schema's
				// "required" array lists those same names.
				if (requiredInputs!=null) {
					operation.F("required","true",false);
				}
				operation.x();
				this.Definitions.O(inputSchema).c();
				this.Definitions.k("type","object");
				if (requiredInputs!=null) {
					this.Definitions.O("required").R().c(requiredInputs.ToString()).W();
				}
				this.Definitions.O("properties").c().c(inputs.ToString()).x();
				this.Definitions.x();
			}

			// The 200 response always carries a description. Content pointing to the output schema
			// is added only when there are outputs.
			operation.O("responses").c().O("200").c();
			operation.k("description","The action result");
			if (outputs!=null) {
				operation.O("content").c().O("application/json").c().O("schema").c();
				operation.k("$ref",SchemaPrefix+outputSchema);
				operation.x().x().x();
				this.Definitions.O(outputSchema).c();
				// The output schema is an array of objects whose properties are the output
				// parameters, all typed as strings.
				this.Definitions.k("type","array").O("items").c().k("type","object").O("properties").c();
				this.Definitions.c(outputs.ToString()).x().x().x();
			}
			// The error response code comes from GetErrorResponseCode. Its body is the JSON
			// ErrorResponse defined above.
			operation.x().F(GetErrorResponseCode(),ErrorResponse,false).x();
			WriteSecurity(operation);
			operation.x().x();
			Paths.F("/"+actionName,operation.ToString(),false);
		}

		/// <summary>
		/// For one entity set, adds an object schema named ToPascalName(table) plus paths for the
		/// collection, its $count, the keyed entity and its property values. Which operations
		/// appear depends on the "odata:methods" list and on keyless.
		/// </summary>
		protected internal override void WriteEntitySet(EntityAnnotations entitySet, bool keyless) {
			ColumnItem columns = entitySet.GetNode("odata:cname",false);
			String table = entitySet.W("odata:table");
			// Each entry returned by StringUtil.p is later compared with NameEquals against "get",
			// "post", "put" and "delete". Any other entry adds nothing.
			String[] methods = StringUtil.p(entitySet.W("odata:methods"),true,",",true);
			CachedList<string> keyNames = new CachedList<string>();
			CachedList<string> keyTypes = new CachedList<string>();
			// Nothing is written unless the set has at least one column, at least one method and a
			// table name. An entity set missing any of these produces no schema and no paths.
			if (columns!=null && columns.J()>0 && methods!=null && methods.Length>0 && table!=null) {
				JsonObjectBuilder properties = new JsonObjectBuilder();
				JsonObjectBuilder required = null;
				properties.c().k("type","object");
				properties.O("properties").c();
				// Reused for every MapEdmType call in this method, both for columns and for keys.
				// Element 0 becomes "type", and element 1 becomes "format" only when it is not
				// null.
				string[] typeInfo = new String[2];
				for (int i = 0; i<columns.J();i++) {
					String columnName = ODataTools.FE((String)columns.Y(i));
					bool isKey = StringUtil.ParseBoolean(GetAnnotationValue(entitySet,"odata:iskey",i),false);
					// Missing annotations default to not-a-key and nullable. A size of -1, the
					// fallback for a missing or unparsable "odata:csize", means no maxLength is
					// written.
					bool isNullable = StringUtil.ParseBoolean(GetAnnotationValue(entitySet,"odata:isnullable",i),true);
					String dataType = GetAnnotationValue(entitySet,"odata:cdatatype",i);
					int size = StringUtil.ToInt(GetAnnotationValue(entitySet,"odata:csize",i),-1);
					String description = GetAnnotationValue(entitySet,"odata:cdescription",i);
					properties.O(columnName).c();
					properties.k("description",description);
					MapEdmType(dataType, typeInfo);
					properties.k("type", typeInfo[0]);
					if (typeInfo[1] != null) {
						properties.k("format", typeInfo[1]);
					}
					if (size > -1) {
						properties.F("maxLength",StringUtil.BF(size),false);
					}
					// A column is listed in "required" when it is not nullable or when it is a
					// key, so key columns are always required in the schema.
					if (!isNullable || isKey) {
						if (required==null) {
							required = new JsonObjectBuilder();
							required.R();
						}
						required.F(columnName);
					}
					properties.x();
					// keyNames and keyTypes grow in step, in column order, so index i of both
					// describes the same key. The keyed path and its parameters follow that order.
					if (isKey) {
						keyNames.Add(columnName);
						keyTypes.Add(dataType);
					}
				}
				properties.x();
				if (required!=null) {
					required.W();
					properties.O("required").c(required.ToString());
				}
				properties.x();
				this.Definitions.F(ToPascalName(table),properties.ToString(),false);

				JsonObjectBuilder path = new JsonObjectBuilder();
				path.c();
				// Operations on "/table". "get" and "post" are always eligible. "delete" and "put"
				// appear here only for a keyless set, because keyed sets get them on the key path
				// instead.
				for (int i = 0; i<methods.Length;i++) {
					if (StringUtil.NameEquals(methods[i],"get")) {
						path.O("get").c();
						path.k("summary","Return " + table);
						path.k("description","Returns records from the " + table + " entity that match the specified query parameters.  All records will be returned when no parameters are specified.");
						path.O("tags").R().F(table).W();
						path.k("operationId","getAll"+table);

						// Declares the standard query options $select, $orderby, $top, $skip,
						// $count and $filter, each as an optional query parameter.
						path.O("parameters").R();
						path.c()
							.k("name","$select")
							.k("in","query")
							.O("schema")
								.c()
								.k("type","string")
								.x();
						path.k("description","A comma-separated list of properties to include in the results. When this field is left empty, all properties will be returned.").x();
						path.c()
							.k("name","$orderby")
							.k("in","query")
							.O("schema")
								.c()
								.k("type","string")
								.x();
						path.k("description","Order the results by this property in ascending or descending order.  Example for ascending: 'Name ASC' Example for descending: 'Name DESC'").x();
						path.c()
							.k("name","$top")
							.k("in","query")
							.O("schema")
								.c()
								.k("type","integer")
								.x();
						path.k("description","The number of results to return.").x();
						path.c().k("name","$skip").k("in","query")
							.O("schema")
								.c()
								.k("type","integer")
								.x();
						path.k("description","This is the offset of results to skip when returning results.").x();
						path.c()
							.k("name","$count")
							.k("in","query")
							.O("schema")
								.c()
								.k("type","boolean")
								.x();
						path.k("description","When set, the results will return a count of results and not the actual results.").x();
						path.c()
							.k("name","$filter")
							.k("in","query")
							.O("schema")
								.c()
								.k("type","string")
								.x();
						path.k("description","Use this to filter the results by specific property values. For example, you can use the following filter to retrieve records with the name 'John': $filter=Name eq 'John'").x();
						path.W();

						path.O("responses").c();
						path.O("200").c();
						path.k("description",table+" response").O("content").c().O("application/json").c().O("schema").c();
						path.k("type","object").O("properties").c();

						// When ServiceVersion is at or below ODataVersion.civ, the result array
						// sits under "d" then "results". Otherwise it sits directly under "value".
						if (this.ServiceVersion <= ODataVersion.civ) {
							path.O("d").c().k("type","object").O("properties").c().O("results");
						} else {
							path.O("value");
						}

						path.c().k("type","array").O("items").c();
						path.k("$ref",SchemaPrefix+ToPascalName(table));
						path.x().x();

						// Closes the two extra levels opened for the "d" wrapper. It must use the
						// same condition as above or the nesting would not balance.
						if (this.ServiceVersion <= ODataVersion.civ) {
							path.x().x();
						}
						path.x().x().x().x().x();
						path.F(GetErrorResponseCode(),ErrorResponse,false);
						path.x();
						WriteSecurity(path);
						path.x();
					} else if (StringUtil.NameEquals(methods[i],"post")) {
						path.O("post").c();
						path.k("summary","Create " + table);
						path.k("description","Creates a new " + table + " object with the specified parameters.");
						path.O("tags").R().F(table).W();
						path.k("operationId","create"+table);

						path.O("requestBody").c();
						path.k("description","The " + table + " entity to post");
						path.O("content").c().O("application/json").c().O("schema").c()
							.k("$ref",SchemaPrefix+ToPascalName(table))
							.x().x().x();
						path.F("required","true",false).x();

						path.O("responses").c();
						path.O("201").c();
						path.k("description",table + " created");
						path.O("content").c().O("application/json").c();

						path.O("schema").c();
						// At or below ODataVersion.civ, the created entity is wrapped in a "d"
						// property; otherwise the schema is the entity reference alone.
						if (this.ServiceVersion <= ODataVersion.civ) {
							path.k("type","object").O("properties").c().O("d").c();
						}
						path.k("$ref",SchemaPrefix+ToPascalName(table));
						if (this.ServiceVersion <= ODataVersion.civ) {
							path.x().x();
						}
						path.x().x().x().x();
						path.F(GetErrorResponseCode(),ErrorResponse,false);
						path.x();
						WriteSecurity(path);
						path.x();
					} else if (keyless && StringUtil.NameEquals(methods[i],"delete")) {
						path.O("delete").c();
						path.k("summary","Delete " + table);
						path.k("description","Deletes the specified " + table + " object.");
						path.O("tags").R().F(table).W();
						path.k("operationId","delete"+table);
						path.O("parameters").R().W();
						path.O("responses").c();
						path.O("204").c().k("description",table+" deleted");
						path.x().F(GetErrorResponseCode(),ErrorResponse,false).x();
						WriteSecurity(path);
						path.x();
					} else if (keyless && StringUtil.NameEquals(methods[i],"put")) {
						path.O("put").c();
						path.k("summary","Update " + table);
						path.k("description","Updates the specified " + table + " object.");
						path.O("tags").R().F(table).W();
						path.k("operationId","update"+table);

						path.O("requestBody").c();
						path.k("description","The " + table + " entity to update.");
						path.F("required","true",false);
						path.O("content").c().O("application/json").c();
						path.O("schema").c().k("$ref",SchemaPrefix+ToPascalName(table));
						path.x().x().x().x();

						path.O("responses").c();
						path.O("204").c().k("description", table + " updated");
						// The 204 response is given an empty content entry.
						path.O("content").c().x().x();
						path.F(GetErrorResponseCode(),ErrorResponse,false);
						path.x();
						WriteSecurity(path);
						path.x();
					}
				} //end for methods
				path.x();
				this.Paths.F("/"+table,path.ToString(),false);

				// count
				for (int i = 0; i<methods.Length;i++) {
					if (StringUtil.NameEquals(methods[i],"get")) {
						// The same path builder is reused for this entry after n().
						path.n().c().O("get").c();
						path.k("summary","Return count of " + table);
						path.k("description","Returns count of records from the " + table + " entity that match the specified query parameters.  All count will be returned when no parameters are specified.");
						path.O("tags").R().F(table).W();
						path.k("operationId","get"+table+"Count");

						path.O("parameters").R();
						path.c()
							.k("name","$filter")
							.k("in","query");
						path.O("schema").c().k("type","string").x();
						path.k("description","Use this to filter the results by specific property values. For example, you can use the following filter to retrieve records with the name 'John': $filter=Name eq 'John'").x();
						path.W();

						path.O("responses").c();
						path.O("200").c();
						path.k("description","The count");
						path.O("content").c().O("text/plain; charset=utf-8").c().O("schema").c();
						WriteStringResponseSchema(path,SchemaPrefix);
						path.k("format","int32").x().x().x(); // 200
						path.x().F(GetErrorResponseCode(),PlainErrorResponse,false).x();
						WriteSecurity(path);
						path.x().x(); // get
						this.Paths.F("/"+table+"/$count",path.ToString(),false);
					}
				} //end for methods

				// Keyed paths are only built for sets that are not keyless and have at least one
				// key column.
				if (!keyless && keyNames.I()>0) {
					String keyPath = "/"+table+"(";

					JsonObjectBuilder keyParameters = new JsonObjectBuilder();
					// Each key becomes a required path parameter whose schema type comes from
					// MapEdmType on its data type. The parameters are gathered once and reused by
					// every keyed operation.
					for (int i = 0; i<keyNames.I();i++) {
						String key = keyNames.E(i);

						keyParameters.c();
						keyParameters.k("name",key)
							.k("in","path")
							.k("description","The key "+key)
							.F("required","true",false);
						MapEdmType(keyTypes.E(i), typeInfo);
						keyParameters.O("schema").c();
						keyParameters.k("type", typeInfo[0]);
						if (typeInfo[1] != null) {
							keyParameters.k("format", typeInfo[1]);
						}
						keyParameters.x().x();

						// Single key: the segment is just the quoted value, e.g.
						// "/Orders('{Id}')". With several keys each gets a name, e.g.
						// "/Orders(Id='{Id}',Line='{Line}')". Every value is quoted whatever its
						// type.
						if (keyNames.I()>1) {
							keyPath = keyPath + key + "=";
						}
						keyPath = keyPath + "'{" + key + "}'" + ",";
					}
					// Drops the trailing comma left by the loop and closes the parenthesis.
					keyPath = StringCutter.SubstringBetween(keyPath,0,keyPath.Length-1) + ")";

					path.n().c();
					for (int i = 0; i<methods.Length;i++) {
						if (StringUtil.NameEquals(methods[i],"get")) {
							path.O("get").c();
							path.k("summary","Return a single " + table);
							path.k("description","Returns a single " + table + " object using the specified key.");
							path.O("tags").R().F(table).W();
							path.k("operationId","get"+table);

							// A keyed get takes the key parameters plus an optional $select.
							path.O("parameters").R();
							path.c(keyParameters.ToString());
							path.c().k("name","$select").k("in","query");
							path.O("schema").c().k("type","string").x();
							path.k("description","Select structural property").x();
							path.W(); // parameters

							path.O("responses").c();
							path.O("200").c();
							path.k("description",table+" response");
							path.O("content").c().O("application/json").c();
							path.O("schema").c();
							// At or below ODataVersion.civ the single entity is wrapped in a "d"
							// property, the same rule as for the create response.
							if (this.ServiceVersion <= ODataVersion.civ) {
								path.k("type","object").O("properties").c().O("d").c();
							}
							path.k("$ref",SchemaPrefix+ToPascalName(table));
							if (this.ServiceVersion <= ODataVersion.civ) {
								path.x().x();
							}
							path.x().x().x().x(); // 200
							path.F(GetErrorResponseCode(),ErrorResponse,false);
							path.x();
							WriteSecurity(path);
							path.x(); // get
						} else if (StringUtil.NameEquals(methods[i],"delete")) {
							path.O("delete").c();
							path.k("summary","Delete " + table);
							path.k("description","Deletes the specified " + table + " object.");
							path.O("tags").R().F(table).W();
							path.k("operationId","delete"+table);

							path.O("parameters").R();
							path.c(keyParameters.ToString());
							path.W(); // parameters

							path.O("responses").c();
							path.O("204").c().k("description", table+" deleted");
							path.O("content").c().x().x();
							path.F(GetErrorResponseCode(),ErrorResponse,false);
							path.x();
							WriteSecurity(path);
							path.x(); // delete
						} else if (StringUtil.NameEquals(methods[i],"put")) {
							path.O("put").c();
							path.k("summary","Update " + table);
							path.k("description","Updates the specified " + table + " object.");
							path.O("tags").R().F(table).W();
							path.k("operationId","update"+table);

							path.O("parameters").R();
							path.c(keyParameters.ToString()).W();
							path.O("requestBody").c();
							path.k("description","The " + table + " entity to update.");
							path.F("required","true",false);
							path.O("content").c().O("application/json").c();
							path.O("schema").c().k("$ref",SchemaPrefix+ToPascalName(table));
							path.x().x().x().x();

							path.O("responses").c();
							path.O("200").c();
							path.k("description","EntitySet " + table);
							path.O("content").c().O("application/json").c();
							path.O("schema").c();
							if (this.ServiceVersion <= ODataVersion.civ) {
								path.k("type","object").O("properties").c().O("d").c();
							}
							path.k("$ref",SchemaPrefix+ToPascalName(table));
							if (this.ServiceVersion <= ODataVersion.civ) {
								path.x().x();
							}
							path.x().x().x().x(); // 200
							path.O("204").c().k("description", table+" updated");
							path.O("content").c().x().x();
							path.F(GetErrorResponseCode(),ErrorResponse,false);
							path.x();
							WriteSecurity(path);
							path.x(); // put
						}
					} //end for methods

					path.x();
					this.Paths.F(keyPath,path.ToString(),false);

					//property_value
					for (int i = 0; i<methods.Length;i++) {
						if (StringUtil.NameEquals(methods[i],"get")) {
							path.n().c().O("get").c();
							path.k("summary","Return specified property value of specified " + table);
							path.k("description","Returns property value of "+table+" object using the specified key and property name.");
							path.O("tags").R().F(table).W();
							path.k("operationId","get"+table+"Property");

							path.O("parameters").R();
							path.c(keyParameters.ToString());
							path.c().k("name","propertyName").k("in","path");
							path.O("schema").c().k("type","string").x();
							path.k("description","The property name").F("required","true",false).x();
							path.W();

							path.O("responses").c();
							path.O("200").c();
							path.k("description","The property value");
							path.O("content").c().O("text/plain; charset=utf-8").c();
							path.O("schema").c();
							WriteStringResponseSchema(path,SchemaPrefix);
							path.x().x().x().x();  // 200
							path.F(GetErrorResponseCode(),PlainErrorResponse,false);
							path.x();
							WriteSecurity(path);
							path.x();
							path.x(); // get
							this.Paths.F(keyPath+"/{propertyName}/$value",path.ToString(),false);
						}
					} //end for methods
				}
			}
		}
	}

	/// <summary>
	/// Writes an HTML list page for jQuery Mobile-style data-role markup, in three buffers. "page"
	/// is flushed to the response as it grows. "details" holds one hidden page per item, and
	/// "errors" holds error blocks; both are only emitted in WritePageEnd. The expected order is
	/// WritePageStart, then WriteItem or WriteError any number of times, then WritePageEnd.
	/// </summary>
	sealed class PhoneHtmlWriter : MetadataHandlerBase , IResponseHandler {
		private SqlTextBuilder page = new SqlTextBuilder();
		private SqlTextBuilder details = new SqlTextBuilder();
		private SqlTextBuilder errors = new SqlTextBuilder();
		private EntityAnnotations annotations = null;
		private ResultItem currentItem = null;
		/// <summary>
		/// Starts at 1 and counts up, so ids run "item1", "item2", and so on. Each id is both the
		/// anchor in the list and the id of that item's detail page.
		/// </summary>
		private int itemCounter = 1;
		private bool excludeRss = false;

		/// <summary>
		/// Picks the page title, writes the document head and the opening list markup, and flushes
		/// it so the client gets the header before any item.
		/// </summary>
		public void WritePageStart(RequestContext context) {
			if (ODataTools.E("ex_non_rss",context.t)) {
				this.excludeRss = true;
			}
			// The annotations are only taken from the context the first time; later calls keep the
			// first set.
			if (annotations == null) {
				this.annotations = context.Y();
			}

			String title = "";
			// currentItem comes from the node in context.t.cih when that collection has entries.
			// Otherwise it is looked up in context.t.v by the "_opname" text, which also serves as
			// the fallback title.
			if (context.t.cih.c()>0) {
				RssNode node = (RssNode)context.t.cih.t();
				if (node!=null) {
					currentItem = node.S();
				}
			} else {
				title = annotations.GetText("_opname",false);
				if (title!=null) {
					currentItem = (ResultItem)context.t.v.D(title);
				}
			}
			// The item's cpm value replaces the title unless ODataTools.F holds for it.
			if (currentItem!=null && !ODataTools.F(currentItem.cpm)) {
				title = currentItem.cpm;
			}

			page.sK(BeginDocument(title));
			page.sK("<div data-role=\"page\" id=\"items\">\n  <div data-role=\"header\">\n");
			page.sK("    <h1>").sK(ODataTools.g(title)).sK("</h1>\n");
			page.sK("  </div>\n  <div data-role=\"content\">\n    <ul data-role=\"listview\" data-filter=\"true\">\n");
			FlushOutput(context);
		}

		/// <summary>
		/// Adds one list entry and flushes it at once. The item's detail page is built in "details"
		/// and not sent until WritePageEnd.
		/// </summary>
		public void WriteItem(RequestContext context,EntityAnnotations item) {
			String prefix = "item";
			String itemId = prefix+(itemCounter++);
			// With no "rss:title" values the title is "Untitled" plus the item id, e.g. "Untitled
			// item3".
			String title = JoinValues(item.GetNode("rss:title",true),"Untitled "+itemId,true);
			page.sK("      <li>\n");

			String infoUrl = EncodeValues(item.GetNode("rsb:infourl",true));
			// An "rsb:infourl" value makes the heading an external link. Without one, the heading
			// links to "#itemN", the detail page built below.
			if (!ODataTools.F(infoUrl)) {
				page.sK("        <h3 class=\"ui-li-heading\"><a href=\"").sK(infoUrl).sK("\" rel=\"external\">").sK(title).sK("</a>");
			} else {
				page.sK("        <h3 class=\"ui-li-heading\"><a href=\"#").sK(itemId).sK("\">").sK(title).sK("</a>");
			}

			String shortDescription = EncodeValues(item.GetNode("phone:shortdesc",true));
			if (!ODataTools.F(shortDescription)) {
				page.sK("        <p class=\"ui-li-desc\">").sK(shortDescription).sK("</p>\n");
			}
			page.sK("      </li>\n");
			FlushOutput(context);

			details.sK("<div data-role=\"page\" id=\"").sK(itemId).sK("\">\n");
			details.sK("  <div data-role=\"header\">\n");
			details.sK("    <h1>").sK(title).sK("</h1>\n");
			details.sK("  </div>\n  <div data-role=\"content\">\n");

			// Attribute names are sorted so the detail page lists fields in a stable order
			// whatever order they were added in.
			ColumnItem names = item.GetNodes(null,false);
			if (names.J()>0) {
				names.Sort();
			}
			SqlTextBuilder otherFields = new SqlTextBuilder();
			int index = 0;
			while (index < names.J()) {
				String name = (String)names.P(index);
				AttributeInfo attribute = ODataTools.HR(name);
				// Fields are skipped when ODataTools.HR gives nothing for the name, and when
				// excludeRss is set and the attribute's v is "rss".
				if (attribute!=null &&
					!(attribute.v!=null && attribute.v.Equals("rss") && excludeRss)
					) {
					SqlTextBuilder target = otherFields;
					// "rss:title" and "rss:description" go straight into details, while every
					// other field goes to otherFields. Appending otherFields afterwards puts those
					// two ahead of the rest.
					if (attribute.T.Equals("rss:title") || attribute.T.Equals("rss:description")) {
						target = details;
					}
					target.sK("<h4>").sK(attribute.T).sK("</h4>\n");
					// Values are encoded with ODataTools.g except for "rss:description", which is
					// inserted as given.
					String value = FormatValues(item.GetNode(name,true),!attribute.T.Equals("rss:description"));
					if (value.ToLower().StartsWith("http://") || value.ToLower().StartsWith("https://")) {
						target.sK("<a href=\"").sK(value).sK("\" rel=\"external\">").sK(value).sK("</a>");
					} else {
						target.sK(value).sK("\n");
					}
				} //end if
				index = index+1;
			} //end while

			details.sK(otherFields);
			details.sK("  </div>\n</div>\n");
		}

		/// <summary>
		/// Closes the list. The error blocks follow inside the same page div, then all buffered
		/// detail pages, then the closing tags, all in one final flush.
		/// </summary>
		public void WritePageEnd(RequestContext context) {
			page.sK("    </ul>\n  </div>\n");
			if (errors.I()>0) {
				page.sK(errors);
			}

			page.sK("</div>\n");
			page.sK(details);
			page.sK(EndDocument());

			FlushOutput(context);
		}

		/// <summary>
		/// Only buffers the block. It appears once WritePageEnd runs, after the list and before the
		/// detail pages.
		/// </summary>
		public void WriteError(RequestContext context,DataAccessException error) {
			errors.sK("<div data-role=\"content\" data-theme=\"e\">\n");
			errors.sK("<h3>Error Code</h3>\n");
			errors.sK("<p>");
			errors.sK(ODataTools.g(error.M()));
			errors.sK("</p>\n");
			errors.sK("<h3>Error Description</h3>\n");
			String message = error.W();
			// A null W() value is shown as an empty paragraph rather than failing in ODataTools.g.
			if (message==null) {
				message = "";
			}
			errors.sK("<p>");
			errors.sK(ODataTools.g(message));
			errors.sK("</p>\n");
			errors.sK("</div>\n");
		}

		/// <summary>
		/// Returns the HTML head with the mobile stylesheet and scripts. The mobileinit handler
		/// must be bound before the mobile script loads, hence its place between the two script
		/// tags.
		/// </summary>
		public static String BeginDocument(String title) {
			SqlTextBuilder builder = new SqlTextBuilder();
			builder.sK("<!DOCTYPE html>\n<html>\n  <head>\n");
			builder.sK("    <title>").sK(ODataTools.g(title)).sK("</title>\n");
			builder.sK("    <meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf8\" />\n    <link rel=\"stylesheet\" href=\"http://code.jquery.com/mobile/1.0a2/jquery.mobile-1.0a2.min.css\" />\n    <script src=\"http://code.jquery.com/jquery-1.4.4.min.js\"></script>\n");
			builder.sK("    <script language=javascript>\n      $(document).bind(\"mobileinit\",function(){$.mobile.ajaxFormsEnabled=false;});\n    </script>\n");
			builder.sK("    <script src=\"http://code.jquery.com/mobile/1.0a2/jquery.mobile-1.0a2.min.js\"></script>\n  </head>\n<body>\n");
			String result = builder.ToString();
			return result;
		}

		public static String EndDocument() {
			String result = "</body>\n</html>";
			return result;
		}

		/// <summary>
		/// Builds one form field: a select when options are given, otherwise a textarea or an
		/// input. Null type, value or description are treated as empty strings.
		/// </summary>
		public static String BuildFieldHtml(String name,String id,String type,String value,String description,ColumnItem options) {
			if (type==null) {
				type="";
			}
			if (value==null) {
				value="";
			}
			if (description==null) {
				description="";
			}
			SqlTextBuilder builder = new SqlTextBuilder();
			builder.sK("    <div data-role=\"fieldcontain\">\n");
			builder.sK("      <label for=\"").sK(id).sK("\">").sK(ODataTools.g(name)).sK(":</label>\n");
			if (options!=null && options.J()>0) {
				//combo
				builder.sK("    <select name=\"").sK(name).sK("\" id=\"").sK(id).sK("\">\n");
				// The option whose text equals value is marked selected; with no match none is
				// marked.
				for (int i = 0;i<options.J();i++) {
					builder.sK("      <option value=\"").sK(options.Y(i)).sK("\"");
					if (value.Equals(options.Y(i))) {
						builder.sK(" selected=\"true\"");
					}
					builder.sK(">").sK(ODataTools.g((String)options.Y(i))).sK("</option>\n");
				}
				builder.sK("    </select>\n");
			} else {
				// Any name containing "password", in any case, forces type "password". This also
				// overrides "multiline", so a field named "DbPassword" with type "multiline"
				// becomes a password input.
				if (name.ToLower().IndexOf("password")>=0) {
					type = "password";
				}
				if (type.ToLower().Equals("multiline") || type.ToLower().Equals("multi-line")) {
					builder.sK("      <textarea cols=\"40\" rows=\"8\" name=\"").sK(name);
					builder.sK("\" id=\"").sK(id).sK("\">");
					builder.sK(ODataTools.g(value));
					builder.sK("</textarea>\n");
				} else {
					builder.sK("<input type=\"").sK(type);
					builder.sK("\" name=\"").sK(name);
					builder.sK("\" id=\"").sK(id);
					builder.sK("\" value=\"").sK(ODataTools.g(value)).sK("\" />\n");
				}
			}
			builder.sK("<p>").sK(ODataTools.g(description)).sK("</p>\n");
			builder.sK("    </div>\n");
			String result = builder.ToString();
			return result;
		}

		/// <summary>
		/// Sends what is in page so far and then replaces page with a new builder. page therefore
		/// only ever holds text not yet sent. Any failure is rethrown as a DataAccessException with
		/// the cause formatted into the message.
		/// </summary>
		private void FlushOutput(RequestContext context) {
			try {
				byte[] data = TextEncoder.m(page.ToString());
				if (context.cqi!=null) {
					context.cqi.ry(data);
					context.cqi.BQ();
				}
				page = new SqlTextBuilder();
			} catch (Exception error) {
				throw new DataAccessException("rsb:iphone_repsonse","Unable to write Phone HTML to the response."
					+"The write failed because of the following error."+ExceptionFormatter.J(error));
			}
		}

		private static String EncodeValues(ColumnItem values) {
			String result = JoinValues(values, "", true);
			return result;
		}

		private static String FormatValues(ColumnItem values,bool encode) {
			String result = JoinValues(values, "", encode);
			return result;
		}

		/// <summary>
		/// Null or empty values give defaultValue. One value gives that value. Several are joined
		/// with "&lt;br/&gt;"; with an empty default, ["a","b"] becomes "a&lt;br/&gt;b". Each value
		/// is passed through ODataTools.g when encode is true.
		/// </summary>
		private static String JoinValues(ColumnItem values,String defaultValue,bool encode) {
			String text = defaultValue;
			if (values!=null) {
				if (values.J()==1) {
					text = encode?ODataTools.g((String)values.P(0)):(String)values.P(0);
				} else {
					for (int i = 0;i<values.J();i++) {
						if (i > 0) {
							text=text+"<br/>";
						}
						text = text+(encode?ODataTools.g((String)values.P(i)):(String)values.P(i));
					} //end for
				} //end if
			} //end if
			String result = text;
			return result;
		}
	}

	/// <summary>
	/// Forwards every listed EntityAnnotations member to context.L(). It calls L() again on each
	/// call instead of keeping the result, so each call goes to whatever object L() returns at that
	/// moment.
	/// </summary>
	sealed class DelegatingWriter : EntityAnnotations {
		private RequestContext context = null;
		private String separator = "_";

		public DelegatingWriter(RequestContext context) {
			this.context = context;
		}

		public override void AddAttribute(String name,String value) {
			EntityAnnotations target = context.L();
			target.AddAttribute(name,value);
		}
		public override void AppendChild(EntityAnnotations child) {
			EntityAnnotations target = context.L();
			target.AppendChild(child);
		}
		public override void SetValue(String name, String value) {
			EntityAnnotations target = context.L();
			target.SetValue(name, value);
		}
		public override void WriteText(String text) {
			EntityAnnotations target = context.L();
			target.WriteText(text);
		}
		public override void Clear() {
			EntityAnnotations target = context.L();
			target.Clear();
		}
		public override EntityAnnotations OpenElement(String name, bool flag) {
			EntityAnnotations target = context.L();
			EntityAnnotations result = target.OpenElement(name,flag);
			return result;
		}
		public override void CloseElement(EntityAnnotations element, bool flag) {
			EntityAnnotations target = context.L();
			target.CloseElement(element,flag);
		}
		public override String ReadString(String name, bool flag) {
			EntityAnnotations target = context.L();
			String result = target.ReadString(name,flag);
			return result;
		}
		public override String ReadStringAt(String name, bool flag, int index) {
			EntityAnnotations target = context.L();
			String result = target.ReadStringAt(name,flag,index);
			return result;
		}
		public override int ReadInt(String name, bool flag) {
			EntityAnnotations target = context.L();
			int result = target.ReadInt(name,flag);
			return result;
		}
		public override ColumnItem GetNode(String name, bool flag) {
			EntityAnnotations target = context.L();
			ColumnItem result = target.GetNode(name,flag);
			return result;
		}
		public override String GetText(String name, bool flag) {
			EntityAnnotations target = context.L();
			String result = target.GetText(name,flag);
			return result;
		}
		public override NodeAttributes GetAttributes() {
			EntityAnnotations target = context.L();
			NodeAttributes result = target.GetAttributes();
			return result;
		}
		public override String GetAttribute(String name) {
			EntityAnnotations target = context.L();
			String result = target.GetAttribute(name);
			return result;
		}
		public override ArgumentDictionary GetChildren() {
			EntityAnnotations target = context.L();
			ArgumentDictionary result = target.GetChildren();
			return result;
		}
		public override ColumnItem GetNodes(String name, bool flag) {
			EntityAnnotations target = context.L();
			ColumnItem result = target.GetNodes(name,flag);
			return result;
		}
		public override void SetText(String name, String value) {
			EntityAnnotations target = context.L();
			target.SetText(name,value);
		}
		public override bool HasValue(String name, String value) {
			EntityAnnotations target = context.L();
			bool result = target.HasValue(name,value);
			return result;
		}
		public override void SetHeader(String name, String value) {
			EntityAnnotations target = context.L();
			target.SetHeader(name,value);
		}
		public override void SetOption(String name, String value) {
			EntityAnnotations target = context.L();
			target.SetOption(name,value);
		}
		public override void SetOptionNodes(String name, ColumnItem values) {
			EntityAnnotations target = context.L();
			target.SetOptionNodes(name,values);
		}
		public override void Clear(NodeAttributes attributes) {
			EntityAnnotations target = context.L();
			target.Clear(attributes);
		}
	}
}
