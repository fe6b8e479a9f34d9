/*
 * A view model for a popup that closes a bin: it shows how many containers were recorded for the
 * bin and checks the quantity the operator enters. SetModeValues prepares the popup from a
 * ShipperUnit, and may first write that unit back to the database. The two commands route Close to
 * ClosePressed and Cancel to CancelPressedButton. Both close the popup through the shared
 * PopupService with a null result. The outcome is read back from CancelPressed and ParsedQuantity
 * rather than from the result.
 */
using BELVADOR.App;
using BELVADOR.Enum;
using BELVADOR.Services;
using BELVADOR.Setting;
using BELVADOR.Models.Sqlite;
using Serilog;

namespace BELVADOR.ViewModels;

public class CloseBinPopupViewModel : BaseViewModel
{
    /// <summary>
    /// Template text in which the "&lt;QTY&gt;" placeholder is later replaced with the bin's
    /// transaction quantity.
    /// </summary>
    private string _ContainersText = "<QTY> containers have been recorded in POS transactions whilst the bin was active.";
    private bool _CancelPressed;
    private Enum.BinEditMode _Mode;
    private ShipperUnit _EditBin;
    private string _ModeDescription;
    private string _Weight;
    private string _Quantity;
    private string _ErrorMessage;
    private string _CloseBinPopLabel4;


    public CloseBinPopupViewModel()
    {
        // The commands are created before any property is assigned, so the bound Close and Cancel
        // buttons always have a command.
        SetUpCommands();
        // The bin name comes from Settings, so the label follows whatever BinNameText is
        // configured.
        CloseBinPopLabel4 = "The operator is responsible for recording the quantity of containers of the " + Settings.BinNameText + ".";
        ContainersText = "<QTY> containers have been recorded in POS transactions whilst the bin was active.";
        ModeDescription = "Close Bin";
    }

    public double ParsedWeight
    {
        get => _ParsedWeight;
        // Each setter raises a change notification only when the value actually differs. The
        // PropertyChanged helper then forwards the same name to OnPropertyChanged a second time.
        set { if (_ParsedWeight != value) { _ParsedWeight = value; OnPropertyChanged(nameof(ParsedWeight)); PropertyChanged(nameof(ParsedWeight)); } }
    }

    public int ParsedQuantity
    {
        get => _ParsedQuantity;
        set { if (_ParsedQuantity != value) { _ParsedQuantity = value; OnPropertyChanged(nameof(ParsedQuantity)); PropertyChanged(nameof(ParsedQuantity)); } }
    }
    
    public string ModeDescription
    {
        get => _ModeDescription;
        set
        {
            if (string.Equals(_ModeDescription, value, StringComparison.Ordinal)) return;
            _ModeDescription = value;
            OnPropertyChanged(nameof(ModeDescription));
            PropertyChanged(nameof(ModeDescription));
        }
    }
    
    public string ContainersText
    {
        get => _ContainersText;
        set
        {
            if (string.Equals(_ContainersText, value, StringComparison.Ordinal)) return;
            _ContainersText = value;
            OnPropertyChanged(nameof(ContainersText));
            PropertyChanged(nameof(ContainersText));
        }
    }

    public string Weight
    {
        get => _Weight;
        set
        {
            if (string.Equals(_Weight, value, StringComparison.Ordinal)) return;
            _Weight = value;
            OnPropertyChanged(nameof(Weight));
            PropertyChanged(nameof(Weight));
        }
    }

    public string Quantity
    {
        get => _Quantity;
        set
        {
            if (string.Equals(_Quantity, value, StringComparison.Ordinal)) return;
            _Quantity = value;
            OnPropertyChanged(nameof(Quantity));
            PropertyChanged(nameof(Quantity));
        }
    }

    public string CloseBinPopLabel4
    {
        get => _CloseBinPopLabel4;
        set
        {
            if (string.Equals(_CloseBinPopLabel4, value, StringComparison.Ordinal)) return;
            _CloseBinPopLabel4 = value;
            OnPropertyChanged(nameof(CloseBinPopLabel4));
            PropertyChanged(nameof(CloseBinPopLabel4));
        }
    }

    public Enum.BinEditMode Mode
    {
        get => _Mode;
        set
        {
            if (_Mode == value) return;
            _Mode = value;
            OnPropertyChanged(nameof(Mode));
            PropertyChanged(nameof(Mode));
        }
    }

    public string ErrorMessage
    {
        get => _ErrorMessage;
        set
        {
            if (string.Equals(_ErrorMessage, value, StringComparison.Ordinal)) return;
            _ErrorMessage = value;
            OnPropertyChanged(nameof(ErrorMessage));
            PropertyChanged(nameof(ErrorMessage));
        }
    }

    public bool CancelPressed
    {
        get => _CancelPressed;
        set
        {
            if (_CancelPressed == value) return;
            _CancelPressed = value;
            OnPropertyChanged(nameof(CancelPressed));
            PropertyChanged(nameof(CancelPressed));
        }
    }

