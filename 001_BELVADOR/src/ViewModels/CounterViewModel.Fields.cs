/*
 * Holds view state for CounterViewModel in one partial part of a class that derives from
 * BaseViewModel. It pairs private backing fields with bindable properties. Each setter returns
 * early when the new value equals the stored one, using ordinal comparison for strings and == for
 * bools and GridLength. Otherwise it stores the value, then calls OnPropertyChanged and
 * PropertyChanged with the property's name, in that order. Plain fields, such as the agreement fee
 * totals, GST flags, selection flags and the ICommand fields, raise nothing when changed.
 * MaterialTypesVisible is the one setter that does more: turning it on also calls
 * SetRowColorIfMaterialTypesVisible.
 */
using System.Net.NetworkInformation;
using System.Runtime.CompilerServices;
using System.Windows.Input;

using AsyncAwaitBestPractices;
using AsyncAwaitBestPractices.MVVM;
using BELVADOR.Enum;
using BELVADOR.Model;
using BELVADOR.Models;
using BELVADOR.Models.Sqlite;

using Microsoft.Maui.Controls;
using Microsoft.VisualBasic;

using NodaTime.Text;
using NodaTime;

namespace BELVADOR.ViewModels;

public partial class CounterViewModel : BaseViewModel
{
    #region Public Variables

    /// <summary>
    /// This is a public field rather than a property, so assigning it raises no change notification
    /// and bindings are not told of a new agreement. It is nullable and starts null, so readers
    /// must handle the no-agreement case.
    /// </summary>
    public ServiceAgreement? SelectedAgreement;

    /// <summary>
    /// Four doubles are declared in one statement and all start at 0. As plain fields they notify
    /// nothing when recalculated; only properties that read them can surface their values.
    /// </summary>
    private double AgreementFee = 0, AgreementFeeTotal = 0, AgreementOverrideTotal = 0,
        AgreementOverrideRate = 0;

    /// <summary>
    /// This flag and the three below default to false, so a fresh instance behaves as if there is
    /// no agreement, no third party, no discount and no concession until code sets them.
    /// </summary>
    private bool AgreementInPlace;
    private bool ThirdParty;
    private bool DiscountApplied;
    /// <summary>
    /// This field is distinct from gstConcession further down. C# names are case-sensitive, so the
    /// two hold separate values and setting one leaves the other unchanged.
    /// </summary>
    private bool GSTConcession;
    /// <summary>
    /// This field is explicitly null at construction. Any member access on it needs a null check
    /// until a customer is assigned.
    /// </summary>
    private CustomerV513 SelectedCustomer = null;
    
    /// <summary>
    /// The backing fields from here down start at their defaults: false for bools and null for
    /// strings.
    /// </summary>
    private bool _IsBusy;
    private bool _CollectMessageVisible;
    private bool _CollectErrorMessageVisible;
    private bool _UpArrowVisible;
    private bool _ResetVisible;
    private bool _DownArrowVisible;
    /// <summary>
    /// Because these strings start null, the first assignment of "" through their properties counts
    /// as a change under ordinal comparison and raises notifications.
    /// </summary>
    private string _AgreementMemberID;
    private string _AgreementID;

    /// <summary>
    /// The value is computed on every read from Setting.Settings.POSStateAbbrev and has no backing
    /// field. String == is ordinal, so only the exact text "WA" gives true, while "wa", " WA" or
    /// null all give false. The getter raises no change notification of its own.
    /// </summary>
    public bool IsServiceProviderVisible => Setting.Settings.POSStateAbbrev == "WA";

