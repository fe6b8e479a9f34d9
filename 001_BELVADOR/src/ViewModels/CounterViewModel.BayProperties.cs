/*
 * Exposes the bay and row state of CounterViewModel as separately named bindable properties, each
 * a thin wrapper over shared arrays or private fields. Enabled flags read and write _BayIsEnabled
 * and _BayButtonIsEnabled, and row visibility reads and writes _ButtonRowIsVisible; in every case
 * the number in the property name is the array index plus one. Every setter changes state only
 * when the new value differs, and then raises notifications so bound views refresh. The bool and
 * list properties call both PropertyChanged and OnPropertyChanged, while the command properties
 * call only OnPropertyChanged and have private setters, so only code inside CounterViewModel can
 * replace a command.
 */
using System.Collections.Generic;
using System.Windows.Input;

namespace BELVADOR.ViewModels;

public partial class CounterViewModel : BaseViewModel
{
    /// <summary>
    /// Reads and writes slot 12 of _BayIsEnabled. Bay13IsEnabled, Bay14IsEnabled and Bay15IsEnabled
    /// use indices 12, 13 and 14, so the array must exist and hold at least 15 entries before a
    /// binding reads any of them, or the getter throws.
    /// </summary>
    public bool Bay13IsEnabled
    {
        get => _BayIsEnabled[12];
        set
        {
            // Compares against the getter, which reads the same array slot. Assigning the value
            // already stored is therefore a no-op: nothing is written and neither notification
            // runs, so a binding that writes back the value it just read causes no further change
            // events.
            if (Bay13IsEnabled != value)
            {
                // The slot is written before either notification, so any handler that reads
                // Bay13IsEnabled during the change sees the new value rather than the old one.
                _BayIsEnabled[12] = value;
                // Both calls pass the property name as a literal string, which must match the
                // property exactly. Renaming the property without editing these strings leaves
                // views listening for a name that is never raised.
                PropertyChanged("Bay13IsEnabled");
                OnPropertyChanged("Bay13IsEnabled");
            }
        }
    }

    /// <summary>
    /// Same pattern as Bay13IsEnabled, backed by _BayIsEnabled[13].
    /// </summary>
    public bool Bay14IsEnabled
    {
        get => _BayIsEnabled[13];
        set
        {
            if (Bay14IsEnabled != value)
            {
                _BayIsEnabled[13] = value;
                PropertyChanged("Bay14IsEnabled");
                OnPropertyChanged("Bay14IsEnabled");
            }
        }
    }

    /// <summary>
    /// Backed by _BayIsEnabled[14], the highest slot of that array used by these properties.
    /// </summary>
    public bool Bay15IsEnabled
    {
        get => _BayIsEnabled[14];
        set
        {
            if (Bay15IsEnabled != value)
            {
                _BayIsEnabled[14] = value;
                PropertyChanged("Bay15IsEnabled");
                OnPropertyChanged("Bay15IsEnabled");
            }
        }
    }

    /// <summary>
    /// Maps to _BayButtonIsEnabled[0]. The twenty Bay*ButtonIsEnabled properties cover indices 0 to
    /// 19, so this array needs at least 20 entries. It is a separate array from _BayIsEnabled, so a
    /// bay's enabled flag and its button's enabled flag are stored and notified independently.
    /// </summary>
    public bool Bay1ButtonIsEnabled
    {
        get => _BayButtonIsEnabled[0];
        set
        {
            // Worked example: if slot 0 holds false and the view assigns true, the check passes,
            // slot 0 becomes true and both notifications fire. A second assignment of true fails
            // the check and leaves the slot and listeners untouched.
            if (Bay1ButtonIsEnabled != value)
            {
                _BayButtonIsEnabled[0] = value;
                // PropertyChanged runs before OnPropertyChanged here and in every other bay and
                // row property. The Scheme, postcode and no-postcode properties further down use
                // the opposite order.
                PropertyChanged("Bay1ButtonIsEnabled");
                OnPropertyChanged("Bay1ButtonIsEnabled");
            }
        }
    }

