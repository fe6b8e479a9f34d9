/*
 * Drives the Sync screen, the upload retry rules, the heartbeat and the kiosk labels against
 * SchemeServerFixture, one instance of which is shared by the whole class. The constructor points
 * Settings at the fixture's Url and sets the device identity before each test. Upload work is held
 * as POSUploadTask rows whose Status moves between Incomplete, Failed, Error and Complete; tests
 * seed them with AddTask and read them back by reference with TaskOf. The fixture's Stop and Start
 * simulate an outage, and Uploads returns the request bodies it received, grouped by kind.
 */
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text.Json.Nodes;
using BELVADOR.Models.Sqlite;
using BELVADOR.Models.SQLite.Other;
using BELVADOR.Services;
using BELVADOR.Setting;
using BELVADOR.Stubs;
using BELVADOR.ViewModels;
using BELVADOR.Views;
using BELVADOR.Views.Popups;

namespace BELVADOR.Tests;

/// <summary>
/// The Sync screen's downloads and uploads, the upload retry rules, the heartbeat and the kiosk's bag-drop labels
/// against the scheme server stand-in.
/// </summary>
[Collection("app")]
public class SyncTests : IClassFixture<SchemeServerFixture>
{
    /// <summary>
    /// The class fixture is created once and handed to each test's constructor.
    /// </summary>
    private readonly SchemeServerFixture server;

    public SyncTests(SchemeServerFixture server)
    {
        this.server = server;
        _ = TestData.Window;
        // Waits until ServerIP has a value before replacing it with the fixture URL.
        TestData.WaitFor(() => !string.IsNullOrEmpty(Settings.ServerIP));
        Settings.ServerIP = server.Url;
        Settings.POSID = "POS-1001-01";
        Settings.Secret = "eastvale-counter-secret";
        Settings.ContainerReturnPoint = "CRP-1001";
        Settings.RefundContainerReturnPoint = "CRP-1001";
        Settings.SimulateOffline = false;
        // Member numbers are "C" plus eight digits, nine characters in all, so the kiosk entry
        // "10000001" becomes "C10000001".
        Settings.MemberStartingChar = "C";
        Settings.MemberNumberLength = 9;
        Settings.MemberNumberSuffixLength = 8;
        // A main colour is set only if none exists yet.
        if (string.IsNullOrEmpty(Settings.ApplicationMainColor)) Settings.ApplicationMainColor = "#2ab67c";
        // The stubbed network reports internet access, so the sync code attempts real requests.
        PlatformServices.NetworkAccess = NetworkAccess.Internet;
    }

    /// <summary>
    /// Depth-first search that checks the root before its visual children and returns the first
    /// match, or null when none matches.
    /// </summary>
    private static T Find<T>(Element root, Func<T, bool> match) where T : Element =>
        root is T t && match(t) ? t : (root as IVisualTreeElement)?.GetVisualChildren().OfType<Element>().Select(c => Find(c, match)).FirstOrDefault(f => f != null);

    private static void Tap(Button button) => PlatformServices.Invoke(() => ((IButtonController)button).SendClicked());

    /// <summary>
    /// CreatedTime and RunTime default to 60 seconds ago, which puts the task past the three-second
    /// minimum age for transaction retries.
    /// </summary>
    private static POSUploadTask AddTask(string type, string status, string reference, string payload, double secondsAgo = 60)
    {
        var task = new POSUploadTask
        {
            CreatedTime = DateTime.Now.AddSeconds(-secondsAgo), ReportDate = DateTime.Today, RunTime = DateTime.Now.AddSeconds(-secondsAgo),
            Type = type, Status = status, Reference = reference, RequestPayload = payload, ResponsePayload = ""
        };
        TestData.Db.AddUploadTask(task);
        return task;
    }

    /// <summary>
    /// Reads the task fresh from the database so status changes made by the services are visible.
    /// </summary>
    private static POSUploadTask TaskOf(string reference) => TestData.Db.GetUploadTask(reference);

