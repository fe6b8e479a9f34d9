using BELVADOR.Views.Popups;

namespace BELVADOR.Views;

/// <summary>
/// MainPage's Support panel: the support popup's content (technical support, FAQ, phone,
/// e-mail) with its view model, shown in the panel.
/// </summary>
public class SupportView : ContentView
{
    public SupportView()
    {
        var support = new SupportPopupView();
        var content = support.Content;
        support.Content = null;
        BindingContext = support.BindingContext;
        Content = content;
    }
}