    public ShipperUnit EditBin
    {
        get => _EditBin;
        set
        {
            if (Equals(_EditBin, value)) return;
            _EditBin = value;
            OnPropertyChanged(nameof(EditBin));
            PropertyChanged(nameof(EditBin));
        }
    }

    public System.Windows.Input.ICommand CancelPressedCommand
    {
        get => _CancelPressedCommand;
        private set
        {
            if (Equals(_CancelPressedCommand, value)) return;
            _CancelPressedCommand = value;
            OnPropertyChanged(nameof(CancelPressedCommand));
        }
    }

    public System.Windows.Input.ICommand ClosePressedCommand
    {
        get => _ClosePressedCommand;
        private set
        {
            if (Equals(_ClosePressedCommand, value)) return;
            _ClosePressedCommand = value;
            OnPropertyChanged(nameof(ClosePressedCommand));
        }
    }

    // -------- Methods --------
    public void SetModeValues(ShipperUnit bin)
    {
        // The template is restored on every call, so a second call still finds the "<QTY>"
        // placeholder to replace.
        ContainersText ="<QTY> containers have been recorded in POS transactions whilst the bin was active.";
        // A full bin that has a quantity but no recorded transaction quantity takes Quantity as
        // its transaction quantity. For example, Quantity 40 with TransactionQuantity 0 becomes
        // 40, and the change is saved before the text is built.
        if (bin.State == (int)ShipperUnitState.Full && bin.TransactionQuantity == 0 && bin.Quantity != 0)
        {
            bin.TransactionQuantity = bin.Quantity;
            App.App.Database.UpdateShipperUnit(bin);
        }

        // Both sides are lower-cased, so the material match ignores case. ErrorMessage is only
        // assigned here; for other materials it keeps whatever value it already had.
        if (bin.MaterialTypeDescription.ToLower() == "Ineligible Containers".ToLower())
        {
            ErrorMessage =
                "Bins holding “ineligible containers” are not permitted to be included on a manifest, or sent to your Processor. ";
            ErrorMessage += "Enter your quantity and press “Close” to close this bin and remove it from your POS network.";
        }

        // With a TransactionQuantity of 12, the text becomes "12 containers have been recorded in
        // POS transactions whilst the bin was active."
        ContainersText = ContainersText.Replace("<QTY>",bin.TransactionQuantity.ToString());
        // For example, an AssetId of "B7" gives the title "Close Bin B7".
        ModeDescription = "Close Bin " + bin.AssetId;
    }
    
    /// <summary>
    /// Validates the entered quantity and closes the popup only for a nonzero whole number. Empty
    /// input gives "Quantity is required", "abc" gives "Quantity must be numeric", "0" gives
    /// "Quantity is required", and "-3" gives "Quantity cannot be negative".
    /// </summary>
    public void ClosePressed()
    {
        _ErrorMessage = string.Empty;
        // Resetting to zero first means a failed or empty entry never leaves an earlier parsed
        // value behind.
        ParsedQuantity = 0;
        
        if (!string.IsNullOrEmpty(Quantity))
        {
            // int.TryParse rejects decimals such as "2.5" as well as text, so both give the
            // numeric message.
            if (!int.TryParse(Quantity, out var qty))
            {
                ErrorMessage = "Quantity must be numeric";
                return;
            }
            else
                ParsedQuantity = qty;
        }

        // An empty Quantity skips parsing and leaves ParsedQuantity at 0, so it ends up here
        // rather than at the numeric check.
        if (ParsedQuantity == 0)
        {
            ErrorMessage = "Quantity is required";
            return;
        }

        if (ParsedQuantity < 0)
        {
            ErrorMessage = "Quantity cannot be negative";
            return;
        }

        // The popup closes only when every check passes, leaving ParsedQuantity as a positive
        // whole number for whoever reads it afterwards.
        ServiceLocator.PopupService.Close(null);
    }

    public void CancelPressedButton()
    {
        // Setting the backing field raises no change notification. Because the flag is set before
        // the popup closes, CancelPressed reads true once it is closed, which tells a cancel apart
        // from a successful close. ClosePressed never changes this flag.
        _CancelPressed = true;
        ServiceLocator.PopupService.Close(null);
    }

    private void SetUpCommands()
    {
        // Both commands always report that they can execute, so the buttons are never disabled;
        // all checking happens inside ClosePressed.
        CancelPressedCommand = new Command(() => { CancelPressedButton(); }, () => true);
        ClosePressedCommand = new Command(() => { ClosePressed(); }, () => true);
    }

    private void Page_Disappearing(object? sender, EventArgs e)
    {
        ServiceLocator.PopupService.Close(null);
    }
    private double _ParsedWeight;
    private int _ParsedQuantity;
    private System.Windows.Input.ICommand  _CancelPressedCommand;
    private System.Windows.Input.ICommand  _ClosePressedCommand;

    private void PropertyChanged(string propertyName)
    {
        OnPropertyChanged(propertyName);
    }
}
