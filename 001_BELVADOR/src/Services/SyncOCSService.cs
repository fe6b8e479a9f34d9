using BELVADOR.App.UI.Services;
using BELVADOR.Enum;
using BELVADOR.Model.Models;
using BELVADOR.Model.Network.Util;
using BELVADOR.Models.Sqlite;
using BELVADOR.Setting;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Net;
using System.Net.Http.Headers;
using System.Text;

namespace BELVADOR.Services
{
    /// <summary>
    /// Online coordination of bins: every POS device of a return point sends its bin changes to the
    /// scheme's online coordination service and reads back the bins the others changed. The base URL
    /// is the scheme settings' OcsServerUrl (else ServerIP + "ocs/"); the paths are
    /// {crp}/bins, {crp}/bins/{coordinationId}/{action} and {crp}/bays. Callers use it only when
    /// Settings.OnlineCSEnabled is set.
    /// </summary>
    public static class SyncOCSService
    {
        private static string Title = "SyncOCSService";

        /// <summary>
        /// The newest LastUpdatedOn read from the service; the next read asks only for bins changed
        /// since then.
        /// </summary>
        private static DateTime? lastBinsUpdate;

        private static readonly SemaphoreSlim binsGate = new(1, 1);

        /// <summary>
        /// True when the device is online and offline working is not simulated.
        /// </summary>
        public static bool CheckInternetAccess()
        {
            return Connectivity.NetworkAccess == NetworkAccess.Internet && !Settings.SimulateOffline;
        }

        /// <summary>
        /// Reads the bins changed since the last read and applies them, telling the views.
        /// </summary>
        public static Task GetBinsAsync()
        {
            return GetBinsAsync(false, false);
        }

        /// <summary>
        /// Reads the return point's bins from the service and applies them to the local database.
        /// With allBins every bin is read, else only those changed since the last read. Unless quiet,
        /// a "BinSynced" message tells the views when a bin changed; a quiet caller refreshes itself.
        /// </summary>
        public static async Task GetBinsAsync(bool allBins, bool quiet)
        {
            if (!CheckInternetAccess())
                return;

            await binsGate.WaitAsync().ConfigureAwait(false);
            try
            {
                string url = BinsUrl();
                if (!allBins && lastBinsUpdate != null)
                    url += "?since=" + Uri.EscapeDataString(lastBinsUpdate.Value.ToString("s"));

                string body = await SendAsync(HttpMethod.Get, url, null).ConfigureAwait(false);
                if (body == null)
                    return;

                List<ShipperUnitFromCS> bins = JsonConvert.DeserializeObject<List<ShipperUnitFromCS>>(body) ?? new List<ShipperUnitFromCS>();
                int changed = 0;
                foreach (ShipperUnitFromCS bin in bins)
                {
                    if (ApplyBin(bin))
                        changed++;
                    if (lastBinsUpdate == null || bin.LastUpdatedOn > lastBinsUpdate)
                        lastBinsUpdate = bin.LastUpdatedOn;
                }

                if (changed > 0)
                {
                    ServiceLocator.Logger.Information(Title + " : " + changed + " bins changed by online coordination");
                    if (!quiet)
                        MainThread.BeginInvokeOnMainThread(() => MessagingService.Instance.Send(nameof(SyncOCSService), "BinSynced", string.Empty));
                }
            }
            catch (Exception ex)
            {
                ServiceLocator.Logger.Error(ex, Title + " : GetBinsAsync failed");
            }
            finally
            {
                binsGate.Release();
            }
        }

