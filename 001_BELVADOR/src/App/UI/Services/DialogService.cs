using BELVADOR.Services;

namespace BELVADOR.App.UI.Services;

public interface IDialogService
{
    void DisplayError(Exception exception);
}

/// <summary>
/// Shows an unexpected error to the user on the page on top.
/// </summary>
public class DialogService : IDialogService
{
    public void DisplayError(Exception exception)
    {
        MainThread.BeginInvokeOnMainThread(async () =>
            await ServiceLocator.PopupService.Display(new BELVADOR.Views.Popups.ConfirmationPopupView("", "Error", exception?.Message, "OK")));
    }
}
