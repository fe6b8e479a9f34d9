/*
 * Gives synchronous access to one SQLite connection, Database, for monthly, weekly and daily
 * reconciliation rows, reference-table metadata, refund transactions with their material-type
 * entries and extensions, service agreements and device shipper units. Most reads and some writes
 * run inside Task.Run and then block on Result or Wait, so callers still get plain return values,
 * and a failure comes back wrapped in an AggregateException. Most methods log failures as fatal
 * and rethrow. The refund-transaction Add methods return false instead, and
 * DeleteAllRefundTransaction swallows errors silently. Save and SaveList call
 * GetServiceAgreementByAgreementNumber to choose between insert and update, and
 * PurgeRefundTransactions calls PurgeRefundTransactionDetail before deleting each parent row.
 */
using System.Linq.Expressions;
using BELVADOR.Models.APIPayload;
using BELVADOR.Models.Sqlite;
using BELVADOR.Models.SQLite.Other;
using Serilog;
using SQLite;

namespace BELVADOR.Database;

public partial class POSDatabase
{
    /// <summary>
    /// Returns every summary row with the newest CreatedTime first. The query runs on a pool
    /// thread, but Result blocks the caller until it finishes, so the method behaves synchronously.
    /// </summary>
    public List<MonthlyReconciliationSummary> GetMonthlyReconciliationSummary()
    {
        try
        {
            var result = Task.Run(() => Database.Table<MonthlyReconciliationSummary>()
                .OrderByDescending(o => o.CreatedTime).ToList());
            return result.Result;
        }
        catch (Exception ex)
        {
            Log.Fatal(ex, "Database");
            throw;
        }
    }

    /// <summary>
    /// The insert runs directly on the calling thread. A null item is skipped but the method still
    /// returns true, so true only means that nothing threw.
    /// </summary>
    public bool AddMonthlyReconciliationSummary(MonthlyReconciliationSummary item)
    {
        try
        {
            if (item != null)
            {
                Database.Insert(item);
            }

            return true;
        }
        catch (Exception ex)
        {
            Log.Fatal(ex, "Database");
            throw;
        }
    }

    /// <summary>
    /// Each item is inserted on its own, not in one transaction. If the third insert throws, the
    /// first two stay stored and the exception propagates. A null list writes nothing and returns
    /// true.
    /// </summary>
    public bool AddMonthlyReconciliationSummarys(List<MonthlyReconciliationSummary> items)
    {
        try
        {
            if (items != null)
            {
                foreach (var item in items)
                {
                    Database.Insert(item);
                }
            }

            return true;
        }
        catch (Exception ex)
        {
            Log.Fatal(ex, "Database");
            throw;
        }
    }

    /// <summary>
    /// Update finds the row by the item's primary key and returns how many rows changed. The method
    /// therefore returns false for a null item or for a key that matches no row.
    /// </summary>
    public bool UpdateMonthlyReconciliationSummary(MonthlyReconciliationSummary item)
    {
        try
        {
            var result = 0;
            if (item != null)
            {
                result = Task.Run(() => Database.Update(item)).Result;
            }

            return result > 0;
        }
        catch (Exception ex)
        {
            Log.Fatal(ex, "Database");
            throw;
        }
    }

    /// <summary>
    /// Matching uses exact string equality on YearMonth, so the caller's format must be the one
    /// that was stored. Returns null when no row matches.
    /// </summary>
    public MonthlyReconciliationSummary GetMonthlyReconciliationSummary(string YearMonth)
    {
        try
        {
            var result = Task.Run(() => Database.Table<MonthlyReconciliationSummary>()
                .Where(i => i.YearMonth == YearMonth).FirstOrDefault());

            return result.Result;
        }
        catch (Exception ex)
        {
            Log.Fatal(ex, "Database");
            throw;
        }
    }

    /// <summary>
    /// Returns all detail rows unfiltered and in whatever order SQLite yields them.
    /// </summary>
    public List<MonthlyReconciliationDetail> GetMonthlyReconciliationDetail()
    {
        try
        {
            var result = Task.Run(() => Database.Table<MonthlyReconciliationDetail>().ToList());
            return result.Result;
        }
        catch (Exception ex)
        {
            Log.Fatal(ex, "Database");
            throw;
        }
    }

