/*
 * Reads user-defined views from an arbitrary object through reflection, calling its listViews
 * method and then getView for each name, and offers no way to change them.
 */
using System;
using System.Collections.Generic;
using EvdeFen.Sql;

namespace DevOpsConnector
{
	sealed class ObjectViewStore : ViewStoreBase
	{
		private ReflectionInvoker invoker;

		private object proxy;

		public ObjectViewStore(DevOpsConnection maverick, object proxy) : base(maverick)
		{
			this.proxy = proxy;
			if (this.proxy != null)
			{
				// Only a non-null proxy makes HasNoSource report true.
				isEmptySource = true;
			}
		}

		protected internal override void LoadViews()
		{
			if (viewNames != null)
			{
				return;
			}

			this.invoker = new ReflectionInvoker(this.proxy, 2);
			this.invoker.J(0, "listViews", new Type[0]);
			this.invoker.J(1, "getView", new Type[1] { typeof(string) });

			object viewsListNameObject = this.invoker.c(0, new object[0]);
			// Anything other than a List<string> from listViews, including null, yields no views.
			if (viewsListNameObject is List<string>)
			{
				List<string> viewsListName = (List<string>)viewsListNameObject;
				this.viewNames = viewsListName.ToArray();
				this.viewQueries = new string[viewNames.Length];
				for (int i = 0; i < viewNames.Length; ++i)
				{
					object viewDefinition = this.invoker.c(1, new object[1] { viewNames[i] });
					if (viewDefinition == null)
					{
						// A null definition is stored as an empty string, so the names and queries
						// arrays stay the same length.
						viewQueries[i] = "";
					}
					else
					{
						viewQueries[i] = (string)viewDefinition;
					}
				}
			}
			else
			{
				this.viewNames = new string[0];
				this.viewQueries = new string[0];
			}
		}

		protected internal override bool ApplyViewOperation(int varient, string name, SqlQueryStatement query)
		{
			// Create, alter and drop always report false for this store.
			return false;
		}
	}

}
