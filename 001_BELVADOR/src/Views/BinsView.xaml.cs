/*
 * Code-behind for a bins screen that binds the view to a BinsViewModel and turns button clicks
 * into view model calls. Each click handler acts on the selected bin of one list: ready, active,
 * full or closed. A handler does nothing when its list has no selection or the selection is not a
 * ShipperUnit. Starting a drag records the dragged bin in the view model.
 */
using ZXing;
using ZXing.Net.Maui.Controls;
using ZXing.QrCode;
using BELVADOR.Models.Sqlite;
using BELVADOR.ViewModels;

namespace BELVADOR.Views;

public partial class BinsView : ContentView
{
    /// <summary>
    /// The bins screen's view model; built with the view.
    /// </summary>
    public BinsViewModel ViewModel { get; } = new BinsViewModel();

    public BinsView()
    {
        InitializeComponent();
        // Set after InitializeComponent, so the XAML's bindings resolve against ViewModel.
        this.BindingContext = ViewModel;
    }

    /// <summary>
    /// A bin dragged from a list becomes the view model's SelectedBin, which the drop commands act on.
    /// </summary>
    void Bin_DragStarting(object sender, DragStartingEventArgs e)
    {
        // If the dragged element's context is not a ShipperUnit, the as-cast yields null and
        // clears SelectedBin.
        ViewModel.SelectedBin = ((BindableObject)sender).BindingContext as ShipperUnit;
    }

    async void Activate_Clicked(object sender, EventArgs e)
    {
        // Ready bins can be activated, edited or deleted.
        if (listReady.SelectedItem is ShipperUnit bin)
            await ViewModel.ActivateAsync(bin);
    }

    void EditReady_Clicked(object sender, EventArgs e)
    {
        if (listReady.SelectedItem is ShipperUnit bin)
            ViewModel.Edit(bin);
    }

    async void Delete_Clicked(object sender, EventArgs e)
    {
        if (listReady.SelectedItem is ShipperUnit bin)
            await ViewModel.Delete(bin);
    }

    async void Replace_Clicked(object sender, EventArgs e)
    {
        // Active bins can be replaced or edited.
        if (listActive.SelectedItem is ShipperUnit bin)
            await ViewModel.ReplaceAsync(bin);
    }

    void EditActive_Clicked(object sender, EventArgs e)
    {
        if (listActive.SelectedItem is ShipperUnit bin)
            ViewModel.Edit(bin);
    }

    async void Close_Clicked(object sender, EventArgs e)
    {
        // Full bins can be closed or edited.
        if (listFull.SelectedItem is ShipperUnit bin)
            await ViewModel.CloseAsync(bin);
    }

    void EditFull_Clicked(object sender, EventArgs e)
    {
        if (listFull.SelectedItem is ShipperUnit bin)
            ViewModel.Edit(bin);
    }

    void EditClosed_Clicked(object sender, EventArgs e)
    {
        // Closed bins use EditClosed rather than Edit.
        if (listClosed.SelectedItem is ShipperUnit bin)
            ViewModel.EditClosed(bin);
    }
}
