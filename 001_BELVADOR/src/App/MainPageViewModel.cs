/*
 * Drives a main menu screen of eleven panels, each with a bindable image path, visibility flag and
 * command, and (except the dashboard) a background and text colour, all raising change
 * notifications through their setters. A button's command calls OptionPressedAsync, which records
 * activity time and may stop at a sync warning or a credentials warning. Otherwise it may open a
 * PIN popup whose Disappearing handler later finishes the navigation, or it checks the stored
 * metadata version and goes straight on. ProcessOptionPressed does the actual switch: it puts
 * every button image back to its unselected form and hides every view, then marks the chosen
 * option, stores it in Settings and sends a message naming it. The field option carries the
 * pending choice across the PIN popup so its handler can complete the press that opened it.
 */
using BELVADOR.App.UI.Services;
using BELVADOR.Enum;
using BELVADOR.Models.Sqlite;
using BELVADOR.Services;
using BELVADOR.Setting;
using BELVADOR.ViewModels;
using BELVADOR.Views.Popups;
using System;
using System.Text.RegularExpressions;
using System.Windows.Input;

namespace BELVADOR.App;
public class MainPageViewModel : BaseViewModel
{
    /// <summary>
    /// Starts true. OptionPressedAsync returns at once while this is false, so every menu press is
    /// ignored until it is set back to true by a popup handler's finally block or by a branch of
    /// ProcessOptionPressed.
    /// </summary>
    private bool _ScreenEnabled = true;
    private const string BasebackgroundColor = "Green";
    /// <summary>
    /// A selected button is drawn with a white background and green text, the reverse of the green
    /// and white pair above. ProcessOptionPressed assigns these two constants to the chosen
    /// button's colour properties.
    /// </summary>
    private const string SelectedbackroundColor = "White";
    private const string BaseTextColor = "White";
    private const string SelectedTextColor = "Green";
    /// <summary>
    /// Prefix put in front of every image file name. It is set to empty, so the image properties
    /// hold bare names such as "bins_white.png".
    /// </summary>
    private string imagePath = string.Empty;
    /// <summary>
    /// Banner text and visibility. The constructor fills both from the installed environment
    /// setting and the display version.
    /// </summary>
    private string _UATMessage;
    private bool _UATMessageVisible;
    private bool _bitLockerChecked;
    /// <summary>
    /// The menu choice waiting to be processed. OptionPressedAsync writes it before any popup is
    /// shown, and AuthenticationPopup_Disappearing reads it after a successful PIN to finish that
    /// same navigation.
    /// </summary>
    private OptionSelected option;
    private string _UserName;
    /// <summary>
    /// Image file names bound to each menu button. ResetButtons sets all of them to the unselected
    /// form, and ProcessOptionPressed then swaps in the selected form for the chosen button only.
    /// </summary>
    private string _DashboardImage;
    private string _CounterImage;
    private string _BinsImage;
    private string _BagDropImage;
    private string _CollectImage;
    private string _ManifestImage;
    private string _ReportsImage;
    private string _SyncImage;
    private string _SupportImage;
    private string _SettingsImage;
    private string _UserImage;
    /// <summary>
    /// One visibility flag per panel. ProcessOptionPressed clears them all through ResetViews and
    /// then sets only the chosen one, so after a press at most one panel is shown.
    /// </summary>
    private bool _DashboardViewIsVisible;
    private bool _CounterViewIsVisible;
    private bool _BinsViewIsVisible;
    private bool _BagDropViewIsVisible;
    private bool _CollectViewIsVisible;
    private bool _SyncViewIsVisible;
    private bool _ManifestViewIsVisible;
    private bool _ReportsViewIsVisible;
    private bool _SettingsViewIsVisible;
    private bool _SupportViewIsVisible;
    private bool _UserViewIsVisible;
    /// <summary>
    /// Background colours per button. They stay null until ProcessOptionPressed gives the chosen
    /// button the selected background.
    /// </summary>
    private string _CounterBackgroundColor;
    private string _BagdropBackgroundColor;
    private string _CollectBackgroundColor;
    private string _BinsBackgroundColor;
    private string _ManifestBackgroundColor;
    private string _ReportsBackgroundColor;
    private string _SyncBackgroundColor;
    private string _SettingsBackgroundColor;
    private string _SupportBackgroundColor;
    private string _UserBackgroundColor;
    /// <summary>
    /// Text colours per button, filled the same way as the backgrounds, with SelectedTextColor for
    /// the chosen button.
    /// </summary>
    private string _CounterTextColor;
    private string _BagdropTextColor;
    private string _CollectTextColor;
    private string _BinsTextColor;
    private string _ManifestTextColor;
    private string _ReportsTextColor;
    private string _SyncTextColor;
    private string _SettingsTextColor;
    private string _SupportTextColor;
    private string _UserTextColor;
    /// <summary>
    /// Commands bound to the menu buttons. The constructor creates each of them once, through the
    /// private setters below.
    /// </summary>
    private ICommand _DashboardPressedCommand;
    private ICommand _CounterPressedCommand;
    private ICommand _BinsPressedCommand;
    private ICommand _BagDropPressedCommand;
    private ICommand _CollectPressedCommand;
    private ICommand _SyncPressedCommand;
    private ICommand _ManifestPressedCommand;
    private ICommand _ReportsPressedCommand;
    private ICommand _SettingsPressedCommand;
    private ICommand _SupportPressedCommand;
    private ICommand _UserPressedCommand;
    /// <summary>
    /// Pattern shared by the data properties: an unchanged value returns early, so bindings see no
    /// event; a new value is stored first and then announced through OnPropertyChanged and the
    /// private PropertyChanged wrapper.
    /// </summary>
    public bool ScreenEnabled
    {
        get { return _ScreenEnabled; }
        set
        {
            if (_ScreenEnabled == value)
                return;
            _ScreenEnabled = value;
            OnPropertyChanged(nameof(ScreenEnabled));
            PropertyChanged(nameof(ScreenEnabled));
        }
    }
    /// <summary>
    /// Set in the constructor to true whenever Settings.InstalledPOSEnvironment is anything other
    /// than 2.
    /// </summary>
    public bool UATMessageVisible
    {
        get { return _UATMessageVisible; }
        set
        {
            if (_UATMessageVisible == value)
                return;
            _UATMessageVisible = value;
            OnPropertyChanged(nameof(UATMessageVisible));
            PropertyChanged(nameof(UATMessageVisible));
        }
    }

