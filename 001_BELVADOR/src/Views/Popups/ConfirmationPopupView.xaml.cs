/*
 * Shows a confirmation popup by filling its view model with the image, texts and optional close
 * action, then stamps the current UTC time as the last activity.
 */
using BELVADOR.ViewModels;
using MauiPopup.Views;

namespace BELVADOR.Views.Popups;

public partial class ConfirmationPopupView : BasePopupPage
{
    public ConfirmationPopupView(string image, string heading, string subheading = "", string buttontext = "OK", Action closePressedAction = null)
    {
        InitializeComponent();

        // This works only if InitializeComponent has set the binding context to a
        // ConfirmationPopupViewModel; otherwise the cast or the next line throws.
        ConfirmationPopupViewModel vm = (ConfirmationPopupViewModel)BindingContext;
        vm.Heading = heading;
        vm.SubHeading = subheading;
        vm.Image = image;
        vm.ButtonText = buttontext;
        vm.closePressedAction = closePressedAction;

        Setting.Settings.LastActiveTime = DateTime.Now.ToUniversalTime();
    }
}
