namespace BELVADOR.App;

/// <summary>
/// Shown while the app opens its database and settings.
/// </summary>
public class LoadingPage : ContentPage
{
    public LoadingPage()
    {
        Content = new VerticalStackLayout
        {
            VerticalOptions = LayoutOptions.Center,
            Children =
            {
                new ActivityIndicator { IsRunning = true },
                new Label { Text = "Loading...", HorizontalOptions = LayoutOptions.Center }
            }
        };
    }
}
