/*
 * Holds the counter screen's bindable state: status and reprint text, fifteen entry strings,
 * fifteen bay-row strings, several lists, payment and refund selection flags, button enable and
 * visibility flags, and button colour strings. Each property reads a backing field, and the entry
 * and bay-row properties read slots of the shared _Entrytxt and _RowBays arrays. Each setter
 * returns early when the new value equals the current one. Otherwise it stores the value first and
 * then raises notifications, so a handler that reads the property back gets the new value. Most
 * setters call OnPropertyChanged and then PropertyChanged, both with the property's name.
 */
using BELVADOR.Database;
using BELVADOR.Enum;
using BELVADOR.Models.Sqlite;
using BELVADOR.Models;
using BELVADOR.Services;
using BELVADOR.ViewModels;
using Microsoft.Extensions.Logging;
using System.Collections.Concurrent;
using Microsoft.Extensions.Configuration;
using Microsoft.Maui.Layouts;
using Newtonsoft.Json;
using QRCoder;
using System.Text.Json;
using BELVADOR.App.UI;
using System.Runtime.InteropServices.JavaScript;
using Newtonsoft.Json.Linq;
using System.Text.Json.Serialization;

namespace BELVADOR.ViewModels;

public partial class CounterViewModel : BaseViewModel
{
    /// <summary>
    /// Strings compare with ==, which is an ordinal value match, so assigning "Ready" while the
    /// field already holds "Ready" notifies nobody. Assigning null while the field is null is also
    /// a no-op.
    /// </summary>
    public string StatusText
    {
        get => _StatusText;
        set
        {
            if (_StatusText == value)
                return;
            // The field is written before either notification call, so a listener that reads
            // StatusText during the callback sees the new text rather than the old one.
            _StatusText = value;
            OnPropertyChanged(nameof(StatusText));
            PropertyChanged(nameof(StatusText));
        }
    }

    /// <summary>
    /// Repeating the same value is filtered by the guard. Setting true twice in a row raises one
    /// round of notifications, and only a real flip between true and false reaches listeners.
    /// </summary>
    public bool BayButtonsEnabled
    {
        get => _BayButtonsEnabled;
        set
        {
            if (_BayButtonsEnabled == value)
                return;
            _BayButtonsEnabled = value;
            OnPropertyChanged(nameof(BayButtonsEnabled));
            PropertyChanged(nameof(BayButtonsEnabled));
        }
    }

    /// <summary>
    /// Equals(object, object) on two List&lt;T&gt; instances falls back to reference identity,
    /// because List&lt;T&gt; does not override Equals. Adding items to the current list and
    /// assigning that same instance back returns early with no notification. Assigning a new list
    /// with identical contents does notify, because the references differ.
    /// </summary>
    public List<BagDropIssue> BagIssues
    {
        get => _BagIssues;
        set
        {
            if (Equals(_BagIssues, value))
                return;
            _BagIssues = value;
            OnPropertyChanged(nameof(BagIssues));
            PropertyChanged(nameof(BagIssues));
        }
    }

    /// <summary>
    /// This is a plain flag with the early-return guard. Setting false while the field is already
    /// false produces no notification, so binding refreshes happen only on transitions.
    /// </summary>
    public bool KioskButtonIsVisable
    {
        get => _KioskButtonIsVisable;
        set
        {
            if (_KioskButtonIsVisable == value)
                return;
            _KioskButtonIsVisable = value;
            OnPropertyChanged(nameof(KioskButtonIsVisable));
            PropertyChanged(nameof(KioskButtonIsVisable));
        }
    }


    /// <summary>
    /// The comparison is case-sensitive, so changing "Reprint" to "REPRINT" counts as a change and
    /// notifies, while re-assigning the identical string does not.
    /// </summary>
    public string ReprintText
    {
        get => _ReprintText;
        set
        {
            if (_ReprintText == value)
                return;
            _ReprintText = value;
            OnPropertyChanged(nameof(ReprintText));
            PropertyChanged(nameof(ReprintText));
        }
    }
    
    /// <summary>
    /// This property is backed by _PrintEnabled, which is a different field from
    /// _PrintButtonEnabled further down. Setting one leaves the other untouched.
    /// </summary>
    public bool PrintEnabled
    {
        get => _PrintEnabled;
        set
        {
            if (_PrintEnabled == value)
                return;
            _PrintEnabled = value;
            OnPropertyChanged(nameof(PrintEnabled));
            PropertyChanged(nameof(PrintEnabled));
        }
    }

    
    /// <summary>
    /// The guard makes repeated assignments of the same state cheap, so code can set this on every
    /// pass without flooding listeners.
    /// </summary>
    public bool DoneEnabled
    {
        get => _DoneEnabled;
        set
        {
            if (_DoneEnabled == value)
                return;
            _DoneEnabled = value;
            OnPropertyChanged(nameof(DoneEnabled));
            PropertyChanged(nameof(DoneEnabled));
        }
    }

