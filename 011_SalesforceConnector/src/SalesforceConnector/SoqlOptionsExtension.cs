/*
 * Keeps two option sets. Initialize fills a fresh builder through
 * ProviderConfiguration.ConfigureOptions, adds SupportSchemaOnlyQuery, and passes it to M as
 * "soql". GetOptionSetName picks "soql" when StringUtil.QY gives true for QueryPassthrough with a
 * false default, and "default" otherwise.
 */
using System.CodeDom;
using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;
using System.Transactions;
using System.Xml.Serialization;
using SalesforceConnector;

namespace SalesforceConnector
{
	internal class SoqlOptionsExtension : ProviderOptionsBase
	{
		public override void Initialize()
		{
			EvdeFen.Sql.DbOptionBuilder dbOptionBuilder = new EvdeFen.Sql.DbOptionBuilder();
			ProviderConfiguration.ConfigureOptions(dbOptionBuilder);
			dbOptionBuilder.Config(EvdeFen.Sql.DbOptions.SupportSchemaOnlyQuery, true);
			this.M("soql", dbOptionBuilder);
		}

		protected internal override string GetOptionSetName()
		{
			bool flag = StringUtil.QY(this.GetConnection().GetConnectionProperty("QueryPassthrough"), false);
			string result = flag ? "soql" : "default";
			return result;
		}
	}
}
