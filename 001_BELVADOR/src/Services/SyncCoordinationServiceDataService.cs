/*
 * Keeps this device's local shipper units, manifests and settings in step with a remote
 * coordination service over HTTP. ProcessCoordinationServices is the main pass. It checks the
 * network and a test endpoint, pushes local quantity deltas and any offline backlog, then pulls
 * records newer than the stored LastShipperUnit, LastManifest and LastSetting ids and applies them
 * to the local database. Outgoing changes are posted as JSON through PutDataAsync. When there is
 * no network, asset and manifest ids are queued in pipe-delimited strings in Setting.Settings and
 * replayed on a later pass. All shared state lives in Setting.Settings, and the
 * CoordinationServicesActive flag keeps two passes from overlapping.
 */
using System.Net;
using System.Text;
using CommunityToolkit.Mvvm.Messaging;
using BELVADOR.Enum;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Networking;
using Newtonsoft.Json;

namespace BELVADOR.Services;

/// <summary>
/// Has no instance state. Sync progress ids, offline queues and the enabled, available, offline and
/// active flags are all read from and written to Setting.Settings, which the rest of the app
/// shares.
/// </summary>
public static class SyncCoordinationServiceDataService
{
    /// <summary>
    /// Deferred so that ServiceLocator.Logger is read on the first log call rather than when the
    /// type initializes. Every entry carries SourceContext set to the class name.
    /// </summary>
    private static readonly Lazy<Serilog.ILogger> LazyLogger = new(() => ServiceLocator.Logger.ForContext("SourceContext", nameof(SyncCoordinationServiceDataService)));
    /// <summary>
    /// Each timeout bounds a CancellationTokenSource created per request. On expiry, PutDataAsync
    /// returns "failed", GetData logs and rethrows, and TestConnectionAsync returns false.
    /// </summary>
    private static readonly TimeSpan GetDataClientTimeout = TimeSpan.FromSeconds(10);
    private static readonly TimeSpan PutDataClientTimeout = TimeSpan.FromSeconds(20);
    private static readonly TimeSpan TestConnectionTimeout = TimeSpan.FromSeconds(3);
    /// <summary>
    /// Incremented on every TestConnectionAsync call. The logger context receives the value before
    /// the increment and the message text receives it after. The public setter lets other code
    /// reset the count.
    /// </summary>
    public static int TestConnectionAttempt { get; set; }

    private static Serilog.ILogger Logger => LazyLogger.Value;

    /// <summary>
    /// Runs once, when the class is first used, and subscribes to connectivity changes. On each
    /// change, if sync is enabled and the network is up, a full pass is started and its returned
    /// count is discarded. If a pass is already running, the Active flag makes the new call return
    /// 0 straight away.
    /// </summary>
    static SyncCoordinationServiceDataService()
    {
        App.UI.Services.MessagingService.Instance.Subscribe<string, ConnectivityChangedEventArgs>("SyncCoordinationServiceDataService", "OnInternetConnectivityChanged", (_, _) =>
        {
            if (Setting.Settings.CoordinationServicesEnabled && HasLanOrInternetAccess())
            {
                ProcessCoordinationServices();
            }
        });
    }

    public static string GetTestConnectionURL(string overrideIPaddress = "")
    {
        var URl = new StringBuilder();
        if (overrideIPaddress != string.Empty)
        {
            if (!overrideIPaddress.ToLower().Contains("http://"))
            {
                URl.Append("http://");
            }
            URl.Append(overrideIPaddress);
            if (!overrideIPaddress.ToLower().Contains(":8525"))
            {
                URl.Append(":8525");
            }
            URl.Append("/api/test_connection");
        }
        else
        {
            // The same prefix and port rules are applied to CoordinationServicesIPAddress.
            if (!Setting.Settings.CoordinationServicesIPAddress.ToLower().Contains("http://"))
            {
                URl.Append("http://");
            }
            URl.Append(Setting.Settings.CoordinationServicesIPAddress);
            if (!Setting.Settings.CoordinationServicesIPAddress.ToLower().Contains(":8525"))
            {
                URl.Append(":8525");
            }
            URl.Append("/api/test_connection");
        }
        return URl.ToString();
    }

    /// <summary>
    /// Applies the same scheme and port rules as the test URL and then adds the fixed service path
    /// and the web method. The method may carry path segments: "GetShipperUnitsbyId/42" ends the
    /// URL with ".../GetShipperUnitsbyId/42". GetData and PutDataAsync build every request URL
    /// here.
    /// </summary>
    public static string GetApiConnectionUrl(string webMethod)
    {
        var URl = new StringBuilder();
        if (!Setting.Settings.CoordinationServicesIPAddress.ToLower().Contains("http://"))
        {
            URl.Append("http://");
        }
        URl.Append(Setting.Settings.CoordinationServicesIPAddress);
        if (!Setting.Settings.CoordinationServicesIPAddress.ToLower().Contains(":8525"))
        {
            URl.Append(":8525");
        }

        URl.Append("/api/ZALROVIO.POS.CoordinationService/");
        URl.Append(webMethod);

        return URl.ToString();
    }

    /// <summary>
    /// A missing network only produces a warning, and the request is still attempted. The result is
    /// stored in CSNetworkCheckOK even when an override address is tested. An exception returns
    /// false and leaves CSNetworkCheckOK unchanged.
    /// </summary>
    public static bool TestConnection(string overrideIPaddress = "")
    {
        try
        {
            if (!HasLanOrInternetAccess())
            {
                Logger.Warning($"CS Test Connection request with no network, trying anyway...");
            }

            // Runs the async test on the thread pool and blocks on Result, so the await does not
            // resume on the caller's context while the caller is blocked.
            Setting.Settings.CSNetworkCheckOK = (Task.Run(async () => await TestConnectionAsync(overrideIPaddress))).Result;
            return Setting.Settings.CSNetworkCheckOK;
        }
        catch (Exception)
        {
            return false;
        }
    }

    /// <summary>
    /// Returns the sum of how far the three id counters moved during the pass. This is a difference
    /// of highest ids, not a record count. For example, shipper units 100→105, manifests 10→10 and
    /// settings 3→4 return 6. It returns 0 when sync is disabled, a pass is already active, there
    /// is no network, the test connection fails, or anything throws.
    /// </summary>
    public static int ProcessCoordinationServices(bool sendBinStatus = false)
    {
        ServiceLocator.Logger.Information("ProcessCoordinationServices: Started with SendBinStatus: {SendBinStatus}",sendBinStatus);
        // Only the call that set the Active flag clears it in finally, so a call rejected because
        // a pass is running never clears another pass's flag.
        var ownsPass = false;
        try
        {
            // CoordinationServicesActive stops a second pass from starting while one is running.
            // The finally block resets it for the pass that set it, even after the early returns.
            if (Setting.Settings.CoordinationServicesEnabled && !Setting.Settings.CoordinationServicesActive)
            {
                Setting.Settings.CoordinationServicesActive = true;
                ownsPass = true;
                // The network check comes after the flag is taken, so this early return, like the
                // one below, relies on finally to release the flag.
                if (!HasLanOrInternetAccess())
                {
                    Logger.Information("ProcessCoordinationServices: CS did not update due to No Network connection Available");
                    return 0;
                }

                // CoordinationServicesAvailable is the flag that PutShipperUnit,
                // PutShippingUnitQuantity and PutManifest read to decide whether to post anything,
                // so each pass refreshes it.
                Setting.Settings.CoordinationServicesAvailable = TestConnection();
                if (!Setting.Settings.CoordinationServicesAvailable)
                {
                    Logger.Information("CS NOT Available skipping operation {Operation}", nameof(ProcessCoordinationServices));
                    return 0;
                }

                if (Setting.Settings.CoordinationServicesAvailable)
                {
                    Logger.Information("ProcessCoordinationServices: Process Coordination Services started");
                    // Local transaction deltas are pushed on every pass, before any pull, whether
                    // or not anything was queued while offline.
                    SendActiveShipperUnits();
                    if (Setting.Settings.CoordinationServicesOffline) //Cs was offline need to send across current list to add to current
                    {
                        Logger.Information("ProcessCoordinationServices: ****** Processing Offline changes");
                        // Replays the offline backlog in order: shipper units (renames, then
                        // pending quantities), then settings, which only clears its queue, then
                        // manifests.
                        SendPendingShipperUnits();
                        SendPendingSettings();
                        SendPendingManifests();
                        // Only PendingManifests decides whether the offline flag stays set.
                        // Shipper-unit queues that failed to replay remain in their strings but do
                        // not keep the flag on.
                        Setting.Settings.CoordinationServicesOffline = Setting.Settings.PendingManifests != string.Empty;
                    }
                    else
                    {
                        Logger.Information("ProcessCoordinationServices: ****** NO Offline changes");
                    }

                    // Each stream is pulled from its last stored id. A return of 0 leaves the
                    // stored id unchanged. GetShipperUnits and GetManifests return the starting id
                    // when nothing new arrives.
                    var LastShipperUnit = Setting.Settings.LastShipperUnit;
                    var newLastShipperUnit = GetShipperUnits(LastShipperUnit);
                    if (newLastShipperUnit != 0)
                    {
                        Setting.Settings.LastShipperUnit = newLastShipperUnit;
                    }
                    var LastManifest = Setting.Settings.LastManifest;
                    var newLastManifest = GetManifests(LastManifest);
                    if (newLastManifest != 0)
                    {
                        Setting.Settings.LastManifest = newLastManifest;
                    }
                    var LastSetting = Setting.Settings.LastSetting;
                    var newLastSetting = GetSettings(LastSetting);
                    if (newLastSetting != 0)
                    {
                        Setting.Settings.LastSetting = newLastSetting;
                    }

                    // Persists the advanced ids before the counts are logged and before the
                    // optional bin status broadcast.
                    SettingsService.SaveCSSettings();

                    if (newLastShipperUnit - LastShipperUnit > 0)
                    {
                        Logger.Information("ProcessCoordinationServices: Number of Shipper Unit changes = " + (newLastShipperUnit - LastShipperUnit));
                    }

                    if (newLastSetting - LastSetting > 0)
                    {
                        Logger.Information("ProcessCoordinationServices: Number of settings changes = " + (newLastSetting - LastSetting));
                    }
                    if (newLastManifest - LastManifest > 0)
                    {
                        Logger.Information("ProcessCoordinationServices: Number of manifest changes = " + (newLastManifest - LastManifest));
                    }

                    // Set by the refresh path. It broadcasts every Ready, Active, Full and Closed
                    // bin as a StatusUpdate so that other devices reconcile against this one.
                    if (sendBinStatus)
                    {
                        Logger.Information("ProcessCoordinationServices: Sending open Bin status via refresh button");
                        SendBinStatus();
                        Logger.Information("ProcessCoordinationServices: Sending open Bin status completed");
                    }

                    Setting.Settings.CoordinationServicesActive = false;
                    // Each long difference is cast to int before summing.
                    return (int)(newLastShipperUnit - LastShipperUnit) + (int)(newLastManifest - LastManifest) + (int)(newLastSetting - LastSetting);
                    
                }

                Setting.Settings.CoordinationServicesActive = false;
                return 0;

            }
            else
            {
                return 0;
            }

        }
        catch (Exception ex)
        {
            Logger.Error(ex, "ProcessCoordinationServices: failed with '{Message}'", ex.Message);
            return 0;
        }

        finally
        {
            if (ownsPass)
                Setting.Settings.CoordinationServicesActive = false;
        }

    }

