/*
 * Handles the counter screen's reactions to messaging events, popup closure, photo ID validation
 * and button commands, passing each to shared state and other methods of CounterViewModel.
 * Mode-change handlers refresh statuses and start a bin fetch only when CounterBagDropMode holds
 * their own mode; bin event handlers re-evaluate material type enablement for the currently
 * selected bay with a fixed reason string. The photo ID popup's close handler sets the
 * verification type and decides which declaration checkboxes show. CheckPhotoId then validates
 * those fields in a fixed order before resolving the type ID. The many small Setup methods bind
 * command buttons to handlers with fixed bay or group numbers.
 */
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using AsyncAwaitBestPractices.MVVM;
using BELVADOR.App.UI.Services;
using BELVADOR.Enum;
using BELVADOR.Models;
using BELVADOR.Services;
using BELVADOR.Setting;
using BELVADOR.Views.Popups;
using MessagingService = BELVADOR.App.UI.Services.MessagingService;

namespace BELVADOR.ViewModels;

public partial class CounterViewModel : BaseViewModel
{
    #region Constructor
    /// <summary>
    /// Acts only when the current mode is ApplicableCategory, so the same message arriving while
    /// another mode is active does nothing here. The bin fetch is started but not awaited, so the
    /// handler returns without waiting for it.
    /// </summary>
    private async void CounterBagDropMode_Changed(string sender, string arg)
    {
        if (CounterBagDropMode == CounterMode.ApplicableCategory)
        {
            UpdateStatuses("message");
            _ = SyncOCSService.GetBinsAsync();
        }
    }

    /// <summary>
    /// Same pattern as the handler above, but it reacts only in OnlyShipper mode.
    /// </summary>
    private async void CounterBagDropMode_Shipper(string sender, string arg)
    {
        if (CounterBagDropMode == CounterMode.OnlyShipper)
        {
            UpdateStatuses("message");
            _ = SyncOCSService.GetBinsAsync();
        }
    }

    /// <summary>
    /// Same pattern again, but it reacts only when the mode is Both.
    /// </summary>
    private async void CounterBagDropMode_Both(string sender, string arg)
    {
        if (CounterBagDropMode == CounterMode.Both)
        {
            UpdateStatuses("message");
            _ = SyncOCSService.GetBinsAsync();
        }
    }

    /// <summary>
    /// Each bin event handler re-runs UpdateMaterialTypeEnabled for the bay held in _selectedBay,
    /// each passing its own fixed reason string.
    /// </summary>
    private async void HandleEditbinMessageEvent(string sender, string arg)
    {
        // The edit-bin message passes "ActivateBin"; the "EditBin" reason is sent by the
        // record-disorder handler below.
        UpdateMaterialTypeEnabled(_selectedBay, "ActivateBin");
    }

    private async void HandleReplacebinMessageEvent(string sender, string arg)
    {
        UpdateMaterialTypeEnabled(_selectedBay, "ReplaceBin");
    }

    private async void HandlerecordDisorderMessageEvent(string sender, string arg)
    {
        UpdateMaterialTypeEnabled(_selectedBay, "EditBin");
    }

    private async void HandleBinSynced(string sender, string arg)
    {
        UpdateMaterialTypeEnabled(_selectedBay, "BinSynced");
    }

    /// <summary>
    /// Network sync messages map onto two status keys: "SyncCompleted" here and "SyncInProgress" in
    /// the next handler.
    /// </summary>
    private async void NetworkStatus_Completed_Message(string sender, string arg)
    {
        UpdateStatuses("SyncCompleted");
    }

    private async void NetworkStatus_Inprogress_Message(string sender, string arg)
    {
        UpdateStatuses("SyncInProgress");
    }

    private async void CounterService_SyncStatus_Message(string sender, string arg)
    {
        UpdateSyncStatus("message");
    }

    /// <summary>
    /// Rebuilds the participant list from scratch once return point loading reports completion.
    /// </summary>
    private async void ContainerReturnPoints_StatusComplete_Message(string sender, string arg)
    {
        Participants = GetContainerReturnPoints();
    }
    #endregion