    /// <summary>
    /// Backed by _BayButtonIsEnabled[1]. Each following property moves one index up, so Bay2 reads
    /// index 1 and Bay3 reads index 2.
    /// </summary>
    public bool Bay2ButtonIsEnabled
    {
        get => _BayButtonIsEnabled[1];
        set
        {
            if (Bay2ButtonIsEnabled != value)
            {
                _BayButtonIsEnabled[1] = value;
                PropertyChanged("Bay2ButtonIsEnabled");
                OnPropertyChanged("Bay2ButtonIsEnabled");
            }
        }
    }

    public bool Bay3ButtonIsEnabled
    {
        get => _BayButtonIsEnabled[2];
        set
        {
            if (Bay3ButtonIsEnabled != value)
            {
                _BayButtonIsEnabled[2] = value;
                PropertyChanged("Bay3ButtonIsEnabled");
                OnPropertyChanged("Bay3ButtonIsEnabled");
            }
        }
    }

    public bool Bay4ButtonIsEnabled
    {
        get => _BayButtonIsEnabled[3];
        set
        {
            if (Bay4ButtonIsEnabled != value)
            {
                _BayButtonIsEnabled[3] = value;
                PropertyChanged("Bay4ButtonIsEnabled");
                OnPropertyChanged("Bay4ButtonIsEnabled");
            }
        }
    }

    public bool Bay5ButtonIsEnabled
    {
        get => _BayButtonIsEnabled[4];
        set
        {
            if (Bay5ButtonIsEnabled != value)
            {
                _BayButtonIsEnabled[4] = value;
                PropertyChanged("Bay5ButtonIsEnabled");
                OnPropertyChanged("Bay5ButtonIsEnabled");
            }
        }
    }

    public bool Bay6ButtonIsEnabled
    {
        get => _BayButtonIsEnabled[5];
        set
        {
            if (Bay6ButtonIsEnabled != value)
            {
                _BayButtonIsEnabled[5] = value;
                PropertyChanged("Bay6ButtonIsEnabled");
                OnPropertyChanged("Bay6ButtonIsEnabled");
            }
        }
    }

    public bool Bay7ButtonIsEnabled
    {
        get => _BayButtonIsEnabled[6];
        set
        {
            if (Bay7ButtonIsEnabled != value)
            {
                _BayButtonIsEnabled[6] = value;
                PropertyChanged("Bay7ButtonIsEnabled");
                OnPropertyChanged("Bay7ButtonIsEnabled");
            }
        }
    }

    public bool Bay8ButtonIsEnabled
    {
        get => _BayButtonIsEnabled[7];
        set
        {
            if (Bay8ButtonIsEnabled != value)
            {
                _BayButtonIsEnabled[7] = value;
                PropertyChanged("Bay8ButtonIsEnabled");
                OnPropertyChanged("Bay8ButtonIsEnabled");
            }
        }
    }

    public bool Bay9ButtonIsEnabled
    {
        get => _BayButtonIsEnabled[8];
        set
        {
            if (Bay9ButtonIsEnabled != value)
            {
                _BayButtonIsEnabled[8] = value;
                PropertyChanged("Bay9ButtonIsEnabled");
                OnPropertyChanged("Bay9ButtonIsEnabled");
            }
        }
    }

    /// <summary>
    /// The first two-digit name. The offset is unchanged: Bay10ButtonIsEnabled reads index 9, not
    /// 10.
    /// </summary>
    public bool Bay10ButtonIsEnabled
    {
        get => _BayButtonIsEnabled[9];
        set
        {
            if (Bay10ButtonIsEnabled != value)
            {
                _BayButtonIsEnabled[9] = value;
                PropertyChanged("Bay10ButtonIsEnabled");
                OnPropertyChanged("Bay10ButtonIsEnabled");
            }
        }
    }

