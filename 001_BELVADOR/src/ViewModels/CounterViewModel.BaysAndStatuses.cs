/*
 * Handles the counter screen's payment-method choice, the saved bay layout for each bay, the
 * status lights for the printer, uploads and coordination services, and the reset of an open
 * transaction. The payment handlers clear the shared selection flags, set one of them, fill in the
 * prompt text and then call SetButtonColor so the buttons match the flags. UpdateStatuses picks
 * which status refresh to run from the caller's label, and each refresh writes a colour and a text
 * property. A reset first shows a yes/no popup, and its Disappearing handler clears printingNow
 * and refundingNow before calling ResetTransaction, which does nothing while either flag is set.
 */
using BELVADOR.App.UI.Services;
using BELVADOR.Database;
using BELVADOR.Enum;
using BELVADOR.Models;
using BELVADOR.Models.Sqlite;
using BELVADOR.Services;
using BELVADOR.Setting;
using BELVADOR.ViewModels;
using BELVADOR.Views.Popups;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Media;
using Microsoft.Maui.Networking;
using Newtonsoft.Json;
using System.Security.Cryptography;
using Clipboard = Microsoft.Maui.ApplicationModel.DataTransfer.Clipboard;

namespace BELVADOR.ViewModels;

public partial class CounterViewModel : BaseViewModel
{
    /// <summary>
    /// Picks EFT for the selected customer and chooses the prompt text and button caption from the
    /// customer's stored payment method. Without a customer the flags are left as they were, and
    /// only the postcode, keyboard and print settings below change.
    /// </summary>
    public void ProcessEFTButtonSelected()
    {
        try
        {
            Settings.LastActiveTime = DateTime.Now.ToUniversalTime();
            ServiceLocator.Logger.Information("Counter Screen - EFT button pressed");
            if (SelectedCustomer != null)
            {
                // This value is overwritten near the end of the method by a check that also
                // accepts DropOffRefund.
                MemberPaymentOptionsVisible = CounterBagDropMode == CounterMode.Refund;
                
                CashRefundSelected = false;
                EFTRefundSelected = false;
                OtherPaymentSelected = false;
                SchemeIdSelected = false;
                DonationRefundSelected = false;
                GroupRefundSelected = false;
                SchemeEntrytxt2 = string.Empty;
                CharityName = string.Empty;
                Preferredpayment1Visible = false;
                PreferredPayment1 = string.Empty;
                // Double quotes are replaced by spaces and then trimmed, so a value stored as
                // "BANK" with quotes still matches the BANK case. A null paymentMethod throws
                // here, and the catch logs the error and rethrows it.
                switch (SelectedCustomer.paymentMethod.Replace('"', ' ').Trim())
                {
                    case "PAYPAL":
                        PreferredPayment1 = "Payment will be made to the customer’s nominated PayPal account";
                        Preferredpayment2Visible = false;
                        EFTRefundSelected = true;
                        // Line one of the preferred-payment text only shows when
                        // showPrefferedPayment is on.
                        Preferredpayment1Visible = showPrefferedPayment;
                        Preferredpayment2Visible = false;
                        btnEFTRefundText = "PayPal";
                        break;

                    case "BANK":
                        PreferredPayment1 = "Payment will be made to the customer’s nominated bank account";
                        Preferredpayment2Visible = false;
                        EFTRefundSelected = true;
                        Preferredpayment1Visible = showPrefferedPayment;
                        Preferredpayment2Visible = false;
                        btnEFTRefundText = "Bank";
                        break;

                    case "EFT":
                        PreferredPayment1 = "Payment will be made to the customer’s nominated account";
                        Preferredpayment2Visible = false;
                        EFTRefundSelected = true;
                        Preferredpayment1Visible = showPrefferedPayment;
                        Preferredpayment2Visible = false;
                        btnEFTRefundText = "PayPal/Bank";
                        break;

                    case "DELEGATE":
                        PreferredPayment1 = "Payment will be made to the customer’s nominated cause in the customer's account";
                        EFTRefundSelected = true;
                        Preferredpayment1Visible = showPrefferedPayment;
                        Preferredpayment2Visible = false;
                        btnEFTRefundText = "Cause";
                        break;

                    // Any unrecognised or empty method ends up here. The second preferred-payment
                    // line shows only in Refund or DropOffRefund mode, the first line is hidden,
                    // and EFT still stays selected.
                    default:
                        PreferredPayment1 = "Bank/PayPal payment has not been set up. Payment will only be made once the customer has updated their preferred payment method in the portal.";
                        Preferredpayment2Visible = CounterBagDropMode == CounterMode.Refund || CounterBagDropMode == CounterMode.DropOffRefund;
                        Preferredpayment1Visible = false;
                        EFTRefundSelected = true;
                        btnEFTRefundText = "PayPal/Bank";
                        break;
                }
                // Adds a fixed mask prefix in front of the masked digits held on the customer
                // record.
                maskedMobileNumber = "04** *** " + SelectedCustomer.maskedMobileNumber;
                SuburbPostCode = SelectedCustomer.postcode;
                GroupRefundSelected = false;
            }
            SetButtonColor();
            PostcodeEntryIsVisible = false;
            NoPostcodeCheckIsVisible = false;
            CaptureSchemeIdForCash = false;
            PrintButtonEnabled = true;
            MemberPaymentOptionsVisible = CounterBagDropMode == CounterMode.Refund || CounterBagDropMode == CounterMode.DropOffRefund;
            KeyboardIsVisible = false;
        }
        catch (Exception e)
        {
            ServiceLocator.Logger.Error(e, "EFTRefund");
            throw;
        }
    }