    /// <summary>
    /// Ordinal comparison makes the change check case-sensitive: "abc" to "ABC" raises a
    /// notification, and null to null does not.
    /// </summary>
    public string UATMessage
    {
        get { return _UATMessage; }
        set
        {
            if (string.Equals(_UATMessage, value, StringComparison.Ordinal))
                return;
            _UATMessage = value;
            OnPropertyChanged(nameof(UATMessage));
            PropertyChanged(nameof(UATMessage));
        }
    }

    /// <summary>
    /// Holds the first word of the current employee name in upper case with digits removed. For a
    /// stored name "ab cd3" the result is "AB". It is refreshed after a PIN and on the
    /// "UserChanged" message.
    /// </summary>
    public string UserName
    {
        get { return _UserName; }
        set
        {
            if (string.Equals(_UserName, value, StringComparison.Ordinal))
                return;
            _UserName = value;
            OnPropertyChanged(nameof(UserName));
            PropertyChanged(nameof(UserName));
        }
    }
    /// <summary>
    /// The text colour properties share the ordinal guard, so assigning the colour a button already
    /// has raises no notification.
    /// </summary>
    public string CounterTextColor
    {
        get { return _CounterTextColor; }
        set
        {
            if (string.Equals(_CounterTextColor, value, StringComparison.Ordinal))
                return;
            _CounterTextColor = value;
            OnPropertyChanged(nameof(CounterTextColor));
            PropertyChanged(nameof(CounterTextColor));
        }
    }
    public string BagdropTextColor
    {
        get { return _BagdropTextColor; }
        set
        {
            if (string.Equals(_BagdropTextColor, value, StringComparison.Ordinal))
                return;
            _BagdropTextColor = value;
            OnPropertyChanged(nameof(BagdropTextColor));
            PropertyChanged(nameof(BagdropTextColor));
        }
    }
    public string CollectTextColor
    {
        get { return _CollectTextColor; }
        set
        {
            if (string.Equals(_CollectTextColor, value, StringComparison.Ordinal))
                return;
            _CollectTextColor = value;
            OnPropertyChanged(nameof(CollectTextColor));
            PropertyChanged(nameof(CollectTextColor));
        }
    }
    public string BinsTextColor
    {
        get { return _BinsTextColor; }
        set
        {
            if (string.Equals(_BinsTextColor, value, StringComparison.Ordinal))
                return;
            _BinsTextColor = value;
            OnPropertyChanged(nameof(BinsTextColor));
            PropertyChanged(nameof(BinsTextColor));
        }
    }
    public string ManifestTextColor
    {
        get { return _ManifestTextColor; }
        set
        {
            if (string.Equals(_ManifestTextColor, value, StringComparison.Ordinal))
                return;
            _ManifestTextColor = value;
            OnPropertyChanged(nameof(ManifestTextColor));
            PropertyChanged(nameof(ManifestTextColor));
        }
    }
    public string ReportsTextColor
    {
        get { return _ReportsTextColor; }
        set
        {
            if (string.Equals(_ReportsTextColor, value, StringComparison.Ordinal))
                return;
            _ReportsTextColor = value;
            OnPropertyChanged(nameof(ReportsTextColor));
            PropertyChanged(nameof(ReportsTextColor));
        }
    }
    public string SyncTextColor
    {
        get { return _SyncTextColor; }
        set
        {
            if (string.Equals(_SyncTextColor, value, StringComparison.Ordinal))
                return;
            _SyncTextColor = value;
            OnPropertyChanged(nameof(SyncTextColor));
            PropertyChanged(nameof(SyncTextColor));
        }
    }
    public string SettingsTextColor
    {
        get { return _SettingsTextColor; }
        set
        {
            if (string.Equals(_SettingsTextColor, value, StringComparison.Ordinal))
                return;
            _SettingsTextColor = value;
            OnPropertyChanged(nameof(SettingsTextColor));
            PropertyChanged(nameof(SettingsTextColor));
        }
    }
    public string SupportTextColor
    {
        get { return _SupportTextColor; }
        set
        {
            if (string.Equals(_SupportTextColor, value, StringComparison.Ordinal))
                return;
            _SupportTextColor = value;
            OnPropertyChanged(nameof(SupportTextColor));
            PropertyChanged(nameof(SupportTextColor));
        }
    }
    public string UserTextColor
    {
        get { return _UserTextColor; }
        set
        {
            if (string.Equals(_UserTextColor, value, StringComparison.Ordinal))
                return;
            _UserTextColor = value;
            OnPropertyChanged(nameof(UserTextColor));
            PropertyChanged(nameof(UserTextColor));
        }
    }
    /// <summary>
    /// The background colour properties follow the same pattern. ProcessOptionPressed writes only
    /// the one for the button being selected.
    /// </summary>
    public string CounterBackgroundColor
    {
        get { return _CounterBackgroundColor; }
        set
        {
            if (string.Equals(_CounterBackgroundColor, value, StringComparison.Ordinal))
                return;
            _CounterBackgroundColor = value;
            OnPropertyChanged(nameof(CounterBackgroundColor));
            PropertyChanged(nameof(CounterBackgroundColor));
        }
    }
    public string BagdropBackgroundColor
    {
        get { return _BagdropBackgroundColor; }
        set
        {
            if (string.Equals(_BagdropBackgroundColor, value, StringComparison.Ordinal))
                return;
            _BagdropBackgroundColor = value;
            OnPropertyChanged(nameof(BagdropBackgroundColor));
            PropertyChanged(nameof(BagdropBackgroundColor));
        }
    }
    public string CollectBackgroundColor
    {
        get { return _CollectBackgroundColor; }
        set
        {
            if (string.Equals(_CollectBackgroundColor, value, StringComparison.Ordinal))
                return;
            _CollectBackgroundColor = value;
            OnPropertyChanged(nameof(CollectBackgroundColor));
            PropertyChanged(nameof(CollectBackgroundColor));
        }
    }
    public string BinsBackgroundColor
    {
        get { return _BinsBackgroundColor; }
        set
        {
            if (string.Equals(_BinsBackgroundColor, value, StringComparison.Ordinal))
                return;
            _BinsBackgroundColor = value;
            OnPropertyChanged(nameof(BinsBackgroundColor));
            PropertyChanged(nameof(BinsBackgroundColor));
        }
    }
    public string ManifestBackgroundColor
    {
        get { return _ManifestBackgroundColor; }
        set
        {
            if (string.Equals(_ManifestBackgroundColor, value, StringComparison.Ordinal))
                return;
            _ManifestBackgroundColor = value;
            OnPropertyChanged(nameof(ManifestBackgroundColor));
            PropertyChanged(nameof(ManifestBackgroundColor));
        }
    }
    public string ReportsBackgroundColor
    {
        get { return _ReportsBackgroundColor; }
        set
        {
            if (string.Equals(_ReportsBackgroundColor, value, StringComparison.Ordinal))
                return;
            _ReportsBackgroundColor = value;
            OnPropertyChanged(nameof(ReportsBackgroundColor));
            PropertyChanged(nameof(ReportsBackgroundColor));
        }
    }
    public string SyncBackgroundColor
    {
        get { return _SyncBackgroundColor; }
        set
        {
            if (string.Equals(_SyncBackgroundColor, value, StringComparison.Ordinal))
                return;
            _SyncBackgroundColor = value;
            OnPropertyChanged(nameof(SyncBackgroundColor));
            PropertyChanged(nameof(SyncBackgroundColor));
        }
    }
    public string SettingsBackgroundColor
    {
        get { return _SettingsBackgroundColor; }
        set
        {
            if (string.Equals(_SettingsBackgroundColor, value, StringComparison.Ordinal))
                return;
            _SettingsBackgroundColor = value;
            OnPropertyChanged(nameof(SettingsBackgroundColor));
            PropertyChanged(nameof(SettingsBackgroundColor));
        }
    }
    public string SupportBackgroundColor
    {
        get { return _SupportBackgroundColor; }
        set
        {
            if (string.Equals(_SupportBackgroundColor, value, StringComparison.Ordinal))
                return;
            _SupportBackgroundColor = value;
            OnPropertyChanged(nameof(SupportBackgroundColor));
            PropertyChanged(nameof(SupportBackgroundColor));
        }
    }
    public string UserBackgroundColor
    {
        get { return _UserBackgroundColor; }
        set
        {
            if (string.Equals(_UserBackgroundColor, value, StringComparison.Ordinal))
                return;
            _UserBackgroundColor = value;
            OnPropertyChanged(nameof(UserBackgroundColor));
            PropertyChanged(nameof(UserBackgroundColor));
        }
    }
    /// <summary>
    /// The image properties take full file names built from imagePath, a base name and optionally
    /// Settings.ImageSuffix.
    /// </summary>
    public string DashboardImage
    {
        get { return _DashboardImage; }
        set
        {
            if (string.Equals(_DashboardImage, value, StringComparison.Ordinal))
                return;
            _DashboardImage = value;
            OnPropertyChanged(nameof(DashboardImage));
            PropertyChanged(nameof(DashboardImage));
        }
    }
    public string CounterImage
    {
        get { return _CounterImage; }
        set
        {
            if (string.Equals(_CounterImage, value, StringComparison.Ordinal))
                return;
            _CounterImage = value;
            OnPropertyChanged(nameof(CounterImage));
            PropertyChanged(nameof(CounterImage));
        }
    }
    public string BinsImage
    {
        get { return _BinsImage; }
        set
        {
            if (string.Equals(_BinsImage, value, StringComparison.Ordinal))
                return;
            _BinsImage = value;
            OnPropertyChanged(nameof(BinsImage));
            PropertyChanged(nameof(BinsImage));
        }
    }
    public string BagDropImage
    {
        get { return _BagDropImage; }
        set
        {
            if (string.Equals(_BagDropImage, value, StringComparison.Ordinal))
                return;
            _BagDropImage = value;
            OnPropertyChanged(nameof(BagDropImage));
            PropertyChanged(nameof(BagDropImage));
        }
    }
    public string CollectImage
    {
        get { return _CollectImage; }
        set
        {
            if (string.Equals(_CollectImage, value, StringComparison.Ordinal))
                return;
            _CollectImage = value;
            OnPropertyChanged(nameof(CollectImage));
            PropertyChanged(nameof(CollectImage));
        }
    }
    public string ManifestImage
    {
        get { return _ManifestImage; }
        set
        {
            if (string.Equals(_ManifestImage, value, StringComparison.Ordinal))
                return;
            _ManifestImage = value;
            OnPropertyChanged(nameof(ManifestImage));
            PropertyChanged(nameof(ManifestImage));
        }
    }
    public string ReportsImage
    {
        get { return _ReportsImage; }
        set
        {
            if (string.Equals(_ReportsImage, value, StringComparison.Ordinal))
                return;
            _ReportsImage = value;
            OnPropertyChanged(nameof(ReportsImage));
            PropertyChanged(nameof(ReportsImage));
        }
    }
    public string SyncImage
    {
        get { return _SyncImage; }
        set
        {
            if (string.Equals(_SyncImage, value, StringComparison.Ordinal))
                return;
            _SyncImage = value;
            OnPropertyChanged(nameof(SyncImage));
            PropertyChanged(nameof(SyncImage));
        }
    }
    public string SupportImage
    {
        get { return _SupportImage; }
        set
        {
            if (string.Equals(_SupportImage, value, StringComparison.Ordinal))
                return;
            _SupportImage = value;
            OnPropertyChanged(nameof(SupportImage));
            PropertyChanged(nameof(SupportImage));
        }
    }
    public string SettingsImage
    {
        get { return _SettingsImage; }
        set
        {
            if (string.Equals(_SettingsImage, value, StringComparison.Ordinal))
                return;
            _SettingsImage = value;
            OnPropertyChanged(nameof(SettingsImage));
            PropertyChanged(nameof(SettingsImage));
        }
    }
    public string UserImage
    {
        get { return _UserImage; }
        set
        {
            if (string.Equals(_UserImage, value, StringComparison.Ordinal))
                return;
            _UserImage = value;
            OnPropertyChanged(nameof(UserImage));
            PropertyChanged(nameof(UserImage));
        }
    }
    /// <summary>
    /// The visibility properties use plain bool equality. When ResetViews sets a flag that is
    /// already false, nothing is announced.
    /// </summary>
    public bool DashboardViewIsVisible
    {
        get { return _DashboardViewIsVisible; }
        set
        {
            if (_DashboardViewIsVisible == value)
                return;
            _DashboardViewIsVisible = value;
            OnPropertyChanged(nameof(DashboardViewIsVisible));
            PropertyChanged(nameof(DashboardViewIsVisible));
        }
    }
    public bool CounterViewIsVisible
    {
        get { return _CounterViewIsVisible; }
        set
        {
            if (_CounterViewIsVisible == value)
                return;
            _CounterViewIsVisible = value;
            OnPropertyChanged(nameof(CounterViewIsVisible));
            PropertyChanged(nameof(CounterViewIsVisible));
        }
    }
    public bool BinsViewIsVisible
    {
        get { return _BinsViewIsVisible; }
        set
        {
            if (_BinsViewIsVisible == value)
                return;
            _BinsViewIsVisible = value;
            OnPropertyChanged(nameof(BinsViewIsVisible));
            PropertyChanged(nameof(BinsViewIsVisible));
        }
    }
    public bool BagDropViewIsVisible
    {
        get { return _BagDropViewIsVisible; }
        set
        {
            if (_BagDropViewIsVisible == value)
                return;
            _BagDropViewIsVisible = value;
            OnPropertyChanged(nameof(BagDropViewIsVisible));
            PropertyChanged(nameof(BagDropViewIsVisible));
        }
    }
    public bool CollectViewIsVisible
    {
        get { return _CollectViewIsVisible; }
        set
        {
            if (_CollectViewIsVisible == value)
                return;
            _CollectViewIsVisible = value;
            OnPropertyChanged(nameof(CollectViewIsVisible));
            PropertyChanged(nameof(CollectViewIsVisible));
        }
    }
    public bool SyncViewIsVisible
    {
        get { return _SyncViewIsVisible; }
        set
        {
            if (_SyncViewIsVisible == value)
                return;
            _SyncViewIsVisible = value;
            OnPropertyChanged(nameof(SyncViewIsVisible));
            PropertyChanged(nameof(SyncViewIsVisible));
        }
    }
    public bool ManifestViewIsVisible
    {
        get { return _ManifestViewIsVisible; }
        set
        {
            if (_ManifestViewIsVisible == value)
                return;
            _ManifestViewIsVisible = value;
            OnPropertyChanged(nameof(ManifestViewIsVisible));
            PropertyChanged(nameof(ManifestViewIsVisible));
        }
    }
    public bool ReportsViewIsVisible
    {
        get { return _ReportsViewIsVisible; }
        set
        {
            if (_ReportsViewIsVisible == value)
                return;
            _ReportsViewIsVisible = value;
            OnPropertyChanged(nameof(ReportsViewIsVisible));
            PropertyChanged(nameof(ReportsViewIsVisible));
        }
    }
    public bool SettingsViewIsVisible
    {
        get { return _SettingsViewIsVisible; }
        set
        {
            if (_SettingsViewIsVisible == value)
                return;
            _SettingsViewIsVisible = value;
            OnPropertyChanged(nameof(SettingsViewIsVisible));
            PropertyChanged(nameof(SettingsViewIsVisible));
        }
    }
    public bool SupportViewIsVisible
    {
        get { return _SupportViewIsVisible; }
        set
        {
            if (_SupportViewIsVisible == value)
                return;
            _SupportViewIsVisible = value;
            OnPropertyChanged(nameof(SupportViewIsVisible));
            PropertyChanged(nameof(SupportViewIsVisible));
        }
    }
    public bool UserViewIsVisible
    {
        get { return _UserViewIsVisible; }
        set
        {
            if (_UserViewIsVisible == value)
                return;
            _UserViewIsVisible = value;
            OnPropertyChanged(nameof(UserViewIsVisible));
            PropertyChanged(nameof(UserViewIsVisible));
        }
    }
    /// <summary>
    /// The command properties have private setters and use object.Equals, so assigning the same
    /// instance again is a no-op. A change is announced once, through OnPropertyChanged only.
    /// </summary>
    public ICommand DashboardPressedCommand
    {
        get { return _DashboardPressedCommand; }
        private set
        {
            if (Equals(_DashboardPressedCommand, value))
                return;
            _DashboardPressedCommand = value;
            OnPropertyChanged(nameof(DashboardPressedCommand));
        }
    }
    public ICommand CounterPressedCommand
    {
        get { return _CounterPressedCommand; }
        private set
        {
            if (Equals(_CounterPressedCommand, value))
                return;
            _CounterPressedCommand = value;
            OnPropertyChanged(nameof(CounterPressedCommand));
        }
    }
    public ICommand BinsPressedCommand
    {
        get { return _BinsPressedCommand; }
        private set
        {
            if (Equals(_BinsPressedCommand, value))
                return;
            _BinsPressedCommand = value;
            OnPropertyChanged(nameof(BinsPressedCommand));
        }
    }
    public ICommand BagDropPressedCommand
    {
        get { return _BagDropPressedCommand; }
        private set
        {
            if (Equals(_BagDropPressedCommand, value))
                return;
            _BagDropPressedCommand = value;
            OnPropertyChanged(nameof(BagDropPressedCommand));
        }
    }
    public ICommand CollectPressedCommand
    {
        get { return _CollectPressedCommand; }
        private set
        {
            if (Equals(_CollectPressedCommand, value))
                return;
            _CollectPressedCommand = value;
            OnPropertyChanged(nameof(CollectPressedCommand));
        }
    }
    public ICommand SyncPressedCommand
    {
        get { return _SyncPressedCommand; }
        private set
        {
            if (Equals(_SyncPressedCommand, value))
                return;
            _SyncPressedCommand = value;
            OnPropertyChanged(nameof(SyncPressedCommand));
        }
    }
    public ICommand ManifestPressedCommand
    {
        get { return _ManifestPressedCommand; }
        private set
        {
            if (Equals(_ManifestPressedCommand, value))
                return;
            _ManifestPressedCommand = value;
            OnPropertyChanged(nameof(ManifestPressedCommand));
        }
    }
    public ICommand ReportsPressedCommand
    {
        get { return _ReportsPressedCommand; }
        private set
        {
            if (Equals(_ReportsPressedCommand, value))
                return;
            _ReportsPressedCommand = value;
            OnPropertyChanged(nameof(ReportsPressedCommand));
        }
    }
    public ICommand SettingsPressedCommand
    {
        get { return _SettingsPressedCommand; }
        private set
        {
            if (Equals(_SettingsPressedCommand, value))
                return;
            _SettingsPressedCommand = value;
            OnPropertyChanged(nameof(SettingsPressedCommand));
        }
    }
    public ICommand SupportPressedCommand
    {
        get { return _SupportPressedCommand; }
        private set
        {
            if (Equals(_SupportPressedCommand, value))
                return;
            _SupportPressedCommand = value;
            OnPropertyChanged(nameof(SupportPressedCommand));
        }
    }
    public ICommand UserPressedCommand
    {
        get { return _UserPressedCommand; }
        private set
        {
            if (Equals(_UserPressedCommand, value))
                return;
            _UserPressedCommand = value;
            OnPropertyChanged(nameof(UserPressedCommand));
        }
    }
    /// <summary>
    /// Builds the initial screen with the images in their unselected form and the dashboard view
    /// shown, creates the button commands and subscribes to user changes. Any failure is logged and
    /// rethrown, so the view model is not created.
    /// </summary>
    public MainPageViewModel()
    {
        try
        {
            ServiceLocator.Logger.Information(Title + " Initialize Start", "Navigation");
            imagePath = string.Empty;
            // The test banner is shown for every environment value except 2.
            UATMessageVisible = Settings.InstalledPOSEnvironment != 2;
            UATMessage = "***This version of POS " + SettingsService.GetDisplayVersion() + " is for testing only ***";
            // ResetButtons has to run before the dashboard flag is set so every image starts in
            // its unselected form. This path does not go through ProcessOptionPressed, so no
            // selection message is sent and Settings.CurrentMainMenuPanel is left as it was.
            ResetButtons();
            DashboardViewIsVisible = true;
            SetColors();
            // Each command only forwards to OptionPressedAsync with its option. Counter, Bins,
            // BagDrop, Collect and Manifest use the default Transaction access requirement.
            CounterPressedCommand = new Microsoft.Maui.Controls.Command(async () =>
            {
                await OptionPressedAsync(OptionSelected.Counter);
            });
            DashboardPressedCommand = new Microsoft.Maui.Controls.Command(async () =>
            {
                await OptionPressedAsync(OptionSelected.Dashboard, false);
            });
            BinsPressedCommand = new Microsoft.Maui.Controls.Command(async () =>
            {
                await OptionPressedAsync(OptionSelected.Bins);
            });
            BagDropPressedCommand = new Microsoft.Maui.Controls.Command(async () =>
            {
                await OptionPressedAsync(OptionSelected.BagDrop);
            });
            CollectPressedCommand = new Microsoft.Maui.Controls.Command(async () =>
            {
                await OptionPressedAsync(OptionSelected.Collect);
            });
            ManifestPressedCommand = new Microsoft.Maui.Controls.Command(async () =>
            {
                await OptionPressedAsync(OptionSelected.Manifest);
            });
            // Reports, Sync and Settings pass AccessRequirement.Either. When refunds are enabled,
            // that is the only requirement under which OptionPressedAsync asks for a PIN, and then
            // only for an employee whose access is "Transaction".
            ReportsPressedCommand = new Microsoft.Maui.Controls.Command(async () =>
            {
                await OptionPressedAsync(OptionSelected.Reports, true, AccessRequirement.Either);
            });
            SyncPressedCommand = new Microsoft.Maui.Controls.Command(async () =>
            {
                await OptionPressedAsync(OptionSelected.Sync, true, AccessRequirement.Either);
            });
            SettingsPressedCommand = new Microsoft.Maui.Controls.Command(async () =>
            {
                await OptionPressedAsync(OptionSelected.Settings, true, AccessRequirement.Either);
            });
            SupportPressedCommand = new Microsoft.Maui.Controls.Command(async () =>
            {
                await OptionPressedAsync(OptionSelected.Support, false);
            });
            UserPressedCommand = new Microsoft.Maui.Controls.Command(async () =>
            {
                await OptionPressedAsync(OptionSelected.UserPanel, false);
            });
            // When the authentication popup's view model sends "UserChanged", the displayed name
            // is rebuilt from Settings.CurrentEmployeeName.
            MessagingService.Instance.Subscribe<string, string>(nameof(AuthenticationPopupViewModel), "UserChanged", async (sender, arg) =>
            {
                UserChanged();
            });
            ServiceLocator.Logger.LogElapsedTime(Title + " Initialisation");
            // Upper-cases the name, strips every digit and keeps the text before the first space.
            // For "ab cd3" this gives "AB CD", then "AB". An empty name gives an empty result,
            // because Split on "" returns one empty element.
            UserName = Regex.Replace(Settings.CurrentEmployeeName.ToUpper(), "[0-9]", "");
            UserName = UserName.Split(' ')[0];
            _ = Settings.InKioskMode;
        }
        catch (Exception ex)
        {
            // Logged and rethrown so a failed construction still reaches the caller.
            ServiceLocator.Logger.Error(ex, "method failed");
            throw;
        }
    }

