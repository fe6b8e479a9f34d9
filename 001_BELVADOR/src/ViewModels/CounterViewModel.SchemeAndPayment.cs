/*
 * Turns a typed or scanned scheme id into a validated customer or charity, then drives the refund
 * payment choice and, in click-and-collect mode, the service-fee panel. CheckSchemeId resolves
 * friendly names and customers through App.App.Database, fills the name and GST fields and picks a
 * default payment button from the customer's stored payment method. CalculatePSFValues then works
 * out the fee from a service agreement. The Process*ButtonSelected handlers each set the cash,
 * EFT, other and donation flags and the related visibility properties, then call SetButtonColor.
 * SetGroups fills the shared Groups list, which ProcessGroupButtonSelected and Page_Disappearing
 * read when a group receives the refund.
 */
using System.Net.Http.Json;
using System.Text.Json;
using AsyncAwaitBestPractices.MVVM;
using AsyncAwaitBestPractices;
using BELVADOR.Enum;
using BELVADOR.Models;
using BELVADOR.Models.Sqlite;
using BELVADOR.Services;
using BELVADOR.Setting;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Networking;
using Newtonsoft.Json;
using BELVADOR.Views.Popups;
using MauiPopup;
using CommunityToolkit.Mvvm.Input;
using Sentry;

namespace BELVADOR.ViewModels;

public partial class CounterViewModel : BaseViewModel
{
    /// <summary>
    ///     Check the scheme ID for a Member or Charity
    /// </summary>
    public void CheckSchemeId(string SchemeId, string AgreementNumber = "",bool onPrint = false, bool isMemberScheme = true)
    {
        // Any exception is logged with all four arguments and rethrown, so the caller still sees
        // the failure; a null SchemeId fails at the Trim below and takes this path.
        try
        {
            // Stored before any early return, so the agreement number is kept even when the id
            // turns out empty or invalid.
            AgreementIdSaved = AgreementNumber;
            // The collect panel, and for member lookups the member payment options, are hidden
            // before validation; CalculatePSFValues shows the collect panel again when it runs.
            CollectDetailsVisible = false;
            if ((isMemberScheme)) MemberPaymentOptionsVisible = false;
            //check if no Id was entered.
            if (SchemeId.Trim() == string.Empty)
            {
                // An empty or all-space id counts as valid and means no member; for the member
                // field with a customer already chosen, the whole member/non-member state is reset
                // first.
                if ((SelectedCustomer != null) && (isMemberScheme)) ResetMemberNonMember();
                SchemeValid = true;
                return;
            }

            // When exactly one friendly name matches, the entry text becomes that member id and
            // the method returns at once, leaving SchemeValid and the customer fields as they
            // were; zero or several matches fall through to the length check.
            var friendlyMatch = App.App.Database.FindFriendlyNames(SchemeId, true);

            if (friendlyMatch is not null && friendlyMatch.Count == 1)
            {
                SchemeEntrytxt = friendlyMatch[0].memberId;
                return;
            }



            // The length is measured before the starting character is added. For example, with a
            // suffix length of 6 and a full length of 10, "123456" passes and "12345" fails; a
            // failure clears the shown details and re-enables entry.
            if ((SchemeId.Length < Settings.MemberNumberSuffixLength) || (SchemeId.Length > Settings.MemberNumberLength))
            {
                SchemeValid = false;
                SuburbPostCode = string.Empty;
                maskedMobileNumber = string.Empty;
                CustomerName = string.Empty;
                SchemeEntryEnabled = true;
                return;
            }

            // Adding the prefix after the length check lets a suffix-only entry pass the lower
            // bound and still be looked up as a full id.
            if (!SchemeId.StartsWith(Settings.MemberStartingChar))
            {
                SchemeId = Settings.MemberStartingChar + SchemeId;
            }

            // Check valid Scheme Id
            var found = App.App.Database.GetCustomer(SchemeId);
            if (found != null)
            {
                //get a list of groups for valid member
                App.App.Database.GetRelationships(found.memberSiteId);

                SchemeValid = true;
                if (isMemberScheme) CustomerName = found.name;
                if (!isMemberScheme) CharityName = found.name;
                CustomerType = found.groupType;
                // The flags are stored as text; only a case-insensitive "true" gives true, and any
                // other text, including empty, gives false.
                gstRegistered = found.gstRegistered.ToLower() == "true";
                gstConcession = found.gstConcession.ToLower() == "true";

                CustomerABN = found.abn;
            }
            else
            {
                // On a miss the member field shows the error text through CustomerName, while a
                // charity lookup only blanks CharityName.
                SchemeValid = false;
                if ((isMemberScheme)) CustomerName = "Customer cannot be found. Please check the number and try again";
                if ((!isMemberScheme)) CharityName = string.Empty;
            }

            if ((SchemeValid) && (isMemberScheme))
            {

                // SelectedCustomer must be set before the payment handlers run, because
                // ProcessDonationButtonSelected calls SetGroups, which reads it.
                SelectedCustomer = found;

                // EFT is selected first as the default, so the later cash or donation branches
                // start from an EFT state.
                ProcessEFTButtonSelected();


                // A charity id from a scanned code switches the refund to a donation and fills the
                // second scheme entry. It then returns before the payment-method switch and before
                // the click-and-collect fee step.
                if (qrCodeCharity != string.Empty)
                {
                    
                    ProcessDonationButtonSelected();
                    SchemeEntrytxt2 = qrCodeCharity.Trim();
                    return;
                }


                // Quote characters become spaces and are trimmed off, so a stored "\"CASH\""
                // compares as CASH. Cash is honoured only in Counter mode with cash payments
                // enabled; every other value, known or unknown, selects EFT.
                if (!onPrint)
                    switch (SelectedCustomer.paymentMethod.Replace('"',' ').Trim())
                    {
                        case "CASH":
                            if ((CounterBagDropMode == CounterMode.Counter) && (Settings.CashPaymentMethod))
                                ProcessCashButtonSelected();
                            else ProcessEFTButtonSelected();
                            break;
                        case "PAYPAL":
                        case "BANK":
                        case "DELEGATE":
                        case "EFT":
                            ProcessEFTButtonSelected();
                            break;
                        default:
                            ProcessEFTButtonSelected();
                            break;
                    }
            }
            //click and collect ts and cs
            if ((!onPrint) && (CounterBagDropMode == CounterMode.ClickCollect))
            {
                if (SchemeValid) CalculatePSFValues(AgreementNumber,SchemeId);
                else ClearServiceFee();
            }

        }
        catch (Exception ex)
        {
            // Logs the arguments, including the id after any prefix was added, before rethrowing.
            ServiceLocator.Logger.Error(ex,"CheckSchemeId {SchemeId},{AgreementNumber},{OnPrint},{IsMemberScheme}",SchemeId, AgreementNumber, onPrint, isMemberScheme);
            throw;
        }
    }

