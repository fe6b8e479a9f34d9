/*
 * Drives the manifest screen end to end through a real ManifestView. Each test seeds the shared
 * database with the return point, one processor with its carrier and material type, and the bins
 * or manifests it needs. It then opens the view with that processor chosen in its picker popup,
 * and works its entries, check boxes and buttons, which it reaches by field name through
 * reflection. Results are checked in the database, in the view model, in files under the printer
 * folder, and in what the scheme server fixture reports as uploaded. The constructor snapshots
 * every setting in Changed and the return point row, and Dispose writes them back, so later tests
 * in the "app" collection see the earlier values.
 */
using System.Collections;
using System.Reflection;
using BELVADOR.Enum;
using BELVADOR.Models.Sqlite;
using BELVADOR.Models.UIModels;
using BELVADOR.Setting;
using BELVADOR.Stubs;
using BELVADOR.ViewModels;
using BELVADOR.Views;
using BELVADOR.Views.Popups;

namespace BELVADOR.Tests;

/// <summary>
/// Manifests (create and print, view / reprint / search, upload) through ManifestView
/// and its view model, as MainPage's Manifest frame shows them.
/// </summary>
[Collection("app")]
public class ManifestTests : IClassFixture<SchemeServerFixture>, IDisposable
{
    /// <summary>
    /// The return point id that Seed writes into Settings and the database, and whose row the
    /// constructor saves and Dispose restores.
    /// </summary>
    const string Crp = "CRP-1001";

    /// <summary>The settings these tests set, restored after each test.</summary>
    static readonly PropertyInfo[] Changed = new[]
    {
        nameof(Settings.ServerIP), nameof(Settings.ContainerReturnPoint), nameof(Settings.POSID), nameof(Settings.Secret),
        nameof(Settings.SelectedDocumentPrinter), nameof(Settings.LocalCSEnabled), nameof(Settings.TransferManifestDerivationMethod),
        nameof(Settings.ApplicationMainColor), nameof(Settings.ManifestCopies), nameof(Settings.SimulateOffline)
    }.Select(n => typeof(Settings).GetProperty(n)!).ToArray();

    readonly SchemeServerFixture server;
    readonly object[] saved;
    /// <summary>
    /// Null when the database held no row for Crp before the test; Dispose then leaves whatever row
    /// Seed wrote.
    /// </summary>
    readonly ContainerReturnPoint62 savedReturnPoint;

    public ManifestTests(SchemeServerFixture server)
    {
        this.server = server;
        _ = TestData.Window;
        // Waits until the app has a server address, so the snapshot on the next line holds the
        // app's own settings and not empty values.
        TestData.WaitFor(() => !string.IsNullOrEmpty(Settings.ServerIP));
        saved = Changed.Select(p => p.GetValue(null)).ToArray();
        savedReturnPoint = TestData.Db.GetContainerReturnPoint(Crp);
        // Set after the snapshot, so Dispose restores the address the app had before the fixture's
        // server replaced it.
        Settings.ServerIP = server.Url;
    }

    public void Dispose()
    {
        for (var i = 0; i < Changed.Length; i++) Changed[i].SetValue(null, saved[i]);
        // The row is deleted before it is saved again, because SaveList keeps an existing row's
        // supplier number and Seed's row would otherwise survive partly.
        if (savedReturnPoint != null)
        {
            TestData.Db.DeleteContainerReturnPoint(Crp);
            TestData.Db.SaveList(new List<ContainerReturnPoint62> { savedReturnPoint });
        }
    }

