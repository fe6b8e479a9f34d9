/*
 * Keeps the counter screen's bay and material rows in step with the active shipper units, lets the
 * user pick a bay for a row, stores remembered bays and prints receipts. BayPressedAsync switches
 * _selectedBay, saves the previous bay's data, reloads UITransactionMaterials through GetMaterials
 * and then runs UpdateMaterialTypeEnabled. That method matches each material to active units and
 * copies the results into the fixed Row1–Row15 and Bay1–Bay15 properties. BayCommandPressedAsync
 * keeps the row number in rememberedPos and opens a bay list popup; BaySelectionPage_Disappearing
 * reads rememberedPos back when the popup closes. Each popup handler unsubscribes itself, and
 * ScreenEnabled and Settings.ShowingPopup are set when a popup opens and reset when it closes.
 */
using System.Text;
using BELVADOR.Database;
using BELVADOR.Enum;
using BELVADOR.Models;
using BELVADOR.Models.Sqlite;
using BELVADOR.Services;
using BELVADOR.Setting;
using BELVADOR.Views;
using BELVADOR.Views.Popups;
using Newtonsoft.Json;
using Serilog;

namespace BELVADOR.ViewModels;

public partial class CounterViewModel : BaseViewModel
{
    /// <summary>
    /// Rebuilds every material row from the active shipper units. A bay is chosen in three steps,
    /// each able to override the one before: a unit whose comma-separated BayDescription contains
    /// _selectedBay, then the first matching unit by BayDescription, then a remembered bay for this
    /// pos whose unit is still active. pos indexes RememberedBays and must be in its range.
    /// fromPlace is only written to the log.
    /// </summary>
    private void UpdateMaterialTypeEnabled(int pos, string fromPlace = "None")
    {
        // Each stage writes a label here, so the catch block can log how far the method got before
        // it failed.
        string currentStep = "0";
        try
        {
            // While a receipt is printing, the rows are left exactly as they are.
            if (printingNow)
            {
                return;
            }

            ServiceLocator.Logger.Information($"UpdateMaterialTypeEnabled from {fromPlace}");
            currentStep = "1. GetShipperUnit";
            // Get Bay info
            ActiveShipperUnits = App.App.Database.GetShipperUnits(ShipperUnitState.Active);
            currentStep = "2. Remembered Bays";
            // Starts as an empty list so the Count check further down works when nothing is
            // remembered for this pos.
            List<MaterialBay> RememberedBay = [];
            if (RememberedBays[pos] != null)
            {
                RememberedBay = RememberedBays[pos];
            }
            currentStep = "3. UITransactionMaterials";
            foreach (UITransactionMaterial material in UITransactionMaterials)
            {
                // Bays, BayList and Enabled are cleared first so that repeated calls rebuild them
                // and don't add to old results.
                material.Bays.Clear();
                material.BayList.Clear();
                material.Enabled = false;
                currentStep = "3a. UITransactionMaterials";
                foreach (ShipperUnit bin in ActiveShipperUnits)
                {
                    // Only a null description is given "1"; an empty string is kept as it is.
                    bin.BayDescription ??= "1"; // default at 1 if blank
                    if (material.MaterialTypeDescription == bin.MaterialTypeDescription && bin.BayDescription != null)
                    {
                        // BayList holds each distinct description once, but Bays gets every
                        // matching unit. Two units both described "1,2" give BayList ["1,2"] and
                        // two entries in Bays.
                        if (!material.BayList.Contains(bin.BayDescription))
                        {
                            material.BayList.Add(bin.BayDescription);
                        }
                        
                        material.Bays.Add(bin);
                        material.Enabled = true;
                        // A description such as "2,3" with _selectedBay 3 splits to "2" and "3".
                        // The "3" matches, so SelectedBay becomes the whole "2,3" and not just
                        // "3". If several units match, the loop keeps going and the last one wins.
                        string[] binBays = bin.BayDescription.Split(',');
                        foreach (string binBay in binBays)
                        {
                            if (binBay == _selectedBay.ToString())
                            {
                                material.SelectedAssetId = bin.AssetId;
                                material.SelectedBay = bin.BayDescription;
                            }
                        }
                    }
                }
                currentStep = "3b. UITransactionMaterials";

                // If nothing selected, take the first bin that has the right material
                if (material.Enabled && string.IsNullOrEmpty(material.SelectedAssetId))
                {
                    // The fallback sorts by description as text, so "10" comes before "2". Units
                    // with an empty description are skipped.
                    foreach (ShipperUnit? bin in ActiveShipperUnits.OrderBy(O => O.BayDescription))
                    {
                        if (material.MaterialTypeDescription == bin.MaterialTypeDescription)
                        {
                            if(!string.IsNullOrEmpty(bin!.BayDescription))
                            {
                                material.SelectedAssetId = bin.AssetId;
                                material.SelectedBay = bin.BayDescription;
                                break;
                            }
                        }
                    }
                }
                currentStep = "3c. UITransactionMaterials";
                if (RememberedBay == null)
                {
                    ServiceLocator.Logger.Information("RememberedBay == null");

                }
                // A remembered entry applies only when its material type matches and its asset ID
                // is not empty. If the asset is found and active, it replaces the selection and
                // the search stops. If the database finds no unit, the search for this material
                // stops without checking the remaining entries. If the unit is found but inactive,
                // the next entry is tried.
                if (RememberedBay.Count > 0)
                {
                    currentStep = "3d. UITransactionMaterials";
                    foreach (MaterialBay? remBin in RememberedBay)
                    {
                        currentStep = "3e. UITransactionMaterials";
                        if (remBin.MaterialTypeDescription == material.MaterialTypeDescription && remBin.SelectedAssetId != string.Empty)
                        {
                            currentStep = "3f. UITransactionMaterials";
                            ShipperUnit? bin = App.App.Database.GetShipperUnitByAssetId(remBin.SelectedAssetId);
                            if(bin == null)
                            {
                                ServiceLocator.Logger.Information("bin == null");
                                break;
                            }
                            if (bin.State == ShipperUnitState.Active.AsInt())
                            {
                                currentStep = "3g. UITransactionMaterials";
                                material.SelectedAssetId = remBin.SelectedAssetId;
                                material.SelectedBay = remBin.SelectedBay;
                                break;
                            }
                        }
                    }
                }
                currentStep = "3h. UITransactionMaterials";
                // If it still isn't enabled, disable it and reset
                if (!material.Enabled)
                {
                    material.SelectedAssetId = string.Empty;
                    material.SelectedBay = string.Empty;
                    material.Quantity = 0;
                    material.RefundAmount = 0;
                }
            }

            // ResetRowEnabled runs after every material's Enabled has been settled and before
            // steps 6 to 9 read the RowNIsEnabled flags.
            currentStep = "4. ResetRowEnabled";
            // reset to proper size
            ResetRowEnabled();

            currentStep = "5. Enable Bays";
            // Set row visibility
            if (UITransactionMaterials.Count > 0)
            {
                // BayN is on only when material N-1 is enabled and BaysIsEnabled is set. Flags
                // past the collection's Count keep their old values, and only the first 15
                // materials are handled.
                Bay1IsEnabled = UITransactionMaterials[0].Enabled && BaysIsEnabled;
            }
            if (UITransactionMaterials.Count > 1)
            {
                Bay2IsEnabled = UITransactionMaterials[1].Enabled && BaysIsEnabled;
            }
            if (UITransactionMaterials.Count > 2)
            {
                Bay3IsEnabled = UITransactionMaterials[2].Enabled && BaysIsEnabled;
            }
            if (UITransactionMaterials.Count > 3)
            {
                Bay4IsEnabled = UITransactionMaterials[3].Enabled && BaysIsEnabled;
            }
            if (UITransactionMaterials.Count > 4)
            {
                Bay5IsEnabled = UITransactionMaterials[4].Enabled && BaysIsEnabled;
            }
            if (UITransactionMaterials.Count > 5)
            {
                Bay6IsEnabled = UITransactionMaterials[5].Enabled && BaysIsEnabled;
            }
            if (UITransactionMaterials.Count > 6)
            {
                Bay7IsEnabled = UITransactionMaterials[6].Enabled && BaysIsEnabled;
            }
            if (UITransactionMaterials.Count > 7)
            {
                Bay8IsEnabled = UITransactionMaterials[7].Enabled && BaysIsEnabled;
            }
            if (UITransactionMaterials.Count > 8)
            {
                Bay9IsEnabled = UITransactionMaterials[8].Enabled && BaysIsEnabled;
            }
            if (UITransactionMaterials.Count > 9)
            {
                Bay10IsEnabled = UITransactionMaterials[9].Enabled && BaysIsEnabled;
            }
            if (UITransactionMaterials.Count > 10)
            {
                Bay11IsEnabled = UITransactionMaterials[10].Enabled && BaysIsEnabled;
            }
            if (UITransactionMaterials.Count > 11)
            {
                Bay12IsEnabled = UITransactionMaterials[11].Enabled && BaysIsEnabled;
            }
            if (UITransactionMaterials.Count > 12)
            {
                Bay13IsEnabled = UITransactionMaterials[12].Enabled && BaysIsEnabled;
            }
            if (UITransactionMaterials.Count > 13)
            {
                Bay14IsEnabled = UITransactionMaterials[13].Enabled && BaysIsEnabled;
            }
            if (UITransactionMaterials.Count > 14)
            {
                Bay15IsEnabled = UITransactionMaterials[14].Enabled && BaysIsEnabled;
            }

            currentStep = "6. Clear Text";
            // Entry text is wiped for disabled rows so that nothing typed earlier stays on a row
            // that can no longer be used.
            if (!Row1IsEnabled)
            {
                Entry1txt = string.Empty;
            }
            if (!Row2IsEnabled)
            {
                Entry2txt = string.Empty;
            }
            if (!Row3IsEnabled)
            {
                Entry3txt = string.Empty;
            }
            if (!Row4IsEnabled)
            {
                Entry4txt = string.Empty;
            }
            if (!Row5IsEnabled)
            {
                Entry5txt = string.Empty;
            }
            if (!Row6IsEnabled)
            {
                Entry6txt = string.Empty;
            }
            if (!Row7IsEnabled)
            {
                Entry7txt = string.Empty;
            }
            if (!Row8IsEnabled)
            {
                Entry8txt = string.Empty;
            }
            if (!Row9IsEnabled)
            {
                Entry9txt = string.Empty;
            }
            if (!Row10IsEnabled)
            {
                Entry10txt = string.Empty;
            }
            if (!Row11IsEnabled)
            {
                Entry11txt = string.Empty;
            }
            if (!Row12IsEnabled)
            {
                Entry12txt = string.Empty;
            }
            if (!Row13IsEnabled)
            {
                Entry13txt = string.Empty;
            }
            if (!Row14IsEnabled)
            {
                Entry14txt = string.Empty;
            }
            if (!Row15IsEnabled)
            {
                Entry15txt = string.Empty;
            }

            currentStep = "7. Set Rowbays";
            // RowNBays gets the full SelectedBay string of material N-1, such as "2,3".
            if (Row1IsEnabled)
            {
                Row1Bays = UITransactionMaterials[0].SelectedBay;
            }
            if (Row2IsEnabled)
            {
                Row2Bays = UITransactionMaterials[1].SelectedBay;
            }
            if (Row3IsEnabled)
            {
                Row3Bays = UITransactionMaterials[2].SelectedBay;
            }
            if (Row4IsEnabled)
            {
                Row4Bays = UITransactionMaterials[3].SelectedBay;
            }
            if (Row5IsEnabled)
            {
                Row5Bays = UITransactionMaterials[4].SelectedBay;
            }
            if (Row6IsEnabled)
            {
                Row6Bays = UITransactionMaterials[5].SelectedBay;
            }
            if (Row7IsEnabled)
            {
                Row7Bays = UITransactionMaterials[6].SelectedBay;
            }
            if (Row8IsEnabled)
            {
                Row8Bays = UITransactionMaterials[7].SelectedBay;
            }
            if (Row9IsEnabled)
            {
                Row9Bays = UITransactionMaterials[8].SelectedBay;
            }
            if (Row10IsEnabled)
            {
                Row10Bays = UITransactionMaterials[9].SelectedBay;
            }
            if (Row11IsEnabled)
            {
                Row11Bays = UITransactionMaterials[10].SelectedBay;
            }
            if (Row12IsEnabled)
            {
                Row12Bays = UITransactionMaterials[11].SelectedBay;
            }
            if (Row13IsEnabled)
            {
                Row13Bays = UITransactionMaterials[12].SelectedBay;
            }
            if (Row14IsEnabled)
            {
                Row14Bays = UITransactionMaterials[13].SelectedBay;
            }
            if (Row15IsEnabled)
            {
                Row15Bays = UITransactionMaterials[14].SelectedBay;
            }

            currentStep = "8. Get bay split";
            // RowNBay gets a single bay from that string. With "2,3" and _selectedBay 3 the result
            // is "3"; with _selectedBay 5 it falls back to "2".
            if (Row1IsEnabled)
            {
                Row1Bay = GetBaySplit(UITransactionMaterials[0].SelectedBay);
            }
            if (Row2IsEnabled)
            {
                Row2Bay = GetBaySplit(UITransactionMaterials[1].SelectedBay);
            }
            if (Row3IsEnabled)
            {
                Row3Bay = GetBaySplit(UITransactionMaterials[2].SelectedBay);
            }
            if (Row4IsEnabled)
            {
                Row4Bay = GetBaySplit(UITransactionMaterials[3].SelectedBay);
            }
            if (Row5IsEnabled)
            {
                Row5Bay = GetBaySplit(UITransactionMaterials[4].SelectedBay);
            }
            if (Row6IsEnabled)
            {
                Row6Bay = GetBaySplit(UITransactionMaterials[5].SelectedBay);
            }
            if (Row7IsEnabled)
            {
                Row7Bay = GetBaySplit(UITransactionMaterials[6].SelectedBay);
            }
            if (Row8IsEnabled)
            {
                Row8Bay = GetBaySplit(UITransactionMaterials[7].SelectedBay);
            }
            if (Row9IsEnabled)
            {
                Row9Bay = GetBaySplit(UITransactionMaterials[8].SelectedBay);
            }
            if (Row10IsEnabled)
            {
                Row10Bay = GetBaySplit(UITransactionMaterials[9].SelectedBay);
            }
            if (Row11IsEnabled)
            {
                Row11Bay = GetBaySplit(UITransactionMaterials[10].SelectedBay);
            }
            if (Row12IsEnabled)
            {
                Row12Bay = GetBaySplit(UITransactionMaterials[11].SelectedBay);
            }
            if (Row13IsEnabled)
            {
                Row13Bay = GetBaySplit(UITransactionMaterials[12].SelectedBay);
            }
            if (Row14IsEnabled)
            {
                Row14Bay = GetBaySplit(UITransactionMaterials[13].SelectedBay);
            }
            if (Row15IsEnabled)
            {
                Row15Bay = GetBaySplit(UITransactionMaterials[14].SelectedBay);
            }

            currentStep = "9. Set RowbayList";
            // RowNBayList feeds the popup list that BayCommandPressedAsync builds for row N.
            if (Row1IsEnabled)
            {
                Row1BayList = UITransactionMaterials[0].BayList;
            }
            if (Row2IsEnabled)
            {
                Row2BayList = UITransactionMaterials[1].BayList;
            }
            if (Row3IsEnabled)
            {
                Row3BayList = UITransactionMaterials[2].BayList;
            }
            if (Row4IsEnabled)
            {
                Row4BayList = UITransactionMaterials[3].BayList;
            }
            if (Row5IsEnabled)
            {
                Row5BayList = UITransactionMaterials[4].BayList;
            }
            if (Row6IsEnabled)
            {
                Row6BayList = UITransactionMaterials[5].BayList;
            }
            if (Row7IsEnabled)
            {
                Row7BayList = UITransactionMaterials[6].BayList;
            }
            if (Row8IsEnabled)
            {
                Row8BayList = UITransactionMaterials[7].BayList;
            }
            if (Row9IsEnabled)
            {
                Row9BayList = UITransactionMaterials[8].BayList;
            }
            if (Row10IsEnabled)
            {
                Row10BayList = UITransactionMaterials[9].BayList;
            }
            if (Row11IsEnabled)
            {
                Row11BayList = UITransactionMaterials[10].BayList;
            }
            if (Row12IsEnabled)
            {
                Row12BayList = UITransactionMaterials[11].BayList;
            }
            if (Row13IsEnabled)
            {
                Row13BayList = UITransactionMaterials[12].BayList;
            }
            if (Row14IsEnabled)
            {
                Row14BayList = UITransactionMaterials[13].BayList;
            }
            if (Row15IsEnabled)
            {
                Row15BayList = UITransactionMaterials[14].BayList;
            }

            currentStep = "10. reset Transaction";
            // The bag-drop issue selection is cleared before the transaction reset, so the rebuilt
            // rows start with no issues selected.
            selectedBagDropIssues = [];

            ResetTransaction("UpdateMaterialTypeEnabled");

        }
        catch (Exception ex)
        {
            // The failed step is logged, and then the exception is rethrown with its original
            // stack.
            ServiceLocator.Logger.Information($"*** Failed at {currentStep}");
            ServiceLocator.Logger.Error(ex, "UpdateMaterialTypeEnabled");
            throw;
        }
    }


