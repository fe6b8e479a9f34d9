/*
 * Collects a postcode for a popup, or a choice that none applies, and lets the popup close only
 * when that input passes a check. The close command calls ClosePressed, which runs CheckPostcode
 * on Postcodetxt and closes through the popup service only if the check set PostcodeValid. The
 * heading, subheading and button text are bindable values for the view.
 */
using System;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Windows.Input;
using BELVADOR.Services;
using BELVADOR.Setting;
using MauiCommand = Microsoft.Maui.Controls.Command;
namespace BELVADOR.ViewModels
{
    public class PostcodePopupViewModel : BaseViewModel
    {
        #region Fields
        private bool _NoPostcode;
        private string _Postcodetxt;
        private string _Heading;
        private string _SubHeading;
        public string _ButtonText;
        #endregion

        /// <summary>
        /// Written by CheckPostcode on every run and read by ClosePressed straight afterwards; it
        /// holds the result of the last check only.
        /// </summary>
        public bool PostcodeValid;

        public bool NoPostcode
        {
            get { return _NoPostcode; }
            set
            {
                if (_NoPostcode == value)
                    return;
                _NoPostcode = value;
                OnPropertyChanged(nameof(NoPostcode));
            }
        }
        public string Postcodetxt
        {
            get { return _Postcodetxt; }
            set
            {
                if (string.Equals(_Postcodetxt, value, StringComparison.Ordinal))
                    return;
                _Postcodetxt = value;
                OnPropertyChanged(nameof(Postcodetxt));
            }
        }
        public string Heading
        {
            get { return _Heading; }
            set
            {
                if (string.Equals(_Heading, value, StringComparison.Ordinal))
                    return;
                _Heading = value;
                OnPropertyChanged(nameof(Heading));
            }
        }
        public string SubHeading
        {
            get { return _SubHeading; }
            set
            {
                if (string.Equals(_SubHeading, value, StringComparison.Ordinal))
                    return;
                _SubHeading = value;
                OnPropertyChanged(nameof(SubHeading));
            }
        }
        public string ButtonText
        {
            get { return _ButtonText; }
            set
            {
                if (string.Equals(_ButtonText, value, StringComparison.Ordinal))
                    return;
                _ButtonText = value;
                OnPropertyChanged(nameof(ButtonText));
            }
        }
        //Commands
        public ICommand ClosePressedCommand { get; private set; }

        #region Methods
        public PostcodePopupViewModel()
        {
            Settings.LastActiveTime = DateTime.Now.ToUniversalTime();
            Title = "PostcodePopupViewModel";
            // Postcodetxt starts empty rather than null, so a check that runs before any typing
            // takes the empty-text branch.
            Postcodetxt = string.Empty;
            NoPostcode = false;

            ClosePressedCommand = new MauiCommand(
                execute: () =>
                {
                    ClosePressed();
                    return;
                },
                canExecute: () =>
                {
                    return true;
                });

        }
        /// <summary>
        /// If the check fails, the popup stays open and the user can correct the entry.
        /// </summary>
        public void ClosePressed()
        {
            Settings.LastActiveTime = DateTime.Now.ToUniversalTime();
            CheckPostcode(Postcodetxt);

            if (PostcodeValid)
                ServiceLocator.PopupService.Close(default);
        }

        public void CheckPostcode(string postcode)
        {
            try
            {

                // Starts each check as invalid, so any early return except the NoPostcode branch
                // leaves the postcode rejected.
                PostcodeValid = false;
                // Choosing "no postcode" makes the check pass whatever text was entered.
                if (NoPostcode)
                {
                    PostcodeValid = true;
                    return;
                }
                // Empty text is rejected unless NoPostcode is set.
                if (postcode == string.Empty && !NoPostcode)
                {
                    PostcodeValid = false;
                    return;
                }

                if (postcode != string.Empty && NoPostcode)
                {
                    PostcodeValid = false;
                    return;
                }
                // The pattern is anchored at both ends, so exactly four digits in the listed
                // ranges pass. For example, "2000" matches 2[0-8][0-9]{2}, "2914" matches
                // 291[0-4], and "2915" and "7500" match no branch.
                var re = @"^((0[289][0-9]{2})|([1345689][0-9]{3})|(2[0-8][0-9]{2})|(290[0-9])|(291[0-4])|(7[0-4][0-9]{2})|(7[8-9][0-9]{2}))$";

                // A null postcode reaches Regex.IsMatch, which throws ArgumentNullException; the
                // catch below logs the error and rethrows it.
                if (!Regex.IsMatch(postcode, re))
                {
                    PostcodeValid = false;
                    return;
                }
                PostcodeValid = true;

            }
            catch (Exception exception)
            {
                ServiceLocator.Logger.Error(exception, nameof(CheckPostcode));
                throw;
            }
        }
        #endregion

    }
}
