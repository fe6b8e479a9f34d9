using BELVADOR.Services;

namespace BELVADOR.ViewModels;

/// <summary>
/// Backs the web view popup: the page it shows and its Close.
/// </summary>
public class WebViewPopupViewModel : BaseViewModel
{
    private string _webPage;

    /// <summary>
    /// Address of the page the web view shows.
    /// </summary>
    public string WebPage
    {
        get => _webPage;
        set { _webPage = value; OnPropertyChanged(); }
    }

    public WebViewPopupViewModel()
    {
        Title = nameof(WebViewPopupViewModel);
    }

    public async void ClosePressed()
    {
        await ServiceLocator.PopupService.Close();
    }
}
