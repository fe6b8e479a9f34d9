using System.Windows.Input;
using BELVADOR.Services;

namespace BELVADOR.ViewModels;

/// <summary>
/// A question with two answers; NoPressed tells the caller which one closed the popup.
/// </summary>
public class YesNoPopupViewModel : BaseViewModel
{
    public string Heading { get; set; }
    public string SubHeading { get; set; }
    public string SubHeading1 { get; set; }
    public string SubHeading2 { get; set; }
    public string Image { get; set; }
    public string YesButtonText { get; set; }
    public string NoButtonText { get; set; }
    public bool NoPressed { get; private set; }

    public ICommand YesCommandPressed { get; }
    public ICommand NoCommandPressed { get; }

    public YesNoPopupViewModel()
    {
        YesCommandPressed = new Command(async () => { NoPressed = false; await ServiceLocator.PopupService.Close(); });
        NoCommandPressed = new Command(async () => { NoPressed = true; await ServiceLocator.PopupService.Close(); });
    }
}
