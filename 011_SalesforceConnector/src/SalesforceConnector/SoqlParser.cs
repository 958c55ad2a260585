/*
 * Turns SOQL text into a QueryScope tree and works out the columns the query will return. Parse
 * builds the tree. GetOutputColumns then loads object metadata into objectCache through
 * ResolveObjects and walks the select lists with CollectOutputs. BindParameters rewrites the text
 * by filling in parameter values, expanding "*" and dropping a _QueryAll suffix. When a rewrite is
 * needed it reads objectCache, so it must follow a GetOutputColumns call on the same parser
 * instance.
 */
using EvdeFen.Sql;
using System;

namespace SalesforceConnector {
	class SoqlParser {
		/// <summary>
		/// Each of these is compared with the int value of a bound parameter's data type to choose
		/// how BindParameters formats that value.
		/// </summary>
		private const int DataTypeDate = 5;
		private const int DataTypeDateTime = 6;
		private const int DataTypeString = 16;

		/// <summary>
		/// Numbers unaliased function outputs as expr0, expr1 and so on; it is reset on each
		/// GetOutputColumns call, so the numbering runs across all nested scopes of one query.
		/// </summary>
		private int expressionCounter = 0;
		/// <summary>
		/// Keyed by lowercased object name. It is replaced on every GetOutputColumns call and is
		/// shared by resolution, output collection and BindParameters.
		/// </summary>
		private NameDictionary<string, ObjectMetadata> objectCache;

		/// <summary>
		/// Any failure, whether from the tokenizer or a parse rule, is wrapped in one ApiException
		/// that keeps the cause.
		/// </summary>
		public QueryScope Parse(string soql) {
			var tokenizer = new EvdeFen.Sql.SqlTokenizer(soql);
			try {
				return this.ParseSelect(tokenizer, false);
			} catch(Exception e) {
				throw new ApiException("Salesforce", "Unable to determine schema from input SOQL. " + StringUtil.GetErrorMessage(e), e);
			}
		}

