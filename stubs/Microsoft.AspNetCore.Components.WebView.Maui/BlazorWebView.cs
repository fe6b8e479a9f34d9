// Stands in for Microsoft.AspNetCore.Components.WebView.Maui (BlazorWebView, RootComponent,
// AddMauiBlazorWebView). The web view is a renderer: this one only holds its host page and root
// components (BlazorPopupView.xaml). Its own assembly, named like the package's: MAUI's XAML loader takes
// types for the default MAUI xmlns only from assemblies whose names start with Microsoft or System.
using System.Collections.ObjectModel;
using Microsoft.Maui.Controls;

[assembly: XmlnsDefinition("http://schemas.microsoft.com/dotnet/2021/maui", "Microsoft.AspNetCore.Components.WebView.Maui")]

namespace Microsoft.AspNetCore.Components.WebView.Maui
{
    /// <summary>A view that renders Razor components from a host page.</summary>
    public class BlazorWebView : View
    {
        /// <summary>The HTML page the components are rendered into, e.g. wwwroot/index.html.</summary>
        public string HostPage { get; set; }

        public ObservableCollection<RootComponent> RootComponents { get; } = new();
    }

    /// <summary>A component rendered at the page element matching <see cref="Selector"/>.</summary>
    public class RootComponent
    {
        public string Selector { get; set; }

        public Type ComponentType { get; set; }
    }
}

namespace Microsoft.Extensions.DependencyInjection
{
    /// <summary>Registers the Blazor web view's services.</summary>
    public static class BlazorWebViewServiceCollectionExtensions
    {
        /// <summary>Nothing to register: the stand-in view renders nothing.</summary>
        public static IServiceCollection AddMauiBlazorWebView(this IServiceCollection services) => services;
    }
}