    public string ServiceProviderName
    {
        get => _ServiceProviderName;
        set
        {
            // string.Equals treats two nulls as equal, so assigning null while the field is
            // already null returns early. Null versus "" counts as a change.
            if (string.Equals(_ServiceProviderName, value, StringComparison.Ordinal)) // Performs a straightforward comparison of the two strings
                return;

            // The field is stored before the notifications run, so anything reacting to them and
            // reading ServiceProviderName sees the new value.
            _ServiceProviderName = value;
            OnPropertyChanged(nameof(ServiceProviderName));
            // Both notification calls get the same name and run only on a real change,
            // OnPropertyChanged first.
            PropertyChanged(nameof(ServiceProviderName));
        }
    }
    public bool ResetVisible
    {
        get => _ResetVisible; set
        {
            // This uses the same guard-store-notify pattern packed onto one line. The early return
            // keeps repeated assignments of the same bool from re-triggering bindings.
            if (_ResetVisible == value) return; _ResetVisible = value; OnPropertyChanged(nameof(ResetVisible)); PropertyChanged(nameof(ResetVisible));
        }
    }
    public bool UpArrowVisible
    {
        get => _UpArrowVisible; set
        {
            if (_UpArrowVisible == value) return; _UpArrowVisible = value; OnPropertyChanged(nameof(UpArrowVisible)); PropertyChanged(nameof(UpArrowVisible));
        }
    }
    public bool DownArrowVisible
    {
        get => _DownArrowVisible; set
        {
            if (_DownArrowVisible == value) return; _DownArrowVisible = value; OnPropertyChanged(nameof(DownArrowVisible)); PropertyChanged(nameof(DownArrowVisible));
        }
    }
    public bool IsBusy
    {
        get => _IsBusy; set
        {
            // Setting IsBusy to true twice in a row notifies only once. The second assignment
            // exits at the equality check.
            if (_IsBusy == value) return; _IsBusy = value; OnPropertyChanged(nameof(IsBusy)); PropertyChanged(nameof(IsBusy));
        }
    }
    private string _CollectMessage;
    public string CollectMessage
    {
        get => _CollectMessage; set
        {
            // The comparison is case-sensitive and culture-insensitive, so changing "Done" to
            // "done" counts as a change and notifies.
            if (string.Equals(_CollectMessage, value, StringComparison.Ordinal)) return;
            _CollectMessage = value;
            OnPropertyChanged(nameof(CollectMessage));
            PropertyChanged(nameof(CollectMessage));
        }
    }
    private string _CollectErrorMessage;
    public string CollectErrorMessage
    {
        get => _CollectErrorMessage; set
        {
            // This follows the same pattern as CollectMessage, with the guard, store and first
            // notification sharing a line.
            if (string.Equals(_CollectErrorMessage, value, StringComparison.Ordinal)) return; _CollectErrorMessage = value; OnPropertyChanged(nameof(CollectErrorMessage));
            PropertyChanged(nameof(CollectErrorMessage));
        }
    }
    public bool CollectMessageVisible
    {
        get => _CollectMessageVisible; set
        {
            // The visibility flags for the collect messages are independent of the message texts.
            // Setting a message does not show it, and hiding it does not clear it.
            if (_CollectMessageVisible == value) return; _CollectMessageVisible = value; OnPropertyChanged(nameof(CollectMessageVisible));
            PropertyChanged(nameof(CollectMessageVisible));
        }
    }
    public bool CollectErrorMessageVisible
    {
        get => _CollectErrorMessageVisible; set
        {
            if (_CollectErrorMessageVisible == value) return; _CollectErrorMessageVisible = value; OnPropertyChanged(nameof(CollectErrorMessageVisible));
            PropertyChanged(nameof(CollectErrorMessageVisible));
        }
    }
    public bool ServiceFeeVisible
    {
        get => _ServiceFeeVisible; set
        {
            // ServiceFeeVisible, ServiceFeeReadOnly and PerContainerVisible are separate flags.
            // Making the fee visible does not change whether it is read-only.
            if (_ServiceFeeVisible == value) return; _ServiceFeeVisible = value; OnPropertyChanged(nameof(ServiceFeeVisible));
            PropertyChanged(nameof(ServiceFeeVisible));
        }
    }
    public bool ServiceFeeReadOnly
    {
        get => _ServiceFeeReadOnly; set
        {
            if (_ServiceFeeReadOnly == value) return; _ServiceFeeReadOnly = value; OnPropertyChanged(nameof(ServiceFeeReadOnly));
            PropertyChanged(nameof(ServiceFeeReadOnly));
        }
    }
    public bool PerContainerVisible
    {
        get => _PerContainerVisible; set
        {
            if (_PerContainerVisible == value) return; _PerContainerVisible = value; OnPropertyChanged(nameof(PerContainerVisible));
            PropertyChanged(nameof(PerContainerVisible));
        }
    }
    /// <summary>
    /// The fee is held as text, not as a number, so the setter compares strings. For example, "5"
    /// and "5.00" differ and each assignment notifies, even though they are the same amount.
    /// </summary>
    public string ServiceFee
    {
        get => _ServiceFee;
        set
        {
            // An equal string returns before the field is touched. A different one is stored, then
            // announced.
            if (string.Equals(_ServiceFee, value, StringComparison.Ordinal)) return; _ServiceFee = value; OnPropertyChanged(nameof(ServiceFee));
            PropertyChanged(nameof(ServiceFee)); 
        }
    }
    /// <summary>
    /// This is also text, with the same exact-string comparison as ServiceFee. "0.10" and ".10" are
    /// treated as different values.
    /// </summary>
    public string PerContainer
    {
        get => _PerContainer; set
        {
            if (string.Equals(_PerContainer, value, StringComparison.Ordinal)) return; _PerContainer = value; OnPropertyChanged(nameof(PerContainer));
            PropertyChanged(nameof(PerContainer));
        }
    }
    /// <summary>
    /// The agreement member ID is text compared ordinally, so IDs differing only in letter case or
    /// surrounding spaces are treated as different values.
    /// </summary>
    public string AgreementMemberID
    {
        get => _AgreementMemberID;
        set
        {
            if (string.Equals(_AgreementMemberID, value, StringComparison.Ordinal)) return;
            _AgreementMemberID = value;
            OnPropertyChanged(nameof(AgreementMemberID));
            PropertyChanged(nameof(AgreementMemberID)); 
        }
    }
    /// <summary>
    /// AgreementID follows the same ordinal guard, so re-assigning the identical ID raises nothing.
    /// </summary>
    public string AgreementID
    {
        get => _AgreementID;
        set
        {
            if (string.Equals(_AgreementID, value, StringComparison.Ordinal)) return;
            _AgreementID = value;
            OnPropertyChanged(nameof(AgreementID));
            PropertyChanged(nameof(AgreementID));
        }
    }
   public bool CollectDetailsVisible
    {
        get => _CollectDetailsVisible; set
        {
            // The flag is stored after the guard, and the two notifications follow on separate
            // lines.
            if (_CollectDetailsVisible == value) return; _CollectDetailsVisible = value;
            OnPropertyChanged(nameof(CollectDetailsVisible));
            PropertyChanged(nameof(CollectDetailsVisible));
        }
    }
   public bool CustomerVisible
     { get => _CustomerVisible;
         set
        {
            if (_CustomerVisible == value) return; _CustomerVisible = value;
            OnPropertyChanged(nameof(CustomerVisible));
            PropertyChanged(nameof(CustomerVisible));
        }
    }
    public bool ErrorMessageVisible
    {
        get => _ErrorMessageVisible; set
        {
            // ErrorMessageVisible is backed by _ErrorMessageVisible, which is declared further
            // down with the other backing fields.
            if (_ErrorMessageVisible == value) return; _ErrorMessageVisible = value; OnPropertyChanged(nameof(ErrorMessageVisible));
            PropertyChanged(nameof(ErrorMessageVisible));
        }
    }
    private string _BagIssueComment;
    /// <summary>
    /// The bag issue comment text is separate from SelectedBagIssue. Only this property notifies,
    /// because SelectedBagIssue is a plain field.
    /// </summary>
    public string BagIssueComment
    {
        get => _BagIssueComment; set
        {
            if (string.Equals(_BagIssueComment, value, StringComparison.Ordinal)) return;
            _BagIssueComment = value;
            OnPropertyChanged(nameof(BagIssueComment));
            PropertyChanged(nameof(BagIssueComment));
        }
    }
    private string _MemberIdText;
    /// <summary>
    /// The member ID entry is kept as raw text with no trimming or validation in the setter.
    /// Whatever is assigned is stored as given.
    /// </summary>
    public string MemberIdText
    {
        get => _MemberIdText; set
        {
            if (string.Equals(_MemberIdText, value, StringComparison.Ordinal)) return;
            _MemberIdText = value;
            OnPropertyChanged(nameof(MemberIdText));
            PropertyChanged(nameof(MemberIdText));
        }
    }
    private string _SearchText;
    /// <summary>
    /// The search text notifies on every distinct string, so each keystroke that changes the text
    /// raises both notifications.
    /// </summary>
    public string SearchText
    {
        get => _SearchText; set
        {
            if (string.Equals(_SearchText, value, StringComparison.Ordinal)) return;
            _SearchText = value;
            OnPropertyChanged(nameof(SearchText));
            PropertyChanged(nameof(SearchText));
        }
    }
    /// <summary>
    /// This plain field raises no notification, so bindings cannot observe the selected bag issue
    /// through it.
    /// </summary>
    private string SelectedBagIssue;

