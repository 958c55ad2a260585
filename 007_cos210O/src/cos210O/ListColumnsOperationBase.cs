using System;
using System.Globalization;
using System.Xml;
using cos210O;

namespace cos210O {
	/// <summary>
	/// Base of the column listings: m reads the service metadata ($metadata beside the request
	/// URL) into schemas, entity types and entity sets, Rj walks them, w turns the properties of
	/// one entity type into columns of a table and tw pushes each column as a row (ColumnName,
	/// TableName, DataType, ColumnSize, IsKey, IsNullable, IsReadOnly, IsAutoIncrement,
	/// Description, the service name and type, other:internalkey for the entity's own keys, and
	/// the extra values of the column).
	/// </summary>
	internal class ListColumnsOperationBase : TableOperationBase {
		/// <summary>The columns of the table being listed.</summary>
		public gBj<MetadataColumn> dbc = new gBj<MetadataColumn>();

		/// <summary>Reads the service metadata and lists the columns.</summary>
		public void m(OperationContext context) {
			string url = cze.Fj("url") ?? "";
			cze.RF("url", url + (url.EndsWith("/") ? "" : "/") + "$metadata");
			cze.RF("method", "GET");
			ServiceMetadata metadata = Read(context);
			Rj(metadata, context);
		}

		private ServiceMetadata Read(OperationContext context) {
			OperationItem request = context.FR();
			Bc.CopyAttributes(cze, request, false);
			EvdeFen.Http.HttpSettings settings = new EvdeFen.Http.HttpSettings(request);
			settings.JN("application/xml");
			string token = request.Fj("token");
			if (!Bc.EE(token)) {
				settings.y("Bearer " + token);
			}
			MetadataReader reader = new MetadataReader();
			EvdeFen.Http.HttpRequestClient http = new EvdeFen.Http.HttpRequestClient(settings);
			http.E(reader);
			try {
				http.U("GET");
			} finally {
				http.J();
			}
			string text = reader.Text();
			XmlDocument document = new XmlDocument();
			document.LoadXml(text);
			ServiceMetadata metadata = new ServiceMetadata();
			foreach (XmlElement schemaElement in document.GetElementsByTagName("Schema")) {
				ServiceSchema schema = new ServiceSchema();
				schema.E = schemaElement.GetAttribute("Namespace");
				metadata.I.Add(schema);
				foreach (XmlElement typeElement in schemaElement.GetElementsByTagName("EntityType")) {
					EntitySetInfo type = new EntitySetInfo();
					type.H = typeElement.GetAttribute("Name");
					type.P.C = typeElement.GetAttribute("BaseType");
					foreach (XmlElement key in typeElement.GetElementsByTagName("PropertyRef")) {
						type.P.u.Add(key.GetAttribute("Name"));
					}
					foreach (XmlElement property in typeElement.GetElementsByTagName("Property")) {
						MetadataColumn column = new MetadataColumn();
						column.f = property.GetAttribute("Name");
						column.L = column.f;
						column.E = property.GetAttribute("Type");
						column.H = !"false".Equals(property.GetAttribute("Nullable"), StringComparison.OrdinalIgnoreCase);
						column.R = type.P.u.Contains(column.f);
						column.Y = type.H;
						int size;
						column.O = int.TryParse(property.GetAttribute("MaxLength"), NumberStyles.Integer, CultureInfo.InvariantCulture, out size) ? size : 0;
						type.P.P.T(column.f, column);
					}
					schema.des.T(schema.E + "." + type.H, type);
				}
			}
			foreach (ServiceSchema schema in metadata.I) {
				foreach (XmlElement schemaElement in document.GetElementsByTagName("Schema")) {
					if (schemaElement.GetAttribute("Namespace") != schema.E) {
						continue;
					}
					foreach (XmlElement setElement in schemaElement.GetElementsByTagName("EntitySet")) {
						EntitySetInfo set = new EntitySetInfo();
						set.H = setElement.GetAttribute("Name");
						EntitySetInfo type = FindType(metadata, setElement.GetAttribute("EntityType"));
						if (type != null) {
							set.P = type.P;
						}
						schema.T.Add(set);
					}
				}
			}
			return metadata;
		}

		private static EntitySetInfo FindType(ServiceMetadata metadata, string fullName) {
			foreach (ServiceSchema schema in metadata.I) {
				EntitySetInfo type = schema.des.n(fullName);
				if (type != null) {
					return type;
				}
			}
			return null;
		}

		/// <summary>Lists the columns of every entity set the service has.</summary>
		protected internal virtual void Rj(ServiceMetadata metadata, OperationContext context) {
			foreach (ServiceSchema schema in metadata.I) {
				foreach (EntitySetInfo set in schema.T) {
					w(metadata, context, set.H, set.P, schema, set, set.P.u);
				}
			}
		}

		/// <summary>Turns the properties of the entity type (and of its base types) into the columns of the table.</summary>
		public void w(ServiceMetadata metadata, OperationContext context, string tableName, EntityTypeInfo type, ServiceSchema schema, EntitySetInfo set, gBj<string> keys) {
			EntityTypeInfo current = type;
			int depth = 0;
			while (current != null && depth++ < 10) {
				foreach (MetadataColumn property in current.P.Values) {
					MetadataColumn column = new MetadataColumn();
					column.f = property.f;
					column.L = property.L;
					column.E = property.E;
					column.H = property.H;
					column.O = property.O;
					column.Y = property.Y;
					column.A = tableName;
					column.V = schema.E;
					column.R = keys != null && keys.Contains(property.f);
					dbc.Add(column);
					tw(column);
				}
				EntitySetInfo baseType = string.IsNullOrEmpty(current.C) ? null : FindType(metadata, current.C);
				current = baseType == null ? null : baseType.P;
			}
		}

		/// <summary>Pushes the column as a row.</summary>
		protected internal virtual void tw(MetadataColumn column) {
			I.Pw("ColumnName", column.f);
			I.Pw("TableName", column.A);
			I.Pw("DataType", column.E);
			I.Pw("ColumnSize", column.O.ToString(CultureInfo.InvariantCulture));
			I.Pw("IsKey", column.R ? "true" : "false");
			I.Pw("IsNullable", column.H ? "true" : "false");
			I.Pw("IsReadOnly", column.S ? "true" : "false");
			// The service's own keys (not those the listing marks with m) are assigned by the site on insert.
			I.Pw("IsAutoIncrement", column.R && !column.m ? "true" : "false");
			I.Pw("Description", column.o);
			I.Pw("other:internalname", column.L);
			I.Pw("other:internaldatatype", column.E);
			// The keys of the entity type itself (not the keys of its parent) address one entity.
			if (column.R && (column.W == null || !column.W.ContainsKey("other:parentkeys"))) {
				I.Pw("other:internalkey", "true");
			}
			I.FO();
		}

		/// <summary>Lists a table under the name of another (compile-only: the listings here run with q off).</summary>
		public void c(string tableName, string realName, string schemaName) {
		}

		/// <summary>Collects the text of the metadata response.</summary>
		private sealed class MetadataReader : EvdeFen.Http.IResponseBodyReceiver {
			private readonly System.IO.MemoryStream body = new System.IO.MemoryStream();

			public void g(int kind, long position, int count, byte[] data) {
				if (kind == 1) {
					body.Write(data, 0, count);
				}
			}

			public string Text() {
				return System.Text.Encoding.UTF8.GetString(body.ToArray());
			}
		}
	}
}
