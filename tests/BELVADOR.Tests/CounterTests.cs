/*
 * Runs the counter screen end to end in its three modes and checks what Confirm & pay leaves
 * behind: the stored refund transaction, its detail rows and extension, the bin quantity, the
 * upload task, the daily count and the printed receipt file. Each test opens a CounterView on the
 * UI thread, types quantities into the material rows, enters a member ID and presses the payment
 * and print commands. It then polls the database or the printer folder, since that work finishes
 * after the commands return. Refusals are read from the confirmation popup, and the tests then
 * check that no transaction was added. Shared seed data is written once, and each test runs with
 * SimulateOffline set and restored on Dispose.
 */
using BELVADOR.Enum;
using BELVADOR.Models.Sqlite;
using BELVADOR.Services;
using BELVADOR.Setting;
using BELVADOR.Stubs;
using BELVADOR.ViewModels;
using BELVADOR.Views;
using BELVADOR.Views.Popups;
using Microsoft.Maui;
using Microsoft.Maui.Controls;

namespace BELVADOR.Tests;

/// <summary>
/// The counter's jobs through the CounterView and its CounterViewModel as the screen joins them:
/// quantities typed in the material rows, the member ID entry, the payment buttons and
/// Confirm &amp; pay; then the rules they rest on.
/// </summary>
[Collection("app")]
public class CounterTests : IDisposable
{
    /// <summary>
    /// Receipts are read from a folder named after this printer, so it has to be the printer
    /// selected in Seed.
    /// </summary>
    private const string Printer = "Counter Receipt Printer";
    private const string Pet = "CT PET";
    private const string Can = "CT Aluminium";
    private const string Member = "C12345678";
    private const string CollectMember = "C87654321";
    /// <summary>
    /// Static, so the seed runs once no matter how many test instances are created.
    /// </summary>
    private static bool seeded;
    private readonly bool savedOffline;

    /// <summary>
    /// xUnit creates an instance for each test, so the offline flag is saved and set before every
    /// test and restored in Dispose. TestData.Window is read before the seed runs on the UI thread.
    /// </summary>
    public CounterTests()
    {
        _ = TestData.Window;
        savedOffline = Settings.SimulateOffline;
        Settings.SimulateOffline = true;
        PlatformServices.Invoke(Seed);
    }

    public void Dispose() => Settings.SimulateOffline = savedOffline;

    /// <summary>
    /// The scheme settings, a return point, two material types each with an active bin, the
    /// members, a per-container collect agreement and the receipt printer.
    /// </summary>
    private static void Seed()
    {
        // The flag is set before seeding, so a seed that fails part way is not retried by later
        // tests.
        if (seeded) return;
        seeded = true;
        TestData.SeedReturnPoint();
        Settings.SelectedReceiptPrinter = Printer;
        var db = TestData.Db;
        // Both materials get an active bin in bay 1; the first counter test expects CT-BIN-PET's
        // quantity to rise by the PET count.
        db.SaveList(new List<MaterialType> { new() { id = "CT-PET", name = Pet, refundEligible = true, SortOrder = 1 }, new() { id = "CT-ALU", name = Can, refundEligible = true, SortOrder = 2 } });
        db.AddShipperUnit(new ShipperUnit { AssetId = "CT-BIN-PET", MaterialTypeDescription = Pet, MaterialTypeMaterialTypeId = "CT-PET", BayDescription = "1", State = (int)ShipperUnitState.Active, CreatedOn = DateTime.Now });
        db.AddShipperUnit(new ShipperUnit { AssetId = "CT-BIN-ALU", MaterialTypeDescription = Can, MaterialTypeMaterialTypeId = "CT-ALU", BayDescription = "1", State = (int)ShipperUnitState.Active, CreatedOn = DateTime.Now });
        db.AddCustomer(new CustomerV513 { memberId = Member, memberSiteId = 1, name = "Dana Member", abn = "22 222 222 222", gstRegistered = "true", gstConcession = "false", paymentMethod = "BANK", groupType = "IND_CONSUMER", postcode = "6000", maskedMobileNumber = "678" });
        db.AddCustomer(new CustomerV513 { memberId = CollectMember, memberSiteId = 2, name = "Collect Co", abn = "33 333 333 333", gstRegistered = "false", gstConcession = "false", paymentMethod = "EFT", groupType = "BUSINESS", postcode = "6000", maskedMobileNumber = "321" });
        // The agreement belongs to the collect member, charges 0.02 per container and runs from
        // ten days before today to ten days after, so it is current whenever the tests run.
        db.SaveList(new List<ServiceAgreement> { new() { agreementId = "AG-1", agreementNumber = "A00000001", memberNumber = CollectMember, participantName = "Courier", participantType = "STANDARD", feeType = "PER_CONTAINER", feeRate = 0.02, effectiveDateStart = DateTime.Now.Date.AddDays(-10), effectiveDateEnd = DateTime.Now.Date.AddDays(10), status = "Active" } });
    }