    [Fact]
    public void CreateAndPrintShipsTheTickedClosedBins()
    {
        var db = Seed("MRF-CP", "Create Print Recovery", "P-CP", "MT-CP", "Create Print Glass");
        var bins = new[] { Bin("CP-BIN-1", "Create Print Glass", 12.5m), Bin("CP-BIN-2", "Create Print Glass", 7m) };
        var view = Open("Create Print Recovery");

        var id = Ui(() =>
        {
            Named<Entry>(view, "txtPlateNumber").Text = "abc123";
            Named<Entry>(view, "txtCopies").Text = "2";
            Named<CheckBox>(view, "chkAll").IsChecked = true;
            // The id is read before the click because printing creates the manifest under this id,
            // which is then looked up in the database.
            var manifestId = Vm(view).NextManifestId;
            Click(Named<Button>(view, "btnPrint"));
            return manifestId;
        });

        var manifest = db.GetManifestByManifestId(id);
        // The plate was typed as "abc123" and must be stored upper-cased.
        Assert.Equal("ABC123", manifest.LicensePlate);
        // The expected ids CP-BIN-1 and CP-BIN-2 are already in order, so only the stored units'
        // ids need sorting.
        Assert.Equal(bins.Select(b => b.AssetId), db.GetManifestShipperUnits(manifest.Id).Select(u => u.AssetId).OrderBy(a => a));
        // Shipped bins must no longer be in the closed state.
        Assert.DoesNotContain(db.GetShipperUnits(ShipperUnitState.Closed), u => u.AssetId.StartsWith("CP-BIN"));
        // The popup, the two copies (as typed into txtCopies) and the upload are polled for rather
        // than asserted at once.
        TestData.WaitFor(() => Ui(() => TestData.Page) is BlazorPopupView);
        TestData.WaitFor(() => Printed(id) == 2);
        TestData.WaitFor(() => Uploads("manifests").Contains(id));
        // Closes the popup so the next test's picker popup is the page Open waits for.
        Close();
    }

    [Fact]
    public void PeriodsListTheManifestsAndATapShowsOneAgain()
    {
        var db = Seed("MRF-PE", "Period Recovery", "P-PE", "MT-PE", "Period Glass");
        var processor = db.GetProcessors().First(p => p.id == "MRF-PE");
        // PETODAY is at this moment, PEYESTERDAY at noon yesterday, PEWEEK at noon four days back,
        // and PEOLD at midnight thirty days back, so each period button adds exactly one manifest
        // to the previous one.
        var now = DateTime.Now;
        AddManifest("PETODAY", processor, now);
        AddManifest("PEYESTERDAY", processor, now.Date.AddDays(-1).AddHours(12));
        AddManifest("PEWEEK", processor, now.Date.AddDays(-4).AddHours(12));
        AddManifest("PEOLD", processor, now.Date.AddDays(-30));
        var view = Open("Period Recovery");

        Assert.Equal(new[] { "PETODAY" }, Listed(view, "Today"));
        Assert.Equal(new[] { "PEYESTERDAY" }, Listed(view, "Yesterday"));
        // Listed sorts ids alphabetically, so the order here is the alphabetical order and not the
        // age order.
        Assert.Equal(new[] { "PETODAY", "PEWEEK", "PEYESTERDAY" }, Listed(view, "Last 7 days"));
        Assert.Equal(new[] { "PEOLD", "PETODAY", "PEWEEK", "PEYESTERDAY" }, Listed(view, "All"));

        Ui(() =>
        {
            var list = Named<CollectionView>(view, "RecentManifest");
            // The row is picked by the manifest it shows, not by its position in the list.
            TapRow(list, Items(list).Cast<ManifestDetailView>().First(m => m.ManifestId == "PEWEEK"));
        });
        TestData.WaitFor(() => Ui(() => TestData.Page) is BlazorPopupView);
        // The popup's HTML must hold the tapped manifest's id.
        Assert.Contains("PEWEEK", BELVADOR.App.App.myBlazorInjector.HTMLString);
        Close();
    }

    [Fact]
    public void SearchByAssetIdFindsItsManifest()
    {
        var db = Seed("MRF-SE", "Search Recovery", "P-SE", "MT-SE", "Search Glass");
        var processor = db.GetProcessors().First(p => p.id == "MRF-SE");
        var id = AddManifest("SEFOUND", processor, DateTime.Now);
        AddManifest("SEOTHER", processor, DateTime.Now);
        var bin = Bin("SE-ASSET-77", "Search Glass", 3m);
        // The bin is tied to SEFOUND through the row id that AddManifest returned; SEOTHER has no
        // bin and must not be found.
        db.AddManifestShipperUnit(new ManifestShipperUnit { ManifestId = id, ShipperUnitId = bin.Id, LastUpdatedOn = DateTime.Now });
        var view = Open("Search Recovery");

        var found = Ui(() =>
        {
            // Lower-case text must still find the bin stored as SE-ASSET-77.
            Named<Entry>(view, "txtAssetID2").Text = "se-asset-77";
            Click(Named<Button>(view, "btnSearch"));
            return Items(Named<CollectionView>(view, "RecentManifest")).Cast<ManifestDetailView>().Select(m => m.ManifestId).ToList();
        });
        Assert.Equal(new[] { "SEFOUND" }, found);
    }

