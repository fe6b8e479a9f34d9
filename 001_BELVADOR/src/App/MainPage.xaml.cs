using System.Diagnostics.CodeAnalysis;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace BELVADOR.App;

public partial class MainPage : ExtendedContentPage
{
    /// <summary>
    /// Builds the whole page in code; the MemberNotNull list must name every field assigned here,
    /// or nullable warnings follow. The header takes 15 of 100 star rows. Header columns 1–3
    /// (counter, bag drop, collect) have zero star width, so those buttons get no space; the other
    /// seven share 9 each beside the 12-wide dashboard. All content frames sit in the same cell, and
    /// only their IsVisible bindings decide which one shows.
    /// </summary>
    [MemberNotNull(nameof(gridMainScreen))]
    [MemberNotNull(nameof(gridOptions))]
    [MemberNotNull(nameof(imgDashboard))]
    [MemberNotNull(nameof(boxCounter))]
    [MemberNotNull(nameof(imgCounter))]
    [MemberNotNull(nameof(labelCounter))]
    [MemberNotNull(nameof(boxBagdrop))]
    [MemberNotNull(nameof(imgBagDrop))]
    [MemberNotNull(nameof(labelBagdrop))]
    [MemberNotNull(nameof(boxCollect))]
    [MemberNotNull(nameof(imgCollect))]
    [MemberNotNull(nameof(labelCollect))]
    [MemberNotNull(nameof(boxBins))]
    [MemberNotNull(nameof(imgBins))]
    [MemberNotNull(nameof(labelBins))]
    [MemberNotNull(nameof(boxManifest))]
    [MemberNotNull(nameof(imgManifest))]
    [MemberNotNull(nameof(labelManifest))]
    [MemberNotNull(nameof(boxReports))]
    [MemberNotNull(nameof(imgReports))]
    [MemberNotNull(nameof(labelReports))]
    [MemberNotNull(nameof(boxSync))]
    [MemberNotNull(nameof(imgSync))]
    [MemberNotNull(nameof(labelSync))]
    [MemberNotNull(nameof(boxSettings))]
    [MemberNotNull(nameof(imgSettings))]
    [MemberNotNull(nameof(labelSettings))]
    [MemberNotNull(nameof(boxSupport))]
    [MemberNotNull(nameof(imgSupport))]
    [MemberNotNull(nameof(labelSupport))]
    [MemberNotNull(nameof(boxUser))]
    [MemberNotNull(nameof(imgUser))]
    [MemberNotNull(nameof(labelUser))]

    // The main content panel
    [MemberNotNull(nameof(ContentViews))]
    [MemberNotNull(nameof(FrameDashboardView))]
    [MemberNotNull(nameof(DashboardView))]