    [Fact]
    public void SyncScreenDownloadsOneTableAndThenAllTables()
    {
        // Makes sure the Carrier metadata row exists so its LastSynchronised time can be compared.
        SyncReferenceDataService.AddReferenceMetadataIfNotExisted("Carrier");
        var before = TestData.Db.GetReferenceDataTable("Carrier").LastSynchronised;
        var view = PlatformServices.Invoke(() => new SyncView());
        var vm = (SyncViewModel)view.BindingContext;

        var list = Find<CollectionView>(view, c => c.AutomationId == "synccheckdatalistview");
        var carrier = vm.ReferenceTables.First(r => r.TableName == "Carrier");
        // One list row is built from the ItemTemplate and bound to the Carrier entry so its Sync
        // button can be tapped.
        var row = PlatformServices.Invoke(() => { var r = (View)list.ItemTemplate.CreateContent(); r.BindingContext = carrier; return r; });
        Tap(Find<Button>(row, b => b.Text == "Sync"));
        // The popup's Close button becoming enabled marks the end of the sync.
        TestData.WaitFor(() => TestData.Page is SyncPopupView p && p.FindByName<Button>("btnClose").IsEnabled);
        Assert.Contains("Carriers completed successfully", TestData.Page.FindByName<Label>("lblProgressMessage2").Text);
        Tap(TestData.Page.FindByName<Button>("btnClose"));
        TestData.WaitFor(() => TestData.Page is not SyncPopupView);

        Assert.Contains(TestData.Db.GetCarriers(), c => c.name == "Bluegum Haulage");
        Assert.True(TestData.Db.GetReferenceDataTable("Carrier").LastSynchronised > before);
        // The screen's own list must also show the newer sync time.
        TestData.WaitFor(() => vm.ReferenceTables.First(r => r.TableName == "Carrier").LastSynchronised > before);

        // Sync all downloads every relationship again, even after a delta has been taken.
        SyncReferenceDataService.GetNewRelationshipsAsync().Wait();
        // Relationships are cleared after a delta download, so Sync all must fetch them all again.
        TestData.Db.DeleteAllRelationships();
        Tap(Find<Button>(view, b => b.Text == "Sync all"));
        TestData.WaitFor(() => TestData.Page is SyncPopupView p && p.FindByName<Label>("lblProgressMessage2").Text == "Sync all completed ");
        Tap(TestData.Page.FindByName<Button>("btnClose"));
        TestData.WaitFor(() => TestData.Page is not SyncPopupView);

        Assert.NotNull(TestData.Db.GetCustomer("C10000001"));
        Assert.Contains(TestData.Db.GetEmployees(), e => e.posPin == "2222");
        // A separate connection counts rows directly in the database file, giving 2 relationships.
        using var file = new SQLite.SQLiteConnection(BELVADOR.Database.Constants.Constants.DatabasePath);
        Assert.Equal(2, file.ExecuteScalar<int>("SELECT COUNT(*) FROM Relationships"));
    }

    [Fact]
    public void PendingTransactionIsShownAndSentOnceTheServerIsBack()
    {
        // A Failed transaction task must appear in the screen's awaiting-upload list.
        var task = AddTask("Transaction", "Failed", "TX-SYNC-PENDING", "[{\"transactionId\":\"TX-SYNC-PENDING\"}]");
        var view = PlatformServices.Invoke(() => new SyncView());
        var vm = (SyncViewModel)view.BindingContext;
        var syncTransactions = Find<Button>(view, b => b.AutomationId == "ButtonSyncTransactions");
        // While the server is stopped, a sync attempt pushes RunTime forward but leaves the status
        // Failed.
        server.Stop();
        try
        {
            Assert.Contains(vm.AwaitingUpload, i => i.Reference == "TX-SYNC-PENDING");
            Assert.True(TestData.Db.GetOutboxCount() >= 1);
            Tap(syncTransactions);
            TestData.WaitFor(() => TaskOf("TX-SYNC-PENDING").RunTime > task.RunTime);
            Assert.Equal("Failed", TaskOf("TX-SYNC-PENDING").Status);
        }
        finally
        {
            // Restarted in finally so later tests have a server even if an assertion fails.
            server.Start();
        }

        // With the server back, the same button completes the task, moves it to Uploaded and
        // delivers its body.
        Tap(syncTransactions);
        TestData.WaitFor(() => TaskOf("TX-SYNC-PENDING").Status == "Complete");
        TestData.WaitFor(() => vm.Uploaded.Any(i => i.Reference == "TX-SYNC-PENDING"));
        Assert.DoesNotContain(vm.AwaitingUpload, i => i.Reference == "TX-SYNC-PENDING");
        Assert.Contains(server.Uploads("refund-transactions"), u => (string)u["body"]["transactionId"] == "TX-SYNC-PENDING");
    }

