using System;
using EvdeFen.Driver.Integration;
using EvdeFen.Sql.Dom;
using EvdeFen.Sql;

namespace cos210O
{
    class DeleteOperation : DeleteOperationBase, IOperation
    {
		private string projectId;

		/// <summary>
		/// Precondition: execute an delete statement on the given connector.
		/// </summary>
		/// <param name="pds"></param>
		public void lj(OperationContext pds)
        {
            H(pds);
            RequestSetup.v(this, pds, cze);
			projectId = cze.Fj("projectId");
			S = true;
            SqlParser conn = ContextAccessors.GetQuery(pds);
            
            if ((conn.GetDelete() == null || conn.GetDelete().GetSelect() == null))
            {
                ValidateEntityExists();
            }

            RequestSetup.U(this, pds, cze);
        }

		/// <summary>
		/// Basic HTTP setup for the request.
		/// </summary>
		/// <param name="responses"></param>
		/// <param name="selectCols"></param>
		/// <param name="returnColumns"></param>
		/// <param name="left"></param>
		/// <param name="request"></param>
		/// <param name="next"></param>
		/// <returns></returns>
		protected internal override string x(gcY<string, MetadataColumn> responses, TableInfo selectCols, double returnColumns, bool left, OperationItem request, string next)
        {
            if (request != null)
            {
				request.RF("projectId", projectId);
                RequestSetup.D(I, request, cze, true);
            }
            return RequestSetup.y(cze, true);
        }

		/// <summary>
		/// Http setup for filters in the request (projectID etc)
		/// </summary>
		/// <param name="parser"></param>
		/// <param name="selectCols"></param>
		/// <param name="returnColumns"></param>
		/// <returns></returns>
		protected internal override string lY(SqlConditionNode parser, TableInfo selectCols, double returnColumns)
        {
            return RequestSetup.y(cze, true);
        }

        /// <summary>
        /// Check if entity exists. Used for delete operation.
        /// </summary>
        private void ValidateEntityExists()
        {
            if (!Bc.GetBoolean(cze.Fj("validateDeleteKeys"), true))
            {
                return;
            }

            bool b = true;
            try
            {
                // prepare request
                OperationItem data = I.FR();
			    Bc.CopyAttributes(cze, data, false);
                data.RF("url", RequestSetup.y(cze, true));
                data.RF("urltype", "id");
                data.RF("httpmethod", "GET");
                OperationItem[] response = I.PI(new EntityReadOperation(), data);
                b = response.Length != 0 && !Bc.EE(response[0].Fj("id"));
            }
            catch (Exception e)
            {
                if (e is Pj)
                {
                    throw (Pj)e;
                }
            }
            
            if (!b)
            {
                throw new Pj("The specified entity does not exist.");
            }
        }
	}
}
