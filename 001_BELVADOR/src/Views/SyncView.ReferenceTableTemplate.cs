/*
 * Builds, in C# with the CommunityToolkit.Maui.Markup fluent extensions, the row view for a sync
 * list: a white frame around a grid with a status icon, a bold name, an error message line and a
 * Sync button. Every value comes from bindings on the row's SyncRefItem, and the button shows only
 * while AllowSync is true. A button click goes to Sync_Clicked, and a tap on the frame goes to
 * TapGestureRecognizer_Tapped, both handlers of SyncView.
 */
using BELVADOR.Models.UIModels;
using CommunityToolkit.Maui.Markup;

namespace BELVADOR.Views;

public partial class SyncView : ContentView
{
	/// <summary>
	/// Builds one row. Every binding reads a SyncRefItem, so the row's BindingContext must be
	/// one. Columns split the width in star units 5:1:72:20; on 490 px the button column gets 100
	/// px.
	/// </summary>
	private View LoadDataTemplate()
	{
		// The Frame is the returned root, and the tap recognizer is attached to it after the
		// object initializer. No child uses column 1, so it only spaces the icon from the text.
		// Both labels use NoWrap, so a long name or error message is cut off rather than wrapped.
		return new Frame
		{
			BackgroundColor = Colors.White,
			Margin = new Thickness(1),
			Padding = new Thickness(1),
			Content = new Grid
			{
				RowDefinitions =
				{
					new RowDefinition { Height = GridLength.Auto },
					new RowDefinition { Height = GridLength.Auto },
					new RowDefinition { Height = new GridLength(1, GridUnitType.Star) }
				},
				ColumnDefinitions =
				{
					new ColumnDefinition { Width = new GridLength(5, GridUnitType.Star) },
					new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
					new ColumnDefinition { Width = new GridLength(72, GridUnitType.Star) },
					new ColumnDefinition { Width = new GridLength(20, GridUnitType.Star) }
				},
				Children =
				{
					new Image
					{
						// With no Column() call, the icon sits in column 0. AspectFit inside the
						// fixed 25 by 25 box keeps the image's proportions. The OneWay binding
						// lets the icon follow later changes to StatusImage.
						Aspect = Aspect.AspectFit,
						HeightRequest = 25,
						WidthRequest = 25,
						VerticalOptions = LayoutOptions.Center,
						HorizontalOptions = LayoutOptions.Center,
					}.Bind(Image.SourceProperty, getter: static (SyncRefItem vm) => vm.StatusImage , mode: BindingMode.OneWay)
					.Row(1).RowSpan(3)
					.Assign(out Image Transactionsyncimage),
					new Label
					{
						FontAttributes = FontAttributes.Bold,
						FontSize = 14,
						LineBreakMode = Microsoft.Maui.LineBreakMode.NoWrap,
						VerticalOptions = LayoutOptions.Center,
						HorizontalOptions = LayoutOptions.Start,
					}.Column(2).ColumnSpan(2).Row(0)
					.Bind(Label.TextProperty, getter: static (SyncRefItem vm) => vm.Name),
					new Label
					{
						LineBreakMode = Microsoft.Maui.LineBreakMode.NoWrap,
						TextColor = Colors.Black,
						FontSize = 14,
						FontAttributes = FontAttributes.None,
						VerticalOptions = LayoutOptions.Center,
						HorizontalOptions = LayoutOptions.Start,
					}.Column(2).ColumnSpan(2).Row(1)
					.Bind(Label.TextProperty, getter: static (SyncRefItem vm) => vm.ErrorMessage),

					new Button
					{
						Text = "Sync",
						FontSize = 14,
						FontAttributes = FontAttributes.Bold,
						TextColor = Colors.White,
						VerticalOptions = LayoutOptions.FillAndExpand,
						HorizontalOptions = LayoutOptions.FillAndExpand,
					}.Column(3).Row(0).RowSpan(2)
					.Assign(out Button Sync).Invoke(btn =>{btn.Clicked += Sync_Clicked; })
					.Bind(Button.IsVisibleProperty , getter: static (SyncRefItem vm) => vm.AllowSync)
				}
			}
		}
			.Invoke(frame => frame.GestureRecognizers.Add(new TapGestureRecognizer().Invoke(tap => tap.Tapped += TapGestureRecognizer_Tapped)));
	}
}