    public bool AddMonthlyReconciliationDetail(MonthlyReconciliationDetail item)
    {
        try
        {
            if (item != null)
            {
                Database.Insert(item);
            }

            return true;
        }
        catch (Exception ex)
        {
            Log.Fatal(ex, "Database");
            throw;
        }
    }

    public bool AddMonthlyReconciliationDetails(List<MonthlyReconciliationDetail> items)
    {
        try
        {
            if (items != null)
            {
                foreach (var item in items)
                {
                    Database.Insert(item);
                }
            }

            return true;
        }
        catch (Exception ex)
        {
            Log.Fatal(ex, "Database");
            throw;
        }
    }

    public bool UpdateMonthlyReconciliationDetail(MonthlyReconciliationDetail item)
    {
        try
        {
            var result = 0;
            if (item != null)
            {
                result = Task.Run(() => Database.Update(item)).Result;
            }

            return result > 0;
        }
        catch (Exception ex)
        {
            Log.Fatal(ex, "Database");
            throw;
        }
    }

    /// <summary>
    /// Both YearMonth and MaterialTypeName must match exactly. Returns null when nothing matches.
    /// If several rows share the pair, the first one SQLite yields is returned.
    /// </summary>
    public MonthlyReconciliationDetail GetMonthlyReconciliationDetail(string YearMonth, string MaterialTypeName)
    {
        try
        {
            var result = Task.Run(() => Database.Table<MonthlyReconciliationDetail>()
                .Where(i => i.YearMonth == YearMonth && i.MaterialTypeName == MaterialTypeName).FirstOrDefault());

            return result.Result;
        }
        catch (Exception ex)
        {
            Log.Fatal(ex, "gETMonthlyReconciliationDetail");
            throw;
        }
    }

    public void DeleteAllReferenceData()
    {
        try
        {
            // Empties the ReferenceData table. The count of deleted rows is read only to block
            // until the delete completes.
            var result = Task.Run(() => Database.Execute("DELETE FROM ReferenceData")).Result;
        }
        catch (Exception ex)
        {
            Log.Fatal(ex, "DeleteAllReferenceData()");
            throw;
        }
    }

    public int GetReferenceDataTableRowCount(string name)
    {
        try
        {
            // A table name cannot be passed as a SQL parameter, so it is quoted as an identifier
            // instead. Each embedded double quote is doubled: the name a"b becomes "a""b" and
            // stays one identifier. A name that matches no table makes ExecuteScalar throw, which
            // is logged and rethrown.
            var sql = "select count(*) from \"" + name?.Replace("\"", "\"\"") + "\"";
            var result = Task.Run(() => Database.ExecuteScalar<int>(sql));

            return result.Result;
        }
        catch (Exception ex)
        {
            Log.Fatal(ex, "GetReferenceDataTableRowCount(string name)");
            throw;
        }
    }

    public ReferenceData GetReferenceDataTable(string name)
    {
        try
        {
            // Returns the metadata row whose Name equals name, or null if there is none.
            var result = Task.Run(() => Database.Table<ReferenceData>().Where(i => i.Name == name).FirstOrDefault());
            return result.Result;
        }
        catch (Exception ex)
        {
            Log.Fatal(ex, "Database");
            throw;
        }
    }

    public ReferenceData[] GetReferenceMetadata()
    {
        try
        {
            // Returns all metadata rows as an array, sorted by Name in ascending order.
            var result = Task.Run(() => Database.Table<ReferenceData>().OrderBy(o => o.Name).ToArray());

            return result.Result;
        }
        catch (Exception ex)
        {
            Log.Fatal(ex, "Database");
            throw;
        }
    }

    public bool AddReferenceMetadata(string table)
    {
        // A new metadata row starts with Status 1 and LastSynchronised set to local current time.
        // Nothing here checks for an existing row with the same Name.
        var ReferenceMetadata = new ReferenceData
        {
            Name = table,
            Status = 1,
            LastSynchronised = DateTime.Now
        };
        return AddReferenceMetadata(ReferenceMetadata);
    }

