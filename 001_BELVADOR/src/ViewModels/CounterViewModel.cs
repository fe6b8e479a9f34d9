/*
 * Holds the bindable state of a counter screen as a partial view model class, with one property
 * per value the screen shows or edits. Each property wraps a backing field declared elsewhere in
 * the class. Every setter follows the same order: compare the incoming value with the field,
 * return early if they are equal, store it, then call OnPropertyChanged and PropertyChanged with
 * the property's name. Cancelled and printingNow call only OnPropertyChanged. Equality uses the C#
 * == operator, so strings, bools and ints compare by value and the two List properties compare by
 * reference.
 */
using BELVADOR.Models.Sqlite;
using System.Collections.Generic;
using System.Windows;
using Microsoft.Maui.Graphics;
using BELVADOR.Services;
using MauiPopup;
using Microsoft.Maui.Platform;
using NodaTime.Extensions;
using NodaTime;

using Microsoft.Maui.ApplicationModel;
using System.Net.Sockets;


namespace BELVADOR.ViewModels;

public partial class CounterViewModel : BaseViewModel
{
    /// <summary>
    /// The flag for the agreement itself. Its setter is the pattern every property below repeats,
    /// so the notes on its steps hold for all of them.
    /// </summary>
    public bool CommercialAgreement
    {
        get => _CommercialAgreement;
        set
        {
            // The equality check stops an assignment of the current value from raising any
            // notification. This matters when a two-way binding writes back the value it just
            // received, which would otherwise start another round of change events.
            if (_CommercialAgreement == value)
                return;
            // The field is stored before either notification. Any handler that reads
            // CommercialAgreement during the callbacks therefore sees the new value, not the old
            // one.
            _CommercialAgreement = value;
            // nameof ties the string to the property symbol, so the name sent always matches the
            // member. OnPropertyChanged runs first, then the second call with the same name
            // follows on the next line.
            OnPropertyChanged(nameof(CommercialAgreement));
            PropertyChanged(nameof(CommercialAgreement));
        }
    }

    /// <summary>
    /// Controls whether the agreement option is shown. Nothing in either setter links it to
    /// CommercialAgreement, so hiding the option leaves the agreement value as it was.
    /// </summary>
    public bool IsVisibleCommercialAgreement
    {
        get => _IsVisibleCommercialAgreement;
        set
        {
            if (_IsVisibleCommercialAgreement == value)
                return;
            _IsVisibleCommercialAgreement = value;
            OnPropertyChanged(nameof(IsVisibleCommercialAgreement));
            PropertyChanged(nameof(IsVisibleCommercialAgreement));
        }
    }

    /// <summary>
    /// A visibility flag for the statutory-declaration area. It is independent of StatDec, StatDec1
    /// and StatDecEnabled, so each of those must be set on its own.
    /// </summary>
    public bool IsVisibleStatDec
    {
        get => _IsVisibleStatDec;
        set
        {
            if (_IsVisibleStatDec == value)
                return;
            _IsVisibleStatDec = value;
            OnPropertyChanged(nameof(IsVisibleStatDec));
            PropertyChanged(nameof(IsVisibleStatDec));
        }
    }

    /// <summary>
    /// A string compared with ==, which is an ordinal value comparison. Assigning "Text" over
    /// "Text" raises nothing, but assigning "" over null raises both notifications because null and
    /// the empty string are not equal.
    /// </summary>
    public string StatDeclabelText
    {
        get => _StatDeclabelText;
        set
        {
            if (_StatDeclabelText == value)
                return;
            _StatDeclabelText = value;
            OnPropertyChanged(nameof(StatDeclabelText));
            PropertyChanged(nameof(StatDeclabelText));
        }
    }

    /// <summary>
    /// The first of four verification strings (type id, type name, name, id). No setter derives one
    /// from another, so setting VerificationTypeId leaves VerificationTypeName unchanged until it
    /// is assigned too.
    /// </summary>
    public string VerificationTypeId
    {
        get => _VerificationTypeId;
        set
        {
            if (_VerificationTypeId == value)
                return;
            _VerificationTypeId = value;
            OnPropertyChanged(nameof(VerificationTypeId));
            PropertyChanged(nameof(VerificationTypeId));
        }
    }

    public string VerificationTypeName
    {
        get => _VerificationTypeName;
        set
        {
            if (_VerificationTypeName == value)
                return;
            _VerificationTypeName = value;
            OnPropertyChanged(nameof(VerificationTypeName));
            PropertyChanged(nameof(VerificationTypeName));
        }
    }

