using MauiPopup;
using MauiPopup.Views;

namespace BELVADOR.App.Util;

public static class PopupService
{
    public static async Task ShowIndicatorAsync(string message)
    {
      
    }

    public static async Task DismissIndicatorAsync()
    {
      
    }
}