    #region Popup Events

    /// <summary>
    /// Runs when the photo ID type selection popup closes. It copies the chosen type into the view
    /// model and sets which agreement or declaration inputs are visible. Those visibility flags
    /// later decide which checks CheckPhotoId applies.
    /// </summary>
    protected void PSelectionPopup_Disappearing(object sender, EventArgs e)
    {
        try
        {
            ((SmallListSelectionPopupView)sender).Disappearing -= PSelectionPopup_Disappearing;
            SmallListSelectionPopupViewModel vm = (SmallListSelectionPopupViewModel)((SmallListSelectionPopupView)sender).BindingContext;
            // If the popup was dismissed without a choice, every verification field keeps its
            // previous value.
            if (vm.SelectedSmallSelectionListItem != null)
            {
                this.VerificationTypeName = vm.SelectedSmallSelectionListItem.Name;

                List<Models.Sqlite.PhotoIdType> photoIds =
                    App.App.Database.GetPhotoIdType();
                string selectedPhotoId = string.Empty;
                // Takes the ID of the first type whose name matches exactly. If no name matches,
                // VerificationTypeId keeps its old value.
                foreach (Models.Sqlite.PhotoIdType photoId in photoIds)
                {
                    if (photoId.Name == this.VerificationTypeName)
                    {
                        this.VerificationTypeId = photoId.PhotoId;
                        break;
                    }
                }

                // Resets to the personal-ID layout before the commercial check below can override
                // it.
                this.IsVisibleCommercialAgreement = false;
                // The declaration shows when the transaction's container total reaches the
                // threshold; for example, a total of 12 with a threshold of 10 makes it visible.
                this.IsVisibleStatDec = (this.GetQuantityTotal() >= Settings.CustomerNumberOfContainersThreshold);
                this.LabelIDNumberText = "ID Number";

                // The names are compared in lower case, so different capitalisation still matches.
                // Both commercial names are then normalised to the single "Pre-Existing Commercial
                // Agreement" label.
                if (selectedPhotoId == "PIDT008" || VerificationTypeName.ToLower() == "ABN(Commercial Bulk Only)".ToLower()
                    || VerificationTypeName.ToLower() == "Pre-Existing Commercial Agreement".ToLower())
                {
                    this.VerificationTypeName = "Pre-Existing Commercial Agreement";
                    this.IsVisibleCommercialAgreement = true;
                    this.IsVisibleStatDec = false;
                    this.LabelIDNumberText = "Bulk Agreement Number";
                }

            }

        }
        catch (Exception exception)
        {
            ServiceLocator.Logger.Error(exception, "method failed");
            // The exception is logged and then rethrown, so the caller still sees the failure.
            throw;
        }
        finally
        {
            // Runs even when an exception occurs, so the ShowingPopup flag is cleared however the
            // handler exits.
            Settings.ShowingPopup = false;
        }
        
    }

    /// <summary>
    /// Validates the photo ID fields in a fixed order and stops at the first failure. It puts that
    /// failure's text in ErrorMessage and returns false. Only when every check passes does it
    /// resolve VerificationTypeId and return true.
    /// </summary>
    public bool CheckPhotoId()
    {
        try
        {
            // A single space, not an empty string, marks the state with no error.
            this.ErrorMessage = " ";

            if (string.IsNullOrEmpty(VerificationName))
            {
                this.ErrorMessage = "Name must be entered";
                return false;
            }

            // The placeholder "Select Photo Id Type" counts as no selection.
            if (string.IsNullOrEmpty(VerificationTypeName) || VerificationTypeName == "Select Photo Id Type")
            {
                this.ErrorMessage = "An ID Type must be Selected";
                return false;
            }

            if (string.IsNullOrEmpty(VerificationId))
            {
                this.ErrorMessage = "An ID number must be entered";
                return false;
            }

            // Up to 50 characters passes; a 51-character ID fails here.
            if (VerificationId.Length > 50)
            {
                this.ErrorMessage = "Photo ID numnber cannot be greater than 50 characters long";
                return false;
            }

            // The declaration is required only when the popup handler made it visible, so
            // commercial agreements skip this check.
            if (IsVisibleStatDec && !StatDec)
            {
                this.ErrorMessage = "Signed Refund Declaration should be Checked";
                return false;
            }

            if (IsVisibleCommercialAgreement && !CommercialAgreement)
            {
                this.ErrorMessage = "Commercial Agreement must be in place";
                return false;
            }

            // The photo-taken checkbox is enforced only when chkIDrequired is set.
            if (chkIDrequired && !StatDec1)
            {
                this.ErrorMessage = "Photo/Photocopy of ID taken is not Checked";
                return false;
            }

            List<Models.Sqlite.PhotoIdType> photoids =
                App.App.Database.GetPhotoIdType();
            // Re-resolves the type ID from the name, because the name may have changed since the
            // popup last set it.
            foreach (Models.Sqlite.PhotoIdType photoId in photoids)
            {
                if (photoId.Name == VerificationTypeName)
                {
                    this.VerificationTypeId = photoId.PhotoId;
                    break;
                }
            }

            return true;

        }
        catch (Exception exception)
        {
            ServiceLocator.Logger.Error(exception, "method failed");
            throw;
        }

    }

    
    