    private static CounterView Open(CounterMode mode) => PlatformServices.Invoke(() => new CounterView(mode));

    private static void TypeQuantity(CounterView view, string material, int quantity) => PlatformServices.Invoke(() =>
    {
        // Rows are numbered from 1 in the order of UITransactionMaterials, matching the entryQty
        // StyleIds. A missing material gives index -1, so row 0, and First then throws.
        int row = view.ViewModel.UITransactionMaterials.FindIndex(m => m.MaterialTypeDescription == material) + 1;
        var entry = view.GetVisualTreeDescendants().OfType<Entry>().First(e => e.StyleId == "entryQty" + row);
        entry.Text = quantity.ToString();
    });

    private static void EnterSchemeId(CounterView view, string schemeId) => PlatformServices.Invoke(() =>
    {
        var entry = view.GetVisualTreeDescendants().OfType<Entry>().First(e => e.StyleId == "entrySchemeId");
        entry.Text = schemeId;
        // SendCompleted raises the entry's Completed event, as pressing Return does, so the view
        // handles the ID as it would after typing.
        entry.SendCompleted();
    });

    private static void Run(System.Windows.Input.ICommand command) => PlatformServices.Invoke(() => command.Execute(null));

    /// <summary>The transaction Confirm &amp; pay stored, once it is in the database.</summary>
    private static RefundTransaction WaitForTransaction(HashSet<string> before)
    {
        RefundTransaction created = null;
        // Polls for any transaction missing from the snapshot taken before the action and returns
        // the first one found, so each action is expected to add at most one.
        TestData.WaitFor(() => (created = TestData.Db.GetAllRefundTransaction().FirstOrDefault(t => !before.Contains(t.TransactionId))) != null);
        return created;
    }

    private static HashSet<string> Transactions() => TestData.Db.GetAllRefundTransaction().Select(t => t.TransactionId).ToHashSet();

    private static string Receipt(string transactionId)
    {
        string found = null;
        // Waits for the first receipt file, in file name order, that contains the transaction ID,
        // then returns its text.
        TestData.WaitFor(() => (found = Receipts(transactionId).FirstOrDefault()) != null);
        return File.ReadAllText(found);
    }

    private static List<string> Receipts(string transactionId)
    {
        var folder = Path.Combine(TestData.Folder, "printer", Printer);
        // The ID is matched upper-cased. Before the folder exists, the list is empty, so the waits
        // keep polling.
        return Directory.Exists(folder)
            ? Directory.GetFiles(folder).Order().Where(f => File.ReadAllText(f).Contains(transactionId.ToUpper())).ToList()
            : new List<string>();
    }

    /// <summary>
    /// The message of the confirmation popup the counter showed, after which it is closed with
    /// whatever opened over it (the app's PIN timer may put its PIN entry on top meanwhile).
    /// </summary>
    private static string PopupMessage()
    {
        ConfirmationPopupView popup = null;
        // Takes the newest confirmation popup on the modal stack. Closing repeats until that popup
        // is gone from the stack, because a Close may first remove a PIN entry opened above it.
        TestData.WaitFor(() => (popup = PlatformServices.Invoke(() => TestData.Window.Navigation.ModalStack.OfType<ConfirmationPopupView>().LastOrDefault())) != null);
        var text = PlatformServices.Invoke(() => ((ConfirmationPopupViewModel)popup.BindingContext).Heading);
        while (PlatformServices.Invoke(() => TestData.Window.Navigation.ModalStack.Contains(popup)))
            PlatformServices.InvokeAsync(() => ServiceLocator.PopupService.Close());
        return text;
    }

