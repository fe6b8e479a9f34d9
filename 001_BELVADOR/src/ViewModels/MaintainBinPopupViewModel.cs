/*
 * Lets the user change a stored bin's asset id, empty weight, recreate flag, material type and
 * bays. SetModeValues must be called first: it keeps the stored bin in _StoredBin and copies its
 * values into the bound properties. UpdatePressedAsync runs from the Update button or the weight
 * field's return key. It validates the entries and falls back to the stored bin's material and bay
 * when none is chosen. It then passes the old and new asset id to the service and closes the popup
 * only when the save succeeds.
 */
using BELVADOR.Enum;
using BELVADOR.Models.Sqlite;
using BELVADOR.Services;
using BELVADOR.Setting;
using System.Windows.Input;

namespace BELVADOR.ViewModels
{
    /// <summary>
    /// View model for the edit bin popup (MaintainBinPopupView): asset id, empty weight, recreate
    /// flag, and the material type and bays of the activate popup it extends. Update saves the
    /// changes through ShipperUnitService.EditShipperUnit; callers read CancelPressed afterwards.
    /// </summary>
    public class MaintainBinPopupViewModel : ActivateBinPopupViewModel
    {
        private string _AssetId;
        private string _Kilograms;
        private bool _RecreateBin;
        private bool _ShowRecreateBin;
        private bool _AssetIdEnabled = true;
        private bool _AssetIDRead;
        private bool _KilogramsEnabled = true;
        /// <summary>
        /// These are default texts; SetModeValues replaces the button text with the caller's.
        /// </summary>
        private string _WeightLabelText = "Empty weight (kg)";
        private string _ButtonText = "Update";
        /// <summary>
        /// This is the bin as stored, set by SetModeValues. UpdatePressedAsync reads its asset id,
        /// material and bay, so SetModeValues must run before Update.
        /// </summary>
        private ShipperUnit _StoredBin;

