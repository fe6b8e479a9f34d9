/*
 * Drives the manifest screen: it lists stored manifests for a chosen period and search term, lists
 * the shipper units waiting for a manifest under the chosen processor and asset filter, totals the
 * checked ones, and on print creates a manifest from them and shows its HTML in a popup. The
 * constructor sets defaults, wires the commands and loads data through GetData, which reloads
 * carriers and processors and then calls GetManifests to rebuild the rows. Choosing a processor in
 * the selection popup runs GetBinData, which builds a quoted material-type list; UpdateClosedBins,
 * updatecheckbox and updatecheckbox1 pass that list with AssetId to App.Database.GetShipperUnits.
 * UpdateTotals then recomputes the counts and the print button state. Fields such as period,
 * matTypSelection and _performRefresh carry state between these calls, alongside the static
 * Settings.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using AsyncAwaitBestPractices;
using AsyncAwaitBestPractices.MVVM;
using BELVADOR.App;
using BELVADOR.App.UI.Services;
using BELVADOR.Database;
using BELVADOR.Enum;
using BELVADOR.Models.Sqlite;
using BELVADOR.Models.UIModels;
using BELVADOR.Services;
using BELVADOR.Setting;
using BELVADOR.Views;
using BELVADOR.Views.Popups;
using Microsoft.Maui.Controls;
using Serilog;

namespace BELVADOR.ViewModels
{
    using App = BELVADOR.App.App;

    public class ManifestViewModel : BaseViewModel
    {
        /// <summary>
        /// Holds the HTML built by ManifestPrintService for the manifest last opened in
        /// ViewManifest; it is reset to empty before each build and then passed to the popup.
        /// </summary>
        private string manifestString = string.Empty;
        
        /// <summary>
        /// Period last passed to GetData. RefreshData and PrintPressed reload with it, so the list
        /// keeps the range the user picked last. It starts at All, which matches the constructor's
        /// first load.
        /// </summary>
        public ManifestPeriod period = ManifestPeriod.All;

        #region Fields

        /// <summary>
        /// Also acts as a busy flag. ViewManifest returns at once while it is false and clears it
        /// while the print popup is open, and the picker commands clear it until
        /// SelectAOption_Disappearing sets it back.
        /// </summary>
        private bool _ScreenEnabled;

        public bool ScreenEnabled
        {
            get => _ScreenEnabled;

            set
            {
                // Each setter in this class returns early on an equal value, so a no-op assignment
                // raises no notification. Otherwise it stores the value and raises the change
                // through both OnPropertyChanged and the private PropertyChanged wrapper.
                if (this._ScreenEnabled == value)
                    return;
                this._ScreenEnabled = value;
                this.OnPropertyChanged(nameof(this.ScreenEnabled));
                this.PropertyChanged(nameof(ScreenEnabled));
            }
        }
        /// <summary>
        /// updatecheckbox1 sets this to true only when AssetId is non-empty, so reset is offered
        /// only while an asset filter is in use.
        /// </summary>
        private bool _ResetEnabled;

        public bool ResetEnabled
        {
            get => _ResetEnabled;

            set
            {
                if (_ResetEnabled == value)
                    return;
                _ResetEnabled = value;
                this.OnPropertyChanged(nameof(this.ResetEnabled));
                this.PropertyChanged(nameof(ResetEnabled));
            }
        }
        /// <summary>
        /// GetManifests derives this from SearchTerm: false when the term is null or empty, true
        /// otherwise.
        /// </summary>
        private bool _ClearManifestEnabled;

        public bool ClearManifestEnabled
        {
            get => _ClearManifestEnabled;

            set
            {
                if (_ClearManifestEnabled == value)
                    return;
                _ClearManifestEnabled = value;
                this.OnPropertyChanged(nameof(this.ClearManifestEnabled));
                this.PropertyChanged(nameof(ClearManifestEnabled));
            }
        }

        /// <summary>
        /// One-shot flag. RefreshData(bool) sets it, and RefreshData() reads it to force a reload
        /// even when Settings.NumberOfManifestChanges is zero, then sets it back to false.
        /// </summary>
        private bool _performRefresh;
        /// <summary>
        /// Quoted, comma-separated material-type list built by GetBinData, for example 'A','B'.
        /// updatecheckbox and updatecheckbox1 reuse it as the GetShipperUnits filter and replace an
        /// empty value with 'none'. It stays null until GetBinData first runs.
        /// </summary>
        private string matTypSelection;

        private bool _CopiesVisible;

        public bool CopiesVisible
        {
            get => this._CopiesVisible;

            set
            {
                if (this._CopiesVisible == value)
                    return;
                this._CopiesVisible = value;
                this.OnPropertyChanged(nameof(this.CopiesVisible));
                this.PropertyChanged(nameof(CopiesVisible));
            }
        }

        /// <summary>
        /// Copy count held as typed text. The constructor starts it at "3", and PrintPressed
        /// rejects the print unless int.TryParse accepts it.
        /// </summary>
        private string _Copies;

        public string Copies
        {
            get => this._Copies;
            set
            {
                if (string.Equals(this._Copies, value, StringComparison.Ordinal))
                    return;
                this._Copies = value;
                this.OnPropertyChanged(nameof(this.Copies));
                this.PropertyChanged(nameof(Copies));
            }
        }

        /// <summary>
        /// Filter for the manifest list. GetManifests keeps a manifest when this text occurs,
        /// ignoring case, in its id or in the asset id, material description or material type id of
        /// one of its shipper units. An empty term means no filtering.
        /// </summary>
        private string _SearchTerm;

        public string SearchTerm
        {
            get => this._SearchTerm;

            set
            {
                if (string.Equals(this._SearchTerm, value, StringComparison.Ordinal))
                    return;
                this._SearchTerm = value;
                this.OnPropertyChanged(nameof(this.SearchTerm));
                this.PropertyChanged(nameof(SearchTerm));
            }
        }

        /// <summary>
        /// Asset filter passed with the material list to GetShipperUnits. ResetCommandPressed
        /// clears it, and updatecheckbox1 turns null into an empty string.
        /// </summary>
        private string _AssetId;

        public string AssetId
        {
            get => this._AssetId;

            set
            {
                if (string.Equals(this._AssetId, value, StringComparison.Ordinal))
                    return;
                this._AssetId = value;
                this.OnPropertyChanged(nameof(this.AssetId));
                this.PropertyChanged(nameof(AssetId));
            }
        }
        /// <summary>
        /// Id shown to the user. It holds the generated GUID text upper-cased with its hyphens
        /// removed.
        /// </summary>
        private string _DisplayManifestId;

        public string DisplayManifestId
        {
            get => this._DisplayManifestId;

            set
            {
                if (string.Equals(this._DisplayManifestId, value, StringComparison.Ordinal))
                    return;
                this._DisplayManifestId = value;
                this.OnPropertyChanged(nameof(this.DisplayManifestId));
                this.PropertyChanged(nameof(DisplayManifestId));
            }
        }

        /// <summary>
        /// Id handed to ManifestCreationService.CreateManifest. After each generation it holds the
        /// same text as DisplayManifestId, and PrintPressed generates a new one after every
        /// manifest it creates.
        /// </summary>
        private string _NextManifestId;

        public string NextManifestId
        {
            get => this._NextManifestId;
            set
            {
                if (string.Equals(this._NextManifestId, value, StringComparison.Ordinal))
                    return;
                this._NextManifestId = value;
                this.OnPropertyChanged(nameof(this.NextManifestId));
                this.PropertyChanged(nameof(NextManifestId));
            }
        }
        /// <summary>
        /// Colour name for the print button: "DarkGray" while printing is unavailable and
        /// Settings.ApplicationMainColor otherwise. UpdateTotals and PrintPressed keep it in step
        /// with PrintButtonIsEnabled.
        /// </summary>
        private string _PrintBackgroundColor;

        public string PrintBackgroundColor
        {
            get => this._PrintBackgroundColor;
            set
            {
                if (string.Equals(this._PrintBackgroundColor, value, StringComparison.Ordinal))
                    return;
                this._PrintBackgroundColor = value;
                this.OnPropertyChanged(nameof(this.PrintBackgroundColor));
                this.PropertyChanged(nameof(PrintBackgroundColor));
            }
        }

        /// <summary>
        /// Rows of the manifest list. GetManifests clears and refills this same collection instance
        /// instead of replacing it, so the bound list sees Clear and Add changes.
        /// </summary>
        private ObservableCollection<ManifestDetailView> _ManifestViews = new();

        public ObservableCollection<ManifestDetailView> ManifestViews
        {
            get => this._ManifestViews;

            set
            {
                if (object.Equals((object) this._ManifestViews, (object) value))
                    return;
                this._ManifestViews = value;
                this.OnPropertyChanged(nameof(this.ManifestViews));
                this.PropertyChanged(nameof(ManifestViews));
            }
        }

        /// <summary>
        /// Carrier name shown on the picker. GetData fills it from the first carrier only while it
        /// is still null, so a user's choice survives later reloads. With no carriers it shows "No
        /// Carriers Set-up".
        /// </summary>
        private string _SelectedCarrierText;

        public string SelectedCarrierText
        {
            get => this._SelectedCarrierText;
            set
            {
                if (string.Equals(this._SelectedCarrierText, value, StringComparison.Ordinal))
                    return;
                this._SelectedCarrierText = value;
                this.OnPropertyChanged(nameof(this.SelectedCarrierText));
                this.PropertyChanged(nameof(SelectedCarrierText));
            }
        }

        /// <summary>
        /// Processor name shown on the picker. Besides real names it can hold the placeholder
        /// "Select Processor" or "No Processors Set-up".
        /// </summary>
        private string _SelectedProcessorText;

        public string SelectedProcessorText
        {
            get => this._SelectedProcessorText;
            set
            {
                if (string.Equals(this._SelectedProcessorText, value, StringComparison.Ordinal))
                    return;
                this._SelectedProcessorText = value;
                this.OnPropertyChanged(nameof(this.SelectedProcessorText));
                this.PropertyChanged(nameof(SelectedProcessorText));
            }
        }

        /// <summary>
        /// Reloaded from the database on every GetData call. FindCarrier, CarrierCommandPressed and
        /// the processor branch of the popup handler search this list.
        /// </summary>
        private List<Carrier> _carriers = new();

        public List<Carrier> Carriers
        {
            get => this._carriers;

            set
            {
                if (object.Equals((object) this._carriers, (object) value))
                    return;
                this._carriers = value;
                this.OnPropertyChanged(nameof(this.Carriers));
                this.PropertyChanged(nameof(Carriers));
            }
        }

        /// <summary>
        /// Reloaded on every GetData call. FindProcessor, GetProcessorName and
        /// ProcessorCommandPressed read this list, and its count decides whether GetData picks a
        /// default processor.
        /// </summary>
        private List<Processor> _Processors = new();

        public List<Processor> Processors
        {
            get => this._Processors;

            set
            {
                if (object.Equals((object) this._Processors, (object) value))
                    return;
                this._Processors = value;
                this.OnPropertyChanged(nameof(this.Processors));
                this.PropertyChanged(nameof(Processors));
            }
        }

        /// <summary>
        /// Manifests for the current period before the search filter. GetManifests turns the
        /// matching ones into ManifestViews rows.
        /// </summary>
        private List<Manifest> _manifests = new();

        public List<Manifest> Manifests
        {
            get => this._manifests;

            set
            {
                if (object.Equals((object) this._manifests, (object) value))
                    return;
                this._manifests = value;
                this.OnPropertyChanged(nameof(this.Manifests));
                this.PropertyChanged(nameof(Manifests));
            }
        }

        /// <summary>
        /// Shipper units in the Created state for the current material and asset filter. Their
        /// AssetChecked flags decide what UpdateTotals counts and whether PrintPressed goes ahead.
        /// Zero weights are filled in by MutateShipperUnitsWithZeroGrossWeight before a new list is
        /// stored.
        /// </summary>
        private List<ShipperUnit> _ManifestedShipperUnits = new();

        public List<ShipperUnit> ManifestedShipperUnits
        {
            get => this._ManifestedShipperUnits;

            set
            {
                if (object.Equals((object) this._ManifestedShipperUnits, (object) value))
                    return;
                this._ManifestedShipperUnits = value;
                this.OnPropertyChanged(nameof(this.ManifestedShipperUnits));
                this.PropertyChanged(nameof(ManifestedShipperUnits));
            }
        }

        /// <summary>
        /// May be null, for example when no carrier name matches. PrintPressed only logs that case
        /// before passing the value on to CreateManifest.
        /// </summary>
        private Carrier _selectedCarrier;

        public Carrier SelectedCarrier
        {
            get => this._selectedCarrier;
            set
            {
                if (object.Equals((object) this._selectedCarrier, (object) value))
                    return;
                this._selectedCarrier = value;
                this.OnPropertyChanged(nameof(this.SelectedCarrier));
                this.PropertyChanged(nameof(SelectedCarrier));
            }
        }

        /// <summary>
        /// Null until a processor is chosen or set by default. GetBinData reads its id, so it must
        /// be set before GetBinData runs.
        /// </summary>
        private Processor _selectedProcessor;

        public Processor SelectedProcessor
        {
            get => this._selectedProcessor;
            set
            {
                if (object.Equals((object) this._selectedProcessor, (object) value))
                    return;
                this._selectedProcessor = value;
                this.OnPropertyChanged(nameof(this.SelectedProcessor));
                this.PropertyChanged(nameof(SelectedProcessor));
            }
        }

        /// <summary>
        /// Licence plate for the next manifest. PrintPressed requires it to be non-empty and at
        /// most 50 characters while LicensePlateVisible is true, and sets it to "TRANS" for a
        /// transfer manifest.
        /// </summary>
        private string _plate;

        public string Plate
        {
            get => this._plate;
            set
            {
                if (string.Equals(this._plate, value, StringComparison.Ordinal))
                    return;
                this._plate = value;
                this.OnPropertyChanged(nameof(this.Plate));
                this.PropertyChanged(nameof(Plate));
            }
        }

        /// <summary>
        /// Count text built by UpdateTotals from the checked shipper units.
        /// </summary>
        private string _selectedTotal;

        public string SelectedTotal
        {
            get => this._selectedTotal;
            set
            {
                if (string.Equals(this._selectedTotal, value, StringComparison.Ordinal))
                    return;
                this._selectedTotal = value;
                this.OnPropertyChanged(nameof(this.SelectedTotal));
                this.PropertyChanged(nameof(SelectedTotal));
            }
        }
        
        /// <summary>
        /// Quantity text built by UpdateTotals from the checked shipper units.
        /// </summary>
        private string _QuantityTotal;

        public string QuantityTotal
        {
            get => this._QuantityTotal;
            set
            {
                if (string.Equals(this._QuantityTotal, value, StringComparison.Ordinal))
                    return;
                this._QuantityTotal = value;

                this.OnPropertyChanged(nameof(this.QuantityTotal));
            }
        }

        /// <summary>
        /// Weight text built by UpdateTotals, always with two decimal places and a kg suffix.
        /// </summary>
        private string _weightTotal;

        public string WeightTotal
        {
            get => this._weightTotal;

            set
            {
                if (string.Equals(this._weightTotal, value, StringComparison.Ordinal))
                    return;
                this._weightTotal = value;
                this.OnPropertyChanged(nameof(this.WeightTotal));
                this.PropertyChanged(nameof(WeightTotal));
            }
        }

        /// <summary>
        /// Validation message under the plate entry. PrintPressed clears it at the start of each
        /// attempt and fills it when the copies or plate check fails.
        /// </summary>
        private string _plateErrorMessage;

        public string PlateErrorMessage
        {
            get => this._plateErrorMessage;

            set
            {
                if (string.Equals(this._plateErrorMessage, value, StringComparison.Ordinal))
                    return;
                this._plateErrorMessage = value;
                this.OnPropertyChanged(nameof(this.PlateErrorMessage));
                this.PropertyChanged(nameof(PlateErrorMessage));
            }
        }

        /// <summary>
        /// "Black" while no error is shown, and Settings.ApplicationErrorColor while a validation
        /// message is shown.
        /// </summary>
        private string _plateErrorMessageColor;

        public string PlateErrorMessageColor
        {
            get => this._plateErrorMessageColor;
            set
            {
                if (string.Equals(this._plateErrorMessageColor, value, StringComparison.Ordinal))
                    return;
                this._plateErrorMessageColor = value;
                this.OnPropertyChanged(nameof(this.PlateErrorMessageColor));
                this.PropertyChanged(nameof(PlateErrorMessageColor));
            }
        }

        /// <summary>
        /// UpdateTotals sets this to true only when at least one shipper unit is checked.
        /// PrintPressed clears it while working and sets it again on each validation failure so the
        /// user can retry.
        /// </summary>
        private bool _PrintButtonIsEnabled;

        public bool PrintButtonIsEnabled
        {
            get => this._PrintButtonIsEnabled;
            set
            {
                if (this._PrintButtonIsEnabled == value)
                    return;
                this._PrintButtonIsEnabled = value;
                this.OnPropertyChanged(nameof(this.PrintButtonIsEnabled));
                this.PropertyChanged(nameof(PrintButtonIsEnabled));
            }
        }
        /// <summary>
        /// Screen-level checkbox state. The per-row flags that UpdateTotals and PrintPressed count
        /// are ShipperUnit.AssetChecked, not this property.
        /// </summary>
        private bool _AssetChecked;

        public bool AssetChecked
        {
            get => this._AssetChecked;

            set
            {
                if (this._AssetChecked == value)
                    return;
                this._AssetChecked = value;
                this.OnPropertyChanged(nameof(this.AssetChecked));
                this.PropertyChanged(nameof(AssetChecked));
            }
        }

        /// <summary>
        /// Backs ChkAllChecked. The ManifestSelected message handler reads it to choose between
        /// SelectAllPressed and DeselectAllPressed.
        /// </summary>
        private bool _ChkAllChecked;

        /// <summary>
        /// Which picker the selection popup was opened for; read when it closes.
        /// </summary>
        public PickerMode PickerMode { get; set; }

        /// <summary>
        /// False when the selected processor makes a transfer manifest. That hides the plate entry
        /// and lets PrintPressed skip the plate checks.
        /// </summary>
        private bool _LicensePlateVisible;

        public bool LicensePlateVisible
        {
            get => this._LicensePlateVisible;

            set
            {
                if (this._LicensePlateVisible == value)
                    return;
                this._LicensePlateVisible = value;
                this.OnPropertyChanged(nameof(this.LicensePlateVisible));
                this.PropertyChanged(nameof(LicensePlateVisible));
            }
        }

        /// <summary>
        /// Starts false in the constructor, so the first refresh after a ManifestSelected message
        /// takes the deselect path unless the view sets it first.
        /// </summary>
        public bool ChkAllChecked
        {
            get => this._ChkAllChecked;

            set
            {
                if (this._ChkAllChecked == value)
                    return;
                this._ChkAllChecked = value;
                this.OnPropertyChanged(nameof(this.ChkAllChecked));
                this.PropertyChanged(nameof(ChkAllChecked));
            }
        }

        /// <summary>
        /// Backing fields for the bound commands. The constructor assigns those for the period
        /// buttons, manifest search, asset search, reset, clear and the two pickers.
        /// </summary>
        private ICommand _TodayCommand;
        private ICommand _YesterdayCommand;
        private ICommand _Last7DaysCommand;
        private ICommand _AllCommand;
        private ICommand _SearchAssetIdCommand;
        private ICommand _ResetAssetIdCommand;
        private ICommand _ClearManifestCommand;
        private ICommand _SearchManifestCommand;
        private ICommand _searchCommand;
        private ICommand _PrintPressedCommand;
        private ICommand _ProcessorCommand;
        private ICommand _CarrierCommand;
        private ICommand _SelectAllPressedCommand;

        /// <summary>
        /// Each period command reloads through GetData with its ManifestPeriod value, and
        /// GetManifests maps that value to a date range.
        /// </summary>
        public ICommand TodayCommand
        {
            get => this._TodayCommand;

            private set
            {
                if (object.Equals((object) this._TodayCommand, (object) value))
                    return;
                this._TodayCommand = value;
                this.OnPropertyChanged(nameof(this.TodayCommand));
            }
        }

        public ICommand YesterdayCommand
        {
            get => this._YesterdayCommand;

            private set
            {
                if (object.Equals((object) this._YesterdayCommand, (object) value))
                    return;
                this._YesterdayCommand = value;
                this.OnPropertyChanged(nameof(this.YesterdayCommand));
            }
        }

        public ICommand Last7DaysCommand
        {
            get => this._Last7DaysCommand;

            private set
            {
                if (object.Equals((object) this._Last7DaysCommand, (object) value))
                    return;
                this._Last7DaysCommand = value;
                this.OnPropertyChanged(nameof(this.Last7DaysCommand));
            }
        }

        public ICommand AllCommand
        {
            get => this._AllCommand;

            private set
            {
                if (object.Equals((object) this._AllCommand, (object) value))
                    return;
                this._AllCommand = value;
                this.OnPropertyChanged(nameof(this.AllCommand));
            }
        }

       /// <summary>
       /// Runs SearchAssetIdCommandPressed, which reloads the unit list for the current AssetId.
       /// </summary>
       public ICommand SearchAssetIdCommand
        {
            get => this._SearchAssetIdCommand;

            private set
            {
                if (object.Equals((object) this._SearchAssetIdCommand, (object) value))
                    return;
                this._SearchAssetIdCommand = value;
                this.OnPropertyChanged(nameof(this.SearchAssetIdCommand));
            }
        }

        /// <summary>
        /// Runs ResetCommandPressed, which clears AssetId and reloads the unit list.
        /// </summary>
        public ICommand ResetAssetIdCommand
        {
            get => this._ResetAssetIdCommand;

            private set
            {
                if (object.Equals((object) this._ResetAssetIdCommand, (object) value))
                    return;
                this._ResetAssetIdCommand = value;
                this.OnPropertyChanged(nameof(this.ResetAssetIdCommand));
            }
        }

        /// <summary>
        /// Runs ClearManifestPressed, which empties SearchTerm and rebuilds the manifest rows for
        /// the current period.
        /// </summary>
        public ICommand ClearManifestCommand
        {
            get => this._ClearManifestCommand;

            private set
            {
                if (object.Equals((object) this._ClearManifestCommand, (object) value))
                    return;
                this._ClearManifestCommand = value;
                this.OnPropertyChanged(nameof(this.ClearManifestCommand));
            }
        }

        /// <summary>
        /// Built as a DismissKeyboardCommand around ExecuteSearchManifest.
        /// </summary>
        public ICommand SearchManifestCommand
        {
            get => this._SearchManifestCommand;

            private set
            {
                if (object.Equals((object) this._SearchManifestCommand, (object) value))
                    return;
                this._SearchManifestCommand = value;
                this.OnPropertyChanged(nameof(this.SearchManifestCommand));
            }
        }

        public ICommand PrintPressedCommand
        {
            get => this._PrintPressedCommand;

            private set
            {
                if (object.Equals((object) this._PrintPressedCommand, (object) value))
                    return;
                this._PrintPressedCommand = value;
                this.OnPropertyChanged(nameof(this.PrintPressedCommand));
            }
        }

        /// <summary>
        /// Opens the selection popup listing the processor names.
        /// </summary>
        public ICommand ProcessorCommand
        {
            get => this._ProcessorCommand;

            private set
            {
                if (object.Equals((object) this._ProcessorCommand, (object) value))
                    return;
                this._ProcessorCommand = value;
                this.OnPropertyChanged(nameof(this.ProcessorCommand));
            }
        }

        /// <summary>
        /// Opens the selection popup listing the carrier names.
        /// </summary>
        public ICommand CarrierCommand
        {
            get => this._CarrierCommand;

            private set
            {
                if (object.Equals((object) this._CarrierCommand, (object) value))
                    return;
                this._CarrierCommand = value;
                this.OnPropertyChanged(nameof(this.CarrierCommand));
            }
        }

        public ICommand SelectAllPressedCommand
        {
            get => this._SelectAllPressedCommand;

            private set
            {
                if (object.Equals((object) this._SelectAllPressedCommand, (object) value))
                    return;
                this._SelectAllPressedCommand = value;
                this.OnPropertyChanged(nameof(this.SelectAllPressedCommand));
            }
        }

        #endregion Fields
        /// <summary>
        /// Created on first read and cached in _searchCommand.
        /// </summary>
        public ICommand SearchCommand
        {
            get
            {
                return this._searchCommand ?? (
                           this._searchCommand = (ICommand) new Command<string>((Action<string>) (text => { })));
            }
        }

        #region Constructors
        /// <summary>
        /// Sets every bound value to a known default before the first load, wires the commands,
        /// generates the first manifest id, runs SetShipperUnits for the Created state, loads all
        /// periods and subscribes to the ManifestSelected message. An exception is logged and
        /// rethrown, so a failed load also fails construction of the view model.
        /// </summary>
        public ManifestViewModel()
        {
            try
            {
                // This and the command handlers below record the activity time in UTC.
                Settings.LastActiveTime = DateTime.Now.ToUniversalTime();
                Title = "ManifestViewModel";
                ScreenEnabled = true;
                ServiceLocator.Logger.Information(this.Title + " Initialize Start");


                // Lists are replaced with fresh empty ones before GetData runs, so bindings start
                // from empty lists.
                ManifestedShipperUnits = new List<ShipperUnit>();
            Manifests = new List<Manifest>();
            ManifestViews = new ObservableCollection<ManifestDetailView>();
            Processors = new List<Processor>();
            Carriers = new List<Carrier>();
            
            PlateErrorMessage = string.Empty;
                PlateErrorMessageColor = "Black";

            Plate = string.Empty;
            PrintButtonIsEnabled = false;
            Copies = "3";
            CopiesVisible = true;
            
            // SearchManifestCommand is a DismissKeyboardCommand and the others are plain Commands.
            // The Last7Days button maps to ManifestPeriod.ThisWeek, which GetManifests turns into
            // today plus the six days before it.
            ProcessorCommand = new Command(ProcessorCommandPressed);
            CarrierCommand = new Command(CarrierCommandPressed);
            SearchManifestCommand = new DismissKeyboardCommand(ExecuteSearchManifest);
            SearchAssetIdCommand = new Command(SearchAssetIdCommandPressed);
            ResetAssetIdCommand = new Command(ResetCommandPressed);
            ClearManifestCommand = new Command(ClearManifestPressed);
            TodayCommand = new Command(() => GetData(ManifestPeriod.Today));
            YesterdayCommand = new Command(() => GetData(ManifestPeriod.Yesterday));
            Last7DaysCommand = new Command(() => GetData(ManifestPeriod.ThisWeek));
            AllCommand = new Command(() => GetData(ManifestPeriod.All));

            // For example, a new GUID's 36-character text loses its four hyphens and is
            // upper-cased, leaving 32 characters. NextManifestId is then overwritten with that
            // same text, so both ids match.
            NextManifestId = Guid.NewGuid().ToString();
            this.DisplayManifestId = this.NextManifestId.ToUpper(CultureInfo.CurrentCulture).Replace("-", "");
            NextManifestId = DisplayManifestId;

            // Both buttons start disabled. GetManifests and updatecheckbox1 later derive them
            // again from SearchTerm and AssetId.
            ClearManifestEnabled = false;
            ResetEnabled = false;

            // Runs the same SetShipperUnits step that updatecheckbox uses for select-all, before
            // the first load.
            App.Database.SetShipperUnits(BELVADOR.Enum.ShipperUnitState.Created);
            // Initial Contents
            GetData(ManifestPeriod.All);
            // The plate entry starts visible here; choosing a transfer processor later hides it.
            LicensePlateVisible = true;

            // Keeps the button colour in step with PrintButtonIsEnabled, which was set false
            // above, so this gives "DarkGray".
            if (PrintButtonIsEnabled)
                {
                    PrintBackgroundColor = Settings.ApplicationMainColor;
                }
                else
                {
                    PrintBackgroundColor = "DarkGray";
                }
            // "Select Processor" is the placeholder that RefreshData and
            // SearchAssetIdCommandPressed test for, so it must match those literals exactly.
            SelectedProcessorText = "Select Processor";
            ChkAllChecked = false;
            // Subscribe to events

            MessagingService.Instance.Subscribe<string, string>("MainPageViewModel", "ManifestSelected",
                async (sender, arg) =>
                {
                    // On a ManifestSelected message from MainPageViewModel this forces a reload
                    // regardless of Settings.NumberOfManifestChanges. If a processor is chosen it
                    // reapplies select-all or deselect-all to match ChkAllChecked and recomputes
                    // the totals. It then starts a bin sync without awaiting it.
                    this.RefreshData(true);
                    if (this.SelectedProcessor != null)
                    {
                        // This just refreshes the list
                        if (this.ChkAllChecked)
                            await SelectAllPressed();
                        else
                            await this.DeselectAllPressed();
                    }

                    SyncOCSService.GetBinsAsync(false, true).SafeFireAndForget();
                    
                });
            
            ServiceLocator.Logger.Information(this.Title + " Initialize End");
            }
                catch (Exception e)
                {
                    // Rethrows after logging, so the failure reaches the code that creates the
                    // view model.
                    ServiceLocator.Logger.Error(e, "ManifestViewModel() constructor");
                    throw;
                }
        }

        #endregion Constructors
        /// <summary>
        /// Clears the visible rows before SearchManifestPressed reloads all periods, so the old
        /// rows are gone even if the reload fails.
        /// </summary>
        void ExecuteSearchManifest()
        {
            this.ManifestViews.Clear();
            SearchManifestPressed();
        }
        /// <summary>
        /// Passing true forces the next RefreshData() to reload; the flag is consumed and reset
        /// there.
        /// </summary>
        public void RefreshData(bool performRefresh)
        {
            this._performRefresh = performRefresh;
            RefreshData();
        }
        /// <summary>
        /// Reloads only when Settings.NumberOfManifestChanges is above zero or a refresh was
        /// forced. For example, a count of 2 triggers a reload and is reset to 0, while a count of
        /// 0 without force only clears the flag. Bin contents are reloaded only when a real
        /// processor is selected, not the placeholder.
        /// </summary>
        public void RefreshData()
        {
            if (Settings.NumberOfManifestChanges > 0 || this._performRefresh)
            {
                GetData(period);
                Settings.NumberOfManifestChanges = 0;
                // Refresh bin contents
                if ((this.SelectedProcessor != null) && (SelectedProcessorText != "Select Processor"))
                    GetBinData();
            }

            // Cleared on every path, so one forced refresh applies only once.
            this._performRefresh = false;
        }

        /// <summary>
        /// async void, so callers such as PrintPressed carry on without waiting for the popup to
        /// close. ScreenEnabled serves as a re-entry guard: a call made while ScreenEnabled is
        /// false returns at once.
        /// </summary>
        public async void ViewManifest(long Id)
        {
            try
            {
                Settings.LastActiveTime = DateTime.Now.ToUniversalTime();
                if (!ScreenEnabled)
                    return;
                ScreenEnabled = false;
                // The id is narrowed to int with a cast for the lookup. A null result skips
                // printing without any message.
                var manifest = App.Database.GetManifest((int)Id);
                
                
                if (manifest != null)
                {
                    HtmlWebViewSource source = new HtmlWebViewSource();
                    var returnPoint = App.Database.GetContainerReturnPoint(Settings.ContainerReturnPoint);
                    ServiceLocator.Logger.Information(
                        "Printing manifest : " + manifest.ManifestId);
                    manifestString = string.Empty;
                    // A manifest whose plate equals "trans" in any letter case, the value
                    // PrintPressed stores for transfers, is rendered with the transfer layout
                    // (true). Any other plate gets the normal layout.
                    if (manifest.LicensePlate.ToLower() == "trans".ToLower())
                    {
                        manifestString = ManifestPrintService.GetManifestHTML(manifest, true);
                    }
                    else
                    {
                        manifestString = ManifestPrintService.GetManifestHTML(manifest, false);
                    }

                    // The full HTML is written to the log before it is displayed.
                    ServiceLocator.Logger.Information(manifestString);
                    // ShowingPopup stays true while the popup is awaited, and the finally block
                    // clears it whatever happens.
                    Settings.ShowingPopup = true;
                    BlazorPopupView popup = 
                        new BlazorPopupView(manifestString);
                    await ServiceLocator.PopupService.Display(popup);
                    ScreenEnabled = true;
                }
            }
            catch (Exception e)
            {
                // Errors are logged and reported with a generic message instead of propagating,
                // since nothing awaits an async void method.
                ScreenEnabled = true;
                ServiceLocator.Logger.Error(e, "ViewManifest");
                ShowUserError("Mainfest Print",
                    "Fatal printing error - please contact your system administrator",
                    "OK");
            }
            finally
            {
                Settings.ShowingPopup = false;
                ScreenEnabled = true;
            }
        }

        /// <summary>
        /// Reloads ManifestedShipperUnits for the given quoted material list and the current
        /// AssetId. An empty list becomes "'None'", so the query always gets a non-empty filter,
        /// and zero weights are filled in before the list is stored.
        /// </summary>
        public void UpdateClosedBins(string materialTypes)
        {
            try
            {
                // The old list is emptied before the query, so if the query throws, the existing
                // list instance is left empty.
                this.ManifestedShipperUnits.Clear();
                if (materialTypes == string.Empty)
                    materialTypes = "'None'";
                this.ManifestedShipperUnits = this.MutateShipperUnitsWithZeroGrossWeight(
                        App.Database.GetShipperUnits(BELVADOR.Enum.ShipperUnitState.Created, materialTypes, this.AssetId))
                    ;
                // Raises the notification again after the assignment, because the setter skips
                // notifying when the new list is the same instance as the old one.
                PropertyChanged("ManifestedShipperUnits");
            }
            catch (Exception e)
            {
                ServiceLocator.Logger.Error(e, "method failed");
                throw;
            }
        }

        /// <summary>
        /// For every unit whose Weight is zero, sets Weight to the converted weight for its
        /// material type and quantity plus its empty weight, rounded to 2 decimals. For example, a
        /// converted 12.341 plus an empty weight of 1.5 gives 13.841, stored as 13.84. The same
        /// list is returned, so a query can be wrapped in this call; a null list comes back as
        /// null.
        /// </summary>
        public List<ShipperUnit> MutateShipperUnitsWithZeroGrossWeight(List<ShipperUnit> list)
        {
            list?.ForEach(su =>
            {
                if (su.Weight == 0)
                {
                    su.Weight = Math.Round((decimal)ShipperUnitService.GetConvertedWeight(su.MaterialTypeMaterialTypeId, su.Quantity) +
                                                    su.EmptyWeight, 2);
                }
            });
            return list;
        }


        /// <summary>
        /// Runs the select-all reload in updatecheckbox and then UpdateTotals. It contains no
        /// await, so the returned task is already complete when it returns, and a rethrown
        /// exception faults that task.
        /// </summary>
        public async Task SelectAllPressed()
        {
            try
            {
                Settings.LastActiveTime = DateTime.Now.ToUniversalTime();

                updatecheckbox();

                UpdateTotals();
            }
            catch (Exception e)
            {
                ServiceLocator.Logger.Error(e, "method failed");
                throw;
            }
        }

        /// <summary>
        /// Runs the deselect reload in updatecheckbox1 and then UpdateTotals. As with
        /// SelectAllPressed there is no await, and a rethrown exception faults the returned task.
        /// </summary>
        public async Task DeselectAllPressed()
        {
            try
            {
                Settings.LastActiveTime = DateTime.Now.ToUniversalTime();
                updatecheckbox1();
                UpdateTotals();

            }
            catch (Exception e)
            {
                ServiceLocator.Logger.Error(e, "method failed");
                throw;
            }
        }
        /// <summary>
        /// Select-all path: calls SetShipperUnits for the Created state, then reloads units for the
        /// stored material list and AssetId. The query runs after SetShipperUnits, so it reads the
        /// units as that call left them. An empty material list is replaced with 'none' and kept in
        /// matTypSelection for later calls.
        /// </summary>
        public void updatecheckbox()
        {

            if (matTypSelection == string.Empty)
                matTypSelection = "'none'";

            this.ManifestedShipperUnits.Clear();
            App.Database.SetShipperUnits(BELVADOR.Enum.ShipperUnitState.Created);
            this.ManifestedShipperUnits = MutateShipperUnitsWithZeroGrossWeight(
                    App.Database.GetShipperUnits(BELVADOR.Enum.ShipperUnitState.Created, matTypSelection, this.AssetId));
        }
        /// <summary>
        /// Deselect path, also used by the asset search and reset. It turns a null AssetId into an
        /// empty string, enables Reset only for a non-empty AssetId, calls UnsetShipperUnits for
        /// Created units, then reloads with the stored material list and AssetId.
        /// </summary>
        public void updatecheckbox1()
        {
            if (AssetId == null)
            {
                AssetId = string.Empty;
            }
            ResetEnabled = AssetId != string.Empty;

            if (matTypSelection == string.Empty)
                matTypSelection = "'none'";

            this.ManifestedShipperUnits.Clear();
            App.Database.UnsetShipperUnits(BELVADOR.Enum.ShipperUnitState.Created);
            this.ManifestedShipperUnits = MutateShipperUnitsWithZeroGrossWeight(
                    App.Database.GetShipperUnits(BELVADOR.Enum.ShipperUnitState.Created, matTypSelection, this.AssetId));
        }

        /// <summary>
        /// Counts only units whose AssetChecked is true and sums their weight and quantity. For
        /// example, two checked units of 10.5 kg with quantity 3 and 2.25 kg with quantity 4 give
        /// "Total selected: 2", "Total weight: 12.75 kg" and "Total quantity: 7 containers".
        /// Printing is enabled only when the count is above zero.
        /// </summary>
        public void UpdateTotals()
        {

            try
            {

                double Total = 0.00;
                double QTotal = 0.00;
                int count = 0;
                foreach (ShipperUnit s in this.ManifestedShipperUnits)
                {
                    if (s.AssetChecked)
                    {
                        count++;
                        Total = Total + (double)s.Weight;
                        QTotal = QTotal + s.Quantity;
                    }
                }

                // Weights are summed as double, rounded to 2 decimals and formatted with two fixed
                // places, so a total of 12.7 shows as 12.70.
                var result = (double)Math.Round(Total, 2);
                SelectedTotal = "Total selected: " +      count.ToString();
                WeightTotal = "Total weight: " + String.Format("{0:0.00}", result) + " kg";
                // Removes any "$" from the formatted texts before they are shown.
                WeightTotal = WeightTotal.Replace("$", "");
                QuantityTotal = "Total quantity: " + QTotal.ToString() + " containers";
                QuantityTotal = QuantityTotal.Replace("$", "");

                if (count == 0)
                {
                    this.PrintButtonIsEnabled = false;
                    this.PrintBackgroundColor = "DarkGray";
                }
                else
                {
                    this.PrintButtonIsEnabled = true;
                    this.PrintBackgroundColor = Settings.ApplicationMainColor;
                }
            }
            catch (Exception e)
            {
                ServiceLocator.Logger.Error(e, "method failed");
                throw;
            }
        }
        protected void ManifestExceeding_Disappearing(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Popup close handler from the base class. It detaches itself, then, if an item was
        /// picked, sets the processor or carrier text and object by name according to PickerMode.
        /// Unlike SelectAOption_Disappearing, it does not reload bins, match a carrier, recompute
        /// totals or restore ScreenEnabled.
        /// </summary>
        protected override void SelectionPopup_Disappearing(object sender, EventArgs e)
        {
            try
            {
                SmallListSelectionPopupView popup = (SmallListSelectionPopupView)sender;
                // Detaching first means a later close of the same popup does not run this handler
                // again.
                popup.Disappearing -= this.SelectionPopup_Disappearing;
                SmallListSelectionPopupViewModel viewModel = (SmallListSelectionPopupViewModel)popup.BindingContext;
                // A null selection means the popup closed without a choice, and nothing changes.
                if (viewModel.SelectedSmallSelectionListItem != null)
                {
                    switch (this.PickerMode)
                    {
                        case PickerMode.Processor:
                            SelectedProcessorText = viewModel.SelectedSmallSelectionListItem.Name;
                            SelectedProcessor = FindProcessor(SelectedProcessorText);
                            break;
                        case PickerMode.Carrier:
                            SelectedCarrierText = viewModel.SelectedSmallSelectionListItem.Name;
                            SelectedCarrier = FindCarrier(SelectedCarrierText);
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                ServiceLocator.Logger.Error(ex, "method failed");
                throw;
            }
        }

        /// <summary>
        /// Stores the period for later refreshes, reloads carriers and processors, fills in
        /// defaults and rebuilds the manifest rows. A default carrier is picked only while the
        /// carrier text is still null. A default processor is picked only when exactly one exists,
        /// which also loads its bins. With no processors the picker shows "No Processors Set-up";
        /// with two or more, the current choice is left as it is.
        /// </summary>
        public void GetData(ManifestPeriod period)
        {
            try
            {
                this.period = period;
                this.Carriers = App.Database.GetCarriers();
                if (this.Carriers.Count > 0)
                {
                    if (this.SelectedCarrierText == null)
                    {
                        // The carrier text is null only before the first choice, so a carrier
                        // chosen earlier is kept.
                        this.SelectedCarrierText = this.Carriers[0].name;
                        this.SelectedCarrier = this.Carriers[0];
                    }
                }
                else
                {
                    this.SelectedCarrierText = "No Carriers Set-up";
                }

                this.Processors = App.Database.GetProcessors();


                if (this.Processors.Count == 1)
                {
                    this.SetDefaultProcessor();
                }

                if (this.Processors.Count == 0)
                {
                    this.SelectedProcessorText = "No Processors Set-up";
                }


                ServiceLocator.Logger.Information("Getting manifest data for period " + period.ToString());

                GetManifests(period);
            }
            catch (Exception e)
            {
                ServiceLocator.Logger.Error(e, "GetData(int period) method failed");
                throw;
            }
        }

        /// <summary>
        /// Loads manifests for the period's date range, keeps those that match SearchTerm and turns
        /// them into ManifestDetailView rows with a processor name and status text. Today runs from
        /// midnight today with no upper bound, Yesterday from midnight yesterday to midnight today,
        /// ThisWeek from midnight six days ago, and All has no bounds. Whether the bounds are
        /// inclusive is decided by App.Database.GetManifests.
        /// </summary>
        public void GetManifests( ManifestPeriod period)
        {
            try
            {

                string month="";
            string day="";
            string sunday="";
               // A null term becomes an empty string, so the filter below can compare with
               // string.Empty; Clear is enabled only for a non-empty term.
               if (SearchTerm == null)
                {
                    SearchTerm = string.Empty;
                    ClearManifestEnabled = false;
                }
               else
               {
                   ClearManifestEnabled = (this.SearchTerm != string.Empty);
               }
               ServiceLocator.Logger.Information("GetManifests - Search term = " + SearchTerm);

                CultureInfo cultureInfo = CultureInfo.CurrentCulture;
                month = DateTime.Now.Year + "/" + DateTime.Now.Month + "/" + "01";
                DateTime Today = DateTime.Now;
                day = Today.DayOfWeek.ToString();
                sunday = Today.AddDays(-(int)Today.DayOfWeek).ToString();
                // For example, on a Wednesday at 15:00, Yesterday covers Tuesday 00:00 to
                // Wednesday 00:00, and ThisWeek starts at the previous Thursday 00:00.
                switch (period)
                {
                    case ManifestPeriod.Today:
                        ServiceLocator.Logger.Information("GetManifests - From date  = " + DateTime.Now.Date.ToString());
                        ServiceLocator.Logger.Information("GetManifests - to   date  = " + DateTime.MaxValue.ToString());
                        this.Manifests = App.Database.GetManifests(FromDay: DateTime.Now.Date, ToDay:DateTime.MaxValue);
                        break;
                    case ManifestPeriod.Yesterday:
                        ServiceLocator.Logger.Information("GetManifests - From date  = " + DateTime.Now.Date.AddDays(-1).ToString());
                        ServiceLocator.Logger.Information("GetManifests - to   date  = " + DateTime.Now.Date.ToString());
                        this.Manifests = App.Database.GetManifests(FromDay: DateTime.Now.Date.AddDays(-1), ToDay:DateTime.Now.Date);
                        break;
                    case ManifestPeriod.ThisWeek:
                        ServiceLocator.Logger.Information("GetManifests - From date  = " + DateTime.Now.Date.AddDays(-6).Date.ToString());
                        ServiceLocator.Logger.Information("GetManifests - to   date  = " + DateTime.MaxValue.ToString());
                        this.Manifests = App.Database.GetManifests(FromDay: DateTime.Now.Date.AddDays(-6).Date, ToDay:DateTime.MaxValue);
                        break;
                    case ManifestPeriod.All:
                        ServiceLocator.Logger.Information("GetManifests - From date  = " + DateTime.MinValue.Date.ToString());
                        ServiceLocator.Logger.Information("GetManifests - to   date  = " + DateTime.MaxValue.ToString());
                        this.Manifests = App.Database.GetManifests(FromDay: DateTime.MinValue, ToDay:DateTime.MaxValue);
                        break;
                }
                
                ServiceLocator.Logger.Information("GetManifests - Number found before filtering = " + this.Manifests.Count().ToString());
                ServiceLocator.Logger.Information("GetManifests - Clearing list");
                
                // The same collection is cleared and refilled, so the bound list updates in place.
                this.ManifestViews.Clear();
                
                for (int i = 0; i < this.Manifests.Count; i++)
                {
                    // Matching is a substring test on lower-cased text. The manifest id is tested
                    // first, and only when it fails are the manifest's shipper units loaded and
                    // tested, stopping at the first unit that matches. For example, the term "ab"
                    // keeps a manifest whose id lacks it if one unit has asset id "XAB1". Each
                    // manifest whose id does not match costs one extra database query.
                    if (this.SearchTerm != string.Empty)
                    {
                        bool found = this.Manifests[i].ManifestId.ToLower().Contains(SearchTerm.ToLower());
                        if (!found)
                        {
                            var shipperList =
                                App.Database.GetManifestShipperUnits(this.Manifests[i].Id);
                            foreach (ShipperUnit item in shipperList)
                            {
                                if (item.AssetId.ToLower().Contains(SearchTerm.ToLower()))
                                {
                                    found = true;
                                    break;
                                }
                                if (item.MaterialTypeDescription.ToLower().Contains(SearchTerm.ToLower()))
                                {
                                    found = true;
                                    break;
                                }
                                if (item.MaterialTypeMaterialTypeId.ToLower().Contains(SearchTerm.ToLower()))
                                {
                                    found = true;
                                    break;
                                }
                            }
                        }
                        if (!found)
                        {
                            continue;
                        }
                    }
                    // Looks the name up in the current Processors list; an unknown ProcessorId
                    // falls back to the first processor's name.
                    string processorName = this.GetProcessorName(this.Manifests[i].ProcessorId);
                   // The row id uses the same upper-case, hyphen-free form as DisplayManifestId.
                   var manif =  new ManifestDetailView()
                    {
                        Id = this.Manifests[i].Id,
                        CreatedOn = this.Manifests[i].CreatedOn,
                        ManifestId = this.Manifests[i].ManifestId.ToUpper(CultureInfo.CurrentCulture)
                            .Replace("-", string.Empty),
                        ProcessorName = processorName, 
                        StatusDescription = this.GetManifestStatus(this.Manifests[i].State)
                    };
                    this.ManifestViews.Add(manif);
                }
                ServiceLocator.Logger.Information("GetManifests - Number found after filtering = " + this.ManifestViews.Count.ToString());
                // Raises the change for ManifestViews explicitly, since clearing and refilling the
                // same instance does not run its setter.
                this.PropertyChanged(nameof(this.ManifestViews));
            }
            catch (Exception e)
            {
                ServiceLocator.Logger.Error(e, "GetManifests(int period) method failed");
                throw;
            }
        }

        /// <summary>
        /// Called by GetData when Processors holds exactly one item, which it relies on before
        /// reading Processors[0]. It selects that processor by name, loads its bins, and hides the
        /// plate entry when the processor makes a transfer manifest for the configured return
        /// point.
        /// </summary>
        private void SetDefaultProcessor()
        {
            try
            {
                SelectedProcessorText = Processors[0].name;
                this.SelectedProcessor = FindProcessor(SelectedProcessorText);
                GetBinData();
                if (SelectedProcessor != null)
                {
                    var returnPoint = App.Database.GetContainerReturnPoint(Settings.ContainerReturnPoint);
                    if (IsTransferManifest(returnPoint, SelectedProcessor))
                    {
                        this.LicensePlateVisible = false;
                    }
                    else
                    {
                        this.LicensePlateVisible = true;
                    }
                }
            }
            catch (Exception e)
            {
                ServiceLocator.Logger.Error(e, "SetDefaultProcessor failed");
                throw;
            }
        }

        /// <summary>
        /// Requires SelectedProcessor to be non-null. It builds a comma list of quoted, trimmed
        /// material names, e.g. names A and B give 'A','B'. A name is skipped if its quoted,
        /// trimmed text already occurs in the built string. An empty result is stored and then swapped for
        /// "'None'" in UpdateClosedBins.
        /// </summary>
        private void GetBinData()
        {
            try
            {
                string materialTypes = string.Empty;
                // Each entry's MaterialTypeName is used as the material type id in the lookup, and
                // entries without a matching material are skipped.
                List<ProcessorMaterialType> processorMaterialTypes = App.Database.GetProcessorMaterialTypes(this.SelectedProcessor.id);
                if (processorMaterialTypes != null)
                {
                    foreach (ProcessorMaterialType p in processorMaterialTypes)
                    {
                        MaterialType material = App.Database.GetMaterialTypeByMaterialTypeId(p.MaterialTypeName);
                        if (material != null)
                        {
                            if (!materialTypes.Contains("'" + material.name.Trim() + "'"))
                            {
                                if (materialTypes != string.Empty)
                                    materialTypes += ",";
                                materialTypes = materialTypes + "'" + material.name.Trim() + "'";
                            }
                        }
                    }
                }
                // Stored before UpdateClosedBins replaces an empty list, so matTypSelection keeps
                // the empty value, which updatecheckbox and updatecheckbox1 later replace with
                // 'none' themselves.
                matTypSelection = materialTypes;
                UpdateClosedBins(materialTypes);
            }
            catch (Exception e)
            {
                ServiceLocator.Logger.Error(e, "method failed");
                throw;
            }
        }
        /// <summary>
        /// Maps the stored manifest state 0, 1 and 2 to "Un-printed", "Printed" and "Uploaded"; any
        /// other value shows as an empty string.
        /// </summary>
        private string GetManifestStatus(int status)
        {
            try
            {
                string retVal;
                switch (status)
                {
                    case 0:
                        retVal = "Un-printed";
                        break;
                    case 1:
                        retVal = "Printed";
                        break;
                    case 2:
                        retVal = "Uploaded";
                        break;
                    default:
                        retVal = string.Empty;
                        break;
                }
                return retVal;
            }
            catch (Exception e)
            {
                ServiceLocator.Logger.Error(e, "GetManifestStatus failed");
                throw;
            }
        }

        /// <summary>
        /// Searches Processors for the ProcessorId in list order. When none matches, the first
        /// processor's name is returned, so a manifest whose processor is not in the list shows
        /// that first name. An empty string comes back only when the list itself is empty.
        /// </summary>
        private string GetProcessorName(long ProcessorId)
        {
            try
            {

                if (Processors.Count > 0)
                {
                    foreach (Processor processor in Processors)
                    {
                        if (processor.ProcessorId == ProcessorId)
                            return processor.name;
                    }
                    return Processors[0].name;
                }
                return string.Empty;
            }
            catch (Exception e)
            {
                ServiceLocator.Logger.Error(e, "GetProcessorName failed");
                throw;
            }

        }

        /// <summary>
        /// Creates and prints a manifest from the listed shipper units once at least one is
        /// checked. The order is: require a checked unit, disable the button, stop if the
        /// coordination sync reports units already shipped, decide transfer status, validate copies
        /// and plate, create the manifest, reload and show it, then reset the list and generate the
        /// next id. Each validation failure re-enables the button and returns; an exception is
        /// logged and shown with the stage reached.
        /// </summary>
        public async Task PrintPressed()
        {
            string stage = "CreateManifest";
            try
            {
                Settings.LastActiveTime = DateTime.Now.ToUniversalTime();
                
                // Returns without changing any state when nothing is checked.
                int count = 0;
                for (int i = 0; i < this.ManifestedShipperUnits.Count; i++)
                {
                    if (this.ManifestedShipperUnits[i].AssetChecked)
                        count++;
                }

                if (count == 0)
                    return;

                // Greys the button out while the checks and creation run; each early return below
                // restores it.
                this.PrintButtonIsEnabled = false;
                this.PrintBackgroundColor = "DarkGray";
                this.PlateErrorMessage = string.Empty;
                this.PlateErrorMessageColor = "Black";
                // Runs the coordination sync. When it reports a positive count and fewer Created
                // units now exist in the database than are listed here, printing stops with a
                // popup. For example, 5 listed units but only 4 Created in the database after the
                // sync stops the print.
                if (SyncCoordinationServiceDataService.ProcessCoordinationServices(false) > 0 && MutateShipperUnitsWithZeroGrossWeight(App.Database.GetShipperUnits(BELVADOR.Enum.ShipperUnitState.Created)).Count < ManifestedShipperUnits.Count)
                {
                    
                    var popup = new ConfirmationPopupView("Manifest Error",
                        "Shipper Units have already been shipped.", string.Empty, "OK", null);
                    await ServiceLocator.PopupService.Display(popup);
                    this.PrintButtonIsEnabled = true;
                    this.PrintBackgroundColor = Settings.ApplicationMainColor;
                    return;
                }

                // The plate entry is shown by default and hidden only for a transfer, in which
                // case the plate becomes "TRANS" and the plate checks below are skipped.
                var returnPoint = App.Database.GetContainerReturnPoint(Settings.ContainerReturnPoint);
                this.LicensePlateVisible = true;
                if ((this.SelectedProcessor != null))
                {
                    if (IsTransferManifest(returnPoint, SelectedProcessor))
                    {
                        this.LicensePlateVisible = false;
                        this.Plate = "TRANS";
                    }
                }
                // Copies must parse as an int. For example, "3" passes, while "3a" or an empty
                // entry fails with a message. A parsed value of 0 or below passes this check.
                int intCopies = 0;
                if (!int.TryParse(this.Copies, out intCopies))
                {
                    this.PlateErrorMessage = "Invalid number of copies";
                    this.PlateErrorMessageColor = Settings.ApplicationErrorColor;
                    this.PrintButtonIsEnabled = true;
                    this.PrintBackgroundColor = Settings.ApplicationMainColor;
                    return;
                }

                // Plate checks apply only while the entry is visible: the plate must be non-empty
                // and at most 50 characters, so 51 characters are rejected.
                if (string.IsNullOrEmpty(this.Plate) && LicensePlateVisible)
                {
                    this.PlateErrorMessage = "Licence plate is required";
                    this.PlateErrorMessageColor = Settings.ApplicationErrorColor;
                    this.PrintButtonIsEnabled = true;
                    this.PrintBackgroundColor = Settings.ApplicationMainColor;
                    return;
                }
                if (!string.IsNullOrEmpty(this.Plate) && LicensePlateVisible && this.Plate.Length > 50)
                {
                    this.PlateErrorMessage = "Licence plate cannot be greater than 50 characters";
                    this.PlateErrorMessageColor = Settings.ApplicationErrorColor;
                    this.PrintButtonIsEnabled = true;
                    this.PrintBackgroundColor = Settings.ApplicationMainColor;
                    return;
                }

                // Stores the copy count in Settings before the manifest is created.
                Settings.ManifestCopies = int.Parse(Copies);
                stage = "CreateManifest";
                // A null carrier, processor or unit list is only logged, and creation goes ahead
                // with it.
                if (SelectedCarrier == null)
                {
                    ServiceLocator.Logger.Information("this.SelectedCarrier == null ");
                }

                if (SelectedProcessor == null)
                {
                    ServiceLocator.Logger.Information("this.SelectedProcessor == null ");
                }
                if (ManifestedShipperUnits == null)
                {
                    ServiceLocator.Logger.Information("ManifestedShipperUnits == null ");
                }
                // Creates the manifest from the pending id, plate, processor, carrier and listed
                // units, and returns the id that ViewManifest looks up.
                var Id = ManifestCreationService.CreateManifest(NextManifestId, Plate, SelectedProcessor, SelectedCarrier, 0, ManifestedShipperUnits);
                // stage records the step reached, so the error reference names it, for example
                // "Manifest-PrintPressed GetData".
                stage = "GetData";
                GetData(period);
                UpdateTotals();
                Plate = string.Empty;
                PrintButtonIsEnabled = false;
                PrintBackgroundColor = "DarkGray";
                PlateErrorMessage = string.Empty;

                stage = "ViewManifest";
                // ViewManifest is async void, so the lines after it run while the manifest popup
                // is still showing.
                ViewManifest(Id);
                ManifestedShipperUnits.Clear();
                this.PrintBackgroundColor = Settings.ApplicationMainColor;

                // Reloads with the fixed material filter "'none'" and the current AssetId, then
                // recomputes the totals from that list.
                ManifestedShipperUnits = MutateShipperUnitsWithZeroGrossWeight(
                        App.Database.GetShipperUnits(BELVADOR.Enum.ShipperUnitState.Created, "'none'", this.AssetId))
                ;

                PropertyChanged("ManifestedShipperUnits");
                UpdateTotals();


                Plate = string.Empty;
                PrintButtonIsEnabled = false;
                // Generates the id for the next manifest in the same way as the constructor, so
                // each print uses a new id.
                NextManifestId = Guid.NewGuid().ToString();
                this.DisplayManifestId = this.NextManifestId.ToUpper(CultureInfo.CurrentCulture).Replace("-", "");
                NextManifestId = DisplayManifestId;

                // Forces a full reload, which also reloads bins when a real processor is selected.
                this.RefreshData(true);
                
            }
            
            catch (Exception e)
            {
                ServiceLocator.Logger.Error(e, "method failed");
                ShowUserError("Manifest-PrintPressed " + stage);
            }
        }

        /// <summary>
        /// Search reloads all periods through GetData, so period becomes All, and GetManifests then
        /// applies SearchTerm. Failures are logged and shown rather than thrown.
        /// </summary>
        private void SearchManifestPressed()
        {
            try
            {
                Settings.LastActiveTime = DateTime.Now.ToUniversalTime();
                GetData(ManifestPeriod.All);
            }
            catch (Exception e)
            {
                ServiceLocator.Logger.Error(e, "SearchManifestPressed() method failed");
                ShowUserError("SearchManifestPressed()");
            }
        }

        /// <summary>
        /// Empties the search term and rebuilds the rows for the current period without reloading
        /// carriers or processors.
        /// </summary>
        private void ClearManifestPressed()
        {
            try
            {
                Settings.LastActiveTime = DateTime.Now.ToUniversalTime();
                SearchTerm = string.Empty;
                GetManifests(period);
            }
            catch (Exception e)
            {
                ServiceLocator.Logger.Error(e, "SearchManifestPressed() method failed");
                ShowUserError("SearchManifestPressed()");
            }
        }

        /// <summary>
        /// Clears the asset filter, reruns the deselect path and recomputes totals; failures are
        /// shown to the user rather than thrown.
        /// </summary>
        private void ResetCommandPressed()
        {
            try
            {
                Settings.LastActiveTime = DateTime.Now.ToUniversalTime();
                AssetId = string.Empty;
                updatecheckbox1();
                UpdateTotals();
               }
            catch (Exception e)
            {
                ServiceLocator.Logger.Error(e, "ResetCommandPressed method failed");
                ShowUserError("SearchCommandPressed");
            }
        }


        /// <summary>
        /// With the placeholder processor text, the unit list is emptied; otherwise the deselect
        /// path reloads it for the current AssetId. Totals are recomputed in both cases.
        /// </summary>
        private void SearchAssetIdCommandPressed()
        {
            try
            {
                Settings.LastActiveTime = DateTime.Now.ToUniversalTime();
             
                if (this.SelectedProcessorText == "Select Processor")
                {
                    ManifestedShipperUnits.Clear();
                }
                else
                {
                    this.updatecheckbox1();
                }
                UpdateTotals();
            }
            catch (Exception e)
            {
                ServiceLocator.Logger.Error(e, "SearchAssetIdCommandPressed method failed");
                ShowUserError("SearchAssetIdCommandPressed");
            }
        }

        /// <summary>
        /// Disables the screen and opens the selection popup listing carrier names. PickerMode
        /// tells the close handler which picker was opened.
        /// </summary>
        private void CarrierCommandPressed()
        {
            try
            {
                Settings.LastActiveTime = DateTime.Now.ToUniversalTime();
                ScreenEnabled = false;
                this.PickerMode = PickerMode.Carrier;
                List<string> items = new List<string>();
                foreach (Carrier carrier in Carriers)
                {
                    items.Add(carrier.name);
                }
                this.SelectOption(items, "Select Carrier");
            }
            catch (Exception e)
            {
                ServiceLocator.Logger.Error(e, "CarrierCommandPressed method failed");
                ShowUserError("Manifest-CarrierCommandPressed");
            }
        }
       
        /// <summary>
        /// Shows a selection popup and attaches SelectAOption_Disappearing as its close handler,
        /// the same handler SelectAOption uses. It is async void, so an exception rethrown after
        /// the await does not reach the caller.
        /// </summary>
        protected async void SelectOption(List<string> items, string screenheading)
        {
            try
            {
                SmallListSelectionPopupView popup =
                    new SmallListSelectionPopupView(items: items, screenheading: screenheading);
                    Settings.ShowingPopup = true;
                popup.Disappearing += this.SelectAOption_Disappearing;
                await ServiceLocator.PopupService.Display(popup);
            }
            catch (Exception e)
            {
                ServiceLocator.Logger.Error(e, "SelectOption failed");
                throw;
            }
        }

        /// <summary>
        /// Works like the carrier picker, but lists processor names, sets PickerMode to Processor
        /// and opens the popup through SelectAOption.
        /// </summary>
        private void ProcessorCommandPressed()
        {
            try
            {
                Settings.LastActiveTime = DateTime.Now.ToUniversalTime();
                ScreenEnabled = false;
                this.PickerMode = PickerMode.Processor;
                List<string> items = new List<string>();
                foreach (Processor processor in Processors)
                {
                    items.Add(processor.name);
                }
                this.SelectAOption(items, "Select Processor");
            }
            catch (Exception e)
            {
                ServiceLocator.Logger.Error(e, "method failed");
                ShowUserError("Manifest-ProcessorCommandPressed");
            }
        }
        
       /// <summary>
       /// Same steps as SelectOption, with a different log text.
       /// </summary>
       protected async void SelectAOption(List<string> items, string screenheading)
        {
            try
            {
                SmallListSelectionPopupView popup =
                    new SmallListSelectionPopupView(items: items, screenheading: screenheading);
                    Settings.ShowingPopup = true;
                popup.Disappearing += this.SelectAOption_Disappearing;
                await ServiceLocator.PopupService.Display(popup);
            }
            catch (Exception e)
            {
                ServiceLocator.Logger.Error(e, " failed");
                throw;
            }
        }

        /// <summary>
        /// Close handler for both pickers. A processor choice sets the processor by name, picks the
        /// first carrier with the same supplier number, reloads bins and shows or hides the plate
        /// entry for transfers; a carrier choice only sets the carrier. Totals are recomputed in
        /// every case, and the finally block clears ShowingPopup and re-enables the screen even
        /// when nothing was chosen.
        /// </summary>
        protected void SelectAOption_Disappearing(object sender, EventArgs e)
        {
            try
            {
                SmallListSelectionPopupView popup = (SmallListSelectionPopupView)sender;
                popup.Disappearing -= this.SelectAOption_Disappearing;
                SmallListSelectionPopupViewModel viewModel = (SmallListSelectionPopupViewModel)popup.BindingContext;
                if (viewModel.SelectedSmallSelectionListItem != null)
                {
                    switch (this.PickerMode)
                    {
                        case PickerMode.Processor:
                            SelectedProcessorText = viewModel.SelectedSmallSelectionListItem.Name;
                            SelectedProcessor = FindProcessor(SelectedProcessorText);
                            
                            // Find the corresponding carrier
                            foreach (Carrier c in this.Carriers)
                            {
                                // The first carrier whose supplierNumber equals the processor's is
                                // chosen; when none matches, the current carrier is kept.
                                if (c.supplierNumber == this._selectedProcessor.supplierNumber)
                                {
                                    this.SelectedCarrierText = c.name;
                                    this.SelectedCarrier = c;
                                    break;
                                }
                            }                            

                            // Bins load after the carrier step and use SelectedProcessor's id.
                            GetBinData();
                            if (SelectedProcessor != null)
                            {
                                var returnPoint =  App.Database.GetContainerReturnPoint(Settings.ContainerReturnPoint);
                                if (IsTransferManifest(returnPoint,SelectedProcessor))
                                {
                                    this.LicensePlateVisible = false;
                                }
                                else
                                {
                                    this.LicensePlateVisible = true;
                                }
            
                            }

                            break;
                        case PickerMode.Carrier:
                            SelectedCarrierText = viewModel.SelectedSmallSelectionListItem.Name;
                            SelectedCarrier = FindCarrier(SelectedCarrierText);
                           
                            break;
                    }
                }
                this.UpdateTotals();
            }
            catch (Exception ex)
            {
                ServiceLocator.Logger.Error(ex, "method failed");
                throw;
            }
            finally
            {
                Settings.ShowingPopup = false;
                this.ScreenEnabled = true;
            }

        }
        /// <summary>
        /// Exact, case-sensitive name match that returns the first hit or null. The catch logs the
        /// error, shows it and returns null instead of throwing.
        /// </summary>
        private Processor FindProcessor(string name)
        {
            try
            {
                foreach (Processor processor in Processors)
                {
                    if (processor.name == name)
                        return processor;
                }

                return null;
            }
            catch (Exception e)
            {
                ServiceLocator.Logger.Error(e, "FindProcessor failed");
                ShowUserError("Manifest-FindProcessor");
                return null;
            }

        }
        
        /// <summary>
        /// Exact, case-sensitive name match over Carriers that returns the first hit or null;
        /// errors are shown and give null.
        /// </summary>
        private Carrier FindCarrier(string name)
        {
            try
            {
                foreach (Carrier carrier in Carriers)
                {
                    if (carrier.name == name)
                        return carrier;
                }

                return null;
            }
            catch (Exception e)
            {
                ServiceLocator.Logger.Error(e, "FindCarrier failed");
                ShowUserError("Manifest-Findcarrier");
                return null;
            }


        }
        
        /// <summary>
        /// A manifest is a transfer when the processor belongs to the same business as this return
        /// point: the same supplier number (TransferManifestDerivationMethod SupplierId) or the same
        /// address (Address). Transfers carry the plate "TRANS" and print the transfer layout.
        /// </summary>
        private bool IsTransferManifest(ContainerReturnPoint62 returnPoint, Processor processor)
        {
            // Either argument being null means the manifest is not a transfer.
            if (returnPoint == null || processor == null)
                return false;
            // Address mode needs a non-blank address line on the processor, and both the address
            // line and the post code must match after trimming, ignoring case; for example "1 High
            // St " matches "1 high st". Two null post codes count as equal. Any other setting uses
            // the supplier number test below.
            if (Settings.TransferManifestDerivationMethod == (int)TransferManifestDerivationMethod.Address)
                return !string.IsNullOrWhiteSpace(processor.addressLine1)
                       && string.Equals(processor.addressLine1?.Trim(), returnPoint.addressLine1?.Trim(), StringComparison.OrdinalIgnoreCase)
                       && string.Equals(processor.postCode?.Trim(), returnPoint.postCode?.Trim(), StringComparison.OrdinalIgnoreCase);
            // Supplier mode needs a non-blank processor supplier number equal to the return
            // point's after trimming, ignoring case; a null supplier number on the return point
            // never matches.
            return !string.IsNullOrWhiteSpace(processor.supplierNumber)
                   && string.Equals(processor.supplierNumber.Trim(), returnPoint.supplierNumber?.Trim(), StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Private wrapper that forwards to OnPropertyChanged; the setters and reload methods call
        /// it by property name.
        /// </summary>
        private void PropertyChanged(string propertyName)
        {
                this.OnPropertyChanged(propertyName);
        }
        /// <summary>
        /// Shows a generic fatal-error popup through the three-argument ShowUserError, with the
        /// reference appended in brackets, for example "(Reference =SearchAssetIdCommandPressed)".
        /// </summary>
        private void ShowUserError(string reference)
        {
            ShowUserError("Mainifest Error",
                "A fatal application error has occurred.  Please report this to your system admin. (Reference =" + reference +
                ")",
                "OK");
        }
    }
}