    /// <summary>
    /// The value lives in slot 0 of the shared _Entrytxt array, not in a dedicated field. Unlike
    /// the flag properties, these entry setters call PropertyChanged before OnPropertyChanged.
    /// </summary>
    public string Entry1txt
    {
        get => _Entrytxt[0];
        set
        {
            // The guard reads through the getter, which indexes the array. If _Entrytxt is null or
            // shorter than one element, this throws before anything is stored.
            if (Entry1txt == value)
                return;
            // Only the array element is replaced; the array reference stays the same. Code that
            // writes _Entrytxt[0] directly changes what this getter returns but raises no
            // notification, because only this setter notifies.
            _Entrytxt[0] = value;
            PropertyChanged(nameof(Entry1txt));
            OnPropertyChanged(nameof(Entry1txt));
        }
    }

    /// <summary>
    /// Entry properties map name number N to array index N-1, so Entry2txt reads and writes
    /// _Entrytxt[1].
    /// </summary>
    public string Entry2txt
    {
        get => _Entrytxt[1];
        set
        {
            if (Entry2txt == value)
                return;
            _Entrytxt[1] = value;
            PropertyChanged(nameof(Entry2txt));
            OnPropertyChanged(nameof(Entry2txt));
        }
    }

    /// <summary>
    /// Entry3txt uses index 2. Assigning the text already held there returns before either
    /// notification call.
    /// </summary>
    public string Entry3txt
    {
        get => _Entrytxt[2];
        set
        {
            if (Entry3txt == value)
                return;
            _Entrytxt[2] = value;
            PropertyChanged(nameof(Entry3txt));
            OnPropertyChanged(nameof(Entry3txt));

        }
    }

    /// <summary>
    /// Entry4txt sits at index 3 of the same array that the other entry properties share, so all
    /// fifteen entry properties change state held in one place.
    /// </summary>
    public string Entry4txt
    {
        get => _Entrytxt[3];
        set
        {
            if (Entry4txt == value)
                return;
            _Entrytxt[3] = value;
            PropertyChanged(nameof(Entry4txt));
            OnPropertyChanged(nameof(Entry4txt));
        }
    }

    /// <summary>
    /// Entry5txt uses index 4, following the same N-1 mapping and the same guard.
    /// </summary>
    public string Entry5txt
    {
        get => _Entrytxt[4];
        set
        {
            if (Entry5txt == value)
                return;
            _Entrytxt[4] = value;
            PropertyChanged(nameof(Entry5txt));
            OnPropertyChanged(nameof(Entry5txt));
        }
    }

    public string Entry6txt
    {
        get => _Entrytxt[5];
        set
        {
            if (Entry6txt == value)
                return;
            _Entrytxt[5] = value;
            PropertyChanged(nameof(Entry6txt));
            OnPropertyChanged(nameof(Entry6txt));
        }
    }

    /// <summary>
    /// Entry7txt uses index 6. A null assignment over a null slot compares equal and is skipped.
    /// </summary>
    public string Entry7txt
    {
        get => _Entrytxt[6];
        set
        {
            if (Entry7txt == value)
                return;
            _Entrytxt[6] = value;
            PropertyChanged(nameof(Entry7txt));
            OnPropertyChanged(nameof(Entry7txt));
        }
    }

    /// <summary>
    /// Entry8txt uses index 7. Its setter stores the value and then makes both notification calls
    /// in the same order as the other entry properties.
    /// </summary>
    public string Entry8txt
    {
        get => _Entrytxt[7];
        set
        {
            if (Entry8txt == value)
                return;
            _Entrytxt[7] = value;
            PropertyChanged(nameof(Entry8txt));
            OnPropertyChanged(nameof(Entry8txt));

        }
    }

    public string Entry9txt
    {
        get => _Entrytxt[8];
        set
        {
            if (Entry9txt == value)
                return;
            _Entrytxt[8] = value;
            PropertyChanged(nameof(Entry9txt));
            OnPropertyChanged(nameof(Entry9txt));
        }
    }

    /// <summary>
    /// Entry10txt uses index 9. Two-digit names still follow N-1, so 10 maps to 9, not 10.
    /// </summary>
    public string Entry10txt
    {
        get => _Entrytxt[9];
        set
        {
            if (Entry10txt == value)
                return;
            _Entrytxt[9] = value;
            PropertyChanged(nameof(Entry10txt));
            OnPropertyChanged(nameof(Entry10txt));
        }
    }

    public string Entry11txt
    {
        get => _Entrytxt[10];
        set
        {
            if (Entry11txt == value)
                return;
            _Entrytxt[10] = value;
            PropertyChanged(nameof(Entry11txt));
            OnPropertyChanged(nameof(Entry11txt));

        }
    }

    /// <summary>
    /// Entry12txt uses index 11 of _Entrytxt.
    /// </summary>
    public string Entry12txt
    {
        get => _Entrytxt[11];
        set
        {
            if (Entry12txt == value)
                return;
            _Entrytxt[11] = value;
            PropertyChanged(nameof(Entry12txt));
            OnPropertyChanged(nameof(Entry12txt));
        }
    }