    #endregion


    public void ClosePressed()
    {
    }

    private void PhotoId_Disappearing(object sender, EventArgs e)
    {
    }



    /// <summary>
    /// Re-applies the row colour for the currently selected material index.
    /// </summary>
    public void SetRowColorIfMaterialTypesVisible()
    {
        SetRowColor(SelectedMaterialIndex);
    }



    #region Command Button Event Handlers

    /// <summary>
    /// The Setup methods adapt each command to its handler with fixed arguments. The async void
    /// ones await their handler, while the others start it and return.
    /// </summary>
    private async void Setup() => await CRPAsync();

    private void BagIssueSetup()
    {
        _ = BagIssueAsync();
    }

    private void ProcessCashButtonSelectedSetup() => ProcessCashButtonSelected();

    private void ProcessEFTButtonSelectedSetup() => ProcessEFTButtonSelected();

    private void ProcessDonationButtonSelectedSetup() => ProcessDonationButtonSelected();

    /// <summary>
    /// Group buttons 1 to 3 pass their group number.
    /// </summary>
    private void ProcessGroupButtonSelected1Setup() => ProcessGroupButtonSelected(1);

    private void ProcessGroupButtonSelected2Setup() => ProcessGroupButtonSelected(2);

    private void ProcessGroupButtonSelected3Setup() => ProcessGroupButtonSelected(3);

    private void ProcessMemberButtonSelectedSetup() => ProcessMemberButtonSelected();

    private void ProcessNonMemberButtonSelectedSetup() => ProcessNonMemberButtonSelected();

    private void SchemeIdSetup() => SchemeId();

    private void ProcessOtherPaymentButtonSelectedSetup() => ProcessOtherPaymentButtonSelected();

    private async void CSButtonSelectedSetup() => await ProductSearchAsync();

    /// <summary>
    /// Bays 1 to 12 call BayPressedAsync with both flags true. The call is not awaited because
    /// these wrappers are not async.
    /// </summary>
    private void BayPressed1Setup() => BayPressedAsync(1, true, true);

    private void BayPressed2Setup() => BayPressedAsync(2, true, true);

    private void BayPressed3Setup() => BayPressedAsync(3, true, true);

    private void BayPressed4Setup() => BayPressedAsync(4, true, true);

    private void BayPressed5Setup() => BayPressedAsync(5, true, true);

    private void BayPressed6Setup() => BayPressedAsync(6, true, true);

    private void BayPressed7Setup() => BayPressedAsync(7, true, true);

    private void BayPressed8Setup() => BayPressedAsync(8, true, true);

    private void BayPressed9Setup() => BayPressedAsync(9, true, true);

    private void BayPressed10Setup() => BayPressedAsync(10, true, true);

    private void BayPressed11Setup() => BayPressedAsync(11, true, true);

    private void BayPressed12Setup() => BayPressedAsync(12, true, true);

