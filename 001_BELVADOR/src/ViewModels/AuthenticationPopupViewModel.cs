using System.Windows.Input;
using BELVADOR.App.UI.Services;
using BELVADOR.Enum;
using BELVADOR.Services;
using BELVADOR.Setting;

namespace BELVADOR.ViewModels;

/// <summary>
/// PIN entry: a four-digit PIN of an active employee with the access required signs that employee
/// in as the operator.
/// </summary>
public class AuthenticationPopupViewModel : BaseViewModel
{
    private string _pin;
    private string _errorMessage;

    private AccessRequirement _accessRequirement;

    public AccessRequirement AccessRequirement
    {
        get => _accessRequirement;
        set { _accessRequirement = value; OnPropertyChanged(nameof(UserText)); }
    }
    public bool Autheticated { get; private set; }
    public bool CloseVisible { get; private set; }
    public string UserText => AccessRequirement == AccessRequirement.Administrator ? "Administrator PIN required" : "Enter your PIN";
    public bool ErrorMessageVisible => !string.IsNullOrEmpty(ErrorMessage);
    public ICommand ClosePressedCommand { get; }

    public string Pin
    {
        get => _pin;
        set { _pin = value; OnPropertyChanged(); }
    }

    public string ErrorMessage
    {
        get => _errorMessage;
        set { _errorMessage = value; OnPropertyChanged(); OnPropertyChanged(nameof(ErrorMessageVisible)); }
    }

    public AuthenticationPopupViewModel()
    {
        ClosePressedCommand = new Command(async () => await ServiceLocator.PopupService.Close());
    }

    /// <summary>
    /// Close is offered unless an administrator must sign in for the upgrade.
    /// </summary>
    public void SetCloseButton(AccessRequirement accessRequirement, AuthenticationMode mode)
    {
        CloseVisible = !(accessRequirement == AccessRequirement.Administrator && mode == AuthenticationMode.Upgrade);
        OnPropertyChanged(nameof(CloseVisible));
    }

    public async void CheckPin()
    {
        if (SignIn(Pin, AccessRequirement))
        {
            Autheticated = true;
            ErrorMessage = "";
            MessagingService.Instance.Send(nameof(AuthenticationPopupViewModel), "UserChanged", Settings.CurrentEmployeeName);
            await ServiceLocator.PopupService.Close();
        }
        else
        {
            Pin = "";
            ErrorMessage = "Invalid PIN";
        }
    }

    /// <summary>
    /// Looks the PIN up in the Employee table; an active employee whose access meets the
    /// requirement (an administrator's for Administrator, any for the rest) becomes the current
    /// employee.
    /// </summary>
    public static bool SignIn(string pin, AccessRequirement accessRequirement)
    {
        if (string.IsNullOrEmpty(pin) || !long.TryParse(pin, out var pinNumber))
            return false;
        var employee = App.App.Database.GetEmployeesByPIN(pinNumber)
            .FirstOrDefault(e => e.active && (accessRequirement != AccessRequirement.Administrator || e.access == "Administrator"));
        if (employee == null)
        {
            ServiceLocator.Logger.Information("PIN refused");
            return false;
        }
        Settings.CurrentEmployeeId = employee.id;
        Settings.CurrentEmployeeName = employee.userName;
        Settings.CurrentEmployeeAccess = employee.access;
        Settings.LastLoginTime = DateTime.Now;
        Settings.LastActiveTime = DateTime.Now.ToUniversalTime();
        ServiceLocator.Logger.Information("Signed in {Employee}", employee.userName);
        return true;
    }
}
