/*
 * Logs in with the device's ID and secret, uploads one log file as plain text to the scheme's
 * server, then records the upload time in the local database under the file's name. Every failure
 * gives false after a log line, so callers only learn success or failure. This covers an
 * invalid-credentials answer, a non-success HTTP status and any exception.
 */
using System.Net.Http.Headers;
using System.Text;
using BELVADOR.Model.Network.Util;
using BELVADOR.Models.Sqlite;
using BELVADOR.Setting;

namespace BELVADOR.Services
{
    /// <summary>
    /// Uploads a finished day's log file to the scheme's server
    /// (devices/{crp}/logs/{posId}?name=file) and records the upload in the POSLogFile table.
    /// </summary>
    public static class LogFileUploadService
    {
        public static async Task<bool> UploadLogFile(POSLogFile logFile)
        {
            try
            {
                var res = await HttpClientUtil.ProcessLoginAsync(Settings.POSID, Settings.Secret).ConfigureAwait(false);
                // The login answer is compared with the invalid-credentials marker ignoring case;
                // any other answer lets the upload go on.
                if (res.ToLower() == HttpClientUtil.InvalidCredentials.ToLower())
                {
                    ServiceLocator.Logger.Information("UploadLogFile : Invalid credentials");
                    return false;
                }

                string text;
                // FileShare.ReadWrite lets the file be read while another writer still holds it
                // open, such as the shared file sink of the logging service on today's file.
                using (var reader = new StreamReader(new FileStream(logFile.FullName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
                {
                    text = await reader.ReadToEndAsync().ConfigureAwait(false);
                }

                // The file name is escaped for the query string, and the two placeholders are then
                // filled with the return point and the device ID; ServerIP is expected to end with
                // a slash because the path is appended directly.
                string _ReqURI = Settings.ServerIP + "devices/{crpId}/logs/{deviceId}?name=" + Uri.EscapeDataString(logFile.FileName);
                _ReqURI = _ReqURI.Replace("{crpId}", Settings.ContainerReturnPoint);
                _ReqURI = _ReqURI.Replace("{deviceId}", Settings.POSID);

                HttpRequestMessage request = new(HttpMethod.Post, _ReqURI);
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", Settings.Token);
                request.Content = new StringContent(text, Encoding.UTF8, "text/plain");

                var client = App.UI.Services.HttpClientFactory.GetPinnedHttpClient();
                using var response = await client.SendAsync(request).ConfigureAwait(false);
                if (!response.IsSuccessStatusCode)
                {
                    ServiceLocator.Logger.Information("UploadLogFile failed : " + (int)response.StatusCode + " " + response.ReasonPhrase);
                    return false;
                }

                logFile.UploadedOn = DateTime.Now;
                var stored = App.App.Database.GetPOSLogFile(logFile.FileName);
                // Rows are keyed by file name: a new file is added, while a known one only gets
                // its upload time updated.
                if (stored == null)
                {
                    App.App.Database.AddLogFile(logFile);
                }
                else
                {
                    stored.UploadedOn = logFile.UploadedOn;
                    App.App.Database.UpdateLogFile(stored);
                }

                ServiceLocator.Logger.Information("UploadLogFile successful : " + logFile.FileName);
                return true;
            }
            catch (Exception ex)
            {
                ServiceLocator.Logger.Error(ex, "UploadLogFile failed");
                return false;
            }
        }
    }
}
