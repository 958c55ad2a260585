using System;
using System.Linq;

using EvdeFen.Sql;
namespace DevOpsConnector
{
	internal class NavigationRequestHandler : RequestHandlerBase, IOperation, IResultSink
	{
		protected internal bool IsSingleValued = false;
		public string GetLabel()
		{
			return "";
		}

		public void Execute(IRequestContext exec)
		{
			L(exec);
			SubmitNavigation(exec);
		}


		public void SubmitNavigation(IRequestContext exec)
		{

			String toTable = dcm.DD("fromtable");
			//grab the child table column data
			EvdeFen.Sql.ColumnInfo[] toColumns = ColumnLister.QW(dcr, toTable);

			//read the parent table name and URL from store stateValues
			string dataType = "";
			if (StringUtil.QL(dco))
			{
				dco = dcn.Dz("url");
			}

			String parentTableURL = RequestHandlerBase.y(dco, toTable, exec, IsSingleValued);

			//parse the child columns to find the proper URI separator for the primary key and data type
			for (int counter = 0; counter < toColumns.Length; counter++)
			{
				if (toColumns[counter].GetIsKey())
				{
					dataType = toColumns[counter].GetExtraInfo("other:internaldatatype");
					break;
				}
			}

			bool convGMT = dcr.GetBoolConnectionProperty("convertdatetimetogmt", false) ? dcr.GetBoolConnectionProperty("convertdatetimetogmt", false) : dcr.GetBoolConnectionProperty("ConvertToGMT", false);

			double batchVersion = M();

			dcn.KU("odataversion", (this.M() + "").Replace(',', '.'));
			//get relative path for sourceID
			if (!StringUtil.QL(exec.DD("UrlId")))
			{
				dcn.KU("sourceid", exec.DD("UrlId"));
			}
			else
			{
				dcn.KU("sourceid", parentTableURL + "(" + BuildKeyPredicate(dataType, exec.DD("fromid"), batchVersion, "", convGMT, q(), R(), n(), "", true) + ")/");
			}

			//set the destination entity set, this will be the navigation property which represents the child entityset
			dcn.KU("destinationentityset", exec.DD("navigationproperty"));
			exec.pK(new ODataNavigationStep(), dcn, this);
		}

		public string BuildKeyPredicate(string type, string id, double version, string idseparator, bool convGMT, string timezone, string DATETIMEPREFIX, string DATETIMESUFFIX, string decimalseparator, bool urlEncode)
		{
			return ODataKeyFormatter.h(type, id, version, idseparator, convGMT, timezone, DATETIMEPREFIX, DATETIMESUFFIX, decimalseparator, urlEncode);
		}

		public void Dispatch(DataRow2 responses)
		{

			this.dcm.Dj();
		}
	}
}