    [Fact]
    public async Task HeartbeatReachesTheServer()
    {
        Settings.POSName = "Eastvale Counter 1";
        // Awaiting CreateUploadTask lets the heartbeat be checked straight after, without polling.
        await SyncHeartbeatService.CreateUploadTask();

        var sent = server.Uploads("heartbeat").Last();
        // The path combines ContainerReturnPoint and POSID from the constructor's settings.
        Assert.Equal("/devices/CRP-1001/heartbeat/POS-1001-01", (string)sent["path"]);
        Assert.Equal("POS-1001-01", (string)sent["body"]["id"]);
        Assert.Equal("POS", (string)sent["body"]["type"]);
        Assert.Equal("Complete", TestData.Db.GetUploadTasks().Last(t => t.Type == "Heartbeat").Status);
    }

    [Fact]
    public void KioskPrintsStoresAndUploadsAMembersBagDropLabels()
    {
        // Printed labels land as files in a folder named after the printer, so the existing file
        // count is taken first and only new files are counted.
        Settings.SelectedLabelPrinter = "Kiosk Labels";
        Settings.ManifestStyle = "1";
        // Downloading employees provides the PIN 2222 used to leave the kiosk at the end.
        Assert.True(SyncReferenceDataService.GetEmployeesAsync().Result);
        var printer = Path.Combine(PlatformServices.DataFolder, "printer", "Kiosk Labels");
        var printedBefore = Directory.Exists(printer) ? Directory.GetFiles(printer).Length : 0;

        var dashboard = PlatformServices.Invoke(() => new DashboardViewModel());
        PlatformServices.Invoke(() => dashboard.MainPageKioskPressedCommand.Execute(null));
        TestData.WaitFor(() => TestData.Page is LaunchKiosk);
        var kiosk = TestData.Page;
        Assert.True(Settings.InKioskMode);

        PlatformServices.Invoke(() =>
        {
            kiosk.FindByName<Entry>("entrySchemeId").Text = "10000001";
            kiosk.FindByName<Entry>("entryNumberOfLabels").Text = "3";
        });
        Tap(kiosk.FindByName<Button>("btnPrint"));
        // The message confirms the three labels printed.
        TestData.WaitFor(() => kiosk.FindByName<Label>("lblMessage").Text == "3 label(s) printed for Jordan Reed");

        // Files are sorted by name and the earlier ones skipped; each new label must carry the
        // full member number.
        var labels = Directory.GetFiles(printer).OrderBy(f => f).Skip(printedBefore).Select(File.ReadAllText).ToList();
        Assert.Equal(3, labels.Count);
        Assert.All(labels, l => Assert.Contains("C10000001", l));
        // The private Database field is read by reflection to query the BagDropLabel table
        // directly.
        var database = (SQLite.SQLiteConnection)typeof(BELVADOR.Database.POSDatabase).GetField("Database", BindingFlags.Instance | BindingFlags.NonPublic)!.GetValue(TestData.Db);
        var stored = database.Table<BagDropLabel>().Where(l => l.SchemeId == "C10000001").ToList().Last();
        Assert.Equal(3L, stored.NumberOfLabels);
        // The upload task reference and uploaded labelId are the stored label id with its dashes
        // removed.
        var labelId = stored.BagDropLabelId.Replace("-", "");
        TestData.WaitFor(() => TaskOf(labelId)?.Status == "Complete");
        var uploaded = server.Uploads("drop-labels").Single(u => (string)u["body"]["labelId"] == labelId);
        Assert.Equal(3, (int)uploaded["body"]["numberOfLabels"]);

        // Leaving the kiosk asks for a PIN, and a valid one returns to a normal page with kiosk
        // mode off.
        Tap(kiosk.FindByName<Button>("btnExit"));
        TestData.WaitFor(() => TestData.Page is AuthenticationPopupView);
        PlatformServices.Invoke(() => TestData.Page.FindByName<Entry>("entryPassword").Text = "2222");
        TestData.WaitFor(() => TestData.Page is not AuthenticationPopupView && TestData.Page is not LaunchKiosk);
        Assert.False(Settings.InKioskMode);
    }

