/*
 * Builds shipping manifests from checked shipper units, stores them as "Manifest" upload tasks and
 * posts them to the server. CreateUploadTask turns each checked unit with a known material type
 * into a line. It saves a one-element ManifestPayload array as Incomplete, then tries
 * PostManifestRequest when online and marks the task Complete or Failed. SyncManifests later
 * re-posts stored tasks of a chosen status. PostManifestRequest signals failure only by throwing:
 * UserUnauthorisedException when login is not "OK", and BadApiRequestException when the answer is
 * not 200 with body "[]". Callers map these exceptions to task statuses.
 */
using BELVADOR.Model.Exceptions;
using BELVADOR.Model.Network.Util;
using BELVADOR.Models.APIPayload;
using BELVADOR.Models.Sqlite;
using BELVADOR.Models.SQLite.Other;
using BELVADOR.Models.SQLite.StaticData;
using BELVADOR.Setting;
using Newtonsoft.Json;
using System;
using System.Net;
using System.Text;
using Settings = BELVADOR.Setting.Settings;

namespace BELVADOR.Services
{
    public static class SyncManifestService
    {
        private static string Title = "SyncManifestService";

        /// <summary>
        /// Resends the manifests with the given upload status. A manifest rejected again by the api is marked as Error
        /// </summary>
        /// <param name="status"></param>
        /// <returns></returns>
        public static async Task SyncManifests(string status)
        {
            try
            {
                // A null list ends the call without work; exceptions from the database read or
                // update are logged and rethrown.
                var taskList = App.App.Database.GetUploadTaskByStatusType(status, "Manifest");
                if (taskList != null)
                {
                    foreach (var item in taskList)
                    {
                        // Stored payloads are brought to array form, so a bare object {...}
                        // becomes [{...}].
                        if (!item.RequestPayload.StartsWith("["))
                            item.RequestPayload = "[" + item.RequestPayload + "]";

                        try
                        {
                            await PostManifestRequest(item.RequestPayload).ConfigureAwait(false);
                            ServiceLocator.Logger.Information("Manifest upload success");
                            item.Status = "Complete";
                        }
                        catch (BadApiRequestException ex)
                        {
                            // A server rejection escalates one step. A task retried from
                            // Incomplete becomes Failed; one already Failed becomes Error and
                            // drops out of later Failed passes.
                            item.Status = status == "Failed" ? "Error" : "Failed";
                            ServiceLocator.Logger.Error(ex, "Manifest upload failed with a bad request, changing status {Prev} -> {Next}", status, item.Status);
                        }
                        catch (Exception ex)
                        {
                            // Other errors, such as network failures, always leave the task
                            // Failed, so such a task keeps being retried and never moves to Error.
                            item.Status = "Failed";
                            ServiceLocator.Logger.Error(ex, "Manifest upload failed setting status to {Status}", item.Status);
                        }

                        // RunTime and status are saved for each task, success or failure, before
                        // the next one is posted.
                        item.RunTime = DateTime.Now;
                        App.App.Database.UpdatePOSUploadTask(item);
                    }

                    return;
                }
            }
            catch (Exception exception)
            {
                ServiceLocator.Logger.Error(exception, "SyncManifests failed");
                throw;
            }
            return;
        }
        public static async Task CreateUploadTask(string externalId, Carrier Carrier, Processor Processor,
            string licensePlate, List<ShipperUnit> ManifestedShipperUnits)
        {
            // Errors in building, saving or posting are logged and swallowed, so the caller cannot
            // tell whether the manifest was stored or sent.
            try
            {
                var lines = new List<line>();

                var ConversionFactors = App.App.Database.GetMaterialTypeConversion();
                foreach (var sh in ManifestedShipperUnits)
                {
                    // Only units with AssetChecked set and a material type found by description
                    // become lines; others are left out without logging.
                    if (sh.AssetChecked)
                    {
                        var mt = App.App.Database.GetMaterialType(sh.MaterialTypeDescription);
                        if (mt != null)
                        {
                            var matId = sh.MaterialTypeMaterialTypeId;
                            var transMatId = sh.MaterialTypeMaterialTypeId;
                            // An id of the form "A|B" splits into transaction id A and material id
                            // B. An id with no '|' or with more than one is used whole for both.
                            var mattypeGroups = sh.MaterialTypeMaterialTypeId.Split('|');
                            if (mattypeGroups.Length == 2)
                            {
                                transMatId = mattypeGroups[0];
                                matId = mattypeGroups[1];
                            }

                            shipperunit shipperunit = new();
                            // The bin type is looked up by the version's string form, then by the
                            // version value. If neither is found, the default-constructed
                            // shipperunit stays, and the line gets whatever type id a new
                            // shipperunit holds.
                            var binType = App.App.Database.GetBinType(sh.Version.ToString());
                            if (binType == null)
                                binType = App.App.Database.GetBinType(sh.Version);
                            if (binType != null)
                            {
                                shipperunit = new shipperunit()
                                {
                                    shipperunitTypeId = binType.shipperUnitTypeId,
                                    shipperunitType = binType.Name,
                                    emptyWeight = binType.Weight,
                                    volume = 0,
                                    processSiteNumber = Processor.id
                                };
                            }

                            // convertedWeight adds the unit's empty weight to the converted
                            // content weight. For example, a factor of 0.05, quantity 40 and empty
                            // weight 1.5 give 0.05*40 + 1.5 = 3.5. With no matching conversion the
                            // content part is 0, leaving only the empty weight.
                            var l = new line()
                            {
                                assetId = sh.AssetId,
                                materialTypeId = matId,
                                transactionMaterialTypeId = transMatId,
                                emptyWeight = (double)sh.EmptyWeight,
                                actualWeight = (double)sh.Weight,
                                convertedWeight = GetConvertedWeight(mt.id, sh.Quantity, ConversionFactors) + (double)sh.EmptyWeight,
                                quantity = sh.Quantity,
                                transactionQuantity = sh.TransactionQuantity,
                                shipperUnitTypeId = shipperunit == null ? null : shipperunit.shipperunitTypeId
                            };

                            lines.Add(l);
                        }
                    }
                }

                ServiceLocator.Logger.Information("Creating manifest request payload");
                // The manifest goes out as a one-element array, the same shape SyncManifests gives
                // stored payloads; generatedOn is UTC to the second, with no zone suffix.
                var uploadTaskPayload = JsonConvert.SerializeObject(new ManifestPayload[]
                {
                    new()
                    {
                        externalId = externalId,
                        carrier = new Models.carrier(Carrier.id),
                        processor = new processor(Processor.id),
                        licensePlate = licensePlate,
                        generatedOn = DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ss"),
                        generatedBy = Settings.CurrentEmployeeId,
                        lines = lines
                    }
                });

                ServiceLocator.Logger.Information(uploadTaskPayload);
                ServiceLocator.Logger.Information("Creating manifest upload task");
                // Saved as Incomplete before any post, so a manifest that cannot be sent now stays
                // for a later SyncManifests pass.
                var utask = new POSUploadTask()
                {
                    CreatedTime = DateTime.Now,
                    ReportDate = DateTime.Now.Date,
                    DueTime = DateTime.Now.AddMinutes(10),
                    Status = "Incomplete",
                    Type = "Manifest",
                    RunTime = DateTime.Now,
                    Reference = externalId,
                    RequestPayload = uploadTaskPayload,
                    ResponsePayload = string.Empty
                };
                App.App.Database.AddUploadTask(utask);

                // The immediate attempt overwrites the saved status: Complete on success, Failed
                // on any exception, including a server rejection.
                if (Connectivity.NetworkAccess == NetworkAccess.Internet && !Settings.SimulateOffline)
                {
                    ServiceLocator.Logger.Information("uploading Manifest to server");
                    try
                    {
                        await PostManifestRequest(uploadTaskPayload).ConfigureAwait(false);
                        utask.Status = "Complete";
                        ServiceLocator.Logger.Information("Manifest uploaded successfully");
                    }
                    catch (Exception _)
                    {
                        ServiceLocator.Logger.Information("**** Manifest upload failed");
                        utask.Status = "Failed";
                    }

                    App.App.Database.UpdatePOSUploadTask(utask);
                }
                else
                {
                    ServiceLocator.Logger.Information("No internet available - Manifest not uploaded");
                }

                // Refresh the UI after sending the manifest
                App.UI.Services.MessagingService.Instance.Send("CounterViewModel", "TransactionCreated", string.Empty);
            }
            catch (Exception exception)
            {
                ServiceLocator.Logger.Error(exception, "Manifest upload failed with fatal error");
            }
        }

