using BELVADOR.Database;
using BELVADOR.DTO;
using BELVADOR.Enum;
using BELVADOR.Model.Network.Util;
using BELVADOR.Models.Sqlite;
using BELVADOR.Models.SQLite.StaticData;
using Newtonsoft.Json;
using System.Net.Http.Headers;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using Settings = BELVADOR.Setting.Settings;

namespace BELVADOR.Services
{
    /// <summary>
    /// Downloads the reference tables from the scheme's server (Settings.ServerIP + "reference/{table}", with
    /// "?since=" for the deltas) and replaces or merges each local table through POSDatabase. Every download logs
    /// in first, and is recorded as a ReferenceDataSync row (its duration feeds GetSyncMax, its start the next delta).
    /// The int argument of the Get*Async methods is the number of retries after a failed download.
    /// </summary>
    public static class SyncReferenceDataService
    {
        private static POSDatabase Db => App.App.Database;

        /// <summary>
        /// One table save at a time: DeviceLaunch starts an employee download that it does not await, and the
        /// sign-in downloads the employees again; two replacements at once would leave both lists in the table.
        /// </summary>
        private static readonly object SaveLock = new();

        #region Progress and table checks

        /// <summary>
        /// Marks a table's ReferenceData row as synchronised now, adding the row when it is missing.
        /// </summary>
        public static void UpdateProgress(string table)
        {
            var row = Db.GetReferenceDataTable(table);
            if (row == null)
            {
                Db.AddReferenceMetadata(table);
                return;
            }
            row.LastSynchronised = DateTime.Now;
            row.Status = 1;
            row.ErrorMessage = string.Empty;
            Db.UpdateReferenceMetadata(row);
        }

        /// <summary>
        /// The expected seconds of a table's download: the longest recorded one, or the given default.
        /// </summary>
        public static int GetSyncMax(string table, int defaultSeconds)
        {
            var runs = Db.GetReferenceDataSync(table) ?? new List<ReferenceDataSync>();
            var longest = runs.Count == 0 ? 0 : runs.Max(r => r.TotalSeconds);
            return longest > 0 ? longest : defaultSeconds;
        }

        public static void AddReferenceMetadataIfNotExisted(string table)
        {
            if (Db.GetReferenceDataTable(table) == null)
                Db.AddReferenceMetadata(table);
        }

        /// <summary>
        /// Builds the database's tables: the reference tables, then the customer and transaction
        /// tables with their indexes.
        /// </summary>
        public static void CheckReferenceData()
        {
            Db.CheckReferenceData();
            Db.CheckData();
        }

        public static void CheckNewtables() => Db.CheckNewTables();

        public static void CheckTransactionData() => Db.CheckTransactionData();

        #endregion

        #region Reference tables

        public static Task<bool> GetSchemeParticipantsAsync(int retries = 0) =>
            Download<ContainerReturnPoint62>("ContainerReturnPoint", "participants", null, Db.SaveList, retries);

        public static async Task<bool> GetMaterialTypesAsync(int retries = 0)
        {
            var ok = await Download<MaterialType>("MaterialType", "material-types", null, list =>
            {
                Db.DeleteAllMaterialTypes();
                return Db.SaveList(list);
            }, retries);
            return ok && await Download<MaterialTypeConversion>("MaterialTypeConversion", "material-type-conversions", null, Db.SaveList, retries);
        }

        public static Task<bool> GetPhotoIdTypesAsync(int retries = 0) =>
            Download<PhotoIdType>("PhotoIdType", "photo-id-types", null, Db.SaveList, retries);

        public static Task<bool> GetEmployeesAsync(int retries = 0) =>
            Download<Employee>("Employee", "employees", null, Db.SaveList, retries);

        public static Task<bool> GetCarriersAsync(int retries = 0) =>
            Download<Carrier>("Carrier", "carriers", null, list =>
            {
                Db.DeleteAllCarriers();
                return Db.SaveList(list);
            }, retries);

        /// <summary>
        /// The processors, then the material types each takes (which bins a manifest to it can
        /// ship).
        /// </summary>
        public static async Task<bool> GetProcessorsAsync(int retries = 0)
        {
            var ok = await Download<Processor>("Processor", "processors", null, Db.SaveList, retries);
            return ok && await Download<ProcessorMaterialType>("ProcessorMaterialType", "processor-material-types", null, list =>
            {
                Db.DeleteAllProcessorMaterialTypes();
                return list.All(Db.SaveProcessorMaterialType);
            }, retries);
        }

        public static Task<bool> GetBagIssuesAsync(int retries = 0) =>
            Download<BagDropIssue>("BagDropIssue", "bag-issues", null, Db.SaveList, retries);

