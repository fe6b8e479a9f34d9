/*
 * Code-behind for a postcode popup that fills in its view model's texts and keeps the postcode
 * entry and the no-postcode checkbox exclusive, passing each text change to the view model's
 * check.
 */
using BELVADOR.ViewModels;

namespace BELVADOR.Views.Popups;

using MauiPopup.Views;

public partial class PostcodePopupView : BasePopupPage
{
    /// <summary>
    /// Set only while the checkbox handler clears the entry, so that TextChanged does not uncheck
    /// the box again.
    /// </summary>
    private bool updatingPostcode;

    public PostcodePopupView(string heading, string subheading, string buttontext)
    {
        InitializeComponent();
        var vm = (PostcodePopupViewModel)BindingContext;
        vm.Heading = heading;
        vm.SubHeading = subheading;
        vm.ButtonText = buttontext;
    }

    private void PostcodeEntry_TextChanged(object sender, TextChangedEventArgs e)
    {
        var vm = (PostcodePopupViewModel)BindingContext;
        if (vm != null)
        {
            if (!updatingPostcode)
            {
                chkNoPostcode.IsChecked = false;
            }
            // This still runs while the entry is being cleared, so the view model also checks the
            // empty text.
            vm.CheckPostcode(PostcodeEntry.Text);
        }
    }

    private void chkNoPostcode_CheckedChanged(object sender, CheckedChangedEventArgs e)
    {
        var chk = (CheckBox)sender;
        if (chk.IsChecked == true)
        {
            updatingPostcode = true;
            PostcodeEntry.Text = string.Empty;
            updatingPostcode = false;
        }
    }
}