    /// <summary>
    /// Returns the element of a comma-separated bay string that equals _selectedBay, or the first
    /// element if none does. For example, "4,5" with _selectedBay 2 gives "4". An empty string
    /// splits to a single "" and gives "". The argument must not be null.
    /// </summary>
    private string GetBaySplit(string bays)
    {
        string[] bayList = bays.Split(',');
        foreach (string baySelect in bayList)
        {
            if (baySelect == _selectedBay.ToString())
            {
                return baySelect;
            }
        }
        return bayList[0]; // default
    }



    /// <summary>
    /// When PrinterStatus shows the error colour, a Yes/No popup asks whether to go on, and
    /// printing then happens in Page_Disappearing2 once the popup closes. Otherwise the receipt is
    /// printed straight away. Disbalepaymentsbtn runs first in both cases.
    /// </summary>
    private async Task PrintReceiptAsync()
    {
        try
        {
            Settings.LastActiveTime = DateTime.Now.ToUniversalTime();
            Disbalepaymentsbtn();
            if (PrinterStatus == Settings.ApplicationErrorColor)
            {
                YesNoPopupView popup = new(string.Empty, "Receipt Printer not detected.", "Press 'Yes' to continue. 'No' to cancel.", "Yes", "No");
                popup.Disappearing += Page_Disappearing2;
                await ServiceLocator.PopupService.Display(popup);
            }
            else
            {
                await PrintReceipt().ConfigureAwait(false);
            }
        }
        catch (Exception ex)
        {
            ServiceLocator.Logger.Error(ex, "PrintReceiptAsync");
            throw;
        }
    }

