/*
 * Builds the sync screen in code as a white grid of three equal star columns, each a shadowed
 * frame holding a title, a separator and a list. The lists bind to AwaitingUpload, Uploaded and
 * ReferenceTables on a SyncViewModel. Sync Transactions runs SyncUploadsCommand, while the click
 * handlers call SyncTableAsync with a table name.
 */
using BELVADOR.Models.UIModels;
using BELVADOR.ViewModels;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using System;
using System.Linq;

namespace BELVADOR.Views;

public partial class SyncView : ContentView
{
	private Grid gridSyncpage;
	private Frame frameWaitingtoUpload;
	private Grid gridWaitingtoUpload;
	private CollectionView syncwaitingtouploadlistview;
	private Frame frameUploadedsync;
	private CollectionView syncuploadedlistview;
	private Frame frameCheckdatasync;
	private CollectionView synccheckdatalistview;

	public SyncView()
	{
		InitializeComponent();
		// The click handlers cast BindingContext to SyncViewModel, so it must stay that type.
		this.BindingContext = new SyncViewModel();
	}

	private void InitializeComponent()
	{
		this.BindingContext = new SyncViewModel();

		gridSyncpage = new Grid
		{
			BackgroundColor = Colors.White,
			AutomationId = "gridSyncpage",
		};
		gridSyncpage.RowDefinitions.Add(new RowDefinition(new GridLength(100, GridUnitType.Star)));
		gridSyncpage.ColumnDefinitions.Add(new ColumnDefinition(new GridLength(33, GridUnitType.Star)));
		gridSyncpage.ColumnDefinitions.Add(new ColumnDefinition(new GridLength(33, GridUnitType.Star)));
		gridSyncpage.ColumnDefinitions.Add(new ColumnDefinition(new GridLength(33, GridUnitType.Star)));

		// Waiting to process
		frameWaitingtoUpload = new Frame
		{
			Margin = new Thickness(1),
			Padding = new Thickness(1),
			HasShadow = true,
		};

		gridWaitingtoUpload = new Grid();
		gridWaitingtoUpload.RowDefinitions.Add(new RowDefinition(new GridLength(8, GridUnitType.Star)));
		gridWaitingtoUpload.RowDefinitions.Add(new RowDefinition(new GridLength(77, GridUnitType.Star)));
		gridWaitingtoUpload.RowDefinitions.Add(new RowDefinition(new GridLength(1, GridUnitType.Star)));
		gridWaitingtoUpload.RowDefinitions.Add(new RowDefinition(new GridLength(10, GridUnitType.Star)));
		gridWaitingtoUpload.ColumnDefinitions.Add(new ColumnDefinition(new GridLength(0, GridUnitType.Star)));
		gridWaitingtoUpload.ColumnDefinitions.Add(new ColumnDefinition(new GridLength(90, GridUnitType.Star)));

		var waitingLabel = new Label
		{
			Text = "Waiting to process",
			FontSize = 21,
			VerticalOptions = LayoutOptions.CenterAndExpand,
			HorizontalOptions = LayoutOptions.Center,
		};
		Grid.SetColumn(waitingLabel, 1);
		gridWaitingtoUpload.Children.Add(waitingLabel);

		var waitingSeparator = new BoxView
		{
			HorizontalOptions = LayoutOptions.FillAndExpand,
			VerticalOptions = LayoutOptions.Start,
			HeightRequest = 1,
			Color = Colors.LightGray,
		};
		Grid.SetColumnSpan(waitingSeparator, 2);
		Grid.SetRow(waitingSeparator, 1);
		gridWaitingtoUpload.Children.Add(waitingSeparator);

		syncwaitingtouploadlistview = new CollectionView
		{
			AutomationId = "syncwaitingtouploadlistview",
			SelectionMode = SelectionMode.Single,
			VerticalScrollBarVisibility = ScrollBarVisibility.Never,
			HorizontalScrollBarVisibility = ScrollBarVisibility.Never,
			ItemTemplate = new DataTemplate(LoadAwaitingUploadTemplate),
		};
		Grid.SetRow(syncwaitingtouploadlistview, 1);
		Grid.SetColumnSpan(syncwaitingtouploadlistview, 2);
		syncwaitingtouploadlistview.SetBinding(ItemsView.ItemsSourceProperty, new Binding("AwaitingUpload"));
		gridWaitingtoUpload.Children.Add(syncwaitingtouploadlistview);

		var syncTransactionsButton = new Button
		{
			AutomationId = "ButtonSyncTransactions",
			FontAttributes = FontAttributes.Bold,
			Text = "Sync Transactions",
			TextColor = Colors.White,
			Padding = new Thickness(5),
			HorizontalOptions = LayoutOptions.FillAndExpand,
			VerticalOptions = LayoutOptions.FillAndExpand,
		};
		syncTransactionsButton.SetBinding(Button.CommandProperty, new Binding("SyncUploadsCommand"));
		syncTransactionsButton.SetBinding(VisualElement.IsEnabledProperty, new Binding("SyncUploadsEnabled"));
		Grid.SetColumnSpan(syncTransactionsButton, 2);
		Grid.SetRow(syncTransactionsButton, 3);
		gridWaitingtoUpload.Children.Add(syncTransactionsButton);

		frameWaitingtoUpload.Content = gridWaitingtoUpload;
		gridSyncpage.Children.Add(frameWaitingtoUpload);

		// Recently uploaded
		frameUploadedsync = new Frame
		{
			AutomationId = "FrameUploadSync",
			Margin = new Thickness(1),
			Padding = new Thickness(1),
			HasShadow = true,
		};
		Grid.SetColumn(frameUploadedsync, 1);

		var uploadGrid = new Grid
		{
			AutomationId = "GridUpload",
		};
		uploadGrid.RowDefinitions.Add(new RowDefinition(new GridLength(8, GridUnitType.Star)));
		uploadGrid.RowDefinitions.Add(new RowDefinition(new GridLength(77, GridUnitType.Star)));
		uploadGrid.RowDefinitions.Add(new RowDefinition(new GridLength(10, GridUnitType.Star)));
		uploadGrid.ColumnDefinitions.Add(new ColumnDefinition(new GridLength(7, GridUnitType.Star)));
		uploadGrid.ColumnDefinitions.Add(new ColumnDefinition(new GridLength(85, GridUnitType.Star)));

		var uploadLabel = new Label
		{
			Text = "Recently uploaded",
			AutomationId = "LabelUpload",
			FontSize = 21,
			VerticalOptions = LayoutOptions.CenterAndExpand,
			HorizontalOptions = LayoutOptions.Center,
		};
		Grid.SetColumnSpan(uploadLabel, 2);
		Grid.SetColumn(uploadLabel, 0);
		uploadGrid.Children.Add(uploadLabel);

		var uploadSeparator = new BoxView
		{
			HorizontalOptions = LayoutOptions.FillAndExpand,
			AutomationId = "Box2",
			VerticalOptions = LayoutOptions.Start,
			HeightRequest = 1,
			Color = Colors.LightGray,
		};
		Grid.SetColumnSpan(uploadSeparator, 2);
		Grid.SetRow(uploadSeparator, 1);
		uploadGrid.Children.Add(uploadSeparator);

		syncuploadedlistview = new CollectionView
		{
			AutomationId = "syncuploadedlistview",
			HorizontalScrollBarVisibility = ScrollBarVisibility.Never,
			ItemTemplate = new DataTemplate(LoadUploadedTemplate),
		};
		Grid.SetRow(syncuploadedlistview, 1);
		Grid.SetRowSpan(syncuploadedlistview, 2);
		Grid.SetColumnSpan(syncuploadedlistview, 2);
		syncuploadedlistview.SetBinding(ItemsView.ItemsSourceProperty, new Binding("Uploaded"));
		uploadGrid.Children.Add(syncuploadedlistview);

		frameUploadedsync.Content = uploadGrid;
		gridSyncpage.Children.Add(frameUploadedsync);

		// Reference data
		frameCheckdatasync = new Frame
		{
			AutomationId = "frameCheckdatasync",
			Margin = new Thickness(1),
			Padding = new Thickness(1),
			HasShadow = true,
		};
		Grid.SetColumn(frameCheckdatasync, 2);

		var downloadGrid = new Grid
		{
			AutomationId = "GridDownload",
		};
		CompressedLayout.SetIsHeadless(downloadGrid, true);
		downloadGrid.RowDefinitions.Add(new RowDefinition(new GridLength(8, GridUnitType.Star)));
		downloadGrid.RowDefinitions.Add(new RowDefinition(new GridLength(77, GridUnitType.Star)));
		downloadGrid.RowDefinitions.Add(new RowDefinition(new GridLength(10, GridUnitType.Star)));
		downloadGrid.ColumnDefinitions.Add(new ColumnDefinition(new GridLength(15, GridUnitType.Star)));
		downloadGrid.ColumnDefinitions.Add(new ColumnDefinition(new GridLength(85, GridUnitType.Star)));

		var referenceLabel = new Label
		{
			Text = "Reference data",
			FontSize = 21,
			VerticalOptions = LayoutOptions.CenterAndExpand,
			HorizontalOptions = LayoutOptions.Center,
		};
		Grid.SetColumnSpan(referenceLabel, 2);
		Grid.SetColumn(referenceLabel, 0);
		downloadGrid.Children.Add(referenceLabel);

		var referenceSeparator = new BoxView
		{
			HorizontalOptions = LayoutOptions.FillAndExpand,
			VerticalOptions = LayoutOptions.Start,
			HeightRequest = 1,
			Color = Colors.LightGray,
		};
		Grid.SetColumnSpan(referenceSeparator, 2);
		Grid.SetRow(referenceSeparator, 1);
		downloadGrid.Children.Add(referenceSeparator);

		synccheckdatalistview = new CollectionView
		{
			AutomationId = "synccheckdatalistview",
			SelectionMode = SelectionMode.Single,
			HorizontalScrollBarVisibility = ScrollBarVisibility.Never,
			ItemTemplate = new DataTemplate(LoadReferenceTableTemplate),
		};
		Grid.SetRow(synccheckdatalistview, 1);
		Grid.SetRowSpan(synccheckdatalistview, 1);
		Grid.SetColumnSpan(synccheckdatalistview, 2);
		synccheckdatalistview.SetBinding(ItemsView.ItemsSourceProperty, new Binding("ReferenceTables"));
		downloadGrid.Children.Add(synccheckdatalistview);

		var syncAllButton = new Button
		{
			FontAttributes = FontAttributes.Bold,
			TextColor = Colors.White,
			Padding = new Thickness(5),
			HorizontalOptions = LayoutOptions.FillAndExpand,
			VerticalOptions = LayoutOptions.FillAndExpand,
		};
		syncAllButton.SetBinding(Button.TextProperty, new Binding("SyncAllText"));
		syncAllButton.Clicked += SyncAll_Clicked;
		syncAllButton.SetBinding(VisualElement.IsEnabledProperty, new Binding("SyncAllEnabled"));
		Grid.SetColumnSpan(syncAllButton, 2);
		Grid.SetRow(syncAllButton, 2);
		downloadGrid.Children.Add(syncAllButton);

		frameCheckdatasync.Content = downloadGrid;
		gridSyncpage.Children.Add(frameCheckdatasync);

		this.Content = gridSyncpage;
	}

