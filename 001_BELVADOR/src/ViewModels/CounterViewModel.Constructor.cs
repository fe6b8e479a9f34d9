/*
 * Sets up the counter screen's view model. The constructor seeds display state from Settings,
 * binds the screen's commands to their handlers, and loads shipper units, bays, container return
 * points and photo ID types from the local database. It also subscribes to bin, mode-change and
 * sync messages, and every one of them funnels into OnMessageReceived. Container return point
 * choice runs through SetCRPs and the popup opened by CRPAsync, whose Disappearing handler writes
 * the pick back to Settings. Bag issues are chosen in a multi-select popup and turned into display
 * text, with a no-bag-label state that hides scheme entry. CheckPostcode, CheckScheme and
 * CheckForNickName validate or resolve what the operator typed, and CalculateServiceFee derives
 * the fee string.
 */
using System.Text.RegularExpressions;
using AsyncAwaitBestPractices;
using BELVADOR.App.UI.Services;
using BELVADOR.Views.Popups;
using BELVADOR.Database;
using BELVADOR.Enum;
using BELVADOR.Models;
using BELVADOR.Models.Sqlite;
using BELVADOR.Services;
using BELVADOR.Setting;
using CommunityToolkit.Mvvm.ComponentModel;
using Microsoft.Extensions.Logging;
using NodaTime;

namespace BELVADOR.ViewModels;

public partial class CounterViewModel : BaseViewModel
{
    private string TransactionType = string.Empty;
    private string AgreementIdSaved = string.Empty;
    private string AgreementType = string.Empty;

    private string _ServiceProviderName = string.Empty;

    private string qrCodeCharity = string.Empty;

    private bool showPrefferedPayment = true;

    private string _ServiceFee = "";
    private string _PerContainer = "";

    private List<CustomerV513> Groups = [];

    private List<MaterialType> savedmaterialTypes = new List<MaterialType>();

    private bool _ShowSchemeId = true;

    /// <summary>
    /// Array of 21 bay lists; each element stays null until something assigns a list to that slot,
    /// so readers must not assume a list is present.
    /// </summary>
    private List<MaterialBay>[] RememberedBays = new List<MaterialBay>[21];

    private List<string> SplitListOfBays = [];

    private bool _GSTApplicable = true;

    private string imagePath = string.Empty;
    private string LocationId = string.Empty;

    private int _selectedBay = 1;

    //Bag Stuff
    private List<BagDropIssue> _BagIssues = [];

    private List<string> _LoyalitySchemes = [];
    private List<MaterialType> _MaterialTypes = [];

    private List<string> _Row1BayList = [];

    private List<string> _Row2BayList = [];

    private List<string> _Row3BayList = [];

    private List<string> _Row4BayList = [];

    private List<string> _Row5BayList = [];

    private List<string> _Row6BayList = [];

    private List<string> _Row7BayList = [];

    private List<string> _Row8BayList = [];

    private List<string> _Row9BayList = [];

    private List<string> _Row10BayList = [];

    private List<string> _Row11BayList = [];

    private List<string> _Row12BayList = [];

    private List<string> _Row13BayList = [];

    private List<string> _Row14BayList = [];

    private List<string> _Row15BayList = [];

    /// <summary>
    /// These per-row arrays have 16 slots while the named row bay lists below run from 1 to 15; the
    /// constructor starts row colouring with SetRowColor(0).
    /// </summary>
    private readonly string[] _RowBackgroundColor = new string[16];
    private readonly string[] _RowTextColor = new string[16];
    private readonly bool[] _RowIsEnabled = new bool[16];
    private readonly bool[] _RowIsVisible = new bool[16];
    private readonly bool[] _ButtonRowIsVisible = new bool[16];
    private readonly bool[] _BayIsEnabled = new bool[16];
    private readonly bool[] _BayEnabled = new bool[16];
    private readonly string[] _Entrytxt = new string[16];

