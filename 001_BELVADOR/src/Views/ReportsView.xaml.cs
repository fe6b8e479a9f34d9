/*
 * Code-behind for a reports screen that forwards user actions to the ReportsViewModel set as its
 * BindingContext. Most handlers first stamp Settings.LastActiveTime with the current UTC time,
 * then pass the tapped or selected row, or a search request, to that view model. It also exposes a
 * Title that raises change notifications, and a helper that turns a dotted version string into an
 * integer.
 */
using BELVADOR.Database;
using BELVADOR.Enum;
using BELVADOR.Models.UIModels;
using BELVADOR.Services;
using BELVADOR.Setting;
using BELVADOR.ViewModels;

namespace BELVADOR.Views;

public partial class ReportsView : ContentView
{
    string currentCell1 = string.Empty;
    string title;

    /// <summary>
    /// Errors are logged and rethrown, so a failed construction still reaches the caller.
    /// </summary>
    public ReportsView()
    {
        try
        {
            Settings.LastActiveTime = System.DateTime.Now.ToUniversalTime();
            Title = "ReportsView";
            InitializeComponent();
        }
        catch (Exception ex)
        {
            ServiceLocator.Logger.Error(ex, "ReportsView constructor");
            throw;
        }
    }

    public string Title
    {
        get => title;
        private set
        {
            // Ordinal comparison means assigning the same text raises no PropertyChanged.
            if (string.Equals(title, value, StringComparison.Ordinal)) return;
            title = value;
            OnPropertyChanged(nameof(Title));
        }
    }

    /// <summary>
    /// Weights the three parts as 1000, 100 and 1, so "2.3.4" gives 2000 + 300 + 4 = 2304. A string
    /// without exactly three parts returns 0, and a non-numeric part throws inside the try, which
    /// is logged and also returns 0.
    /// </summary>
    public int VersionValue(string VersionString)
    {
        try
        {
            string[] VersionArray = VersionString.Split('.');
            if (VersionArray.Length == 3)
            {
                return (Convert.ToInt32(VersionArray[0]) * 1000) + (Convert.ToInt32(VersionArray[1]) * 100) + Convert.ToInt32(VersionArray[2]);
            }
            return 0;
        }
        catch (Exception ex)
        {
            ServiceLocator.Logger.Error(ex, "VersionValue method failed");
            return 0;
        }
    }

    void scheme_Textchanged(System.Object sender, Microsoft.Maui.Controls.TextChangedEventArgs e)
    {
        Settings.LastActiveTime = System.DateTime.Now.ToUniversalTime();
        var obj = (ReportsViewModel)BindingContext;
        // This guards against a null BindingContext.
        if (obj != null)
        {
            obj.SearchTransactions(false);
        }
    }
    void Transaction_TextChanged(System.Object sender, Microsoft.Maui.Controls.TextChangedEventArgs e)
    {
        Settings.LastActiveTime = System.DateTime.Now.ToUniversalTime();
        var obj = (ReportsViewModel)BindingContext;
        if (obj != null)
        {
            obj.SearchTransactions(false);
        }
    }

    /// <summary>
    /// Reads the list's SelectedItem rather than the tapped item in the event args.
    /// </summary>
    void transactionlistview_ItemTapped(System.Object sender, Microsoft.Maui.Controls.ItemTappedEventArgs e)
    {
        Settings.LastActiveTime = System.DateTime.Now.ToUniversalTime();
        var listView = sender as ListView;
        var item = (listView.SelectedItem as DailyTransactionDetails);
        ((ReportsViewModel)this.BindingContext).SelectTransaction(item);
    }
    void Reprint_Clicked(System.Object sender, System.EventArgs e)
    {
        Settings.LastActiveTime = System.DateTime.Now.ToUniversalTime();
        var btn = sender as Button;
        // Inside a row template, the button's BindingContext is that row's
        // DailyTransactionDetails.
        var context = btn.BindingContext as DailyTransactionDetails;

        ((ReportsViewModel)this.BindingContext).Reprint(context);
    }
    void SchemeID1_Completed(System.Object sender, System.EventArgs e)
    {
        ((ReportsViewModel)BindingContext).SearchTransactions(false);
    }

    void dayListView_ItemSelected(System.Object sender, Microsoft.Maui.Controls.SelectionChangedEventArgs e)
    {
        Settings.LastActiveTime = System.DateTime.Now.ToUniversalTime();
        var collectionData = sender as CollectionView;
        var daydetails = collectionData.SelectedItem as DailyReconciliationSummaryView;
        var viewmodel = (ReportsViewModel)this.BindingContext;
        // Selects the day first, then records it as the remembered report day.
        viewmodel.SelectDay(daydetails);
        viewmodel.RememberReportDay(daydetails);
    }

    private void HideQuantity_Clicked(object sender, EventArgs e)
    {
    }

    private void HideValue_Clicked(object sender, EventArgs e)
    {
    }
}