        public static Task<bool> GetBinTypesAsync(int retries = 0) =>
            Download<ShipperUnitTypeDto>("ShipperUnitType", "bin-types", null, list => Db.SaveList(list.Select(t => new BinType
            {
                shipperUnitTypeId = t.shipperUnitTypeId,
                Name = t.shipperUnitType,
                processorSiteNumber = t.processorSiteNumber,
                Weight = t.emptyWeight,
                Volume = t.volume,
                LastUpdatedOn = DateTime.Now
            }).ToList()), retries);

        /// <summary>
        /// The server's list of reference tables: each gets its ReferenceData row (name, URL, notation).
        /// </summary>
        public static Task<bool> GetReferenceDataAsync(int retries = 0) =>
            Download<ReferenceData>("ReferenceData", "reference-data", null, list =>
            {
                foreach (var item in list)
                {
                    var row = Db.GetReferenceDataTable(item.Name);
                    if (row == null)
                    {
                        item.LastSynchronised = DateTime.Now;
                        item.Status = 1;
                        Db.AddReferenceMetadata(item);
                        continue;
                    }
                    row.URL = item.URL;
                    row.ObjectNotation = item.ObjectNotation;
                    Db.UpdateReferenceMetadata(row);
                }
                return true;
            }, retries);

        /// <summary>
        /// The current POS version information (the single MetaData row). The flag is kept for the callers.
        /// </summary>
        public static async Task<bool> GetMetaDataAsync(bool refresh)
        {
            var json = await GetAsync("reference/metadata");
            var wrapper = json == null ? null : JsonConvert.DeserializeObject<MetaDataWrapper>(json);
            if (wrapper?.deviceSoftwareVersion == null) return false;
            Db.DeleteAllMetaData();
            return Db.AddMetaData(wrapper.deviceSoftwareVersion);
        }

        public static Task<bool> GetServiceAgreementsAsync() => GetAgreementsAsync(false);

        public static Task<bool> GetServiceAgreementsDeltaAsync() => GetAgreementsAsync(true);

        private static async Task<bool> GetAgreementsAsync(bool delta)
        {
            var table = delta ? "serviceagreementdelta" : "serviceagreement";
            var since = delta ? LastSuccess("serviceagreement", "serviceagreementdelta") : null;
            var ok = await Download<Agreement>(table, "agreements", since, list =>
            {
                if (!delta) Db.DeleteAllServiceAgreements();
                return Db.SaveList(list.Select(ToServiceAgreement).ToList());
            }, 0);
            if (ok) Settings.LastAgreementUpdateValue = DateTime.UtcNow.ToString("s");
            return ok;
        }

        private static ServiceAgreement ToServiceAgreement(Agreement a) => new ServiceAgreement
        {
            agreementId = a.id,
            agreementNumber = a.agreementNumber,
            memberId = a.customer?.id,
            memberNumber = a.customer?.number,
            participantId = a.participant?.siteNumber,
            participantNumber = a.participant?.number,
            participantType = a.participant?.type,
            participantName = a.participant?.name,
            feeRate = a.fee?.rate ?? 0,
            feeType = a.fee?.type,
            effectiveDateStart = DateTime.TryParse(a.effectiveDate?.start, out var start) ? start : DateTime.MinValue,
            effectiveDateEnd = DateTime.TryParse(a.effectiveDate?.end, out var end) ? end : DateTime.MaxValue,
            effectiveTimezone = a.effectiveDate?.timezone,
            status = a.status,
            description = a.description
        };

        #endregion

        #region Members, relationships and products (full and delta)

        public static Task<bool> GetAllCustomersAsync() => GetCustomersAsync(false);

        public static Task<bool> GetNewCustomersAsync() => GetCustomersAsync(true);

        private static Task<bool> GetCustomersAsync(bool delta)
        {
            var since = delta ? LastSuccess("CustomerV513", "MembersDelta") : null;
            return Download<CustomerV513>(delta ? "MembersDelta" : "CustomerV513", "customers", since, list =>
            {
                if (since == null)
                    Db.DeleteAllCustomers();
                else
                {
                    // Changed members replace their rows; the ids go into the existing delete, so only plain ids pass.
                    var ids = list.Select(c => c.memberId).Where(id => id != null && Regex.IsMatch(id, "^[A-Za-z0-9-]+$")).ToList();
                    if (ids.Count > 0) Db.DeleteCustomers(string.Join(",", ids.Select(id => $"'{id}'")));
                }
                foreach (var customer in list)
                    Db.AddCustomer(customer);
                return true;
            }, 0);
        }

