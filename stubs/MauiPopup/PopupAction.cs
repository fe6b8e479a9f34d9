// Stands in for MauiPopup (MauiPopup.PopupAction): shows and closes popups.
// Showing a popup pushes it as a modal page on the current window's navigation and waits until
// ClosePopup pops it; ClosePopup's argument is the awaited result.
using MauiPopup.Views;
using Microsoft.Maui.Controls;

namespace MauiPopup;

/// <summary>Shows a popup and closes the one on top.</summary>
public static class PopupAction
{
    /// <summary>Pushes the popup modally on the current window and returns when it is closed, with the result given to ClosePopup.</summary>
    public static async Task<object> DisplayPopup(BasePopupPage popup)
    {
        var result = new TaskCompletionSource<object>(TaskCreationOptions.RunContinuationsAsynchronously);
        popup.Result = result;
        await Navigation().PushModalAsync(popup, false);
        return await result.Task;
    }

    /// <summary>Pops the popup on top of the current window and completes its DisplayPopup with the result.</summary>
    public static async Task ClosePopup(object result = null)
    {
        // A platform closes the popup after the caller's own work has run, not inside the call.
        await Task.Yield();
        var navigation = Navigation();
        if (navigation.ModalStack.LastOrDefault() is not BasePopupPage popup)
            return;
        await navigation.PopModalAsync(false);
        popup.RaiseDisappearing();
        popup.Result?.TrySetResult(result);
    }

    static INavigation Navigation()
    {
        var page = Application.Current?.Windows.FirstOrDefault(w => w.Page != null)?.Page
            ?? throw new InvalidOperationException("No app window with a page to show the popup on.");
        return page.Navigation;
    }
}
