/*
 * Runs the counter screen's refund flow. Print validates the service fee, agreement, postcode,
 * charity and member entries for the current CounterBagDropMode and, if they pass, starts
 * PrintReceiptAsync. ProcessComplete submits the transaction through RefundTransactionService, and
 * Done records a last-transaction summary and resets the screen. A check that needs operator input
 * opens a popup and returns. That popup's Disappearing handler detaches itself, copies the answer
 * back and calls Print again, so Print starts from the top on each pass. Member, charity and
 * container searches use the same popup-and-handler pattern and share Settings.ShowingPopup,
 * ScreenEnabled and Settings.LastActiveTime.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Networking;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading.Tasks;
using AsyncAwaitBestPractices.MVVM;
using AsyncAwaitBestPractices;
using BELVADOR.DTO;
using BELVADOR.Enum;
using BELVADOR.Model.Models;
using BELVADOR.Models.APIPayload;
using BELVADOR.Services;
using BELVADOR.Setting;
using CommunityToolkit.Mvvm.Input;

namespace BELVADOR.ViewModels
{
    public partial class CounterViewModel : BaseViewModel
    {
        /// <summary>
        /// Executes the print operation when the print button is clicked, performing validation and transaction
        /// processing.
        /// </summary>
        /// <remarks>This method is typically invoked in response to a user action, such as clicking a
        /// print button in the user interface. It updates the application's last active time and validates the
        /// service fee, agreement, postcode, charity and member entries before printing the receipt. If validation
        /// fails, a popup is displayed to prompt the user for the required information.</remarks>
        public async void Print()
        {
            // Any exception is logged after the button text is reset, and the payment buttons are
            // enabled again; nothing awaits this async void method, so a rethrow would end the app.
            try
            {
                // The UTC activity stamp is set before any check, so a pass that stops at
                // validation still counts as activity.
                Settings.LastActiveTime = DateTime.Now.ToUniversalTime();
                // Set for the whole pass. The error branches below clear it again after their
                // popup has been shown.
                printingNow = true;

                ServiceLocator.Logger.Information("Print method called");
                // Payment buttons stay disabled while validation runs. Each branch that stops
                // calls Enablepaymentsbtn before awaiting its popup, so the operator can retry
                // once the popup is dismissed.
                Disbalepaymentsbtn();

                // Service-fee checks apply only to ClickCollect with an agreement whose type is
                // "TOTAL". CalculatePOSServiceFee runs first so that AgreementFee and ServiceFee
                // reflect the current lines before they are compared.
                if ((CounterBagDropMode == CounterMode.ClickCollect) && (AgreementID != string.Empty) && (AgreementType == "TOTAL"))
                {
                    CalculatePOSServiceFee();
                    // The comparison is strictly greater than. A fee of 6.00 against a refund
                    // total of 5.00 stops here, while a fee of exactly 5.00 passes.
                    if (AgreementFee > GetRefundTotal())
                    {
                        Settings.ShowingPopup = true;
                        var popup = new Views.Popups.ConfirmationPopupView("Counter Entry Error", "The service fee cannot be higher than refund total!", "", "OK");
                        Enablepaymentsbtn();
                        await ServiceLocator.PopupService.Display(popup);
                        printingNow = false;
                        Settings.ShowingPopup = false;
                        return;
                    }
                    if (ServiceFee == string.Empty)
                    {
                        Settings.ShowingPopup = true;
                        var popup = new Views.Popups.ConfirmationPopupView("Counter Entry Error", "The service fee cannot be blank", "", "OK");
                        Enablepaymentsbtn();
                        await ServiceLocator.PopupService.Display(popup);
                        printingNow = false;
                        Settings.ShowingPopup = false;
                        return;
                    }
                }

                // A ClickCollect transaction without an agreement must be confirmed once.
                // Page_DisappearingCollect sets NoAgreementOverridden and calls Print again, and
                // this block is then skipped.
                if ((CounterBagDropMode == CounterMode.ClickCollect) && (AgreementID == string.Empty) && (!NoAgreementOverridden))
                {
                    Settings.ShowingPopup = true;
                    // The wording for a collect transaction comes from the vocabulary for
                    // Settings.POSStateAbbrev, so the prompt matches the scheme's terms.
                    var schemeVoc = App.UI.Services.VocabularyServiceFactory.GetInstance().GetVocabularyForState(Settings.POSStateAbbrev);
                    var popup = new Views.Popups.YesNoPopupView($"You are about to submit a {schemeVoc.Collect} transaction with no Agreement ID.", "A service fee cannot be charged for this transaction.", "Press OK to continue or Cancel to go back", "OK", "Cancel");
                    // Subscribed before Display so the close is caught. The handler removes
                    // itself, so later closes of other popups do not re-run Print.
                    popup.Disappearing += new EventHandler(Page_DisappearingCollect);
                    Enablepaymentsbtn();
                    await ServiceLocator.PopupService.Display(popup);
                    printingNow = false;
                    Settings.ShowingPopup = false;
                    return;
                }


                // The override is used up here, after the agreement prompt has been passed, so the
                // next transaction asks again.
                NoAgreementOverridden = false;


                // PostcodeValid starts true and the postcode is checked only when no scheme entry
                // exists. With a member or agreement entered, an invalid postcode never stops the
                // print.
                PostcodeValid = true;
                if (string.IsNullOrEmpty(SchemeEntrytxt))
                {
                    CheckPostcode(Postcodetxt);
                }

                // An empty charity entry is turned into null so the checks below need only a null
                // test. A charity entry also lets an invalid postcode through.
                if (SchemeEntrytxt2 == string.Empty) { SchemeEntrytxt2 = null; }
                if ((PostcodeValid == false) && (SchemeEntrytxt2 == null))

                {
                    // Postcode_Disappearing copies the entered postcode and the not-provided
                    // choice back and calls Print again.
                    var popup = new Views.Popups.PostcodePopupView("Invalid postcode entered", "Enter a valid postcode or check not provided", "OK");
                    popup.Disappearing += new EventHandler(Postcode_Disappearing);
                    Enablepaymentsbtn();
                    await ServiceLocator.PopupService.Display(popup);
                    return;
                }


                // Validate the Charity Entry                                       
                if (SchemeEntrytxt2 != null)
                {
                    // Charity ids are looked up with the Settings.MemberStartingChar prefix. An
                    // entry of 1234 typed without it becomes the prefix followed by 1234.
                    if (!SchemeEntrytxt2.StartsWith(Settings.MemberStartingChar))
                    {
                        SchemeEntrytxt2 = Settings.MemberStartingChar + SchemeEntrytxt2;
                    }
                    // The local database is tried first. On a miss,
                    // SyncReferenceDataService.CheckCustomer is asked, and only when it returns
                    // true is the database read again.
                    var customer2 = App.App.Database.GetCustomer(SchemeEntrytxt2);
                    if ((customer2 == null) && (SyncReferenceDataService.CheckCustomer(SchemeEntrytxt2)))
                    {
                        customer2 = App.App.Database.GetCustomer(SchemeEntrytxt2);
                    }
                    if (customer2 == null)
                    {
                        var popup = new Views.Popups.ConfirmationPopupView("Counter Entry Error", $"A valid {Settings.MemberIdText} must be entered", "", "OK");
                        Enablepaymentsbtn();
                        await ServiceLocator.PopupService.Display(popup);
                        printingNow = false;
                        return;
                    }
                }


                // Statuses move to "Print" only after the entry checks have passed.
                UpdateStatuses("Print");

                // A new GUID is formatted as 32 upper-case hex digits with the hyphens removed.
                // Each pass through here, including a re-entry from a popup handler, gets a fresh
                // invoice id.
                InvoiceId = Guid.NewGuid().ToString().Replace("-", "").ToUpper();

                // Refund method validation for Belrovia and Counter
                if ((CounterBagDropMode == CounterMode.Belrovia) || (CounterBagDropMode == CounterMode.ClickCollect))
                {
                    // Belrovia and Counter refunds must be EFT or donation. Anything else,
                    // including cash or other, is forced to EFT.
                    if ((!EFTRefundSelected) && (!DonationRefundSelected))
                    {
                        DonationRefundSelected = false;
                        CashRefundSelected = false;
                        EFTRefundSelected = true;
                        OtherPaymentSelected = false;
                    }
                }


                // EFT refunds with a bag label need a valid scheme id. CheckSchemeId is expected
                // to update SchemeValid for the entry and saved agreement. Entries shorter than 8
                // characters are also rejected, so a valid 7-character entry still stops here.
                if ((EFTRefundSelected) && (!NoBagLabel))
                {
                    CheckSchemeId(SchemeEntrytxt, AgreementIdSaved, true, true);
                    if ((string.IsNullOrEmpty(SchemeEntrytxt)) || (SchemeValid == false) || (SchemeEntrytxt.Length < 8))
                    {
                        var popup = new Views.Popups.ConfirmationPopupView("Counter Entry Error", $"A valid {Settings.MemberIdText} must be entered", "", "OK");
                        Enablepaymentsbtn();
                        await ServiceLocator.PopupService.Display(popup);
                        printingNow = false;
                        return;
                    }
                }
                // Every mode ends the same way: it enables the rows, clears MaximumValueOverriden
                // and starts PrintReceiptAsync without awaiting it, so Print returns while the
                // receipt is still being produced.
                switch (CounterBagDropMode)
                {
                    // Normal CounterBagDropMode mode
                    case CounterMode.Normal:
                        SetRowEnabled();


                        // MaximumValueOverriden is set by Page_DisappearingMaximumValueTransaction
                        // before it re-runs Print. Clearing it here limits the override to this
                        // one receipt.
                        MaximumValueOverriden = false;
                        PrintReceiptAsync();

                        break;

                    // Belrovia CounterBagDropMode mode
                    case CounterMode.Belrovia:
                        // With no bag label, the configured Settings.NoBagLabelSchemeId replaces
                        // the entry, so the empty-id check below passes.
                        if (NoBagLabel) { SchemeEntrytxt = Settings.NoBagLabelSchemeId; }
                        // Reaching this point with an empty ID clears the member display and
                        // stops with the same message as the member check above.
                        if (String.IsNullOrEmpty(SchemeEntrytxt))
                        {
                            SchemeValid = false;
                            CustomerName = "";
                            var popup = new Views.Popups.ConfirmationPopupView("Counter Entry Error", $"A valid {Settings.MemberIdText} must be entered", "", "OK");
                            Enablepaymentsbtn();
                            await ServiceLocator.PopupService.Display(popup);
                            printingNow = false;
                            return;
                        }

                        SetRowEnabled();


                        MaximumValueOverriden = false;
                        PrintReceiptAsync();

                        break;

                    // Counter CounterBagDropMode mode
                    case CounterMode.ClickCollect:
                        // ClickCollect needs an entry even for donation refunds, because the
                        // scheme check above runs only for EFT.
                        if (String.IsNullOrEmpty(SchemeEntrytxt))
                        {
                            SchemeValid = false;
                            CustomerName = "";
                            var popup = new Views.Popups.ConfirmationPopupView("Counter Entry Error", $"A valid {Settings.MemberIdText} must be entered", "", "OK");
                            Enablepaymentsbtn();
                            await ServiceLocator.PopupService.Display(popup);
                            printingNow = false;
                            return;
                        }


                        SetRowEnabled();


                        MaximumValueOverriden = false;
                        PrintReceiptAsync();

                        break;
                }
            }
            catch (Exception ex)
            {
                // The print button text is restored and printingNow is cleared, so the operator
                // can start another attempt after an unexpected error.
                PrintButtonText = "Confirm & pay";
                ServiceLocator.Logger.Error(ex, "Print");
                Enablepaymentsbtn();
                printingNow = false;
            }
        }
        /// <summary>
        /// Handles the close of the no-agreement prompt. If No was pressed, nothing changes and the
        /// transaction stays open for editing. Otherwise it sets NoAgreementOverridden and clears
        /// printingNow and refundingNow so that the Print call it makes starts clean and skips the
        /// prompt.
        /// </summary>
        private void Page_DisappearingCollect(object sender, EventArgs e)
        {
            try
            {
                Settings.LastActiveTime = DateTime.Now.ToUniversalTime();
                // The result is read from the popup's binding context, which must be a
                // YesNoPopupViewModel or the cast throws into the catch below.
                var vm = (YesNoPopupViewModel)((Views.Popups.YesNoPopupView)sender).BindingContext;

                ((Views.Popups.YesNoPopupView)sender).Disappearing -= Page_DisappearingCollect;

                // Cancelling leaves printingNow as Print already set it, which is false after the
                // prompt was shown.
                if (vm.NoPressed) { return; }

                NoAgreementOverridden = true;

                printingNow = false;
                refundingNow = false;

                Print();
            }
            catch (Exception ex)
            {
                ServiceLocator.Logger.Error(ex, "Page_Disappearing2");
                throw;
            }
        }
        /// <summary>
        /// Returns whether the ID panel should be visibile and sets the correct prompts as
        /// Counter Mode:
        /// Normal - Container anount or refund total threshold is reacaed
        /// Belrovia - NA because all containers in a service bagdrop are bottles
        /// Counter - Never displayed
        /// 
        /// There is no checking for Double Refund here
        /// </summary>
        /// <returns></returns>
        public bool ShowPhotoIdPanel()
        {
            // Only Normal mode can show the panel. Belrovia and ClickCollect, and any other mode,
            // always return false.
            DateTime timenow = DateTime.Now;
            Settings.LastActiveTime = timenow.ToUniversalTime();


            switch (CounterBagDropMode)
            {
                case CounterMode.Normal:

                    // Either threshold opens the panel, but only the container count needs the
                    // declaration and ID. With thresholds of 100 and 1500, a refund of 120 with
                    // 200 containers shows the panel with both flags false, while 1500 containers
                    // sets both to true.
                    if ((GetRefundTotal() >= StaticSettingsFactory.GetInstance().Settings.CustomerIdThreshold) || (GetQuantityTotal() >= StaticSettingsFactory.GetInstance().Settings.CustomerNumberOfContainersThreshold))
                    {
                        // Both flags are written only when the panel is shown. On a false result
                        // they keep whatever values they held before.
                        IsVisibleStatDec = GetQuantityTotal() >= StaticSettingsFactory.GetInstance().Settings.CustomerNumberOfContainersThreshold;
                        chkIDrequired = GetQuantityTotal() >= StaticSettingsFactory.GetInstance().Settings.CustomerNumberOfContainersThreshold;
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                case CounterMode.Belrovia:
                    // Not applicable for a bag drop transaction                    
                    return false;
                case CounterMode.ClickCollect:
                    return false;
                default:
                    return false;
            }
        }
        /// <summary>
        /// Handles the close of the maximum-value prompt. It works like Page_DisappearingCollect,
        /// but its override is MaximumValueOverriden, which Print clears again once a receipt is
        /// started.
        /// </summary>
        private void Page_DisappearingMaximumValueTransaction(object sender, EventArgs e)
        {
            try
            {
                Settings.LastActiveTime = DateTime.Now.ToUniversalTime();

                var vm = (YesNoPopupViewModel)((Views.Popups.YesNoPopupView)sender).BindingContext;

                ((Views.Popups.YesNoPopupView)sender).Disappearing -= Page_DisappearingMaximumValueTransaction;
                // A cancel is logged and returns without touching the override or the in-progress
                // flags.
                if (vm.NoPressed) { ServiceLocator.Logger.Information("MaximumValueTransaction cancelled"); return; }

                MaximumValueOverriden = true;

                printingNow = false;
                refundingNow = false;

                Print();
            }
            catch (Exception ex)
            {
                ServiceLocator.Logger.Error(ex, "Page_Disappearing2");
                throw;
            }
        }

        /// <summary>
        /// Handles the close of the invalid-postcode popup. There is no cancel test: whatever the
        /// popup holds is copied back, and Print always runs again.
        /// </summary>
        private void Postcode_Disappearing(object sender, EventArgs e)
        {
            try
            {
                //This is the popupview(sender).BindingContext
                var vm = (PostcodePopupViewModel)((Views.Popups.PostcodePopupView)sender).BindingContext;

                ((Views.Popups.PostcodePopupView)sender).Disappearing -= Postcode_Disappearing;
                // The postcode and the not-provided flag are copied before Print, because Print
                // reads Postcodetxt for its postcode check.
                Postcodetxt = vm.Postcodetxt;
                NoPostcode = vm.NoPostcode;
                Print();



            }
            catch (Exception ex)
            {
                ServiceLocator.Logger.Error(ex, "Postcode_Disappearing method failed");
                throw;
            }
        }



        /// <summary>
        /// Opens the member search popup for the current scheme entry, syncing customers first when online.
        /// </summary>
        /// <param name="pos">Not used.</param>
        /// <returns>A task that represents the asynchronous member search.</returns>
        async public Task MemberSearchAsync(string pos)
        {
            try
            {
                Settings.LastActiveTime = DateTime.Now.ToUniversalTime();

                // The search button also acts as a clear button. When its text is anything other
                // than "Member search", a press restores the label, re-enables the entry and
                // empties it without searching.
                if (SearchText != "Member search")
                {
                    SearchText = "Member search";
                    SchemeEntryEnabled = true;
                    SchemeEntrytxt = string.Empty;
                    return;
                }

                // Entries longer than 50 characters that start with "S" are left as they are, and
                // no search popup opens.
                if (SchemeEntrytxt.Length > 50 && SchemeEntrytxt.StartsWith("S"))
                {
                    return;
                }

                // Entries of 3 or more trimmed characters go through CheckForNickName first. If it
                // changes the text, the new value is stored and the method returns, so a second
                // press searches with the rewritten entry.
                if (SchemeEntrytxt.Trim().Length >= 3)
                {
                    string schemeEntry = SchemeEntrytxt;
                    string safeSchemeEntry = CheckForNickName(schemeEntry);
                    if (schemeEntry != safeSchemeEntry)
                    {
                        SchemeEntrytxt = safeSchemeEntry;
                        return;
                    }
                }

                ScreenEnabled = false;
                KeyboardIsVisible = true;

                // Customers are synced only when the device has internet access and offline
                // simulation is off. Otherwise the popup works with the data already held.
                if (Connectivity.NetworkAccess == NetworkAccess.Internet && !Settings.SimulateOffline)
                {
                    SyncReferenceDataService.SyncData(Enum.SyncTable.Customers);
                }

                // The popup is opened in Member mode with the current entry as its starting text.
                // Member_Disappearing applies whatever the operator picks.
                var popup = new Views.Popups.MemberSelectionPopupView(Enum.MemberSearchMode.Member, CounterBagDropMode, SchemeEntrytxt);
                popup.Disappearing += Member_Disappearing;

                Settings.ShowingPopup = true;
                await ServiceLocator.PopupService.Display(popup);
            }
            catch (Exception ex)
            {
                ServiceLocator.Logger.Error(ex, "memberSearchAsync");
                throw;
            }
            finally
            {
                // ScreenEnabled is restored whether Display returned or threw. Member_Disappearing
                // also restores it when the popup closes.
                ScreenEnabled = true;
            }
        }

        /// <summary>
        /// Opens the same selection popup in Charity mode, seeded with SchemeEntrytxt2. It does no
        /// customer sync, and Charity_Disappearing applies the choice.
        /// </summary>
        async public Task CharitySearchAsync()
        {
            try
            {
                Settings.LastActiveTime = DateTime.Now.ToUniversalTime();
                ScreenEnabled = false;
                Settings.ShowingPopup = true;

                var popup = new Views.Popups.MemberSelectionPopupView(Enum.MemberSearchMode.Charity, CounterBagDropMode, SchemeEntrytxt2);
                popup.Disappearing += Charity_Disappearing;
                await ServiceLocator.PopupService.Display(popup);
            }
            catch (Exception ex)
            {
                ServiceLocator.Logger.Error(ex, "CharitySearchAsync");
                throw;
            }
            finally
            {
                ScreenEnabled = true;
            }
        }
        /// <summary>
        /// Applies the member chosen in the search popup. Outside ClickCollect, the scheme entry
        /// becomes the member id. In ClickCollect it depends on the member's service agreements:
        /// none gives the member id, one gives that agreement number, and several open an agreement
        /// picker. No selection clears the entry, name, postcode and masked mobile.
        /// </summary>
        async private void Member_Disappearing(object sender, EventArgs e)
        {
            try
            {
                Settings.LastActiveTime = DateTime.Now.ToUniversalTime();
                // The popup flags and keyboard are reset before the result is read, so the screen
                // is usable again even if reading it fails.
                Settings.ShowingPopup = false;
                ((Views.Popups.MemberSelectionPopupView)sender).Disappearing -= Member_Disappearing;
                ScreenEnabled = true;
                KeyboardIsVisible = false;
                var vmUsed = (MemberSelectionPopupViewModel)((Views.Popups.MemberSelectionPopupView)sender).BindingContext;

                if (vmUsed == null) { ServiceLocator.Logger.Information("Member_Disappearing - vm1 is null"); }
                if (vmUsed.SelectedCustomer == null) { ServiceLocator.Logger.Information("Member_Disappearing - vm1.SelectedCustomer is null"); }

                if (vmUsed.SelectedCustomer != null)
                {
                    if (CounterBagDropMode != CounterMode.ClickCollect)
                    {
                        SchemeEntrytxt = vmUsed.SelectedCustomer.memberId;
                        CustomerName = vmUsed.SelectedCustomer.name;
                        maskedMobileNumber = vmUsed.SelectedCustomer.maskedMobileNumber;
                        SuburbPostCode = vmUsed.SelectedCustomer.postcode;

                    }

                    // ClickCollect fills the name and contact details but leaves SchemeEntrytxt to
                    // the agreement logic below.
                    if (CounterBagDropMode == CounterMode.ClickCollect)
                    {
                        CustomerName = vmUsed.SelectedCustomer.name;
                        maskedMobileNumber = vmUsed.SelectedCustomer.maskedMobileNumber;
                        SuburbPostCode = vmUsed.SelectedCustomer.postcode;
                        var agreements = App.App.Database.GetServiceAgreementByMemberNumber(vmUsed.SelectedCustomer.memberId);
                        if (agreements.Count == 0)
                        {
                            SchemeEntrytxt = vmUsed.SelectedCustomer.memberId;
                        }
                        else if (agreements.Count == 1)
                        {
                            // With exactly one agreement, Count - 1 is 0, so this is the only
                            // entry.
                            var entry = agreements[agreements.Count - 1];
                            SchemeEntrytxt = entry.agreementNumber;
                        }
                        else
                        {
                            // Several agreements: the list is read again for the picker, and
                            // agreement_Disappearing writes the chosen agreement number into
                            // SchemeEntrytxt.
                            Settings.ShowingPopup=true;
                            var agreementList = App.App.Database.GetServiceAgreementByMemberNumber(vmUsed.SelectedCustomer.memberId);

                            var page = new Views.Popups.AgreementSelectionPopupView(agreementList, "Select Agreement");
                            page.Disappearing += new EventHandler(agreement_Disappearing);

                            // The next popup is displayed from inside the closing popup's handler,
                            // after a 0.1-second pause.
                            await Task.Delay(TimeSpan.FromSeconds(0.1));
                            await ServiceLocator.PopupService.Display(page);

                        }
                    }
                }
                else
                {
                    SchemeEntrytxt = string.Empty;
                    CustomerName = string.Empty;
                    SuburbPostCode = string.Empty;
                    maskedMobileNumber = string.Empty;

                }



            }
            catch (Exception ex)
            {
                // Errors are logged and not rethrown, since nothing awaits this async void
                // handler.
                ServiceLocator.Logger.Error(ex, "Member_Disappearing");
            }
            finally
            {
                ScreenEnabled = true;
            }
        }

        /// <summary>
        /// Handles the close of the agreement picker. If an item was selected, SchemeEntrytxt
        /// becomes its agreement number. If nothing was selected, the entry keeps its earlier
        /// value.
        /// </summary>
        private void agreement_Disappearing(object sender, EventArgs e)
        {
            ServiceLocator.Logger.Information("agreement_Disappearing() - P0");
            Settings.ShowingPopup=false;
            Settings.LastActiveTime = DateTime.Now.ToUniversalTime();
            //This is the popupview(sender).BindingContext

            ((Views.Popups.AgreementSelectionPopupView)sender).Disappearing -= agreement_Disappearing;
            var vmUsed = (AgreementSelectionPopupViewModel)((Views.Popups.AgreementSelectionPopupView)sender).BindingContext;

            if (vmUsed.SelectedAgreementSelectionListItem != null)
            {
            ServiceLocator.Logger.Information("agreement_Disappearing() - P1 " + vmUsed.SelectedAgreementSelectionListItem.AgreementNumber);

                SchemeEntrytxt = vmUsed.SelectedAgreementSelectionListItem.AgreementNumber;
            }

        }
        /// <summary>
        /// Handles the close of the charity search. The charity id and name are cleared before the
        /// result is read, so closing without a selection removes any earlier charity.
        /// </summary>
        private void Charity_Disappearing(object sender, EventArgs e)
        {
            Settings.LastActiveTime = DateTime.Now.ToUniversalTime();
            Settings.ShowingPopup=false;
            SchemeEntrytxt2 = string.Empty;
            CharityName = string.Empty;

            ((Views.Popups.MemberSelectionPopupView)sender).Disappearing -= Charity_Disappearing;
            ScreenEnabled = true;

            var vmUsed = (MemberSelectionPopupViewModel)((Views.Popups.MemberSelectionPopupView)sender).BindingContext;

            if (vmUsed.SelectedCustomer != null)
            {
                SchemeEntrytxt2 = vmUsed.SelectedCustomer.memberId;
                CharityName = vmUsed.SelectedCustomer.name;
                // Choosing a charity switches the payment prompt to the donation message, and it
                // is visible only when showPrefferedPayment is set.
                PreferredPayment1 = "The refund will be donated to: " + CharityName;
                Preferredpayment1Visible = showPrefferedPayment;
                Preferredpayment2Visible = false;
                // Without a selected member, printing depends on CheckPostcode accepting
                // Postcodetxt. With a member selected, the print button is always enabled.
                if (!MemberSelected)
                {
                    PrintButtonEnabled = CheckPostcode(Postcodetxt);
                }
                else
                {
                    PrintButtonEnabled = true;
                }
            }
        }

        /// <summary>
        /// Opens the container search popup. Unlike the member and charity searches, ScreenEnabled
        /// is restored by ContainerSearchPopupView_Disappearing, or by the catch if Display throws,
        /// not by a finally.
        /// </summary>
        async private Task ProductSearchAsync()
        {
            try
            {
                Settings.LastActiveTime = DateTime.Now.ToUniversalTime();

                ScreenEnabled = false;
                Settings.ShowingPopup = true;

                var popup = new Views.Popups.ContainerSearchPopupView();
                popup.Disappearing += ContainerSearchPopupView_Disappearing;
                await ServiceLocator.PopupService.Display(popup);
            }
            catch (Exception ex)
            {
                ScreenEnabled = true;
                ServiceLocator.Logger.Error(ex, "ProductSearchAsync");
                throw;
            }
        }

        private void ContainerSearchPopupView_Disappearing(object sender, EventArgs e)
        {
            Settings.LastActiveTime = DateTime.Now.ToUniversalTime();
            Settings.ShowingPopup=false;
            ((Views.Popups.ContainerSearchPopupView)sender).Disappearing -= ContainerSearchPopupView_Disappearing;
            ScreenEnabled = true;
        }


        /// <summary>
        /// Only refreshes the last-active stamp.
        /// </summary>
        private void Hide()
        {
            try
            {
                Settings.LastActiveTime = DateTime.Now.ToUniversalTime();
            }
            catch (Exception ex)
            {
                ServiceLocator.Logger.Error(ex, "Hide");
                throw;
            }
        }
        
               
        /// <summary>
        /// Rows 0 to 14 are paired with Row1Bay to Row15Bay. The method returns true at the first
        /// row that CheckSelectedAssetId reports as blank. Rows past the fifteenth fall to default
        /// and are never checked, and an empty list returns false.
        /// </summary>
        public bool CheckAssetIds()
        {
            for (int x = 0; x < UITransactionMaterials.Count; x++)
            {
                bool assetIdBlank = false;
                switch (x)
                {
                    case 0:
                        assetIdBlank = CheckSelectedAssetId(UITransactionMaterials[0], Row1Bay);
                        break;
                    case 1:

                        assetIdBlank = CheckSelectedAssetId(UITransactionMaterials[1], Row2Bay);
                        break;
                    case 2:

                        assetIdBlank = CheckSelectedAssetId(UITransactionMaterials[2], Row3Bay);
                        break;
                    case 3:

                        assetIdBlank = CheckSelectedAssetId(UITransactionMaterials[3], Row4Bay);
                        break;
                    case 4:

                        assetIdBlank = CheckSelectedAssetId(UITransactionMaterials[4], Row5Bay);
                        break;
                    case 5:

                        assetIdBlank = CheckSelectedAssetId(UITransactionMaterials[5], Row6Bay);
                        break;
                    case 6:

                        assetIdBlank = CheckSelectedAssetId(UITransactionMaterials[6], Row7Bay);
                        break;
                    case 7:

                        assetIdBlank = CheckSelectedAssetId(UITransactionMaterials[7], Row8Bay);
                        break;
                    case 8:

                        assetIdBlank = CheckSelectedAssetId(UITransactionMaterials[8], Row9Bay);
                        break;
                    case 9:

                        assetIdBlank = CheckSelectedAssetId(UITransactionMaterials[9], Row10Bay);
                        break;
                    case 10:

                        assetIdBlank = CheckSelectedAssetId(UITransactionMaterials[10], Row11Bay);
                        break;
                    case 11:

                        assetIdBlank = CheckSelectedAssetId(UITransactionMaterials[11], Row12Bay);
                        break;
                    case 12:

                        assetIdBlank = CheckSelectedAssetId(UITransactionMaterials[12], Row13Bay);
                        break;
                    case 13:

                        assetIdBlank = CheckSelectedAssetId(UITransactionMaterials[13], Row14Bay);
                        break;
                    case 14:

                        assetIdBlank = CheckSelectedAssetId(UITransactionMaterials[14], Row15Bay);
                        break;
                    default:
                        break;
                }

                if (assetIdBlank)
                {
                    return assetIdBlank;
                }
            }

            return false;
        }

        /// <summary>
        /// For each of up to fifteen rows, the row's bay is passed to UpdateSelectedAssetId, and
        /// then the material's SelectedAssetId is copied into the matching RowNAssetId property.
        /// The copy must come after the update so it reads the new value. Rows past the fifteenth
        /// are skipped.
        /// </summary>
        private void UpdateAssetIds()
        {
            for (int x = 0; x < UITransactionMaterials.Count; x++)
            {
                switch (x)
                {
                    case 0:
                        UpdateSelectedAssetId(UITransactionMaterials[0], Row1Bay);
                        Row1AssetId = UITransactionMaterials[0].SelectedAssetId;
                        break;
                    case 1:
                        UpdateSelectedAssetId(UITransactionMaterials[1], Row2Bay);
                        Row2AssetId = UITransactionMaterials[1].SelectedAssetId;
                        break;
                    case 2:
                        UpdateSelectedAssetId(UITransactionMaterials[2], Row3Bay);
                        Row3AssetId = UITransactionMaterials[2].SelectedAssetId;
                        break;
                    case 3:
                        UpdateSelectedAssetId(UITransactionMaterials[3], Row4Bay);
                        Row4AssetId = UITransactionMaterials[3].SelectedAssetId;
                        break;
                    case 4:
                        UpdateSelectedAssetId(UITransactionMaterials[4], Row5Bay);
                        Row5AssetId = UITransactionMaterials[4].SelectedAssetId;
                        break;
                    case 5:
                        UpdateSelectedAssetId(UITransactionMaterials[5], Row6Bay);
                        Row6AssetId = UITransactionMaterials[5].SelectedAssetId;
                        break;
                    case 6:
                        UpdateSelectedAssetId(UITransactionMaterials[6], Row7Bay);
                        Row7AssetId = UITransactionMaterials[6].SelectedAssetId;
                        break;
                    case 7:
                        UpdateSelectedAssetId(UITransactionMaterials[7], Row8Bay);
                        Row8AssetId = UITransactionMaterials[7].SelectedAssetId;
                        break;
                    case 8:
                        UpdateSelectedAssetId(UITransactionMaterials[8], Row9Bay);
                        Row9AssetId = UITransactionMaterials[8].SelectedAssetId;
                        break;
                    case 9:
                        UpdateSelectedAssetId(UITransactionMaterials[9], Row10Bay);
                        Row10AssetId = UITransactionMaterials[9].SelectedAssetId;
                        break;
                    case 10:
                        UpdateSelectedAssetId(UITransactionMaterials[10], Row11Bay);
                        Row11AssetId = UITransactionMaterials[10].SelectedAssetId;
                        break;
                    case 11:
                        UpdateSelectedAssetId(UITransactionMaterials[11], Row12Bay);
                        Row12AssetId = UITransactionMaterials[11].SelectedAssetId;
                        break;
                    case 12:
                        UpdateSelectedAssetId(UITransactionMaterials[12], Row13Bay);
                        Row13AssetId = UITransactionMaterials[12].SelectedAssetId;
                        break;
                    case 13:
                        UpdateSelectedAssetId(UITransactionMaterials[13], Row14Bay);
                        Row14AssetId = UITransactionMaterials[13].SelectedAssetId;
                        break;
                    case 14:
                        UpdateSelectedAssetId(UITransactionMaterials[14], Row15Bay);
                        Row15AssetId = UITransactionMaterials[14].SelectedAssetId;
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Builds and submits the refund. It refreshes shipper units if the coordination call
        /// reports bins, updates asset ids, forces EFT for Belrovia, and derives the member and pay
        /// types. It appends the bag-issue comment, trims the text to 200 characters and calls
        /// CreateTransaction. A failure text in the response shows an error popup.
        /// </summary>
        async private Task ProcessComplete(string refundCRP)
        {

            try
            {
                IsBusy = true;

                // Pickup shipper units are reloaded only when ProcessCoordinationServicesGetBins
                // returns a count above zero.
                if (SyncCoordinationServiceDataService.ProcessCoordinationServicesGetBins() > 0)
                {
                    ActiveShipperUnits = App.App.Database.GetShipperUnits(ShipperUnitState.Pickup);
                }
                UpdateAssetIds();

                // Belrovia transactions are always EFT, and a missing bag issue gets a default
                // value.
                if (CounterBagDropMode == CounterMode.Belrovia)
                {
                    CashRefundSelected = false;
                    EFTRefundSelected = true;
                    OtherPaymentSelected = false;

                    //Default NoBagIssue for Belrovia CounterBagDropMode mode
                    if (SelectedBagIssue == null) { SelectedBagIssue = "No Bag Issue"; };
                }

                MemberOrNonMember memberOrNonMember = MemberOrNonMember.Member;
                // The member type follows MemberSelected alone. The default set on the line before
                // is overwritten straight away.
                memberOrNonMember = MemberSelected ? MemberOrNonMember.Member : MemberOrNonMember.NonMember;

                // Later checks win when several flags are set, giving the priority Donation, then
                // Other, then EFT, then Cash. With no flag set the type stays Cash.
                PayMethod payType = PayMethod.Cash;
                if (CashRefundSelected) { payType = PayMethod.Cash; }
                if (EFTRefundSelected) { payType = PayMethod.EFT; }
                if (OtherPaymentSelected) { payType = PayMethod.OtherPayment; }
                if (DonationRefundSelected) { payType = PayMethod.DonationRefund; }

                // The loyalty-program list is passed to CreateTransaction empty.
                List<RefundTransactionEntryLoyaltyProgram> entryLoyaltyProgram = new List<RefundTransactionEntryLoyaltyProgram>();

                // A bag issue of "Torn bag" with the comment "wet" becomes "Torn bag, wet". With
                // no bag issue selected, the same comment gives ", wet". The result is then cut to
                // its first 200 characters.
                if (BagIssueComment != string.Empty) { SelectedBagIssue = SelectedBagIssue + ", " + BagIssueComment; };
                if (SelectedBagIssue != null)
                {
                    if (SelectedBagIssue.Length > 200)
                    {
                        SelectedBagIssue = SelectedBagIssue.Substring(0, 200);
                    }
                }

                // Because of ConfigureAwait(false), the code after this await may run off the UI
                // thread, including the IsBusy change, the message send and the failure popup.
                string response = await RefundTransactionService.CreateTransaction(TransactionType, UITransactionMaterials, payType, memberOrNonMember, VerificationTypeId, VerificationId, VerificationName, StatDec, SchemeEntrytxt, VerificationName, InvoiceId, entryLoyaltyProgram, SelectedBagIssue, _GSTApplicable, refundCRP, BagDropLabelId, Postcodetxt, SchemeEntrytxt2, SchemeEntrytxt2, AgreementID, AgreementType, AgreementFeeTotal, AgreementOverrideTotal, AgreementOverrideRate).ConfigureAwait(false);
                ServiceLocator.Logger.Information(response);
                ServiceLocator.LogManager.FlushLogger();
                IsBusy = false;
                // QuantityUpdated is sent after every completed submit, whether or not the
                // response reports a failure.
                App.UI.Services.MessagingService.Instance.Send<string, string>("CounterViewModel", "QuantityUpdated", string.Empty);
                // A failure is recognised only by this exact response text, compared
                // case-insensitively. The error popup is started on a background task and not
                // awaited.
                if (response.ToLower() == "*** transaction failed ***".ToLower())
                {
                    Views.Popups.ConfirmationPopupView popup = new Views.Popups.ConfirmationPopupView("", response, "An Error has occurred, please contact Technical Support on 1300 555 000 for assistance");
                    _ = Task.Run(async () => await ServiceLocator.PopupService.Display(popup));
                }
            }
            catch (Exception ex)
            {
                ServiceLocator.Logger.Error(ex, "ProcessComplete");
                throw;
            }
            finally
            {
                // IsBusy is cleared even when CreateTransaction throws, so the busy state cannot
                // stick.
                IsBusy = false;
            }
        }


        /// <summary>
        /// Finishes a refund. It writes the two last-transaction lines, clears the done-press
        /// flags, resets the transaction, and sets the statuses to "Done" after the reset. It then
        /// restores the payment and material panels and, with TControl on, asks for the PIN screen.
        /// </summary>
        private void Done()
        {
            try
            {
                Settings.LastActiveTime = DateTime.Now.ToUniversalTime();

                //Capture info for last successful transaction display on the Counter Screen
                var time = DateTime.Now;
                var sb = new StringBuilder();
                sb.Append("Last successful transaction: <name> (<schemeId>)");
                sb.Replace("<name>", CustomerName);
                sb.Replace("<schemeId>", SchemeEntrytxt);
                // If SchemeEntrytxt is empty or null, the placeholder becomes nothing and "()" is
                // removed. A name with no scheme id gives "Last successful transaction: " followed
                // by the name and a trailing space.
                sb.Replace("()", ""); //Just in case schemeId has been cleared delete the empty brackets
                LastTransactionText1 = sb.ToString();
                var sb2 = new StringBuilder();
                sb2.Append("<total> at <Time>");
                sb2.Replace("<total>", TotalRefund);
                // The "hh:mm tt" format gives a 12-hour time with an AM or PM marker, and the
                // total is inserted as TotalRefund's text without changes.
                sb2.Replace("<Time>", string.Format("{0:hh:mm tt}", time));
                LastTransactionText2 = sb2.ToString();

                refundingNow = false;

                //Done Press
                Settings.DonePressRequired = false;
                Settings.DonePressChecked = false;

                ResetTransaction("Refund Completed");
                ServiceLocator.Logger.Information("Refund completed");
                UpdateStatuses("Done");
                Enablepaymentsbtn();
                PayVisible = false;
                MaterialTypesVisible = true;
                PhotoIDVisible = false;
                // When Settings.TControl is on, each completed refund ends by requesting the PIN
                // screen.
                if (Settings.TControl)
                {
                    ServiceLocator.Logger.Information("Pin screen displayed at end of transcation (TControl on)");
                    Settings.ShowPIN = true;
                }
            }
            catch (Exception ex)
            {
                ServiceLocator.Logger.Error(ex, "Done");
                throw;
            }
        }       
    }
}