    /// <summary>
    /// Broadcasts bins state by state in a fixed order: Ready, Active, Full, Closed. Failures of
    /// individual posts are not checked, and the method always returns true.
    /// </summary>
    public static bool SendBinStatus()
    {
        SendBinStatus(App.App.Database.GetShipperUnitsOrderByState(ShipperUnitState.Ready));
        SendBinStatus(App.App.Database.GetShipperUnitsOrderByState(ShipperUnitState.Active));
        SendBinStatus(App.App.Database.GetShipperUnitsOrderByState(ShipperUnitState.Full));
        SendBinStatus(App.App.Database.GetShipperUnitsOrderByState(ShipperUnitState.Closed));

        return true;

    }

    /// <summary>
    /// Posts one DTO per bin and ignores the result. Nothing is queued on failure, and the network
    /// is not checked first. Null material and bay descriptions are replaced with the same defaults
    /// PutShipperUnit uses.
    /// </summary>
    public static bool SendBinStatus(List<Models.Sqlite.ShipperUnit> list)
    {
        foreach (var entry in list)
        {
            Logger.Information("Sending Status for " + entry.AssetId);
            var shipperUnitDto = new CoordinationService.Dto.ShipperUnitDto()
            {
                Id = entry.Id,
                AssetId = entry.AssetId,
                MaterialTypeDescription = entry.MaterialTypeDescription == null ? "Select Material Type" : entry.MaterialTypeDescription,
                BayDescription = entry.BayDescription == null ? "1" : entry.BayDescription,

                MaterialTypeImage = string.Empty,
                Quantity = entry.Quantity,
                State = entry.State,
                Weight = entry.Weight,
                CreatedOn = entry.CreatedOn,

                EmptyWeight = entry.EmptyWeight,
                ActiveEmployeeId = entry.ActiveEmployeeId,
                ActiveOn = entry.ActiveOn,

                ClosedEmployeeId = entry.ClosedEmployeeId,
                ClosedOn = entry.ClosedOn,
                ConvertedWeight = 0,
                CoordinationId = Setting.Settings.POSName + "|" + Setting.Settings.CoordinationServicesCode + "|StatusUpdate|" + DateTime.Now,

                CreatedEmployeeId = entry.CreatedEmployeeId,
                MaterialTypeId = entry.MaterialTypeId,
                MaterialTypeMaterialTypeId = string.IsNullOrEmpty(entry.MaterialTypeMaterialTypeId) ? string.Empty : entry.MaterialTypeMaterialTypeId,

                TransactionQuantity = entry.TransactionQuantity,
                TransactionQuantityRemote = 0,
                Version = entry.Version,
                AssetChecked = entry.AssetChecked,
                LastUpdatedOn = DateTime.Now,
            };
            // The CoordinationId built above has four pipe fields, POSName|code|StatusUpdate|time.
            // Receivers route exactly that shape to the StatusUpdate reconcile branch of
            // GetShipperUnits. The call blocks until the post completes or its 20 second timeout
            // ends.
            _ = Task.Run(async () => await PutDataAsync("PostShipperUnit", JsonConvert.SerializeObject(shipperUnitDto)))
                .Result;
        }

        return true;

    }

    /// <summary>
    /// A lighter pass that only pulls shipper units. It uses the same Active flag, the same network
    /// and test-connection gating, and the same return of 0 on any exception. The result is the
    /// shipper-unit id delta alone.
    /// </summary>
    public static int ProcessCoordinationServicesGetBins()
    {
        var ownsPass = false;
        try
        {
            if (Setting.Settings.CoordinationServicesEnabled && !Setting.Settings.CoordinationServicesActive)
            {
                Setting.Settings.CoordinationServicesActive = true;
                ownsPass = true;
                if (!HasLanOrInternetAccess())
                {
                    Logger.Information("CS did not update due to No Network connection Available");
                    return 0;
                }

                Setting.Settings.CoordinationServicesAvailable = TestConnection();
                if (!Setting.Settings.CoordinationServicesAvailable)
                {
                    Logger.Information("CS NOT Available skipping operation {Operation}", nameof(ProcessCoordinationServicesGetBins));
                    return 0;
                }

                if (Setting.Settings.CoordinationServicesAvailable)
                {
                    var LastShipperUnit = Setting.Settings.LastShipperUnit;
                    var newLastShipperUnit = GetShipperUnits(LastShipperUnit);
                    if (newLastShipperUnit != 0)
                    {
                        Setting.Settings.LastShipperUnit = newLastShipperUnit;
                    }

                    SettingsService.SaveCSSettings();

                    Setting.Settings.CoordinationServicesActive = false;
                    return (int)(newLastShipperUnit - LastShipperUnit);
                    
                }

                Setting.Settings.CoordinationServicesActive = false;
                return 0;

            }
            else
            {
                return 0;
            }

        }
        catch (Exception ex)
        {
            Logger.Error(ex, "ProcessCS Get Bins failed with '{Message}'", ex.Message);
            return 0;
        }

        finally
        {
            if (ownsPass)
                Setting.Settings.CoordinationServicesActive = false;
        }

    }

    /// <summary>
    /// Sends one QuantityUpdate per bin the database reports as having a transaction quantity.
    /// PutTransactionQuantity rethrows, so one exception stops the rest of the list. The catch here
    /// logs it, and the pass goes on to the offline replay.
    /// </summary>
    private static void SendActiveShipperUnits()
    {
        try
        {
            var list = new List<Models.Sqlite.ShipperUnit>();
            list = App.App.Database.GetShipperWithTransactionQuantity();
            if (list.Count != 0)
            {
                Logger.Information("Sending " + list.Count.ToString() + " bins with transaction quantities ");
                foreach (var Bin in list)
                {
                    PutTransactionQuantity(Bin);
                }
            }

        }
        catch (Exception ex)
        {
            Logger.Error(ex, "SendActiveShipperUnits failed with '{Message}'", ex.Message);
        }
    }

