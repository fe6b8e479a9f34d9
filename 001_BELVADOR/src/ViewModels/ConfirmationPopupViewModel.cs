/*
 * Backs a confirmation popup whose heading, sub-heading, button text and image are set by the
 * caller through change-notifying properties. Its close command closes the popup with the result
 * "closed" and then runs closePressedAction if one was assigned, so the caller can react after
 * dismissal. The constructor and ClosePressed both refresh Settings.LastActiveTime in UTC.
 */
using System;
using System.Windows.Input;
using BELVADOR.Services;
using BELVADOR.Setting;

namespace BELVADOR.ViewModels;

public class ConfirmationPopupViewModel : BaseViewModel
{
    #region "Properties"

    private string _Heading;
    public string Heading
    {
        get => _Heading;
        set
        {
            if (string.Equals(_Heading, value, StringComparison.Ordinal))
                return;
            this._Heading = value;
            OnPropertyChanged("Heading");
        }
    }

    private string _SubHeading;
    public string SubHeading
    {
        get => _SubHeading;
        set
        {
            if (string.Equals(_SubHeading, value, StringComparison.Ordinal))
                return;
            this._SubHeading = value;
            OnPropertyChanged("SubHeading");
        }
    }

    public string _ButtonText;
    public string ButtonText
    {
        get => _ButtonText;
        set
        {
            if (string.Equals(_ButtonText, value, StringComparison.Ordinal))
                return;
            this._ButtonText = value;
            OnPropertyChanged("ButtonText");
        }
    }

    private string _Image;
    public string Image
    {
        get => _Image;
        set
        {
            if (string.Equals(_Image, value, StringComparison.Ordinal))
                return;
            this._Image = value;
            OnPropertyChanged("Image");
        }
    }

    /// <summary>
    /// Optional caller hook; leaving it null is allowed, since the command invokes it with a null
    /// check.
    /// </summary>
    public Action closePressedAction;

    private ICommand _ClosePressedCommand;
    public ICommand ClosePressedCommand
    {
        get => this._ClosePressedCommand;
        set
        {
            if (object.Equals(_ClosePressedCommand, value))
            {
                return;
            }
            this._ClosePressedCommand = value;
            this.OnPropertyChanged("ClosePressedCommand");
        }
    }

    #endregion

    public ConfirmationPopupViewModel()
    {
        Settings.LastActiveTime = DateTime.Now.ToUniversalTime();
			
        // Define Commands-----------------
        this.ClosePressedCommand = new Command(
            () =>
            {
                // The popup closes first, so the hook runs after dismissal, and an exception from
                // ClosePressed stops the hook from running.
                ClosePressed();
                closePressedAction?.Invoke();
            },
            () =>
            {
                return true;
            }
        );
    }

    /// <summary>
    /// Calling this directly closes with "closed" but skips closePressedAction; only the command
    /// invokes the hook.
    /// </summary>
    public void ClosePressed()
    {
        Settings.LastActiveTime = DateTime.Now.ToUniversalTime();
        ServiceLocator.PopupService.Close("closed");
    }
}