    /// <summary>
    /// Each of these verification setters raises notifications only for its own name. A control
    /// bound to VerificationId is not refreshed when VerificationName changes.
    /// </summary>
    public string VerificationName
    {
        get => _VerificationName;
        set
        {
            if (_VerificationName == value)
                return;
            _VerificationName = value;
            OnPropertyChanged(nameof(VerificationName));
            PropertyChanged(nameof(VerificationName));
        }
    }

    public string VerificationId
    {
        get => _VerificationId;
        set
        {
            if (_VerificationId == value)
                return;
            _VerificationId = value;
            OnPropertyChanged(nameof(VerificationId));
            PropertyChanged(nameof(VerificationId));
        }
    }

    /// <summary>
    /// Stored as given with no check against a list of choices, so any string, including null, is
    /// accepted and announced.
    /// </summary>
    public string PickerIDType
    {
        get => _PickerIDType;
        set
        {
            if (_PickerIDType == value)
                return;
            _PickerIDType = value;
            OnPropertyChanged(nameof(PickerIDType));
            PropertyChanged(nameof(PickerIDType));
        }
    }

    /// <summary>
    /// Reads and writes the field Cancelled1 rather than an underscore-prefixed field. Unlike most
    /// properties here, it calls only OnPropertyChanged, so a listener that depends only on the
    /// PropertyChanged call gets nothing for this property.
    /// </summary>
    public bool Cancelled
    {
        get => Cancelled1;
        set
        {
            if (Cancelled1 == value)
                return;
            Cancelled1 = value;
            OnPropertyChanged(nameof(Cancelled));
        }
    }

    /// <summary>
    /// Enabled state for the statutory-declaration control, kept apart from its checked value in
    /// StatDec. Disabling it does not clear StatDec.
    /// </summary>
    public bool StatDecEnabled
    {
        get => _StatDecEnabled;
        set
        {
            if (_StatDecEnabled == value)
                return;
            _StatDecEnabled = value;
            OnPropertyChanged(nameof(StatDecEnabled));
            PropertyChanged(nameof(StatDecEnabled));
        }
    }

    /// <summary>
    /// StatDec and StatDec1 are separate bools with separate fields. Setting one to true leaves the
    /// other unchanged, and each notifies only under its own name.
    /// </summary>
    public bool StatDec
    {
        get => _StatDec;
        set
        {
            if (_StatDec == value)
                return;
            _StatDec = value;
            OnPropertyChanged(nameof(StatDec));
            PropertyChanged(nameof(StatDec));
        }
    }

    /// <summary>
    /// A bool, so only a real change between true and false raises notifications. Assigning false
    /// over false does nothing.
    /// </summary>
    public bool chkIDrequired
    {
        get => _chkIDrequired;
        set
        {
            if (_chkIDrequired == value)
                return;
            _chkIDrequired = value;
            OnPropertyChanged(nameof(chkIDrequired));
            PropertyChanged(nameof(chkIDrequired));
        }
    }

    public bool StatDec1
    {
        get => _StatDec1;
        set
        {
            if (_StatDec1 == value)
                return;
            _StatDec1 = value;
            OnPropertyChanged(nameof(StatDec1));
            PropertyChanged(nameof(StatDec1));
        }
    }

    /// <summary>
    /// The early return means assigning the same message twice raises one notification, not two.
    /// For example, with "Error" already stored, assigning "Error" again is ignored. To make a
    /// binding see it again, the value has to change in between, such as to null and back.
    /// </summary>
    public string ErrorMessage
    {
        get => _ErrorMessage;
        set
        {
            if (_ErrorMessage == value)
                return;
            _ErrorMessage = value;
            OnPropertyChanged(nameof(ErrorMessage));
            PropertyChanged(nameof(ErrorMessage));
        }
    }

    /// <summary>
    /// The first of two independent last-transaction lines. Each holds whatever string is assigned,
    /// with no formatting applied here.
    /// </summary>
    public string LastTransactionText1
    {
        get => _LastTransactionText1;
        set
        {
            if (_LastTransactionText1 == value)
                return;
            _LastTransactionText1 = value;
            OnPropertyChanged(nameof(LastTransactionText1));
            PropertyChanged(nameof(LastTransactionText1));
        }
    }

    public string LastTransactionText2
    {
        get => _LastTransactionText2;
        set
        {
            if (_LastTransactionText2 == value)
                return;
            _LastTransactionText2 = value;
            OnPropertyChanged(nameof(LastTransactionText2));
            PropertyChanged(nameof(LastTransactionText2));
        }
    }

    /// <summary>
    /// Stores the string exactly as assigned. No masking happens in this setter, so the caller must
    /// pass text that is already in its final form.
    /// </summary>
    public string maskedMobileNumber
    {
        get => _maskedMobileNumber;
        set
        {
            if (_maskedMobileNumber == value)
                return;
            _maskedMobileNumber = value;
            OnPropertyChanged(nameof(maskedMobileNumber));
            PropertyChanged(nameof(maskedMobileNumber));
        }
    }

