using BELVADOR.App.UI.Services;
using BELVADOR.Enum;
using BELVADOR.Models;
using BELVADOR.Services;
using BELVADOR.Setting;
using BELVADOR.ViewModels;

namespace BELVADOR.Views;

/// <summary>
/// The counter screen: a row per material type (quantity, bay and bin), the member, charity and
/// postcode entries, the payment buttons, Confirm &amp; pay, reset, reprint and the status buttons.
/// One view serves the Counter, Bag drop and Collect panels; the mode is set through the view
/// model's SetMode.
/// </summary>
public partial class CounterView : ContentView
{
    private const int MaxRows = 12;
    private bool buildingRows;
    private CounterMode mode;

    public CounterViewModel ViewModel { get; }

    public CounterView() : this(CounterMode.Counter)
    {
    }

    public CounterView(CounterMode mode)
    {
        InitializeComponent();
        ViewModel = new CounterViewModel();
        BindingContext = ViewModel;

        // The view model asks for a redraw when its material rows are replaced, and the status
        // refreshes send "CounterView" when bins or printers have changed.
        ViewModel.RefreshRequested += (source, args) => Dispatcher.Dispatch(BuildMaterialRows);
        MessagingService.Instance.Subscribe<string, string>(this, "CounterView", (sender, arg) => Dispatcher.Dispatch(BuildMaterialRows));

        SetMode(mode);
        BuildMaterialRows();
    }

    /// <summary>
    /// Sets the counter mode (Counter, Bag drop or Collect) and shows its name in the scheme's
    /// vocabulary.
    /// </summary>
    public void SetMode(CounterMode mode)
    {
        this.mode = mode;
        ViewModel.SetMode(mode);
        var vocabulary = VocabularyServiceFactory.GetInstance().GetVocabularyForState(Settings.POSStateAbbrev);
        lblMode.Text = mode switch
        {
            CounterMode.BagDrop => vocabulary?.BagDrop,
            CounterMode.Collect => vocabulary?.Collect,
            _ => vocabulary?.Counter
        };
    }

    /// <summary>
    /// One row per material type: its name, the quantity (bound to Entry1txt…Entry12txt), the
    /// bay and bin it goes to, the button that picks the row's bay and the one that creates its bin.
    /// </summary>
    public void BuildMaterialRows()
    {
        buildingRows = true;
        try
        {
            stackMaterialRows.Children.Clear();
            List<UITransactionMaterial> materials = ViewModel.UITransactionMaterials ?? new List<UITransactionMaterial>();
            for (int i = 0; i < materials.Count && i < MaxRows; i++)
            {
                int row = i + 1;
                UITransactionMaterial material = materials[i];

                var quantity = new Entry { StyleId = "entryQty" + row, Placeholder = "0", Keyboard = Microsoft.Maui.Keyboard.Numeric, IsEnabled = material.Enabled, WidthRequest = 80 };
                quantity.SetBinding(Entry.TextProperty, new Binding("Entry" + row + "txt", BindingMode.TwoWay));
                quantity.TextChanged += (sender, e) => Quantity_TextChanged((Entry)sender, e, row);

                var bayButton = new Button { StyleId = "btnRowBay" + row, Text = "Bay", IsEnabled = material.Enabled };
                bayButton.SetBinding(Button.CommandProperty, new Binding("Row" + row + "BayCommand"));
                var createBinButton = new Button { StyleId = "btnRowCreateBin" + row, Text = "Create bin" };
                createBinButton.SetBinding(Button.CommandProperty, new Binding("Setup" + row + "PressedCommand"));

                stackMaterialRows.Add(new HorizontalStackLayout
                {
                    Spacing = 6,
                    Children =
                    {
                        new Label { StyleId = "lblMaterial" + row, Text = material.MaterialTypeDescription, WidthRequest = 160 },
                        quantity,
                        new Label { StyleId = "lblBay" + row, Text = material.Enabled ? $"Bay {material.SelectedBay} {material.SelectedAssetId}" : "No active bin" },
                        bayButton,
                        createBinButton
                    }
                });
            }
        }
        finally
        {
            buildingRows = false;
        }
    }

    /// <summary>
    /// A quantity typed in a row prices the row and updates the total; an empty entry counts as
    /// 0, anything that is not a whole number is taken back.
    /// </summary>
    private void Quantity_TextChanged(Entry entry, TextChangedEventArgs e, int row)
    {
        if (buildingRows || row > ViewModel.UITransactionMaterials.Count)
        {
            return;
        }

        string text = string.IsNullOrWhiteSpace(e.NewTextValue) ? "0" : e.NewTextValue.Trim();
        if (!int.TryParse(text, out int value) || value < 0)
        {
            entry.Text = e.OldTextValue;
            return;
        }

        ViewModel.CalculateAmount(value.ToString(), row);
    }

    private void entrySchemeId_Completed(object sender, EventArgs e)
    {
        // A scanned bag-drop or kiosk QR code carries the member ID inside it.
        ViewModel.CheckQRCode(ViewModel.SchemeEntrytxt ?? string.Empty);
        string schemeId = ViewModel.SchemeEntrytxt ?? string.Empty;

        // In Collect mode the member's service agreement sets the fee: an agreement number
        // (typed, or put there by the agreement choice) stands for its member, and a member with
        // one agreement in place collects under it.
        string agreementNumber = string.Empty;
        if (mode == CounterMode.Collect && schemeId.Trim() != string.Empty)
        {
            var agreement = !string.IsNullOrEmpty(Settings.AgreementStartingChar) && schemeId.StartsWith(Settings.AgreementStartingChar)
                ? App.App.Database.GetServiceAgreementByAgreementNumber(schemeId)
                : null;
            if (agreement != null)
            {
                schemeId = agreement.memberNumber;
                agreementNumber = agreement.agreementNumber;
                ViewModel.SchemeEntrytxt = schemeId;
            }
            else
            {
                string memberId = schemeId.StartsWith(Settings.MemberStartingChar) ? schemeId : Settings.MemberStartingChar + schemeId;
                var agreements = App.App.Database.GetServiceAgreementByMemberNumber(memberId);
                if (agreements.Count == 1) agreementNumber = agreements[0].agreementNumber;
            }
        }

        ViewModel.CheckSchemeId(schemeId, agreementNumber);
    }

    private void entryCharityId_Completed(object sender, EventArgs e)
    {
        ViewModel.CheckCharitySchemeId(ViewModel.SchemeEntrytxt2 ?? string.Empty);
    }

    private void entryPostcode_Completed(object sender, EventArgs e)
    {
        ViewModel.PrintButtonEnabled = ViewModel.CheckPostcode(ViewModel.Postcodetxt ?? string.Empty);
    }
}