    /// <summary>
    ///     Clear all PSF controls down
    /// </summary>
    public void ClearServiceFee()
    {
        ServiceFeeVisible = false;
        AgreementMemberID = string.Empty;
        AgreementID = string.Empty;
        // Resetting to "0" rather than empty matters: CalculatePSFValues treats "0" as no operator
        // value and replaces it with the agreement rate, and a null PerContainer likewise makes it
        // use the agreement's per-container rate.
        ServiceFee = "0";
        PerContainer = null;
    }

    /// <summary>
    /// Fills the service-fee panel by one of three paths. With an INDEPENDENT agreement the fee
    /// comes straight from the agreement, and its fields stay hidden. With any other agreement the
    /// operator's edited fee or rate is kept unless reset is true. With no agreement number no fee
    /// is charged. Both agreement paths end with a cap check and a date-range check, and either
    /// failure disables printing. Fees are formatted to two decimals and parsed back, so text that
    /// isn't numeric makes double.Parse throw; this method has no catch of its own.
    /// </summary>
    public void CalculatePSFValues(string AgreementNumber,string SchemeId,bool reset = false)
    {
        CollectMessageVisible = false;
        CollectErrorMessage = string.Empty;

        if (AgreementNumber != string.Empty)
        {
            AgreementMemberID = SchemeId;
            AgreementID = AgreementNumber;
            CollectDetailsVisible = true;
            CustomerVisible = false;
            PerContainerVisible = false;
            ServiceFeeVisible = false;
            ServiceFeeReadOnly = false;
            ServiceFeeReadOnly = true;
            CollectErrorMessage = string.Empty;
            CollectErrorMessageVisible = false;

            AgreementInPlace = true;
            ResetVisible = false;
            UpArrowVisible = false;
            DownArrowVisible = false;
            ServiceProviderName = string.Empty;

            // When the lookup finds nothing, the method logs and returns with the collect panel
            // shown and PrintButtonEnabled left as it was.
            var sa = App.App.Database.GetServiceAgreementByAgreementNumber(AgreementNumber);

            if (sa == null)
            {
                ServiceLocator.Logger.Error(
                    "serviceAgreement not found: {AgreementID},{AgreementNumber},{SchemeId},{Reset}",
                    AgreementID, AgreementNumber, SchemeId, reset);
                return;
            }

            // For an independent participant the fee is fixed by the agreement: the fee and
            // per-container fields stay hidden, the overrides are zero and ThirdParty is set.
            if (sa.participantType == "INDEPENDENT")
            {
                ServiceProviderName = sa.participantName;
                SelectedAgreement = sa;
                CollectMessage = "A Service Fee will be charged for this transaction";
                CollectMessageVisible = true;
                AgreementType = sa.feeType;
                AgreementFee = sa.feeRate;
                AgreementOverrideTotal = 0;
                AgreementOverrideRate = 0;
                PerContainerVisible = false;
                ServiceFeeVisible = false;
                ThirdParty = true;

                // A TOTAL fee is capped at the refund total. For example, a rate of 5.00 with a
                // refund total of 3.20 gives ServiceFee "3.20".
                if (sa.feeType == "TOTAL")
                {
                    ServiceFee = sa.feeRate.ToString("0.00");
                    PerContainer = "0.00";

                    if (sa.feeRate > GetRefundTotal())
                    {
                        ServiceFee = GetRefundTotal().ToString("0.00");
                        ResetVisible = false;
                    }
                }
                else
                {
                    // A per-container fee is the rate times the valid container count; a rate of
                    // 0.02 over 150 containers gives "3.00".
                    ServiceFee = (sa.feeRate * GetValidQuantityTotal()).ToString("0.00");
                    PerContainer = sa.feeRate.ToString("0.00");
                }

                // The check runs on the rounded text, so 9999.994 formats to "9999.99" and passes,
                // while 10000 fails.
                if (double.Parse(ServiceFee) > 9999.99)
                {
                    CollectMessage = string.Empty;
                    CollectErrorMessage =
                        "The service fee cannot be greater than $9,999.99";
                    CollectErrorMessageVisible = true;
                    PrintButtonEnabled=false;
                    return;
                }

                // Both dates are compared with today's date at midnight, so an agreement whose end
                // date is today still passes, and one that ended yesterday fails.
                if (sa.effectiveDateEnd < DateTime.Now.Date)
                {
                    CollectMessage = string.Empty;
                    CollectErrorMessage = "This agreement expired on " + sa.effectiveDateEnd.ToLongDateString();
                    CollectErrorMessageVisible = true;
                    PrintButtonEnabled=false;
                    ResetVisible = false;
                    UpArrowVisible = false;
                    DownArrowVisible = false;
                    return;
                }

                if (sa.effectiveDateStart > DateTime.Now.Date)
                {
                    CollectMessage = string.Empty;
                    CollectErrorMessage = "This agreement does not start until " + sa.effectiveDateStart.ToLongDateString();
                    CollectErrorMessageVisible = true;
                    PrintButtonEnabled=false;
                    ResetVisible = false;
                    UpArrowVisible = false;
                    DownArrowVisible = false;
                    return;
                }

                // Printing is enabled only after the cap and both date checks pass.
                PrintButtonEnabled = true;
            }
            else
            {
                ResetVisible = false;
                SelectedAgreement = sa;
                ThirdParty = false;

                ServiceProviderName = sa.participantName;
                if (sa.feeType == "TOTAL")
                {
                    // The operator's existing TOTAL fee is kept unless reset is true. For example,
                    // with a rate of 5: "0" becomes "5.00", "5" is reformatted to "5.00", and "4"
                    // stays "4" with Reset shown so the agreement rate can be restored. Empty text
                    // becomes "0" with Reset shown.
                    if ((ServiceFee != null) && (!reset))
                    {
                        if (ServiceFee == "0") ServiceFee = sa.feeRate.ToString("0.00");
                        else if (double.Parse(ServiceFee == "" ? "0" : ServiceFee) == sa.feeRate)
                            ServiceFee = sa.feeRate.ToString("0.00");
                        else
                        {
                            if (ServiceFee == "") ServiceFee = "0";
                            ResetVisible = true;
                        }
                    }
                    else
                    {
                        ServiceFee = sa.feeRate.ToString("0.00");
                    }

                    PerContainer = "0.00";
                    PerContainerVisible = false;
                    ServiceFeeVisible = true;
                    ServiceFeeReadOnly = false;

                    AgreementType = sa.feeType;
                    AgreementFee = sa.feeRate;
                    AgreementOverrideTotal = sa.feeRate;
                    AgreementOverrideRate = 0;
                    UpArrowVisible = false;
                    DownArrowVisible = false;

                    // Unlike the independent path, a fee above the refund total is not capped. It
                    // blocks printing instead: a refund of 3.20 with a fee of 5.00 shows this
                    // error.
                    if (GetRefundTotal() < double.Parse(ServiceFee))
                    {
                        CollectErrorMessage = "The service fee cannot be higher than refund total";
                        PrintButtonEnabled = false;
                        CollectErrorMessageVisible = true;
                        return;
                    }
                }

                // The per-container text, which the arrows change, is kept unless reset is true.
                // With "0.03" over 100 containers the fee is "3.00". Up, down and reset all show
                // once an operator value exists; otherwise only down shows.
                if (sa.feeType == "PER_CONTAINER")
                {
                    ResetVisible = false;
                    UpArrowVisible = false;
                    DownArrowVisible = true;
                    double psfCalc = sa.feeRate;

                    if ((PerContainer != null) && (!reset) && (PerContainer != string.Empty))
                    {
                        ResetVisible = true;
                        UpArrowVisible = true;
                        DownArrowVisible = true;
                        psfCalc = double.Parse(PerContainer);
                    }

                    PerContainer = psfCalc.ToString("0.00");
                    ServiceFee = (psfCalc * GetValidQuantityTotal()).ToString("0.00");
                    PerContainerVisible = true;
                    ServiceFeeVisible = true;
                    AgreementType = sa.feeType;
                    AgreementFee = sa.feeRate;
                    AgreementOverrideTotal = 0;
                    AgreementOverrideRate = sa.feeRate;
                }

                // These are the same cap and date checks as the independent path, except that
                // expiry and a future start don't hide the reset and arrow controls here.
                if (double.Parse(ServiceFee) > 9999.99)
                {
                    CollectMessage = string.Empty;
                    CollectErrorMessage =
                        "The service fee cannot be greater than $9,999.99";
                    CollectErrorMessageVisible = true;
                    PrintButtonEnabled=false;
                    return;
                }

                if (sa.effectiveDateEnd < DateTime.Now.Date)
                {
                    CollectMessage = string.Empty;
                    CollectErrorMessage = "This agreement expired on " + sa.effectiveDateEnd.ToLongDateString();
                    CollectErrorMessageVisible = true;
                    PrintButtonEnabled=false;
                    return;
                }

                if (sa.effectiveDateStart > DateTime.Now.Date)
                {
                    CollectMessage = string.Empty;
                    CollectErrorMessage = "This agreement does not start until " + sa.effectiveDateStart.ToLongDateString();
                    CollectErrorMessageVisible = true;
                    PrintButtonEnabled=false;
                    return;
                }

                PrintButtonEnabled = true;
            }
        }
        else
        {
            // Without an agreement number no fee applies, yet printing stays enabled so the
            // transaction can still go through. All agreement values are zeroed so nothing from an
            // earlier lookup carries over.
            AgreementMemberID = SchemeId;
            AgreementID = string.Empty;
            AgreementInPlace = false;
            CollectDetailsVisible = true;
            CustomerVisible = false;
            PerContainerVisible = false;
            ServiceFeeVisible = true;
            ServiceFeeReadOnly = true;
            ServiceProviderName = string.Empty;


            //No offline PSF is to be added without an agreement.
            if ((Connectivity.NetworkAccess == NetworkAccess.Internet) && (!Settings.SimulateOffline))
            {
                // Online, a missing agreement is final. Offline, or with SimulateOffline set, the
                // message tells the operator that a fee may still follow once a connection finds
                // an agreement.
                CollectErrorMessage = "No agreement found, Service fee cannot be charged.";
            }
            else
                CollectErrorMessage =
                    "No agreement found, device is offline.\nWhen a connection is established if an agreement is found a service fee may be charged.";

            CollectErrorMessageVisible = true;

            AgreementType = string.Empty;
            AgreementFee = 0;
            AgreementOverrideRate = 0;
            AgreementOverrideTotal = 0;
            AgreementInPlace = false;
            ThirdParty = false;
            DiscountApplied = false;
            GSTConcession = false;
            ResetVisible = false;
            UpArrowVisible = false;
            DownArrowVisible = false;
            PrintButtonEnabled = true;
        }
    }

