/*
 * Writes a set of local tables to one encrypted backup file in the local application data folder
 * and reads them back. The public BackupData calls the private BackupData once per table. The
 * first call overwrites the file and the rest append, each adding a block of the form
 * <Tag>encrypted JSON</Tag>. RestoreData reads that file, cuts out each block by its tag, decrypts
 * and deserializes it, optionally clears local tables, and inserts the rows. Before the manifest
 * extensions are written, CheckManifestExtensions and GetManifestDetails create and save an
 * extension for each manifest that lacks one.
 */
using POS.Encryptation;

using BELVADOR.Enum;
using BELVADOR.Model.DTO;
using BELVADOR.Models.Sqlite;
using BELVADOR.Setting;
using Newtonsoft.Json;
using Plugin.Settings;

namespace BELVADOR.Services
{
    public static class DataBackupService
    {
        /// <summary>
        /// Order matters: only the ShipperUnit call passes append false, so it must stay first, or
        /// blocks from an earlier backup would remain in the file. A failure in any block stops the
        /// remaining ones, leaves the blocks already written in the file, and returns false after
        /// logging.
        /// </summary>
        public static bool BackupData()
        {
            try
            {
                ServiceLocator.Logger.Information("Data Backup - ShipperUnit");
                BackupData(POSBackUps.ShipperUnit, false);

                ServiceLocator.Logger.Information("Data Backup - RefundTransaction");
                BackupData(POSBackUps.RefundTransaction);

                ServiceLocator.Logger.Information("Data Backup - RefundTransactionEntryMaterialTypeEntry");
                BackupData(POSBackUps.RefundTransactionEntryMaterialTypeEntry);

                ServiceLocator.Logger.Information("Data Backup - DailyReconciliationDetail");
                BackupData(POSBackUps.DailyReconciliationDetail);

                ServiceLocator.Logger.Information("Data Backup - DailyReconciliationSummary");
                BackupData(POSBackUps.DailyReconciliationSummary);

                ServiceLocator.Logger.Information("Data Backup - ShipperUnit");
                BackupData(POSBackUps.WeeklyReconciliationDetail);

                ServiceLocator.Logger.Information("Data Backup - WeeklyReconciliationSummary");
                BackupData(POSBackUps.WeeklyReconciliationSummary);

                ServiceLocator.Logger.Information("Data Backup - MonthlyReconciliationDetail");
                BackupData(POSBackUps.MonthlyReconciliationDetail);

                ServiceLocator.Logger.Information("Data Backup - MonthlyReconciliationSummary");
                BackupData(POSBackUps.MonthlyReconciliationSummary);

                ServiceLocator.Logger.Information("Data Backup - Manifest");
                BackupData(POSBackUps.Manifest);

                ServiceLocator.Logger.Information("Data Backup - ManifestExtension");
                BackupData(POSBackUps.ManifestExtension);

                ServiceLocator.Logger.Information("Data Backup - completed");

                return true;
            }
            catch (Exception ex)
            {
                ServiceLocator.Logger.Error(ex, "databackup");
                return false;
            }
        }

        /// <summary>
        /// Only checks that the named file is present; it does not read or validate the blocks. Any
        /// exception while building the path is logged and gives false.
        /// </summary>
        public static bool DoesBackupExist(string name="POSBackup.dat")
        {
            try
            {
                var folder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                string filename = Path.Combine(folder,  name);
                return File.Exists(filename);
            }
            catch (Exception ex)
            {
                ServiceLocator.Logger.Error(ex, "databackup - DoesBackupExist");
                return false;
            }
        }

