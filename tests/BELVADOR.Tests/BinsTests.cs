/*
 * Drives the bins screen the way an operator would, then checks the bin rules directly through
 * ShipperUnitService and the device database. Each screen test builds a BinsView on the UI thread,
 * selects a bin in one of its lists and taps a button. It then fills the popup that has become
 * TestData.Page and polls the database and the view model lists until the change appears, because
 * saves finish after the command returns. All tests share one database and one material type, so
 * each uses its own BT- asset IDs. The last test starts a separate coordination service process
 * and restores the settings it saved.
 */
using System.Diagnostics;
using System.Net.Sockets;
using BELVADOR.Enum;
using BELVADOR.Models.Sqlite;
using BELVADOR.Models.SQLite.StaticData;
using BELVADOR.Services;
using BELVADOR.Setting;
using BELVADOR.Stubs;
using BELVADOR.ViewModels;
using BELVADOR.Views;
using BELVADOR.Views.Popups;
using Microsoft.Maui.Controls;

namespace BELVADOR.Tests;

/// <summary>
/// The bins screen: each job through its button and popup as a person does it, then the rules the
/// jobs rest on. Coordination services are off, so only this device's database takes part, except in the
/// last test, which runs the local coordination service stand-in.
/// </summary>
[Collection("app")]
public class BinsTests
{
    const string Material = "Test Metal";

    /// <summary>
    /// Runs once before the class's first test. It switches off every coordination service, so
    /// saves stay in the local database, and sets the bay count to 1. It also gives the test
    /// material a conversion from units to kilograms.
    /// </summary>
    static BinsTests()
    {
        var db = TestData.Db;
        Settings.OnlineCSEnabled = false;
        Settings.LocalCSEnabled = false;
        Settings.CoordinationServicesEnabled = false;
        Settings.TotalNumberOfBays = 1;
        db.SaveList(new List<MaterialType> { new MaterialType { id = "TST-MT", name = Material, refundEligible = true, SortOrder = 1 } });
        var conversions = db.GetMaterialTypeConversion();
        // The conversion list is read, any earlier TST-MT row is removed, and the list is written
        // back. Repeated runs against the same database therefore keep a single conversion for the
        // material. One unit is 0.025 kg and 1 kg is 40 units; the closed weight test relies on
        // these figures.
        conversions.RemoveAll(c => c.id == "TST-MT");
        conversions.Add(new MaterialTypeConversion { id = "TST-MT", fromUnit = "UNIT", toUnit = "KILOGRAM", conversionFactor = 0.025, inverseConversionFactor = 40 });
        db.SaveList(conversions);
    }

    /// <summary>
    /// Inserts a bin straight into the database, without the screen, using the test material and an
    /// empty weight of 12.5 kg. Bay defaults to "1" and quantity to 0; callers pass null for a bin
    /// with no bay.
    /// </summary>
    static ShipperUnit AddBin(string assetId, ShipperUnitState state, string bay = "1", long quantity = 0)
    {
        var bin = new ShipperUnit
        {
            AssetId = assetId, State = (int)state, MaterialTypeDescription = Material, MaterialTypeMaterialTypeId = "TST-MT",
            BayDescription = bay, EmptyWeight = 12.5m, Quantity = quantity, CreatedOn = DateTime.Now, CoordinationId = "test"
        };
        TestData.Db.AddShipperUnit(bin);
        return bin;
    }

    /// <summary>
    /// The view is constructed through PlatformServices.Invoke so that it is built on the UI
    /// thread, like every other touch of the view in these tests.
    /// </summary>
    static BinsView NewView() => PlatformServices.Invoke(() => new BinsView());

    /// <summary>Selects the bin in the named list and clicks the named button, as the host's pick and tap do.</summary>
    static void PickAndTap(BinsView view, string list, string assetId, string button) => PlatformServices.Invoke(() =>
    {
        // The named list's ItemsSource is read as ShipperUnit items. First throws if the bin is
        // not listed, so a bin the view did not load fails the test here. The selection is made
        // before the click, as a person's pick comes before the tap.
        var items = view.FindByName<CollectionView>(list);
        items.SelectedItem = ((IEnumerable<ShipperUnit>)items.ItemsSource).First(b => b.AssetId == assetId);
        ((IButtonController)view.FindByName<Button>(button)).SendClicked();
    });

