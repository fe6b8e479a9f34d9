namespace BELVADOR.Views;

/// <summary>
/// The named elements that the code-built InitializeComponent (ReportsView.Layout.cs) assigns, as
/// a .xaml file's generated fields would declare them.
/// </summary>
public partial class ReportsView
{
    private Grid gridReports;
    private Frame frameDaySummary;
    private CollectionView dayListView;
    private Frame frameMaterialTypeSummary;
    private Grid gridMaterialTypeSummary;
    private CollectionView syncuploadedlistview;
    private Frame frameTransactionDetail;
    private Grid TransGrid1;
    private Grid TransGrid2;
    private Grid TransGrid3;
    private Entry SchemeID1;
    private Button SearchBtn;
    private CollectionView transactionlistview;
}