    /// <summary>
    /// The backing field is _SuburdPostCode, but the notifications carry the property name
    /// "SuburbPostCode", which is what bindings match on.
    /// </summary>
    public string SuburbPostCode
    {
        get => _SuburdPostCode;
        set
        {
            if (_SuburdPostCode == value)
                return;
            _SuburdPostCode = value;
            OnPropertyChanged(nameof(SuburbPostCode));
            PropertyChanged(nameof(SuburbPostCode));
        }
    }

    /// <summary>
    /// The name is used as it stands, and bindings must spell it the same way. The string passed to
    /// the notifications is produced by nameof, so it matches exactly.
    /// </summary>
    public string FreindlyName
    {
        get => _FreindlyName;
        set
        {
            if (_FreindlyName == value)
                return;
            _FreindlyName = value;
            OnPropertyChanged(nameof(FreindlyName));
            PropertyChanged(nameof(FreindlyName));
        }
    }

    /// <summary>
    /// A single preferred-payment string. Its visibility is held separately in
    /// Preferredpayment1Visible, and neither setter changes the other.
    /// </summary>
    public string PreferredPayment1
    {
        get => _PreferredPayment1;
        set
        {
            if (_PreferredPayment1 == value)
                return;
            _PreferredPayment1 = value;
            OnPropertyChanged(nameof(PreferredPayment1));
            PropertyChanged(nameof(PreferredPayment1));
        }
    }

    /// <summary>
    /// Visibility of the member grid. Toggling it does not clear CustomerName or any other member
    /// value held here.
    /// </summary>
    public bool MemberGridVisible
    {
        get => _MemberGridVisible;
        set
        {
            if (_MemberGridVisible == value)
                return;
            _MemberGridVisible = value;
            OnPropertyChanged(nameof(MemberGridVisible));
            PropertyChanged(nameof(MemberGridVisible));
        }
    }

    /// <summary>
    /// The first of two payment-row visibility flags. The two flags are independent, so both can be
    /// true or both false at once.
    /// </summary>
    public bool Preferredpayment1Visible
    {
        get => _preferredpayment1Visible;
        set
        {
            if (_preferredpayment1Visible == value)
                return;
            _preferredpayment1Visible = value;
            OnPropertyChanged(nameof(Preferredpayment1Visible));
            PropertyChanged(nameof(Preferredpayment1Visible));
        }
    }

    /// <summary>
    /// Stored verbatim. An empty string and null are different values under ==, so switching
    /// between them still raises notifications.
    /// </summary>
    public string CharityName
    {
        get => _CharityName;
        set
        {
            if (_CharityName == value)
                return;
            _CharityName = value;
            OnPropertyChanged(nameof(CharityName));
            PropertyChanged(nameof(CharityName));
        }
    }

    /// <summary>
    /// The second payment-row visibility flag, with its own backing field. Setting it does not
    /// affect Preferredpayment1Visible.
    /// </summary>
    public bool Preferredpayment2Visible
    {
        get => _preferredpayment2Visible;
        set
        {
            if (_preferredpayment2Visible == value)
                return;
            _preferredpayment2Visible = value;
            OnPropertyChanged(nameof(Preferredpayment2Visible));
            PropertyChanged(nameof(Preferredpayment2Visible));
        }
    }

    /// <summary>
    /// Independent of CounterScanButtonVisible further down. Each has its own field and
    /// notification name, so a binding to one is not refreshed when the other changes.
    /// </summary>
    public bool ShowCounterScanButton
    {
        get => _ShowCounterScanButton;
        set
        {
            if (_ShowCounterScanButton == value)
                return;
            _ShowCounterScanButton = value;
            OnPropertyChanged(nameof(ShowCounterScanButton));
            PropertyChanged(nameof(ShowCounterScanButton));
        }
    }

    /// <summary>
    /// An enabled flag for the help button alone. It is separate from ScreenEnabled, so disabling
    /// the screen does not change this value.
    /// </summary>
    public bool btnHelpEnabled
    {
        get => _btnHelpEnabled;
        set
        {
            if (_btnHelpEnabled == value)
                return;
            _btnHelpEnabled = value;
            OnPropertyChanged(nameof(btnHelpEnabled));
            PropertyChanged(nameof(btnHelpEnabled));
        }
    }

    /// <summary>
    /// A single screen-wide flag. Setting it does not cascade to the other enabled or visible
    /// properties in this class.
    /// </summary>
    public bool ScreenEnabled
    {
        get => _ScreenEnabled;
        set
        {
            if (_ScreenEnabled == value)
                return;
            _ScreenEnabled = value;
            OnPropertyChanged(nameof(ScreenEnabled));
            PropertyChanged(nameof(ScreenEnabled));
        }
    }

