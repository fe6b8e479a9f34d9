/*
 * Wraps one SQLCipher-keyed sqlite-net connection for the point-of-sale app. A static factory
 * opens the encrypted database file. The constructor takes that connection, copies an older
 * database file into place if needed, sends the cipher license and creates a base set of tables.
 * The Check methods create further groups of tables, and CheckData also adds indexes. The
 * remaining methods read, insert, update or clear settings, metadata, sync history, bag drop
 * issues, labels and carriers. Failures inside a try block are logged as fatal through Serilog and
 * rethrown, except in AddReferenceDataSync, which returns false.
 */
using System;
using System.Collections.Generic;
using System.IO;
using SQLite;
using System.Threading.Tasks;
using System.Linq;
using BELVADOR.Models.SQLite.StaticData;
using BELVADOR.Enum;
using BELVADOR.Models.Sqlite;
using BELVADOR.Models.APIPayload;
using BELVADOR.Models.SQLite.Other;

namespace BELVADOR.Database
{
	public partial class POSDatabase 
	{
        /// <summary>
        /// The one connection every method here uses, including the work handed to the thread pool
        /// through Task.Run. Each such task is waited on right away, so from the caller's side the
        /// statements still run one after another.
        /// </summary>
        readonly SQLiteConnection Database;
        /// <summary>
        /// Builds a new connection to the encrypted database file under the user's local
        /// application data folder, creating the file if it does not exist. DateTime and TimeSpan
        /// values are stored as ticks. Callers pass the result to the constructor; this method does
        /// not cache or reuse connections.
        /// </summary>
        public static SQLiteConnection GetLocalDb(bool attemptCipherV4Migration = false)
        {
            // The key is applied when the connection opens, and postKeyAction runs right after it.
            // Migration therefore happens only once the key has been applied.
            return new SQLiteConnection(
                new SQLiteConnectionString(
                Path.Combine(Environment.GetFolderPath(
                   Environment.SpecialFolder.LocalApplicationData), "POS_V420_20200910" + ".db3"),
                    SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.Create | SQLiteOpenFlags.SharedCache,
                    storeDateTimeAsTicks: true,
                    key: "YOUR_DATABASE_KEY",
                    preKeyAction: null,
                    postKeyAction: conn =>
                    {
                        if (attemptCipherV4Migration)
                        {
                            conn.ExecuteScalar<int>("PRAGMA cipher_migrate;");
                            conn.ExecuteScalar<string>("PRAGMA cipher_version;");
                        }
                    },
                    vfsName: null,
                    dateTimeStringFormat: "yyyy'-'MM'-'dd'T'HH':'mm':'ss'.'fff",
                    storeTimeSpanAsTicks: true));
        }

		public POSDatabase(SQLiteConnection conn)
		{
            Database = conn;

            // Runs before any table is created. If the database file has to be copied, the copy is
            // in place before the schema steps below touch the database.
            windowsUpgrade();

            string licenseCode = "YOUR_SQLCIPHER_LICENSE_CODE";

            //Pass on license code
            Database.ExecuteScalar<int>(string.Format("PRAGMA cipher_license = '{0}'", licenseCode));

            // sqlite-net's CreateTable creates a missing table and adds any newly mapped columns
            // to an existing one. Running these calls on every construction therefore keeps the
            // schema current without removing rows.
            Database.CreateTable<ContainerReturnPoint62>(); //lookup
            Database.CreateTable<ShipperUnit>(); //lookup
            Database.CreateTable<MaterialType>(); //lookup
            Database.CreateTable<RefundTransactionExtension>(); //lookup
            Database.CreateTable<POSSettings>(); //lookup

            // ReferenceData holds one row per synced table, as written by AddTable.
            // ReferenceDataSync holds the sync history read by the GetReferenceDataSync methods.
            Database.CreateTable<ReferenceData>(); //lookup
            Database.CreateTable<ReferenceDataSync>(); //lookup
            Database.CreateTable<ReferenceDataSyncView>();
            Database.CreateTable<MetaData>(); //lookup

            
            // POSUploadTask and MaterialTypeConversion are also created by CheckTransactionData,
            // CheckData and CheckReferenceData. Repeating the call is harmless because CreateTable
            // leaves an existing table in place.
            Database.CreateTable<POSUploadTask>(); //lookup
            Database.CreateTable<MaterialTypeConversion>(); //lookup
        }