    /// <summary>
    /// Runs when the printer-warning popup closes. The handler unsubscribes before it acts, so a
    /// reused popup doesn't trigger it twice. The receipt is printed unless NoPressed is set.
    /// </summary>
    private void Page_Disappearing2(object? sender, EventArgs e)
    {
        try
        {
            YesNoPopupViewModel VM = (YesNoPopupViewModel)((YesNoPopupView)sender!).BindingContext;
            ((YesNoPopupView)sender!).Disappearing -= Page_Disappearing2;
            if (VM.NoPressed)
            {
                return;
            }
            else
            {
                PrintReceipt();
            }
        }
        catch (Exception ex)
        {
            ServiceLocator.Logger.Error(ex, "Page_Disappearing2");
            throw;
        }
    }
    
    /// <summary>
    /// Builds a new print job by copying the listed header fields one by one. Each material is
    /// copied with only its description, quantity, refund and unit refund, so its other properties
    /// keep their defaults. UITransactionMaterials on the source must not be null.
    /// </summary>
    private ReceiptPrintJob MakeReprintObject(ReceiptPrintJob receiptPrinterJob)
    {
        ReceiptPrintJob receiptPrinterJobCopy = new()
        {
            Amount = receiptPrinterJob.Amount,
            ContainerReturnPoint = receiptPrinterJob.ContainerReturnPoint,
            Copies = receiptPrinterJob.Copies,
            CustomerABN = receiptPrinterJob.CustomerABN,
            CustomerName = receiptPrinterJob.CustomerName,
            CustomerType = receiptPrinterJob.CustomerType,
            CutterOption = receiptPrinterJob.CutterOption,
            GSTAmount = receiptPrinterJob.GSTAmount,
            Id = receiptPrinterJob.Id,
            InvoiceDate = receiptPrinterJob.InvoiceDate,
            InvoiceId = receiptPrinterJob.InvoiceId,
            InvoiceTime = receiptPrinterJob.InvoiceTime,
            PaymentType = receiptPrinterJob.PaymentType,
            PrinterName = receiptPrinterJob.PrinterName,
            ReceiptMessage = receiptPrinterJob.ReceiptMessage,
            RecipientId = receiptPrinterJob.RecipientId,
            RecipientName = receiptPrinterJob.RecipientName,
            SchemeId = receiptPrinterJob.SchemeId,
            ShowGST = receiptPrinterJob.ShowGST,
            ShowName = receiptPrinterJob.ShowName,
            DocumentName = receiptPrinterJob.DocumentName,

        };
        receiptPrinterJobCopy.UITransactionMaterials = [];
        foreach (var item in receiptPrinterJob.UITransactionMaterials!)
        {
            receiptPrinterJobCopy.UITransactionMaterials.Add(new UITransactionMaterial
            {
                MaterialTypeDescription = item.MaterialTypeDescription,
                Quantity = item.Quantity,
                RefundAmount = item.RefundAmount,
                UnitRefundAmount = item.UnitRefundAmount,
            });
        }
        return receiptPrinterJobCopy;
    }
    /// <summary>
    /// Copies each agreement and override field into a new extension object, so the copy can be
    /// used without touching the source.
    /// </summary>
    private ReceiptPrintJobExtension MakeReprintExtensionObject(ReceiptPrintJobExtension receiptPrinterJob)
    {
        ReceiptPrintJobExtension receiptPrinterJobCopy = new()
        {
            InvoiceId = receiptPrinterJob.InvoiceId,
            AgreementId = receiptPrinterJob.AgreementId,
            TransactionType = receiptPrinterJob.TransactionType,
            AgreementType = receiptPrinterJob.AgreementType,
            AgreementFee = receiptPrinterJob.AgreementFee,
            OverrideRate = receiptPrinterJob.OverrideRate,
            OverideTotal = receiptPrinterJob.OverideTotal,
            AgreementInPlace = receiptPrinterJob.AgreementInPlace,
            ThirdParty = receiptPrinterJob.ThirdParty,
            DiscountApplied = receiptPrinterJob.DiscountApplied,
            GSTConcession = receiptPrinterJob.GSTConcession
        };
        return receiptPrinterJobCopy;
    }


