/*
 * Checks the Reports screen against two counter transactions paid for real. Record, run by
 * whichever test comes first, notes each summary mode's newest period in a fresh ReportsViewModel,
 * then pays 12 and 7 glass containers for two seeded members through CounterView and keeps the
 * first receipt. The static fields make every later test reuse that pair and make Seed run once.
 * Each test builds its own ReportsView, runs its commands through PlatformServices.Invoke, and
 * checks the view model's lists, the reconciliation popup, and files in the receipt printer's
 * folder. The constructor saves, and Dispose restores, the receipt printer, server address,
 * offline flag and PIN re-entry time.
 */
using BELVADOR.Enum;
using BELVADOR.Models.Sqlite;
using BELVADOR.Models.UIModels;
using BELVADOR.Setting;
using BELVADOR.Stubs;
using BELVADOR.ViewModels;
using BELVADOR.Views;
using BELVADOR.Views.Popups;
using Microsoft.Maui;
using Microsoft.Maui.Controls;

namespace BELVADOR.Tests;

/// <summary>
/// The Reports screen's jobs through the ReportsView and its ReportsViewModel, after two counter
/// transactions paid through the CounterView: the daily, weekly and monthly summaries with their
/// material-type breakdown, the transaction history with its search and reprint, and the daily
/// reconciliation report; then the arithmetic of the summaries.
/// </summary>
[Collection("app")]
public class ReportsTests : IDisposable
{
    /// <summary>
    /// Receipts and reports land in the printer folder of this name, which Printed reads.
    /// </summary>
    private const string Printer = "Reports Printer";
    private const string Glass = "RT Glass";
    private const string MemberA = "C10000081";
    private const string MemberB = "C10000082";
    /// <summary>
    /// Static because xUnit builds a new instance of the class for each test, while the seed and
    /// the two transactions are wanted only once.
    /// </summary>
    private static bool seeded;
    private static Recorded recorded;
    private readonly string savedPrinter, savedServer;
    private readonly DateTime savedPinReentry;
    private readonly bool savedOffline;

    /// <summary>
    /// The two transactions, the figures the summaries showed before them (by mode: the newest
    /// period's name, total quantity, total paid and glass quantity), and the first receipt.
    /// </summary>
    private sealed class Recorded
    {
        public RefundTransaction A, B;
        /// <summary>
        /// Keyed by ReportMode, holding the newest period's figures from before the two payments.
        /// </summary>
        public Dictionary<ReportMode, (string Name, int Qty, double Paid, int GlassQty)> Before = new();
        public string ReceiptA;
    }

    public ReportsTests()
    {
        _ = TestData.Window;
        (savedPrinter, savedServer, savedPinReentry, savedOffline) = PlatformServices.Invoke(() => (Settings.SelectedReceiptPrinter, Settings.ServerIP, Settings.PINReentryTime, Settings.SimulateOffline));
        PlatformServices.Invoke(Seed);
        PlatformServices.Invoke(() =>
        {
            Settings.SelectedReceiptPrinter = Printer;
            Settings.SimulateOffline = true;
            // The dashboard downloads the POS configuration after each refund, which may change the
            // receipt message between a receipt and its reprint: no server answers here. The operator
            // is at work, so the PIN does not come up over the screen.
            Settings.ServerIP = NoServer();
            // The re-entry time is an hour ahead and the last activity is now.
            Settings.PINReentryTime = DateTime.Now.ToUniversalTime().AddHours(1);
            Settings.LastActiveTime = DateTime.Now.ToUniversalTime();
        });
    }

    public void Dispose() => PlatformServices.Invoke(() =>
    {
        Settings.SelectedReceiptPrinter = savedPrinter;
        Settings.ServerIP = savedServer;
        Settings.SimulateOffline = savedOffline;
        Settings.PINReentryTime = savedPinReentry;
    });