    public bool Bay11ButtonIsEnabled
    {
        get => _BayButtonIsEnabled[10];
        set
        {
            if (Bay11ButtonIsEnabled != value)
            {
                _BayButtonIsEnabled[10] = value;
                PropertyChanged("Bay11ButtonIsEnabled");
                OnPropertyChanged("Bay11ButtonIsEnabled");
            }
        }
    }

    public bool Bay12ButtonIsEnabled
    {
        get => _BayButtonIsEnabled[11];
        set
        {
            if (Bay12ButtonIsEnabled != value)
            {
                _BayButtonIsEnabled[11] = value;
                PropertyChanged("Bay12ButtonIsEnabled");
                OnPropertyChanged("Bay12ButtonIsEnabled");
            }
        }
    }

    /// <summary>
    /// For bays 13 to 15 both an IsEnabled property and a ButtonIsEnabled property exist. They read
    /// the same index number in two different arrays; here _BayButtonIsEnabled[12] sits beside
    /// _BayIsEnabled[12].
    /// </summary>
    public bool Bay13ButtonIsEnabled
    {
        get => _BayButtonIsEnabled[12];
        set
        {
            if (Bay13ButtonIsEnabled != value)
            {
                _BayButtonIsEnabled[12] = value;
                PropertyChanged("Bay13ButtonIsEnabled");
                OnPropertyChanged("Bay13ButtonIsEnabled");
            }
        }
    }

    public bool Bay14ButtonIsEnabled
    {
        get => _BayButtonIsEnabled[13];
        set
        {
            if (Bay14ButtonIsEnabled != value)
            {
                _BayButtonIsEnabled[13] = value;
                PropertyChanged("Bay14ButtonIsEnabled");
                OnPropertyChanged("Bay14ButtonIsEnabled");
            }
        }
    }

    /// <summary>
    /// Backed by _BayButtonIsEnabled[14], the same index that Bay15IsEnabled uses in _BayIsEnabled.
    /// Changing one does not raise or change the other.
    /// </summary>
    public bool Bay15ButtonIsEnabled
    {
        get => _BayButtonIsEnabled[14];
        set
        {
            if (Bay15ButtonIsEnabled != value)
            {
                _BayButtonIsEnabled[14] = value;
                PropertyChanged("Bay15ButtonIsEnabled");
                OnPropertyChanged("Bay15ButtonIsEnabled");
            }
        }
    }

    /// <summary>
    /// Bays 16 to 20 have only the button flag, held in indices 15 to 19.
    /// </summary>
    public bool Bay16ButtonIsEnabled
    {
        get => _BayButtonIsEnabled[15];
        set
        {
            if (Bay16ButtonIsEnabled != value)
            {
                _BayButtonIsEnabled[15] = value;
                PropertyChanged("Bay16ButtonIsEnabled");
                OnPropertyChanged("Bay16ButtonIsEnabled");
            }
        }
    }

    public bool Bay17ButtonIsEnabled
    {
        get => _BayButtonIsEnabled[16];
        set
        {
            if (Bay17ButtonIsEnabled != value)
            {
                _BayButtonIsEnabled[16] = value;
                PropertyChanged("Bay17ButtonIsEnabled");
                OnPropertyChanged("Bay17ButtonIsEnabled");
            }
        }
    }

    public bool Bay18ButtonIsEnabled
    {
        get => _BayButtonIsEnabled[17];
        set
        {
            if (Bay18ButtonIsEnabled != value)
            {
                _BayButtonIsEnabled[17] = value;
                PropertyChanged("Bay18ButtonIsEnabled");
                OnPropertyChanged("Bay18ButtonIsEnabled");
            }
        }
    }

    public bool Bay19ButtonIsEnabled
    {
        get => _BayButtonIsEnabled[18];
        set
        {
            if (Bay19ButtonIsEnabled != value)
            {
                _BayButtonIsEnabled[18] = value;
                PropertyChanged("Bay19ButtonIsEnabled");
                OnPropertyChanged("Bay19ButtonIsEnabled");
            }
        }
    }