    /// <summary>
    /// Selects the scheme-id option by clearing only the cash, EFT and other-payment flags. The
    /// donation and group flags keep their values.
    /// </summary>
    public void SchemeId()
    {
        try
        {
            CashRefundSelected = false;
            EFTRefundSelected = false;
            OtherPaymentSelected = false;
            SchemeIdSelected = true;
            SetButtonColor();
        }
        catch (Exception e)
        {
            ServiceLocator.Logger.Error(e, "SchemeId");
            throw;
        }
    }

    /// <summary>
    /// Selects the voucher ("other") payment. Members can print at once, while non-members must
    /// give a postcode first.
    /// </summary>
    public void ProcessOtherPaymentButtonSelected()
    {
        try
        {
            Settings.LastActiveTime = DateTime.Now.ToUniversalTime();
            ServiceLocator.Logger.Information("Counter Screen - Other payment button pressed");
            CashRefundSelected = false;
            EFTRefundSelected = false;
            OtherPaymentSelected = true;
            SchemeIdSelected = false;
            DonationRefundSelected = false;
            GroupRefundSelected = false;
            SchemeEntrytxt2 = string.Empty;
            CharityName = string.Empty;
            Preferredpayment1Visible = false;
            PreferredPayment1 = "Payment will be given via a voucher";
            Preferredpayment1Visible = showPrefferedPayment;
            Preferredpayment2Visible = false;
            SetButtonColor();
            // For a non-member the postcode entry is shown, and printing stays enabled only if
            // CheckPostcode accepts the postcode already typed.
            if (!MemberSelected)
            {
                PostcodeEntryIsVisible = true;
                NoPostcodeCheckIsVisible = Settings.NoPostcodeCheckIsVisible;
                CaptureSchemeIdForCash = Settings.CaptureSchemeIdForCash;
                PrintButtonEnabled = CheckPostcode(Postcodetxt);
            }
            else
            {
                PrintButtonEnabled = true;
            }
            GroupRefundSelected = false;
        }
        catch (Exception e)
        {
            ServiceLocator.Logger.Error(e, "OtherPayment");
            throw;
        }
    }