    [Fact]
    public void APlateOverFiftyCharactersIsRefused()
    {
        var db = Seed("MRF-PL", "Plate Recovery", "P-PL", "MT-PL", "Plate Glass");
        Bin("PL-BIN-1", "Plate Glass", 5m);
        var view = Open("Plate Recovery");

        var (id, message) = Ui(() =>
        {
            // Fifty-one characters, one over the limit the message names.
            Named<Entry>(view, "txtPlateNumber").Text = new string('A', 51);
            Named<CheckBox>(view, "chkAll").IsChecked = true;
            var manifestId = Vm(view).NextManifestId;
            Click(Named<Button>(view, "btnPrint"));
            return (manifestId, Vm(view).PlateErrorMessage);
        });
        Assert.Equal("Licence plate cannot be greater than 50 characters", message);
        Assert.Null(db.GetManifestByManifestId(id));
        // The refused print must leave the bin closed and unshipped.
        Assert.Contains(db.GetShipperUnits(ShipperUnitState.Closed), u => u.AssetId == "PL-BIN-1");
    }

    [Fact]
    public void NoBinTickedCreatesNothing()
    {
        var db = Seed("MRF-NT", "None Ticked Recovery", "P-NT", "MT-NT", "None Ticked Glass");
        Bin("NT-BIN-1", "None Ticked Glass", 5m);
        var view = Open("None Ticked Recovery");

        var (id, enabled) = Ui(() =>
        {
            Named<Entry>(view, "txtPlateNumber").Text = "XYZ1";
            var chkAll = Named<CheckBox>(view, "chkAll");
            // Ticking and then unticking chkAll leaves no bin selected; the click is raised even
            // though the button is expected to be disabled.
            chkAll.IsChecked = true;
            chkAll.IsChecked = false;
            var manifestId = Vm(view).NextManifestId;
            Click(Named<Button>(view, "btnPrint"));
            return (manifestId, Vm(view).PrintButtonIsEnabled);
        });
        Assert.False(enabled);
        Assert.Equal("Total selected: 0", Ui(() => Vm(view).SelectedTotal));
        Assert.Null(db.GetManifestByManifestId(id));
    }

    [Fact]
    public void AProcessorOfTheReturnPointsOwnSupplierMakesATransferManifest()
    {
        // The supplier number S-1001 matches the one Seed gives the return point, which makes this
        // processor a transfer target: the plate entry is hidden and the plate stored is "TRANS".
        var db = Seed("MRF-TR", "Transfer Depot", "S-1001", "MT-TR", "Transfer Glass");
        Bin("TR-BIN-1", "Transfer Glass", 4m);
        var view = Open("Transfer Depot");

        var (id, plateVisible) = Ui(() =>
        {
            var visible = Named<Entry>(view, "txtPlateNumber").IsVisible;
            Named<CheckBox>(view, "chkAll").IsChecked = true;
            var manifestId = Vm(view).NextManifestId;
            Click(Named<Button>(view, "btnPrint"));
            return (manifestId, visible);
        });
        Assert.False(plateVisible);
        var manifest = db.GetManifestByManifestId(id);
        Assert.Equal("TRANS", manifest.LicensePlate);
        Assert.True(manifest.IsTransfer);
        TestData.WaitFor(() => Ui(() => TestData.Page) is BlazorPopupView);
        Close();
    }

