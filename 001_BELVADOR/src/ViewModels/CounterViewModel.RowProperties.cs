/*
 * Exposes numbered bindable properties for up to 15 rows and 15 bays of the counter screen. Apart
 * from one button color held in its own field, each property reads and writes one slot of a shared
 * indexed store. RowN background color, text color, enabled flag and visible flag use index N-1 of
 * _RowBackgroundColor, _RowTextColor, _RowIsEnabled and _RowIsVisible. Bays 1 to 15 use
 * _BayEnabled and bays 1 to 12 use _BayIsEnabled. Every row and bay setter compares through its
 * own getter, returns on an equal value, writes the slot, then passes the property name to
 * PropertyChanged and OnPropertyChanged. A write made straight to a slot raises nothing by itself.
 */
using System.Runtime.CompilerServices;
using BELVADOR.Model;

namespace BELVADOR.ViewModels
{
    public partial class CounterViewModel : BaseViewModel
    {
        #region Properties
        /// <summary>
        /// Backed by _btnOtherPaymentBackgroundColor rather than an indexed slot. Here the name
        /// goes to OnPropertyChanged first and PropertyChanged second, the reverse of the row and
        /// bay setters.
        /// </summary>
        public string btnOtherPaymentBackgroundColor
        {
            get => _btnOtherPaymentBackgroundColor;
            set
            {
                // Equal strings, including null over null, end the setter with no notification.
                if (_btnOtherPaymentBackgroundColor == value)
                    return;
                _btnOtherPaymentBackgroundColor = value;
                OnPropertyChanged(nameof(btnOtherPaymentBackgroundColor));
                PropertyChanged(nameof(btnOtherPaymentBackgroundColor));
            }
        }
        #endregion

        #region Display string properties