    /// <summary>
    /// Records activity and then opens the Settings panel with the Either requirement. The returned
    /// task is discarded, so this method returns before any popup closes, and the caller never sees
    /// exceptions from the task.
    /// </summary>
    public void ShowSettings()
    {
        Settings.LastActiveTime = DateTime.Now.ToUniversalTime();
        _ = OptionPressedAsync(OptionSelected.Settings, true, AccessRequirement.Either);
    }
    /// <summary>
    /// Re-opens whatever panel Settings.CurrentMainMenuPanel holds. The stored int is cast back to
    /// OptionSelected, so a value written as (int)OptionSelected.Sync reopens Sync. Because Either
    /// is passed, a "Transaction" employee is asked for a PIN whatever the panel.
    /// </summary>
    public void ShowPanel()
    {
        Settings.LastActiveTime = DateTime.Now.ToUniversalTime();
        _ = OptionPressedAsync((OptionSelected)Settings.CurrentMainMenuPanel, true, AccessRequirement.Either);
    }
    /// <summary>
    /// Handles a menu press. It returns early while the screen is disabled, shows the one-time sync
    /// warning or the invalid-credentials popup and stops, or else goes on either to the PIN popup
    /// or to the version check and ProcessOptionPressed.
    /// </summary>
    public async Task OptionPressedAsync(OptionSelected Option, bool passwordRequired = true, AccessRequirement accessRequirement = AccessRequirement.Transaction)
    {
        try
        {
            // Each press counts as activity and ends the start-up state, even a press that is then
            // ignored because the screen is disabled.
            Settings.LastActiveTime = DateTime.Now.ToUniversalTime();
            Settings.InStartUp = false;
            if (!ScreenEnabled)
                return;
            // Stored before any popup opens, since the PIN path finishes later in
            // AuthenticationPopup_Disappearing, which reads this field.
            option = Option;

            // A one-time warning. After the popup is dismissed the flag is cleared and the press
            // is used up, so the user has to press again to navigate.
            if (Settings.ShowFullSyncWarning)
            {
                ServiceLocator.Logger.Information("Showing full sync warning message");
                ConfirmationPopupView confirmationPopup = new("The POS application needs to SYNC reference data. This may take several minutes to complete.", "Check the SYNC screen for a status update.", $"Please use the customer’s {Settings.MemberIdText} if you are unable to find their account whilst this process is running", "OK");
                await ServiceLocator.PopupService.Display(confirmationPopup);
                Settings.ShowFullSyncWarning = false;
                return;
            }

            // With refunds disabled, every press stops here. PINReentryTime is set one day into
            // the past and a yes/no popup is shown. Terminate_Disappearing then either opens the
            // login popup or clears enrolment and exits the app.
            if (!Settings.RefundsEnabled)
            {
                ServiceLocator.LogManager.Information("Refunds disabled Pin screen shown");
                Settings.PINReentryTime = DateTime.Now.AddDays(-1);
                passwordRequired = true;
                YesNoPopupView yesNoPopup = new YesNoPopupView("Warning : The credentials used to operate this POS are invalid.", "Please check the credentials to ensure your account is still active.", "Contact technical support on 555 0100 for assistance.", "Close application", "Continue");
                yesNoPopup.Disappearing += Terminate_Disappearing;
                await ServiceLocator.PopupService.Display(yesNoPopup);
                return;
            }
            else passwordRequired = Settings.CurrentEmployeeAccess == "Transaction" && accessRequirement == AccessRequirement.Either;
            // On this path passwordRequired was recomputed just above. It is true only when
            // CurrentEmployeeAccess is exactly "Transaction" and the requirement is Either. For
            // example, Reports pressed by a "Transaction" employee shows the PIN popup, while
            // Counter goes straight on.
            if (passwordRequired)
            {
                ServiceLocator.Logger.Information("Pin screen shown from MainPage");
                // The popup receives the access requirement. Its Disappearing handler, subscribed
                // next, carries on with the stored option or falls back to the dashboard.
                AuthenticationPopupView authenticationPopup = new(accessRequirement);
                authenticationPopup.Disappearing += AuthenticationPopup_Disappearing;
                await ServiceLocator.PopupService.Display(authenticationPopup);

            }
            else
            {
                // The version check runs only when metadata exists and the installed POSVersion
                // has a lower VersionValue than the metadata's versionNumber. Otherwise navigation
                // goes straight on.
                MetaData metadata = App.Database.GetMetaData();
                if (metadata != null && VersionValue(Settings.POSVersion) < VersionValue(metadata.versionNumber))
                {
                    // A MetaData download is started and not awaited, then the metadata is read
                    // again and the comparison repeated on that second read.
                    _ = SyncReferenceDataService.ProcessDataDownload(SyncTable.MetaData);
                    metadata = App.Database.GetMetaData();
                    if (VersionValue(Settings.POSVersion) < VersionValue(metadata.versionNumber))
                    {
                        // Runs when the update is marked forced or the stored check time differs
                        // from today's date converted to UTC. It records today's date and
                        // re-enables the screen. In every case navigation to the stored option
                        // follows.
                        if (metadata.forcedInstallation || Settings.VersionCheckTime != DateTime.Now.Date.ToUniversalTime())
                        {
                            Settings.VersionCheckTime = DateTime.Now.Date;
                            ServiceLocator.Logger.Information("Version Check Time set to " + Settings.VersionCheckTime);
                            ScreenEnabled = true;
                        }
                    }
                }
                // Reached without a PIN, whether or not the version branch ran, and uses the field
                // set at the top of this method.
                ProcessOptionPressed(option);
            }
        }
        catch (Exception ex)
        {
            // Rethrown after logging. When the call comes from a command lambda, the exception
            // ends that lambda's await.
            ServiceLocator.Logger.Error(ex, "method failed");
            throw;
        }
    }
    /// <summary>
    /// Closing handler for the invalid-credentials popup. It detaches itself first, then opens the
    /// login popup when NoPressed is set. Any other close clears DeviceEnrolled, saves settings and
    /// exits. The finally block re-enables the screen even when a cast or call throws.
    /// </summary>
    private void Terminate_Disappearing(object sender, EventArgs e)
    {
        try
        {
            // The sender has to be a YesNoPopupView whose BindingContext is a YesNoPopupViewModel.
            // Anything else throws InvalidCastException, which is logged and rethrown.
            YesNoPopupViewModel vm = (YesNoPopupViewModel)((YesNoPopupView)sender).BindingContext;
            ((YesNoPopupView)sender).Disappearing -= Terminate_Disappearing;
            if (vm.NoPressed)
            {
                Enrol();
            }
            else
            {
                // The cleared enrolment flag is saved before Utils.ExitApp, so the change is
                // written to settings before the exit call runs.
                Settings.DeviceEnrolled = false;
                SettingsService.SaveSettings();
                Utils.ExitApp("User opted to terminate after invalid credentials");
            }
        }
        catch (Exception ex)
        {
            ServiceLocator.Logger.Error(ex, nameof(Terminate_Disappearing));
            throw;
        }
        finally
        {
            ScreenEnabled = true;
        }
    }
    /// <summary>
    /// Shows the login popup. Being async void, it returns to Terminate_Disappearing at the first
    /// await, and the caller cannot observe its completion or its errors.
    /// </summary>
    private async void Enrol()
    {
        await ServiceLocator.PopupService.Display(new LoginUserPopupView());
    }
    /// <summary>
    /// Detaches itself from the YesNoPopupView that raised it. A sender of any other type throws on
    /// the cast, and that exception is logged and rethrown.
    /// </summary>
    private void Enrol_Disappearing(object sender, EventArgs e)
    {
        try
        {
            YesNoPopupViewModel vm = (YesNoPopupViewModel)((YesNoPopupView)sender).BindingContext;
            ((YesNoPopupView)sender).Disappearing -= Enrol_Disappearing;
        }
        catch (Exception ex)
        {
            ServiceLocator.Logger.Error(ex, "Reset_Disappearing");
            throw;
        }
    }
    /// <summary>
    /// Continues a press that needed a PIN. It detaches from the popup, then either refreshes the
    /// user name and processes the stored option or falls back to the dashboard. The finally block
    /// always re-enables the screen.
    /// </summary>
    protected void AuthenticationPopup_Disappearing(object sender, EventArgs e)
    {
        try
        {
            Settings.LastActiveTime = DateTime.Now.ToUniversalTime();
            ((AuthenticationPopupView)sender).Disappearing -= AuthenticationPopup_Disappearing;
            AuthenticationPopupViewModel vm = (AuthenticationPopupViewModel)((AuthenticationPopupView)sender).BindingContext;
            // On success the name is rebuilt because the PIN may belong to another employee. The
            // option saved by OptionPressedAsync is then processed.
            if (vm.Autheticated)
            {
                UserName = Regex.Replace(Settings.CurrentEmployeeName.ToUpper(), "[0-9]", "");
                UserName = UserName.Split(' ')[0];
                Settings.ReturnToMain = false;
                Settings.LastActiveTime = DateTime.Now.ToUniversalTime();
                ProcessOptionPressed(option);
            }
            else
            {
                // On failure a "ResetColors" message is sent to "MainPage" and the dashboard is
                // selected instead of the stored option.
                Settings.ReturnToMain = false;
                Settings.LastActiveTime = DateTime.Now.ToUniversalTime();
                MessagingService.Instance.Send<string, string>("MainPage", "ResetColors", string.Empty);
                ProcessOptionPressed(OptionSelected.Dashboard);
            }

        }
        catch (Exception ex)
        {
            ServiceLocator.Logger.Error(ex, "method failed");
            throw;
        }
        finally
        {
            ScreenEnabled = true;
        }
    }

