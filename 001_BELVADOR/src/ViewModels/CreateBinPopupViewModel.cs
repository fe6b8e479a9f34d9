using BELVADOR.Enum;
using BELVADOR.Models.Sqlite;
using BELVADOR.Services;
using BELVADOR.Setting;
using System.Globalization;
using System.Windows.Input;

namespace BELVADOR.ViewModels
{
    /// <summary>
    /// View model for the create bin popup: asset id, bin type, empty weight, and the material type
    /// and bay of the activate popup it extends. Create saves the bin through ShipperUnitService and,
    /// when ActivateBin is set, activates it; callers read CreatePressed and CancelPressed afterwards.
    /// </summary>
    public class CreateBinPopupViewModel : ActivateBinPopupViewModel
    {
        private string _AssetId;
        private string _Kilograms;
        private bool _RecreateBin;
        private bool _ShowRecreateBin;
        private bool _ActivateBin = true;
        private bool _CreatePressed;
        private List<BinType> _BinTypes = new();
        private BinType _SelectedBinType;

        public CreateBinPopupViewModel()
        {
            ModeDescription = "Create Bin";
            BinTypes = App.App.Database.GetBinTypes();
            SelectedBinType = BinTypes.FirstOrDefault(b => b.IsDefault);
            CreatePressedCommand = new Command(async () => await CreatePressedAsync());
        }

        public string AssetId
        {
            get => _AssetId;
            set
            {
                if (string.Equals(_AssetId, value, StringComparison.Ordinal)) return;
                _AssetId = value;
                OnPropertyChanged(nameof(AssetId));
            }
        }

        /// <summary>
        /// The empty weight of the bin in kilograms; choosing a bin type fills in its weight.
        /// </summary>
        public string Kilograms
        {
            get => _Kilograms;
            set
            {
                if (string.Equals(_Kilograms, value, StringComparison.Ordinal)) return;
                _Kilograms = value;
                OnPropertyChanged(nameof(Kilograms));
            }
        }

        public List<BinType> BinTypes
        {
            get => _BinTypes;
            set
            {
                if (Equals(_BinTypes, value)) return;
                _BinTypes = value;
                OnPropertyChanged(nameof(BinTypes));
            }
        }

        public BinType SelectedBinType
        {
            get => _SelectedBinType;
            set
            {
                if (Equals(_SelectedBinType, value)) return;
                _SelectedBinType = value;
                OnPropertyChanged(nameof(SelectedBinType));
                if (value != null)
                    Kilograms = value.Weight.ToString(CultureInfo.InvariantCulture);
            }
        }

        public bool RecreateBin
        {
            get => _RecreateBin;
            set
            {
                if (_RecreateBin == value) return;
                _RecreateBin = value;
                OnPropertyChanged(nameof(RecreateBin));
            }
        }

        public bool ShowRecreateBin
        {
            get => _ShowRecreateBin;
            set
            {
                if (_ShowRecreateBin == value) return;
                _ShowRecreateBin = value;
                OnPropertyChanged(nameof(ShowRecreateBin));
            }
        }

        /// <summary>
        /// When set, the new bin is activated in the chosen material type and bay.
        /// </summary>
        public bool ActivateBin
        {
            get => _ActivateBin;
            set
            {
                if (_ActivateBin == value) return;
                _ActivateBin = value;
                OnPropertyChanged(nameof(ActivateBin));
            }
        }

        public bool CreatePressed
        {
            get => _CreatePressed;
            set
            {
                if (_CreatePressed == value) return;
                _CreatePressed = value;
                OnPropertyChanged(nameof(CreatePressed));
            }
        }

        public ICommand CreatePressedCommand { get; private set; }

        /// <summary>
        /// Sets the popup up for its caller. The counter's bay setup (FullEdit) gives the row of the
        /// material type (1 based, in the counter's order) and the bay, which are then fixed; the bins
        /// screen (CreateAndActivate) gives 0 for both.
        /// </summary>
        public void SetModeValues(BinEditMode mode, int materialRow, int bay, bool rmvBinsEnabled)
        {
            Mode = mode;
            ShowRecreateBin = rmvBinsEnabled;
            ModeDescription = mode == BinEditMode.FullEdit ? "Set up Bin" : "Create Bin";

            if (materialRow > 0)
            {
                List<MaterialType> active = App.App.Database.GetActiveMaterialType();
                if (materialRow <= active.Count)
                {
                    SelectedMaterialType = active[materialRow - 1];
                    SelectedMaterialTypeText = SelectedMaterialType.name;
                    MaterialTypeEnabled = false;
                }
            }
            if (bay > 0 && Settings.TotalNumberOfBays > 1)
            {
                BayPressedAsync(bay);
                BayEnabled = false;
            }
        }

        /// <summary>
        /// Checks the entries, creates the bin (and activates it when asked) and closes the popup.
        /// </summary>
        public async Task CreatePressedAsync()
        {
            Settings.LastActiveTime = DateTime.Now.ToUniversalTime();
            ErrorMessage = string.Empty;

            if (string.IsNullOrWhiteSpace(AssetId))
            {
                ErrorMessage = "Asset ID is required";
                return;
            }
            AssetId = AssetId.Trim();
            if (App.App.Database.GetShipperUnitByAssetId(AssetId) != null)
            {
                ErrorMessage = "Asset ID " + AssetId + " is already in use";
                return;
            }
            if (!decimal.TryParse(Kilograms, out _))
            {
                ErrorMessage = "Weight must be numeric";
                return;
            }

            MaterialType materialType = SelectedMaterialType?.name == "Select Material Type" ? null : SelectedMaterialType;
            string bay = Settings.TotalNumberOfBays > 1 ? SelectedBay ?? string.Empty : "1";
            if (ActivateBin)
            {
                if (materialType == null)
                {
                    ErrorMessage = "Material Type is required";
                    return;
                }
                if (string.IsNullOrEmpty(bay))
                {
                    ErrorMessage = "A bay must be selected";
                    return;
                }
            }

            try
            {
                await ShipperUnitService.CreateShipperUnitAsync(AssetId, Kilograms, (int)(SelectedBinType?.Id ?? 0), RecreateBin, ActivateBin, bay, materialType);
                if (ActivateBin)
                {
                    await ShipperUnitService.ActivateShipperUnit(AssetId, materialType.name, bay, ShipperUnitState.Active);
                }
            }
            catch (Exception ex)
            {
                ServiceLocator.Logger.Error(ex, "CreatePressedAsync failed");
                ErrorMessage = "The bin could not be created";
                return;
            }

            CreatePressed = true;
            await ServiceLocator.PopupService.Close(null);
        }
    }
}