		/// <summary>
		/// A single '@', '?' or '*' anywhere in the text, even inside a quoted literal, forces the
		/// tokenized rewrite, and so does a _QueryAll root object. With neither, the input is
		/// returned unchanged and parameters are ignored.
		/// </summary>
		public string BindParameters(string soql, QueryScope scope, QueryParameterCollection parameters) {
			var needsRewrite = false;
			for(var i = 0; i < soql.Length; i++) {
				var ch = soql[i];
				needsRewrite = ch == '@' || ch == '?' || ch == '*';

				if(needsRewrite) {
					break;
				}
			}

			if (needsRewrite || this.UsesQueryAll(scope)) {
				// Positional '?' markers are numbered from 1, so the second '?' binds to the
				// parameter named "2".
				var position = 1;
				var metadata = objectCache.U(scope.GetRootObjectName().ToLower());
				// Names are lowercased on both sides, so "@AccountId" matches a parameter named
				// "accountid".
				var parameterMap = new NameDictionary<string, QueryParameter>();
				if (parameters != null) {
					for (var i = 0; i < parameters.Size(); i++) {
						var parameter = parameters.Get(i);
						parameterMap.Nv(parameter.GetName().ToLower(), parameter);
					}
				}

				var builder = new TextBuilder();
				try {
					var tokenizer = new EvdeFen.Sql.SqlTokenizer(soql);
					while (!tokenizer.EOF()) {
						// Every token except a parameter or an unquoted "*" is copied from the
						// original text between its start and end positions.
						var start = tokenizer.CurrentPosition();
						var token = tokenizer.NextToken();
						var end = tokenizer.CurrentPosition();
						var isWildcard = !token.WasQuoted && token.Equals("*");
						// "_queryall" is nine characters long, so moving end back by 9 copies
						// "Account_QueryAll" as "Account".
						if (token.Kind == TokenKind.Identifier && !StringUtil.IsNullOrEmpty(token.Value) && token.Value.ToLower().EndsWith("_queryall")) {
							end -= 9;
						}

						if (!(token.Kind == TokenKind.Parameter || isWildcard)) {
							builder.du(StringHelper.S(soql, start, end));
							continue;
						}

						if (isWildcard) {
							builder.du(" ");
							// Expands to every column of the root object, each qualified by its
							// object name and separated by commas.
							var columnKeys = StringUtil.QB<string, ColumnEntry>(metadata.Columns, true);
							var first = true;
							foreach (var columnKey in columnKeys) {
								if (!first) {
									builder.du(", ");
								}

								first = false;
								builder.du(metadata.ObjectName).du(".").du(metadata.Columns.U(columnKey).Name);
							}

							continue;
						}

						string parameterName;
						// A '?' gets the next positional name, "@name" loses its first character,
						// and any other parameter token is used as written.
						if (token.Equals("?")) {
							parameterName = position.ToString();
							position++;
						} else if(token.Value.StartsWith("@")) {
							var value = token.Value;
							parameterName = StringHelper.W(value, 1);
						} else {
							parameterName = token.Value;
						}

						parameterName = parameterName.ToLower();
						if(!parameterMap.ContainsKey(parameterName)) {
							// Reports a 1-based offset of where the parameter text starts, found
							// by subtracting the token length from its end.
							var offset = end - token.Value.Length;
							throw new ApiException("Salesforce", "Could not bind parameter " + parameterName + " at " + (offset + 1));
						}
						var bound = parameterMap.U(parameterName);
						// A null value is written as the SOQL literal null; date-times and dates
						// are formatted, strings are quoted and escaped, and all other types are
						// written as their string form.
						if(bound.GetOriginalValue() == null) {
							builder.du("null");
						} else if((int)bound.GetDataType() == DataTypeDateTime) {
							var date = (DateValue)bound.GetOriginalValue();
							var format = "yyyy-MM-dd'T'HH:mm:sszzz";
							builder.du(date.ae(format));
						} else if((int)bound.GetDataType() == DataTypeDate) {
							var date = (DateValue)bound.GetOriginalValue();
							builder.du(date.ae("yyyy-MM-dd"));
						} else if((int)bound.GetDataType() == DataTypeString) {
							this.AppendStringLiteral(bound.GetValueAsString(), builder);
						} else {
							builder.du(bound.GetValueAsString());
						}
					}

					return builder.ToString();
				} catch(Exception e) {
					throw new ApiException("Salesforce", "Unable to build SOQL parameters. " + StringUtil.GetErrorMessage(e), e);
				}
			} else {
				return soql;
			}
		}

		/// <summary>
		/// Runs resolution before output collection so every object needed by BuildColumn is
		/// cached; each phase wraps its errors in its own message.
		/// </summary>
		public ItemList<CountColumn> GetOutputColumns(QueryScope scope, IDataMetadata dataMetadata) {
			objectCache = new NameDictionary<string, ObjectMetadata>();
			try {
				ResolveObjects(scope, dataMetadata);
			} catch(Exception e) {
				throw new ApiException("Salesforce", "Unable to determine objects used by input SOQL. " + StringUtil.GetErrorMessage(e), e);
			}

			expressionCounter = 0;
			var outputs = new ItemList<CountColumn>();
			try {
				this.CollectOutputs(scope, null, outputs);
			} catch(Exception e) {
				throw new ApiException("Salesforce", "Unable to determine outputs from input SOQL. " + StringUtil.GetErrorMessage(e), e);
			}

			return outputs;
		}

		/// <summary>
		/// Only the first FROM item is checked, because ParseSelect accepts the _QueryAll suffix
		/// only on the top-level query's first FROM item.
		/// </summary>
		public bool UsesQueryAll(QueryScope scope) {
            var queryAll = scope.From.Ih() > 0 && scope.From.Bh(0).IsQueryAll;
			return queryAll;
		}