    /// <summary>
    /// Same rule as the constructor: upper case, digits removed, first word kept, so "ab cd3"
    /// becomes "AB".
    /// </summary>
    private void UserChanged()
    {
        UserName = Regex.Replace(Settings.CurrentEmployeeName.ToUpper(), "[0-9]", "");
        UserName = UserName.Split(' ')[0];
    }
    /// <summary>
    /// Switches the screen to one option. It clears every image and view, then sets the chosen
    /// option's image, colours and view, stores it and its access requirement in Settings, logs it,
    /// and re-enables the screen in each case. An OptionSelected value with no case leaves every
    /// view hidden.
    /// </summary>
    private void ProcessOptionPressed(OptionSelected Option)
    {
        try
        {
            Settings.LastActiveTime = DateTime.Now.ToUniversalTime();
            Settings.InStartUp = false;

            // The resets come first so the previous selection's image and view are cleared before
            // the new one is set. Run afterwards, they would overwrite the new selection.
            ResetButtons();
            ResetViews();
            SetColors();
            switch (Option)
            {
                case OptionSelected.Dashboard:
                    // Each case stores its option as an int so ShowPanel can reopen it. Counter,
                    // BagDrop, Collect, Bins, Manifest, Support and UserPanel store Transaction as
                    // the requirement; Reports, Sync and Settings store Either.
                    Settings.CurrentMainMenuPanel = (int)OptionSelected.Dashboard;
                    Settings.CurrentAccessRequirement = (int)AccessRequirement.Transaction;
                    // Receivers match these message names by exact string, so the spelling
                    // "DashboadSelected" has to stay the same on both sides.
                    MessagingService.Instance.Send<string, string>(nameof(MainPageViewModel), "DashboadSelected", "");
                    // A selected icon name is the base name, then ImageSuffix, then ".png". With a
                    // suffix of "_x" this gives "lorvodor_logo_x.png". Unlike the other buttons,
                    // the dashboard gets no highlight colours.
                    DashboardImage = imagePath + "lorvodor_logo" + Settings.ImageSuffix + ".png";
                    DashboardViewIsVisible = true;
                    ServiceLocator.Logger.LogNavigation("Dashboad");
                    ScreenEnabled = true;
                    _ = Connectivity.NetworkAccess;
                    break;
                case OptionSelected.Counter:
                    Settings.CurrentMainMenuPanel = (int)OptionSelected.Counter;
                    Settings.CurrentAccessRequirement = (int)AccessRequirement.Transaction;
                    // The selected image is the base name followed by Settings.ImageSuffix, in
                    // place of the "_white" form set by ResetButtons. With a suffix "_x" this
                    // gives "counter_x.png".
                    CounterImage = imagePath + "counter" + Settings.ImageSuffix + ".png";
                    CounterBackgroundColor = SelectedbackroundColor;
                    CounterTextColor = SelectedTextColor;
                    CounterViewIsVisible = true;
                    ServiceLocator.Logger.LogNavigation("Counter");
                    MessagingService.Instance.Send<string, string>(nameof(MainPageViewModel), "CounterSelected", "");
                    ScreenEnabled = true;
                    break;
                case OptionSelected.BagDrop:
                    Settings.CurrentMainMenuPanel = (int)OptionSelected.BagDrop;
                    Settings.CurrentAccessRequirement = (int)AccessRequirement.Transaction;
                    BagDropImage = imagePath + "bagdrop" + Settings.ImageSuffix + ".png";
                    BagdropBackgroundColor = SelectedbackroundColor;
                    BagdropTextColor = SelectedTextColor;
                    BagDropViewIsVisible = true;
                    ServiceLocator.Logger.LogNavigation("BagDrop");
                    MessagingService.Instance.Send<string, string>(nameof(MainPageViewModel), "BagDropSelected", "");
                    ScreenEnabled = true;
                    break;
                case OptionSelected.Collect:
                    Settings.CurrentMainMenuPanel = (int)OptionSelected.Collect;
                    Settings.CurrentAccessRequirement = (int)AccessRequirement.Transaction;
                    // When the POS state is "WA" the "_wa" marker goes after ImageSuffix. With
                    // suffix "_x" this gives "collect_x_wa.png", and otherwise "collect_x.png".
                    CollectImage = Settings.POSStateAbbrev == "WA" ? imagePath + "collect" + Settings.ImageSuffix + "_wa.png" : imagePath + "collect" + Settings.ImageSuffix + ".png";
                    CollectBackgroundColor = SelectedbackroundColor;
                    CollectTextColor = SelectedTextColor;
                    CollectViewIsVisible = true;
                    ServiceLocator.Logger.LogNavigation("Collect");
                    MessagingService.Instance.Send<string, string>(nameof(MainPageViewModel), "CollectSelected", "");
                    ScreenEnabled = true;
                    break;
                case OptionSelected.Bins:
                    Settings.CurrentMainMenuPanel = (int)OptionSelected.Bins;
                    Settings.CurrentAccessRequirement = (int)AccessRequirement.Transaction;
                    BinsImage = imagePath + "bins" + Settings.ImageSuffix + ".png";
                    BinsBackgroundColor = SelectedbackroundColor;
                    BinsTextColor = SelectedTextColor;
                    BinsViewIsVisible = true;
                    ServiceLocator.Logger.LogNavigation("Bins");
                    MessagingService.Instance.Send<string, string>(nameof(MainPageViewModel), "BinsSelected", "");
                    ScreenEnabled = true;
                    break;
                case OptionSelected.Manifest:
                    // Manifest, Sync and Settings start ProcessCoordinationServices(false) without
                    // awaiting it, so the panel is shown while that call continues.
                    _ = SyncCoordinationServiceDataService.ProcessCoordinationServices(false);
                    Settings.CurrentAccessRequirement = (int)AccessRequirement.Transaction;
                    Settings.CurrentMainMenuPanel = (int)OptionSelected.Manifest;
                    ManifestBackgroundColor = SelectedbackroundColor;
                    ManifestTextColor = SelectedTextColor;
                    ManifestImage = imagePath + "manifest" + Settings.ImageSuffix + ".png";
                    ManifestViewIsVisible = true;
                    ServiceLocator.Logger.LogNavigation("Manifest");
                    MessagingService.Instance.Send<string, string>(nameof(MainPageViewModel), "ManifestSelected", "");
                    ScreenEnabled = true;
                    break;
                case OptionSelected.Reports:
                    Settings.CurrentMainMenuPanel = (int)OptionSelected.Reports;
                    Settings.CurrentAccessRequirement = (int)AccessRequirement.Either;
                    ReportsBackgroundColor = SelectedbackroundColor;
                    ReportsTextColor = SelectedTextColor;
                    ReportsImage = imagePath + "reports" + Settings.ImageSuffix + ".png";
                    ReportsViewIsVisible = true;
                    ServiceLocator.Logger.LogNavigation("Reports");
                    MessagingService.Instance.Send<string, string>(nameof(MainPageViewModel), "ReportsSelected", "");
                    ScreenEnabled = true;
                    break;
                case OptionSelected.Sync:
                    _ = SyncCoordinationServiceDataService.ProcessCoordinationServices(false);
                    Settings.CurrentAccessRequirement = (int)AccessRequirement.Either;
                    Settings.CurrentMainMenuPanel = (int)OptionSelected.Sync;
                    SyncImage = imagePath + "sync" + Settings.ImageSuffix + ".png";
                    SyncBackgroundColor = SelectedbackroundColor;
                    SyncTextColor = SelectedTextColor;
                    SyncViewIsVisible = true;
                    ServiceLocator.Logger.LogNavigation("Sync");
                    MessagingService.Instance.Send<string, string>(nameof(MainPageViewModel), "SyncSelected", "");
                    ScreenEnabled = true;
                    break;
                case OptionSelected.Settings:
                    _ = SyncCoordinationServiceDataService.ProcessCoordinationServices(false);
                    Settings.CurrentAccessRequirement = (int)AccessRequirement.Either;
                    Settings.CurrentMainMenuPanel = (int)OptionSelected.Settings;
                    SettingsImage = imagePath + "settings" + Settings.ImageSuffix + ".png";
                    SettingsBackgroundColor = SelectedbackroundColor;
                    SettingsTextColor = SelectedTextColor;
                    SettingsViewIsVisible = true;
                    ServiceLocator.Logger.LogNavigation("Settings");
                    MessagingService.Instance.Send<string, string>(nameof(MainPageViewModel), "SettingsSelected", "");
                    ScreenEnabled = true;
                    break;
                case OptionSelected.Support:
                    Settings.CurrentMainMenuPanel = (int)OptionSelected.Support;
                    Settings.CurrentAccessRequirement = (int)AccessRequirement.Transaction;
                    SupportImage = imagePath + "support" + Settings.ImageSuffix + ".png";
                    SupportBackgroundColor = SelectedbackroundColor;
                    SupportTextColor = SelectedTextColor;
                    SupportViewIsVisible = true;
                    ServiceLocator.Logger.LogNavigation("Support");
                    MessagingService.Instance.Send<string, string>(nameof(MainPageViewModel), "SupportSelected", "");
                    ScreenEnabled = true;
                    break;
                // Unlike the other cases, the user panel sends no selection message. It only
                // updates its image, colours and view.
                case OptionSelected.UserPanel:
                    Settings.CurrentMainMenuPanel = (int)OptionSelected.UserPanel;
                    Settings.CurrentAccessRequirement = (int)AccessRequirement.Transaction;
                    UserImage = imagePath + "account" + Settings.ImageSuffix + ".png";
                    UserBackgroundColor = SelectedbackroundColor;
                    UserTextColor = SelectedTextColor;
                    UserViewIsVisible = true;
                    ServiceLocator.Logger.LogNavigation("User");
                    ScreenEnabled = true;
                    break;
            }
        }
        catch (Exception ex)
        {
            ServiceLocator.Logger.Error(ex, "ProcessOptionPressed(OptionSelected Option) method failed");
            throw;
        }
    }
    private void SetColors()
    {

    }
    /// <summary>
    /// Sets every button image to its unselected form. Ten of them use a fixed "_white" name;
    /// Collect adds "_wa" for the "WA" state. The dashboard keeps the ImageSuffix name, which is
    /// the same name ProcessOptionPressed gives it when selected.
    /// </summary>
    private void ResetButtons()
    {
        try
        {
            DashboardImage = imagePath + "lorvodor_logo" + Settings.ImageSuffix + ".png";
            CounterImage = imagePath + "counter_white.png";
            BinsImage = imagePath + "bins_white.png";
            BagDropImage = imagePath + "bagdrop_white.png";
            CollectImage = Settings.POSStateAbbrev == "WA" ? imagePath + "collect_white_wa.png" : imagePath + "collect_white.png";
            ManifestImage = imagePath + "manifest_white.png";
            ReportsImage = imagePath + "reports_white.png";
            SyncImage = imagePath + "sync_white.png";
            SupportImage = imagePath + "support_white.png";
            SettingsImage = imagePath + "settings_white.png";
            UserImage = imagePath + "account_white.png";

        }
        catch (Exception ex)
        {
            ServiceLocator.Logger.Error(ex, "ResetButtons() method failed");
            throw;
        }
    }
    /// <summary>
    /// Hides all eleven panels. Each setter announces a change only for a flag that was true.
    /// </summary>
    private void ResetViews()
    {
        try
        {
            DashboardViewIsVisible = false;
            CounterViewIsVisible = false;
            BinsViewIsVisible = false;
            BagDropViewIsVisible = false;
            CollectViewIsVisible = false;
            SyncViewIsVisible = false;
            ManifestViewIsVisible = false;
            ReportsViewIsVisible = false;
            SettingsViewIsVisible = false;
            SupportViewIsVisible = false;
            UserViewIsVisible = false;
        }
        catch (Exception ex)
        {
            ServiceLocator.Logger.Error(ex, "ResetViews() method failed");
            throw;
        }
    }
    /// <summary>
    /// Forwards a property name to OnPropertyChanged. Every data property setter calls it straight
    /// after OnPropertyChanged.
    /// </summary>
    private void PropertyChanged(string propertyName)
    {
        OnPropertyChanged(propertyName);
    }
}
