/*
 * Builds a popup form for maintaining a bin entirely in code: captions, a material type button,
 * asset ID and weight entries, a recreate-bin checkbox, twenty bay buttons, an error label, and
 * cancel and update buttons. Every text, visibility, enablement and command is bound by path to a
 * MaintainBinPopupViewModel, which InitializeComponent creates and sets as BindingContext. The
 * view itself therefore keeps no form state. When the page gets a parent, its margin is recomputed
 * from the display width.
 */
using BELVADOR.ViewModels;
using Microsoft.Maui.Controls.Shapes;
using MauiPopup.Views;

namespace BELVADOR.Views.Popups;

public partial class MaintainBinPopupView :BasePopupPage
{
    /// <summary>
    /// Each of these is added to half of a third of the display width in OnParentChanged;
    /// _rightPadding is also used as the top and bottom margin.
    /// </summary>
    private int _leftPadding = 100;
    private int _rightPadding = 100;

    private Grid editGrid;
    private Label ModeDescription;
    private Label MaterialTypeView;
    private Label AssetIdView;
    private Label WeightLabelText;
    private Label BayEnabledView;
    private Button pickerMaterialType;
    private Entry entryAssetId;
    private Entry entryKilograms;
    private CheckBox chkRecreateBinEnabled;
    private Button b1;
    private Button b2;
    private Button b3;
    private Button b4;
    private Button b5;
    private Button b6;
    private Button b7;
    private Button b8;
    private Button b9;
    private Button b10;
    private Button b11;
    private Button b12;
    private Button b13;
    private Button b14;
    private Button b15;
    private Button b16;
    private Button b17;
    private Button b18;
    private Button b19;
    private Button b20;
    private Label ErrorMessage;
    private Button CancelBtn;
    private Button ButtonText;

    public MaintainBinPopupView()
	{
        InitializeComponent();
    }

