/*
 * Backs a popup that asks whether to replace one bin. SetModeValues builds the heading from the
 * bin's asset id and clears the containers text. The replace and cancel commands each refresh the
 * activity timestamp, set a flag in its backing field, and then close the popup through the popup
 * service. Because the flags are set before Close is called, they already hold their final values
 * once the popup has closed.
 */
using BELVADOR.App.UI.Services;
using BELVADOR.Enum;
using BELVADOR.Models.Sqlite;
using BELVADOR.Services;
using BELVADOR.Setting;
using Microsoft.Maui.Controls;
using System;
using System.Runtime.CompilerServices;
using System.Windows.Input;

namespace BELVADOR.ViewModels
{
    /// <summary>
    /// Popup view model for replacing one collection bin. It closes through the shared popup
    /// service, and callers read ReplacePress afterwards to tell a replace from a cancel or a close.
    /// </summary>
    public class ReplaceBinPopupViewModel : BaseViewModel
    {
        #region Fields
        private string _ContainersText;
        private string _ModeDescription;
        private BinEditMode _Mode;
        private string _ErrorMessage;
        private bool _CancelPressed;
        private bool _ReplacePress;
        private ShipperUnit _EditBin;

        #endregion
        #region Properties

        public string ModeDescription
        {
            get { return _ModeDescription; }
            set
            {
                if (string.Equals(_ModeDescription, value, StringComparison.Ordinal))
                    return;
                _ModeDescription = value;
                OnPropertyChanged("ModeDescription");
                PropertyChanged("ModeDescription");
            }
        }
        public string ContainersText
        {
            get { return _ContainersText; }
            set
            {
                if (string.Equals(_ContainersText, value, StringComparison.Ordinal))
                    return;
                _ContainersText = value;
                OnPropertyChanged("ContainersText");
                PropertyChanged("ContainersText");
            }
        }
        public BinEditMode Mode
        {
            get { return _Mode; }
            set
            {
                if (_Mode == value)
                    return;
                _Mode = value;
                OnPropertyChanged("Mode");
                PropertyChanged("Mode");
            }
        }
        public string ErrorMessage
        {
            get { return _ErrorMessage; }
            set
            {
                if (string.Equals(_ErrorMessage, value, StringComparison.Ordinal))
                    return;
                _ErrorMessage = value;
                OnPropertyChanged("ErrorMessage");
                PropertyChanged("ErrorMessage");
            }
        }
        public bool CancelPressed
        {
            get { return _CancelPressed; }
            set
            {
                if (_CancelPressed == value)
                    return;
                _CancelPressed = value;
                OnPropertyChanged("CancelPressed");
                PropertyChanged("CancelPressed");
            }
        }
        /// <summary>
        /// Has no setter; only ReplacePressed can make it true, and nothing in this class sets it
        /// back to false, so a reused instance keeps a replace from an earlier showing.
        /// </summary>
        public bool ReplacePress
        {
            get { return _ReplacePress; }
        }
        public ShipperUnit EditBin
        {
            get { return _EditBin; }
            set
            {
                if (Equals(_EditBin, value))
                    return;
                _EditBin = value;
                OnPropertyChanged("EditBin");
                PropertyChanged("EditBin");
            }
        }

        //Commands
        public ICommand CancelPressedCommand { get; private set; }
        public ICommand ReplacePressedCommand { get; private set; }
        #endregion
        /// <summary>
        /// Builds the commands first, then sets a default heading that SetModeValues replaces once
        /// a bin is known.
        /// </summary>
        public ReplaceBinPopupViewModel()
        {
            SetUpCommands();
            ContainersText = string.Empty;
            ModeDescription = "Replace Bin";
            
        }

        /// <summary>
        /// The bin must not be null, because its AssetId is read at once; for a bin whose AssetId
        /// is 42 the heading becomes "Replace Bin 42". EditBin is not set here.
        /// </summary>
        public void SetModeValues(ShipperUnit bin)
        {
            ContainersText = string.Empty;
            ModeDescription = "Replace Bin " + bin.AssetId;
        }


        /// <summary>
        /// Writing the backing fields directly sets the error text and the replace flag without
        /// raising change notifications, since the popup closes straight afterwards.
        /// </summary>
        public void ReplacePressed()
        {
            Settings.LastActiveTime = DateTime.Now.ToUniversalTime();
            _ErrorMessage = string.Empty;
            _ReplacePress = true;
            ServiceLocator.PopupService.Close(default);
        }

        /// <summary>
        /// Sets the cancel flag through its backing field, so no notification is raised, and
        /// ReplacePress keeps whatever value it already had.
        /// </summary>
        public void CancelPressedMethod()
        {
            Settings.LastActiveTime = DateTime.Now.ToUniversalTime();
            _CancelPressed = true;
            ServiceLocator.PopupService.Close(default);
        }

        /// <summary>
        /// Both commands can always run, so the view never disables either button through
        /// CanExecute.
        /// </summary>
        private void SetUpCommands()
        {
            CancelPressedCommand = new Command(
                execute: () =>
                {
                    CancelPressedMethod();
                    return;
                },
                canExecute: () =>
                {
                    return true;
                });
            ReplacePressedCommand = new Command(
                execute: () =>
                {
                    ReplacePressed();
                    return;
                },
                canExecute: () =>
                {
                    return true;
                });
        }

        /// <summary>
        /// Forwards to the base OnPropertyChanged; each setter here calls both this and
        /// OnPropertyChanged for the same name.
        /// </summary>
        private void PropertyChanged(string propertyName)
        {
            OnPropertyChanged(propertyName);
        }

    }
}
