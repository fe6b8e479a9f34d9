using BELVADOR.Enum;
using BELVADOR.Services;
using BELVADOR.Setting;
using BELVADOR.ViewModels;
using MauiPopup.Views;

namespace BELVADOR.Views.Popups;

/// <summary>
/// Kiosk mode: the customer's self-service bag-drop screen. A member enters their scheme ID and
/// the number of bags, and gets that many bag-drop labels printed (stored and uploaded by
/// BagDropLabelService). Leaving needs an operator's PIN and ends kiosk mode.
/// </summary>
public partial class LaunchKiosk : BasePopupPage
{
    public LaunchKiosk()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Checks the member as the counter does (length, starting character, the local customer
    /// table, then the server when online) and prints the labels.
    /// </summary>
    private async void btnPrint_Clicked(object sender, EventArgs e)
    {
        Settings.LastActiveTime = DateTime.Now.ToUniversalTime();
        try
        {
            var schemeId = (entrySchemeId.Text ?? string.Empty).Trim();
            if (!int.TryParse(entryNumberOfLabels.Text, out var numberOfLabels) || numberOfLabels < 1)
            {
                lblMessage.Text = "Please enter the number of labels";
                return;
            }
            if (schemeId.Length < Settings.MemberNumberSuffixLength || schemeId.Length > Settings.MemberNumberLength)
            {
                lblMessage.Text = "Customer cannot be found. Please check the number and try again";
                return;
            }
            if (!schemeId.StartsWith(Settings.MemberStartingChar))
                schemeId = Settings.MemberStartingChar + schemeId;

            btnPrint.IsEnabled = false;
            var customer = App.App.Database.GetCustomer(schemeId);
            if (customer == null && Connectivity.NetworkAccess == NetworkAccess.Internet && !Settings.SimulateOffline
                && await Task.Run(() => SyncReferenceDataService.CheckCustomer(schemeId)))
                customer = App.App.Database.GetCustomer(schemeId);
            if (customer == null)
            {
                lblMessage.Text = "Customer cannot be found. Please check the number and try again";
                return;
            }

            await Task.Run(() => BagDropLabelService.PrintBagDropLabel(numberOfLabels, customer.memberId, customer.name));
            lblMessage.Text = $"{numberOfLabels} label(s) printed for {customer.name}";
            entrySchemeId.Text = string.Empty;
            entryNumberOfLabels.Text = string.Empty;
        }
        catch (Exception ex)
        {
            ServiceLocator.Logger.Error(ex, "Kiosk label print failed");
            lblMessage.Text = "Labels could not be printed. Please ask the staff for help";
        }
        finally
        {
            btnPrint.IsEnabled = true;
        }
    }

    /// <summary>
    /// An operator's PIN ends kiosk mode and closes the kiosk; Close or a wrong PIN stays in it.
    /// </summary>
    private async void btnExit_Clicked(object sender, EventArgs e)
    {
        Settings.LastActiveTime = DateTime.Now.ToUniversalTime();
        var popup = new AuthenticationPopupView(AccessRequirement.Operator, AuthenticationMode.Kiosk);
        await ServiceLocator.PopupService.Display(popup);
        if (!((AuthenticationPopupViewModel)popup.BindingContext).Autheticated)
            return;
        Settings.InKioskMode = false;
        await ServiceLocator.PopupService.Close();
    }
}