    private static RefundTransaction CounterTransaction(CounterView view)
    {
        // 10 PET and 5 cans at 0.10 each refund 1.00 plus 0.50, 1.50 in all. The refund is paid by
        // EFT to the member and confirmed with Print.
        var before = Transactions();
        TypeQuantity(view, Pet, 10);
        TypeQuantity(view, Can, 5);
        EnterSchemeId(view, Member);
        Run(view.ViewModel.EFTRefundPressedCommand);
        Run(view.ViewModel.PrintPressedCommand);
        return WaitForTransaction(before);
    }

    [Fact]
    public void CounterTransactionIsPaidRecordedPrintedAndUploaded()
    {
        // The daily quantity counts as today's only when TranscationDay is today's day of the
        // month; otherwise the baseline is 0.
        int quantityBefore = PlatformServices.Invoke(() => Settings.TranscationDay == DateTime.Now.Day ? Settings.DailyQuantity : 0);
        long binBefore = TestData.Db.GetActiveShipperUnitByAssetId("CT-BIN-PET").Quantity;
        var view = Open(CounterMode.Counter);

        var transaction = CounterTransaction(view);

        Assert.Equal(Member, transaction.SchemeId);
        Assert.Equal(1.50m, transaction.TotalPrice);
        Assert.Equal("EFT", transaction.PaymentMethod);
        var entries = TestData.Db.GetRefundTransactionDetail(transaction.TransactionId);
        // The detail quantities are sorted before the comparison, so the order in which the rows
        // come back does not matter.
        Assert.Equal(new long[] { 5, 10 }, entries.Select(e => e.Quantity).Order());
        Assert.Contains(entries, e => e.AssetId == "CT-BIN-PET" && e.RefundAmount == 1.00m);
        Assert.Equal("COUNTER", TestData.Db.GetRefundTransactionExtension(transaction.TransactionId).TransactionType);
        // Only the PET count goes to CT-BIN-PET, so its quantity rises by 10, while the day's
        // count rises by all 15 containers.
        Assert.Equal(binBefore + 10, TestData.Db.GetActiveShipperUnitByAssetId("CT-BIN-PET").Quantity);
        TestData.WaitFor(() => TestData.Db.GetUploadTask(transaction.TransactionId) != null);
        TestData.WaitFor(() => PlatformServices.Invoke(() => Settings.DailyQuantity) == quantityBefore + 15);

        var receipt = Receipt(transaction.TransactionId);
        Assert.Contains("COUNTER TRANSACTION RECEIPT", receipt);
        Assert.Contains(Pet, receipt);
        Assert.Matches(@"CT PET\s+10\s+0\.10\s+1\.00", receipt);
        Assert.Matches(@"TOTAL \(incl\. GST\)\s+1\.50", receipt);
        // The GST is the eleventh part of the GST-inclusive 1.50: 1.50 / 11 = 0.136, which prints
        // as 0.14.
        Assert.Matches(@"GST\s+0\.14", receipt);
        Assert.Contains("Payment type: Electronic", receipt);
    }

    [Fact]
    public void BagDropRecordsItsTransactionWithTheDefaultBagIssue()
    {
        var view = Open(CounterMode.BagDrop);
        // Bag drop hides the member grid and the EFT button, so print is pressed without choosing
        // a payment. The stored method is still expected to be EFT, with the default bag issue.
        Assert.False(view.ViewModel.MemberGridVisible);
        Assert.False(view.ViewModel.EFTRefundButtonIsVisable);

        var before = Transactions();
        TypeQuantity(view, Pet, 20);
        EnterSchemeId(view, Member);
        Run(view.ViewModel.PrintPressedCommand);
        var transaction = WaitForTransaction(before);

        Assert.Equal("No Bag Issue", transaction.BagIssue);
        Assert.Equal("EFT", transaction.PaymentMethod);
        Assert.Equal("BAG_DROP", TestData.Db.GetRefundTransactionExtension(transaction.TransactionId).TransactionType);
        Assert.Contains("BAG DROP TRANSACTION RECEIPT", Receipt(transaction.TransactionId));
    }

