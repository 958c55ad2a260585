/*
 * Handles the authorization-code operation: after calling L, an AuthScheme matching AzureAD is
 * handed to AuthUrlOAuthHandler, and any other scheme goes through the inherited
 * RequestAccessToken path, whose final OnConfigured hook passes AzureAuthSettingsStep with dcn to
 * dcm.gi.
 */
using EvdeFen.Sql;
namespace DevOpsConnector
{
	internal class AzureAuthCodeHandler : OAuthHandlerBase, IOperation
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
				new AuthUrlOAuthHandler().Execute(exec);
			}
			else
            {
				RequestAccessToken(exec);
			}			
		}

		protected internal override void OnConfigured()
		{
			dcm.gi(new AzureAuthSettingsStep(), dcn);
		}
	}
}