    [MemberNotNull(nameof(FrameCounterView))]
    [MemberNotNull(nameof(FrameBagDropView))]
    [MemberNotNull(nameof(FrameCollectView))]
    [MemberNotNull(nameof(FrameBinsView))]
    [MemberNotNull(nameof(FrameManifestView))]
    [MemberNotNull(nameof(FrameSyncView))]
    [MemberNotNull(nameof(FrameReportsView))]
    [MemberNotNull(nameof(FrameSettingsView))]
    [MemberNotNull(nameof(FrameSupportView))]
    [MemberNotNull(nameof(FrameUserView))]
    private void InitializeComponent()
    {
        global::Microsoft.Maui.Controls.Shell.SetNavBarIsVisible(this, false);
        global::Microsoft.Maui.Controls.NavigationPage.SetHasNavigationBar(this, false);
        this.Title = "";
        this.BindingContext = new MainPageViewModel();

        if (!this.Resources.TryGetValue("ButtonBackgroundColor", out object buttonBackgroundColor))
        {
            buttonBackgroundColor = Application.Current!.Resources["ButtonBackgroundColor"];
        }

        // Main screen
        this.gridMainScreen = new Grid
        {
            Margin = new Thickness(0),
            Padding = new Thickness(0),
            RowDefinitions =
            {
                new RowDefinition { Height = new GridLength(15, GridUnitType.Star) },
                new RowDefinition { Height = new GridLength(85, GridUnitType.Star) },
            },
        };
        this.gridMainScreen.SetValue(VisualElement.BackgroundColorProperty, buttonBackgroundColor);

        var headerFrame = new Frame { IsClippedToBounds = true };
        headerFrame.SetValue(VisualElement.BackgroundColorProperty, buttonBackgroundColor);
        this.gridMainScreen.Children.Add(headerFrame);

        // Menu options
        this.gridOptions = new Grid
        {
            IsClippedToBounds = true,
            ColumnDefinitions =
            {
                new ColumnDefinition { Width = new GridLength(12, GridUnitType.Star) },
                new ColumnDefinition { Width = new GridLength(0, GridUnitType.Star) },
                new ColumnDefinition { Width = new GridLength(0, GridUnitType.Star) },
                new ColumnDefinition { Width = new GridLength(0, GridUnitType.Star) },
                new ColumnDefinition { Width = new GridLength(9, GridUnitType.Star) },
                new ColumnDefinition { Width = new GridLength(9, GridUnitType.Star) },
                new ColumnDefinition { Width = new GridLength(9, GridUnitType.Star) },
                new ColumnDefinition { Width = new GridLength(9, GridUnitType.Star) },
                new ColumnDefinition { Width = new GridLength(9, GridUnitType.Star) },
                new ColumnDefinition { Width = new GridLength(9, GridUnitType.Star) },
                new ColumnDefinition { Width = new GridLength(9, GridUnitType.Star) },
            },
            RowDefinitions =
            {
                new RowDefinition { Height = new GridLength(10, GridUnitType.Star) },
                new RowDefinition { Height = new GridLength(65, GridUnitType.Star) },
                new RowDefinition { Height = new GridLength(46, GridUnitType.Star) },
            },
        };

        // Dashboard
        this.imgDashboard = new ImageButton
        {
            Aspect = Aspect.AspectFit,
            Margin = new Thickness(2, 2, 2, 2),
            HorizontalOptions = LayoutOptions.FillAndExpand,
            VerticalOptions = LayoutOptions.FillAndExpand,
        };
        Grid.SetRowSpan(this.imgDashboard, 3);
        this.imgDashboard.Clicked += this.imgDashboard_Clicked;
        this.imgDashboard.SetBinding(ImageButton.CommandProperty, new Binding("DashboardPressedCommand"));
        this.gridOptions.Children.Add(this.imgDashboard);

        // Counter
        this.boxCounter = new Label
        {
            VerticalTextAlignment = TextAlignment.Center,
            HorizontalTextAlignment = TextAlignment.Center,
            VerticalOptions = LayoutOptions.Fill,
            HorizontalOptions = LayoutOptions.Fill,
        };
        Grid.SetColumn(this.boxCounter, 1);
        Grid.SetRow(this.boxCounter, 0);
        Grid.SetRowSpan(this.boxCounter, 1);
        this.gridOptions.Children.Add(this.boxCounter);

        this.imgCounter = new ImageButton
        {
            Aspect = Aspect.AspectFit,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            VerticalOptions = LayoutOptions.FillAndExpand,
        };
        Grid.SetRow(this.imgCounter, 1);
        Grid.SetColumn(this.imgCounter, 1);
        this.imgCounter.SetBinding(ImageButton.SourceProperty, new Binding("CounterImage"));
        this.imgCounter.SetBinding(ImageButton.CommandProperty, new Binding("CounterPressedCommand"));
        this.imgCounter.Clicked += this.imgCounter_Clicked;
        this.gridOptions.Children.Add(this.imgCounter);

        this.labelCounter = new Label
        {
            VerticalTextAlignment = TextAlignment.Center,
            HorizontalTextAlignment = TextAlignment.Center,
            VerticalOptions = LayoutOptions.Fill,
            HorizontalOptions = LayoutOptions.Fill,
            FontAttributes = FontAttributes.Bold,
            FontSize = 18,
            LineBreakMode = LineBreakMode.NoWrap,
            Text = "COUNTER",
        };
        Grid.SetColumn(this.labelCounter, 1);
        Grid.SetRow(this.labelCounter, 2);
        this.gridOptions.Children.Add(this.labelCounter);

        // Bag drop
        this.boxBagdrop = new Label
        {
            VerticalTextAlignment = TextAlignment.Center,
            HorizontalTextAlignment = TextAlignment.Center,
            VerticalOptions = LayoutOptions.Fill,
            HorizontalOptions = LayoutOptions.Fill,
        };
        Grid.SetColumn(this.boxBagdrop, 2);
        Grid.SetRow(this.boxBagdrop, 0);
        Grid.SetRowSpan(this.boxBagdrop, 1);
        this.gridOptions.Children.Add(this.boxBagdrop);

        this.imgBagDrop = new ImageButton
        {
            Aspect = Aspect.AspectFit,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            VerticalOptions = LayoutOptions.FillAndExpand,
        };
        Grid.SetRow(this.imgBagDrop, 1);
        Grid.SetColumn(this.imgBagDrop, 2);
        this.imgBagDrop.SetBinding(ImageButton.SourceProperty, new Binding("BagDropImage"));
        this.imgBagDrop.SetBinding(ImageButton.CommandProperty, new Binding("BagDropPressedCommand"));
        this.imgBagDrop.Clicked += this.imgBagDrop_Clicked;
        this.gridOptions.Children.Add(this.imgBagDrop);

        this.labelBagdrop = new Label
        {
            VerticalTextAlignment = TextAlignment.Center,
            HorizontalTextAlignment = TextAlignment.Center,
            VerticalOptions = LayoutOptions.Fill,
            HorizontalOptions = LayoutOptions.Fill,
            FontAttributes = FontAttributes.Bold,
            FontSize = 18,
            LineBreakMode = LineBreakMode.NoWrap,
        };
        Grid.SetColumn(this.labelBagdrop, 2);
        Grid.SetRow(this.labelBagdrop, 2);
        this.gridOptions.Children.Add(this.labelBagdrop);

        // Collect
        this.boxCollect = new Label
        {
            VerticalTextAlignment = TextAlignment.Center,
            HorizontalTextAlignment = TextAlignment.Center,
            VerticalOptions = LayoutOptions.Fill,
            HorizontalOptions = LayoutOptions.Fill,
        };
        Grid.SetColumn(this.boxCollect, 3);
        Grid.SetRow(this.boxCollect, 0);
        Grid.SetRowSpan(this.boxCollect, 1);
        this.gridOptions.Children.Add(this.boxCollect);

        this.imgCollect = new ImageButton
        {
            Aspect = Aspect.AspectFit,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            VerticalOptions = LayoutOptions.FillAndExpand,
        };
        Grid.SetRow(this.imgCollect, 1);
        Grid.SetColumn(this.imgCollect, 3);
        this.imgCollect.SetBinding(ImageButton.SourceProperty, new Binding("CollectImage"));
        this.imgCollect.SetBinding(ImageButton.CommandProperty, new Binding("CollectPressedCommand"));
        this.imgCollect.Clicked += this.imgCollect_Clicked;
        this.gridOptions.Children.Add(this.imgCollect);

        this.labelCollect = new Label
        {
            VerticalTextAlignment = TextAlignment.Center,
            HorizontalTextAlignment = TextAlignment.Center,
            VerticalOptions = LayoutOptions.Fill,
            HorizontalOptions = LayoutOptions.Fill,
            FontAttributes = FontAttributes.Bold,
            FontSize = 18,
            LineBreakMode = LineBreakMode.NoWrap,
            Text = "COLLECT",
        };
        Grid.SetColumn(this.labelCollect, 3);
        Grid.SetRow(this.labelCollect, 2);
        this.gridOptions.Children.Add(this.labelCollect);

        // Bins
        this.boxBins = new Label
        {
            VerticalTextAlignment = TextAlignment.Center,
            HorizontalTextAlignment = TextAlignment.Center,
            VerticalOptions = LayoutOptions.Fill,
            HorizontalOptions = LayoutOptions.Fill,
        };
        Grid.SetColumn(this.boxBins, 4);
        Grid.SetRow(this.boxBins, 0);
        Grid.SetRowSpan(this.boxBins, 1);
        this.gridOptions.Children.Add(this.boxBins);

        this.imgBins = new ImageButton
        {
            Aspect = Aspect.AspectFit,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            VerticalOptions = LayoutOptions.FillAndExpand,
        };
        Grid.SetRow(this.imgBins, 1);
        Grid.SetColumn(this.imgBins, 4);
        this.imgBins.SetBinding(ImageButton.SourceProperty, new Binding("BinsImage"));
        this.imgBins.SetBinding(ImageButton.CommandProperty, new Binding("BinsPressedCommand"));
        this.imgBins.Clicked += this.imgBins_Clicked;
        this.gridOptions.Children.Add(this.imgBins);

        this.labelBins = new Label
        {
            VerticalTextAlignment = TextAlignment.Center,
            HorizontalTextAlignment = TextAlignment.Center,
            VerticalOptions = LayoutOptions.Fill,
            HorizontalOptions = LayoutOptions.Fill,
            FontAttributes = FontAttributes.Bold,
            FontSize = 18,
            LineBreakMode = LineBreakMode.NoWrap,
            Text = "BINS",
        };
        Grid.SetColumn(this.labelBins, 4);
        Grid.SetRow(this.labelBins, 2);
        this.gridOptions.Children.Add(this.labelBins);

        // Manifest
        this.boxManifest = new Label
        {
            VerticalTextAlignment = TextAlignment.Center,
            HorizontalTextAlignment = TextAlignment.Center,
            VerticalOptions = LayoutOptions.Fill,
            HorizontalOptions = LayoutOptions.Fill,
        };
        Grid.SetColumn(this.boxManifest, 5);
        Grid.SetRow(this.boxManifest, 0);
        Grid.SetRowSpan(this.boxManifest, 1);
        this.gridOptions.Children.Add(this.boxManifest);

        this.imgManifest = new ImageButton
        {
            Aspect = Aspect.AspectFit,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            VerticalOptions = LayoutOptions.FillAndExpand,
        };
        Grid.SetRow(this.imgManifest, 1);
        Grid.SetColumn(this.imgManifest, 5);
        this.imgManifest.SetBinding(ImageButton.SourceProperty, new Binding("ManifestImage"));
        this.imgManifest.SetBinding(ImageButton.CommandProperty, new Binding("ManifestPressedCommand"));
        this.imgManifest.Clicked += this.imgManifest_Clicked;
        this.imgManifest.SetBinding(VisualElement.BackgroundColorProperty, new Binding("ManifestBackgroundColor"));
        this.gridOptions.Children.Add(this.imgManifest);

        this.labelManifest = new Label
        {
            VerticalTextAlignment = TextAlignment.Center,
            HorizontalTextAlignment = TextAlignment.Center,
            VerticalOptions = LayoutOptions.Fill,
            HorizontalOptions = LayoutOptions.Fill,
            FontAttributes = FontAttributes.Bold,
            FontSize = 18,
            LineBreakMode = LineBreakMode.NoWrap,
            Text = "MANIFEST",
        };
        Grid.SetColumn(this.labelManifest, 5);
        Grid.SetRow(this.labelManifest, 2);
        this.gridOptions.Children.Add(this.labelManifest);

        // Reports
        this.boxReports = new Label
        {
            VerticalTextAlignment = TextAlignment.Center,
            HorizontalTextAlignment = TextAlignment.Center,
            VerticalOptions = LayoutOptions.Fill,
            HorizontalOptions = LayoutOptions.Fill,
        };
        Grid.SetColumn(this.boxReports, 6);
        Grid.SetRow(this.boxReports, 0);
        Grid.SetRowSpan(this.boxReports, 1);
        this.gridOptions.Children.Add(this.boxReports);

        this.imgReports = new ImageButton
        {
            Aspect = Aspect.AspectFit,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            VerticalOptions = LayoutOptions.FillAndExpand,
        };
        Grid.SetColumn(this.imgReports, 6);
        Grid.SetRow(this.imgReports, 1);
        this.imgReports.SetBinding(ImageButton.SourceProperty, new Binding("ReportsImage"));
        this.imgReports.SetBinding(ImageButton.CommandProperty, new Binding("ReportsPressedCommand"));
        this.imgReports.Clicked += this.imgReports_Clicked;
        this.gridOptions.Children.Add(this.imgReports);

        this.labelReports = new Label
        {
            VerticalTextAlignment = TextAlignment.Center,
            HorizontalTextAlignment = TextAlignment.Center,
            VerticalOptions = LayoutOptions.Fill,
            HorizontalOptions = LayoutOptions.Fill,
            FontAttributes = FontAttributes.Bold,
            FontSize = 18,
            LineBreakMode = LineBreakMode.NoWrap,
            Text = "REPORTS",
        };
        Grid.SetColumn(this.labelReports, 6);
        Grid.SetRow(this.labelReports, 2);
        this.gridOptions.Children.Add(this.labelReports);

        // Sync
        this.boxSync = new Label
        {
            VerticalTextAlignment = TextAlignment.Center,
            HorizontalTextAlignment = TextAlignment.Center,
            VerticalOptions = LayoutOptions.Fill,
            HorizontalOptions = LayoutOptions.Fill,
        };
        Grid.SetColumn(this.boxSync, 7);
        Grid.SetRow(this.boxSync, 0);
        Grid.SetRowSpan(this.boxSync, 1);
        this.gridOptions.Children.Add(this.boxSync);

        this.imgSync = new ImageButton
        {
            Aspect = Aspect.AspectFit,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            VerticalOptions = LayoutOptions.FillAndExpand,
        };
        Grid.SetRow(this.imgSync, 1);
        Grid.SetColumn(this.imgSync, 7);
        this.imgSync.SetBinding(ImageButton.SourceProperty, new Binding("SyncImage"));
        this.imgSync.SetBinding(ImageButton.CommandProperty, new Binding("SyncPressedCommand"));
        this.imgSync.Clicked += this.imgSync_Clicked;
        this.gridOptions.Children.Add(this.imgSync);

        this.labelSync = new Label
        {
            VerticalTextAlignment = TextAlignment.Center,
            HorizontalTextAlignment = TextAlignment.Center,
            VerticalOptions = LayoutOptions.Fill,
            HorizontalOptions = LayoutOptions.Fill,
            FontAttributes = FontAttributes.Bold,
            FontSize = 18,
            LineBreakMode = LineBreakMode.NoWrap,
            Text = "SYNC",
        };
        Grid.SetColumn(this.labelSync, 7);
        Grid.SetRow(this.labelSync, 2);
        this.gridOptions.Children.Add(this.labelSync);

        // Settings
        this.boxSettings = new Label
        {
            VerticalTextAlignment = TextAlignment.Center,
            HorizontalTextAlignment = TextAlignment.Center,
            VerticalOptions = LayoutOptions.Fill,
            HorizontalOptions = LayoutOptions.Fill,
        };
        Grid.SetColumn(this.boxSettings, 8);
        Grid.SetRow(this.boxSettings, 0);
        Grid.SetRowSpan(this.boxSettings, 1);
        this.gridOptions.Children.Add(this.boxSettings);

        this.imgSettings = new ImageButton
        {
            Aspect = Aspect.AspectFit,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            VerticalOptions = LayoutOptions.FillAndExpand,
        };
        Grid.SetRow(this.imgSettings, 1);
        Grid.SetColumn(this.imgSettings, 8);
        this.imgSettings.SetBinding(ImageButton.SourceProperty, new Binding("SettingsImage"));
        this.imgSettings.SetBinding(ImageButton.CommandProperty, new Binding("SettingsPressedCommand"));
        this.imgSettings.Clicked += this.imgSettings_Clicked;
        this.gridOptions.Children.Add(this.imgSettings);

        this.labelSettings = new Label
        {
            VerticalTextAlignment = TextAlignment.Center,
            HorizontalTextAlignment = TextAlignment.Center,
            VerticalOptions = LayoutOptions.Fill,
            HorizontalOptions = LayoutOptions.Fill,
            FontAttributes = FontAttributes.Bold,
            FontSize = 18,
            LineBreakMode = LineBreakMode.NoWrap,
            Text = "SETTINGS",
        };
        Grid.SetColumn(this.labelSettings, 8);
        Grid.SetRow(this.labelSettings, 2);
        this.gridOptions.Children.Add(this.labelSettings);

        // Support
        this.boxSupport = new Label
        {
            VerticalTextAlignment = TextAlignment.Center,
            HorizontalTextAlignment = TextAlignment.Center,
            VerticalOptions = LayoutOptions.Fill,
            HorizontalOptions = LayoutOptions.Fill,
        };
        Grid.SetColumn(this.boxSupport, 9);
        Grid.SetRow(this.boxSupport, 0);
        Grid.SetRowSpan(this.boxSupport, 1);
        this.gridOptions.Children.Add(this.boxSupport);

        this.imgSupport = new ImageButton
        {
            Aspect = Aspect.AspectFit,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            VerticalOptions = LayoutOptions.FillAndExpand,
        };
        Grid.SetRow(this.imgSupport, 1);
        Grid.SetColumn(this.imgSupport, 9);
        this.imgSupport.SetBinding(ImageButton.SourceProperty, new Binding("SupportImage"));
        this.imgSupport.SetBinding(ImageButton.CommandProperty, new Binding("SupportPressedCommand"));
        this.imgSupport.Clicked += this.imgSupport_Clicked;
        this.gridOptions.Children.Add(this.imgSupport);

        this.labelSupport = new Label
        {
            VerticalTextAlignment = TextAlignment.Center,
            HorizontalTextAlignment = TextAlignment.Center,
            VerticalOptions = LayoutOptions.Fill,
            HorizontalOptions = LayoutOptions.Fill,
            FontAttributes = FontAttributes.Bold,
            FontSize = 18,
            LineBreakMode = LineBreakMode.NoWrap,
            Text = "SUPPORT",
        };
        Grid.SetColumn(this.labelSupport, 9);
        Grid.SetRow(this.labelSupport, 2);
        this.gridOptions.Children.Add(this.labelSupport);

        // User
        this.boxUser = new Label
        {
            VerticalTextAlignment = TextAlignment.Center,
            HorizontalTextAlignment = TextAlignment.Center,
            VerticalOptions = LayoutOptions.Fill,
            HorizontalOptions = LayoutOptions.Fill,
        };
        Grid.SetColumn(this.boxUser, 10);
        Grid.SetRow(this.boxUser, 0);
        Grid.SetRowSpan(this.boxUser, 1);
        this.gridOptions.Children.Add(this.boxUser);

        this.imgUser = new ImageButton
        {
            HorizontalOptions = LayoutOptions.FillAndExpand,
            VerticalOptions = LayoutOptions.FillAndExpand,
        };
        Grid.SetRow(this.imgUser, 1);
        Grid.SetColumn(this.imgUser, 10);
        this.imgUser.SetBinding(ImageButton.SourceProperty, new Binding("UserImage"));
        this.imgUser.SetBinding(ImageButton.CommandProperty, new Binding("UserPressedCommand"));
        this.imgUser.Clicked += this.imgUser_Clicked;
        this.gridOptions.Children.Add(this.imgUser);

        this.labelUser = new Label
        {
            VerticalTextAlignment = TextAlignment.Center,
            HorizontalTextAlignment = TextAlignment.Center,
            VerticalOptions = LayoutOptions.Fill,
            HorizontalOptions = LayoutOptions.Fill,
            FontSize = 18,
            FontAttributes = FontAttributes.Bold,
            LineBreakMode = LineBreakMode.NoWrap,
        };
        Grid.SetColumn(this.labelUser, 10);
        Grid.SetRowSpan(this.labelUser, 1);
        Grid.SetRow(this.labelUser, 2);
        this.labelUser.SetBinding(Label.TextProperty, new Binding("UserName"));
        this.gridOptions.Children.Add(this.labelUser);

        // Test environment notice
        var uatMessageLabel = new Label
        {
            BackgroundColor = Colors.Transparent,
            HorizontalOptions = LayoutOptions.Center,
            VerticalOptions = LayoutOptions.Start,
        };
        Grid.SetColumnSpan(uatMessageLabel, 11);
        Grid.SetRow(uatMessageLabel, 0);
        Grid.SetRowSpan(uatMessageLabel, 2);
        uatMessageLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("UATMessageVisible"));
        uatMessageLabel.SetBinding(Label.TextProperty, new Binding("UATMessage"));
        uatMessageLabel.SetDynamicResource(Label.TextColorProperty, "ErrorColor");
        this.gridOptions.Children.Add(uatMessageLabel);