    [Fact]
    public void CollectChargesTheAgreementsServiceFee()
    {
        var view = Open(CounterMode.Collect);
        var before = Transactions();
        TypeQuantity(view, Pet, 10);
        TypeQuantity(view, Can, 5);
        EnterSchemeId(view, CollectMember);
        // The member's agreement is priced per container: 15 containers × 0.02 = 0.30. The
        // receipt's net total is then 1.50 − 0.30 = 1.20.
        Assert.Equal("0.30", view.ViewModel.ServiceFee);
        Assert.Equal("A00000001", view.ViewModel.AgreementID);

        Run(view.ViewModel.PrintPressedCommand);
        var transaction = WaitForTransaction(before);

        var extension = TestData.Db.GetRefundTransactionExtension(transaction.TransactionId);
        Assert.Equal("CLICK_AND_COLLECT", extension.TransactionType);
        Assert.Equal("A00000001", extension.AgreementId);
        // AgreementFee is a double, so it is compared to two decimal places.
        Assert.Equal(0.30, extension.AgreementFee, 2);
        var receipt = Receipt(transaction.TransactionId);
        Assert.Contains("Agreement ID  A00000001", receipt);
        Assert.Matches(@"Service Fee\s+0\.30", receipt);
        Assert.Matches(@"Net Total \(incl\. GST\)\s+1\.20", receipt);
    }

    [Fact]
    public void NoContainersIsRefused()
    {
        var view = Open(CounterMode.Counter);
        var before = Transactions();
        EnterSchemeId(view, Member);
        Run(view.ViewModel.EFTRefundPressedCommand);
        Run(view.ViewModel.PrintPressedCommand);

        // With no quantity typed, the failure heading is shown and no transaction is stored.
        Assert.Equal(RefundTransactionService.TransactionFailed, PopupMessage());
        Assert.Equal(before, Transactions());
    }

    [Fact]
    public void ShortMemberIdIsRefused()
    {
        var view = Open(CounterMode.Counter);
        var before = Transactions();
        TypeQuantity(view, Pet, 3);
        // The member IDs seeded here are a letter and eight digits; a five-character ID is
        // expected to be refused before anything is stored.
        EnterSchemeId(view, "C1234");
        Run(view.ViewModel.EFTRefundPressedCommand);
        Run(view.ViewModel.PrintPressedCommand);

        Assert.Equal("A valid Scheme ID must be entered", PopupMessage());
        Assert.Equal(before, Transactions());
    }

    [Fact]
    public void ReprintPrintsTheSameReceiptAgain()
    {
        var view = Open(CounterMode.Counter);
        var transaction = CounterTransaction(view);
        var first = Receipt(transaction.TransactionId);

        Run(view.ViewModel.ReprintPressedCommand);

        // Reprint writes a second file for the same transaction. In file name order it comes
        // second, and its text must equal the first.
        TestData.WaitFor(() => Receipts(transaction.TransactionId).Count == 2);
        Assert.Equal(first, File.ReadAllText(Receipts(transaction.TransactionId)[1]));
    }

    [Fact]
    public void GstIsTheTenthPartOfTheRefundAndOnlyShownToGstRegisteredCustomers()
    {
        var view = Open(CounterMode.Counter);
        var before = Transactions();
        TypeQuantity(view, Can, 11);
        // The collect member is not GST registered. 11 cans at 0.10 give 1.10, of which 1.10 / 11
        // = 0.10 is GST.
        EnterSchemeId(view, CollectMember);
        Run(view.ViewModel.EFTRefundPressedCommand);
        Run(view.ViewModel.PrintPressedCommand);
        var transaction = WaitForTransaction(before);

        // 1.10 refunded: 1.00 taxable and 0.10 GST, stored but not printed for a customer who is
        // not GST registered.
        Assert.Equal(0.10m, transaction.GstAmount);
        Assert.Equal(0.10m, TestData.Db.GetRefundTransactionDetail(transaction.TransactionId).Single().GstAmount);
        var receipt = Receipt(transaction.TransactionId);
        // No line may start with whitespace and GST followed by a digit, while the TOTAL (incl.
        // GST) line still shows 1.10.
        Assert.DoesNotMatch(@"\n\s+GST\s+\d", receipt);
        Assert.Matches(@"TOTAL \(incl\. GST\)\s+1\.10", receipt);
    }