    /// <summary>
    /// Opens the bay picker for row pos. ScreenEnabled blocks a second press while the picker is
    /// open and is turned back on in BaySelectionPage_Disappearing. rememberedPos carries the row
    /// number to that handler.
    /// </summary>
    private async Task BayCommandPressedAsync(int pos)
    {
        try
        {
            DateTime now = DateTime.Now;
            Settings.LastActiveTime = now.ToUniversalTime();
            if (!ScreenEnabled) { return; }
            ScreenEnabled = false;
            UpdateStatuses("BayCommandPressedAsync");
            rememberedPos = pos;
            List<string> baylist = [];
            List<string> combinedBays = [];
            // pass valid bays

            switch (rememberedPos)
            {
                // A pos outside 1–15 leaves baylist empty, so the popup shows no bays.
                case 1:
                    baylist = Row1BayList;
                    break;
                case 2:
                    baylist = Row2BayList;
                    break;
                case 3:
                    baylist = Row3BayList;
                    break;
                case 4:
                    baylist = Row4BayList;
                    break;
                case 5:
                    baylist = Row5BayList;
                    break;
                case 6:
                    baylist = Row6BayList;
                    break;
                case 7:
                    baylist = Row7BayList;
                    break;
                case 8:
                    baylist = Row8BayList;
                    break;
                case 9:
                    baylist = Row9BayList;
                    break;
                case 10:
                    baylist = Row10BayList;
                    break;
                case 11:
                    baylist = Row11BayList;
                    break;
                case 12:
                    baylist = Row12BayList;
                    break;
                case 13:
                    baylist = Row13BayList;
                    break;
                case 14:
                    baylist = Row14BayList;
                    break;
                case 15:
                    baylist = Row15BayList;
                    break;
                default:
                    break;                
            }
            combinedBays.Clear();

            // Entries can be comma-separated, so they are flattened into single bays. ["1,2","3"]
            // becomes ["1","2","3"]. Duplicates stay, so ["1,2","2"] gives ["1","2","2"]. The sort
            // is by text, so "10" comes before "2".
            foreach (string row in baylist)
            {
                foreach (string bayBins in row.Split(','))
                {
                    combinedBays.Add(bayBins);
                }
            }
            combinedBays.Sort();

            SmallListSelectionPopupView BaySelectionPage = new(combinedBays, "Select Bay");

            // ShowingPopup is cleared again in the closing handler's finally block.
            Settings.ShowingPopup = true;
            BaySelectionPage.Disappearing += BaySelectionPage_Disappearing;

            await ServiceLocator.PopupService.Display(BaySelectionPage);
        }
        catch (Exception ex)
        {
            ServiceLocator.Logger.Error(ex, "BayCommandPressedAsync");
            throw;
        }
    }