    /// <summary>
    /// Bay button enablement uses 20 slots, a different size from the 16-slot row arrays above, so
    /// indexes valid here are not all valid there.
    /// </summary>
    private readonly bool[] _BayButtonIsEnabled = new bool[20];

    private readonly string[] _RowBays = new string[16];

    /// <summary>
    /// Start as empty instances rather than null, so code reading the last print job before any
    /// receipt has printed still has an object to work with.
    /// </summary>
    private ReceiptPrintJob LastPrinterJob = new();
    private ReceiptPrintJobExtension LastPrinterJobExtension = new();

    public bool SchemeValid = true;

    /// <summary>
    /// Written by CheckPostcode on most of its return paths; the donation-without-charity early
    /// return leaves it unchanged.
    /// </summary>
    public bool PostcodeValid = true;

    /// <summary>
    /// Kept between popup openings so BagIssueAsync can pass the previous choice back in and the
    /// popup shows it preselected.
    /// </summary>
    private List<string> selectedBagDropIssues = new List<string>();


    public CounterViewModel()
    {
        // Any failure during construction is logged and rethrown, so the view model is never
        // handed out half built.
        try
        {
            Settings.LastActiveTime = DateTime.Now.ToUniversalTime();
            ScreenEnabled = true;
            btnHelpEnabled = true;
            MemberSelected = true;
            SchemeEntryEnabled = true;
            SearchText = "Member search";
            MemberIdText = Settings.MemberIdText;
            imagePath = string.Empty;

            // C4GS-235
            CounterScanButtonVisible = Settings.DevicePlatform != "UWP";
            LabelSchemeIdColumnSpan = Settings.DevicePlatform == "UWP" ? 2 : 1;

            Settings.LastActiveTime = DateTime.Now.ToUniversalTime();
            
            Title = "CounterViewModel";
            StatusText = "This is a non-production (Development) version";

            NetworkStatus = Settings.ApplicationMainColor;
            NetworkStatusText = "Sync OK";
            PrinterStatus = "DarkGray";
            CoordStatus = Settings.ApplicationErrorColor;

            if (Settings.SelectedReceiptPrinter == "No receipt printer") PrinterStatus = "DarkGray";
            if (Settings.SelectedReceiptPrinter == "None") PrinterStatus = "DarkGray";

            // Which payment buttons appear comes straight from the payment methods enabled in
            // Settings.
            NonMemberButtonIsVisible = Settings.CashPaymentMethod;
            EFTRefundButtonIsVisable = Settings.SchemePaymentMethod;
            OtherPaymentButtonIsVisable = Settings.OtherPaymentMethod;

            SetRowColor(0);

            BagIssueText = "Select bag issue";
            CaptureSchemeIdForCash = Settings.CaptureSchemeIdForCash;

            // Each UI command is bound to its own setup handler; the bay, setup and row commands
            // are numbered one-to-one with their handlers.
            CRPCommand = new Command(Setup);
            BagIssueCommand = new Command(BagIssueSetup);
            CashRefundPressedCommand = new Command(ProcessCashButtonSelectedSetup);
            EFTRefundPressedCommand = new Command(ProcessEFTButtonSelectedSetup);
            DonationPaymentPressedCommand = new Command(ProcessDonationButtonSelectedSetup);
            Group1Command = new Command(ProcessGroupButtonSelected1Setup);
            Group2Command = new Command(ProcessGroupButtonSelected2Setup);
            Group3Command = new Command(ProcessGroupButtonSelected3Setup);
            MemberPressedCommand = new Command(ProcessMemberButtonSelectedSetup);
            NonMemberPressedCommand = new Command(ProcessNonMemberButtonSelectedSetup);
            SchemeIdPressedCommand = new Command(SchemeIdSetup);
            OtherPaymentPressedCommand = new Command(ProcessOtherPaymentButtonSelectedSetup);
            ProductSearchCommand = new Command(CSButtonSelectedSetup);
            Bay1PressedCommand = new Command(BayPressed1Setup);
            Bay2PressedCommand = new Command(BayPressed2Setup);
            Bay3PressedCommand = new Command(BayPressed3Setup);
            Bay4PressedCommand = new Command(BayPressed4Setup);
            Bay5PressedCommand = new Command(BayPressed5Setup);
            Bay6PressedCommand = new Command(BayPressed6Setup);
            Bay7PressedCommand = new Command(BayPressed7Setup);
            Bay8PressedCommand = new Command(BayPressed8Setup);
            Bay9PressedCommand = new Command(BayPressed9Setup);
            Bay10PressedCommand = new Command(BayPressed10Setup);
            Bay11PressedCommand = new Command(BayPressed11Setup);
            Bay12PressedCommand = new Command(BayPressed12Setup);
            Setup1PressedCommand = new Command(BayCommandPressed1Setup);
            Setup2PressedCommand = new Command(BayCommandPressed2Setup);
            Setup3PressedCommand = new Command(BayCommandPressed3Setup);
            Setup4PressedCommand = new Command(BayCommandPressed4Setup);
            Setup5PressedCommand = new Command(BayCommandPressed5Setup);
            Setup6PressedCommand = new Command(BayCommandPressed6Setup);
            Setup7PressedCommand = new Command(BayCommandPressed7Setup);
            Setup8PressedCommand = new Command(BayCommandPressed8Setup);
            Setup9PressedCommand = new Command(BayCommandPressed9Setup);
            Setup10PressedCommand = new Command(BayCommandPressed10Setup);
            Setup11PressedCommand = new Command(BayCommandPressed11Setup);
            Setup12PressedCommand = new Command(BayCommandPressed12Setup);
            Setup13PressedCommand = new Command(BayCommandPressed13Setup);
            Setup14PressedCommand = new Command(BayCommandPressed14Setup);
            Setup15PressedCommand = new Command(BayCommandPressed15Setup);
            Row1BayCommand = new Command(BayCommand1Setup);
            Row2BayCommand = new Command(BayCommand2Setup);
            Row3BayCommand = new Command(BayCommand3Setup);
            Row4BayCommand = new Command(BayCommand4Setup);
            Row5BayCommand = new Command(BayCommand5Setup);
            Row6BayCommand = new Command(BayCommand6Setup);
            Row7BayCommand = new Command(BayCommand7Setup);
            Row8BayCommand = new Command(BayCommand8Setup);
            Row9BayCommand = new Command(BayCommand9Setup);
            Row10BayCommand = new Command(BayCommand10Setup);
            Row11BayCommand = new Command(BayCommand11Setup);
            Row12BayCommand = new Command(BayCommand12Setup);
            Row13BayCommand = new Command(BayCommand13Setup);
            Row14BayCommand = new Command(BayCommand14Setup);
            Row15BayCommand = new Command(BayCommand15Setup);
            ResetPressedCommand = new Command(ResetTransactionCommandSetup);
            ReprintPressedCommand = new Command(ReprintButtonPressedCommandSetup);
            HidePressedCommand = new Command(HideCounterViewCommandSetup);
            DonePressedCommand = new Command(DoneSetup);
            PrinterStatusCommand = new Command(GetPrinterStatusSetup);
            TransactionUploadStatusCommand = new Command(GetTransactionUploadStatusSetup);
            CoordinationStatusCommand = new Command(GetCoordinationStatusSetup);
            SearchmemberPressedCommand = new Command(SearchmemberPressedCommandSetup);
            SearchCharityPressedCommand = new Command(SearchCharityPressedCommandSetup);
            PrintPressedCommand = new Command(Print);

            // Backing fields and public collections are both reset to empty so bindings never see
            // null before the database loads below fill them.
            _UITransactionMaterials = [];
            _Participants = [];
            _activeShipperUnits = [];
            _bays = [];
            BagIssues = [];
            Participants = [];
            ActiveShipperUnits = [];
            Bays = [];

            PrintButtonText = "Confirm & pay";
            PayVisible = false;

            {
                MaterialTypesVisible = true;
                PhotoIDVisible = false;
            }


            ResetMemberNonMember();


            // Active shipper units are loaded before the material type rows and bays are reset.
            ActiveShipperUnits = App.App.Database.GetShipperUnits(ShipperUnitState.Active);
            ResetMaterialTypeRows();
            ResetBays();

            // Participants is loaded here, and SetCRPs reloads it and picks the selected return
            // point from it.
            Participants = GetContainerReturnPoints();

            UpdateStatuses("constructor");

            SetCRPs();

            // Subscribe to messages
            MessagingService.Instance.Subscribe<string, string>("BinsViewModel", "BinActivated", (sender, payload) => OnMessageReceived());
            MessagingService.Instance.Subscribe<string, string>("BinsViewModel", "BinReplaced", (sender, payload) => OnMessageReceived());
            MessagingService.Instance.Subscribe<string, string>("BinsViewModel", "BinEdited", (sender, payload) => OnMessageReceived());
            MessagingService.Instance.Subscribe<string, string>("BinsViewModel", "BinSynced", (sender, payload) => OnMessageReceived());
            MessagingService.Instance.Subscribe<string, string>("MainPageViewModel", "CounterSelected", (sender, payload) => OnMessageReceived());
            MessagingService.Instance.Subscribe<string, string>("MainPageViewModel", "BagDropSelected", (sender, payload) => OnMessageReceived());
            MessagingService.Instance.Subscribe<string, string>("MainPageViewModel", "CollectSelected", (sender, payload) => OnMessageReceived());
            MessagingService.Instance.Subscribe<string, string>("SyncReferenceDataService", "SyncCompleted", (sender, payload) => OnMessageReceived());
            MessagingService.Instance.Subscribe<string, string>("SyncReferenceDataService", "SyncInProgress", (sender, payload) => OnMessageReceived());
            MessagingService.Instance.Subscribe<string, string>("SyncTransactionDataService", "SyncCompleted", (sender, payload) => OnMessageReceived());
            MessagingService.Instance.Subscribe<string, string>("SyncReferenceDataService", "ContainerReturnPoint", (sender, payload) => OnMessageReceived());

            LabelIDNumberText = "ID Number";

            IDTypeCommand = new Command(IDTypeCommandPressedAsetup, canExecute: () => true);
            ClosePressedCommand = new Command(ClosePressed, canExecute: () => true);
            // When photo ID types exist, the first one becomes the default verification type;
            // otherwise a prompt text is shown and no ID is set.
            List<PhotoIdType> photoIdTypes = App.App.Database.GetPhotoIdType();
            if (photoIdTypes.Count > 0)
            {
                VerificationTypeId = photoIdTypes[0].PhotoId;
                VerificationTypeName = photoIdTypes[0].Name;
                IsVisibleCommercialAgreement = false;
                // Whether the stat dec section shows follows StatDecRequired at the moment the
                // constructor runs.
                IsVisibleStatDec = StatDecRequired;
            }
            else
            {
                VerificationTypeName = "Select Photo Id Type";
            }


        }
        catch (System.Exception e)
        {
            ServiceLocator.Logger.Error(e, "CheckSchemeId");
            throw;
        }
    }

