/*
 * Code-behind for a XAML content view; it only builds its layout.
 */
using BELVADOR.CloudConfig;
using BELVADOR.ViewModel.BlazorViewModels;

namespace BELVADOR.Views;

public partial class BinsView : ContentView
{
    public BinsView()
    {
        // Creates the controls declared in the paired XAML markup.
        InitializeComponent();
    }
}