    public string Entry13txt
    {
        get => _Entrytxt[12];
        set
        {
            if (Entry13txt == value)
                return;
            _Entrytxt[12] = value;
            PropertyChanged(nameof(Entry13txt));
            OnPropertyChanged(nameof(Entry13txt));
        }
    }

    public string Entry14txt
    {
        get => _Entrytxt[13];
        set
        {
            if (Entry14txt == value)
                return;
            _Entrytxt[13] = value;
            PropertyChanged(nameof(Entry14txt));
            OnPropertyChanged(nameof(Entry14txt));
        }
    }

    /// <summary>
    /// Entry15txt uses index 14, the highest slot any entry property touches. _Entrytxt therefore
    /// needs at least 15 elements, or reading this property throws IndexOutOfRangeException.
    /// </summary>
    public string Entry15txt
    {
        get => _Entrytxt[14];
        set
        {
            if (Entry15txt == value)
                return;
            _Entrytxt[14] = value;
            PropertyChanged(nameof(Entry15txt));
            OnPropertyChanged(nameof(Entry15txt));
        }
    }

    /// <summary>
    /// SchemeEntrytxt has its own field and is not a slot of _Entrytxt, so it is outside the 0–14
    /// index range and is unaffected by writes to the entry array.
    /// </summary>
    public string SchemeEntrytxt
    {
        get => _SchemeEntrytxt;
        set
        {
            if (_SchemeEntrytxt == value)
                return;
            _SchemeEntrytxt = value;
            OnPropertyChanged(nameof(SchemeEntrytxt));
            PropertyChanged(nameof(SchemeEntrytxt));
        }
    }

    /// <summary>
    /// _BaysIsEnabled is separate from _BayButtonsEnabled. The two flags are set independently and
    /// neither setter updates the other.
    /// </summary>
    public bool BaysIsEnabled
    {
        get => _BaysIsEnabled;
        set
        {
            if (_BaysIsEnabled == value)
                return;
            _BaysIsEnabled = value;
            OnPropertyChanged(nameof(BaysIsEnabled));
            PropertyChanged(nameof(BaysIsEnabled));
        }
    }

    /// <summary>
    /// Bay-row text lives in the shared _RowBays array. Row1Bays maps to index 0, and like the
    /// entry properties it calls PropertyChanged before OnPropertyChanged.
    /// </summary>
    public string Row1Bays
    {
        get => _RowBays[0];
        set
        {
            // The guard goes through the getter, so a null or empty _RowBays array throws here
            // before any assignment happens.
            if (Row1Bays == value)
                return;
            _RowBays[0] = value;
            PropertyChanged(nameof(Row1Bays));
            OnPropertyChanged(nameof(Row1Bays));
        }
    }

    /// <summary>
    /// Row2Bays uses index 1, following the same N-1 mapping used by every RowNBays property.
    /// </summary>
    public string Row2Bays
    {
        get => _RowBays[1];
        set
        {
            if (Row2Bays == value)
                return;
            _RowBays[1] = value;
            PropertyChanged(nameof(Row2Bays));
            OnPropertyChanged(nameof(Row2Bays));
        }
    }

    public string Row3Bays
    {
        get => _RowBays[2];
        set
        {
            if (Row3Bays == value)
                return;
            _RowBays[2] = value;
            PropertyChanged(nameof(Row3Bays));
            OnPropertyChanged(nameof(Row3Bays));
        }
    }

    public string Row4Bays
    {
        get => _RowBays[3];
        set
        {
            if (Row4Bays == value)
                return;
            _RowBays[3] = value;
            PropertyChanged(nameof(Row4Bays));
            OnPropertyChanged(nameof(Row4Bays));
        }
    }

    /// <summary>
    /// Row5Bays uses index 4. Re-assigning identical text is a no-op.
    /// </summary>
    public string Row5Bays
    {
        get => _RowBays[4];
        set
        {
            if (Row5Bays == value)
                return;
            _RowBays[4] = value;
            PropertyChanged(nameof(Row5Bays));
            OnPropertyChanged(nameof(Row5Bays));
        }
    }

    public string Row6Bays
    {
        get => _RowBays[5];
        set
        {
            if (Row6Bays == value)
                return;
            _RowBays[5] = value;
            PropertyChanged(nameof(Row6Bays));
            OnPropertyChanged(nameof(Row6Bays));
        }
    }

    public string Row7Bays
    {
        get => _RowBays[6];
        set
        {
            if (Row7Bays == value)
                return;
            _RowBays[6] = value;
            PropertyChanged(nameof(Row7Bays));
            OnPropertyChanged(nameof(Row7Bays));
        }
    }