    /// <summary>
    ///     Checks if its a QR Code passed to the page and processes the picked item if it is.
    /// </summary>
    public void CheckQRCode(string SchemeId)
    {
        //Process QR Code

        try
        {
            // Only text starting with "S" and containing "01$" is treated as a QR payload;
            // anything else leaves all state unchanged. A payload too short for the fixed
            // positions makes Substring throw, and the catch below logs and rethrows.
            if (SchemeId.StartsWith("S") && SchemeId.Contains("01$"))
            {
                //Process coded QR
                if (Settings.QRCodeStyle == "2")
                {
                    // Style "2" reads fixed positions from the payload: location from 18 (9
                    // chars), label from 28 (36 chars, hyphens removed) and scheme id from 9 (9
                    // chars). SchemeId is overwritten last because the earlier Substring calls
                    // need the full payload.
                    LocationId = SchemeId.Substring(18, 9);
                    BagDropLabelId = SchemeId.Substring(28, 36).Replace("-", "");
                    SchemeId = SchemeId.Substring(9, 9);
                    SchemeEntrytxt = SchemeId;
                    SchemeEntryEnabled = false;
                    // SearchText set to "Rescan code" also makes SetGroups hide the member payment
                    // options and clear the group refund later on.
                    SearchText = "Rescan code";
                    MemberPaymentOptionsVisible = false;

                    NonMemberSelected = false;
                    GroupRefundSelected = false;
                }

                //Process Non coded QR
                if (Settings.QRCodeStyle == "1")
                {
                    LocationId = string.Empty;
                    // Style "1" carries no location: the label is the 32 chars from 9, and the
                    // scheme id is the 9 chars from 41, again read before SchemeId is replaced.
                    BagDropLabelId = SchemeId.Substring(9, 32);
                    SchemeId = SchemeId.Substring(41, 9);
                    SchemeEntrytxt = SchemeId;
                    SchemeEntryEnabled = false;
                    SearchText = "Rescan code";
                    MemberPaymentOptionsVisible = false;

                    NonMemberSelected = false;
                    GroupRefundSelected = false;
                }
            }
        }
        catch (Exception ex)
        {
            ServiceLocator.Logger.Error(ex, "CheckQRCode");
            throw;
        }
    }

