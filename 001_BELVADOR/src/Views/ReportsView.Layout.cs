/*
 * Builds the reports screen in code. A white grid has five equal columns and two rows, with a day
 * list on the left and two frames sharing columns 1–4 (material-type summary and transaction
 * history), each shown or hidden by a view-model flag. Five command buttons sit beneath them.
 * Every binding resolves against the ReportsViewModel set as BindingContext.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace BELVADOR.Views
{
    public partial class ReportsView : ContentView
    {
        private void InitializeComponent()
        {
            BindingContext = new BELVADOR.ViewModels.ReportsViewModel();

            gridReports = new Grid { BackgroundColor = Colors.White };
            CompressedLayout.SetIsHeadless(gridReports, true);
            gridReports.RowDefinitions.Add(new RowDefinition(Star(60)));
            gridReports.RowDefinitions.Add(new RowDefinition(Star(5)));
            for (int i = 0; i < 5; i++)
            {
                gridReports.ColumnDefinitions.Add(new ColumnDefinition(Star(20)));
            }

            // Day list on the left
            frameDaySummary = new Frame
            {
                Margin = new Thickness(1),
                Padding = new Thickness(1),
                HasShadow = true
            };
            Grid.SetRowSpan(frameDaySummary, 3);
            frameDaySummary.SetBinding(VisualElement.IsVisibleProperty, new Binding("frameleftreportvisible"));

            var dayGrid = new Grid();
            CompressedLayout.SetIsHeadless(dayGrid, true);
            dayGrid.RowDefinitions.Add(new RowDefinition(Star(10)));
            dayGrid.RowDefinitions.Add(new RowDefinition(Star(80)));
            dayGrid.RowDefinitions.Add(new RowDefinition(Star(10)));

            var dayTitle = new Label
            {
                Text = "Date",
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                LineBreakMode = LineBreakMode.NoWrap,
                FontSize = 28
            };
            Grid.SetRow(dayTitle, 0);
            dayGrid.Children.Add(dayTitle);

            dayListView = new CollectionView { SelectionMode = SelectionMode.Single };
            Grid.SetRow(dayListView, 1);
            dayListView.SelectionChanged += dayListView_ItemSelected;
            dayListView.SetBinding(ItemsView.ItemsSourceProperty, new Binding("DayList"));
            var dayTemplate = new DataTemplate();
            var dayLoader = new DayRowTemplate
            {
                parentValues = new object[] { dayTemplate, dayListView, dayGrid, frameDaySummary, gridReports, this },
                root = this
            };
            dayTemplate.LoadTemplate = dayLoader.LoadDataTemplate;
            dayListView.ItemTemplate = dayTemplate;
            dayGrid.Children.Add(dayListView);

            frameDaySummary.Content = dayGrid;
            gridReports.Children.Add(frameDaySummary);

            // Material type summary
            frameMaterialTypeSummary = new Frame
            {
                Margin = new Thickness(1),
                Padding = new Thickness(1),
                HasShadow = true
            };
            frameMaterialTypeSummary.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsVisibleMaterialTypeSummary"));
            Grid.SetColumn(frameMaterialTypeSummary, 1);
            Grid.SetColumnSpan(frameMaterialTypeSummary, 4);
            Grid.SetRowSpan(frameMaterialTypeSummary, 1);

            gridMaterialTypeSummary = new Grid();
            CompressedLayout.SetIsHeadless(gridMaterialTypeSummary, true);
            gridMaterialTypeSummary.RowDefinitions.Add(new RowDefinition(Star(10)));
            gridMaterialTypeSummary.RowDefinitions.Add(new RowDefinition(Star(10)));
            gridMaterialTypeSummary.RowDefinitions.Add(new RowDefinition(Star(50)));
            gridMaterialTypeSummary.RowDefinitions.Add(new RowDefinition(Star(10)));
            foreach (double width in new double[] { 20, 8, 10, 8, 10, 8, 10, 8, 10, 10, 1 })
            {
                gridMaterialTypeSummary.ColumnDefinitions.Add(new ColumnDefinition(Star(width)));
            }

            var dayInView = new Label
            {
                VerticalOptions = LayoutOptions.StartAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                LineBreakMode = LineBreakMode.NoWrap,
                FontSize = 21
            };
            dayInView.SetBinding(Label.TextProperty, new Binding("DayInView"));
            Grid.SetColumnSpan(dayInView, 12);
            gridMaterialTypeSummary.Children.Add(dayInView);

            var materialTypeHeader = new Label
            {
                Text = "Material Type",
                TextType = TextType.Text,
                FontSize = 14,
                LineBreakMode = LineBreakMode.NoWrap,
                VerticalOptions = LayoutOptions.StartAndExpand,
                HorizontalOptions = LayoutOptions.Start
            };
            Grid.SetRow(materialTypeHeader, 1);
            gridMaterialTypeSummary.Children.Add(materialTypeHeader);

            gridMaterialTypeSummary.Children.Add(MaterialTypeHeader("RPO\nPaid\nQuantity", 1));
            gridMaterialTypeSummary.Children.Add(MaterialTypeHeader("RPO\nPaid\nValue", 2));
            gridMaterialTypeSummary.Children.Add(MaterialTypeHeader("Scheme\nPaid\nQuantity", 3));
            gridMaterialTypeSummary.Children.Add(MaterialTypeHeader("Scheme\nPaid\nValue", 4));
            gridMaterialTypeSummary.Children.Add(MaterialTypeHeader("Other\nPayment\nQuantity", 5));
            gridMaterialTypeSummary.Children.Add(MaterialTypeHeader("Other\nPayment\nValue", 6));
            gridMaterialTypeSummary.Children.Add(MaterialTypeHeader("Total\nQuantity", 7));
            gridMaterialTypeSummary.Children.Add(MaterialTypeHeader("Total\nValue", 8));
            gridMaterialTypeSummary.Children.Add(MaterialTypeHeader("Total\nGST", 9));

            syncuploadedlistview = new CollectionView();
            Grid.SetRow(syncuploadedlistview, 2);
            syncuploadedlistview.SetBinding(ItemsView.ItemsSourceProperty, new Binding("DayMaterialTypeList"));
            Grid.SetColumnSpan(syncuploadedlistview, 11);
            var materialTypeTemplate = new DataTemplate();
            var materialTypeLoader = new MaterialTypeRowTemplate
            {
                parentValues = new object[] { materialTypeTemplate, syncuploadedlistview, gridMaterialTypeSummary, frameMaterialTypeSummary, gridReports, this },
                root = this
            };
            materialTypeTemplate.LoadTemplate = materialTypeLoader.LoadDataTemplate;
            syncuploadedlistview.ItemTemplate = materialTypeTemplate;
            gridMaterialTypeSummary.Children.Add(syncuploadedlistview);

            var grandTotalLabel = new Label
            {
                Text = "Grand total",
                FontSize = 14,
                VerticalOptions = LayoutOptions.Center,
                LineBreakMode = LineBreakMode.NoWrap,
                HorizontalOptions = LayoutOptions.Start
            };
            Grid.SetRow(grandTotalLabel, 3);
            gridMaterialTypeSummary.Children.Add(grandTotalLabel);

            gridMaterialTypeSummary.Children.Add(GrandTotal("GTCRPPaidQty", null, 1, true));
            gridMaterialTypeSummary.Children.Add(GrandTotal("GTCRPPaidAmt", "${0:F2}", 2, true));
            gridMaterialTypeSummary.Children.Add(GrandTotal("GTSchemePaidQty", null, 3, true));
            gridMaterialTypeSummary.Children.Add(GrandTotal("GTSchemePaidAmt", "${0:F2}", 4, true));
            gridMaterialTypeSummary.Children.Add(GrandTotal("GTOtherQty", null, 5, false));
            gridMaterialTypeSummary.Children.Add(GrandTotal("GTOtherAmt", "${0:F2}", 6, false));
            gridMaterialTypeSummary.Children.Add(GrandTotal("GTTotalQty", null, 7, false));
            gridMaterialTypeSummary.Children.Add(GrandTotal("GTTotalAmt", "${0:F2}", 8, false));
            gridMaterialTypeSummary.Children.Add(GrandTotal("GTTotalGST", "${0:F2}", 9, false));

            frameMaterialTypeSummary.Content = gridMaterialTypeSummary;
            gridReports.Children.Add(frameMaterialTypeSummary);

            // Transaction history
            frameTransactionDetail = new Frame
            {
                Margin = new Thickness(1),
                Padding = new Thickness(1),
                HasShadow = true
            };
            Grid.SetColumn(frameTransactionDetail, 1);
            Grid.SetColumnSpan(frameTransactionDetail, 4);
            frameTransactionDetail.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsVisibleTransactionDetail"));

            var transactionGrid = new Grid();
            transactionGrid.RowDefinitions.Add(new RowDefinition(Star(7)));
            transactionGrid.RowDefinitions.Add(new RowDefinition(Star(7)));
            transactionGrid.RowDefinitions.Add(new RowDefinition(Star(65)));

            TransGrid1 = new Grid();
            CompressedLayout.SetIsHeadless(TransGrid1, true);
            for (int i = 0; i < 9; i++)
            {
                TransGrid1.ColumnDefinitions.Add(new ColumnDefinition(Star(10)));
            }

            var transactionTitle = new Label
            {
                Text = "Transaction History",
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                LineBreakMode = LineBreakMode.NoWrap,
                FontSize = 28
            };
            Grid.SetColumnSpan(transactionTitle, 6);
            Grid.SetRow(transactionTitle, 0);
            TransGrid1.Children.Add(transactionTitle);

            SchemeID1 = new Entry
            {
                BackgroundColor = Colors.LightGray,
                VerticalTextAlignment = TextAlignment.Center,
                PlaceholderColor = Colors.Black,
                Placeholder = "Enter search text",
                FontSize = 14,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                ReturnType = ReturnType.Search,
                HorizontalTextAlignment = TextAlignment.Start
            };
            SchemeID1.SetBinding(Entry.TextProperty, new Binding("SearchTransactionId"));
            SchemeID1.Completed += SchemeID1_Completed;
            Grid.SetColumn(SchemeID1, 5);
            Grid.SetColumnSpan(SchemeID1, 2);
            SchemeID1.SetBinding(Entry.ReturnCommandProperty, new Binding("SearchPressed"));
            TransGrid1.Children.Add(SchemeID1);

            SearchBtn = new Button
            {
                Text = "Search",
                FontSize = 14,
                BorderWidth = 1,
                TextColor = Colors.White,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetColumn(SearchBtn, 7);
            SearchBtn.SetBinding(Button.CommandProperty, new Binding("SearchPressed"));
            TransGrid1.Children.Add(SearchBtn);

            var resetButton = new Button
            {
                Text = "Reset",
                FontSize = 14,
                BorderWidth = 1,
                TextColor = Colors.White,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetColumn(resetButton, 8);
            resetButton.SetBinding(VisualElement.IsEnabledProperty, new Binding("ClearEnabled"));
            resetButton.SetBinding(Button.CommandProperty, new Binding("ClearPressed"));
            TransGrid1.Children.Add(resetButton);

            transactionGrid.Children.Add(TransGrid1);

            TransGrid2 = new Grid();
            Grid.SetRow(TransGrid2, 1);
            CompressedLayout.SetIsHeadless(TransGrid2, true);
            foreach (double width in new double[] { 10, 10, 10, 10, 5, 22, 10 })
            {
                TransGrid2.ColumnDefinitions.Add(new ColumnDefinition(Star(width)));
            }

            var dateHeader = new Label
            {
                Text = "Date",
                FontSize = 12,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetColumn(dateHeader, 0);
            TransGrid2.Children.Add(dateHeader);

            var amountHeader = new Label
            {
                Text = "Amount",
                FontSize = 12,
                HorizontalTextAlignment = TextAlignment.Start
            };
            Grid.SetColumn(amountHeader, 1);
            TransGrid2.Children.Add(amountHeader);

            var memberIdHeader = new Label
            {
                FontSize = 12,
                VerticalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Start
            };
            memberIdHeader.SetBinding(Label.TextProperty, new Binding("MemberIdText"));
            Grid.SetColumn(memberIdHeader, 2);
            TransGrid2.Children.Add(memberIdHeader);

            var agreementIdHeader = new Label
            {
                FontSize = 12,
                VerticalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Start
            };
            agreementIdHeader.SetBinding(Label.TextProperty, new Binding("AgreementIdText"));
            Grid.SetColumn(agreementIdHeader, 3);
            TransGrid2.Children.Add(agreementIdHeader);

            var typeHeader = new Label
            {
                Text = "Type",
                FontSize = 12,
                VerticalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Start
            };
            Grid.SetColumn(typeHeader, 4);
            TransGrid2.Children.Add(typeHeader);

            var referenceHeader = new Label
            {
                Text = "Transaction reference",
                FontSize = 12,
                VerticalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Start
            };
            Grid.SetColumn(referenceHeader, 5);
            TransGrid2.Children.Add(referenceHeader);

            transactionGrid.Children.Add(TransGrid2);

            TransGrid3 = new Grid();
            CompressedLayout.SetIsHeadless(TransGrid3, true);
            Grid.SetRow(TransGrid3, 2);

            var noResultsLabel = new Label
            {
                Text = "No results found",
                FontSize = 14,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center
            };
            noResultsLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("NoResultsFound"));
            TransGrid3.Children.Add(noResultsLabel);

            transactionlistview = new CollectionView();
            transactionlistview.SetBinding(VisualElement.IsVisibleProperty, new Binding("ResultsFound"));
            transactionlistview.SetBinding(ItemsView.ItemsSourceProperty, new Binding("DayDetailList"));
            var transactionTemplate = new DataTemplate();
            var transactionLoader = new TransactionRowTemplate
            {
                parentValues = new object[] { transactionTemplate, transactionlistview, TransGrid3, transactionGrid, frameTransactionDetail, gridReports, this },
                root = this
            };
            transactionTemplate.LoadTemplate = transactionLoader.LoadDataTemplate;
            transactionlistview.ItemTemplate = transactionTemplate;
            TransGrid3.Children.Add(transactionlistview);

            transactionGrid.Children.Add(TransGrid3);
            frameTransactionDetail.Content = transactionGrid;
            gridReports.Children.Add(frameTransactionDetail);

            // Report buttons
            var printButton = ReportButton("Print Reconciliation Report", "PrintPressedCommand", 0, 14);
            printButton.SetBinding(VisualElement.IsEnabledProperty, new Binding("ScreenEnabled"));
            gridReports.Children.Add(printButton);
            gridReports.Children.Add(ReportButton("Transaction History", "DisplayTransactionsPressedCommand", 1, 18));
            gridReports.Children.Add(ReportButton("Daily Summary", "DayPressed", 2, 18));
            gridReports.Children.Add(ReportButton("Weekly Summary", "WeekPressed", 3, 18));
            gridReports.Children.Add(ReportButton("Monthly Summary", "MonthPressed", 4, 18));

            Content = gridReports;
        }

        private static GridLength Star(double value)
        {
            // With Star(20) on all five columns, each column gets one fifth of the width; rows 60
            // and 5 give the button row 5/65 of the height.
            return new GridLength(value, GridUnitType.Star);
        }

        private static Label MaterialTypeHeader(string text, int column)
        {
            var label = new Label
            {
                Text = text,
                FontSize = 14,
                LineBreakMode = LineBreakMode.WordWrap,
                HorizontalTextAlignment = TextAlignment.End,
                VerticalOptions = LayoutOptions.StartAndExpand,
                HorizontalOptions = LayoutOptions.End
            };
            Grid.SetRow(label, 1);
            Grid.SetColumn(label, column);
            return label;
        }

        private static Label GrandTotal(string path, string stringFormat, int column, bool noWrap)
        {
            var label = new Label
            {
                FontSize = 14,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.End
            };
            // Only the paid columns 1–4 pass true; the other totals keep the default line
            // breaking.
            if (noWrap)
            {
                label.LineBreakMode = LineBreakMode.NoWrap;
            }
            // A null format leaves quantities as they are, while "${0:F2}" shows 12.5 as "$12.50".
            label.SetBinding(Label.TextProperty, new Binding(path, stringFormat: stringFormat));
            Grid.SetRow(label, 3);
            Grid.SetColumn(label, column);
            return label;
        }

        private static Button ReportButton(string text, string commandPath, int column, double fontSize)
        {
            var button = new Button
            {
                Text = text,
                BorderWidth = 1,
                FontSize = fontSize,
                TextColor = Colors.White,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            // Row 1 is the short bottom row, below the frames.
            Grid.SetRow(button, 1);
            Grid.SetColumn(button, column);
            button.SetBinding(Button.CommandProperty, new Binding(commandPath));
            return button;
        }
    }
}
