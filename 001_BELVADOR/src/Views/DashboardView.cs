/*
 * Shows a dashboard panel that hosts a web page, hides some grid rows according to device
 * settings, and turns taps and toggles into public request events for a host to handle. Each
 * interaction handler stores the current UTC time as last activity in the shared settings. All but
 * the plain tap handler also clear the start-up flag, then raise their event with this view as
 * sender. The constructor builds the web view, adjusts the layout, and may queue a forced-upgrade
 * popup on a background task. The popup's closing handler later resets the shared popup flag.
 */
namespace BELVADOR.Views
{
    public partial class DashboardView : global::Microsoft.Maui.Controls.ContentView
    {
        private string title;
        /// <summary>
        /// The setter compares ordinally and notifies only on a real change, so assigning the same
        /// string twice raises one notification.
        /// </summary>
        public string Title { get => title; private set
        {
            if (global::System.String.Equals(title, value, global::System.StringComparison.Ordinal)) return;
            title = value; OnPropertyChanged("Title");
        }}

        /// <summary>
        /// The view does none of this work itself; it only signals subscribers, and several
        /// handlers share one event, e.g. three handlers raise VersionUpdateRequest.
        /// </summary>
        public event EventHandler KioskModeRequest;
        public event EventHandler TransactionSyncRequest;
        public event EventHandler ReferenceSyncRequest;
        public event EventHandler VersionUpdateRequest;

        /// <summary>
        /// Only the exact, case-sensitive state "Victoria" gives the address built from IndexLink;
        /// any other value, null included, gives the fixed address.
        /// </summary>
        private string GetWebViewSource()
        {
            if (BELVADOR.Setting.Settings.POSState == "Victoria")
            {
                return $"https://helpdesk-files.example/pos420/{BELVADOR.Setting.Settings.IndexLink}";
            }
            else
            {
                return $"http://helpdesk.example/";
            }
        }

        public DashboardView()
        {
            try
            {
                // Building the view counts as user activity, so idle timing restarts here.
                BELVADOR.Setting.Settings.LastActiveTime = DateTime.Now.ToUniversalTime();

                Title = "DashboardView";
                // Must run before any named element such as frameWebView or gridxDashboard is
                // touched, since it is what assigns them.
                this.InitializeComponent();

                // A direct cast: a context of another type throws here and is logged below, while
                // a null context fails only if the version comparison runs.
                var BindingContextSource = (BELVADOR.ViewModels.DashboardViewModel)BindingContext;

                var webview = new WebView
                {
                    Source = GetWebViewSource(),
                };
                this.frameWebView.Content = webview;

                if (!BELVADOR.Setting.Settings.BagdropTransactionType)
                {
                    // A zero height removes the row from the layout instead of leaving a gap;
                    // indexes 6 and 3 must match the rows defined in the markup.
                    this.gridxDashboard.RowDefinitions[6].Height = 0;
                    this.frameKiosk.IsVisible = false;
                }
                if (BELVADOR.Setting.Settings.IsMDMdevice)
                {
                    this.gridxDashboard.RowDefinitions[3].Height = 0;
                    this.frameVersion.IsVisible = false;
                }
                var metaData = BELVADOR.App.App.Database.GetMetaData();
                // The checks short-circuit, so VersionValue runs only when metadata exists and
                // demands an upgrade; versions are compared as the numbers VersionValue returns.
                if (metaData != null && metaData.IsForcedUpgradeRequired() && BindingContextSource.VersionValue(BELVADOR.Setting.Settings.POSVersion) < BindingContextSource.VersionValue(metaData.versionNumber))
                {
                    // The constructor returns without waiting; the popup is shown later, and an
                    // exception inside this task is not reached by the catch below.
                    Task.Run(async () =>
                    {
                        await ShowForceUpgrade(metaData);
                    });

                }
            }
            catch (Exception ex)
            {
                BELVADOR.Services.ServiceLocator.Logger.Information($"Dashboard veiw crash");
                BELVADOR.Services.ServiceLocator.Logger.Error(ex.Message);
                // Rethrows after logging so the caller still sees the failure.
                throw;
            }
        }

        private async Task ShowForceUpgrade(BELVADOR.Models.Sqlite.MetaData metaData)
        {
            // Stores only the local date of the check and raises ShowingPopup before display;
            // Vcpage_Disappearing clears it.
            BELVADOR.Setting.Settings.VersionCheckTime = DateTime.Now.Date;
            BELVADOR.Setting.Settings.ShowingPopup = true;
            BELVADOR.Services.ServiceLocator.Logger.Information("Version Check Time set to " + BELVADOR.Setting.Settings.VersionCheckTime.ToString());

            BELVADOR.Views.Popups.VersionCheckPopupView vcpage = new BELVADOR.Views.Popups.VersionCheckPopupView(metaData);
            // Subscribed before Display so the flag is reset whenever this popup closes.
            vcpage.Disappearing += Vcpage_Disappearing;

            var result = await MainThread.InvokeOnMainThreadAsync(() => BELVADOR.Services.ServiceLocator.PopupService.Display(vcpage));
        }

