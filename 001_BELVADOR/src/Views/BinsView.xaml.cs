using ZXing;
using ZXing.Net.Maui.Controls;
using ZXing.QrCode;

namespace BELVADOR.Views;

public partial class BinsView : ContentView
{
    public BinsView()
    {
        InitializeComponent();
        // Set after InitializeComponent so the XAML-built bindings resolve against ViewModel.
        this.BindingContext = ViewModel;
    }
}
