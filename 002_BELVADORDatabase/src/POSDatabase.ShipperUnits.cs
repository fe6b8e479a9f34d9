/*
 * Reads and writes ShipperUnit rows, plus a few ManifestedShipperUnit rows, through the shared
 * SQLite connection held in Database. Every call runs the synchronous SQLite work inside Task.Run
 * and then blocks on Wait or Result, so callers get plain return values on the calling thread.
 * Lookups either use the LINQ Table API and return one row or null, or build SQL text and return
 * lists. Filtered list methods add optional bay, material and asset clauses and collect their
 * values in a list whose order must match the question marks in the text. Most failures are logged
 * at Fatal level and rethrown.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Serilog;
using SQLite;
using BELVADOR.Enum;
using BELVADOR.Models.Sqlite;

namespace BELVADOR.Database
{
    public partial class POSDatabase
    {
        /// <summary>
        /// Removes every ShipperUnit row, with no filter. Wait blocks until the statement finishes
        /// and discards the affected-row count. A failure inside the task reaches the catch wrapped
        /// in an AggregateException, which is logged and rethrown.
        /// </summary>
        public void DeleteAllBins()
        {
            try
            {
                Task.Run(() =>
                {
                    return Database.Execute("DELETE FROM ShipperUnit");
                }).Wait();
            }
            catch (Exception ex)
            {
                Log.Fatal(ex, "DeleteAllBins");
                throw;
            }
        }

        /// <summary>
        /// Empties the ManifestedShipperUnit table in the same blocking way, leaving ShipperUnit
        /// rows untouched.
        /// </summary>
        public void DeleteAllManifestedShipperUnit()
        {
            try
            {
                Task.Run(() =>
                {
                    return Database.Execute("DELETE FROM ManifestedShipperUnit");
                }).Wait();
            }
            catch (Exception ex)
            {
                Log.Fatal(ex, "DeleteAllBins");
                throw;
            }
        }

        /// <summary>
        /// Matches on the ManifestedShipperUnit primary Id and returns null when no row has that
        /// Id. Reading Result blocks, and any query error arrives wrapped in an AggregateException.
        /// </summary>
        public ManifestedShipperUnit GetManifestedShipperUnitByShipperUnitId(int Id)
        {
            try
            {
                return Task.Run(() =>
                {
                    return Database.Table<ManifestedShipperUnit>().Where(i => i.Id == Id).FirstOrDefault();
                }).Result;
            }
            catch (Exception ex)
            {
                Log.Fatal(ex, "GetShipperUnitByShipperUnitId");
                throw;
            }
        }

        /// <summary>
        /// Same lookup against ShipperUnit: the row whose Id equals the argument, or null.
        /// </summary>
        public ShipperUnit GetShipperUnitByShipperUnitId(int Id)
        {
            try
            {
                return Task.Run(() =>
                {
                    return Database.Table<ShipperUnit>().Where(i => i.Id == Id).FirstOrDefault();
                }).Result;
            }
            catch (Exception ex)
            {
                Log.Fatal(ex, "GetShipperUnitByShipperUnitId");
                throw;
            }
        }

        /// <summary>
        /// Returns a row only when both the asset id and the Ready state match. If several rows
        /// match, no ORDER BY is applied, so which one comes back is left to SQLite.
        /// </summary>
        public ShipperUnit GetReadyShipperUnitByAssetId(string AssetId)
        {
            try
            {
                return Task.Run(() =>
                {
                    return Database.Table<ShipperUnit>().Where(i => (i.AssetId == AssetId && i.State == (int)ShipperUnitState.Ready)).FirstOrDefault();
                }).Result;
            }
            catch (Exception ex)
            {
                Log.Fatal(ex, "GetShipperUnitByAssetId");
                throw;
            }
        }

        /// <summary>
        /// Same pattern as the Ready lookup but keeps only rows in the Active state; null when none
        /// match.
        /// </summary>
        public ShipperUnit GetActiveShipperUnitByAssetId(string AssetId)
        {
            try
            {
                return Task.Run(() =>
                {
                    return Database.Table<ShipperUnit>().Where(i => (i.AssetId == AssetId && i.State == (int)ShipperUnitState.Active)).FirstOrDefault();
                }).Result;
            }
            catch (Exception ex)
            {
                Log.Fatal(ex, "GetActiveShipperUnitByAssetId");
                throw;
            }
        }

        /// <summary>
        /// Restricts the asset lookup to rows in the Full state; null when none match.
        /// </summary>
        public ShipperUnit GetFullShipperUnitByAssetId(string AssetId)
        {
            try
            {
                return Task.Run(() =>
                {
                    return Database.Table<ShipperUnit>().Where(i => (i.AssetId == AssetId && i.State == (int)ShipperUnitState.Full)).FirstOrDefault();
                }).Result;
            }
            catch (Exception ex)
            {
                Log.Fatal(ex, "GetActiveShipperUnitByAssetId");
                throw;
            }
        }

        /// <summary>
        /// Reads the ShipperUnit table, not ManifestedShipperUnit, and keeps only rows whose state
        /// is Manifested.
        /// </summary>
        public ShipperUnit GetManifestedShipperUnitByAssetId(string AssetId)
        {
            try
            {
                return Task.Run(() =>
                {
                    return Database.Table<ShipperUnit>().Where(i => (i.AssetId == AssetId && i.State == (int)ShipperUnitState.Manifested)).FirstOrDefault();
                }).Result;
            }
            catch (Exception ex)
            {
                Log.Fatal(ex, "GetManifestedShipperUnitByAssetId");
                throw;
            }
        }

        /// <summary>
        /// Ignores state and sorts by Id descending, so among all rows for the asset, including
        /// removed or shipped ones, the row with the largest Id is returned. Example: rows with Id
        /// 4 and 9 for the same asset give the row with Id 9.
        /// </summary>
        public ShipperUnit GetShipperUnitByAssetIdForManifest(string AssetId)
        {
            try
            {
                return Task.Run(() =>
                {
                    return Database.Table<ShipperUnit>().Where(i => (i.AssetId == AssetId)).OrderByDescending(o => o.Id).FirstOrDefault();
                }).Result;
            }
            catch (Exception ex)
            {
                Log.Fatal(ex, "GetShipperUnitByAssetId");
                throw;
            }
        }

        /// <summary>
        /// Skips rows in the Removed or Shipped state and accepts any other state. Without
        /// ordering, the row returned when several qualify is not fixed.
        /// </summary>
        public ShipperUnit GetShipperUnitByAssetId(string AssetId)
        {
            try
            {
                return Task.Run(() =>
                {
                    return Database.Table<ShipperUnit>().Where(i => (i.AssetId == AssetId && i.State != (int)ShipperUnitState.Removed && i.State != (int)ShipperUnitState.Shipped)).FirstOrDefault();
                }).Result;
            }
            catch (Exception ex)
            {
                Log.Fatal(ex, "GetShipperUnitByAssetId");
                throw;
            }
        }

        /// <summary>
        /// Uses the same filter as GetShipperUnitByAssetId: the first row for the asset that is
        /// neither Removed nor Shipped, or null.
        /// </summary>
        public ShipperUnit GetShipperUnitForUpdateNotShipped(string AssetId)
        {
            try
            {
                return Task.Run(() =>
                {
                    return Database.Table<ShipperUnit>().Where(i => (i.AssetId == AssetId && i.State != (int)ShipperUnitState.Removed && i.State != (int)ShipperUnitState.Shipped)).FirstOrDefault();
                }).Result;
            }
            catch (Exception ex)
            {
                Log.Fatal(ex, "GetShipperUnitForUpdateNotShipped");
                throw;
            }
        }

        /// <summary>
        /// Accepts the first row for the asset in any state, including Removed and Shipped, with no
        /// ordering.
        /// </summary>
        public ShipperUnit GetShipperUnitForUpdate(string AssetId)
        {
            try
            {
                return Task.Run(() =>
                {
                    return Database.Table<ShipperUnit>().Where(i => (i.AssetId == AssetId)).FirstOrDefault();
                }).Result;
            }
            catch (Exception ex)
            {
                Log.Fatal(ex, "GetShipperUnit");
                throw;
            }
        }

        /// <summary>
        /// Returns every row for the asset in any state. A null AssetId is sent as an empty string,
        /// so it matches rows whose AssetId is empty rather than rows where it is NULL.
        /// </summary>
        public List<ShipperUnit> GetShipperUnit(string AssetId)
        {
            try
            {
                return Task.Run(() =>
                {
                    return Database.Query<ShipperUnit>("SELECT * FROM ShipperUnit WHERE AssetId = ?", AssetId ?? string.Empty);
                }).Result;
            }
            catch (Exception ex)
            {
                Log.Fatal(ex, "GetShipperUnit");
                throw;
            }
        }

        /// <summary>
        /// Unfiltered read of the whole table; an empty table yields an empty list.
        /// </summary>
        public List<ShipperUnit> GetAllShipperUnits()
        {
            try
            {
                return Task.Run(() =>
                {
                    return Database.Query<ShipperUnit>($"SELECT * FROM ShipperUnit");
                }).Result;
            }
            catch (Exception ex)
            {
                Log.Fatal(ex, "GetAllShipperUnits");
                throw;
            }
        }

        /// <summary>
        /// The enum values are turned into integers and joined into the IN list text, so only
        /// numbers reach the SQL. Example: two states with values 1 and 4 give "state in (1,4)". A
        /// null list throws here, before the query runs, and is logged and rethrown.
        /// </summary>
        public List<ShipperUnit> GetShipperUnitsByStates(List<ShipperUnitState> states)
        {
            try
            {
                List<int> stateValues = states.ConvertAll(x => (int)x);
                string inCondition = String.Join(",", stateValues);
                return Task.Run(() =>
                {
                    return Database.Query<ShipperUnit>($"SELECT * FROM ShipperUnit WHERE state in ({inCondition})");
                }).Result;
            }
            catch (Exception ex)
            {
                Log.Fatal(ex, "GetActiveShipperUnitsByStatuses");
                throw;
            }
        }

        /// <summary>
        /// Compares the raw state integer with 3, so the result depends on the numeric values in
        /// ShipperUnitState. Together with GetAllManifestedShipperUnits it splits all rows that
        /// have a non-null state.
        /// </summary>
        public List<ShipperUnit> GetAllActiveShipperUnits()
        {
            try
            {
                return Task.Run(() =>
                {
                    return Database.Query<ShipperUnit>($"SELECT * FROM ShipperUnit WHERE state <= 3");
                }).Result;
            }
            catch (Exception ex)
            {
                Log.Fatal(ex, "GetShipperUnitsOrderbyMaterialType");
                throw;
            }
        }

        /// <summary>
        /// Takes the rows GetAllActiveShipperUnits leaves out: every state integer above 3.
        /// </summary>
        public List<ShipperUnit> GetAllManifestedShipperUnits()
        {
            try
            {
                return Task.Run(() =>
                {
                    return Database.Query<ShipperUnit>($"SELECT * FROM ShipperUnit WHERE state > 3");
                }).Result;
            }
            catch (Exception ex)
            {
                Log.Fatal(ex, "GetShipperUnitsOrderbyMaterialType");
                throw;
            }
        }

        /// <summary>
        /// The state integer is written directly into the SQL text. Results are sorted by AssetId.
        /// </summary>
        public List<ShipperUnit> GetShipperUnitsByState(ShipperUnitState state)
        {
            try
            {
                return Task.Run(() =>
                {
                    return Database.Query<ShipperUnit>($"SELECT * FROM ShipperUnit  WHERE state = {(int)state} Order by AssetId");
                }).Result;
            }
            catch (Exception ex)
            {
                Log.Fatal(ex, "GetShipperUnitsOrderbyMaterialType");
                throw;
            }
        }

        /// <summary>
        /// Same state filter as GetShipperUnitsByState but with no ORDER BY, so row order is left
        /// to SQLite.
        /// </summary>
        public List<ShipperUnit> GetShipperUnitsbyState(ShipperUnitState state)
        {
            try
            {
                return Task.Run(() =>
                {
                    return Database.Query<ShipperUnit>($"SELECT * FROM ShipperUnit  WHERE state = {(int)state}");
                }).Result;
            }
            catch (Exception ex)
            {
                Log.Fatal(ex, "GetShipperUnitsbyState");
                throw;
            }
        }

        /// <summary>
        /// sort the bin by assetType
        /// </summary>
        public List<ShipperUnit> GetShipperUnitsOrderbyMaterialType(ShipperUnitState state)
        {
            // The inner join keeps only units whose MaterialTypeDescription equals a MaterialType
            // name, so units with an unknown or empty material are left out. Rows are sorted by
            // SortOrder, then AssetId.
            try
            {
                return Task.Run(() =>
                {
                    return Database.Query<ShipperUnit>($"SELECT * FROM ShipperUnit inner join MaterialType on ShipperUnit.MaterialTypeDescription = MaterialType.name WHERE state = {(int)state} Order by SortOrder, AssetId");
                }).Result;
            }
            catch (Exception ex)
            {
                Log.Fatal(ex, "GetShipperUnitsOrderbyMaterialType");
                throw;
            }
        }

        /// <summary>
        /// sort the bin by assetType
        /// </summary>
        public List<ShipperUnit> GetShipperUnitsOrderbyMaterialType(ShipperUnitState state, string selectedBay, string selectedMaterial)
        {
            try
            {
                // Clause text and argument values are built side by side, and each value is added
                // in the same order as its question mark appears. The state is written into the
                // text as an integer, not passed as an argument.
                var sb = new System.Text.StringBuilder();
                var args = new List<object>();
                sb.Append("SELECT * FROM ShipperUnit ");
                sb.Append("inner join MaterialType on ShipperUnit.MaterialTypeDescription = MaterialType.name WHERE state =  ");
                sb.Append((int)state);
                // The literal "All" switches the bay filter off. Any other value is a substring
                // LIKE match, so "B1" also matches "B12". A null bay becomes "%%", because
                // concatenating null gives an empty string, and that matches every non-null
                // BayDescription.
                if (selectedBay != "All")
                {
                    sb.Append(" and BayDescription like ?");
                    args.Add("%" + selectedBay + "%");
                }

                // "All" skips the material filter. Any other value must equal
                // MaterialTypeDescription exactly, and null is sent as an empty string.
                if (selectedMaterial != "All")
                {
                    sb.Append(" and MaterialTypeDescription = ?");
                    args.Add(selectedMaterial ?? string.Empty);
                }
                sb.Append(" Order by SortOrder, AssetId");
                return Task.Run(() =>
                {
                    return Database.Query<ShipperUnit>(sb.ToString(), args.ToArray());
                }).Result;
            }
            catch (Exception ex)
            {
                Log.Fatal(ex, "GetShipperUnitsOrderbyMaterialType");
                throw;
            }
        }

        /// <summary>
        /// Picks rows with a non-zero remote transaction quantity, whether positive or negative.
        /// Rows where the column is NULL are not returned, because in SQL the comparison NULL
        /// &lt;&gt; 0 is not true.
        /// </summary>
        public List<ShipperUnit> GetShipperWithTransactionQuantity()
        {
            try
            {
                return Task.Run(() =>
                {
                    return Database.Query<ShipperUnit>($"SELECT * FROM ShipperUnit WHERE TransactionQuantityRemote <> 0");
                }).Result;
            }
            catch (Exception ex)
            {
                Log.Fatal(ex, "GetShipperWithTransactionQuantity");
                throw;
            }
        }


        /// <summary>
        /// Gives the same result as GetShipperUnitsByState: rows in one state, sorted by AssetId.
        /// </summary>
        public List<ShipperUnit> GetShipperUnitsOrderByState(ShipperUnitState state)
        {
            try
            {
                return Task.Run(() =>
                {
                    return Database.Query<ShipperUnit>($"SELECT * FROM ShipperUnit  WHERE state = {(int)state} Order by AssetId");
                }).Result;
            }
            catch (Exception ex)
            {
                Log.Fatal(ex, "GetShipperUnitsOrderByBayThenMaterialType");
                throw;
            }
        }

        /// <summary>
        /// sort the bin by bay/assetType
        /// </summary>
        public List<ShipperUnit> GetShipperUnitsOrderByBayThenMaterialType(ShipperUnitState state)
        {
            try
            {
                return Task.Run(() =>
                {
                    // Uses the same join as GetShipperUnitsOrderbyMaterialType, so rows without a
                    // matching MaterialType are dropped. Rows are grouped by BayDescription first,
                    // then SortOrder, then AssetId.
                    return Database.Query<ShipperUnit>($"SELECT * FROM ShipperUnit inner join MaterialType on ShipperUnit.MaterialTypeDescription = MaterialType.name WHERE state = {(int)state} Order by BayDescription, SortOrder, AssetId");
                }).Result;
            }
            catch (Exception ex)
            {
                Log.Fatal(ex, "GetShipperUnitsOrderByBayThenMaterialType");
                throw;
            }
        }

        /// <summary>
        /// sort the bin by bay/assetType
        /// </summary>
        public List<ShipperUnit> GetShipperUnitsOrderByBayThenMaterialType(ShipperUnitState state, string selectedBay, string selectedMaterial)
        {
            try
            {
                // Builds the same filters as the material-ordered overload, with "All" as the off
                // value and LIKE for the bay, but sorts by bay before SortOrder and AssetId.
                var sb = new System.Text.StringBuilder();
                var args = new List<object>();
                sb.Append("SELECT * FROM ShipperUnit ");
                sb.Append("inner join MaterialType on ShipperUnit.MaterialTypeDescription = MaterialType.name WHERE state =  ");
                sb.Append((int)state);

                if (selectedBay != "All")
                {
                    sb.Append(" and BayDescription like ?");
                    args.Add("%" + selectedBay + "%");
                }

                if (selectedMaterial != "All")
                {
                    sb.Append(" and MaterialTypeDescription = ?");
                    args.Add(selectedMaterial ?? string.Empty);
                }

                sb.Append(" Order by BayDescription, SortOrder, AssetId");

                return Task.Run(() =>
                {
                    return Database.Query<ShipperUnit>(sb.ToString(), args.ToArray());
                }).Result;
            }
            catch (Exception ex)
            {
                Log.Fatal(ex, "GetShipperUnitsOrderByBayThenMaterialType");
                throw;
            }
        }

        /// <summary>
        /// Works as a compare-and-set: a row is rewritten only if its CoordinationId still equals
        /// oldGUID. The return value is the number of rows changed, so 0 means no row for that
        /// asset held the old id. Null arguments are sent as empty strings.
        /// </summary>
        public int UpdateShipperUnitCoordId(string AssetId, string oldGUID, string newGuid)
        {
            try
            {
                return Task.Run(() =>
                {
                    return Database.Execute("update ShipperUnit set CoordinationId = ? where AssetId = ? and CoordinationId = ?", newGuid ?? string.Empty, AssetId ?? string.Empty, oldGUID ?? string.Empty);
                }).Result;
            }
            catch (Exception ex)
            {
                Log.Fatal(ex, "DeleteShipperByAssetId");
                throw;
            }
        }

        /// <summary>
        /// Returns a single row or null, even though the name is plural. If several rows share the
        /// CoordinationId, which one comes back is not fixed.
        /// </summary>
        public ShipperUnit GetShipperUnitsbyCoordId(string CoordinationId)
        {
            try
            {
                return Task.Run(() =>
                {
                    return Database.Table<ShipperUnit>().Where(i => (i.CoordinationId == CoordinationId)).FirstOrDefault();
                }).Result;
            }
            catch (Exception ex)
            {
                Log.Fatal(ex, "GetShipperUnitsbyState");
                throw;
            }
        }

        /// <summary>
        /// Clears AssetChecked on every row in the given state. An UPDATE produces no result rows,
        /// so the returned list holds no data; the changed flags are the only effect.
        /// </summary>
        public List<ShipperUnit> UnsetShipperUnits(ShipperUnitState state)
        {
            try
            {
                return Task.Run(() =>
                {
                    return Database.Query<ShipperUnit>($"update ShipperUnit set AssetChecked = 0 WHERE state = {(int)state}");
                }).Result;
            }
            catch (Exception ex)
            {
                Log.Fatal(ex, "UnsetShipperUnits");
                throw;
            }
        }

        /// <summary>
        /// Sets AssetChecked to 1 for every row in the state. As with UnsetShipperUnits, the
        /// returned list carries nothing.
        /// </summary>
        public List<ShipperUnit> SetShipperUnits(ShipperUnitState state)
        {
            try
            {
                return Task.Run(() =>
                {
                    return Database.Query<ShipperUnit>($"update ShipperUnit set AssetChecked = 1 WHERE state = {(int)state}");
                }).Result;
            }
            catch (Exception ex)
            {
                Log.Fatal(ex, "SetShipperUnits");
                throw;
            }
        }

        public List<ShipperUnit> GetShipperUnits_new(ShipperUnitState state, string materialTypes, string assetId)
        {
            try
            {
                var sb = new System.Text.StringBuilder();
                var args = new List<object>();
                // Null material and asset filters are turned into empty strings, and an empty
                // string means the filter is left out.
                if (materialTypes == null)
                {
                    materialTypes = string.Empty;
                }

                sb.Append("SELECT * FROM ShipperUnit inner join MaterialType on ShipperUnit.MaterialTypeDescription = MaterialType.name WHERE state = ");
                sb.Append((int)state);
                if (materialTypes != string.Empty)
                {
                    // The comma-separated material list is split into one argument per item, and
                    // the matching "?,?" text is placed in the IN clause. The check runs before
                    // trimming, so input of only spaces or commas produces an empty placeholder
                    // list.
                    sb.Append(" and MaterialTypeDescription in(" + BuildInPlaceholders(materialTypes.Trim(), args) + ") ");
                }
                if (assetId == null)
                {
                    assetId = string.Empty;
                }
                if (assetId != string.Empty)
                {
                    // The trimmed asset text is matched as a substring, so "12" matches "A123".
                    // This argument is added after any material arguments, which matches the order
                    // of the question marks in the text.
                    sb.Append(" and assetId like ? ");
                    args.Add("%" + assetId.Trim() + "%");
                }
                sb.Append(" Order by SortOrder,AssetId ");

                return Task.Run(() =>
                {
                    return Database.Query<ShipperUnit>(sb.ToString(), args.ToArray());
                }).Result;
            }
            catch (Exception ex)
            {
                Log.Fatal(ex, "GetShipperUnits");
                throw;
            }
        }

        /// <summary>
        /// Builds the same filters as GetShipperUnits_new without the MaterialType join, so units
        /// with an unmatched material are still returned. Rows are sorted only by AssetId.
        /// </summary>
        public List<ShipperUnit> GetShipperUnits(ShipperUnitState state, string materialTypes, string assetId)
        {
            try
            {
                var sb = new System.Text.StringBuilder();
                var args = new List<object>();
                if (materialTypes == null)
                {
                    materialTypes = string.Empty;
                }
                sb.Append("SELECT * FROM ShipperUnit WHERE state = ");
                sb.Append((int)state);
                if (materialTypes != string.Empty)
                {
                    sb.Append(" and MaterialTypeDescription in(" + BuildInPlaceholders(materialTypes.Trim(), args) + ") ");
                }
                if (assetId == null)
                {
                    assetId = string.Empty;
                }
                if (assetId != string.Empty)
                {
                    sb.Append(" and assetId like ? ");
                    args.Add("%" + assetId.Trim() + "%");
                }
                sb.Append(" Order by AssetId ");

                return Task.Run(() =>
                {
                    return Database.Query<ShipperUnit>(sb.ToString(), args.ToArray());
                }).Result;
            }
            catch
            {
                // Any failure here returns an empty list without logging, so a caller cannot tell
                // an error from a search with no matches.
                return new List<ShipperUnit>();
            }
        }

        /// <summary>
        /// Rows in a single state, sorted by AssetId, with no join and no extra filters.
        /// </summary>
        public List<ShipperUnit> GetShipperUnits(ShipperUnitState state)
        {
            try
            {
                return Task.Run(() =>
                {
                    return Database.Query<ShipperUnit>($"SELECT * FROM ShipperUnit WHERE state = {(int)state} Order by AssetId");
                }).Result;
            }
            catch (Exception ex)
            {
                Log.Fatal(ex, "GetShipperUnits");
                throw;
            }
        }

        /// <summary>
        /// Applies the same "All"-or-filter rules for bay and material as the join overloads, but
        /// reads only ShipperUnit and sorts by AssetId alone.
        /// </summary>
        public List<ShipperUnit> GetShipperUnitsByBayMaterail(ShipperUnitState state, string selectedBay, string selectedMaterial)
        {
            try
            {
                var sb = new System.Text.StringBuilder();
                var args = new List<object>();
                sb.Append("SELECT * FROM ShipperUnit ");
                sb.Append("WHERE state = ");
                sb.Append((int)state);
                if (selectedBay != "All")
                {
                    sb.Append(" and BayDescription like ?");
                    args.Add("%" + selectedBay + "%");
                }

                if (selectedMaterial != "All")
                {
                    sb.Append(" and MaterialTypeDescription = ?");
                    args.Add(selectedMaterial ?? string.Empty);
                }
                sb.Append(" Order by AssetId");

                return Task.Run(() =>
                {
                    return Database.Query<ShipperUnit>(sb.ToString(), args.ToArray());
                }).Result;
            }
            catch (Exception ex)
            {
                Log.Fatal(ex, "GetShipperUnits");
                throw;
            }
        }

        /// <summary>
        /// A null unit returns 0 without touching the database. Otherwise the unit's values are
        /// logged, with the state shown by its enum name, and the row is updated by primary key.
        /// The result is the count of rows updated.
        /// </summary>
        public int UpdateShipperUnit(ShipperUnit unit)
        {
            try
            {
                if (unit != null)
                {
                    Log.Information("Update {AssetId,20} {State,9}, Quantity#: {Q,5}, T#: {TQ,5}, T#R: {TQR,5}", unit.AssetId, (ShipperUnitState)unit.State, unit.Quantity, unit.TransactionQuantity, unit.TransactionQuantityRemote);
                    return Task.Run(() =>
                    {
                        return Database.Update(unit);
                    }).Result;

                }
                else
                {
                    return 0;
                }
            }
            catch (Exception ex)
            {
                Log.Fatal(ex, "UpdateShipperUnit");
                throw;
            }
        }

        /// <summary>
        /// Each unit is inserted by its own call, with no surrounding transaction, so if one insert
        /// fails the earlier ones stay in the table. The result is overwritten on every pass, so
        /// only the last insert's return value comes back. A null or empty list returns 0, and a
        /// null element throws when it is logged.
        /// </summary>
        public int AddShipperUnits(List<ShipperUnit> shipperunits)
        {
            try
            {
                int result = 0;
                if (shipperunits != null)
                {
                    foreach (var unit in shipperunits)
                    {
                        Log.Information("Adding {AssetId,20} {State,9}, Quantity#: {Q,5}, T#: {TQ,5}, T#R: {TQR,5}", unit.AssetId, (ShipperUnitState)unit.State, unit.Quantity, unit.TransactionQuantity, unit.TransactionQuantityRemote);

                        result = Task.Run(() =>
                        {
                            return Database.Insert(unit);
                        }).Result;
                    }
                }
                return result;
            }
            catch (Exception ex)
            {
                Log.Fatal(ex, "AddShipperUnit");
                throw;
            }
        }

        /// <summary>
        /// Single-unit insert: a null unit returns 0 and inserts nothing; otherwise the unit's
        /// values are logged before the insert.
        /// </summary>
        public int AddShipperUnit(ShipperUnit unit)
        {
            try
            {
                int result = 0;
                if (unit != null)
                {
                    Log.Information("Adding {AssetId,20} {State,9}, Quantity#: {Q,5}, T#: {TQ,5}, T#R: {TQR,5}", unit.AssetId, (ShipperUnitState)unit.State, unit.Quantity, unit.TransactionQuantity, unit.TransactionQuantityRemote);

                    result = Task.Run(() =>
                    {
                        return Database.Insert(unit);
                    }).Result;
                }
                return result;
            }
            catch (Exception ex)
            {
                Log.Fatal(ex, "AddShipperUnit");
                throw;
            }
        }

        /// <summary>
        /// Splits the text on commas and adds each value to args, returning one "?" per value
        /// joined by commas. Whitespace and commas between items are skipped. A value wrapped in
        /// single or double quotes may contain commas, and a doubled quote inside it stands for one
        /// quote character. Example: 'A,B', C , "D""E" adds A,B then C then D"E and returns
        /// "?,?,?".
        /// </summary>
        private static string BuildInPlaceholders(string values, List<object> args)
        {
            var placeholders = new List<string>();
            int i = 0;
            while (i < values.Length)
            {
                char c = values[i];
                if (char.IsWhiteSpace(c) || c == ',')
                {
                    i++;
                    continue;
                }
                var item = new System.Text.StringBuilder();
                // The opening quote character decides which character closes the item, so a
                // single-quoted item may hold double quotes unchanged.
                bool quoted = c == '\'' || c == '"';
                if (quoted)
                {
                    i++;
                    while (i < values.Length)
                    {
                        if (values[i] == c)
                        {
                            // Two quote characters in a row are read as one literal quote, and the
                            // scan skips both. A single quote character ends the item. If no
                            // closing quote appears, the item takes the rest of the string.
                            if (i + 1 < values.Length && values[i + 1] == c)
                            {
                                item.Append(c);
                                i += 2;
                                continue;
                            }
                            i++;
                            break;
                        }
                        item.Append(values[i]);
                        i++;
                    }
                }
                else
                {
                    // An unquoted item ends only at a comma, so inner spaces are kept ("A B" stays
                    // one value). Text right after a closing quote, as in 'A'x, is read on the
                    // next pass as a separate item.
                    while (i < values.Length && values[i] != ',')
                    {
                        item.Append(values[i]);
                        i++;
                    }
                }
                // Only unquoted items are trimmed, so spaces inside quotes are kept and '' adds an
                // empty-string value.
                args.Add(quoted ? item.ToString() : item.ToString().Trim());
                placeholders.Add("?");
            }
            return string.Join(",", placeholders);
        }

        /// <summary>
        /// Deletes by the unit's integer Id, which is concatenated into the SQL as digits. bin is
        /// dereferenced inside the task, so a null unit fails there and the error is logged and
        /// rethrown. The return value is the number of rows deleted.
        /// </summary>
        public int DeleteShipperUnit(ShipperUnit bin)
        {
            try
            {
                return Task.Run(() =>
                {
                    return Database.Execute("DELETE FROM ShipperUnit where Id = " + bin.Id);
                }).Result;
            }
            catch (Exception ex)
            {
                Log.Fatal(ex, "DeleteShipperUnit");
                throw;
            }
        }
    }
}