    /// <summary>
    /// Holds an image reference as a plain string for the second row. No other row has an image
    /// property here.
    /// </summary>
    public string Row2Image
    {
        get => _Row2Image;
        set
        {
            if (_Row2Image == value)
                return;
            _Row2Image = value;
            OnPropertyChanged(nameof(Row2Image));
            PropertyChanged(nameof(Row2Image));
        }
    }

    /// <summary>
    /// Like Cancelled, it is backed by a field with a numeric suffix (printingNow1) and raises only
    /// OnPropertyChanged.
    /// </summary>
    public bool printingNow
    {
        get => printingNow1;
        set
        {
            if (printingNow1 == value)
                return;
            printingNow1 = value;
            OnPropertyChanged(nameof(printingNow));
        }
    }

    /// <summary>
    /// The button caption as a string. Changing it does not change printingNow, and changing
    /// printingNow does not change this caption.
    /// </summary>
    public string PrintButtonText
    {
        get => _PrintButtonText;
        set
        {
            if (_PrintButtonText == value)
                return;
            _PrintButtonText = value;
            OnPropertyChanged(nameof(PrintButtonText));
            PropertyChanged(nameof(PrintButtonText));
        }
    }

    /// <summary>
    /// Entry text held as a string. It is not linked to SchemeIdText, so the two can hold different
    /// values.
    /// </summary>
    public string SchemeEntrytxt2
    {
        get => _SchemeEntrytxt2;
        set
        {
            if (_SchemeEntrytxt2 == value)
                return;
            _SchemeEntrytxt2 = value;
            OnPropertyChanged(nameof(SchemeEntrytxt2));
            PropertyChanged(nameof(SchemeEntrytxt2));
        }
    }

    /// <summary>
    /// A plain flag with no side effects in its setter. It does not clear or fill SchemeEntrytxt2
    /// or SchemeIdText.
    /// </summary>
    public bool CaptureSchemeIdForCash
    {
        get => _CaptureSchemeIdForCash;
        set
        {
            if (_CaptureSchemeIdForCash == value)
                return;
            _CaptureSchemeIdForCash = value;
            OnPropertyChanged(nameof(CaptureSchemeIdForCash));
            PropertyChanged(nameof(CaptureSchemeIdForCash));
        }
    }

    /// <summary>
    /// A bool that notifies only on a real change. Setting it to true does not clear BagIssueText.
    /// </summary>
    public bool NoBagLabel
    {
        get => _NoBagLabel;
        set
        {
            if (_NoBagLabel == value)
                return;
            _NoBagLabel = value;
            OnPropertyChanged(nameof(NoBagLabel));
            PropertyChanged(nameof(NoBagLabel));
        }
    }

    /// <summary>
    /// Stored exactly as assigned, with no trimming, so "ABC " and "ABC" are different values and
    /// switching between them notifies.
    /// </summary>
    public string SchemeIdText
    {
        get => _SchemeIdText;
        set
        {
            if (_SchemeIdText == value)
                return;
            _SchemeIdText = value;
            OnPropertyChanged(nameof(SchemeIdText));
            PropertyChanged(nameof(SchemeIdText));
        }
    }

    /// <summary>
    /// NoPostcode and Postcodetxt are independent. Setting NoPostcode to true leaves any text
    /// already in Postcodetxt in place.
    /// </summary>
    public bool NoPostcode
    {
        get => _NoPostcode;
        set
        {
            if (_NoPostcode == value)
                return;
            _NoPostcode = value;
            OnPropertyChanged(nameof(NoPostcode));
            PropertyChanged(nameof(NoPostcode));
        }
    }

    /// <summary>
    /// Holds postcode text with no validation of length or characters in the setter.
    /// </summary>
    public string Postcodetxt
    {
        get => _Postcodetxt;
        set
        {
            if (_Postcodetxt == value)
                return;
            _Postcodetxt = value;
            OnPropertyChanged(nameof(Postcodetxt));
            PropertyChanged(nameof(Postcodetxt));
        }
    }

    /// <summary>
    /// An int compared by value. Going from 1 to 2 raises both notifications, while assigning 2
    /// over 2 returns early. No range is enforced, so zero or negative values are stored and
    /// announced like any other.
    /// </summary>
    public int LabelSchemeIdColumnSpan
    {
        get => _LabelSchemeIdColumnSpan;
        set
        {
            if (_LabelSchemeIdColumnSpan == value)
                return;
            _LabelSchemeIdColumnSpan = value;
            OnPropertyChanged(nameof(LabelSchemeIdColumnSpan));
            PropertyChanged(nameof(LabelSchemeIdColumnSpan));
        }
    }

