/*
 * Loads the Sync screen's three lists from the local database, and runs the two sync actions
 * behind its buttons. Refresh rebuilds the lists and runs at construction, whenever "SyncSelected"
 * arrives, and after either sync action finishes or fails. SyncTableAsync opens a download popup,
 * while SyncUploadsAsync posts pending uploads on a background task. Each action disables its own
 * button while it runs. Refresh re-enables the uploads button only when some task is still
 * awaiting upload.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using BELVADOR.App.UI.Services;
using BELVADOR.Models.SQLite.Other;
using BELVADOR.Models.UIModels;
using BELVADOR.Services;
using BELVADOR.Setting;
using BELVADOR.Views.Popups;

namespace BELVADOR.ViewModels
{
    /// <summary>
    /// The Sync screen: the upload tasks waiting to process, those recently uploaded, and the
    /// reference tables with their last sync. Reloads whenever the Sync panel is selected.
    /// </summary>
    public class SyncViewModel : BaseViewModel
    {
        private ObservableCollection<SyncRefItem> _AwaitingUpload = new ObservableCollection<SyncRefItem>();
        private ObservableCollection<SyncRefItem> _Uploaded = new ObservableCollection<SyncRefItem>();
        private ObservableCollection<SyncRefItem> _ReferenceTables = new ObservableCollection<SyncRefItem>();
        /// <summary>
        /// Bound to the Sync Transactions button; Refresh recomputes it from the pending count, and
        /// SyncUploadsAsync clears it while posting.
        /// </summary>
        private bool _SyncUploadsEnabled = true;
        /// <summary>
        /// Bound to Sync all; SyncTableAsync clears it while the download popup is open.
        /// </summary>
        private bool _SyncAllEnabled = true;

        public ObservableCollection<SyncRefItem> AwaitingUpload
        {
            get => _AwaitingUpload;
            set { _AwaitingUpload = value; OnPropertyChanged(); }
        }

        public ObservableCollection<SyncRefItem> Uploaded
        {
            get => _Uploaded;
            set { _Uploaded = value; OnPropertyChanged(); }
        }

        public ObservableCollection<SyncRefItem> ReferenceTables
        {
            get => _ReferenceTables;
            set { _ReferenceTables = value; OnPropertyChanged(); }
        }

        public bool SyncUploadsEnabled
        {
            get => _SyncUploadsEnabled;
            set { _SyncUploadsEnabled = value; OnPropertyChanged(); }
        }

        public bool SyncAllEnabled
        {
            get => _SyncAllEnabled;
            set { _SyncAllEnabled = value; OnPropertyChanged(); }
        }

        public string SyncAllText => "Sync all";

        /// <summary>
        /// "Sync Transactions": posts every pending upload again, then reloads the lists.
        /// </summary>
        public ICommand SyncUploadsCommand { get; }

        public SyncViewModel()
        {
            SyncUploadsCommand = new Command(async () => await SyncUploadsAsync());
            // The handler marshals Refresh onto the main thread because Refresh replaces bound
            // collections; the message's arguments are ignored.
            MessagingService.Instance.Subscribe<string, string>(this, "SyncSelected", (sender, arg) => MainThread.BeginInvokeOnMainThread(Refresh));
            Refresh();
        }

        /// <summary>
        /// Reads the upload tasks and the reference tables from the database into the three lists.
        /// </summary>
        public void Refresh()
        {
            try
            {
                var db = App.App.Database;
                // Without a database the lists keep whatever they last held.
                if (db == null)
                    return;
                // Sorted newest first once, so both upload lists keep that order.
                var tasks = db.GetUploadTasks().OrderByDescending(t => t.CreatedTime).ToList();
                // Any status other than "Complete" or "Completed" counts as awaiting, so a
                // "Failed" task lands here. Each list is replaced by a new collection rather than
                // edited, so the setter's change notification rebinds the view.
                AwaitingUpload = new ObservableCollection<SyncRefItem>(tasks.Where(t => !IsComplete(t)).Select(UploadItem));
                Uploaded = new ObservableCollection<SyncRefItem>(tasks.Where(IsComplete).Select(UploadItem));
                // A table with no error message shows its last sync time instead. Only Status 1
                // earns the tick image.
                ReferenceTables = new ObservableCollection<SyncRefItem>(db.GetReferenceMetadata().Select(r => new SyncRefItem
                {
                    Name = r.Name,
                    TableName = r.Name,
                    AllowSync = true,
                    LastSynchronised = r.LastSynchronised,
                    ErrorMessage = string.IsNullOrEmpty(r.ErrorMessage) ? "Last synchronised " + r.LastSynchronised.ToString("dd/MM/yyyy HH:mm") : r.ErrorMessage,
                    StatusImage = r.Status == 1 ? "tick.png" : "cross.png"
                }));
                SyncUploadsEnabled = AwaitingUpload.Count > 0;
            }
            catch (Exception ex)
            {
                // An exception part-way leaves the earlier lists already replaced and the later
                // ones as they were.
                ServiceLocator.Logger.Error(ex, "SyncViewModel Refresh failed");
            }
        }

        /// <summary>
        /// Opens the download popup for one table ("All" for every table) and, once it is closed,
        /// reloads the lists and tells the dashboard the metadata may have changed.
        /// </summary>
        public async Task SyncTableAsync(string table)
        {
            Settings.LastActiveTime = DateTime.Now.ToUniversalTime();
            // Cleared before awaiting the popup, so Sync all cannot open a second popup while one
            // is showing.
            SyncAllEnabled = false;
            try
            {
                await ServiceLocator.PopupService.Display(new SyncPopupView(table));
            }
            finally
            {
                SyncAllEnabled = true;
                Refresh();
                MessagingService.Instance.Send<string, string>("SyncViewModel", "MetadataUpdated", table);
            }
        }

        /// <summary>
        /// Posts the pending uploads as the background timer does: transactions, then bag-drop
        /// labels and manifests ("Incomplete" before "Failed").
        /// </summary>
        public async Task SyncUploadsAsync()
        {
            Settings.LastActiveTime = DateTime.Now.ToUniversalTime();
            SyncUploadsEnabled = false;
            try
            {
                // Simulated offline is treated like no network, so nothing is posted.
                if (Connectivity.NetworkAccess == NetworkAccess.Internet && !Settings.SimulateOffline)
                {
                    // Runs on a background thread so the awaited uploads do not block the UI.
                    // Transactions are posted before bag-drop labels and manifests.
                    await Task.Run(async () =>
                    {
                        await SyncTransactionService.SyncAllPendingTransactions();
                        SyncBagDropLabelService.SyncBagDropLabels("Incomplete");
                        SyncBagDropLabelService.SyncBagDropLabels("Failed");
                        await SyncManifestService.SyncManifests("Incomplete");
                        await SyncManifestService.SyncManifests("Failed");
                    });
                }
                else
                    ShowUserError("Sync", "No internet access", "OK");
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed. The finally block's Refresh then sets
                // SyncUploadsEnabled back from the remaining pending count.
                ServiceLocator.Logger.Error(ex, "SyncUploadsAsync failed");
            }
            finally
            {
                Refresh();
            }
        }

        /// <summary>
        /// Both spellings are accepted, so a task marked either way appears under Uploaded.
        /// </summary>
        private static bool IsComplete(POSUploadTask task) => task.Status == "Complete" || task.Status == "Completed";

        /// <summary>
        /// The status line reads, for example, "Failed dd/MM/yyyy HH:mm:ss" from the run time.
        /// Unfinished tasks use the configured error colour, falling back to Red.
        /// </summary>
        private static SyncRefItem UploadItem(POSUploadTask task) => new SyncRefItem
        {
            Name = task.Type,
            TableName = task.Type,
            Reference = task.Reference,
            ErrorMessage = task.Status + " " + task.RunTime.ToString("dd/MM/yyyy HH:mm:ss"),
            ErrorColor = IsComplete(task) ? "Black" : (string.IsNullOrEmpty(Settings.ApplicationErrorColor) ? "Red" : Settings.ApplicationErrorColor),
            StatusImage = IsComplete(task) ? "tick.png" : "cross.png",
            RequestPayload = task.RequestPayload,
            ResponsePayload = task.ResponsePayload,
            LastSynchronised = task.RunTime
        };
    }
}
