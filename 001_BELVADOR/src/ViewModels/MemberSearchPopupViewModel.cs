/*
 * Runs a member lookup for a popup and prepares the matches for display. A search command calls
 * ExecuteSearch, which clears the current list and hands SearchText and the current
 * MemberSearchMode to SearchItems. SearchItems picks a database query by mode and by whether the
 * text is an email, a mobile number or other text, then rewrites each returned customer's display
 * fields in place and moves an exact friendly-name match to the top. The two visibility flags are
 * set from the final count. Picking a customer through SelectItem stores it in SelectedCustomer
 * before the shared popup service closes the popup.
 */
using BELVADOR.App.UI.Services;
using BELVADOR.Enum;
using BELVADOR.Models.Sqlite;
using BELVADOR.Services;
using BELVADOR.Setting;
using Microsoft.Maui.Controls;
using System;
using System.Collections.Generic;
using System.Windows.Input;

namespace BELVADOR.ViewModels
{
    public class MemberSearchPopupViewModel : BaseViewModel
    {
        #region Fields
        private string _SearchText;
        private string _Message;
        private bool _ItemsVisible;
        private bool _NoItemsVisible;
        /// <summary>
        /// Starts as an empty list, so the loop in SearchItems and the Clear calls in ExecuteSearch
        /// always have a list to work on.
        /// </summary>
        private List<CustomerV513> _Items = new();
        private CustomerV513 _SelectedCustomer;
        #endregion

        #region Properties
        /// <summary>
        /// ExecuteSearch reads this mode rather than taking one as a parameter, so set it before
        /// the search command runs.
        /// </summary>
        private MemberSearchMode memberSearchMode;
        public MemberSearchMode MemberSearchMode
        {
            get { return memberSearchMode; }
            set
            {
                if (memberSearchMode == value)
                    return;
                memberSearchMode = value;
                OnPropertyChanged(nameof(MemberSearchMode));
            }
        }
        public string SearchText
        {
            get { return _SearchText; }
            set
            {
                // The ordinal comparison makes the setter return without raising a notification
                // when the text is unchanged, including null to null.
                if (string.Equals(_SearchText, value, StringComparison.Ordinal))
                    return;
                _SearchText = value;
                OnPropertyChanged("SearchText");
                PropertyChanged("SearchText");
            }
        }
        public string Message
        {
            get { return _Message; }
            set
            {
                if (string.Equals(_Message, value, StringComparison.Ordinal))
                    return;
                _Message = value;
                OnPropertyChanged("Message");
                PropertyChanged("Message");
            }
        }
        public bool ItemsVisible
        {
            get { return _ItemsVisible; }
            set
            {
                if (_ItemsVisible == value)
                    return;
                _ItemsVisible = value;
                OnPropertyChanged("ItemsVisible");
                PropertyChanged("ItemsVisible");
            }
        }
        public bool NoItemsVisible
        {
            get { return _NoItemsVisible; }
            set
            {
                if (_NoItemsVisible == value)
                    return;
                _NoItemsVisible = value;
                OnPropertyChanged("NoItemsVisible");
                PropertyChanged("NoItemsVisible");
            }
        }

        //Commands
        public ICommand ClosePressedCommand { get; private set; }
        public ICommand SearchPressedCommand { get; private set; }
        public ICommand SelectionChangedCommand { get; private set; }
        #endregion

        /// <summary>
        /// The setter compares references, so only assigning a new list raises a notification; the
        /// in-place Clear, RemoveAt and Insert calls in this class go around it.
        /// </summary>
        public List<CustomerV513> Items
        {
            get { return _Items; }
            set
            {
                if (Equals(_Items, value))
                    return;
                _Items = value;
                OnPropertyChanged("Items");
                PropertyChanged("Items");
            }
        }
        /// <summary>
        /// SelectItem sets this just before closing the popup, so code that runs after the popup
        /// closes can read the chosen customer here.
        /// </summary>
        public CustomerV513 SelectedCustomer
        {
            get { return _SelectedCustomer; }
            set
            {
                if (Equals(_SelectedCustomer, value))
                    return;
                _SelectedCustomer = value;
                OnPropertyChanged("SelectedCustomer");
                PropertyChanged("SelectedCustomer");
            }
        }