        /// <summary>
        /// A missing file or a broken block returns false before clearFirst deletes any local data.
        /// </summary>
        public static bool RestoreData(bool clearFirst=false, string name = "POSBackup.dat")
        {
            try
            {
                ServiceLocator.Logger.Information("Data Restore - start");

                string type = "";
                string ret = "";
                var folder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                string filename = Path.Combine(folder, name);

                ServiceLocator.Logger.Information("Data Restore - filename = " + filename);

                // An absent file returns false before anything is read or deleted.
                if (!File.Exists(filename)) 
                {
                    return false;
                }

                ServiceLocator.Logger.Information("Data Restore - file exists");

                // Only the last line read is kept. BackupData adds no line breaks between blocks,
                // so all the blocks are expected on that one line.
                using (StreamReader reader = new StreamReader(filename))
                {
                    while (!reader.EndOfStream)
                    {
                        ret = reader.ReadLine();
                    }
                }

                // Maps other tag names onto the ones searched for below. TransactionHistory, the
                // tag BackupData writes for refund transactions, becomes RefundTransaction here.
                ret = ret.Replace("ShipperUnits", "ShipperUnit");
                ret = ret.Replace("TransactionHistory", "RefundTransaction");
                ret = ret.Replace("TransactionMaterials", "RefundTransactionEntryMaterialTypeEntry");
                ret = ret.Replace("TransactionHistory", "RefundTransaction");
                ret = ret.Replace("ManifestShipperUnits", "ManifestShipperUnit");
                ret = ret.Replace("Manifests", "Manifest");

                type = "ShipperUnit";
                // head is the index just after the opening tag, and tail is the index of the last
                // closing tag. For <Manifest>abc</Manifest>, head = 0 + 10 = 10 and tail = 13, so
                // ret[10..13] is abc. The closing > keeps <Manifest> from matching
                // <ManifestExtension>. A missing closing tag makes tail -1, which the range
                // rejects by throwing, and the catch then returns false.
                int head = ret.IndexOf("<X>".Replace("X", type)) + "<X>".Replace("X", type).Length;
                int tail = ret.LastIndexOf("</X>".Replace("X", type));
                // Every block below is sliced the same way and decrypted with the same key string
                // that BackupData passes to Encrypt.
                var shipperUnits = JsonConvert.DeserializeObject<List<ShipperUnit>>(ret[head..tail].Decrypt("BACKUP_KEY_PLACEHOLDER"));
                   

                type = "RefundTransaction";
                head = ret.IndexOf("<X>".Replace("X", type)) + "<X>".Replace("X", type).Length;
                tail = ret.LastIndexOf("</X>".Replace("X", type));
                var refundTransactions = JsonConvert.DeserializeObject<List<RefundTransaction>>(ret[head..tail].Decrypt("BACKUP_KEY_PLACEHOLDER"));

                type = "RefundTransactionEntryMaterialTypeEntry";
                head = ret.IndexOf("<X>".Replace("X", type)) + "<X>".Replace("X", type).Length;
                tail = ret.LastIndexOf("</X>".Replace("X", type));
                // Material entries are read into the APIPayload type of that name, while the other
                // blocks use the SQLite model types.
                var refundTransactionMaterials = JsonConvert.DeserializeObject<List<BELVADOR.Models.APIPayload.RefundTransactionEntryMaterialTypeEntry>>(ret[head..tail].Decrypt("BACKUP_KEY_PLACEHOLDER"));

                type = "DailyReconciliationSummary";
                head = ret.IndexOf("<X>".Replace("X", type)) + "<X>".Replace("X", type).Length;
                tail = ret.LastIndexOf("</X>".Replace("X", type));
                // Summary is read before detail here, the reverse of the write order. Each block
                // is found by its own tag, so the order of blocks in the file does not affect
                // reading.
                var dailySummary = JsonConvert.DeserializeObject<List<BELVADOR.Models.SQLite.Other.DailyReconciliationSummary>>(ret[head..tail].Decrypt("BACKUP_KEY_PLACEHOLDER"));

                type = "DailyReconciliationDetail";
                head = ret.IndexOf("<X>".Replace("X", type)) + "<X>".Replace("X", type).Length;
                tail = ret.LastIndexOf("</X>".Replace("X", type));
                var dailyDetails = JsonConvert.DeserializeObject<List<BELVADOR.Models.SQLite.Other.DailyReconciliationDetail>>(ret[head..tail].Decrypt("BACKUP_KEY_PLACEHOLDER"));

                type = "WeeklyReconciliationSummary";
                head = ret.IndexOf("<X>".Replace("X", type)) + "<X>".Replace("X", type).Length;
                tail = ret.LastIndexOf("</X>".Replace("X", type));
                var weeklySummary = JsonConvert.DeserializeObject<List<BELVADOR.Models.SQLite.Other.WeeklyReconciliationSummary>>(ret[head..tail].Decrypt("BACKUP_KEY_PLACEHOLDER"));

                type = "WeeklyReconciliationDetail";
                head = ret.IndexOf("<X>".Replace("X", type)) + "<X>".Replace("X", type).Length;
                tail = ret.LastIndexOf("</X>".Replace("X", type));
                var weeklyDetails = JsonConvert.DeserializeObject<List<BELVADOR.Models.SQLite.Other.WeeklyReconciliationDetail>>(ret[head..tail].Decrypt("BACKUP_KEY_PLACEHOLDER"));

                type = "MonthlyReconciliationSummary";
                head = ret.IndexOf("<X>".Replace("X", type)) + "<X>".Replace("X", type).Length;
                tail = ret.LastIndexOf("</X>".Replace("X", type));
                var monthlySummary = JsonConvert.DeserializeObject<List<BELVADOR.Models.SQLite.Other.MonthlyReconciliationSummary>>(ret[head..tail].Decrypt("BACKUP_KEY_PLACEHOLDER"));

                type = "MonthlyReconciliationDetail";
                head = ret.IndexOf("<X>".Replace("X", type)) + "<X>".Replace("X", type).Length;
                tail = ret.LastIndexOf("</X>".Replace("X", type));
                var monthlyDetails = JsonConvert.DeserializeObject<List<BELVADOR.Models.SQLite.Other.MonthlyReconciliationDetail>>(ret[head..tail].Decrypt("BACKUP_KEY_PLACEHOLDER"));

                type = "Manifest";
                head = ret.IndexOf("<X>".Replace("X", type)) + "<X>".Replace("X", type).Length;
                tail = ret.LastIndexOf("</X>".Replace("X", type));
                var manifests = JsonConvert.DeserializeObject<List<Manifest>>(ret[head..tail].Decrypt("BACKUP_KEY_PLACEHOLDER"));

                type = "ManifestExtension";
                head = ret.IndexOf("<X>".Replace("X", type)) + "<X>".Replace("X", type).Length;
                tail = ret.LastIndexOf("</X>".Replace("X", type));
                var manifestExts = JsonConvert.DeserializeObject<List<ManifestExtension>>(ret[head..tail].Decrypt("BACKUP_KEY_PLACEHOLDER"));

                // The tables are cleared only once every block has been read, so a missing or
                // broken block leaves the local data as it was.
                if (clearFirst) 
                {
                    // The delete calls are named for bins, manifests, manifest extensions,
                    // manifested shipper units and transaction data. Which rows each one removes
                    // is decided in the database layer.
                    ServiceLocator.Logger.Information("Data Restore - DeleteAllBins");
                    App.App.Database.DeleteAllBins();

                    ServiceLocator.Logger.Information("Data Restore - DeleteAllManifests");
                    App.App.Database.DeleteAllManifests();

                    ServiceLocator.Logger.Information("Data Restore - DeleteAllManifestExtensions");
                    App.App.Database.DeleteAllManifestExtensions();

                    ServiceLocator.Logger.Information("Data Restore - DeleteAllManifestedShipperUnit");
                    App.App.Database.DeleteAllManifestedShipperUnit();

                    ServiceLocator.Logger.Information("Data Restore - DeleteAllTransactionData");
                    App.App.Database.DeleteAllTransactionData();
                }

                // With clearFirst false, nothing is deleted before these inserts. An exception in
                // any Add skips the remaining ones and returns false, and the inserts already done
                // stay in place.
                App.App.Database.AddShipperUnits(shipperUnits);
                App.App.Database.AddTransactions(refundTransactions);
                App.App.Database.AddTransactions(refundTransactionMaterials);
                App.App.Database.AddDailyReconciliationSummarys(dailySummary);
                App.App.Database.AddDailyReconciliationDetails(dailyDetails);
                App.App.Database.AddWeeklyReconciliationSummarys(weeklySummary);
                App.App.Database.AddWeeklyReconciliationDetails(weeklyDetails);
                App.App.Database.AddMonthlyReconciliationSummarys(monthlySummary);
                App.App.Database.AddMonthlyReconciliationDetails(monthlyDetails);
                App.App.Database.AddManifests(manifests);
                App.App.Database.AddManifestExtensions(manifestExts);



                return true;
            }
            catch (Exception ex)
            {
                ServiceLocator.Logger.Error(ex, "databackup");
                return false;
            }
        }

