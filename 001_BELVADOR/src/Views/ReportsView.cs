/*
 * Code-behind for a reports view that pushes the chosen date range and grouping into
 * ReportsViewModel and totals cost, amount, profit and side-option amounts across menuCategories.
 * It swaps between the report contents and a backup search panel, whose list raises events handled
 * here. InitializeEvents and BindingCleanUp attach and detach the same four lvBackup handlers, so
 * they should be called in pairs.
 */
using System.Text;
using BELVADOR.Controls;
using BELVADOR.Enum;
using BELVADOR.Interfaces;
using BELVADOR.Services;
using BELVADOR.ViewModels;
using CommunityToolkit.Maui.Core.Extensions;
using CommunityToolkit.Maui.Views;

namespace BELVADOR.Views;

public partial class ReportsView : ContentView
{
    public ReportsView()
    {
        InitializeComponent();
    }

    void OnGroupByChanged(object sender, CheckedChangedEventArgs e)
    {
        // CheckedChanged fires for the button being unchecked as well, so only the newly checked
        // button with a string Value goes on; the others return early.
        var rd = e.Value ? sender as RadioButton : null;
        if (!(rd?.Value is string sortBy)) return;

        // The sbType control is shown only while grouping by the "Quantity" value.
        if (sortBy == "Quantity") sbType.IsVisible = true;
        else sbType.IsVisible = false;
        ((ReportsViewModel) BindingContext).SortBy = sortBy;
    }

    void OnViewPage(object sender, EventArgs e)
    {
        ((ReportsViewModel) BindingContext).StartDate = expdStartDate.Date;
        ((ReportsViewModel) BindingContext).EndDate = expdEndDate.Date;

        // With no categories a message grid replaces the category grid and no totals are computed.
        if (menuCategories.Count == 0)
        {
            grdMsg.IsVisible = true;
            grdCategory.IsVisible = false;
        }
        else
        {
            double totalCost = 0, totalAmountActual = 0, totalPrice = 0, totalQty = 0, totalAdditionalAmount= 0;

            foreach (var cat in menuCategories!)
            {
                // Each category adds to only one of the two headline totals, quantity or price,
                // chosen by its own sort setting.
                if (cat.SortItemsBy == "Quantity"!)
                {
                    foreach (var itm in cat.ItemList!) totalQty += Convert.ToInt64(itm.Quantity);
                    foreach (var itm in cat.ModifierList!) totalQty += Convert.ToInt64(itm.Quantity);
                }
                else
                {
                    foreach (var itm in cat.ItemList!) totalPrice += itm.TotalAmount;
                    foreach (var itm in cat.ModifierList!) totalPrice += itm.TotalAmount;
                }

                // Cost, actual amount and side-option price are summed over items and modifiers of
                // every category, whatever its sort setting.
                foreach (var itm in cat.ItemList!)
                {
                    totalCost += itm.TotalCost;
                    totalAmountActual += itm.TotalAmountActual;
                    totalAdditionalAmount += itm.PriceSideOption;
                }

                foreach (var itm in cat.ModifierList!)
                {
                    totalCost += itm.TotalCost;
                    totalAmountActual += itm.TotalAmountActual;
                    totalAdditionalAmount += itm.PriceSideOption;
                }
            }

            // Cost and additional amounts are passed negated; profit is amount minus cost, e.g.
            // cost 40 and amount 100 give a profit of 60.
            lblCost.Text = (-totalCost).FormatWithNegative(false, ModelCore.Constants.CurrencySymbol);
            lblAmount.Text = totalAmountActual.FormatWithNegative(false, ModelCore.Constants.CurrencySymbol);
            lblProfit.Text = (-totalCost + totalAmountActual).FormatWithNegative(false, ModelCore.Constants.CurrencySymbol);
            lblAdditional.Text = (-totalAdditionalAmount).FormatWithNegative(false, ModelCore.Constants.CurrencySymbol);

            // Name or category grouping shows price totals in the header; any other choice, such
            // as the group button, shows quantities.
            if (rdName.IsChecked || rdCategory.IsChecked)
            {
                
                lblTitleHeader.Text = "PRICE";
                lblTotHeader.Text = ((ReportsViewModel) BindingContext).SumOfPrice.FormatWithNegative(false, ModelCore.Constants.CurrencySymbol);

                lblTotal.Text = totalPrice.FormatWithNegative(false, ModelCore.Constants.CurrencySymbol);
            }
            else
            {
                lblTitleHeader.Text = "QTY";
                lblTotHeader.Text = ((ReportsViewModel) BindingContext).Quantity.ToString();
                lblTotal.Text = totalQty.ToString();
            }

            grdMsg.IsVisible = false;
            grdCategory.IsVisible = true;
        }
        
        ListContents.IsVisible = true;
        ListControls.IsVisible = false;
    }

