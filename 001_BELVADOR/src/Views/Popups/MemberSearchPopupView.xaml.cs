/*
 * Drives a popup for searching members or causes, with an on-screen keyboard and a text entry that
 * feed the same view model. The constructor fills the view model's search text and mode and runs a
 * first search. After that, keyboard changes, the entry's return key and the search button start
 * further searches. Tapping, selecting or pressing select on a result row passes that row's item
 * to the view model's SelectItem. In Causes mode searches go to GetCharities; in other modes they
 * go to SearchItems.
 */
namespace BELVADOR.Views.Popups;

using App.Controls;
using Enum;
using MauiPopup.Views;
using Setting;
using System.ComponentModel;
using ViewModels;

public partial class MemberSearchPopupView : BasePopupPage
{
    public Keyboard Keyboard;
    private bool buildingScreen = true;
    private MemberSearchMode memberSearchMode;

    /// <summary>
    /// The keyboard handler is attached before InputValue is set, so the initial search string
    /// flows through the same change handler as typed input. The view model's SearchText is then
    /// set directly as well.
    /// </summary>
    public MemberSearchPopupView(MemberSearchMode memberSearchMode , string searchString = "")
    {
        InitializeComponent();
        Settings.LastActiveTime = DateTime.Now.ToUniversalTime();

        Keyboard = new Keyboard(true, false);

        FrameKeyboardView.Content = Keyboard;
        Keyboard.PropertyChanged += Keyboard_PropertyChanged;

        Keyboard.InputValue = searchString;

        memberIdLabel.Text = Settings.MemberIdText;
        this.memberSearchMode = memberSearchMode;

        // The cast assumes the page's BindingContext is a MemberSearchPopupViewModel; any other
        // type throws InvalidCastException here and in every handler below.
        var vm = (MemberSearchPopupViewModel)BindingContext;
        vm.SearchText = searchString;
        vm.MemberSearchMode = memberSearchMode;

        if (memberSearchMode == MemberSearchMode.Causes)
        {
            labelHeading.Text = "Search for a cause";
            lblEnterMemberDetails.Text = "Enter cause details";

            if (vm.SearchText != string.Empty)
            {
                vm.GetCharities(searchString);
            }
        }
        else
        {
            vm.SearchText = searchString;

            if (vm.SearchText != string.Empty)
            {
                vm.SearchItems(searchString, memberSearchMode);
            }
            else
            {
                // With no starting text, the fixed literal "XXXXX" is sent to SearchItems instead
                // of an empty string.
                vm.SearchItems("XXXXX", memberSearchMode);
            }
        }
        
        buildingScreen = false;
        entrySearchText.Focus();
    }

    private void Keyboard_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        var vm = (MemberSearchPopupViewModel)BindingContext;