    /// <summary>
    /// Applies the bay picked for row rememberedPos. If nothing was picked, the method returns
    /// early, but the finally block still clears ShowingPopup and turns ScreenEnabled back on, so
    /// the screen doesn't stay locked.
    /// </summary>
    private void BaySelectionPage_Disappearing(object? sender, EventArgs e)
    {
        try
        {
            Settings.LastActiveTime = DateTime.Now.ToUniversalTime();
            SmallListSelectionPopupView BaySelectionPage = (SmallListSelectionPopupView)sender!;
            BaySelectionPage.Disappearing -= BaySelectionPage_Disappearing;
            SmallListSelectionPopupViewModel SelectionVM = (SmallListSelectionPopupViewModel)BaySelectionPage.BindingContext;
            if (SelectionVM.SelectedSmallSelectionListItem == null) { return; }
            if (SelectionVM.SelectedSmallSelectionListItem.Name == null) { return; }

            // Select bay
            string SelectedBay = SelectionVM.SelectedSmallSelectionListItem.Name;
            // The material now holds one bay, such as "2", and not the comma-separated description
            // that UpdateMaterialTypeEnabled stores. rememberedPos must be at least 1 for this
            // index to work.
            UITransactionMaterials[rememberedPos - 1].SelectedBay = SelectedBay;
            switch (rememberedPos)
            {
                case 1:
                    Row1Bay = SelectedBay;
                    break;
                case 2:
                    Row2Bay = SelectedBay;
                    break;
                case 3:
                    Row3Bay = SelectedBay;
                    break;
                case 4:
                    Row4Bay = SelectedBay;
                    break;
                case 5:
                    Row5Bay = SelectedBay;
                    break;
                case 6:
                    Row6Bay = SelectedBay;
                    break;
                case 7:
                    Row7Bay = SelectedBay;
                    break;
                case 8:
                    Row8Bay = SelectedBay;
                    break;
                case 9:
                    Row9Bay = SelectedBay;
                    break;
                case 10:
                    Row10Bay = SelectedBay;
                    break;
                case 11:
                    Row11Bay = SelectedBay;
                    break;
                case 12:
                    Row12Bay = SelectedBay;
                    break;
                case 13:
                    Row13Bay = SelectedBay;
                    break;
                case 14:
                    Row14Bay = SelectedBay;
                    break;
                case 15:
                    Row15Bay = SelectedBay;
                    break;
                default:
                    break;
            }
            // The row takes the bin of the chosen bay now, so it shows what the transaction uses.
            UpdateSelectedAssetId(UITransactionMaterials[rememberedPos - 1], SelectedBay);
            // The refresh runs before the save, and the data is saved under the current
            // _selectedBay.
            OnRefreshRequested();
            SaveBayData(_selectedBay);
            return;
        }
        catch (Exception)
        {
            // Any exception is passed on unchanged; the finally block still unlocks the screen.
            throw;
        }
        finally
        {
            Settings.ShowingPopup = false;
            ScreenEnabled = true;
        }
    }

    