    static void OnDateSelected(object sender, DateSelectedEventArgs e)
    {
    }

    void OnViewBackup(object sender, EventArgs e)
    {
        // The search range defaults from 1 January 2020 to now in the client time zone, and the
        // same date pickers are handed to the search control.
        expdStartDate.Date = new DateTime(2020, 1, 1);
        expdEndDate.Date = DateTime.Now.InClientTimeZone();
        
        var rwSearch = new RangeWithSearch("Database Backup", "", expdStartDate, expdEndDate,
            accessCode: ButtonId.BackupViewMgr, keyHandler: HasKeyHandlerAccess,
            entryKeyCallback:async () => await AdvancedSearchAsync(HasKeyHandlerAccess(ButtonId.BackupViewMgr)));

        ListContents.IsVisible = false;
        ListControls.IsVisible = true;
        ListControls.Content = rwSearch;
    }

    void OnResetView(object sender, EventArgs e)
    {
        rdName.IsChecked = true;
        rdCategory.IsChecked = false;
        rdGroup.IsChecked = false;
    }

    /// <summary>
    /// Calling this twice without BindingCleanUp between would attach each handler twice, so every
    /// event would be handled twice.
    /// </summary>
    public void InitializeEvents()
    {
        lvBackup.Success += OnBackupSuccess;
        lvBackup.Selected += OnBackupSelected;
        lvBackup.Focused += OnFocused;
        lvBackup.Error += OnError;
    }

    async Task AdvancedSearchAsync(bool hasAccess, object sender = null)
    {
        await lvBackup.LoadTableAsync();
    }

    void BindingCleanUp()
    {
        lvBackup.Success -= OnBackupSuccess;
        lvBackup.Selected -= OnBackupSelected;
        lvBackup.Focused -= OnFocused;
        lvBackup.Error -= OnError;
    }

    void OnBackupSuccess(object sender, EventArgs<string> e) => App.AlertSvc.ShowAlert("Database Backup", e.Value);

    void OnBackupSelected(object sender, EventArgs<FileInfo> e)
    {
        ((ReportsViewModel) BindingContext).SaveFileName = e.Value.Name;
        ((ReportsViewModel) BindingContext).SaveFilePath = e.Value.DirectoryName;
        ((ReportsViewModel) BindingContext).FileDate = e.Value.LastWriteTime;

        var sb = new StringBuilder();

        // The alert text has three lines: name, folder and last write time in general date format.
        _ = sb.Append($"File Name: {e.Value.Name}{Environment.NewLine}");
        
        _ = sb.Append($"File Path: {e.Value.DirectoryName}{Environment.NewLine}");
        _ = sb.Append($"Last Update: {e.Value.LastWriteTime:g}{Environment.NewLine}");

        App.AlertSvc.ShowAlert("File Information", sb.ToString());
    }

    /// <summary>
    /// The alert text puts the event's Value2 in front of the exception message.
    /// </summary>
    void OnError(object sender, EventArgs<Exception, int, string> e) => App.AlertSvc.ShowAlert("File Error", e.Value2 + ": " + e.Value1.Message);

    void OnFocused(object sender, KeyboardFocusEventArgs e)
    {
    }

    public void SetUpButtonAccess()
    {
        // The backup button gets its context and function only when a function is registered for
        // ButtonId.Backup; otherwise it is left unchanged.
        if (App.FuncButtons.TryGetValue(ButtonId.Backup, out var func))
        {
            btnBackup.Context = App.SettingsSvc;
            btnBackup.FunctionId = func;
        }
    }

    public void UpdateProductView()
    {
        // Restores the same defaults as OnViewBackup's dates and OnResetView's radio buttons, then
        // shows the report contents.
        expdStartDate.Date = new DateTime(2020, 1, 1);
        expdEndDate.Date = DateTime.Now.InClientTimeZone();

        rdName.IsChecked = true;
        rdCategory.IsChecked = false;
        rdGroup.IsChecked = false;

        ListContents.IsVisible = true;
        ListControls.IsVisible = false;
    }

    /// <summary>
    /// Access needs both the permission and an extra-large screen.
    /// </summary>
    static bool HasKeyHandlerAccess(ButtonId accessCode) => App.PermissionSvc.HasPermission(accessCode) && App.PermissionSvc.IsXLargeScreen;
}