    /// <summary>
    /// Works out one material row's refund from a typed quantity and a 1-based row position. It
    /// stores the amount and quantity on that row, then recomputes the total. For example, textval
    /// "12" at pos 2 with a UnitRefundAmount of 0.1 gives 1.2 (as a double) on the second row. An
    /// empty list returns 0 without touching any row or the total.
    /// </summary>
    public double CalculateAmount(string textval, int pos)
    {
        try
        {
            if (UITransactionMaterials.Count == 0)
            {
                return 0;
            }
            // Text that is not a whole number throws FormatException. A pos of 0 or greater than
            // the row count throws an index error, and the catch logs it and rethrows it.
            double amount = int.Parse(textval) * UITransactionMaterials[pos - 1].UnitRefundAmount;
            UITransactionMaterials[pos - 1].RefundAmount = amount;
            UITransactionMaterials[pos - 1].Quantity = int.Parse(textval);
            UpdateTotal();
            return amount;
        }
        catch (Exception e)
        {
            ServiceLocator.Logger.Error(e, "CalculateAmount");
            throw;
        }
    }

    /// <summary>
    /// Saves the current rows' material type and selected bay/asset under RememberedBays[oldPos],
    /// so the layout can be restored when that position is chosen again. Quantities and amounts are
    /// not copied. With no rows nothing is written, and any earlier entry for oldPos stays.
    /// </summary>
    private void SaveBayData(int oldPos)
    {
        if (UITransactionMaterials.Count > 0)
        {
            List<MaterialBay> bays = new List<MaterialBay>();
            foreach (UITransactionMaterial mat in UITransactionMaterials)
            {
                bays.Add(new MaterialBay()
                {
                    MaterialTypeDescription = mat.MaterialTypeDescription,
                    MaterialTypeId = mat.MaterialTypeId,
                    SelectedAssetId = mat.SelectedAssetId,
                    SelectedBay = mat.SelectedBay
                });
            }
            RememberedBays[oldPos] = bays;
        }
    }

    /// <summary>
    /// Rebuilds RememberedBays from the settings string, which holds JSON arrays of MaterialBay
    /// separated by '!'. Each non-empty piece fills the next index starting from 0.
    /// </summary>
    private void RestoreRememberedBays()
    {
        try
        {
            if (Settings.RememberedBays != null)
            {
                string[] list = Settings.RememberedBays.Split('!');
                int count = -1;
                foreach (string item in list)
                {
                    // Empty pieces, such as one after a trailing '!', are skipped and do not use
                    // up an index. Because count is checked before it is incremented, indexes 0
                    // through 21 can be filled: once count reaches 21, the check fails for every
                    // later piece.
                    if (item != null && count <= 20 && item != string.Empty)
                    {
                        count++;
                        RememberedBays[count] = JsonConvert.DeserializeObject<List<MaterialBay>>(item);
                    }
                }
            }
        }
        catch (Exception e)
        {
            // Bad JSON or any other failure is logged and not rethrown. Entries restored before
            // the failure stay in place.
            ServiceLocator.Logger.Error(e, "swallowed");
        }
    }

    /// <summary>
    /// Swaps in an empty row list, hides every row, resets the bays, and only then asks the view to
    /// refresh, so the redraw sees the cleared state.
    /// </summary>
    private void UpdateMaterialTypes()
    {
        _UITransactionMaterials = new List<UITransactionMaterial>();
        ResetMaterialTypeRows();
        ResetBays();
        OnRefreshRequested();
    }

    private void ResetBays()
    {
        // The bay selector is enabled only when more than one bay is configured.
        BaysIsEnabled = (Settings.TotalNumberOfBays > 1);
        SetBayButtonVisibility(Settings.TotalNumberOfBays);
        BayButtonsEnabled = true;
        // Reselects the current bay through BayPressedAsync without awaiting it. All fifteen bay
        // buttons are then enabled whatever the bay count, and SetBayButtonVisibility decides
        // which ones are shown.
        BayPressedAsync(Settings.CurrentBay, false, false);
        Bay1Enabled = true;
        Bay2Enabled = true;
        Bay3Enabled = true;
        Bay4Enabled = true;
        Bay5Enabled = true;
        Bay6Enabled = true;
        Bay7Enabled = true;
        Bay8Enabled = true;
        Bay9Enabled = true;
        Bay10Enabled = true;
        Bay11Enabled = true;
        Bay12Enabled = true;
        Bay13Enabled = true;
        Bay14Enabled = true;
        Bay15Enabled = true;
    }