        /// <summary>
        /// Row 1 maps to index 0, so row N always lives at index N-1. The store needs at least 15
        /// slots for Row15 to read index 14.
        /// </summary>
        public string Row1BackgroundColor
        {
            get {return _RowBackgroundColor[0]; }
            set
            {
                // The guard reads through the getter, so it checks the very slot written below. An
                // out-of-range index or a null store throws here, before anything changes.
                if (Row1BackgroundColor == value)
                { return; }

                // The slot is written before either notification, so handlers that read
                // Row1BackgroundColor already see the new color.
                _RowBackgroundColor[0] = value;
                // Both calls get the same name from nameof, which keeps them in step if the
                // property is renamed.
                PropertyChanged(nameof(Row1BackgroundColor));
                OnPropertyChanged(nameof(Row1BackgroundColor));
            }
        }
        /// <summary>
        /// Index 1. Setting "Blue" when the slot already holds "Blue" returns at the guard and
        /// raises nothing.
        /// </summary>
        public string Row2BackgroundColor
        {
            get { return _RowBackgroundColor[1]; }
            set
            {
                if (Row2BackgroundColor == value)
                { return; }

                _RowBackgroundColor[1] = value;
                PropertyChanged(nameof(Row2BackgroundColor));
                OnPropertyChanged(nameof(Row2BackgroundColor));
            }
        }
        /// <summary>
        /// Index 2. The string comparison is ordinal and case-sensitive, so "blue" over "Blue"
        /// counts as a change and notifies.
        /// </summary>
        public string Row3BackgroundColor
        {
            get { return _RowBackgroundColor[2]; }
            set
            {
                if (Row3BackgroundColor == value)
                { return; }

                _RowBackgroundColor[2] = value;
                PropertyChanged(nameof(Row3BackgroundColor));
                OnPropertyChanged(nameof(Row3BackgroundColor));
            }
        }
        /// <summary>
        /// Index 3. Assigning null to a slot that is already null is treated as no change.
        /// </summary>
        public string Row4BackgroundColor
        {
            get { return _RowBackgroundColor[3]; }
            set
            {
                if (Row4BackgroundColor == value)
                { return; }

                _RowBackgroundColor[3] = value;
                PropertyChanged(nameof(Row4BackgroundColor));
                OnPropertyChanged(nameof(Row4BackgroundColor));
            }
        }
        /// <summary>
        /// Index 4. Each getter reads the store afresh, so a direct write to _RowBackgroundColor[4]
        /// shows on the next read but fires no event.
        /// </summary>
        public string Row5BackgroundColor
        {
            get { return _RowBackgroundColor[4]; }
            set
            {
                if (Row5BackgroundColor == value)
                { return; }

                _RowBackgroundColor[4] = value;
                PropertyChanged(nameof(Row5BackgroundColor));
                OnPropertyChanged(nameof(Row5BackgroundColor));
            }
        }
        /// <summary>
        /// Index 5. The value is stored as given, with no check that it is a valid color string.
        /// </summary>
        public string Row6BackgroundColor
        {
            get { return _RowBackgroundColor[5]; }
            set
            {
                if (Row6BackgroundColor == value)
                { return; }

                _RowBackgroundColor[5] = value;
                PropertyChanged(nameof(Row6BackgroundColor));
                OnPropertyChanged(nameof(Row6BackgroundColor));
            }
        }
        /// <summary>
        /// Index 6. Row 7's background color is independent of its text color, enabled slot and
        /// visible slot; each is set separately.
        /// </summary>
        public string Row7BackgroundColor
        {
            get { return _RowBackgroundColor[6]; }
            set
            {
                if (Row7BackgroundColor == value)
                { return; }

                _RowBackgroundColor[6] = value;
                PropertyChanged(nameof(Row7BackgroundColor));
                OnPropertyChanged(nameof(Row7BackgroundColor));
            }
        }
        /// <summary>
        /// Index 7. Like every row setter, it writes only its own slot and leaves neighboring rows
        /// untouched.
        /// </summary>
        public string Row8BackgroundColor
        {
            get { return _RowBackgroundColor[7]; }
            set
            {
                if (Row8BackgroundColor == value)
                { return; }

                _RowBackgroundColor[7] = value;
                PropertyChanged(nameof(Row8BackgroundColor));
                OnPropertyChanged(nameof(Row8BackgroundColor));
            }
        }
        /// <summary>
        /// Index 8. To update rows in a loop with notifications, set each one through its named
        /// property, because writing the slot alone raises nothing.
        /// </summary>
        public string Row9BackgroundColor
        {
            get { return _RowBackgroundColor[8]; }
            set
            {
                if (Row9BackgroundColor == value)
                { return; }

                _RowBackgroundColor[8] = value;
                PropertyChanged(nameof(Row9BackgroundColor));
                OnPropertyChanged(nameof(Row9BackgroundColor));
            }
        }
        /// <summary>
        /// Index 9. The first two-digit row still subtracts one, so Row10 never reads index 10.
        /// </summary>
        public string Row10BackgroundColor
        {
            get { return _RowBackgroundColor[9]; }
            set
            {
                if (Row10BackgroundColor == value)
                { return; }

                _RowBackgroundColor[9] = value;
                PropertyChanged(nameof(Row10BackgroundColor));
                OnPropertyChanged(nameof(Row10BackgroundColor));
            }
        }
        /// <summary>
        /// Index 10. An empty string differs from null, so switching between them notifies.
        /// </summary>
        public string Row11BackgroundColor
        {
            get { return _RowBackgroundColor[10]; }
            set
            {
                if (Row11BackgroundColor == value)
                { return; }

                _RowBackgroundColor[10] = value;
                PropertyChanged(nameof(Row11BackgroundColor));
                OnPropertyChanged(nameof(Row11BackgroundColor));
            }
        }
        /// <summary>
        /// Index 11. Because the guard calls the getter, this setter throws before writing when the
        /// store holds fewer than 12 slots.
        /// </summary>
        public string Row12BackgroundColor
        {
            get { return _RowBackgroundColor[11]; }
            set
            {
                if (Row12BackgroundColor == value)
                { return; }

                _RowBackgroundColor[11] = value;
                PropertyChanged(nameof(Row12BackgroundColor));
                OnPropertyChanged(nameof(Row12BackgroundColor));
            }
        }
        /// <summary>
        /// Index 12. Returning early on equal values keeps repeated assignments of the same color
        /// from raising events.
        /// </summary>
        public string Row13BackgroundColor
        {
            get { return _RowBackgroundColor[12]; }
            set
            {
                if (Row13BackgroundColor == value)
                { return; }

                _RowBackgroundColor[12] = value;
                PropertyChanged(nameof(Row13BackgroundColor));
                OnPropertyChanged(nameof(Row13BackgroundColor));
            }
        }
        /// <summary>
        /// Index 13. The setter returns only after both notification calls finish.
        /// </summary>
        public string Row14BackgroundColor
        {
            get { return _RowBackgroundColor[13]; }
            set
            {
                if (Row14BackgroundColor == value)
                { return; }

                _RowBackgroundColor[13] = value;
                PropertyChanged(nameof(Row14BackgroundColor));
                OnPropertyChanged(nameof(Row14BackgroundColor));
            }
        }
        /// <summary>
        /// Index 14 is the last row background slot; a sixteenth row would need its own property
        /// and a larger store.
        /// </summary>
        public string Row15BackgroundColor
        {
            get { return _RowBackgroundColor[14]; }
            set
            {
                if (Row15BackgroundColor == value)
                { return; }

                _RowBackgroundColor[14] = value;
                PropertyChanged(nameof(Row15BackgroundColor));
                OnPropertyChanged(nameof(Row15BackgroundColor));
            }
        }