        /// <summary>
        /// Reads the return point's number of bays and keeps it in Settings.TotalNumberOfBays,
        /// telling the views when it changed.
        /// </summary>
        public static async Task FetchAndUpdateBayCountAsync()
        {
            if (!CheckInternetAccess())
                return;

            try
            {
                string body = await SendAsync(HttpMethod.Get, BaseUrl() + Settings.ContainerReturnPoint + "/bays", null).ConfigureAwait(false);
                if (body == null)
                    return;

                int bays = JObject.Parse(body).Value<int?>("totalNumberOfBays") ?? 0;
                if (bays > 0 && bays != Settings.TotalNumberOfBays)
                {
                    ServiceLocator.Logger.Information(Title + " : number of bays changed from " + Settings.TotalNumberOfBays + " to " + bays);
                    Settings.TotalNumberOfBays = bays;
                    SettingsService.UpdateSetting("int", "TotalNumberOfBays", Settings.TotalNumberOfBays);
                    MainThread.BeginInvokeOnMainThread(() => MessagingService.Instance.Send(nameof(SyncOCSService), "BaysChanged", string.Empty));
                }
            }
            catch (Exception ex)
            {
                ServiceLocator.Logger.Error(ex, Title + " : FetchAndUpdateBayCountAsync failed");
            }
        }

        /// <summary>
        /// Sends one action on a bin (update, activate, replace, close or delete) with the bin as it
        /// now is; quantity is the count that goes with the action (the closing quantity). Returns
        /// the service's answer, or an empty string when it was not reached.
        /// </summary>
        public static async Task<string> ProcessBin(string action, ShipperUnit bin, int quantity = 0)
        {
            if (!CheckInternetAccess())
                return string.Empty;

            try
            {
                // Bins created while online coordination was on carry a Guid; others are found by asset id.
                string id = Guid.TryParse(bin.CoordinationId, out _) ? bin.CoordinationId : bin.AssetId;
                string url = BinsUrl() + "/" + Uri.EscapeDataString(id) + "/" + action;
                if (quantity != 0)
                    url += "?quantity=" + quantity;

                string body = await SendAsync(HttpMethod.Post, url, JsonConvert.SerializeObject(bin)).ConfigureAwait(false);
                ServiceLocator.Logger.Information(Title + " : " + action + " Shipper Unit " + bin.AssetId + (body == null ? " not sent" : " sent"));
                return body ?? string.Empty;
            }
            catch (Exception ex)
            {
                ServiceLocator.Logger.Error(ex, Title + " : ProcessBin " + action + " failed");
                return string.Empty;
            }
        }

        /// <summary>
        /// Sends a new bin (active when activateBin is set). Returns an empty string when the service
        /// kept it, else its reason (e.g. "AssetId is already taken: ...").
        /// </summary>
        public static async Task<string> CreateBin(string action, ShipperUnit bin, bool activateBin)
        {
            if (!CheckInternetAccess())
                return string.Empty;

            try
            {
                JObject payload = JObject.FromObject(bin);
                if (activateBin)
                    payload["State"] = (int)ShipperUnitState.Active;

                HttpResponseMessage response = await SendRequestAsync(HttpMethod.Post, BinsUrl(), payload.ToString(Formatting.None)).ConfigureAwait(false);
                if (response == null)
                    return string.Empty;

                string body = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                ServiceLocator.Logger.Information(Title + " : " + action + " Shipper Unit " + bin.AssetId + " answered " + (int)response.StatusCode);
                if (response.IsSuccessStatusCode)
                    return string.Empty;

                try
                {
                    return JObject.Parse(body).Value<string>("message") ?? body;
                }
                catch (JsonException)
                {
                    return body;
                }
            }
            catch (Exception ex)
            {
                ServiceLocator.Logger.Error(ex, Title + " : CreateBin failed");
                return string.Empty;
            }
        }

