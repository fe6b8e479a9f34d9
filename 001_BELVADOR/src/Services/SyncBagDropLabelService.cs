/*
 * Uploads bag drop label records to the server and keeps each one as a "BagDrop" upload task in
 * the local database. CreateUploadTask wraps one label in a one-element JSON array and posts it at
 * once when the device is online. It then stores the payload as Complete or Incomplete.
 * SyncBagDropLabels later re-reads stored tasks of a chosen status and re-posts them through the
 * same PostBagDropLabelRequest, moving each to Complete, Failed or Error. Each post logs in first
 * and sends Settings.Token as the bearer token.
 */
using BELVADOR.Model.Network.Util;
using BELVADOR.Models.APIPayload;
using BELVADOR.Models.SQLite.Other;
using BELVADOR.Setting;
using Newtonsoft.Json;
using Serilog;
using System.Net.Http.Headers;
using System.Text;


namespace BELVADOR.Services
{
    public static class SyncBagDropLabelService
    {

        private static string Title = "SyncBagDropLabelService";

        /// <summary>
        /// Purpose is to repost all labels which have not yet been uploaded
        /// </summary>
        /// <returns></returns>
        public static async void SyncBagDropLabels(string status)
        {
            // Selects BagDrop tasks whose status equals the argument, such as Incomplete or
            // Failed; a null list skips the run.
            var failedMatTaskList = App.App.Database.GetUploadTaskByStatusType(status, "BagDrop");
            if (failedMatTaskList != null)
            {
                foreach (var item in failedMatTaskList)
                {
                    // The endpoint takes a JSON array, so a payload stored as a bare object {...}
                    // becomes [{...}]; payloads from CreateUploadTask already start with '['.
                    if (!item.RequestPayload.StartsWith("["))
                        item.RequestPayload = "[" + item.RequestPayload + "]";

                    var taskRes = Task.Run(() => PostBagDropLabelRequest(item.RequestPayload)).Result;

                    if (taskRes)
                    {
                        item.Status = "Complete";
                        item.RunTime = DateTime.Now;
                        App.App.Database.UpdatePOSUploadTask(item);
                    }
                    else
                    {
                        // Failure escalates one step per pass. A task read as Incomplete becomes
                        // Failed. A task that fails again while retried from Failed becomes Error,
                        // which a later Failed pass no longer selects.
                        if (status != "Failed")
                            item.Status = "Failed";
                        else
                            item.Status = "Error";

                        item.RunTime = DateTime.Now;
                        App.App.Database.UpdatePOSUploadTask(item);
                    }
                }
            }
        }

        public static async Task CreateUploadTask(string labelId, string SchemeId, int numberOfLabels)
        {
            var consumer = new consumer(SchemeId);

            // The payload holds the scheme id as consumer, the label count and the UTC creation
            // time to the second, with no zone suffix.
            var payload = new BagDropLabelPayload()
            {
                labelId = labelId,
                numberOfLabels = numberOfLabels,
                consumer = consumer,
                generatedOn = DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ss")
            };

            var requestItem = JsonConvert.SerializeObject(payload);
            var requestPayload = "[" + requestItem + "]";

            var taskStatus = false;

            // Offline, or with SimulateOffline set, no post is tried; taskStatus stays false and
            // the task is stored as Incomplete for a later SyncBagDropLabels pass.
            if (Connectivity.NetworkAccess == NetworkAccess.Internet && !Settings.SimulateOffline)
                taskStatus = Task.Run(() => PostBagDropLabelRequest(requestPayload)).Result;
            else
                ServiceLocator.Logger.Information("[FTL] Kiosk Bag drop Label upload : No internet access");

            ServiceLocator.Logger.Information("Kiosk Bag drop Label upload result: " + (taskStatus ? "Complete" : "Incomplete"));
            ServiceLocator.Logger.Information(requestPayload);

            ServiceLocator.Logger.Information("Kiosk Bag drop Label - creating upload task in POSUploadTask");

            // The task is saved after the attempt, so its status already holds the outcome;
            // Reference carries the label id, and DueTime is ten minutes after creation.
            var utask = new POSUploadTask()
            {
                CreatedTime = DateTime.Now,
                ReportDate = DateTime.Now.Date,
                DueTime = DateTime.Now.AddMinutes(10),
                Status = taskStatus ? "Complete" : "Incomplete",
                Type = "BagDrop",
                RunTime = DateTime.Now,
                Reference = labelId,
                RequestPayload = requestPayload,
                ResponsePayload = string.Empty
            };

            App.App.Database.AddUploadTask(utask);
            ServiceLocator.Logger.Information("Kiosk Bag drop Label completed");
        }




        public static async Task<bool> PostBagDropLabelRequest(string jsonData)
        {

            // Login runs outside the try block, so an exception from it reaches the caller instead
            // of becoming false.
            await ProcessLoginAsync(Settings.POSID, Settings.Secret).ConfigureAwait(false);
            HttpResponseMessage serverRes = new();

            try
            {
                // ServerIP is joined with no separator, so it must end in '/'. crpId takes
                // RefundContainerReturnPoint, while the heartbeat and manifest URIs use
                // ContainerReturnPoint.
                string _ReqURI = Settings.ServerIP + "bags/{crpId}/drop-labels";

                _ReqURI = _ReqURI.Replace("{crpId}", Settings.RefundContainerReturnPoint);

                HttpRequestMessage request = new(HttpMethod.Post, _ReqURI);
                var client = App.UI.Services.HttpClientFactory.GetPinnedHttpClient();
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Settings.Token);
                client.DefaultRequestHeaders.Add("Accept", "application/json");

                StringContent content = new(jsonData, Encoding.UTF8, "application/json");

				HttpResponseMessage response = await client.PostAsync(_ReqURI, content).ConfigureAwait(false);
				var res = await response.Content.ReadAsStringAsync().ConfigureAwait(false);


                // The result rests only on the status code; any non-2xx answer logs the URI and
                // payload and returns false.
                if (!response.IsSuccessStatusCode)
                {
                    Log.Error(Title + "," + Settings.CurrentEmployeeName + ",PostBagDropLabelRequest Failed:" + response.ReasonPhrase);
                    Log.Error("Request :" + _ReqURI);
                    Log.Error("Payload :" + jsonData);
                   
                    return false;
                }
                
                ServiceLocator.Logger.Information("PostBagDropLabelRequest successful");
                return true;

            }
            catch (Exception ex)
            {
                // Exceptions raised while sending are logged and reported as false, which
                // SyncBagDropLabels counts as a failed attempt.
                ServiceLocator.Logger.Error(ex, Title + " failed");
                
                return false;
            }
        }

        /// <summary>
        /// Login to Api service to allow data upload and download
        /// </summary>
        /// <returns></returns>
        public static async Task<string> ProcessLoginAsync(string username, string password)
        {
            // Returns the login answer unchanged; manifests require "OK", heartbeats reject
            // "Invalid credentials", and this class does not look at it.
            var result = await HttpClientUtil.ProcessLoginAsync(username, password).ConfigureAwait(false);
            return result;
        }



    }
}
