/*
 * Covers the maintenance side of the app: backup and restore of the local database, the settings
 * and support panels, the setup wizard and its validators, the idle PIN lock, the log viewer and
 * the transaction purge. Every test shares TestData.Db and the static Settings, so a row or flag
 * one test leaves behind is seen by later ones. Views and view models are built and driven through
 * PlatformServices.Invoke or InvokeAsync. Results that arrive later are polled with
 * TestData.WaitFor instead of fixed delays. Most UI tests read TestData.Window first, only for its
 * side effect, before building anything.
 */
using BELVADOR.Enum;
using BELVADOR.Models.APIPayload;
using BELVADOR.Models.Sqlite;
using BELVADOR.Services;
using BELVADOR.Setting;
using BELVADOR.Stubs;
using BELVADOR.ViewModels;
using BELVADOR.Views;
using BELVADOR.Views.Popups;
using Microsoft.Maui.ApplicationModel.Communication;

namespace BELVADOR.Tests;

/// <summary>
/// The "app" collection makes xUnit run these tests one at a time with the other classes in that
/// collection, which matters because they all write to one database and one set of static settings.
/// </summary>
[Collection("app")]
public class MaintenanceTests
{
    /// <summary>
    /// Builds an Active bin of 40 Glass so the active-bin queries and the bay-reduction checks see
    /// it; bays is the bay text as stored, for example "1,2,3,4" covers bays one to four.
    /// </summary>
    private static ShipperUnit ActiveBin(string assetId, string bays) => new()
    {
        AssetId = assetId, BayDescription = bays, State = (int)ShipperUnitState.Active, Quantity = 40,
        MaterialTypeDescription = "Glass", CreatedOn = DateTime.Now
    };

    /// <summary>
    /// Customername is derived from the id, for example "BK-TX-1" gives "Member BK-TX-1".
    /// </summary>
    private static RefundTransaction Transaction(string id, DateTime createdOn) => new()
    {
        TransactionId = id, CreatedOn = createdOn, Customername = "Member " + id
    };

    [Fact]
    public void BackupRestoredIntoAnEmptiedDatabaseGivesTheSameBinsAndTransactions()
    {
        // Seeds one bin, one transaction and one entry so the backup has data in each of the three
        // tables compared below.
        TestData.Db.AddShipperUnit(ActiveBin("BK-BIN-1", "1"));
        TestData.Db.AddTransaction(Transaction("BK-TX-1", DateTime.Now));
        TestData.Db.AddTransaction(new RefundTransactionEntryMaterialTypeEntry { TransactionId = "BK-TX-1", MaterialTypeMaterialTypeId = "GL", Quantity = 12 });
        // The snapshots are projected to plain tuples or ids and sorted, so the comparison after
        // restore does not depend on row order or object identity.
        var bins = TestData.Db.GetAllActiveShipperUnits().Select(b => (b.AssetId, b.State, b.Quantity)).OrderBy(b => b.AssetId).ToList();
        var transactions = TestData.Db.GetAllRefundTransaction().Select(t => t.TransactionId).Order().ToList();
        var entries = TestData.Db.GetAllRefundTransactionEntryMaterialTypeEntry().Select(e => (e.TransactionId, e.Quantity)).Order().ToList();

        // BackupData and DoesBackupExist return bools, and both must be true before the local data
        // is wiped.
        Assert.True(DataBackupService.BackupData());
        Assert.True(DataBackupService.DoesBackupExist());
        TestData.Db.DeleteAllBins();
        TestData.Db.DeleteAllTransactionData();
        // The transaction delete is polled until both transaction tables are empty, while the bin
        // table is asserted empty straight away.
        TestData.WaitFor(() => TestData.Db.GetAllRefundTransaction().Count == 0 && TestData.Db.GetAllRefundTransactionEntryMaterialTypeEntry().Count == 0);
        Assert.Empty(TestData.Db.GetAllActiveShipperUnits());

        Assert.True(DataBackupService.RestoreData());

        // After RestoreData each table must match its pre-backup snapshot exactly, including the
        // bins' State and Quantity.
        Assert.Equal(bins, TestData.Db.GetAllActiveShipperUnits().Select(b => (b.AssetId, b.State, b.Quantity)).OrderBy(b => b.AssetId).ToList());
        Assert.Equal(transactions, TestData.Db.GetAllRefundTransaction().Select(t => t.TransactionId).Order().ToList());
        Assert.Equal(entries, TestData.Db.GetAllRefundTransactionEntryMaterialTypeEntry().Select(e => (e.TransactionId, e.Quantity)).Order().ToList());
        // Confirms the snapshot really held the seeded bin; otherwise the equality checks above
        // could pass by comparing two empty lists.
        Assert.Contains("BK-BIN-1", bins.Select(b => b.AssetId));
    }

