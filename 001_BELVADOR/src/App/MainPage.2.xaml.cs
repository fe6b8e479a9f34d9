using BELVADOR.Enum;

namespace BELVADOR.App;

/// <summary>
/// The main menu page's named elements (built in InitializeComponent) its menu handlers and the views placed in its panels,
/// each running the matching command of MainPageViewModel.
/// </summary>
public partial class MainPage
{
    private Grid gridMainScreen, gridOptions, ContentViews;
    private ImageButton imgDashboard, imgCounter, imgBagDrop, imgCollect, imgBins, imgManifest, imgReports, imgSync, imgSettings, imgUser;
    private Label boxCounter, boxBagdrop, boxCollect, boxBins, boxManifest, boxReports, boxSync, boxSettings, boxUser;
    private Label labelCounter, labelBagdrop, labelCollect, labelBins, labelManifest, labelReports, labelSync, labelSettings, labelUser;
    private Frame FrameDashboardView, FrameCounterView, FrameBagDropView, FrameCollectView, FrameBinsView, FrameManifestView,
        FrameReportsView, FrameSyncView, FrameSettingsView, FrameSupportView, FrameUserView;
    private global::BELVADOR.Views.DashboardView DashboardView;

    public MainPage()
    {
        InitializeComponent();
        FrameCounterView.Content = new global::BELVADOR.Views.CounterView(CounterMode.Counter);
        FrameBagDropView.Content = new global::BELVADOR.Views.CounterView(CounterMode.BagDrop);
        FrameCollectView.Content = new global::BELVADOR.Views.CounterView(CounterMode.Collect);
        FrameBinsView.Content = new global::BELVADOR.Views.BinsView();
        FrameManifestView.Content = new global::BELVADOR.Views.ManifestView();
        FrameReportsView.Content = new global::BELVADOR.Views.ReportsView();
        FrameSyncView.Content = new global::BELVADOR.Views.SyncView();
        FrameSettingsView.Content = new global::BELVADOR.Views.SettingsView();
        FrameSupportView.Content = new global::BELVADOR.Views.SupportView();
        FrameUserView.Content = new global::BELVADOR.Views.UserView();
    }

    private MainPageViewModel ViewModel => (MainPageViewModel)BindingContext;

    private void imgDashboard_Clicked(object sender, EventArgs e) => ViewModel.DashboardPressedCommand.Execute(null);
    private void imgCounter_Clicked(object sender, EventArgs e) => ViewModel.CounterPressedCommand.Execute(null);
    private void imgBagDrop_Clicked(object sender, EventArgs e) => ViewModel.BagDropPressedCommand.Execute(null);
    private void imgCollect_Clicked(object sender, EventArgs e) => ViewModel.CollectPressedCommand.Execute(null);
    private void imgBins_Clicked(object sender, EventArgs e) => ViewModel.BinsPressedCommand.Execute(null);
    private void imgManifest_Clicked(object sender, EventArgs e) => ViewModel.ManifestPressedCommand.Execute(null);
    private void imgReports_Clicked(object sender, EventArgs e) => ViewModel.ReportsPressedCommand.Execute(null);
    private void imgSync_Clicked(object sender, EventArgs e) => ViewModel.SyncPressedCommand.Execute(null);
    private void imgSettings_Clicked(object sender, EventArgs e) => ViewModel.SettingsPressedCommand.Execute(null);
    private void imgUser_Clicked(object sender, EventArgs e) => ViewModel.UserPressedCommand.Execute(null);
}