        // Only one branch runs per notification: Enter takes precedence over Clear, and Clear over
        // a text change.
        if (Keyboard.EnterPressed)
        {
            // Enter looks up causes in cause mode, otherwise it searches in Search mode.
            if (memberSearchMode == MemberSearchMode.Causes)
            {
                vm.GetCharities(vm.SearchText);
            }
            else
            {
                // The mode is always Search here, whatever mode the popup was opened with, unless
                // that mode is Causes.
                vm.SearchItems(vm.SearchText, MemberSearchMode.Search);
            }
        }
        else if (Keyboard.ClearPressed)
        {
            // Clearing resets the text and also empties and hides the result list.
            vm.SearchText = string.Empty;
            vm.ItemsVisible = false;
            vm.Items.Clear();
        }
        else if (Keyboard.InputValue != null && vm.SearchText != Keyboard.InputValue) /// need check if changed so we do not loop
        {
            vm.SearchText = Keyboard.InputValue;

            // Deleting the last character hides and empties the results the same way Clear does,
            // without running a search.
            if (vm.SearchText == string.Empty)
            {
                vm.ItemsVisible = false;
                vm.Items.Clear();
            }
        }
    }

    private  void Page_Disappearing(object sender, EventArgs e)
    {
        
    }

    protected override async void OnAppearing()
    {
        base.OnAppearing();
        entrySearchText.Focus();
    }

    private void Button_Clicked(object sender, EventArgs e)
    {
        var vm = (MemberSearchPopupViewModel)BindingContext;
        vm.SearchText  = entrySearchText.Text;
        vm.MemberSearchMode = memberSearchMode;

        // Unlike Enter and the return key, the button passes the popup's own mode to SearchItems
        // and never calls GetCharities.
        if (vm.SearchText != string.Empty)
        {
            vm.SearchItems(entrySearchText.Text, memberSearchMode);
        }
    }

    private void HideKeyboard_Clicked(object sender, EventArgs e)
    {
        if (HideKeyboard.Text == "Hide")
        {
            HideKeyboard.Text = "Show";
            // Both states split 55 star units between rows 3 and 4. Hiding gives row 3 all 55 and
            // collapses row 4; showing returns them to 20 and 35.
            gridMain.RowDefinitions[4].Height = 0;
            gridMain.RowDefinitions[3].Height = new GridLength(55, GridUnitType.Star);
        }
        else
        {
            HideKeyboard.Text = "Hide";
            gridMain.RowDefinitions[3].Height = new GridLength(20, GridUnitType.Star);
            gridMain.RowDefinitions[4].Height = new GridLength(35, GridUnitType.Star);
        }
    }

    private void entrySearchText_Focused(object sender, FocusEventArgs e)
    {
        
    }

    private void entrySearchText_Completed(object sender, EventArgs e)
    {
        // An empty entry does nothing on return. In Causes mode the entry text goes to
        // GetCharities; otherwise SearchItems is forced to Search mode.
        if (entrySearchText.Text != string.Empty)
        {
            var vm = (MemberSearchPopupViewModel)BindingContext;
            // The return key looks up causes in cause mode, otherwise it searches in Search mode.
            if (memberSearchMode == MemberSearchMode.Causes)
            {
                vm.GetCharities(entrySearchText.Text);
            }
            else
            {
                vm.SearchItems(entrySearchText.Text, MemberSearchMode.Search);
            }
        }
    }

    private void listView_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        Services.ServiceLocator.Logger.Information("listView_SelectionChanged");

        // The last-active time is refreshed in UTC on construction, on selection changes and on
        // taps.
        Settings.LastActiveTime = DateTime.Now.ToUniversalTime();
        var cv = (sender as CollectionView);
        // A cleared selection, or an item that isn't a CustomerV513, gives null and is ignored.
        var item = cv.SelectedItem as Models.Sqlite.CustomerV513;

        if (item != null)
        {
            Services.ServiceLocator.Logger.Information("listView_SelectionChanged selected item = " + item.memberId);

            var vm = (MemberSearchPopupViewModel)BindingContext;
            vm.SelectItem(item);
        }
    }

    private async void Select_Clicked(object sender, EventArgs e)
    {
        Services.ServiceLocator.Logger.Information("select member - start");
        var button = sender as Microsoft.Maui.Controls.Button;
        Services.ServiceLocator.Logger.Information("select member - cast button");
        // Each select button's BindingContext is the result row it sits in, so that row's item is
        // what gets selected.
        var item = button.BindingContext as Models.Sqlite.CustomerV513;
        var vm = (MemberSearchPopupViewModel) BindingContext;
        Services.ServiceLocator.Logger.Information("select member - select member");
        vm.SelectItem(item);
    }

    private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
    {
        Services.ServiceLocator.Logger.Information("TapGestureRecognizer_Tapped");
        Settings.LastActiveTime = DateTime.Now.ToUniversalTime();

        // Convert sender and get the binded context.
        var item = ((VisualElement)sender).BindingContext as Models.Sqlite.CustomerV513;
        // A tap on an element whose BindingContext isn't a CustomerV513 is logged and ignored.
        if (item == null)
        {
            Services.ServiceLocator.Logger.Information("TapGestureRecognizer_Tapped null");
            return;
        }

        Services.ServiceLocator.Logger.Information("TapGestureRecognizer_Tapped selected item = " + item.memberId); 
        var vm = (MemberSearchPopupViewModel)BindingContext;
        vm.SelectItem(item);
    }
}
