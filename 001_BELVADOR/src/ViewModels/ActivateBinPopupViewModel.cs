/*
 * Backs a popup in which the user activates a bin by choosing a material type and, when more than
 * one bay is configured, one or more bays. The constructor builds the commands, loads the active
 * material types from the database with a "Select Material Type" placeholder at the front, and
 * shows bay buttons based on Settings.TotalNumberOfBays. Bay buttons toggle numbers in a sorted
 * list, which is joined into the comma-separated SelectedBay and mirrored in per-bay background
 * colours. The material type button opens a list popup whose Disappearing handler writes the
 * choice back. ActivatePressed checks both choices, sets ActivatePress and closes the popup;
 * CancelPressedMethod sets the cancel flag and closes it, so the outcome is left in these flags
 * and the selection properties.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Input;
using BELVADOR.App;
using BELVADOR.Enum;
using BELVADOR.Models.Sqlite;
using BELVADOR.Services;
using BELVADOR.Setting;
using BELVADOR.Views.Popups;
using Microsoft.Maui.Controls;

namespace BELVADOR.ViewModels
{
    /// <summary>
    /// The activate bin popup view model.
    /// </summary>
    /// <seealso cref="BaseViewModel"/>
    public class ActivateBinPopupViewModel : BaseViewModel
    {
        /// <summary>
        /// The containers text.
        /// </summary>
        private string _ContainersText;

        /// <summary>
        /// The mode description.
        /// </summary>
        private string _ModeDescription;

        /// <summary>
        /// The mode.
        /// </summary>
        private BinEditMode _Mode;

        /// <summary>
        /// The error message.
        /// </summary>
        private string _ErrorMessage;

        /// <summary>
        /// The cancel pressed.
        /// </summary>
        private bool _CancelPressed;

        /// <summary>
        /// The activate press.
        /// </summary>
        private bool _ActivatePress;

        /// <summary>
        /// We do not send back the edit bin.
        /// The properities are changed on it.
        /// Only the Activate press property has changed we are ok.
        /// </summary>
        private ShipperUnit _EditBin;

        /// <summary>
        /// The selected material type name.
        /// </summary>
        private string _SelectedMaterialTypeName;

        /// <summary>
        /// The selected bay.
        /// </summary>
        private string _SelectedBay;

        /// <summary>
        /// The selected bays.
        /// </summary>
        private List<int> _SelectedBays = new();

        /// <summary>
        /// The bays.
        /// </summary>
        private List<string> _Bays = new();

        /// <summary>
        /// The material types.
        /// </summary>
        List<MaterialType> _MaterialTypes = new();

        /// <summary>
        /// The edit pressed.
        /// </summary>
        bool _EditPressed;

        /// <summary>
        /// The selected material type.
        /// </summary>
        private MaterialType _SelectedMaterialType;

        /// <summary>
        /// The edit visible.
        /// </summary>
        private bool _EditVisible;

        /// <summary>
        /// The material type visible.
        /// </summary>
        private bool _MaterialTypeVisible;

        /// <summary>
        /// The material type enabled.
        /// </summary>
        private bool _MaterialTypeEnabled = true;

        /// <summary>
        /// The bay enabled.
        /// </summary>
        private bool _BayEnabled = true;

        /// <summary>
        /// The selected material type text.
        /// </summary>
        private string _SelectedMaterialTypeText;

        /// <summary>
        /// The is visable bay.
        /// </summary>
        bool[] _IsVisableBay = new bool[20];

        /// <summary>
        /// The bay background color.
        /// </summary>
        string[] _BayBackgroundColor = new string[20];

        /// <summary>
        /// Backing fields for the commands exposed to the view. SetUpCommands assigns them through
        /// the private setters, so the view is told when a command instance is replaced.
        /// </summary>
        private ICommand _CancelPressedCommand;
        private ICommand _ActivatePressedCommand;
        /// <summary>
        /// Backing fields for one command per bay button. SetUpCommands creates commands only for
        /// bays 1 through 12; fields 13 to 20 keep their default null.
        /// </summary>
        private ICommand _Bay1PressedCommand;
        private ICommand _Bay2PressedCommand;
        private ICommand _Bay3PressedCommand;
        private ICommand _Bay4PressedCommand;
        private ICommand _Bay5PressedCommand;
        private ICommand _Bay6PressedCommand;
        private ICommand _Bay7PressedCommand;
        private ICommand _Bay8PressedCommand;
        private ICommand _Bay9PressedCommand;
        private ICommand _Bay10PressedCommand;
        private ICommand _Bay11PressedCommand;
        private ICommand _Bay12PressedCommand;
        private ICommand _Bay13PressedCommand;
        private ICommand _Bay14PressedCommand;
        private ICommand _Bay15PressedCommand;
        private ICommand _Bay16PressedCommand;
        private ICommand _Bay17PressedCommand;
        private ICommand _Bay18PressedCommand;
        private ICommand _Bay19PressedCommand;
        private ICommand _Bay20PressedCommand;
        private ICommand _MaterialTypeCommand;

        /// <summary>
        /// Gets the selected material type name.
        /// </summary>
        /// <value>
        /// The selected material type name.
        /// </value>
        public string SelectedMaterialTypeName
        {
            // Read by nothing else in this class after ActivatePressed copies the chosen material
            // type's name into it, so it holds the last accepted name rather than the live picker
            // selection.
            get { return _SelectedMaterialTypeName; }
            set
            {
                // Ordinal comparison, so a value that differs only in letter case counts as a
                // change and raises notifications; null compared with null counts as equal and
                // returns early.
                if (string.Equals(_SelectedMaterialTypeName, value, System.StringComparison.Ordinal))
                {
                    return;
                }
                _SelectedMaterialTypeName = value;
                // Notifies once here and once more through the private PropertyChanged helper,
                // which forwards the same name to OnPropertyChanged, so bindings receive two
                // notifications for one change.
                OnPropertyChanged(nameof(SelectedMaterialTypeName));
                PropertyChanged(nameof(SelectedMaterialTypeName));
            }
        }

        /// <summary>
        /// Gets or sets the selected bay.
        /// </summary>
        /// <value>
        /// The selected bay.
        /// </value>
        public string SelectedBay
        {
            // Holds the selected bay numbers as a comma-separated string such as "1,3".
            // BayPressedAsync rebuilds it, and ActivatePressed forces it to "1" when only one bay
            // exists.
            get { return _SelectedBay; }
            set
            {
                // An empty string and null are different values here, so changing from null to ""
                // (for example, after deselecting the last bay) still raises notifications.
                if (string.Equals(_SelectedBay, value, System.StringComparison.Ordinal))
                {
                    return;
                }
                _SelectedBay = value;
                OnPropertyChanged(nameof(SelectedBay));
                PropertyChanged(nameof(SelectedBay));
            }
        }

        /// <summary>
        /// Gets the mode description.
        /// </summary>
        /// <value>
        /// The mode description.
        /// </value>
        public string ModeDescription
        {
            // Title text for the popup. The constructor sets it to a fixed label, and
            // SetModeValues appends the bin's asset id.
            get { return _ModeDescription; }
            set
            {
                if (string.Equals(_ModeDescription, value, System.StringComparison.Ordinal))
                {
                    return;
                }
                _ModeDescription = value;
                OnPropertyChanged(nameof(ModeDescription));
                PropertyChanged(nameof(ModeDescription));
            }
        }
        /// <summary>
        /// Gets the containers text.
        /// </summary>
        /// <value>
        /// The containers text.
        /// </value>
        public string ContainersText
        {
            // The constructor and SetModeValues both reset it to an empty string; nothing else in
            // this class assigns it.
            get { return _ContainersText; }
            set
            {
                if (string.Equals(_ContainersText, value, System.StringComparison.Ordinal))
                {
                    return;
                }
                _ContainersText = value;
                OnPropertyChanged(nameof(ContainersText));
                PropertyChanged(nameof(ContainersText));
            }
        }

        /// <summary>
        /// Gets the mode.
        /// </summary>
        /// <value>
        /// The mode.
        /// </value>
        public BinEditMode Mode
        {
            // Enum comparison by value, so assigning the current mode again does nothing.
            get { return _Mode; }
            set
            {
                if (_Mode == value)
                {
                    return;
                }
                _Mode = value;
                OnPropertyChanged(nameof(Mode));
                PropertyChanged(nameof(Mode));
            }
        }

        /// <summary>
        /// Gets the error message.
        /// </summary>
        /// <value>
        /// The error message.
        /// </value>
        public string ErrorMessage
        {
            // Validation text shown by the popup. ActivatePressed sets it when a required choice
            // is missing and returns without closing the popup.
            get { return _ErrorMessage; }
            set
            {
                // Setting the same message twice raises nothing, so a repeated validation failure
                // produces no new notification unless the value changed in between.
                if (string.Equals(_ErrorMessage, value, System.StringComparison.Ordinal))
                {
                    return;
                }
                _ErrorMessage = value;
                OnPropertyChanged(nameof(ErrorMessage));
                PropertyChanged(nameof(ErrorMessage));
            }
        }
        /// <summary>
        /// Gets the cancel pressed.
        /// </summary>
        /// <value>
        /// The cancel pressed.
        /// </value>
        public bool CancelPressed
        {
            // Set to true by CancelPressedMethod through the field, not this setter, so no change
            // notification accompanies the cancel.
            get { return _CancelPressed; }
            set
            {
                if (_CancelPressed == value)
                {
                    return;
                }
                _CancelPressed = value;
                OnPropertyChanged(nameof(CancelPressed));
                PropertyChanged(nameof(CancelPressed));
            }
        }

        /// <summary>
        /// Gets the activate press.
        /// </summary>
        /// <value>
        /// The activate press.
        /// </value>
        public bool ActivatePress
        {
            // Set to true only by ActivatePressed after validation passes and just before the
            // popup closes; it is never reset within this class.
            get { return _ActivatePress; }
            set
            {
                if (_ActivatePress == value)
                {
                    return;
                }
                _ActivatePress = value;
                OnPropertyChanged(nameof(ActivatePress));
                PropertyChanged(nameof(ActivatePress));
            }
        }
        /// <summary>
        /// Gets the edit bin.
        /// </summary>
        /// <value>
        /// The edit bin.
        /// </value>
        public ShipperUnit EditBin
        {
            // Holds the bin being activated. As the field comment notes, its properties are
            // changed on the object itself, so the reference is not returned separately.
            get { return _EditBin; }
            set
            {
                // object.Equals uses the bin type's own Equals, so an equal but different instance
                // can be rejected here and keep the old reference.
                if (object.Equals(_EditBin, value))
                {
                    return;
                }
                _EditBin = value;
                OnPropertyChanged(nameof(EditBin));
                PropertyChanged(nameof(EditBin));
            }
        }

        /// <summary>
        /// Gets the selected material type text.
        /// </summary>
        /// <value>
        /// The selected material type text.
        /// </value>
        public string SelectedMaterialTypeText
        {
            // Display text for the material type picker. GetMaterialTypes(true) fills it with the
            // placeholder name, and the Disappearing handler overwrites it with the chosen item's
            // name.
            get { return _SelectedMaterialTypeText; }
            set
            {
                // Ordinal comparison, so the handler's lookup (which uses ==, also ordinal) and
                // this check agree on what counts as the same name.
                if (string.Equals(_SelectedMaterialTypeText, value, System.StringComparison.Ordinal))
                {
                    return;
                }
                _SelectedMaterialTypeText = value;
                OnPropertyChanged(nameof(SelectedMaterialTypeText));
                PropertyChanged(nameof(SelectedMaterialTypeText));
            }
        }
        /// <summary>
        /// Gets the edit visible.
        /// </summary>
        /// <value>
        /// The edit visible.
        /// </value>
        public bool EditVisible
        {
            // Flag for the view; no method in this class assigns it.
            get { return _EditVisible; }
            set
            {
                if (_EditVisible == value)
                {
                    return;
                }
                _EditVisible = value;
                OnPropertyChanged(nameof(EditVisible));
                PropertyChanged(nameof(EditVisible));
            }
        }

        /// <summary>
        /// Gets the material type visible.
        /// </summary>
        /// <value>
        /// The material type visible.
        /// </value>
        public bool MaterialTypeVisible
        {
            // Flag for the view; no method in this class assigns it.
            get { return _MaterialTypeVisible; }
            set
            {
                if (_MaterialTypeVisible == value)
                {
                    return;
                }
                _MaterialTypeVisible = value;
                OnPropertyChanged(nameof(MaterialTypeVisible));
                PropertyChanged(nameof(MaterialTypeVisible));
            }
        }

        /// <summary>
        /// Gets the edit pressed.
        /// </summary>
        /// <value>
        /// The edit pressed.
        /// </value>
        public bool EditPressed
        {
            // Unlike most setters here, this one notifies once, because it does not also call the
            // private PropertyChanged helper.
            get { return _EditPressed; }
            set
            {
                if (_EditPressed == value)
                {
                    return;
                }
                _EditPressed = value;
                OnPropertyChanged(nameof(EditPressed));
            }
        }
        /// <summary>
        /// List of bay labels exposed for binding; no method in this class fills it, so it stays
        /// the empty list from the field initializer unless assigned from outside.
        /// </summary>
        public List<string> Bays
        {
            get { return _Bays; }
            set
            {
                // Reference comparison for lists, so assigning a new list with the same contents
                // still raises notifications, while mutating the current list in place raises
                // none.
                if (object.Equals(_Bays, value))
                {
                    return;
                }
                _Bays = value;
                OnPropertyChanged(nameof(Bays));
                PropertyChanged(nameof(Bays));
            }
        }
        /// <summary>
        /// The getter returns whatever is in the backing field, which GetMaterialTypes overwrites
        /// directly after going through this setter once with an empty list.
        /// </summary>
        public List<MaterialType> MaterialTypes
        {
            get { return _MaterialTypes; }
            set
            {
                // Reference equality for the list, so in-place edits such as the placeholder
                // Insert in GetMaterialTypes do not notify through here.
                if (object.Equals(_MaterialTypes, value))
                {
                    return;
                }
                _MaterialTypes = value;
                OnPropertyChanged(nameof(MaterialTypes));
                PropertyChanged(nameof(MaterialTypes));
            }
        }

        /// <summary>
        /// Gets the selected material type.
        /// </summary>
        /// <value>
        /// The selected material type.
        /// </value>
        public MaterialType SelectedMaterialType
        {
            // The material type record chosen in the list popup. ActivatePressed rejects null and
            // the placeholder entry whose name is "Select Material Type".
            get { return _SelectedMaterialType; }
            set
            {
                // The comparison uses MaterialType's Equals. When the handler picks the same
                // record again, nothing is raised.
                if (object.Equals(_SelectedMaterialType, value))
                {
                    return;
                }
                _SelectedMaterialType = value;
                OnPropertyChanged(nameof(SelectedMaterialType));
                PropertyChanged(nameof(SelectedMaterialType));
            }
        }

        /// <summary>
        /// Gets the material type enabled.
        /// </summary>
        /// <value>
        /// The material type enabled.
        /// </value>
        public bool MaterialTypeEnabled
        {
            // Starts true from the field initializer; no method in this class changes it.
            get { return _MaterialTypeEnabled; }
            set
            {
                if (_MaterialTypeEnabled == value)
                {
                    return;
                }
                _MaterialTypeEnabled = value;
                OnPropertyChanged(nameof(MaterialTypeEnabled));
                PropertyChanged(nameof(MaterialTypeEnabled));
            }
        }

        /// <summary>
        /// Gets the bay enabled.
        /// </summary>
        /// <value>
        /// The bay enabled.
        /// </value>
        public bool BayEnabled
        {
            // Starts true. SetBayVisibility turns it off when TotalNumberOfBays is 1 or less,
            // which also makes ActivatePressed skip the bay requirement.
            get { return _BayEnabled; }
            set
            {
                if (_BayEnabled == value)
                {
                    return;
                }
                _BayEnabled = value;
                OnPropertyChanged(nameof(BayEnabled));
                PropertyChanged(nameof(BayEnabled));
            }
        }
        /// <summary>
        /// Visibility of bay button 1, stored in slot 0 of the 20-entry visibility array.
        /// SetBayVisibility shows it only when more than one bay is configured, so a single-bay
        /// site sees no bay buttons at all.
        /// </summary>
        public bool IsVisableBay1
        {
            get { return this._IsVisableBay[0]; }
            set
            {
                // Comparing through the getter reads the same array slot, so setting the current
                // value is a no-op with no notification.
                if (this.IsVisableBay1 == value)
                {
                    return;
                }

                this._IsVisableBay[0] = value;
                PropertyChanged(nameof(IsVisableBay1));
                OnPropertyChanged(nameof(IsVisableBay1));
            }
        }
        /// <summary>
        /// Slot 1. Like bay 1, it is shown when TotalNumberOfBays is above 1, because bays 1 and 2
        /// appear together once a choice exists.
        /// </summary>
        public bool IsVisableBay2
        {
            get { return this._IsVisableBay[1]; }
            set
            {
                if (this.IsVisableBay2 == value)
                {
                    return;
                }

                this._IsVisableBay[1] = value;
                PropertyChanged(nameof(IsVisableBay2));
                OnPropertyChanged(nameof(IsVisableBay2));
            }
        }
        /// <summary>
        /// Slot 2. It is shown when TotalNumberOfBays is above 2; for example, 3 bays shows buttons
        /// 1 to 3.
        /// </summary>
        public bool IsVisableBay3
        {
            get { return this._IsVisableBay[2]; }
            set
            {
                if (this.IsVisableBay3 == value)
                {
                    return;
                }

                this._IsVisableBay[2] = value;
                PropertyChanged(nameof(IsVisableBay3));
                OnPropertyChanged(nameof(IsVisableBay3));
            }
        }
        /// <summary>
        /// Slot 3. It is shown when TotalNumberOfBays is above 3.
        /// </summary>
        public bool IsVisableBay4
        {
            get { return this._IsVisableBay[3]; }
            set
            {
                if (this.IsVisableBay4 == value)
                {
                    return;
                }

                this._IsVisableBay[3] = value;
                PropertyChanged(nameof(IsVisableBay4));
                OnPropertyChanged(nameof(IsVisableBay4));
            }
        }
        /// <summary>
        /// Slot 4. It is shown when TotalNumberOfBays is above 4.
        /// </summary>
        public bool IsVisableBay5
        {
            get { return this._IsVisableBay[4]; }
            set
            {
                if (this.IsVisableBay5 == value)
                {
                    return;
                }

                this._IsVisableBay[4] = value;
                PropertyChanged(nameof(IsVisableBay5));
                OnPropertyChanged(nameof(IsVisableBay5));
            }
        }
        /// <summary>
        /// Slot 5. It is shown when TotalNumberOfBays is above 5.
        /// </summary>
        public bool IsVisableBay6
        {
            get { return this._IsVisableBay[5]; }
            set
            {
                if (this.IsVisableBay6 == value)
                {
                    return;
                }

                this._IsVisableBay[5] = value;
                PropertyChanged(nameof(IsVisableBay6));
                OnPropertyChanged(nameof(IsVisableBay6));
            }
        }
        /// <summary>
        /// Slot 6. It is shown when TotalNumberOfBays is above 6.
        /// </summary>
        public bool IsVisableBay7
        {
            get { return this._IsVisableBay[6]; }
            set
            {
                if (this.IsVisableBay7 == value)
                {
                    return;
                }

                this._IsVisableBay[6] = value;
                PropertyChanged(nameof(IsVisableBay7));
                OnPropertyChanged(nameof(IsVisableBay7));
            }
        }
        /// <summary>
        /// Slot 7. It is shown when TotalNumberOfBays is above 7.
        /// </summary>
        public bool IsVisableBay8
        {
            get { return this._IsVisableBay[7]; }
            set
            {
                if (this.IsVisableBay8 == value)
                {
                    return;
                }

                this._IsVisableBay[7] = value;
                PropertyChanged(nameof(IsVisableBay8));
                OnPropertyChanged(nameof(IsVisableBay8));
            }
        }
        /// <summary>
        /// Slot 8. It is shown when TotalNumberOfBays is above 8.
        /// </summary>
        public bool IsVisableBay9
        {
            get { return this._IsVisableBay[8]; }
            set
            {
                if (this.IsVisableBay9 == value)
                {
                    return;
                }

                this._IsVisableBay[8] = value;
                PropertyChanged(nameof(IsVisableBay9));
                OnPropertyChanged(nameof(IsVisableBay9));
            }
        }
        /// <summary>
        /// Slot 9. It is shown when TotalNumberOfBays is above 9.
        /// </summary>
        public bool IsVisableBay10
        {
            get { return this._IsVisableBay[9]; }
            set
            {
                if (this.IsVisableBay10 == value)
                {
                    return;
                }

                this._IsVisableBay[9] = value;
                PropertyChanged(nameof(IsVisableBay10));
                OnPropertyChanged(nameof(IsVisableBay10));
            }
        }
        /// <summary>
        /// Slot 19, the last array entry. SetBayVisibility does not assign it, so it keeps the
        /// array's default false unless set from outside.
        /// </summary>
        public bool IsVisableBay20
        {
            get { return this._IsVisableBay[19]; }
            set
            {
                if (this.IsVisableBay20 == value)
                {
                    return;
                }

                this._IsVisableBay[19] = value;
                PropertyChanged(nameof(IsVisableBay20));
                OnPropertyChanged(nameof(IsVisableBay20));
            }
        }
        /// <summary>
        /// Slot 10. It is shown when TotalNumberOfBays is above 10.
        /// </summary>
        public bool IsVisableBay11
        {
            get { return this._IsVisableBay[10]; }
            set
            {
                if (this.IsVisableBay11 == value)
                {
                    return;
                }

                this._IsVisableBay[10] = value;
                PropertyChanged(nameof(IsVisableBay11));
                OnPropertyChanged(nameof(IsVisableBay11));
            }
        }
        /// <summary>
        /// Slot 11. It is shown when TotalNumberOfBays is above 11, which is the highest bay
        /// SetBayVisibility controls.
        /// </summary>
        public bool IsVisableBay12
        {
            get { return this._IsVisableBay[11]; }
            set
            {
                if (this.IsVisableBay12 == value)
                {
                    return;
                }

                this._IsVisableBay[11] = value;
                PropertyChanged(nameof(IsVisableBay12));
                OnPropertyChanged(nameof(IsVisableBay12));
            }
        }
        /// <summary>
        /// Slot 12. SetBayVisibility writes only slots 0 to 11, so this keeps its default false.
        /// </summary>
        public bool IsVisableBay13
        {
            get { return this._IsVisableBay[12]; }
            set
            {
                if (this.IsVisableBay13 == value)
                {
                    return;
                }

                this._IsVisableBay[12] = value;
                PropertyChanged(nameof(IsVisableBay13));
                OnPropertyChanged(nameof(IsVisableBay13));
            }
        }
        public bool IsVisableBay14
        {
            get { return this._IsVisableBay[13]; }
            set
            {
                if (this.IsVisableBay14 == value)
                {
                    return;
                }

                this._IsVisableBay[13] = value;
                PropertyChanged(nameof(IsVisableBay14));
                OnPropertyChanged(nameof(IsVisableBay14));
            }
        }
        public bool IsVisableBay15
        {
            get { return this._IsVisableBay[14]; }
            set
            {
                if (this.IsVisableBay15 == value)
                {
                    return;
                }

                this._IsVisableBay[14] = value;
                PropertyChanged(nameof(IsVisableBay15));
                OnPropertyChanged(nameof(IsVisableBay15));
            }
        }
        public bool IsVisableBay16
        {
            get { return this._IsVisableBay[15]; }
            set
            {
                if (this.IsVisableBay16 == value)
                {
                    return;
                }

                this._IsVisableBay[15] = value;
                PropertyChanged(nameof(IsVisableBay16));
                OnPropertyChanged(nameof(IsVisableBay16));
            }
        }
        public bool IsVisableBay17
        {
            get { return this._IsVisableBay[16]; }
            set
            {
                if (this.IsVisableBay17 == value)
                {
                    return;
                }

                this._IsVisableBay[16] = value;
                PropertyChanged(nameof(IsVisableBay17));
                OnPropertyChanged(nameof(IsVisableBay17));
            }
        }
        public bool IsVisableBay18
        {
            get { return this._IsVisableBay[17]; }
            set
            {
                if (this.IsVisableBay18 == value)
                {
                    return;
                }

                this._IsVisableBay[17] = value;
                PropertyChanged(nameof(IsVisableBay18));
                OnPropertyChanged(nameof(IsVisableBay18));
            }
        }
        public bool IsVisableBay19
        {
            get { return this._IsVisableBay[18]; }
            set
            {
                if (this.IsVisableBay19 == value)
                {
                    return;
                }

                this._IsVisableBay[18] = value;
                PropertyChanged(nameof(IsVisableBay19));
                OnPropertyChanged(nameof(IsVisableBay19));
            }
        }
        /// <summary>
        /// Background of bay button 1, from slot 0 of the 20-entry colour array. SetBaysSelected
        /// sets it to Settings.ApplicationMainColor when bay 1 is selected and to "White"
        /// otherwise; before the first bay press it is null.
        /// </summary>
        public string Bay1BackgroundColor
        {
            get { return this._BayBackgroundColor[0]; }
            set
            {
                // String == compares by value, so SetBaysSelected re-assigning an unchanged colour
                // raises no notification; only bays whose state flipped notify.
                if (this.Bay1BackgroundColor == value)
                {
                    return;
                }

                this._BayBackgroundColor[0] = value;
                PropertyChanged(nameof(Bay1BackgroundColor));
                OnPropertyChanged(nameof(Bay1BackgroundColor));
            }
        }
        /// <summary>
        /// Slot 1. It follows whether bay 2 is in the selected-bay list.
        /// </summary>
        public string Bay2BackgroundColor
        {
            get { return this._BayBackgroundColor[1]; }
            set
            {
                if (this.Bay2BackgroundColor == value)
                {
                    return;
                }

                this._BayBackgroundColor[1] = value;
                PropertyChanged(nameof(Bay2BackgroundColor));
                OnPropertyChanged(nameof(Bay2BackgroundColor));
            }
        }
        /// <summary>
        /// Slot 2. It follows whether bay 3 is selected.
        /// </summary>
        public string Bay3BackgroundColor
        {
            get { return this._BayBackgroundColor[2]; }
            set
            {
                if (this.Bay3BackgroundColor == value)
                {
                    return;
                }

                this._BayBackgroundColor[2] = value;
                PropertyChanged(nameof(Bay3BackgroundColor));
                OnPropertyChanged(nameof(Bay3BackgroundColor));
            }
        }
        /// <summary>
        /// Slot 3. It follows whether bay 4 is selected.
        /// </summary>
        public string Bay4BackgroundColor
        {
            get { return this._BayBackgroundColor[3]; }
            set
            {
                if (this.Bay4BackgroundColor == value)
                {
                    return;
                }

                this._BayBackgroundColor[3] = value;
                PropertyChanged(nameof(Bay4BackgroundColor));
                OnPropertyChanged(nameof(Bay4BackgroundColor));
            }
        }
        /// <summary>
        /// Slot 4. It follows whether bay 5 is selected.
        /// </summary>
        public string Bay5BackgroundColor
        {
            get { return this._BayBackgroundColor[4]; }
            set
            {
                if (this.Bay5BackgroundColor == value)
                {
                    return;
                }

                this._BayBackgroundColor[4] = value;
                PropertyChanged(nameof(Bay5BackgroundColor));
                OnPropertyChanged(nameof(Bay5BackgroundColor));
            }
        }
        /// <summary>
        /// Slot 5. It follows whether bay 6 is selected.
        /// </summary>
        public string Bay6BackgroundColor
        {
            get { return this._BayBackgroundColor[5]; }
            set
            {
                if (this.Bay6BackgroundColor == value)
                {
                    return;
                }

                this._BayBackgroundColor[5] = value;
                PropertyChanged(nameof(Bay6BackgroundColor));
                OnPropertyChanged(nameof(Bay6BackgroundColor));
            }
        }
        /// <summary>
        /// Slot 6. It follows whether bay 7 is selected.
        /// </summary>
        public string Bay7BackgroundColor
        {
            get { return this._BayBackgroundColor[6]; }
            set
            {
                if (this.Bay7BackgroundColor == value)
                {
                    return;
                }

                this._BayBackgroundColor[6] = value;
                PropertyChanged(nameof(Bay7BackgroundColor));
                OnPropertyChanged(nameof(Bay7BackgroundColor));
            }
        }
        /// <summary>
        /// Slot 7. It follows whether bay 8 is selected.
        /// </summary>
        public string Bay8BackgroundColor
        {
            get { return this._BayBackgroundColor[7]; }
            set
            {
                if (this.Bay8BackgroundColor == value)
                {
                    return;
                }

                this._BayBackgroundColor[7] = value;
                PropertyChanged(nameof(Bay8BackgroundColor));
                OnPropertyChanged(nameof(Bay8BackgroundColor));
            }
        }
        /// <summary>
        /// Slot 8. It follows whether bay 9 is selected.
        /// </summary>
        public string Bay9BackgroundColor
        {
            get { return this._BayBackgroundColor[8]; }
            set
            {
                if (this.Bay9BackgroundColor == value)
                {
                    return;
                }

                this._BayBackgroundColor[8] = value;
                PropertyChanged(nameof(Bay9BackgroundColor));
                OnPropertyChanged(nameof(Bay9BackgroundColor));
            }
        }
        /// <summary>
        /// Slot 10, for bay 11; note the index is one less than the bay number.
        /// </summary>
        public string Bay11BackgroundColor
        {
            get { return this._BayBackgroundColor[10]; }
            set
            {
                if (this.Bay11BackgroundColor == value)
                {
                    return;
                }

                this._BayBackgroundColor[10] = value;
                PropertyChanged(nameof(Bay11BackgroundColor));
                OnPropertyChanged(nameof(Bay11BackgroundColor));
            }
        }
        /// <summary>
        /// Slot 11. It follows whether bay 12 is selected, the last bay SetBaysSelected handles.
        /// </summary>
        public string Bay12BackgroundColor
        {
            get { return this._BayBackgroundColor[11]; }
            set
            {
                if (this.Bay12BackgroundColor == value)
                {
                    return;
                }

                this._BayBackgroundColor[11] = value;
                PropertyChanged(nameof(Bay12BackgroundColor));
                OnPropertyChanged(nameof(Bay12BackgroundColor));
            }
        }
        /// <summary>
        /// Slot 12. SetBaysSelected writes only bays 1 to 12, so this stays null unless assigned
        /// from outside.
        /// </summary>
        public string Bay13BackgroundColor
        {
            get { return this._BayBackgroundColor[12]; }
            set
            {
                if (this.Bay13BackgroundColor == value)
                {
                    return;
                }

                this._BayBackgroundColor[12] = value;
                PropertyChanged(nameof(Bay13BackgroundColor));
                OnPropertyChanged(nameof(Bay13BackgroundColor));
            }
        }
        public string Bay14BackgroundColor
        {
            get { return this._BayBackgroundColor[13]; }
            set
            {
                if (this.Bay14BackgroundColor == value)
                {
                    return;
                }

                this._BayBackgroundColor[13] = value;
                PropertyChanged(nameof(Bay14BackgroundColor));
                OnPropertyChanged(nameof(Bay14BackgroundColor));
            }
        }
        public string Bay15BackgroundColor
        {
            get { return this._BayBackgroundColor[14]; }
            set
            {
                if (this.Bay15BackgroundColor == value)
                {
                    return;
                }

                this._BayBackgroundColor[14] = value;
                PropertyChanged(nameof(Bay15BackgroundColor));
                OnPropertyChanged(nameof(Bay15BackgroundColor));
            }
        }
        public string Bay16BackgroundColor
        {
            get { return this._BayBackgroundColor[15]; }
            set
            {
                if (this.Bay16BackgroundColor == value)
                {
                    return;
                }

                this._BayBackgroundColor[15] = value;
                PropertyChanged(nameof(Bay16BackgroundColor));
                OnPropertyChanged(nameof(Bay16BackgroundColor));
            }
        }
        public string Bay17BackgroundColor
        {
            get { return this._BayBackgroundColor[16]; }
            set
            {
                if (this.Bay17BackgroundColor == value)
                {
                    return;
                }

                this._BayBackgroundColor[16] = value;
                PropertyChanged(nameof(Bay17BackgroundColor));
                OnPropertyChanged(nameof(Bay17BackgroundColor));
            }
        }
        public string Bay18BackgroundColor
        {
            get { return this._BayBackgroundColor[17]; }
            set
            {
                if (this.Bay18BackgroundColor == value)
                {
                    return;
                }

                this._BayBackgroundColor[17] = value;
                PropertyChanged(nameof(Bay18BackgroundColor));
                OnPropertyChanged(nameof(Bay18BackgroundColor));
            }
        }
        public string Bay19BackgroundColor
        {
            get { return this._BayBackgroundColor[18]; }
            set
            {
                if (this.Bay19BackgroundColor == value)
                {
                    return;
                }

                this._BayBackgroundColor[18] = value;
                PropertyChanged(nameof(Bay19BackgroundColor));
                OnPropertyChanged(nameof(Bay19BackgroundColor));
            }
        }
        /// <summary>
        /// Slot 9, for bay 10. It sits after bay 19 in the file but is written by SetBaysSelected
        /// like bays 1 to 12.
        /// </summary>
        public string Bay10BackgroundColor
        {
            get { return this._BayBackgroundColor[9]; }
            set
            {
                if (this.Bay10BackgroundColor == value)
                {
                    return;
                }

                this._BayBackgroundColor[9] = value;
                PropertyChanged(nameof(Bay10BackgroundColor));
                OnPropertyChanged(nameof(Bay10BackgroundColor));
            }
        }
        /// <summary>
        /// Slot 19, the final array entry; not written by SetBaysSelected.
        /// </summary>
        public string Bay20BackgroundColor
        {
            get { return this._BayBackgroundColor[19]; }
            set
            {
                if (this.Bay20BackgroundColor == value)
                {
                    return;
                }

                this._BayBackgroundColor[19] = value;
                PropertyChanged(nameof(Bay20BackgroundColor));
                OnPropertyChanged(nameof(Bay20BackgroundColor));
            }
        }
        /// <summary>
        /// The private setter means only SetUpCommands can replace it. The view binds to the
        /// getter, and each replacement notifies once.
        /// </summary>
        public ICommand CancelPressedCommand
        {
            get { return _CancelPressedCommand; }
            private set
            {
                if (object.Equals(_CancelPressedCommand, value))
                {
                    return;
                }
                _CancelPressedCommand = value;
                OnPropertyChanged(nameof(CancelPressedCommand));
            }
        }
        /// <summary>
        /// Bound to the activate button; runs ActivatePressed, and its can-execute test always
        /// returns true.
        /// </summary>
        public ICommand ActivatePressedCommand
        {
            get { return _ActivatePressedCommand; }
            private set
            {
                if (object.Equals(_ActivatePressedCommand, value))
                {
                    return;
                }
                _ActivatePressedCommand = value;
                OnPropertyChanged(nameof(ActivatePressedCommand));
            }
        }
        /// <summary>
        /// Runs BayPressedAsync(1) and discards the returned list. The other bay commands differ
        /// only in the bay number they pass.
        /// </summary>
        public ICommand Bay1PressedCommand
        {
            get { return _Bay1PressedCommand; }
            private set
            {
                if (object.Equals(_Bay1PressedCommand, value))
                {
                    return;
                }
                _Bay1PressedCommand = value;
                OnPropertyChanged(nameof(Bay1PressedCommand));
            }
        }
        public ICommand Bay2PressedCommand
        {
            get { return _Bay2PressedCommand; }
            private set
            {
                if (object.Equals(_Bay2PressedCommand, value))
                {
                    return;
                }
                _Bay2PressedCommand = value;
                OnPropertyChanged(nameof(Bay2PressedCommand));
            }
        }
        public ICommand Bay3PressedCommand
        {
            get { return _Bay3PressedCommand; }
            private set
            {
                if (object.Equals(_Bay3PressedCommand, value))
                {
                    return;
                }
                _Bay3PressedCommand = value;
                OnPropertyChanged(nameof(Bay3PressedCommand));
            }
        }
        public ICommand Bay4PressedCommand
        {
            get { return _Bay4PressedCommand; }
            private set
            {
                if (object.Equals(_Bay4PressedCommand, value))
                {
                    return;
                }
                _Bay4PressedCommand = value;
                OnPropertyChanged(nameof(Bay4PressedCommand));
            }
        }
        public ICommand Bay5PressedCommand
        {
            get { return _Bay5PressedCommand; }
            private set
            {
                if (object.Equals(_Bay5PressedCommand, value))
                {
                    return;
                }
                _Bay5PressedCommand = value;
                OnPropertyChanged(nameof(Bay5PressedCommand));
            }
        }
        public ICommand Bay6PressedCommand
        {
            get { return _Bay6PressedCommand; }
            private set
            {
                if (object.Equals(_Bay6PressedCommand, value))
                {
                    return;
                }
                _Bay6PressedCommand = value;
                OnPropertyChanged(nameof(Bay6PressedCommand));
            }
        }
        public ICommand Bay7PressedCommand
        {
            get { return _Bay7PressedCommand; }
            private set
            {
                if (object.Equals(_Bay7PressedCommand, value))
                {
                    return;
                }
                _Bay7PressedCommand = value;
                OnPropertyChanged(nameof(Bay7PressedCommand));
            }
        }
        public ICommand Bay8PressedCommand
        {
            get { return _Bay8PressedCommand; }
            private set
            {
                if (object.Equals(_Bay8PressedCommand, value))
                {
                    return;
                }
                _Bay8PressedCommand = value;
                OnPropertyChanged(nameof(Bay8PressedCommand));
            }
        }
        public ICommand Bay9PressedCommand
        {
            get { return _Bay9PressedCommand; }
            private set
            {
                if (object.Equals(_Bay9PressedCommand, value))
                {
                    return;
                }
                _Bay9PressedCommand = value;
                OnPropertyChanged(nameof(Bay9PressedCommand));
            }
        }
        public ICommand Bay10PressedCommand
        {
            get { return _Bay10PressedCommand; }
            private set
            {
                if (object.Equals(_Bay10PressedCommand, value))
                {
                    return;
                }
                _Bay10PressedCommand = value;
                OnPropertyChanged(nameof(Bay10PressedCommand));
            }
        }
        public ICommand Bay11PressedCommand
        {
            get { return _Bay11PressedCommand; }
            private set
            {
                if (object.Equals(_Bay11PressedCommand, value))
                {
                    return;
                }
                _Bay11PressedCommand = value;
                OnPropertyChanged(nameof(Bay11PressedCommand));
            }
        }
        public ICommand Bay12PressedCommand
        {
            get { return _Bay12PressedCommand; }
            private set
            {
                if (object.Equals(_Bay12PressedCommand, value))
                {
                    return;
                }
                _Bay12PressedCommand = value;
                OnPropertyChanged(nameof(Bay12PressedCommand));
            }
        }
        public ICommand Bay13PressedCommand
        {
            get { return _Bay13PressedCommand; }
            private set
            {
                if (object.Equals(_Bay13PressedCommand, value))
                {
                    return;
                }
                _Bay13PressedCommand = value;
                OnPropertyChanged(nameof(Bay13PressedCommand));
            }
        }
        public ICommand Bay14PressedCommand
        {
            get { return _Bay14PressedCommand; }
            private set
            {
                if (object.Equals(_Bay14PressedCommand, value))
                {
                    return;
                }
                _Bay14PressedCommand = value;
                OnPropertyChanged(nameof(Bay14PressedCommand));
            }
        }
        public ICommand Bay15PressedCommand
        {
            get { return _Bay15PressedCommand; }
            private set
            {
                if (object.Equals(_Bay15PressedCommand, value))
                {
                    return;
                }
                _Bay15PressedCommand = value;
                OnPropertyChanged(nameof(Bay15PressedCommand));
            }
        }
        public ICommand Bay16PressedCommand
        {
            get { return _Bay16PressedCommand; }
            private set
            {
                if (object.Equals(_Bay16PressedCommand, value))
                {
                    return;
                }
                _Bay16PressedCommand = value;
                OnPropertyChanged(nameof(Bay16PressedCommand));
            }
        }
        public ICommand Bay17PressedCommand
        {
            get { return _Bay17PressedCommand; }
            private set
            {
                if (object.Equals(_Bay17PressedCommand, value))
                {
                    return;
                }
                _Bay17PressedCommand = value;
                OnPropertyChanged(nameof(Bay17PressedCommand));
            }
        }
        public ICommand Bay18PressedCommand
        {
            get { return _Bay18PressedCommand; }
            private set
            {
                if (object.Equals(_Bay18PressedCommand, value))
                {
                    return;
                }
                _Bay18PressedCommand = value;
                OnPropertyChanged(nameof(Bay18PressedCommand));
            }
        }
        public ICommand Bay19PressedCommand
        {
            get { return _Bay19PressedCommand; }
            private set
            {
                if (object.Equals(_Bay19PressedCommand, value))
                {
                    return;
                }
                _Bay19PressedCommand = value;
                OnPropertyChanged(nameof(Bay19PressedCommand));
            }
        }
        /// <summary>
        /// No method in this class creates this command, so it stays null and a button bound to it
        /// has no command.
        /// </summary>
        public ICommand Bay20PressedCommand
        {
            get { return _Bay20PressedCommand; }
            private set
            {
                if (object.Equals(_Bay20PressedCommand, value))
                {
                    return;
                }
                _Bay20PressedCommand = value;
                OnPropertyChanged(nameof(Bay20PressedCommand));
            }
        }
        /// <summary>
        /// Opens the material type list popup through MaterialTypeCommandPressedAsync.
        /// </summary>
        public ICommand MaterialTypeCommand
        {
            get { return _MaterialTypeCommand; }
            private set
            {
                if (object.Equals(_MaterialTypeCommand, value))
                {
                    return;
                }
                _MaterialTypeCommand = value;
                OnPropertyChanged(nameof(MaterialTypeCommand));
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ActivateBinPopupViewModel"/> class.
        /// </summary>
        public ActivateBinPopupViewModel()
        {
            // Commands are created before any property is set, so the view finds non-null commands
            // as soon as it binds.
            SetUpCommands();
            ContainersText = string.Empty;
            ModeDescription = "Activate Bin";
            // Loads the list with the placeholder first, so SelectedMaterialTypeText starts as the
            // placeholder name and SelectedMaterialType starts null until the user picks an item.
            GetMaterialTypes(true);
            // Bay visibility is read once from Settings here; a later change to TotalNumberOfBays
            // does not update an open popup.
            SetBayVisibility();
            // The second call replaces every command with a new instance. Each private setter sees
            // a different object and raises its notification again.
            SetUpCommands();
        }

        /// <summary>
        /// Sets the mode values.
        /// </summary>
        /// <param name="bin"> The bin.</param>
        public void SetModeValues(ShipperUnit bin)
        {
            // Resets the popup text for a specific bin. bin must not be null, because AssetId is
            // read directly and a null bin throws NullReferenceException. It does not store bin in
            // EditBin.
            ContainersText = string.Empty;
            // Example: a bin whose AssetId is 42 gives "Activate Bin 42".
            ModeDescription = "Activate Bin " + bin.AssetId;
        }

        /// <summary>Activates the pressed.</summary>
        public void ActivatePressed()
        {
            // Clears the field directly, so no change notification is raised for the clear; the
            // view sees a new message only when a later check assigns through the setter.
            _ErrorMessage = string.Empty;

            // Null means nothing was ever picked from the list popup, because the constructor
            // leaves SelectedMaterialType unset.
            if (this.SelectedMaterialType is null)
            {
                ErrorMessage = "Material Type is required";
                return;
            }
            // The placeholder row inserted by GetMaterialTypes(true) has this exact name, so
            // choosing it counts as no choice. The comparison is ordinal, via string ==.
            if (this.SelectedMaterialType.name == "Select Material Type")
            {
                ErrorMessage = "Material Type is required";
                return;
            }

            // Recorded only after both material checks pass, so a failed attempt leaves the
            // previous name in place.
            SelectedMaterialTypeName = this.SelectedMaterialType.name;

            // Bays
            if (this.BayEnabled && Settings.TotalNumberOfBays > 1 && string.IsNullOrEmpty(this.SelectedBay))
            {
                ErrorMessage = "A bay must be selected";
                return;
            }
            // Bay 1 will be the only bay.
            if (Settings.TotalNumberOfBays == 1)
            {
                this.SelectedBay = "1";
            }

            // Reached only when every check passed. This is the one place the success flag is
            // raised.
            ActivatePress = true;

            // Close the popup
            ServiceLocator.PopupService.Close(null);
        }

        /// <summary>
        /// Cancels the pressed method.
        /// </summary>
        public void CancelPressedMethod()
        {
            // Set through the field, so no notification for CancelPressed is raised before the
            // popup closes.
            _CancelPressed = true;
            // Close the popup
            ServiceLocator.PopupService.Close(null);
        }

        /// <summary>
        /// Gets the material types.
        /// </summary>
        private void GetMaterialTypes(bool IncludeSelect)
        {
            // Rebuilds the material type list from the database. The includeSelect flag decides
            // whether a placeholder row heads it; the constructor passes true and the material
            // type button passes false.
            try
            {
                // Going through the setter raises the change notification for a fresh empty list.
                // The next line then stores the database rows straight into the backing field, so
                // later reads of MaterialTypes return those rows.
                MaterialTypes = new List<MaterialType>();
                _MaterialTypes = App.App.Database.GetActiveMaterialType();
                if (IncludeSelect)
                {
                    // Inserting through the getter modifies the list the database call returned,
                    // putting the placeholder at index 0; ActivatePressed recognises this row by
                    // its name.
                    MaterialTypes.Insert(0, new MaterialType {
                        name = "Select Material Type"
                    });
                    SelectedMaterialTypeText = MaterialTypes[0].name;
                }
            }
            catch (Exception ex)
            {
                // Failures (for example, a database error) are logged and rethrown, so a failure
                // during construction propagates out of the constructor.
                ServiceLocator.Logger.Error(ex, "method failed");
                throw;
            }
        }

        /// <summary>
        /// Handles the Disappearing event of the Page control.
        /// Material Type.
        /// </summary>
        /// <param name="sender"> The source of the event.</param>
        /// <param name="e"> The <see cref="EventArgs" /> instance containing the event data.</param>
        /// <exception cref="Exception"> A delegate callback throws an exception.</exception>
        private void Page_Disappearing1(object sender, EventArgs e)
        {
            // Runs when the material type list popup disappears. It copies the chosen item's name
            // into SelectedMaterialTypeText and resolves the matching MaterialType by name.
            try
            {
                // Assumes sender is a SmallListSelectionPopupView whose BindingContext is a
                // SmallListSelectionPopupViewModel; any other type throws InvalidCastException,
                // which the catch logs and rethrows.
                var vm = (SmallListSelectionPopupViewModel)((SmallListSelectionPopupView)sender).BindingContext;
                ((SmallListSelectionPopupView)sender).Disappearing -= Page_Disappearing1;
                // A null selection leaves both the picker text and SelectedMaterialType unchanged,
                // so closing the list without choosing keeps the earlier choice.
                if (vm.SelectedSmallSelectionListItem != null)
                {
                    this.SelectedMaterialTypeText = vm.SelectedSmallSelectionListItem.Name;
                    // find the material type
                    foreach (MaterialType materialType in MaterialTypes)
                    {
                        // Matches by name, and the first match wins. If two types share a name,
                        // the earlier one in the list is chosen; if none matches, the text changes
                        // but SelectedMaterialType keeps its old value.
                        if (materialType.name == this.SelectedMaterialTypeText)
                        {
                            SelectedMaterialType = materialType;
                            break;
                        }
                    }
                }
                
                return;
            }
            catch (Exception ex)
            {
                ServiceLocator.Logger.Error(ex, "method failed");
                throw;
            }
            finally
            {
                // Runs on success, on failure and on the early return, pairing with
                // MaterialTypeCommandPressedAsync, which set the flag to true when the popup
                // opened.
                Settings.ShowingPopup = false;
            }
        }

        /// <summary>
        /// Sets the bay visibility.
        /// </summary>
        /// <exception cref="Exception"> A delegate callback throws an exception.</exception>
        private void SetBayVisibility()
        {
            // Derives each bay button's visibility from the configured bay count. Bay n (from 2
            // upward) is shown when the count is at least n; for example, a count of 4 shows
            // buttons 1 to 4 and hides 5 to 12.
            try
            {
                // With zero or one bay, no bay choice is offered. This also turns off the bay
                // requirement in ActivatePressed.
                if(Settings.TotalNumberOfBays <= 1)
                {
                    BayEnabled = false;
                }
                // Bay 1 uses the same test as bay 2, so it is hidden for a single bay, where
                // ActivatePressed supplies "1" itself.
                this.IsVisableBay1 = Settings.TotalNumberOfBays > 1;
                this.IsVisableBay2 = Settings.TotalNumberOfBays > 1;
                this.IsVisableBay3 = Settings.TotalNumberOfBays > 2;
                this.IsVisableBay4 = Settings.TotalNumberOfBays > 3;
                this.IsVisableBay5 = Settings.TotalNumberOfBays > 4;
                this.IsVisableBay6 = Settings.TotalNumberOfBays > 5;
                this.IsVisableBay7 = Settings.TotalNumberOfBays > 6;
                this.IsVisableBay8 = Settings.TotalNumberOfBays > 7;
                this.IsVisableBay9 = Settings.TotalNumberOfBays > 8;
                this.IsVisableBay10 = Settings.TotalNumberOfBays > 9;
                this.IsVisableBay11 = Settings.TotalNumberOfBays > 10;
                this.IsVisableBay12 = Settings.TotalNumberOfBays > 11;
            }
            catch (Exception ex)
            {
                // Any exception from the Settings reads is logged and rethrown to the constructor.
                ServiceLocator.Logger.Error(ex, "method failed");
                throw;
            }
        }

        /// <summary>
        /// Sets the button commands.
        /// </summary>
        private void SetUpCommands()
        {
            // Creates the popup's commands. Cancel and activate carry a can-execute test that
            // always returns true, while the others use the single-argument Command constructor.
            CancelPressedCommand = new Command(() => CancelPressedMethod(), () => true);
            ActivatePressedCommand = new Command(() => ActivatePressed(), () => true);

            // Each lambda passes the 1-based bay number that BayPressedAsync toggles. Its returned
            // list is ignored here.
            Bay1PressedCommand = new Command(() => BayPressedAsync(1));
            Bay2PressedCommand = new Command(() => BayPressedAsync(2));
            Bay3PressedCommand = new Command(() => BayPressedAsync(3));
            Bay4PressedCommand = new Command(() => BayPressedAsync(4));
            Bay5PressedCommand = new Command(() => BayPressedAsync(5));
            Bay6PressedCommand = new Command(() => BayPressedAsync(6));
            Bay7PressedCommand = new Command(() => BayPressedAsync(7));
            Bay8PressedCommand = new Command(() => BayPressedAsync(8));
            Bay9PressedCommand = new Command(() => BayPressedAsync(9));
            Bay10PressedCommand = new Command(() => BayPressedAsync(10));
            Bay11PressedCommand = new Command(() => BayPressedAsync(11));
            Bay12PressedCommand = new Command(() => BayPressedAsync(12));
            // The lambda starts the async method without awaiting it, so the command returns as
            // soon as the method reaches its first await.
            MaterialTypeCommand = new Command(() => MaterialTypeCommandPressedAsync());
        }

        /// <summary>
        /// Materials the type command pressed.
        /// </summary>
        private async Task MaterialTypeCommandPressedAsync()
        {
            // Opens the material type picker. The Disappearing handler is attached before the
            // popup is displayed, so the selection is read back when the popup goes away.
            try
            {
                // Reloads from the database without the placeholder, so the list popup offers only
                // real types, and MaterialTypes now holds that list when the handler searches it.
                GetMaterialTypes(false);
                // The string argument is passed to the list popup along with the items to choose
                // from.
                var popup = new SmallListSelectionPopupView(MaterialTypes, "Select material type");
                popup.Disappearing += Page_Disappearing1;
                // Set just before display. It is reset in the Disappearing handler's finally
                // block, or in the catch below if opening fails.
                Settings.ShowingPopup = true;
                await ServiceLocator.PopupService.Display(popup);

            }
            catch (Exception ex)
            {
                // Resets the flag because the Disappearing handler may never run if display
                // failed, then logs and rethrows.
                Settings.ShowingPopup = false;
                ServiceLocator.Logger.Error(ex, "method failed");
                throw;
            }
        }

        /// <summary>
        /// Properties the changed.
        /// </summary>
        /// <param name="propertyName">Name of the property .</param>
        private void PropertyChanged(string propertyName)
        {
            // Helper used by most setters after OnPropertyChanged, so those setters raise the same
            // property name twice.
            OnPropertyChanged(propertyName);
        }

        #region Bays
        /// <summary>
        /// Bays the pressed async.
        /// </summary>
        /// <param name="pos">The position.</param>
        /// <returns>
        /// The selected bays.
        /// </returns>
        public List<int> BayPressedAsync(int pos)
        {
            // Toggles bay pos in the selection, rebuilds SelectedBay and the button colours, and
            // returns the internal list itself rather than a copy. Despite the name, it runs
            // synchronously.
            try
            {
                // Records user activity as a UTC time on every bay press, whether the press adds
                // or removes a bay.
                Settings.LastActiveTime = DateTime.Now.ToUniversalTime();
                // Pressing a selected bay removes it, and pressing an unselected one adds it, so a
                // bay number can appear at most once in the list.
                if (_SelectedBays.Contains(pos))
                {
                    _SelectedBays.Remove(pos);
                }
                else
                {
                    _SelectedBays.Add(pos);
                }
                // Sorting keeps the joined string independent of press order. Pressing 3 and then
                // 1 gives [1, 3], and the string "1,3".
                _SelectedBays.Sort();
                var sb = new StringBuilder();
                int pos1 = 0;
                foreach (var bay in _SelectedBays)
                {
                    // A comma goes before every number except the first. Deselecting all bays
                    // yields "", which ActivatePressed treats as no bay selected.
                    if (pos1 > 0)
                    {
                        sb.Append(",");
                    }
                    sb.Append(bay.ToString());
                    pos1++;
                }
                this.SelectedBay = sb.ToString();
                // Colours are refreshed after SelectedBay so both reflect the same list.
                SetBaysSelected();
                return _SelectedBays;

            }
            catch (Exception Ex)
            {
                // Logged and rethrown to the command that invoked it.
                ServiceLocator.Logger.Error(Ex, "method failed");
                throw;
            }
        }

        /// <summary>
        /// Sets the bays selected.
        /// </summary>
        private void SetBaysSelected()
        {
            // Recolours bay buttons 1 to 12 from the current selection: selected bays get
            // Settings.ApplicationMainColor, and the rest get "White". A bay number above 12 stays
            // in the list and in SelectedBay but has no colour here.
            try
            {
                // For example, with selection [2, 5], buttons 2 and 5 take the main colour and
                // buttons 1, 3, 4 and 6 to 12 become "White".
                this.Bay1BackgroundColor = _SelectedBays.Contains(1) ? Settings.ApplicationMainColor : "White";
                this.Bay2BackgroundColor = _SelectedBays.Contains(2) ? Settings.ApplicationMainColor : "White";
                this.Bay3BackgroundColor = _SelectedBays.Contains(3) ? Settings.ApplicationMainColor : "White";
                this.Bay4BackgroundColor = _SelectedBays.Contains(4) ? Settings.ApplicationMainColor : "White";
                this.Bay5BackgroundColor = _SelectedBays.Contains(5) ? Settings.ApplicationMainColor : "White";
                this.Bay6BackgroundColor = _SelectedBays.Contains(6) ? Settings.ApplicationMainColor : "White";
                this.Bay7BackgroundColor = _SelectedBays.Contains(7) ? Settings.ApplicationMainColor : "White";
                this.Bay8BackgroundColor = _SelectedBays.Contains(8) ? Settings.ApplicationMainColor : "White";
                this.Bay9BackgroundColor = _SelectedBays.Contains(9) ? Settings.ApplicationMainColor : "White";
                this.Bay10BackgroundColor = _SelectedBays.Contains(10) ? Settings.ApplicationMainColor : "White";
                this.Bay11BackgroundColor = _SelectedBays.Contains(11) ? Settings.ApplicationMainColor : "White";
                this.Bay12BackgroundColor = _SelectedBays.Contains(12) ? Settings.ApplicationMainColor : "White";
            }
            catch (Exception ex)
            {
                // Logged and rethrown, which propagates through BayPressedAsync to the bay
                // command.
                ServiceLocator.Logger.Error(ex, "method failed");
                throw;
            }
        }

        #endregion
    }
}