    /// <summary>
    /// Hides all fifteen material rows and their matching button rows. Rows are shown again
    /// elsewhere once material types are loaded.
    /// </summary>
    private void ResetMaterialTypeRows()
    {
        Row1IsVisible = false;
        Row2IsVisible = false;
        Row3IsVisible = false;
        Row4IsVisible = false;
        Row5IsVisible = false;
        Row6IsVisible = false;
        Row7IsVisible = false;
        Row8IsVisible = false;
        Row9IsVisible = false;
        Row10IsVisible = false;
        Row11IsVisible = false;
        Row12IsVisible = false;
        Row13IsVisible = false;
        Row14IsVisible = false;
        Row15IsVisible = false;
        ButtonRow1IsVisible = false;
        ButtonRow2IsVisible = false;
        ButtonRow3IsVisible = false;
        ButtonRow4IsVisible = false;
        ButtonRow5IsVisible = false;
        ButtonRow6IsVisible = false;
        ButtonRow7IsVisible = false;
        ButtonRow8IsVisible = false;
        ButtonRow9IsVisible = false;
        ButtonRow10IsVisible = false;
        ButtonRow11IsVisible = false;
        ButtonRow12IsVisible = false;
        ButtonRow13IsVisible = false;
        ButtonRow14IsVisible = false;
        ButtonRow15IsVisible = false;
    }

    /// <summary>
    /// Chooses a status refresh from the caller's label. SyncStarted and SyncInProgress set amber
    /// "Syncing ..." and return, and SyncCompleted refreshes only the upload count. Any other label
    /// re-reads the printer (except "Done"), refreshes uploads only when SyncCustAllActive is off,
    /// and always refreshes coordination status without a popup.
    /// </summary>
    public void UpdateStatuses(string method)
    {
        try
        {
            ServiceLocator.Logger.Information("UpdateStatuses called by" + method);
            if (method == "SyncStarted")
            {
                NetworkStatus = "#FFBF00";
                NetworkStatusText = "Syncing ...";
                return;
            }
            else if (method == "SyncInProgress")
            {
                NetworkStatus = "#FFBF00";
                NetworkStatusText = "Syncing ...";
                return;
            }
            else if (method == "SyncCompleted")
            {
                _ = GetTransactionUploadStatusAsync(false);
                return;
            }
            if (method != "Done")
            {
                // The printer query runs on the thread pool and is not awaited.
                // GetPrinterStatusAsync catches its own errors, so nothing reaches the catch below
                // from it.
                _ = Task.Run(GetPrinterStatusAsync);
            }
            if (!Settings.SyncCustAllActive)
            {
                _ = GetTransactionUploadStatusAsync(false);
            }
            GetCoordinationStatus(false);
        }
        catch (Exception e)
        {
            ServiceLocator.Logger.Error(e, "UpdateStatuses");
        }
    }

    /// <summary>
    /// The method argument is not read here. The call only refreshes the upload-pending status.
    /// </summary>
    public void UpdateSyncStatus(string method)
    {
        try
        {
            _ = GetTransactionUploadStatusAsync(false);
        }
        catch (Exception e)
        {
            ServiceLocator.Logger.Error(e, "UpdateStatuses");
        }
    }