        /// <summary>
        /// Looks a member up on the server and stores it locally; true when the member is now in the local table.
        /// </summary>
        public static bool CheckCustomer(string memberId)
        {
            if (string.IsNullOrWhiteSpace(memberId)) return false;
            var json = Task.Run(() => GetAsync("reference/customers/" + Uri.EscapeDataString(memberId.Trim()))).Result;
            var customer = json == null ? null : JsonConvert.DeserializeObject<CustomerV513>(json);
            if (customer == null) return false;
            if (Db.GetCustomer(customer.memberId) == null)
                Db.AddCustomer(customer);
            return true;
        }

        /// <summary>
        /// Relationships: all of them, or (delta) the ones changed since the last download; a first delta gets them all.
        /// </summary>
        public static Task<bool> GetRelationshipsAsync() => GetRelationshipsAsync(false);

        public static Task<bool> GetNewRelationshipsAsync() => GetRelationshipsAsync(true);

        private static Task<bool> GetRelationshipsAsync(bool delta)
        {
            var since = delta ? LastSuccess("Relationships", "RelationshipsDelta") : null;
            return Download<Relationships>(since == null ? "Relationships" : "RelationshipsDelta", "relationships", since, list =>
            {
                if (since == null) Db.DeleteAllRelationships();
                foreach (var r in list)
                    Db.AddRelationship(r);
                return true;
            }, 0);
        }

        public static Task<bool> GetProductsAsync() => GetProductsAsync(false);

        public static Task<bool> GetNewProductsAsync() => GetProductsAsync(true);

        private static Task<bool> GetProductsAsync(bool delta)
        {
            var since = delta ? LastSuccess("Product", "ProductDelta") : null;
            return Download<Product>(delta ? "ProductDelta" : "Product", "products", since, list =>
            {
                if (since == null) Db.DeleteAllProducts();
                foreach (var p in list)
                    if (since == null || !Db.FindProductsByBarCode(p.Barcode).Any(x => x.Barcode == p.Barcode))
                        Db.AddProduct(p);
                return true;
            }, 0);
        }

        /// <summary>
        /// The POS configuration: each {Name, Value} the server holds sets the Settings property of that name.
        /// </summary>
        private static Task<bool> GetPOSConfigAsync() =>
            Download<POSSetting>("POSConfig", "pos-config", null, list =>
            {
                foreach (var item in list)
                {
                    var property = typeof(Settings).GetProperty(item.Name, BindingFlags.Public | BindingFlags.Static);
                    if (property == null || !property.CanWrite) continue;
                    property.SetValue(null, Convert.ChangeType(item.Value, property.PropertyType, System.Globalization.CultureInfo.InvariantCulture));
                }
                SettingsService.SaveSettings();
                return true;
            }, 0);

        #endregion

        #region By table

        /// <summary>
        /// Downloads a whole table.
        /// </summary>
        public static Task<bool> ProcessDataDownload(SyncTable table) => table switch
        {
            SyncTable.MaterialType => GetMaterialTypesAsync(),
            SyncTable.PhotoIdType => GetPhotoIdTypesAsync(),
            SyncTable.Customer => GetAllCustomersAsync(),
            SyncTable.CustomerDelta => GetNewCustomersAsync(),
            SyncTable.BagDropIssue => GetBagIssuesAsync(),
            SyncTable.Product => GetProductsAsync(),
            SyncTable.ProductDelta => GetNewProductsAsync(),
            SyncTable.Employee => GetEmployeesAsync(),
            SyncTable.Carrier => GetCarriersAsync(),
            SyncTable.Processor => GetProcessorsAsync(),
            SyncTable.ContainerReturnPoint => GetSchemeParticipantsAsync(),
            SyncTable.MetaData or SyncTable.MetaDataNoRefresh => GetMetaDataAsync(table == SyncTable.MetaData),
            SyncTable.ShipperUnitType => GetBinTypesAsync(),
            SyncTable.Relationships => GetRelationshipsAsync(),
            SyncTable.RelationshipsDelta => GetNewRelationshipsAsync(),
            SyncTable.ReferenceData => GetReferenceDataAsync(),
            SyncTable.POSConfig => GetPOSConfigAsync(),
            _ => Task.FromResult(false)
        };

        /// <summary>
        /// Brings a table up to date: the delta where the table has one, otherwise the whole table.
        /// </summary>
        public static Task<bool> SyncData(SyncTable table) => table switch
        {
            SyncTable.Customer => GetNewCustomersAsync(),
            SyncTable.Product => GetNewProductsAsync(),
            SyncTable.Relationships => GetNewRelationshipsAsync(),
            _ => ProcessDataDownload(table)
        };

        #endregion

        #region Device registration

