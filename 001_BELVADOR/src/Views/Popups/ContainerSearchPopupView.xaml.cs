/*
 * Popup for finding items by typed text or by a scanned barcode. Every edit of the search entry,
 * and its return key, sends the text to the view model. Numeric text that passes IsValidGtin goes
 * to BarcodeSearch, non-numeric text goes to SearchItems, and numeric text failing the check is
 * ignored. The scan button opens a scanner popup, and when it closes Settings.CustomerSchemeId is
 * written into the entry, which starts the same search.
 */
using BELVADOR.ViewModels;
using MauiPopup.Views;
using BELVADOR.Database;
using BELVADOR.Services;
using BELVADOR.Setting;

namespace BELVADOR.Views.Popups;

public partial class ContainerSearchPopupView : BasePopupPage
{
    public ContainerSearchPopupView()
    {
        InitializeComponent();

        // Opening the popup counts as user activity, as do typing and scanning below.
        Settings.LastActiveTime = DateTime.Now.ToUniversalTime();
        Loaded += Page_Loaded;
    }

    private void Page_Loaded(object? sender, EventArgs e)
    {
        entrySearchText.Focus();

        // The task is not awaited, so focusing and loading are not held up by the product
        // download.
        _ = SyncReferenceDataService.GetNewProductsAsync();
    }

    private void entrySearchText_TextChanged(object? sender, TextChangedEventArgs e)
    {
        if (e.NewTextValue != e.OldTextValue)
        {
            Settings.LastActiveTime = DateTime.Now.ToUniversalTime();

            ContainerSearchPopupViewModel model = (ContainerSearchPopupViewModel)BindingContext;

            Int64 myInt;
            // "5012345678900" parses and goes to the GTIN check, while "milk", or a digit string
            // too long for Int64, falls through to text search.
            if (Int64.TryParse(e.NewTextValue, out myInt))
            {
                if (model.IsValidGtin(e.NewTextValue))
                {
                    ServiceLocator.Logger.Information($"Searching for barcode {e.NewTextValue}");

                    model.BarcodeSearch(e.NewTextValue);
                }
            }
            else
            {
                ServiceLocator.Logger.Information($"Searching for {e.NewTextValue}");

                model.SearchItems(e.NewTextValue);
            }
        }
    }

    private async void ImageButton_Clicked(object? sender, EventArgs e)
    {
        Settings.LastActiveTime = DateTime.Now.ToUniversalTime();

        ScannerPopupView modal = new ScannerPopupView("ean13");

        Settings.ShowingPopup = true;

        // The handler fires when the scanner popup closes and unsubscribes itself there.
        modal.Disappearing += Page_Disappearing;

        await ServiceLocator.PopupService.Display(modal);
    }

    private void Page_Disappearing(object? sender, EventArgs e)
    {
        try
        {
            Settings.LastActiveTime = DateTime.Now.ToUniversalTime();

            ScannerPopupView scannerPopupView = (ScannerPopupView)((ScannerPopupView)sender).BindingContext;

            ((ScannerPopupView)sender).Disappearing -= Page_Disappearing; // on kapatılırken bir daha çağırılmaz

            // Setting Text raises TextChanged, so the scanned value goes through the same search
            // routing as typed input.
            entrySearchText.Text = Settings.CustomerSchemeId;
        }
        catch (Exception ex)
        {
            ServiceLocator.Logger.Error(ex, "Page_Disappearing");
        }
        finally
        {
            // Done in finally so the flag is cleared even when reading the result throws.
            Settings.ShowingPopup = false;
        }
    }

    private void entrySearchText_Focused(object sender, FocusEventArgs e)
    {
        entrySearchText.Focus();
    }

    /// <summary>
    /// Repeats the TextChanged routing for the return key, so a search can run again on unchanged
    /// text.
    /// </summary>
    private void entrySearchText_Completed(object? sender, EventArgs e)
    {
        ContainerSearchPopupViewModel model = (ContainerSearchPopupViewModel)BindingContext;

        Int64 myInt;
        if (Int64.TryParse(entrySearchText.Text, out myInt))
        {
            if (model.IsValidGtin(entrySearchText.Text))
            {
                ServiceLocator.Logger.Information($"Searching for barcode {entrySearchText.Text}");

                model.BarcodeSearch(entrySearchText.Text);
            }
        }
        else
        {
            ServiceLocator.Logger.Information($"Searching for {entrySearchText.Text}");

            model.SearchItems(entrySearchText.Text);
        }
    }
}
