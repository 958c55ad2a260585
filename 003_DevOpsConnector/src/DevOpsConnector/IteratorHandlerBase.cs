/*
 * Reads results through an iterator kept in the request's StateStore under ITERATOR, so a later
 * call resumes where the previous one stopped. Execute reuses a stored iterator or builds and
 * registers a new one. FetchPage then pulls at most iteratorPageSize rows into Request, taken from
 * the PageSize setting with 1000 as the fallback argument.
 */
using EvdeFen.Sql;

namespace DevOpsConnector
{
	//----------------------------------------------------------------------------------
	//
	//
	internal abstract class IteratorHandlerBase : PagedQueryHandlerBase
	{
		protected internal IOperation Source = null;
		protected internal IteratorState IteratorState = null;

		private int iteratorPageSize;

		  public override void Execute()
		  {
			iteratorPageSize = StringUtil.P(Settings.Dz("PageSize"), 1000);

			  StateStore st = (StateStore) Request.Di("StateStore");
			  IteratorState = (IteratorState)st.se("ITERATOR");

			  // A stored iterator is probed with Ut first. EmptyIteratorException discards it so a
			  // new one is built below. Any other DataAccessException ends Execute when rows@next
			  // passes StringUtil.QL.
			  if (IteratorState != null)
			  {
				try
				{
					IteratorState.s.Ut();
				}
				catch (DataAccessException e)
				{
					if (e is EmptyIteratorException)
					{
						IteratorState = null;
					}
					else if (StringUtil.QL(Request.DD("rows@next")))
					{
						return;
					}
				}
			  }

			  if (IteratorState != null)
			  {
				FetchPage(st);
			  }
			  else
			  {
				BuildColumnsJson();

				// Set common info.
				if (Source == null)
				{
					Source = TypeRegistry;
				}

				IteratorState = new IteratorState();
				Request.gQ("OpSettings", OpSettings);
				IteratorState.s = Request.gC(Source, Settings);

				int timeout = StringUtil.P(Settings.Dz("Timeout"), 300);
				IteratorState.s.UU(timeout);
				// Five times the page size, for example 5000 when PageSize is 1000.
				IteratorState.s.Ur(iteratorPageSize * 5);
				IteratorState.s.UD(1);

				// Registered before the first fetch, so a failing fetch can hand the ITERATOR key
				// to sQ in FetchPage before rethrowing.
				st.pD("ITERATOR", IteratorState);
				FetchPage(st);
			  }
		  }

		  private void FetchPage(StateStore states)
		  {
			  	try
			  	{
				  UpdateProjectId();
			  	}
			  	catch (DataAccessException)
			  	{
					states.sQ("ITERATOR");
					throw;
			  	}
		  }

		public virtual void UpdateProjectId()
		{
			int i = 0;
			// Ut is evaluated before the counter, so on a full page it is called once more after
			// the last row is passed to Uo.
			while (IteratorState.s.Ut() && i < iteratorPageSize)
			{
				IteratorState.s.Uo(Request);
				i++;
			}
		}
	}
}