    static T Popup<T>() where T : Page
    {
        // Polls until the page on top is of type T, then reads it once more for the cast; both
        // reads run on the UI thread.
        TestData.WaitFor(() => PlatformServices.Invoke(() => TestData.Page) is T);
        return (T)PlatformServices.Invoke(() => TestData.Page);
    }

    static void Run(Action work) => PlatformServices.Invoke(work);

    /// <summary>
    /// Reads the given view model list on the UI thread and reports whether any bin in it has the
    /// asset ID.
    /// </summary>
    static bool Lists(Func<List<ShipperUnit>> list, string assetId) => PlatformServices.Invoke(() => list().Any(b => b.AssetId == assetId));

    [Fact]
    public void CreateBinSavesAReadyBin()
    {
        var view = NewView();
        // Create and activate opens the create popup. With ActivateBin off, the bin is expected to
        // be saved Ready, with the 15 typed kilograms as its empty weight.
        Run(() => view.ViewModel.CreateAndActivateCommand.Execute(null));
        var popup = Popup<CreateBinPopupView>();
        var vm = (CreateBinPopupViewModel)popup.BindingContext;
        Run(() =>
        {
            vm.AssetId = "BT-CREATE";
            vm.Kilograms = "15";
            vm.ActivateBin = false;
            vm.CreatePressedCommand.Execute(null);
        });

        // The save completes after the command returns, so the database is polled rather than read
        // once.
        TestData.WaitFor(() => TestData.Db.GetReadyShipperUnitByAssetId("BT-CREATE") != null);
        Assert.Equal(15m, TestData.Db.GetReadyShipperUnitByAssetId("BT-CREATE").EmptyWeight);
        TestData.WaitFor(() => Lists(() => view.ViewModel.ReadyShipperUnits, "BT-CREATE"));
    }

    [Fact]
    public void ActivateBinMakesItActiveInItsMaterialType()
    {
        // With no bay given and the bay count set to 1, activation is expected to place the bin in
        // bay "1".
        AddBin("BT-ACTIVATE", ShipperUnitState.Ready, bay: null);
        var view = NewView();
        PickAndTap(view, "listReady", "BT-ACTIVATE", "btnActivate");
        var popup = Popup<ActivateBinPopupView>();
        var vm = (ActivateBinPopupViewModel)popup.BindingContext;
        Run(() =>
        {
            // The material is picked by name from the popup's own list before Activate is pressed.
            vm.SelectedMaterialType = vm.MaterialTypes.First(m => m.name == Material);
            vm.ActivatePressedCommand.Execute(null);
        });

        TestData.WaitFor(() => TestData.Db.GetActiveShipperUnitByAssetId("BT-ACTIVATE") != null);
        var bin = TestData.Db.GetActiveShipperUnitByAssetId("BT-ACTIVATE");
        Assert.Equal(Material, bin.MaterialTypeDescription);
        Assert.Equal("1", bin.BayDescription);
        TestData.WaitFor(() => Lists(() => view.ViewModel.ActiveShipperUnits, "BT-ACTIVATE"));
    }

    [Fact]
    public void MarkFullKeepsTheCountForManifesting()
    {
        AddBin("BT-FULL", ShipperUnitState.Active, quantity: 120);
        var view = NewView();
        // A popup closed by anything but its Replace button leaves the bin active.
        PickAndTap(view, "listActive", "BT-FULL", "btnReplace");
        Popup<ReplaceBinPopupView>();
        // The close goes through the popup service. The half-second sleep and Settle give the
        // close and any pending UI work time to finish before the bin's state is checked.
        PlatformServices.InvokeAsync(() => ServiceLocator.PopupService.Close());
        Thread.Sleep(500);
        PlatformServices.Settle();
        Assert.NotNull(TestData.Db.GetActiveShipperUnitByAssetId("BT-FULL"));

        PickAndTap(view, "listActive", "BT-FULL", "btnReplace");
        var vm = (ReplaceBinPopupViewModel)Popup<ReplaceBinPopupView>().BindingContext;
        // Pressing Replace is expected to move the bin to Full and carry its 120 counted
        // containers into TransactionQuantity.
        Run(() => vm.ReplacePressedCommand.Execute(null));

        TestData.WaitFor(() => TestData.Db.GetFullShipperUnitByAssetId("BT-FULL") != null);
        Assert.Equal(120, TestData.Db.GetFullShipperUnitByAssetId("BT-FULL").TransactionQuantity);
        TestData.WaitFor(() => Lists(() => view.ViewModel.FullShipperUnits, "BT-FULL"));
    }

