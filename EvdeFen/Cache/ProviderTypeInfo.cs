using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Reflection;
using EvdeFen.Sql;

namespace EvdeFen.Cache
{
    /// <summary>
    /// The ADO.NET provider behind a cache database, found by its name (an invariant name such
    /// as "Npgsql" or "System.Data.SqlClient", an assembly name, or a connection type's full
    /// name), with the SQL form that database takes: its quoting (Qr), dialect (dN), its merge
    /// statement (v) and the server version that first takes it (Qw). PostgreSQL merges by
    /// INSERT ... ON CONFLICT, MySQL and MariaDB by INSERT ... ON DUPLICATE KEY UPDATE.
    /// </summary>
    public class ProviderTypeInfo
    {
        private readonly string providerName;
        private string[] alternateNames = new string[0];
        private DbProviderFactory factory;

        protected ProviderTypeInfo(string providerName)
        {
            this.providerName = providerName ?? "";
        }

        public static ProviderTypeInfo E(string providerName)
        {
            return new ProviderTypeInfo(providerName);
        }

        /// <summary>The provider's invariant name.</summary>
        public string D()
        {
            return GetProviderName();
        }

        public virtual string GetProviderName()
        {
            return providerName;
        }

        /// <summary>
        /// Other provider names to try, in order, when the provider's own name finds nothing.
        /// </summary>
        public void P(string[] names)
        {
            alternateNames = names ?? new string[0];
        }

        /// <summary>A new, closed connection to the database the connection string names.</summary>
        public virtual DbConnection L(string connectionString)
        {
            DbConnection connection = GetFactory().CreateConnection();
            connection.ConnectionString = connectionString;
            return connection;
        }

        public Dialect dN()
        {
            return GetSqlDialect();
        }

        public virtual Dialect GetSqlDialect()
        {
            Dialect dialect = new Dialect();
            dialect.SetRebuildOptions(Qr());
            return dialect;
        }

        /// <summary>Quoting, parameter marker and paging of the provider's SQL.</summary>
        public RebuildOptions Qr()
        {
            return GetRebuildOptions();
        }

        public virtual RebuildOptions GetRebuildOptions()
        {
            return (IsPostgreSql() ? RebuildOptions.PostgreSQL : IsMySql() ? RebuildOptions.MySQL : RebuildOptions.SQL).Clone();
        }

        /// <summary>The statement text the provider is sent for a parsed statement.</summary>
        public virtual string Qe(SqlParser parser)
        {
            SqlBuilder builder = SqlBuilder.CreateBuilder(dN());
            builder.SetBuildOptions(Qr());
            builder.SetStatement(parser.GetStatement());
            return builder.Build();
        }

        /// <summary>
        /// The oldest server version (major.minor) that takes the statement v builds; null when
        /// the provider has no such statement.
        /// </summary>
        public virtual string Qw()
        {
            return IsPostgreSql() ? "9.5" : IsMySql() ? "4.1" : null;
        }

        /// <summary>
        /// One statement that copies the source table's rows into the target, updating the rows
        /// whose key columns (positions in columns) match; null when the provider has none.
        /// </summary>
        public virtual string v(string target, string source, DevOpsConnector.ItemList<string> columns, int[] keyIndexes)
        {
            if (!IsPostgreSql() && !IsMySql())
                return null;
            RebuildOptions quoting = Qr();
            List<string> names = new List<string>();
            for (int i = 0; i < columns.GetCount(); i++)
                names.Add(quoting.QuoteIdentifierWithDot(columns.ItemAt(i)));
            string list = string.Join(", ", names);
            System.Text.StringBuilder text = new System.Text.StringBuilder("INSERT INTO ").Append(target).Append(" (").Append(list)
                .Append(") SELECT ").Append(list).Append(" FROM ").Append(source);
            if (keyIndexes.Length == 0)
                return text.ToString();
            List<string> keys = new List<string>();
            foreach (int index in keyIndexes)
                keys.Add(names[index]);
            List<string> updates = new List<string>();
            for (int i = 0; i < names.Count; i++)
            {
                if (Array.IndexOf(keyIndexes, i) < 0)
                    updates.Add(names[i] + (IsMySql() ? " = VALUES(" + names[i] + ")" : " = EXCLUDED." + names[i]));
            }
            if (IsMySql())
            {
                // MySQL and MariaDB: the key that matches makes the row an update.
                if (updates.Count == 0)
                    updates.Add(names[keyIndexes[0]] + " = " + names[keyIndexes[0]]);
                return text.Append(" ON DUPLICATE KEY UPDATE ").Append(string.Join(", ", updates)).ToString();
            }
            text.Append(" ON CONFLICT (").Append(string.Join(", ", keys)).Append(")");
            text.Append(updates.Count == 0 ? " DO NOTHING" : " DO UPDATE SET " + string.Join(", ", updates));
            return text.ToString();
        }

        private bool IsMySql()
        {
            string name = (GetProviderName() ?? "").ToLowerInvariant();
            return name.Contains("mysql") || name.Contains("maria");
        }

        private bool IsPostgreSql()
        {
            string name = (GetProviderName() ?? "").ToLowerInvariant();
            return name.Contains("npgsql") || name.Contains("postgres");
        }

        private DbProviderFactory GetFactory()
        {
            if (factory != null)
                return factory;
            List<string> names = new List<string>();
            names.Add(GetProviderName());
            names.AddRange(alternateNames);
            foreach (string name in names)
            {
                factory = FindFactory(name);
                if (factory != null)
                    return factory;
            }
            throw new DataAccessException("ProviderTypeInfo", "The ADO.NET provider '" + GetProviderName() + "' was not found.");
        }

        /// <summary>
        /// The registered factory of the invariant name; else the factory (its static Instance)
        /// in the assembly of that name, or in the assembly holding the connection type of that
        /// name.
        /// </summary>
        private static DbProviderFactory FindFactory(string name)
        {
            if (string.IsNullOrEmpty(name))
                return null;
            try
            {
                return DbProviderFactories.GetFactory(name);
            }
            catch (ArgumentException)
            {
            }
            Assembly assembly = LoadAssembly(name);
            if (assembly == null)
            {
                int dot = name.LastIndexOf('.');
                while (assembly == null && dot > 0)
                {
                    assembly = LoadAssembly(name.Substring(0, dot));
                    dot = name.LastIndexOf('.', dot - 1);
                }
            }
            if (assembly == null)
                return null;
            foreach (Type type in assembly.GetExportedTypes())
            {
                if (!typeof(DbProviderFactory).IsAssignableFrom(type) || type.IsAbstract)
                    continue;
                FieldInfo instance = type.GetField("Instance", BindingFlags.Public | BindingFlags.Static);
                if (instance != null)
                    return (DbProviderFactory)instance.GetValue(null);
            }
            return null;
        }

        private static Assembly LoadAssembly(string name)
        {
            foreach (Assembly loaded in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (string.Equals(loaded.GetName().Name, name, StringComparison.OrdinalIgnoreCase))
                    return loaded;
            }
            try
            {
                return Assembly.Load(name);
            }
            catch (System.IO.IOException)
            {
                return null;
            }
            catch (BadImageFormatException)
            {
                return null;
            }
        }
    }
}
