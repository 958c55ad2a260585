/*
 * Gets, sets from cookies, and clears authentication tokens held as name-value pairs.
 */
using System.Collections.Generic;
using System.Net;

namespace DALRITRO.Infrastructure
{
    public interface IAuthTokenProvider
    {
        Dictionary<string, string> GetAuthTokens();
        void SetAuthTokens(params Cookie[] cookies);
        void ClearAuthTokens();
    }
}