    /// <summary>
    /// Reads the receipt printer status as "colour|name", uses the first part as the status colour
    /// and shortens the second for display. It then sends the "CounterView" message. A reply
    /// without '|' throws at index 1 and ends in the catch, which shows the error colour and "No
    /// Receipt Printer".
    /// </summary>
    public async Task GetPrinterStatusAsync()
    {
        try
        {
            string[] printerStatus = (await GetReceiptPrinterStatus()).Split('|');
            this.PrinterStatus = printerStatus[0];
            PrinterStatusText = GetPrinterName(printerStatus[1]);//receipt printer
            // The text compared here is the output of GetPrinterName, which begins with a space.
            if (PrinterStatusText == "No Printer")
            {
                PrinterStatus = "DarkGray";
            }
            if (PrinterStatusText == "None")
            {
                PrinterStatus = "DarkGray";
            }
            MessagingService.Instance.Send("CounterView", "CounterView", "");
        }
        catch (Exception e)
        {
            ServiceLocator.Logger.Error(e, "SKIPPED ERROR");
            PrinterStatus = Setting.Settings.ApplicationErrorColor;
            PrinterStatusText = "No Receipt Printer";
        }
    }

    /// <summary>
    /// Shortens a printer name word by word to at most 20 characters, putting a space before each
    /// word kept. For example, "Front Counter Receipt Unit" gives " Front Counter" (14 characters),
    /// because adding " Receipt" would make 22. If the first word alone is longer than 19
    /// characters, the result is empty.
    /// </summary>
    private string GetPrinterName(string inName)
    {
        try
        {
            string outText = string.Empty;
            foreach (string word in inName.Split(' '))
            {
                if ((outText + " " + word).Length > 20)
                {
                    return outText;
                }

                outText += " " + word;
            }
            return outText;
        }
        catch (Exception e)
        {
            // A null name throws on Split, and the catch returns the input unchanged.
            ServiceLocator.Logger.Error(e, "swallowed");
            return inName;
        }
    }

    /// <summary>
    /// Same refresh as the parameterless overload, but it also shows a "Printer Status Updated"
    /// popup and then any message returned by PrinterStatusService. The popup is started without
    /// await, so the work below goes on while it is open.
    /// </summary>
    public async Task GetPrinterStatusAsync(bool show)
    {
        try
        {
            string[] printerStatus = (await GetReceiptPrinterStatus()).Split('|');
            this.PrinterStatus = printerStatus[0];
            PrinterStatusText = GetPrinterName(printerStatus[1]);//receipt printer
            ShowConfirmationPopupAsync("Printer Status Updated");
            if (PrinterStatusText == "No Printer")
            {
                PrinterStatus = "DarkGray";
            }
            if (PrinterStatusText == "None")
            {
                PrinterStatus = "DarkGray";
            }

            string text = await new PrinterStatusService().PrinterMessage();
            MessagingService.Instance.Send("CounterView", "CounterView", "");

            // The service message is shown only when it is not empty. An empty result still leaves
            // the status updated.
            if (!string.IsNullOrEmpty(text))
            {
                ShowMessage(text);
            }
        }
        catch (Exception e)
        {
            ServiceLocator.Logger.Error(e, "SKIPPED ERROR");
            PrinterStatus = Setting.Settings.ApplicationErrorColor;
            PrinterStatusText = "No Receipt Printer";
        }
    }

    /// <summary>
    /// Runs when the printer picker closes. It unsubscribes first, so the handler does not pile up
    /// on later openings. If nothing was chosen, or the chosen item has no name, it returns and
    /// keeps the current printer.
    /// </summary>
    protected virtual void SelectionPopup_Disappearing(object sender, EventArgs e)
    {
        ((SmallListSelectionPopupView)sender).Disappearing -= this.SelectionPopup_Disappearing;
        SmallListSelectionPopupViewModel vm = (SmallListSelectionPopupViewModel)((SmallListSelectionPopupView)sender).BindingContext;
        if (vm.SelectedSmallSelectionListItem == null)
        {
            return;
        }
        if (vm.SelectedSmallSelectionListItem.Name == null)
        {
            return;
        }
        // Saves the chosen printer name to settings and then reads the status again, so the light
        // shows the new printer.
        Settings.SelectedReceiptPrinter = vm.SelectedSmallSelectionListItem.Name;
        SettingsService.SaveSettings();
        _ = GetPrinterStatusAsync();
    }

