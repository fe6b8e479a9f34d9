/*
 * Searches local customer records for a member-selection popup and hands the chosen one back. The
 * search command runs ExecuteSearch, which calls SearchItems with the current SearchText and
 * MemberSearchMode. SearchItems picks a database lookup by mode and by whether the text looks like
 * an e-mail, a mobile number or something else, rewrites each result for display, and publishes
 * the list through Items. The selection command passes SelectedCustomer to SelectItem, which keeps
 * it in SelectedCustomer and closes the popup, while ClosePressed closes without choosing. The
 * constructor, searches and ClosePressed refresh Settings.LastActiveTime.
 */
using System.Windows.Input;
using BELVADOR.Enum;
using BELVADOR.Services;
using BELVADOR.Setting;
using BELVADOR.Models.Sqlite;
using BELVADOR.App.UI.Services;
using Microsoft.Maui.Graphics;


namespace BELVADOR.ViewModels;

using App = BELVADOR.App.App;

public class MemberSelectionPopupViewModel : BaseViewModel
{
    private CustomerV513 _SelectedCustomer;

    public CustomerV513 SelectedCustomer
    {
        get => _SelectedCustomer;
        set
        {
            if (Equals(_SelectedCustomer, value)) return;
            _SelectedCustomer = value;
            OnPropertyChanged(nameof(SelectedCustomer));
        }
    }

    private string _ScreenHeading;

    public string ScreenHeading
    {
        get => _ScreenHeading;
        set
        {
            if (string.Equals(_ScreenHeading, value, StringComparison.Ordinal)) return;
            _ScreenHeading = value;
            OnPropertyChanged(nameof(ScreenHeading));
            PropertyChanged(nameof(ScreenHeading));
        }
    }

    private List<CustomerV513> _SmallSelectionListItems = new List<CustomerV513>();

    /// <summary>
    /// Replaced as a whole by SearchItems. List equality is by reference, so assigning a new list
    /// always notifies, but changes made to the same list object do not.
    /// </summary>
    public List<CustomerV513> Items
    {
        get => _Items;
        set
        {
            if (Equals(_Items, value)) return;
            _Items = value;
            OnPropertyChanged(nameof(Items));
            PropertyChanged(nameof(Items));
        }
    }

    private ICommand _ClosePressedCommand;
    private List<CustomerV513> _Items = new List<CustomerV513>();

    public ICommand ClosePressedCommand
    {
        get => _ClosePressedCommand;
        private set
        {
            if (Equals(_ClosePressedCommand, value)) return;
            _ClosePressedCommand = value;
            OnPropertyChanged(nameof(ClosePressedCommand));
        }
    }

    private ICommand _SelectionPressedCommand;

    public ICommand SelectionPressedCommand
    {
        get => _SelectionPressedCommand;
        private set
        {
            if (Equals(_SelectionPressedCommand, value)) return;
            _SelectionPressedCommand = value;
            OnPropertyChanged(nameof(SelectionPressedCommand));
        }
    }

    public MemberSelectionPopupViewModel()
    {
        try
        {
            #region Life Cycle BaseViewModel

            Settings.LastActiveTime = DateTime.Now.ToUniversalTime();
            Title = nameof(MemberSelectionPopupViewModel);
            // ExecuteSearch takes no argument; it reads SearchText and the two mode properties at
            // the moment the command fires.
            SearchCommand = new DismissKeyboardCommand(ExecuteSearch);
            #endregion

            #region Button Press Commands
            ClosePressedCommand = new Command(() => ClosePressed(), () => true);
            // Any command parameter is ignored and the current SelectedCustomer is sent, so the
            // list's selection binding must set SelectedCustomer before this fires.
            SelectionPressedCommand = new Command(() => SelectItem(SelectedCustomer), () => true);
            #endregion
        }
        catch (Exception ex)
        {
            // Construction failures are logged and then rethrown, so the popup's view model is
            // never half built.
            ServiceLocator.Logger.Error(ex, "method failed");
            throw;
        }
    }
    void ExecuteSearch()
    {
        SearchItems(SearchText, MemberSearchMode, CounterBagDropMode);
    }

   private string _searchText;
    public string SearchText
    {
        get => _searchText;
        set
        {
            if (string.Equals(_searchText, value, StringComparison.Ordinal)) return;
            _searchText = value;
            OnPropertyChanged(nameof(SearchText));
        }
    }