    /// <summary>
    /// Reloads the return points and re-picks the selection only when their count differs from the
    /// count saved on the previous call, so an unchanged list keeps the operator's current choice.
    /// </summary>
    private void SetCRPs()
    {
        Participants = GetContainerReturnPoints();

        if (Participants.Count != saveCRPcount)
        {
            // Defaults to the first return point, then switches to the one whose id matches
            // Settings.ContainerReturnPoint if present. For example, with ids A, B, C and a
            // configured id B, the selection ends on B.
            SelectedCRP = Settings.CRPLabel + SelectedCrpSeperator + Participants[0].name;
            Settings.RefundContainerReturnPoint = Participants[0].id;
            foreach (ContainerReturnPoint62 item in Participants)
            {
                if (item.id == Settings.ContainerReturnPoint)
                {
                    SelectedCRP = Settings.CRPLabel + SelectedCrpSeperator + item.name;
                    Settings.RefundContainerReturnPoint = item.id;
                    break;
                }
            }
        }

        // Saved after every call, even when nothing was re-picked, so the next call compares
        // against the latest count.
        saveCRPcount = Participants.Count;
    }

    /// <summary>
    /// Enablepaymentsbtn and Disbalepaymentsbtn toggle the same seven flags in opposite directions
    /// and are meant to be used as a pair.
    /// </summary>
    private void Enablepaymentsbtn()
    {
        OtherButtonEnable = true;
        GroupButtonEnable = true;
        DonationButtonEnable = true;
        SchemeButtonEnable = true;
        CashButtonEnable = true;
        PrintButtonEnabled = true;
        IsResetVisible = true;
    }
    private void Disbalepaymentsbtn()
    {
        OtherButtonEnable = false;
        GroupButtonEnable = false;
        DonationButtonEnable = false;
        SchemeButtonEnable = false;
        CashButtonEnable = false;
        PrintButtonEnabled = false;
        IsResetVisible = false;
    }