    /// <summary>
    ///     Checks if the charity name has been passed from the kiosk screen in a QR Code
    /// </summary>
    public void CheckCharitySchemeId(string SchemeId)
    {
        try
        {
            // Ids shorter than the suffix length count as valid without a lookup; unlike
            // CheckSchemeId there is no upper length bound here.
            if (SchemeId.Length < Settings.MemberNumberSuffixLength)
            {
                SchemeValid = true;
                return;
            }

            if (!SchemeId.StartsWith(Settings.MemberStartingChar))
            {
                SchemeId = Settings.MemberStartingChar + SchemeId;
            }

            // Check valid Scheme Id
            var found = App.App.Database.GetCustomer(SchemeId);
            // A found charity becomes the donation target. Members may print at once, while
            // non-members also need CheckPostcode to accept the current postcode text.
            if (found != null)
            {
                CharityName = found.name;
                PreferredPayment1 = "The refund will be donated to: " + CharityName;
                Preferredpayment1Visible = showPrefferedPayment;
                Preferredpayment2Visible = false;
                if (!MemberSelected)
                    PrintButtonEnabled = CheckPostcode(Postcodetxt);
                else PrintButtonEnabled = true;
            }
            else
            {
                // An unknown charity blocks printing until a valid one is entered.
                CharityName = "Invalid charity";
                PrintButtonEnabled = false;
            }
        }
        catch (Exception ex)
        {
            ServiceLocator.Logger.Error(ex, "CheckSchemeId");
            throw;
        }
    }