    public bool AddReferenceMetadata(ReferenceData referenceMetadata)
    {
        try
        {
            if (referenceMetadata != null)
            {
                Database.Insert(referenceMetadata);
            }

            return true;
        }
        catch (Exception ex)
        {
            Log.Fatal(ex, "Database");
            throw;
        }
    }

    public bool UpdateReferenceMetadataStatus(ReferenceData ReferenceMetadata)
    {
        try
        {
            if (ReferenceMetadata != null)
            {
                // Only the status column changes. The SQL is built by string concatenation of
                // Status and Id rather than by parameters.
                var result = Task.Run(() => Database.Execute("update ReferenceData set status = " +
                                                             ReferenceMetadata.Status + " where Id = " +
                                                             ReferenceMetadata.Id));

                // Returns true only when exactly one row changed, so an Id that matches no row
                // gives false. A null argument gives false without touching the database.
                return result.Result == 1;
            }

            return false;
        }
        catch (Exception ex)
        {
            Log.Fatal(ex, "UpdateReferenceMetadataStatus");
            throw;
        }
    }


    public bool UpdateReferenceMetadata(ReferenceData ReferenceMetadata)
    {
        try
        {
            if (ReferenceMetadata != null)
            {
                // Unlike UpdateReferenceMetadataStatus, this writes every mapped column by primary
                // key and returns true whether or not a row matched.
                Database.Update(ReferenceMetadata);
            }

            return true;
        }
        catch (Exception ex)
        {
            Log.Fatal(ex, "Database");
            throw;
        }
    }

    public void DeleteAllRefundTransaction()
    {
        try
        {
            // The eight tables are cleared one statement at a time, with no transaction around
            // them. If one statement fails, the earlier tables are already empty and the later
            // ones are untouched. The empty catch then hides the failure, and nothing is logged.
            // Weekly summaries are not cleared here.
            Database.Execute("DELETE FROM RefundTransaction");
            Database.Execute("DELETE FROM RefundTransactionEntryMaterialTypeEntry");
            Database.Execute("DELETE FROM DailyReconciliationSummary");
            Database.Execute("DELETE FROM DailyReconciliationDetail");
            Database.Execute("DELETE FROM WeeklyReconciliationDetail");
            Database.Execute("DELETE FROM MonthlyReconciliationSummary");
            Database.Execute("DELETE FROM MonthlyReconciliationDetail");
            Database.Execute("DELETE FROM ReconciliationSummary");
        }
        catch
        {
            // ignored
        }
    }

    public List<RefundTransaction> GetAllRefundTransaction()
    {
        try
        {
            // Returns every refund transaction, unordered. The same Task.Run-and-block pattern is
            // used by each of the GetAll methods below.
            var result = Task.Run(() => Database.Table<RefundTransaction>().ToList());

            return result.Result;
        }
        catch (Exception ex)
        {
            Log.Fatal(ex, "Database");
            throw;
        }
    }

    public List<RefundTransactionEntryMaterialTypeEntry> GetAllRefundTransactionEntryMaterialTypeEntry()
    {
        try
        {
            // Returns every entry row for all transactions, with no filter by TransactionId.
            var result = Task.Run(() => Database.Table<RefundTransactionEntryMaterialTypeEntry>().ToList());

            return result.Result;
        }
        catch (Exception ex)
        {
            Log.Fatal(ex, "Database");
            throw;
        }
    }


    public List<DailyReconciliationDetail> GetAllDailyReconciliationDetail()
    {
        try
        {
            var result = Task.Run(() => Database.Table<DailyReconciliationDetail>().ToList());

            return result.Result;
        }
        catch (Exception ex)
        {
            Log.Fatal(ex, "Database");
            throw;
        }
    }

    public List<DailyReconciliationSummary> GetAllDailyReconciliationSummary()
    {
        try
        {
            var result = Task.Run(() => Database.Table<DailyReconciliationSummary>().ToList());

            return result.Result;
        }
        catch (Exception ex)
        {
            Log.Fatal(ex, "Database");
            throw;
        }
    }