    /// <summary>
    /// Both flags are explicitly initialised to false, which matches the default. They are separate
    /// from the GSTConcession field above.
    /// </summary>
    private bool gstRegistered = false;
    private bool gstConcession = false;
    public string btnEFTRefundText
    {
        // The refund button caption is a bindable string, so the label can change at run time with
        // the same ordinal guard.
        get => _btnEFTRefundText; set
        {
            if (string.Equals(_btnEFTRefundText, value, StringComparison.Ordinal)) return;
            _btnEFTRefundText = value;
            OnPropertyChanged(nameof(btnEFTRefundText));
            PropertyChanged(nameof(btnEFTRefundText));
        }
    }
    public bool SchemeEntryEnabled
    {
        get => _SchemeEntryEnabled; set
        {
            // The enabled state for scheme entry starts false through its backing field, so the
            // entry starts disabled until set.
            if (_SchemeEntryEnabled == value) return; _SchemeEntryEnabled = value; OnPropertyChanged(nameof(SchemeEntryEnabled)); PropertyChanged(nameof(SchemeEntryEnabled));
        }
    }
  
    /// <summary>
    /// Group 1 has four properties: text, visibility, text colour and background colour. Groups 2
    /// and 3 repeat the same shape.
    /// </summary>
    private string _Group1Text;
    public string Group1Text
    {
        get => _Group1Text; set
        {
            if (string.Equals(_Group1Text, value, StringComparison.Ordinal)) return;
            _Group1Text = value;
            OnPropertyChanged(nameof(Group1Text));
            PropertyChanged(nameof(Group1Text));
        }
    }
    private bool _Group1IsVisable;
    public bool Group1IsVisable
    {
        get => _Group1IsVisable; set
        {
            if (_Group1IsVisable == value) return; _Group1IsVisable = value; OnPropertyChanged(nameof(Group1IsVisable));
            PropertyChanged(nameof(Group1IsVisable));
        }
    }
    private string _Group1TextColor;
    /// <summary>
    /// Colours are stored as strings and compared by exact text. "#FFF" and "#ffffff" count as
    /// different values and both notify, even if they render alike.
    /// </summary>
    public string Group1TextColor
    {
        get => _Group1TextColor; set
        {
            if (string.Equals(_Group1TextColor, value, StringComparison.Ordinal)) return;
            _Group1TextColor = value;
            OnPropertyChanged(nameof(Group1TextColor));
            PropertyChanged(nameof(Group1TextColor));
        }
    }
    private string _Group1BackgroundColor;
    /// <summary>
    /// The background colour follows the same exact-text rule as the text colour.
    /// </summary>
    public string Group1BackgroundColor
    {
           get => _Group1BackgroundColor; set
        {
            if (string.Equals(_Group1BackgroundColor, value, StringComparison.Ordinal)) return;
            _Group1BackgroundColor = value;
            OnPropertyChanged(nameof(Group1BackgroundColor));
            PropertyChanged(nameof(Group1BackgroundColor));
        }
    }
    private string _Group2Text;
    /// <summary>
    /// Group 2 mirrors Group 1 member for member. A change to one group's properties never touches
    /// another group's fields.
    /// </summary>
    public string Group2Text
    {
        get => _Group2Text; set
        {
            if (string.Equals(_Group2Text, value, StringComparison.Ordinal)) return;
            _Group2Text = value;
            OnPropertyChanged(nameof(Group2Text));
            PropertyChanged(nameof(Group2Text));
        }
    }
    private bool _Group2IsVisable;
    /// <summary>
    /// The visibility of each group is independent of its text, so a group can be visible with null
    /// text.
    /// </summary>
    public bool Group2IsVisable
    {
        get => _Group2IsVisable; set
        {
            if (_Group2IsVisable == value) return; _Group2IsVisable = value; OnPropertyChanged(nameof(Group2IsVisable));
            PropertyChanged(nameof(Group2IsVisable));
        }
    }
    private string _Group2TextColor;
    public string Group2TextColor
    {
        get => _Group2TextColor; set
        {
            if (string.Equals(_Group2TextColor, value, StringComparison.Ordinal)) return;
            _Group2TextColor = value;
            OnPropertyChanged(nameof(Group2TextColor));
            PropertyChanged(nameof(Group2TextColor));
        }
    }
    private string _Group2BackgroundColor;
    public string Group2BackgroundColor
    {
        get => _Group2BackgroundColor; set
        {
            if (string.Equals(_Group2BackgroundColor, value, StringComparison.Ordinal)) return;
            _Group2BackgroundColor = value;
            OnPropertyChanged(nameof(Group2BackgroundColor));
            PropertyChanged(nameof(Group2BackgroundColor));
        }
    }
    private string _Group3Text;
    /// <summary>
    /// Group 3 completes the set of three, following the same four-property pattern.
    /// </summary>
    public string Group3Text
    {
        get => _Group3Text; set
        {
            if (string.Equals(_Group3Text, value, StringComparison.Ordinal)) return;
            _Group3Text = value;
            OnPropertyChanged(nameof(Group3Text));
            PropertyChanged(nameof(Group3Text));
        }
    }
    private bool _Group3IsVisable;
    public bool Group3IsVisable
    {
        get => _Group3IsVisable; set
        {
            if (_Group3IsVisable == value) return; _Group3IsVisable = value; OnPropertyChanged(nameof(Group3IsVisable));
            PropertyChanged(nameof(Group3IsVisable));
        }
    }
    private string _Group3TextColor;
    public string Group3TextColor
    {
        get => _Group3TextColor; set
        {
            if (string.Equals(_Group3TextColor, value, StringComparison.Ordinal)) return;
            _Group3TextColor = value;
            OnPropertyChanged(nameof(Group3TextColor));
            PropertyChanged(nameof(Group3TextColor));
        }
    }
    private string _Group3BackgroundColor;
    public string Group3BackgroundColor
    {
        // The last colour setter for Group 3 uses the same ordinal guard as the others.
        get => _Group3BackgroundColor; set
        {
            if (string.Equals(_Group3BackgroundColor, value, StringComparison.Ordinal)) return;
            _Group3BackgroundColor = value;
            OnPropertyChanged(nameof(Group3BackgroundColor));
            PropertyChanged(nameof(Group3BackgroundColor));
        }
    }
    private bool _KeyboardIsVisible;
    /// <summary>
    /// The keyboard visibility flag starts false.
    /// </summary>
    public bool KeyboardIsVisible
    {
        get => _KeyboardIsVisible; set
        {
            if (_KeyboardIsVisible == value) return; _KeyboardIsVisible = value; OnPropertyChanged(nameof(KeyboardIsVisible));
            PropertyChanged(nameof(KeyboardIsVisible));
        }
    }
    /// <summary>
    /// The width starts at the struct's default value until something assigns it.
    /// </summary>
    private GridLength _GroupPaymentColumnWidth;
    public GridLength GroupPaymentColumnWidth
    {
        get => _GroupPaymentColumnWidth; set
        {
            // GridLength is compared with ==. Assigning an equal width again returns early and
            // raises nothing.
            if (_GroupPaymentColumnWidth == value) return; _GroupPaymentColumnWidth = value; OnPropertyChanged(nameof(GroupPaymentColumnWidth));
            PropertyChanged(nameof(GroupPaymentColumnWidth));
        }
    }
    public bool MaterialTypesVisible
    {
        get => _MaterialTypesVisible; set
        {
            if (_MaterialTypesVisible == value) return; _MaterialTypesVisible = value; OnPropertyChanged(nameof(MaterialTypesVisible));
            PropertyChanged(nameof(MaterialTypesVisible));
            // This runs only when the value changes to true, and only after both notifications.
            // Changing to false leaves the row colours as they are. Setting true while already
            // true exits at the early return, so the method does not run again.
            if (value)
                SetRowColorIfMaterialTypesVisible();
        }
    }
    public bool PayVisible
    {
        get => _PayVisible; set
        {
            // PayVisible and PhotoIDVisible are plain independent flags with no extra side effects
            // beyond notification.
            if (_PayVisible == value) return; _PayVisible = value; OnPropertyChanged(nameof(PayVisible));
            PropertyChanged(nameof(PayVisible));
        }
    }
    public bool PhotoIDVisible
    {
        get => _PhotoIDVisible; set
        {
            if (_PhotoIDVisible == value) return; _PhotoIDVisible = value; OnPropertyChanged(nameof(PhotoIDVisible));
            PropertyChanged(nameof(PhotoIDVisible));
        }
    }
    private string _LabelIDNumberText;
    /// <summary>
    /// The label text for the ID number uses the same ordinal string guard.
    /// </summary>
    public string LabelIDNumberText
    {
        get => _LabelIDNumberText; set
        {
            if (string.Equals(_LabelIDNumberText, value, StringComparison.Ordinal)) return;
            _LabelIDNumberText = value;
            OnPropertyChanged(nameof(LabelIDNumberText));
            PropertyChanged(nameof(LabelIDNumberText));
        }
    }

