// Stands in for Microsoft.AspNetCore.Components.WebView.Maui (BlazorWebView, RootComponent,
// AddMauiBlazorWebView). The web view is a renderer: this one holds its host page and root components
// (BlazorPopupView.xaml) and, when its page appears, renders each root component through the served
// Microsoft.AspNetCore.Components renderer (no display), so the components' own life cycle runs. Its own assembly, named like the package's: MAUI's XAML loader takes
// types for the default MAUI xmlns only from assemblies whose names start with Microsoft or System.
using System.Collections.ObjectModel;
using Microsoft.AspNetCore.Components.RenderTree;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging.Abstractions;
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

        Page _page;

        protected override void OnParentChanged()
        {
            base.OnParentChanged();
            HookPage();
        }

        // XAML adds the view to its grid before the grid is put on the page, so the page is found
        // only once the page's window reaches the view.
        protected override void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            if (propertyName == nameof(Window)) HookPage();
        }

        void HookPage()
        {
            var page = GetPage();
            if (page == _page) return;
            if (_page != null) _page.Appearing -= Render;
            _page = page;
            if (_page != null) _page.Appearing += Render;
        }

        Page GetPage()
        {
            Element e = this;
            while (e != null && e is not Page) e = e.Parent;
            return e as Page;
        }

        async void Render(object sender, EventArgs e)
        {
            var renderer = new ComponentRenderer();
            foreach (var root in RootComponents)
                await renderer.RenderAsync(root.ComponentType);
        }

        sealed class ComponentRenderer : Renderer
        {
            public ComponentRenderer() : base(new ServiceCollection().BuildServiceProvider(), NullLoggerFactory.Instance) { }

            public override Dispatcher Dispatcher { get; } = Dispatcher.CreateDefault();

            public Task RenderAsync(Type componentType) => Dispatcher.InvokeAsync(() =>
                RenderRootComponentAsync(AssignRootComponentId(InstantiateComponent(componentType))));

            protected override void HandleException(Exception exception) => Console.Error.WriteLine(exception);

            protected override Task UpdateDisplayAsync(in RenderBatch renderBatch) => Task.CompletedTask;
        }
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
        /// <summary>Nothing to register: the stand-in view renders with its own renderer.</summary>
        public static IServiceCollection AddMauiBlazorWebView(this IServiceCollection services) => services;
    }
}
