/*
 * Refreshes OAuth tokens and pushes them as one output row. Exec gets an OAuthClient from the
 * context and calls hB with "refresh" on it, lets BeforeRefresh adjust the client, and runs
 * OAuthFlow.q. WriteTokens then copies client.mX(), XL() and Xw() into OAuthAccessToken,
 * OAuthRefreshToken and ExpiresIn.
 */
using System.Linq;
using RSSBus;
using System.Data.CData;
using System.Data.CData.Util;
using System.Data.CData.Sql;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Web;

namespace SharePointConnector
{
	/// <summary>Performing oauth refresh operations.&lt;p&gt;执行oauth刷新操作。</p></summary>
	internal class OAuthRefreshOperation : RSSBus.RSBOperation
	{
		public string Info()
		{
			return null;
		}

		public void Exec(RSSBus.RSBContext context)
		{
			OAuthClient client = OAuthClient.vv(context);
			client.hB("refresh");
			// BeforeRefresh runs after the refresh mode is set and before the flow, so an override
			// can change the client at that point.
			BeforeRefresh(context, client);
			OAuthFlow.q(client, context, true, 0);
			WriteTokens(context, client);
		}

		/// <summary>
		/// Set parameters before performing oauth behavior.
		/// 
		/// 在执行oauth行为之前设置参数。
		/// </summary>
		public virtual void BeforeRefresh(RSSBus.RSBContext context, OAuthClient client)
		{
		}

		/// <summary>
		/// Pull oauth information into the output item.
		/// 
		/// 将oauth信息拉入输出项目。
		/// </summary>
		public virtual void WriteTokens(RSSBus.RSBContext context, OAuthClient client)
		{
			context.SetOutput("OAuthAccessToken", client.mX());
			context.SetOutput("OAuthRefreshToken", client.XL());
			// ExpiresIn is written as text through string.Concat.
			context.SetOutput("ExpiresIn", string.Concat(client.Xw()));

			context.PushItem();
		}
	}
}