        /// <summary>
        /// Text colors mirror the background colors: row N's text color lives at index N-1 of
        /// _RowTextColor, a store separate from the background one.
        /// </summary>
        public string Row1TextColor
        {
            get { return _RowTextColor[0]; }
            set
            {
                if (Row1TextColor == value)
                { return; }

                _RowTextColor[0] = value;
                PropertyChanged(nameof(Row1TextColor));
                OnPropertyChanged(nameof(Row1TextColor));
            }
        }
        /// <summary>
        /// Index 1. Setting row 2's text and background to new values writes two different stores
        /// and raises two sets of notifications.
        /// </summary>
        public string Row2TextColor
        {
            get { return _RowTextColor[1]; }
            set
            {
                if (Row2TextColor == value)
                { return; }

                _RowTextColor[1] = value;
                PropertyChanged(nameof(Row2TextColor));
                OnPropertyChanged(nameof(Row2TextColor));
            }
        }
        /// <summary>
        /// Index 2. Assigning "White" twice notifies only once, on the first assignment, when the
        /// slot held something else.
        /// </summary>
        public string Row3TextColor
        {
            get { return _RowTextColor[2]; }
            set
            {
                if (Row3TextColor == value)
                { return; }

                _RowTextColor[2] = value;
                PropertyChanged(nameof(Row3TextColor));
                OnPropertyChanged(nameof(Row3TextColor));
            }
        }
        /// <summary>
        /// Index 3. The store must hold at least 15 entries, the same count as the background
        /// store.
        /// </summary>
        public string Row4TextColor
        {
            get { return _RowTextColor[3]; }
            set
            {
                if (Row4TextColor == value)
                { return; }

                _RowTextColor[3] = value;
                PropertyChanged(nameof(Row4TextColor));
                OnPropertyChanged(nameof(Row4TextColor));
            }
        }
        /// <summary>
        /// Index 4. The name passed to both notifications is "Row5TextColor", which is the name a
        /// binding must match.
        /// </summary>
        public string Row5TextColor
        {
            get { return _RowTextColor[4]; }
            set
            {
                if (Row5TextColor == value)
                { return; }

                _RowTextColor[4] = value;
                PropertyChanged(nameof(Row5TextColor));
                OnPropertyChanged(nameof(Row5TextColor));
            }
        }
        /// <summary>
        /// Index 5. No value is normalized, so differences in spacing or case are stored and
        /// compared as written.
        /// </summary>
        public string Row6TextColor
        {
            get { return _RowTextColor[5]; }
            set
            {
                if (Row6TextColor == value)
                { return; }

                _RowTextColor[5] = value;
                PropertyChanged(nameof(Row6TextColor));
                OnPropertyChanged(nameof(Row6TextColor));
            }
        }
        /// <summary>
        /// Index 6. Writes happen only after the guard, so an equal value leaves both the slot and
        /// the listeners untouched.
        /// </summary>
        public string Row7TextColor
        {
            get { return _RowTextColor[6]; }
            set
            {
                if (Row7TextColor == value)
                { return; }

                _RowTextColor[6] = value;
                PropertyChanged(nameof(Row7TextColor));
                OnPropertyChanged(nameof(Row7TextColor));
            }
        }
        /// <summary>
        /// Index 7. A null store makes both reading and setting this property throw.
        /// </summary>
        public string Row8TextColor
        {
            get { return _RowTextColor[7]; }
            set
            {
                if (Row8TextColor == value)
                { return; }

                _RowTextColor[7] = value;
                PropertyChanged(nameof(Row8TextColor));
                OnPropertyChanged(nameof(Row8TextColor));
            }
        }
        /// <summary>
        /// Index 8. A handler that sets this property again from inside its own notification
        /// returns at the guard, because the slot already holds the value.
        /// </summary>
        public string Row9TextColor
        {
            get { return _RowTextColor[8]; }
            set
            {
                if (Row9TextColor == value)
                { return; }

                _RowTextColor[8] = value;
                PropertyChanged(nameof(Row9TextColor));
                OnPropertyChanged(nameof(Row9TextColor));
            }
        }
        /// <summary>
        /// Index 9. Setting a different value inside a notification handler runs this setter again
        /// and notifies again.
        /// </summary>
        public string Row10TextColor
        {
            get { return _RowTextColor[9]; }
            set
            {
                if (Row10TextColor == value)
                { return; }

                _RowTextColor[9] = value;
                PropertyChanged(nameof(Row10TextColor));
                OnPropertyChanged(nameof(Row10TextColor));
            }
        }
        /// <summary>
        /// Index 10. Whitespace " " and empty "" are different strings, so switching between them
        /// counts as a change.
        /// </summary>
        public string Row11TextColor
        {
            get { return _RowTextColor[10]; }
            set
            {
                if (Row11TextColor == value)
                { return; }

                _RowTextColor[10] = value;
                PropertyChanged(nameof(Row11TextColor));
                OnPropertyChanged(nameof(Row11TextColor));
            }
        }
        /// <summary>
        /// Index 11. An index past the end of the text store fails only when this property is first
        /// read or set.
        /// </summary>
        public string Row12TextColor
        {
            get { return _RowTextColor[11]; }
            set
            {
                if (Row12TextColor == value)
                { return; }

                _RowTextColor[11] = value;
                PropertyChanged(nameof(Row12TextColor));
                OnPropertyChanged(nameof(Row12TextColor));
            }
        }
        /// <summary>
        /// Index 12. Listeners receive the property name string, not the index.
        /// </summary>
        public string Row13TextColor
        {
            get { return _RowTextColor[12]; }
            set
            {
                if (Row13TextColor == value)
                { return; }

                _RowTextColor[12] = value;
                PropertyChanged(nameof(Row13TextColor));
                OnPropertyChanged(nameof(Row13TextColor));
            }
        }
        /// <summary>
        /// Index 13. Any string is accepted and stored, including one that is not a color.
        /// </summary>
        public string Row14TextColor
        {
            get { return _RowTextColor[13]; }
            set
            {
                if (Row14TextColor == value)
                { return; }

                _RowTextColor[13] = value;
                PropertyChanged(nameof(Row14TextColor));
                OnPropertyChanged(nameof(Row14TextColor));
            }
        }
        /// <summary>
        /// Index 14 is the last text color slot, matching Row15BackgroundColor at the same index.
        /// </summary>
        public string Row15TextColor
        {
            get { return _RowTextColor[14]; }
            set
            {
                if (Row15TextColor == value)
                { return; }

                _RowTextColor[14] = value;
                PropertyChanged(nameof(Row15TextColor));
                OnPropertyChanged(nameof(Row15TextColor));
            }
        }

