/*
 * Code-behind for a PIN authentication popup. It passes the access requirement and mode to the
 * AuthenticationPopupViewModel held in BindingContext, and hides two grid rows unless
 * Settings.IsNoUsers is set. It also hosts a NumberPad. Keyboard text and pad taps share
 * numberPad.InputValue. The pad's change notifications copy that value into the view model's Pin
 * and call CheckPin once it reaches four characters.
 */
using BELVADOR.Enum;
using BELVADOR.ViewModels;
using BELVADOR.Setting;

namespace BELVADOR.Views.Popups;

public partial class AuthenticationPopupView
{
    #region CONSTRUCTOR

    public AuthenticationPopupView(AccessRequirement accessRequirement,
        AuthenticationMode mode = AuthenticationMode.Both)
    {
        Settings.LastActiveTime =
            DateTime.Now.ToUniversalTime(); //Updates the Last ActiveTime for Logout session timeout
        Title = "AuthenticationPopupView";
        InitializeComponent();
        // The cast requires BindingContext to be an AuthenticationPopupViewModel after
        // InitializeComponent; any other type throws InvalidCastException.
        var viewModel = (AuthenticationPopupViewModel) BindingContext;
        viewModel.AccessRequirement = accessRequirement;
        viewModel.SetCloseButton(accessRequirement, mode);

        // Rows 6 and 7 collapse to zero height whenever IsNoUsers is false, so they stay visible
        // only when there are no users.
        if (!Settings.IsNoUsers)
        {
            MainGrid.RowDefinitions[6].Height = 0;
        }

        if (!Settings.IsNoUsers)
        {
            MainGrid.RowDefinitions[7].Height = 0;
        }

        numberPad = new NumberPad(false);
        FrameNumberPad.Content = numberPad;
        // The pad's PropertyChanged is the only hook through which pad input reaches the view
        // model.
        numberPad.PropertyChanged += NumberPad_PropertyChanged;
        entryPassword.Focus();
    }
    //This constructor should not be used for production code, only for definition in Xaml
    public AuthenticationPopupView()
    {
        Settings.LastActiveTime =
            DateTime.Now.ToUniversalTime(); //Updates the Last ActiveTime for Logout session timeout
        Title = "AuthenticationPopupView";
        InitializeComponent();
        var viewModel = (AuthenticationPopupViewModel) BindingContext;
        // Same setup as the main constructor, with Operator access and Both mode fixed.
        viewModel.AccessRequirement = AccessRequirement.Operator;
        viewModel.SetCloseButton(AccessRequirement.Operator, AuthenticationMode.Both);

        if (!Settings.IsNoUsers)
        {
            MainGrid.RowDefinitions[6].Height = 0;
        }

        if (!Settings.IsNoUsers)
        {
            MainGrid.RowDefinitions[7].Height = 0;
        }

        numberPad = new NumberPad(false);
        FrameNumberPad.Content = numberPad;
        numberPad.PropertyChanged += NumberPad_PropertyChanged;
        entryPassword.Focus();
    }

    #endregion CONSTRUCTOR
#nullable enable
    #region VARIABLES

    public NumberPad numberPad = null!;
    private string oldPin = null!;

    private string? number;

    public string? Number
    {
        get => number;
        set
        {
            // With ordinal comparison, only an exact change raises PropertyChanged; assigning the
            // same string does nothing.
            if (string.Equals(number, value, StringComparison.Ordinal) == true)
            {
                return;
            }

            number = value;
            OnPropertyChanged();
        }
    }

    #endregion VARIABLES

    public void Show_Tapped(object? sender, EventArgs args)
    {
        //flips between passworded or not
        entryPassword.IsPassword = !entryPassword.IsPassword;
    }

    protected override async void OnAppearing()
    {
        base.OnAppearing();
        // Focus is reapplied every time the page appears, and the cursor is placed at the start.
        entryPassword.Focus();
        entryPassword.CursorPosition = 0;
    }

    #region METHODS

    //adds character from numberPad to entry 
    private void NumberPad_PropertyChanged(object? sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        var viewModel = (AuthenticationPopupViewModel) BindingContext;

        // A clear press takes precedence and empties Pin without touching oldPin.
        if (numberPad.ClearPressed == true)
        {
            viewModel.Pin = string.Empty;
            return;
        }

        if (numberPad.InputValue == null)
        {
            return;
        }

        viewModel.Pin = numberPad.InputValue;

        // The oldPin check stops one four-character value from being checked twice on repeated
        // notifications. For example, "123" then "1234" calls CheckPin once, resets InputValue,
        // and leaves oldPin empty for the next entry.
        if (oldPin != numberPad.InputValue && numberPad.InputValue.Length == 4)
        {
            viewModel.CheckPin();
            numberPad.InputValue = string.Empty;
        }

        oldPin = numberPad.InputValue;
    }

    private void entryPassword_TextChanged(object? sender, TextChangedEventArgs e)
    {
        if (entryPassword == null)
        {
            return;
        }

        // Typed text is written into the pad's InputValue, so keyboard entry and pad taps build
        // the same value.
        numberPad.InputValue = entryPassword.Text;
    }

    private void entryPassword_Focused(object? sender, FocusEventArgs e)
    {
    }

    #endregion METHODS
}
