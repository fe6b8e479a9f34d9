/*
 * Shows a popup bound to the given view model, and forwards each tapped item's Description to that
 * view model's TapCommand.
 */
using BELVADOR.ViewModels;
using MauiPopup.Views;

namespace BELVADOR.Views.Popups;

public partial class MultiSelectionListPopupView : BasePopupPage
{
    public MultiSelectionListPopupView(MultiSelectionListPopupViewModel viewModel)
    {
        InitializeComponent();

        // XAML bindings and the tap handler both use this same instance.
        BindingContext = ViewModel = viewModel;
    }

    public MultiSelectionListPopupViewModel ViewModel { get; }

    private void TapGestureRecognizer_OnTapped(object sender, TappedEventArgs e)
    {
        if (sender is not BindableObject label) return;
        // Taps on anything not bound to a MultiSelectionViewModel do nothing.
        if (label.BindingContext is not MultiSelectionViewModel item) return;

        ViewModel.TapCommand.Execute(item.Description);
    }
}