    /// <summary>
    /// A separate flag from ShowCounterScanButton, with its own field and its own notification
    /// name.
    /// </summary>
    public bool CounterScanButtonVisible
    {
        get => _CounterScanButtonVisible;
        set
        {
            if (_CounterScanButtonVisible == value)
                return;
            _CounterScanButtonVisible = value;
            OnPropertyChanged(nameof(CounterScanButtonVisible));
            PropertyChanged(nameof(CounterScanButtonVisible));
        }
    }

    /// <summary>
    /// The first of fifteen asset-id properties, Row1AssetId through Row15AssetId, each with its
    /// own field. There is no indexed access, so code that works on row n must pick the property by
    /// name. For example, assigning Row3AssetId notifies only "Row3AssetId".
    /// </summary>
    public string Row1AssetId
    {
        get => _Row1AssetId;
        set
        {
            if (_Row1AssetId == value)
                return;
            _Row1AssetId = value;
            OnPropertyChanged(nameof(Row1AssetId));
            PropertyChanged(nameof(Row1AssetId));
        }
    }

    /// <summary>
    /// The rows share no state. Clearing one row's asset id does not shift the values held by the
    /// following rows.
    /// </summary>
    public string Row2AssetId
    {
        get => _Row2AssetId;
        set
        {
            if (_Row2AssetId == value)
                return;
            _Row2AssetId = value;
            OnPropertyChanged(nameof(Row2AssetId));
            PropertyChanged(nameof(Row2AssetId));
        }
    }

    public string Row3AssetId
    {
        get => _Row3AssetId;
        set
        {
            if (_Row3AssetId == value)
                return;
            _Row3AssetId = value;
            OnPropertyChanged(nameof(Row3AssetId));
            PropertyChanged(nameof(Row3AssetId));
        }
    }

    public string Row4AssetId
    {
        get => _Row4AssetId;
        set
        {
            if (_Row4AssetId == value)
                return;
            _Row4AssetId = value;
            OnPropertyChanged(nameof(Row4AssetId));
            PropertyChanged(nameof(Row4AssetId));
        }
    }

    public string Row5AssetId
    {
        get => _Row5AssetId;
        set
        {
            if (_Row5AssetId == value)
                return;
            _Row5AssetId = value;
            OnPropertyChanged(nameof(Row5AssetId));
            PropertyChanged(nameof(Row5AssetId));
        }
    }

    /// <summary>
    /// Each row setter only compares, stores and notifies. A row number has no meaning here beyond
    /// the property name.
    /// </summary>
    public string Row6AssetId
    {
        get => _Row6AssetId;
        set
        {
            if (_Row6AssetId == value)
                return;
            _Row6AssetId = value;
            OnPropertyChanged(nameof(Row6AssetId));
            PropertyChanged(nameof(Row6AssetId));
        }
    }

    public string Row7AssetId
    {
        get => _Row7AssetId;
        set
        {
            if (_Row7AssetId == value)
                return;
            _Row7AssetId = value;
            OnPropertyChanged(nameof(Row7AssetId));
            PropertyChanged(nameof(Row7AssetId));
        }
    }

    public string Row8AssetId
    {
        get => _Row8AssetId;
        set
        {
            if (_Row8AssetId == value)
                return;
            _Row8AssetId = value;
            OnPropertyChanged(nameof(Row8AssetId));
            PropertyChanged(nameof(Row8AssetId));
        }
    }

    public string Row9AssetId
    {
        get => _Row9AssetId;
        set
        {
            if (_Row9AssetId == value)
                return;
            _Row9AssetId = value;
            OnPropertyChanged(nameof(Row9AssetId));
            PropertyChanged(nameof(Row9AssetId));
        }
    }

    public string Row10AssetId
    {
        get => _Row10AssetId;
        set
        {
            if (_Row10AssetId == value)
                return;
            _Row10AssetId = value;
            OnPropertyChanged(nameof(Row10AssetId));
            PropertyChanged(nameof(Row10AssetId));
        }
    }

    /// <summary>
    /// The same pattern as rows 1 to 10. A duplicate asset id across two rows is accepted, because
    /// no setter looks at any other row.
    /// </summary>
    public string Row11AssetId
    {
        get => _Row11AssetId;
        set
        {
            if (_Row11AssetId == value)
                return;
            _Row11AssetId = value;
            OnPropertyChanged(nameof(Row11AssetId));
            PropertyChanged(nameof(Row11AssetId));
        }
    }

    public string Row12AssetId
    {
        get => _Row12AssetId;
        set
        {
            if (_Row12AssetId == value)
                return;
            _Row12AssetId = value;
            OnPropertyChanged(nameof(Row12AssetId));
            PropertyChanged(nameof(Row12AssetId));
        }
    }

