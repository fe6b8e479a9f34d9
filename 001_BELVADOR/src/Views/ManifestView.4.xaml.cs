/*
 * Builds the item template for recent manifest records in the view's constructor. Each item
 * becomes a white frame holding a one-row grid of four labels, bound by property name to
 * CreatedOn, ManifestId, ProcessorName and StatusDescription. The frame carries a tap recognizer
 * wired to TapGestureRecognizer_Tapped, so a tap on a row goes to that handler. The factory runs
 * once per displayed item, so each row gets its own frame, grid, labels and recognizer.
 */
using BELVADOR.Model;
using BELVADOR.Enum;
using BELVADOR.Services;
using BELVADOR.Database;
using BELVADOR.Utility;

using CommunityToolkit.Maui.Storage;

using Serilog;

namespace BELVADOR.Views;

public partial class ManifestView : ContentView 
{
    #region Construction
    public ManifestView()
    {
        // Loads the XAML-defined tree before the template is built and assigned.
        InitializeComponent();
        // The lambda is a factory that is invoked for each rendered item rather than once here, so
        // nothing created inside it is shared between rows.
        RecentRecordsDataTemplate = new DataTemplate(() => {
            var frame = new Frame
            {
                AutomationId = "FrameRecent",
                Margin = new Thickness(2, 2, 20, 2),
                Padding = new Thickness(5, 5, 5, 5),
                BackgroundColor = Colors.White
            };
            // The recognizer sits on the frame rather than on a label, so the whole row area,
            // padding included, responds to a tap.
            var tapGesture = new TapGestureRecognizer();
            tapGesture.Tapped += TapGestureRecognizer_Tapped;
            frame.GestureRecognizers.Add(tapGesture);
            // Star widths are proportional: with 400 units available the columns get 100, 160, 100
            // and 40 for date, manifest id, processor and status.
            var grid = new Grid
            {
                AutomationId = "GridRecent2",
                RowDefinitions =
                {
                    new RowDefinition { Height = new GridLength(50, GridUnitType.Star) },
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(25, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(40, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(25, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(10, GridUnitType.Star) } 
                }
            };
            var createdOnLabel = new Label
            {
                AutomationId = "labelCreatedOn",
                StyleId = "CreatedOn",
                FontAttributes = FontAttributes.None,
                FontSize = 14,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.Start
            };
            // Each binding resolves against the item's BindingContext. A property name that does
            // not match leaves the label empty rather than throwing.
            createdOnLabel.SetBinding(Label.TextProperty, "CreatedOn");
            Grid.SetRowSpan(createdOnLabel, 2);
            var manifestNumberLabel = new Label
            {
                AutomationId = "LabelmanifestId",
                StyleId = "ManifestId",
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.Start,
                FontAttributes = FontAttributes.None,
                FontSize = 14
            };  
            manifestNumberLabel.SetBinding(Label.TextProperty, "ManifestId");
            Grid.SetColumn(manifestNumberLabel, 1);
            Grid.SetColumnSpan(manifestNumberLabel, 1);
            var processorNameLabel = new Label
            {
                AutomationId = "LabelProcessorname",
                StyleId = "ProcessorName",
                VerticalOptions = LayoutOptions.CenterAndExpand,
                FontAttributes = FontAttributes.None,
                HorizontalOptions = LayoutOptions.Start,
                FontSize = 14
            };
            processorNameLabel.SetBinding(Label.TextProperty, "ProcessorName");
            Grid.SetColumn(processorNameLabel, 2);
            var statusLabel = new Label
            {
                AutomationId = "Labelstatus",
                StyleId = "Status",
                VerticalOptions = LayoutOptions.CenterAndExpand,
                FontAttributes = FontAttributes.None,
                HorizontalOptions = LayoutOptions.Start,
                FontSize = 14,

            };
            statusLabel.SetBinding(Label.TextProperty, "StatusDescription");
            Grid.SetColumn(statusLabel, 3);
            
            // Where each label appears comes from the attached Grid column values set above, not
            // from the order in which the labels are added.
            grid.Children.Add(createdOnLabel);
            grid.Children.Add(manifestNumberLabel);
            grid.Children.Add(processorNameLabel);
            grid.Children.Add(statusLabel);

            frame.Content = grid;

            return frame;
        });
    }
    #endregion

}