        /// <summary>
        /// Enabled flags follow the same pattern over _RowIsEnabled, with row N at index N-1.
        /// Because of the bool guard, true over true or false over false raises nothing.
        /// </summary>
        public bool Row1IsEnabled
        {
            get => _RowIsEnabled[0];
            set
            {
                if (Row1IsEnabled == value)
                    return;
                _RowIsEnabled[0] = value;
                PropertyChanged(nameof(Row1IsEnabled));
                OnPropertyChanged(nameof(Row1IsEnabled));
            }
        }
        /// <summary>
        /// Index 1. Toggling from false to true and back raises two rounds of notifications, one
        /// for each real change.
        /// </summary>
        public bool Row2IsEnabled
        {
            get => _RowIsEnabled[1];
            set
            {
                if (Row2IsEnabled == value)
                    return;
                _RowIsEnabled[1] = value;
                PropertyChanged(nameof(Row2IsEnabled));
                OnPropertyChanged(nameof(Row2IsEnabled));
            }
        }
        /// <summary>
        /// Index 2. Enabling a row does not make it visible; visibility is held in _RowIsVisible.
        /// </summary>
        public bool Row3IsEnabled
        {
            get => _RowIsEnabled[2];
            set
            {
                if (Row3IsEnabled == value)
                    return;
                _RowIsEnabled[2] = value;
                PropertyChanged(nameof(Row3IsEnabled));
                OnPropertyChanged(nameof(Row3IsEnabled));
            }
        }
        /// <summary>
        /// Index 3. Setting the value already in the slot, such as its starting value, does
        /// nothing.
        /// </summary>
        public bool Row4IsEnabled
        {
            get => _RowIsEnabled[3];
            set
            {
                if (Row4IsEnabled == value)
                    return;
                _RowIsEnabled[3] = value;
                PropertyChanged(nameof(Row4IsEnabled));
                OnPropertyChanged(nameof(Row4IsEnabled));
            }
        }
        /// <summary>
        /// Index 4. The flag is stored as given, with no link to the row's colors.
        /// </summary>
        public bool Row5IsEnabled
        {
            get => _RowIsEnabled[4];
            set
            {
                if (Row5IsEnabled == value)
                    return;
                _RowIsEnabled[4] = value;
                PropertyChanged(nameof(Row5IsEnabled));
                OnPropertyChanged(nameof(Row5IsEnabled));
            }
        }
        /// <summary>
        /// Index 5. A direct write to _RowIsEnabled[5] changes what this getter returns but
        /// notifies no one.
        /// </summary>
        public bool Row6IsEnabled
        {
            get => _RowIsEnabled[5];
            set
            {
                if (Row6IsEnabled == value)
                    return;
                _RowIsEnabled[5] = value;
                PropertyChanged(nameof(Row6IsEnabled));
                OnPropertyChanged(nameof(Row6IsEnabled));
            }
        }
        /// <summary>
        /// Index 6 of _RowIsEnabled. Reading it needs no earlier setter call; it returns whatever
        /// the slot holds.
        /// </summary>
        public bool Row7IsEnabled
        {
            get => _RowIsEnabled[6];
            set
            {
                if (Row7IsEnabled == value)
                    return;
                _RowIsEnabled[6] = value;
                PropertyChanged(nameof(Row7IsEnabled));
                OnPropertyChanged(nameof(Row7IsEnabled));
            }
        }
        /// <summary>
        /// Index 7. The returned value comes from this flag alone; nothing here derives it from
        /// other rows or bays.
        /// </summary>
        public bool Row8IsEnabled
        {
            get => _RowIsEnabled[7];
            set
            {
                if (Row8IsEnabled == value)
                    return;
                _RowIsEnabled[7] = value;
                PropertyChanged(nameof(Row8IsEnabled));
                OnPropertyChanged(nameof(Row8IsEnabled));
            }
        }
        /// <summary>
        /// Index 8. Reading or writing this property needs the enabled store to have at least nine
        /// slots.
        /// </summary>
        public bool Row9IsEnabled
        {
            get => _RowIsEnabled[8];
            set
            {
                if (Row9IsEnabled == value)
                    return;
                _RowIsEnabled[8] = value;
                PropertyChanged(nameof(Row9IsEnabled));
                OnPropertyChanged(nameof(Row9IsEnabled));
            }
        }
        /// <summary>
        /// Index 9. nameof yields "Row10IsEnabled", the exact name both notifications carry.
        /// </summary>
        public bool Row10IsEnabled
        {
            get => _RowIsEnabled[9];
            set
            {
                if (Row10IsEnabled == value)
                    return;
                _RowIsEnabled[9] = value;
                PropertyChanged(nameof(Row10IsEnabled));
                OnPropertyChanged(nameof(Row10IsEnabled));
            }
        }
        /// <summary>
        /// Index 10. The early return skips both calls, so no listener sees a change when the flag
        /// is reassigned unchanged.
        /// </summary>
        public bool Row11IsEnabled
        {
            get => _RowIsEnabled[10];
            set
            {
                if (Row11IsEnabled == value)
                    return;
                _RowIsEnabled[10] = value;
                PropertyChanged(nameof(Row11IsEnabled));
                OnPropertyChanged(nameof(Row11IsEnabled));
            }
        }
        /// <summary>
        /// Index 11. When the flag is already false, setting false returns at once.
        /// </summary>
        public bool Row12IsEnabled
        {
            get => _RowIsEnabled[11];
            set
            {
                if (Row12IsEnabled == value)
                    return;
                _RowIsEnabled[11] = value;
                PropertyChanged(nameof(Row12IsEnabled));
                OnPropertyChanged(nameof(Row12IsEnabled));
            }
        }
        /// <summary>
        /// Index 12. A row's enabled flag and the bay flags with the same number live in separate
        /// stores.
        /// </summary>
        public bool Row13IsEnabled
        {
            get => _RowIsEnabled[12];
            set
            {
                if (Row13IsEnabled == value)
                    return;
                _RowIsEnabled[12] = value;
                PropertyChanged(nameof(Row13IsEnabled));
                OnPropertyChanged(nameof(Row13IsEnabled));
            }
        }
        /// <summary>
        /// Index 13. If a listener throws inside either notification call, the slot has already
        /// been updated.
        /// </summary>
        public bool Row14IsEnabled
        {
            get => _RowIsEnabled[13];
            set
            {
                if (Row14IsEnabled == value)
                    return;
                _RowIsEnabled[13] = value;
                PropertyChanged(nameof(Row14IsEnabled));
                OnPropertyChanged(nameof(Row14IsEnabled));
            }
        }
        /// <summary>
        /// Index 14 is the last enabled slot; the rows stop at 15 here, as they do for colors.
        /// </summary>
        public bool Row15IsEnabled
        {
            get => _RowIsEnabled[14];
            set
            {
                if (Row15IsEnabled == value)
                    return;
                _RowIsEnabled[14] = value;
                PropertyChanged(nameof(Row15IsEnabled));
                OnPropertyChanged(nameof(Row15IsEnabled));
            }
        }
        /// <summary>
        /// Visibility flags sit in _RowIsVisible, with row N at index N-1. They use the same
        /// equal-value guard and the same two notifications as the other row flags.
        /// </summary>
        public bool Row1IsVisible
        {
            get => _RowIsVisible[0];
            set
            {
                if (Row1IsVisible == value)
                    return;
                _RowIsVisible[0] = value;
                PropertyChanged(nameof(Row1IsVisible));
                OnPropertyChanged(nameof(Row1IsVisible));
            }
        }
        /// <summary>
        /// Index 1. Hiding a row here does not clear its colors or its enabled flag.
        /// </summary>
        public bool Row2IsVisible
        {
            get => _RowIsVisible[1];
            set
            {
                if (Row2IsVisible == value)
                    return;
                _RowIsVisible[1] = value;
                PropertyChanged(nameof(Row2IsVisible));
                OnPropertyChanged(nameof(Row2IsVisible));
            }
        }
        /// <summary>
        /// Index 2. Showing row 3 twice notifies once.
        /// </summary>
        public bool Row3IsVisible
        {
            get => _RowIsVisible[2];
            set
            {
                if (Row3IsVisible == value)
                    return;
                _RowIsVisible[2] = value;
                PropertyChanged(nameof(Row3IsVisible));
                OnPropertyChanged(nameof(Row3IsVisible));
            }
        }
        /// <summary>
        /// Index 3. The stored flag is returned as it is, with no check against the enabled flag.
        /// </summary>
        public bool Row4IsVisible
        {
            get => _RowIsVisible[3];
            set
            {
                if (Row4IsVisible == value)
                    return;
                _RowIsVisible[3] = value;
                PropertyChanged(nameof(Row4IsVisible));
                OnPropertyChanged(nameof(Row4IsVisible));
            }
        }
        /// <summary>
        /// Index 4. A bound view must listen for the name "Row5IsVisible".
        /// </summary>
        public bool Row5IsVisible
        {
            get => _RowIsVisible[4];
            set
            {
                if (Row5IsVisible == value)
                    return;
                _RowIsVisible[4] = value;
                PropertyChanged(nameof(Row5IsVisible));
                OnPropertyChanged(nameof(Row5IsVisible));
            }
        }
        /// <summary>
        /// Index 5. Each visibility property reads only its own slot.
        /// </summary>
        public bool Row6IsVisible
        {
            get => _RowIsVisible[5];
            set
            {
                if (Row6IsVisible == value)
                    return;
                _RowIsVisible[5] = value;
                PropertyChanged(nameof(Row6IsVisible));
                OnPropertyChanged(nameof(Row6IsVisible));
            }
        }
        /// <summary>
        /// Index 6. To hide rows 7 through 15, each of those nine properties must be set to false.
        /// </summary>
        public bool Row7IsVisible
        {
            get => _RowIsVisible[6];
            set
            {
                if (Row7IsVisible == value)
                    return;
                _RowIsVisible[6] = value;
                PropertyChanged(nameof(Row7IsVisible));
                OnPropertyChanged(nameof(Row7IsVisible));
            }
        }
        /// <summary>
        /// Index 7 of _RowIsVisible, the eighth row.
        /// </summary>
        public bool Row8IsVisible
        {
            get => _RowIsVisible[7];
            set
            {
                if (Row8IsVisible == value)
                    return;
                _RowIsVisible[7] = value;
                PropertyChanged(nameof(Row8IsVisible));
                OnPropertyChanged(nameof(Row8IsVisible));
            }
        }
        /// <summary>
        /// Index 8. Reading this property needs at least nine visibility slots.
        /// </summary>
        public bool Row9IsVisible
        {
            get => _RowIsVisible[8];
            set
            {
                if (Row9IsVisible == value)
                    return;
                _RowIsVisible[8] = value;
                PropertyChanged(nameof(Row9IsVisible));
                OnPropertyChanged(nameof(Row9IsVisible));
            }
        }
        /// <summary>
        /// Index 9. This is the tenth slot, not the eleventh, despite the two-digit name.
        /// </summary>
        public bool Row10IsVisible
        {
            get => _RowIsVisible[9];
            set
            {
                if (Row10IsVisible == value)
                    return;
                _RowIsVisible[9] = value;
                PropertyChanged(nameof(Row10IsVisible));
                OnPropertyChanged(nameof(Row10IsVisible));
            }
        }
        /// <summary>
        /// Index 10. A visibility change to this row raises notifications only for Row11IsVisible,
        /// not for the row's other properties.
        /// </summary>
        public bool Row11IsVisible
        {
            get => _RowIsVisible[10];
            set
            {
                if (Row11IsVisible == value)
                    return;
                _RowIsVisible[10] = value;
                PropertyChanged(nameof(Row11IsVisible));
                OnPropertyChanged(nameof(Row11IsVisible));
            }
        }
        /// <summary>
        /// Index 11. Hiding the row leaves its other slots as they were.
        /// </summary>
        public bool Row12IsVisible
        {
            get => _RowIsVisible[11];
            set
            {
                if (Row12IsVisible == value)
                    return;
                _RowIsVisible[11] = value;
                PropertyChanged(nameof(Row12IsVisible));
                OnPropertyChanged(nameof(Row12IsVisible));
            }
        }
        /// <summary>
        /// Index 12 of _RowIsVisible.
        /// </summary>
        public bool Row13IsVisible
        {
            get => _RowIsVisible[12];
            set
            {
                if (Row13IsVisible == value)
                    return;
                _RowIsVisible[12] = value;
                PropertyChanged(nameof(Row13IsVisible));
                OnPropertyChanged(nameof(Row13IsVisible));
            }
        }
        /// <summary>
        /// Index 13 of _RowIsVisible.
        /// </summary>
        public bool Row14IsVisible
        {
            get => _RowIsVisible[13];
            set
            {
                if (Row14IsVisible == value)
                    return;
                _RowIsVisible[13] = value;
                PropertyChanged(nameof(Row14IsVisible));
                OnPropertyChanged(nameof(Row14IsVisible));
            }
        }
        /// <summary>
        /// Index 14 is the final visibility slot, so the store needs 15 entries in all.
        /// </summary>
        public bool Row15IsVisible
        {
            get => _RowIsVisible[14];
            set
            {
                if (Row15IsVisible == value)
                    return;
                _RowIsVisible[14] = value;
                PropertyChanged(nameof(Row15IsVisible));
                OnPropertyChanged(nameof(Row15IsVisible));
            }
        }