    /// <summary>
    /// Backed by _BayButtonIsEnabled[19], the last slot read or written by these properties.
    /// </summary>
    public bool Bay20ButtonIsEnabled
    {
        get => _BayButtonIsEnabled[19];
        set
        {
            if (Bay20ButtonIsEnabled != value)
            {
                _BayButtonIsEnabled[19] = value;
                PropertyChanged("Bay20ButtonIsEnabled");
                OnPropertyChanged("Bay20ButtonIsEnabled");
            }
        }
    }

    /// <summary>
    /// Maps to _ButtonRowIsVisible[0]. The fifteen ButtonRow*IsVisible properties cover indices 0
    /// to 14, so the array needs at least 15 entries. Rows use the same numbering 1 to 15 as the
    /// Row*BayList and Row*BayCommand properties below.
    /// </summary>
    public bool ButtonRow1IsVisible
    {
        get => _ButtonRowIsVisible[0];
        set
        {
            // As with the bay flags, the equality test makes repeated assignments of the same
            // visibility free: no write and no notifications.
            if (ButtonRow1IsVisible != value)
            {
                _ButtonRowIsVisible[0] = value;
                PropertyChanged("ButtonRow1IsVisible");
                OnPropertyChanged("ButtonRow1IsVisible");
            }
        }
    }

    public bool ButtonRow2IsVisible
    {
        get => _ButtonRowIsVisible[1];
        set
        {
            if (ButtonRow2IsVisible != value)
            {
                _ButtonRowIsVisible[1] = value;
                PropertyChanged("ButtonRow2IsVisible");
                OnPropertyChanged("ButtonRow2IsVisible");
            }
        }
    }

    public bool ButtonRow3IsVisible
    {
        get => _ButtonRowIsVisible[2];
        set
        {
            if (ButtonRow3IsVisible != value)
            {
                _ButtonRowIsVisible[2] = value;
                PropertyChanged("ButtonRow3IsVisible");
                OnPropertyChanged("ButtonRow3IsVisible");
            }
        }
    }

    public bool ButtonRow4IsVisible
    {
        get => _ButtonRowIsVisible[3];
        set
        {
            if (ButtonRow4IsVisible != value)
            {
                _ButtonRowIsVisible[3] = value;
                PropertyChanged("ButtonRow4IsVisible");
                OnPropertyChanged("ButtonRow4IsVisible");
            }
        }
    }

    public bool ButtonRow5IsVisible
    {
        get => _ButtonRowIsVisible[4];
        set
        {
            if (ButtonRow5IsVisible != value)
            {
                _ButtonRowIsVisible[4] = value;
                PropertyChanged("ButtonRow5IsVisible");
                OnPropertyChanged("ButtonRow5IsVisible");
            }
        }
    }

    public bool ButtonRow6IsVisible
    {
        get => _ButtonRowIsVisible[5];
        set
        {
            if (ButtonRow6IsVisible != value)
            {
                _ButtonRowIsVisible[5] = value;
                PropertyChanged("ButtonRow6IsVisible");
                OnPropertyChanged("ButtonRow6IsVisible");
            }
        }
    }

    public bool ButtonRow7IsVisible
    {
        get => _ButtonRowIsVisible[6];
        set
        {
            if (ButtonRow7IsVisible != value)
            {
                _ButtonRowIsVisible[6] = value;
                PropertyChanged("ButtonRow7IsVisible");
                OnPropertyChanged("ButtonRow7IsVisible");
            }
        }
    }

    public bool ButtonRow8IsVisible
    {
        get => _ButtonRowIsVisible[7];
        set
        {
            if (ButtonRow8IsVisible != value)
            {
                _ButtonRowIsVisible[7] = value;
                PropertyChanged("ButtonRow8IsVisible");
                OnPropertyChanged("ButtonRow8IsVisible");
            }
        }
    }

