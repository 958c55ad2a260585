namespace SharePointDataProvider
{
    /// <summary>
    /// The sign-in of CookieConnector: the forms sign-in of spsGetCookie.
    /// </summary>
    internal class CookieSignInOperation : GetCookieOperation
    {
    }
}