    public string Row8Bays
    {
        get => _RowBays[7];
        set
        {
            if (Row8Bays == value)
                return;
            _RowBays[7] = value;
            PropertyChanged(nameof(Row8Bays));
            OnPropertyChanged(nameof(Row8Bays));
        }
    }

    public string Row9Bays
    {
        get => _RowBays[8];
        set
        {
            if (Row9Bays == value)
                return;
            _RowBays[8] = value;
            PropertyChanged(nameof(Row9Bays));
            OnPropertyChanged(nameof(Row9Bays));
        }
    }

    /// <summary>
    /// Row10Bays uses index 9. As with the entry properties, the number in the name is one higher
    /// than the slot.
    /// </summary>
    public string Row10Bays
    {
        get => _RowBays[9];
        set
        {
            if (Row10Bays == value)
                return;
            _RowBays[9] = value;
            PropertyChanged(nameof(Row10Bays));
            OnPropertyChanged(nameof(Row10Bays));
        }
    }

    public string Row11Bays
    {
        get => _RowBays[10];
        set
        {
            if (Row11Bays == value)
                return;
            _RowBays[10] = value;
            PropertyChanged(nameof(Row11Bays));
            OnPropertyChanged(nameof(Row11Bays));
        }
    }

    /// <summary>
    /// Row12Bays uses index 11. Code that writes _RowBays[11] directly does not trigger the
    /// notifications this setter raises.
    /// </summary>
    public string Row12Bays
    {
        get => _RowBays[11];
        set
        {
            if (Row12Bays == value)
                return;
            _RowBays[11] = value;
            PropertyChanged(nameof(Row12Bays));
            OnPropertyChanged(nameof(Row12Bays));
        }
    }

    /// <summary>
    /// Bays is a List&lt;string&gt; held in _bays and is separate from the _RowBays string array.
    /// The guard uses reference identity, so mutating the existing list and assigning it back does
    /// not notify.
    /// </summary>
    public List<string> Bays
    {
        get => _bays;
        set
        {
            if (Equals(_bays, value))
                return;
            _bays = value;
            OnPropertyChanged(nameof(Bays));
            PropertyChanged(nameof(Bays));
        }
    }

    /// <summary>
    /// Row13Bays continues the _RowBays array at index 12, even though it is declared after the
    /// Bays list property.
    /// </summary>
    public string Row13Bays
    {
        get => _RowBays[12];
        set
        {
            if (Row13Bays == value)
                return;
            _RowBays[12] = value;
            PropertyChanged(nameof(Row13Bays));
            OnPropertyChanged(nameof(Row13Bays));
        }
    }

    public string Row14Bays
    {
        get => _RowBays[13];
        set
        {
            if (Row14Bays == value)
                return;
            _RowBays[13] = value;
            PropertyChanged(nameof(Row14Bays));
            OnPropertyChanged(nameof(Row14Bays));
        }
    }

    /// <summary>
    /// Row15Bays uses index 14, the last slot used. _RowBays must hold at least 15 elements for
    /// this getter to succeed.
    /// </summary>
    public string Row15Bays
    {
        get => _RowBays[14];
        set
        {
            if (Row15Bays == value)
                return;
            _RowBays[14] = value;
            PropertyChanged(nameof(Row15Bays));
            OnPropertyChanged(nameof(Row15Bays));
        }
    }

    /// <summary>
    /// This setter calls only OnPropertyChanged and does not make the PropertyChanged(nameof(...))
    /// call that the other setters add. Whatever that second call drives does not run for this
    /// property.
    /// </summary>
    public List<ShipperUnit> ActiveShipperUnits
    {
        get => _activeShipperUnits;
        set
        {
            // The identity comparison means a change is reported only when a different list
            // instance is assigned, not when the current list's contents change.
            if (Equals(_activeShipperUnits, value))
                return;
            _activeShipperUnits = value;
            OnPropertyChanged(nameof(ActiveShipperUnits));
        }
    }

    
    /// <summary>
    /// Reassigning the same List&lt;UITransactionMaterial&gt; instance is ignored, so a new list
    /// has to be built and assigned for bindings to see changed materials.
    /// </summary>
    public List<UITransactionMaterial> UITransactionMaterials
    {
        get => _UITransactionMaterials;
        set
        {
            if (Equals(_UITransactionMaterials, value))
                return;
            _UITransactionMaterials = value;
            OnPropertyChanged(nameof(UITransactionMaterials));
            PropertyChanged(nameof(UITransactionMaterials));
        }
    }

    /// <summary>
    /// This is the same reference-identity guard as the other list properties. Assigning null over
    /// a non-null list counts as a change and notifies.
    /// </summary>
    public List<ContainerReturnPoint62> Participants
    {
        get => _Participants;
        set
        {
            if (Equals(_Participants, value))
                return;
            _Participants = value;
            OnPropertyChanged(nameof(Participants));
            PropertyChanged(nameof(Participants));
        }
    }