    [Fact]
    public void PhotoIdIsAskedForFromTheContainerThreshold()
    {
        var view = Open(CounterMode.Counter);
        // 4999 PET containers stay below the photo ID threshold and 5000 reach it; at the
        // threshold IsVisibleStatDec is also expected to be set.
        TypeQuantity(view, Pet, 4999);
        Assert.False(PlatformServices.Invoke(() => view.ViewModel.ShowPhotoIdPanel()));

        TypeQuantity(view, Pet, 5000);
        Assert.True(PlatformServices.Invoke(() => view.ViewModel.ShowPhotoIdPanel()));
        Assert.True(view.ViewModel.IsVisibleStatDec);
    }

    [Fact]
    public void CollectFeeHigherThanTheRefundIsRefused()
    {
        // This agreement charges a flat 5.00 in total, while 15 PET containers refund only 1.50,
        // so print must be refused and nothing stored. The agreement number itself is typed as the
        // scheme ID.
        PlatformServices.Invoke(() => TestData.Db.SaveList(new List<ServiceAgreement> { new() { agreementId = "AG-2", agreementNumber = "A00000002", memberNumber = "C55555555", participantName = "Courier", participantType = "STANDARD", feeType = "TOTAL", feeRate = 5.00, effectiveDateStart = DateTime.Now.Date.AddDays(-1), effectiveDateEnd = DateTime.Now.Date.AddDays(1), status = "Active" } }));
        PlatformServices.Invoke(() => TestData.Db.AddCustomer(new CustomerV513 { memberId = "C55555555", memberSiteId = 5, name = "Small Co", abn = "", gstRegistered = "false", gstConcession = "false", paymentMethod = "EFT", groupType = "BUSINESS" }));
        var view = Open(CounterMode.Collect);
        var before = Transactions();
        TypeQuantity(view, Pet, 15);
        EnterSchemeId(view, "A00000002");
        Run(view.ViewModel.PrintPressedCommand);

        Assert.Equal("The service fee cannot be higher than refund total!", PopupMessage());
        Assert.Equal(before, Transactions());
    }

    [Fact]
    public void CollectDonationWithoutAMemberIsRefusedAndPrintingCanStartAgain()
    {
        var view = Open(CounterMode.Collect);
        var before = Transactions();
        TypeQuantity(view, Pet, 3);
        // Donation is chosen and a member ID is put in the charity entry. The yes/no popup raised
        // on print is answered Yes, after which the ID is refused. Print must then be enabled and
        // not marked in progress, so that it can be started again.
        Run(view.ViewModel.DonationPaymentPressedCommand);
        PlatformServices.Invoke(() => view.ViewModel.SchemeEntrytxt2 = Member);
        Run(view.ViewModel.PrintPressedCommand);
        YesNoPopupView noAgreement = null;
        TestData.WaitFor(() => (noAgreement = PlatformServices.Invoke(() => TestData.Window.Navigation.ModalStack.OfType<YesNoPopupView>().LastOrDefault())) != null);
        Run(((YesNoPopupViewModel)noAgreement.BindingContext).YesCommandPressed);

        Assert.Equal("A valid Scheme ID must be entered", PopupMessage());
        Assert.True(PlatformServices.Invoke(() => view.ViewModel.PrintButtonEnabled && !view.ViewModel.printingNow));
        Assert.Equal(before, Transactions());
    }

    [Fact]
    public void MemberSearchOfANicknameFillsItsMemberAndLeavesTheNicknamesAsStored()
    {
        PlatformServices.Invoke(() => TestData.Db.AddCustomer(new CustomerV513 { memberId = "C10725551", memberSiteId = 7, name = "Pat Lee", friendlyName = "patch", abn = "", gstRegistered = "false", gstConcession = "false", paymentMethod = "EFT", groupType = "IND_CONSUMER", maskedMobileNumber = "" }));
        var view = Open(CounterMode.Counter);
        // The customer is found by nickname. The entry is expected to change to the member ID,
        // while the stored friendlyName keeps the nickname.
        PlatformServices.Invoke(() => view.ViewModel.SchemeEntrytxt = "patch");
        Run(view.ViewModel.SearchmemberPressedCommand);

        TestData.WaitFor(() => PlatformServices.Invoke(() => view.ViewModel.SchemeEntrytxt) == "C10725551");
        Assert.Equal("patch", TestData.Db.GetCustomer("C10725551").friendlyName);
    }

