/*
 * Signs in with url, user and password and returns the resulting cookie as the sps:cookie value of
 * one row.
 */
using EvdeFen.Sql;

namespace cos210O
{
	internal class OnlineCookieOperation : TableOperationBase, IOperation
	{
		public void lj(OperationContext context)
		{
			this.H(context);
			AuthenticationSetup.a(cze, czi);
			E(context, cze);
		}

		public static void E(OperationContext context, OperationItem settings)
		{
			string cookie;
			// The url is checked first. Both user and password must also be non-empty, otherwise
			// Uz is thrown before any sign-in is attempted.
			if (Bc.EE(settings.Fj("url")))
			{
				throw new Uz("MSProject", "Please specify the URL to connect to.");
			}
			if (Bc.EE(settings.Fj("user")) || Bc.EE(settings.Fj("password")))
			{
				throw new Uz("MSProject", "Please specify either the user and password or the authcookie to authenticate to MSProject.");
			}
			cookie = CookieSignIn.T(settings.Fj("url"), settings.Fj("user"), settings.Fj("password"), settings);
			context.Pw("sps:cookie", cookie);
			context.FO();
		}

		public string eI()
		{
			return "";
		}
	}
}
