/*
 * Handles the access-token operation: after calling L, an AuthScheme matching AzureAD is handed to
 * AccessTokenAuthHandler, and any other scheme goes through the inherited RequestAccessToken path,
 * whose final OnConfigured hook passes AzureAdSettingsStep with dcn to dcm.gi.
 */
using EvdeFen.Sql;
namespace DevOpsConnector
{
	internal class AzureADOAuthHandler : OAuthHandlerBase, IOperation
	{
		public string GetLabel()
		{
			return "";
		}


		public void Execute(IRequestContext exec)
		{
			this.L(exec);

			if (StringUtil.yr(dcr.GetConnectionProperty("AuthScheme"), "AzureAD"))
			{
				new AccessTokenAuthHandler().Execute(exec);
			}
			else
			{
				RequestAccessToken(exec);
			}
		}

		protected internal override void OnConfigured()
		{
			dcm.gi(new AzureAdSettingsStep(), dcn);
		}
	}
}