    [Fact]
    public void CharitySearchListsTheCharityByNameAndNumberAndPickingItFillsTheCharity()
    {
        PlatformServices.Invoke(() => TestData.Db.AddCustomer(new CustomerV513 { memberId = "C66666666", memberSiteId = 6, name = "Kindred Hearts", abn = "", gstRegistered = "false", gstConcession = "false", paymentMethod = "EFT", groupType = "CHARITY", maskedMobileNumber = "" }));
        var view = Open(CounterMode.Counter);
        // The search runs once by a name fragment and once by member number; each search must list
        // only this charity and, once it is picked, fill in the charity's name and number.
        foreach (var search in new[] { "Kindred", "C66666666" })
        {
            PlatformServices.Invoke(() => view.ViewModel.SchemeEntrytxt2 = search);
            Run(view.ViewModel.SearchCharityPressedCommand);
            MemberSelectionPopupView popup = null;
            TestData.WaitFor(() => (popup = PlatformServices.Invoke(() => TestData.Window.Navigation.ModalStack.OfType<MemberSelectionPopupView>().LastOrDefault())) != null);
            var vm = (MemberSelectionPopupViewModel)popup.BindingContext;
            Assert.Equal("C66666666", Assert.Single(vm.Items).memberId);

            PlatformServices.Invoke(() => vm.SelectItem(vm.Items[0]));
            TestData.WaitFor(() => PlatformServices.Invoke(() => view.ViewModel.CharityName) == "Kindred Hearts");
            Assert.Equal("C66666666", view.ViewModel.SchemeEntrytxt2);
        }
    }

    [Fact]
    public void RowCreateBinCommandCreatesTheBinOfTheRowsMaterialAndTheRowShowsIt()
    {
        // A third material, with no bin seeded for it, is saved before the view opens so that the
        // view builds a row for it.
        PlatformServices.Invoke(() => TestData.Db.SaveList(new List<MaterialType> { new() { id = "CT-GLS", name = "CT Glass", refundEligible = true, SortOrder = 0 } }));
        var view = Open(CounterMode.Counter);
        Run(view.ViewModel.Bay1PressedCommand);
        int row = PlatformServices.Invoke(() => view.ViewModel.UITransactionMaterials.FindIndex(m => m.MaterialTypeDescription == "CT Glass") + 1);
        Run(PlatformServices.Invoke(() => view.GetVisualTreeDescendants().OfType<Button>().First(b => b.StyleId == "btnRowCreateBin" + row).Command));
        CreateBinPopupView popup = null;
        TestData.WaitFor(() => (popup = PlatformServices.Invoke(() => TestData.Window.Navigation.ModalStack.OfType<CreateBinPopupView>().LastOrDefault())) != null);
        var vm = (CreateBinPopupViewModel)popup.BindingContext;
        // The popup opens with the row's material already chosen, so only the asset ID and weight
        // are filled in.
        Assert.Equal("CT Glass", vm.SelectedMaterialTypeText);

        PlatformServices.Invoke(() => { vm.AssetId = "CT-BIN-GLS"; vm.Kilograms = "40"; vm.CreatePressedCommand.Execute(null); });
        // The new bin is expected to be active in CT Glass even though ActivateBin is not set. The
        // row's lblBay label is then polled until its text ends with the new asset ID.
        TestData.WaitFor(() => TestData.Db.GetActiveShipperUnitByAssetId("CT-BIN-GLS")?.MaterialTypeDescription == "CT Glass");
        TestData.WaitFor(() => PlatformServices.Invoke(() => view.GetVisualTreeDescendants().OfType<Label>().Any(l => l.StyleId == "lblBay" + row && l.Text.EndsWith("CT-BIN-GLS"))));
    }
}