    /// <summary>
    /// Writes the JSON of each remembered list, then a '!' after every entry, including null ones.
    /// This keeps each position in place: [null, list] gives "!" followed by the list's JSON and a
    /// final "!".
    /// </summary>
    private void SaveRememberedBays()
    {
        StringBuilder remStr = new();
        foreach (List<MaterialBay> bays in RememberedBays)
        {
            if (bays != null)
            {
                remStr.Append(JsonConvert.SerializeObject(bays));
            }
            remStr.Append('!');
        }
        Settings.RememberedBays = remStr.ToString();
    }

    /// <summary>
    /// Opens the bin editor in full edit mode for row pos on the current bay. ShowingPopup is
    /// cleared in finally once Display returns or throws.
    /// </summary>
    private async Task SetupPressedAsync(int pos)
    {
        try
        {
            Settings.LastActiveTime = DateTime.Now.ToUniversalTime();
            UpdateStatuses("SetupPressedAsync");
            CreateBinPopupView createBin = new();
            
            Settings.ShowingPopup = true;

            ((CreateBinPopupViewModel)createBin.BindingContext).SetModeValues(BinEditMode.FullEdit, pos, _selectedBay, false);
            await ServiceLocator.PopupService.Display(createBin);
            return;
        }
        catch (Exception ex)
        {
            ServiceLocator.Logger.Error(ex, "SetupPressedAsync");
            throw;
        }
        finally
        {
            Settings.ShowingPopup = false;
        }

    }