		/// <summary>
		/// The caller has already consumed any opening parenthesis, and this method reads from
		/// SELECT up to the end of its own level. In the select list, '(' starts a recursive
		/// subquery, a name followed by '(' is a function, "*" becomes a one-part reference, and
		/// any other name is a column, with commas skipped between items. After the FROM list, the
		/// clauses that remain are skipped; only a GROUP token is noted.
		/// </summary>
		private QueryScope ParseSelect(EvdeFen.Sql.SqlTokenizer tokenizer, bool isSubquery) {
			var foundFrom = false;
			var scope = new QueryScope();
			tokenizer.EnsureNextToken("SELECT");
			while(!tokenizer.EOF() && !foundFrom) {
				var token = tokenizer.NextToken();
				if(token.Kind == TokenKind.Open) {
					var subquery = this.ParseSelect(tokenizer, true);
					subquery.Parent = scope;
					scope.Subqueries.Add(subquery);
					scope.SelectItems.Add(subquery);
				} else if(token.Kind == TokenKind.Keyword && token.Equals("FROM")) {
					foundFrom = true;
				} else if((token.Kind == TokenKind.Identifier || token.Kind == TokenKind.Keyword)) {
					var name = token.Value;
					if(!name.Equals("*")) {
						// Peeks without consuming, so a plain column name stays in the stream for
						// ParseColumnReference to read.
						var next = tokenizer.LookaheadToken2();
						if(next.Kind == TokenKind.Open) {
							tokenizer.NextToken();
							var function = ParseFunction(tokenizer, name, true);
							scope.Functions.Add(function);
							scope.SelectItems.Add(function);
						} else {
							var column = ParseColumnReference(tokenizer, name, true, false);
							scope.SelectedColumns.Add(column);
							scope.SelectItems.Add(column);
						}
					} else {
						var parts = new ItemList<string>();
						parts.Add("*");
						var column = new ColumnReference(parts, null);
						scope.SelectedColumns.Add(column);
						scope.SelectItems.Add(column);
					}
				} else {
					throw new ApiException("Salesforce", "Unexpected in SELECT list: " + token.Value);
				}

				while(!tokenizer.EOF() && tokenizer.LookaheadToken2().Equals(",")) {
					tokenizer.NextToken();
				}
			}

			if(!foundFrom) {
				throw new ApiException("Salesforce", "Could not find a FROM clause");
			}

			var objectName = ReadName(tokenizer, "after FROM");
			// isRoot is true only for the first FROM item of the top-level query, which is the
			// only place ParseColumnReference accepts _QueryAll.
			var fromItem = ParseColumnReference(tokenizer, objectName, true, !isSubquery);
			scope.From.Add(fromItem);
			while(!tokenizer.EOF()) {
				var next = tokenizer.LookaheadToken2();
				if(!(next.Equals(","))) {
					break;
				}

				tokenizer.NextToken();
				objectName = ReadName(tokenizer, "after FROM comma");
				fromItem = ParseColumnReference(tokenizer, objectName, true, false);
				scope.From.Add(fromItem);
			}

			// depth starts at 1 because the caller consumed this subquery's '('. For "(SELECT Id
			// FROM Contacts)", the final ')' brings depth to 0 and stops the scan, leaving the
			// outer query positioned after it.
			if(isSubquery) {
				var depth = 1;
				while(!tokenizer.EOF() && (depth > 0)) {
					var token = tokenizer.NextToken();
					if (token.Kind == TokenKind.Close) {
						depth--;
					} else if (token.Kind == TokenKind.Open) {
						depth++;
					} else if (IsName(token) && token.Equals("GROUP")) {
						scope.HasGroupBy = true;
					}
				}

				if(depth != 0) {
					throw new ApiException("Salesforce", "Could not find end of subquery, unbalanced parentheses");
				}
			} else {
				// The top-level query reads everything left, so any text after the FROM list is
				// not validated.
				while(!tokenizer.EOF()) {
					var token = tokenizer.NextToken();
					if(IsName(token) && token.Equals("GROUP")) {
						scope.HasGroupBy = true;
					}
				}
			}

            var result = scope;
			return result;
		}

