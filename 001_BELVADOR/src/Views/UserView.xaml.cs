using BELVADOR.Enum;
using BELVADOR.Services;
using BELVADOR.Views.Popups;

namespace BELVADOR.Views;

/// <summary>
/// MainPage's User panel: the current operator (MainPageViewModel.UserName, inherited binding)
/// and a change of operator through the PIN popup, which sends "UserChanged" on success.
/// </summary>
public partial class UserView : ContentView
{
    public UserView()
    {
        InitializeComponent();
    }

    private async void btnChangeOperator_Clicked(object sender, EventArgs e)
    {
        await ServiceLocator.PopupService.Display(new AuthenticationPopupView(AccessRequirement.Operator));
    }
}
