/*
 * Shows a yes/no popup by filling its bound view model with the image, heading, subheading and
 * button captions given to the constructor. The view model comes from BindingContext after
 * InitializeComponent, so the page markup must supply a YesNoPopupViewModel.
 */
using BELVADOR.ViewModels;
using MauiPopup.Views;
namespace BELVADOR.Views.Popups;

public partial class YesNoPopupView : BasePopupPage
{
    public YesNoPopupView(string image, string heading, string subheading, string yesButtonText, string noButtonText)
    {
        InitializeComponent();
        // Of the two overloads, only this one records the activity time, stored in UTC.
        Setting.Settings.LastActiveTime = DateTime.Now.ToUniversalTime();
        // The cast throws if BindingContext holds another type.
        var popupViewModel = (YesNoPopupViewModel)this.BindingContext;
        popupViewModel.Heading = heading;
        popupViewModel.SubHeading = subheading;
        popupViewModel.Image = image;
        popupViewModel.YesButtonText = yesButtonText;
        popupViewModel.NoButtonText = noButtonText;
    }

    /// <summary>
    /// Same setup plus two extra subheadings, without updating LastActiveTime.
    /// </summary>
    public YesNoPopupView(string image, string heading, string subheading, string yesButtonText, string noButtonText, string subheading1, string subheading2)
    {
        InitializeComponent();
        var popupViewModel = (YesNoPopupViewModel)this.BindingContext;
        popupViewModel.Heading = heading;
        popupViewModel.SubHeading = subheading;
        popupViewModel.Image = image;
        popupViewModel.SubHeading1 = subheading1;
        popupViewModel.SubHeading2 = subheading2;
        popupViewModel.YesButtonText = yesButtonText;
        popupViewModel.NoButtonText = noButtonText;
    }
}