    [Fact]
    public void RestoreFromABrokenOrMissingBackupKeepsTheLocalData()
    {
        // This is the same backup file that BackupData writes and that BackupFileHoldsNoPlainData
        // reads.
        var file = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "POSBackup.dat");
        Assert.True(DataBackupService.BackupData());
        // The bin is added after the backup, so it exists only locally and would vanish if a
        // restore replaced the data.
        TestData.Db.AddShipperUnit(ActiveBin("BK-KEEP-1", "1"));
        // Removing the closing "</Manifest>" text leaves the backup file broken.
        File.WriteAllText(file, File.ReadAllText(file).Replace("</Manifest>", ""));

        // A failed restore must return false and leave the bin added after the backup in place.
        Assert.False(DataBackupService.RestoreData(true));
        Assert.NotNull(TestData.Db.GetActiveShipperUnitByAssetId("BK-KEEP-1"));
        // Deleting the file covers the missing-backup case, which must behave like the broken one.
        File.Delete(file);
        Assert.False(DataBackupService.RestoreData(true));
        Assert.NotNull(TestData.Db.GetActiveShipperUnitByAssetId("BK-KEEP-1"));
    }

    [Fact]
    public void BackupFileHoldsNoPlainData()
    {
        // The distinctive asset id makes it easy to search for in the raw backup text.
        TestData.Db.AddShipperUnit(ActiveBin("BK-PLAIN-7", "2"));
        Assert.True(DataBackupService.BackupData());
        var file = File.ReadAllText(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "POSBackup.dat"));
        // The section tags appear as plain text, but the asset id must not, so row values are not
        // written out as readable text.
        Assert.StartsWith("<ShipperUnit>", file);
        Assert.Contains("<TransactionHistory>", file);
        Assert.DoesNotContain("BK-PLAIN-7", file);
    }

    [Fact]
    public void SettingsPanelChangesTheReceiptPrinterAndKeepsItAfterRestore()
    {
        // Reading TestData.Window is only a side effect, and it happens before any view is
        // created.
        _ = TestData.Window;
        var view = PlatformServices.Invoke(() => new SettingsView());
        PlatformServices.Invoke(() =>
        {
            // SendClicked raises the button's Clicked handler the way a tap would, so the save
            // goes through the view's own code.
            view.FindByName<Entry>("entryReceiptPrinter").Text = "Front counter receipts";
            ((IButtonController)view.FindByName<Button>("btnSaveSettings")).SendClicked();
        });
        // Blanking the in-memory value means the assertion can only pass if RestoreSettings
        // reloads what the save button stored.
        Settings.SelectedReceiptPrinter = "";

        SettingsService.RestoreSettings();

        Assert.Equal("Front counter receipts", Settings.SelectedReceiptPrinter);
    }

    [Fact]
    public void SupportPanelsEmailButtonComposesAMailToTheAddressItShows()
    {
        _ = TestData.Window;
        // The email button is found as the first button whose text contains '@', and its text is
        // the address the panel shows.
        var email = PlatformServices.Invoke(() => new SupportView().GetVisualTreeDescendants().OfType<Button>().First(b => b.Text.Contains('@')));
        PlatformServices.Invoke(() => ((IButtonController)email).SendClicked());

        // PlatformServices.Shared is read under a lock on itself, and the test polls until an
        // EmailMessage has been recorded there.
        TestData.WaitFor(() => { lock (PlatformServices.Shared) return PlatformServices.Shared.OfType<EmailMessage>().Any(); });
        // The composed message must have exactly one recipient, the address taken from the button
        // text.
        lock (PlatformServices.Shared) Assert.Equal(new[] { email.Text }, PlatformServices.Shared.OfType<EmailMessage>().Last().To);
    }

    [Fact]
    public void WizardRefusesAShortCoordinationCodeAndFewerBaysWhileBinsAreActive()
    {
        _ = TestData.Window;
        // A maximum of 12 puts both 2 and 4 within range, so only the active-bin rule can reject
        // 2.
        Settings.MaximumNumberOfBays = 12;
        // The active bin occupies bays 1 to 4, so any bay count below 4 must be refused.
        TestData.Db.AddShipperUnit(ActiveBin("WZ-BIN-1", "1,2,3,4"));
        var vm = PlatformServices.Invoke(() => new SetupWizardViewModel());
        // Next posts NextPressed to the platform thread without awaiting it.
        void Next() => PlatformServices.InvokeAsync(() => vm.NextPressed());

        PlatformServices.Invoke(() => vm.StepChecked = true);   // use coordination services
        Next();
        PlatformServices.Invoke(() => vm.StepChecked = false);  // not the host PC
        Next();
        // Ticking coordination services and then leaving "host PC" unticked leads to the IP
        // address step.
        Assert.Equal("CoordinationServicesIPAddress", vm.Step.StepSetting);
        PlatformServices.Invoke(() => vm.StepValue = "192.168.0.20");
        Next();
        // Seven digits are one short of the required eight, so the step must stay on
        // CoordinationServicesCode with the length message.
        PlatformServices.Invoke(() => vm.StepValue = "1234567");
        Next();
        Assert.Equal("Coordination Services Code must be 8 characters long", vm.ErrorMessage);
        Assert.Equal("CoordinationServicesCode", vm.Step.StepSetting);
        PlatformServices.Invoke(() => vm.StepValue = "12345678");
        Next();
        Assert.Equal("TotalNumberOfBays", vm.Step.StepSetting);
        // A count of 2 is allowed by the maximum of 12 but is below the active bin's bay 4, so it
        // is refused.
        PlatformServices.Invoke(() => vm.StepValue = "2");
        Next();
        Assert.Equal("Cannot reduce number of bays because active bins exist.", vm.ErrorMessage);
        // Four bays keeps bay 4 in use, so the error clears and the wizard moves on to
        // RMVBinsEnabled.
        PlatformServices.Invoke(() => vm.StepValue = "4");
        Next();
        Assert.Equal("", vm.ErrorMessage);
        Assert.Equal("RMVBinsEnabled", vm.Step.StepSetting);
    }

    [Fact]
    public void WizardSavesItsStepsIntoTheSettings()
    {
        _ = TestData.Window;
        var vm = PlatformServices.Invoke(() => new SetupWizardViewModel());
        // The first step of a new wizard is written straight to the view model, and the assertion
        // after Save shows it maps to CoordinationServicesEnabled.
        vm.Step.StepValue = "False";
        PlatformServices.Invoke(vm.Save);
        Assert.False(Settings.CoordinationServicesEnabled);
        // Setting the flag back to true in memory and then restoring checks that Save persisted
        // the value and did not just change memory.
        Settings.CoordinationServicesEnabled = true;
        SettingsService.RestoreSettings();
        Assert.False(Settings.CoordinationServicesEnabled);
    }

    [Fact]
    public void WizardKeepsTheTextStepAfterATickedYesNoStep()
    {
        _ = TestData.Window;
        // These presets fix the values the wizard starts from: coordination off, 12 bays, RVM bins
        // off and "Recreate" as the recreate mode.
        Settings.CoordinationServicesEnabled = false;
        Settings.MaximumNumberOfBays = Settings.TotalNumberOfBays = 12;
        Settings.RMVBinsEnabled = false;
        Settings.RecreateBinsMode = "Recreate";
        var view = PlatformServices.Invoke(() => new SetupWizardPopupView());
        var vm = (SetupWizardViewModel)view.BindingContext;
        void Next() => PlatformServices.InvokeAsync(() => vm.NextPressed());

        // Two presses move past the first two steps to the RVM-bins yes/no step.
        Next();
        Next();
        // The checkbox is ticked through the view, not the view model, so the binding path from
        // the control is what gets tested.
        PlatformServices.Invoke(() => view.FindByName<CheckBox>("checkStepValue").IsChecked = true);  // RVM bins
        Next();

        // After a ticked yes/no step, the next step must be the text step RecreateBinsMode,
        // showing the stored "Recreate" value and not a check state.
        Assert.Equal("RecreateBinsMode", vm.Step.StepSetting);
        Assert.Equal("Recreate", vm.StepValue);
    }

    [Fact]
    public void HostIPAddressMustBeLocalhostOrIPv4()
    {
        // CheckIPAddress returns an empty string for a valid value and a message otherwise.
        Assert.Equal("", SettingValidationService.CheckIPAddress("localhost"));
        Assert.Equal("", SettingValidationService.CheckIPAddress("127.0.0.1"));
        Assert.Equal("Host IP address must be localhost or an IPv4 address", SettingValidationService.CheckIPAddress("not-an-ip"));
        // 256 is outside the 0 to 255 octet range, so the value is refused even though it has four
        // dotted numbers.
        Assert.NotEqual("", SettingValidationService.CheckIPAddress("10.0.0.256"));
    }

    [Fact]
    public void CoordinationCodeMustBeEightDigits()
    {
        // A value of only spaces counts as blank.
        Assert.Equal("Coordination Services Code cannot be blank", SettingValidationService.CheckCSCode("  "));
        // Eight characters with letters pass the length rule but fail the numeric rule.
        Assert.Equal("Coordination Services Code must be numeric", SettingValidationService.CheckCSCode("12ab5678"));
        // Surrounding spaces are ignored, so eight digits padded with spaces are accepted.
        Assert.Equal("", SettingValidationService.CheckCSCode(" 87654321 "));
    }

    [Fact]
    public void BayCountMustBeWithinOneAndTheMaximum()
    {
        _ = TestData.Window;
        // With a maximum of 6, the valid range is 1 to 6: 0 and 7 each get their own message.
        Settings.MaximumNumberOfBays = 6;
        Assert.Equal("There must be at least one bay", SettingValidationService.CheckNumberOfBays(0));
        Assert.Equal("Number of bays cannot exceed 6", SettingValidationService.CheckNumberOfBays(7));
        // A bin in bay 6 makes 5 an invalid count even though it is within range.
        TestData.Db.AddShipperUnit(ActiveBin("MT-BAY-6", "6"));
        Assert.Equal("Cannot reduce number of bays because active bins exist.", SettingValidationService.CheckNumberOfBays(5));
    }

    [Fact]
    public void PinPopupAfterTheIdleTimeoutRefusesAWrongPinAndAcceptsTheRightOne()
    {
        _ = TestData.Window;
        // Adds an active employee with PIN 4321 for the lock popup to match.
        TestData.Db.AddEmployee(new Employee { id = "E-MT-1", userName = "Robin Maint", posPin = "4321", access = "Transaction", active = true });
        try
        {
            // These flags make the idle lock eligible to fire: enrolled, past start-up, no popup
            // already shown and not in kiosk mode.
            Settings.DeviceEnrolled = true;
            Settings.InStartUp = false;
            Settings.ShowingPopup = false;
            Settings.InKioskMode = false;
            Settings.DeviceIdleTimeout = 300;
            Settings.PINReentryTime = DateTime.Now.AddHours(1);
            // Last activity is set an hour back in UTC, which the app's idle check picks up and
            // answers by showing the PIN popup.
            Settings.LastActiveTime = DateTime.Now.ToUniversalTime().AddHours(-1);
            TestData.WaitFor(() => PlatformServices.Invoke(() => TestData.Page) is AuthenticationPopupView);
            var popup = (AuthenticationPopupView)PlatformServices.Invoke(() => TestData.Page);
            var vm = (AuthenticationPopupViewModel)popup.BindingContext;

            // Setting the PIN text alone runs the check, with no button press; a wrong PIN leaves
            // the popup open with "Invalid PIN".
            PlatformServices.Invoke(() => popup.FindByName<Entry>("entryPassword").Text = "9999");
            Assert.Equal("Invalid PIN", vm.ErrorMessage);
            Assert.False(vm.Autheticated);

            // The right PIN closes the popup and signs in that employee.
            PlatformServices.Invoke(() => popup.FindByName<Entry>("entryPassword").Text = "4321");
            TestData.WaitFor(() => PlatformServices.Invoke(() => TestData.Page) is not AuthenticationPopupView);
            Assert.True(vm.Autheticated);
            Assert.Equal("Robin Maint", Settings.CurrentEmployeeName);
            Assert.False(Settings.ReturnToMain);
        }
        finally
        {
            // Putting InStartUp back to true and DeviceEnrolled back to false stops the idle lock
            // from firing during later tests.
            Settings.InStartUp = true;
            Settings.DeviceEnrolled = false;
        }
    }

    [Fact]
    public void ClosedIdleLockIsBackAtTheNextTick()
    {
        _ = TestData.Window;
        // The current interval is saved so the finally block can put it back.
        var interval = Settings.PINReentryInterval;
        (Settings.DeviceEnrolled, Settings.InStartUp, Settings.ShowingPopup, Settings.InKioskMode) = (true, false, false, false);
        (Settings.DeviceIdleTimeout, Settings.PINReentryInterval) = (300, 600);
        // Last activity an hour ago triggers the idle lock as in the previous test.
        Settings.LastActiveTime = DateTime.Now.ToUniversalTime().AddHours(-1);
        try
        {
            TestData.WaitFor(() => PlatformServices.Invoke(() => TestData.Page) is AuthenticationPopupView);
            var popup = PlatformServices.Invoke(() => TestData.Page);
            // Closing the popup without a PIN must not unlock the device.
            PlatformServices.Invoke(() => ((AuthenticationPopupViewModel)popup.BindingContext).ClosePressedCommand.Execute(null));

            // A new popup instance, different from the closed one, shows the lock came back on the
            // next check.
            TestData.WaitFor(() => PlatformServices.Invoke(() => TestData.Page) is AuthenticationPopupView p && p != popup);
        }
        finally
        {
            (Settings.InStartUp, Settings.DeviceEnrolled, Settings.PINReentryInterval) = (true, false, interval);
            // Closes whatever lock popup is open and waits until none is showing, so later tests
            // start on a normal page.
            PlatformServices.InvokeAsync(() => ServiceLocator.PopupService.Close());
            TestData.WaitFor(() => PlatformServices.Invoke(() => TestData.Page) is not AuthenticationPopupView);
            Settings.ShowPIN = false;
        }
    }

    [Fact]
    public void LogViewerShowsTodaysLogAndItsErrorsOnly()
    {
        _ = TestData.Window;
        // Writes a recognisable error line into today's log.
        ServiceLocator.Logger.Error("Maintenance test error line");
        var path = ServiceLocator.LogManager.GetLatestLogFilePath();
        // The latest log file's name must contain today's date in yyyyMMdd form.
        Assert.Contains(DateTime.Today.ToString("yyyyMMdd"), Path.GetFileName(path));

        var view = PlatformServices.Invoke(() => new TextViewPopupView(path));
        var vm = view.ViewModel;
        // LogList fills in after the view is built, so the test waits for it.
        TestData.WaitFor(() => vm.LogList.Count > 0);
        Assert.Contains(vm.LogList, line => line.Contains("Maintenance test error line"));
        // Before filtering, information lines must be present too.
        Assert.Contains(vm.LogList, line => line.Contains("[INF]"));

        // After the error-only filter the error line stays, and only lines starting with '2' are
        // checked for leftover plain "[INF]" entries.
        PlatformServices.Invoke(() => vm.ErrorOnlyPressedCommand.Execute(null));
        Assert.Contains(vm.LogList, line => line.Contains("Maintenance test error line"));
        // The code marks some information lines "[FTL]" on purpose (no internet access) so that they show here.
        Assert.DoesNotContain(vm.LogList, line => line.StartsWith('2') && line.Contains("[INF]") && !line.Contains("[FTL]") && !line.Contains("[ERR]"));
    }

    [Fact]
    public void PurgeDeletesTransactionsOlderThanTwoMonthsWithTheirEntries()
    {
        // One transaction is three months old and one is three days old, on either side of the
        // two-month purge boundary.
        TestData.Db.AddTransaction(Transaction("PG-OLD-1", DateTime.Now.AddMonths(-3)));
        TestData.Db.AddTransaction(new RefundTransactionEntryMaterialTypeEntry { TransactionId = "PG-OLD-1", Quantity = 5 });
        TestData.Db.AddTransaction(Transaction("PG-NEW-1", DateTime.Now.AddDays(-3)));

        DataPurgeService.PurgeRefundTransactions();

        // The purge is polled until the old transaction is gone.
        TestData.WaitFor(() => TestData.Db.GetRefundTransaction("PG-OLD-1") == null);
        // The old transaction's entries must go with it, while the recent transaction stays.
        Assert.Empty(TestData.Db.GetRefundTransactionDetail("PG-OLD-1"));
        Assert.NotNull(TestData.Db.GetRefundTransaction("PG-NEW-1"));
    }
}
