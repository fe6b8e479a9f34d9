/*
 * Extends the POSDatabase partial class with SQLite data access for manifests, manifest extensions
 * and shipper-unit links, material types and their conversions, refund and shipping-quantity
 * transactions, photo ID types, POS devices, processors and carriers. Each method wraps one or a
 * few calls on the shared Database connection. Many of those calls run through Task.Run and block
 * on Wait or Result, so callers get a synchronous answer. The SaveList overloads for conversions,
 * photo ID types and devices clear their table before inserting the new list, while the material
 * type overload only adds names not yet stored. Every method logs any exception at Fatal level
 * with Serilog and rethrows it, so callers still see the failure.
 */
using BELVADOR.Models.APIPayload;
using BELVADOR.Models.SQLite.StaticData;

using BELVADOR.Models.Sqlite;
using Serilog;
using SQLite;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace BELVADOR.Database
{
    public partial class POSDatabase
    {
        #region Manifests

        //Quick Manifest Delete Method

        public void DeleteAllManifestExtensions()
        {
            // Removes all ManifestExtension rows in one SQL statement and leaves Manifest rows
            // untouched. Because of the Wait, the call returns only after the delete has finished.
            try
            {
                Task.Run(() => Database.Execute("DELETE FROM ManifestExtension")).Wait();
            }
            catch (Exception e)
            {
                // Logging and then rethrowing with a bare throw keeps the original stack trace, so
                // the caller still handles the failure; every method below ends the same way.
                Log.Fatal(e, "DeleteAllManifests");
                throw;
            }
        }

        public long AddManifest(Manifest manifest)
        {
            try
            {
                // A null manifest skips the insert entirely.
                if (manifest != null)
                {
                    Task.Run(() => this.Database.Insert(manifest)).Wait();
                }

                // Returns the Id property as it reads after the insert, so the caller gets
                // whatever key value the object holds at that point.
                return manifest.Id;
            }
            catch (Exception e)
            {
                Log.Fatal(e, "AddManifest");
                throw;
            }
        }

        public long AddManifestExtension(ManifestExtension manifest)
        {
            try
            {
                // Same shape as AddManifest but for the extension table; null input skips the
                // insert.
                if (manifest != null)
                {
                    Task.Run(() => this.Database.Insert(manifest)).Wait();
                }

                return manifest.Id;
            }
            catch (Exception e)
            {
                Log.Fatal(e, "AddManifest");
                throw;
            }
        }

        public bool AddManifests(List<Manifest> manifests)
        {
            try
            {
                if (manifests != null)
                {
                    // Each row is inserted in its own call and waited on before the next. If one
                    // insert fails partway, the earlier rows stay stored and the exception comes
                    // from the failing row.
                    foreach (var manifest in manifests)
                    {
                        Task.Run(() => this.Database.Insert(manifest)).Wait();
                    }
                }
                // True is also returned for a null or empty list, since no insert is attempted.
                return true;
            }
            catch (Exception e)
            {
                Log.Fatal(e, "AddManifest");
                throw;
            }
        }

        public bool AddManifestExtensions(List<ManifestExtension> ManifestExtensions)
        {
            try
            {
                if (ManifestExtensions != null)
                {
                    // Same one-by-one insert as AddManifests; earlier rows stay if a later insert
                    // throws.
                    foreach (var ManifestExtension in ManifestExtensions)
                    {
                        Task.Run(() => this.Database.Insert(ManifestExtension)).Wait();
                    }
                }
                return true;
            }
            catch (Exception e)
            {
                Log.Fatal(e, "AddManifestExtension");
                throw;
            }
        }

        public List<Manifest> GetManifests()
        {
            try
            {
                // Loads the whole Manifest table into memory with no filter or ordering.
                return Task.Run(() => Database.Table<Manifest>().ToList()).Result;
            }
            catch (Exception e)
            {
                Log.Fatal(e, "GetManifests");
                throw;
            }
        }

        public List<ManifestExtension> GetManifestExtensions()
        {
            try
            {
                // Loads every ManifestExtension row into memory.
                return Task.Run(() => Database.Table<ManifestExtension>().ToList()).Result;
            }
            catch (Exception e)
            {
                Log.Fatal(e, " GetManifestExtensions");
                throw;
            }
        }

        public ManifestExtension GetManifestExtensionByManifestId(string ManifestId)
        {
            try
            {
                // sqlite-net turns the lambda into a SQL WHERE with ManifestId bound as a
                // parameter. FirstOrDefault gives null when no extension matches, and the first
                // match if several share the id.
                return Task.Run(() => Database.Table<ManifestExtension>().Where(i => i.ManifestId == ManifestId).FirstOrDefault()).Result;
            }
            catch (Exception e)
            {
                Log.Fatal(e, "GetManifestExtensionByManifestId");
                throw;
            }
        }

        public List<Manifest> GetManifests(DateTime FromDay, DateTime ToDay)
        {
            try
            {
                // Both bounds are inclusive and the newest rows come first. If ToDay has a
                // midnight time, rows created later that same day fall outside the range, so a
                // caller wanting the whole day must pass its end.
                return Task.Run(() => Database.Table<Manifest>().Where(o => o.CreatedOn >= FromDay && o.CreatedOn <= ToDay).OrderByDescending(o => o.CreatedOn).ToList()).Result;
            }
            catch (Exception e)
            {
                Log.Fatal(e, "GetManifests");
                throw;
            }
        }

        public Manifest GetManifestByManifestId(string ManifestId)
        {
            try
            {
                // Looks up by the ManifestId string rather than the numeric Id key, and returns
                // null when nothing matches.
                return Task.Run(() => Database.Table<Manifest>().Where(i => i.ManifestId == ManifestId).FirstOrDefault()).Result;
            }
            catch (Exception e)
            {
                Log.Fatal(e, "GetManifestByManifestId");
                throw;
            }
        }

        public Manifest GetManifest(int id)
        {
            try
            {
                // Looks up by the numeric Id and returns null when no row has it.
                return Task.Run(() => Database.Table<Manifest>().Where(i => i.Id == id).FirstOrDefault()).Result;
            }
            catch (Exception e)
            {
                Log.Fatal(e, "GetManifest");
                throw;
            }
        }

        public int SaveManifest(Manifest item)
        {
            try
            {
                // An Id of zero is taken to mean the row was never stored. A new Manifest with Id
                // 0 goes to Insert, while one loaded by GetManifest with Id 5 goes to Update.
                // Either way the method returns the affected-row count from that call.
                if (item.Id != 0)
                {
                    return Task.Run(() => Database.Update(item)).Result;
                }
                else
                {
                    return Task.Run(() => Database.Insert(item)).Result;
                }
            }
            catch (Exception e)
            {
                Log.Fatal(e, "SaveManifest");
                throw;
            }
        }

        public int DeleteManifest(Manifest item)
        {
            try
            {
                // Returns the number of rows the delete removed, which is zero if no stored row
                // matches the item's key.
                return Task.Run(() => Database.Delete(item)).Result;
            }
            catch (Exception e)
            {
                Log.Fatal(e, "DeleteManifest");
                throw;
            }
        }

        public bool UpdateManifest(Manifest manifest)
        {
            try
            {
                // Null is ignored, and true is returned either way.
                if (manifest != null)
                {
                    // The update is invoked directly rather than through Task.Run, and its row
                    // count is discarded, so a true result does not confirm that a row changed.
                    Database.Update(manifest);      // Performance Improvement
                }

                return true;
            }
            catch (Exception e)
            {
                Log.Fatal(e, "UpdateManifest");
                throw;
            }
        }

        public void DeleteAllManifestShipperUnits()
        {
            try
            {
                // Clears every ManifestShipperUnit link row for all manifests.
                Task.Run(() => Database.Execute("DELETE FROM ManifestShipperUnit")).Wait();
            }
            catch (Exception e)
            {
                Log.Fatal(e, "DeleteAllManifestShipperUnits");
                throw;
            }
        }

        public List<ManifestShipperUnit> GetManifestShipperUnitByManifestId(long ManifestId)
        {
            try
            {
                // Raw SQL with a ? placeholder, to which sqlite-net binds ManifestId. Returns an
                // empty list when the manifest has no links.
                return Task.Run(() => Database.Query<ManifestShipperUnit>("SELECT * FROM ManifestShipperUnit WHERE ManifestId = ?", ManifestId)).Result;
            }
            catch (Exception e)
            {
                Log.Fatal(e, "GetManifestShipperUnitByManifestId");
                throw;
            }
        }

        public List<ShipperUnit> GetManifestShipperUnits(long ManifestId)
        {
            try
            {
                // Joins link rows to ShipperUnit on ShipperUnitId and maps each joined row onto a
                // ShipperUnit object. The result is the units attached to one manifest, not the
                // link rows themselves.
                return Task.Run(() => Database.Query<ShipperUnit>("SELECT * FROM ManifestShipperUnit a inner join ShipperUnit b on a.ShipperUnitId = b.Id  WHERE a.ManifestId = ?", ManifestId)).Result;
            }
            catch (Exception e)
            {
                Log.Fatal(e, "GetManifestShipperUnitByManifestId");
                throw;
            }
        }

        public List<ManifestShipperUnit> GetManifestShipperUnits()
        {
            try
            {
                // Returns all link rows across every manifest.
                return Task.Run(() => Database.Query<ManifestShipperUnit>("SELECT * FROM ManifestShipperUnit ")).Result;
            }
            catch (Exception e)
            {
                Log.Fatal(e, "Database");
                throw;
            }
        }

        public List<ManifestShipperUnit> GetManifestShipperUnitByManifestId(long ManifestId, long ShipperUnitId)
        {
            try
            {
                // Both arguments bind in order to the two placeholders. The result is a list, so
                // every stored link row for the pair comes back if there is more than one.
                return Task.Run(() => Database.Query<ManifestShipperUnit>("SELECT * FROM ManifestShipperUnit WHERE ManifestId = ? and ShipperUnitId = ?", ManifestId, ShipperUnitId)).Result;
            }
            catch (Exception e)
            {
                Log.Fatal(e, "Database");
                throw;
            }
        }

        public int PurgeManifestShipperUnits(DateTime ToDay)
        {
            try
            {
                // ToDay.Date drops the time, so the cutoff is midnight at the start of that day.
                // With ToDay at 15:30, a row last updated at 23:59 the day before is purged, while
                // one updated at 00:00 the same day is kept.
                var shipperunitsquery = Database.Table<ManifestShipperUnit>().Where(o => o.LastUpdatedOn < ToDay.Date);
                // The query is only built on the previous line; it runs when ToList executes
                // inside Task.Run.
                var shipperunits = Task.Run(() => shipperunitsquery.ToList()).Result;
                foreach (var shipperunit in shipperunits)
                {
                    // Rows are deleted one at a time by their key, so a failure midway leaves the
                    // earlier deletions done.
                    Database.Delete(shipperunit);
                }
                // Returns the number of rows selected for deletion.
                return shipperunits.Count;
            }
            catch (Exception e)
            {
                Log.Fatal(e, "GetManifestShipperUnitByManifestId");
                throw;
            }
        }

        public bool AddManifestShipperUnit(ManifestShipperUnit manifestShipperUnit)
        {
            try
            {
                // Inserted directly without Task.Run; null is skipped and true returned
                // regardless.
                if (manifestShipperUnit != null)
                {
                    this.Database.Insert(manifestShipperUnit);
                }

                return true;
            }
            catch (Exception e)
            {
                Log.Fatal(e, "Database");
                throw;
            }
        }

        public bool AddManifestShipperUnits(List<ManifestShipperUnit> manifestShipperUnits)
        {
            try
            {
                if (manifestShipperUnits != null)
                {
                    // One insert per item with no batching; earlier items stay stored if a later
                    // insert throws.
                    foreach (var manifestShipperUnit in manifestShipperUnits)
                    {
                        this.Database.Insert(manifestShipperUnit);
                    }
                }
                return true;
            }
            catch (Exception e)
            {
                Log.Fatal(e, "Database");
                throw;
            }
        }

        public bool AddManifestedShipperUnits(List<ManifestedShipperUnit> manifestShipperUnits)
        {
            try
            {
                if (manifestShipperUnits != null)
                {
                    // Same loop but for ManifestedShipperUnit, a type separate from
                    // ManifestShipperUnit, so the rows are stored under that type.
                    foreach (var manifestShipperUnit in manifestShipperUnits)
                    {
                        this.Database.Insert(manifestShipperUnit);
                    }
                }
                return true;
            }
            catch (Exception e)
            {
                Log.Fatal(e, "Database");
                throw;
            }
        }

        public bool UpdateManifestShipperUnit(ManifestShipperUnit manifestShipperUnit)
        {
            try
            {
                if (manifestShipperUnit != null)
                {
                    // Update matches the stored row by the object's primary key; null input is
                    // skipped.
                    this.Database.Update(manifestShipperUnit);
                }

                return true;
            }
            catch (Exception e)
            {
                Log.Fatal(e, "Database");
                throw;
            }
        }

        #endregion Manifests

        //Database public methods have to call Task.Run to avoid Timeout Error in Android
        //See the following :https://github.com/praeclarum/sqlite-net/issues/441

        #region "Static Data - Material Types"

        public bool Update(MaterialType item)
        {
            // Replaces by name. Every MaterialType row sharing item.name is deleted before the
            // item is inserted, so after a successful call this item is the only row with that
            // name. The two steps are separate calls, so a failed insert leaves no row for that
            // name at all.
            try
            {
                if (item != null)
                {
                    Task.Run(() => Database.Execute("DELETE FROM MaterialType where name = ?", item.name)).Wait();
                    Task.Run(() => Database.Insert(item)).Wait();
                }
                return true;
            }
            catch (Exception e)
            {
                Log.Fatal(e, "Update(MaterialType item)");
                throw;
            }
        }

        public bool SaveList(List<MaterialType> list)
        {
            try
            {
                if (list != null)
                {
                    // Adds only names not yet stored and never changes existing rows. With "A"
                    // already stored and a list of A, B, B, only the first B is inserted, because
                    // the check for the second B runs after the first B's insert and finds it.
                    foreach (var item in list)
                    {
                        if (Task.Run(() => Database.Table<MaterialType>().Where(i => i.name == item.name).FirstOrDefault()).Result == null)
                        {
                            Database.Insert(item);
                        }
                    }
                }
                return true;
            }
            catch (Exception e)
            {
                Log.Fatal(e, "SaveList(List<MaterialType> list)");
                throw;
            }
        }

        public bool DeleteInvalidMaterialTypes()
        {
            try
            {
                // Removes rows whose SortOrder is 999, the same value GetActiveMaterialType leaves
                // out.
                Task.Run(() => Database.Execute("DELETE FROM MaterialType where SortOrder = 999")).Wait();
                return true;
            }
            catch (Exception e)
            {
                Log.Fatal(e, "DeleteInvalidMaterialTypes()");
                throw;
            }
        }

        public bool DeleteAllMaterialTypes()
        {
            try
            {
                // Clears the MaterialType table.
                Task.Run(() => Database.Execute("DELETE FROM MaterialType")).Wait();
                return true;
            }
            catch (Exception e)
            {
                Log.Fatal(e, "DeleteAllMaterialTypes()");
                throw;
            }
        }

        public List<MaterialType> GetActiveMaterialType()
        {
            try
            {
                // Leaves out rows with SortOrder 999 or above and returns the rest in ascending
                // SortOrder.
                return Task.Run(() => Database.Query<MaterialType>("SELECT * FROM MaterialType where SortOrder < 999 order by SortOrder")).Result;
            }
            catch (Exception e)
            {
                Log.Fatal(e, "GetActiveMaterialType()");
                throw;
            }
        }

        public List<MaterialType> GetMaterialType()
        {
            try
            {
                // Returns every material type, including those with SortOrder 999, ordered by
                // SortOrder.
                return Task.Run(() => Database.Query<MaterialType>("SELECT * FROM MaterialType order by SortOrder")).Result;
            }
            catch (Exception e)
            {
                Log.Fatal(e, "GetMaterialType()");
                throw;
            }
        }

        public MaterialType GetMaterialTypeByMaterialTypeId(string Id)
        {
            try
            {
                // Matches the id string column and returns null when it is absent.
                return Task.Run(() => this.Database.Table<MaterialType>().Where(i => i.id == Id).FirstOrDefault()).Result;
            }
            catch (Exception e)
            {
                Log.Fatal(e, "GetMaterialTypeByMaterialTypeId(string Id)");
                throw;
            }
        }

        public MaterialType GetMaterialType(string name)
        {
            try
            {
                // Matches by name. If several rows share the name, only the first is returned;
                // Update keeps each name to a single row.
                return Task.Run(() => Database.Table<MaterialType>().Where(i => i.name == name).FirstOrDefault()).Result;
            }
            catch (Exception e)
            {
                Log.Fatal(e, "GetMaterialType(string name)");
                throw;
            }
        }

        public bool SaveList(List<MaterialTypeConversion> list)
        {
            try
            {
                // The table is cleared before the null check, so passing null leaves
                // MaterialTypeConversion empty; otherwise the list fully replaces what was there.
                this.DeleteAllMaterialTypeConversions();

                if (list != null)
                {
                    foreach (var item in list)
                    {
                        this.Database.Insert(item);
                    }
                }
                return true;
            }
            catch (Exception e)
            {
                Log.Fatal(e, "Database");
                throw;
            }
        }

        public bool DeleteAllMaterialTypeConversions()
        {
            try
            {
                // Clears all conversion rows.
                Task.Run(() => Database.Execute("DELETE FROM MaterialTypeConversion")).Wait();
                return true;
            }
            catch (Exception e)
            {
                Log.Fatal(e, "DeleteAllMaterialTypeConversions");
                throw;
            }
        }

        public List<MaterialTypeConversion> GetMaterialTypeConversion()
        {
            try
            {
                // Returns all conversions with no ordering.
                return Task.Run(() => Database.Query<MaterialTypeConversion>("SELECT * FROM MaterialTypeConversion")).Result;
            }
            catch (Exception e)
            {
                Log.Fatal(e, "Database");
                throw;
            }
        }

        #endregion "Static Data - Material Types"

        #region 'Transactions'

        public bool AddTransaction(RefundTransactionEntryMaterialTypeEntry item)
        {
            try
            {
                // The refund detail entry is inserted directly; null is skipped and true returned
                // either way.
                if (item != null)
                {
                    this.Database.Insert(item);
                }
                return true;
            }
            catch (Exception e)
            {
                Log.Fatal(e, "AddTransaction");
                throw;
            }
        }

        public bool AddTransaction(ShippingUnitQuantity item)
        {
            try
            {
                // Same insert-if-not-null pattern for ShippingUnitQuantity.
                if (item != null)
                {
                    this.Database.Insert(item);
                }
                return true;
            }
            catch (Exception e)
            {
                Log.Fatal(e, "AddTransaction");
                throw;
            }
        }

        public bool UpdateShippingUnitQuantity(ShippingUnitQuantity item)
        {
            try
            {
                if (item != null)
                {
                    // The stored row is matched by primary key; null is skipped.
                    this.Database.Update(item);
                }
                return true;
            }
            catch (Exception e)
            {
                Log.Fatal(e, "UpdateShippingUnitQuantity");
                throw;
            }
        }

        public List<RefundTransactionEntryMaterialTypeEntry> GetRefundTransactionDetail(string TransactionId)
        {
            try
            {
                // Returns every refund detail entry for the transaction, or an empty list when
                // there are none.
                return
                    Task.Run(() => Database.Table<RefundTransactionEntryMaterialTypeEntry>().Where(o => o.TransactionId == TransactionId).ToList()).Result;
            }
            catch (Exception e)
            {
                Log.Fatal(e, "GetRefundTransactionDetail");
                throw;
            }
        }

        #endregion 'Transactions'

        #region 'Static Data - Photo Id Types'

        public int AddPhotoIdTypeType(PhotoIdType p)
        {
            try
            {
                // Returns the affected-row count from the insert, not the new row's key.
                return Task.Run(() => Database.Insert(p)).Result;
            }
            catch (Exception e)
            {
                Log.Fatal(e, "Database");
                throw;
            }
        }

        public List<PhotoIdType> GetPhotoIdType()
        {
            try
            {
                // Sorted by SortOrder, with Name breaking ties.
                return Task.Run(() => Database.Query<PhotoIdType>("SELECT * FROM PhotoIdType Order by SortOrder, Name")).Result;
            }
            catch (Exception e)
            {
                Log.Fatal(e, "Database");
                throw;
            }
        }

        public bool DeleteAllPhotoIdTypes()
        {
            try
            {
                // Clears the PhotoIdType table.
                Task.Run(() => Database.Execute("DELETE FROM PhotoIdType")).Wait();
                return true;
            }
            catch (Exception e)
            {
                Log.Fatal(e, "Database");
                throw;
            }
        }

        public bool SaveList(List<PhotoIdType> list)
        {
            try
            {
                // Clears the table first, so a null list leaves it empty and any other list
                // replaces the stored set outright.
                this.DeleteAllPhotoIdTypes();

                if (list != null)
                {
                    foreach (var item in list)
                    {
                        this.Database.Insert(item);
                    }
                }
                return true;
            }
            catch (Exception e)
            {
                Log.Fatal(e, "Database");
                throw;
            }
        }

        #endregion 'Static Data - Photo Id Types'

        #region POS Device Static Data

        public bool SaveList(List<POSDevice> devices)
        {
            try
            {
                // DeleteAllPosDevices empties the table before the null check, so null leaves no
                // devices stored; otherwise the list becomes the whole table.
                this.DeleteAllPosDevices();

                if (devices != null)
                {
                    //delete the records

                    Task.Run(() => Database.Execute("DELETE FROM POSDevice")).Wait();
                    // Each device is inserted directly, one call per item; earlier devices stay
                    // stored if a later insert throws.
                    foreach (var item in devices)
                    {
                        this.Database.Insert(item);
                    }
                }
                return true;
            }
            catch (Exception e)
            {
                Log.Fatal(e, "Database");
                throw;
            }
        }

        public List<POSDevice> GetPOSDevices()
        {
            try
            {
                // The name-sorted query is built here and runs when ToList executes inside
                // Task.Run.
                var query = Database.Table<POSDevice>().OrderBy(o => o.name);
                var posdevices = Task.Run(() => query.ToList()).Result;
                return posdevices;
            }
            catch (Exception e)
            {
                Log.Fatal(e, "Database");
                throw;
            }
        }

        public bool DeleteAllPosDevices()
        {
            try
            {
                // Clears the POSDevice table.
                Task.Run(() => Database.Execute("DELETE FROM POSDevice")).Wait();
                return true;
            }
            catch (Exception e)
            {
                Log.Fatal(e, "Database");
                throw;
            }
        }

        #endregion POS Device Static Data

        #region 'Processors'

        public Processor GetProcessorByName(string name)
        {
            try
            {
                // Returns the first Processor with that name, or null if there is none.
                return Task.Run(() => Database.Table<Processor>().Where(i => i.name == name).FirstOrDefault()).Result;
            }
            catch (Exception e)
            {
                Log.Fatal(e, "GetProcessorByName");
                throw;
            }
        }

        public Processor GetProcessorById(string id)
        {
            try
            {
                // Matches the string id column and returns null when it is absent.
                return Task.Run(() => Database.Table<Processor>().Where(i => i.id == id).FirstOrDefault()).Result;
            }
            catch (Exception e)
            {
                Log.Fatal(e, "GetProcessorById");
                throw;
            }
        }

        public Carrier GetCarrierById(string id)
        {
            try
            {
                // Looks up a Carrier by its string id and returns null when it is absent.
                return Task.Run(() => Database.Table<Carrier>().Where(i => i.id == id).FirstOrDefault()).Result;
            }
            catch (Exception e)
            {
                Log.Fatal(e, "GetCarrierById");
                throw;
            }
        }

        public Processor GetProcessor(long id)
        {
            try
            {
                // This overload matches the numeric ProcessorId column, not the string id that the
                // string overload uses.
                return Task.Run(() => Database.Table<Processor>().Where(i => i.ProcessorId == id).FirstOrDefault()).Result;
            }
            catch (Exception e)
            {
                Log.Fatal(e, "GetProcessor");
                throw;
            }
        }

        public Processor GetProcessor(string id)
        {
            try
            {
                // Matches the same string id column as GetProcessorById.
                return Task.Run(() => Database.Table<Processor>().Where(i => i.id == id).FirstOrDefault()).Result;
            }
            catch (Exception e)
            {
                Log.Fatal(e, "GetProcessor");
                throw;
            }
        }

        public List<Processor> GetActiveProcessors()
        {
            try
            {
                // Returns every Processor row, with no filter on any field.
                return Task.Run(() => Database.Table<Processor>().ToList()).Result;
            }
            catch (Exception e)
            {
                Log.Fatal(e, "GetActiveProcessors");
                throw;
            }
        }

        #endregion 'processors'
    }
}