     /// <summary>
     /// Replays the two offline shipper-unit queues. RenamedShipperUnits holds "new|old|" pairs.
     /// Given "B7|B3|", Split gives ["B7","B3",""], B7 is found at index 0, and "B3" at index 1 is
     /// sent as the old asset id. Bins in the Shipped state are skipped. Each queue is cleared only
     /// if every send from it succeeded. Otherwise the whole string is kept, including entries
     /// already sent, which are sent again next time.
     /// </summary>
     private static void SendPendingShipperUnits()
    {
        try
        {
            Logger.Information("Sending pending bins after CS offline");
            List<Models.Sqlite.ShipperUnit> list = new List<Models.Sqlite.ShipperUnit>();
            list = App.App.Database.GetAllShipperUnits();
            var clearPending = true;
            var clearRenamed = true;
            if (list.Count != 0)
            {
                foreach (var Bin in list)
                {
                    if (Bin.State != (int)ShipperUnitState.Shipped)
                    {
                        // The substring test is a quick filter. The loop below finds the exact
                        // token position, and the token that follows it is the old asset id.
                        if (Setting.Settings.RenamedShipperUnits.Contains(Bin.AssetId + "|"))
                        {
                            var binArray = Setting.Settings.RenamedShipperUnits.Split('|');
                            var i = 0;
                            var foundIt = false;
                            foreach (var asset in binArray)
                            {
                                if (asset == Bin.AssetId)
                                {
                                    foundIt = true;
                                    break;
                                }
                                i += 1;
                            }
                            if (foundIt)
                            {
                                Logger.Information("SyncCoordinationServiceDataService.PutShipperUnit at SendPendingShipperUnits_1");
                                if (!PutShipperUnit(Bin, Bin.State, binArray[i + 1]))
                                    clearRenamed = false;
                            }
                        }

                        if (Setting.Settings.PendingShipperUnits.Contains(Bin.AssetId + "|"))
                        {
                            Logger.Information("SyncCoordinationServiceDataService.PutShipperUnit at SendPendingShipperUnits_2");
                            // For a QuantityUpdate message, ActiveEmployeeId carries the bin's
                            // state to the receiver. ProcessBinQuantityUpdate reads it there.
                            Bin.ActiveEmployeeId = Bin.State;
                            // On success the local transaction quantity is zeroed and saved.
                            // PutShipperUnit sends TransactionQuantityRemote as the delta for
                            // QuantityUpdate messages.
                            if (PutShipperUnit(Bin, (int)ShipperUnitState.QuantityUpdate, ""))
                            {
                                Bin.TransactionQuantity = 0;
                                App.App.Database.UpdateShipperUnit(Bin);
                            }
                            else
                            {
                                clearPending = false;
                            }
                        }
                    }
                }

            }
            if (clearPending)
            {
                Setting.Settings.PendingShipperUnits = string.Empty;
            }
            if (clearRenamed)
            {
                Setting.Settings.RenamedShipperUnits = string.Empty;
            }
        }
        catch (Exception ex)
        {
            Logger.Error(ex, "SendPendingShipperUnits failed with '{Message}'", ex.Message);
        }
    }

    /// <summary>
    /// PendingManifests holds "id|id|" tokens. Each queued manifest is reloaded by its ManifestId
    /// before sending. PutManifest returns "success" only when the server accepted the post. If it
    /// finds no network, it returns an empty string and re-queues the id, so the queue stays.
    /// </summary>
    private static void SendPendingManifests()
    {
        try
        {
            Logger.Information("Sending pending manifest after CS offline");
            var list = new List<Models.Sqlite.Manifest>();
            list = App.App.Database.GetManifests();
            var clearPending = true;
            if (list.Count != 0)
            {
                foreach (var manifest in list)
                {
                    if (Setting.Settings.PendingManifests.Contains(manifest.ManifestId + "|"))
                    {
                        if (PutManifest(App.App.Database.GetManifestByManifestId(manifest.ManifestId.ToString())) != "success")
                            clearPending = false;
                    }
                }

            }
            // The pending manifest list is cleared only when every PutManifest in it succeeded.
            if (clearPending)
            {
                Setting.Settings.PendingManifests = string.Empty;
            }
        }
        catch (Exception ex)
        {
            Logger.Error(ex, "SendPendingManifests failed with '{Message}'", ex.Message);
        }
    }

    /// <summary>
    /// No settings are posted here. The pending settings queue is only emptied.
    /// </summary>
    private static void SendPendingSettings()
    {
        try
        {
            Setting.Settings.PendingSettings = string.Empty;

        }
        catch (Exception ex)
        {
            Logger.Error(ex, "SendPendingSettings failed with '{Message}'", ex.Message);
        }
    }
    /// <summary>
    /// Pulls shared settings starting at fromId. If the response is empty and fromId is non-zero,
    /// the request is repeated from 0. Returns the highest id seen, never lower than fromId, or 0
    /// when there is no network, in which case the caller keeps its stored id. This method has no
    /// catch, so a failed request or an unparsable number reaches the caller.
    /// </summary>
    public static long GetSettings(long fromId)
    {
        var newFromId = fromId;

        if (!HasLanOrInternetAccess())
        {
            Logger.Information("No network detected");
            return 0;
        }


        var recCount = 0;
        var success = false;
        var Json1 = GetData(out success, "GetSettingsById/" + fromId.ToString());
        if (string.IsNullOrEmpty(Json1) && fromId != 0) //Try again with 0 for 1st time reset
        {
            Json1 = GetData(out success, "GetSettingsById/" + 0.ToString());
        }

        if (!string.IsNullOrEmpty(Json1))
        {
            // The server returns the list as a quoted JSON string, so the outer quotes are
            // stripped and its escapes decoded before parsing.
            Json1 = Json1.TrimStart('\"');
            Json1 = Json1.TrimEnd('\"');
            Json1 = JsonConvert.DeserializeObject<string>("\"" + Json1 + "\"");
            var dupItems = JsonConvert.DeserializeObject<List<Models.Sqlite.POSSetting>>(Json1).OrderBy(x => x.Id);
            // Items are handled in ascending id order, so a later change to the same setting
            // overwrites an earlier one. For example, with fromId 10 and ids 10, 11, 12, item 10
            // is skipped as already applied, 11 and 12 are applied, and 12 is returned.
            foreach (var item in dupItems)
            {
                var newId = item.Id;
                if (newFromId < newId)
                {
                    newFromId = newId;
                }
                if (item.Id != fromId)
                {
                    // A setting value has at least three pipe fields: the value, then the fields
                    // compared with POSName and the coordination code. Items from this device, or
                    // with a different code, are skipped. Names other than the three below are
                    // ignored and not counted.
                    var elements = item.Value.Split('|');
                    if (elements.Count() >= 3)
                    {
                        if (elements[1] != Setting.Settings.CoordinationServicesCode)
                        {
                            Logger.Information("*** Coordination Services Code descrepency exists for Setiing");
                        }
                        if (elements[1] == Setting.Settings.POSName || elements[2] != Setting.Settings.CoordinationServicesCode)
                        {
                            continue;
                        }
                        switch (item.Name)
                        {
                            case "ReceiptMessage":
                                recCount++;
                                Logger.Information("Setting ReceiptMessage updated to " + elements[0]);
                                Setting.Settings.ReceiptMessage = elements[0];
                                break;
                            case "TotalNumberOfBays":
                                recCount++;
                                Logger.Information("Setting TotalNumberOfBays updated to " + elements[0]);
                                // int.Parse throws on a non-numeric value, and the exception
                                // leaves GetSettings. The bins view is told to refresh only when
                                // the bay count actually changes.
                                var newValue = int.Parse(elements[0]);
                                if (newValue != Setting.Settings.TotalNumberOfBays)
                                {
                                    Setting.Settings.TotalNumberOfBays = newValue;
                                    App.UI.Services.MessagingService.Instance.Send<string, string>("BinsViewModel", "BinActivated", "");
                                }
                                break;
                            case "RecreateBinsMode":
                                recCount++;
                                Logger.Information("Setting RecreateBinsMode updated to " + elements[0]);
                                Setting.Settings.RecreateBinsMode = elements[0];
                                break;
                        }
                    }
                    else
                    {
                        Logger.Information("*** Coordination Services Code descrepency exists for Setting");
                    }

                }
            }
            return newFromId;
        }

        return newFromId;
    }

    /// <summary>
    /// Rebuilds the local bin table from the server. It deletes every local bin, resets the counter
    /// to 0, and pulls everything with includeThisDervice set, so records that came from this
    /// device are applied too. Returns false only when there is no network. If the fetch throws,
    /// the exception propagates after the bins have already been deleted.
    /// </summary>
    public static bool RepairShipperUnits()
    {

        if (!HasLanOrInternetAccess())
        {
            Logger.Information("RepairShipperUnits : No network detected");
            return false;
        }

        //clear out all bins
        Logger.Information("RepairShipperUnitsL: Clearing out all bins");
        App.App.Database.DeleteAllBins();
        Logger.Information("RepairShipperUnitsL: Resetting Bins Id counter to zero");
        Setting.Settings.LastShipperUnit = 0;
        var newLastShipperUnit = GetShipperUnits(Setting.Settings.LastShipperUnit, true,true);
        if (newLastShipperUnit != 0)
        {
            Setting.Settings.LastShipperUnit = newLastShipperUnit;
        }

        SettingsService.SaveCSSettings();
        return true;
    }