        public MaintainBinPopupViewModel()
        {
            ModeDescription = "Edit Bin";
            MaterialTypeVisible = true;
            UpdatePressedCommand = new Command(async () => await UpdatePressedAsync());
            // The weight field's return key runs the same command instance as the Update button.
            WeightreturnCommand = UpdatePressedCommand;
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

        public bool AssetIdEnabled
        {
            get => _AssetIdEnabled;
            set
            {
                if (_AssetIdEnabled == value) return;
                _AssetIdEnabled = value;
                OnPropertyChanged(nameof(AssetIdEnabled));
            }
        }

        public bool AssetIDRead
        {
            get => _AssetIDRead;
            set
            {
                if (_AssetIDRead == value) return;
                _AssetIDRead = value;
                OnPropertyChanged(nameof(AssetIDRead));
            }
        }

        public bool KilogramsEnabled
        {
            get => _KilogramsEnabled;
            set
            {
                if (_KilogramsEnabled == value) return;
                _KilogramsEnabled = value;
                OnPropertyChanged(nameof(KilogramsEnabled));
            }
        }

        public string WeightLabelText
        {
            get => _WeightLabelText;
            set
            {
                if (string.Equals(_WeightLabelText, value, StringComparison.Ordinal)) return;
                _WeightLabelText = value;
                OnPropertyChanged(nameof(WeightLabelText));
            }
        }

        public string ButtonText
        {
            get => _ButtonText;
            set
            {
                if (string.Equals(_ButtonText, value, StringComparison.Ordinal)) return;
                _ButtonText = value;
                OnPropertyChanged(nameof(ButtonText));
            }
        }

        /// <summary>The caller's description of a bin and its image.</summary>
        public string Description { get; private set; }
        public string Image { get; private set; }

        public ICommand UpdatePressedCommand { get; private set; }
        public ICommand WeightreturnCommand { get; private set; }

        /// <summary>
        /// Fills the popup from the bin as it is stored (the list copy shows a shortened material
        /// name and bay text).
        /// </summary>
        public void SetModeValues(BinEditMode mode, string description, string buttonText, string image, string updatedMessage, string updatedSubHeading, string doneButtonText, ShipperUnit bin)
        {
            Mode = mode;
            Description = description;
            ButtonText = buttonText;
            Image = image;
            ShowRecreateBin = Settings.RMVBinsEnabled;

            _StoredBin = bin;
            ModeDescription = "Edit Bin " + bin.AssetId;
            AssetId = bin.AssetId;
            Kilograms = bin.EmptyWeight.ToString();
            // The recreate tick is read back from CreatedEmployeeId: only the value 1 sets it.
            RecreateBin = bin.CreatedEmployeeId == 1;

            // The material is matched by exact name; with no match, the inherited selection stays
            // as it was.
            MaterialType materialType = MaterialTypes.FirstOrDefault(m => m.name == bin.MaterialTypeDescription);
            if (materialType != null)
            {
                SelectedMaterialType = materialType;
                SelectedMaterialTypeText = materialType.name;
            }

            // Bays are restored only when there is more than one bay. The comma-separated text is
            // split and each numeric part is pressed, so 1,3 presses bays 1 and 3; parts that are
            // not numbers are skipped.
            if (Settings.TotalNumberOfBays > 1 && !string.IsNullOrEmpty(bin.BayDescription))
            {
                foreach (string bay in bin.BayDescription.Split(','))
                {
                    if (int.TryParse(bay, out int number))
                        BayPressedAsync(number);
                }
            }
        }

        /// <summary>
        /// Checks the entries, saves the changes and closes the popup.
        /// </summary>
        public async Task UpdatePressedAsync()
        {
            Settings.LastActiveTime = DateTime.Now.ToUniversalTime();
            // The last error is cleared first, so an entry that has been fixed does not keep
            // showing it.
            ErrorMessage = string.Empty;

            if (string.IsNullOrWhiteSpace(AssetId))
            {
                ErrorMessage = "Asset ID is required";
                return;
            }
            // Trimming writes back through the property, so the field shows the trimmed id.
            AssetId = AssetId.Trim();
            // The lookup runs only when the id was changed, so a bin keeping its own id does not
            // clash with itself.
            if (AssetId != _StoredBin.AssetId && App.App.Database.GetShipperUnitByAssetId(AssetId) != null)
            {
                ErrorMessage = "Asset ID " + AssetId + " is already in use";
                return;
            }
            // The weight is only checked as a number under the current culture; the text itself,
            // not the parsed number, is sent to the service.
            if (!decimal.TryParse(Kilograms, out _))
            {
                ErrorMessage = "Weight must be numeric";
                return;
            }

            // The placeholder entry counts as no choice, and in that case the stored material name
            // and id are kept.
            bool chosen = SelectedMaterialType != null && SelectedMaterialType.name != "Select Material Type";
            string materialName = chosen ? SelectedMaterialType.name : _StoredBin.MaterialTypeDescription;
            string materialId = chosen ? SelectedMaterialType.id : _StoredBin.MaterialTypeMaterialTypeId;
            // A bay is taken from the selection only when there is more than one bay and the
            // choice is not empty; otherwise the stored bay text is sent.
            string bay = Settings.TotalNumberOfBays > 1 && !string.IsNullOrEmpty(SelectedBay) ? SelectedBay : _StoredBin.BayDescription;

            try
            {
                // The stored asset id is sent along with the new one, so the service can find the
                // record when the id changes.
                await ShipperUnitService.EditShipperUnit(AssetId, materialName, bay, Kilograms, _StoredBin.AssetId, materialId, RecreateBin);
            }
            catch (Exception ex)
            {
                // A failed save keeps the popup open with a message, so the user can try again.
                ServiceLocator.Logger.Error(ex, "UpdatePressedAsync failed");
                ErrorMessage = "The bin could not be updated";
                return;
            }

            // This line is reached only after a successful save; the popup closes with a null
            // result.
            await ServiceLocator.PopupService.Close(null);
        }
    }
}