		/// <summary>
		/// Binds each FROM reference's alias and final name to the object reached by following its
		/// dotted parts, then recurses into subqueries and checks the selected columns. For a
		/// top-level FROM, the first part is the object name. In a subquery, a first part that is
		/// not bound in the parent starts from the parent's root. For example, "FROM Contacts"
		/// inside an Account query walks the Contacts child relationship of Account.
		/// </summary>
		private void ResolveObjects(QueryScope scope, IDataMetadata dataMetadata) {
			using(var fromItems = scope.From.o()) {
				while(fromItems.MoveNext()) {
					ColumnReference reference = fromItems.Current;
					var lastName = reference.LastPart();
					var forSubquery = false;
					var index = 0;

					CompositeKey key = null;
					if(reference.Parts.Length > 1) {
						// Only a dotted reference can start from a name bound in this same scope.
						key = scope.Lookup(reference.Parts[0]);
					}

					if(key == null) {
						if(scope.Parent != null) {
							key = scope.Parent.Lookup(reference.Parts[0]);
							forSubquery = true;
							if(key == null) {
								key = scope.Parent.RootKey;
							} else {
								index++;
							}
						} else {
							key = new CompositeKey(reference.Parts[0], null);
							index++;
						}
					} else {
						index++;
					}

					var path = new ItemList<string>();

					if(key.Key != null) {
						path.Add(key.Key);
					}

					ObjectMetadata metadata;
					if(!objectCache.ContainsKey(key.Name.ToLower())) {
						metadata = LoadObjectMetadata(key.Name, dataMetadata);
						objectCache.Nv(key.Name.ToLower(), metadata);
					} else {
						metadata = objectCache.U(key.Name.ToLower());
					}

					while(index < reference.Parts.Length) {
						var relationship = reference.Parts[index].ToLower();
						if(!metadata.Fields.ContainsKey(relationship)) {
							throw new ApiException("Salesforce", "Could not find relationship named " + relationship + " in object " + metadata.ObjectName);
						}

						string targetName;
						// In a subquery, the first step must be a one-to-many child relationship.
						// Later steps fall to the else branch and must be lookups. When the child
						// relationship is the last part, the child object's name is bound and the
						// relationship key becomes the output prefix.
						if(forSubquery) {
							var mapping = metadata.Fields.U(relationship);
							if(!mapping.IsPrimary) {
								throw new ApiException("Salesforce", "Cannot use relationship " + relationship + " for subquery, is one-to-one");
							}

							targetName = mapping.DisplayName;
							if(index == reference.Parts.Length - 1) {
								lastName = targetName;
								scope.RelationshipName = mapping.Key;
							}

							forSubquery = false;
						} else {
							var mapping = metadata.Fields.U(relationship);
							if(mapping.IsPrimary) {
								throw new ApiException("Salesforce", "Cannot use relationship " + relationship + " for nested field, is one-to-many");
							}

							targetName = mapping.DisplayName;
							// Each lookup step adds its relationship key, and the bound
							// CompositeKey carries that path.
							path.Add(mapping.Key);
						}

						if(!objectCache.ContainsKey(targetName.ToLower())) {
							var loaded = LoadObjectMetadata(targetName, dataMetadata);
							objectCache.Nv(targetName.ToLower(), loaded);
							metadata = loaded;
						} else {
							metadata = objectCache.U(targetName.ToLower());
						}

						index++;
					}

					if(!StringUtil.IsNullOrEmpty(reference.Alias)) {
						// Both the alias and the final name are bound, so either can qualify
						// columns; a name already bound in this scope makes Bind throw.
						scope.Bind(reference.Alias.ToLower(), new CompositeKey(metadata.ObjectName, path));
					}

					scope.Bind(lastName.ToLower(), new CompositeKey(metadata.ObjectName, path));
				}
			}

			// Subqueries are resolved after this scope's bindings exist, because they look up
			// names and the root through Parent.
			using(var subqueries = scope.Subqueries.o()) {
				while(subqueries.MoveNext()) {
					ResolveObjects(subqueries.Current, dataMetadata);
				}
			}

			// Validation loads any object reached through column paths, so ResolveColumn later
			// finds every object it needs in objectCache.
			using(var columns = scope.SelectedColumns.o()) {
				while(columns.MoveNext()) {
					ValidateColumn(scope, columns.Current, dataMetadata);
				}
			}

			using(var functions = scope.Functions.o()) {
				while(functions.MoveNext()) {
					foreach(var argument in functions.Current.Arguments) {
						ValidateColumn(scope, argument, dataMetadata);
					}
				}
			}
		}

