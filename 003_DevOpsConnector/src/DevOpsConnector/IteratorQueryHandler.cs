/*
 * Serves a query page by page through a reader kept in the state store under ITERATOR. With no
 * stored reader, one is created through ODataQueryProcessor and stored. That call, and any call
 * whose rows@next starts with ITERATOR:, then writes up to PageSize rows (default 1000). The last
 * row of a full page gets a new ITERATOR: token so the next call continues. A stored reader with
 * any other rows@next gets Up, and ODataQueryProcessor runs directly on the input.
 */
using System;

using EvdeFen.Sql;
namespace DevOpsConnector
{
	internal class IteratorQueryHandler : IOperation
	{
		public void Execute(IRequestContext exec)
		{
			DevOpsConnection dataConnection = (DevOpsConnection)exec.Di("connection");
			StateStore stateStore = (StateStore)exec.Di("statestore");
			IteratorState iteratorRef = (IteratorState)(object)stateStore.se("ITERATOR");
			int maxRows = StringUtil.P(dataConnection.GetConnectionProperty("PageSize"), 1000);
			string nextToken = exec.DD("rows@next");
			if (iteratorRef == null || (nextToken != null && nextToken.StartsWith("ITERATOR:")))
			{
				if (iteratorRef != null)
				{
					WritePage(iteratorRef.s, exec, maxRows);
				}
				else
				{
					DataRow2 pseudoCol = exec.Dl();
					StringUtil.oC(exec.DU(), pseudoCol, false);
					// The copied input has rows@next cleared, so the inner query never receives an
					// ITERATOR: token.
					pseudoCol.KU("rows@next", null);
					iteratorRef = new IteratorState();
					iteratorRef.s = exec.gC(new ODataQueryProcessor(), pseudoCol);
					// Ur is given five pages' worth, e.g. 5000 for the default PageSize of 1000,
					// and UU gets the Timeout property, default 120.
					iteratorRef.s.Ur(maxRows * 5);
					iteratorRef.s.UD(1);
					iteratorRef.s.UU(StringUtil.P(dataConnection.GetConnectionProperty("Timeout"), 120));
					stateStore.pD("ITERATOR", iteratorRef);
					WritePage(iteratorRef.s, exec, maxRows);
				}
			}
			else
			{
				iteratorRef.s.Up();
				exec.gi(new ODataQueryProcessor(), exec.DU());
			}
		}

		public string GetLabel()
		{
			return null;
		}

		private static void WritePage(IPageReader reader, IRequestContext exec, int maxRows)
		{
			try
			{
				// The loop stops at maxRows or when Ut is false; the row at index maxRows-1, e.g.
				// the 1000th, gets an ITERATOR: token unless it already has rows@next.
				for (int i = 0; reader.Ut() && i < maxRows; i++)
				{
					DataRow2 record = reader.UV();
					if (i + 1 == maxRows && StringUtil.QL(record.Dz("rows@next")))
					{
						record.KU("rows@next", "ITERATOR:" + StringUtil.h());
					}
					if (record.Df())
					{
						exec.DA().UH(true);
						exec.DA().Us(record.Dm());
						exec.DA().Ug(record.Dz());
					}
					else
					{
						StringUtil.oC(record, exec.DA(), false);
					}
					exec.Dj();
				}
			}
			catch (DataAccessException)
			{
				// On a DataAccessException the reader gets Up and sQ is called on ITERATOR before
				// the exception is rethrown.
				reader.Up();

				StateStore stateStore = (StateStore)exec.Di("statestore");
				stateStore.sQ("ITERATOR");
				throw;
			}
		}
	}
}