    [Fact]
    public void CloseBinTakesAWholeNonZeroQuantity()
    {
        AddBin("BT-CLOSE", ShipperUnitState.Full);
        var view = NewView();
        PickAndTap(view, "listFull", "BT-CLOSE", "btnCloseBin");
        var popup = Popup<CloseBinPopupView>();
        var vm = (CloseBinPopupViewModel)popup.BindingContext;

        // Each invalid quantity sets its own message: 0 counts as missing, 2.5 as not numeric and
        // -3 as negative. Afterwards the popup is still the top page, so none of these inputs
        // closed it.
        Run(() => { vm.Quantity = "0"; vm.ClosePressedCommand.Execute(null); });
        Assert.Equal("Quantity is required", vm.ErrorMessage);
        Run(() => { vm.Quantity = "2.5"; vm.ClosePressedCommand.Execute(null); });
        Assert.Equal("Quantity must be numeric", vm.ErrorMessage);
        Run(() => { vm.Quantity = "-3"; vm.ClosePressedCommand.Execute(null); });
        Assert.Equal("Quantity cannot be negative", vm.ErrorMessage);
        Assert.Same(popup, PlatformServices.Invoke(() => TestData.Page));

        // 400 is accepted: the bin becomes Closed with quantity 400 and is polled for in the
        // manifested list.
        Run(() => { vm.Quantity = "400"; vm.ClosePressedCommand.Execute(null); });
        TestData.WaitFor(() => TestData.Db.GetShipperUnitByAssetId("BT-CLOSE").State == (int)ShipperUnitState.Closed);
        Assert.Equal(400, TestData.Db.GetShipperUnitByAssetId("BT-CLOSE").Quantity);
        TestData.WaitFor(() => Lists(() => view.ViewModel.ManifestedShipperUnits, "BT-CLOSE"));
    }

    [Fact]
    public void EditBinRenamesItsAssetId()
    {
        AddBin("BT-EDIT", ShipperUnitState.Ready);
        var view = NewView();
        PickAndTap(view, "listReady", "BT-EDIT", "btnEditReady");
        var vm = (MaintainBinPopupViewModel)Popup<MaintainBinPopupView>().BindingContext;
        // A new asset ID plus Update renames the same record: the old ID no longer resolves and
        // the material is kept.
        Run(() => { vm.AssetId = "BT-EDITED"; vm.UpdatePressedCommand.Execute(null); });

        TestData.WaitFor(() => TestData.Db.GetShipperUnitByAssetId("BT-EDITED") != null);
        Assert.Null(TestData.Db.GetShipperUnitByAssetId("BT-EDIT"));
        Assert.Equal(Material, TestData.Db.GetShipperUnitByAssetId("BT-EDITED").MaterialTypeDescription);
        TestData.WaitFor(() => Lists(() => view.ViewModel.ReadyShipperUnits, "BT-EDITED"));
    }

    [Fact]
    public void DeleteRemovesAReadyBin()
    {
        AddBin("BT-DELETE", ShipperUnitState.Ready);
        var view = NewView();
        // Delete opens no popup; the tap alone removes the Ready bin from the database and from
        // the Ready list.
        PickAndTap(view, "listReady", "BT-DELETE", "btnDelete");

        TestData.WaitFor(() => TestData.Db.GetShipperUnitByAssetId("BT-DELETE") == null);
        TestData.WaitFor(() => !Lists(() => view.ViewModel.ReadyShipperUnits, "BT-DELETE"));
    }

