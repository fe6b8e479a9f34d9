/*
 * Seeds the view model with the search modes and initial text, runs the first search when built,
 * and hands a tapped customer row to the view model's selection.
 */
using BELVADOR.Enum;
using BELVADOR.Models.Sqlite;
using BELVADOR.Services;
using BELVADOR.Setting;
using BELVADOR.ViewModels;

namespace BELVADOR.Views.Popups
{
	public partial class MemberSelectionPopupView : MauiPopup.Views.BasePopupPage
    {
	    private MemberSearchMode mode;
	    private CounterMode counterBagDropMode;

	    public MemberSelectionPopupView(MemberSearchMode memberSearchMode, CounterMode CounterBagDropMode, string searchText = "")
	    {
		    InitializeComponent();
		    BELVADOR.Services.ServiceLocator.Logger.Information("*** Item selection constructor");
		    // The cast throws unless this view model is the binding context once
		    // InitializeComponent returns.
		    var vm = (MemberSelectionPopupViewModel)BindingContext;
		    entrySearchText.Text = searchText;
		    vm.MemberSearchMode = memberSearchMode;
		    vm.CounterBagDropMode = CounterBagDropMode;
			vm.SearchItems(searchText, memberSearchMode, CounterBagDropMode);
	    }
	    
		void TapGestureRecognizer_Tapped(object? sender, EventArgs e)
        {
	        // Every tap refreshes the stored activity time in UTC, even one that selects nothing.
	        Settings.LastActiveTime = DateTime.Now.ToUniversalTime();
            // Taps on rows not bound to a CustomerV513 select nothing.
            if (((View)sender).BindingContext is CustomerV513 item)
            {
	            ((MemberSelectionPopupViewModel)BindingContext).SelectItem(item);
            }
        }
    }
}
