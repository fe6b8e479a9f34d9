using System.Windows.Input;
using BELVADOR.Services;

namespace BELVADOR.ViewModels;

/// <summary>
/// A question with two answers; NoPressed tells the caller which one closed the popup.
/// </summary>
public class YesNoPopupViewModel : BaseViewModel
{
    // The view sets these after the XAML has bound them, so each one tells the view it changed.
    private string heading, subHeading, subHeading1, subHeading2, image, yesButtonText, noButtonText;
    public string Heading { get => heading; set { heading = value; OnPropertyChanged(); } }
    public string SubHeading { get => subHeading; set { subHeading = value; OnPropertyChanged(); } }
    public string SubHeading1 { get => subHeading1; set { subHeading1 = value; OnPropertyChanged(); } }
    public string SubHeading2 { get => subHeading2; set { subHeading2 = value; OnPropertyChanged(); } }
    public string Image { get => image; set { image = value; OnPropertyChanged(); } }
    public string YesButtonText { get => yesButtonText; set { yesButtonText = value; OnPropertyChanged(); } }
    public string NoButtonText { get => noButtonText; set { noButtonText = value; OnPropertyChanged(); } }
    public bool NoPressed { get; private set; }

    public ICommand YesCommandPressed { get; }
    public ICommand NoCommandPressed { get; }

    public YesNoPopupViewModel()
    {
        YesCommandPressed = new Command(async () => { NoPressed = false; await ServiceLocator.PopupService.Close(); });
        NoCommandPressed = new Command(async () => { NoPressed = true; await ServiceLocator.PopupService.Close(); });
    }
}