    /// <summary>
    /// Asks for shipper units changed since 24 hours before now, using a sortable date string.
    /// Returns the highest id in the response, or fromId when the response is empty. It also copies
    /// the second CoordinationId field of each record into CoordinationServicesCode, so the
    /// highest-id record with two or more fields decides the final code.
    /// </summary>
    public static long GetLastShipperUnitId(long fromId)
    {
        try
        {
            var success = false;
            long newFromId = 0;


            var Json1 = GetData(out success, "GetShipperUnits/{fromDateString}".Replace("{fromDateString}", DateTime.Now.AddDays(-1).ToString("yyyy-MM-ddTHH:mm:ss")));
            if (!string.IsNullOrEmpty(Json1))
            {
                // Uses the same quoted-string unwrapping as GetSettings before parsing the list.
                Json1 = Json1.TrimStart('\"');
                Json1 = Json1.TrimEnd('\"');
                Json1 = JsonConvert.DeserializeObject<string>("\"" + Json1 + "\"");
                var dupItems = JsonConvert.DeserializeObject<List<Models.Sqlite.ShipperUnit>>(Json1).OrderBy(x => x.Id);
                foreach (var item in dupItems)
                {
                    var newId = item.Id;
                    if (newFromId < newId)
                    {
                        newFromId = newId;
                    }
                    var elements = item.CoordinationId.Split('|');
                    if (elements.Length >= 2)
                    {
                        Setting.Settings.CoordinationServicesCode = elements[1];
                    }
                }

                return newFromId;
            }

            return fromId;
        }
        catch (Exception ex)
        {
            Logger.Error(ex, "GetLastShipperUnitId failed with '{Message}'", ex.Message);
            throw;
        }
    }

    /// <summary>
    /// Pulls shipper units starting at fromId, with the same retry from 0 on an empty response.
    /// Returns the highest id seen, counted up from 0, or fromId when there is no network or the
    /// response is empty. processQuantity false skips QuantityUpdate records. includeThisDervice
    /// makes every record count as coming from another device. Any exception is logged and
    /// rethrown.
    /// </summary>
    public static long GetShipperUnits(long fromId, bool processQuantity = true, bool includeThisDervice = false)
    {
        var recCount = 0;
        var success = false;
        var stateChanges = false;
        var elementCountProblems = 0;
        

        try
        {
            if (!HasLanOrInternetAccess())
            {
                Logger.Information("GetShipperUnits : No network detected");
                return fromId;
            }

            
            long newFromId = 0;
            var refreshRequired = false;
            var Json1 = GetData(out success, "GetShipperUnitsbyId/" + fromId.ToString());
            if (string.IsNullOrEmpty(Json1) && fromId != 0) //Try again with 0 for 1st time reset
            {
                Json1 = GetData(out success, "GetShipperUnitsbyId/" + 0.ToString());
            }

            if (!string.IsNullOrEmpty(Json1))
            {
                Json1 = Json1.TrimStart('\"');
                Json1 = Json1.TrimEnd('\"');
                Json1 = JsonConvert.DeserializeObject<string>("\"" + Json1 + "\"");
                var dupItems = JsonConvert.DeserializeObject<List<Models.Sqlite.ShipperUnit>>(Json1).OrderBy(x => x.Id);
                // A CoordinationId has the form POSName|code|oldAssetId from PutShipperUnit, or
                // POSName|code|StatusUpdate|time from SendBinStatus. It must have at least two
                // fields. With fewer, elements[1] throws and the whole batch goes to the catch.
                foreach (var item in dupItems)
                {
                    var newId = item.Id;
                    if (newFromId < newId)
                    {
                        newFromId = newId;
                    }
                    var elements = item.CoordinationId.Split('|');

                    var notToChange = false;
                    if (item.Id == fromId) //ignore something we already changed
                    {
                        notToChange = true;
                    }

                    if (!processQuantity && item.State == (int)ShipperUnitState.QuantityUpdate)
                    {
                        notToChange = true;
                    }

                    // Replacing the sender name makes the sender check below pass for this
                    // device's own records, and it overrides both skip reasons above.
                    if (includeThisDervice)
                    {
                        elements[0] = "all devices";
                        notToChange = false;
                    }

                    // Records with a different code are counted and logged once after the loop.
                    // They are never applied, because both branches below require a matching code.
                    if (elements[1] != Setting.Settings.CoordinationServicesCode)
                    {
                        elementCountProblems += 1;
                        stateChanges = true;
                    }

                    // A StatusUpdate is a full snapshot from another device. A missing local bin
                    // that is not shipped is inserted with its Id zeroed. An existing one has
                    // quantity, state and material each overwritten with the remote value when
                    // they differ.
                    if (elements.Length == 4 && elements[0] != Setting.Settings.POSName && elements[1] == Setting.Settings.CoordinationServicesCode 
                                             && !notToChange && elements[2] =="StatusUpdate")
                    {
                        recCount++;
                        var bin2 = App.App.Database.GetShipperUnitForUpdateNotShipped(item.AssetId);
                         if (bin2 == null)
                        {
                            item.Id = 0;
                            App.App.Database.AddShipperUnit(item);
                            App.UI.Services.MessagingService.Instance.Send<string, string>("BinsViewModel", "BinActivated", "");
                        }
                         else
                         {
                             if (item.Quantity != bin2.Quantity || item.State != bin2.State ||
                                 item.MaterialTypeDescription != bin2.MaterialTypeDescription)
                             {
                                 if (item.Quantity != bin2.Quantity)
                                 {
                                     Logger.Information("StatusUpdate : Qty descrepency for " + item.AssetId + ", Expected bin qty = " + item.Quantity + ", Existing qty = " + bin2.Quantity);
                                     UpdateBinQuantity(bin2, item.Quantity);
                                 } 
                                 if (item.State != bin2.State)
                                 {
                                     Logger.Information("StatusUpdate : Bin status descrepency for " + item.AssetId + ", Expected bin status = " + item.State + ", Existing status = " + bin2.State);
                                     UpdateBinState(bin2, item.State);
                                 } 
                                 if (item.MaterialTypeDescription != bin2.MaterialTypeDescription)
                                 {
                                    Logger.Information("StatusUpdate : Bin material type descrepency for " + item.AssetId + ", Expected material = " + item.MaterialTypeDescription + ", Existing material = " + bin2.MaterialTypeDescription);
                                    // The local bin is the first argument and receives the remote
                                    // record's material fields.
                                    UpdateBinMaterialType(bin2,item);
                                  }
                             }
                             else
                             {
                                 Logger.Information("StatusUpdate : All good for " + item.AssetId + ", Expected bin qty = " + item.Quantity + " Expected status = " + item.State + " Expected material = " + item.MaterialTypeDescription);
                             }
                         }
                    }
                    else
                    {
                        // Any other record from another device with a matching code goes to
                        // UpdateBin, which chooses a handler by state. A true result marks that
                        // asset as edited and triggers one full refresh after the loop.
                        if (elements[0] != Setting.Settings.POSName && elements[1] == Setting.Settings.CoordinationServicesCode &&
                            !notToChange)
                        {
                            recCount++;
                            var refreshNow = UpdateBin(item);
                            if (refreshNow)
                            {
                                App.UI.Services.MessagingService.Instance.Send<string, string>("BinsViewModel", "BinEdited", item.AssetId);
                                refreshRequired = true;
                            }
                        }
                    }
                }

                // Only one BinActivated message is sent per batch, however many records asked for
                // a refresh.
                if (refreshRequired)
                {
                    Logger.Information("GetShipperUnits : Applying CS sourced changes");
                    App.UI.Services.MessagingService.Instance.Send<string, string>("BinsViewModel", "BinActivated", "");
                }

                if (recCount > 0)
                {
                    Logger.Information("GetShipperUnits : Number of transactions applied = " + recCount);
                }

                if (stateChanges)
                {
                    Logger.Information("GetShipperUnits : **** Number of CS Code descrepencies  = " + elementCountProblems);
                }
                return newFromId;
            }

            return fromId;
        }
        catch (Exception ex)
        {
            Logger.Error(ex, "GetShipperUnits failed with '{Message}'", ex.Message);
            throw;
        }
    }

    /// <summary>
    /// Copies the three material fields from the second argument onto the first and saves the
    /// first.
    /// </summary>
    private static void UpdateBinMaterialType(Models.Sqlite.ShipperUnit bin, Models.Sqlite.ShipperUnit bin2)
    {
        bin.MaterialTypeDescription = bin2.MaterialTypeDescription;
        bin.MaterialTypeId = bin2.MaterialTypeId;
        bin.MaterialTypeMaterialTypeId = bin2.MaterialTypeMaterialTypeId;
        App.App.Database.UpdateShipperUnit(bin);
        
    }