    [Fact]
    public void ActivationPushesTheOtherActiveBinOfThatMaterialAndBayToFull()
    {
        AddBin("BT-RULE-OLD", ShipperUnitState.Active, bay: "1");
        AddBin("BT-RULE-OTHERBAY", ShipperUnitState.Active, bay: "2");
        AddBin("BT-RULE-NEW", ShipperUnitState.Ready, bay: "1");

        // Activation is called on ShipperUnitService directly, and the states are checked straight
        // afterwards with no polling. OLD shares the material and bay 1 with NEW, so it is
        // expected to become Full, while OTHERBAY in bay 2 stays Active.
        PlatformServices.InvokeAsync(() => ShipperUnitService.ActivateShipperUnit("BT-RULE-NEW", Material, "1", ShipperUnitState.Active));

        Assert.Equal((int)ShipperUnitState.Active, TestData.Db.GetShipperUnitByAssetId("BT-RULE-NEW").State);
        Assert.Equal((int)ShipperUnitState.Full, TestData.Db.GetShipperUnitByAssetId("BT-RULE-OLD").State);
        Assert.Equal((int)ShipperUnitState.Active, TestData.Db.GetShipperUnitByAssetId("BT-RULE-OTHERBAY").State);

        // Bays 2,3 share bay 3 with the bin on bays 3,4, though neither list holds the other.
        AddBin("BT-RULE-PAIR", ShipperUnitState.Active, bay: "3,4");
        AddBin("BT-RULE-SHARED", ShipperUnitState.Ready, bay: "2,3");
        // NEW, on bay 1, has no bay in common with 2,3, so it is expected to stay Active through
        // this second activation.
        PlatformServices.InvokeAsync(() => ShipperUnitService.ActivateShipperUnit("BT-RULE-SHARED", Material, "2,3", ShipperUnitState.Active));
        Assert.Equal((int)ShipperUnitState.Full, TestData.Db.GetShipperUnitByAssetId("BT-RULE-PAIR").State);
        Assert.Equal((int)ShipperUnitState.Active, TestData.Db.GetShipperUnitByAssetId("BT-RULE-NEW").State);
    }

    [Fact]
    public void ClosedWeightComesFromTheConversionTable()
    {
        AddBin("BT-WEIGHT", ShipperUnitState.Full);

        // Closing with 1000 units gives 1000 × 0.025 = 25.00 kg converted weight. Adding the bin's
        // 12.5 kg empty weight gives the 37.50 kg total that the asserts expect.
        PlatformServices.InvokeAsync(() => ShipperUnitService.CloseShipperUnit("BT-WEIGHT", 1000));

        var bin = TestData.Db.GetShipperUnitByAssetId("BT-WEIGHT");
        Assert.Equal(25.00m, bin.ConvertedWeight);
        Assert.Equal(37.50m, bin.Weight);
    }

    [Fact]
    public void LocalCoordinationServiceCarriesBinsBetweenDevices()
    {
        using var cs = new LocalCoordinationService();
        // Nine settings are captured as one tuple and written back in the finally block, so a
        // failure part way through leaves no coordination settings behind for the other tests.
        var saved = (Settings.LocalCSEnabled, Settings.OnlineCSEnabled, Settings.CoordinationServicesEnabled, Settings.CoordinationServicesIPAddress,
                     Settings.CoordinationServicesCode, Settings.POSName, Settings.LastShipperUnit, Settings.CoordinationServicesAvailable, Settings.SimulateOffline);
        try
        {
            (Settings.LocalCSEnabled, Settings.OnlineCSEnabled, Settings.CoordinationServicesEnabled, Settings.SimulateOffline) = (true, false, true, false);
            (Settings.CoordinationServicesIPAddress, Settings.CoordinationServicesCode) = (cs.Address, "12345678");
            // The first processing pass runs with local coordination on and pointed at the new
            // process, before any bin is created.
            PlatformServices.Invoke(() => SyncCoordinationServiceDataService.ProcessCoordinationServices());

            PlatformServices.InvokeAsync(() => ShipperUnitService.CreateShipperUnitAsync("BT-LAN-MINE", "10", 0, false, false, "", null));
            // ShipperUnits returns the service's raw response text, so Contains only checks that
            // the asset ID appears somewhere in it.
            Assert.Contains("BT-LAN-MINE", cs.ShipperUnits());

            // Another device at the same return point posts a bin of its own.
            Settings.POSName = "POS-OTHER";
            // These bins are sent while POSName names another device. The name is restored before
            // the next pass, which is expected to store both bins locally as Ready.
            SyncCoordinationServiceDataService.PutShipperUnit(new ShipperUnit { AssetId = "BT-LAN-THEIRS", State = (int)ShipperUnitState.Ready, EmptyWeight = 10, CreatedOn = DateTime.Now });
            // A value with quotes in it comes through the service's escaped JSON whole.
            SyncCoordinationServiceDataService.PutShipperUnit(new ShipperUnit { AssetId = "BT-LAN-QUOTE", MaterialTypeDescription = "Glass 750ml \"long neck\"", State = (int)ShipperUnitState.Ready, EmptyWeight = 10, CreatedOn = DateTime.Now });
            Settings.POSName = saved.POSName;

            PlatformServices.Invoke(() => SyncCoordinationServiceDataService.ProcessCoordinationServices());
            Assert.NotNull(TestData.Db.GetReadyShipperUnitByAssetId("BT-LAN-THEIRS"));
            Assert.Equal("Glass 750ml \"long neck\"", TestData.Db.GetReadyShipperUnitByAssetId("BT-LAN-QUOTE")?.MaterialTypeDescription);
        }
        finally
        {
            (Settings.LocalCSEnabled, Settings.OnlineCSEnabled, Settings.CoordinationServicesEnabled, Settings.CoordinationServicesIPAddress,
             Settings.CoordinationServicesCode, Settings.POSName, Settings.LastShipperUnit, Settings.CoordinationServicesAvailable, Settings.SimulateOffline) = saved;
        }
    }

