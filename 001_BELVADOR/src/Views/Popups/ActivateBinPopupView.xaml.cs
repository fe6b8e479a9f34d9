using MauiPopup.Views;

namespace BELVADOR.Views.Popups;

/// <summary>
/// Popup bound to its ActivateBinPopupViewModel (declared in the XAML); the bins screen reads the view model when the
/// popup disappears.
/// </summary>
public partial class ActivateBinPopupView : BasePopupPage
{
    public ActivateBinPopupView()
    {
        InitializeComponent();
    }
}
