/*
 * Provides blocking data access for shipper units, their bays, bin types and POS upload tasks over
 * the shared Database connection. Most reads and bulk deletes run the SQLite call inside Task.Run
 * and wait on Result. The caller's thread blocks until it finishes, and a failure reaches the
 * catch wrapped in an AggregateException. Single-row Insert, Update and Delete calls run directly
 * on the caller's thread. Every method logs any exception at Fatal level and rethrows it, so
 * callers still see the failure. Boolean results only report that no exception occurred, not
 * whether any row changed.
 */
using SQLite;
using Serilog;
using BELVADOR.Models.SQLite.Other;
using BELVADOR.Enum;
using System.Threading.Tasks;
using System.Linq.Expressions;
using System;
using System.Collections.Generic;
using System.Linq;
using BELVADOR.Models.Sqlite;

namespace BELVADOR.Database
{
    public partial class POSDatabase
    {
        public int DeleteShipperUnitsByStates(List<ShipperUnitState> states)
        {
            try
            {
                // Each state is cast to its integer value so it can be spliced into an IN list.
                // For example, states whose values are 2 and 5 become "2,5".
                var result = states.ConvertAll(x => (int)x);

                string inCondition = string.Join(",", result);

                // With that example, the statement is DELETE FROM ShipperUnit WHERE state in
                // (2,5). The result is the affected-row count that Execute reports. A null list
                // throws at ConvertAll before any SQL runs.
                return Task.Run(() => Database.Execute("DELETE FROM ShipperUnit WHERE state in (" + inCondition + ")")).Result;
            }
            catch (Exception ex)
            {
                Log.Fatal(ex, nameof(DeleteShipperUnitsByStates));
                throw;
            }
        }

        public int DeleteShipperByAssetId(string AssetId)
        {
            try
            {
                // AssetId is passed as a bound parameter, and every matching row is removed, not
                // just one.
                return Task.Run(() => Database.Execute("DELETE FROM ShipperUnit where AssetId = ?", AssetId)).Result;
            }
            catch (Exception ex)
            {
                Log.Fatal(ex, nameof(DeleteShipperByAssetId));
                throw;
            }
        }
        public int DeleteShipperByCoordinationId(string CoordinationId)
        {
            try
            {
                // Removes all shipper units sharing the coordination id and returns the count that
                // Execute reports.
                return Task.Run(() => Database.Execute("DELETE FROM ShipperUnit where CoordinationId = ?", CoordinationId)).Result;
            }
            catch (Exception ex)
            {
                Log.Fatal(ex, "DeleteShipperById");
                throw;
            }
        }

        public List<ShipperUnitBay> GetShipperUnitBaysByBin(long ShipperUnitId)
        {

            try
            {
                // Returns every bay belonging to the shipper unit. An id with no bays gives an
                // empty list.
                return Task.Run(() => Database.Query<ShipperUnitBay>("SELECT * FROM ShipperUnitBay WHERE ShipperUnitId = " + ShipperUnitId)).Result;
            }
            catch (Exception ex)
            {
                Log.Fatal(ex, nameof(GetShipperUnitBaysByBin));
                throw;
            }
        }
        public int DeleteShipperUnitBay(int id)
        {
            try
            {
                // The id is matched against ShipperUnitId, so every bay of that shipper unit goes
                // in one statement rather than a single bay row.
                return Task.Run(() => Database.Execute("DELETE FROM ShipperUnitBay where ShipperUnitId = " + id)).Result;
            }
            catch (Exception ex)
            {
                Log.Fatal(ex, nameof(DeleteShipperUnitBay));
                throw;
            }
        }
        public bool UpdateShipperUnitBay(ShipperUnitBay shipperunitbay)
        {
            try
            {
                // A null bay is skipped and the method still returns true. Update matches the
                // existing row by its primary key.
                if (shipperunitbay != null)
                    Database.Update(shipperunitbay);

                return true;

            }
            catch (Exception ex)
            {
                Log.Fatal(ex, nameof(UpdateShipperUnitBay));
                throw;
            }
            
        }
        public bool AddShipperUnitBay(ShipperUnitBay shipperunitbay)
        {
            try
            {
                // A null bay is skipped, yet true is still returned.
                if (shipperunitbay != null)
                    Database.Insert(shipperunitbay);
                
                return true;
               
            }
            catch (Exception ex)
            {
                Log.Fatal(ex, nameof(AddShipperUnitBay));
                throw;
            }
        }