        /// <summary>
        /// Writes one block: the table's rows serialized to JSON, encrypted, and wrapped in
        /// &lt;Tag&gt; and &lt;/Tag&gt;. With append false, WriteAllText starts the file over with
        /// the opening tag; otherwise the block goes on the end. The block is written in three
        /// separate appends. A Mode with no case leaves type and ret empty and writes
        /// &lt;&gt;&lt;/&gt;. Errors are logged and rethrown, so the public BackupData stops and
        /// returns false.
        /// </summary>
        private static void BackupData(POSBackUps Mode, bool append = true, string name = "POSBackup.dat")
        {
            try
            {
                string ret = string.Empty;
                string type = string.Empty;

                var folder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                string filename = Path.Combine(folder, name);

                ServiceLocator.Logger.Information("Data Backup - fileName = " + filename);

                switch (Mode)
                {
                    case POSBackUps.ShipperUnit:
                        type = "ShipperUnit";
                        ret = JsonConvert.SerializeObject(App.App.Database.GetAllActiveShipperUnits()).Encrypt("BACKUP_KEY_PLACEHOLDER");
                        break;

                    case POSBackUps.RefundTransaction:
                        // Refund transactions are tagged TransactionHistory, not
                        // RefundTransaction. RestoreData renames that tag before it searches.
                        type = "TransactionHistory";
                        ret = JsonConvert.SerializeObject(App.App.Database.GetAllRefundTransaction()).Encrypt("BACKUP_KEY_PLACEHOLDER");
                        break;

                    case POSBackUps.RefundTransactionEntryMaterialTypeEntry:
                        type = "RefundTransactionEntryMaterialTypeEntry";
                        ret = JsonConvert.SerializeObject(App.App.Database.GetAllRefundTransactionEntryMaterialTypeEntry()).Encrypt("BACKUP_KEY_PLACEHOLDER");
                        break;

                    case POSBackUps.DailyReconciliationSummary:
                        type = "DailyReconciliationSummary";
                        ret = JsonConvert.SerializeObject(App.App.Database.GetAllDailyReconciliationSummary()).Encrypt("BACKUP_KEY_PLACEHOLDER");
                        break;

                    case POSBackUps.DailyReconciliationDetail:
                        type = "DailyReconciliationDetail";
                        ret = JsonConvert.SerializeObject(App.App.Database.GetAllDailyReconciliationDetail()).Encrypt("BACKUP_KEY_PLACEHOLDER");
                        break;

                    case POSBackUps.WeeklyReconciliationSummary:
                        type = "WeeklyReconciliationSummary";
                        ret = JsonConvert.SerializeObject(App.App.Database.GetAllWeeklyReconciliationSummary()).Encrypt("BACKUP_KEY_PLACEHOLDER");
                        break;

                    case POSBackUps.WeeklyReconciliationDetail:
                        type = "WeeklyReconciliationDetail";
                        ret = JsonConvert.SerializeObject(App.App.Database.GetAllWeeklyReconciliationDetail()).Encrypt("BACKUP_KEY_PLACEHOLDER");
                        break;

                    case POSBackUps.MonthlyReconciliationSummary:
                        type = "MonthlyReconciliationSummary";
                        ret = JsonConvert.SerializeObject(App.App.Database.GetAllMonthlyReconciliationSummary()).Encrypt("BACKUP_KEY_PLACEHOLDER");
                        break;

                    case POSBackUps.MonthlyReconciliationDetail:
                        type = "MonthlyReconciliationDetail";
                        ret = JsonConvert.SerializeObject(App.App.Database.GetAllMonthlyReconciliationDetail()).Encrypt("BACKUP_KEY_PLACEHOLDER");
                        break;

                    case POSBackUps.Manifest:
                        type = "Manifest";
                        ret = JsonConvert.SerializeObject(App.App.Database.GetManifests()).Encrypt("BACKUP_KEY_PLACEHOLDER");
                        break;

                    case POSBackUps.ManifestExtension:
                        // Runs before the extensions are read, so manifests without an extension
                        // get one saved to the database first and are included in this block.
                        CheckManifestExtensions();
                        type = "ManifestExtension";
                        ret = JsonConvert.SerializeObject(App.App.Database.GetManifestExtensions()).Encrypt("BACKUP_KEY_PLACEHOLDER");
                        break;
                }

                if (append)
                {
                    File.AppendAllText(filename, "<X>".Replace("X", type));
                }
                else
                {
                    File.WriteAllText(filename, "<X>".Replace("X", type));
                }

                File.AppendAllText(filename, ret);
                File.AppendAllText(filename, "</X>".Replace("X", type));
                ServiceLocator.Logger.Information(type + " saved");
            }
            catch (Exception ex)
            {
                ServiceLocator.Logger.Error(ex, "databackup");
                throw;
            }            
        }