    public List<WeeklyReconciliationDetail> GetAllWeeklyReconciliationDetail()
    {
        try
        {
            var result = Task.Run(() => Database.Table<WeeklyReconciliationDetail>().ToList());

            return result.Result;
        }
        catch (Exception ex)
        {
            Log.Fatal(ex, "Database");
            throw;
        }
    }

    public List<WeeklyReconciliationSummary> GetAllWeeklyReconciliationSummary()
    {
        try
        {
            var result = Task.Run(() => Database.Table<WeeklyReconciliationSummary>().ToList());

            return result.Result;
        }
        catch (Exception ex)
        {
            Log.Fatal(ex, "Database");
            throw;
        }
    }

    public List<MonthlyReconciliationDetail> GetAllMonthlyReconciliationDetail()
    {
        try
        {
            // Returns the same rows as the parameterless GetMonthlyReconciliationDetail above.
            var result = Task.Run(() => Database.Table<MonthlyReconciliationDetail>().ToList());

            return result.Result;
        }
        catch (Exception ex)
        {
            Log.Fatal(ex, "Database");
            throw;
        }
    }

    public List<MonthlyReconciliationSummary> GetAllMonthlyReconciliationSummary()
    {
        try
        {
            var result = Task.Run(() => Database.Table<MonthlyReconciliationSummary>().ToList());

            return result.Result;
        }
        catch (Exception ex)
        {
            Log.Fatal(ex, "Database");
            throw;
        }
    }

    public int PurgeRefundTransactions(DateTime purgedate)
    {
        try
        {
            // This runs on the calling thread without Task.Run. The cutoff is strict, so a
            // transaction created exactly at purgedate is kept.
            var items = Database.Table<RefundTransaction>().Where(o => o.CreatedOn < purgedate).ToList();
            if (items is {Count: > 0})
            {
                foreach (var ReferenceData in items)
                {
                    // Child entry rows are deleted by TransactionId before the parent row is
                    // deleted by its primary key. Nothing is atomic: if a delete throws midway,
                    // the rows removed so far stay removed.
                    PurgeRefundTransactionDetail(ReferenceData.TransactionId);
                    Database.Delete(ReferenceData);
                }

                // Only parents are counted. For example, three old transactions with five entries
                // each return 3, not 18.
                return items.Count;
            }

            return 0;
        }
        catch (Exception ex)
        {
            Log.Fatal(ex, "PurgeRefundTransaction");
            throw;
        }
    }

    public int PurgeGetDailyReconciliationDetail(DateTime purgedate)
    {
        try
        {
            // Selects rows dated strictly before purgedate and deletes them one by one by primary
            // key. The return value is the number of rows deleted, or 0 when none matched.
            var items = Database.Table<DailyReconciliationDetail>().Where(o => o.TransactionDate < purgedate).ToList();
            if (items is {Count: > 0})
            {
                foreach (var ReferenceData in items)
                {
                    Database.Delete(ReferenceData);
                }

                return items.Count;
            }

            return 0;
        }
        catch (Exception ex)
        {
            Log.Fatal(ex, "Database");
            throw;
        }
    }

    public int PurgeGetDailyReconciliationSummary(DateTime purgedate)
    {
        try
        {
            // Uses the same strict cutoff and one-by-one deletion as the detail purge above, but
            // on daily summary rows.
            var items = Database.Table<DailyReconciliationSummary>().Where(o => o.TransactionDate < purgedate)
                .ToList();
            if (items is {Count: > 0})
            {
                foreach (var ReferenceData in items)
                {
                    Database.Delete(ReferenceData);
                }

                return items.Count;
            }

            return 0;
        }
        catch (Exception ex)
        {
            Log.Fatal(ex, "Database");
            throw;
        }
    }

    public void PurgeRefundTransactionDetail(string TransactionId)
    {
        try
        {
            // The delete is parameterised. It removes every entry for the transaction, and
            // matching zero rows is not an error.
            Database.Execute("DELETE FROM RefundTransactionEntryMaterialTypeEntry where TransactionId = ?",
                             TransactionId);
        }
        catch (Exception ex)
        {
            Log.Fatal(ex, "PurgeRefundTransactionDetail");
            throw;
        }
    }