    [Fact]
    public void ABinIsListedWhenItsMaterialsNameIsPartOfAnotherMaterialsOfTheProcessor()
    {
        // The two material names overlap, "Sub Glass" being part of "Sub Glass - Mixed", and a bin
        // of each must still be listed.
        var db = Seed("MRF-SU", "Substring Recovery", "P-SU", "MT-SU1", "Sub Glass - Mixed");
        db.SaveList(new List<MaterialType> { new() { id = "MT-SU2", name = "Sub Glass" } });
        db.SaveProcessorMaterialType(new ProcessorMaterialType { ProcessorId = "MRF-SU", MaterialTypeName = "MT-SU2" });
        Bin("SU-BIN-1", "Sub Glass - Mixed", 5m);
        Bin("SU-BIN-2", "Sub Glass", 5m);
        var view = Open("Substring Recovery");

        // Only SU- ids are compared, because the shared database also holds other tests' bins.
        Assert.Equal(new[] { "SU-BIN-1", "SU-BIN-2" }, Ui(() => Vm(view).ManifestedShipperUnits.Select(u => u.AssetId).Where(a => a.StartsWith("SU-")).OrderBy(a => a).ToList()));
    }

    // ---- helpers ----

    /// <summary>The return point, one processor with its carrier and material type, and the device's sign-in.</summary>
    static BELVADOR.Database.POSDatabase Seed(string processorId, string processorName, string supplierNumber, string materialId, string materialName)
    {
        var db = TestData.Db;
        Settings.ContainerReturnPoint = Crp;
        Settings.POSID = "POS-1001-01";
        Settings.Secret = "eastvale-counter-secret";
        Settings.SelectedDocumentPrinter = "Manifest Printer";
        Settings.LocalCSEnabled = false;
        Settings.TransferManifestDerivationMethod = 0;
        Settings.SimulateOffline = false;
        // The colour is set only when empty, so an existing colour is kept.
        if (string.IsNullOrEmpty(Settings.ApplicationMainColor)) Settings.ApplicationMainColor = "#2ab67c";
        // SaveList keeps an existing row's supplier number, so a return point another class saved
        // without one is replaced whole.
        db.DeleteContainerReturnPoint(Crp);
        db.SaveList(new List<ContainerReturnPoint62> { new() { id = Crp, name = "Eastvale Return Point", addressLine1 = "1 Depot Road", suburb = "Eastvale", postCode = "6999", supplierNumber = "S-1001", status = "Active" } });
        // The carrier shares the processor's supplier number and gets an id built from the
        // processor id.
        db.SaveProcessor(new Processor { id = processorId, name = processorName, supplierNumber = supplierNumber, addressLine1 = "9 " + processorName, postCode = "6997" });
        db.SaveCarrier(new Carrier { id = "CAR-" + processorId, name = "Haulage for " + processorName, supplierNumber = supplierNumber });
        db.SaveList(new List<MaterialType> { new() { id = materialId, name = materialName } });
        // Links the processor to the material type by the material's id.
        db.SaveProcessorMaterialType(new ProcessorMaterialType { ProcessorId = processorId, MaterialTypeName = materialId });
        return db;
    }

    static ShipperUnit Bin(string assetId, string material, decimal weight)
    {
        // Each bin is created closed with ClosedOn set, and its MaterialTypeDescription is the
        // material name the test passes, the same name Seed gave the processor's material type.
        var bin = new ShipperUnit { AssetId = assetId, MaterialTypeDescription = material, MaterialTypeMaterialTypeId = "MT", Quantity = 10, Weight = weight, State = (int)ShipperUnitState.Closed, CreatedOn = DateTime.Now, ClosedOn = DateTime.Now };
        TestData.Db.AddShipperUnit(bin);
        return bin;
    }

    /// <summary>
    /// Returns the database row id, which the search test uses to link a bin to this manifest.
    /// </summary>
    static long AddManifest(string manifestId, Processor processor, DateTime createdOn) =>
        TestData.Db.AddManifest(new Manifest { ManifestId = manifestId, LicensePlate = "PLATE1", ProcessorId = processor.ProcessorId, CreatedOn = createdOn, LastUpdatedOn = createdOn });