    // Define an event that triggers the refresh
    public event RefreshRequestedEventHandler RefreshRequested;
    /// <summary>
    /// Raises RefreshRequested with EventArgs.Empty; the null-conditional call makes it a no-op
    /// when nothing has subscribed.
    /// </summary>
    public virtual void OnRefreshRequested()
    {
        RefreshRequested?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// Disables the screen and flags that a popup is showing before displaying the return point
    /// list; Page_Disappearing4 undoes both when the popup closes.
    /// </summary>
    public async Task CRPAsync()
    {
        try
        {
            Settings.LastActiveTime = DateTime.Now.ToUniversalTime();
            ScreenEnabled = false;
            var popup = new SmallListSelectionPopupView(Participants, "Select " + Settings.CRPFullLabel.ToLower());
            Settings.ShowingPopup = true;
            // The handler is attached per popup and detaches itself when it runs, so repeated
            // openings do not stack handlers.
            popup.Disappearing += Page_Disappearing4;
            await ServiceLocator.PopupService.Display(popup);
        }
        catch (System.Exception ex)
        {
            ServiceLocator.Logger.Error(ex, "method failed");
            throw;
        }
    }

    /// <summary>
    /// Reads the chosen item from the popup's view model and matches it back to a Participants
    /// entry; the screen is re-enabled whether or not anything was picked.
    /// </summary>
    private void Page_Disappearing4(object sender, EventArgs e)
    {
        Settings.LastActiveTime = DateTime.Now.ToUniversalTime();
        Settings.ShowingPopup = false;
        var viewModel = (SmallListSelectionPopupViewModel)((SmallListSelectionPopupView)sender).BindingContext;
        ((SmallListSelectionPopupView)sender).Disappearing -= Page_Disappearing4;

        if (viewModel.SelectedSmallSelectionListItem != null)
            foreach (ContainerReturnPoint62 item in Participants)
            {
                // Null suburb and postcode are replaced with empty strings in the Participants
                // items themselves, because string.Contains throws on a null argument and an empty
                // string always matches.
                if (item.suburb == null)
                {
                    item.suburb = "";
                }

                if (item.postCode == null)
                {
                    item.postCode = "";
                }


                // A match needs the same id, and the displayed name must contain the item's name,
                // suburb and postcode; the first match wins and updates both
                // Settings.RefundContainerReturnPoint and the SelectedCRP label.
                if (viewModel.SelectedSmallSelectionListItem.Name.Contains(item.name) &&
                    viewModel.SelectedSmallSelectionListItem.Name.Contains(item.suburb) &&
                    viewModel.SelectedSmallSelectionListItem.Name.Contains(item.postCode) &&
                    viewModel.SelectedSmallSelectionListItem.Id.Equals(item.id))
                {
                    Settings.RefundContainerReturnPoint = item.id;
                    SelectedCRP = Settings.CRPLabel + SelectedCrpSeperator + item.name;
                    ServiceLocator.Logger.Information("Selected CRP site {SelectedCRP} in screen {CounterBagDropMode}", SelectedCRP, CounterBagDropMode);

                    break;
                }
            }
        ScreenEnabled = true;
    }

    /// <summary>
    /// Closes any popup that is already open, ignoring failures from that close, then reloads bag
    /// issues from the database and shows them in a multi-select popup.
    /// </summary>
    public async Task BagIssueAsync()
    {
        try
        {
            Settings.LastActiveTime = DateTime.Now.ToUniversalTime();
            ScreenEnabled = true;
            try
            {
                await ServiceLocator.PopupService.Close();
            }
            catch (Exception)
            {
            }

            BagIssues = App.App.Database.GetBagIssues();
            var popupViewModel = new MultiSelectionListPopupViewModel(BagIssues.Select(x => x.Name), selectedBagDropIssues, 6, "Select bag issues");
            var popup = new MultiSelectionListPopupView(popupViewModel);
            // A dismissed popup can return null; it is turned into an empty list, which
            // ProcessBagDropSelection treats as clearing the bag issue.
            selectedBagDropIssues =  await ServiceLocator.PopupService.Display<List<string>>(popup).ConfigureAwait(true);

            if (selectedBagDropIssues == null)
            {
                selectedBagDropIssues = [];
            }

            ProcessBagDropSelection(selectedBagDropIssues); 
        }
        catch (Exception)
        {
            throw;
        }
    }

    /// <summary>
    /// Turns the selected issue names into SelectedBagIssue and BagIssueText. An empty selection
    /// clears both and leaves no-bag-label mode; otherwise scheme entry is re-shown before the
    /// names are joined.
    /// </summary>
    private void ProcessBagDropSelection(IEnumerable<string> bagDropIssues)
    {
        ScreenEnabled = true;
        var now = DateTime.Now;
        Settings.LastActiveTime = now.ToUniversalTime();
        if (!bagDropIssues.Any())
        {
            if (NoBagLabel)
                UnshowNoBagLabelMessage();
            SelectedBagIssue = null;
            BagIssueText = "Selected bag issue : No Bag Issue";
            return;
        }

        SchemeIdText = Settings.MemberIdText;

        ShowCounterScanButton = Settings.DevicePlatform != "UWP";
        if (NoBagLabel) SchemeEntrytxt = string.Empty;
        NoBagLabel = false;
        SchemeIdEntryIsVisible = true;
        {
            int i = 0;
            // The first name replaces any earlier SelectedBagIssue and later names are appended.
            // For example, "Torn" then "No bag label" gives "Torn, No bag label" and the text
            // "Selected bag issues : 2 issues".
            foreach (var bagDropIssue in bagDropIssues)
            {
                if (i > 0)
                {
                    SelectedBagIssue = SelectedBagIssue + ", " + bagDropIssue;
                }
                else
                {
                    SelectedBagIssue = bagDropIssue;
                }
                i++;

                if (CounterBagDropMode == CounterMode.ReMix)
                {
                    if (NoBagLabel)
                        UnshowNoBagLabelMessage();
                    // In ReMix mode, an issue whose name contains "no bag label" in any letter
                    // case queues ShowNoBagLabelMessage on the main thread after a 50 ms delay, so
                    // it runs after this method has finished resetting NoBagLabel and the entry
                    // fields.
                    if (bagDropIssue.ToLower().Contains("No bag label".ToLower()))
                    {
                        SchemeEntrytxt = string.Empty;
                        MainThread.BeginInvokeOnMainThread(async () =>
                        {
                            await Task.Delay(50).ConfigureAwait(true);
                            ShowNoBagLabelMessage();
                        });

                    }
                }
            }
            // A single issue is shown by name; two or more are shown only as a count.
            if (i == 1)
            {
                BagIssueText = "Selected bag issue : " + SelectedBagIssue;
            }
            else
            {
                BagIssueText = "Selected bag issues : " + i + " issues";
            }

        }
            
    }

    /// <summary>
    /// Leaves no-bag-label mode: the scheme ID entry and scan button come back, the typed scheme ID
    /// is cleared and the print button is disabled again.
    /// </summary>
    private void UnshowNoBagLabelMessage()
    {
        NoBagLabel = false;
        SchemeIdEntryIsVisible = true;
        SchemeIdText = string.Empty;
        SchemeEntrytxt = string.Empty;
        ShowCounterScanButton = true;
        PrintButtonEnabled = false;
        PrintEnabled = true;
        Preferredpayment1Visible = false;
    }

    /// <summary>
    /// Enters no-bag-label mode: it hides scheme ID entry and the scan button and enables printing,
    /// so a transaction can go ahead without a scheme ID.
    /// </summary>
    private async void ShowNoBagLabelMessage()
    {
        NoBagLabel = true;
        SchemeIdEntryIsVisible = false;
        SchemeIdText = string.Empty;
        SchemeEntrytxt = string.Empty;
        ShowCounterScanButton = false;
        PrintButtonEnabled = true;
        PrintEnabled = true;
    }

    /// <summary>
    /// Checks run in order and the first that applies decides the result. A donation without a
    /// charity fails at once. Ticking no postcode, leaving an empty postcode while the checkbox is
    /// hidden, or choosing EFT refund all pass. Any other empty postcode fails, and then the length
    /// and pattern checks run. CustomerName doubles as the error message shown.
    /// </summary>
    public bool CheckPostcode(string postcode)
    {
        try
        {
            CustomerName = string.Empty;

            if ((DonationRefundSelected) && (string.IsNullOrEmpty(CharityName)))
            {
                return false;
            }

            if (NoPostcode)
            {
                PostcodeValid = true;
                return true;
            }

            if ((!NoPostcodeCheckIsVisible) && postcode == string.Empty)
            {
                PostcodeValid = true;
                return true;
            }

            if (EFTRefundSelected)
            {
                PostcodeValid = true;
                return true;
            }

            if (!NoPostcodeCheckIsVisible && postcode == string.Empty)
            {
                NoPostcode = true;
                PostcodeValid = true;
                return true;
            }

            if (NoPostcode)
            {
                PostcodeValid = true;
                return true;
            }

            if (postcode == string.Empty && !NoPostcode)
            {
                PostcodeValid = false;
                return false;
            }

            if (postcode != string.Empty && NoPostcode)
            {
                PostcodeValid = false;
                return false;
            }

            CustomerName = string.Empty;
            // Length is checked before the pattern so that a wrong length gets its own message.
            // For example, "200" fails here with the four-digit message.
            if (postcode.Length != 4)
            {
                CustomerName = "Invalid postcode - must be 4 digits";
                PostcodeValid = false;
                return false;
            }

            // A four-character value is tested against the pattern of postcode ranges. For
            // example, "2000" matches 2[0-8][0-9]{2} and passes.
            if (!Regex.IsMatch(postcode, "^(0[289][0-9]{2})|([1345689][0-9]{3})|(2[0-8][0-9]{2})|(290[0-9])|(291[0-4])|(7[0-4][0-9]{2})|(7[8-9][0-9]{2})$"))
            {
                CustomerName = "Invalid Australian postcode";
                PostcodeValid = false;
                return false;
            }

            PostcodeValid = true;
            return true;
        }
        catch (System.Exception e)
        {
            ServiceLocator.Logger.Error(e, "CheckPostcode");
            throw;
        }
    }

    /// <summary>
    /// Tries the lookups in order, each guarded by its own checks on format and length. Full member
    /// ID and suffix lookups fall back to a sync check with SyncReferenceDataService and then a
    /// second local read when the first read finds no customer. Email and mobile lookups return
    /// whatever list the database gives. Input that reaches the end re-shows the keyboard and
    /// returns null.
    /// </summary>
    public List<CustomerV513> CheckScheme(string memberId, bool ignoreIndividuals = false)
    {
        var customerList = new List<CustomerV513>();

        KeyboardIsVisible = false;
        var numVal = 0L;
        // The numeric test decides which options can apply; a value too long for a long is treated
        // as non-numeric.
        var isNumeric = long.TryParse(memberId, out numVal);

        // option 1:  search for full membership id eg C1111444555
        if (!isNumeric && memberId.Length == Settings.MemberNumberLength && memberId.ToUpper().StartsWith(Settings.MemberStartingChar))
        {
            var cust = App.App.Database.GetCustomer(memberId);
            if (cust != null)
            {
                customerList.Add(cust);
                return customerList;
            }

            if (SyncReferenceDataService.CheckCustomer(memberId))
            {
                cust = App.App.Database.GetCustomer(memberId);
                if (cust != null)
                {
                    customerList.Add(cust);
                    return customerList;
                }
            }
        }

        // option 2: search for last X digits
        if (isNumeric && memberId.Length == Settings.MemberNumberSuffixLength && !memberId.ToUpper().StartsWith(Settings.MemberStartingChar) &&
            !memberId.ToUpper().StartsWith(Settings.MobileStartingChar))
        {
            var cust = App.App.Database.GetCustomer(Settings.MemberStartingChar + memberId);
            if (cust != null)
            {
                // The prefixed memberId is only assigned to the local parameter, so the caller's
                // string is unchanged.
                memberId = Settings.MemberStartingChar + memberId;
                customerList.Add(cust);
                return customerList;
            }

            if (SyncReferenceDataService.CheckCustomer(Settings.MemberStartingChar + memberId))
            {
                cust = App.App.Database.GetCustomer(Settings.MemberStartingChar + memberId);
                if (cust != null)
                {
                    customerList.Add(cust);
                    return customerList;
                }
            }
        }

        // option 3: search for email
        if (!isNumeric && memberId.Contains("@"))
        {
            // Emails are lowercased before hashing, so a differently cased address hashes the same
            // and is found by its stored hash.
            var hashedEmail = HashingService.Sha256Hash(memberId.ToLower());
            customerList = App.App.Database.FindEmails(hashedEmail, ignoreIndividuals, false);
            return customerList;
        }
        
        // option 4: search for mobile
        if (isNumeric && memberId.Length == Settings.MobileNumberLength && memberId.Substring(0, Settings.MobileStartingChar.Length) == Settings.MobileStartingChar)
        {
            // The xx prefix lets Replace touch only a leading 0. With a starting character of 0,
            // for example, 0412345678 becomes 61412345678 before it is hashed.
            memberId = "xx" + memberId;
            memberId = memberId.Replace("xx0", "61");

            var hashedMobile = HashingService.Sha256Hash(memberId);
            customerList = App.App.Database.FindMobiles(hashedMobile, ignoreIndividuals, false);
            return customerList;
        }

        KeyboardIsVisible = true;
        return null;
    }

    /// <summary>
    /// Resolves a friendly name to its member ID only when exactly one customer matches; no match,
    /// several matches or a lookup error all return the input unchanged, and errors are logged.
    /// </summary>
    public string CheckForNickName(string SchemeId)
    {
        try
        {
            var cust = App.App.Database.FindFriendlyNames(SchemeId, true);
            if (cust != null && (cust.Count == 1))
            {
                return cust[0].memberId;
            }

            return SchemeId;
        }
        catch (System.Exception e)
        {
            ServiceLocator.Logger.Error(e,"CheckSchemeId");
            return SchemeId;
        }
    }

    /// <summary>
    /// Multiplies the rate by GetValidQuantityTotal and formats the product to two decimals,
    /// storing it in ServiceFee as well as returning it. For example, a rate of 0.1 and a total of
    /// 25 give "2.50".
    /// </summary>
    public string CalculateServiceFee(double rate)
    {
        ServiceFee = ((rate) * GetValidQuantityTotal()).ToString("0.00");
        return ServiceFee;
    }
}