    public bool ButtonRow9IsVisible
    {
        get => _ButtonRowIsVisible[8];
        set
        {
            if (ButtonRow9IsVisible != value)
            {
                _ButtonRowIsVisible[8] = value;
                PropertyChanged("ButtonRow9IsVisible");
                OnPropertyChanged("ButtonRow9IsVisible");
            }
        }
    }

    /// <summary>
    /// Backed by _ButtonRowIsVisible[9]; the index stays one below the number in the name.
    /// </summary>
    public bool ButtonRow10IsVisible
    {
        get => _ButtonRowIsVisible[9];
        set
        {
            if (ButtonRow10IsVisible != value)
            {
                _ButtonRowIsVisible[9] = value;
                PropertyChanged("ButtonRow10IsVisible");
                OnPropertyChanged("ButtonRow10IsVisible");
            }
        }
    }

    public bool ButtonRow11IsVisible
    {
        get => _ButtonRowIsVisible[10];
        set
        {
            if (ButtonRow11IsVisible != value)
            {
                _ButtonRowIsVisible[10] = value;
                PropertyChanged("ButtonRow11IsVisible");
                OnPropertyChanged("ButtonRow11IsVisible");
            }
        }
    }

    public bool ButtonRow12IsVisible
    {
        get => _ButtonRowIsVisible[11];
        set
        {
            if (ButtonRow12IsVisible != value)
            {
                _ButtonRowIsVisible[11] = value;
                PropertyChanged("ButtonRow12IsVisible");
                OnPropertyChanged("ButtonRow12IsVisible");
            }
        }
    }

    public bool ButtonRow13IsVisible
    {
        get => _ButtonRowIsVisible[12];
        set
        {
            if (ButtonRow13IsVisible != value)
            {
                _ButtonRowIsVisible[12] = value;
                PropertyChanged("ButtonRow13IsVisible");
                OnPropertyChanged("ButtonRow13IsVisible");
            }
        }
    }

    public bool ButtonRow14IsVisible
    {
        get => _ButtonRowIsVisible[13];
        set
        {
            if (ButtonRow14IsVisible != value)
            {
                _ButtonRowIsVisible[13] = value;
                PropertyChanged("ButtonRow14IsVisible");
                OnPropertyChanged("ButtonRow14IsVisible");
            }
        }
    }

    /// <summary>
    /// Backed by _ButtonRowIsVisible[14], the last row slot these properties use.
    /// </summary>
    public bool ButtonRow15IsVisible
    {
        get => _ButtonRowIsVisible[14];
        set
        {
            if (ButtonRow15IsVisible != value)
            {
                _ButtonRowIsVisible[14] = value;
                PropertyChanged("ButtonRow15IsVisible");
                OnPropertyChanged("ButtonRow15IsVisible");
            }
        }
    }

    /// <summary>
    /// Unlike the numbered flags, this property uses a single private field, and the setter
    /// compares that field directly instead of going through the getter.
    /// </summary>
    public bool SchemeIdEntryIsVisible
    {
        get => _SchemeIdEntryIsVisible; set
        {
            if (_SchemeIdEntryIsVisible != value)
            {
                // The field is written first. OnPropertyChanged is then raised before
                // PropertyChanged, the reverse of the order in the bay and row properties.
                _SchemeIdEntryIsVisible = value;
                OnPropertyChanged("SchemeIdEntryIsVisible");
                PropertyChanged("SchemeIdEntryIsVisible");
            }
        }
    }

    /// <summary>
    /// Same field-backed pattern and notification order as SchemeIdEntryIsVisible, using
    /// _PostcodeEntryIsVisible.
    /// </summary>
    public bool PostcodeEntryIsVisible
    {
        get => _PostcodeEntryIsVisible; set
        {
            if (_PostcodeEntryIsVisible != value)
            {
                _PostcodeEntryIsVisible = value;
                OnPropertyChanged("PostcodeEntryIsVisible");
                PropertyChanged("PostcodeEntryIsVisible");
            }
        }
    }