    public List<RefundTransactionExtension> GetRefundTransactionExtensionSince(DateTime fromDay)
    {
        try
        {
            // The inner join drops extensions that have no RefundTransaction row. CreatedOn is
            // compared directly against fromDay with no cut to midnight, so fromDay at 14:30
            // excludes that morning. This differs from GetTransactions.
            return Database.Query<RefundTransactionExtension>(
                "SELECT RefundTransactionExtension.* FROM RefundTransaction INNER JOIN RefundTransactionExtension on RefundTransaction.TransactionId = RefundTransactionExtension.TransactionId where CreatedOn >= ?",
                fromDay);
        }
        catch (Exception ex)
        {
            Log.Fatal(ex, "GetRefundTransactionExtensionSince");
            throw;
        }
    }

    public RefundTransactionExtension GetRefundTransactionExtension(string TransactionId)
    {
        try
        {
            // Returns the first extension with this TransactionId, or null when there is none.
            var result = Task.Run(() =>
                Database.Table<RefundTransactionExtension>().Where(o => o.TransactionId == TransactionId)
                    .FirstOrDefault());

            return result.Result;
        }
        catch (Exception ex)
        {
            Log.Fatal(ex, "Database");
            throw;
        }
    }

    public RefundTransaction GetRefundTransaction(string TransactionId)
    {
        try
        {
            // Returns the first transaction with this TransactionId, or null when there is none.
            var result = Task.Run(() =>
                Database.Table<RefundTransaction>().Where(o => o.TransactionId == TransactionId).FirstOrDefault());

            return result.Result;
        }
        catch (Exception ex)
        {
            Log.Fatal(ex, "Database");
            throw;
        }
    }

    /// <summary>
    /// FromDay is cut to midnight, so a FromDay of 14:30 includes everything from 00:00 that day
    /// onward, and ToDay is included whole. Results are listed newest first.
    /// </summary>
    public List<RefundTransaction> GetTransactions(DateTime FromDay, DateTime ToDay)
    {
        try
        {
            // The upper bound is exclusive and set at the next midnight. For example, ToDay at
            // 09:15 becomes 00:00 of the following day, so rows up to the last tick of ToDay still
            // pass the < test. If FromDay falls after ToDay, the list is empty.
            var toDayEnd = ToDay.Date.AddDays(1);
            var result = Task.Run(() =>
                Database.Table<RefundTransaction>().Where(o => o.CreatedOn >= FromDay.Date && o.CreatedOn < toDayEnd)
                    .OrderByDescending(o => o.CreatedOn).ToList());

            return result.Result;
        }
        catch (Exception ex)
        {
            Log.Fatal(ex, "Database");
            throw;
        }
    }

    /// <summary>
    /// Unlike the reconciliation Add methods, a failure is logged and reported as false, not
    /// rethrown. Items inserted before the failing one remain stored.
    /// </summary>
    public bool AddTransactions(List<RefundTransaction> items)
    {
        try
        {
            if (items != null)
            {
                foreach (var item in items)
                {
                    Database.Insert(item);
                }
            }

            return true;
        }
        catch (Exception ex)
        {
            Log.Fatal(ex, "Database");
            return false;
        }
    }

    /// <summary>
    /// This overload takes entry rows and behaves the same way: it inserts one by one and returns
    /// false on the first failure, keeping the earlier inserts.
    /// </summary>
    public bool AddTransactions(List<RefundTransactionEntryMaterialTypeEntry> items)
    {
        try
        {
            if (items != null)
            {
                foreach (var item in items)
                {
                    Database.Insert(item);
                }
            }

            return true;
        }
        catch (Exception ex)
        {
            Log.Fatal(ex, "Database");
            return false;
        }
    }

    /// <summary>
    /// Returns true for a null item as well, and false only when the insert throws.
    /// </summary>
    public bool AddTransaction(RefundTransaction item)
    {
        try
        {
            if (item != null)
            {
                Database.Insert(item);
            }

            return true;
        }
        catch (Exception ex)
        {
            Log.Fatal(ex, "Database");
            return false;
        }
    }