    private static void UpdateBinState(Models.Sqlite.ShipperUnit bin, int state)
    {
        bin.State = state;
        App.App.Database.UpdateShipperUnit(bin);
    }

    private  static void UpdateBinQuantity(Models.Sqlite.ShipperUnit bin, long qty)
    {
        bin.Quantity = qty;
        App.App.Database.UpdateShipperUnit(bin);
    }

    /// <summary>
    /// Picks a handler from the remote record's state. A refresh is requested for Full, Active,
    /// Ready and any unlisted state. QuantityUpdate, Deleted, Closed and Shipped records are
    /// applied without one.
    /// </summary>
    private static bool UpdateBin(Models.Sqlite.ShipperUnit bin)
    {
        var refreshRequired = false;
        switch (bin.State)
        {
            case (int)ShipperUnitState.QuantityUpdate:
                ProcessBinQuantityUpdate(bin);
                break;
            case (int)ShipperUnitState.Deleted:
                ProcessBinDeletion(bin);
                break;
            case (int)ShipperUnitState.Full:
                refreshRequired = true;
                ProcessBinChangeUpdate(bin);
                break;
            case (int)ShipperUnitState.Active:
                refreshRequired = true;
                ProcessBinChangeUpdate(bin);
                break;
            case (int)ShipperUnitState.Closed:
                ProcessBinChangeUpdate(bin);
                break;
            case (int)ShipperUnitState.Shipped:
                ProcessBinChangeUpdate(bin);
                break;
            case (int)ShipperUnitState.Ready:
                refreshRequired = true;
                ProcessBinChangeUpdate(bin);
                break;
            default:
                refreshRequired = true;
                 ProcessBinChangeUpdate(bin);
                break;
        }

        return refreshRequired;
    }

    /// <summary>
    /// Pulls manifests starting at fromId, with the same retry from 0. Each remote LicensePlate
    /// carries "plate|POSName|code|carrier|processor|asset..." as built by PutManifest. Only
    /// records with at least six fields (so at least one asset), from another device and with a
    /// matching code are used. On an exception, the highest id reached so far is returned, so the
    /// caller still advances its stored id.
    /// </summary>
    public static long GetManifests(long fromId)
    {
        var newFromId = fromId;
        try
        {
            if (!HasLanOrInternetAccess()) return newFromId;
            var success = false;
            var Json1 = GetData(out success, "GetManifestsById/" + fromId.ToString());
            if (string.IsNullOrEmpty(Json1) && fromId != 0) //Try again with 0 for 1st time reset
            {
                Json1 = GetData(out success, "GetManifestsById/" + 0.ToString());
            }

            if (!string.IsNullOrEmpty(Json1))
            {
                Json1 = Json1.TrimStart('\"');
                Json1 = Json1.TrimEnd('\"');
                Json1 = JsonConvert.DeserializeObject<string>("\"" + Json1 + "\"");
                var dupItems = JsonConvert
                    .DeserializeObject<List<Models.Sqlite.Manifest>>(Json1).OrderBy(x => x.Id);
                foreach (var Item in dupItems)
                {
                    var notToChange = false;
                    var Id = Item.Id;
                    if (newFromId < Id)
                    {
                        newFromId = Id;
                    }

                    var elements = Item.LicensePlate.Split('|');
                    if (Item.Id == fromId) //keep it
                    {
                        notToChange = true;
                    }

                    if (elements.Length >= 6 && !notToChange &&
                        elements[1] != Setting.Settings.POSName &&
                        elements[2] == Setting.Settings.CoordinationServicesCode)
                    {
                        // The plate is cut down to its first field, and UpdateManifest runs before
                        // the existence check. The record is added only when no local manifest has
                        // this ManifestId.
                        Item.LicensePlate = elements[0];
                        App.App.Database.UpdateManifest(Item);
                        var haveM = App.App.Database.GetManifestByManifestId(Item.ManifestId);
                        if (haveM == null)
                        {
                            Item.Id = 0;
                            // Carrier and processor are looked up by name. When a name has no
                            // local match, the id received from the server is kept.
                            var carriers = App.App.Database.GetCarrierByName(elements[3]);
                            if (carriers != null)
                            {
                                Item.CarrierId = carriers.CarrierId;
                            }
                            var proccesors = App.App.Database.GetProcessorByName(elements[4]);
                            if (proccesors != null)
                            {
                                Item.ProcessorId = proccesors.ProcessorId;
                            }
                            var newId = App.App.Database.AddManifest(Item);
                            if (newId !=0)
                            { 
                                Logger.Information("Manifest added by CS :" + Item.ManifestId);
                                // Fields from index five onward are asset ids. Each one that
                                // matches a local bin is linked to the new manifest; unmatched
                                // ones are skipped. For example, "P1|POS2|C1|Car|Proc|A7|A8" links
                                // A7 and A8.
                                for (var i = 5; i < elements.Length; i++)
                                {
                                    var shipper = App.App.Database.GetShipperUnitByAssetIdForManifest(elements[i]);
                                    if (shipper != null)
                                    {
                                        var manifestShipperUnit = new Models.Sqlite.ManifestShipperUnit
                                        {
                                            LastUpdatedOn = DateTime.Now,
                                            ManifestId = newId,
                                            ShipperUnitId = shipper.Id
                                        };
                                        App.App.Database.AddManifestShipperUnit(manifestShipperUnit);
                                    }
                                }
                            }
                            else
                            {
                                Logger.Information("*** Manifest NOT added by CS : " + Item.ManifestId);
                            }

                        }
                    }
                }

                return newFromId;
            }

            return newFromId;
        }
        catch (Exception ex)
        {
            Logger.Error(ex, "GetManifests failed with '{Message}'", ex.Message);
            return newFromId;
        }
    }

    /// <summary>
    /// Sends the bin's TransactionQuantityRemote as a QuantityUpdate delta. On success it zeroes
    /// that delta and saves the bin. On failure it only logs. PutShipperUnit itself queues the
    /// asset when there is no network. Exceptions are logged and rethrown to
    /// SendActiveShipperUnits.
    /// </summary>
    private static void PutTransactionQuantity(Models.Sqlite.ShipperUnit Bin)
    {
        try
        {
            Logger.Information("SyncCoordinationServiceDataService.PutShipperUnit at PutTransactionQuantity");
            // The state is carried in ActiveEmployeeId for the receiver, and the employee id is
            // put back before the bin is saved locally.
            var activeEmployeeId = Bin.ActiveEmployeeId;
            Bin.ActiveEmployeeId = Bin.State;
            var sent = PutShipperUnit(Bin, (int)ShipperUnitState.QuantityUpdate);
            Bin.ActiveEmployeeId = activeEmployeeId;
            if (sent)
            {
                Bin.TransactionQuantityRemote = 0;
                App.App.Database.UpdateShipperUnit(Bin);//if shipped we'll get a clean version back sometime later
                Logger.Information("Send Trans qty successful");
            }
            else
            {
                Logger.Information("Send Trans qty failed");
            }
        }
        catch (Exception ex)
        {
            Logger.Error(ex, "PutTransactionQuantity failed with '{Message}'", ex.Message);
            throw;
        }

    }

    /// <summary>
    /// A catch-up broadcast. Every Ready, Active, Full and Closed bin is sent as a QuantityUpdate
    /// with its state in ActiveEmployeeId. The remote delta is cleared and the bin saved only when
    /// its send succeeds. With doUpdate, a full pass runs afterwards to pull the server's view.
    /// Exceptions are logged and rethrown.
    /// </summary>
    public static bool PutAllShipperUnits(bool doUpdate)
    {
        try
        {
            var bins = App.App.Database.GetShipperUnitsbyState(ShipperUnitState.Ready);
            foreach (var bin in bins)
            {
                Logger.Information("Sending Catchup Status for Ready Bin " + bin.AssetId);
                bin.ActiveEmployeeId = (int)ShipperUnitState.Ready;
                if (PutShipperUnit(bin, (int)ShipperUnitState.QuantityUpdate))
                {
                    bin.TransactionQuantityRemote = 0;
                    App.App.Database.UpdateShipperUnit(bin);
                }
            }

            bins = App.App.Database.GetShipperUnitsbyState(ShipperUnitState.Active);
            foreach (var bin in bins)
            {
                Logger.Information("Sending Catchup Status/Quantity for Active Bin " + bin.AssetId);
                bin.ActiveEmployeeId = (int)ShipperUnitState.Active;
                if (PutShipperUnit(bin, (int)ShipperUnitState.QuantityUpdate))
                {
                    bin.TransactionQuantityRemote = 0;
                    App.App.Database.UpdateShipperUnit(bin);
                }
            }
            bins = App.App.Database.GetShipperUnitsbyState(ShipperUnitState.Full);
            foreach (var bin in bins)
            {
                Logger.Information("Sending Catchup Status/Quantity for Full Bin " + bin.AssetId);
                bin.ActiveEmployeeId = (int)ShipperUnitState.Full;
                if (PutShipperUnit(bin, (int)ShipperUnitState.QuantityUpdate))
                {
                    bin.TransactionQuantityRemote = 0;
                    App.App.Database.UpdateShipperUnit(bin);
                }
            }

            bins = App.App.Database.GetShipperUnitsbyState(ShipperUnitState.Closed);
            foreach (var bin in bins)
            {
                Logger.Information("Sending Catchup Status/Quantity for Closed Bin " + bin.AssetId);
                bin.ActiveEmployeeId = (int)ShipperUnitState.Closed;
                if (PutShipperUnit(bin, (int)ShipperUnitState.QuantityUpdate))
                {
                    bin.TransactionQuantityRemote = 0;
                    App.App.Database.UpdateShipperUnit(bin);
                }
            }

            if (doUpdate)
            {
                //now pull CS version of current data down
                Logger.Information("Process CS catchup started");
                ProcessCoordinationServices();
                Logger.Information("Process CS catch up ended");
            }

            return true;
        }
        catch (Exception ex)
        {
            Logger.Error(ex, "PutAllShipperUnits failed with '{Message}'", ex.Message);
            throw;
        }
    }

