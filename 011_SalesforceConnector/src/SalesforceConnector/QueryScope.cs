/*
 * Holds one parsed SOQL SELECT level: its FROM references, selected columns, aggregate functions,
 * nested subqueries and a table of bound names. SoqlParser builds these objects, links each
 * subquery back through Parent, then fills Bindings through Bind while resolving objects. The
 * first binding becomes RootKey. Lookup and ResolveColumn later read that table to walk dotted
 * references through the cached ObjectMetadata relationships.
 */
using System;

namespace SalesforceConnector {
    class QueryScope {
        /// <summary>
        /// Stays null until the first Bind call, so GetRootObjectName and ResolveColumn depend on
        /// object resolution having run first.
        /// </summary>
        public CompositeKey RootKey = null;
        /// <summary>
        /// Set by SoqlParser only for subqueries, and used as the prefix of their output column
        /// names.
        /// </summary>
        public string RelationshipName;
        public QueryScope Parent = null;
        public ItemList<ColumnReference> From = new ItemList<ColumnReference>();
        public ItemList<ColumnReference> SelectedColumns = new ItemList<ColumnReference>();
        public ItemList<FunctionColumn> Functions = new ItemList<FunctionColumn>();
        public ItemList<QueryScope> Subqueries = new ItemList<QueryScope>();
        public bool HasGroupBy = false;
        /// <summary>
        /// Keeps the original SELECT order and mixes ColumnReference, FunctionColumn and QueryScope
        /// items; the three typed lists above hold the same items grouped by kind.
        /// </summary>
        public ItemList<Object> SelectItems = new ItemList<Object>();
        /// <summary>
        /// Keys are stored lowercased, so name lookups ignore case.
        /// </summary>
        public NameDictionary<string, CompositeKey> Bindings = new NameDictionary<string, CompositeKey>();

        public string GetRootObjectName() {
            if (RootKey == null) {
                return null;
            }

            return RootKey.Name;
        }

        /// <summary>
        /// Whichever key is bound first becomes RootKey, even when the name is an alias. A second
        /// name that differs only in case, such as "account" after "Account", throws.
        /// </summary>
        public void Bind(string name, CompositeKey key) {
            var lowered = name.ToLower();
            if (RootKey == null) {
                RootKey = key;
            }

            if (Bindings.ContainsKey(lowered)) {
                throw new ApiException("Salesforce", "Name " + name + " conflicts with existing binding");
            }

            Bindings.Nv(name.ToLower(), key);
        }

        /// <summary>
        /// Returns null for an unknown name rather than throwing, so callers can fall back to
        /// RootKey.
        /// </summary>
        public CompositeKey Lookup(string name) {
            if(Bindings.ContainsKey(name.ToLower())) {
                return Bindings.U(name.ToLower());
            } else {
                return null;
            }
        }

        /// <summary>
        /// Expects every object on the walk to be in cache already, because a missing one throws
        /// here instead of loading. A single-part reference is read from the root object. Otherwise
        /// a bound first part is consumed as the start, and anything else is taken as a
        /// relationship of the root. Every middle part must be a lookup relationship. For
        /// "o.Owner.Name" with o bound, path receives o's Key, "_", the Owner mapping Key, "_",
        /// then the Name column's Name.
        /// </summary>
        public ObjectMetadata ResolveColumn(ColumnReference reference, NameDictionary<string, ObjectMetadata> cache, TextBuilder path) {
            ObjectMetadata metadata;
            if (reference.Parts.Length == 1) {
                metadata = cache.U(RootKey.Name.ToLower());
            } else {
                var index = 0;
                var key = Lookup(reference.Parts[0]);
                if (key == null) {
                    key = RootKey;
                } else {
                    index++;
                }

                // Only a key carrying a Key value adds a leading segment to the path.
                if (key.Key != null && path != null) {
                    path.du(key.Key).du("_");
                }

                metadata = cache.U(key.Name.ToLower());
                while (index < reference.Parts.Length - 1) {
                    var relationship = reference.Parts[index].ToLower();
                    if (!metadata.Fields.ContainsKey(relationship)) {
                        throw new ApiException("Salesforce", "Could not find relationship named " + relationship + " in object " + key);
                    }

                    var mapping = metadata.Fields.U(relationship);
                    // IsPrimary marks a one-to-many child relationship, which cannot be stepped
                    // through inside a dotted field.
                    if (mapping.IsPrimary) {
                        throw new ApiException("Salesforce", "Cannot use relationship " + relationship + " for nested field, is one-to-many");
                    }

                    var targetName = mapping.DisplayName.ToLower();
                    if (!cache.ContainsKey(targetName)) {
                        throw new ApiException("Salesforce", "Could not find metadata for object " + mapping.Key);
                    }

                    if (path != null) {
                        path.du(mapping.Key).du("_");
                    }

                    metadata = cache.U(targetName);
                    index++;
                }
            }

            // The last part must name a column of the object reached by the walk, compared in
            // lowercase.
            if (!metadata.Columns.ContainsKey(reference.LastPart().ToLower())) {
                throw new ApiException("Salesforce", "Could not find field " + reference.LastPart() + " in object " + metadata.ObjectName);
            }

            if (path != null) {
                path.du(metadata.Columns.U(reference.LastPart().ToLower()).Name);
            }

            return metadata;
        }

        /// <summary>
        /// Renders only the SELECT list, with subqueries in parentheses, and the FROM list; other
        /// clauses are not held by this object.
        /// </summary>
        public override string ToString() {
            var builder = new TextBuilder();
            var first = true;
            builder.du("SELECT ");
            using (var items = SelectItems.o()) {
                while (items.MoveNext()) {
                    var item = items.Current;
                    if (!first) {
                        builder.du(", ");
                    }

                    first = false;
                    if (item is QueryScope) {
                        builder.du("(").du(item.ToString()).du(")");
                    } else {
                        builder.du(item.ToString());
                    }
                }
            }

            var firstFrom = true;
            builder.du(" FROM ");
            using (var fromItems = From.o()) {
                while (fromItems.MoveNext()) {
                    if (!firstFrom) {
                        builder.du(", ");
                    }

                    firstFrom = false;
                    builder.du(fromItems.Current.ToString());
                }
            }

            return builder.ToString();
        }
    }
}