        /// <summary>
        /// Unsubscribes itself so the handler runs once for each popup instance.
        /// </summary>
        private void Vcpage_Disappearing(object? sender, EventArgs e)
        {
            ((BELVADOR.Views.Popups.VersionCheckPopupView)sender).Disappearing -= Vcpage_Disappearing;
            BELVADOR.Setting.Settings.ShowingPopup = false;
        }

        public async Task HideAndShowWebview()
        {
            // Marshals every UI change to the main thread, so callers may use any thread.
            await MainThread.InvokeOnMainThreadAsync(() =>
            {
                this.frameWebView.IsVisible = false;
            });
            // Keeps the frame hidden for 100 ms before showing it again.
            await Task.Delay(TimeSpan.FromMilliseconds(100));

            await MainThread.InvokeOnMainThreadAsync(() =>
            {
                this.frameWebView.IsVisible = true;

                var webview = (WebView)this.frameWebView.Content;
                // The page is reloaded only if there is back history, returning the user to the
                // start page; otherwise the current page stays.
                if (webview.CanGoBack)
                {
                    webview.Source = GetWebViewSource();
                }
            });
        }

        /// <summary>
        /// The toggled value is ignored; the event is raised for both on and off.
        /// </summary>
        private void KioskSwitch_Toggled(object sender, ToggledEventArgs e)
        {
            BELVADOR.Setting.Settings.LastActiveTime = DateTime.Now.ToUniversalTime();
            BELVADOR.Setting.Settings.InStartUp = false;
            if (this.KioskModeRequest != null)
            {
                this.KioskModeRequest(this, new EventArgs());
            }
        }

        private async void buttonTransactionSync_Clicked(object? sender, EventArgs e)
        {
        }

        private void buttonReferenceSync_Clicked(object sender, EventArgs e)
        {
            BELVADOR.Setting.Settings.LastActiveTime = DateTime.Now.ToUniversalTime();
            BELVADOR.Setting.Settings.InStartUp = false;
            if (this.ReferenceSyncRequest != null)
            {
                this.ReferenceSyncRequest(this, new EventArgs());
            }
        }

        private void Posframe_Tapped(object sender, EventArgs e)
        {
            BELVADOR.Setting.Settings.LastActiveTime = DateTime.Now.ToUniversalTime();
            BELVADOR.Setting.Settings.InStartUp = false;
            if (this.VersionUpdateRequest != null)
            {
                this.VersionUpdateRequest(this, new EventArgs());
            }
        }

        private void Dashboard_Tapped1(object sender, EventArgs e)
        {
            BELVADOR.Setting.Settings.LastActiveTime = DateTime.Now.ToUniversalTime();
            BELVADOR.Setting.Settings.InStartUp = false;
            if (this.TransactionSyncRequest != null)
            {
                this.TransactionSyncRequest(this, new EventArgs());
            }
        }

        private void Dashboard_Tapped2(object sender, EventArgs e)
        {
            BELVADOR.Setting.Settings.LastActiveTime = DateTime.Now.ToUniversalTime();
            BELVADOR.Setting.Settings.InStartUp = false;
            if (this.VersionUpdateRequest != null)
            {
                this.VersionUpdateRequest(this, new EventArgs());
            }
        }

        private void Dashboard_TappedLoc(object sender, EventArgs e)
        {
            BELVADOR.Setting.Settings.LastActiveTime = DateTime.Now.ToUniversalTime();
            BELVADOR.Setting.Settings.InStartUp = false;
            if (this.VersionUpdateRequest != null)
            {
                this.VersionUpdateRequest(this, new EventArgs());
            }
        }

        private void Dashboard_Tapped3(object sender, EventArgs e)
        {
            BELVADOR.Setting.Settings.LastActiveTime = DateTime.Now.ToUniversalTime();
            BELVADOR.Setting.Settings.InStartUp = false;
            if (this.TransactionSyncRequest != null)
            {
                this.TransactionSyncRequest(this, new EventArgs());
            }
        }

        private void Dashboard_Tapped4(object sender, EventArgs e)
        {
            BELVADOR.Setting.Settings.LastActiveTime = DateTime.Now.ToUniversalTime();
            BELVADOR.Setting.Settings.InStartUp = false;
            if (this.ReferenceSyncRequest != null)
            {
                this.ReferenceSyncRequest(this, new EventArgs());
            }
        }

        /// <summary>
        /// Records activity only; it neither clears the start-up flag nor raises an event.
        /// </summary>
        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            BELVADOR.Setting.Settings.LastActiveTime = DateTime.Now.ToUniversalTime();
        }
    }
}
