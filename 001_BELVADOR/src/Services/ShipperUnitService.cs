/*
 * Carries bins (shipper units) through their lifecycle: creation, editing, activation into bays,
 * replacement to Full, and closing with a counted quantity. Each operation first writes the local
 * database through App.App.Database. It then pushes the change to SyncOCSService when
 * Settings.OnlineCSEnabled is set, and afterwards to SyncCoordinationServiceDataService when
 * Settings.LocalCSEnabled is set. Except in CloseShipperUnit, it finally notifies BinsViewModel
 * through MessagingService. Weights come from GetConvertedWeight and a material type's conversion
 * rows. The five lifecycle operations log and rethrow their exceptions.
 */
using BELVADOR.App.UI;
using BELVADOR.App.UI.Services;
using BELVADOR.Enum;
using BELVADOR.Models;
using BELVADOR.Models.Sqlite;
using BELVADOR.Setting;
using BELVADOR.ViewModels;
using System;
using System.Threading.Tasks;
using static BELVADOR.App.UI.POSConstants;

namespace BELVADOR.Services
{
    public static class ShipperUnitService
    {

        /// <summary>
        /// The bin is found by oldAssetId, so AssetId can carry a new id that replaces the old one.
        /// A missing bin leaves editedBin null and the first assignment throws, which is logged and
        /// rethrown. Kilograms must parse as a decimal, or the method throws before anything is
        /// saved.
        /// </summary>
        public static async Task EditShipperUnit(string AssetId, string SelectedMaterialTypeName, string SelectedBay, string Kilograms, string oldAssetId, string MaterialTypeId, bool RecreateBin)
        {
            try
            {
                ShipperUnit editedBin = App.App.Database.GetShipperUnitByAssetId(oldAssetId);

                editedBin.MaterialTypeMaterialTypeId = MaterialTypeId;
                bool recalculate = false;
                // This comparison has to happen before EmptyWeight is overwritten below. Only a
                // Closed bin whose empty weight actually changes has its weights recalculated.
                if (editedBin.State == (int)ShipperUnitState.Closed)
                {
                    if (editedBin.EmptyWeight != decimal.Parse(Kilograms))
                    {
                        recalculate = true;
                    }
                }

                editedBin.MaterialTypeDescription = SelectedMaterialTypeName;
                editedBin.BayDescription = SelectedBay;
                editedBin.EmptyWeight = decimal.Parse(Kilograms);
                editedBin.AssetId = AssetId;
                editedBin.CreatedEmployeeId = RecreateBin == true ? 1 : 0; // this used to be "version" but was changed to employeeid to bypass csapi changes

                // Recalculation uses the stored Quantity and the material looked up by the new
                // description. With 500 units at 0.04 kg each and an empty weight of 12.5,
                // ConvertedWeight is 20 and Weight is 32.5. Without a matching material, the old
                // weights stay.
                if (recalculate == true)
                {
                    MaterialType materialType = App.App.Database.GetMaterialType(editedBin.MaterialTypeDescription);
                    if (materialType != null)
                    {
                        editedBin.Weight = Math.Round(Convert.ToDecimal(GetConvertedWeight(materialType.id, editedBin.Quantity)) + editedBin.EmptyWeight, 2);
                        editedBin.ConvertedWeight = Math.Round(Convert.ToDecimal(GetConvertedWeight(materialType.id, editedBin.Quantity)),2);
                    }

                }

                App.App.Database.UpdateShipperUnit(editedBin);
                if (Settings.OnlineCSEnabled == true)
                {
                    await SyncOCSService.ProcessBin("update", editedBin, 0).ConfigureAwait(false);
                }
                if (Settings.LocalCSEnabled == true)
                {
                    editedBin.CoordinationId = Settings.POSName;
                    // oldAssetId is passed along with the edited bin, so the coordination service
                    // receives both the new and the previous id.
                    SyncCoordinationServiceDataService.PutShipperUnit(editedBin, editedBin.State, oldAssetId);
                }

                // The message carries the new AssetId, not oldAssetId.
                MessagingService.Instance.Send(nameof(BinsViewModel), "BinEdited", AssetId);
                ServiceLocator.Logger.Information("Shipper Unit " + AssetId + " edited");

            }
            catch (Exception ex)
            {
                ServiceLocator.Logger.Error(ex, "EditShipperUnit method failed");
                throw;
            }
        }
        /// <summary>
        /// Inserts a new bin in state 0 with zero quantities, then syncs it. Kilograms must parse
        /// as a decimal. Id selects an optional bin type whose numeric shipperUnitTypeId becomes
        /// Version; Id 0, an unknown type or a non-numeric type id leaves Version at 0.
        /// </summary>
        public static async Task CreateShipperUnitAsync(string AssetId, string Kilograms, int Id, bool RecreateBin, bool activateBin, string BayDescription, MaterialType MaterialType)
        {
            try
            {
                int version = 0;

                if (Id != 0)
                {
                    BinType bt = App.App.Database.GetBinType(Id);

                    if (bt != null)
                    {
                        int testvalue = 0;
                        if (int.TryParse(bt.shipperUnitTypeId, out testvalue))
                        {
                            version = int.Parse(bt.shipperUnitTypeId);
                        }
                    }
                }

                // CoordinationId is a fresh GUID when online coordination is on and otherwise the
                // POS name, the same value the local sync paths assign.
                ShipperUnit newBin = new ShipperUnit()
                {
                    State = 0,
                    MaterialTypeDescription = null,
                    MaterialTypeMaterialTypeId = null,
                    BayDescription = null,
                    Weight = 0,
                    CoordinationId = Settings.OnlineCSEnabled == true ? Guid.NewGuid().ToString() : Settings.POSName,
                    EmptyWeight = decimal.Parse(Kilograms),
                    AssetId = AssetId,
                    Version = version,
                    Quantity = 0,
                    TransactionQuantity = 0,
                    TransactionQuantityRemote = 0,
                    CreatedEmployeeId = RecreateBin == true ? 1 : 0 // this used to be "version" but was changed to employeeid to bypass csapi changes

                };


                if (MaterialType != null)
                {
                    newBin.MaterialTypeDescription = MaterialType.name;
                    newBin.MaterialTypeMaterialTypeId = MaterialType.id;
                }
                // An empty BayDescription leaves the bay null. A null argument also ends as null,
                // since it is assigned as is.
                if (BayDescription != "")
                {
                    newBin.BayDescription = BayDescription;
                }

                // Syncing happens only when the insert reports 1. Otherwise nothing is pushed,
                // though BinAdded is still sent below.
                if (App.App.Database.AddShipperUnit(newBin) == 1)
                {

                    var testinsert = App.App.Database.GetShipperUnit(newBin.AssetId);

                    if (Settings.OnlineCSEnabled == true)
                    {
                        // An empty result means the online service accepted the bin. Any other
                        // text is an error message, and only the duplicate-id message is handled
                        // here.
                        string result = await SyncOCSService.CreateBin("create", newBin, activateBin).ConfigureAwait(false);

                        if (result != string.Empty)
                        {

                            if (result.Contains("AssetId is already taken"))
                            {
                                ServiceLocator.Logger.Information("AssetId " + newBin.AssetId + " already taken ");

                                // make newbin assetid unique
                                newBin.AssetId = newBin.AssetId + "-" + Settings.CurrentEmployeeName;
                                // The bin is renamed to its AssetId plus a hyphen and the current
                                // employee name, so B100 becomes B100- followed by that name. It
                                // is then saved locally and sent again, and the bin list is
                                // reloaded from the online service.
                                App.App.Database.UpdateShipperUnit(newBin);

                                await SyncOCSService.CreateBin("create", newBin, activateBin).ConfigureAwait(false);

                                // refresh bins
                                await SyncOCSService.GetBinsAsync(false, false);
                            }
                        }

                    }

                    if (Settings.LocalCSEnabled == true)
                    {
                        // The local coordination service receives the bin, renamed if the online
                        // service reported a duplicate, with state 0 and no previous id.
                        SyncCoordinationServiceDataService.PutShipperUnit(newBin, 0, "");
                    }
                }

                // The message and the log carry the AssetId argument, not any renamed id.
                MessagingService.Instance.Send(nameof(BinsViewModel), "BinAdded", AssetId);
                ServiceLocator.Logger.Information("Shipper Unit " + AssetId + " created");
            }
            catch (Exception ex)
            {
                ServiceLocator.Logger.Error(ex, "CreateShipperUnit method failed");
                throw;
            }
        }
        /// <summary>
        /// Sets the bin's state to status and assigns its material and bay. When status is Active,
        /// other active bins of the same material that share a bay are pushed to Full. An unknown
        /// SelectedMaterialTypeName leaves materialType null, and reading its id throws, which is
        /// logged and rethrown.
        /// </summary>
        public static async Task ActivateShipperUnit(string AssetId, string SelectedMaterialTypeName, string SelectedBay, ShipperUnitState status)
        {
            try
            {

                MaterialType materialType = App.App.Database.GetMaterialType(SelectedMaterialTypeName);

                if (SelectedBay == null)
                {
                    // bypass empty bay nav control bug
                    SelectedBay = "1";
                }

                // The active list is read before this bin is updated, so it holds the other bins'
                // prior states. If this bin was already active, it appears too and is skipped by
                // the AssetId test below.
                var ActiveShipperUnits = App.App.Database.GetShipperUnits(ShipperUnitState.Active);
                ShipperUnit activateBin = App.App.Database.GetShipperUnitByAssetId(AssetId);

                if (activateBin != null)
                {

                    activateBin.State = (int)status;
                    activateBin.MaterialTypeDescription = SelectedMaterialTypeName;
                    activateBin.MaterialTypeMaterialTypeId = materialType.id;
                    activateBin.BayDescription = SelectedBay;
                    App.App.Database.UpdateShipperUnit(activateBin);

                    if (Settings.OnlineCSEnabled == true)
                    {
                        await SyncOCSService.ProcessBin("activate", activateBin, 0).ConfigureAwait(false);
                    }
                    if (Settings.LocalCSEnabled == true)
                    {
                        activateBin.CoordinationId = Settings.POSName;
                        SyncCoordinationServiceDataService.PutShipperUnit(activateBin, 0, "");
                    }

                    if (status == ShipperUnitState.Active)
                    {
                        // Matching is by material description text, not id. Activating a bin in
                        // bay "2" displaces an active bin of the same material in bays "1,2",
                        // while one in bay "3" stays active.
                        foreach (ShipperUnit existingBin in ActiveShipperUnits)
                        {


                            if (existingBin.MaterialTypeDescription == activateBin.MaterialTypeDescription)
                            {
                                if (existingBin.AssetId != AssetId)
                                {
                                    // A missing bay counts as bay 1 for the overlap test, and that
                                    // "1" is kept in the object saved below.
                                    if (existingBin.BayDescription == null)
                                        existingBin.BayDescription = "1";

                                    if (activateBin.BayDescription == null)
                                        activateBin.BayDescription = "1";

                                    // Bays overlap when the two comma lists share a bay: "1,2"
                                    // against "2" matches, and so does "1,2" against "2,3".
                                    if (existingBin.BayDescription.Split(',').Intersect(activateBin.BayDescription.Split(',')).Any())
                                    {
                                        // push existing bin to full automatically
                                        ServiceLocator.Logger.Information("Pushing Shipper Unit " + existingBin.AssetId + " to full automatically");

                                        // When a TransactionQuantity is pending, the bin is first
                                        // sent to the coordination service as Replaced, whether or
                                        // not LocalCSEnabled is set. Only a successful put clears
                                        // the quantity locally.
                                        if (existingBin.TransactionQuantity != 0)
                                        {
                                            // sync with coordination service
                                            ServiceLocator.Logger.Information("SyncCoordinationServiceDataService.PutShipperUnit at ActivatehipperUnit_2");
                                            if (SyncCoordinationServiceDataService.PutShipperUnit(existingBin, (int)ShipperUnitState.Replaced, string.Empty))
                                            {
                                                // this is a workaround.  the csapi sets weight and quantity to 0 on put even on the history table this likely needs to be resolved in the future
                                                // if there's a quantity greater than zero, it's likely waiting to be manifested
                                                // issue only available when number of bays greater than 1
                                                existingBin.TransactionQuantity = 0;
                                                App.App.Database.UpdateShipperUnit(existingBin);
                                            }

                                        }

                                        // The displaced bin is then saved as Full and synced as a
                                        // "replace", the same action ReplaceShipperUnit sends.
                                        existingBin.State = (int)ShipperUnitState.Full;
                                        App.App.Database.UpdateShipperUnit(existingBin);


                                        if (Settings.OnlineCSEnabled == true)
                                        {
                                            await SyncOCSService.ProcessBin("replace", existingBin, 0).ConfigureAwait(false);
                                        }
                                        if (Settings.LocalCSEnabled == true)
                                        {
                                            existingBin.CoordinationId = Settings.POSName;
                                            SyncCoordinationServiceDataService.PutShipperUnit(existingBin, 0, "");
                                        }


                                    }
                                }
                            }
                        }
                    }
                }

                // BinActivated is sent even when no bin matched AssetId.
                MessagingService.Instance.Send(nameof(BinsViewModel), "BinActivated", AssetId);
                ServiceLocator.Logger.Information("Shipper Unit " + AssetId + " activated");
            }
            catch (Exception ex)
            {
                ServiceLocator.Logger.Error(ex, "ActivateShipperUnit method failed");
                throw;
            }
        }
        /// <summary>
        /// Only an active bin is found. Its Quantity is copied to TransactionQuantity and its state
        /// becomes Full. Any other AssetId changes nothing, but BinReplaced is still sent.
        /// </summary>
        public static async Task ReplaceShipperUnit(string AssetId)
        {
            try
            {

                ShipperUnit replacedBin = App.App.Database.GetActiveShipperUnitByAssetId(AssetId);

                if (replacedBin != null)
                {

                    replacedBin.TransactionQuantity = replacedBin.Quantity;
                    replacedBin.State = (int)ShipperUnitState.Full;

                    App.App.Database.UpdateShipperUnit(replacedBin);

                    if (Settings.OnlineCSEnabled == true)
                    {
                        await SyncOCSService.ProcessBin("replace", replacedBin, 0).ConfigureAwait(false);
                    }
                    if (Settings.LocalCSEnabled == true)
                    {
                        replacedBin.CoordinationId = Settings.POSName;
                        SyncCoordinationServiceDataService.PutShipperUnit(replacedBin, 0, "");
                    }

                }

                MessagingService.Instance.Send(nameof(BinsViewModel), "BinReplaced", AssetId);
                ServiceLocator.Logger.Information("Shipper Unit " + AssetId + " replaced");
            }
            catch (Exception ex)
            {
                ServiceLocator.Logger.Error(ex, "ReplaceShipperUnit method failed");
                throw;
            }
        }
        /// <summary>
        /// Accepts a Full bin or, failing that, a Manifested one; otherwise only the log line is
        /// written. The empty weight comes from the last row GetShipperUnit returns for the
        /// AssetId, so an AssetId with no rows there throws on the index.
        /// </summary>
        public static async Task CloseShipperUnit(string AssetId, long ParsedQuantity)
        {
            try
            {
                ShipperUnit closedBin = App.App.Database.GetFullShipperUnitByAssetId(AssetId);
                if (closedBin == null)
                {
                    closedBin = App.App.Database.GetManifestedShipperUnitByAssetId(AssetId);
                }

                if (closedBin != null)
                {

                    var bin = App.App.Database.GetShipperUnit(AssetId);
                    int tail = bin.Count - 1;

                    MaterialType materialType = App.App.Database.GetMaterialType(closedBin.MaterialTypeDescription);
                    // Weight adds the converted material weight to that empty weight, rounded to 2
                    // places: 300 units at 0.05 kg plus 10.5 kg gives 25.5. Without a known
                    // material, both fields fall back to the empty weight.
                    if (materialType != null)
                    {
                        closedBin.Weight = Math.Round(Convert.ToDecimal(GetConvertedWeight(materialType.id, ParsedQuantity)) + bin[tail].EmptyWeight, 2);
                        closedBin.ConvertedWeight = Math.Round(Convert.ToDecimal(GetConvertedWeight(materialType.id, ParsedQuantity)),2);
                    }
                    else
                    {
                        closedBin.Weight = Convert.ToDecimal(bin[tail].EmptyWeight);
                        closedBin.ConvertedWeight = Convert.ToDecimal(bin[tail].EmptyWeight);
                    }

                    // Bins of the "Ineligible Containers" material, matched case-insensitively,
                    // end as Redeemed instead of Closed. A null material description throws here.
                    if (closedBin.MaterialTypeDescription.ToLower() == "Ineligible Containers".ToLower())
                    {
                        closedBin.State = (int)ShipperUnitState.Redeemed;
                    }
                    else
                    {
                        closedBin.State = (int)ShipperUnitState.Closed;
                    }

                    closedBin.Quantity = ParsedQuantity;
                    // Only the date part is kept, at local midnight.
                    closedBin.ClosedOn = System.DateTime.Now.Date;

                    App.App.Database.UpdateShipperUnit(closedBin);

                    if (Settings.OnlineCSEnabled == true)
                    {
                        // ParsedQuantity is narrowed to int for the online call.
                        await SyncOCSService.ProcessBin("close", closedBin, (int)ParsedQuantity).ConfigureAwait(false);
                    }
                    if (Settings.LocalCSEnabled == true)
                    {
                        closedBin.CoordinationId = Settings.POSName;
                        SyncCoordinationServiceDataService.PutShipperUnit(closedBin, 0, "");
                    }
                }

                ServiceLocator.Logger.Information("Shipper Unit " + AssetId + " closed");
            }
            catch (Exception ex)
            {
                ServiceLocator.Logger.Error(ex, "CloseShipperUnit method failed");
                throw;
            }
        }

