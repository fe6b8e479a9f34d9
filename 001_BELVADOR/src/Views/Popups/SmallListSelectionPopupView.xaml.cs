/*
 * Code-behind for a popup that shows a heading and a list of selectable text rows. Each
 * constructor turns one kind of record into display text plus an identifier and passes them to the
 * SmallListSelectionPopupViewModel held in BindingContext. The list-selection and tap handlers
 * both hand the chosen SmallSelectionListItem to the view model's SelectItem and refresh
 * Settings.LastActiveTime. Every constructor relies on InitializeComponent having created that
 * view model first.
 */
using System.Globalization;
using BELVADOR.Models.Sqlite;
using BELVADOR.Models.UIModels;
using BELVADOR.Services;
using BELVADOR.Setting;
using BELVADOR.ViewModels;
using MauiPopup.Views;

namespace BELVADOR.Views.Popups;

public partial class SmallListSelectionPopupView : BasePopupPage
{
    public SmallListSelectionPopupView()
    {
        InitializeComponent();
        
        ServiceLocator.Logger.Information($"*** Item selection constructor");
    }

    public SmallListSelectionPopupView(List<CustomerV513> items, string screenheading)
    {
        InitializeComponent();
        
        // The cast throws InvalidCastException if the XAML sets any other BindingContext type.
        var vm = (SmallListSelectionPopupViewModel)BindingContext;
        vm.ScreenHeading = screenheading;
            
        foreach (var item in items)
        {
            // For example, memberId 42, name "Ann" and postcode "AB1" show as "42 - Ann (AB1)",
            // with 42 as the identifier.
            vm.PopulateListItem($@"{item.memberId} - {item.name} ({item.postcode})", item.memberId);
        }
    }
    
    public SmallListSelectionPopupView(List<ServiceAgreement> items, string screenheading)
    {
        InitializeComponent();
        
        var vm = (SmallListSelectionPopupViewModel)BindingContext;
        vm.ScreenHeading = screenheading;
            
        foreach (var item in items)
        {
            // Only CRPO participants get the fee segment. Formatting with en-US keeps the currency
            // style fixed whatever the device culture is, so feeRate 12.5 and feeType "PER_BAG"
            // give "$12.50 (per bag) - ". The expiry date uses the device's long date format.
            vm.PopulateListItem($@"{item.agreementNumber} - {(item.participantType == "CRPO" ? $"{String.Format(new CultureInfo("en-US"), "{0:C}", item.feeRate)} ({item.feeType.ToLower().Replace("_", " ")}) - " : "" )}{item.participantName} - exp. {item.effectiveDateEnd.ToLongDateString()}",
                item.agreementNumber);
        }
    }
    
    public SmallListSelectionPopupView(List<string> items, string screenheading)
    {
        InitializeComponent();
        
        var vm = (SmallListSelectionPopupViewModel)BindingContext;
        vm.ScreenHeading = screenheading;

        // Plain strings are passed to the view model as a whole list rather than row by row.
        vm.PopulateList(items);
    }
    
    public SmallListSelectionPopupView(List<BinType> items, string screenheading = "Select bin type")
    {
        InitializeComponent();

        var vm = (SmallListSelectionPopupViewModel)BindingContext;
        vm.ScreenHeading = screenheading;
            
        foreach (var item in items)
        {
            // Bin types, material types and bag issues pass an empty identifier, so only their
            // names tell the rows apart.
            vm.PopulateListItem(item.Name, "");
        }
    }
    
    public SmallListSelectionPopupView(List<MaterialType> items, string screenheading = "Select material type")
    {
        InitializeComponent();

        var vm = (SmallListSelectionPopupViewModel)BindingContext;
        vm.ScreenHeading = screenheading;
            
        foreach (var item in items)
        {
            vm.PopulateListItem(item.name, "");
        }
    }
    
    public SmallListSelectionPopupView(List<BagDropIssue> items, string screenheading = "Select bag issue")
    {
        InitializeComponent();

        var vm = (SmallListSelectionPopupViewModel)BindingContext;
        vm.ScreenHeading = screenheading;
            
        foreach (var item in items)
        {
            vm.PopulateListItem(item.Name, "");
        }
    }
    
    public SmallListSelectionPopupView(List<ContainerReturnPoint62> items, string screenheading = "Select container return point")
    {
        InitializeComponent();

        var vm = (SmallListSelectionPopupViewModel)BindingContext;
        vm.ScreenHeading = screenheading;
            
        foreach (var item in items)
        {
            // A return point whose display name throws is logged and left out, so the remaining
            // points are still listed.
            try
            {
                vm.PopulateListItem(item.GetDisplayName(), item.id);
            }
            catch (Exception e)
            {
                ServiceLocator.Logger.Error(e, "SmallListSelectionPopupView");
            }
        }
    }
    
    private void listView_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        try
        {
            ServiceLocator.Logger.Information($"*** Item selected");
            // Stored in UTC.
            Settings.LastActiveTime = DateTime.Now.ToUniversalTime();
            // When the selection is cleared, SelectedItem is null and that null is passed on to
            // SelectItem.
            var selectedItem = (sender as CollectionView).SelectedItem;
            
            var vm = (SmallListSelectionPopupViewModel)BindingContext;
            vm.SelectItem((SmallSelectionListItem)selectedItem);
        }
        catch (Exception ex)
        {
            ServiceLocator.Logger.Error(ex, "listView_ItemTapped");
            // The exception is rethrown after logging, so it still reaches the caller.
            throw;
        }
    }

    private void TapGestureRecognizer_Tapped(object? sender, EventArgs e)
    {
        Settings.LastActiveTime = DateTime.Now.ToUniversalTime();
        // The tapped element's BindingContext must be a non-null row item; otherwise the tap is
        // ignored.
        if (((VisualElement?)sender).BindingContext is not SmallSelectionListItem { } item)
        {
            return;
        }

        var vm = (SmallListSelectionPopupViewModel)BindingContext;
        vm.SelectItem(item);
    }
}