    private bool _StatDecRequired;
    /// <summary>
    /// The requirement flag is separate from the _StatDec and _StatDec1 backing fields declared
    /// below. Setting StatDecRequired changes neither.
    /// </summary>
    public bool StatDecRequired
    {
        get => _StatDecRequired; set
        {
            if (_StatDecRequired == value) return; _StatDecRequired = value; OnPropertyChanged(nameof(StatDecRequired));
            PropertyChanged(nameof(StatDecRequired));
        }
    }

    /// <summary>
    /// Fields declared without an access modifier are private by default in C#, the same as those
    /// marked private.
    /// </summary>
    bool _CommercialAgreement;
    bool _IsVisibleCommercialAgreement;
    bool _IsVisibleStatDec;
    private string _ErrorMessage;
    private bool _ErrorMessageVisible;
    private bool _CustomerVisible;
    private bool _CollectDetailsVisible;
    private bool _ServiceFeeEnabled;
    private bool _ServiceFeeReadOnly;
    private bool _ServiceFeeVisible;
    private bool _PerContainerVisible;
    private string _PickerIDType;
    private string _SelectedIDTypeId;
    private bool _StatDec;
    private bool _StatDecEnabled;
    private bool _chkIDrequired;
    bool _MaterialTypesVisible;
    bool _PayVisible;
    bool _PhotoIDVisible;
    private bool _StatDec1;
    private string _StatDeclabelText;
    string _SchemeEntrytxt;
    /// <summary>
    /// This compile-time constant is the two-character text colon-then-space. Being const, it
    /// cannot be changed at run time.
    /// </summary>
    const string SelectedCrpSeperator = ": ";
    bool _SchemeEntryEnabled;
    string _btnEFTRefundText;
    private string _LastTransactionText1;
    private string _LastTransactionText2;
    string _maskedMobileNumber;
    private string _SuburdPostCode;
    private string _FreindlyName;
    private string _PreferredPayment1;
    /// <summary>
    /// This flag and the following bools start false.
    /// </summary>
    private bool MaximumValueOverriden;
    private bool _MemberGridVisible;
    private string _CharityName;
    private bool _preferredpayment1Visible;
    private bool _preferredpayment2Visible;
    /// <summary>
    /// The count starts at 0.
    /// </summary>
    int saveCRPcount;
    /// <summary>
    /// This flag is explicitly initialised to false, which matches the default.
    /// </summary>
    bool NoAgreementOverridden = false;
    private bool _ShowCounterScanButton;
    bool _btnHelpEnabled;
    bool _ScreenEnabled;
    string _Row2Image;
    string _PrintButtonText;
    string _SchemeEntrytxt2;
    bool _CaptureSchemeIdForCash;
    string _SchemeIdText;
    bool _NoBagLabel;
    string CustomerType;
    string CustomerABN;
    bool _NoPostcode;
    string _Postcodetxt;
    string InvoiceId;
    /// <summary>
    /// The position starts at 0, which is also the first valid index of a list.
    /// </summary>
    int rememberedPos = 0;
    /// <summary>
    /// The GST amount is a double that starts at 0.
    /// </summary>
    private double GSTAmount;
    /// <summary>
    /// The flag starts false and raises no notification when changed.
    /// </summary>
    bool refundingNow = false;
    int _LabelSchemeIdColumnSpan;
    /// <summary>
    /// The enum field starts at the CounterMode value numbered 0 until it is assigned.
    /// </summary>
    private CounterMode CounterBagDropMode;
    private bool _CounterScanButtonVisible;
    string BagDropLabelId;
    