    public string Row13AssetId
    {
        get => _Row13AssetId;
        set
        {
            if (_Row13AssetId == value)
                return;
            _Row13AssetId = value;
            OnPropertyChanged(nameof(Row13AssetId));
            PropertyChanged(nameof(Row13AssetId));
        }
    }

    public string Row14AssetId
    {
        get => _Row14AssetId;
        set
        {
            if (_Row14AssetId == value)
                return;
            _Row14AssetId = value;
            OnPropertyChanged(nameof(Row14AssetId));
            PropertyChanged(nameof(Row14AssetId));
        }
    }

    /// <summary>
    /// The last asset-id row, number fifteen. There is no property for a sixteenth row.
    /// </summary>
    public string Row15AssetId
    {
        get => _Row15AssetId;
        set
        {
            if (_Row15AssetId == value)
                return;
            _Row15AssetId = value;
            OnPropertyChanged(nameof(Row15AssetId));
            PropertyChanged(nameof(Row15AssetId));
        }
    }

    /// <summary>
    /// The first of fifteen bay strings, Row1Bay through Row15Bay, paired by number with the
    /// asset-id properties. Setting a bay does not touch the asset id of the same row, and the
    /// reverse is also true.
    /// </summary>
    public string Row1Bay
    {
        get => _Row1Bay;
        set
        {
            if (_Row1Bay == value)
                return;
            _Row1Bay = value;
            OnPropertyChanged(nameof(Row1Bay));
            PropertyChanged(nameof(Row1Bay));
        }
    }

    public string Row2Bay
    {
        get => _Row2Bay;
        set
        {
            if (_Row2Bay == value)
                return;
            _Row2Bay = value;
            OnPropertyChanged(nameof(Row2Bay));
            PropertyChanged(nameof(Row2Bay));
        }
    }

    public string Row3Bay
    {
        get => _Row3Bay;
        set
        {
            if (_Row3Bay == value)
                return;
            _Row3Bay = value;
            OnPropertyChanged(nameof(Row3Bay));
            PropertyChanged(nameof(Row3Bay));
        }
    }

    public string Row4Bay
    {
        get => _Row4Bay;
        set
        {
            if (_Row4Bay == value)
                return;
            _Row4Bay = value;
            OnPropertyChanged(nameof(Row4Bay));
            PropertyChanged(nameof(Row4Bay));
        }
    }

    public string Row5Bay
    {
        get => _Row5Bay;
        set
        {
            if (_Row5Bay == value)
                return;
            _Row5Bay = value;
            OnPropertyChanged(nameof(Row5Bay));
            PropertyChanged(nameof(Row5Bay));
        }
    }

    /// <summary>
    /// Bay values are strings compared ordinally, so "6" and "06" count as different and switching
    /// between them notifies.
    /// </summary>
    public string Row6Bay
    {
        get => _Row6Bay;
        set
        {
            if (_Row6Bay == value)
                return;
            _Row6Bay = value;
            OnPropertyChanged(nameof(Row6Bay));
            PropertyChanged(nameof(Row6Bay));
        }
    }

    public string Row7Bay
    {
        get => _Row7Bay;
        set
        {
            if (_Row7Bay == value)
                return;
            _Row7Bay = value;
            OnPropertyChanged(nameof(Row7Bay));
            PropertyChanged(nameof(Row7Bay));
        }
    }

    public string Row8Bay
    {
        get => _Row8Bay;
        set
        {
            if (_Row8Bay == value)
                return;
            _Row8Bay = value;
            OnPropertyChanged(nameof(Row8Bay));
            PropertyChanged(nameof(Row8Bay));
        }
    }

    public string Row9Bay
    {
        get => _Row9Bay;
        set
        {
            if (_Row9Bay == value)
                return;
            _Row9Bay = value;
            OnPropertyChanged(nameof(Row9Bay));
            PropertyChanged(nameof(Row9Bay));
        }
    }

    public string Row10Bay
    {
        get => _Row10Bay;
        set
        {
            if (_Row10Bay == value)
                return;
            _Row10Bay = value;
            OnPropertyChanged(nameof(Row10Bay));
            PropertyChanged(nameof(Row10Bay));
        }
    }

    public string Row11Bay
    {
        get => _Row11Bay;
        set
        {
            if (_Row11Bay == value)
                return;
            _Row11Bay = value;
            OnPropertyChanged(nameof(Row11Bay));
            PropertyChanged(nameof(Row11Bay));
        }
    }

    public string Row12Bay
    {
        get => _Row12Bay;
        set
        {
            if (_Row12Bay == value)
                return;
            _Row12Bay = value;
            OnPropertyChanged(nameof(Row12Bay));
            PropertyChanged(nameof(Row12Bay));
        }
    }

