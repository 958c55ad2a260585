using System.Collections.Generic;
using System.Net;

namespace DALRITRO.Infrastructure
{
    /// <summary>
    /// The tokens of the application's session, shared by every TinyLight that uses this
    /// provider. A reply's cookies update the tokens of the same name; tokens the reply does not
    /// set are kept, and an expired cookie removes its token.
    /// </summary>
    public class DefaultAuthTokenProvider : IAuthTokenProvider
    {
        private static readonly Dictionary<string, string> Tokens = new Dictionary<string, string>();

        public Dictionary<string, string> GetAuthTokens()
        {
            lock (Tokens)
            {
                return new Dictionary<string, string>(Tokens);
            }
        }

        public void SetAuthTokens(params Cookie[] cookies)
        {
            lock (Tokens)
            {
                foreach (var cookie in cookies)
                {
                    if (cookie.Expired)
                    {
                        Tokens.Remove(cookie.Name);
                    }
                    else
                    {
                        Tokens[cookie.Name] = cookie.Value;
                    }
                }
            }
        }

        public void ClearAuthTokens()
        {
            lock (Tokens)
            {
                Tokens.Clear();
            }
        }
    }
}