        /// <summary>
        /// Copies the database file from one package folder under local application data to
        /// another. The copy happens only when the destination file is missing and the source file
        /// exists. An existing destination is never overwritten, so the copy happens at most once
        /// per machine.
        /// </summary>
        void windowsUpgrade()
        {
            try
            {
                var localPathUWP = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), @"Packages\ZALROVIO.POS.UWP_nfrcc5ga9ngfj\LocalState", "POS_V420_20200910" + ".db3");
                var LocalPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), @"Packages\BELVADOR.App_1394r89tcjg3g\LocalCache\Local", "POS_V420_20200910" + ".db3");

                // Checking the destination first keeps File.Copy, which is called without
                // overwrite, from throwing on a second run.
                if (!File.Exists(LocalPath) && File.Exists(localPathUWP))
                {
                    File.Copy(localPathUWP, LocalPath);
                }

            }
            catch (Exception ex)
            {
                Serilog.Log.Fatal(ex, "windowsUpgrade()");
                throw;
            }
        }

        /// <summary>
        /// Creates only the customer and relationship tables. CheckData creates the same three
        /// tables along with the rest.
        /// </summary>
        public void CheckCustomerData()
        {
            try
            {
                Database.CreateTable<CustomerV513>();
                Database.CreateTable<NewCustomerV513>();
                Database.CreateTable<Relationships>();
            }
            catch (Exception ex)
            {
                Serilog.Log.Fatal(ex, "CheckCustomerData");
                throw;
            }
        }

        /// <summary>
        /// The widest schema check. It creates the customer, manifest, transaction, upload, log and
        /// reconciliation tables and then adds indexes. CreateIndexes must come last, because each
        /// index needs its table to exist already.
        /// </summary>
        public void CheckData()
        {
            try
            {
                Database.CreateTable<CustomerV513>();
                Database.CreateTable<NewCustomerV513>();
                Database.CreateTable<Relationships>();

                Database.CreateTable<ServiceAgreement>(); //lookup
                Database.CreateTable<BinType>(); //lookup
                Database.CreateTable<BagDropIssue>(); //lookup
                Database.CreateTable<Manifest>();//daily
                Database.CreateTable<ManifestShipperUnit>();
                Database.CreateTable<ShipperUnit>();//lookup
                Database.CreateTable<DeviceShipperUnit>();
                Database.CreateTable<ShipperUnitBay>();//daily
                Database.CreateTable<ManifestedShipperUnit>();//daily
                Database.CreateTable<ManifestExtension>();//daily
                Database.CreateTable<RefundTransaction>();//daily
                Database.CreateTable<TransactionLoyaltyProgram>();//daily
                Database.CreateTable<RefundTransactionEntryMaterialTypeEntry>();//daily
                Database.CreateTable<TransactionSummary>();
                Database.CreateTable<BagDropLabel>();
                Database.CreateTable<POSUploadTask>();//daily
                Database.CreateTable<POSLogFile>();//daily
                Database.CreateTable<DailyReconciliationSummary>();
                Database.CreateTable<DailyReconciliationDetail>();
                Database.CreateTable<WeeklyReconciliationSummary>();
                Database.CreateTable<WeeklyReconciliationDetail>();
                Database.CreateTable<MonthlyReconciliationSummary>();
                Database.CreateTable<MonthlyReconciliationDetail>();
                Database.CreateTable<ShippingUnitQuantity>(); //lookup
                // Each index uses IF NOT EXISTS, so calling CheckData again does not fail on
                // indexes it already created.
                CreateIndexes();
            }
            catch (Exception ex)
            {
                Serilog.Log.Fatal(ex, "Database Check");
                throw;
            }
        }

        /// <summary>
        /// Creates the same transaction and reconciliation tables as CheckData but leaves out the
        /// customer tables, BinType and BagDropIssue, and adds no indexes.
        /// </summary>
        public void CheckTransactionData()
        {
            try
            {
                Database.CreateTable<ServiceAgreement>(); //lookup
                Database.CreateTable<Manifest>();//daily
                Database.CreateTable<ManifestShipperUnit>();
                Database.CreateTable<ShipperUnit>();//lookup
                Database.CreateTable<DeviceShipperUnit>();
                Database.CreateTable<ShipperUnitBay>();//daily
                Database.CreateTable<ManifestedShipperUnit>();//daily
                Database.CreateTable<ManifestExtension>();//daily
                Database.CreateTable<RefundTransaction>();//daily
                Database.CreateTable<TransactionLoyaltyProgram>();//daily
                Database.CreateTable<RefundTransactionEntryMaterialTypeEntry>();//daily
                Database.CreateTable<TransactionSummary>();
                Database.CreateTable<BagDropLabel>();
                Database.CreateTable<POSUploadTask>();//daily
                Database.CreateTable<POSLogFile>();//daily
                Database.CreateTable<DailyReconciliationSummary>();
                Database.CreateTable<DailyReconciliationDetail>();
                Database.CreateTable<WeeklyReconciliationSummary>();
                Database.CreateTable<WeeklyReconciliationDetail>();
                Database.CreateTable<MonthlyReconciliationSummary>();
                Database.CreateTable<MonthlyReconciliationDetail>();
                Database.CreateTable<ShippingUnitQuantity>(); //lookup
            }
            catch (Exception ex)
            {
                Serilog.Log.Fatal(ex, "Database Check");
                throw;
            }
        }

        /// <summary>
        /// Has no try block, so a failure here reaches the caller unlogged.
        /// </summary>
        public void CheckNewTables()
        {
            Database.CreateTable<ServiceAgreement>(); //lookup
            Database.CreateTable<RefundTransaction>();
        }
        /// <summary>
        /// Creates the lookup tables filled from reference data, such as processors, carriers,
        /// material types, products, employees and devices.
        /// </summary>
        public void CheckReferenceData()
        {
            try
            {
                Database.CreateTable<ContainerReturnPoint62>(); //lookup
                Database.CreateTable<Processor>(); //lookup
                Database.CreateTable<Carrier>(); //lookup
                Database.CreateTable<MaterialType>(); //lookup
                Database.CreateTable<MaterialTypeConversion>(); //lookup
                Database.CreateTable<ProcessorMaterialType>(); //lookup
                Database.CreateTable<CarrierMaterialType>(); //lookup
                Database.CreateTable<Product>(); //lookup
                Database.CreateTable<BagDropIssue>(); //lookup
                Database.CreateTable<PhotoIdType>(); //lookup
                Database.CreateTable<BinType>(); //lookup
                Database.CreateTable<Employee>(); //lookup
                Database.CreateTable<POSDevice>(); //lookup
                Database.CreateTable<ReferenceData>(); //lookup
                Database.CreateTable<ShipperUnit>(); //lookup
                Database.CreateTable<ServiceAgreement>(); //lookup
            }
            catch (Exception ex)
            {
                Serilog.Log.Fatal(ex, "Database Check");
                throw;
            }
        }

        /// <summary>
        /// Records a synced table by name with Status 0, an empty URL and error message, JSON
        /// notation and the current local time as LastSynchronised. Each call inserts a new row.
        /// </summary>
        public void AddTable(string name)
        {
            try
            {
                var item = new ReferenceData {Name = name, ErrorMessage = string.Empty, LastSynchronised = DateTime.Now, URL = "", ObjectNotation = "JSON", Status = 0 };
                    Database.Insert(item);
            }
            catch (Exception ex)
            {
                Serilog.Log.Fatal(ex, "AddTable");
                throw;
            }
        }

        /// <summary>
        /// Called from CheckData after the tables exist. Calling it on a database whose tables are
        /// missing makes RunQuery throw, and that error is logged here as well and rethrown.
        /// </summary>
        public void CreateIndexes()
        {
            try
            {
                RunQuery("CREATE INDEX if not exists pk_Manifest_CreatedOn ON Manifest (CreatedOn)");
                RunQuery("CREATE INDEX if not exists pk_Manifest_ManifestId ON Manifest (ManifestId)");
                RunQuery("CREATE INDEX if not exists pk_RefundTransaction_CreatedOn ON Manifest (CreatedOn)");
                RunQuery("CREATE INDEX if not exists pk_RefundTransactionEntryMaterialTypeEntry_TransactionId ON RefundTransactionEntryMaterialTypeEntry (transactionId)");
                RunQuery("CREATE INDEX if not exists pk_ShipperUnit_AssetId ON ShipperUnit (AssetId)");


            }
            catch (Exception ex)
            {
                Serilog.Log.Fatal(ex, "CreateIndexes");
                throw;
            }
        }

        #region Reference Data

        /// <summary>
        /// Returns the first MetaData row, or null when the table is empty.
        /// </summary>
        public MetaData GetMetaData()
        {
            try
            {
                return Task.Run(() =>Database.Table<MetaData>().FirstOrDefault()).Result;
            }
            catch (Exception ex)
            {
                Serilog.Log.Fatal(ex, "Database");
                throw;
            }
        }


        /// <summary>
        /// Executes the SQL text as given, with no parameters, and blocks until it finishes. It
        /// returns true on success; on failure it throws, so it never returns false.
        /// </summary>
        public bool RunQuery(string query)
        {
            try
            {
                Task.Run(() => Database.Execute(query)).Wait();
                return true;
            }
            catch (Exception ex)
            {
                Serilog.Log.Fatal(ex, "Database");
                throw;
            }
        }

        /// <summary>
        /// Clears every MetaData row, after which GetMetaData returns null until AddMetaData adds a
        /// new row.
        /// </summary>
        public bool DeleteAllMetaData()
        {
            try
            {
                Task.Run(() => Database.Execute("DELETE FROM MetaData")).Wait();
                return true;
            }
            catch (Exception ex)
            {
                Serilog.Log.Fatal(ex, "Database");
                throw;
            }
        }
        /// <summary>
        /// A null item is skipped and still reports true. Only a failed insert reaches the catch.
        /// </summary>
        public bool AddMetaData(MetaData item)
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
                Serilog.Log.Fatal(ex, "AddMetaData");
                throw;
            }
        }

        #endregion

        #region Functions

        /// <summary>
        /// Runs its delete steps in sequence with no try block of its own. If a step throws, the
        /// later steps are skipped and the exception reaches the caller, while the tables cleared
        /// so far stay empty.
        /// </summary>
        public void Reset()
        {
            Serilog.Log.Information("Reset data start");
            DeleteAllMaterialTypes();
            DeleteAllBins();
            DeleteAllUploadTasks();
            DeleteAllManifests();
            DeleteAllManifestExtensions();
            DeleteAllManifestedShipperUnit();

            DeleteAllReferenceData();
            DeleteAllContainerReturnPoints();

            DeleteAllTransactionData();
            DeleteAllManifestShipperUnits();

            DeleteAllPosDevices();
            DeleteAllProcessors();
            DeleteAllProcessors1();
            DeleteAllCarriers();
            DeleteAllBinType();
            DeleteAllEmployees();

            DeleteAllPosDevices();
            Serilog.Log.Information("Reset data end");
        }

        /// <summary>
        /// Clears the reconciliation, log and refund tables in a fixed order. A failure stops the
        /// remaining deletes, and the rows already deleted stay deleted.
        /// </summary>
        public void DeleteAllTransactionData()
        {
            try
            {
                // Each delete here is waited on in turn, so this method returns only after the
                // rows are gone. An exception thrown by one of these deletes reaches the catch
                // below as an AggregateException, and Reset does not go on to later steps while
                // these deletes are still running on the shared connection.
                Task.Run(() => Database.Execute("DELETE FROM DailyReconciliationSummary")).Wait();
                Task.Run(() => Database.Execute("DELETE FROM DailyReconciliationDetail")).Wait();
                Task.Run(() => Database.Execute("DELETE FROM WeeklyReconciliationDetail")).Wait();
                Task.Run(() => Database.Execute("DELETE FROM WeeklyReconciliationSummary")).Wait();
                Task.Run(() => Database.Execute("DELETE FROM MonthlyReconciliationSummary")).Wait();
                Task.Run(() => Database.Execute("DELETE FROM MonthlyReconciliationDetail")).Wait();
                Task.Run(() => Database.Execute("DELETE FROM POSLogFile")).Wait();
                Task.Run(() => Database.Execute("DELETE FROM RefundTransaction")).Wait();
                Task.Run(() => Database.Execute("DELETE FROM RefundTransactionEntryMaterialTypeEntry")).Wait();


            }
            catch (Exception ex)
            {
                Serilog.Log.Fatal(ex, "DeleteAllTransactionData");
                throw;
            }
        }

        #endregion



        #region SYNCHRONISATION - NEW STRUCTURE - 20200910
        /// <summary>
        /// Unlike most methods here, this one swallows an insert failure: it logs the failure and
        /// returns false. A null item is skipped and counts as success.
        /// </summary>
        public bool AddReferenceDataSync(ReferenceDataSync item)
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
                Serilog.Log.Fatal(ex, "AddReferenceData");
                return false;
            }
        }

        /// <summary>
        /// Returns the whole sync history, sorted by TableName.
        /// </summary>
        public List<ReferenceDataSync> GetAllReferenceDataSync()
        {
            try
            {
                return Task.Run(() =>  Database.Query<ReferenceDataSync>("SELECT * FROM ReferenceDataSync order by TableName")).Result;
            }
            catch (Exception ex)
            {
                Serilog.Log.Fatal(ex, "ReferenceData failed");
                throw;
            }
        }

        /// <summary>
        /// A null name is queried as an empty string. Because of the limit, the list holds at most
        /// one entry: the row for that table with the latest EndTime. It is empty when the table
        /// has no history.
        /// </summary>
        public List<ReferenceDataSync> GetReferenceDataSync(string tablename)
        {
            try
            {
                return Task.Run(() => Database.Query<ReferenceDataSync>("SELECT * FROM ReferenceDataSync where TableName = ? order by EndTime desc limit 1", tablename ?? string.Empty)).Result;
            }
            catch (Exception ex)
            {
                Serilog.Log.Fatal(ex, "ReferenceDat failed");
                throw;
            }
        }

        /// <summary>
        /// Both branches sort newest StartTime first. When failedOnly is set, only rows whose
        /// status text equals 'Failed' are returned. A null name becomes an empty string.
        /// </summary>
        public List<ReferenceDataSync> GetReferenceDataSync(string tablename, bool failedOnly)
        {
            try
            {
                if (failedOnly)
                {
                    return Task.Run(() => Database.Query<ReferenceDataSync>("SELECT * FROM ReferenceDataSync where TableName = ? and status = 'Failed' order by starttime desc", tablename ?? string.Empty)).Result;
                }
                else
                {
                    return Task.Run(() => Database.Query<ReferenceDataSync>("SELECT * FROM ReferenceDataSync where TableName = ? order by starttime desc", tablename ?? string.Empty)).Result;
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Fatal(ex, "ReferenceDat failed");
                throw;
            }
        }

        /// <summary>
        /// Returns every sync row across all tables, newest StartTime first.
        /// </summary>
        public List<ReferenceDataSync> GetReferenceDataSync()
        {
            try
            {
                return Task.Run(() => Database.Query<ReferenceDataSync>("SELECT * FROM ReferenceDataSync order by starttime desc")).Result;
            }
            catch (Exception ex)
            {
                Serilog.Log.Fatal(ex, "ReferenceDat failed");
                throw;
            }
        }

        /// <summary>
        /// Returns the row count from sqlite-net's Insert, normally 1, or 0 when item is null and
        /// nothing is written.
        /// </summary>
        public int AddBagDropLabel(BagDropLabel item)
        {
            try
            {
                int returnInt = 0;

                if (item != null)
                {
                    returnInt =  Task.Run(() => Database.Insert(item)).Result;
                }
                return returnInt;
            }
            catch (Exception ex)
            {
                Serilog.Log.Fatal(ex, "Database");
                throw;
            }
        }
        #endregion

        #region POSSettings
        /// <summary>
        /// Returns the row count from Insert, or 0 for a null item.
        /// </summary>
        public int AddPOSSetting(POSSettings item)
        {
            try
            {
                int returnInt = 0;

                if (item != null)
                {
                    returnInt = Task.Run(() => Database.Insert(item)).Result;
                }
                return returnInt;
            }
            catch (Exception ex)
            {
                Serilog.Log.Fatal(ex, "Database");
                throw;
            }
        }

        /// <summary>
        /// Returns the first setting whose SettingName matches exactly, or null if none matches.
        /// </summary>
        public POSSettings GetPOSSetting(string SettingName)
        { 
            try
            {
                return Task.Run(() => Database.Table<POSSettings>().Where(i => i.SettingName == SettingName).FirstOrDefault()).Result;
            }
            catch (Exception ex)
            {
                Serilog.Log.Fatal(ex, "SettingName");
                throw;
            }
        }

        /// <summary>
        /// Returns every setting, sorted by SettingName.
        /// </summary>
        public List<POSSettings> GetPOSSettings()
        {
            try
            {
                return Task.Run(() => Database.Table<POSSettings>().OrderBy(o=> o.SettingName).ToList()).Result;
            }
            catch (Exception ex)
            {
                Serilog.Log.Fatal(ex, "SettingName");
                throw;
            }
        }

        /// <summary>
        /// sqlite-net's Update finds the row by primary key. The count it returns is ignored, so
        /// this reports true even when no row matched.
        /// </summary>
        public bool UpdatePOSSetting(POSSettings item)
        {
            try
            {
                if (item != null)
                {
                    Database.Update(item);
                }
                return true;
            }
            catch (Exception ex)
            {
                Serilog.Log.Fatal(ex, "Database");
                throw;
            }
        }
        #endregion



        ///Bagdrop Issues

        public int AddBagIssue(BagDropIssue p)
        {
            try
            {
                // Passes the issue straight to Insert and returns the number of rows added.
                return Task.Run(() => Database.Insert(p)).Result;
            }
            catch (Exception ex)
            {
                Serilog.Log.Fatal(ex, "Database");
                throw;
            }
        }

        /// <summary>
        /// Returns the issues in the order the table gives them. GetBagIssues returns them sorted.
        /// </summary>
        public List<BagDropIssue> GetBagIssue()
        {
            try
            {
                return Task.Run(() => Database.Table<BagDropIssue>().ToList()).Result;
            }
            catch (Exception ex)
            {
                Serilog.Log.Fatal(ex, "GetBagIssue failed");
                throw;
            }
        }

        /// <summary>
        /// Sorts by SortOrder and uses Name to break ties.
        /// </summary>
        public List<BagDropIssue> GetBagIssues()
        {
            try
            {
                return Task.Run(() => Database.Query<BagDropIssue>("SELECT * FROM BagDropIssue Order by SortOrder, Name")).Result;
            }
            catch (Exception ex)
            {
                Serilog.Log.Fatal(ex, "GetBagIssues failed");
                throw;
            }
        }

        /// <summary>
        /// Also called by SaveList before it refills the table.
        /// </summary>
        public bool DeleteAllBagIssues()
        {
            try
            {
                Task.Run(() => Database.Execute("DELETE FROM BagDropIssue")).Wait();
                return true;
            }
            catch (Exception ex)
            {
                Serilog.Log.Fatal(ex, "Database");
                throw;
            }
        }

        /// <summary>
        /// Replaces the whole table with the given list. A null list leaves it untouched, while an
        /// empty list just clears it. The delete and the inserts are separate statements, so if an
        /// insert throws, the old rows are already gone and only the earlier new rows remain.
        /// </summary>
        public bool SaveList(List<BagDropIssue> list)
        {
            try
            {
                if (list != null)
                {
                    DeleteAllBagIssues();
                    foreach (var mat in list)
                    {
                        Database.Insert(mat);
                    }
                }     
                return true;
            }
            catch (Exception ex)
            {
                Serilog.Log.Fatal(ex, "SaveList failed");
                throw;
            }
        }

        /// <summary>
        /// Counts BagDropIssue rows.
        /// </summary>
        public int GetBagIssueCount()
        {
            try
            {
                return Task.Run(() => Database.Table<BagDropIssue>().Count()).Result;
            }
            catch (Exception ex)
            {
                Serilog.Log.Fatal(ex, "GetBagIssueCount");
                throw;
            }
        }

        #region Carriers

        /// <summary>
        /// Matches the name exactly and returns the first match or null. SaveList uses it to decide
        /// whether a carrier is new.
        /// </summary>
        public Carrier GetCarrierByName(string name)
        {
            try
            {
                return Task.Run(() => Database.Table<Carrier>().Where(i => i.name == name).FirstOrDefault()).Result;
            }
            catch (Exception ex)
            {
                Serilog.Log.Fatal(ex, "Database");

                throw;
            }
        }

        /// <summary>
        /// The overload taking a long matches CarrierId, while the one taking a string matches id.
        /// The argument type therefore decides which column is searched.
        /// </summary>
        public Carrier GetCarrier(long id)
        {
            try
            {
                return Task.Run(() => Database.Table<Carrier>().Where(i => i.CarrierId == id).FirstOrDefault()).Result;
            }
            catch (Exception ex)
            {
                Serilog.Log.Fatal(ex, "Database");

                throw;
            }
        }

        /// <summary>
        /// Looks up by the id column and returns null when no row matches.
        /// </summary>
        public Carrier GetCarrier(string id)
        {
            try
            {
                return Task.Run(() => Database.Table<Carrier>().Where(i => i.id == id).FirstOrDefault()).Result;
            }
            catch (Exception ex)
            {
                Serilog.Log.Fatal(ex, "Database");
                throw;
            }
        }
        /// <summary>
        /// Returns every carrier in table order.
        /// </summary>
        public List<Carrier> GetCarriers()
        {
            try
            {
                return Task.Run(() => Database.Query<Carrier>("SELECT * FROM Carrier")).Result;
            }
            catch (Exception ex)
            {
                Serilog.Log.Fatal(ex, "Database");
                throw;
            }
        }

        /// <summary>
        /// Adds carriers whose name is not stored yet and never updates or removes existing rows.
        /// Each carrier costs one lookup plus at most one insert. For example, given [A, B, A] with
        /// A already stored, only B is inserted.
        /// </summary>
        public bool SaveList(List<Carrier> carriers)
        {
            try
            {
                if (carriers != null)
                {
                    foreach (var carrier in carriers)
                    {
                        // The lookup runs after the earlier inserts in this loop, so a name
                        // repeated within the list is inserted only once.
                        if (GetCarrierByName(carrier.name) == null)
                        {
                            Database.Insert(carrier);
                        }
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                Serilog.Log.Fatal(ex, "Database");
                throw;
            }
        }

        /// <summary>
        /// Returns every CarrierMaterialType row in table order.
        /// </summary>
        public List<CarrierMaterialType> GetCarrierMaterialTypes()
        {
            try
            {
                return Task.Run(() => Database.Table<CarrierMaterialType>().ToList()).Result;
            }
            catch (Exception ex)
            {
                Serilog.Log.Fatal(ex, "GetCarrierMaterialTypes");
                throw;
            }
        }

      

        #endregion
    }
}
