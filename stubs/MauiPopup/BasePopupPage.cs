// Stands in for MauiPopup (MauiPopup.Views.BasePopupPage): the page every popup of the app derives from.
// Written from the app's callers: the popups' XAML sets IsCloseOnBackgroundClick, HorizontalOptions,
// VerticalOptions and Margin on it; PopupAction shows it as a modal page and awaits its result.
using Microsoft.Maui;
using Microsoft.Maui.Controls;

namespace MauiPopup.Views;

/// <summary>A popup: a content page shown modally whose caller awaits a result.</summary>
public class BasePopupPage : ContentPage
{
    public static readonly BindableProperty HorizontalOptionsProperty =
        BindableProperty.Create(nameof(HorizontalOptions), typeof(LayoutOptions), typeof(BasePopupPage), LayoutOptions.Fill);

    public static readonly BindableProperty VerticalOptionsProperty =
        BindableProperty.Create(nameof(VerticalOptions), typeof(LayoutOptions), typeof(BasePopupPage), LayoutOptions.Fill);

    public static readonly BindableProperty MarginProperty =
        BindableProperty.Create(nameof(Margin), typeof(Thickness), typeof(BasePopupPage), default(Thickness));

    /// <summary>Whether a tap outside the popup closes it.</summary>
    public bool IsCloseOnBackgroundClick { get; set; }

    public LayoutOptions HorizontalOptions
    {
        get => (LayoutOptions)GetValue(HorizontalOptionsProperty);
        set => SetValue(HorizontalOptionsProperty, value);
    }

    public LayoutOptions VerticalOptions
    {
        get => (LayoutOptions)GetValue(VerticalOptionsProperty);
        set => SetValue(VerticalOptionsProperty, value);
    }

    public Thickness Margin
    {
        get => (Thickness)GetValue(MarginProperty);
        set => SetValue(MarginProperty, value);
    }

    /// <summary>Raised when the popup is closed (an overlay: another popup over it does not make it disappear).</summary>
    public new event EventHandler Disappearing;

    internal void RaiseDisappearing() => Disappearing?.Invoke(this, EventArgs.Empty);

    /// <summary>Completed with the popup's result when PopupAction.ClosePopup closes it.</summary>
    internal TaskCompletionSource<object> Result { get; set; }
}
