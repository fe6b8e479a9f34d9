/*
 * Backs a support popup whose e-mail button opens a new message to the address the button passes
 * as its command parameter. The message is composed through the MAUI Email API. Any failure, such
 * as no mail app being available, is logged with the address and is neither shown to the user nor
 * rethrown.
 */
using BELVADOR.Enum;
using BELVADOR.Services;
using BELVADOR.Setting;
using BELVADOR.Models.Sqlite;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.ApplicationModel.Communication;


namespace BELVADOR.ViewModels;

public class SupportPopupViewModel : BaseViewModel
{
    /// <summary>
    /// Opens an e-mail to the support address shown on the e-mail button.
    /// </summary>
    public System.Windows.Input.ICommand EmailPressedCommand { get; }

    public SupportPopupViewModel()
    {
        try
        {
            Settings.LastActiveTime = DateTime.Now.ToUniversalTime();
            Title = nameof(SupportPopupViewModel);
            // Command<string> passes the button's command parameter in as the address.
            EmailPressedCommand = new Command<string>(async address => await EmailPressedAsync(address));
        }
        catch (Exception ex)
        {
            ServiceLocator.Logger.Error(ex, "failed");
            throw;
        }
    }
    private async Task EmailPressedAsync(string address)
    {
        Settings.LastActiveTime = DateTime.Now.ToUniversalTime();
        try
        {
            // Only the recipient is filled in; the subject and body are left empty.
            await Email.Default.ComposeAsync(new EmailMessage { To = new List<string> { address } });
        }
        catch (Exception ex)
        {
            ServiceLocator.Logger.Error(ex, "E-mail to support " + address + " could not be opened");
        }
    }
    private void Page_Disappearing(object sender, EventArgs e)
    {
    }
    /// <summary>
    /// Forwards to OnPropertyChanged and adds nothing of its own.
    /// </summary>
    void PropertyChanged(string propertyName)
    {
        OnPropertyChanged(propertyName);
    }
}