    /// <summary>
    /// Appends a "new|old|" pair unless the new id is already present, in which case the first old
    /// id is kept. For example, "" becomes "B7|B3|", and adding (B9, B4) then gives "B7|B3|B9|B4|".
    /// SendPendingShipperUnits reads pairs in this layout.
    /// </summary>
    private static void AddToRenamed(string AssetId, string oldAssetId)
    {
        try
        {
            if (Setting.Settings.RenamedShipperUnits == string.Empty)
            {
                Setting.Settings.RenamedShipperUnits = AssetId + "|" + oldAssetId + "|";
            }
            else
            {
                if (Setting.Settings.RenamedShipperUnits.Contains(AssetId + "|"))
                {
                    ; //already there - should not happen
                }
                else
                {
                    Setting.Settings.RenamedShipperUnits =
                        Setting.Settings.RenamedShipperUnits + AssetId + "|" + oldAssetId + "|";
                }
            }
        }
        catch (Exception ex)
        {
            Logger.Error(ex, "AddToPending failed with '{Message}'", ex.Message);
        }

    }

    /// <summary>
    /// Appends "AssetId|" unless that token is already in the string, so each asset is queued at
    /// most once. SendPendingShipperUnits clears the whole string once every queued send succeeds.
    /// </summary>
    private static void AddToPending(string AssetId)
    {
        try
        {
            if (Setting.Settings.PendingShipperUnits == string.Empty)
            {
                Setting.Settings.PendingShipperUnits = AssetId + "|";
            }
            else
            {
                if (Setting.Settings.PendingShipperUnits.Contains(AssetId + "|"))
                {
                    ; //already there - should not happen
                }
                else
                {
                    Setting.Settings.PendingShipperUnits = Setting.Settings.PendingShipperUnits + AssetId + "|";
                }
            }
        }
        catch (Exception ex)
        {
            Logger.Error(ex, "AddToPending failed with '{Message}'", ex.Message);
        }
    }
    /// <summary>
    /// Returns true only when the server reports success. With no network, it sets the offline flag
    /// if sync was available and enabled, queues the asset as renamed or pending, and returns
    /// false. With the network up but sync unavailable or disabled, nothing is posted and it
    /// returns false. The CoordinationId POSName|code|oldAssetId lets receivers tell a rename apart
    /// in ProcessBinChangeUpdate.
    /// </summary>
    public static bool PutShipperUnit(Models.Sqlite.ShipperUnit s, int setState = 0, string oldAssetId = "")
    {
        try
        {
            Logger.Information("PutShipperUnit called Bin Id: {Bin}, AssetId: {AssetId}, State: {State}", s.Id, s.AssetId, setState);
            var Json1 = string.Empty;
            if (!HasLanOrInternetAccess())
            {

                if (Setting.Settings.CoordinationServicesAvailable &&
                    Setting.Settings.CoordinationServicesEnabled &&
                    !Setting.Settings.CoordinationServicesOffline)
                {
                    Logger.Information("*** CS flagged as offline");
                    Setting.Settings.CoordinationServicesOffline = true;
                }

                if (Setting.Settings.CoordinationServicesAvailable && Setting.Settings.CoordinationServicesEnabled)
                {
                    var Id = s.AssetId;
                    if (oldAssetId != string.Empty)
                    {
                        AddToRenamed(Id, oldAssetId);
                    }
                    else
                    {
                        AddToPending(Id);
                    }

                    Logger.Information("CS offline - No network for " + Id);
                }

                return false;

            }

            if (setState == 0) //use the one the bin supplies, allow overide via setstate
            {
                setState = s.State;
            }
            long trankeepersent = 0;
            // For example, a bin with TransactionQuantityRemote 3 sent as a QuantityUpdate carries
            // 3. A receiver with an Active, Ready or Full bin adds 3 to its Quantity. Any other
            // state sends 0 in this field.
            if (setState == (int)ShipperUnitState.QuantityUpdate) //then only send the change to CS
            {
                trankeepersent = s.TransactionQuantityRemote;
            }

            if (Setting.Settings.CoordinationServicesAvailable && Setting.Settings.CoordinationServicesEnabled)
            {
                var shipperUnitDto = new CoordinationService.Dto.ShipperUnitDto()
                {
                    Id = s.Id,
                    AssetId = s.AssetId,
                    MaterialTypeDescription = s.MaterialTypeDescription == null ? "Select Material Type" : s.MaterialTypeDescription,
                    BayDescription = s.BayDescription == null ? "1" : s.BayDescription,
                    
                    MaterialTypeImage = string.Empty,
                    Quantity = s.Quantity,
                    State = setState,
                    Weight = s.Weight,
                    CreatedOn = s.CreatedOn,

                    EmptyWeight = s.EmptyWeight,
                    ActiveEmployeeId = s.ActiveEmployeeId,
                    ActiveOn = s.ActiveOn,

                    ClosedEmployeeId = s.ClosedEmployeeId,
                    ClosedOn = s.ClosedOn,
                    ConvertedWeight = 0,
                    CoordinationId = Setting.Settings.POSName + "|" + Setting.Settings.CoordinationServicesCode + "|" + oldAssetId,

                    CreatedEmployeeId = s.CreatedEmployeeId,
                    MaterialTypeId = s.MaterialTypeId,
                    MaterialTypeMaterialTypeId = string.IsNullOrEmpty(s.MaterialTypeMaterialTypeId) ? string.Empty : s.MaterialTypeMaterialTypeId,
                    
                    TransactionQuantity = s.TransactionQuantity,
                    TransactionQuantityRemote = trankeepersent,
                    Version = s.Version,
                    AssetChecked = s.AssetChecked,
                    LastUpdatedOn = DateTime.Now,
                };

                var newbin = JsonConvert.SerializeObject(shipperUnitDto);
                Json1 = Task.Run(async () => await PutDataAsync("PostShipperUnit", newbin)).Result;
                if (Json1 != "success")
                {
                    Logger.Information("PutDataAsync/PostShipperUnit failed for {AssetId} with result {Result}, State: {State}", s.AssetId, Json1, setState);
                }
                else
                {
                    Logger.Information("Shipper Unit " + s.AssetId + " details sent to CS ");
                }
            }

            return Json1 == "success";

        }
        catch (Exception ex)
        {
            Logger.Error(ex, "PostShipperUnit failed with '{Message}'", ex.Message);
            return false;
        }
    }
    /// <summary>
    /// Posts a quantity record flagged Synced "Y". With no network it sets the offline flag but
    /// queues nothing, so the record is not replayed later. Returns true only on a reported
    /// success. When sync is unavailable or disabled, the empty result is logged as a failure.
    /// </summary>
    public static bool PutShippingUnitQuantity(Models.Sqlite.ShippingUnitQuantity s)
    {
        try
        {
            var Json1 = string.Empty;
            if (!HasLanOrInternetAccess())
            {

                if (Setting.Settings.CoordinationServicesAvailable &&
                    Setting.Settings.CoordinationServicesEnabled &&
                    !Setting.Settings.CoordinationServicesOffline)
                {
                    Logger.Information("*** CS flagged as offline");
                    Setting.Settings.CoordinationServicesOffline = true;
                }

                if (Setting.Settings.CoordinationServicesAvailable && Setting.Settings.CoordinationServicesEnabled)
                {
                    Logger.Information("CS offline - No network for " + s.AssetId);
                }
                return false;
            }
            if (Setting.Settings.CoordinationServicesAvailable && Setting.Settings.CoordinationServicesEnabled)
            {
                var trans = new CoordinationService.Dto.ShippingUnitQuantityDto()
                {
                    AssetId = s.AssetId,
                    Quantity = s.Quantity,
                    DeviceName = s.DeviceName,
                    Synced = "Y"
                };
                
                Json1 = Task.Run(async () => await PutDataAsync("ShippingUnitQuantity", JsonConvert.SerializeObject(trans))).Result;
            }
            if (Json1 != "success")
            {
                Logger.Information("PutDataAsync/PostCSTransactionMaterial failed for AssetId: {AssetId} with '{Message}'", s.AssetId, Json1);
            }
            else
            {
                Logger.Information("Shipper Unit " + s.AssetId + " details sent to CS ");
            }
            return Json1 == "success";

        }
        catch (Exception ex)
        {
            Logger.Error(ex, "PostCSTransactionMaterial failed with '{Message}'", ex.Message);
            return false;
        }
    }