        /// <summary>
        /// Scans the conversion rows and uses the first whose id equals matType and whose units
        /// pair KILOGRAM with UNIT in either direction. It applies the factor that runs from UNIT
        /// to KILOGRAM: conversionFactor for a UNIT-to-KILOGRAM row, inverseConversionFactor for a
        /// KILOGRAM-to-UNIT row. For example, 1000 units with a factor of 0.015 give 15. No
        /// matching row, other units or an error all give 0.
        /// </summary>
        public static double GetConvertedWeight(string matType, long quantity)
        {
            try
            {
                foreach (BELVADOR.Models.SQLite.StaticData.MaterialTypeConversion mtc in App.App.Database.GetMaterialTypeConversion())
                {

                    if (mtc.id == matType)
                    {

                        if (mtc.fromUnit == "KILOGRAM" && mtc.toUnit == "UNIT")
                            return mtc.inverseConversionFactor * (quantity);

                        if (mtc.toUnit == "KILOGRAM" && mtc.fromUnit == "UNIT")
                            return mtc.conversionFactor * (quantity);
                    }
                }

                return 0;
            }
            catch (Exception ex)
            {
                // Errors are logged and reported as zero weight, so a failed lookup lets a close
                // or an edit proceed with only the empty weight.
                ServiceLocator.Logger.Error(ex, "GetConvertedWeight Swallowed error");

                return 0;
            }
        }

    }
}
