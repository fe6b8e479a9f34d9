/*
 * Shows a support popup with contact details, and opens help pages from its buttons. The
 * constructor records activity, picks icon files using the image suffix from settings, and
 * replaces the phone and email text for some states. The tech support and FAQ handlers first check
 * for internet access, which is treated as missing when offline simulation is on. Without access
 * they show an error popup and stop; otherwise they open a web popup through the shared popup
 * service.
 */
using BELVADOR.Services;
using BELVADOR.Setting;
using BELVADOR.ViewModels;

namespace BELVADOR.Views.Popups;

public partial class SupportPopupView 
{
    public SupportPopupView()
    {
        Settings.LastActiveTime = DateTime.Now.ToUniversalTime();
        Title = "SupportPopupView";

        // The named controls only exist after this call, so the image and button assignments below
        // must come after it.
        InitializeComponent();

        // With a suffix of "_x", this becomes "phone_x.png"; an empty suffix gives "phone.png".
        imgPhone.Source = $"phone{Settings.ImageSuffix}.png";
        imgEmail.Source = $"email{Settings.ImageSuffix}.png";
        imgFaq.Source = $"faq{Settings.ImageSuffix}.png";
        imgTechSupport.Source = $"tech_support{Settings.ImageSuffix}.png";

        // The match is an exact, case-sensitive string comparison. Any other state keeps the text
        // defined in the XAML.
        switch (Settings.POSState)
        {
            case "Victoria":
                btnEmail.Text = "vic@state-operator.example";
                btnPhoneNumber.Text = "1300 555 010";
                break;
            case "Western Australia":
            case "Queensland":
                btnPhoneNumber.Text = "13 55 55";
                btnEmail.Text = "enquiries@recycling-scheme.example";
                break;
            default:
                break;
        }
    }

    private async void btnTechSupport_Clicked(object sender, EventArgs e)
    {
        // This check runs before the activity time is updated, so a blocked attempt is not
        // recorded as activity.
        if (Settings.SimulateOffline || Connectivity.NetworkAccess != NetworkAccess.Internet)
        {
            var errorPopup = new ConfirmationPopupView("", "Internet Connection Error", "An Internet connection is required to perform this action", "OK");
            await ServiceLocator.PopupService.Display(errorPopup);
            return;
        }

        Settings.LastActiveTime = DateTime.Now.ToUniversalTime();

        // Only Victoria gets a page address built from IndexLink; every other state opens the same
        // fixed page.
        string webPage = Settings.POSState == "Victoria" ? $"https://support.example/pos420/{Settings.IndexLink}" : "http://techsupport.recycling-scheme.example/";
        var popup = new WebPopupView(webPage, false);
        await ServiceLocator.PopupService.Display(popup);
    }

    private async void btnFAQ_Clicked(object sender, EventArgs e)
    {
        if (Settings.SimulateOffline || Connectivity.NetworkAccess != NetworkAccess.Internet)
        {
            var errorPopup = new ConfirmationPopupView("", "Internet Connection Error", "An Internet connection is required to perform this action", "OK");
            await ServiceLocator.PopupService.Display(errorPopup);
            return;
        }

        Settings.LastActiveTime = DateTime.Now.ToUniversalTime();

        var popup = new WebPopupView(Settings.FAQWebpage, false);
        await ServiceLocator.PopupService.Display(popup);
    }

    private async void btnClose_Clicked(object sender, EventArgs e)
    {
        Settings.LastActiveTime = DateTime.Now.ToUniversalTime();
        await ServiceLocator.PopupService.Close();
    }
}