        #region Methods
        public MemberSearchPopupViewModel()
        {
            ClosePressedCommand = new Command(
                execute: () =>
                {
                    ClosePressed();
                    return;
                },
                canExecute: () =>
                {
                    return true;
                });
            // Wraps ExecuteSearch in a DismissKeyboardCommand instead of a plain Command.
            SearchPressedCommand = new DismissKeyboardCommand(ExecuteSearch);

            // Runs ClosePressed exactly as ClosePressedCommand does; a customer is stored in
            // SelectedCustomer only when SelectItem is called.
            SelectionChangedCommand = new Command(
                execute: () =>
                {
                    ClosePressed();
                    return;
                },
                canExecute: () =>
                {
                    return true;
                });
            // Both visibility flags start false, so neither the result list nor the empty-result
            // message shows before the first search.
            Items = new List<CustomerV513>();
            ItemsVisible = false;
            NoItemsVisible = false;
        }
        /// <summary>
        /// Always searches in Charity mode, whatever MemberSearchMode holds, so an empty searchText
        /// still runs the charity query.
        /// </summary>
        public void GetCharities(string searchText)
        {
            SearchItems(searchText, MemberSearchMode.Charity);
        }
        private void ExecuteSearch()
        {
            // Causes shares the charity search, because SearchItems has no case of its own for
            // Causes.
            if (MemberSearchMode == MemberSearchMode.Charity || MemberSearchMode == MemberSearchMode.Causes)
            {
                // The list is emptied first because SearchItems assigns nothing when the text is
                // shorter than the mode's minimum, and without this the old results would stay.
                Items.Clear();
                GetCharities(SearchText);
            }
            else
            {
                Items.Clear();
                SearchItems(SearchText, MemberSearchMode);
            }

        }

