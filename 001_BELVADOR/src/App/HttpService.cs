using System.Net.Http.Headers;
using System.Text;
using BELVADOR.App.UI.Services;
using BELVADOR.Services;
using BELVADOR.Setting;

namespace BELVADOR.App;

/// <summary>
/// GET and POST for the enrolment page over the shared HTTP client, with the signed-on user's token
/// (Settings.Token) as bearer. The answer's body is returned whatever its status; null when the server could not be
/// reached. The awaits do not come back to the caller's thread, so a caller may wait on the result.
/// </summary>
public class HttpService
{
    public Task<string> SendGetRequestAsync(string url) => SendAsync(new HttpRequestMessage(HttpMethod.Get, url));

    public Task<string> SendPostRequestAsync(string url, string json) =>
        SendAsync(new HttpRequestMessage(HttpMethod.Post, url) { Content = new StringContent(json ?? "", Encoding.UTF8, "application/json") });

    private static async Task<string> SendAsync(HttpRequestMessage request)
    {
        try
        {
            if (!string.IsNullOrEmpty(Settings.Token))
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", Settings.Token);
            using var response = await HttpClientFactory.GetPinnedHttpClient().SendAsync(request).ConfigureAwait(false);
            var body = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
            if (!response.IsSuccessStatusCode)
                ServiceLocator.Logger.Warning("{Method} {Url}: {Status}", request.Method, request.RequestUri, (int)response.StatusCode);
            return body;
        }
        catch (Exception ex)
        {
            ServiceLocator.Logger.Error(ex, "{Method} {Url} failed", request.Method, request.RequestUri);
            return null;
        }
        finally
        {
            request.Dispose();
        }
    }
}
