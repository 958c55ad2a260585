using System;

namespace DALRITRO.Infrastructure
{
    /// <summary>
    /// The application's settings that the web client reads: the address of the roadmap service.
    /// Set BaseUri before the first TinyLight is used.
    /// </summary>
    public class AppGlobal
    {
        public static AppGlobal Current { get; } = new AppGlobal();

        public string BaseUri { get; set; } = string.Empty;

        /// <summary>True when BaseUri is an absolute address on this machine.</summary>
        public bool BaseUriIsLoopback
        {
            get { return Uri.TryCreate(BaseUri, UriKind.Absolute, out var uri) && uri.IsLoopback; }
        }
    }
}
