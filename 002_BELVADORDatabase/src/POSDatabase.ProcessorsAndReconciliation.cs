/*
 * Stores and queries processors, carriers, processor material types, products, and daily, weekly
 * and monthly reconciliation rows, all through the shared Database member. Reads and raw SQL
 * statements are pushed onto the thread pool with Task.Run, and the caller blocks on Result. Most
 * single and list inserts call Database directly on the calling thread. Every method logs any
 * exception at Fatal level through Serilog and rethrows it, so a failure reaches the caller
 * instead of becoming a false return. Processor rows carry a status text that DeleteAllProcessors,
 * ActivateProcessor and RemoveDeletedProcessors write or read. Reconciliation rows are found by
 * transaction date, YearWeek or YearMonth, in some lookups paired with a material type name.
 */
using BELVADOR.Models.Sqlite;
using Serilog;
using SQLite;

namespace BELVADOR.Database
{

    public partial class POSDatabase
    {
        /// <summary>
        /// Returns every Processor row in one list. Because the read is awaited through Result, a
        /// database error arrives as an AggregateException wrapping it, and that wrapper is what
        /// gets logged and rethrown.
        /// </summary>
        public List<Processor> GetProcessors()
        {
            try
            {
                return Task.Run(() => Database.Table<Processor>().ToList()).Result;
            }
            catch (Exception ex)
            {
                Log.Fatal(ex, "GetProcessors");
                throw;
            }
        }
        /// <summary>
        /// Inserts the processor as a new row with no existence check and returns true. It never
        /// returns false, because a failing Insert propagates its own exception after logging.
        /// </summary>
        public bool SaveProcessor(Processor item)
        {
            try
            {
                Database.Insert(item);
                return true;
            }
            catch (Exception ex)
            {
                Log.Fatal(ex, "SaveProcessor");
                throw;
            }
        }
        /// <summary>
        /// Same pattern as SaveProcessor, applied to a Carrier: a plain insert, true on success,
        /// and the exception rethrown otherwise.
        /// </summary>
        public bool SaveCarrier(Carrier item)
        {
            try
            {
                Database.Insert(item);
                return true;
            }
            catch (Exception ex)
            {
                Log.Fatal(ex, "SaveProcessor");
                throw;
            }
        }

        public bool SaveProcessorMaterialType(ProcessorMaterialType item)
        {
            try
            {
                Database.Insert(item);
                return true;
            }
            catch (Exception ex)
            {
                Log.Fatal(ex, "SaveProcessorMaterialType");
                throw;
            }
        }

        /// <summary>
        /// Returns true whenever Delete does not throw, whether or not a stored row matched the
        /// item.
        /// </summary>
        public bool DeleteProcessorMaterialType(ProcessorMaterialType item)
        {
            try
            {
                Database.Delete(item);
                return true;
            }
            catch (Exception ex)
            {
                Log.Fatal(ex, "DeleteProcessorMaterialType");
                throw;
            }
        }

        /// <summary>
        /// Before updating, the row found by item.id supplies ProcessorId, overwriting whatever
        /// ProcessorId the caller set on the item. If the lookup yields null, reading its
        /// ProcessorId throws, and that exception is logged and rethrown.
        /// </summary>
        public bool UpdateProcessor(Processor item)
        {
            try
            {
                Processor existing = GetProcessorById(item.id);
                item.ProcessorId = existing.ProcessorId;
                Database.Update(item);

                return true;
            }
            catch (Exception ex)
            {
                Log.Fatal(ex, "SaveList");
                throw;
            }
        }
        /// <summary>
        /// Carrier counterpart of UpdateProcessor: CarrierId is copied from the row found by
        /// item.id before Update, so the written value comes from the stored row rather than from
        /// the incoming object.
        /// </summary>
        public bool UpdateCarrier(Carrier item)
        {
            try
            {
                Carrier existing = GetCarrierById(item.id);
                item.CarrierId = existing.CarrierId;
                Database.Update(item);

                return true;
            }
            catch (Exception ex)
            {
                Log.Fatal(ex, "pdateCarrier");
                throw;
            }
        }

