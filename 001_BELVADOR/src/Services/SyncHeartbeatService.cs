/*
 * Sends a heartbeat that describes this POS to the server and records it as a "Heartbeat" upload
 * task. The heartbeat carries the device's identity, version, OS, model and last stored
 * coordinates. CreateUploadTask builds one JSON object, posts it through PostHeartbeatRequest when
 * online, and stores the payload as Complete or Incomplete. Each post logs in, stops on an
 * "Invalid credentials" answer, and otherwise sends the object with Settings.Token as the bearer
 * token. LocationUpdateAsync writes Settings.Latitude and Settings.Longitude, which the next
 * heartbeat reads, so calling it first sends current coordinates.
 */
using BELVADOR.Models.APIPayload;
using BELVADOR.Models.Interfaces;
using BELVADOR.Models.SQLite.Other;
using BELVADOR.Model.Network.Util;
using BELVADOR.Setting;
using Newtonsoft.Json;
using System.Net.Http.Headers;
using System.Text;
using Microsoft.Maui.Devices.Sensors;
using Microsoft.Maui.Devices;

namespace BELVADOR.Services
{
    public static class SyncHeartbeatService
    {

        private static string Title = "SyncHeartbeatService";

        public static async Task CreateUploadTask()
        {
            // The IP address field is always the literal "unknown".
            var IpAddress = "unknown";

            // Latitude and longitude are the Settings values last written by LocationUpdateAsync;
            // userDefined1 carries the device model.
            var requestItem = new HeartbeatPayload()
            {
                posVersion = Settings.POSVersion,
                id = Settings.POSID,
                posName = Settings.POSName,
                type = "POS",
                posEnvironment = Settings.POSEnvironment,
                osVersion = DeviceInfo.VersionString,
                longitude = Settings.Longitude,
                latitude = Settings.Latitude,
                ipAddress = IpAddress,
                userDefined1 = DeviceInfo.Model
            };

            // Serialised as a single object, not an array, unlike the bag drop and manifest
            // payloads.
            var requestPayload = JsonConvert.SerializeObject(requestItem);

            var taskStatus = false;
            // Offline, or with SimulateOffline set, nothing is posted and the task is stored as
            // Incomplete.
            if (Connectivity.NetworkAccess == NetworkAccess.Internet && !Settings.SimulateOffline)
                taskStatus = Task.Run(() => PostHeartbeatRequest(requestPayload)).Result;

            // Saved after the attempt. Reference is fixed to "Heartbeat", so heartbeat tasks
            // differ only by their times and payloads.
            App.App.Database.AddUploadTask(new POSUploadTask
            {
                CreatedTime = DateTime.Now,
                ReportDate = DateTime.Now.Date,
                DueTime = DateTime.Now.AddMinutes(10),
                Status = taskStatus ? "Complete" : "Incomplete",
                Type = "Heartbeat",
                RunTime = DateTime.Now,
                Reference = "Heartbeat",
                RequestPayload = requestPayload,
                ResponsePayload = string.Empty
            });
        }



        /// <summary>
        /// Posts the heartbeat with PostAsync and returns true only on a 2xx status. An "Invalid
        /// credentials" login answer returns false before the URI is built. The login calls sit
        /// outside the try block, so their exceptions reach the caller.
        /// </summary>
        public static async Task<bool> PostHeartbeatRequest_old(string jsonData)
        {
            await ProcessLoginAsync(Settings.POSID, Settings.Secret).ConfigureAwait(false);

            /* lets try alway to login and get new token for heartbeat */
            ServiceLocator.Logger.Information("PostHeartbeatRequest : attempting login");
            var res = await ProcessLoginAsync(Settings.POSID, Settings.Secret).ConfigureAwait(false);

            // Both sides are lowered, so the match ignores case; any other login answer lets the
            // request go ahead.
            if (res.ToLower() == "Invalid credentials".ToLower())
            {
                ServiceLocator.Logger.Information("PostHeartbeatRequest : Invalid credentials");
                return false;
            }
            ServiceLocator.Logger.Information("PostHeartbeatRequest : login successful");

            HttpResponseMessage serverRes = new();

            try
            {
                string _ReqURI = Settings.ServerIP + "devices/{crpId}/heartbeat/{deviceId}";

                // crpId takes ContainerReturnPoint and deviceId takes the POS id, giving ServerIP
                // + devices/<crp>/heartbeat/<id>.
                _ReqURI = _ReqURI.Replace("{crpId}", Settings.ContainerReturnPoint);
                _ReqURI = _ReqURI.Replace("{deviceId}", Settings.POSID);

                HttpRequestMessage request = new(HttpMethod.Post, _ReqURI);
                var client = App.UI.Services.HttpClientFactory.GetPinnedHttpClient();
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Settings.Token);
                client.DefaultRequestHeaders.Add("Accept", "application/json");

                StringContent content = new(jsonData, Encoding.UTF8, "application/json");

				HttpResponseMessage response = await client.PostAsync(_ReqURI, content).ConfigureAwait(false);
				var responseString = await response.Content.ReadAsStringAsync().ConfigureAwait(false);

                // Rejections are logged at Information level, with the URI and payload, and give
                // false.
                if (!response.IsSuccessStatusCode)
                {
                    ServiceLocator.Logger.Information(Title + "," + Settings.CurrentEmployeeName + ",PostHeartbeatRequest Failed:" + response.ReasonPhrase);
                    ServiceLocator.Logger.Information("Request :" + _ReqURI);
                    ServiceLocator.Logger.Information("Payload :" + jsonData);
                    return false;
                }

                ServiceLocator.Logger.Information("PostHeartbeatRequest successful");
                return true;

            }
            catch (Exception ex)
            {
                ServiceLocator.Logger.Error(ex, Title + " failed");

                return false;
            }
            finally
            {
                if (serverRes != null)
                {
                    serverRes.Dispose();
                }
            }
        }