        /// <summary>
        /// A null searchText is treated as empty text before the Replace call below.
        /// </summary>
        public void SearchItems(string searchText, MemberSearchMode memberSearchMode)
        {
            try
            {
                // Each search refreshes the activity timestamp, stored in UTC.
                Settings.LastActiveTime = DateTime.Now.ToUniversalTime();

                searchText = (searchText ?? string.Empty).Replace("'", "`"); //otherwise the search may crash
                int.TryParse(searchText, out int searchTextToInteger);

                // Charity needs zero characters and every other mode needs one; for example, an
                // empty search in Anonymous mode skips the queries and ends with no items.
                int minimumCharactersForSearch = 1;
                if (memberSearchMode == MemberSearchMode.Charity)
                    minimumCharactersForSearch = 0;

                if (searchText.Length >= minimumCharactersForSearch)
                {
                    ItemsVisible = true;

                    switch (memberSearchMode)
                    {
                        // Anonymous tries the text as an email, then as a mobile number, and only
                        // then as other text, taking the first test that passes.
                        case MemberSearchMode.Anonymous:
                            if (Utils.IsEmailAddress(searchText))
                            {
                                string hashedEmail = HashingService.Sha256Hash(searchText.ToLower());
                                Items = BELVADOR.App.App.Database.FindEmails(hashedEmail, false, false);
                            }
                            else if (Utils.IsMobileNumber(searchText))
                            {
                                string hashedMobile = Utils.HashMobileNumber(searchText);
                                Items = BELVADOR.App.App.Database.FindMobiles(hashedMobile, false, false);
                            }
                            else
                            {
                                // The first query passes an empty string as its second argument
                                // and the retry passes "%". The friendly-name lookup runs only if
                                // both return nothing.
                                Items = BELVADOR.App.App.Database.FindCustomers(searchText, string.Empty, false, Settings.MemberNumberLength, Settings.MemberNumberSuffixLength);
                                if (Items.Count == 0)
                                {
                                    //May be a valid customer wants to renew so include lapsed members in the search.
                                    Items = BELVADOR.App.App.Database.FindCustomers(searchText, "%", false, Settings.MemberNumberLength, Settings.MemberNumberSuffixLength);

                                    if (Items.Count == 0)
                                    {
                                        Items = BELVADOR.App.App.Database.FindFriendlyNames(searchText, true);
                                    }
                                }
                            }
                            break;
                        // Community group searches always hash the text as a mobile number, with
                        // no IsMobileNumber check first.
                        case MemberSearchMode.CommunityGroup:
                            {
                                string hashedMobile = Utils.HashMobileNumber(searchText);
                                Items = BELVADOR.App.App.Database.FindMobiles(hashedMobile, false, false);
                            }
                            break;
                        // Charity runs the same email and mobile tests as Anonymous, but passes
                        // true as the second argument of the query. Any other text goes to
                        // FindCharities.
                        case MemberSearchMode.Charity:
                            if (Utils.IsEmailAddress(searchText))
                            {
                                string hashedEmail = HashingService.Sha256Hash(searchText.ToLower());
                                Items = BELVADOR.App.App.Database.FindEmails(hashedEmail, true, false);
                            }
                            else if (Utils.IsMobileNumber(searchText))
                            {
                                string hashedMobile = Utils.HashMobileNumber(searchText);
                                Items = BELVADOR.App.App.Database.FindMobiles(hashedMobile, true, false);
                            }
                            else
                            {
                                Items = BELVADOR.App.App.Database.FindCharities(searchText, Settings.MemberNumberLength, Settings.MemberNumberSuffixLength);
                            }
                            break;
                    }
                }

                // exactNumberCount stays -1 until an item matches, while exactNumberMatchPosition
                // counts the items already visited so a match records its index.
                CustomerV513 exactNumberMatch = new ();
                int exactNumberMatchPosition = 0;
                int exactNumberCount = -1; //if the customer is found in the list then we want to make it the first item in the list.

                foreach (CustomerV513 item in Items)
                {
                    // Every item first gets the application's main colour as its status;
                    // individual consumers are then switched to "Black".
                    item.status = Settings.ApplicationMainColor;
                    // Group types are compared without regard to case and replaced by upper-case
                    // labels; for example, "ind_consumer" becomes "INDIVIDUAL" and "charity"
                    // becomes "CHARITY".
                    if (item.groupType.ToLower() == "IND_CONSUMER".ToLower())
                    {
                        item.groupType = "Individual".ToUpper();
                        item.status = "Black";
                    }
                    if (item.groupType.ToLower() == "COMMUNITY_GROUP".ToLower())
                        item.groupType = "Community Group".ToUpper();

                    if (item.groupType.ToLower() == "Business".ToLower())
                        item.groupType = "Business".ToUpper();

                    if (item.groupType.ToLower() == "Charity".ToLower())
                        item.groupType = "Charity".ToUpper();

                    // The friendly name is compared exactly against the lowercased search text, so
                    // the search "AB12" matches the name "ab12" but not "Ab12". A later match
                    // replaces an earlier one.
                    if (item.friendlyName == searchText.ToLower())
                    {
                        exactNumberMatch = item;
                        exactNumberCount = exactNumberMatchPosition;
                    }

                    // A three-character mask gets a fixed prefix; for example, "789" becomes "04**
                    // *** 789".
                    if (item.maskedMobileNumber.Length == 3) item.maskedMobileNumber = "04** *** " + item.maskedMobileNumber;

                    // Names are cut to 25 characters; a 30-character name keeps its first 25.
                    if (item.name.Length > 25)
                        item.name = item.name.Substring(0, 25);
                    exactNumberMatchPosition++;
                }
                // The exact match is moved to the front; for example, a match at index 3 is
                // removed there and inserted at index 0, and the items before it each move down
                // one place.
                if(exactNumberCount != -1)
                {
                    Items.RemoveAt(exactNumberCount);
                    Items.Insert(0, exactNumberMatch);
                }

                // The empty-result message stays hidden when the text starts with "XXXXX", even if
                // nothing was found.
                NoItemsVisible = Items.Count == 0 && !searchText.StartsWith("XXXXX");
                ItemsVisible = Items.Count != 0;
            }
            catch (Exception exception)
            {
                // The error is logged and then rethrown, so the caller of SearchItems still
                // receives it.
                ServiceLocator.Logger.Error(exception, " SearchItems");
                throw;
            }
        }


        //Item selected from the list of custoemrs.
        public void SelectItem(CustomerV513 selectedItem)
        {
            try
            {
                // The selection is stored before Close is called, so it is already in place when
                // the popup has closed.
                SelectedCustomer = selectedItem;
                ServiceLocator.PopupService.Close(default);
            }
            catch (Exception exception)
            {
                ServiceLocator.Logger.Error(exception, " SelectItem method failed");
                throw;
            }
        }


        /// <summary>
        /// Refreshes the activity timestamp and closes the popup with the default result, leaving
        /// SelectedCustomer as it was.
        /// </summary>
        public void ClosePressed()
        {
            Settings.LastActiveTime = DateTime.Now.ToUniversalTime();
            ServiceLocator.PopupService.Close(default);
        }
        /// <summary>
        /// Forwards to the base OnPropertyChanged; setters in this class call both, so each changed
        /// value raises the notification through both calls.
        /// </summary>
        private void PropertyChanged(string propertyName)
        {
            OnPropertyChanged(propertyName);
        }

        #endregion
    }

}