        this.gridMainScreen.Children.Add(this.gridOptions);

        // The main content panel
        this.ContentViews = new Grid
        {
            Margin = new Thickness(0),
            Padding = new Thickness(0),
        };
        this.ContentViews.SetValue(VisualElement.BackgroundColorProperty, buttonBackgroundColor);
        Grid.SetRow(this.ContentViews, 1);

        this.FrameDashboardView = new Frame
        {
            Margin = new Thickness(0),
            Padding = new Thickness(0),
        };
        Grid.SetColumn(this.FrameDashboardView, 0);
        Grid.SetRow(this.FrameDashboardView, 0);
        this.FrameDashboardView.SetValue(VisualElement.BackgroundColorProperty, buttonBackgroundColor);
        this.FrameDashboardView.SetBinding(VisualElement.IsVisibleProperty, new Binding("DashboardViewIsVisible"));
        this.DashboardView = new global::BELVADOR.Views.DashboardView();
        this.FrameDashboardView.Content = this.DashboardView;
        this.ContentViews.Children.Add(this.FrameDashboardView);

        this.FrameCounterView = new Frame
        {
            Margin = new Thickness(0),
            Padding = new Thickness(0),
        };
        Grid.SetColumn(this.FrameCounterView, 0);
        Grid.SetRow(this.FrameCounterView, 0);
        this.FrameCounterView.SetValue(VisualElement.BackgroundColorProperty, buttonBackgroundColor);
        this.FrameCounterView.SetBinding(VisualElement.IsVisibleProperty, new Binding("CounterViewIsVisible"));
        this.ContentViews.Children.Add(this.FrameCounterView);

