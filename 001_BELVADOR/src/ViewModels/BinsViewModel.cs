/*
 * Shows shipper units (bins) in four columns by state (Ready, Active, Full and Manifested) and
 * runs the user actions that move a bin from one state to the next. GetData reads each state's
 * list from the local database, normalizes bay and material text, picks an icon for each bin and
 * sets which heading or list each column shows. Each action stores its target bin in the shared
 * fields bin, AssetId and popupUiMode, checks connectivity with CheckDeviceOnline and then opens a
 * popup. That popup's Disappearing handler makes the service call and starts a reload.
 * RefreshDataAsync can run local or online coordination syncing before reloading, and the
 * constructor's message subscriptions reload the lists when other screens change bins.
 * Settings.ShowingPopup, ScreenEnabled and inUse are shared flags that the handlers' finally
 * blocks reset.
 */
using BELVADOR.Enum;
using BELVADOR.Models.Sqlite;
using BELVADOR.Models.UIModels;
using BELVADOR.Services;
using System.Collections.Generic;
using System.Windows.Input;
using Command = Microsoft.Maui.Controls.Command;
using BELVADOR.Setting;
using ShipperUnitState = BELVADOR.Enum.ShipperUnitState;
using System;
using System.Threading.Tasks;
using Microsoft.Maui.Controls;
using BELVADOR.Views.Popups;
using BELVADOR.Models;
using Microsoft.Maui.Networking;
using BELVADOR.App.UI.Services;

namespace BELVADOR.ViewModels
{
    /// <summary>
    /// View model for the bins screen; it depends on static Settings, App.App.Database and the sync
    /// services, so its results follow global state as well as its own fields.
    /// </summary>
    public class BinsViewModel : BaseViewModel
    {


        #region Fields
        /// <summary>
        /// Records which popup the internet-offline warning's callback in CheckDeviceOnline should
        /// reopen. Every action sets it before calling CheckDeviceOnline, so the callback reopens
        /// the popup for the action most recently started.
        /// </summary>
        PopupContinuationType popupUiMode = PopupContinuationType.CREATE_AND_ACTIVATE;
        string imagePath = string.Empty;
        string imagePathMaterialTypes = string.Empty;
        /// <summary>
        /// The bin the current popup works on. Activate, Replace, Close, Edit and EditClosed assign
        /// it before their Display method reads it, so a Display method called on its own uses
        /// whatever bin the last action left here.
        /// </summary>
        ShipperUnit bin;

        /// <summary>
        /// Backing value for ScreenEnabled; it starts true so the screen accepts input before any
        /// action runs.
        /// </summary>
        bool _ScreenEnabled = true;
        /// <summary>
        /// Asset id of the bin the current action targets. Close_Disappearing closes this id rather
        /// than the popup's EditBin, so it must still hold the right bin when the close popup
        /// disappears.
        /// </summary>
        string AssetId = string.Empty;

        /// <summary>
        /// Backing value for BayText, starting as the plain word "Bay".
        /// </summary>
        string _BayText = "Bay";

        /// <summary>
        /// If true, this will cause the Bins Views to process the <see cref="CoordinationService"/> Bins after they are updated by a button click.  This is useful for situations where synchronization operations may be impacted by misssed cycles. 
        /// </summary>
        bool _performRefresh = false;
        /// <summary>
        /// Turned off while the create popup is being prepared and turned back on by the popup
        /// handlers' finally blocks and by the local-network warning in CheckDeviceOnline.
        /// </summary>
        public bool ScreenEnabled
        {
            get
            {
                return _ScreenEnabled;
            }
            set
            {
                // Returning early on an equal value means bindings are only notified when the
                // value really changes.
                if (_ScreenEnabled == value)
                    return;

                _ScreenEnabled = value;
                OnPropertyChanged(nameof(ScreenEnabled));
                // The private PropertyChanged helper just forwards to OnPropertyChanged, so each
                // change here reaches listeners as two notifications for the same name.
                PropertyChanged(nameof(ScreenEnabled));
            }
        }


        public string BayText
        {
            get
            {
                return _BayText;
            }
            set
            {
                // Ordinal comparison treats two nulls as equal, so assigning null over null raises
                // nothing; differing case counts as a change.
                if (string.Equals(_BayText, value, StringComparison.Ordinal)) return;
                _BayText = value;
                OnPropertyChanged(nameof(BayText));
                PropertyChanged(nameof(BayText));
            }
        }

        bool _inUse;
        /// <summary>
        /// Every refresh and popup path in this class sets it back to false once it has finished.
        /// </summary>
        public bool inUse
        {
            get
            {
                return _inUse;
            }
            set
            {
                if (_inUse == value)
                    return;

                _inUse = value;
                OnPropertyChanged(nameof(inUse));
                PropertyChanged(nameof(inUse));
            }
        }

        private string _BinRowSpan;
        /// <summary>
        /// Grid row span as text: "1" when more than one bay is configured, otherwise "2". It is
        /// set in the constructor and again in every GetData call.
        /// </summary>
        public string BinRowSpan
        {
            get
            {
                return _BinRowSpan;
            }
            set
            {
                if (string.Equals(_BinRowSpan, value, StringComparison.Ordinal)) return;
                _BinRowSpan = value;
                OnPropertyChanged(nameof(BinRowSpan));
                PropertyChanged(nameof(BinRowSpan));
            }
        }

        private string _ClosedBinsRow;
        /// <summary>
        /// Grid row as text for the closed bins area: "1" with several bays, "0" with one.
        /// </summary>
        public string ClosedBinsRow
        {
            get
            {
                return _ClosedBinsRow;
            }
            set
            {
                if (string.Equals(_ClosedBinsRow, value, StringComparison.Ordinal)) return;
                _ClosedBinsRow = value;
                OnPropertyChanged(nameof(ClosedBinsRow));
                PropertyChanged(nameof(ClosedBinsRow));
            }
        }

        private string _FullBinsColumn;
        /// <summary>
        /// Grid column as text for the full bins area: "3" with several bays, "2" with one.
        /// </summary>
        public string FullBinsColumn
        {
            get
            {
                return _FullBinsColumn;
            }
            set
            {
                if (string.Equals(_FullBinsColumn, value, StringComparison.Ordinal)) return;
                _FullBinsColumn = value;
                OnPropertyChanged(nameof(FullBinsColumn));
                PropertyChanged(nameof(FullBinsColumn));
            }
        }

        private bool _ShowBays;
        /// <summary>
        /// True only when Settings.TotalNumberOfBays is above 1. GetData also uses it to decide
        /// whether active bins get a "Bay " prefix or an empty bay label.
        /// </summary>
        public bool ShowBays
        {
            get
            {
                return _ShowBays;
            }

            set
            {
                if (_ShowBays == value)
                    return;

                _ShowBays = value;
                OnPropertyChanged(nameof(ShowBays));
                PropertyChanged(nameof(ShowBays));
            }
        }
        #endregion
        #region BindingProperties

        /// <summary>
        /// Backing lists for the four state columns, each starting empty. GetData replaces them
        /// with new lists from the database rather than changing them in place.
        /// </summary>
        List<ShipperUnit> _readyShipperUnits = new List<ShipperUnit>();
        List<ShipperUnit> _activeShipperUnits = new List<ShipperUnit>();
        List<ShipperUnit> _fullShipperUnits = new List<ShipperUnit>();
        /// <summary>
        /// Bin being dragged. The view sets it, and each drop command reads it and sets it back to
        /// null.
        /// </summary>
        private ShipperUnit _selectedBin;
        private List<ShipperUnit> _readyList;
        private ICommand _createAndActivateCommand;
        private ICommand _refreshCommand;

        /// <summary>
        /// Raises one notification per change, unlike the properties that also call the
        /// PropertyChanged helper.
        /// </summary>
        public List<ShipperUnit> ReadyList
        {
            get => _readyList;
            set
            {
                // Equals on two lists compares references, so any new list instance notifies even
                // when its contents match the old one.
                if (Equals(_readyList, value)) return;
                _readyList = value;
                OnPropertyChanged(nameof(ReadyList));
            }
        }