    /// <summary>
    /// Returns "success" when the post is accepted, the server's response text when it is rejected,
    /// an empty string when sync is disabled or the manifest was queued, and "failed" on an
    /// exception. With no network, or with the service marked unavailable, the manifest id is
    /// queued and the offline flag is set.
    /// </summary>
    public static string PutManifest(Models.Sqlite.Manifest s)
    {
        try
        {
            var Json1 = string.Empty;
            if (Setting.Settings.CoordinationServicesEnabled)
            {
                if (!HasLanOrInternetAccess())
                {
                    AddPendingManifest(s.ManifestId);
                    Setting.Settings.CoordinationServicesOffline = true;
                    Logger.Information("Manifest " + s.ManifestId + " flagged as pending");
                    return string.Empty;
                }

                var carrier = App.App.Database.GetCarrier(s.CarrierId);
                var processor = App.App.Database.GetProcessor(s.ProcessorId);
                var manifestShippers = App.App.Database.GetManifestShipperUnitByManifestId(s.Id);
                var LisencePlate = string.Empty;
                // Builds "|asset|asset..." from the manifest's bins. If a linked bin is not found,
                // reading AssetId throws and the method returns "failed".
                foreach (var manifestShipper in manifestShippers)
                {
                    var bin = App.App.Database.GetShipperUnitByShipperUnitId((int)manifestShipper.ShipperUnitId);
                    LisencePlate = LisencePlate + "|" + bin.AssetId;

                }

                if (Setting.Settings.CoordinationServicesAvailable && Setting.Settings.CoordinationServicesEnabled)
                {
                    var manifestDto = new CoordinationService.Dto.ManifestDto()
                    {
                        Id = s.Id,
                        ManifestId = s.ManifestId,
                        IsTransfer = s.IsTransfer,

                        State = s.State,
                        TotalWeight = s.TotalWeight,
                        LicensePlate = s.LicensePlate + "|" + Setting.Settings.POSName + "|" +
                                       Setting.Settings.CoordinationServicesCode + "|" + carrier?.name + "|" +
                                       processor?.name + LisencePlate,
                        ProcessorId = s.ProcessorId,
                        CarrierId = s.CarrierId,
                        CreatedEmployeeId = s.CreatedEmployeeId,

                        CreatedOn = s.CreatedOn,
                        LastUpdatedOn = DateTime.Now,
                        UploadedOn = s.UploadedOn,
                    };

                    var newManifest = JsonConvert.SerializeObject(manifestDto);
                    Json1 = Task.Run(async () => await PutDataAsync("PostManifest", newManifest)).Result;
                    Logger.Information("Manifest " + s.ManifestId + " details sent to CS, Result : " + Json1);
                }
                else
                {
                    AddPendingManifest(s.ManifestId);
                    Setting.Settings.CoordinationServicesOffline = true;
                    Logger.Information("Manifest " + s.ManifestId + " flagged as pending");
                }
            }

            return Json1;
        }
        catch (Exception ex)
        {
            Logger.Error(ex, "PostManifest failed with '{Message}'", ex.Message);
            return "failed";
        }
    }

    /// <summary>
    /// Keeps PendingManifests as "id|id|" tokens with no repeats. SendPendingManifests and the
    /// offline flag check in ProcessCoordinationServices both read it.
    /// </summary>
    private static void AddPendingManifest(string manifestId)
    {
        try
        {
            if (Setting.Settings.PendingManifests == string.Empty)
            {
                Setting.Settings.PendingManifests = manifestId + "|";
            }
            else
            {
                if (Setting.Settings.PendingManifests.Contains(manifestId + "|"))
                {
                    ; //already there - should not happen
                }
                else
                {
                    Setting.Settings.PendingManifests = Setting.Settings.PendingManifests + manifestId + "|";
                }
            }
        }
        catch (Exception ex)
        {
            Logger.Error(ex, "AddToPending failed with '{Message}'", ex.Message);
        }

    }

    /// <summary>
    /// Applies a remote state change. A non-empty third CoordinationId field that differs from
    /// AssetId is an old asset id, and the local row is found by it. That row is then overwritten
    /// with the renamed remote record, keeping the local quantity. When no local row is found, the
    /// remote record is inserted with Id zeroed.
    /// </summary>
    private static void ProcessBinChangeUpdate(Models.Sqlite.ShipperUnit bin)
    {
        try
        {
            string AssetId = bin.AssetId;
            var elements = bin.CoordinationId.Split('|');
            if (elements.Length > 2 && elements[2] != string.Empty && elements[2] != bin.AssetId)
            {
                AssetId = elements[2];
            }
            var foundit = App.App.Database.GetShipperUnitByAssetId(AssetId);

            if (foundit != null && bin.State == (int)ShipperUnitState.Ready) //should not happen anymore
            {
                Logger.Information("Shipper Unit " + bin.AssetId + " to be created but one already there with state = " + foundit.State);
            }
            if (foundit == null)
            {
                bin.Id = 0;
                App.App.Database.AddShipperUnit(bin);
                Logger.Information("Shipper Unit " + bin.AssetId + " added by CS with state = " + bin.State);
            }
            else
            {
                if (AssetId != bin.AssetId)
                {
                    bin.Id = foundit.Id;
                    bin.Quantity = foundit.Quantity;
                    App.App.Database.UpdateShipperUnit(bin);
                }
                else
                {
                    // For the same asset, a different empty weight overwrites the local row with
                    // the remote record, keeping the local quantity.
                    if (bin.EmptyWeight != foundit.EmptyWeight)
                    {
                        bin.Id = foundit.Id;
                        bin.Quantity = foundit.Quantity;
                        App.App.Database.UpdateShipperUnit(bin);
                    }

                    // The state never moves back numerically. A local state higher than the remote
                    // one is copied onto the remote record before it is written.
                    if (foundit.State > bin.State)
                    {
                        bin.State = foundit.State;
                    }
                    // Closed and Shipped records overwrite the whole row, including the remote
                    // quantity. Other states are written only when the state changed, and they
                    // keep the local quantity.
                    if (bin.State == (int)ShipperUnitState.Closed || bin.State == (int)ShipperUnitState.Shipped)
                    {
                        bin.Id = foundit.Id;
                        App.App.Database.UpdateShipperUnit(bin);
                        Logger.Information("Shipper Unit " + bin.AssetId + " updated by CS with status = " + bin.State);
                    }
                    else
                    {
                        if (bin.State != foundit.State)
                        {
                            bin.Id = foundit.Id;
                            bin.Quantity = foundit.Quantity;
                            App.App.Database.UpdateShipperUnit(bin);
                            Logger.Information("Shipper Unit " + bin.AssetId + " updated by CS with status = " +
                                           bin.State);
                        }
                    }
                }
            }

        }
        catch (Exception ex)
        {
            Logger.Error(ex, "ProcessBinChangeUpdate failed with '{Message}'", ex.Message);
        }

    }

