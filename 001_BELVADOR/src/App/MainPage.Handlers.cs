/*
 * Gives the main menu page its panel views and its click handlers. The constructor must build the
 * page before anything else. It then names the bag drop label from the current state's vocabulary.
 * Finally it creates one view for each panel frame, except the dashboard, whose DashboardView
 * field comes from the page build. The click handlers do nothing but stamp the activity time.
 */
using BELVADOR.Enum;

namespace BELVADOR.App;

/// <summary>
/// The main menu page's named elements (built in InitializeComponent), its menu click handlers
/// and the views placed in its panels.
/// </summary>
public partial class MainPage
{
    /// <summary>
    /// These fields are assigned only by InitializeComponent, so they stay null until the
    /// constructor's first line has run.
    /// </summary>
    private Grid gridMainScreen, gridOptions, ContentViews;
    private ImageButton imgDashboard, imgCounter, imgBagDrop, imgCollect, imgBins, imgManifest, imgReports, imgSync, imgSettings, imgSupport, imgUser;
    private Label boxCounter, boxBagdrop, boxCollect, boxBins, boxManifest, boxReports, boxSync, boxSettings, boxSupport, boxUser;
    private Label labelCounter, labelBagdrop, labelCollect, labelBins, labelManifest, labelReports, labelSync, labelSettings, labelSupport, labelUser;
    private Frame FrameDashboardView, FrameCounterView, FrameBagDropView, FrameCollectView, FrameBinsView, FrameManifestView,
        FrameReportsView, FrameSyncView, FrameSettingsView, FrameSupportView, FrameUserView;
    private global::BELVADOR.Views.DashboardView DashboardView;

    public MainPage()
    {
        // This has to come first, because labelBagdrop and every Frame*View used below are null
        // until it has run.
        InitializeComponent();
        // The bag drop button is named by the state's vocabulary, as on DeviceLaunch.
        labelBagdrop.Text = UI.Services.VocabularyServiceFactory.GetInstance().GetVocabularyForCurrentState().BagDrop.ToUpper();
        // The counter, bag drop and collect panels are the same CounterView, told apart only by
        // the CounterMode passed in.
        FrameCounterView.Content = new global::BELVADOR.Views.CounterView(CounterMode.Counter);
        FrameBagDropView.Content = new global::BELVADOR.Views.CounterView(CounterMode.BagDrop);
        FrameCollectView.Content = new global::BELVADOR.Views.CounterView(CounterMode.Collect);
        // Each view is created once, here at page construction, and is kept in its frame from then
        // on.
        FrameBinsView.Content = new global::BELVADOR.Views.BinsView();
        FrameManifestView.Content = new global::BELVADOR.Views.ManifestView();
        FrameReportsView.Content = new global::BELVADOR.Views.ReportsView();
        FrameSyncView.Content = new global::BELVADOR.Views.SyncView();
        FrameSettingsView.Content = new global::BELVADOR.Views.SettingsView();
        FrameSupportView.Content = new global::BELVADOR.Views.SupportView();
        FrameUserView.Content = new global::BELVADOR.Views.UserView();
    }

    /// <summary>
    /// Each menu button's command (bound in InitializeComponent) opens its panel; the click
    /// itself counts as activity.
    /// </summary>
    private static void RecordActivity() => BELVADOR.Setting.Settings.LastActiveTime = DateTime.Now.ToUniversalTime();

    /// <summary>
    /// This handler, like every other one below, only updates LastActiveTime in UTC, the same clock
    /// Auth uses for PINReentryTime; it does not change any panel itself.
    /// </summary>
    private void imgDashboard_Clicked(object sender, EventArgs e) => RecordActivity();
    private void imgCounter_Clicked(object sender, EventArgs e) => RecordActivity();
    private void imgBagDrop_Clicked(object sender, EventArgs e) => RecordActivity();
    private void imgCollect_Clicked(object sender, EventArgs e) => RecordActivity();
    private void imgBins_Clicked(object sender, EventArgs e) => RecordActivity();
    private void imgManifest_Clicked(object sender, EventArgs e) => RecordActivity();
    private void imgReports_Clicked(object sender, EventArgs e) => RecordActivity();
    private void imgSync_Clicked(object sender, EventArgs e) => RecordActivity();
    private void imgSettings_Clicked(object sender, EventArgs e) => RecordActivity();
    private void imgSupport_Clicked(object sender, EventArgs e) => RecordActivity();
    private void imgUser_Clicked(object sender, EventArgs e) => RecordActivity();
}
