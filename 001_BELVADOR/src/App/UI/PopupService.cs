using MauiPopup;
using MauiPopup.Views;

namespace BELVADOR.App.UI;

public interface IPopupService
{
    Task<object> Display(BasePopupPage popup);
    Task<T> Display<T>(BasePopupPage popup);
    Task Close(object result = null);
}

/// <summary>
/// Shows popups over the current page and closes the one on top, on the UI thread.
/// </summary>
public class PopupService : IPopupService
{
    public Task<object> Display(BasePopupPage popup)
    {
        return MainThread.InvokeOnMainThreadAsync(() => PopupAction.DisplayPopup(popup));
    }

    public async Task<T> Display<T>(BasePopupPage popup)
    {
        return (T)await Display(popup);
    }

    public Task Close(object result = null)
    {
        return MainThread.InvokeOnMainThreadAsync(() => PopupAction.ClosePopup(result));
    }
}
