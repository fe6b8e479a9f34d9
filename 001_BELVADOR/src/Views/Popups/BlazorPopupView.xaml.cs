/*
 * Builds a popup that passes the given string to the app's shared injector as its HTMLString.
 * Closing it stamps the current UTC time as the last activity, then asks the popup service to
 * close it.
 */
using BELVADOR.ViewModels;
using MauiPopup.Views;
using BELVADOR.Services;

namespace BELVADOR.Views.Popups;

public partial class BlazorPopupView : BasePopupPage
{
    public BlazorPopupView(string manifestString)
    {
        try
        {
            InitializeComponent();

            BELVADOR.App.App.myBlazorInjector.HTMLString = manifestString;
        }
        catch (Exception ex)
        {
            ServiceLocator.Logger.Error(ex, "BlazorPopupView(string manifestString)");
            // Rethrows after logging so the code creating the popup still sees the failure.
            throw;
        }
    }

    private void btnClose_Clicked(object sender, EventArgs e)
    {
        Setting.Settings.LastActiveTime = DateTime.Now.ToUniversalTime();
        ServiceLocator.PopupService.Close();
    }
}