    /// <summary>
    /// Same pattern again, using _NoPostcodeCheckIsVisible. It is set independently of
    /// PostcodeEntryIsVisible, so code that shows or hides the two together must assign both.
    /// </summary>
    public bool NoPostcodeCheckIsVisible
    {
        get => _NoPostcodeCheckIsVisible; set
        {
            if (_NoPostcodeCheckIsVisible != value)
            {
                _NoPostcodeCheckIsVisible = value;
                OnPropertyChanged("NoPostcodeCheckIsVisible");
                PropertyChanged("NoPostcodeCheckIsVisible");
            }
        }
    }


    /// <summary>
    /// The static Equals treats two references as equal when they are the same object or both null,
    /// and List&lt;string&gt; does not override Equals. Assigning a different list with identical
    /// contents therefore still notifies. Adding items to the current list and assigning that same
    /// instance back raises nothing, so bound views refresh only when a new list instance is
    /// assigned.
    /// </summary>
    public List<string> Row1BayList { get => _Row1BayList; set {
        if (!Equals(_Row1BayList, value))
        {
            // OnPropertyChanged is called here with no argument, then PropertyChanged with the
            // literal name. Both run after the field holds the new list.
            _Row1BayList = value; OnPropertyChanged(); PropertyChanged("Row1BayList"); } } }
    /// <summary>
    /// Same reference-based check and notifications for row 2, using _Row2BayList.
    /// </summary>
    public List<string> Row2BayList { get => _Row2BayList; set {
        if (!Equals(_Row2BayList, value))
        {
            _Row2BayList = value; OnPropertyChanged(); PropertyChanged("Row2BayList"); } } }
    public List<string> Row3BayList { get => _Row3BayList; set {
        if (!Equals(_Row3BayList, value))
        {
            _Row3BayList = value; OnPropertyChanged(); PropertyChanged("Row3BayList"); } } }
    public List<string> Row4BayList { get => _Row4BayList; set {
        if (!Equals(_Row4BayList, value))
        {
            _Row4BayList = value; OnPropertyChanged(); PropertyChanged("Row4BayList"); } } }
    public List<string> Row5BayList { get => _Row5BayList; set {
        if (!Equals(_Row5BayList, value))
        {
            _Row5BayList = value; OnPropertyChanged(); PropertyChanged("Row5BayList"); } } }
    public List<string> Row6BayList { get => _Row6BayList; set {
        if (!Equals(_Row6BayList, value))
        {
            _Row6BayList = value; OnPropertyChanged(); PropertyChanged("Row6BayList"); } } }
    public List<string> Row7BayList { get => _Row7BayList; set {
        if (!Equals(_Row7BayList, value))
        {
            _Row7BayList = value; OnPropertyChanged(); PropertyChanged("Row7BayList"); } } }
    public List<string> Row8BayList { get => _Row8BayList; set {
        if (!Equals(_Row8BayList, value))
        {
            _Row8BayList = value; OnPropertyChanged(); PropertyChanged("Row8BayList"); } } }
    public List<string> Row9BayList { get => _Row9BayList; set {
        if (!Equals(_Row9BayList, value))
        {
            _Row9BayList = value; OnPropertyChanged(); PropertyChanged("Row9BayList"); } } }
    /// <summary>
    /// Row10BayList follows the same rules. Only a new list instance, or a switch to or from null,
    /// triggers notification.
    /// </summary>
    public List<string> Row10BayList { get => _Row10BayList; set {
        if (!Equals(_Row10BayList, value))
        {
            _Row10BayList = value; OnPropertyChanged(); PropertyChanged("Row10BayList"); } } }
    public List<string> Row11BayList { get => _Row11BayList; set {
        if (!Equals(_Row11BayList, value))
        {
            _Row11BayList = value; OnPropertyChanged(); PropertyChanged("Row11BayList"); } } }
    public List<string> Row12BayList { get => _Row12BayList; set {
        if (!Equals(_Row12BayList, value))
        {
            _Row12BayList = value; OnPropertyChanged(); PropertyChanged("Row12BayList"); } } }
    public List<string> Row13BayList { get => _Row13BayList; set {
        if (!Equals(_Row13BayList, value))
        {
            _Row13BayList = value; OnPropertyChanged(); PropertyChanged("Row13BayList"); } } }
    public List<string> Row14BayList { get => _Row14BayList; set {
        if (!Equals(_Row14BayList, value))
        {
            _Row14BayList = value; OnPropertyChanged(); PropertyChanged("Row14BayList"); } } }
    /// <summary>
    /// Row15BayList is the last of the fifteen row lists.
    /// </summary>
    public List<string> Row15BayList { get => _Row15BayList; set {
        if (!Equals(_Row15BayList, value))
        {
            _Row15BayList = value; OnPropertyChanged(); PropertyChanged("Row15BayList"); } } }