        /// <summary>
        /// Registers this device for the signed-in user (Settings.Token holds the user's token) and returns its
        /// credentials; null when the server refuses. The return point it serves is kept in the settings.
        /// </summary>
        public static async Task<POSDeviceRegistrationResponse> GetPOSDeviceRegistrationResponseAsync()
        {
            try
            {
                var body = JsonConvert.SerializeObject(new { crp = string.IsNullOrEmpty(Settings.ContainerReturnPoint) ? null : Settings.ContainerReturnPoint });
                var request = new HttpRequestMessage(HttpMethod.Post, Settings.ServerIP + "devices/registration")
                {
                    Content = new StringContent(body, Encoding.UTF8, "application/json")
                };
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", Settings.Token);
                using var response = await App.UI.Services.HttpClientFactory.GetPinnedHttpClient().SendAsync(request).ConfigureAwait(false);
                var json = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                if (!response.IsSuccessStatusCode)
                {
                    ServiceLocator.Logger.Warning("Device registration refused: {status} {body}", (int)response.StatusCode, json);
                    return null;
                }
                var device = JsonConvert.DeserializeObject<POSDeviceRegistrationResponse>(json);
                if (!string.IsNullOrEmpty(device?.ContainerReturnPoint))
                {
                    Settings.ContainerReturnPoint = device.ContainerReturnPoint;
                    Settings.RefundContainerReturnPoint = device.ContainerReturnPoint;
                }
                return device;
            }
            catch (Exception ex)
            {
                ServiceLocator.Logger.Error(ex, "GetPOSDeviceRegistrationResponseAsync failed");
                return null;
            }
        }

        #endregion

        #region HTTP

        /// <summary>
        /// Logs the device in and GETs a path under Settings.ServerIP; null on any failure (logged).
        /// </summary>
        private static async Task<string> GetAsync(string path)
        {
            try
            {
                var login = await HttpClientUtil.ProcessLoginAsync(Settings.POSID, Settings.Secret).ConfigureAwait(false);
                if (login != "OK")
                {
                    ServiceLocator.Logger.Warning("Reference download {path}: login {result}", path, login);
                    return null;
                }
                var request = new HttpRequestMessage(HttpMethod.Get, Settings.ServerIP + path);
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", Settings.Token);
                using var response = await App.UI.Services.HttpClientFactory.GetPinnedHttpClient().SendAsync(request).ConfigureAwait(false);
                var json = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                if (response.IsSuccessStatusCode) return json;
                ServiceLocator.Logger.Warning("Reference download {path}: {status}", path, (int)response.StatusCode);
                return null;
            }
            catch (Exception ex)
            {
                ServiceLocator.Logger.Error(ex, "Reference download {path} failed", path);
                return null;
            }
        }

        /// <summary>
        /// Downloads one table (the rows changed since "since" when given), saves it, and records the run.
        /// </summary>
        private static async Task<bool> Download<T>(string table, string path, DateTime? since, Func<List<T>, bool> save, int retries)
        {
            var start = DateTime.Now;
            var query = since == null ? "" : "?since=" + Uri.EscapeDataString(since.Value.ToUniversalTime().ToString("s"));
            List<T> rows = null;
            var ok = false;
            for (var attempt = 0; attempt <= retries && !ok; attempt++)
            {
                try
                {
                    var json = await GetAsync("reference/" + path + query);
                    rows = json == null ? null : JsonConvert.DeserializeObject<List<T>>(json);
                    lock (SaveLock) ok = rows != null && save(rows);
                }
                catch (Exception ex)
                {
                    ServiceLocator.Logger.Error(ex, "Saving {table} failed", table);
                }
            }
            var end = DateTime.Now;
            Db.AddReferenceDataSync(new ReferenceDataSync
            {
                TableName = table,
                Status = ok ? "Complete" : "Failed",
                StartTime = start,
                EndTime = end,
                TotalSeconds = (int)Math.Ceiling((end - start).TotalSeconds),
                NumberOfRows = rows?.Count ?? 0
            });
            ServiceLocator.Logger.Information("Reference download {table}: {status}, {rows} rows", table, ok ? "Complete" : "Failed", rows?.Count ?? 0);
            return ok;
        }

        /// <summary>
        /// Start of the last complete download of any of the tables named, or null when there was none.
        /// </summary>
        private static DateTime? LastSuccess(params string[] tables)
        {
            var starts = tables.SelectMany(t => Db.GetReferenceDataSync(t) ?? new List<ReferenceDataSync>())
                               .Where(r => r.Status == "Complete").Select(r => r.StartTime).ToList();
            return starts.Count == 0 ? null : starts.Max();
        }

        #endregion
    }
}