    /// <summary>
    /// Visibility of the scheme-id button is a standalone flag that no other setter here changes.
    /// </summary>
    public bool SchemeIdButtonIsVisable
    {
        get => _SchemeIdButtonIsVisable;
        set
        {
            if (_SchemeIdButtonIsVisable == value)
                return;
            _SchemeIdButtonIsVisable = value;
            OnPropertyChanged(nameof(SchemeIdButtonIsVisable));
            PropertyChanged(nameof(SchemeIdButtonIsVisable));
        }
    }

    /// <summary>
    /// _NonMemberButtonIsVisible is independent of the member and non-member selection flags below,
    /// so showing the button does not select anything.
    /// </summary>
    public bool NonMemberButtonIsVisible
    {
        get => _NonMemberButtonIsVisible;
        set
        {
            if (_NonMemberButtonIsVisible == value)
                return;
            _NonMemberButtonIsVisible = value;
            OnPropertyChanged(nameof(NonMemberButtonIsVisible));
            PropertyChanged(nameof(NonMemberButtonIsVisible));
        }
    }

    /// <summary>
    /// The EFT refund button's visibility flag is kept apart from EFTRefundSelected, so a selection
    /// can stay set while the button is hidden unless other code clears it.
    /// </summary>
    public bool EFTRefundButtonIsVisable
    {
        get => _EFTRefundButtonIsVisable;
        set
        {
            if (_EFTRefundButtonIsVisable == value)
                return;
            _EFTRefundButtonIsVisable = value;
            OnPropertyChanged(nameof(EFTRefundButtonIsVisable));
            PropertyChanged(nameof(EFTRefundButtonIsVisable));
        }
    }

    public bool OtherPaymentButtonIsVisable
    {
        get => _OtherPaymentButtonIsVisable;
        set
        {
            if (_OtherPaymentButtonIsVisable == value)
                return;
            _OtherPaymentButtonIsVisable = value;
            OnPropertyChanged(nameof(OtherPaymentButtonIsVisable));
            PropertyChanged(nameof(OtherPaymentButtonIsVisable));
        }
    }

    /// <summary>
    /// MemberSelected and NonMemberSelected have separate fields, and neither setter clears the
    /// other. Both can be true at once unless callers keep them exclusive.
    /// </summary>
    public bool MemberSelected
    {
        get => _MemberSelected;
        set
        {
            if (_MemberSelected == value)
                return;
            _MemberSelected = value;
            OnPropertyChanged(nameof(MemberSelected));
            PropertyChanged(nameof(MemberSelected));
        }
    }

    /// <summary>
    /// Setting this true leaves MemberSelected as it was, because the setter touches only
    /// _NonMemberSelected.
    /// </summary>
    public bool NonMemberSelected
    {
        get => _NonMemberSelected;
        set
        {
            if (_NonMemberSelected == value)
                return;
            _NonMemberSelected = value;
            OnPropertyChanged(nameof(NonMemberSelected));
            PropertyChanged(nameof(NonMemberSelected));
        }
    }

    /// <summary>
    /// This visibility flag is not derived from MemberSelected. It changes only when assigned, so
    /// selection and visible options must be kept in step by whoever sets them.
    /// </summary>
    public bool MemberPaymentOptionsVisible
    {
        get => _MemberPaymentOptionsVisible;
        set
        {
            if (_MemberPaymentOptionsVisible == value)
                return;
            _MemberPaymentOptionsVisible = value;
            OnPropertyChanged(nameof(MemberPaymentOptionsVisible));
            PropertyChanged(nameof(MemberPaymentOptionsVisible));
        }
    }

    /// <summary>
    /// This flag is set independently of NonMemberSelected, and the guard suppresses repeated
    /// identical assignments.
    /// </summary>
    public bool NonMemberPaymentOptionsVisible
    {
        get => _NonMemberPaymentOptionsVisible;
        set
        {
            if (_NonMemberPaymentOptionsVisible == value)
                return;
            _NonMemberPaymentOptionsVisible = value;
            OnPropertyChanged(nameof(NonMemberPaymentOptionsVisible));
            PropertyChanged(nameof(NonMemberPaymentOptionsVisible));
        }
    }

    /// <summary>
    /// The refund-choice flags (donation, group, cash, EFT, scheme id, other) each have their own
    /// field. No setter resets the others, so exclusivity is up to callers.
    /// </summary>
    public bool DonationRefundSelected
    {
        get => _DonationRefundSelected;
        set
        {
            if (_DonationRefundSelected == value)
                return;
            _DonationRefundSelected = value;
            OnPropertyChanged(nameof(DonationRefundSelected));
            PropertyChanged(nameof(DonationRefundSelected));
        }
    }

    /// <summary>
    /// Setting GroupRefundSelected true does not change DonationRefundSelected or
    /// CashRefundSelected.
    /// </summary>
    public bool GroupRefundSelected
    {
        get => _GroupRefundSelected;
        set
        {
            if (_GroupRefundSelected == value)
                return;
            _GroupRefundSelected = value;
            OnPropertyChanged(nameof(GroupRefundSelected));
            PropertyChanged(nameof(GroupRefundSelected));
        }
    }

