/*
 * Carries a login request and its options: credentials and a new password, how many days to
 * remember the login, a URL and redirect flag, and Active Directory settings.
 */
namespace DALRITRO.Entities.Models
{
    public class UserLogin
    {
        public string Username { get; set; }
        public string Password { get; set; }
        public double DaysToRemember { get; set; }
        public string Url { get; set; }
        public bool UseAzureActiveDirectory { get; set; }
        public string OnPremActiveDirectoryDomain { get; set; }
        public string ActiveDirectoryLogonMessage { get; set; }
		public bool HideClassicLogin { get; set; }
		public bool RedirectToUrl { get; set; }
		public string NewPassword { get; set; }
    }
}