    /// <summary>
    /// Despite the name, this runs synchronously. It does nothing while BayButtonsEnabled is off.
    /// The old bay number is kept so its data can be saved after _selectedBay has already moved to
    /// pos.
    /// </summary>
    private void BayPressedAsync(int pos, bool auth, bool updateMaterial = true)
    {
        try
        {
            Settings.LastActiveTime = DateTime.Now.ToUniversalTime();
            if (!BayButtonsEnabled)
            {
                return;
            }
            UpdateStatuses("BayPressedAsync");
            int OldSelTerm = _selectedBay;
            _selectedBay = pos;

            ResetTransaction("BayPressedAsync");
            PrinterStatus = "DarkGray";


            // _selectedBay already points to the new bay, so the old number is passed in
            // explicitly. This saves the data under the bay it belongs to.
            SaveBayData(OldSelTerm);

            //Load clicked bay.

            UITransactionMaterials.Clear();

            UITransactionMaterials = GetMaterials(pos);

            // Passing false lets the caller reload the materials but leave the row rebuild for
            // later.
            if (updateMaterial)
    	    {
                UpdateMaterialTypeEnabled(pos, "BayPressed");
    	    }
        }
        catch (Exception ex)
        {
            ServiceLocator.Logger.Error(ex, "BayPressedAsync");
            throw;
        }
    }