    private string _CustomerName;
    /// <summary>
    /// The list starts null, so code must assign it before enumerating it.
    /// </summary>
    private List<BELVADOR.Models.Sqlite.ShipperUnit> _activeShipperUnits;
    List<BELVADOR.Models.UITransactionMaterial> _UITransactionMaterials;
    /// <summary>
    /// Unlike the other lists here, this one is created empty up front. Counting or enumerating it
    /// before anything fills it gives zero items instead of a null reference.
    /// </summary>
    List<BELVADOR.Models.Sqlite.ContainerReturnPoint62> _Participants = new List<BELVADOR.Models.Sqlite.ContainerReturnPoint62>();
    string _VerificationId;
    string _VerificationName;
    string _VerificationTypeName;
    string _VerificationTypeId;
    /// <summary>
    /// The bay list starts null and is not created here.
    /// </summary>
    List<string> _bays;
    private string _DoneTextColor;
    private string _DoneBackgroundColor;

    private string _PrintTextColor;
    private string _PrintBackgroundColor;

    private string _ReprintTextColor;
    private string _ReprintBackgroundColor;
    //network status messages
    private string _NetworkStatusText;
    private string _CoordinationStatusText;
    //end network
    bool _SchemeIdButtonIsVisable;
    bool _NonMemberButtonIsVisible;
    bool _EFTRefundButtonIsVisable;
    bool _OtherPaymentButtonIsVisable;