    /// <summary>
    /// Counts the upload outbox on the thread pool. Any pending item sets the error colour with the
    /// count, for example 3 gives "Uploads Pending: 3", and zero shows "Online". A database failure
    /// shows "Unknown".
    /// </summary>
    private async Task GetTransactionUploadStatusAsync(bool showConfirmation)
    {
        await Task.Run(() =>
        {
            try
            {
                int cnt = ServiceLocator.DbService.GetOutboxCount();
                if (cnt > 0)
                {
                    NetworkStatus = Setting.Settings.ApplicationErrorColor; ;
                    NetworkStatusText = $"Uploads Pending: {cnt}";
                    return;
                }
                else
                {
                    NetworkStatus = Setting.Settings.ApplicationNetworkOnlineColor;
                    NetworkStatusText = "Online";
                    return;
                }
            }
            catch (Exception e)
            {
                ServiceLocator.Logger.Error(e, "SKIPPED ERROR");
                NetworkStatus = Setting.Settings.ApplicationErrorColor; ;
                NetworkStatusText = "Unknown";
            }
        });
        // The confirmation is shown only after the count has finished and only when asked for, so
        // the popup follows the new text.
        if (showConfirmation)
        {
            await ShowConfirmationPopupAsync("Statuses Updated");
        }
    }

    /// <summary>
    /// Disables the screen and shows a one-button confirmation. The screen is enabled again by
    /// Page_Disappearing3 when the popup closes. The popup's response is not used.
    /// </summary>
    private async Task ShowConfirmationPopupAsync(string message)
    {
        try
        {
            ScreenEnabled = false;
            ConfirmationPopupView popup = new ConfirmationPopupView("", message, "", "OK", null);
            popup.Disappearing += this.Page_Disappearing3;
            var response2 = await ServiceLocator.PopupService.Display(popup);
        }
        catch (Exception e)
        {
            ServiceLocator.Logger.Error(e, " failed");
            throw;
        }
    }

    /// <summary>
    /// Removes itself from the event so this popup instance no longer holds a reference to the view
    /// model.
    /// </summary>
    private void Page_Disappearing3(object sender, EventArgs e)
    {
        ((ConfirmationPopupView)sender).Disappearing -= this.Page_Disappearing3;
        ScreenEnabled = true;
    }

    /// <summary>
    /// Sets the coordination services light. When the services are disabled it shows grey "Not
    /// Setup". With no network it shows "No network" in the error colour and returns before any
    /// confirmation popup. Otherwise "Online" or "Config error" follows CSNetworkCheckOK.
    /// </summary>
    private void GetCoordinationStatus(bool showConfirmation)
    {
        try
        {
            if (!Settings.CoordinationServicesEnabled)
            {
                ServiceLocator.Logger.Information("Coordination Services NOT Enabled");
                CoordinationStatusText = "Not Setup";
                CoordStatus = "DarkGray";
            }
            else
            {
                ServiceLocator.Logger.Information("Coordination Services ARE Enabled");
                if (Connectivity.NetworkAccess == NetworkAccess.None)
                {
                    CoordinationStatusText = "No network";
                    CoordStatus = Setting.Settings.ApplicationErrorColor;
                    ServiceLocator.Logger.Information("[FTL] this.NetworkStatus = No internet");
                    return;
                }
                else
                {
                    if (showConfirmation)
                    {
                        ServiceLocator.Logger.Information("Testing connection to " + Settings.CoordinationServicesIPAddress + " started");
                        // The connection test is started without await, so the CSNetworkCheckOK
                        // read just below holds whatever value it has at that moment.
                        _ = SyncCoordinationServiceDataService.TestConnection("");
                        ServiceLocator.Logger.Information("Testing connection completed");
                    }
                    CoordinationStatusText = Settings.CSNetworkCheckOK ? "Online" : "Config error";
                    // The main colour is used only for "Online". "Config error" gets the error
                    // colour.
                    CoordStatus = (CoordinationStatusText == "Online") ? Setting.Settings.ApplicationMainColor : Setting.Settings.ApplicationErrorColor;
                }
            }
            if (showConfirmation)
            {
                _ = ShowConfirmationPopupAsync("Coordination Services Status Updated");
            }
        }
        catch (Exception e)
        {
            ServiceLocator.Logger.Error(e, "SKIPPED ERROR");
            CoordStatus = Setting.Settings.ApplicationErrorColor;
            CoordinationStatusText = "Unknown";
        }
    }