    /// <summary>
    ///     Set the Counter Mode
    /// </summary>
    public void SetMode(CounterMode mode)
    {
        try
        {
            // Stamping the activity time in UTC happens before anything else in this and the other
            // handlers.
            Settings.LastActiveTime = DateTime.Now.ToUniversalTime();

            ServiceLocator.Logger.Information("Counter Screen - Screen mode set to " + mode);
            CounterBagDropMode = mode;
            // Only Counter mode shows the member grid and the non-member, EFT and other buttons,
            // each still gated by its payment setting. Preferred-payment text shows in Counter and
            // BagDrop, and bag issue in BagDrop and ClickCollect.
            MemberGridVisible = mode == CounterMode.Counter;
            ReprintIsEnabled = false;
            IsResetVisible = false;
            NonMemberButtonIsVisible = mode == CounterMode.Counter ? Settings.CashPaymentMethod : false;
            EFTRefundButtonIsVisable = mode == CounterMode.Counter ? Settings.SchemePaymentMethod : false;
            OtherPaymentButtonIsVisable = mode == CounterMode.Counter ? Settings.OtherPaymentMethod : false;
            showPrefferedPayment = mode == CounterMode.Counter || mode == CounterMode.BagDrop;
            BagIssueIsVisable = mode == CounterMode.BagDrop || mode == CounterMode.ClickCollect;
            KioskButtonIsVisable = false;

            // A mode not listed here leaves TransactionType at its previous value.
            switch (CounterBagDropMode)
            {
                case CounterMode.BagDrop:
                    TransactionType = "BAG_DROP";
                    break;
                case CounterMode.Counter:
                    TransactionType = "COUNTER";
                    break;
                case CounterMode.ClickCollect:
                    TransactionType = "CLICK_AND_COLLECT";
                    break;
            }
        }
        catch (Exception ex)
        {
            ServiceLocator.Logger.Error(ex, "SetMode");
            throw;
        }
    }

    /// <summary>
    ///     Define what happens when the Non-member button is pressed.
    /// </summary>
    public void ProcessNonMemberButtonSelected()
    {
        try
        {
            Settings.LastActiveTime = DateTime.Now.ToUniversalTime();
            ServiceLocator.Logger.Information("Counter Screen - Non-Member button pressed");
            PrintButtonEnabled = false;
            MemberSelected = false;
            NonMemberSelected = true;
            GroupRefundSelected = false;
            SchemeIdEntryIsVisible = false;

            CustomerName = string.Empty;
            SchemeEntrytxt = string.Empty;
            maskedMobileNumber = string.Empty;
            SuburbPostCode = string.Empty;
            FreindlyName = string.Empty;

            MemberPaymentOptionsVisible = false;
            NonMemberPaymentOptionsVisible = CounterBagDropMode == CounterMode.Counter ||
                                             CounterBagDropMode == CounterMode.BagDrop;
            // Non-members default to a cash refund with every other refund flag cleared.
            CashRefundSelected = true;
            EFTRefundSelected = false;
            OtherPaymentSelected = false;
            DonationRefundSelected = false;
            EFTRefundButtonIsVisable = false;
            GroupRefundSelected = false;

            PreferredPayment1 = "Payment is to be given in cash";
            Preferredpayment2Visible = false;
            SchemeEntrytxt2 = string.Empty;
            CharityName = string.Empty;
            Preferredpayment1Visible = showPrefferedPayment;
            Preferredpayment2Visible = false;

            SchemeIdSelected = false;
            PostcodeEntryIsVisible = true;
            NoPostcodeCheckIsVisible = Settings.NoPostcodeCheckIsVisible;
            // When the no-postcode checkbox is hidden, NoPostcode is forced true, and printing
            // then depends on CheckPostcode with the current postcode text.
            if (!Settings.NoPostcodeCheckIsVisible) NoPostcode = true;
            CaptureSchemeIdForCash = Settings.CaptureSchemeIdForCash;
            PrintButtonEnabled = CheckPostcode(Postcodetxt);
            KeyboardIsVisible = false;
            // SetButtonColor runs after all the selection flags are set, so the colours match the
            // final state.
            SetButtonColor();
            
        }
        catch (Exception ex)
        {
            ServiceLocator.Logger.Error(ex, "NonMember");
            throw;
        }
    }