        public BinType GetBinType(long id)
        {
            try
            {
                // Returns null when no bin type has this Id.
                return Task.Run(() => Database.Table<BinType>().Where(i => i.Id == id).FirstOrDefault()).Result;
            }
            catch (Exception ex)
            {
                Log.Fatal(ex, nameof(GetBinType) + "(long id)");
                throw;
            }
        }
        public BinType GetBinType(string shipperUnitTypeId)
        {
            try
            {
                // Returns the first bin type with this shipper unit type id, or null when none
                // matches.
                return Task.Run(() => Database.Table<BinType>().Where(i => i.shipperUnitTypeId == shipperUnitTypeId).FirstOrDefault()).Result;
            }
            catch (Exception ex)
            {
                Log.Fatal(ex, nameof(GetBinType) + "(string shipperUnitTypeId)");
                throw;
            }
        }
        public List<BinType> GetBinTypes()
        {
            try
            {
                // The list comes back sorted by Name.
                return Task.Run(() => Database.Query<BinType>("SELECT * FROM BinType order by Name")).Result;
            }
            catch (Exception ex)
            {
                Log.Fatal(ex, nameof(GetBinTypes) + "()");
                throw;
            }
        }
        public bool SaveList(List<BinType> BinTypes)
        {
            try
            {
                // Every existing bin type row is cleared first, so the table ends up holding
                // exactly the rows in the list.
                var result = Task.Run(() => Database.Execute("DELETE FROM BinType")).Result;

                // A null list leaves the table empty after the delete and still returns true.
                if (BinTypes is not null)
                    foreach (var item in BinTypes)
                    {
                        Database.Insert(item);
                    }

                return true;

            }
            catch (Exception ex)
            {
                Log.Fatal(ex, nameof(SaveList) + "(List<BinType> BinTypes)" );
                throw;
            }
        }

        public bool UpdateBinType(BinType item)
        {
            try
            {
                // Update locates the row by its primary key.
                Database.Update(item);
                return true;

            }
            catch (Exception ex)
            {
                Log.Fatal(ex, nameof(UpdateBinType) + "(BinType item)");
                throw;
            }
        }

        public bool AddBinType(BinType BinType)
        {
            try
            {
                // A null bin type is skipped and true is still returned.
                if (BinType is not null)
                    Database.Insert(BinType);
                
                return true;
               
            }
            catch (Exception ex)
            {
                Log.Fatal(ex, nameof(AddBinType)+ "(BinType BinType)");
                throw;
            }
        }
        public bool DeleteBinType(BinType BinType)
        {
            try
            {
                // Delete removes the row matching the object's primary key. A null bin type is
                // skipped.
                if (BinType is not null)
                    Database.Delete(BinType);
                
                return true;
               
            }
            catch (Exception ex)
            {
                Log.Fatal(ex, nameof(DeleteBinType) + "(BinType BinType)");
                throw;
            }
        }
        public bool DeleteAllBinType()
        {
            try
            {
               // Only rows flagged IsDefault = 1 are removed, so every other bin type stays in the
               // table.
               var result = Task.Run(() => Database.Execute("DELETE FROM BinType where IsDefault = 1"))
               .Result;

               return true;
                
            }
            catch (Exception ex)
            {
                Log.Fatal(ex, nameof(DeleteAllBinType) + "()");
                throw;
            }
        }