    private ICommand _searchCommand;
    public ICommand SearchCommand
    {
        get => _searchCommand;
        set
        {
            if (Equals(_searchCommand, value)) return;
            _searchCommand = value;
            OnPropertyChanged(nameof(SearchCommand));
        }
    }

    private CounterMode _counterBagDropMode;
    public CounterMode CounterBagDropMode
    {
        get => _counterBagDropMode;
        set
        {
            if (_counterBagDropMode == value) return;
            _counterBagDropMode = value;
            OnPropertyChanged(nameof(CounterBagDropMode));
        }
    }

    private MemberSearchMode _memberSearchMode;
    public MemberSearchMode MemberSearchMode
    {
        get => _memberSearchMode;
        set
        {
            if (_memberSearchMode == value) return;
            _memberSearchMode = value;
            OnPropertyChanged(nameof(MemberSearchMode));
        }
    }

    #region Methods

    /// <summary>
    /// Forwards to OnPropertyChanged; setters that call both it and OnPropertyChanged raise the
    /// same notification twice for one change.
    /// </summary>
    void PropertyChanged(string propertyName)
    {
        OnPropertyChanged(propertyName);
    }

    /// <summary>
    /// Declared async void so a command can start it and it can still await the popup close.
    /// Nothing awaits it, so any failure, including one from Close, is logged here and not
    /// rethrown.
    /// </summary>
    public async void SelectItem(CustomerV513 selectedItem)
    {
        try
        {
            ServiceLocator.Logger.Information("SelectItem(CustomerV513 selectedItem)");
            // Set before closing, so SelectedCustomer already holds the choice when the popup goes
            // away.
            SelectedCustomer = selectedItem;
            await ServiceLocator.PopupService.Close();
        }
        catch (Exception ex)
        {
            ServiceLocator.Logger.Error(ex, "SelectItem(CustomerV513 selectedItem) failed");
        }
    }
    
    public void ClosePressed()
    {
        try
        {
            Settings.LastActiveTime = DateTime.Now.ToUniversalTime();
            ServiceLocator.PopupService.Close();
        }
        catch (Exception ex)
        {
            ServiceLocator.Logger.Error(ex, "method failed");
            throw;
        }
    }