	/// <summary>
	/// The "Waiting to process" rows: the status, type, reference and error row of .3, its error
	/// text coloured per item.
	/// </summary>
	private object LoadAwaitingUploadTemplate() => new SyncItemTemplate().LoadDataTemplate();

	/// <summary>
	/// The "Recently uploaded" rows: the same row as built by .2.
	/// </summary>
	private object LoadUploadedTemplate() => CreateSyncItemTemplate().CreateContent();

	/// <summary>
	/// The "Reference data" rows, each with its own Sync button (.4).
	/// </summary>
	private object LoadReferenceTableTemplate() => LoadDataTemplate();

	/// <summary>
	/// Downloads the row's table through the sync popup.
	/// </summary>
	private async void Sync_Clicked(object sender, EventArgs e)
	{
		// The sender's context is the row's item, and senders bound to anything other than a
		// SyncRefItem do nothing.
		if (((VisualElement)sender).BindingContext is SyncRefItem item)
			await ((SyncViewModel)BindingContext).SyncTableAsync(item.TableName);
	}

	/// <summary>
	/// Downloads every reference table through the sync popup.
	/// </summary>
	private async void SyncAll_Clicked(object sender, EventArgs e)
	{
		// "All" is passed as the table name.
		await ((SyncViewModel)BindingContext).SyncTableAsync("All");
	}

	/// <summary>
	/// A tap on a reference row only records activity.
	/// </summary>
	private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
	{
		// Stored as UTC.
		BELVADOR.Setting.Settings.LastActiveTime = DateTime.Now.ToUniversalTime();
	}
}