       /// <summary>
       /// Applies another device's quantity delta to the local bin. If there is no bin with that
       /// AssetId, it looks for an Active bin with the same material. If none is found, the remote
       /// bin is inserted as Active with a zero delta; if one is found, the delta is applied to it.
       /// A material mismatch skips the update entirely.
       /// </summary>
       private static void ProcessBinQuantityUpdate(Models.Sqlite.ShipperUnit bin)

{
    try
    {
        var foundit = App.App.Database.GetShipperUnitByAssetId(bin.AssetId);
        if (foundit == null)
        {
            //attempt to repair
            var orphan = LookForExistingAssetId(bin);
            if (orphan == string.Empty)
            {
                Logger.Information("ProcessBinQuantityUpdate : Shipper Unit " + bin.AssetId + " orphaned Quantity transaction ");
                bin.Id = 0;
                bin.State = (int)ShipperUnitState.Active;//hopefully active bin
                bin.TransactionQuantityRemote = 0;
                App.App.Database.AddShipperUnit(bin);
                Logger.Information("Shipper Unit " + bin.AssetId + " added by CS with state = " + bin.State);
            }
            else
            {
                Logger.Information("ProcessBinQuantityUpdate : Shipper Unit " + bin.AssetId + " orphaned Quantity transaction changed assetid to " + orphan);
                foundit = App.App.Database.GetShipperUnitByAssetId(orphan);
            }

        }

        if (foundit != null)
        {
            if (foundit.MaterialTypeDescription != bin.MaterialTypeDescription)
            {
                Logger.Information("ProcessBinQuantityUpdate : Material Type descrepency , Expecting " + foundit.MaterialTypeDescription + ", Getting " + bin.MaterialTypeDescription);
                return;
            }

            // In a state 6 message, ActiveEmployeeId carries the sender's bin state
            // (SendPendingShipperUnits, PutAllShipperUnits and PutTransactionQuantity put it there), so the local state
            // only ever moves forward to it, never back.
            if (foundit.State < bin.ActiveEmployeeId)
            {
                foundit.State = (int)bin.ActiveEmployeeId;
            }

            // For example, local Quantity 10 and remote delta 3 on an Active bin give Quantity 13
            // and TransactionQuantity 16. Other states leave Quantity unchanged.
            if (foundit.State == (int)ShipperUnitState.Active || foundit.State == (int)ShipperUnitState.Ready || foundit.State == (int)ShipperUnitState.Full)
            {
                foundit.Quantity = foundit.Quantity + bin.TransactionQuantityRemote;
            }
            Logger.Information("Shipper Unit " + bin.AssetId + " quantity updated by CS with " + bin.TransactionQuantityRemote);

            foundit.TransactionQuantity = foundit.Quantity + bin.TransactionQuantityRemote; //meaningless 

            App.App.Database.UpdateShipperUnit(foundit);
        }



    }
    catch (Exception ex)
    {
        Logger.Error(ex, "ProcessBinQuantityUpdate failed with '{Message}'", ex.Message);
    }

    }

    /// <summary>
    /// Picks the first Active bin with the same material and bay, treating a null local bay as "1"
    /// to match the outgoing default. Failing that, it picks the first with the same material, and
    /// otherwise returns an empty string. The bay default is set only on the in-memory candidate.
    /// Exceptions are rethrown to ProcessBinQuantityUpdate.
    /// </summary>
    private static string LookForExistingAssetId(Models.Sqlite.ShipperUnit csbin)
    {
        try
        {
            var candidates = App.App.Database.GetShipperUnits(ShipperUnitState.Active);

            foreach (var Bin in candidates)
            {
                if (Bin.MaterialTypeDescription == csbin.MaterialTypeDescription)
                {
                    if (Bin.BayDescription == null)
                        Bin.BayDescription = "1";
                    if (Bin.BayDescription == csbin.BayDescription)
                    {
                        return Bin.AssetId;
                    }
                }
            }
            //code above and below is a fallback to help with Bay2 which may not be sent through
            foreach (var Bin in candidates)
            {
                if (Bin.MaterialTypeDescription == csbin.MaterialTypeDescription)
                {
                    return Bin.AssetId;
                }
            }

            return string.Empty;
        }
        catch (Exception ex)
        {
            Logger.Error(ex,"CheckSelectedAssetId");
            throw;
        }

        
    }

    /// <summary>
    /// The remote asset id may carry a "{deleted}" marker, which is stripped to find the local bin.
    /// Only bins still in the Ready state are removed; bins in any other state are left untouched.
    /// </summary>
    private static void ProcessBinDeletion(Models.Sqlite.ShipperUnit bin)
    {
        try
        {
            var foundit =
                App.App.Database.GetShipperUnitByAssetId(bin.AssetId.Replace("{deleted}",
                    string.Empty));
            if (foundit != null)
            {
                if (foundit.State == (int)ShipperUnitState.Ready) //Only delete ready bins
                {
                    App.App.Database.DeleteShipperByAssetId(foundit.AssetId);
                    Logger.Information("Shipper Unit " + foundit.AssetId + " deleted by CS");
                }
            }

        }
        catch (Exception ex)
        {
            Logger.Error(ex, "ProcessBinDeletion");
        }

    }

    /// <summary>
    /// SimulateOffline forces offline. Internet and Local access both count as connected, and every
    /// other NetworkAccess value does not. This checks only the device's link, not whether the
    /// service answers. TestConnection does that.
    /// </summary>
    public static bool HasLanOrInternetAccess()
    {
        if (Setting.Settings.SimulateOffline) return false;
        if (Connectivity.NetworkAccess == NetworkAccess.Internet) return true;
        return Connectivity.NetworkAccess == NetworkAccess.Local ? true : false;
    }

    /// <summary>
    /// Success is judged only by a fixed phrase in the response body, whatever the status code. The
    /// method returns "success", the raw body otherwise, or "failed" on any exception, including
    /// the 20 second timeout. Only the first 100 characters of the payload are logged.
    /// </summary>
    private static async Task<string> PutDataAsync(string webMethod, string jsonObject)
    {
        try
        {
            var url = GetApiConnectionUrl(webMethod);

            var client = App.UI.Services.HttpClientFactory.GetCsHttpClient();
            using var cts = new CancellationTokenSource(PutDataClientTimeout);
            Logger.Information("PutDataAsync for {Method}, {Json}...", webMethod, jsonObject[..Math.Min(jsonObject.Length, 100)]);
            var response = await client.PostAsync(url, new StringContent(jsonObject, Encoding.UTF8, "application/json"), cts.Token);
            var content = await response.Content.ReadAsStringAsync(cts.Token);
            if (content.Contains("Action has completed successfully"))
            {
                Logger.Information("PutDataAsync for {Method} SUCCESSFUL", webMethod);
                return "success";
            }

            Logger.Information("PutDataAsync for {Method} FAILED with {Response}", webMethod, content);
            return content;
        }
        catch (Exception ex)
        {
            Logger.Error(ex, "PutDataAsync for {Method} FAILED with '{Message}'", webMethod, ex.Message);
            return "failed";
        }
    }

    /// <summary>
    /// Blocks on the request and returns the body whatever the status. Succesful is true only for
    /// 200 OK. A non-OK response with a body is logged. Exceptions, including the 10 second
    /// timeout, are logged and rethrown: GetSettings and GetShipperUnits pass them on, while
    /// GetManifests catches them.
    /// </summary>
    private static string GetData(out bool Succesful, string webMethod)
    {
        Succesful = false;
        
        var url = GetApiConnectionUrl(webMethod);

        var client = App.UI.Services.HttpClientFactory.GetCsHttpClient();
        using var cts = new CancellationTokenSource(GetDataClientTimeout);
        var message = new HttpRequestMessage
        {
            Method = HttpMethod.Get,
            RequestUri = new Uri(url)
        };

        try
        {

            var response = client.SendAsync(message, HttpCompletionOption.ResponseContentRead, cts.Token).Result;
            var result = response.Content.ReadAsStringAsync(cts.Token).Result;
            Succesful = response.StatusCode == HttpStatusCode.OK;
            if (!Succesful && result != string.Empty)
            {
                Logger.Error("CS {Method} FAILED with response string: {String}", webMethod, result);
            }

            return result;

        }
        catch (Exception ex)
        {
            Logger.Error(ex, "CS {Method} FAILED with '{Message}'", webMethod, ex.Message);
            throw;
        }
    }
    /// <summary>
    /// Treats the service as reachable only when the status is 2xx and the body is non-empty within
    /// 3 seconds. The elapsed time is logged either way. Any exception returns false.
    /// </summary>
    private static async Task<bool> TestConnectionAsync(string overrideIPaddress = "")
    {
        var uri = GetTestConnectionURL(overrideIPaddress);
        var logger = Logger.ForContext("Uri", uri).ForContext("Attempt", TestConnectionAttempt++);
        var client = App.UI.Services.HttpClientFactory.GetCsHttpClient();
        var sw = System.Diagnostics.Stopwatch.StartNew();
        try
        {
            using var cts = new CancellationTokenSource(TestConnectionTimeout);
            var response = await client.GetAsync(uri, cts.Token);
            var content = await response.Content.ReadAsStringAsync(cts.Token);
            if (!response.IsSuccessStatusCode || string.IsNullOrEmpty(content))
            {
                logger.Error("CS Connection Test #{Attempt} {Status} after {Elapsed:0.0}s with Response String: {Response}",
                    TestConnectionAttempt,
                    "FAILED",
                    sw.Elapsed.TotalSeconds,
                    content[..Math.Min(100, content.Length)]);

                return false;
            }
            logger.Information("CS Connection Test #{Attempt} {Status} after {Elapsed:0.0}s",
                TestConnectionAttempt,
                "SUCCESSFUL",
                sw.Elapsed.TotalSeconds);
            return true;
        }
        catch (Exception ex)
        {
            logger.Error(ex,
                "CS Connection Test #{Attempt} {Status} Timeout after {Elapsed:0.0}s with '{Message}'",
                TestConnectionAttempt,
                "FAILED",
                sw.Elapsed.TotalSeconds,
                ex.Message);
            return false;
        }
    }
}