    /// <summary>
    /// Always replaces Items, with an empty list when nothing matches or the text is too short. A
    /// result whose groupType, maskedMobileNumber or name is null makes the loop throw; errors are
    /// logged and rethrown.
    /// </summary>
    public void SearchItems(string searchText, MemberSearchMode memberSearchMode, CounterMode CounterBagDropMode)
    {
        try
        {
            Settings.LastActiveTime = DateTime.Now.ToUniversalTime();
            // Null is treated as empty text so the Replace and Length calls below don't throw.
            if (searchText == null) searchText = string.Empty;

            

            // Apostrophes become backticks before any lookup, so "O'Neil" is searched as "O`Neil"
            // and is compared that way against friendly names too.
            searchText = searchText.Replace("'", "`");
            int.TryParse(searchText, out int result);
            // General mode accepts even empty text (length 0 ≥ 0) and still queries. The other
            // modes need at least one character, so empty text there leaves customers empty and
            // clears Items.
            int min = 1;
            if (memberSearchMode == MemberSearchMode.General)
            {
                min = 0;
            }


            List<CustomerV513> customers = new List<CustomerV513>();

            if (searchText.Length >= min)
            {
                switch (memberSearchMode)
                {
                    case MemberSearchMode.MobileNumber:
                        // Mobile-number mode always looks up by hashed number without checking the
                        // text's format.
                        var encryptedMobile = Utils.HashMobileNumber(searchText);
                        customers = App.Database.FindMobiles(encryptedMobile);
                        break;
                    // General mode passes true as an extra argument to the e-mail and mobile
                    // lookups, and it falls back to FindCharities instead of the member and
                    // friendly-name searches.
                    case MemberSearchMode.General:
                        if (Utils.IsEmailAddress(searchText))
                        {
                            var mobile = searchText;
                            var encryptedEmail = HashingService.Sha256Hash(mobile.ToLower());
                            customers = App.Database.FindEmails(encryptedEmail, true);
                        }
                        else if (Utils.IsMobileNumber(searchText))
                        {
                            var mobile = searchText;
                            var encryptedMobileNumber = Utils.HashMobileNumber(mobile);
                            customers = App.Database.FindMobiles(encryptedMobileNumber, true);
                        }
                        else
                        {
                            customers = App.Database.FindCharities(searchText, Settings.MemberNumberLength, Settings.MemberNumberSuffixLength);
                        }
                        break;
                    // This is the enum's zero value. Duplicate case labels don't compile, so it is
                    // a third mode distinct from MobileNumber and General. Any other mode value
                    // matches no case and leaves customers empty.
                    case default(MemberSearchMode):
                        if (Utils.IsEmailAddress(searchText))
                        {
                            var mobile = searchText;
                            var encryptedEmail = HashingService.Sha256Hash(mobile.ToLower());
                            customers = App.Database.FindEmails(encryptedEmail);
                        }
                        else if (Utils.IsMobileNumber(searchText))
                        {
                            var mobile = searchText;
                            var encryptedMobileNumber = Utils.HashMobileNumber(mobile);
                            customers = App.Database.FindMobiles(encryptedMobileNumber);
                        }
                        else
                        {
                            // Free text goes through three lookups, and each one runs only if the
                            // one before returned no rows: FindCustomers with an empty second
                            // argument, then FindCustomers with "%", then FindFriendlyNames.
                            customers = App.Database.FindCustomers(searchText, "", false, Settings.MemberNumberLength, Settings.MemberNumberSuffixLength);
                            if (customers.Count == 0)
                            {
                                customers = App.Database.FindCustomers(searchText, "%", false, Settings.MemberNumberLength, Settings.MemberNumberSuffixLength);
                                if (customers.Count == 0)
                                {
                                    customers = App.Database.FindFriendlyNames(searchText, true);
                                }
                            }
                        }
                        break;

                }                    
                
            }

                var chosencustomer = new CustomerV513();
                var index = 0;
                var found = -1;
                foreach (var cust in customers)
                {
                    // Every result first gets the application's main colour as its status;
                    // individual consumers are then switched to black.
                    cust.status = Settings.ApplicationMainColor;
                    //if Consumer Group Type set to Individual
                    if (cust.groupType.ToLower() == "IND_CONSUMER".ToLower())
                    {
                        cust.groupType = "Individual".ToUpper();
                        cust.status = "Black";

                    }
                    if (cust.groupType.ToLower() == "COMMUNITY_GROUP".ToLower())
                    {
                        cust.groupType = "Community Group".ToUpper();

                    }
                    if (cust.groupType.ToLower() == "Business".ToLower())
                    {
                        cust.groupType = "Business".ToUpper();

                    }
                    if (cust.groupType.ToLower() == "Charity".ToLower())
                    {
                        cust.groupType = "Charity".ToUpper();

                    }

                // Only the search text is lowercased, so a friendly name stored with capitals
                // never matches. When several results match, the last one wins, because found is
                // overwritten each time.
                if (cust.friendlyName == searchText.ToLower())
                    {
                        chosencustomer = cust;
                        found = index;
                    }
                    // A three-character mask is treated as the trailing digits and padded out, so
                    // "567" becomes "04** *** 567". Masks of other lengths are left unchanged.
                    if (cust.maskedMobileNumber.Length == 3)
                    {
                        cust.maskedMobileNumber = "04** *** " + cust.maskedMobileNumber;
                    }

                    // Names longer than 25 characters are cut to their first 25, so a 30-character
                    // name loses its last 5 characters.
                    if (cust.name.Length > 25)
                    {
                        cust.name = cust.name.Substring(0,25);
                    }
                    
                    index += 1;
                }
                // The friendly-name match moves to the top. For example, results [A, B, C] with a
                // match at index 2 become [C, A, B].
                if (found != -1)
                {
                    customers.RemoveAt(found);
                    customers.Insert(0, chosencustomer);
                }
            
            // Items is assigned only after every result has been rewritten, so the view never
            // binds to a partly processed list.
            Items = customers;


        }
        catch (Exception ex)
        {
            ServiceLocator.Logger.Error(ex, " SearchItems");
            throw;
        }
     
    }
    #endregion
}