        /// <summary>
        /// Calculates the converted weight of a quantity of the given material type
        /// </summary>
        /// <param name="matType"></param>
        /// <param name="quantity"></param>
        /// <param name="MatConvs"></param>
        /// <returns></returns>
        private static double GetConvertedWeight(string matType, long quantity, List<MaterialTypeConversion> MatConvs)
        {
            // Uses the first entry whose id matches and whose units run KILOGRAM to UNIT or UNIT
            // to KILOGRAM. Matching entries with other units are skipped, and no usable entry
            // returns 0.
            foreach (var mc in MatConvs)
            {
                if (mc.id == matType)
                {
                    // KILOGRAM-to-UNIT entries use inverseConversionFactor and UNIT-to-KILOGRAM
                    // entries use conversionFactor; for example, 0.25 with quantity 8 gives 2.
                    if (mc.fromUnit == "KILOGRAM" && mc.toUnit == "UNIT")
                        return mc.inverseConversionFactor * quantity;
                    if (mc.toUnit == "KILOGRAM" && mc.fromUnit == "UNIT")
                        return mc.conversionFactor * quantity;
                }
            }

            return 0;
        }




        /// <summary>
        /// Logs in, then posts the JSON to ServerIP +
        /// shipping/&lt;ContainerReturnPoint&gt;/manifests. It returns normally only on success;
        /// each failure is logged and rethrown.
        /// </summary>
        public static async Task PostManifestRequest(string jsonData)
        {
            var client = App.UI.Services.HttpClientFactory.GetPinnedHttpClient();

            try
            {
                var res = await ProcessLoginAsync(Settings.POSID, Settings.Secret).ConfigureAwait(false);

                // Any answer other than exactly "OK" counts as a failed login and aborts before
                // the request is built.
                if (res != "OK")
                {
                    throw new UserUnauthorisedException($"Login failed with: {res}");
                }

                string _ReqURI = Settings.ServerIP + "shipping/" + Settings.ContainerReturnPoint + "/manifests";
				client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", Settings.Token);
                var request = new HttpRequestMessage(HttpMethod.Post, _ReqURI)
                {
                    Content = new StringContent(jsonData, Encoding.UTF8, "application/json")
                };

                // The main function which sends the manifest
                var serverRes = await client.SendAsync(request).ConfigureAwait(false);

                // Success needs status 200 and a body of exactly "[]". Another 2xx such as 201, or
                // a body with any other text, is thrown as BadApiRequestException carrying the
                // response text.
                var serverResString = await serverRes.Content.ReadAsStringAsync().ConfigureAwait(false);

                // [] is returned if the response succeeds
                if (serverRes.StatusCode != HttpStatusCode.OK || serverResString != "[]")
                {
                    throw new BadApiRequestException($"Api request failed with {serverRes.StatusCode} -> {serverResString}", serverResString);

                }
            }
            catch (Exception e)
            {
                // Rethrown unchanged, so SyncManifests can tell a BadApiRequestException from
                // other failures.
                ServiceLocator.Logger.Error(e, "Send manifest failed: {Message}", e.Message);
                throw;
            }
        }

        /// <summary>
        /// Login to Api service to allow data upload and download
        /// </summary>
        /// <returns></returns>
        public static async Task<string> ProcessLoginAsync(string username, string password)
        {
            // Returns the login answer unchanged; PostManifestRequest requires it to be exactly
            // "OK".
            var result = await HttpClientUtil.ProcessLoginAsync(username, password).ConfigureAwait(false);
            return result;
        }
    }
}
