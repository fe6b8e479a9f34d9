/*
 * Holds the values bound by the re-enrolment sign-on popup and closes it on Cancel. Each setter
 * raises its change notice only when the value really changes, and the web view's address is read
 * from the settings once, when the view model is built.
 */
using System.Windows.Input;
using BELVADOR.Services;
using BELVADOR.Setting;

namespace BELVADOR.ViewModels;

/// <summary>
/// Re-enrolment sign-on popup: the e-mail and password entered, the error shown under them, the page the web view
/// shows, and Cancel.
/// </summary>
public class LoginUserPopupViewModel : BaseViewModel
{
    private string _UserName;
    public string UserName
    {
        get => _UserName;
        set
        {
            if (_UserName == value)
                return;
            _UserName = value;
            OnPropertyChanged();
        }
    }

    private string _Password;
    public string Password
    {
        get => _Password;
        set
        {
            if (_Password == value)
                return;
            _Password = value;
            OnPropertyChanged();
        }
    }

    private string _PasswordError;
    public string PasswordError
    {
        get => _PasswordError;
        set
        {
            if (_PasswordError == value)
                return;
            _PasswordError = value;
            OnPropertyChanged();
        }
    }

    private string _Url;
    public string Url
    {
        get => _Url;
        set
        {
            if (_Url == value)
                return;
            _Url = value;
            OnPropertyChanged();
        }
    }

    public ICommand ClosePressedCommand { get; }

    public LoginUserPopupViewModel()
    {
        // The address is read only here, so a registration URL changed in the settings afterwards
        // is not picked up by an open popup.
        Url = Settings.DeviceRegistrationURL;
        ClosePressedCommand = new Command(() =>
        {
            // The activity time is stamped in UTC before the popup closes, and the popup closes
            // with a null result.
            Settings.LastActiveTime = DateTime.Now.ToUniversalTime();
            ServiceLocator.PopupService.Close(null);
        });
    }
}
