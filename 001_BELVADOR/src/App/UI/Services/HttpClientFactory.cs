using System;
using System.Net.Http;

namespace BELVADOR.App.UI.Services
{
    /// <summary>
    /// The two shared HTTP clients: one for the scheme's server (its callers set the bearer header on it before each
    /// request) and one for the local coordination service (no auth; callers time each call with a cancellation
    /// token). Certificates are checked the usual way; a server reached over plain http (the stand-in) has none.
    /// </summary>
    public static class HttpClientFactory
    {
        private static readonly Lazy<HttpClient> pinned = new(() => new HttpClient { Timeout = TimeSpan.FromSeconds(60) });
        private static readonly Lazy<HttpClient> cs = new(() => new HttpClient { Timeout = TimeSpan.FromSeconds(30) });

        public static HttpClient GetPinnedHttpClient() => pinned.Value;

        public static HttpClient GetCsHttpClient() => cs.Value;
    }
}