		/// <summary>
		/// Follows the same walk as QueryScope.ResolveColumn but loads missing objects into
		/// objectCache instead of failing. A lone "*" is skipped because it names no single field.
		/// </summary>
		private void ValidateColumn(QueryScope scope, ColumnReference reference, IDataMetadata dataMetadata) {
			if(reference.Parts.Length == 1 && reference.Parts[0].Equals("*")) {
				return;
			}

			ObjectMetadata metadata;
			if(reference.Parts.Length > 1) {
				var index = 0;
				var key = scope.Lookup(reference.Parts[0]);
				if(key == null) {
					key = scope.RootKey;
				} else {
					index++;
				}

				if(!objectCache.ContainsKey(key.Name.ToLower())) {
					metadata = LoadObjectMetadata(key.Name, dataMetadata);
					objectCache.Nv(key.Name.ToLower(), metadata);
				} else {
					metadata = objectCache.U(key.Name.ToLower());
				}

				while(index < reference.Parts.Length - 1) {
					var relationship = reference.Parts[index].ToLower();
					if(!metadata.Fields.ContainsKey(relationship)) {
                        throw new ApiException("Salesforce", "Could not find relationship named " + relationship + " in object " + key);
                    }

					var mapping = metadata.Fields.U(relationship);
					if(mapping.IsPrimary) {
						throw new ApiException("Salesforce", "Cannot use relationship " + relationship + " for nested field, is one-to-many");
					}

					var targetName = mapping.DisplayName.ToLower();
					if(!objectCache.ContainsKey(targetName)) {
						var loaded = LoadObjectMetadata(targetName, dataMetadata);
						objectCache.Nv(targetName.ToLower(), loaded);
						metadata = loaded;
					} else {
						metadata = objectCache.U(targetName.ToLower());
					}

					index++;
				}
			} else {
				metadata = objectCache.U(scope.GetRootObjectName().ToLower());
			}

			if(!metadata.Columns.ContainsKey(reference.LastPart().ToLower())) {
				throw new ApiException("Salesforce", "Could not find field named " + reference.LastPart() + " in object " + metadata.ObjectName);
			}
		}