        /// <summary>
        /// Used by CreateUploadTask: logs in, builds a POST request with the payload attached and
        /// sends it with SendAsync. It returns true only for a 2xx status. An "Invalid credentials"
        /// answer, a non-2xx status or any exception, including one from login, gives false.
        /// </summary>
        public static async Task<bool> PostHeartbeatRequest(string jsonData)
        {
            var client = App.UI.Services.HttpClientFactory.GetPinnedHttpClient();
            HttpResponseMessage serverRes = new();

            try
            {
                ServiceLocator.Logger.Information("Heartbeat : attempting login");
                var res = await ProcessLoginAsync(Settings.POSID, Settings.Secret).ConfigureAwait(false);
                // Any login text other than "Invalid credentials" counts as success here, while
                // the manifest upload demands exactly "OK".
                if (res.ToLower() == "Invalid credentials".ToLower())
                {
                    ServiceLocator.Logger.Information("Invalid credentials");
                    return false;
                }

                string _ReqURI = Settings.ServerIP + "devices/{crpId}/heartbeat/{deviceId}";

                _ReqURI = _ReqURI.Replace("{crpId}", Settings.ContainerReturnPoint);
                _ReqURI = _ReqURI.Replace("{deviceId}", Settings.POSID);

                HttpRequestMessage request = new(HttpMethod.Post, _ReqURI);
                
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Settings.Token);

                StringContent content = new(jsonData, Encoding.UTF8, "application/json");

                request.Content = content;

                ServiceLocator.Logger.Information("PostRefundTransactionRequest : sending request with payload");

                serverRes = await client.SendAsync(request).ConfigureAwait(false);

                var responseString = await serverRes.Content.ReadAsStringAsync().ConfigureAwait(false);

                // On a non-2xx status, the payload and the server's response body are logged so
                // the rejection text is kept.
                if (!serverRes.IsSuccessStatusCode)
                {
                    ServiceLocator.Logger.Information("Payload :" + jsonData);
                    ServiceLocator.Logger.Information("ResponseString :" + responseString);
                    return false;
                }

                ServiceLocator.Logger.Information("Heartbeat successful");
                return true;
            }
            catch (Exception exception)
            {
                // Every exception, from login or from sending, ends here and becomes false.
                ServiceLocator.Logger.Error(exception, "Fatal Login Error");
                return false;
            }
        }


        /// <summary>
        /// Login to Api service to allow data upload and download
        /// </summary>
        /// <returns></returns>
        public static async Task<string> ProcessLoginAsync(string username, string password)
        {
            // Forwards to HttpClientUtil and returns its answer unchanged; the heartbeat posts
            // only test it for "Invalid credentials".
            var result = await HttpClientUtil.ProcessLoginAsync(username, password).ConfigureAwait(false);
            return result;
        }

        /// <summary>
        /// Reads the device position into Settings for the next heartbeat. It does nothing without
        /// the when-in-use location permission. Every error is logged and swallowed, so callers
        /// never see an exception.
        /// </summary>
        public async static Task LocationUpdateAsync()
        {
            try
            {
                var status = await Permissions.CheckStatusAsync<Permissions.LocationWhenInUse>().ConfigureAwait(false);

                if (status == PermissionStatus.Granted)
                {
                    var dependencyLocation = DependencyService.Get<ILocationService>();
                    dependencyLocation.GetPOSLocation();

                    // Medium accuracy is requested. If no location comes back, reading Latitude
                    // throws, and the catch logs it, leaving the earlier Settings values in place.
                    var requestLocation = new GeolocationRequest(GeolocationAccuracy.Medium);
                    Location location = await Geolocation.GetLocationAsync(requestLocation).ConfigureAwait(false);

                    var Latitude = location.Latitude;
                    var Longitude = location.Longitude;

                    Settings.Latitude = location.Latitude;
                    Settings.Longitude = location.Longitude;
                    ServiceLocator.Logger.Information("Heatbeat location request updated location data");
                }
                else
                {
                    ServiceLocator.Logger.Information("Heatbeat location request bypassed due to lack of permission");
                }
            }
            catch (Exception ex)
            {
                ServiceLocator.Logger.Error("Heatbeat location request error swallowed : " + ex.Message);
            }
        }
    }
}
