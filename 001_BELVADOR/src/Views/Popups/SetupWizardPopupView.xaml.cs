using MauiPopup.Views;

namespace BELVADOR.Views.Popups;

/// <summary>
/// The POS setup wizard, one step at a time (SetupWizardViewModel).
/// </summary>
public partial class SetupWizardPopupView : BasePopupPage
{
    public SetupWizardPopupView()
    {
        Setting.Settings.LastActiveTime = DateTime.Now.ToUniversalTime();
        InitializeComponent();
    }
}
