/*
 * Backs a popup that lists the lines of a log file, with an errors-only filter, word wrapping,
 * copy, share and scroll actions. LoadLog is the central path. Its first call reads the file into
 * the _allLogs cache while the app logger is closed. Later calls only switch LogList between that
 * cache and a filtered _fatalLogs list that is built once from it. The toggle commands flip a
 * flag, raise notifications for the display properties derived from it, and call LoadLog again.
 * Scrolling is delegated by raising ScrollToRequest with an arrow character for the view to
 * handle.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using AsyncAwaitBestPractices.MVVM;
using BELVADOR.Services;
using Serilog;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.ApplicationModel.DataTransfer;
using Microsoft.Maui.Controls;
using IDispatcher = Microsoft.Maui.Dispatching.IDispatcher;
using Label = Microsoft.Maui.Controls.Label;
using Microsoft.Maui;
using Microsoft.Maui.Layouts;

namespace BELVADOR.ViewModels
{
    public class TextViewPopupViewModel : BaseViewModel
    {
        #region Properties

        /// <summary>
        /// Starts empty so the first LoadLog call reads the file; later calls treat a non-empty
        /// list as the cache and reuse it.
        /// </summary>
        private List<string>? _allLogs = [];
        /// <summary>
        /// Computed once, on the first errors-only load, and reused by later toggles.
        /// </summary>
        private List<string>? _fatalLogs;
        private bool _errorOnly;
        private string? _logFile;
        private string _emptyViewText = "Loading...";
        private List<string> _logList = [];
        private bool _wordWrapEnabled;
        private ICommand? _closePressedCommand;
        private ICommand? _errorOnlyPressedCommand;
        private ICommand? _shareCommand;
        private ICommand? _copyCommand;
        private Command? _fileNameTapped;
        private bool _showShareFunctions;
        private Command? _scrollCommand;
        private Command? _toggleWordWrapCommand;

        /// <summary>
        /// Raised with ScrollDirectionArgs.Up or Down; the subscriber does the actual scrolling.
        /// </summary>
        public EventHandler<ScrollDirectionArgs>? ScrollToRequest;

        public string EmptyViewText
        {
            get => _emptyViewText;
            set
            {
                if (string.Equals(_emptyViewText, value, StringComparison.Ordinal)) return;
                _emptyViewText = value;
                OnPropertyChanged(nameof(EmptyViewText));
            }
        }

        public List<string> LogList
        {
            get => _logList;
            set
            {
                if (Equals(_logList, value)) return;
                _logList = value;
                OnPropertyChanged(nameof(LogList));
            }
        }

        public ICommand? ClosePressedCommand
        {
            get => _closePressedCommand;
            private set
            {
                if (Equals(_closePressedCommand, value)) return;
                _closePressedCommand = value;
                OnPropertyChanged(nameof(ClosePressedCommand));
            }
        }

        public ICommand? ErrorOnlyPressedCommand
        {
            get => _errorOnlyPressedCommand;
            private set
            {
                if (Equals(_errorOnlyPressedCommand, value)) return;
                _errorOnlyPressedCommand = value;
                OnPropertyChanged(nameof(ErrorOnlyPressedCommand));
            }
        }

        public ICommand? ShareCommand
        {
            get => _shareCommand;
            set
            {
                if (Equals(_shareCommand, value)) return;
                _shareCommand = value;
                OnPropertyChanged(nameof(ShareCommand));
            }
        }

        public ICommand? CopyCommand
        {
            get => _copyCommand;
            set
            {
                if (Equals(_copyCommand, value)) return;
                _copyCommand = value;
                OnPropertyChanged(nameof(CopyCommand));
            }
        }

        /// <summary>
        /// Strips the directory for display, so "/logs/app.log" shows as "app.log"; FileNameTapped
        /// copies the full path instead.
        /// </summary>
        public string LogFileName => Path.GetFileName(_logFile)!;

        public Command? FileNameTappedCommand
        {
            get => _fileNameTapped;
            set
            {
                if (Equals(_fileNameTapped, value)) return;
                _fileNameTapped = value;
                OnPropertyChanged(nameof(FileNameTappedCommand));
            }
        }

        /// <summary>
        /// Shows the glyph for the mode the next tap switches to.
        /// </summary>
        public string WordWrapCode => _wordWrapEnabled ? "…" : "↵";

        public LineBreakMode LineBreakToggle => _wordWrapEnabled ? LineBreakMode.CharacterWrap : LineBreakMode.TailTruncation;

        public bool ShowShareFunctions
        {
            get => _showShareFunctions;
            set
            {
                if (_showShareFunctions == value) return;
                _showShareFunctions = value;
                OnPropertyChanged(nameof(ShowShareFunctions));
            }
        }

        public string ErrorOnlyText => _errorOnly ? "Show All" : "Show Errors Only";
        public Command? ScrollToCommand
        {
            get => _scrollCommand;
            set
            {
                if (Equals(_scrollCommand, value)) return;
                _scrollCommand = value;
                OnPropertyChanged(nameof(ScrollToCommand));
            }
        }

        public Command? ToggleWordWrapCommand
        {
            get => _toggleWordWrapCommand;
            set
            {
                if (Equals(_toggleWordWrapCommand, value)) return;
                _toggleWordWrapCommand = value;
                OnPropertyChanged(nameof(ToggleWordWrapCommand));
            }
        }

        /// <summary>
        /// Wrapped rows can differ in height, so every item is measured; unwrapped rows are one
        /// line each, so the first item's size is reused.
        /// </summary>
        public ItemSizingStrategy SizingStrategy => _wordWrapEnabled ? ItemSizingStrategy.MeasureAllItems : ItemSizingStrategy.MeasureFirstItem;

        private void ToggleWordWrap()
        {
            _wordWrapEnabled = !_wordWrapEnabled;
            PropertyChanged(nameof(LineBreakToggle));
            PropertyChanged(nameof(WordWrapCode));
            PropertyChanged(nameof(SizingStrategy));
            // Swapping in an empty list first means LoadLog's reassignment of the cached list is a
            // new reference, so the view gets its items again under the new line-break and sizing
            // settings.
            LogList = [];
            PropertyChanged(nameof(LogList));
            LoadLog(_logFile, _errorOnly);
        }

        private void FileNameTapped() 
        {
            // The clipboard is set on the main thread because the command can be invoked from
            // elsewhere.
            MainThread.BeginInvokeOnMainThread(() =>
            {
                Clipboard.Default.SetTextAsync(_logFile);
            });
        }

        #endregion

        public TextViewPopupViewModel()
        {
            Title = "TextViewPopupViewModel";
            ClosePressedCommand = new Command(ClosePressed);
            ErrorOnlyPressedCommand = new Command(ShowErrorsOnly);
            ShareCommand = new AsyncCommand(ShareAsync);
            CopyCommand = new AsyncCommand(CopyToClipboardAsync);
            ScrollToCommand = new Command<char>(ScrollLogView);
            ToggleWordWrapCommand = new Command(ToggleWordWrap);
            // Share and copy are shown only when POSEnvironment equals "UAT".
            ShowShareFunctions = BELVADOR.Setting.Settings.POSEnvironment == "UAT";
            FileNameTappedCommand = new Command(FileNameTapped);
        }

        private void ShowErrorsOnly()
        {
            // LoadLog then picks the cached full list or the filtered list from this flag.
            _errorOnly = !_errorOnly;
            PropertyChanged(nameof(ErrorOnlyText));
            LoadLog(_logFile, _errorOnly);
        }
        
        private void ScrollLogView(char direction)
        {
            ScrollToRequest?.Invoke(this, new ScrollDirectionArgs { Direction = direction });
        }

        private async Task CopyToClipboardAsync()
        {
            try
            {
                // Copies whatever is currently shown, so in errors-only mode only the filtered
                // lines are copied.
                var logText = string.Join("\n", LogList);
                await MainThread.InvokeOnMainThreadAsync(() => Clipboard.Default.SetTextAsync(logText));
            }
            catch (Exception e)
            {
                Log.Error(e, "Failed to copy log to clipboard");
                // The error is logged and rethrown to the command's caller, unlike ShareAsync,
                // which only logs.
                throw;
            }
        }

        private async Task ShareAsync()
        {
            try
            {
                var file = new ShareFile(_logFile!,
                    "text/plain");
                await Share.Default.RequestAsync(new ShareFileRequest
                {
                    File = file,
                    Title = BELVADOR.Setting.Settings.ContainerReturnPoint + "_" + Path.GetFileName(_logFile)
                });
            }
            catch (Exception e)
            {
                // Share failures are logged and not rethrown.
                Log.Error(e, "Failed to share logfile");
            }
        }

        /// <summary>
        ///  Given a file path, read the lines of the file into LogList.  When errorOnly is set, show only the error lines, cached in _fatalLogs.
        /// </summary>
        public async Task LoadLog(string? logFilename, bool errorOnly = false)
        {
            try
            {
                // Reset on every load so an earlier "No errors found" message does not linger
                // after switching back.
                EmptyViewText = "Loading...";
                PropertyChanged(nameof(EmptyViewText));
                if (_allLogs!.Count == 0)
                {
                    // The logger is closed while the file is read and restarted in the finally
                    // block, even when reading throws.
                    ServiceLocator.LogManager.CloseLogger();
                    // The path is stored only on this first read; later calls reuse it regardless
                    // of the argument.
                    _logFile = logFilename;
                    using var file = new StreamReader(logFilename!);
                    // ConfigureAwait(false) means the lines after this loop, including the LogList
                    // assignment, may run off the UI thread.
                    // Lines are collected in a local list and published only once the whole file
                    // has been read, so the cache never looks loaded while it is still filling.
                    var lines = new List<string>();
                    while (await file.ReadLineAsync().ConfigureAwait(false) is { } l)
                        lines.Add(l);
                    _allLogs = lines;

                    LogList = _allLogs;
                }
                else switch (errorOnly)
                {
                    case true:
                    {
                        // Clearing first ensures the setter sees a different reference when
                        // _fatalLogs is assigned, even if it was shown before.
                        LogList = [];
                        // GetFatalErrors reads the cached _allLogs, so it only runs after the
                        // first branch has filled it.
                        _fatalLogs ??= Task.Run(GetFatalErrors).Result;
                        LogList = _fatalLogs;
                        if (LogList.Count == 0)
                        {
                            EmptyViewText = "No errors found in log file.";
                            PropertyChanged(nameof(EmptyViewText));
                        }

                        // The filtered list is usually much shorter, so the view is asked to
                        // return to the top.
                        ScrollLogView(ScrollDirectionArgs.Up);
                        break;
                    }
                    default:
                        LogList = _allLogs;
                        break;
                }

                // Raised unconditionally because the setter stays silent when the same list
                // instance is reassigned, as in the default branch.
                PropertyChanged(nameof(LogList));
            }
            finally
            {
                ServiceLocator.LogManager.StartLogger(false, true);
            }
        }

        /// <summary>
        /// Returns a new list and leaves _allLogs untouched, so switching back shows every line.
        /// </summary>
        private List<string> GetFatalErrors()
        {
            try
            {
                // keep lines containing '[ERR]' or '[FTL]', and lines that do not start with a timestamp
                return _allLogs!.Where(log => log.Length > 0 && (log[0] != '2' || log.Contains("[FTL]") || log.Contains("[ERR]"))).ToList(); 
            }
            catch (Exception e)
            {
                Log.Error(e, "Failed to get fatal errors from log file");
                throw;
            }
        }

        /// <summary>
        /// Closes the popup, then releases both references to the loaded lines and requests a
        /// garbage collection so the file contents can be reclaimed.
        /// </summary>
        public void ClosePressed()
        {
            ServiceLocator.PopupService.Close();
            _allLogs = null;
            LogList = null!;
            GC.Collect();
        }

        /// <summary>
        /// Raises change notifications for the computed properties, such as WordWrapCode and
        /// ErrorOnlyText, which have no setter to raise them.
        /// </summary>
        private void PropertyChanged(string propertyName)
        {
            OnPropertyChanged(propertyName);
        }
    }

    /// <summary>
    /// Carries the requested scroll direction as one of the two arrow characters, which are also
    /// the parameter values passed to ScrollToCommand.
    /// </summary>
    public class ScrollDirectionArgs : EventArgs
    {
        public const char Up = '▲';
        public const char Down = '▼';
        public char Direction { get; set; }
    }
}