    private void InitializeComponent()
    {
        var viewModel = new MaintainBinPopupViewModel();

        Title = "PopupPage";
        IsCloseOnBackgroundClick = false;
        HorizontalOptions = LayoutOptions.Fill;
        VerticalOptions = LayoutOptions.Fill;
        Margin = new Thickness(100);
        BindingContext = viewModel;

        var root = new StackLayout
        {
            Padding = new Thickness(5),
            Spacing = 5,
            BackgroundColor = Colors.AliceBlue,
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Fill
        };

        editGrid = new Grid
        {
            VerticalOptions = LayoutOptions.FillAndExpand,
            HorizontalOptions = LayoutOptions.FillAndExpand
        };
        for (int row = 0; row < 12; row++)
            editGrid.RowDefinitions.Add(new RowDefinition(new GridLength(10, GridUnitType.Star)));
        editGrid.ColumnDefinitions.Add(new ColumnDefinition(new GridLength(8, GridUnitType.Star)));
        editGrid.ColumnDefinitions.Add(new ColumnDefinition(new GridLength(30, GridUnitType.Star)));
        editGrid.ColumnDefinitions.Add(new ColumnDefinition(new GridLength(30, GridUnitType.Star)));
        editGrid.ColumnDefinitions.Add(new ColumnDefinition(new GridLength(8, GridUnitType.Star)));

        ModeDescription = new Label
        {
            LineBreakMode = LineBreakMode.NoWrap,
            AutomationId = "ModeDescription",
            VerticalOptions = LayoutOptions.Center,
            FontSize = 21,
            HorizontalOptions = LayoutOptions.Center
        };
        ModeDescription.SetBinding(Label.TextProperty, new Binding("ModeDescription"));
        Grid.SetColumnSpan(ModeDescription, 4);
        editGrid.Add(ModeDescription);

        MaterialTypeView = CreateCaption("MaterialTypeView", "Material type", 2);
        MaterialTypeView.SetBinding(VisualElement.IsVisibleProperty, new Binding("MaterialTypeVisible"));
        editGrid.Add(MaterialTypeView);

        AssetIdView = CreateCaption("AssetIdView", "Asset ID", 3);
        editGrid.Add(AssetIdView);

        WeightLabelText = CreateCaption("WeightLabelText", null, 4);
        WeightLabelText.SetBinding(Label.TextProperty, new Binding("WeightLabelText"));
        editGrid.Add(WeightLabelText);

        BayEnabledView = CreateCaption("BayEnabledView", "Bay", 5);
        BayEnabledView.SetBinding(VisualElement.IsVisibleProperty, new Binding("BayEnabled"));
        editGrid.Add(BayEnabledView);

        var materialTypeGrid = CreateInputGrid(2);
        pickerMaterialType = new Button
        {
            HorizontalOptions = LayoutOptions.FillAndExpand,
            FontSize = 21,
            BorderWidth = 1,
            VerticalOptions = LayoutOptions.FillAndExpand
        };
        Grid.SetColumn(pickerMaterialType, 0);
        pickerMaterialType.SetBinding(VisualElement.IsEnabledProperty, new Binding("MaterialTypeEnabled"));
        pickerMaterialType.SetBinding(VisualElement.IsVisibleProperty, new Binding("MaterialTypeVisible"));
        pickerMaterialType.SetBinding(Button.TextProperty, new Binding("SelectedMaterialTypeText"));
        pickerMaterialType.SetBinding(Button.CommandProperty, new Binding("MaterialTypeCommand"));
        materialTypeGrid.Add(pickerMaterialType);
        editGrid.Add(materialTypeGrid);

        var assetIdGrid = CreateInputGrid(3);
        entryAssetId = new Entry
        {
            AutomationId = "entryAssetId",
            Keyboard = Keyboard.Text,
            Placeholder = "Asset ID",
            VerticalOptions = LayoutOptions.FillAndExpand,
            FontSize = 21,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            HorizontalTextAlignment = TextAlignment.Start
        };
        entryAssetId.SetBinding(VisualElement.IsEnabledProperty, new Binding("AssetIdEnabled"));
        entryAssetId.SetBinding(Entry.TextProperty, new Binding("AssetId"));
        entryAssetId.Completed += AssetEntry_Completed;
        assetIdGrid.Add(entryAssetId);
        editGrid.Add(assetIdGrid);

        var weightGrid = CreateInputGrid(4);
        entryKilograms = new Entry
        {
            Placeholder = "Weight",
            AutomationId = "entryKilograms",
            FontSize = 21,
            VerticalOptions = LayoutOptions.FillAndExpand,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            HorizontalTextAlignment = TextAlignment.Start
        };
        entryKilograms.SetBinding(InputView.IsReadOnlyProperty, new Binding("AssetIDRead"));
        entryKilograms.SetBinding(VisualElement.IsEnabledProperty, new Binding("KilogramsEnabled"));
        entryKilograms.SetBinding(Entry.TextProperty, new Binding("Kilograms"));
        entryKilograms.SetBinding(Entry.ReturnCommandProperty, new Binding("WeightreturnCommand"));
        weightGrid.Add(entryKilograms);
        editGrid.Add(weightGrid);

        var recreateBinLabel = CreateCaption(null, "Recreate Bin", 5);
        editGrid.Add(recreateBinLabel);

        var recreateBinGrid = CreateInputGrid(5);
        recreateBinGrid.SetBinding(VisualElement.IsVisibleProperty, new Binding("ShowRecreateBin"));
        chkRecreateBinEnabled = new CheckBox();
        chkRecreateBinEnabled.SetBinding(CheckBox.IsCheckedProperty, new Binding("RecreateBin", BindingMode.TwoWay));
        recreateBinGrid.Add(chkRecreateBinEnabled);
        editGrid.Add(recreateBinGrid);

        var firstBayRow = CreateBayRow(6);
        b1 = CreateBayButton(1);
        b2 = CreateBayButton(2);
        b3 = CreateBayButton(3);
        b4 = CreateBayButton(4);
        b5 = CreateBayButton(5);
        b6 = CreateBayButton(6);
        b7 = CreateBayButton(7);
        b8 = CreateBayButton(8);
        b9 = CreateBayButton(9);
        b10 = CreateBayButton(10);
        foreach (var button in new[] { b1, b2, b3, b4, b5, b6, b7, b8, b9, b10 })
            firstBayRow.Add(button);
        editGrid.Add(firstBayRow);

        var secondBayRow = CreateBayRow(7);
        b11 = CreateBayButton(11);
        b12 = CreateBayButton(12);
        b13 = CreateBayButton(13);
        b14 = CreateBayButton(14);
        b15 = CreateBayButton(15);
        b16 = CreateBayButton(16);
        b17 = CreateBayButton(17);
        b18 = CreateBayButton(18);
        b19 = CreateBayButton(19);
        b20 = CreateBayButton(20);
        foreach (var button in new[] { b11, b12, b13, b14, b15, b16, b17, b18, b19, b20 })
            secondBayRow.Add(button);
        editGrid.Add(secondBayRow);

        ErrorMessage = new Label
        {
            LineBreakMode = LineBreakMode.NoWrap,
            AutomationId = "ErrorMessage",
            FontSize = 21,
            VerticalOptions = LayoutOptions.Center,
            HorizontalOptions = LayoutOptions.Center
        };
        ErrorMessage.SetBinding(Label.TextProperty, new Binding("ErrorMessage"));
        ErrorMessage.SetDynamicResource(Label.TextColorProperty, "ErrorColor");
        Grid.SetRow(ErrorMessage, 8);
        Grid.SetColumnSpan(ErrorMessage, 4);
        editGrid.Add(ErrorMessage);

        CancelBtn = new Button
        {
            AutomationId = "CancelBtn",
            Text = "Cancel",
            FontSize = 21,
            BorderWidth = 1,
            VerticalOptions = LayoutOptions.FillAndExpand,
            HorizontalOptions = LayoutOptions.FillAndExpand
        };
        CancelBtn.SetBinding(Button.CommandProperty, new Binding("CancelPressedCommand"));
        Grid.SetRow(CancelBtn, 9);
        Grid.SetColumn(CancelBtn, 1);
        editGrid.Add(CancelBtn);

        ButtonText = new Button
        {
            BorderWidth = 1,
            FontSize = 21,
            AutomationId = "ButtonText",
            VerticalOptions = LayoutOptions.FillAndExpand,
            HorizontalOptions = LayoutOptions.FillAndExpand
        };
        ButtonText.SetBinding(Button.TextProperty, new Binding("ButtonText"));
        ButtonText.SetBinding(Button.CommandProperty, new Binding("UpdatePressedCommand"));
        Grid.SetRow(ButtonText, 9);
        Grid.SetColumn(ButtonText, 2);
        editGrid.Add(ButtonText);

        root.Add(editGrid);
        Content = root;
    }

