/*
 * Wraps an InMemoryMetadataStore and keeps its own per-table cache of column arrays, so repeated
 * xt lookups for the same catalog, schema and table need not go back to the store. Most other
 * calls are passed on to the inner object, some only when it is a MetaCache or MetadataStore.
 * Column entries enter the local cache in two ways: when xt misses and fetches from inner, or when
 * xz is given a table and its columns. Both paths build the key with MetadataCache.BuildCacheKey,
 * so they address the same entry. sl empties the local cache and then forwards, and every access
 * to columnCache happens while syncRoot is held.
 */
using System;

namespace DevOpsConnector
{
    internal sealed class CachingMetaCache : MetaCache
    {
        /// <summary>
        /// Every request this class does not answer itself goes to this object; its runtime type is
        /// also tested, and several overrides forward only when it is a MetaCache.
        /// </summary>
        private InMemoryMetadataStore inner;
        /// <summary>
        /// Lock object for columnCache; Vs and Vg also return this same object when inner is not of
        /// the type they test for.
        /// </summary>
        private object syncRoot = new object();
        /// <summary>
        /// Column arrays keyed by the string from MetadataCache.BuildCacheKey(catalog, schema,
        /// table).
        /// </summary>
        private CacheDictionary<string, EvdeFen.Sql.ColumnInfo[]> columnCache;

        public CachingMetaCache(InMemoryMetadataStore source, DataConnection connection)
            : base(connection)
        {
            inner = source;
            columnCache = new CacheDictionary<string, EvdeFen.Sql.ColumnInfo[]>();
        }

        public override void sN()
        {
            ((MetaCache)inner).sN();
        }

        public override void sl()
        {
            // Clearing and forwarding happen under one lock, so an xt call on another thread waits
            // until both finish and cannot refill columnCache from inner before inner's own sl has
            // run.
            lock (syncRoot)
            {
                columnCache.Clear();
                if (inner is MetaCache)
                {
                    ((MetaCache)inner).sl();
                }
            }
        }

        public override void Y(string catalog, string schema, string table, string first, string second)
        {
            if (inner is MetaCache)
            {
                ((MetaCache)inner).Y(catalog, schema, table, first, second);
            }
        }

        public override void sU()
        {
            if (inner is MetaCache)
            {
                ((MetaCache)inner).sU();
            }
        }

        public override EvdeFen.Sql.CatalogInfo[] sD()
        {
            return inner.sD();
        }

        public override EvdeFen.Sql.SchemaInfo[] Hj(string catalog)
        {
            return inner.Hj(catalog);
        }

        public override EvdeFen.Sql.TableInfo[] m(string catalog, string schema, string table, string[] types)
        {
            return inner.m(catalog, schema, table, types);
        }

        public override EvdeFen.Sql.SpInfo[] Vz(string catalog, string schema, string procedure)
        {
            return inner.Vz(catalog, schema, procedure);
        }

        public override EvdeFen.Sql.ColumnInfo[] xt(string catalog, string schema, string table)
        {
            EvdeFen.Sql.ColumnInfo[] c = null;
            lock (syncRoot)
            {
                c = LookupColumns(catalog, schema, table);
                // A missing entry and a cached empty array both count as a miss, so a table whose
                // columns come back empty is fetched from inner on every call. Example: the first
                // xt("db","dbo","t") misses, calls inner.xt and stores the array; a second call
                // with the same names returns the stored array if it is non-empty.
                if (c == null || c.Length == 0)
                {
                    c = inner.xt(catalog, schema, table);
                    // StoreColumns takes syncRoot again; a C# lock is re-entrant on the same
                    // thread, so this nested lock does not block.
                    StoreColumns(catalog, schema, table, c);
                }
            }
            return c;
        }

        public override EvdeFen.Sql.SpParameterInfo[] xV(string catalog, string schema, string procedure)
        {
            return inner.xV(catalog, schema, procedure);
        }

        public override EvdeFen.Sql.IndexInfo[] xx(string catalog, string schema, string table)
        {
            return inner.xx(catalog, schema, table);
        }

        public override EvdeFen.Sql.PrimaryKeyInfo[] xp(string catalog, string schema, string table)
        {
            return inner.xp(catalog, schema, table);
        }

        public override EvdeFen.Sql.ForeignKeyInfo[] z(string catalog, string schema, string table, int keyType)
        {
            return inner.z(catalog, schema, table, keyType);
        }