    /// <summary>
    /// Follows the same contract as AddTransaction: true when the item is null or inserted, false
    /// with a fatal log when the insert throws.
    /// </summary>
    public bool AddTransactionExtension(RefundTransactionExtension item)
    {
        try
        {
            if (item != null)
            {
                Database.Insert(item);
            }

            return true;
        }
        catch (Exception ex)
        {
            Log.Fatal(ex, "Database");
            return false;
        }
    }

    // ServiceAgreement
    public bool DeleteAllServiceAgreements()
    {
        try
        {
            // Removes every agreement, whether active or inactive. The deleted-row count is read
            // only to wait for completion.
            var result = Task.Run(() => Database.Execute("DELETE FROM ServiceAgreement")).Result;
            return true;
        }
        catch (Exception ex)
        {
            Log.Fatal(ex, "DeleteAllServiceAgreements()");
            throw;
        }
    }

    public void Delete(ServiceAgreement serviceAgreement)
    {
        try
        {
            // Deletes by agreementId. A null serviceAgreement throws inside the lambda, and Wait
            // surfaces that as an AggregateException, which is logged and rethrown.
            Task.Run(() =>
                Database.Execute("DELETE FROM ServiceAgreement WHERE agreementId = ?",
                    serviceAgreement.agreementId)).Wait();
        }
        catch (Exception ex)
        {
            Log.Fatal(ex, "Delete(ServiceAgreement serviceAgreement)");
            throw;
        }
    }

    public void DeleteAllStatusInactive()
    {
        try
        {
            // Only rows whose status equals 'Inactive' exactly are removed. Rows with a null or
            // differently spelled status stay.
            Task.Run(() => Database.Execute("DELETE FROM ServiceAgreement WHERE status = 'Inactive'")).Wait();
        }
        catch (Exception ex)
        {
            Log.Fatal(ex, "Delete(ServiceAgreement serviceAgreement)");
            throw;
        }
    }

    public bool Save(ServiceAgreement serviceAgreement)
    {
        try
        {
            if (serviceAgreement != null)
            {
                // The lookup skips Inactive rows. An agreement number that exists only as Inactive
                // is therefore inserted as a new row, and the inactive one stays until
                // DeleteAllStatusInactive runs.
                var origAgreement = GetServiceAgreementByAgreementNumber(serviceAgreement.agreementNumber);
                if (origAgreement == null)
                {
                    Database.Insert(serviceAgreement);
                }
                else
                {
                    // The stored Id is copied onto the caller's object because Update matches on
                    // primary key. Without this step, the update would target the incoming
                    // object's own Id. The caller's object is changed as a side effect.
                    serviceAgreement.Id = origAgreement.Id;
                    Database.Update(serviceAgreement);
                }
            }

            return true;
        }
        catch (Exception ex)
        {
            Log.Fatal(ex, "Save(ServiceAgreement serviceAgreement)");
            throw;
        }
    }

    public bool SaveList(List<ServiceAgreement> serviceAgreements)
    {
        try
        {
            if (serviceAgreements != null)
            {
                // Each element costs one lookup plus one write, and nothing runs in a transaction.
                // A null element throws when agreementNumber is read, and agreements saved before
                // it stay saved.
                foreach (var serviceAgreement in serviceAgreements)
                {
                    var origAgreement = GetServiceAgreementByAgreementNumber(serviceAgreement.agreementNumber);

                    if (origAgreement == null)
                    {
                        Database.Insert(serviceAgreement);
                    }
                    else
                    {
                        serviceAgreement.Id = origAgreement.Id;
                        Database.Update(serviceAgreement);
                    }
                }
            }

            return true;
        }
        catch (Exception ex)
        {
            Log.Fatal(ex, "SaveList(List<ServiceAgreement> serviceAgreements)");
            throw;
        }
    }