    /// <summary>
    /// Asks the user to confirm before an unsaved transaction is cleared. The screen stays disabled
    /// until the popup's Disappearing handler finishes.
    /// </summary>
    private async Task ResetTranaction()
    {
        try
        {
            Settings.LastActiveTime = DateTime.Now.ToUniversalTime();
            ScreenEnabled = false;
            ServiceLocator.Logger.Information("Reset Button Pressed");
            YesNoPopupView popup = new YesNoPopupView(string.Empty, "Unsaved Transaction", "You have an unsaved transaction.", "Yes", "No", "", "Are you sure you want to reset?");
            popup.Disappearing += this.ResetTranaction_Disappearing;
            var response2 = await ServiceLocator.PopupService.Display(popup);
        }
        catch (Exception e)
        {
            ServiceLocator.Logger.Error(e, "ResetTranaction");
            throw;
        }
    }

    /// <summary>
    /// Acts on the yes/no answer. Choosing No leaves the transaction as it is, but the finally
    /// block still enables the screen again.
    /// </summary>
    private void ResetTranaction_Disappearing(object sender, EventArgs e)
    {
        try
        {
            Settings.LastActiveTime = DateTime.Now.ToUniversalTime();
            YesNoPopupViewModel vm = (YesNoPopupViewModel)((YesNoPopupView)sender).BindingContext;
            ((YesNoPopupView)sender).Disappearing -= this.ResetTranaction_Disappearing;
            if (vm.NoPressed)
            {
                ServiceLocator.Logger.Information("Transaction NOT reset");
                return;
            }
            // printingNow and refundingNow are cleared before ResetTransaction is called because
            // it does nothing while either flag is set. This makes a confirmed manual reset always
            // go through.
            UpdateMaterialTypeEnabled(Settings.CurrentBay, "ResetTransaction");
            printingNow = false;
            refundingNow = false;
            ResetTransaction("Manual Transaction Reset");
            ServiceLocator.Logger.Information("Transaction Reset");
            // The label is not "Done", so this refresh also re-reads the printer along with the
            // upload and coordination statuses.
            UpdateStatuses("Page_Disappearing6");
        }
        catch (Exception exp)
        {
            ServiceLocator.Logger.Error(exp, "Page_Disappearing2");
            throw;
        }
        finally
        {
            ScreenEnabled = true;
        }
    }