    public string Row13Bay
    {
        get => _Row13Bay;
        set
        {
            if (_Row13Bay == value)
                return;
            _Row13Bay = value;
            OnPropertyChanged(nameof(Row13Bay));
            PropertyChanged(nameof(Row13Bay));
        }
    }

    public string Row14Bay
    {
        get => _Row14Bay;
        set
        {
            if (_Row14Bay == value)
                return;
            _Row14Bay = value;
            OnPropertyChanged(nameof(Row14Bay));
            PropertyChanged(nameof(Row14Bay));
        }
    }

    /// <summary>
    /// The fifteenth and last bay property. It mirrors Row15AssetId and is likewise independent of
    /// it.
    /// </summary>
    public string Row15Bay
    {
        get => _Row15Bay;
        set
        {
            if (_Row15Bay == value)
                return;
            _Row15Bay = value;
            OnPropertyChanged(nameof(Row15Bay));
            PropertyChanged(nameof(Row15Bay));
        }
    }

    /// <summary>
    /// The selection is stored as a string, not as an item from a list. Any string is accepted with
    /// no check that it appears among available choices.
    /// </summary>
    public string SelectedCRP
    {
        get => _SelectedCRP;
        set
        {
            if (_SelectedCRP == value)
                return;
            _SelectedCRP = value;
            OnPropertyChanged(nameof(SelectedCRP));
            PropertyChanged(nameof(SelectedCRP));
        }
    }

    /// <summary>
    /// Free text with no link to NoBagLabel. Setting one leaves the other as it was.
    /// </summary>
    public string BagIssueText
    {
        get => _BagIssueText;
        set
        {
            if (_BagIssueText == value)
                return;
            _BagIssueText = value;
            OnPropertyChanged(nameof(BagIssueText));
            PropertyChanged(nameof(BagIssueText));
        }
    }

    /// <summary>
    /// The colours are held as strings, not Color values, and compared as text. For example,
    /// "#FFFFFF" replacing "#ffffff" raises notifications even though both describe the same
    /// colour, because == on strings is case-sensitive.
    /// </summary>
    public string DoneTextColor
    {
        get => _DoneTextColor;
        set
        {
            if (_DoneTextColor == value)
                return;
            _DoneTextColor = value;
            OnPropertyChanged(nameof(DoneTextColor));
            PropertyChanged(nameof(DoneTextColor));
        }
    }

    /// <summary>
    /// The background half of the Done pair. Each colour of a pair is set and announced on its own.
    /// </summary>
    public string DoneBackgroundColor
    {
        get => _DoneBackgroundColor;
        set
        {
            if (_DoneBackgroundColor == value)
                return;
            _DoneBackgroundColor = value;
            OnPropertyChanged(nameof(DoneBackgroundColor));
            PropertyChanged(nameof(DoneBackgroundColor));
        }
    }

    /// <summary>
    /// Same text-based comparison as the Done colours. Changing the print colours does not change
    /// PrintButtonText.
    /// </summary>
    public string PrintTextColor
    {
        get => _PrintTextColor;
        set
        {
            if (_PrintTextColor == value)
                return;
            _PrintTextColor = value;
            OnPropertyChanged(nameof(PrintTextColor));
            PropertyChanged(nameof(PrintTextColor));
        }
    }

    public string PrintBackgroundColor
    {
        get => _PrintBackgroundColor;
        set
        {
            if (_PrintBackgroundColor == value)
                return;
            _PrintBackgroundColor = value;
            OnPropertyChanged(nameof(PrintBackgroundColor));
            PropertyChanged(nameof(PrintBackgroundColor));
        }
    }

    /// <summary>
    /// Reprint colours have their own two fields. Updating the print colours does not carry over to
    /// these.
    /// </summary>
    public string ReprintTextColor
    {
        get => _ReprintTextColor;
        set
        {
            if (_ReprintTextColor == value)
                return;
            _ReprintTextColor = value;
            OnPropertyChanged(nameof(ReprintTextColor));
            PropertyChanged(nameof(ReprintTextColor));
        }
    }

    public string ReprintBackgroundColor
    {
        get => _ReprintBackgroundColor;
        set
        {
            if (_ReprintBackgroundColor == value)
                return;
            _ReprintBackgroundColor = value;
            OnPropertyChanged(nameof(ReprintBackgroundColor));
            PropertyChanged(nameof(ReprintBackgroundColor));
        }
    }