        /// <summary>
        /// Drag source shared by the three drop commands; a null value makes each of them do
        /// nothing.
        /// </summary>
        public ShipperUnit SelectedBin
        {
            get => _selectedBin;
            set
            {
                if (Equals(_selectedBin, value)) return;
                _selectedBin = value;
                OnPropertyChanged(nameof(SelectedBin));
            }
        }

        List<ShipperUnit> _ManifestedShipperUnits = new List<ShipperUnit>();

        List<string> _bays = new List<String>();
        /// <summary>
        /// Bay names for the view; the setter replaces the whole list and notifies only when a
        /// different instance is given.
        /// </summary>
        public List<string> Bays
        {
            get
            {
                return _bays;
            }
            set
            {
                if (Equals(_bays, value)) return;
                _bays = value;
                OnPropertyChanged(nameof(Bays));
                PropertyChanged(nameof(Bays));
            }
        }

        /// <summary>
        /// Ready column contents, reassigned by each GetData call. Because the setter compares
        /// references, every reload notifies the view.
        /// </summary>
        public List<ShipperUnit> ReadyShipperUnits
        {
            get
            {
                return this._readyShipperUnits;
            }
            set
            {
                if (Equals(_readyShipperUnits, value)) return;
                this._readyShipperUnits = value;
                OnPropertyChanged(nameof(ReadyShipperUnits));
                PropertyChanged(nameof(ReadyShipperUnits));
            }
        }

        private ShipperUnit _selectedNewShipperUnit;
        /// <summary>
        /// Selection in the ready list, held for the view's binding.
        /// </summary>
        public ShipperUnit SelectedNewShipperUnit
        {
            get
            {
                return _selectedNewShipperUnit;
            }
            set
            {
                if (Equals(_selectedNewShipperUnit, value)) return;
                _selectedNewShipperUnit = value;
                OnPropertyChanged(nameof(SelectedNewShipperUnit));
                PropertyChanged(nameof(SelectedNewShipperUnit));
            }
        }

        /// <summary>
        /// Active column contents. GetData rewrites each item's BayDescription after assigning this
        /// list.
        /// </summary>
        public List<ShipperUnit> ActiveShipperUnits
        {
            get { return this._activeShipperUnits; }
            set
            {
                if (Equals(_activeShipperUnits, value)) return;
                this._activeShipperUnits = value;
                OnPropertyChanged(nameof(ActiveShipperUnits));
                PropertyChanged(nameof(ActiveShipperUnits));
            }
        }

        ShipperUnit _selectedOpenShipperUnit;
        /// <summary>
        /// Filled from the database by ActivateAsync and ReplaceAsync, after a coordination fetch,
        /// with the copy of the bin stored under the same asset id.
        /// </summary>
        public ShipperUnit SelectedOpenShipperUnit
        {
            get
            {
                return _selectedOpenShipperUnit;
            }
            set
            {
                if (Equals(_selectedOpenShipperUnit, value)) return;
                _selectedOpenShipperUnit = value;
                OnPropertyChanged(nameof(SelectedOpenShipperUnit));
                PropertyChanged(nameof(SelectedOpenShipperUnit));
            }
        }

        /// <summary>
        /// Full column contents; GetData raises an extra notification for it after UpdateView.
        /// </summary>
        public List<ShipperUnit> FullShipperUnits
        {
            get { return this._fullShipperUnits; }
            set
            {
                if (Equals(_fullShipperUnits, value)) return;
                this._fullShipperUnits = value;
                OnPropertyChanged(nameof(FullShipperUnits));
                PropertyChanged(nameof(FullShipperUnits));
            }
        }

        ShipperUnit _selectedFullShipperUnit;
        /// <summary>
        /// Database copy of the bin being closed. CloseAsync sets it, and DisplayCloseBinAsync
        /// passes it to the popup's SetModeValues.
        /// </summary>
        public ShipperUnit SelectedFullShipperUnit
        {
            get
            {
                return _selectedFullShipperUnit;
            }
            set
            {
                if (Equals(_selectedFullShipperUnit, value)) return;
                _selectedFullShipperUnit = value;
                OnPropertyChanged(nameof(SelectedFullShipperUnit));
                PropertyChanged(nameof(SelectedFullShipperUnit));
            }
        }

        /// <summary>
        /// Manifested (closed) column contents; GetData also raises an extra notification for it.
        /// </summary>
        public List<ShipperUnit> ManifestedShipperUnits
        {
            get { return this._ManifestedShipperUnits; }
            set
            {
                if (Equals(_ManifestedShipperUnits, value)) return;
                this._ManifestedShipperUnits = value;
                OnPropertyChanged(nameof(ManifestedShipperUnits));
                PropertyChanged(nameof(ManifestedShipperUnits));
            }
        }

        ShipperUnit _selectedManifestedShipperUnit;
        /// <summary>
        /// Database copy of the closed bin being edited. EditClosed sets it, and
        /// DisplayEditClosedBinAsync passes it to the popup.
        /// </summary>
        public ShipperUnit SelectedManifestedShipperUnit
        {
            get
            {
                return _selectedManifestedShipperUnit;
            }
            set
            {
                if (Equals(_selectedManifestedShipperUnit, value)) return;
                _selectedManifestedShipperUnit = value;
                OnPropertyChanged(nameof(SelectedManifestedShipperUnit));
                PropertyChanged(nameof(SelectedManifestedShipperUnit));
            }
        }

        /// <summary>
        /// Controls heading visibility.  Frontend Code Behind triggered by <see cref="_binsSubHeadingVisible"/> change
        /// </summary>
        bool[] _binsSubHeadingVisible = new bool[4];
        /// <summary>
        /// Index 0 belongs to the Ready column, 1 to Active, 2 to Full and 3 to Manifested,
        /// matching the order UpdateView uses.
        /// </summary>
        public bool Bins1SubHeadingVisible
        {
            get { return _binsSubHeadingVisible[0]; }
            set
            {
                // Comparing through the getter reads the array slot, so the check and the store
                // refer to the same element.
                if (Bins1SubHeadingVisible == value)
                    return;
                _binsSubHeadingVisible[0] = value;
                PropertyChanged("Bins1SubHeadingVisible");
                OnPropertyChanged(nameof(Bins1SubHeadingVisible));
            }
        }

        /// <summary>
        /// True when the Active column is empty, so its sub heading shows in place of the list.
        /// </summary>
        public bool Bins2SubHeadingVisible
        {
            get { return _binsSubHeadingVisible[1]; }
            set
            {
                if (Bins2SubHeadingVisible == value)
                    return;
                _binsSubHeadingVisible[1] = value;
                PropertyChanged("Bins2SubHeadingVisible");
                OnPropertyChanged(nameof(Bins2SubHeadingVisible));
            }
        }

        /// <summary>
        /// True when the Full column is empty.
        /// </summary>
        public bool Bins3SubHeadingVisible
        {
            get { return _binsSubHeadingVisible[2]; }
            set
            {
                if (Bins3SubHeadingVisible == value)
                    return;
                _binsSubHeadingVisible[2] = value;
                PropertyChanged("Bins3SubHeadingVisible");
                OnPropertyChanged(nameof(Bins3SubHeadingVisible));
            }
        }

        /// <summary>
        /// True when the Manifested column is empty.
        /// </summary>
        public bool Bins4SubHeadingVisible
        {
            get { return _binsSubHeadingVisible[3]; }
            set
            {
                if (Bins4SubHeadingVisible == value)
                    return;
                _binsSubHeadingVisible[3] = value;
                PropertyChanged("Bins4SubHeadingVisible");
                OnPropertyChanged(nameof(Bins4SubHeadingVisible));
            }
        }