    /// <summary>The scheme server's address on a free port, where nothing listens.</summary>
    private static string NoServer()
    {
        // Port 0 makes the system pick a free port; stopping the listener frees it again, so
        // nothing answers there.
        var listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
        listener.Start();
        int port = ((System.Net.IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        // Keeps the scheme, host and path of the current address and changes only the port.
        return new UriBuilder(Settings.ServerIP) { Port = port }.Uri.ToString();
    }

    /// <summary>
    /// The scheme settings, the return point, a glass material type with an active bin, and two
    /// members (the first GST registered) whose ids the scheme server's customer download does not hold.
    /// </summary>
    private static void Seed()
    {
        // Runs once per test run, whichever test's constructor comes first.
        if (seeded) return;
        seeded = true;
        TestData.SeedReturnPoint();
        var db = TestData.Db;
        db.SaveList(new List<MaterialType> { new() { id = "RT-GLS", name = Glass, refundEligible = true, SortOrder = 3 } });
        // Each row is added only if absent, so a database that already holds them gains no
        // duplicates.
        if (db.GetActiveShipperUnitByAssetId("RT-BIN-GLS") == null)
            db.AddShipperUnit(new ShipperUnit { AssetId = "RT-BIN-GLS", MaterialTypeDescription = Glass, MaterialTypeMaterialTypeId = "RT-GLS", BayDescription = "1", State = (int)ShipperUnitState.Active, CreatedOn = DateTime.Now });
        if (db.GetCustomer(MemberA) == null)
            db.AddCustomer(new CustomerV513 { memberId = MemberA, memberSiteId = 11, name = "Riley Reports", abn = "44 444 444 444", gstRegistered = "true", gstConcession = "false", paymentMethod = "BANK", groupType = "IND_CONSUMER", postcode = "6000", maskedMobileNumber = "111" });
        if (db.GetCustomer(MemberB) == null)
            db.AddCustomer(new CustomerV513 { memberId = MemberB, memberSiteId = 12, name = "Sam Reports", abn = "", gstRegistered = "false", gstConcession = "false", paymentMethod = "BANK", groupType = "IND_CONSUMER", postcode = "6000", maskedMobileNumber = "222" });
    }

    private static ReportsViewModel OpenReports() => PlatformServices.Invoke(() => (ReportsViewModel)new ReportsView().BindingContext);

    private static void Run(System.Windows.Input.ICommand command) => PlatformServices.Invoke(() => command.Execute(null));

    /// <summary>The newest period of a summary mode: its name, totals and glass quantity.</summary>
    private static (string Name, int Qty, double Paid, int GlassQty) Newest(ReportsViewModel vm, ReportMode mode)
    {
        // Week and Month pick their commands; any other mode runs DayPressed.
        Run(mode switch { ReportMode.Week => vm.WeekPressed, ReportMode.Month => vm.MonthPressed, _ => vm.DayPressed });
        return PlatformServices.Invoke(() =>
        {
            // The first DayList row is taken as the newest period; an empty list gives a null name
            // and zeros.
            var row = vm.DayList.FirstOrDefault();
            var glass = vm.DayMaterialTypeList.FirstOrDefault(m => m.MaterialTypeDescription == Glass);
            return (row?.TransactionDateView, row?.TotalQty ?? 0, row?.TotalPaid ?? 0, glass?.TotalQty ?? 0);
        });
    }

    private static List<string> Printed(string contains)
    {
        var folder = Path.Combine(TestData.Folder, "printer", Printer);
        // Only files directly in the folder, sorted by file name, whose text contains the given
        // string.
        return Directory.Exists(folder)
            ? Directory.GetFiles(folder).Order().Where(f => File.ReadAllText(f).Contains(contains)).ToList()
            : new List<string>();
    }

    /// <summary>Glass containers for a member, paid by EFT with Confirm &amp; pay on a new CounterView.</summary>
    private static RefundTransaction Pay(int quantity, string member)
    {
        // The ids present before the payment, so the new transaction is the one id not in this
        // set.
        var before = TestData.Db.GetAllRefundTransaction().Select(t => t.TransactionId).ToHashSet();
        PlatformServices.Invoke(() =>
        {
            var view = new CounterView(CounterMode.Counter);
            // Quantity entries are numbered from one, so a glass row at index 2 is entryQty3.
            int row = view.ViewModel.UITransactionMaterials.FindIndex(m => m.MaterialTypeDescription == Glass) + 1;
            view.GetVisualTreeDescendants().OfType<Entry>().First(e => e.StyleId == "entryQty" + row).Text = quantity.ToString();
            var schemeId = view.GetVisualTreeDescendants().OfType<Entry>().First(e => e.StyleId == "entrySchemeId");
            schemeId.Text = member;
            // Completing the entry acts as pressing Enter after typing the member id.
            schemeId.SendCompleted();
            view.ViewModel.EFTRefundPressedCommand.Execute(null);
            view.ViewModel.PrintPressedCommand.Execute(null);
        });
        RefundTransaction created = null;
        // Polls until a transaction id absent from the earlier set appears, then returns that
        // transaction.
        TestData.WaitFor(() => (created = TestData.Db.GetAllRefundTransaction().FirstOrDefault(t => !before.Contains(t.TransactionId))) != null);
        return created;
    }

    /// <summary>Records the two transactions once, after noting what the summaries showed.</summary>
    private static Recorded Record()
    {
        // Later calls get the first call's result, so the payments happen only once.
        if (recorded != null) return recorded;
        var result = new Recorded();
        var vm = OpenReports();
        foreach (var mode in new[] { ReportMode.Day, ReportMode.Week, ReportMode.Month })
            result.Before[mode] = Newest(vm, mode);

        result.A = Pay(12, MemberA);
        result.B = Pay(7, MemberB);
        // Receipts are matched on the upper-cased transaction id; exactly one file for A must
        // exist before it is kept.
        TestData.WaitFor(() => Printed(result.A.TransactionId.ToUpper()).Count == 1);
        result.ReceiptA = File.ReadAllText(Printed(result.A.TransactionId.ToUpper())[0]);
        return recorded = result;
    }

    [Fact]
    public void SummariesShowTheTwoTransactionsForTheDayWeekAndMonth()
    {
        var r = Record();
        var vm = OpenReports();
        // The sum of both transactions' prices, compared against the change in each summary's paid
        // total.
        double paid = (double)(r.A.TotalPrice + r.B.TotalPrice);

        foreach (var mode in new[] { ReportMode.Day, ReportMode.Week, ReportMode.Month })
        {
            var after = Newest(vm, mode);
            // When the newest period's name changed, for example the day rolled over or there was
            // no row before, the default of zeros is the baseline.
            var before = r.Before[mode].Name == after.Name ? r.Before[mode] : default;
            // 12 + 7 = 19 containers, all of them glass.
            Assert.Equal(19, after.Qty - before.Qty);
            Assert.Equal(paid, after.Paid - before.Paid, 2);
            Assert.Equal(19, after.GlassQty - before.GlassQty);
        }
        // The newest day row must be today.
        Assert.Equal(DateTime.Today, PlatformServices.Invoke(() => { Run(vm.DayPressed); return vm.DayList[0].Day; }));
    }

    [Fact]
    public void HistoryListsBothTransactionsAndFindsOneBySchemeId()
    {
        var r = Record();
        var vm = OpenReports();

        Run(vm.DisplayTransactionsPressedCommand);
        var all = PlatformServices.Invoke(() => vm.DayDetailList.Select(t => t.TransactionId).ToList());
        Assert.Contains(r.A.TransactionId, all);
        Assert.Contains(r.B.TransactionId, all);

        // Searching by the first member's scheme id must leave only transaction A.
        PlatformServices.Invoke(() => vm.SearchTransactionId = MemberA);
        Run(vm.SearchPressed);
        var found = PlatformServices.Invoke(() => vm.DayDetailList.ToList());
        Assert.Equal(r.A.TransactionId, Assert.Single(found).TransactionId);
        // The listed refund amount, cast to decimal, must equal the stored total price.
        Assert.Equal(r.A.TotalPrice, (decimal)found[0].RefundAmount);
        Assert.True(PlatformServices.Invoke(() => vm.ResultsFound));
    }

    [Fact]
    public void SearchThatMatchesNothingShowsAnEmptyListUntilCleared()
    {
        Record();
        var vm = OpenReports();
        Run(vm.DisplayTransactionsPressedCommand);

        PlatformServices.Invoke(() => vm.SearchTransactionId = "NO-SUCH-TRANSACTION");
        Run(vm.SearchPressed);
        Assert.Empty(PlatformServices.Invoke(() => vm.DayDetailList));
        Assert.True(PlatformServices.Invoke(() => vm.NoResultsFound && !vm.ResultsFound));

        Run(vm.ClearPressed);
        // Clearing empties the search text and brings the full list back.
        Assert.Equal("", PlatformServices.Invoke(() => vm.SearchTransactionId));
        Assert.NotEmpty(PlatformServices.Invoke(() => vm.DayDetailList));
    }

    [Fact]
    public void ReprintGivesTheTransactionsReceiptAgain()
    {
        var r = Record();
        var vm = OpenReports();
        Run(vm.DisplayTransactionsPressedCommand);
        DailyTransactionDetails item = PlatformServices.Invoke(() => vm.DayDetailList.First(t => t.TransactionId == r.A.TransactionId));

        PlatformServices.InvokeAsync(() => vm.Reprint(item));

        // Two files for A: the first receipt and the reprint, in file-name order.
        var receipts = Printed(r.A.TransactionId.ToUpper());
        Assert.Equal(2, receipts.Count);
        // The time line is the time the receipt was printed, which the transaction keeps to the
        // second it was stored.
        static string WithoutTime(string receipt) => string.Join("\n", receipt.Split('\n').Where(l => !l.StartsWith("Time:")));
        // Apart from the Time lines, the reprint must match the first receipt exactly.
        Assert.Equal(WithoutTime(r.ReceiptA), WithoutTime(File.ReadAllText(receipts[1])));
        Assert.Contains("From: Riley Reports", r.ReceiptA);
    }

    [Fact]
    public void DailyReconciliationReportRendersAndPrints()
    {
        Record();
        var vm = OpenReports();
        Run(vm.DayPressed);
        var today = TestData.Db.GetDailyReconciliationSummary(DateTime.Today);
        // The day's quantity is the sum of the CRP, scheme and other paid quantities from the
        // database.
        int todayQty = today.CRPPaidQuantity + today.SchemePaidQuantity + today.OtherPaidQuantity;

        Run(vm.PrintPressedCommand);
        TestData.WaitFor(() => PlatformServices.Invoke(() => TestData.Page) is ReconciliationReportPopupView);
        var popup = PlatformServices.Invoke(() => (ReconciliationReportPopupView)TestData.Page);
        // Non-breaking spaces become plain spaces, so the two spaces after "Date:" match.
        var html = PlatformServices.Invoke(() => ((HtmlWebViewSource)popup.FindByName<WebView>("webView").Source).Html).Replace("&nbsp;", " ");
        Assert.Contains("DAILY RECONCILIATION REPORT", html);
        Assert.Contains("Date:  " + DateTime.Today.ToString("dd-MMM-yyyy"), html);
        // The screen stays disabled while the popup is open.
        Assert.False(PlatformServices.Invoke(() => vm.ScreenEnabled));

        // Counted before printing, so the wait below asks for exactly one more report.
        int printedBefore = Printed("DAILY RECONCILIATION REPORT").Count;
        PlatformServices.Invoke(() => popup.FindByName<Button>("btnPrint").SendClicked());
        TestData.WaitFor(() => Printed("DAILY RECONCILIATION REPORT").Count == printedBefore + 1);
        var report = File.ReadAllLines(Printed("DAILY RECONCILIATION REPORT").Last());
        // The first Total row is the quantities: day, week to date, month to date.
        var totals = report.First(l => l.StartsWith("  Total")).Split(' ', StringSplitOptions.RemoveEmptyEntries).Skip(1).Select(int.Parse).ToArray();
        Assert.Equal(todayQty, totals[0]);
        // Week to date and month to date both include today, so neither can be below the day's
        // figure.
        Assert.True(totals[1] >= totals[0] && totals[2] >= totals[0]);
        Assert.Contains(report, l => l.StartsWith("  " + Glass));

        PlatformServices.Invoke(() => popup.FindByName<Button>("btnClose").SendClicked());
        // Closing the popup must enable the screen again.
        TestData.WaitFor(() => PlatformServices.Invoke(() => vm.ScreenEnabled));
    }

    [Fact]
    public void SummaryTotalsAreTheSumOfTheirParts()
    {
        Record();
        var vm = OpenReports();
        foreach (var command in new[] { vm.DayPressed, vm.WeekPressed, vm.MonthPressed })
        {
            Run(command);
            PlatformServices.Invoke(() =>
            {
                foreach (var row in vm.DayList)
                {
                    Assert.Equal(row.CRPQty + row.SchemeQty + row.OtherQty, row.TotalQty);
                    // Paid and GST amounts are compared to six decimal places, since they are
                    // doubles.
                    Assert.Equal(row.CRPPaid + row.SchemePaid + row.OtherPaid, row.TotalPaid, 6);
                    Assert.Equal(row.CRPGST + row.SchemeGST + row.OtherGST, row.TotalGST, 6);
                }
                foreach (var m in vm.DayMaterialTypeList)
                {
                    Assert.Equal(m.CRPPaidQty + m.SchemePaidQty + m.OtherQty, m.TotalQty);
                    Assert.Equal(m.CRPPaidAmt + m.SchemePaidAmt + m.OtherAmt, m.TotalAmt, 6);
                }
                // The breakdown of the newest period adds up to its summary row.
                Assert.Equal(vm.DayMaterialTypeList.Sum(m => m.TotalQty), vm.GTTotalQty);
                // DayList[0] is the newest period, the one the material-type breakdown and the GT
                // totals describe.
                Assert.Equal(vm.DayList[0].TotalQty, vm.GTTotalQty);
                Assert.Equal(vm.GTCRPPaidQty + vm.GTSchemePaidQty + vm.GTOtherQty, vm.GTTotalQty);
                Assert.Equal(vm.DayList[0].TotalPaid, vm.GTTotalAmt, 2);
                Assert.Equal(vm.GTCRPPaidAmt + vm.GTSchemePaidAmt + vm.GTOtherAmt, vm.GTTotalAmt, 6);
            });
        }
    }
}