    /// <summary>The Manifest view as MainPage's frame holds it, with the processor chosen in its picker popup.</summary>
    static ManifestView Open(string processorName)
    {
        _ = TestData.Window;
        // The view is built through Ui, as are all control accesses below.
        var view = Ui(() => new ManifestView());
        Ui(() => Click(Named<Button>(view, "pickerProcessors")));
        // The waits make the next step act on the popup and not on the previous page.
        TestData.WaitFor(() => Ui(() => TestData.Page) is SmallListSelectionPopupView);
        Ui(() =>
        {
            var list = Named<CollectionView>((SmallListSelectionPopupView)TestData.Page, "listView");
            TapRow(list, Items(list).Cast<SmallSelectionListItem>().First(i => i.Name == processorName));
        });
        TestData.WaitFor(() => Ui(() => TestData.Page) is not SmallListSelectionPopupView);
        // Confirms the tap reached the view model before the view is handed back.
        Assert.Equal(processorName, Ui(() => Vm(view).SelectedProcessorText));
        return view;
    }

    static List<string> Listed(ManifestView view, string button) => Ui(() =>
    {
        // The period button is found by its caption, e.g. "Today" or "Last 7 days", anywhere in
        // the view's tree; only ids starting with PE are kept, sorted.
        Click(Tree(view).OfType<Button>().First(b => b.Text == button));
        return Items(Named<CollectionView>(view, "RecentManifest")).Cast<ManifestDetailView>()
            .Select(m => m.ManifestId).Where(m => m.StartsWith("PE")).OrderBy(m => m).ToList();
    });

    /// <summary>Closes the manifest popup with its Close button.</summary>
    static void Close()
    {
        Ui(() => Click(Named<Button>((BlazorPopupView)TestData.Page, "btnClose")));
        TestData.WaitFor(() => Ui(() => TestData.Page) is not BlazorPopupView);
    }

    /// <summary>How many documents in the printer stand-in's folder hold the manifest id.</summary>
    static int Printed(string manifestId)
    {
        var folder = Path.Combine(PlatformServices.DataFolder, "printer");
        // Counts every file under the folder, at any depth, whose text contains the id; zero when
        // the folder has not been created yet.
        return Directory.Exists(folder)
            ? Directory.GetFiles(folder, "*", SearchOption.AllDirectories).Count(f => File.ReadAllText(f).Contains(manifestId))
            : 0;
    }

    static ManifestViewModel Vm(ManifestView view) => (ManifestViewModel)view.BindingContext;

    /// <summary>
    /// Lets test bodies pass UI work as lambdas to PlatformServices.Invoke and get the result back.
    /// </summary>
    static T Ui<T>(Func<T> work) => PlatformServices.Invoke(work);

    static void Ui(Action work) => PlatformServices.Invoke(work);

    static T Named<T>(object owner, string name) =>
        (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)!.GetValue(owner);

    /// <summary>
    /// Raises the button's click through IButtonController, without any rendering.
    /// </summary>
    static void Click(Button button) => ((IButtonController)button).SendClicked();

    static IEnumerable<Element> Tree(Element root) =>
        new[] { root }.Concat(((IVisualTreeElement)root).GetVisualChildren().OfType<Element>().SelectMany(Tree));

    /// <summary>
    /// An ItemsSource that is null or not enumerable gives an empty list.
    /// </summary>
    static List<object> Items(ItemsView list) => (list.ItemsSource as IEnumerable)?.Cast<object>().ToList() ?? new();

    /// <summary>Builds the row a list shows for the item, as the platform does, and taps it.</summary>
    static void TapRow(ItemsView list, object item)
    {
        // The row comes from the list's ItemTemplate, bound to the item.
        var row = (View)list.ItemTemplate.CreateContent();
        row.BindingContext = item;
        // First throws when the template's root view has no tap recognizer.
        var tap = row.GestureRecognizers.OfType<TapGestureRecognizer>().First();
        // SendTapped is called through reflection with the row as sender and null as the second
        // argument.
        typeof(TapGestureRecognizer).GetMethod("SendTapped", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)!
            .Invoke(tap, new object[] { row, null });
    }

    /// <summary>What the scheme server stand-in was sent, of one kind.</summary>
    string Uploads(string kind)
    {
        // A two-second timeout and the empty result on any failure keep a polling WaitFor asking
        // again instead of throwing.
        using var client = new HttpClient { Timeout = TimeSpan.FromSeconds(2) };
        try { return client.GetStringAsync(server.Url + "uploads?kind=" + kind).Result; }
        catch { return string.Empty; }
    }
}
