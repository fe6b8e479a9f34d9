/*
 * Builds, in code, the visual tree for one entry in a sync list: a white frame that holds a grid
 * with a status icon on the left and name, reference and error text to its right. Each call to
 * LoadDataTemplate creates a fresh, separate tree. All bindings are plain paths with no source, so
 * they resolve against whatever binding context the frame inherits, normally the list item it
 * shows.
 */
using BELVADOR.Services;
using BELVADOR.ViewModels;
using Microsoft.Maui.Controls.Internals;
#pragma warning disable XFOBS0001

namespace BELVADOR.Views;


public partial class SyncView : ContentView
{
    private sealed class SyncItemTemplate
    {
        internal object LoadDataTemplate()
        {
            var frame = new Frame
            {
                BackgroundColor = Colors.White,
                Margin = new Thickness(1),
                Padding = new Thickness(1)
            };

            // The frame gets its own name scope so the icon's registered name is looked up per
            // generated tree. Repeated rows then do not share or collide on that name.
            var scope = new NameScope();
            NameScope.SetNameScope(frame, scope);

            // Star widths are proportional: of 103 units, the icon column gets 5 (about 4.9%), a
            // 1-unit gap follows, and the text column gets 97 (about 94%). The last row is
            // star-sized and takes any height left after the three auto rows.
            var grid = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition(GridLength.Auto),
                    new RowDefinition(GridLength.Auto),
                    new RowDefinition(GridLength.Auto),
                    new RowDefinition(new GridLength(1, GridUnitType.Star))
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition(new GridLength(5, GridUnitType.Star)),
                    new ColumnDefinition(new GridLength(1, GridUnitType.Star)),
                    new ColumnDefinition(new GridLength(97, GridUnitType.Star))
                }
            };

            var statusImage = new Image
            {
                HeightRequest = 25,
                WidthRequest = 25,
                Aspect = Aspect.AspectFit,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center
            };
            ((INameScope)scope).RegisterName("Transactionsyncimage", statusImage);
            // StyleId is only filled in when still null, so a value set elsewhere is kept.
            if (statusImage.StyleId == null)
            {
                statusImage.StyleId = "Transactionsyncimage";
            }
            Grid.SetRow(statusImage, 0);
            statusImage.SetBinding(Image.SourceProperty, new Binding("StatusImage"));
            // Spanning all four rows keeps the icon vertically centred against the whole text
            // block, not just the name line.
            Grid.SetRowSpan(statusImage, 4);
            grid.Children.Add(statusImage);

            var nameLabel = new Label
            {
                AutomationId = "LabelName2",
                VerticalOptions = LayoutOptions.Center,
                FontSize = 14,
                LineBreakMode = LineBreakMode.NoWrap,
                HorizontalOptions = LayoutOptions.Start,
                FontAttributes = FontAttributes.Bold
            };
            Grid.SetColumn(nameLabel, 2);
            nameLabel.SetBinding(Label.TextProperty, new Binding("Name"));
            grid.Children.Add(nameLabel);

            var referenceLabel = new Label
            {
                AutomationId = "LabelReference2",
                LineBreakMode = LineBreakMode.NoWrap,
                FontSize = 14,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Start
            };
            Grid.SetColumn(referenceLabel, 2);
            Grid.SetColumnSpan(referenceLabel, 2);
            Grid.SetRow(referenceLabel, 1);
            referenceLabel.SetBinding(Label.TextProperty, new Binding("Reference"));
            grid.Children.Add(referenceLabel);

            var errorLabel = new Label
            {
                AutomationId = "LabelErrormessage2",
                LineBreakMode = LineBreakMode.NoWrap,
                FontSize = 14,
                FontAttributes = FontAttributes.None,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Start
            };
            Grid.SetColumn(errorLabel, 2);
            Grid.SetColumnSpan(errorLabel, 2);
            Grid.SetRow(errorLabel, 2);
            // Colour and text are bound separately, so the item decides how the error line is
            // tinted.
            errorLabel.SetBinding(Label.TextColorProperty, new Binding("ErrorColor"));
            errorLabel.SetBinding(Label.TextProperty, new Binding("ErrorMessage"));
            grid.Children.Add(errorLabel);

            frame.Content = grid;
            return frame;
        }
    }
}
