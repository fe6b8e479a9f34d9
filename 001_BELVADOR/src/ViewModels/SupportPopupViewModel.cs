using BELVADOR.Enum;
using BELVADOR.Services;
using BELVADOR.Setting;
using BELVADOR.Models.Sqlite;
using Microsoft.Maui.Graphics;


namespace BELVADOR.ViewModels;

/// <summary>
/// Backs the support popup. Opening it resets the last-active time, the same way the other popups
/// do.
/// </summary>
public class SupportPopupViewModel : BaseViewModel
{
    public SupportPopupViewModel()
    {
        try
        {
            Settings.LastActiveTime = DateTime.Now.ToUniversalTime();
            Title = nameof(SupportPopupViewModel);
        }
        catch (Exception ex)
        {
            ServiceLocator.Logger.Error(ex, "failed");
            throw;
        }
    }
    private void Page_Disappearing(object sender, EventArgs e)
    {
    }
    void PropertyChanged(string propertyName)
    {
        OnPropertyChanged(propertyName);
    }
}