		/// <summary>
		/// Appends this scope's outputs in SELECT order, with subquery outputs flattened in under
		/// the prefix RelationshipName plus "_". When the only item is a bare count function, a
		/// single int column named $count$ is returned instead.
		/// </summary>
		private void CollectOutputs(QueryScope scope, string prefix, ItemList<CountColumn> outputs) {
			if(scope.SelectItems.Ih() == 1 && scope.Functions.Ih() == 1 && scope.Functions.Bh(0).IsBareCount()) {
				outputs.Add(new CountColumn("$count$", "int", null));
				return;
			}

			// A GROUP BY, or any function that is not special, switches plain columns from
			// path-based names to alias or field names.
			var grouped = scope.HasGroupBy;
			if(!grouped) {
				using(var functions = scope.Functions.o()) {
					while(functions.MoveNext()) {
						grouped = functions.Current.IsNotSpecialFunction();
						if(grouped) {
							break;
						}
					}
				}
			}

			var metadata = objectCache.U(scope.GetRootObjectName().ToLower());
            prefix = StringUtil.Coalesce(prefix, "");
			using(var items = scope.SelectItems.o()) {
				while(items.MoveNext()) {
					var item = items.Current;
					if(item is FunctionColumn) {
						FunctionColumn function = (FunctionColumn)item;
						string name;
						if(StringUtil.IsNullOrEmpty(function.Alias)) {
							// An unaliased special function with arguments takes its first
							// argument's column name; any other unaliased function gets the next
							// exprN name.
							if(!function.IsNotSpecialFunction() && (function.Arguments.Length > 0)) {
								name = BuildColumn(scope, function.Arguments[0], prefix, grouped).Name;
							} else {
								name = prefix + "expr" + expressionCounter;
								expressionCounter++;
							}
						} else {
							name = prefix + function.Alias;
						}

						var type = function.GetResultType(scope, objectCache);
						outputs.Add(new CountColumn(name, type, null));
					} else if(item is ColumnReference) {
						ColumnReference reference = (ColumnReference)item;
						if(reference.Parts.Length == 1 && reference.Parts[0].Equals("*")) {
							// "*" is expanded only at the top level, into one output per root
							// column, typed through TypeMapper and carrying the column info.
							if(scope.Parent != null) {
								throw new ApiException("Salesforce", "Wildcard within subquery is not supported");
							}

							var columnKeys = StringUtil.QB<string, ColumnEntry>(metadata.Columns, true);
							foreach(var columnKey in columnKeys) {
								var entry = metadata.Columns.U(columnKey);
								var type = TypeMapper.b(entry.Info.GetDataType());
								outputs.Add(new CountColumn(prefix + entry.Name, type, entry.Info));
							}
						} else {
							outputs.Add(BuildColumn(scope, reference, prefix, grouped));
						}
					} else if(item is QueryScope) {
						QueryScope subquery = (QueryScope)item;
						CollectOutputs(subquery, prefix + subquery.RelationshipName + "_", outputs);
					}
				}
			}
		}

		/// <summary>
		/// Without grouping, the name comes from the walk path, so "Owner.Name" becomes the prefix
		/// plus the Owner key, "_" and the Name column. With grouping, it is the prefix plus the
		/// alias, or plus "Name" when there is no alias.
		/// </summary>
		private CountColumn BuildColumn(QueryScope scope, ColumnReference reference, string prefix, bool useAlias) {
			var path = new TextBuilder();
			var metadata = scope.ResolveColumn(reference, objectCache, path);
			var fieldName = reference.LastPart().ToLower();
			var entry = metadata.Columns.U(fieldName);
            var type = TypeMapper.b(entry.Info.GetDataType());
			if(!useAlias) {
				return new CountColumn(prefix + path.ToString(), type, entry.Info);
			} else {
				if(!StringUtil.IsNullOrEmpty(reference.Alias)) {
					return new CountColumn(prefix + reference.Alias, type, entry.Info);
				} else {
					return new CountColumn(prefix + reference.LastPart(), type, entry.Info);
				}
			}
		}

		/// <summary>
		/// Collects the dotted parts that follow name, then reads an optional alias when allowed. A
		/// _QueryAll suffix on a name that is not the root FROM object throws.
		/// </summary>
		private ColumnReference ParseColumnReference(EvdeFen.Sql.SqlTokenizer tokenizer, string name, bool allowAlias, bool isRoot) {
			var parts = new ItemList<string>();
			parts.Add(name);
			if(name.ToLower().EndsWith("_queryall") && !isRoot) {
				throw new ApiException("Salesforce", "_QueryAll suffix in SOQL can only be used on the root object");
			}

			while(Equals(tokenizer.LookaheadToken2().Kind, TokenKind.Dot)) {
				tokenizer.NextToken();
				var part = ReadName(tokenizer, "after dot");
				parts.Add(part);
			}

			if(!allowAlias) {
				return new ColumnReference(parts, null);
			} else {
				var alias = ReadAlias(tokenizer);
				return new ColumnReference(parts, alias);
			}
		}

