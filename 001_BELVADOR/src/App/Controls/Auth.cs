using BELVADOR.Enum;
using BELVADOR.Setting;
using BELVADOR.ViewModels;

namespace BELVADOR.App.Controls;

/// <summary>
/// The operator sign-in at launch: a PIN checked against the employees. Autheticated is raised
/// on a good PIN; NotAutheticated when the operator leaves without signing in.
/// </summary>
public class Auth : ContentView
{
    private readonly Label lblInstruction = new() { StyleId = "lblInstruction", Text = "Enter your PIN to sign in" };
    private readonly Label lblError = new() { StyleId = "lblError", TextColor = Colors.Red };
    private readonly Entry entryPin = new() { StyleId = "entryPin", IsPassword = true, Keyboard = Microsoft.Maui.Keyboard.Numeric, Placeholder = "PIN" };

    public bool Autheticated { get; private set; }
    public bool NotAutheticated { get; private set; }

    public Auth()
    {
        var btnSignIn = new Button { StyleId = "btnSignIn", Text = "Sign in" };
        var btnExit = new Button { StyleId = "btnExit", Text = "Exit" };
        btnSignIn.Clicked += (_, _) => CheckPin();
        entryPin.Completed += (_, _) => CheckPin();
        btnExit.Clicked += (_, _) => { NotAutheticated = true; OnPropertyChanged(nameof(NotAutheticated)); };
        Content = new VerticalStackLayout { Children = { lblInstruction, entryPin, btnSignIn, lblError, btnExit } };
    }

    public void UpdateInstructionText(string text)
    {
        MainThread.BeginInvokeOnMainThread(() => lblInstruction.Text = text);
    }

    public void UpdateErrorText()
    {
        lblError.Text = "Please sign in with your PIN first";
    }

    private void CheckPin()
    {
        if (AuthenticationPopupViewModel.SignIn(entryPin.Text, AccessRequirement.Either))
        {
            lblError.Text = "";
            // A sign-in starts the PIN re-entry interval, as a sign-in at the PIN popup does.
            Settings.PINReentryTime = DateTime.Now.ToUniversalTime().AddSeconds(Settings.PINReentryInterval);
            Autheticated = true;
            OnPropertyChanged(nameof(Autheticated));
        }
        else
        {
            entryPin.Text = "";
            lblError.Text = "Invalid PIN, please try again";
        }
    }
}