    /// <summary>
    /// The six selection flags start false, so no refund or payment option counts as selected on a
    /// fresh instance.
    /// </summary>
    bool _DonationRefundSelected;
    bool _GroupRefundSelected;
    bool _CashRefundSelected;
    bool _EFTRefundSelected;
    bool _SchemeIdSelected;
    bool _OtherPaymentSelected;

    /// <summary>
    /// The button enable flags also start false, so these buttons start disabled until set.
    /// </summary>
    bool _CashButtonEnable;
    bool _SchemeButtonEnable;
    bool _DonationButtonEnable;
    bool _GroupButtonEnable;
    bool _OtherButtonEnable;
    bool _PrintButtonEnabled;

 
    private string _TotalRefund;

    #endregion Public Variables

    #region XAML Binded Variables
    /// <summary>
    /// These backing fields for XAML-bound values start at false or null, like the rest.
    /// </summary>
    private bool _IsDetailsVisible;
    private bool _IsNumberPadVisible1;
    private bool _IsNumberPadVisible;
    private bool _IsResetVisible;
    private bool _BagIssueIsVisable;
    private bool _SchemeIdEntryIsVisible;
    private bool _NoPostcodeCheckIsVisible;
    private bool _PostcodeEntryIsVisible;
    private bool _ReprintIsEnabled;
    string _btnDonationPaymentTextColor;
    string _btnDonationPaymentBackgroundColor;
    string _btnNonMemberTextColor;
    string _btnNonMemberBackgroundColor;
    string _btnMemberTextColor;
    string _btnMemberBackgroundColor;
    string _btnCashRefundTextColor;
    string _btnGroupRefundTextColor;
    string _btnEFTRefundTextColor;
    string _btnCashRefundBackgroundColor;
    string _btnGroupRefundBackgroundColor;
    string _btnEFTRefundBackgroundColor;
    string _btnSchemeIdTextColor;
    string _btnSchemeIdBackgroundColor;
    string _btnOtherPaymentTextColor;
    string _btnOtherPaymentBackgroundColor;
    #endregion

