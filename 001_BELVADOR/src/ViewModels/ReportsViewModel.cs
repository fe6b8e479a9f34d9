/*
 * Turns the reconciliation tables and stored transactions into the Reports screen's lists. The
 * Day, Week and Month commands call ShowSummary, which sets _mode and builds the period list,
 * keeping week and month keys in _periodKeys. ShowSummary then hands the list's first row to
 * SelectDay for the material-type breakdown and grand totals, and to RememberReportDay for the
 * report popup's day. The transaction commands set the Transaction mode and call
 * SearchTransactions, which filters the stored transactions and joins each one to its extension's
 * agreement id. Reprint rebuilds a receipt from the database and sends it to the printer. Refresh
 * repeats whichever of these paths the current mode belongs to.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using BELVADOR.App.UI.Services;
using BELVADOR.Enum;
using BELVADOR.Models;
using BELVADOR.Models.Sqlite;
using BELVADOR.Models.SQLite.Other;
using BELVADOR.Models.UIModels;
using BELVADOR.Services;
using BELVADOR.Setting;
using BELVADOR.Views.Popups;
using Command = Microsoft.Maui.Controls.Command;

namespace BELVADOR.ViewModels
{
    /// <summary>
    /// Backs the Reports screen: the daily, weekly and monthly reconciliation summaries with their
    /// material-type breakdown (read from the reconciliation tables the counter keeps), the
    /// transaction history with its search and receipt reprint, and the daily reconciliation
    /// report popup.
    /// </summary>
    public class ReportsViewModel : BaseViewModel
    {
        #region Fields

        /// <summary>
        /// The view model starts in Day mode, so a Refresh before any command lists days; only
        /// ShowSummary and DisplayTransactions change the mode.
        /// </summary>
        private ReportMode _mode = ReportMode.Day;

        /// <summary>
        /// The week or month key of each row of the day list in the Week and Month modes.
        /// </summary>
        private readonly Dictionary<DailyReconciliationSummaryView, string> _periodKeys = new();

        /// <summary>
        /// The three lists are only ever replaced whole through their properties, never changed in
        /// place. A plain List raises no change events, so the view sees new rows only through the
        /// property notice.
        /// </summary>
        private List<DailyReconciliationSummaryView> _DayList = new();
        private List<DailyMaterialTypeReconSummaryView> _DayMaterialTypeList = new();
        private List<DailyTransactionDetails> _DayDetailList = new();
        private string _DayInView = string.Empty;
        private string _SearchTransactionId = string.Empty;
        /// <summary>
        /// At the start the summary side is visible and the transaction detail hidden; ShowSummary
        /// and DisplayTransactions swap these three flags together.
        /// </summary>
        private bool _frameleftreportvisible = true;
        private bool _IsVisibleMaterialTypeSummary = true;
        private bool _IsVisibleTransactionDetail;
        private bool _NoResultsFound;
        /// <summary>
        /// ResultsFound starts true so no empty-result notice shows before the first search;
        /// SearchTransactions keeps it the opposite of NoResultsFound.
        /// </summary>
        private bool _ResultsFound = true;
        private bool _ClearEnabled;
        /// <summary>
        /// This is cleared while a reprint or the report popup is in progress and set back in their
        /// finally blocks.
        /// </summary>
        private bool _ScreenEnabled = true;
        /// <summary>
        /// These are the grand totals of the breakdown on show. SelectDay recomputes all nine each
        /// time, and a null row leaves them at zero.
        /// </summary>
        private int _GTCRPPaidQty, _GTSchemePaidQty, _GTOtherQty, _GTTotalQty;
        private double _GTCRPPaidAmt, _GTSchemePaidAmt, _GTOtherAmt, _GTTotalAmt, _GTTotalGST;

        #endregion

        /// <summary>
        /// The constructor only wires the commands and the message subscription; nothing is read
        /// from the database until a command runs or the ReportsSelected message arrives.
        /// </summary>
        public ReportsViewModel()
        {
            Title = "Reports";
            DayPressed = new Command(() => ShowSummary(ReportMode.Day));
            WeekPressed = new Command(() => ShowSummary(ReportMode.Week));
            MonthPressed = new Command(() => ShowSummary(ReportMode.Month));
            DisplayTransactionsPressedCommand = new Command(DisplayTransactions);
            // Search and Clear share SearchTransactions; the flag decides whether the search text
            // is emptied first.
            SearchPressed = new Command(() => SearchTransactions(false));
            ClearPressed = new Command(() => SearchTransactions(true));
            PrintPressedCommand = new Command(async () => await PrintPressedAsync());

            // Opening the Reports panel shows the current figures again.
            MessagingService.Instance.Subscribe<string, string>(this, "ReportsSelected", (sender, arg) => Refresh());
        }

        #region Properties

        public ICommand DayPressed { get; }
        public ICommand WeekPressed { get; }
        public ICommand MonthPressed { get; }
        public ICommand DisplayTransactionsPressedCommand { get; }
        public ICommand SearchPressed { get; }
        public ICommand ClearPressed { get; }
        public ICommand PrintPressedCommand { get; }

        public ReportMode Mode => _mode;

        /// <summary>
        /// The day the daily reconciliation report opens on; unset (today) until a day is picked in
        /// the Day mode.
        /// </summary>
        public DateTime SelectedDay { get; private set; }

        /// <summary>
        /// This is read from the settings on each get; no change notice is raised if the setting
        /// changes while the screen is open.
        /// </summary>
        public string MemberIdText => Settings.MemberIdText;

        public string AgreementIdText => "Agreement ID";

        public List<DailyReconciliationSummaryView> DayList
        {
            get => _DayList;
            set { _DayList = value; OnPropertyChanged(nameof(DayList)); }
        }

        public List<DailyMaterialTypeReconSummaryView> DayMaterialTypeList
        {
            get => _DayMaterialTypeList;
            set { _DayMaterialTypeList = value; OnPropertyChanged(nameof(DayMaterialTypeList)); }
        }

        public List<DailyTransactionDetails> DayDetailList
        {
            get => _DayDetailList;
            set { _DayDetailList = value; OnPropertyChanged(nameof(DayDetailList)); }
        }

        public string DayInView
        {
            get => _DayInView;
            set { if (_DayInView == value) return; _DayInView = value; OnPropertyChanged(nameof(DayInView)); }
        }

        public string SearchTransactionId
        {
            get => _SearchTransactionId;
            set
            {
                if (_SearchTransactionId == value) return;
                _SearchTransactionId = value;
                OnPropertyChanged(nameof(SearchTransactionId));
                // Clear is enabled as soon as any text is typed, spaces included.
                // SearchTransactions later sets it from the trimmed text, so a search made only of
                // spaces disables it again.
                ClearEnabled = !string.IsNullOrEmpty(value);
            }
        }

        public bool frameleftreportvisible
        {
            get => _frameleftreportvisible;
            set { if (_frameleftreportvisible == value) return; _frameleftreportvisible = value; OnPropertyChanged(nameof(frameleftreportvisible)); }
        }

        public bool IsVisibleMaterialTypeSummary
        {
            get => _IsVisibleMaterialTypeSummary;
            set { if (_IsVisibleMaterialTypeSummary == value) return; _IsVisibleMaterialTypeSummary = value; OnPropertyChanged(nameof(IsVisibleMaterialTypeSummary)); }
        }

        public bool IsVisibleTransactionDetail
        {
            get => _IsVisibleTransactionDetail;
            set { if (_IsVisibleTransactionDetail == value) return; _IsVisibleTransactionDetail = value; OnPropertyChanged(nameof(IsVisibleTransactionDetail)); }
        }

        public bool NoResultsFound
        {
            get => _NoResultsFound;
            set { if (_NoResultsFound == value) return; _NoResultsFound = value; OnPropertyChanged(nameof(NoResultsFound)); }
        }

        public bool ResultsFound
        {
            get => _ResultsFound;
            set { if (_ResultsFound == value) return; _ResultsFound = value; OnPropertyChanged(nameof(ResultsFound)); }
        }

        public bool ClearEnabled
        {
            get => _ClearEnabled;
            set { if (_ClearEnabled == value) return; _ClearEnabled = value; OnPropertyChanged(nameof(ClearEnabled)); }
        }

        public bool ScreenEnabled
        {
            get => _ScreenEnabled;
            set { if (_ScreenEnabled == value) return; _ScreenEnabled = value; OnPropertyChanged(nameof(ScreenEnabled)); }
        }

        /// <summary>
        /// These setters notify on every assignment, even when the value is unchanged.
        /// </summary>
        public int GTCRPPaidQty { get => _GTCRPPaidQty; set { _GTCRPPaidQty = value; OnPropertyChanged(nameof(GTCRPPaidQty)); } }
        public double GTCRPPaidAmt { get => _GTCRPPaidAmt; set { _GTCRPPaidAmt = value; OnPropertyChanged(nameof(GTCRPPaidAmt)); } }
        public int GTSchemePaidQty { get => _GTSchemePaidQty; set { _GTSchemePaidQty = value; OnPropertyChanged(nameof(GTSchemePaidQty)); } }
        public double GTSchemePaidAmt { get => _GTSchemePaidAmt; set { _GTSchemePaidAmt = value; OnPropertyChanged(nameof(GTSchemePaidAmt)); } }
        public int GTOtherQty { get => _GTOtherQty; set { _GTOtherQty = value; OnPropertyChanged(nameof(GTOtherQty)); } }
        public double GTOtherAmt { get => _GTOtherAmt; set { _GTOtherAmt = value; OnPropertyChanged(nameof(GTOtherAmt)); } }
        public int GTTotalQty { get => _GTTotalQty; set { _GTTotalQty = value; OnPropertyChanged(nameof(GTTotalQty)); } }
        public double GTTotalAmt { get => _GTTotalAmt; set { _GTTotalAmt = value; OnPropertyChanged(nameof(GTTotalAmt)); } }
        public double GTTotalGST { get => _GTTotalGST; set { _GTTotalGST = value; OnPropertyChanged(nameof(GTTotalGST)); } }

        #endregion

        #region Summaries

        /// <summary>
        /// Shows the figures of the current mode again, from the database.
        /// </summary>
        public void Refresh()
        {
            // In Transaction mode the search is rerun with the text still in the box. The other
            // modes relist their periods and select the first row again, dropping any row picked
            // before.
            if (_mode == ReportMode.Transaction)
            {
                DisplayTransactions();
            }
            else
            {
                ShowSummary(_mode);
            }
        }

        /// <summary>
        /// Lists the days, weeks or months that have reconciliation figures, newest first, and shows
        /// the breakdown of the newest one.
        /// </summary>
        private void ShowSummary(ReportMode mode)
        {
            try
            {
                // Each user action in this class stamps LastActiveTime in UTC before doing its
                // work.
                Settings.LastActiveTime = DateTime.Now.ToUniversalTime();
                // The mode is set before listing because SelectDay and RememberReportDay, called
                // at the end, read _mode.
                _mode = mode;
                // Old keys are dropped so that week keys never answer for month rows. Day mode
                // adds none, since SelectDay looks days up by day.Day.
                _periodKeys.Clear();
                var list = new List<DailyReconciliationSummaryView>();
                switch (mode)
                {
                    case ReportMode.Day:
                        foreach (var s in App.App.Database.GetDailyReconciliationSummary())
                        {
                            // Day rows are labelled with the weekday, day, month abbreviation and
                            // year in the current culture; the date itself is kept in Day for the
                            // detail lookup.
                            list.Add(ToSummaryView(s.TransactionDate, s.TransactionDate.ToString("ddd dd-MMM-yyyy"),
                                s.CRPPaidQuantity, s.SchemePaidQuantity, s.OtherPaidQuantity, s.CRPPaidValue, s.SchemePaidValue, s.OtherPaidValue, s.CRPPaidGST, s.SchemePaidGST, s.OtherPaidGST));
                        }
                        break;
                    case ReportMode.Week:
                        foreach (var s in App.App.Database.GetWeeklyReconciliationSummary())
                        {
                            // A week row's Day holds CreatedTime and its label holds the YearWeek
                            // key. The raw key goes into _periodKeys, because the detail query
                            // needs the key and not the label.
                            var row = ToSummaryView(s.CreatedTime, "Week " + s.YearWeek,
                                s.CRPPaidQuantity, s.SchemePaidQuantity, s.OtherPaidQuantity, s.CRPPaidValue, s.SchemePaidValue, s.OtherPaidValue, s.CRPPaidGST, s.SchemePaidGST, s.OtherPaidGST);
                            _periodKeys[row] = s.YearWeek;
                            list.Add(row);
                        }
                        break;
                    case ReportMode.Month:
                        foreach (var s in App.App.Database.GetMonthlyReconciliationSummary())
                        {
                            // A month key in yyyyMM or yyyy-MM form is shown as the full month
                            // name and year; a key in any other form is shown as it is. The null
                            // provider means the current culture does the parsing and formatting.
                            var name = DateTime.TryParseExact(s.YearMonth, new[] { "yyyyMM", "yyyy-MM" }, null, System.Globalization.DateTimeStyles.None, out var month) ? month.ToString("MMMM yyyy") : s.YearMonth;
                            var row = ToSummaryView(s.CreatedTime, name,
                                s.CRPPaidQuantity, s.SchemePaidQuantity, s.OtherPaidQuantity, s.CRPPaidValue, s.SchemePaidValue, s.OtherPaidValue, s.CRPPaidGST, s.SchemePaidGST, s.OtherPaidGST);
                            _periodKeys[row] = s.YearMonth;
                            list.Add(row);
                        }
                        break;
                }

                // These lines switch back from the transaction view: the summary frame and
                // breakdown are shown and the transaction list is hidden.
                frameleftreportvisible = true;
                IsVisibleTransactionDetail = false;
                IsVisibleMaterialTypeSummary = true;
                // The first row the database returns is shown and remembered. On an empty list
                // both calls get null, which empties the breakdown, zeroes the totals and unsets
                // SelectedDay.
                DayList = list;
                SelectDay(list.FirstOrDefault());
                RememberReportDay(list.FirstOrDefault());
            }
            catch (Exception ex)
            {
                // Errors are only logged; whatever was set before the failure, such as _mode,
                // stays set.
                ServiceLocator.Logger.Error(ex, "ReportsViewModel ShowSummary");
            }
        }

        /// <summary>
        /// Shows the material-type breakdown of a row of the day list, with its grand totals. A null
        /// row (nothing listed, or the selection cleared) empties the breakdown.
        /// </summary>
        public void SelectDay(DailyReconciliationSummaryView day)
        {
            try
            {
                // Rows are rebuilt on each call; with a null day the list stays empty, so every
                // grand total below comes out as zero.
                var rows = new List<DailyMaterialTypeReconSummaryView>();
                if (day == null)
                {
                    DayInView = string.Empty;
                }
                else
                {
                    switch (_mode)
                    {
                        case ReportMode.Week:
                            DayInView = "Weekly summary: " + day.TransactionDateView;
                            // Week and month rows are looked up by the key kept in _periodKeys; a
                            // row not in the dictionary passes a null key to the query.
                            foreach (var d in App.App.Database.GetWeeklyReconciliationDetail(_periodKeys.GetValueOrDefault(day)))
                            {
                                rows.Add(ToMaterialTypeView(day.TransactionDateView, d.MaterialTypeName, d.CRPPaidQuantity, d.SchemePaidQuantity, d.OtherPaidQuantity, d.CRPPaidValue, d.SchemePaidValue, d.OtherPaidValue, d.CRPPaidGST, d.SchemePaidGST, d.OtherPaidGST));
                            }
                            break;
                        case ReportMode.Month:
                            DayInView = "Monthly summary: " + day.TransactionDateView;
                            foreach (var d in App.App.Database.GetMonthlyReconciliationDetail(_periodKeys.GetValueOrDefault(day)))
                            {
                                rows.Add(ToMaterialTypeView(day.TransactionDateView, d.MaterialTypeName, d.CRPPaidQuantity, d.SchemePaidQuantity, d.OtherPaidQuantity, d.CRPPaidValue, d.SchemePaidValue, d.OtherPaidValue, d.CRPPaidGST, d.SchemePaidGST, d.OtherPaidGST));
                            }
                            break;
                        default:
                            DayInView = "Daily summary: " + day.TransactionDateView;
                            // Day rows need no key, because the detail query takes the row's date.
                            foreach (var d in App.App.Database.GetDailyReconciliationDetail(day.Day))
                            {
                                rows.Add(ToMaterialTypeView(day.TransactionDateView, d.MaterialTypeName, d.CRPPaidQuantity, d.SchemePaidQuantity, d.OtherPaidQuantity, d.CRPPaidValue, d.SchemePaidValue, d.OtherPaidValue, d.CRPPaidGST, d.SchemePaidGST, d.OtherPaidGST));
                            }
                            break;
                    }
                }

                // The breakdown is sorted by material name, and the totals add up every row. For
                // example, CRP quantities 3 and 5 give a GTCRPPaidQty of 8. Because each row's
                // TotalQty is its CRP, scheme and other quantities added together, GTTotalQty
                // equals the sum of the three grand quantities.
                DayMaterialTypeList = rows.OrderBy(r => r.MaterialTypeDescription).ToList();
                GTCRPPaidQty = rows.Sum(r => r.CRPPaidQty);
                GTCRPPaidAmt = rows.Sum(r => r.CRPPaidAmt);
                GTSchemePaidQty = rows.Sum(r => r.SchemePaidQty);
                GTSchemePaidAmt = rows.Sum(r => r.SchemePaidAmt);
                GTOtherQty = rows.Sum(r => r.OtherQty);
                GTOtherAmt = rows.Sum(r => r.OtherAmt);
                GTTotalQty = rows.Sum(r => r.TotalQty);
                GTTotalAmt = rows.Sum(r => r.TotalAmt);
                GTTotalGST = rows.Sum(r => r.TotalGST);
            }
            catch (Exception ex)
            {
                ServiceLocator.Logger.Error(ex, "ReportsViewModel SelectDay");
            }
        }

        /// <summary>
        /// Remembers the picked day for the daily reconciliation report. Weeks and months, and a
        /// cleared selection, leave it unset, so the report shows today.
        /// </summary>
        public void RememberReportDay(DailyReconciliationSummaryView day)
        {
            // default(DateTime) marks that no day is picked. ShowSummary calls this method and
            // SelectDay with the same row; a row picked in the view needs both calls to keep the
            // breakdown and the report day in step.
            SelectedDay = (_mode == ReportMode.Day && day != null) ? day.Day : default;
        }

        /// <summary>
        /// Totals are derived here, not read from the source: CRP 2, scheme 3 and other 0 give a
        /// TotalQty of 5, and the paid values and GST are added the same way.
        /// </summary>
        private static DailyReconciliationSummaryView ToSummaryView(DateTime day, string name, int crpQty, int schemeQty, int otherQty,
            double crpPaid, double schemePaid, double otherPaid, double crpGst, double schemeGst, double otherGst)
        {
            return new DailyReconciliationSummaryView
            {
                Day = day,
                TransactionDateView = name,
                CRPQty = crpQty,
                SchemeQty = schemeQty,
                OtherQty = otherQty,
                TotalQty = crpQty + schemeQty + otherQty,
                CRPPaid = crpPaid,
                SchemePaid = schemePaid,
                OtherPaid = otherPaid,
                TotalPaid = crpPaid + schemePaid + otherPaid,
                CRPGST = crpGst,
                SchemeGST = schemeGst,
                OtherGST = otherGst,
                TotalGST = crpGst + schemeGst + otherGst
            };
        }

        /// <summary>
        /// The label passed in goes into TransactionDateView, so each breakdown row carries its
        /// period's name. OtherVisible hides the other columns for a material with no other
        /// quantity, whatever its other amount.
        /// </summary>
        private static DailyMaterialTypeReconSummaryView ToMaterialTypeView(string name, string materialType, int crpQty, int schemeQty, int otherQty,
            double crpPaid, double schemePaid, double otherPaid, double crpGst, double schemeGst, double otherGst)
        {
            return new DailyMaterialTypeReconSummaryView
            {
                TransactionDateView = name,
                MaterialTypeDescription = materialType,
                CRPPaidQty = crpQty,
                CRPPaidAmt = crpPaid,
                CRPPaidGST = crpGst,
                SchemePaidQty = schemeQty,
                SchemePaidAmt = schemePaid,
                SchemePaidGST = schemeGst,
                OtherQty = otherQty,
                OtherAmt = otherPaid,
                OtherGST = otherGst,
                OtherVisible = otherQty != 0,
                TotalQty = crpQty + schemeQty + otherQty,
                TotalAmt = crpPaid + schemePaid + otherPaid,
                TotalGST = crpGst + schemeGst + otherGst
            };
        }

        #endregion

        #region Transactions

        /// <summary>
        /// This switches to the transaction view and searches without clearing, so text typed in an
        /// earlier visit still filters the list.
        /// </summary>
        private void DisplayTransactions()
        {
            Settings.LastActiveTime = DateTime.Now.ToUniversalTime();
            _mode = ReportMode.Transaction;
            frameleftreportvisible = false;
            IsVisibleMaterialTypeSummary = false;
            IsVisibleTransactionDetail = true;
            SearchTransactions(false);
        }

        /// <summary>
        /// Lists the stored transactions, newest first, that match the search text on their scheme
        /// id or transaction id (any part, any case); an empty search lists them all. With clear,
        /// the search text is emptied first.
        /// </summary>
        public void SearchTransactions(bool clear)
        {
            try
            {
                Settings.LastActiveTime = DateTime.Now.ToUniversalTime();
                if (clear)
                {
                    // Emptying the text also disables Clear, through the property setter.
                    SearchTransactionId = string.Empty;
                }

                // The text is trimmed and a null is treated as empty, so padding around an id does
                // not stop a match.
                var search = (SearchTransactionId ?? string.Empty).Trim();
                // The range runs from DateTime.MinValue to the local now, which covers every
                // stored transaction up to this moment; the order is the one the database returns.
                var transactions = App.App.Database.GetTransactions(DateTime.MinValue, DateTime.Now);
                if (search != string.Empty)
                {
                    // The match is a case-insensitive substring on the scheme id or the
                    // transaction id. A null field counts as empty and matches nothing. For
                    // example, the search ab12 matches the transaction id XAB123.
                    transactions = transactions.Where(t => (t.SchemeId ?? string.Empty).Contains(search, StringComparison.OrdinalIgnoreCase)
                                                           || (t.TransactionId ?? string.Empty).Contains(search, StringComparison.OrdinalIgnoreCase)).ToList();
                }

                // Extensions are read in one query from the earliest listed transaction onwards,
                // instead of one query per row. An empty list skips the query, because Min throws
                // on an empty sequence. Null ids are dropped because a dictionary key cannot be
                // null, and duplicates keep the first entry so ToDictionary does not throw.
                var extensions = transactions.Count == 0
                    ? new Dictionary<string, RefundTransactionExtension>()
                    : App.App.Database.GetRefundTransactionExtensionSince(transactions.Min(t => t.CreatedOn))
                        .Where(e => e.TransactionId != null)
                        .GroupBy(e => e.TransactionId).ToDictionary(g => g.Key, g => g.First());

                // Each row prefers PaymentMethod over RefundPaymentType and shows Pending until
                // UploadedOn is set. AgreementId is left empty when the transaction has no
                // extension, and decimal amounts become double for display.
                DayDetailList = transactions.Select(t => new DailyTransactionDetails
                {
                    TransactionDateTime = t.CreatedOn.ToString("dd-MMM-yyyy HH:mm"),
                    RefundAmount = (double)t.TotalPrice,
                    GSTAmount = (double)t.GstAmount,
                    SchemeId = t.SchemeId,
                    PaymentType = string.IsNullOrEmpty(t.PaymentMethod) ? t.RefundPaymentType : t.PaymentMethod,
                    Name = t.Customername,
                    OriginalTransactionId = t.InvoiceId,
                    Crp = t.crp,
                    TransactionId = t.TransactionId,
                    TransactionStatus = t.UploadedOn == null ? "Pending" : "Uploaded",
                    AgreementId = t.TransactionId != null && extensions.TryGetValue(t.TransactionId, out var ext) ? ext.AgreementId : string.Empty
                }).ToList();

                NoResultsFound = DayDetailList.Count == 0;
                ResultsFound = !NoResultsFound;
                ClearEnabled = search != string.Empty;
            }
            catch (Exception ex)
            {
                // On failure the error is only logged; the list and flags keep their earlier
                // values.
                ServiceLocator.Logger.Error(ex, "ReportsViewModel SearchTransactions");
            }
        }

        public void SelectTransaction(DailyTransactionDetails transaction)
        {
            // This only logs the pick; a null transaction logs a null id.
            ServiceLocator.Logger.Information("Reports: transaction {TransactionId} selected", transaction?.TransactionId);
        }

        /// <summary>
        /// Prints the receipt of a stored transaction again, rebuilt from the transaction, its
        /// material entries and its extension, through the receipt printer.
        /// </summary>
        public async Task Reprint(DailyTransactionDetails transaction)
        {
            try
            {
                Settings.LastActiveTime = DateTime.Now.ToUniversalTime();
                // The screen is disabled for the whole reprint; the finally block enables it again
                // on every path, including the early return below.
                ScreenEnabled = false;
                // A null pick, or an id the database does not know, ends the reprint with only a
                // log entry.
                var refund = transaction == null ? null : App.App.Database.GetRefundTransaction(transaction.TransactionId);
                if (refund == null)
                {
                    ServiceLocator.Logger.Information("Reprint: transaction not found");
                    return;
                }

                var materials = new List<UITransactionMaterial>();
                // A material name falls back to its id when the type is not stored, and the
                // quantity is truncated to int. The unit amount is the refund divided by the
                // quantity, with zero for a zero quantity; for example, 1.20 over 12 gives 0.10.
                foreach (var entry in App.App.Database.GetRefundTransactionDetail(refund.TransactionId))
                {
                    var materialType = App.App.Database.GetMaterialTypeByMaterialTypeId(entry.MaterialTypeMaterialTypeId);
                    materials.Add(new UITransactionMaterial
                    {
                        MaterialTypeId = entry.MaterialTypeMaterialTypeId,
                        MaterialTypeDescription = materialType?.name ?? entry.MaterialTypeMaterialTypeId,
                        Quantity = (int)entry.Quantity,
                        RefundAmount = (double)entry.RefundAmount,
                        UnitRefundAmount = entry.Quantity == 0 ? 0 : (double)entry.RefundAmount / entry.Quantity,
                        SelectedAssetId = entry.AssetId
                    });
                }

                // The customer's GST status decides the document name and whether the customer and
                // GST lines are shown, as at the counter.
                var customer = string.IsNullOrEmpty(refund.SchemeId) ? null : App.App.Database.GetCustomer(refund.SchemeId);
                // The customer's flags are stored as text and count as set only when they read
                // true, in any case; a missing customer leaves both unset.
                var gstRegistered = customer?.gstRegistered?.ToLower() == "true";
                var gstConcession = customer?.gstConcession?.ToLower() == "true";
                // Concession plus registered gives TAX INVOICE, concession alone gives INVOICE,
                // and anything else gives TRANSACTION RECEIPT. A registered customer without a
                // concession still gets the customer and GST lines under the receipt name.
                var documentName = gstConcession ? (gstRegistered ? "TAX INVOICE" : "INVOICE") : "TRANSACTION RECEIPT";
                var showCustomer = gstRegistered || gstConcession;
                // The recipient is a second customer, looked up by SchemeEntry; only its name is
                // printed.
                var recipient = string.IsNullOrEmpty(refund.SchemeEntry) ? null : App.App.Database.GetCustomer(refund.SchemeEntry);
                // Without a stored invoice id the transaction id is used instead, and the same id
                // goes on the extension job so that the two parts match.
                var invoiceId = string.IsNullOrEmpty(refund.InvoiceId) ? refund.TransactionId : refund.InvoiceId;
                // The date goes through FormatDate while the time uses the current culture. The
                // pay method falls back as it does in the transaction list, and a return point
                // that is not stored is replaced by an empty one.
                var job = new ReceiptPrintJob
                {
                    InvoiceId = invoiceId,
                    InvoiceDate = FormatDate(refund.CreatedOn, "dd-MMM-yyyy"),
                    InvoiceTime = refund.CreatedOn.ToString("HH:mm:ss"),
                    PaymentType = ReceiptPaymentType(string.IsNullOrEmpty(refund.PaymentMethod) ? refund.RefundPaymentType : refund.PaymentMethod, refund.SchemeId),
                    Copies = 1,
                    ContainerReturnPoint = App.App.Database.GetContainerReturnPoint(refund.crp) ?? new ContainerReturnPoint62(),
                    SchemeId = refund.SchemeId,
                    ReceiptMessage = Settings.ReceiptMessage,
                    UITransactionMaterials = materials,
                    CutterOption = Settings.CutterOption,
                    CustomerType = customer?.groupType,
                    CustomerName = customer?.name ?? refund.Customername,
                    CustomerABN = customer?.abn ?? refund.CustomerAbn,
                    ShowName = showCustomer,
                    ShowGST = showCustomer,
                    GSTAmount = (double)refund.GstAmount,
                    RecipientId = refund.SchemeEntry,
                    RecipientName = recipient?.name,
                    DocumentName = documentName
                };

                var extension = App.App.Database.GetRefundTransactionExtension(refund.TransactionId);
                // When no extension is stored the job still gets one, with the type COUNTER, a fee
                // of 0 and every flag false.
                var jobExtension = new ReceiptPrintJobExtension
                {
                    InvoiceId = invoiceId,
                    AgreementId = extension?.AgreementId,
                    TransactionType = extension?.TransactionType ?? "COUNTER",
                    AgreementType = extension?.AgreementType,
                    AgreementFee = extension?.AgreementFee ?? 0,
                    AgreementInPlace = extension?.AgreementInPlace ?? false,
                    ThirdParty = extension?.ThirdParty ?? false,
                    DiscountApplied = extension?.DiscountApplied ?? false,
                    GSTConcession = extension?.GSTConcession ?? false
                };

                ServiceLocator.Logger.Information("Reprint of transaction {TransactionId}", refund.TransactionId);
                // A printer service is built for each reprint, using the vocabulary of the state
                // set in the settings.
                await new ReceiptPrintService(VocabularyServiceFactory.GetInstance().GetVocabularyForState(Settings.POSStateAbbrev)).PrintReceipt(job, jobExtension);
            }
            catch (Exception ex)
            {
                // Failures, including those thrown by PrintReceipt, are only logged; no message is
                // shown.
                ServiceLocator.Logger.Error(ex, "Reprint failed");
            }
            finally
            {
                ScreenEnabled = true;
            }
        }

        /// <summary>
        /// A date as the receipts print it: Australian English, month abbreviations without a dot.
        /// </summary>
        private static string FormatDate(DateTime inDate, string fmt = "dd-MMM-yyyy")
        {
            // The culture's format is cloned so the changed names exist only in this copy. Select
            // keeps all 13 entries, including the empty thirteenth that the setter requires, and
            // TrimEnd removes only trailing dots.
            var en = new System.Globalization.CultureInfo("en-AU").DateTimeFormat;
            var custom = (System.Globalization.DateTimeFormatInfo)en.Clone();
            custom.AbbreviatedMonthNames = en.AbbreviatedMonthNames.Select(m => m.TrimEnd('.')).ToArray();
            return inDate.ToString(fmt, custom);
        }

        /// <summary>
        /// The receipt's payment type for a stored pay method, as the counter prints it: cash as
        /// "Cash", a voucher or other payment as the voucher text, an EFT or group refund as
        /// "Scheme" when a scheme id was given (else "Cash"), a donation as "Scheme".
        /// </summary>
        private static string ReceiptPaymentType(string payMethod, string schemeId)
        {
            // An empty or missing method, and Cash in any case, print Cash. This check comes
            // first, so the later checks never see an empty value.
            if (string.IsNullOrEmpty(payMethod) || payMethod.Equals(nameof(PayMethod.Cash), StringComparison.OrdinalIgnoreCase))
                return "Cash";
            // The enum names match in any case, but the voucher text itself matches only exactly.
            if (payMethod.Equals(nameof(PayMethod.OtherPayment), StringComparison.OrdinalIgnoreCase) || payMethod.Equals(nameof(PayMethod.Voucher), StringComparison.OrdinalIgnoreCase)
                || payMethod == Settings.VoucherPaymentText)
                return Settings.VoucherPaymentText;
            // EFT and Group print Cash when there is no scheme id. With a scheme id they fall
            // through to Scheme, as does every method not matched above. For example, eft with an
            // empty scheme id prints Cash.
            if ((payMethod.Equals(nameof(PayMethod.EFT), StringComparison.OrdinalIgnoreCase) || payMethod.Equals(nameof(PayMethod.Group), StringComparison.OrdinalIgnoreCase))
                && string.IsNullOrEmpty(schemeId))
                return "Cash";
            return "Scheme";
        }

        #endregion

        #region Reconciliation report

        /// <summary>
        /// Opens the daily reconciliation report for the picked day (today when none is picked);
        /// the screen stays disabled until the popup is closed.
        /// </summary>
        private async Task PrintPressedAsync()
        {
            try
            {
                Settings.LastActiveTime = DateTime.Now.ToUniversalTime();
                ScreenEnabled = false;
                // ScreenEnabled returns to true in the finally block, whether Display completes or
                // throws.
                await ServiceLocator.PopupService.Display(new ReconciliationReportPopupView(SelectedDay));
            }
            catch (Exception ex)
            {
                ServiceLocator.Logger.Error(ex, "ReportsViewModel PrintPressed");
            }
            finally
            {
                ScreenEnabled = true;
            }
        }

        #endregion
    }
}