    /// <summary>
    /// Separate from NetworkStatus further down. Each has its own field, so code that wants both
    /// updated must set both.
    /// </summary>
    public string NetworkStatusText
    {
        get => _NetworkStatusText;
        set
        {
            if (_NetworkStatusText == value)
                return;
            _NetworkStatusText = value;
            OnPropertyChanged(nameof(NetworkStatusText));
            PropertyChanged(nameof(NetworkStatusText));
        }
    }

    /// <summary>
    /// Pairs with CoordStatus in the same way: two independent strings with two notification names.
    /// </summary>
    public string CoordinationStatusText
    {
        get => _CoordinationStatusText;
        set
        {
            if (_CoordinationStatusText == value)
                return;
            _CoordinationStatusText = value;
            OnPropertyChanged(nameof(CoordinationStatusText));
            PropertyChanged(nameof(CoordinationStatusText));
        }
    }

    /// <summary>
    /// Independent of PrinterStatus. A binding to one is not refreshed when only the other is
    /// assigned.
    /// </summary>
    public string PrinterStatusText
    {
        get => _PrinterStatusText;
        set
        {
            if (_PrinterStatusText == value)
                return;
            _PrinterStatusText = value;
            OnPropertyChanged(nameof(PrinterStatusText));
            PropertyChanged(nameof(PrinterStatusText));
        }
    }

    /// <summary>
    /// Holds the name as assigned. Hiding the member grid does not clear it.
    /// </summary>
    public string CustomerName
    {
        get => _CustomerName;
        set
        {
            if (_CustomerName == value)
                return;
            _CustomerName = value;
            OnPropertyChanged(nameof(CustomerName));
            PropertyChanged(nameof(CustomerName));
        }
    }

    /// <summary>
    /// Compared by reference, so calling Add or Remove on the current list raises no notification.
    /// Assigning a new list raises notifications even if its contents are identical. Assigning null
    /// over a list also notifies, and the getter then returns null.
    /// </summary>
    public List<string> LoyalitySchemes
    {
        get => _LoyalitySchemes;
        set
        {
            if (_LoyalitySchemes == value)
                return;
            _LoyalitySchemes = value;
            OnPropertyChanged(nameof(LoyalitySchemes));
            PropertyChanged(nameof(LoyalitySchemes));
        }
    }

    /// <summary>
    /// Same reference comparison as LoyalitySchemes. To show changed material types, assign a new
    /// list instance rather than editing the stored one in place.
    /// </summary>
    public List<MaterialType> MaterialTypes
    {
        get => _MaterialTypes;
        set
        {
            if (_MaterialTypes == value)
                return;
            _MaterialTypes = value;
            OnPropertyChanged(nameof(MaterialTypes));
            PropertyChanged(nameof(MaterialTypes));
        }
    }

    /// <summary>
    /// A visibility flag only. Setting it does not reset any of the values in this class.
    /// </summary>
    public bool IsResetVisible
    {
        get => _IsResetVisible;
        set
        {
            if (_IsResetVisible == value)
                return;
            _IsResetVisible = value;
            OnPropertyChanged(nameof(IsResetVisible));
            PropertyChanged(nameof(IsResetVisible));
        }
    }

    /// <summary>
    /// A plain flag. It does not clear or reload LoyalitySchemes when it changes.
    /// </summary>
    public bool LoyaltyEnabled
    {
        get => _LoyaltyEnabled;
        set
        {
            if (_LoyaltyEnabled == value)
                return;
            _LoyaltyEnabled = value;
            OnPropertyChanged(nameof(LoyaltyEnabled));
            PropertyChanged(nameof(LoyaltyEnabled));
        }
    }

    /// <summary>
    /// Separate from NetworkStatusText. Assigning one does not update the other.
    /// </summary>
    public string NetworkStatus
    {
        get => _NetworkStatus;
        set
        {
            if (_NetworkStatus == value)
                return;
            _NetworkStatus = value;
            OnPropertyChanged(nameof(NetworkStatus));
            PropertyChanged(nameof(NetworkStatus));
        }
    }

    /// <summary>
    /// The printer status string, with its own field and notification name, apart from
    /// PrinterStatusText.
    /// </summary>
    public string PrinterStatus
    {
        get => _PrinterStatus;
        set
        {
            if (_PrinterStatus == value)
                return;
            _PrinterStatus = value;
            OnPropertyChanged(nameof(PrinterStatus));
            PropertyChanged(nameof(PrinterStatus));
        }
    }

    /// <summary>
    /// The last of the three status strings. Like the other two, it is set directly and never
    /// derived from its matching text property.
    /// </summary>
    public string CoordStatus
    {
        get => _CoordStatus;
        set
        {
            if (_CoordStatus == value)
                return;
            _CoordStatus = value;
            OnPropertyChanged(nameof(CoordStatus));
            PropertyChanged(nameof(CoordStatus));
        }
    }
}