    /// <summary>
    /// Enables bay button N when totalNumberOfBays is at least N. A total of 3 turns on buttons 1–3
    /// and turns off 4–20. A total of zero or less turns off all 20, and anything above 20 turns on
    /// all 20.
    /// </summary>
    private void SetBayButtonVisibility(int totalNumberOfBays)
    {
        try
        {
            Bay1ButtonIsEnabled = totalNumberOfBays >= 1;
            Bay2ButtonIsEnabled = totalNumberOfBays >= 2;
            Bay3ButtonIsEnabled = totalNumberOfBays >= 3;
            Bay4ButtonIsEnabled = totalNumberOfBays >= 4;
            Bay5ButtonIsEnabled = totalNumberOfBays >= 5;
            Bay6ButtonIsEnabled = totalNumberOfBays >= 6;
            Bay7ButtonIsEnabled = totalNumberOfBays >= 7;
            Bay8ButtonIsEnabled = totalNumberOfBays >= 8;
            Bay9ButtonIsEnabled = totalNumberOfBays >= 9;
            Bay10ButtonIsEnabled = totalNumberOfBays >= 10;
            Bay11ButtonIsEnabled = totalNumberOfBays >= 11;
            Bay12ButtonIsEnabled = totalNumberOfBays >= 12;
            Bay13ButtonIsEnabled = totalNumberOfBays >= 13;
            Bay14ButtonIsEnabled = totalNumberOfBays >= 14;
            Bay15ButtonIsEnabled = totalNumberOfBays >= 15;
            Bay16ButtonIsEnabled = totalNumberOfBays >= 16;
            Bay17ButtonIsEnabled = totalNumberOfBays >= 17;
            Bay18ButtonIsEnabled = totalNumberOfBays >= 18;
            Bay19ButtonIsEnabled = totalNumberOfBays >= 19;
            Bay20ButtonIsEnabled = totalNumberOfBays >= 20;
        }
        catch (Exception ex)
        {
            ServiceLocator.Logger.Error(ex, "SetBayButtonVisibility");
            throw;
        }
    }
}