    /// <summary>
    /// Clears every field of the current transaction and puts the screen back to a new-transaction
    /// state. The whole body is skipped while a print or refund is in progress. Being async void,
    /// it returns to its caller at the Task.Delay, before TotalRefund is set.
    /// </summary>
    private async void ResetTransaction(string totalRefundText)
    {
        try
        {
            Settings.LastActiveTime = DateTime.Now.ToUniversalTime();
            if (!printingNow && !refundingNow)
            {
                ServiceLocator.Logger.Information("ResetTransaction method called : " + totalRefundText);
                VerificationName = string.Empty;
                ClearEntryCells();
                SchemeIdText = Settings.MemberIdText;
                SearchText = "Member search";
                BagIssueText = "Select bag issue";
                PrintButtonText = "Confirm & pay";
                NoBagLabel = false;
                NoPostcode = false;
                IsDetailsVisible = true;
                IsNumberPadVisible = false;
                IsNumberPadVisible1 = false;
                Enablepaymentsbtn();
                PrintEnabled = true;
                // Reprint is set to false again further down, so it ends up disabled after a
                // reset.
                ReprintIsEnabled = true;
                DoneEnabled = false;
                ResetRowEnabled();
                BayButtonsEnabled = true;
                CharityName = string.Empty;
                Bay1Enabled = true;
                Bay2Enabled = true;
                Bay3Enabled = true;
                Bay4Enabled = true;
                Bay5Enabled = true;
                Bay6Enabled = true;
                Bay7Enabled = true;
                Bay8Enabled = true;
                Bay9Enabled = true;
                Bay10Enabled = true;
                Bay11Enabled = true;
                Bay12Enabled = true;
                Bay13Enabled = true;
                Bay14Enabled = true;
                Bay15Enabled = true;
                ReprintIsEnabled = false;

                SchemeValid = false;
                CustomerName = string.Empty;
                SelectedBagIssue = null;
                BagDropLabelId = null;
                IsResetVisible = false;
                CustomerABN = string.Empty;
                CustomerType = "Consumer";
                GSTAmount = 0;
                _GSTApplicable = true;
                Postcodetxt = string.Empty;
                MaximumValueOverriden = false;
                SchemeEntrytxt2 = string.Empty;
                qrCodeCharity = string.Empty;
                BagIssueComment = string.Empty;
                StatDec = false;
                SelectedCustomer = null;
                SchemeEntrytxt2 = string.Empty;
                CharityName = string.Empty;

                LabelIDNumberText = "ID Number";
                gstRegistered = false;
                gstConcession = false;

                AgreementID = string.Empty;
                AgreementType = string.Empty;
                AgreementFee = 0.0;
                AgreementFeeTotal = 0.0;
                AgreementOverrideRate = 0.0;
                AgreementOverrideTotal = 0.0;
                AgreementInPlace = false;
                ThirdParty = false;
                DiscountApplied = false;
                GSTConcession = false;
                ServiceFee = "";
                PerContainer = "";

                // The scan button is hidden only when the platform setting is "UWP".
                ShowCounterScanButton = Settings.DevicePlatform != "UWP";
                ResetMemberNonMember();
                PayVisible = false;
                PhotoIDVisible = false;
                MaterialTypesVisible = true;
                PrintButtonEnabled = false;
                SchemeEntryEnabled = true;

                Settings.LastActiveTime = DateTime.Now.ToUniversalTime();
                selectedBagDropIssues = new List<string>();

                // TotalRefund is set only after a 100 ms pause.
                await Task.Delay(TimeSpan.FromMilliseconds(100));
                // The three known caller labels show "Total refund $0.00". Any other argument is
                // shown as the total text as it stands, so a manual reset from the popup shows
                // $0.00.
                switch (totalRefundText)
                {
                    case "BayPressedAsync":
                    case "UpdateMaterialTypeEnabled":
                    case "Manual Transaction Reset":
                        TotalRefund = "Total refund $0.00";
                        break;
                    default:
                        TotalRefund = totalRefundText;
                        break;
                }
            }
        }
        catch (Exception e)
        {
            ServiceLocator.Logger.Error(e, "ResetTransaction");
            throw;
        }
    }

    /// <summary>
    /// Applies the default payment choice for a new transaction. Both drop-off modes always use
    /// EFT. Otherwise the setting picks Cash, EFT or Other Payment, and any other value leaves the
    /// current selection as it is.
    /// </summary>
    private void SetDefaultPaymentMethod()
    {
        try
        {
            if (CounterBagDropMode == CounterMode.DropOffRefund || CounterBagDropMode == CounterMode.DropOff)
            {
                this.ProcessEFTButtonSelected();
                return;
            }
            switch (Settings.DefaultPaymentMethod)
            {
                case "Cash":
                    this.ProcessCashButtonSelected();
                    break;
                case "EFT":
                    this.ProcessEFTButtonSelected();
                    break;
                case "Other Payment":
                    this.ProcessOtherPaymentButtonSelected();
                    break;
            }
        }
        catch (Exception e)
        {
            ServiceLocator.Logger.Error(e, "SetDefaultPaymentMethod");
            throw;
        }
    }

}