    /// <summary>
    /// The guard means that selecting cash a second time while it is already selected produces no
    /// notification.
    /// </summary>
    public bool CashRefundSelected
    {
        get => _CashRefundSelected;
        set
        {
            if (_CashRefundSelected == value)
                return;
            _CashRefundSelected = value;
            OnPropertyChanged(nameof(CashRefundSelected));
            PropertyChanged(nameof(CashRefundSelected));
        }
    }

    /// <summary>
    /// This flag is independent of EFTRefundButtonIsVisable, which only controls the button's
    /// visibility.
    /// </summary>
    public bool EFTRefundSelected
    {
        get => _EFTRefundSelected;
        set
        {
            if (_EFTRefundSelected == value)
                return;
            _EFTRefundSelected = value;
            OnPropertyChanged(nameof(EFTRefundSelected));
            PropertyChanged(nameof(EFTRefundSelected));
        }
    }

    /// <summary>
    /// SchemeIdSelected is stored separately from SchemeEntrytxt. Selecting it does not clear or
    /// fill the scheme entry text.
    /// </summary>
    public bool SchemeIdSelected
    {
        get => _SchemeIdSelected;
        set
        {
            if (_SchemeIdSelected == value)
                return;
            _SchemeIdSelected = value;
            OnPropertyChanged(nameof(SchemeIdSelected));
            PropertyChanged(nameof(SchemeIdSelected));
        }
    }

    /// <summary>
    /// This is another independent refund-choice flag with the same early-return guard.
    /// </summary>
    public bool OtherPaymentSelected
    {
        get => _OtherPaymentSelected;
        set
        {
            if (_OtherPaymentSelected == value)
                return;
            _OtherPaymentSelected = value;
            OnPropertyChanged(nameof(OtherPaymentSelected));
            PropertyChanged(nameof(OtherPaymentSelected));
        }
    }

    /// <summary>
    /// The total is stored as text, and the comparison is textual, not numeric. Going from "5.00"
    /// to "5" counts as a change and notifies even though the amounts match.
    /// </summary>
    public string TotalRefund
    {
        get => _TotalRefund;
        set
        {
            if (_TotalRefund == value)
                return;
            _TotalRefund = value;
            OnPropertyChanged(nameof(TotalRefund));
            PropertyChanged(nameof(TotalRefund));
        }
    }

    /// <summary>
    /// _PrintButtonEnabled is a separate field from _PrintEnabled, so the two print flags can
    /// disagree.
    /// </summary>
    public bool PrintButtonEnabled
    {
        get => _PrintButtonEnabled;
        set
        {
            if (_PrintButtonEnabled == value)
                return;
            _PrintButtonEnabled = value;
            OnPropertyChanged(nameof(PrintButtonEnabled));
            PropertyChanged(nameof(PrintButtonEnabled));
        }
    }

    /// <summary>
    /// Each payment-button enable flag (cash, scheme, donation, group, other) has its own field and
    /// guard. Disabling one leaves the rest unchanged.
    /// </summary>
    public bool CashButtonEnable
    {
        get => _CashButtonEnable;
        set
        {
            if (_CashButtonEnable == value)
                return;
            _CashButtonEnable = value;
            OnPropertyChanged(nameof(CashButtonEnable));
            PropertyChanged(nameof(CashButtonEnable));
        }
    }

    /// <summary>
    /// Re-assigning the current enable state is filtered out, so toggling logic can set this
    /// unconditionally.
    /// </summary>
    public bool SchemeButtonEnable
    {
        get => _SchemeButtonEnable;
        set
        {
            if (_SchemeButtonEnable == value)
                return;
            _SchemeButtonEnable = value;
            OnPropertyChanged(nameof(SchemeButtonEnable));
            PropertyChanged(nameof(SchemeButtonEnable));
        }
    }

    /// <summary>
    /// This flag stands apart from DonationRefundSelected, so enabling or disabling the button does
    /// not change whether donation is chosen.
    /// </summary>
    public bool DonationButtonEnable
    {
        get => _DonationButtonEnable;
        set
        {
            if (_DonationButtonEnable == value)
                return;
            _DonationButtonEnable = value;
            OnPropertyChanged(nameof(DonationButtonEnable));
            PropertyChanged(nameof(DonationButtonEnable));
        }
    }

    /// <summary>
    /// Group button enablement is tracked separately from GroupRefundSelected and its colour
    /// properties.
    /// </summary>
    public bool GroupButtonEnable
    {
        get => _GroupButtonEnable;
        set
        {
            if (_GroupButtonEnable == value)
                return;
            _GroupButtonEnable = value;
            OnPropertyChanged(nameof(GroupButtonEnable));
            PropertyChanged(nameof(GroupButtonEnable));
        }
    }