        /// <summary>
        /// Applies one bin read from the service: a deleted bin removes the local ready bin, an
        /// unknown one is added, a known one takes the service's details. As with the local
        /// coordination service, a state never moves backwards and only a closed bin takes the
        /// service's quantity, so counts still being made here are kept. Returns true on a change.
        /// </summary>
        private static bool ApplyBin(ShipperUnitFromCS remote)
        {
            ShipperUnit local = null;
            if (!string.IsNullOrEmpty(remote.CoordinationId))
                local = App.App.Database.GetShipperUnitsbyCoordId(remote.CoordinationId);
            if (local == null)
                local = App.App.Database.GetShipperUnitByAssetId(remote.AssetId);

            if (remote.State == (int)ShipperUnitState.Deleted)
            {
                if (local != null && local.State == (int)ShipperUnitState.Ready)
                {
                    App.App.Database.DeleteShipperByAssetId(local.AssetId);
                    return true;
                }
                return false;
            }

            if (local == null)
            {
                ShipperUnit added = JsonConvert.DeserializeObject<ShipperUnit>(JsonConvert.SerializeObject(remote));
                added.Id = 0;
                return App.App.Database.AddShipperUnit(added) == 1;
            }

            int state = Math.Max(local.State, remote.State);
            bool changed = local.State != state
                           || local.AssetId != remote.AssetId
                           || local.MaterialTypeDescription != remote.MaterialTypeDescription
                           || local.BayDescription != remote.BayDescription
                           || local.EmptyWeight != remote.EmptyWeight
                           || (state >= (int)ShipperUnitState.Closed && local.Quantity != remote.Quantity);
            if (!changed)
                return false;

            local.State = state;
            local.AssetId = remote.AssetId;
            local.CoordinationId = remote.CoordinationId;
            local.MaterialTypeDescription = remote.MaterialTypeDescription;
            local.MaterialTypeMaterialTypeId = remote.MaterialTypeMaterialTypeId;
            local.BayDescription = remote.BayDescription;
            local.EmptyWeight = remote.EmptyWeight;
            if (state >= (int)ShipperUnitState.Closed)
            {
                local.Quantity = remote.Quantity;
                local.Weight = remote.Weight;
                local.ConvertedWeight = remote.ConvertedWeight;
                local.ClosedOn = remote.ClosedOn;
            }
            App.App.Database.UpdateShipperUnit(local);
            return true;
        }

        private static string BaseUrl()
        {
            string url = StaticSettingsFactory.GetInstance()?.Settings?.OcsServerUrl;
            if (string.IsNullOrEmpty(url))
                url = Settings.ServerIP + "ocs/";
            return url.EndsWith("/") ? url : url + "/";
        }

        private static string BinsUrl()
        {
            return BaseUrl() + Settings.ContainerReturnPoint + "/bins";
        }

        /// <summary>
        /// Sends a request and returns the body of a successful answer, else null.
        /// </summary>
        private static async Task<string> SendAsync(HttpMethod method, string url, string json)
        {
            HttpResponseMessage response = await SendRequestAsync(method, url, json).ConfigureAwait(false);
            if (response == null)
                return null;
            string body = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
            if (response.StatusCode != HttpStatusCode.OK && response.StatusCode != HttpStatusCode.Created)
            {
                ServiceLocator.Logger.Information(Title + " : " + method + " " + url + " answered " + (int)response.StatusCode + " " + body);
                return null;
            }
            return body;
        }

        /// <summary>
        /// Logs in with the device's credentials and sends the request with its token; null when the
        /// login is refused.
        /// </summary>
        private static async Task<HttpResponseMessage> SendRequestAsync(HttpMethod method, string url, string json)
        {
            string login = await HttpClientUtil.ProcessLoginAsync(Settings.POSID, Settings.Secret, false).ConfigureAwait(false);
            if (login != "OK")
            {
                ServiceLocator.Logger.Information(Title + " : login failed, " + login);
                return null;
            }

            HttpClient client = App.UI.Services.HttpClientFactory.GetPinnedHttpClient();
            HttpRequestMessage message = new HttpRequestMessage(method, url);
            message.Headers.Authorization = new AuthenticationHeaderValue("Bearer", Settings.Token);
            if (json != null)
                message.Content = new StringContent(json, Encoding.UTF8, "application/json");
            return await client.SendAsync(message).ConfigureAwait(false);
        }
    }
}