        /// <summary>
        /// Upserts processors by name. An item whose name GetProcessorByName finds takes that row's
        /// ProcessorId and is updated, and any other item is inserted. For example, with a stored
        /// row named North and a list of North and South, North is updated with the stored
        /// ProcessorId and South is inserted. A null list does nothing and still returns true.
        /// </summary>
        public bool SaveList(List<Processor> list)
        {
            try
            {
                if (list != null)
                {
                    foreach (Processor item in list)
                    {
                        Processor found = GetProcessorByName(item.name);
                        if (found == null)
                        {
                            Database.Insert(item);
                        }
                        else
                        {
                            item.ProcessorId = found.ProcessorId;
                            Database.Update(item);
                        }
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                Log.Fatal(ex, "SaveList");
                throw;
            }
        }

        /// <summary>
        /// Returns every material-type row regardless of processor.
        /// </summary>
        public List<ProcessorMaterialType> GetAllProcessorMaterialTypes()
        {
            try
            {
                return Task.Run(() => Database.Table<ProcessorMaterialType>().ToList()).Result;
            }
            catch (Exception ex)
            {
                Log.Fatal(ex, "GetAllProcessorMaterialTypes()");
                throw;
            }
        }

        /// <summary>
        /// Returns only rows whose ProcessorId equals the given text exactly. An unknown processor
        /// gives an empty list, not null.
        /// </summary>
        public List<ProcessorMaterialType> GetProcessorMaterialTypes(string processor)
        {
            try
            {
                return Task.Run(() => Database.Table<ProcessorMaterialType>().Where(o => o.ProcessorId == processor).ToList()).Result;
            }
            catch (Exception ex)
            {
                Log.Fatal(ex, "GetProcessorMaterialTypes");
                throw;
            }
        }
        /// <summary>
        /// Removes every material-type row with one raw statement. It returns true whenever the
        /// statement runs, even when the table was already empty.
        /// </summary>
        public bool DeleteAllProcessorMaterialTypes()
        {
            try
            {
                int result = Task.Run(() => Database.Execute("DELETE FROM ProcessorMaterialType")).Result;
                return true;
            }
            catch (Exception ex)
            {
                Log.Fatal(ex, "DeleteAllProcessorMaterialTypes");
                throw;
            }
        }

        /// <summary>
        /// Appends each item with its own Insert and no lookup, so passing the same list twice
        /// writes the rows twice unless the table rejects them. Items before a failing one stay
        /// inserted when the exception is rethrown.
        /// </summary>
        public bool SaveList(List<ProcessorMaterialType> list)
        {
            try
            {
                if (list != null)
                {
                    foreach (ProcessorMaterialType item in list)
                    {
                        Database.Insert(item);
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                Log.Fatal(ex, "SaveList");
                throw;
            }
        }

        /// <summary>
        /// Hard-deletes by the id column. The argument is bound through the ? placeholder, so it is
        /// passed as a value and not spliced into the SQL text. A value that matches no row still
        /// returns true.
        /// </summary>
        public bool RemoveProcessors(string id)
        {
            try
            {
                var result = Task.Run(() => Database.Execute("delete from Processor where id = ?", id)).Result;
                return true;
            }
            catch (Exception ex)
            {
                Log.Fatal(ex, "RemoveDeletedProcessors");
                throw;
            }
        }

        /// <summary>
        /// Same hard delete as RemoveProcessors, applied to the Carrier table.
        /// </summary>
        public bool RemoveCarriers(string id)
        {
            try
            {
                var result = Task.Run(() => Database.Execute("delete from Carrier where id = ?", id)).Result;
                return true;
            }
            catch (Exception ex)
            {
                Log.Fatal(ex, "RemoveCarriers");
                throw;
            }
        }
        /// <summary>
        /// Physically removes only rows whose status is 'deleted', the text that
        /// DeleteAllProcessors writes. Calling DeleteAllProcessors, then ActivateProcessor for some
        /// processors, then this method leaves only the reactivated rows.
        /// </summary>
        public bool RemoveDeletedProcessors()
        {
            try
            {
                var result = Task.Run(() => Database.Execute("delete from Processor where status = 'deleted'")).Result;
                return true;
            }
            catch (Exception ex)
            {
                Log.Fatal(ex, "RemoveDeletedProcessors");
                throw;
            }
        }


        /// <summary>
        /// Matches on ProcessorId, not on the id column that RemoveProcessors and UpdateProcessor
        /// use, so callers must pass the ProcessorId value here.
        /// </summary>
        public bool ActivateProcessor(string id)
        {
            try
            {
                var result = Task.Run(() => Database.Execute("update Processor set status = 'Active' where ProcessorId = ?", id)).Result;
                return true;
            }
            catch (Exception ex)
            {
                Log.Fatal(ex, "ActivateProcessor");
                throw;
            }
        }

        /// <summary>
        /// Marks every processor row 'deleted' without removing any. The rows are still returned by
        /// GetProcessors until RemoveDeletedProcessors purges them.
        /// </summary>
        public bool DeleteAllProcessors()
        {
            try
            {
                var result = Task.Run(() => Database.Execute("update Processor set status = 'deleted'")).Result;
                return true;
            }
            catch (Exception ex)
            {
                Log.Fatal(ex, "DeleteAllProcessors");
                throw;
            }
        }

        /// <summary>
        /// Unlike DeleteAllProcessors, removes every Processor row outright, with no status step in
        /// between.
        /// </summary>
        public bool DeleteAllProcessors1()
        {
            try
            {
                int result = Task.Run(() => Database.Execute("DELETE FROM Processor")).Result;
                return true;
            }
            catch (Exception ex)
            {
                Log.Fatal(ex, "DeleteAllProcessors");
                throw;
            }
        }
        ////Product
        public int ExecuteNonQuery(string p)
        {
            try
            {
                // Runs the given SQL text exactly as passed, with no bound parameters, and returns
                // the count Execute reports. Any values must already be written into p by the
                // caller.
                return Task.Run(() => Database.Execute(p)).Result;
            }
            catch (Exception ex)
            {
                Log.Fatal(ex, "AddBulkProducts");
                throw;
            }

        }
        ////Product
        public int AddBulkProducts(string p)
        {
            try
            {
                // Same effect as ExecuteNonQuery: the caller supplies the complete statement, and
                // the number Execute returns is handed straight back.
                return Task.Run(() => Database.Execute(p)).Result;
            }
            catch (Exception ex)
            {
                Log.Fatal(ex, "AddBulkProducts");
                throw;
            }

        }

        public bool DeleteAllProducts()
        {
            try
            {
                // The count from Execute is discarded, so true comes back whether or not any
                // products existed.
                _ = Task.Run(() => Database.Execute("DELETE FROM Product")).Result;
                return true;
            }
            catch (Exception ex)
            {
                Log.Fatal(ex, "DeleteAllProducts");
                throw;
            }
        }


        public int AddProduct(Product p)
        {
            try
            {
                // Hands back the int that Insert yields for this single product, where the other
                // save methods return a bool.
                return Task.Run(() => Database.Insert(p)).Result;
            }
            catch (Exception ex)
            {
                Log.Fatal(ex, "AddProduct");
                throw;
            }
        }

        /// <summary>
        /// Substring search: the trimmed text is wrapped in %, so LIKE matches it anywhere in
        /// Barcode. For "  123 " the pattern is "%123%", which matches a barcode of 9912345. A % or
        /// _ in the search text also acts as a wildcard, and a null searchText throws at Trim
        /// before any query runs.
        /// </summary>
        public List<Product> FindProductsByBarCode(string searchText)
        {
            try
            {
                var searchSQL = "SELECT * FROM Product where Barcode like ?";
                var pattern = "%" + searchText.Trim() + "%";
                return Task.Run(() => Database.Query<Product>(searchSQL, pattern)).Result;
            }
            catch (Exception ex)
            {
                Log.Fatal(ex, "FindProductsByBarCode");
                throw;
            }
        }
        /// <summary>
        /// Same substring pattern applied to Name, with results sorted by Name. An empty or
        /// all-space search becomes "%%" and returns every product whose Name is not NULL.
        /// </summary>
        public List<Product> FindProductsByName(string searchText)
        {
            try
            {
                var searchSQL = "SELECT * FROM Product where Name like ? order by Name";
                var pattern = "%" + searchText.Trim() + "%";
                return Task.Run(() => Database.Query<Product>(searchSQL, pattern)).Result;
            }
            catch (Exception ex)
            {
                Log.Fatal(ex, "FindProductsByName");
                throw;
            }
        }

        public int GetProductCount()
        {
            try
            {
                // Returns the number of Product rows.
                return Task.Run(() => Database.Table<Product>().Count()).Result;
            }
            catch (Exception ex)
            {
                Log.Fatal(ex, "GetProductCount");
                throw;
            }
        }

        public List<Product> FindProductsByMaterialType(string searchText)
        {
            try
            {
                // Partial match on MaterialType, ordered by product Name. Searching "Pa" matches
                // both "Paper" and "Spare Parts", and SQLite's LIKE also ignores ASCII case by
                // default.
                var searchSQL = "SELECT * FROM Product where MaterialType like ? order by Name";
                var pattern = "%" + searchText.Trim() + "%";
                return Task.Run(() => Database.Query<Product>(searchSQL, pattern)).Result;
            }
            catch (Exception ex)
            {
                Log.Fatal(ex, "FindProductsByMaterialType");
                throw;
            }
        }
        ////Daily Reconciliation

        public List<BELVADOR.Models.SQLite.Other.DailyReconciliationDetail> GetDailyReconciliationDetail(DateTime Day)
        {
            try
            {
                // Compares a DateTime for equality, so only rows stamped with exactly this instant
                // match. A row at 3 March 09:15 is not returned for a Day of 3 March 00:00.
                return Task.Run(() => Database.Table<BELVADOR.Models.SQLite.Other.DailyReconciliationDetail>().Where(o => o.TransactionDate == Day).ToList()).Result;
            }
            catch (Exception ex)
            {
                Log.Fatal(ex, "Database");
                throw;
            }
        }

        public List<BELVADOR.Models.SQLite.Other.DailyReconciliationDetail> GetDailyReconciliationDetail(DateTime FromDay, DateTime ToDay)
        {
            try
            {
                // Uses a half-open range: FromDay is included and ToDay is excluded. FromDay 3
                // March 00:00 with ToDay 4 March 00:00 returns exactly the rows of 3 March. Unlike
                // the three-argument overload, neither bound is moved to midnight.
                return Task.Run(() => Database.Table<BELVADOR.Models.SQLite.Other.DailyReconciliationDetail>().Where(o => o.TransactionDate >= FromDay && o.TransactionDate < ToDay).ToList()).Result;
            }
            catch (Exception ex)
            {
                Log.Fatal(ex, "Database");
                throw;
            }
        }

        public List<BELVADOR.Models.SQLite.Other.DailyReconciliationSummary> GetDailyReconciliationSummary()
        {
            try
            {
                // Lists summaries with the newest transaction date first.
                return Task.Run(() => Database.Table<BELVADOR.Models.SQLite.Other.DailyReconciliationSummary>().OrderByDescending(o => o.TransactionDate).ToList()).Result;
            }
            catch (Exception ex)
            {
                Log.Fatal(ex, "Database");
                throw;
            }
        }

        public bool AddDailyReconciliationSummary(BELVADOR.Models.SQLite.Other.DailyReconciliationSummary item)
        {
            try
            {
                // A null item is skipped and still reports true, so true here only means nothing
                // threw.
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

        public bool AddDailyReconciliationSummarys(List<BELVADOR.Models.SQLite.Other.DailyReconciliationSummary> items)
        {
            try
            {
                // A null list returns true. Items are inserted one by one, so an exception
                // part-way leaves the earlier summaries stored.
                if (items != null)
                {

                    foreach (BELVADOR.Models.SQLite.Other.DailyReconciliationSummary item in items)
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

        public bool UpdateDailyReconciliationSummary(BELVADOR.Models.SQLite.Other.DailyReconciliationSummary item)
        {
            try
            {
                // Starts at zero so that a null item yields false without touching the database.
                int result = 0;
                if (item != null)
                {
                    result = Task.Run(() => Database.Update(item)).Result;
                }
                // Returns true only when Update reports at least one affected row. An update that
                // changes no row gives false rather than an exception.
                return result > 0;
            }
            catch (Exception ex)
            {
                Log.Fatal(ex, "Database");
                throw;
            }
        }

        public BELVADOR.Models.SQLite.Other.DailyReconciliationSummary GetDailyReconciliationSummary(DateTime TransactionDate)
        {
            try
            {
                // Returns the first summary whose TransactionDate equals the argument exactly, or
                // the type's default when none matches.
                return Task.Run(() => Database.Table<BELVADOR.Models.SQLite.Other.DailyReconciliationSummary>().Where(i => i.TransactionDate == TransactionDate).FirstOrDefault()).Result;
            }
            catch (Exception ex)
            {
                Log.Fatal(ex, "Database");
                throw;
            }
        }

        public List<BELVADOR.Models.SQLite.Other.DailyReconciliationDetail> GetDailyReconciliationDetail()
        {
            try
            {
                // Returns every detail row across all dates, unfiltered.
                return Task.Run(() => Database.Table<BELVADOR.Models.SQLite.Other.DailyReconciliationDetail>().ToList()).Result;
            }
            catch (Exception ex)
            {
                Log.Fatal(ex, "Database");
                throw;
            }
        }

        public bool AddDailyReconciliationDetail(BELVADOR.Models.SQLite.Other.DailyReconciliationDetail item)
        {
            try
            {
                // A null item is ignored and true is still returned.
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

        public bool AddDailyReconciliationDetails(List<BELVADOR.Models.SQLite.Other.DailyReconciliationDetail> items)
        {
            try
            {
                // A null list returns true, and an exception part-way leaves the details inserted
                // before it in place.
                if (items != null)
                {

                    foreach (BELVADOR.Models.SQLite.Other.DailyReconciliationDetail item in items)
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

        public bool UpdateDailyReconciliationDetail(BELVADOR.Models.SQLite.Other.DailyReconciliationDetail item)
        {
            try
            {
                // Follows the same rule as UpdateDailyReconciliationSummary: false for a null item
                // or when Update changes no row.
                int result = 0;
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

        public List<BELVADOR.Models.SQLite.Other.DailyReconciliationDetail> GetDailyReconciliationDetail(DateTime FromDate, DateTime ToDate, string MaterialTypeName)
        {
            try
            {
                // The window covers whole days: it starts at midnight of FromDate and stops before
                // midnight after ToDate. A FromDate of 3 March 14:20 with ToDate 5 March gives rows
                // from 3 March 00:00:00 to before 6 March 00:00:00, so the rows stamped at midnight
                // on FromDate are included, as is every time on ToDate.
                var startDate = FromDate.Date;
                var endDate = ToDate.Date.AddDays(1);
                // The empty string selects every material type, sorted by MaterialTypeName. Any
                // other value, including null, filters to rows whose MaterialTypeName equals it
                // and applies no ordering.
                if (MaterialTypeName != string.Empty)
                {
                    return Task.Run(() => Database.Table<BELVADOR.Models.SQLite.Other.DailyReconciliationDetail>().Where(i => i.TransactionDate >= startDate && i.TransactionDate < endDate && i.MaterialTypeName == MaterialTypeName).ToList()).Result;
                }
                else
                {
                    return Task.Run(() => Database.Table<BELVADOR.Models.SQLite.Other.DailyReconciliationDetail>().Where(i => i.TransactionDate >= startDate && i.TransactionDate < endDate).OrderBy(o => o.MaterialTypeName).ToList()).Result;
                }
            }
            catch (Exception ex)
            {
                Log.Fatal(ex, "Database");
                throw;
            }
        }

        public List<BELVADOR.Models.SQLite.Other.DailyReconciliationDetail> deleted_GetDailyReconciliationDetail(DateTime FromDate, DateTime ToDate, string MaterialTypeName)
        {
            try
            {

                // Builds the same query shape as the overload above, but the upper bound is
                // midnight at the start of ToDate, so rows on ToDate itself are excluded. FromDate
                // 3 March and ToDate 5 March return only 3 and 4 March.
                if (MaterialTypeName != string.Empty)
                {
                    return Task.Run(() => Database.Table<BELVADOR.Models.SQLite.Other.DailyReconciliationDetail>().Where(i => i.TransactionDate >= FromDate.Date && i.TransactionDate < ToDate.Date && i.MaterialTypeName == MaterialTypeName).ToList()).Result;
                }
                else
                {
                    return Task.Run(() => Database.Table<BELVADOR.Models.SQLite.Other.DailyReconciliationDetail>().Where(i => i.TransactionDate >= FromDate.Date && i.TransactionDate < ToDate.Date).OrderBy(o => o.MaterialTypeName).ToList()).Result;
                }
            }
            catch (Exception ex)
            {
                Log.Fatal(ex, "Database");
                throw;
            }
        }
        public BELVADOR.Models.SQLite.Other.DailyReconciliationDetail GetDailyReconciliationDetail(DateTime TransactionDate, string MaterialTypeName)
        {
            try
            {
                // Requires an exact match on both the timestamp and the material type. Returns the
                // first such row, or the default when none exists.
                var RR = Task.Run(() => Database.Table<BELVADOR.Models.SQLite.Other.DailyReconciliationDetail>().Where(i => i.TransactionDate == TransactionDate && i.MaterialTypeName == MaterialTypeName).FirstOrDefault()).Result;
                return RR;
            }
            catch (Exception ex)
            {
                Log.Fatal(ex, "Database");
                throw;
            }
        }
        ////Weekly Reconciliation
        public List<BELVADOR.Models.SQLite.Other.WeeklyReconciliationDetail> GetWeeklyReconciliationDetail(string YearWeek)
        {
            try
            {
                // Compares YearWeek as text, so the argument must use the same format as the
                // stored rows.
                return Task.Run(() => Database.Table<BELVADOR.Models.SQLite.Other.WeeklyReconciliationDetail>().Where(o => o.YearWeek == YearWeek).ToList()).Result;
            }
            catch (Exception ex)
            {
                Log.Fatal(ex, "Database");
                throw;
            }
        }

        public List<BELVADOR.Models.SQLite.Other.WeeklyReconciliationSummary> GetWeeklyReconciliationSummary()
        {
            try
            {
                // Orders weekly summaries by CreatedTime, newest first, not by the week they
                // describe.
                return Task.Run(() => Database.Table<BELVADOR.Models.SQLite.Other.WeeklyReconciliationSummary>().OrderByDescending(o => o.CreatedTime).ToList()).Result;
            }
            catch (Exception ex)
            {
                Log.Fatal(ex, "Database");
                throw;
            }
        }

        public bool AddWeeklyReconciliationSummary(BELVADOR.Models.SQLite.Other.WeeklyReconciliationSummary item)
        {
            try
            {
                // A null item is skipped, and true is still returned.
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

        public bool AddWeeklyReconciliationSummarys(List<BELVADOR.Models.SQLite.Other.WeeklyReconciliationSummary> items)
        {
            try
            {
                // A null list returns true. Each summary is a separate insert, so the ones written
                // before a failure remain.
                if (items != null)
                {

                    foreach (BELVADOR.Models.SQLite.Other.WeeklyReconciliationSummary item in items)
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

        public bool UpdateWeeklyReconciliationSummary(BELVADOR.Models.SQLite.Other.WeeklyReconciliationSummary item)
        {
            try
            {
                int result = 0;
                if (item != null)
                {
                    // Returns true only when Update changes at least one row. A null item skips
                    // the call and yields false.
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

        public BELVADOR.Models.SQLite.Other.WeeklyReconciliationSummary GetWeeklyReconciliationSummary(string YearWeek)
        {
            try
            {
                // Matches YearWeek exactly as text and returns the first row, or the default when
                // none matches.
                return Task.Run(() => Database.Table<BELVADOR.Models.SQLite.Other.WeeklyReconciliationSummary>().Where(i => i.YearWeek == YearWeek).FirstOrDefault()).Result;
            }
            catch (Exception ex)
            {
                Log.Fatal(ex, "Database");
                throw;
            }
        }

        public List<BELVADOR.Models.SQLite.Other.WeeklyReconciliationDetail> GetWeeklyReconciliationDetail()
        {
            try
            {
                // Returns every weekly detail row, across all weeks.
                return Task.Run(() => Database.Table<BELVADOR.Models.SQLite.Other.WeeklyReconciliationDetail>().ToList()).Result;
            }
            catch (Exception ex)
            {
                Log.Fatal(ex, "Database");
                throw;
            }
        }

        public bool AddWeeklyReconciliationDetail(BELVADOR.Models.SQLite.Other.WeeklyReconciliationDetail item)
        {
            try
            {
                // A null item is ignored, and true is still returned.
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

        public bool AddWeeklyReconciliationDetails(List<BELVADOR.Models.SQLite.Other.WeeklyReconciliationDetail> items)
        {
            try
            {
                // A null list returns true. Details before a failing insert stay stored when the
                // exception is rethrown.
                if (items != null)
                {

                    foreach (BELVADOR.Models.SQLite.Other.WeeklyReconciliationDetail item in items)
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

        public bool UpdateWeeklyReconciliationDetail(BELVADOR.Models.SQLite.Other.WeeklyReconciliationDetail item)
        {
            try
            {
                int result = 0;
                if (item != null)
                {
                    // Returns true only when Update changes at least one row. A null item skips
                    // the call and yields false.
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

        public BELVADOR.Models.SQLite.Other.WeeklyReconciliationDetail GetWeeklyReconciliationDetail(string YearWeek, string MaterialTypeName)
        {
            try
            {
                // Locates a detail row by the pair of YearWeek and MaterialTypeName. If several
                // rows share the pair, only the first one the query returns is given back.
                return Task.Run(() => Database.Table<BELVADOR.Models.SQLite.Other.WeeklyReconciliationDetail>().Where(i => i.YearWeek == YearWeek && i.MaterialTypeName == MaterialTypeName).FirstOrDefault()).Result;
            }
            catch (Exception ex)
            {
                Log.Fatal(ex, "Database");
                throw;
            }
        }
        ////Monthly Reconciliation
        public List<BELVADOR.Models.SQLite.Other.MonthlyReconciliationDetail> GetMonthlyReconciliationDetail(string YearMonth)
        {
            try
            {
                // Returns all monthly detail rows whose YearMonth text equals the argument
                // exactly. An unmatched value yields an empty list.
                var RR = Task.Run(() => Database.Table<BELVADOR.Models.SQLite.Other.MonthlyReconciliationDetail>().Where(o => o.YearMonth == YearMonth).ToList()).Result;
                return RR;
            }
            catch (Exception ex)
            {
                Log.Fatal(ex, "Database");
                throw;
            }
        }
    }
}