		/// <summary>
		/// Called after the '(' is consumed; an immediate ')' gives no arguments, as in COUNT(). A
		/// nested convertTimezone or convertCurrency call is flattened, so
		/// MAX(convertTimezone(CreatedDate)) records CreatedDate as its only argument. Further
		/// arguments follow commas, and only the outer call reads an alias.
		/// </summary>
		private FunctionColumn ParseFunction(EvdeFen.Sql.SqlTokenizer tokenizer, string functionName, bool allowAlias) {
			var arguments = new ItemList<ColumnReference>();
			var closed = false;
			var token = tokenizer.NextToken();
			if(token.Kind == TokenKind.Close) {
				closed = true;
			} else if(IsName(token)) {
				if(token.Equals("convertTimezone") || token.Equals("convertCurrency")) {
					var open = tokenizer.NextToken();
					if (open.Kind != TokenKind.Open) {
						throw new ApiException("Salesforce", "Expected open parenthesis after call to " + token.Value);
					}

					var inner = ParseFunction(tokenizer, token.Value, false);
					foreach(ColumnReference argument in inner.Arguments) {
						arguments.Add(argument);
					}
				} else {
					arguments.Add(ParseColumnReference(tokenizer, token.Value, false, false));
				}
			} else {
				throw new ApiException("Salesforce", "Unexpected in function arguments: " + token.Value);
			}

			while(!tokenizer.EOF() && !closed) {
				token = tokenizer.NextToken();
				if(token.Kind == TokenKind.Close) {
					closed = true;
				} else if(token.Equals(",")) {
					var name = ReadName(tokenizer, "after function comma");
					arguments.Add(ParseColumnReference(tokenizer, name, false, false));
				} else {
					throw new ApiException("Salesforce", "Unexpected in function arguments: " + token.Value);
				}
			}

			if(!closed) {
				throw new ApiException("Salesforce", "Could not find end of subquery, unbalanced parentheses");
			}

			string alias;
			if (allowAlias) {
				alias = ReadAlias(tokenizer);
			} else {
				alias = null;
			}

			var function = new FunctionColumn(functionName, arguments, alias);
			return function;
		}

		/// <summary>
		/// Consumes exactly one identifier or keyword token; end of input or any other token kind
		/// throws with the given context.
		/// </summary>
		private string ReadName(EvdeFen.Sql.SqlTokenizer tokenizer, string context) {
			if(tokenizer.EOF()) {
				throw new ApiException("Salesforce", "Expected name " + context);
			}

			var token = tokenizer.NextToken();
			if (!IsName(token)) {
				throw new ApiException("Salesforce", "Expected name " + context);
			}

			var name = token.Value;
			return name;
		}

		/// <summary>
		/// Peeks first and consumes the token only when it qualifies as an alias, so a following
		/// clause keyword stays in the stream.
		/// </summary>
		private string ReadAlias(EvdeFen.Sql.SqlTokenizer tokenizer) {
			var token = tokenizer.LookaheadToken2();
			if(this.IsAlias(token)) {
                tokenizer.NextToken();
				return token.Value;
			} else {
				return null;
			}
		}

		/// <summary>
		/// Only an unquoted identifier counts as an alias, and only when the ReservedWords check
		/// returns -1, so in "FROM Account WHERE" the token WHERE is not taken as an alias.
		/// </summary>
		private bool IsAlias(EvdeFen.Sql.SqlToken token) {
			if(!(token.Kind == TokenKind.Identifier)) {
				return false;
			}

			if(token.WasQuoted) {
				return false;
			}

			if(token.Equals(",")) {
				return false;
			}

			return StringUtil.Qa(ReservedWords, token.Value) == -1;
		}

		/// <summary>
		/// Keywords are accepted as names so that object and field names which the tokenizer marks
		/// as keywords still parse.
		/// </summary>
		private bool IsName(EvdeFen.Sql.SqlToken token) {
			if(!(token.Kind == TokenKind.Identifier || token.Kind == TokenKind.Keyword)) {
				return false;
			}

			if (token.Equals(",")) {
				return false;
			}

			return true;
		}