    /// <summary>
    /// The setter is private, so only CounterViewModel itself can assign Group1Command. Unlike the
    /// bool and list properties, only OnPropertyChanged is called, not PropertyChanged. Reassigning
    /// the same command instance is skipped by the Equals check.
    /// </summary>
    public ICommand Group1Command { get => _Group1Command; private set { if (!Equals(_Group1Command, value))
        {
            _Group1Command = value;
            OnPropertyChanged();
        } } }
    /// <summary>
    /// Same private-setter pattern for Group2Command.
    /// </summary>
    public ICommand Group2Command { get => _Group2Command; private set { if (!Equals(_Group2Command, value))
        {
            _Group2Command = value;
            OnPropertyChanged();
        } } }
    /// <summary>
    /// Same private-setter pattern for Group3Command.
    /// </summary>
    public ICommand Group3Command { get => _Group3Command; private set { if (!Equals(_Group3Command, value))
        {
            _Group3Command = value;
            OnPropertyChanged();
        } } }
    /// <summary>
    /// IDTypeCommand only raises OnPropertyChanged when a different command object is stored. Views
    /// bound before the first assignment see the field's current value until then.
    /// </summary>
    public ICommand IDTypeCommand { get => _IDTypeCommand; private set { if (!Equals(_IDTypeCommand, value))
        {
            _IDTypeCommand = value;
            OnPropertyChanged();
        } } }
    /// <summary>
    /// Same pattern for ContinuePressedCommand; only code inside this class can change the command.
    /// </summary>
    public ICommand ContinuePressedCommand { get => _ContinuePressedCommand; private set { if (!Equals(_ContinuePressedCommand, value))
        {
            _ContinuePressedCommand = value;
            OnPropertyChanged();
        } } }
    /// <summary>
    /// Same pattern for ClosePressedCommand.
    /// </summary>
    public ICommand ClosePressedCommand { get => _ClosePressedCommand; private set { if (!Equals(_ClosePressedCommand, value))
        {
            _ClosePressedCommand = value;
            OnPropertyChanged();
        } } }
    /// <summary>
    /// Same pattern for ResetPressedCommand.
    /// </summary>
    public ICommand ResetPressedCommand { get => _ResetPressedCommand; private set { if (!Equals(_ResetPressedCommand, value))
        {
            _ResetPressedCommand = value;
            OnPropertyChanged();
        } } }

    /// <summary>
    /// Each of the fifteen Row*BayCommand properties has its own backing field, so rows can be
    /// given different command objects. The private setter raises only OnPropertyChanged, and only
    /// on a change of reference.
    /// </summary>
    public ICommand Row1BayCommand
    {
        get => _Row1BayCommand;
        private set { if (!Equals(_Row1BayCommand, value))
        {
            _Row1BayCommand = value;
            OnPropertyChanged();
        } }
    }

    /// <summary>
    /// Row2BayCommand wraps _Row2BayCommand with the same guard and single notification.
    /// </summary>
    public ICommand Row2BayCommand
    {
        
        get => _Row2BayCommand;
        private set { if (!Equals(_Row2BayCommand, value))
        {
            _Row2BayCommand = value;
            OnPropertyChanged();
        } }
    }