        this.FrameBagDropView = new Frame
        {
            Margin = new Thickness(0),
            Padding = new Thickness(0),
        };
        Grid.SetColumn(this.FrameBagDropView, 0);
        Grid.SetRow(this.FrameBagDropView, 0);
        this.FrameBagDropView.SetValue(VisualElement.BackgroundColorProperty, buttonBackgroundColor);
        this.FrameBagDropView.SetBinding(VisualElement.IsVisibleProperty, new Binding("BagDropViewIsVisible"));
        this.ContentViews.Children.Add(this.FrameBagDropView);

        this.FrameCollectView = new Frame
        {
            Margin = new Thickness(0),
            Padding = new Thickness(0),
        };
        Grid.SetColumn(this.FrameCollectView, 0);
        Grid.SetRow(this.FrameCollectView, 0);
        this.FrameCollectView.SetValue(VisualElement.BackgroundColorProperty, buttonBackgroundColor);
        this.FrameCollectView.SetBinding(VisualElement.IsVisibleProperty, new Binding("CollectViewIsVisible"));
        this.ContentViews.Children.Add(this.FrameCollectView);

        this.FrameBinsView = new Frame
        {
            Margin = new Thickness(0),
            Padding = new Thickness(0),
        };
        Grid.SetColumn(this.FrameBinsView, 0);
        Grid.SetRow(this.FrameBinsView, 0);
        this.FrameBinsView.SetValue(VisualElement.BackgroundColorProperty, buttonBackgroundColor);
        this.FrameBinsView.SetBinding(VisualElement.IsVisibleProperty, new Binding("BinsViewIsVisible"));
        this.ContentViews.Children.Add(this.FrameBinsView);