    /// <summary>
    /// This is the enable flag for the other-payment button; its visibility is held in
    /// OtherPaymentButtonIsVisable.
    /// </summary>
    public bool OtherButtonEnable
    {
        get => _OtherButtonEnable;
        set
        {
            if (_OtherButtonEnable == value)
                return;
            _OtherButtonEnable = value;
            OnPropertyChanged(nameof(OtherButtonEnable));
            PropertyChanged(nameof(OtherButtonEnable));
        }
    }

    /// <summary>
    /// _ReprintIsEnabled does not depend on ReprintText. Changing the text leaves this flag as it
    /// was.
    /// </summary>
    public bool ReprintIsEnabled
    {
        get => _ReprintIsEnabled;
        set
        {
            if (_ReprintIsEnabled == value)
                return;
            _ReprintIsEnabled = value;
            OnPropertyChanged(nameof(ReprintIsEnabled));
            PropertyChanged(nameof(ReprintIsEnabled));
        }
    }

    /// <summary>
    /// This is a standalone visibility flag. Repeated identical assignments raise nothing.
    /// </summary>
    public bool IsDetailsVisible
    {
        get => _IsDetailsVisible;
        set
        {
            if (_IsDetailsVisible == value)
                return;
            _IsDetailsVisible = value;
            OnPropertyChanged(nameof(IsDetailsVisible));
            PropertyChanged(nameof(IsDetailsVisible));
        }
    }

    /// <summary>
    /// IsNumberPadVisible1 and IsNumberPadVisible use different fields, so each can be shown or
    /// hidden without affecting the other.
    /// </summary>
    public bool IsNumberPadVisible1
    {
        get => _IsNumberPadVisible1;
        set
        {
            if (_IsNumberPadVisible1 == value)
                return;
            _IsNumberPadVisible1 = value;
            OnPropertyChanged(nameof(IsNumberPadVisible1));
            PropertyChanged(nameof(IsNumberPadVisible1));
        }
    }

    /// <summary>
    /// This flag is independent of IsNumberPadVisible1 and is guarded the same way.
    /// </summary>
    public bool IsNumberPadVisible
    {
        get => _IsNumberPadVisible;
        set
        {
            if (_IsNumberPadVisible == value)
                return;
            _IsNumberPadVisible = value;
            OnPropertyChanged(nameof(IsNumberPadVisible));
            PropertyChanged(nameof(IsNumberPadVisible));
        }
    }

    /// <summary>
    /// The visibility of the bag-issue area is not derived from BagIssues. Assigning a list, even
    /// an empty one, leaves this flag unchanged.
    /// </summary>
    public bool BagIssueIsVisable
    {
        get => _BagIssueIsVisable;
        set
        {
            if (_BagIssueIsVisable == value)
                return;
            _BagIssueIsVisable = value;
            OnPropertyChanged(nameof(BagIssueIsVisable));
            PropertyChanged(nameof(BagIssueIsVisable));
        }
    }

    /// <summary>
    /// Colours are held as strings, and the comparison is ordinal and case-sensitive. Changing
    /// "White" to "white" counts as a change and notifies even if both name the same colour.
    /// </summary>
    public string btnMemberTextColor
    {
        get => _btnMemberTextColor;
        set
        {
            if (_btnMemberTextColor == value)
                return;
            _btnMemberTextColor = value;
            OnPropertyChanged(nameof(btnMemberTextColor));
            PropertyChanged(nameof(btnMemberTextColor));
        }
    }

    /// <summary>
    /// This has the same string guard as the text colour. Assigning the colour string already
    /// stored does nothing.
    /// </summary>
    public string btnMemberBackgroundColor
    {
        get => _btnMemberBackgroundColor;
        set
        {
            if (_btnMemberBackgroundColor == value)
                return;
            _btnMemberBackgroundColor = value;
            OnPropertyChanged(nameof(btnMemberBackgroundColor));
            PropertyChanged(nameof(btnMemberBackgroundColor));
        }
    }

    /// <summary>
    /// Non-member text colour is stored separately from the member button's colours. Changing one
    /// button's look leaves the others untouched.
    /// </summary>
    public string btnNonMemberTextColor
    {
        get => _btnNonMemberTextColor;
        set
        {
            if (_btnNonMemberTextColor == value)
                return;
            _btnNonMemberTextColor = value;
            OnPropertyChanged(nameof(btnNonMemberTextColor));
            PropertyChanged(nameof(btnNonMemberTextColor));
        }
    }

    public string btnNonMemberBackgroundColor
    {
        get => _btnNonMemberBackgroundColor;
        set
        {
            if (_btnNonMemberBackgroundColor == value)
                return;
            _btnNonMemberBackgroundColor = value;
            OnPropertyChanged(nameof(btnNonMemberBackgroundColor));
            PropertyChanged(nameof(btnNonMemberBackgroundColor));
        }
    }