    public ICommand Row3BayCommand
    {
        
        get => _Row3BayCommand;
        private set { if (!Equals(_Row3BayCommand, value))
        {
            _Row3BayCommand = value;
            OnPropertyChanged();
        } }
    }

    public ICommand Row4BayCommand
    {
        
        get => _Row4BayCommand;
        private set { if (!Equals(_Row4BayCommand, value))
        {
            _Row4BayCommand = value;
            OnPropertyChanged();
        } }
    }

    public ICommand Row5BayCommand
    {
        
        get => _Row5BayCommand;
        private set { if (!Equals(_Row5BayCommand, value))
        {
            _Row5BayCommand = value;
            OnPropertyChanged();
        } }
    }

    public ICommand Row6BayCommand
    {
        
        get => _Row6BayCommand;
        private set { if (!Equals(_Row6BayCommand, value))
        {
            _Row6BayCommand = value;
            OnPropertyChanged();
        } }
    }

    public ICommand Row7BayCommand
    {
        
        get => _Row7BayCommand;
        private set { if (!Equals(_Row7BayCommand, value))
        {
            _Row7BayCommand = value;
            OnPropertyChanged();
        } }
    }

    public ICommand Row8BayCommand
    {
        
        get => _Row8BayCommand;
        private set { if (!Equals(_Row8BayCommand, value))
        {
            _Row8BayCommand = value;
            OnPropertyChanged();
        } }
    }

    public ICommand Row9BayCommand
    {
        
        get => _Row9BayCommand;
        private set { if (!Equals(_Row9BayCommand, value))
        {
            _Row9BayCommand = value;
            OnPropertyChanged();
        } }
    }

    /// <summary>
    /// Row10BayCommand follows the same pattern; the number matches Row10BayList and
    /// ButtonRow10IsVisible.
    /// </summary>
    public ICommand Row10BayCommand
    {
        
        get => _Row10BayCommand;
        private set { if (!Equals(_Row10BayCommand, value))
        {
            _Row10BayCommand = value;
            OnPropertyChanged();
        } }
    }

    public ICommand Row11BayCommand
    {
        
        get => _Row11BayCommand;
        private set { if (!Equals(_Row11BayCommand, value))
        {
            _Row11BayCommand = value;
            OnPropertyChanged();
        } }
    }

    public ICommand Row12BayCommand
    {
        
        get => _Row12BayCommand;
        private set { if (!Equals(_Row12BayCommand, value))
        {
            _Row12BayCommand = value;
            OnPropertyChanged();
        } }
    }

    public ICommand Row13BayCommand
    {
        
        get => _Row13BayCommand;
        private set { if (!Equals(_Row13BayCommand, value))
        {
            _Row13BayCommand = value;
            OnPropertyChanged();
        } }
    }

    public ICommand Row14BayCommand
    {
        
        get => _Row14BayCommand;
        private set { if (!Equals(_Row14BayCommand, value))
        {
            _Row14BayCommand = value;
            OnPropertyChanged();
        } }
    }

    /// <summary>
    /// Row15BayCommand is the last row command. Its number lines up with ButtonRow15IsVisible and
    /// Row15BayList.
    /// </summary>
    public ICommand Row15BayCommand
    {
        
        get => _Row15BayCommand;
        private set { if (!Equals(_Row15BayCommand, value))
        {
            _Row15BayCommand = value;
            OnPropertyChanged();
        } }
    }

    /// <summary>
    /// LoyaltyProgramCommand uses the same private-setter pattern as the other commands. It is the
    /// only command here outside the group, row and button sets, and it notifies only through
    /// OnPropertyChanged.
    /// </summary>
    public ICommand LoyaltyProgramCommand { get => _LoyaltyProgramCommand; private set { if (!Equals(_LoyaltyProgramCommand, value))
        {
            _LoyaltyProgramCommand = value;
            OnPropertyChanged();
        } } }
}