        this.FrameManifestView = new Frame
        {
            Margin = new Thickness(0),
            Padding = new Thickness(0),
        };
        Grid.SetColumn(this.FrameManifestView, 0);
        Grid.SetRow(this.FrameManifestView, 0);
        this.FrameManifestView.SetValue(VisualElement.BackgroundColorProperty, buttonBackgroundColor);
        this.FrameManifestView.SetBinding(VisualElement.IsVisibleProperty, new Binding("ManifestViewIsVisible"));
        this.ContentViews.Children.Add(this.FrameManifestView);

        this.FrameSyncView = new Frame
        {
            Margin = new Thickness(0),
            Padding = new Thickness(0),
        };
        Grid.SetColumn(this.FrameSyncView, 0);
        Grid.SetRow(this.FrameSyncView, 0);
        this.FrameSyncView.SetValue(VisualElement.BackgroundColorProperty, buttonBackgroundColor);
        this.FrameSyncView.SetBinding(VisualElement.IsVisibleProperty, new Binding("SyncViewIsVisible"));
        this.ContentViews.Children.Add(this.FrameSyncView);

        this.FrameReportsView = new Frame
        {
            Margin = new Thickness(0),
            Padding = new Thickness(0),
        };
        Grid.SetColumn(this.FrameReportsView, 0);
        Grid.SetRow(this.FrameReportsView, 0);
        this.FrameReportsView.SetValue(VisualElement.BackgroundColorProperty, buttonBackgroundColor);
        this.FrameReportsView.SetBinding(VisualElement.IsVisibleProperty, new Binding("ReportsViewIsVisible"));
        this.ContentViews.Children.Add(this.FrameReportsView);