    [Fact]
    public void KioskExitStaysInTheKioskOnCloseOrAWrongPin()
    {
        var dashboard = PlatformServices.Invoke(() => new DashboardViewModel());
        PlatformServices.Invoke(() => dashboard.MainPageKioskPressedCommand.Execute(null));
        TestData.WaitFor(() => TestData.Page is LaunchKiosk);
        var kiosk = TestData.Page;
        try
        {
            Tap(kiosk.FindByName<Button>("btnExit"));
            TestData.WaitFor(() => TestData.Page is AuthenticationPopupView);
            // Closing the PIN popup must return to the same kiosk page.
            PlatformServices.Invoke(() => ((AuthenticationPopupViewModel)TestData.Page.BindingContext).ClosePressedCommand.Execute(null));
            TestData.WaitFor(() => TestData.Page == kiosk);

            Tap(kiosk.FindByName<Button>("btnExit"));
            TestData.WaitFor(() => TestData.Page is AuthenticationPopupView);
            // A wrong PIN keeps both the popup and kiosk mode.
            PlatformServices.Invoke(() => TestData.Page.FindByName<Entry>("entryPassword").Text = "9999");
            Assert.Equal("Invalid PIN", ((AuthenticationPopupViewModel)TestData.Page.BindingContext).ErrorMessage);
            Assert.True(Settings.InKioskMode);
        }
        finally
        {
            // Clears kiosk mode, then closes popups until neither the PIN popup nor the kiosk page
            // is showing.
            Settings.InKioskMode = false;
            while (TestData.Page is AuthenticationPopupView or LaunchKiosk) PlatformServices.InvokeAsync(() => ServiceLocator.PopupService.Close());
        }
    }

    [Fact]
    public void BagDropLabelRetriesMoveIncompleteToFailedThenError()
    {
        AddTask("BagDrop", "Incomplete", "LABEL-SYNC-RETRY", "{\"labelId\":\"LABEL-SYNC-RETRY\",\"numberOfLabels\":1}");
        server.Stop();
        try
        {
            // With the server down, one Incomplete pass moves the task to Failed and rewrites the
            // object payload as an array starting with "[".
            SyncBagDropLabelService.SyncBagDropLabels("Incomplete");
            Assert.Equal("Failed", TaskOf("LABEL-SYNC-RETRY").Status);
            Assert.StartsWith("[", TaskOf("LABEL-SYNC-RETRY").RequestPayload);

            // A second failure on a Failed task moves it to Error, and it still counts in the
            // outbox.
            SyncBagDropLabelService.SyncBagDropLabels("Failed");
            Assert.Equal("Error", TaskOf("LABEL-SYNC-RETRY").Status);
            Assert.True(TestData.Db.GetOutboxCount() >= 1);
        }
        finally
        {
            server.Start();
        }
    }

    [Fact]
    public void TransactionRetrySkipsTasksYoungerThanThreeSeconds()
    {
        // A task created just now must be skipped by the retry and stay Incomplete, with nothing
        // sent.
        var task = AddTask("Transaction", "Incomplete", "TX-SYNC-YOUNG", "[{\"transactionId\":\"TX-SYNC-YOUNG\"}]", secondsAgo: 0);

        SyncTransactionService.SyncTransactions("Incomplete");
        Assert.Equal("Incomplete", TaskOf("TX-SYNC-YOUNG").Status);
        Assert.DoesNotContain(server.Uploads("refund-transactions"), u => (string)u["body"]["transactionId"] == "TX-SYNC-YOUNG");

        // Moving CreatedTime four seconds back is enough for the same pass to send it and mark it
        // Complete.
        task.CreatedTime = DateTime.Now.AddSeconds(-4);
        TestData.Db.UpdatePOSUploadTask(task);
        SyncTransactionService.SyncTransactions("Incomplete");
        Assert.Equal("Complete", TaskOf("TX-SYNC-YOUNG").Status);
    }

    [Fact]
    public void DuplicateTransactionMessageMarksTheTaskComplete()
    {
        // Two tasks carry the same transactionId in their payloads.
        AddTask("Transaction", "Failed", "TX-SYNC-DUP-1", "[{\"transactionId\":\"TX-SYNC-DUP\"}]");
        AddTask("Transaction", "Failed", "TX-SYNC-DUP-2", "[{\"transactionId\":\"TX-SYNC-DUP\"}]");

        SyncTransactionService.SyncTransactions("Failed");

        Assert.Equal("Complete", TaskOf("TX-SYNC-DUP-1").Status);
        Assert.Equal("Complete", TaskOf("TX-SYNC-DUP-2").Status);
        // The fixture records one upload for that id, yet both tasks must end Complete.
        Assert.Single(server.Uploads("refund-transactions"), u => (string)u["body"]["transactionId"] == "TX-SYNC-DUP");
    }
}
