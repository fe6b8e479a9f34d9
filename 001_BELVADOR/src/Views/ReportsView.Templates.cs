using BELVADOR.Models.UIModels;
using BELVADOR.Setting;
using BELVADOR.ViewModels;

namespace BELVADOR.Views;

/// <summary>
/// The item-template loaders the code-built layout hands to its three lists, in the form of the
/// XAML generator's template classes: parentValues holds the elements around the list, root is
/// the view, and LoadDataTemplate builds one row.
/// </summary>
public partial class ReportsView
{
    private static Label RowLabel(string path, int column, string stringFormat = null, TextAlignment alignment = TextAlignment.Start)
    {
        var label = new Label
        {
            FontSize = 14,
            LineBreakMode = LineBreakMode.NoWrap,
            VerticalOptions = LayoutOptions.Center,
            HorizontalTextAlignment = alignment
        };
        label.SetBinding(Label.TextProperty, new Binding(path, stringFormat: stringFormat));
        Grid.SetColumn(label, column);
        return label;
    }

    /// <summary>
    /// One row of the day list (a day, week or month): its name and its total quantity and value.
    /// </summary>
    private sealed class DayRowTemplate
    {
        public object[] parentValues;
        public ReportsView root;

        internal object LoadDataTemplate()
        {
            var grid = new Grid { Padding = new Thickness(5) };
            grid.ColumnDefinitions.Add(new ColumnDefinition(Star(50)));
            grid.ColumnDefinitions.Add(new ColumnDefinition(Star(20)));
            grid.ColumnDefinitions.Add(new ColumnDefinition(Star(30)));
            grid.Children.Add(RowLabel("TransactionDateView", 0));
            grid.Children.Add(RowLabel("TotalQty", 1, null, TextAlignment.End));
            grid.Children.Add(RowLabel("TotalPaid", 2, "${0:F2}", TextAlignment.End));
            return grid;
        }
    }

    /// <summary>
    /// One material type of the summary, in the eleven columns of its header.
    /// </summary>
    private sealed partial class MaterialTypeRowTemplate
    {
        public object[] parentValues;
        public ReportsView root;

        internal object LoadDataTemplate()
        {
            var grid = new Grid();
            foreach (double width in new double[] { 20, 8, 10, 8, 10, 8, 10, 8, 10, 10, 1 })
            {
                grid.ColumnDefinitions.Add(new ColumnDefinition(Star(width)));
            }
            grid.Children.Add(RowLabel("MaterialTypeDescription", 0));
            grid.Children.Add(RowLabel("CRPPaidQty", 1, null, TextAlignment.End));
            grid.Children.Add(RowLabel("CRPPaidAmt", 2, "${0:F2}", TextAlignment.End));
            grid.Children.Add(RowLabel("SchemePaidQty", 3, null, TextAlignment.End));
            grid.Children.Add(RowLabel("SchemePaidAmt", 4, "${0:F2}", TextAlignment.End));
            grid.Children.Add(RowLabel("OtherQty", 5, null, TextAlignment.End));
            grid.Children.Add(RowLabel("OtherAmt", 6, "${0:F2}", TextAlignment.End));
            grid.Children.Add(RowLabel("TotalQty", 7, null, TextAlignment.End));
            grid.Children.Add(RowLabel("TotalAmt", 8, "${0:F2}", TextAlignment.End));
            grid.Children.Add(RowLabel("TotalGST", 9, "${0:F2}", TextAlignment.End));
            return grid;
        }
    }

    /// <summary>
    /// One transaction of the history, in the columns of TransGrid2, with its Reprint button.
    /// Tapping the row selects the transaction.
    /// </summary>
    private sealed class TransactionRowTemplate
    {
        public object[] parentValues;
        public ReportsView root;

        internal object LoadDataTemplate()
        {
            var grid = new Grid { Padding = new Thickness(0, 2) };
            foreach (double width in new double[] { 10, 10, 10, 10, 5, 22, 10 })
            {
                grid.ColumnDefinitions.Add(new ColumnDefinition(Star(width)));
            }
            grid.Children.Add(RowLabel("TransactionDateTime", 0));
            grid.Children.Add(RowLabel("RefundAmount", 1, "${0:F2}"));
            grid.Children.Add(RowLabel("SchemeId", 2));
            grid.Children.Add(RowLabel("AgreementId", 3));
            grid.Children.Add(RowLabel("PaymentType", 4));
            grid.Children.Add(RowLabel("TransactionId", 5));

            var reprint = new Button
            {
                Text = "Reprint",
                FontSize = 14,
                BorderWidth = 1,
                TextColor = Colors.White,
                VerticalOptions = LayoutOptions.Center
            };
            reprint.Clicked += root.Reprint_Clicked;
            Grid.SetColumn(reprint, 6);
            grid.Children.Add(reprint);

            var tap = new TapGestureRecognizer();
            tap.Tapped += (sender, e) =>
            {
                Settings.LastActiveTime = DateTime.Now.ToUniversalTime();
                ((ReportsViewModel)root.BindingContext).SelectTransaction(grid.BindingContext as DailyTransactionDetails);
            };
            grid.GestureRecognizers.Add(tap);
            return grid;
        }
    }
}
