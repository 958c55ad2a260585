/*
 * Keeps user-defined views in a JSON source and lets callers create, alter and drop them.
 * GetOrCreate shares one instance per connection file store. Views load on first use into
 * ViewStoreBase's parallel name and query arrays. Every change rewrites the full view list through
 * a JsonViewWriter and then clears the loaded arrays and column cache, so the next read comes from
 * the rewritten source.
 */
using EvdeFen.Sql;

namespace DevOpsConnector
{
    sealed class JsonViewStore : ViewStoreBase, CachedPlan
    {
        // Released by the plan cache (SynchronizedCache.ClearAll): the store holds no open resources.
        public void HH() { }

        private string source;
        private bool hasSource;
        /// <summary>
        /// Returns the instance already stored under "JSONViewsInstance", and then path is ignored;
        /// otherwise it creates one for path and stores it so later calls reuse it.
        /// </summary>
        public static JsonViewStore GetOrCreate(DevOpsConnection context, string path)
        {
            StateStore store = context.GetFileStore();
            JsonViewStore i = (JsonViewStore)store.se("JSONViewsInstance");
            if (i != null)
            {
                return i;
            }

            else
            {
                i = new JsonViewStore(context, path);
                store.pD("JSONViewsInstance", i);
                return i;
            }
        }

        public JsonViewStore(DevOpsConnection maverick, string source) : base(maverick)
        {
            this.source = source;
            // The result of StringUtil.TT(source) is the flag HasNoSource reports;
            // ViewAwareDataAccess.HasSources advertises the view catalog and schema when any store
            // reports true.
            if (StringUtil.TT(source))
            {
                hasSource = true;
            }

            else
            {
                hasSource = false;
            }
        }

        public override bool HasNoSource()
        {
            return hasSource;
        }

        protected internal override void LoadViews()
        {
            // Loaded arrays are kept until ClearCache sets them to null after a change.
            if (viewNames != null)
            {
                return;
            }

            if (StringUtil.TT(source))
            {
                JsonViewReader viewProcessor = new JsonViewReader(source, base.providerContext.GetLogger());
                viewProcessor.k();

                ItemList<string> names = new ItemList<string>();
                ItemList<string> queries = new ItemList<string>();
                // Each entry adds a name and its query at the same index, which keeps viewNames
                // and viewQueries aligned as ViewStoreBase requires.
                while (viewProcessor.X())
                {
                    names.Add(viewProcessor.E());
                    queries.Add(viewProcessor.P());
                }

                viewNames = names.ToTypedArray(typeof(string));
                viewQueries = queries.ToTypedArray(typeof(string));
            }

            else
            {
                // Without a source, empty arrays still mark the views as loaded, so later calls
                // skip loading.
                viewNames = new string[0];
                viewQueries = new string[0];
            }
        }

        protected internal override bool ApplyViewOperation(int varient, string name, SqlQueryStatement viewQuery)
        {
            LoadViews();

            // The index is taken before writing and decides which existing entry is replaced or
            // left out; -1 means no loaded view has that name.
            int index = FindViewIndex(name);
            if (varient == ViewStoreBase.CreateKind) // create
            {
                if (index != -1)
                {
                    throw MessageFormatter.I("CustomizedSchemaDataContext", "CREATE LOCAL VIEW failed. The local view already exists. View: {0}", name);
                }
            }
            else if (varient == ViewStoreBase.AlterKind) // alter
            {
                if (index == -1)
                {
                    throw MessageFormatter.I("CustomizedSchemaDataContext", "ALTER LOCAL VIEW failed. The local view does not exist. View: {0}", name);
                }
            }
            else if (varient == ViewStoreBase.DropKind) // drop
            {
                if (index == -1)
                {
                    throw MessageFormatter.I("CustomizedSchemaDataContext", "DROP LOCAL VIEW failed. The local view does not exist. View: {0}", name);
                }
            }

            JsonViewWriter viewManager = null;
            try
            {
                string viewDefinition = null;
                // Drop passes no query, so its definition stays null and is never written.
                if (viewQuery != null)
                {
                    SqlBuilder builder = SqlBuilder.CreateBuilder();
                    viewDefinition = builder.Build(viewQuery);
                }
                viewManager = new JsonViewWriter(source, base.providerContext.GetLogger());
                viewManager.X();
                // Rebuilds the whole list: every other view is copied unchanged, and the target
                // gets its new text on alter and is skipped on drop. Example: with views A, B, C,
                // altering B writes A, new B, C; dropping B writes A, C; creating D writes A, B, C
                // and then D.
                for (int i = 0; i < viewNames.Length; i++)
                {
                    if (index == i)
                    {
                        if (varient == ViewStoreBase.AlterKind) // alter
                        {
                            viewManager.d(viewNames[i], viewDefinition);
                        }
                    }
                    else
                    {
                        viewManager.d(viewNames[i], viewQueries[i]);
                    }
                }

                if (varient == ViewStoreBase.CreateKind) // create
                {
                    viewManager.d(name, viewDefinition);
                }
            }
            finally
            {
                // The writer's O is called on both the success and the failure path.
                if (viewManager != null)
                {
                    viewManager.O();
                }
            }

            // Clearing the loaded state makes the next LoadViews read the rewritten source, and it
            // resets the column cache so its indices cannot point at views that have moved.
            ClearCache();
            return true;
        }

        /// <summary>
        /// Returns the index of the first loaded name that StringUtil.yr matches with s, or -1 when
        /// none matches or nothing is loaded.
        /// </summary>
        private int FindViewIndex(string s)
        {
            if (viewNames != null)
            {
                for (int i = 0; i < viewNames.Length; ++i)
                {
                    if (StringUtil.yr(s, viewNames[i]))
                    {
                        return i;
                    }
                }
            }

            return -1;
        }

        private void ClearCache()
        {
            this.viewNames = null;
            this.viewQueries = null;
            this.columnCache = null;
        }
    }
}