        /// <summary>
        /// Builds and saves a ManifestExtension for each manifest that has none, storing its
        /// shipper unit entries as JSON in ShipperUnitData. Manifests that already have an
        /// extension are left as stored. Errors are logged and rethrown to BackupData.
        /// </summary>
        private static void CheckManifestExtensions()
        {
            try
            {
                List<BinType> bintypes = App.App.Database.GetBinTypes();
                // With no stored bin types, one entry with an empty Name and Weight 0 is added to
                // the lookup list, so GetManifestDetails receives a non-empty list. The
                // descriptions it yields stay empty either way.
                if (bintypes.Count == 0)
                {
                    bintypes.Add(new BinType()
                    {
                        Name = "",
                        Weight = 0
                    });
                }

                foreach (Manifest manifest in App.App.Database.GetManifests())
                {
                    ManifestExtension manifestExtension = App.App.Database.GetManifestExtensionByManifestId(manifest.ManifestId);
                    if (manifestExtension == null)
                    {
                        // Shipper units are looked up by manifest.Id, while the extension is keyed
                        // by manifest.ManifestId.
                        List<ManifestExtensionShipperUnit> manifestDetails = GetManifestDetails(manifest.Id, bintypes);
                        manifestExtension = new ManifestExtension
                        {
                            ManifestId = manifest.ManifestId,
                            ShipperUnitData = JsonConvert.SerializeObject(manifestDetails)
                        };
                        App.App.Database.AddManifestExtension(manifestExtension);
                    }
                }
            }
            catch (Exception ex)
            {
                ServiceLocator.Logger.Error(ex, "databackup");
                throw;
            }
        }

