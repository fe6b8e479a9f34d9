/*
 * Builds the item template for a sync list, where each item becomes a white frame holding a grid
 * with a status image on the left and name, reference and error text stacked to its right. The
 * factory lambda runs once for each item it creates, so every item gets its own controls and its
 * own name scope. The four bindings set no source, so they resolve against each item's binding
 * context, whose StatusImage, Name, Reference and ErrorMessage properties supply the content.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Graphics;

namespace BELVADOR.Views
{
    public partial class SyncView : ContentView
    {
        private DataTemplate CreateSyncItemTemplate() => new DataTemplate(() =>
        {
            var frame = new Frame();
            // Each frame gets its own name scope, so the image name registered below stays unique
            // per item instead of clashing across items.
            INameScope nameScope = new NameScope();
            NameScope.SetNameScope(frame, nameScope);
            frame.BackgroundColor = Colors.White;
            frame.Margin = new Thickness(1);
            frame.Padding = new Thickness(1);

            var grid = new Grid();
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            // The three auto rows size to the labels and the star row takes any leftover height,
            // so the image spanning all four rows can be taller than the text.
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            // Star widths total 104, so column 0 gets 5/104 of the width (about 48 of every 1000
            // units), column 1 is an empty 1/104 gap and column 2 takes the rest.
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(5, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(98, GridUnitType.Star) });

            var statusImage = new Image
            {
                HeightRequest = 25,
                WidthRequest = 25,
                Aspect = Aspect.AspectFit,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center
            };
            nameScope.RegisterName("Transactionsyncimage", statusImage);
            // StyleId is filled only when nothing has set it yet, so any existing value is kept.
            if (statusImage.StyleId == null)
                statusImage.StyleId = "Transactionsyncimage";
            Grid.SetRow(statusImage, 0);
            statusImage.SetBinding(Image.SourceProperty, new Binding("StatusImage"));
            Grid.SetRowSpan(statusImage, 4);
            grid.Children.Add(statusImage);

            var nameLabel = new Label
            {
                VerticalOptions = LayoutOptions.Center,
                FontSize = 14,
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.Start
            };
            Grid.SetColumn(nameLabel, 2);
            nameLabel.SetBinding(Label.TextProperty, new Binding("Name"));
            grid.Children.Add(nameLabel);

            var referenceLabel = new Label
            {
                FontSize = 14,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Start,
                LineBreakMode = LineBreakMode.NoWrap
            };
            Grid.SetColumn(referenceLabel, 2);
            Grid.SetRow(referenceLabel, 1);
            referenceLabel.SetBinding(Label.TextProperty, new Binding("Reference"));
            grid.Children.Add(referenceLabel);

            var errorLabel = new Label
            {
                FontSize = 14,
                LineBreakMode = LineBreakMode.NoWrap
            };
            Grid.SetColumn(errorLabel, 2);
            Grid.SetRow(errorLabel, 2);
            // A dynamic resource, unlike a fixed color, follows later changes to ErrorColor in the
            // resources.
            errorLabel.SetDynamicResource(Label.TextColorProperty, "ErrorColor");
            errorLabel.VerticalOptions = LayoutOptions.Center;
            errorLabel.HorizontalOptions = LayoutOptions.Start;
            errorLabel.SetBinding(Label.TextProperty, new Binding("ErrorMessage"));
            grid.Children.Add(errorLabel);

            frame.Content = grid;
            return frame;
        });
    }
}