    /// <summary>
    ///     Reset the Selected Member
    /// </summary>
    public void ResetSelectedMember(bool clearCustomerName = true)
    {
        try
        {
            Settings.LastActiveTime = DateTime.Now.ToUniversalTime();
            PrintButtonEnabled = false;
            PhotoIDVisible = false;
            maskedMobileNumber = string.Empty;
            SuburbPostCode = string.Empty;
            FreindlyName = string.Empty;


            // Passing false keeps CustomerName. Unlike ResetMemberNonMember, this leaves the
            // member/non-member choice, the entry text and the postcode and verification fields
            // untouched.
            if (clearCustomerName) CustomerName = string.Empty;
            MemberPaymentOptionsVisible = false;
            NonMemberPaymentOptionsVisible = false;
            CashRefundSelected = false;
            EFTRefundSelected = true;
            OtherPaymentSelected = false;
            DonationRefundSelected = false;
            EFTRefundButtonIsVisable = false;
            GroupRefundSelected = false;
            Preferredpayment1Visible = false;
            Preferredpayment2Visible = false;
            PreferredPayment1 = string.Empty;
            SchemeEntrytxt2 = string.Empty;
            CharityName = string.Empty;
        }
        catch (Exception ex)
        {
            ServiceLocator.Logger.Error(ex, "Member");
            throw;
        }
    }


    /// <summary>
    ///     Reset the Member Or non Member screen
    /// </summary>
    public void ResetMemberNonMember()
    {
        try
        {
            Settings.LastActiveTime = DateTime.Now.ToUniversalTime();
            ServiceLocator.Logger.Information("Counter Screen - Member/Non-member reset");
            PrintButtonEnabled = false;
            PhotoIDVisible = false;
            maskedMobileNumber = string.Empty;
            SuburbPostCode = string.Empty;
            FreindlyName = string.Empty;

            GroupRefundSelected = false;
            MemberSelected = true;
            NonMemberSelected = false;
            SchemeIdEntryIsVisible = true;
            CustomerName = string.Empty;
            SchemeEntrytxt = string.Empty;
            MemberPaymentOptionsVisible = false;
            NonMemberPaymentOptionsVisible = false;
            CashRefundSelected = false;
            EFTRefundSelected = true;
            OtherPaymentSelected = false;
            DonationRefundSelected = false;
            EFTRefundButtonIsVisable = false;
            GroupRefundSelected = false;
            Preferredpayment1Visible = false;
            Preferredpayment2Visible = false;
            PreferredPayment1 = string.Empty;
            SchemeEntrytxt2 = string.Empty;
            CharityName = string.Empty;
            SchemeIdSelected = false;
            PostcodeEntryIsVisible = false;
            NoPostcodeCheckIsVisible = false;
            CaptureSchemeIdForCash = false;
            VerificationName = string.Empty;
            ErrorMessage = string.Empty;
            StatDec1 = false;
            CommercialAgreement = false;
            IsVisibleCommercialAgreement = false;
            chkIDrequired = false;
            VerificationId = string.Empty;
            // The first photo ID type becomes the default verification type; with none stored, the
            // previous type name and id remain.
            var photoTypes = App.App.Database.GetPhotoIdType();
            if (photoTypes.Count > 0)
            {
                VerificationTypeName = photoTypes[0].Name;
                VerificationTypeId = photoTypes[0].PhotoId;
            }

            SetButtonColor();
        }
        catch (Exception ex)
        {
            ServiceLocator.Logger.Error(ex, "Member");
            throw;
        }
    }

    /// <summary>
    ///     Define what happens when the member button is pressed.
    /// </summary>
    public void ProcessMemberButtonSelected()
    {
        try
        {
            Settings.LastActiveTime = DateTime.Now.ToUniversalTime();
            ServiceLocator.Logger.Information("Counter Screen - Member button pressed");
            PrintButtonEnabled = false;
            MemberSelected = true;
            NonMemberSelected = false;
            SchemeIdEntryIsVisible = true;
            CustomerName = string.Empty;
            SchemeEntrytxt = string.Empty;
            maskedMobileNumber = string.Empty;
            SuburbPostCode = string.Empty;
            FreindlyName = string.Empty;

            MemberPaymentOptionsVisible = false;
            NonMemberPaymentOptionsVisible = false;
            CashRefundSelected = false;
            EFTRefundSelected = true;
            OtherPaymentSelected = false;
            DonationRefundSelected = false;
            // Unlike the resets, choosing member shows the EFT button, and the keyboard opens for
            // typing the scheme id.
            EFTRefundButtonIsVisable = true;
            Preferredpayment1Visible = false;
            Preferredpayment2Visible = false;
            SchemeEntrytxt2 = string.Empty;
            CharityName = string.Empty;
            SchemeIdSelected = false;
            PreferredPayment1 = string.Empty;
            PostcodeEntryIsVisible = false;
            NoPostcodeCheckIsVisible = false;
            CaptureSchemeIdForCash = false;
            SetButtonColor();
            KeyboardIsVisible = true;
        }
        catch (Exception ex)
        {
            ServiceLocator.Logger.Error(ex, "Member");
            throw;
        }
    }