    #region Uncategorized
    private bool _BaysIsEnabled;
    #endregion

    #region POS UI
    /// <summary>
    /// Fifteen asset ID strings and fifteen bay strings, numbered 1 to 15, give one of each per
    /// row. All start null.
    /// </summary>
    private string _ReprintText;
    private string _Row1AssetId;
    private string _Row2AssetId;
    private string _Row3AssetId;
    private string _Row4AssetId;
    private string _Row5AssetId;
    private string _Row6AssetId;
    private string _Row7AssetId;
    private string _Row8AssetId;
    private string _Row9AssetId;
    private string _Row10AssetId;
    private string _Row11AssetId;
    private string _Row12AssetId;
    private string _Row13AssetId;
    private string _Row14AssetId;
    private string _Row15AssetId;
    private string _Row1Bay;
    private string _Row2Bay;
    private string _Row3Bay;
    private string _Row4Bay;
    private string _Row5Bay;
    private string _Row6Bay;
    private string _Row7Bay;
    private string _Row8Bay;
    private string _Row9Bay;
    private string _Row10Bay;
    private string _Row11Bay;
    private string _Row12Bay;
    private string _Row13Bay;
    private string _Row14Bay;
    private string _Row15Bay;
    /// <summary>
    /// The print and done enable flags start false.
    /// </summary>
    private bool _PrintEnabled;
    private bool _DoneEnabled;
    private bool _KioskButtonIsVisable;
    private bool _BayButtonsEnabled;
    private string _StatusText;
    #endregion POS UI

    #region Network & Coordination

    /// <summary>
    /// The network, printer and coordination status strings start null until assigned.
    /// </summary>
    private string _NetworkStatus;
    private string _PrinterStatus;
    private string _CoordStatus;

    private string _PrinterStatusText;

    /// <summary>
    /// The loyalty flag starts false, meaning disabled.
    /// </summary>
    private bool _LoyaltyEnabled;

    #endregion Network & Coordination

    private string _BagIssueText;
    /// <summary>
    /// The selected CRP and loyalty program are stored as text. They start null.
    /// </summary>
    private string _SelectedCRP;
    private string _SelectedLoyaltyProgram;
    #region XAML Action Variables
    /// <summary>
    /// The member and non-member selection flags start false, so neither is chosen initially.
    /// </summary>
    private bool _NonMemberSelected;
    private bool _MemberSelected;
    bool _MemberPaymentOptionsVisible;
    bool _NonMemberPaymentOptionsVisible;
    bool _IsVisibleCommercialAgreement1;
    bool _IsVisibleStatDec1;
    #endregion