    public ServiceAgreement GetServiceAgreementByAgreementNumber(string agreementNumber)
    {
        try
        {
            // In SQL, status != 'Inactive' is not true when status is NULL, so the explicit null
            // test is needed to keep agreements that have no status. If several active rows share
            // the number, the first one SQLite yields is returned, and Save updates that row.
            var result = Task.Run(() =>
                Database.Table<ServiceAgreement>().Where(agreement =>
                    agreement.agreementNumber == agreementNumber && (agreement.status != "Inactive" ||
                                                                    agreement.status == null)).FirstOrDefault());

            return result.Result;
        }
        catch (Exception ex)
        {
            Log.Fatal(ex, "GetServiceAgreementByAgreementNumber(string agreementNumber)");
            throw;
        }
    }

    public List<ServiceAgreement> GetServiceAgreementByMemberNumber(string memberNumber)
    {
        try
        {
            // Uses the same active-or-null status filter, sorted by agreementNumber in ascending
            // order. Returns an empty list when the member has no such agreements.
            var result = Task.Run(() =>
                Database.Table<ServiceAgreement>().Where(agreement =>
                    agreement.memberNumber == memberNumber && (agreement.status != "Inactive" ||
                                                               agreement.status == null))
                    .OrderBy(agreement => agreement.agreementNumber).ToList());

            return result.Result;
        }
        catch (Exception ex)
        {
            Log.Fatal(ex, "GetServiceAgreementByMemberNumber(string memberNumber)");
            throw;
        }
    }

    #region DeviceShipperUnit

    public List<DeviceShipperUnit> GetDeviceShipperUnits(string AssetId)
    {
        try
        {
            // Runs a parameterised query on AssetId and returns an empty list when nothing
            // matches.
            var result = Task.Run(() =>
                Database.Query<DeviceShipperUnit>("SELECT * FROM DeviceShipperUnit WHERE AssetId = ?", AssetId));

            return result.Result;
        }
        catch (Exception ex)
        {
            Log.Fatal(ex, "GetDeviceShipperUnits");
            throw;
        }
    }

    public List<DeviceShipperUnit> GetDeviceShipperUnitsByDeviceId(string DeviceId)
    {
        try
        {
            // Runs the same parameterised query keyed on DeviceId instead of AssetId.
            var result = Task.Run(() =>
                Database.Query<DeviceShipperUnit>("SELECT * FROM DeviceShipperUnit WHERE DeviceId = ?", DeviceId));

            return result.Result;
        }
        catch (Exception ex)
        {
            Log.Fatal(ex, "GetDeviceShipperUnitsByDeviceId");
            throw;
        }
    }

    public DeviceShipperUnit GetDeviceShipperUnit(string assetId, string deviceid)
    {
        try
        {
            // Both AssetId and DeviceId must match. Returns null when no row has that pair.
            var result = Task.Run(() =>
                Database.Table<DeviceShipperUnit>().Where(i => i.AssetId == assetId && i.DeviceId == deviceid)
                    .FirstOrDefault());

            return result.Result;
        }
        catch (Exception ex)
        {
            Log.Fatal(ex, "GetShipperUnitByAssetId");
            throw;
        }
    }

    public int UpdateDeviceShipperUnit(DeviceShipperUnit deviceshipperunit)
    {
        try
        {
            if (deviceshipperunit != null)
            {
                // The result is the number of rows Update changed, matched by primary key. The
                // method returns 0 for a null argument or a key with no row.
                var i = Task.Run(() => Database.Update(deviceshipperunit)).Result;
                return i;
            }

            return 0;
        }
        catch (Exception ex)
        {
            Log.Fatal(ex, "UpdateDeviceShipperUnit");
            throw;
        }
    }

    public int AddDeviceShipperUnit(DeviceShipperUnit deviceshipperunit)
    {
        try
        {
            var result = 0;
            if (deviceshipperunit != null)
            {
                // Returns the value Insert reports for the new row, and 0 when the argument is
                // null.
                result = Task.Run(() => Database.Insert(deviceshipperunit)).Result;
            }

            return result;
        }
        catch (Exception ex)
        {
            Log.Fatal(ex, "AddDeviceShipperUnit");
            throw;
        }
    }

    #endregion
}