    /// <summary>
    ///     Define what happens when the Cash button is pressed.
    /// </summary>
    public void ProcessCashButtonSelected()
    {
        try
        {
            Settings.LastActiveTime = DateTime.Now.ToUniversalTime();

            ServiceLocator.Logger.Information("Counter Screen - Cash button pressed");

            CashRefundSelected = true;
            EFTRefundSelected = false;
            OtherPaymentSelected = false;
            DonationRefundSelected = false;
            GroupRefundSelected = false;

            SchemeEntrytxt2 = string.Empty;
            CharityName = string.Empty;
            Preferredpayment1Visible = false;
            PreferredPayment1 = "Payment is to be given in cash";
            Preferredpayment1Visible = showPrefferedPayment;
            Preferredpayment2Visible = false;
            Preferredpayment2Visible = false;
            SchemeIdSelected = false;

            SetButtonColor();

            // For non-members the postcode check decides printing, unless the no-postcode checkbox
            // is hidden, which forces printing on. Members print at once, with the cash message
            // moved to the second preferred-payment panel.
            if (!MemberSelected)
            {
                PostcodeEntryIsVisible = true;
                NoPostcodeCheckIsVisible = Settings.NoPostcodeCheckIsVisible;
                CaptureSchemeIdForCash = Settings.CaptureSchemeIdForCash;
                PrintButtonEnabled = CheckPostcode(Postcodetxt);
                if (!Settings.NoPostcodeCheckIsVisible) PrintButtonEnabled = true;
            }
            else
            {
                PrintButtonEnabled = true;
                PreferredPayment1 = "Payment is to be given in cash now.";
                Preferredpayment1Visible = false;
                Preferredpayment2Visible = true;
            }

            GroupRefundSelected = false;
            KeyboardIsVisible = false;
        }
        catch (Exception ex)
        {
            ServiceLocator.Logger.Error(ex, "DonationRefund");
            throw;
        }
    }


    /// <summary>
    ///     Set the list of groups that are relevant.
    /// </summary>
    private void SetGroups()
    {
        // The group list is rebuilt on every call. Relationships whose group can't be found are
        // skipped and don't count. The first found group pre-selects a group refund, and a fourth
        // replaces the third button with "Show all"; further groups are still added to Groups. For
        // example, five relationships with one missing give four groups: buttons 1 and 2 show
        // names and button 3 shows "Show all". A group id that isn't numeric makes long.Parse
        // throw.
        if (SelectedCustomer != null)
        {
            var grpCount = 0;
            GroupRefundSelected = false;
            Group1IsVisable = false;
            Group2IsVisable = false;
            Group3IsVisable = false;
            Group1Text = "Group 1";
            Group2Text = "Group 2";
            Group3Text = "Group 3";

            Groups = new List<CustomerV513>();

            var relationships = App.App.Database.GetRelationships(SelectedCustomer.memberSiteId);

            if (relationships != null)
                foreach (var relationship in relationships)
                {
                    var group = App.App.Database.GetCustomerBySiteId(long.Parse(relationship.groupId));


                    if (group != null)
                    {
                        Groups.Add(group);
                        grpCount++;
                        switch (grpCount)
                        {
                            case 1:
                                GroupRefundSelected = true;
                                Group1IsVisable = true;
                                Group1Text = TrimName(group.name);
                                break;
                            case 2:
                                Group2IsVisable = true;
                                Group2Text = TrimName(group.name);
                                break;
                            case 3:
                                Group3IsVisable = true;
                                Group3Text = TrimName(group.name);
                                break;
                            case 4:
                                Group3IsVisable = true;
                                Group3Text = "Show all";
                                break;
                        }
                    }
                }
        }

        // This runs even when no customer is selected. After a QR scan sets SearchText to "Rescan
        // code", it hides the member options and clears any group refund chosen above.
        if (SearchText != "Member search")
        {
            MemberPaymentOptionsVisible = false;
            NonMemberSelected = false;
            GroupRefundSelected = false;
        }
    }

    /// <summary>
    ///     Limit the Trimmed name to a specific length without cutting off the end word
    /// </summary>
    private string TrimName(string val, int wLen = 21)
    {
        var result = string.Empty;

        // Names that fit are returned unchanged. Longer ones keep whole words while the total,
        // counting a leading space added before each word, stays within wLen. For example,
        // "Riverside Junior Netball Association" at 21 gives " Riverside Junior" (17): adding
        // "Netball" would reach 25. A first word longer than wLen gives an empty result.
        if (val.Length <= wLen) return val;

        var words = val.Split(' ');

        foreach (var word in words)
        {
            if (result.Length + word.Length + 1 > wLen) break;

            result = result + " " + word;
        }

        return result;
    }