        /// <summary>
        /// Bays 1 to 15 map to _BayEnabled indices 0 to 14. This store is separate from
        /// _BayIsEnabled, so Bay1Enabled and Bay1IsEnabled can differ.
        /// </summary>
        public bool Bay1Enabled
        {
            get => _BayEnabled[0];
            set
            {
                if (Bay1Enabled == value)
                { return; }
               
                _BayEnabled[0] = value;
                PropertyChanged(nameof(Bay1Enabled));
                OnPropertyChanged(nameof(Bay1Enabled));
            }
        }
        /// <summary>
        /// Index 1. Setting Bay2Enabled leaves Bay2IsEnabled unchanged, and the reverse holds too.
        /// </summary>
        public bool Bay2Enabled
        {
            get => _BayEnabled[1];
            set
            {
                if (Bay2Enabled == value)
                { return; }

                _BayEnabled[1] = value;
                PropertyChanged(nameof(Bay2Enabled));
                OnPropertyChanged(nameof(Bay2Enabled));
            }
        }
        /// <summary>
        /// Index 2. Enabling bay 3 twice notifies once.
        /// </summary>
        public bool Bay3Enabled
        {
            get => _BayEnabled[2];
            set
            {
                if (Bay3Enabled == value)
                { return; }

                _BayEnabled[2] = value;
                PropertyChanged(nameof(Bay3Enabled));
                OnPropertyChanged(nameof(Bay3Enabled));
            }
        }
        /// <summary>
        /// Index 3. Listeners receive "Bay4Enabled", not "Bay4IsEnabled", so a binding must name
        /// the property it wants.
        /// </summary>
        public bool Bay4Enabled
        {
            get => _BayEnabled[3];
            set
            {
                if (Bay4Enabled == value)
                { return; }

                _BayEnabled[3] = value;
                PropertyChanged(nameof(Bay4Enabled));
                OnPropertyChanged(nameof(Bay4Enabled));
            }
        }
        /// <summary>
        /// Index 4. No limit on the number of enabled bays is checked here.
        /// </summary>
        public bool Bay5Enabled
        {
            get => _BayEnabled[4];
            set
            {
                if (Bay5Enabled == value)
                { return; }

                _BayEnabled[4] = value;
                PropertyChanged(nameof(Bay5Enabled));
                OnPropertyChanged(nameof(Bay5Enabled));
            }
        }
        /// <summary>
        /// Index 5 of _BayEnabled.
        /// </summary>
        public bool Bay6Enabled
        {
            get => _BayEnabled[5];
            set
            {
                if (Bay6Enabled == value)
                { return; }

                _BayEnabled[5] = value;
                PropertyChanged(nameof(Bay6Enabled));
                OnPropertyChanged(nameof(Bay6Enabled));
            }
        }
        /// <summary>
        /// Index 6. Each bay property guards, writes and notifies only for its own slot.
        /// </summary>
        public bool Bay7Enabled
        {
            get => _BayEnabled[6];
            set
            {
                if (Bay7Enabled == value)
                { return; }

                _BayEnabled[6] = value;
                PropertyChanged(nameof(Bay7Enabled));
                OnPropertyChanged(nameof(Bay7Enabled));
            }
        }
        /// <summary>
        /// Index 7. A null _BayEnabled makes both get and set throw.
        /// </summary>
        public bool Bay8Enabled
        {
            get => _BayEnabled[7];
            set
            {
                if (Bay8Enabled == value)
                { return; }

                _BayEnabled[7] = value;
                PropertyChanged(nameof(Bay8Enabled));
                OnPropertyChanged(nameof(Bay8Enabled));
            }
        }
        /// <summary>
        /// Index 8 of _BayEnabled.
        /// </summary>
        public bool Bay9Enabled
        {
            get => _BayEnabled[8];
            set
            {
                if (Bay9Enabled == value)
                { return; }

                _BayEnabled[8] = value;
                PropertyChanged(nameof(Bay9Enabled));
                OnPropertyChanged(nameof(Bay9Enabled));
            }
        }
        /// <summary>
        /// Index 9. Two-digit bay numbers still subtract one.
        /// </summary>
        public bool Bay10Enabled
        {
            get => _BayEnabled[9];
            set
            {
                if (Bay10Enabled == value)
                { return; }

                _BayEnabled[9] = value;
                PropertyChanged(nameof(Bay10Enabled));
                OnPropertyChanged(nameof(Bay10Enabled));
            }
        }
        /// <summary>
        /// Index 10 of _BayEnabled.
        /// </summary>
        public bool Bay11Enabled
        {
            get => _BayEnabled[10];
            set
            {
                if (Bay11Enabled == value)
                { return; }

                _BayEnabled[10] = value;
                PropertyChanged(nameof(Bay11Enabled));
                OnPropertyChanged(nameof(Bay11Enabled));
            }
        }
        /// <summary>
        /// Index 11. Bay 12 is the last bay present in both stores.
        /// </summary>
        public bool Bay12Enabled
        {
            get => _BayEnabled[11];
            set
            {
                if (Bay12Enabled == value)
                { return; }

                _BayEnabled[11] = value;
                PropertyChanged(nameof(Bay12Enabled));
                OnPropertyChanged(nameof(Bay12Enabled));
            }
        }
        /// <summary>
        /// Index 12. From bay 13 on, only the Enabled form exists, with no matching IsEnabled
        /// property.
        /// </summary>
        public bool Bay13Enabled
        {
            get => _BayEnabled[12];
            set
            {
                if (Bay13Enabled == value)
                { return; }

                _BayEnabled[12] = value;
                PropertyChanged(nameof(Bay13Enabled));
                OnPropertyChanged(nameof(Bay13Enabled));
            }
        }
        /// <summary>
        /// Index 13 of _BayEnabled.
        /// </summary>
        public bool Bay14Enabled
        {
            get => _BayEnabled[13];
            set
            {
                if (Bay14Enabled == value)
                { return; }

                _BayEnabled[13] = value;
                PropertyChanged(nameof(Bay14Enabled));
                OnPropertyChanged(nameof(Bay14Enabled));
            }
        }
        /// <summary>
        /// Index 14 is the last slot, so _BayEnabled needs at least 15 entries, while _BayIsEnabled
        /// needs only 12 for this code.
        /// </summary>
        public bool Bay15Enabled
        {
            get => _BayEnabled[14];
            set
            {
                if (Bay15Enabled == value)
                { return; }

                _BayEnabled[14] = value;
                PropertyChanged(nameof(Bay15Enabled));
                OnPropertyChanged(nameof(Bay15Enabled));
            }
        }