    /// <summary>
    /// Bays 1 to 15 have separate setup and command handlers. The setup handler passes its bay
    /// number to SetupPressedAsync, and the command handler passes it to BayCommandPressedAsync.
    /// </summary>
    private async void BayCommandPressed1Setup() => await SetupPressedAsync(1);

    private async void BayCommandPressed2Setup() => await SetupPressedAsync(2);

    private async void BayCommandPressed3Setup() => await SetupPressedAsync(3);

    private async void BayCommandPressed4Setup() => await SetupPressedAsync(4);

    private async void BayCommandPressed5Setup() => await SetupPressedAsync(5);

    private async void BayCommandPressed6Setup() => await SetupPressedAsync(6);

    private async void BayCommandPressed7Setup() => await SetupPressedAsync(7);

    private async void BayCommandPressed8Setup() => await SetupPressedAsync(8);

    private async void BayCommandPressed9Setup() => await SetupPressedAsync(9);

    private async void BayCommandPressed10Setup() => await SetupPressedAsync(10);

    private async void BayCommandPressed11Setup() => await SetupPressedAsync(11);

    private async void BayCommandPressed12Setup() => await SetupPressedAsync(12);

    private async void BayCommandPressed13Setup() => await SetupPressedAsync(13);

    private async void BayCommandPressed14Setup() => await SetupPressedAsync(14);

    private async void BayCommandPressed15Setup() => await SetupPressedAsync(15);

    private async void BayCommand1Setup() => await BayCommandPressedAsync(1);

    private async void BayCommand2Setup() => await BayCommandPressedAsync(2);

    private async void BayCommand3Setup() => await BayCommandPressedAsync(3);

    private async void BayCommand4Setup() => await BayCommandPressedAsync(4);

    private async void BayCommand5Setup() => await BayCommandPressedAsync(5);

    private async void BayCommand6Setup() => await BayCommandPressedAsync(6);

    private async void BayCommand7Setup() => await BayCommandPressedAsync(7);

    private async void BayCommand8Setup() => await BayCommandPressedAsync(8);

    private async void BayCommand9Setup() => await BayCommandPressedAsync(9);

    private async void BayCommand10Setup() => await BayCommandPressedAsync(10);

    private async void BayCommand11Setup() => await BayCommandPressedAsync(11);

    private async void BayCommand12Setup() => await BayCommandPressedAsync(12);

    private async void BayCommand13Setup() => await BayCommandPressedAsync(13);

    private async void BayCommand14Setup() => await BayCommandPressedAsync(14);

    private async void BayCommand15Setup() => await BayCommandPressedAsync(15);

    private async void ResetTransactionCommandSetup() => await ResetTranaction();

    private async void ReprintButtonPressedCommandSetup() => await Reprint();
    private void HideCounterViewCommandSetup() => Hide();

    private void DoneSetup() => Done();

    /// <summary>
    /// These status commands pass true to their status methods, unlike any other callers those
    /// methods may have.
    /// </summary>
    private async void GetPrinterStatusSetup() => await GetPrinterStatusAsync(true);

    private async void GetTransactionUploadStatusSetup() =>
       await GetTransactionUploadStatusAsync(true);

    private void GetCoordinationStatusSetup() => GetCoordinationStatus(true);

    private async void SearchmemberPressedCommandSetup() =>
       await MemberSearchAsync("SearchmemberPressedCommand");

    private async void SearchCharityPressedCommandSetup() => await CharitySearchAsync();

    private void IDTypeCommandPressedAsetup() => IDTypeCommandPressedAsync();

    private void CloseSetup() => ClosePressed();

    #endregion

    /// <summary>
    /// Uploads all pending transactions first and only then refreshes the sync status, so the
    /// status reflects the finished upload. It then waits one second before notifying the counter
    /// view.
    /// </summary>
    private async Task syncTransactionsAsync()
    {
        await SyncTransactionService.SyncAllPendingTransactions();
        UpdateSyncStatus("message");
        await Task.Delay(1000); 
        
        
        // Sends a message on the "CounterView" channel with an empty payload.
        MessagingService.Instance.Send("CounterView", "CounterView", "");
    }
}
