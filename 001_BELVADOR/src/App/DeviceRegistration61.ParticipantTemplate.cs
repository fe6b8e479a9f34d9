/*
 * Builds the card shown for each item of a templated list: a white frame wraps a three-row grid,
 * whose middle row holds one large centred label bound to DisplayName, and the frame is returned
 * as the root.
 */
using BELVADOR.ViewModels;

namespace BELVADOR.App;

public partial class DeviceRegistration61 : global::Microsoft.Maui.Controls.ContentPage
{
	private sealed partial class ParticipantTemplate
	{
		/// <summary>
		/// Each call builds a new control tree, so no controls are shared between items.
		/// </summary>
		internal object LoadDataTemplate()
		{
			global::Microsoft.Maui.Controls.Label nameLabel;
			global::Microsoft.Maui.Controls.Grid layoutGrid;
			global::Microsoft.Maui.Controls.Frame cardFrame;
			cardFrame = new global::Microsoft.Maui.Controls.Frame() {Margin = new global::Microsoft.Maui.Thickness(2.0), Padding = new global::Microsoft.Maui.Thickness(1.0), BackgroundColor = global::Microsoft.Maui.Graphics.Colors.White};
			layoutGrid = new global::Microsoft.Maui.Controls.Grid() {BackgroundColor = global::Microsoft.Maui.Graphics.Colors.Transparent, RowSpacing = 2.0, Margin = new global::Microsoft.Maui.Thickness(0.0), Padding = new global::Microsoft.Maui.Thickness(0.0)};
			layoutGrid.RowDefinitions.Add(new global::Microsoft.Maui.Controls.RowDefinition() {Height = global::Microsoft.Maui.GridLength.Auto});
			layoutGrid.RowDefinitions.Add(new global::Microsoft.Maui.Controls.RowDefinition() {Height = global::Microsoft.Maui.GridLength.Auto});
			// Rows 0 and 2 stay empty, so with Auto height only the 2.0 row spacing sets them
			// apart from the label.
			layoutGrid.RowDefinitions.Add(new global::Microsoft.Maui.Controls.RowDefinition() {Height = global::Microsoft.Maui.GridLength.Auto});
			// Middle truncation keeps the start and end of a long name and drops its middle.
			nameLabel = new global::Microsoft.Maui.Controls.Label() {LineBreakMode = global::Microsoft.Maui.LineBreakMode.MiddleTruncation, FontSize = 28.0, VerticalOptions = global::Microsoft.Maui.Controls.LayoutOptions.Center, HorizontalTextAlignment = global::Microsoft.Maui.TextAlignment.Center, HorizontalOptions = global::Microsoft.Maui.Controls.LayoutOptions.Center};
			nameLabel.SetValue(global::Microsoft.Maui.Controls.Grid.ColumnProperty, 0);
			nameLabel.SetValue(global::Microsoft.Maui.Controls.Grid.RowProperty, 1);
			// The caption is the return point's display name.
			nameLabel.SetBinding(global::Microsoft.Maui.Controls.Label.TextProperty, "DisplayName");
			layoutGrid.Children.Add(nameLabel);
			// The item's binding context, set on the frame, is inherited by the label.
			cardFrame.Content = layoutGrid;
			return cardFrame;
		}
	}
}