    /// <summary>
    /// The stand-in of stubs/CoordinationService on port 8525 (the app always adds that port) of a loopback
    /// address nobody else uses, so that several test runs can have their own at once.
    /// </summary>
    sealed class LocalCoordinationService : IDisposable
    {
        /// <summary>
        /// A single client serves every request, with a two second timeout so that a probe of a
        /// service not yet listening fails quickly and the start loop can try again.
        /// </summary>
        static readonly HttpClient Client = new() { Timeout = TimeSpan.FromSeconds(2) };
        readonly Process _server;
        public string Address { get; }

        public LocalCoordinationService()
        {
            // Walks up from the test output folder to the folder holding BELVADOR.sln, then builds
            // the path of the service's built dll from there.
            var root = new DirectoryInfo(AppContext.BaseDirectory);
            while (!File.Exists(Path.Combine(root!.FullName, "BELVADOR.sln"))) root = root.Parent;
            var dll = Path.Combine(root.FullName, "stubs/CoordinationService/bin/Debug/net10.0/CoordinationService.dll");
            // Up to 50 random addresses of the form 127.0.1–254.2–254 are drawn lazily, and the
            // first one whose port 8525 can be bound is used. If none can be bound, First throws.
            Address = Enumerable.Range(0, 50).Select(_ => $"127.0.{Random.Shared.Next(1, 255)}.{Random.Shared.Next(2, 255)}").First(Free);
            // The service runs under dotnet, with the port and the chosen address as arguments.
            // Its standard output is redirected, so it does not reach the test run's console.
            _server = Process.Start(new ProcessStartInfo("dotnet", $"\"{dll}\" 8525 {Address}") { UseShellExecute = false, RedirectStandardOutput = true });
            // Polls the test connection endpoint every 200 ms; after 30 seconds without a
            // successful answer, the constructor throws.
            var until = DateTime.Now.AddSeconds(30);
            while (!Up())
            {
                if (DateTime.Now > until) throw new TimeoutException("The coordination service stand-in did not start.");
                Thread.Sleep(200);
            }
        }

        static bool Free(string address)
        {
            // Binding a listener to the address and port succeeds only if nothing holds them. The
            // using disposes the probe at the end of the try, before the service binds the same
            // port.
            try { using var probe = new TcpListener(System.Net.IPAddress.Parse(address), 8525); probe.Start(); return true; }
            catch (SocketException) { return false; }
        }

        bool Up()
        {
            // Any exception, such as a refused connection or the two second timeout, counts as not
            // up; only a success status counts as up.
            try { return Client.GetAsync($"http://{Address}:8525/api/test_connection").Result.IsSuccessStatusCode; }
            catch { return false; }
        }

        /// <summary>
        /// Fetches, synchronously, the raw text of the service's shipper unit list for ID 0.
        /// </summary>
        public string ShipperUnits() => Client.GetStringAsync($"http://{Address}:8525/api/ZALROVIO.POS.CoordinationService/GetShipperUnitsbyId/0").Result;

        /// <summary>
        /// Kills the service together with its child processes; any error, such as the process
        /// having already exited, is swallowed so that disposal does not throw.
        /// </summary>
        public void Dispose() { try { _server.Kill(true); } catch { } }
    }
}