    /// <summary>
    ///     Define what happens when the donation button is pressed, i.e. Member clicks on Keep it.
    /// </summary>
    public void ProcessDonationButtonSelected()
    {
        try
        {
            Settings.LastActiveTime = DateTime.Now.ToUniversalTime();
            ServiceLocator.Logger.Information("Counter Screen - Donation button pressed");
            // Printing stays disabled here and is enabled by choosing a group in
            // ProcessGroupButtonSelected.
            PrintButtonEnabled = false;
            Preferredpayment1Visible = false;
            PreferredPayment1 = string.Empty;
            SchemeEntrytxt2 = string.Empty;
            CharityName = string.Empty;
            CashRefundSelected = false;
            EFTRefundSelected = false;
            OtherPaymentSelected = false;
            DonationRefundSelected = true;
            GroupRefundSelected = false;
            PostcodeEntryIsVisible = false;
            SchemeIdSelected = false;
            SetButtonColor();

            // Non-members need postcode entry, while members get group buttons through SetGroups,
            // which may pre-select the first group.
            if (!MemberSelected)
            {
                PostcodeEntryIsVisible = true;
                NoPostcodeCheckIsVisible = Settings.NoPostcodeCheckIsVisible;
                CaptureSchemeIdForCash = Settings.CaptureSchemeIdForCash;
            }

            if (MemberSelected)
            {
              
                SetGroups();
            }

            KeyboardIsVisible = false;
        }
        catch (Exception ex)
        {
            ServiceLocator.Logger.Error(ex, "DonationRefund");
            throw;
        }
    }

    /// <summary>
    /// Selects group 1, 2 or 3 from Groups by position; SetGroups only makes a button visible when
    /// a group exists for it. Any other number skips the switch and leaves the generic prompt with
    /// no group id.
    /// </summary>
    public void ProcessGroupButtonSelected(int grp)
    {
        try
        {
            Settings.LastActiveTime = DateTime.Now.ToUniversalTime();
            ServiceLocator.Logger.Information("Counter Screen - Group button pressed");

            PrintButtonEnabled = true;
            Preferredpayment1Visible = showPrefferedPayment;
            Preferredpayment2Visible = false;
            PreferredPayment1 = "Payment will be made to the following group:";
            SchemeEntrytxt2 = string.Empty;
            CharityName = string.Empty;
            CashRefundSelected = false;
            EFTRefundSelected = false;
            OtherPaymentSelected = false;
            DonationRefundSelected = true;
            SchemeIdSelected = false;
            SetButtonColor();
            switch (grp)
            {
                case 1:
                    PreferredPayment1 = Groups[0].name;
                    SchemeEntrytxt2 = Groups[0].memberId;
                    Preferredpayment1Visible = showPrefferedPayment;
                    Preferredpayment2Visible = false;

                    break;
                case 2:
                    PreferredPayment1 = Groups[1].name;
                    SchemeEntrytxt2 = Groups[1].memberId;
                    Preferredpayment1Visible = showPrefferedPayment;
                    Preferredpayment2Visible = false;
                    break;
                case 3:
                    PreferredPayment1 = Groups[2].name;
                    SchemeEntrytxt2 = Groups[2].memberId;
                    Preferredpayment1Visible = showPrefferedPayment;
                    Preferredpayment2Visible = false;
                    // With four or more groups, the third button first selects the third group and
                    // then opens a list of all groups. The screen stays disabled until
                    // Page_Disappearing runs, and the popup is shown on a background task that is
                    // not awaited.
                    if (Group3Text == "Show all")
                    {
                        ScreenEnabled = false;
                        var popupPage = new SmallListSelectionPopupView(Groups, "Select group");
                        popupPage.Disappearing+= Page_Disappearing;
                        Task.Run(async () =>
                        {
                            var page = ServiceLocator.PopupService.Display(popupPage);
                            return page;
                        });
                    }
                    break;
            }

            if (!MemberSelected)
            {
                PostcodeEntryIsVisible = true;
                NoPostcodeCheckIsVisible = Settings.NoPostcodeCheckIsVisible;
                CaptureSchemeIdForCash = Settings.CaptureSchemeIdForCash;
            }
        }
        catch (Exception ex)
        {
            ServiceLocator.Logger.Error(ex, "DonationRefund");
            throw;
        }
    }

    private void Page_Disappearing(object sender, EventArgs e)
    {
        Settings.LastActiveTime = DateTime.Now.ToUniversalTime();
        // The handler removes itself so that a later close of the same popup page doesn't run it
        // again.
        var vm = (SmallListSelectionPopupViewModel)((SmallListSelectionPopupView)sender).BindingContext;
        ((SmallListSelectionPopupView)sender).Disappearing -= Page_Disappearing;
        if (vm.SelectedSmallSelectionListItem != null)
            foreach (var grp in Groups)
            {
                // The first group whose name appears within the selected item's name wins, so a
                // short group name contained in a longer one can match first, depending on its
                // order in Groups.
                if (vm.SelectedSmallSelectionListItem.Name.Contains(grp.name))
                {
                    PreferredPayment1 = grp.name;
                    SchemeEntrytxt2 = grp.memberId;
                    Preferredpayment1Visible = showPrefferedPayment;
                    Preferredpayment2Visible = false;
                    break;
                }
            }
        // The screen is re-enabled even when nothing was selected, so closing the list without a
        // choice keeps the third group chosen.
        ScreenEnabled = true;
    }
}