        /// <summary>
        /// The second bay flag store maps bays 1 to 12 to _BayIsEnabled indices 0 to 11, with the
        /// same guard and notifications as the Enabled form.
        /// </summary>
        public bool Bay1IsEnabled
        {
            get => _BayIsEnabled[0];
            set
            {
                if (Bay1IsEnabled == value)
                    return;
                _BayIsEnabled[0] = value;
                PropertyChanged(nameof(Bay1IsEnabled));
                OnPropertyChanged(nameof(Bay1IsEnabled));
            }
        }
        /// <summary>
        /// Index 1 of _BayIsEnabled.
        /// </summary>
        public bool Bay2IsEnabled
        {
            get => _BayIsEnabled[1];
            set
            {
                if (Bay2IsEnabled == value)
                    return;
                _BayIsEnabled[1] = value;
                PropertyChanged(nameof(Bay2IsEnabled));
                OnPropertyChanged(nameof(Bay2IsEnabled));
            }
        }
        /// <summary>
        /// Index 2. Turning Bay3IsEnabled on does not turn on Bay3Enabled.
        /// </summary>
        public bool Bay3IsEnabled
        {
            get => _BayIsEnabled[2];
            set
            {
                if (Bay3IsEnabled == value)
                    return;
                _BayIsEnabled[2] = value;
                PropertyChanged(nameof(Bay3IsEnabled));
                OnPropertyChanged(nameof(Bay3IsEnabled));
            }
        }
        /// <summary>
        /// Index 3 of _BayIsEnabled.
        /// </summary>
        public bool Bay4IsEnabled
        {
            get => _BayIsEnabled[3];
            set
            {
                if (Bay4IsEnabled == value)
                    return;
                _BayIsEnabled[3] = value;
                PropertyChanged(nameof(Bay4IsEnabled));
                OnPropertyChanged(nameof(Bay4IsEnabled));
            }
        }
        /// <summary>
        /// Index 4. A listener for Bay5Enabled is not told when this flag changes.
        /// </summary>
        public bool Bay5IsEnabled
        {
            get => _BayIsEnabled[4];
            set
            {
                if (Bay5IsEnabled == value)
                    return;
                _BayIsEnabled[4] = value;
                PropertyChanged(nameof(Bay5IsEnabled));
                OnPropertyChanged(nameof(Bay5IsEnabled));
            }
        }
        /// <summary>
        /// Index 5 of _BayIsEnabled.
        /// </summary>
        public bool Bay6IsEnabled
        {
            get => _BayIsEnabled[5];
            set
            {
                if (Bay6IsEnabled == value)
                    return;
                _BayIsEnabled[5] = value;
                PropertyChanged(nameof(Bay6IsEnabled));
                OnPropertyChanged(nameof(Bay6IsEnabled));
            }
        }
        /// <summary>
        /// Index 6. An equal value returns before any write.
        /// </summary>
        public bool Bay7IsEnabled
        {
            get => _BayIsEnabled[6];
            set
            {
                if (Bay7IsEnabled == value)
                    return;
                _BayIsEnabled[6] = value;
                PropertyChanged(nameof(Bay7IsEnabled));
                OnPropertyChanged(nameof(Bay7IsEnabled));
            }
        }
        /// <summary>
        /// Index 7 of _BayIsEnabled.
        /// </summary>
        public bool Bay8IsEnabled
        {
            get => _BayIsEnabled[7];
            set
            {
                if (Bay8IsEnabled == value)
                    return;
                _BayIsEnabled[7] = value;
                PropertyChanged(nameof(Bay8IsEnabled));
                OnPropertyChanged(nameof(Bay8IsEnabled));
            }
        }
        /// <summary>
        /// Index 8. Reading this property needs at least nine slots in _BayIsEnabled.
        /// </summary>
        public bool Bay9IsEnabled
        {
            get => _BayIsEnabled[8];
            set
            {
                if (Bay9IsEnabled == value)
                    return;
                _BayIsEnabled[8] = value;
                PropertyChanged(nameof(Bay9IsEnabled));
                OnPropertyChanged(nameof(Bay9IsEnabled));
            }
        }
        /// <summary>
        /// Index 9 of _BayIsEnabled.
        /// </summary>
        public bool Bay10IsEnabled
        {
            get => _BayIsEnabled[9];
            set
            {
                if (Bay10IsEnabled == value)
                    return;
                _BayIsEnabled[9] = value;
                PropertyChanged(nameof(Bay10IsEnabled));
                OnPropertyChanged(nameof(Bay10IsEnabled));
            }
        }
        /// <summary>
        /// Index 10 of _BayIsEnabled.
        /// </summary>
        public bool Bay11IsEnabled
        {
            get => _BayIsEnabled[10];
            set
            {
                if (Bay11IsEnabled == value)
                    return;
                _BayIsEnabled[10] = value;
                PropertyChanged(nameof(Bay11IsEnabled));
                OnPropertyChanged(nameof(Bay11IsEnabled));
            }
        }
        /// <summary>
        /// Index 11 is the highest index these properties use, so a store of 12 covers them all.
        /// </summary>
        public bool Bay12IsEnabled
        {
            get => _BayIsEnabled[11];
            set
            {
                if (Bay12IsEnabled == value)
                    return;
                _BayIsEnabled[11] = value;
                PropertyChanged(nameof(Bay12IsEnabled));
                OnPropertyChanged(nameof(Bay12IsEnabled));
            }
        }
        #endregion
    }
}