        /// <summary>
        /// Controls List visibility.  Frontend Code Behind triggered by <see cref="_binsListVisible"/> change
        /// </summary>
        bool[] _binsListVisible = new bool[4];
        /// <summary>
        /// Opposite of Bins1SubHeadingVisible: UpdateView sets it true only when the Ready list has
        /// items.
        /// </summary>
        public bool Bins1ListVisible
        {
            get { return _binsListVisible[0]; }
            set
            {
                if (Bins1ListVisible == value)
                    return;
                _binsListVisible[0] = value;
                PropertyChanged("Bins1ListVisible");
                OnPropertyChanged(nameof(Bins1ListVisible));
            }
        }

        /// <summary>
        /// True when the Active column has at least one bin.
        /// </summary>
        public bool Bins2ListVisible
        {
            get { return _binsListVisible[1]; }
            set
            {
                if (Bins2ListVisible == value)
                    return;
                _binsListVisible[1] = value;
                PropertyChanged("Bins2ListVisible");
                OnPropertyChanged(nameof(Bins2ListVisible));
            }
        }

        /// <summary>
        /// True when the Full column has at least one bin.
        /// </summary>
        public bool Bins3ListVisible
        {
            get { return _binsListVisible[2]; }
            set
            {
                if (Bins3ListVisible == value)
                    return;
                _binsListVisible[2] = value;
                PropertyChanged("Bins3ListVisible");
                OnPropertyChanged(nameof(Bins3ListVisible));
            }
        }
        /// <summary>
        /// True when the Manifested column has at least one bin.
        /// </summary>
        public bool Bins4ListVisible
        {
            get { return _binsListVisible[3]; }
            set
            {
                if (Bins4ListVisible == value)
                    return;
                _binsListVisible[3] = value;
                PropertyChanged("Bins4ListVisible");
                OnPropertyChanged(nameof(Bins4ListVisible));
            }
        }

        /// <summary>
        /// Assigned once in the constructor; the private setter keeps the view from replacing it.
        /// </summary>
        public ICommand CreateAndActivateCommand
        {
            get => _createAndActivateCommand;
            private set
            {
                if (Equals(_createAndActivateCommand, value)) return;
                _createAndActivateCommand = value;
                OnPropertyChanged(nameof(CreateAndActivateCommand));
            }
        }

        /// <summary>
        /// Runs RefreshDataAsync with all three flags true, so it takes the manual refresh path
        /// described there.
        /// </summary>
        public ICommand RefreshCommand
        {
            get => _refreshCommand;
            private set
            {
                if (Equals(_refreshCommand, value)) return;
                _refreshCommand = value;
                OnPropertyChanged(nameof(RefreshCommand));
            }
        }

        /// <summary>
        /// Activates a ready bin dropped onto the active bins.
        /// </summary>
        public ICommand DropOverActiveCommand
        {
            get
            {
                // The getter builds a new Command each time it is read, so every binding that
                // reads the property gets its own instance.
                return new Command(async () =>
                {
                    try
                    {
                        if (SelectedBin != null)
                        {
                            // Only a Ready bin is activated. A bin in any other state still clears
                            // the selection and reloads, so a drop from the wrong column just
                            // redraws the lists.
                            if (SelectedBin.State == (int)ShipperUnitState.Ready)
                                await ActivateAsync(SelectedBin);

                            SelectedBin = null;
                            // The reload skips coordination syncing; ActivateAsync has already
                            // fetched bins from the coordination services before opening its
                            // popup.
                            await RefreshDataAsync(true, false, false);
                        }
                    }
                    catch (Exception ex)
                    {
                        ServiceLocator.Logger.Error(ex, "DropOverActiveCommand");
                        throw;
                    }
                });
            }
        }

        /// <summary>
        /// Replaces an active bin dropped onto the full bins.
        /// </summary>
        public ICommand DropOverFullCommand
        {
            get
            {
                return new Command(async () =>
                {
                    try
                    {
                        if (SelectedBin != null)
                        {
                            // Only an Active bin is replaced. Unlike ReplaceAsync this path calls
                            // the service directly, with no coordination fetch, no connectivity
                            // check and no popup.
                            if (SelectedBin.State == (int)ShipperUnitState.Active)
                                await ShipperUnitService.ReplaceShipperUnit(SelectedBin.AssetId);

                            SelectedBin = null;
                            // The reload is started without being awaited, so the command finishes
                            // while the lists are still being rebuilt.
                            RefreshDataAsync(true, false, false);
                        }
                    }
                    catch (Exception ex)
                    {
                        // Errors here are logged and not rethrown, so a failed drop leaves the
                        // screen as it was without surfacing the exception.
                        ServiceLocator.Logger.Error(ex, "DropOverFullCommand");
                    }
                });
            }
        }