		/// <summary>
		/// Wraps the value in single quotes and backslash-escapes control characters, quotes and
		/// backslashes, so O'Brien is written as 'O\'Brien'.
		/// </summary>
		private void AppendStringLiteral(string value, TextBuilder builder) {
			builder.du("'");
			for(var i = 0; i < value.Length; i++) {
				var ch = value[i];
				if (ch == '\n') {
					builder.du("\\n");
				} else if (ch == '\r') {
					builder.du("\\r");
				} else if (ch == '\t') {
					builder.du("\\t");
				} else if (ch == '\a') {
					builder.du("\\b");
				} else if (ch == '\f') {
					builder.du("\\f");
				} else if (ch == '\'') {
					builder.du("\\'");
				} else if (ch == '"') {
					builder.du("\\\"");
				} else if (ch == '\\') {
					builder.du("\\\\");
				} else {
					builder.du(ch);
				}
			}

			builder.du("'");
		}

		/// <summary>
		/// Builds one object's metadata from the column metadata returned for that name. The object
		/// name comes from the first column. Paired child relationship lists become one-to-many
		/// entries in Fields. Each non-pseudo column is stored under its lowercased internal name,
		/// and any column with both referenceto and relationshipname also adds a lookup entry in
		/// Fields.
		/// </summary>
		private ObjectMetadata LoadObjectMetadata(string name, IDataMetadata dataMetadata) {
			var objectName = name;

			var columns = dataMetadata.GetColumnMetadata(null, null, name);
			if(columns.Length > 0) {
				objectName = columns[0].GetExtraInfo("objectname");
			}

			var metadata = new ObjectMetadata(objectName);
			var relationshipNames = StringUtil.Yi(columns[0].GetExtraInfo("relationshipnames"), false, ",");
			var childTables = StringUtil.Yi(columns[0].GetExtraInfo("childtables"), false, ",");
			if(relationshipNames != null && childTables != null) {
				for(int i = 0; i < relationshipNames.Length; i++) {
					var relationshipName = relationshipNames[i];
					// The two comma lists are paired by position, and an entry with an empty
					// relationship name or child table is skipped.
					var childTable = childTables[i];
					if(StringUtil.IsNullOrEmpty(relationshipName) || StringUtil.IsNullOrEmpty(childTable)) {
                        continue;
                    }

					metadata.Fields.Nv(relationshipName.ToLower(), new FieldMapping(relationshipName, childTable, false, true));
				}
			}

			foreach(ColumnInfo column in columns) {
				var isPseudoColumn = StringUtil.GetBoolean(column.GetExtraInfo("IsPseudoColumn"), false);
                if(isPseudoColumn) {
                    continue;
                }

                var internalName = column.GetExtraInfo("internal");
                metadata.Columns.Nv(internalName.ToLower(), new ColumnEntry(internalName, column));

				var referenceTo = column.GetExtraInfo("referenceto");
				var relationshipName = column.GetExtraInfo("relationshipname");
				var namePointing = StringUtil.GetBoolean(column.GetExtraInfo("namepointing"), false);
				if(!(StringUtil.IsNullOrEmpty(referenceTo) || StringUtil.IsNullOrEmpty(relationshipName))) {
					metadata.Fields.Nv(relationshipName.ToLower(), new FieldMapping(relationshipName, referenceTo, namePointing, false));
				}
			}

			return metadata;
		}

		/// <summary>
		/// The words an alias may not be, so clause keywords after a name are never read as
		/// aliases.
		/// </summary>
		private static string[] ReservedWords = new string[] {"AND", "ASC", "DESC", "EXCLUDES", "FIRST", "FROM", "GROUP", "HAVING", "IN", "INCLUDES", "LAST", "LIKE", "LIMIT", "NOT", "NULL", "NULLS", "OR", "SELECT", "WHERE", "WITH"};
	}
}
