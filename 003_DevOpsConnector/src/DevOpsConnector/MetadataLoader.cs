using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	internal class MetadataLoader {
		internal dynamic A(params object[] args) { throw new NotImplementedException("MetadataLoader.A"); }
		internal dynamic I(params object[] args) { throw new NotImplementedException("MetadataLoader.I"); }
		internal dynamic L(params object[] args) { throw new NotImplementedException("MetadataLoader.L"); }
		internal dynamic Q(params object[] args) { throw new NotImplementedException("MetadataLoader.Q"); }
		internal dynamic S(params object[] args) { throw new NotImplementedException("MetadataLoader.S"); }
		internal dynamic y { get; set; }
		internal MetadataLoader(params object[] args) { }

		/// <summary>
		/// Set only at the end of Execute. It stays null until one Execute completes and keeps its
		/// old value when the fetch or the parse throws.
		/// </summary>
		private MetadataSchema schema;

		/// <summary>
		/// The $metadata document the operation read last.
		/// </summary>
		internal MetadataSchema R() { return schema; }

		/// <summary>
		/// Reads the service's $metadata document (the input row's url, with /$metadata added when
		/// it does not end so), signed with the row's credentials: its schemas, their entity types
		/// (properties, keys, navigation properties) and their container's entity sets and singletons.
		/// </summary>
		public void Execute(IRequestContext context) {
			DataRow2 input = context.DU();
			// A row without a url gives "", which the next line turns into "/$metadata".
			string url = input.Dz("url") ?? "";
			// Trailing slashes go first so no "//" appears: ".../odata/" becomes
			// ".../odata/$metadata". The check ignores case, so a url ending in "$METADATA" is
			// left as it is.
			if (!url.EndsWith("$metadata", StringComparison.OrdinalIgnoreCase)) url = url.TrimEnd('/') + "/$metadata";
			HttpRequest request = new HttpRequest(input);
			request.Gh(url);
			// Parse reads only XML, and XDocument.Parse throws on any other reply body.
			request.G("Accept", "application/xml");
			byte[] content = new HttpExecutor().n(new HttpBody(request), "GET");
			// The body is always decoded as UTF-8, whatever charset the reply names. The field is
			// assigned only once Parse has returned.
			schema = Parse(System.Text.Encoding.UTF8.GetString(content));
		}

		internal static MetadataSchema Parse(string text) {
			// Malformed text throws an XmlException here, and nothing in this method catches it.
			System.Xml.Linq.XDocument document = System.Xml.Linq.XDocument.Parse(text);
			MetadataSchema result = new MetadataSchema();
			// The root's Version is parsed as a number and truncated: "4.0" and "4.01" both give
			// 4. A missing attribute leaves j unset, and a non-numeric one throws a
			// FormatException.
			string version = (string)document.Root.Attribute("Version");
			if (!StringUtil.QL(version)) result.j = (int)double.Parse(version, System.Globalization.CultureInfo.InvariantCulture);
			// Keys are "Namespace.Name" compared without case, so a set typed "ns.order" finds
			// "NS.Order". A later type with the same full name replaces the earlier one.
			var types = new System.Collections.Generic.Dictionary<string, EntityTypeEntry>(StringComparer.OrdinalIgnoreCase);
			// Sets are bound only after the whole document is read, because a set's type may be
			// declared in a later schema.
			var sets = new System.Collections.Generic.List<System.Tuple<SchemaGroup, TableEntry, string>>();
			// Schema elements are found at any depth and matched by local name only, so any CSDL
			// XML namespace is accepted.
			foreach (System.Xml.Linq.XElement element in document.Descendants()) {
				if (element.Name.LocalName != "Schema") continue;
				SchemaGroup group = new SchemaGroup { Namespace = (string)element.Attribute("Namespace") };
				result.dfy.Add(group);
				foreach (System.Xml.Linq.XElement child in element.Elements()) {
					if (child.Name.LocalName == "EntityType") {
						EntityTypeEntry entity = new EntityTypeEntry { h = (string)child.Attribute("Name") };
						var keys = new System.Collections.Generic.HashSet<string>();
						// Key names come from PropertyRef elements anywhere under the entity type;
						// a property counts as a key only if its exact name is listed there.
						foreach (System.Xml.Linq.XElement key in child.Descendants()) {
							if (key.Name.LocalName == "PropertyRef") keys.Add((string)key.Attribute("Name"));
						}
						foreach (System.Xml.Linq.XElement property in child.Elements()) {
							string name = (string)property.Attribute("Name");
							// A property without a Type gets "", so it maps to code 16 and is
							// never a collection.
							string type = (string)property.Attribute("Type") ?? "";
							if (property.Name.LocalName == "Property") {
								entity.Properties.Add(new ColumnMapping { j = name, W = type, U = TypeCode(type), E = keys.Contains(name) });
							} else if (property.Name.LocalName == "NavigationProperty") {
								// m is true for collection-valued navigation such as
								// "Collection(NS.Order)". The prefix check is case-sensitive.
								entity.k.Add(new NavigationEntry { t = name, m = type.StartsWith("Collection(", StringComparison.Ordinal) });
							}
						}
						group.Entities.Add(entity);
						// A schema without a Namespace files its types under "." + name, for
						// example ".Order".
						types[group.Namespace + "." + entity.h] = entity;
					} else if (child.Name.LocalName == "EntityContainer") {
						foreach (System.Xml.Linq.XElement set in child.Elements()) {
							// A Singleton names its type in Type and an EntitySet in EntityType.
							// Other container children are skipped.
							bool single = set.Name.LocalName == "Singleton";
							if (!single && set.Name.LocalName != "EntitySet") continue;
							TableEntry table = new TableEntry { Q = (string)set.Attribute("Name"), H = single };
							group.P.Add(table);
							// The type name is null when that attribute is missing, and such a set
							// stays unbound below.
							sets.Add(System.Tuple.Create(group, table, (string)set.Attribute(single ? "Type" : "EntityType")));
						}
					}
				}
			}
			// The entity type of a set may sit in another schema of the document.
			foreach (var set in sets) {
				EntityTypeEntry entity;
				// A type name that matches no entity type leaves T as it was.
				if (set.Item3 != null && types.TryGetValue(set.Item3, out entity)) set.Item2.T = entity;
			}
			return result;
		}

		/// <summary>
		/// The engine's type number of an Edm type (text for the ones it has no number for).
		/// </summary>
		internal static int TypeCode(string edmType) {
			// Matching is exact and case-sensitive, so "edm.int32" or "Collection(Edm.Int32)"
			// falls to the default.
			switch (edmType) {
				case "Edm.Binary": return 1;
				case "Edm.Byte": case "Edm.SByte": return 2;
				case "Edm.Boolean": return 3;
				case "Edm.Date": return 5;
				case "Edm.DateTime": case "Edm.DateTimeOffset": return 6;
				case "Edm.Decimal": return 7;
				case "Edm.Double": return 8;
				case "Edm.Guid": return 9;
				case "Edm.Int16": return 10;
				case "Edm.Int32": return 11;
				case "Edm.Int64": return 12;
				case "Edm.Single": return 15;
				// Time-of-day and duration share one code.
				case "Edm.TimeOfDay": case "Edm.Duration": return 17;
				// Edm.String and every type not listed above are read as text.
				default: return 16;
			}
		}
		internal dynamic X(int a0) { throw new NotImplementedException("MetadataLoader.X"); }
		internal dynamic c(CacheKind a0, string a1, string a2, string a3) { throw new NotImplementedException("MetadataLoader.c"); }
	}
}