        /// <summary>
        /// Closes a full bin dropped onto the closed bins.  Asks for the quantity when the bin has none.
        /// </summary>
        public ICommand DropOverClosedCommand
        {
            get
            {
                return new Command(async () =>
                {
                    try
                    {
                        if (SelectedBin != null)
                        {
                            // Only Full bins are closed by a drop. A bin from any other column
                            // clears the selection and triggers a reload.
                            if (SelectedBin.State == (int)ShipperUnitState.Full)
                            {
                                // A bin that already has a quantity closes at once with that
                                // stored value; for example, Quantity 120 calls
                                // CloseShipperUnit(id, 120). A quantity of 0 or less goes through
                                // CloseAsync, which opens the popup that asks for one.
                                if (SelectedBin.Quantity > 0)
                                {
                                    ServiceLocator.Logger.Information("Drag and drop close Shipper Unit " + SelectedBin.AssetId);
                                    await ShipperUnitService.CloseShipperUnit(SelectedBin.AssetId, SelectedBin.Quantity);
                                }
                                else
                                {
                                    await CloseAsync(SelectedBin);
                                }
                            }

                            SelectedBin = null;
                            RefreshDataAsync(true, false, false);
                        }
                    }
                    catch (Exception ex)
                    {
                        ServiceLocator.Logger.Error(ex, "DropOverClosedCommand");
                    }
                });
            }
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Default constructor
        /// </summary>
        public BinsViewModel()
        {
            // Any exception during construction is logged and rethrown, so the caller creating the
            // view model sees the failure.
            try
            {
                ScreenEnabled = true;
                imagePath = string.Empty;
                imagePathMaterialTypes = string.Empty;

                // initialize the commands
                CreateAndActivateCommand = new Command(async () => await CreateAndactivatePressedAsync());
                // All three flags true: set the refresh flag, run local coordination, and treat
                // the call as manual.
                RefreshCommand = new Command(async () => await RefreshDataAsync(true, true, true)); // Set ManualRefresh property to true (3rd parameter)

                // Each list property is given a fresh empty list, so the view can bind to non-null
                // collections before the first load finishes.
                ReadyShipperUnits = new List<ShipperUnit>();
                ActiveShipperUnits = new List<ShipperUnit>();
                FullShipperUnits = new List<ShipperUnit>();
                ManifestedShipperUnits = new List<ShipperUnit>();
                ReadyList = new List<ShipperUnit>();

                // Determines if the bays text is shown on the UI.
                ShowBays = Settings.TotalNumberOfBays > 1;
                FullBinsColumn = Settings.TotalNumberOfBays > 1 ? "3" : "2";
                ClosedBinsRow = Settings.TotalNumberOfBays > 1 ? "1" : "0";
                BinRowSpan = Settings.TotalNumberOfBays > 1 ? "1" : "2";

                // This subscription is to load the bins when a bin is shipped from the ShippingView.
                MessagingService.Instance.Subscribe<string, string>(this, "BinShipped", async (tripSheetView, arg) =>
                {
                    // These handlers reload only from the local database with both filters set to
                    // "All" and no coordination syncing. GetData is synchronous, so the async
                    // lambdas await nothing.
                    GetData("All", "All");
                });

                // A quantity change from another screen reloads the lists the same way.
                MessagingService.Instance.Subscribe<string, string>(this, "QuantityUpdated", async (tripSheetView, arg) =>
                {
                    GetData("All", "All");
                });

                // Activation reported from elsewhere reloads the lists from the local database.
                MessagingService.Instance.Subscribe<string, string>(this, "BinActivated", async (tripSheetView, arg) =>
                {
                    GetData("All", "All");
                });

                // A change in bays reloads the lists; GetData also recomputes the bay-dependent
                // layout values.
                MessagingService.Instance.Subscribe<string, string>(this, "BaysChanged", async (tripSheetView, arg) =>
                {
                    GetData("All", "All");
                });

                // This subscription is to load the bins when a bay filters are selected from the BinsUsedView MenuFlyout menu items.
                MessagingService.Instance.Subscribe<string, string>(this, "BinsSelected", async (tripSheetView, arg) =>
                {
                    // Unlike the other messages, this one goes through RefreshData, which sets the
                    // refresh flag and runs local coordination before reloading.
                    RefreshData();
                });

                // The message name has to match the sender's string exactly for this handler to
                // fire; it reloads without coordination syncing.
                MessagingService.Instance.Subscribe<string, string>(this, "Binhanged", async (tripSheetView, arg) =>
                {
                    RefreshDataAsync(true, false, false);
                });

                MessagingService.Instance.Subscribe<string, string>(this, "BinSynced", async (tripSheetView, arg) =>
                {
                    // A finished sync reloads the lists from the local database.
                    GetData("All", "All");
                });

                // The constructor cannot await, so the first load is started and left running; it
                // runs local coordination when that is enabled.
                RefreshDataAsync(true, true);
            }
            catch (Exception ex)
            {
                ServiceLocator.Logger.Error(ex, "method failed");
                throw;
            }
        }
        #endregion

        #region Commands

        /// <summary>
        /// Shorthand used by the BinsSelected message: a refresh with the flag set and coordination
        /// syncing on, not treated as manual.
        /// </summary>
        public async Task RefreshData()
        {
            await RefreshDataAsync(true, true);
        }

        /// <summary>
        /// Refreshes the bins data view asynchronously.
        /// </summary>
        /// <param name="performRefresh">Indicates if the bin view should be refreshed internally upon completing data display refresh activities.</param>
        /// <param name="runCoord"> If true, run <see cref="CoordinationService"/> activities.  This is useful for ensuring displayed data is aligned with database state.</param>
        public async Task RefreshDataAsync(bool performRefresh, bool runCoord, bool manualRefresh = false)
        {
            // Update the last active time
            Settings.LastActiveTime = DateTime.Now.ToUniversalTime();

            // Passing false never clears the flag; only the reset at the end of this method does.
            if (performRefresh)
            {
                _performRefresh = true;
            }

            // Local coordination runs only when the caller asks for it and the setting is on; its
            // result is not checked before the reload decision.
            if (runCoord && Settings.LocalCSEnabled)
                SyncCoordinationServiceDataService.ProcessCoordinationServices();

            // Before the online check, a reload happens when coordination services are enabled or
            // the flag was set by this or an earlier call.
            bool refreshNeeded = Settings.CoordinationServicesEnabled || _performRefresh;

            // When the online service is enabled and reachable, this branch overrides the earlier
            // decision. Example: a manual refresh online fetches the bay count, calls
            // GetBinsAsync(false, false) and skips the reload; an automatic one calls
            // GetBinsAsync(false, true) and always reloads.
            if (Settings.OnlineCSEnabled && SyncOCSService.CheckInternetAccess())
            {
                await SyncOCSService.FetchAndUpdateBayCountAsync();
                await SyncOCSService.GetBinsAsync(false, !manualRefresh);

                // Skip refresh for manual refresh to allow sync time to insert records in local database
                if (!manualRefresh)
                {
                    refreshNeeded = true;
                }
                else
                {
                    refreshNeeded = false; // Don't refresh immediately for manual refresh - data will arrive via sync
                }
            }

            // The reload always uses the "All" bay and material filters, so a filter chosen
            // earlier is not kept through a refresh.
            if (refreshNeeded)
                GetData("All", "All");

            // reset to default
            _performRefresh = false;
            // Clearing both flags here means a following call starts from defaults unless it sets
            // performRefresh again.
            inUse = false;
        }



        /// <summary>
        /// Activates a bin asynchronously.
        /// </summary>
        /// <param name="bin">The bin to activate.</param>
        /// <returns>A task representing the asynchronous operation.</returns>
        public async Task ActivateAsync(ShipperUnit bin)
        {
            // The order matters: sync coordination bins, read the fresh database copy, store the
            // shared target fields, then check connectivity. The offline callback in
            // CheckDeviceOnline depends on these fields already holding this bin.
            try
            {
                ServiceLocator.Logger.Information("Activate pressed for Shipper Unit " + bin.AssetId);
                // Update the last active time
                Settings.LastActiveTime = DateTime.Now.ToUniversalTime();

                // Get the latest data from the Coordination Services before proceeding.
                SyncCoordinationServiceDataService.ProcessCoordinationServicesGetBins();

                // A null result leaves SelectedOpenShipperUnit null; the popup is given this.bin,
                // the caller's object, not this database copy.
                SelectedOpenShipperUnit = App.App.Database.GetShipperUnitByAssetId(bin.AssetId);

                AssetId = bin.AssetId;
                this.bin = bin;
                // Set before CheckDeviceOnline so that, if the internet warning shows, its
                // callback reopens the activate popup.
                popupUiMode = PopupContinuationType.ACTIVATE;
                // When offline, no popup opens now; the activation goes ahead only if the
                // warning's callback later calls DisplayActivateAsync.
                if (CheckDeviceOnline())
                    await DisplayActivateAsync();
            }
            catch (Exception ex)
            {
                ServiceLocator.Logger.Error(ex, "method failed");
                throw;
            }
        }

        /// <summary>
        /// Displays the activation bin pop-up view.
        /// </summary>
        /// <returns></returns>
        private async Task DisplayActivateAsync()
        {
            // The handler is attached before the page is displayed, so no disappearance of the
            // page can be missed.
            ActivateBinPopupView page = new ActivateBinPopupView();
            page.Disappearing += Activate_Disappearing;
            (page.BindingContext as ActivateBinPopupViewModel).EditBin = bin;
            // Marks a popup as open for other code that reads Settings; the Disappearing handler's
            // finally block clears it.
            Settings.ShowingPopup = true;
            await ServiceLocator.PopupService.Display(page);
        }

        /// <summary>
        /// Activates the bin when pop-up view disappears.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="e">The event arguments.</param>
        private void Activate_Disappearing(object sender, EventArgs e)
        {
            try
            {
                // The handler acts only when Cancel or Activate was pressed. Otherwise it stays
                // attached, so the next disappearance of the same page is checked again, though
                // its finally block still clears the shared flags.
                var vm = (ActivateBinPopupViewModel)((ActivateBinPopupView)sender).BindingContext;
                if (vm.CancelPressed || vm.ActivatePress)
                {
                    ((ActivateBinPopupView)sender).Disappearing -= Activate_Disappearing;
                    if (!vm.CancelPressed)
                    {
                        // The activation runs on a thread-pool task that is not awaited, so the
                        // handler returns at once and the popup can close. A failure inside the
                        // task is not caught by the surrounding try.
                        Task.Run(async () =>
                        {
                            // Activate bin
                            await ShipperUnitService.ActivateShipperUnit(vm.EditBin.AssetId, vm.SelectedMaterialTypeName, vm.SelectedBay, ShipperUnitState.Active);
                            // Two reloads run one after the other once activation finishes, each
                            // with the refresh flag set and no coordination syncing.
                            await RefreshDataAsync(true, false, false);
                            await RefreshDataAsync(true, false, false);
                        });
                    }
                    else
                    {
                        ServiceLocator.Logger.Information("Activate shipper unit cancelled");
                    }
                }
            }
            catch (Exception ex)
            {
                ServiceLocator.Logger.Error(ex, "method failed");
                throw;
            }
            finally
            {
                // Runs even when neither button was pressed, so the shared flags reset on every
                // disappearance of the page.
                Settings.ShowingPopup = false;
                inUse = false;
            }
        }
        /// <summary>
        /// Replaces a shipper unit on the UI from the bin list.
        /// </summary>
        /// <param name="bin">The shipper unit to be replaced.</param>
        /// <returns>A task representing the asynchronous operation.</returns>
        public async Task ReplaceAsync(ShipperUnit bin)
        {
            // Same sequence as ActivateAsync: sync coordination bins, load the database copy,
            // store the target fields, check connectivity, then show the replace popup.
            try
            {
                ServiceLocator.Logger.Information("Replace pressed for Shipper Unit " + bin.AssetId);

                // Update the last active time
                Settings.LastActiveTime = DateTime.Now.ToUniversalTime();

                // Get the latest data from the Coordination Services before proceeding.
                SyncCoordinationServiceDataService.ProcessCoordinationServicesGetBins();

                SelectedOpenShipperUnit = App.App.Database.GetShipperUnitByAssetId(bin.AssetId);

                // ready to go, continue
                AssetId = bin.AssetId;
                this.bin = bin;
                // Lets the internet warning's callback reopen the replace popup instead of another
                // one.
                popupUiMode = PopupContinuationType.REPLACE_BIN;
                if (CheckDeviceOnline())
                    await DisplayReplaceBinAsync();
            }
            catch (Exception ex)
            {
                ServiceLocator.Logger.Error(ex, "method failed");
                throw;
            }
        }

        /// <summary>
        /// Displays the replace bin pop-up view.
        /// </summary>
        /// <returns></returns>
        private async Task DisplayReplaceBinAsync()
        {
            ReplaceBinPopupView page = new ReplaceBinPopupView();
            page.Disappearing += Replace_Disappearing;
            var vm = (ReplaceBinPopupViewModel)page.BindingContext;
            // The popup edits the caller's bin object, and SetModeValues below fills its fields
            // from that same object, not from the database copy.
            vm.EditBin = bin;

            // set the details of the page before displaying it.
            vm.SetModeValues(bin);

            Settings.ShowingPopup = true;
            await ServiceLocator.PopupService.Display(page);
        }

        /// <summary>
        /// Replaces the bin when the pop-up view disappears.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="e">The event data.</param>
        private void Replace_Disappearing(object sender, EventArgs e)
        {
            ReplaceBinPopupViewModel vm;
            try
            {
                // Direct casts mean a sender of any other page type throws InvalidCastException,
                // which is logged and rethrown.
                vm = (ReplaceBinPopupViewModel)((ReplaceBinPopupView)sender).BindingContext;
                ((ReplaceBinPopupView)sender).Disappearing -= Replace_Disappearing;

                // Unlike activation, the replace handler detaches on the first disappearance; it
                // replaces the bin only when the replace button was pressed.
                if (vm.ReplacePress)
                {
                    // Replacement and reload run on an unawaited background task, so this handler
                    // returns while the service call is still running.
                    Task.Run(async () =>
                    {
                        // replace bin
                        await ShipperUnitService.ReplaceShipperUnit(vm.EditBin.AssetId);
                        await RefreshDataAsync(true, false, false);
                    });
                }
                else
                {
                    ServiceLocator.Logger.Information("Replace shipper unit cancelled");
                }
            }
            catch (Exception ex)
            {
                ServiceLocator.Logger.Error(ex, "method failed");
                throw;
            }
            finally
            {
                Settings.ShowingPopup = false;
                inUse = false;
            }
        }


        /// <summary>
        /// Closes a bin asynchronously.
        /// </summary>
        /// <param name="bin">The bin to close.</param>
        /// <returns>A task representing the asynchronous operation.</returns>
        public async Task CloseAsync(ShipperUnit bin)
        {

            // Same preparation as ActivateAsync, but the database copy goes to
            // SelectedFullShipperUnit, which DisplayCloseBinAsync then hands to the popup.
            try
            {
                ServiceLocator.Logger.Information("Close pressed for Shipper Unit " + bin.AssetId);

                // Update the last active time
                Settings.LastActiveTime = DateTime.Now.ToUniversalTime();

                // Get the latest data from the Coordination Services before proceeding.
                SyncCoordinationServiceDataService.ProcessCoordinationServicesGetBins();

                SelectedFullShipperUnit = App.App.Database.GetShipperUnitByAssetId(bin.AssetId);
                AssetId = bin.AssetId;
                this.bin = bin;
                // Lets the internet warning's callback reopen the close popup.
                popupUiMode = PopupContinuationType.CLOSE_BIN;
                if (CheckDeviceOnline())
                    await DisplayCloseBinAsync();
            }
            catch (Exception ex)
            {
                ServiceLocator.Logger.Error(ex, "method failed");
                throw;
            }
            finally
            {
                // inUse resets when this method returns, whether or not the popup was shown.
                inUse = false;
            }

        }

        /// <summary>
        /// Displays the close bin pop-up view.
        /// </summary>
        /// <returns></returns>
        private async Task DisplayCloseBinAsync()
        {
            CloseBinPopupView page = new CloseBinPopupView();
            // ShowingPopup is set before the handler is attached, the reverse of the activate and
            // replace methods; both are in place before Display.
            Settings.ShowingPopup = true;
            page.Disappearing += Close_Disappearing;

            var vm = (CloseBinPopupViewModel)page.BindingContext;
            vm.EditBin = bin;

            // set the details of the page before displaying it.
            vm.SetModeValues(SelectedFullShipperUnit);

            await ServiceLocator.PopupService.Display(page);
        }

        /// <summary>
        /// Editing a closed bin opens the same close popup as CloseAsync. It does not fetch
        /// coordination bins first, and as async void its caller cannot await it.
        /// </summary>
        public async void EditClosed(ShipperUnit bin)
        {
            try
            {
                ServiceLocator.Logger.Information("Edit pressed for Shipper Unit " + bin.AssetId);

                // Update the last active time
                Settings.LastActiveTime = DateTime.Now.ToUniversalTime();

                SelectedManifestedShipperUnit = App.App.Database.GetShipperUnitByAssetId(bin.AssetId);

                AssetId = bin.AssetId;
                this.bin = bin;
                // Lets the internet warning's callback reopen the edit-closed popup.
                popupUiMode = PopupContinuationType.EDIT_ClOSED_BIN;
                if (CheckDeviceOnline())
                    await DisplayEditClosedBinAsync();
            }
            catch (Exception ex)
            {
                ServiceLocator.Logger.Error(ex, "method failed");
                throw;
            }
            finally
            {
                inUse = false;
            }
        }

        /// <summary>
        /// When this popup disappears without Cancel, Close_Disappearing calls CloseShipperUnit
        /// with AssetId and the parsed quantity, so an edit of a closed bin goes through the same
        /// service call as a close.
        /// </summary>
        private async Task DisplayEditClosedBinAsync()
        {
            CloseBinPopupView page = new CloseBinPopupView();
            Settings.ShowingPopup = true;
            page.Disappearing += Close_Disappearing;

            var vm = (CloseBinPopupViewModel)page.BindingContext;
            vm.EditBin = bin;

            // set the details of the page before displaying it.
            vm.SetModeValues(SelectedManifestedShipperUnit);

            await ServiceLocator.PopupService.Display(page);
        }
        /// <summary>
        /// Edits a open bin asynchronously.
        /// </summary>
        /// <param name="bin">The bin to edit.</param>
        /// <returns>A task representing the asynchronous operation.</returns>
        public async void Edit(ShipperUnit bin)
        {
            // Unlike the other actions this one does no database lookup; DisplayEditBinAsync reads
            // the stored copy when it builds the popup.
            try
            {
                ServiceLocator.Logger.Information("Edit pressed for Shipper Unit " + bin.AssetId);

                // Update the last active time
                Settings.LastActiveTime = DateTime.Now.ToUniversalTime();

                AssetId = bin.AssetId;
                this.bin = bin;

                // Lets the internet warning's callback reopen the edit popup.
                popupUiMode = PopupContinuationType.EDIT_BIN;
                if (CheckDeviceOnline())
                    await DisplayEditBinAsync();
            }
            catch (Exception ex)
            {
                ServiceLocator.Logger.Error(ex, "method failed");
                throw;
            }
            finally
            {
                inUse = false;
            }
        }

        /// <summary>
        /// Displays the edit bin pop-up view.
        /// </summary>
        /// <returns></returns>
        private async Task DisplayEditBinAsync()
        {
            // Read again at display time, so a popup reopened from the offline warning gets the
            // latest stored copy; a missing row passes null to SetModeValues.
            ShipperUnit state = App.App.Database.GetShipperUnitByAssetId(bin.AssetId);
            MaintainBinPopupView page = new MaintainBinPopupView();
            Settings.ShowingPopup = true;
            page.Disappearing += EditBin_Disappearing;

            var vm = (MaintainBinPopupViewModel)page.BindingContext;
            vm.EditBin = bin;

            // Positional arguments whose meanings are defined by
            // MaintainBinPopupViewModel.SetModeValues; here they are the Edit mode, a description,
            // the button text, an image name, a title, an empty string, a second button text and
            // the stored bin.
            vm.SetModeValues(
                BinEditMode.Edit,
                "A bin is a cage, palette, bag or other vessel that is used to collect bempty containers",
                "Update",
                "Bins.png",
                "Bin Updated",
                "", "Done", state);

            await ServiceLocator.PopupService.Display(page);
        }

        /// <summary>
        /// Deletes the ready for collection bin asynchronously.
        /// </summary>
        /// <param name="bin">The bin to delete.</param>
        /// <returns></returns>
        public async Task Delete(ShipperUnit bin)
        {
            // Unlike the other actions this runs without a popup or a connectivity check: it looks
            // up the bin, deletes it locally, tells the coordination services, then reloads.
            try
            {
                ServiceLocator.Logger.Information("Delete pressed for Shipper Unit " + bin.AssetId);

                // Update the last active time
                Settings.LastActiveTime = DateTime.Now.ToUniversalTime();

                // Get the bin state as we are deleting state ready, using the asset id.
                ShipperUnit readyBin = App.App.Database.GetReadyShipperUnitByAssetId(bin.AssetId);
                // A null lookup means nothing is deleted, no sync is sent and no reload runs; only
                // the finally block takes effect.
                if (readyBin != null)
                {

                    // Now change the state to delete so that the Coordination Services sync activix picks this up. 
                    readyBin.State = (int)ShipperUnitState.Deleted;
                    // The local row is removed by its real asset id before the in-memory copy is
                    // renamed, because afterwards the copy no longer matches that id.
                    App.App.Database.DeleteShipperByAssetId(readyBin.AssetId);
                    // Example: asset "A12" is sent to local coordination as "A12{deleted}" with
                    // the Deleted state.
                    readyBin.AssetId = readyBin.AssetId + "{deleted}";
                    if (Settings.LocalCSEnabled)
                        SyncCoordinationServiceDataService.PutShipperUnit(readyBin);

                    // The online service gets the caller's bin with its original asset id,
                    // carrying the coordination id copied from the database copy, and this call is
                    // awaited.
                    if (Settings.OnlineCSEnabled)
                    {
                        // Need to make sure the Coordination ID included.
                        bin.CoordinationId = readyBin.CoordinationId;
                        // Sync to Online Coordination Services
                        await SyncOCSService.ProcessBin("delete", bin).ConfigureAwait(false);
                    }

                    // Refresh data
                    RefreshDataAsync(true, false, false).ConfigureAwait(false);
                }
            }
            catch (Exception ex)
            {
                ServiceLocator.Logger.Error(ex, "method failed");
                throw;
            }
            finally
            {
                inUse = false;
            }
        }

        /// <summary>
        /// Asynchronously handles the Create and Activate button .
        /// </summary>
        /// <returns>A task representing the asynchronous operation.</returns>
        async Task CreateAndactivatePressedAsync()
        {
            // Bound to CreateAndActivateCommand; it opens the create popup instead of acting on an
            // existing bin, so it does not set bin or AssetId.
            try
            {
                Settings.LastActiveTime = DateTime.Now.ToUniversalTime();

                // The screen stays disabled until the create popup disappears, or until
                // CheckDeviceOnline shows its local network warning, which enables it again.
                ScreenEnabled = false;

                ServiceLocator.Logger.Information("Create shipper unit pressed ");

                // Update the last active time
                Settings.LastActiveTime = DateTime.Now.ToUniversalTime();

                // Lets the internet warning's callback reopen the create popup.
                popupUiMode = PopupContinuationType.CREATE_AND_ACTIVATE;
                if (CheckDeviceOnline())
                    await DisplayCreateAndActivateAsync();
            }
            catch (Exception ex)
            {
                ServiceLocator.Logger.Error(ex, "CreateAndactivatePressedAsync");
                throw;
            }


        }

        /// <summary>
        /// Displays the create and activate bin pop-up view.
        /// </summary>
        /// <returns></returns>
        private async Task DisplayCreateAndActivateAsync()
        {
            // No bin is passed: the popup is set to CreateAndActivate mode with two zero numeric
            // values and the RMVBinsEnabled setting.
            var page = new CreateBinPopupView();
            var vm = (CreateBinPopupViewModel)page.BindingContext;

            Settings.ShowingPopup = true;
            vm.SetModeValues(BinEditMode.CreateAndActivate, 0, 0, Settings.RMVBinsEnabled);
            // Attached after the popup's values are set and before it is shown.
            page.Disappearing += Create_Disappearing1;
            await ServiceLocator.PopupService.Display(page);
        }
        /// <summary>
        /// Checks if the device is online.
        /// </summary>
        /// <returns>
        /// Returns true if the device is online, false otherwise.
        /// </returns>
        protected bool CheckDeviceOnline()
        {
            // The local-network check comes first and needs all four conditions: coordination
            // services on, local coordination on, an address other than "localhost", and no LAN or
            // internet access. Its warning has no callback, so the action is dropped, and the
            // screen is enabled again right away.
            if (Settings.CoordinationServicesEnabled && Settings.LocalCSEnabled && Settings.CoordinationServicesIPAddress != "localhost" && !SyncCoordinationServiceDataService.HasLanOrInternetAccess())
            {
                ServiceLocator.Logger.Information("Displaying Bins offline warning");
                var page = new ConfirmationPopupView("Warning", "This POS device is not connected to your Coordination Services network."
                        , "Any changes to your Bins from an offline device may not display correctly on your network.", "OK", null);
                page.Disappearing += Page_Disappearing1;
                // Display is not awaited, so the method returns false while the warning is still
                // on screen.
                ServiceLocator.PopupService.Display(page);
                ScreenEnabled = true;
                return false;
            }
            else if (Settings.OnlineCSEnabled && Connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                ServiceLocator.Logger.Information("Displaying Bins offline warning");
                var page = new ConfirmationPopupView("Warning", "This POS device is not connected to the internet."
                        , "Any changes to your Bins from an offline device may not display correctly on other POS devices.", "OK", () =>
                        {
                            // UNKNOWN, and any value not listed, returns without reopening
                            // anything. The Display calls are not awaited, so each popup opens on
                            // its own.
                            switch (popupUiMode)
                            {
                                default: return;
                                case PopupContinuationType.CREATE_AND_ACTIVATE: DisplayCreateAndActivateAsync(); break;
                                case PopupContinuationType.REPLACE_BIN: DisplayReplaceBinAsync(); break;
                                case PopupContinuationType.ACTIVATE: DisplayActivateAsync(); break;
                                case PopupContinuationType.CLOSE_BIN: DisplayCloseBinAsync(); break;
                                case PopupContinuationType.EDIT_BIN: DisplayEditBinAsync(); break;
                                case PopupContinuationType.EDIT_ClOSED_BIN: DisplayEditClosedBinAsync(); break;


                            }
                        });
                page.Disappearing += Page_Disappearing1;
                ServiceLocator.PopupService.Display(page);
                return false;
            }
            else
            {
                // Also returned when both coordination settings are off, so with no services
                // configured every action goes ahead.
                return true;
            }
        }



        /// <summary>
        /// Detaches itself from the warning page so that page does not keep a reference back to
        /// this view model; it does nothing else.
        /// </summary>
        async void Page_Disappearing1(object sender, EventArgs e)
        {
            var vm = (ConfirmationPopupView)sender;
            vm.Disappearing -= Page_Disappearing1;
        }

        /// <summary>
        /// Create pop-up view page disappearing event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void Create_Disappearing1(object sender, EventArgs e)
        {
            try
            {
                // Only Cancel or Create ends the handling; any other disappearance leaves the
                // handler attached and skips the reload, though the finally block still resets the
                // flags.
                var vm = (CreateBinPopupViewModel)((CreateBinPopupView)sender).BindingContext;
                if (vm.CancelPressed || vm.CreatePressed)
                {
                    ((CreateBinPopupView)sender).Disappearing -= Create_Disappearing1;
                    if (!vm.CancelPressed)
                    {
                        // No service call is made here; after Create only a reload runs, without
                        // coordination, and it is not awaited.
                        RefreshDataAsync(true, false, false);
                    }
                    else
                    {
                        ServiceLocator.Logger.Information("Create shipper unit cancelled");
                    }
                }
            }
            catch (Exception ex)
            {
                ServiceLocator.Logger.Error(ex, "Page_Disappearing1");
                throw;
            }
            finally
            {
                Settings.ShowingPopup = false;
                inUse = false;
                // Re-enables the screen that CreateAndactivatePressedAsync disabled before opening
                // the popup.
                ScreenEnabled = true;
            }
        }


        #endregion

        #region Functions
        /// <summary>
        /// Refreshes the data displayed on the UI for the selected bay and material.
        /// </summary>
        /// <param name="selectedBay">The selected bay. If not specified, it defaults to "All".</param>
        /// <param name="selectedMaterial">The selected material. If not specified, it defaults to "All".</param>
        public void GetData(string selectedBay = "All", string selectedMaterial = "All")
        {
            // Errors are logged and swallowed, so a failed load can leave some columns updated and
            // others still holding their earlier lists.
            try
            {
                // The menu labels "All bays" and "All materials" become the "All" value the
                // database queries take.
                if (selectedBay == "All bays")
                    selectedBay = "All";

                if (selectedMaterial == "All materials")
                    selectedMaterial = "All";

                // Short menu labels map to the full names used when querying. For example "Alum"
                // becomes "Aluminium", and "Glass" stays "Glass" only when POSState is "Victoria",
                // otherwise "Glass - Mixed". Any other label is passed on unchanged.
                switch (selectedMaterial)
                {
                    case "Alum": selectedMaterial = "Aluminium"; break;
                    case "Ineligible": selectedMaterial = "Ineligible Containers"; break;
                    case "Other": selectedMaterial = "Other Materials"; break;
                    case "LPB": selectedMaterial = "Liquid Paper Board"; break;
                    case "Glass": selectedMaterial = Settings.POSState == "Victoria" ? "Glass" : "Glass - Mixed"; break;
                    case "Colour": selectedMaterial = "PET - Colour"; break;
                    case "Clear": selectedMaterial = "PET - Clear"; break;
                }

                // Determines if the bays text is shown on the UI.
                ShowBays = Settings.TotalNumberOfBays > 1;
                FullBinsColumn = Settings.TotalNumberOfBays > 1 ? "3" : "2";
                ClosedBinsRow = Settings.TotalNumberOfBays > 1 ? "1" : "0";
                BinRowSpan = Settings.TotalNumberOfBays > 1 ? "1" : "2";

                // All four states are queried with the same bay and material filter; each call
                // replaces the list instance, so every column notifies.
                ReadyShipperUnits = App.App.Database.GetShipperUnitsByBayMaterail(ShipperUnitState.Ready, selectedBay, selectedMaterial);

                ActiveShipperUnits = App.App.Database.GetShipperUnitsOrderByBayThenMaterialType(ShipperUnitState.Active, selectedBay, selectedMaterial);

                FullShipperUnits = App.App.Database.GetShipperUnitsOrderbyMaterialType(ShipperUnitState.Full, selectedBay, selectedMaterial);

                ManifestedShipperUnits = App.App.Database.GetShipperUnitsOrderbyMaterialType(ShipperUnitState.Manifested, selectedBay, selectedMaterial);

                // Normalizes bay text, shortens "Liquid Paper Board" to "LPB" and sets each icon
                // path, changing the bin objects themselves.
                UpdateBinImage(ReadyShipperUnits);
                UpdateBinImage(ActiveShipperUnits);
                UpdateBinImage(FullShipperUnits);
                UpdateBinImage(ManifestedShipperUnits);

                // Runs after UpdateBinImage has removed "Bay" from the text. With several bays the
                // prefix is added back, so "Bay 2" becomes "2" and then "Bay 2" (the space after a
                // removed "Bay" is kept); with one bay the label is cleared.
                foreach (var item in ActiveShipperUnits)
                {
                    if (ShowBays)
                    {
                        item.BayDescription = "Bay " + item.BayDescription;
                    }
                    else
                    {
                        item.BayDescription = "";
                    }
                }
                // quickly update the view
                UpdateView();

                // Extra notifications for the Full and Manifested columns, on top of the ones
                // their setters have already raised.
                PropertyChanged(nameof(FullShipperUnits));
                PropertyChanged(nameof(ManifestedShipperUnits));

            }
            catch (Exception ex)
            {
                ServiceLocator.Logger.Error(ex, "GetData() method failed");
            }
        }

        /// <summary>
        /// We are populating the List<Bin> list with groups of bins for grouping (ie. Bay 1, Bay 2).  That way it is very easy to group our bins.
        /// </summary>
        private void PopulateBayList(List<BinListCollection> bayList, List<BinListCollection> bayList2, List<ShipperUnit> fromList)
        {
            // Puts consecutive bins with the same bay into one group and sends the groups
            // alternately to bayList and bayList2. Bays 1,1,2,3 give "Bay 1" to bayList, "Bay 2"
            // to bayList2 and "Bay 3" to bayList. Only adjacent runs merge, so 1,2,1 gives three
            // groups.
            try
            {
                bayList.Clear();
                bayList2.Clear();

                string lastBay = string.Empty;
                // Holds the group currently being filled. With an empty input this default
                // collection, which has no heading, is still added to bayList.
                BinListCollection lastItem = new BinListCollection();
                bool Switchlist = true;
                // Populate our Bin list (with groups)
                foreach (var item in fromList)
                {
                    // A missing or empty bay counts as bay "1", which also changes the bin object
                    // passed in.
                    if (item.BayDescription == null) item.BayDescription = "1";
                    if (item.BayDescription == string.Empty) item.BayDescription = "1";
                    if (lastBay != item.BayDescription)
                    {
                        // The first bin has no earlier group to store, because lastBay is still
                        // empty.
                        if (!string.IsNullOrEmpty(lastBay))
                        {
                            if (Switchlist)
                            {
                                bayList.Add(lastItem);
                                Switchlist = false;
                            }
                            else
                            {
                                bayList2.Add(lastItem);
                                Switchlist = true;
                            }
                        }

                        // Create a new collection entry.
                        lastItem = new BinListCollection();
                    }

                    // Set the group header.
                    if (!string.IsNullOrEmpty(item.BayDescription))
                    {
                        // A bay text containing a comma, for example "1,2", gives "Combined bays
                        // 1,2"; any other gives "Bay " followed by the text.
                        lastItem.Heading = (item.BayDescription.Contains(",")) ? "Combined bays " + item.BayDescription : "Bay " + item.BayDescription;
                    }
                    else
                    {
                        lastItem.Heading = "Bay Not Allocated";
                    }

                    // Add the bin to the current group.
                    lastItem.ShipperUnits.Add(item);
                    lastBay = item.BayDescription;
                }

                // Add the last item processed.
                if (Switchlist)
                {
                    bayList.Add(lastItem);
                }
                else
                {
                    bayList2.Add(lastItem);
                }
            }
            catch (Exception ex)
            {
                ServiceLocator.Logger.Error(ex, "PopulateBayList");
                throw;
            }
        }

        /// <summary>
        /// Puts all bins into a single collection, ignoring Bay allocations.   Used when <see cref="Settings.TotalNumberOfBays"/> = 1
        /// </summary>
        private void PopulateBayListNoSplit(List<BinListCollection> bayList, List<ShipperUnit> fromList)
        {
            // Puts every bin into one group headed "No Bay Required", keeping the input order; an
            // empty input still adds one group whose heading is not set.
            try
            {
                bayList.Clear();

                BinListCollection lastItem = new BinListCollection();
                // Populate our Bin list (with groups)
                foreach (var item in fromList)
                {
                    if (item.BayDescription == null) item.BayDescription = "1";

                    // Set the group header.
                    lastItem.Heading = "No Bay Required";

                    // Add the bin to the current group.
                    lastItem.ShipperUnits.Add(item);
                }

                // Add all bins to the same collection.
                bayList.Add(lastItem);
            }
            catch (Exception ex)
            {
                ServiceLocator.Logger.Error(ex, "PopulateBayListNoSplit failed");
                throw;
            }
        }

        /// <summary>
        /// Update bin image
        /// </summary>
        /// <param name="list"></param>
        /// <exception cref="Exception"></exception>
        private void UpdateBinImage(List<ShipperUnit> list)
        {
            // Changes each bin in place, so the lists GetData has just assigned show the new
            // values without being reassigned.
            string idiom = Microsoft.Maui.Devices.DeviceInfo.Idiom.ToString();
            try
            {
                foreach (var item in list)
                {
                    if (item.BayDescription == null) item.BayDescription = "1";
                    if (!string.IsNullOrEmpty(item.BayDescription))
                    {
                        // Removes every "Bay" with a case-sensitive match and keeps surrounding
                        // spaces, so "Bay 2" becomes " 2".
                        item.BayDescription = item.BayDescription.Replace("Bay", "");
                    }

                    if (item.MaterialTypeDescription == "Liquid Paper Board")
                    {
                        // After this the short "LPB" is what the column shows, and
                        // GetBinMaterialIcon maps it to the same icon as the long name.
                        item.MaterialTypeDescription = "LPB";
                    }
                    // update the bin material type image
                    item.MaterialTypeImage = GetBinMaterialIcon(item) + Settings.ImageSuffix + ".png";
                }
            }
            catch (Exception ex)
            {
                ServiceLocator.Logger.Error(ex, "UpdateBinImage method failed");
                throw;
            }
        }

        /// <summary>
        /// Gets the bin material type icon for the given shipper unit.
        /// </summary>
        /// <param name="item">The shipper unit.</param>
        /// <returns>The icon name for the bin material type.</returns>
        private string GetBinMaterialIcon(ShipperUnit item)
        {
            string returnVal;
            // Long and short names share an icon: both PET colours and PET - White give "pet", and
            // "Ineligible" and "Ineligible Containers" give "ineligible". Any unlisted
            // description, null included, falls to "other".
            switch (item.MaterialTypeDescription)
            {
                case "Glass - Mixed": returnVal = "glass"; break;
                case "Aluminium": returnVal = "aluminium"; break;
                case "PET - Clear": returnVal = "pet"; break;
                case "PET - Colour": returnVal = "pet"; break;
                case "PET - White": returnVal = "pet"; break;
                case "HDPE": returnVal = "hdpe"; break;
                case "Liquid Paper Board": returnVal = "paperboard"; break;
                case "LPB": returnVal = "paperboard"; break;
                case "Steel": returnVal = "steel"; break;
                case "Ineligible Containers": returnVal = "ineligible"; break;
                case "Ineligible": returnVal = "ineligible"; break;
                case "Other Materials": returnVal = "other"; break;
                case "Other": returnVal = "other"; break;
                default: returnVal = "other"; break;
            }
            return returnVal;
        }

        /// <summary>
        /// Triggers the BindablePropertyChanged event when the bin data is fetched, to update the UI.
        /// </summary>
        private void UpdateView()
        {
            try
            {
                // For each column exactly one of the sub heading and the list is true: the heading
                // shows when the column is empty, the list when it has bins.
                Bins1SubHeadingVisible = (ReadyShipperUnits.Count == 0);
                Bins2SubHeadingVisible = (ActiveShipperUnits.Count == 0);
                Bins3SubHeadingVisible = (FullShipperUnits.Count == 0);
                Bins4SubHeadingVisible = (ManifestedShipperUnits.Count == 0);

                Bins1ListVisible = (ReadyShipperUnits.Count != 0);
                Bins2ListVisible = (ActiveShipperUnits.Count != 0);
                Bins3ListVisible = (FullShipperUnits.Count != 0);
                Bins4ListVisible = (ManifestedShipperUnits.Count != 0);
            }
            catch (Exception ex)
            {
                ServiceLocator.Logger.Error(ex, "UpdateView() method failed");
                throw;
            }
        }


        /// <summary>
        /// Closes the bin asynchronously.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="e">The event arguments.</param>
        private async void Close_Disappearing(object sender, EventArgs e)
        {
            // Uses the AssetId field rather than the popup's EditBin, and the popup's parsed
            // quantity. Errors are logged and not rethrown, and as async void this runs without a
            // caller awaiting it.
            try
            {
                var vm = (CloseBinPopupViewModel)((CloseBinPopupView)sender).BindingContext;
                if (!vm.CancelPressed)
                {
                    // close bin
                    await ShipperUnitService.CloseShipperUnit(AssetId, vm.ParsedQuantity);
                    // The reload starts only after the close call has completed, but is not itself
                    // awaited.
                    RefreshDataAsync(true, false, false);
                }
            }
            catch (Exception ex)
            {
                ServiceLocator.Logger.Error(ex, "Close_Disappearing method failed");
            }
            finally
            {
                // Clears the popup flag, re-enables the screen and resets inUse whether the close
                // succeeded, failed or was cancelled.
                Settings.ShowingPopup = false;
                ScreenEnabled = true;
                inUse = false;
            }
        }

        /// <summary>
        /// Edit the bin details.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="e">The event arguments.</param>
        private void EditBin_Disappearing(object sender, EventArgs e)
        {
            try
            {
                // Detaches at once, so it handles only the first disappearance. The update is not
                // made here; after a non-cancelled popup it only starts a reload without
                // coordination.
                var vm = (MaintainBinPopupViewModel)((MaintainBinPopupView)sender).BindingContext;
                ((MaintainBinPopupView)sender).Disappearing -= EditBin_Disappearing;
                if (!vm.CancelPressed)
                {
                    RefreshDataAsync(true, false, false);
                }
            }
            catch (Exception ex)
            {
                ServiceLocator.Logger.Error(ex, "EditBin_Disappearing method failed");
                throw;
            }
            finally
            {
                // Same flag reset as the other handlers, so the screen is usable again whatever
                // the popup's outcome.
                Settings.ShowingPopup = false;
                ScreenEnabled = true;
                inUse = false;
            }
        }
        #endregion

        /// <summary>
        /// Forwards to OnPropertyChanged, so setters that call both raise the same notification
        /// twice.
        /// </summary>
        private void PropertyChanged(string propertyName)
        {
            OnPropertyChanged(propertyName);
        }

        /// <summary>
        /// Tells CheckDeviceOnline's offline callback which popup to reopen. UNKNOWN is never
        /// assigned in this class and, like any unmatched value, reopens nothing.
        /// </summary>
        enum PopupContinuationType
        {
            UNKNOWN, CREATE_AND_ACTIVATE, REPLACE_BIN, ACTIVATE, CLOSE_BIN, EDIT_BIN, EDIT_ClOSED_BIN
        }
    }


}