    /// <summary>
    /// The donation button's text and background colours are two independent properties and must be
    /// set separately to restyle the button.
    /// </summary>
    public string btnDonationPaymentTextColor
    {
        get => _btnDonationPaymentTextColor;
        set
        {
            if (_btnDonationPaymentTextColor == value)
                return;
            _btnDonationPaymentTextColor = value;
            OnPropertyChanged(nameof(btnDonationPaymentTextColor));
            PropertyChanged(nameof(btnDonationPaymentTextColor));
        }
    }

    public string btnDonationPaymentBackgroundColor
    {
        get => _btnDonationPaymentBackgroundColor;
        set
        {
            if (_btnDonationPaymentBackgroundColor == value)
                return;
            _btnDonationPaymentBackgroundColor = value;
            OnPropertyChanged(nameof(btnDonationPaymentBackgroundColor));
            PropertyChanged(nameof(btnDonationPaymentBackgroundColor));
        }
    }

    /// <summary>
    /// The group refund text colour changes independently of btnGroupRefundBackgroundColor, which
    /// sits further down.
    /// </summary>
    public string btnGroupRefundTextColor
    {
        get => _btnGroupRefundTextColor;
        set
        {
            if (_btnGroupRefundTextColor == value)
                return;
            _btnGroupRefundTextColor = value;
            OnPropertyChanged(nameof(btnGroupRefundTextColor));
            PropertyChanged(nameof(btnGroupRefundTextColor));
        }
    }

    public string btnCashRefundTextColor
    {
        get => _btnCashRefundTextColor;
        set
        {
            if (_btnCashRefundTextColor == value)
                return;
            _btnCashRefundTextColor = value;
            OnPropertyChanged(nameof(btnCashRefundTextColor));
            PropertyChanged(nameof(btnCashRefundTextColor));
        }
    }

    public string btnEFTRefundTextColor
    {
        get => _btnEFTRefundTextColor;
        set
        {
            if (_btnEFTRefundTextColor == value)
                return;
            _btnEFTRefundTextColor = value;
            OnPropertyChanged(nameof(btnEFTRefundTextColor));
            PropertyChanged(nameof(btnEFTRefundTextColor));
        }
    }

    /// <summary>
    /// Cash refund background uses its own field, so setting the text colour alone leaves the old
    /// background in place.
    /// </summary>
    public string btnCashRefundBackgroundColor
    {
        get => _btnCashRefundBackgroundColor;
        set
        {
            if (_btnCashRefundBackgroundColor == value)
                return;
            _btnCashRefundBackgroundColor = value;
            OnPropertyChanged(nameof(btnCashRefundBackgroundColor));
            PropertyChanged(nameof(btnCashRefundBackgroundColor));
        }
    }

    public string btnGroupRefundBackgroundColor
    {
        get => _btnGroupRefundBackgroundColor;
        set
        {
            if (_btnGroupRefundBackgroundColor == value)
                return;
            _btnGroupRefundBackgroundColor = value;
            OnPropertyChanged(nameof(btnGroupRefundBackgroundColor));
            PropertyChanged(nameof(btnGroupRefundBackgroundColor));
        }
    }

    /// <summary>
    /// This colour string follows the same ordinal comparison rule as every other colour property
    /// here.
    /// </summary>
    public string btnEFTRefundBackgroundColor
    {
        get => _btnEFTRefundBackgroundColor;
        set
        {
            if (_btnEFTRefundBackgroundColor == value)
                return;
            _btnEFTRefundBackgroundColor = value;
            OnPropertyChanged(nameof(btnEFTRefundBackgroundColor));
            PropertyChanged(nameof(btnEFTRefundBackgroundColor));
        }
    }

    public string btnSchemeIdTextColor
    {
        get => _btnSchemeIdTextColor;
        set
        {
            if (_btnSchemeIdTextColor == value)
                return;
            _btnSchemeIdTextColor = value;
            OnPropertyChanged(nameof(btnSchemeIdTextColor));
            PropertyChanged(nameof(btnSchemeIdTextColor));
        }
    }

    /// <summary>
    /// The scheme-id background colour pairs with btnSchemeIdTextColor, and each notifies only when
    /// its own string actually changes.
    /// </summary>
    public string btnSchemeIdBackgroundColor
    {
        get => _btnSchemeIdBackgroundColor;
        set
        {
            if (_btnSchemeIdBackgroundColor == value)
                return;
            _btnSchemeIdBackgroundColor = value;
            OnPropertyChanged(nameof(btnSchemeIdBackgroundColor));
            PropertyChanged(nameof(btnSchemeIdBackgroundColor));
        }
    }

    /// <summary>
    /// Assigning the same other-payment text colour twice makes the second assignment a no-op.
    /// </summary>
    public string btnOtherPaymentTextColor
    {
        get => _btnOtherPaymentTextColor;
        set
        {
            if (_btnOtherPaymentTextColor == value)
                return;
            _btnOtherPaymentTextColor = value;
            OnPropertyChanged(nameof(btnOtherPaymentTextColor));
            PropertyChanged(nameof(btnOtherPaymentTextColor));
        }
    }
}