    /// <summary>
    /// A null argument leaves that property unset, so a binding can supply the text instead.
    /// </summary>
    static Label CreateCaption(string? automationId, string? text, int row)
    {
        var label = new Label
        {
            LineBreakMode = LineBreakMode.NoWrap,
            FontSize = 21,
            VerticalOptions = LayoutOptions.Center,
            HorizontalOptions = LayoutOptions.End
        };
        if (automationId != null)
            label.AutomationId = automationId;
        if (text != null)
            label.Text = text;
        Grid.SetRow(label, row);
        Grid.SetColumn(label, 1);
        return label;
    }

    /// <summary>
    /// Covers outer columns 2 and 3 with a 70/30 split; controls added without a column go into the
    /// wider 70 part.
    /// </summary>
    static Grid CreateInputGrid(int row)
    {
        var grid = new Grid();
        grid.ColumnDefinitions.Add(new ColumnDefinition(new GridLength(70, GridUnitType.Star)));
        grid.ColumnDefinitions.Add(new ColumnDefinition(new GridLength(30, GridUnitType.Star)));
        Grid.SetRow(grid, row);
        Grid.SetColumn(grid, 2);
        Grid.SetColumnSpan(grid, 2);
        return grid;
    }

    static StackLayout CreateBayRow(int row)
    {
        var stack = new StackLayout
        {
            HorizontalOptions = LayoutOptions.Start,
            Orientation = StackOrientation.Horizontal
        };
        // A disabled bay row is hidden as well as disabled.
        stack.SetBinding(VisualElement.IsVisibleProperty, new Binding("BayEnabled"));
        stack.SetBinding(VisualElement.IsEnabledProperty, new Binding("BayEnabled"));
        Grid.SetRow(stack, row);
        Grid.SetColumn(stack, 2);
        Grid.SetColumnSpan(stack, 2);
        return stack;
    }

    /// <summary>
    /// The bay number sets the AutomationId, the caption and the binding paths
    /// Bay{n}BackgroundColor, Bay{n}PressedCommand and IsVisableBay{n}, so view model property
    /// names must follow that pattern.
    /// </summary>
    static Button CreateBayButton(int bay)
    {
        var button = new Button
        {
            AutomationId = $"b{bay}",
            Text = bay.ToString(),
            FontSize = 21,
            WidthRequest = 45,
            BorderWidth = 1
        };
        button.SetBinding(VisualElement.BackgroundColorProperty, new Binding($"Bay{bay}BackgroundColor"));
        button.SetBinding(Button.CommandProperty, new Binding($"Bay{bay}PressedCommand"));
        button.SetBinding(VisualElement.IsVisibleProperty, new Binding($"IsVisableBay{bay}"));
        return button;
    }

    void AssetEntry_Completed(object? sender, EventArgs e)
    {
        // Dispatching defers moving the cursor to the end of the text until after completion is
        // handled; null text gives position 0.
        if (sender is Entry entry)
            entry.Dispatcher.Dispatch(() =>
                entry.CursorPosition = entry.Text?.Length ?? 0);
    }

    protected override void OnParentChanged()
    {
        int padding = 25;

        // For a 1920-pixel-wide display, screenWidth is 640, so each side margin is 320 + 100 − 25
        // = 395.
        var screenWidth = DeviceDisplay.MainDisplayInfo.Width / 3;

        int leftPadding = (((int)screenWidth / 2) + _leftPadding) - padding;
        int rightPadding = (((int)screenWidth / 2) + _rightPadding) - padding;

        // Replaces the fixed margin of 100 set in InitializeComponent.
        this.Margin = new Thickness(leftPadding, _rightPadding, rightPadding, _rightPadding);

        base.OnParentChanged();
    }

}