        /// <summary>
        /// Builds one entry per shipper unit of the manifest. The data comes from the active
        /// ShipperUnit or, failing that, from the ManifestedShipperUnit with the same id. A unit
        /// found in neither is skipped. A null list from the database gives an empty result.
        /// </summary>
        private static List<ManifestExtensionShipperUnit> GetManifestDetails(long id, List<BinType> shipperunittypes)
        {
            try
            {
                List<ManifestExtensionShipperUnit> manifestExtensionShipperUnits = new List<ManifestExtensionShipperUnit>();
                List<ManifestShipperUnit> manifestShipperUnitByManifestId = App.App.Database.GetManifestShipperUnitByManifestId(id);
                if (manifestShipperUnitByManifestId != null)
                {


                    foreach (ManifestShipperUnit item in manifestShipperUnitByManifestId)
                    {
                        ShipperUnit shipperUnitByShipperUnitId = App.App.Database.GetShipperUnitByShipperUnitId((int)item.ShipperUnitId);
                        if(shipperUnitByShipperUnitId == null)
                        {
                            ManifestedShipperUnit manifestedShipperUnitByShipperUnitId = App.App.Database.GetManifestedShipperUnitByShipperUnitId((int)item.ShipperUnitId);
                            if(manifestedShipperUnitByShipperUnitId != null)
                            {
                                // Copies the manifested record's fields into a ShipperUnit so that
                                // both sources feed the same code below.
                                shipperUnitByShipperUnitId = new ShipperUnit
                                {
                                    Version = manifestedShipperUnitByShipperUnitId.Version,
                                    MaterialTypeDescription = manifestedShipperUnitByShipperUnitId.MaterialTypeDescription,
                                    Weight = manifestedShipperUnitByShipperUnitId.Weight,
                                    Quantity = manifestedShipperUnitByShipperUnitId.Quantity,
                                    MaterialTypeMaterialTypeId = manifestedShipperUnitByShipperUnitId.MaterialTypeMaterialTypeId,
                                    AssetId = manifestedShipperUnitByShipperUnitId.AssetId
                                };                                
                            }
                        }
                        string empty = string.Empty;
                        if(shipperUnitByShipperUnitId != null)
                        {
                            // Version is compared against each bin type in list order, first as
                            // text against shipperUnitTypeId and then as a number against Id, and
                            // the first match wins. For example, Version 7 matches
                            // shipperUnitTypeId "7" or Id 7. Version 0, or no match, leaves the
                            // description empty.
                            if (shipperUnitByShipperUnitId.Version != 0L)
                            {
                                foreach (BinType shipperunittype in shipperunittypes)
                                {
                                    if (shipperUnitByShipperUnitId.Version.ToString() == shipperunittype.shipperUnitTypeId)
                                    {
                                        empty = shipperunittype.Name;
                                        break;
                                    }

                                    if(shipperUnitByShipperUnitId.Version == shipperunittype.Id)
                                    {
                                        empty = shipperunittype.Name;
                                        break;
                                    }
                                }
                            }

                            manifestExtensionShipperUnits.Add(new ManifestExtensionShipperUnit
                            {
                                AssetId = shipperUnitByShipperUnitId.AssetId,
                                GrossShipperUnitWeight = shipperUnitByShipperUnitId.Weight,
                                MaterialType = shipperUnitByShipperUnitId.MaterialTypeDescription,
                                ShipperQuantity = shipperUnitByShipperUnitId.Quantity,
                                ShipperUnitTypeDescription = empty
                            });
                        }
                    }
                }

                return manifestExtensionShipperUnits;
            }
            catch (Exception ex)
            {
                ServiceLocator.Logger.Error(ex, "databackup");
                throw;
            }
        }
    }
}