        this.FrameSettingsView = new Frame
        {
            Margin = new Thickness(0),
            Padding = new Thickness(0),
        };
        Grid.SetColumn(this.FrameSettingsView, 0);
        Grid.SetRow(this.FrameSettingsView, 0);
        this.FrameSettingsView.SetValue(VisualElement.BackgroundColorProperty, buttonBackgroundColor);
        this.FrameSettingsView.SetBinding(VisualElement.IsVisibleProperty, new Binding("SettingsViewIsVisible"));
        this.ContentViews.Children.Add(this.FrameSettingsView);

        this.FrameSupportView = new Frame
        {
            Margin = new Thickness(0),
            Padding = new Thickness(0),
        };
        Grid.SetColumn(this.FrameSupportView, 0);
        Grid.SetRow(this.FrameSupportView, 0);
        this.FrameSupportView.SetValue(VisualElement.BackgroundColorProperty, buttonBackgroundColor);
        this.FrameSupportView.SetBinding(VisualElement.IsVisibleProperty, new Binding("SupportViewIsVisible"));
        this.ContentViews.Children.Add(this.FrameSupportView);

        this.FrameUserView = new Frame
        {
            Margin = new Thickness(0),
            Padding = new Thickness(0),
        };
        Grid.SetColumn(this.FrameUserView, 0);
        Grid.SetRow(this.FrameUserView, 0);
        this.FrameUserView.SetBinding(VisualElement.IsVisibleProperty, new Binding("UserViewIsVisible"));
        this.ContentViews.Children.Add(this.FrameUserView);

        this.gridMainScreen.Children.Add(this.ContentViews);

        this.Content = this.gridMainScreen;
    }
}