    #region Pre-Loaded Static Values
    #endregion
    /// <summary>
    /// This public field starts at 0, which is a valid first index rather than a none-selected
    /// marker such as -1. Assigning it raises no notification.
    /// </summary>
    public int SelectedMaterialIndex;
    #region Commands
    /// <summary>
    /// None of these ICommand fields has an initializer, so each is null until assigned. Calling
    /// Execute on one before that throws NullReferenceException.
    /// </summary>
    ICommand GroupRefundCommand;
    ICommand EFTRefundCommand;
    ICommand OtherPaymentCommand;
    ICommand PrintCommand;
    ICommand DoneCommand;
    ICommand ScanCommand;
    ICommand HelpCommand;
    ICommand DebugCommand;
    ICommand ChangeBayCommand;
    ICommand ResetCommand;
    ICommand CashRefundCommand;
    ICommand NumberPadCommand;
    ICommand ContainerPlusCommand;
    ICommand ContainerMinusCommand;
    ICommand MemberRefundCommand;
    ICommand NonMemberRefundCommand;
    ICommand ReprintCommand;
    ICommand ResetBagIssueCommand;
    ICommand btnMemberPaymentCommand;
    ICommand SubmitCommitCommand;
    ICommand SubmitCommitEnterCommand;
    ICommand SubmitCommitTapCommand;
    ICommand PhotoIDCommand;
    ICommand ChangeSchemeEntryCommand;
    ICommand ChangeDirectionCommand;
    ICommand ChangeDirectionCommand1;
    ICommand ChangeMemberEntryCommand;
    ICommand CommercialAgreementCommand1;
    ICommand GsrBoxChangedCommand;
    ICommand HomeCommand;
    ICommand FinishCommand;
    ICommand CaptureIDCommand;
    ICommand ListCounterButtonDownCommand;
    ICommand ListCounterButtonUpCommand;
    ICommand LoyaltyCommand;
    ICommand UpArrowCommand;
    ICommand DownArrowCommand;
    ICommand BackCommand;
    ICommand BackToChangeCommand;
    ICommand ScanButtonCommand;
    ICommand ScanCounterCommand;
    ICommand ScanReusableCounterCommand;
    ICommand ButtonClickCommand;
    ICommand AnyButtonClickCommand;
    ICommand KioskButtonClickCommand;
    ICommand DecrementContainerTypeQuantityCommand;
    ICommand HandleContainerQtyCommand;
    ICommand ChangeContainerTypeCommand;
    ICommand SubmitMemberCommand;
    ICommand SubmitSchemeIdCommand;
    ICommand EntryMemberNumberCommand;
    ICommand FollowOnCommand;
    ICommand RequestRefundCommand;
    ICommand LogErrorCommand;
    ICommand RowButtonCommand;
    //business id for agreements only
    ICommand ParticipantSelectedCommand;
    /// <summary>
    /// Like the others, this command field starts null.
    /// </summary>
    ICommand BusinessIDSelectCarwashCommand;
    ICommand StatDecCommand;
    ICommand CommercialAgreementCommand;
    ICommand CollectCommand;
    ICommand CancelCommand;
    ICommand ServiceFeeCommand;
    ICommand PerContainerCommand;
    ICommand AgreementCommand;
    ICommand SearchCommand;
    ICommand KeyboardCommand;
    ICommand DonationRefundCommand;
    ICommand SchemeIdCommand;
    ICommand ClearCommand;
    ICommand BagDropCommand;
    ICommand PostcodeCommand;
    ICommand NoPostcodeCommand;
    #endregion

    #region Commands
    // Backing fields of the command properties in CounterViewModel.4 and .5.
    private ICommand _Group1Command, _Group2Command, _Group3Command, _IDTypeCommand, _ContinuePressedCommand, _ClosePressedCommand, _ResetPressedCommand, _Row1BayCommand, _Row2BayCommand, _Row3BayCommand, _Row4BayCommand, _Row5BayCommand, _Row6BayCommand, _Row7BayCommand, _Row8BayCommand, _Row9BayCommand, _Row10BayCommand, _Row11BayCommand, _Row12BayCommand, _Row13BayCommand, _Row14BayCommand, _Row15BayCommand, _LoyaltyProgramCommand, _HidePressedCommand, _CRPCommand, _PrinterStatusCommand, _TransactionUploadStatusCommand, _CoordinationStatusCommand, _KioskPressedCommand, _CashRefundPressedCommand, _EFTRefundPressedCommand, _SchemeIdPressedCommand, _OtherPaymentPressedCommand, _HideKeyPadPressedCommand, _PrintPressedCommand, _EmailClickedCommand, _ReprintPressedCommand, _DonePressedCommand, _ProductSearchCommand, _Bay1PressedCommand, _Bay2PressedCommand, _Bay3PressedCommand, _Bay4PressedCommand, _Bay5PressedCommand, _Bay6PressedCommand, _Bay7PressedCommand, _Bay8PressedCommand, _Bay9PressedCommand, _Bay10PressedCommand, _Bay11PressedCommand, _Bay12PressedCommand, _Setup1PressedCommand, _Setup2PressedCommand, _Setup3PressedCommand, _Setup4PressedCommand, _Setup5PressedCommand, _Setup6PressedCommand, _Setup7PressedCommand, _Setup8PressedCommand, _Setup9PressedCommand, _Setup10PressedCommand, _Setup11PressedCommand, _Setup12PressedCommand, _Setup13PressedCommand, _Setup14PressedCommand, _Setup15PressedCommand, _BagIssueCommand, _MemberPressedCommand, _NonMemberPressedCommand, _DonationPaymentPressedCommand, _GroupPaymentPressedCommand, _SearchmemberPressedCommand, _SearchCharityPressedCommand;
    #endregion Commands

    /// <summary>
    /// Both flags start false.
    /// </summary>
    private bool Cancelled1, printingNow1;
}