        public override void Hi(EvdeFen.Sql.CatalogInfo[] catalogs)
        {
            inner.Hi(catalogs);
        }

        public override void xm(string catalog, EvdeFen.Sql.SchemaInfo[] schemas)
        {
            inner.xm(catalog, schemas);
        }

        public override void W(string catalog, string schema, string table, string[] types, EvdeFen.Sql.TableInfo[] tables)
        {
            inner.W(catalog, schema, table, types, tables);
        }

        public override void Vt(string catalog, string schema, string procedure, EvdeFen.Sql.SpInfo[] procedures)
        {
            inner.Vt(catalog, schema, procedure, procedures);
        }

        public override void VV(string catalog, string schema, string table, EvdeFen.Sql.ColumnInfo[] columns)
        {
            inner.VV(catalog, schema, table, columns);
        }

        public override void Vx(string catalog, string schema, string procedure, EvdeFen.Sql.SpParameterInfo[] parameters)
        {
            inner.Vx(catalog, schema, procedure, parameters);
        }

        public override void Vp(string catalog, string schema, string table, EvdeFen.Sql.IndexInfo[] indexes)
        {
            inner.Vp(catalog, schema, table, indexes);
        }

        public override void VH(string catalog, string schema, string table, EvdeFen.Sql.PrimaryKeyInfo[] keys)
        {
            inner.VH(catalog, schema, table, keys);
        }

        public override void o(string catalog, string schema, string table, int keyType, EvdeFen.Sql.ForeignKeyInfo[] keys)
        {
            inner.o(catalog, schema, table, keyType, keys);
        }

        public override void HB(EvdeFen.Sql.TableInfo table)
        {
            if (inner is MetaCache)
            {
                ((MetaCache)inner).HB(table);
            }
        }

        public override void xz(EvdeFen.Sql.SqlTable table, EvdeFen.Sql.ColumnInfo[] columns)
        {
            // Uses the same key builder as xt and StoreColumns, so columns pushed here are what
            // the next xt for that catalog, schema and name finds.
            string key = MetadataCache.BuildCacheKey(table.GetCatalog(), table.GetSchema(), table.GetName());
            lock (syncRoot)
            {
                columnCache.c(key, columns);
            }
            // Forwarding runs after the lock is released, so inner is not called while syncRoot is
            // held.
            if (inner is MetaCache)
            {
                ((MetaCache)inner).xz(table, columns);
            }
        }

        public override Object Vs(string catalog, string schema, string table, string name)
        {
            Object r;
            if (inner is MetaCache)
            {
                r = ((MetaCache)inner).Vs(catalog, schema, table, name);
            }
            else
            {
                // Falls back to the lock object itself rather than null.
                r = syncRoot;
            }
            return r;
        }

        public override Object Vg(string catalog, string schema, string table, string name)
        {
            Object r;
            if (inner is MetadataStore)
            {
                r = ((MetadataStore)inner).Vg(catalog, schema, table, name);
            }
            else
            {
                r = syncRoot;
            }
            return r;
        }

        public override long sj()
        {
            long r;
            if (inner is MetaCache)
            {
                ((MetaCache)inner).sj();
            }
            // Whatever inner's sj returns is discarded, and this override always returns 0.
            r = 0;
            return r;
        }

        private void StoreColumns(string catalog, string schema, string table, EvdeFen.Sql.ColumnInfo[] columns)
        {
            lock (syncRoot)
            {
                // A null result is not stored, so the next xt goes back to inner; an empty array
                // is stored but xt still treats it as a miss.
                if (columns != null)
                {
                    string r = MetadataCache.BuildCacheKey(catalog, schema, table);
                    columnCache.c(r, columns);
                }
            }
        }

        /// <summary>
        /// Takes no lock of its own; xt calls it while holding syncRoot, so the ContainsKey test
        /// and the P read that follows run under one lock. Returns null when there is no entry for
        /// the key.
        /// </summary>
        private EvdeFen.Sql.ColumnInfo[] LookupColumns(string catalog, string schema, string table)
        {
            string r = MetadataCache.BuildCacheKey(catalog, schema, table);
            if (columnCache.ContainsKey(r))
            {
                return columnCache.P(r);
            }
            return null;
        }
    }
}