        //Upload
        public int PurgeUploads(DateTime purgedate)
        {
            try
            {
                // Matching rows are loaded first, then deleted one at a time by primary key. The
                // returned count is the number of rows loaded, and 0 when none are older than
                // purgedate.
                var rows = Database.Table<POSUploadTask>().Where(o => o.ReportDate < purgedate).ToList();
                if (rows != null && rows.Count > 0)
                {
                    foreach (var row in rows)
                    {
                        Database.Delete(row);
                    }
                    return rows.Count;
                }
                else
                    return 0;
            }
            catch (Exception ex)
            {
                Log.Fatal(ex, nameof(PurgeUploads));
                throw;
            }
        }
        public bool UpdatePOSUploadTask(POSUploadTask item)
        {
            try
            {
                if (item != null)
                    Database.Update(item);
                return true;
            }
            catch (Exception ex)
            {
                Log.Fatal(ex, nameof(Database));
                throw;
            }
        }
        public List<POSUploadTask> GetUploadTasks()
        {
            try
            {
                return Task.Run(() => Database.Table<POSUploadTask>().ToList()).Result;
            }
            catch (Exception ex)
            {
                Log.Fatal(ex, nameof(Database));
                throw;
            }
        }
        public int PurgePOSUploadTasks(DateTime ToDay)
        {
            try
            {
                // The cutoff is midnight at the start of ToDay. For example, ToDay at 14:30 on day
                // D removes a task created at 23:59 on day D-1 but keeps one created at 08:00 on
                // day D. The query is only built here.
                var tasksToPurge = Database.Table<POSUploadTask>().Where(o => o.CreatedTime < ToDay.Date);

                // The query runs here, inside Task.Run, and its results are materialised before
                // any delete starts.
                var result = Task.Run(() => tasksToPurge.ToList()).Result;

                foreach (var task in result)
                {
                    Database.Delete(task);
                }
                // Returns how many tasks were found and deleted.
                return result.Count;
            }
            catch (Exception ex)
            {
                Log.Fatal(ex, nameof(Database));
                throw;
            }
        }
        public void DeleteAllUploadTasks()
        {
            try
            {
                // Empties the whole POSUploadTask table regardless of status or date.
                var result = Task.Run(() => Database.Execute("DELETE FROM POSUploadTask")).Result;
            }
            catch (Exception ex)
            {
                Log.Fatal(ex, nameof(Database));
                throw;
            }
        }
        public void DeleteUploadedTasks(List<POSUploadTask> tasks)
        {
            try
            {
                // Each task is deleted by its primary key. A null list throws and is logged and
                // rethrown.
                foreach (var task in tasks)
                {
                    Database.Delete(task);
                }
            }
            catch (Exception ex)
            {
                Log.Fatal(ex, nameof(Database));
                throw;
            }
        }
        public bool AddUploadTask(POSUploadTask item)
        {
            try
            {
                // A null task is skipped and true is still returned.
                if (item != null)
                    Database.Insert(item);
                return true;
            }
            catch (Exception ex)
            {
                Log.Fatal(ex, nameof(Database));
                throw;
            }
        }
        /// <summary>
        /// FromDay and ToDay limit CreatedTime to whole days, both inclusive. Results are tasks of
        /// the type in that range, newest first.
        /// </summary>
        public List<POSUploadTask> GetTransactionUploadTaskByType(string Type, DateTime FromDay, DateTime ToDay)
        {
            try
            {
                System.Text.StringBuilder strBuilder = new System.Text.StringBuilder();
                strBuilder.Append("SELECT * FROM POSUploadTask WHERE Type = ? AND CreatedTime >= ? AND CreatedTime < ? order by CreatedTime desc");
                
                // Type is trimmed, so " Sale " matches rows stored as "Sale". A null Type throws
                // here.
                var type = Type.Trim();

                var qry = strBuilder.ToString();

                // The exclusive upper bound is the day after ToDay. For example, FromDay at 10:00
                // on day 1 and ToDay at 09:00 on day 3 select tasks from midnight of day 1 up to,
                // but not including, midnight of day 4.
                return Task.Run(() => Database.Query<POSUploadTask>(qry, type, FromDay.Date, ToDay.Date.AddDays(1))).Result;

            }
            catch (Exception ex)
            {
                Log.Fatal(ex, nameof(Database));
                throw;
            }
        }

        public List<POSUploadTask> GetUploadTaskByStatus(string Status)
        {
            try
            {
                // Status must match exactly, and no ordering is applied.
                return Task.Run(() => Database.Table<POSUploadTask>().Where(o => o.Status == Status).ToList()).Result;
            }
            catch (Exception ex)
            {
                Log.Fatal(ex, nameof(Database));
                throw;
            }
        }
        public List<POSUploadTask> GetUploadTaskByStatusType(string Status, string Type)
        {
            try
            {
                // Both Status and Type must match exactly.
                return Task.Run(() => Database.Table<POSUploadTask>().Where(o => o.Status == Status && o.Type == Type).ToList()).Result;
            }
            catch (Exception ex)
            {
                Log.Fatal(ex, nameof(Database));
                throw;
            }
        }
        public List<POSUploadTask> GetCompletedUploadTasks(string Status)
        {
            try
            {
                // A task qualifies when its status equals the argument or the literal "Completed".
                // For example, passing "Failed" returns both failed and completed tasks, newest
                // first.
                return Task.Run(() => Database.Table<POSUploadTask>().Where(o => o.Status == Status || o.Status == "Completed").OrderByDescending(o => o.CreatedTime).ToList()).Result;
            }
            catch (Exception ex)
            {
                Log.Fatal(ex, nameof(Database));
                throw;
            }
        }
        public POSUploadTask GetUploadTask(string reference)
        {
            try
            {
                // Returns the first task with this reference, or null when none matches.
                return Task.Run(() => Database.Table<POSUploadTask>().Where(i => i.Reference == reference).FirstOrDefault()).Result;
            }
            catch (Exception ex)
            {
                Log.Fatal(ex, nameof(Database));
                throw;
            }
        }
        
    }
}
