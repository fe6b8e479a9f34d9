// Stands in for CommunityToolkit.Maui: UseMauiCommunityToolkit and the toolkit XAML namespace
// (http://schemas.microsoft.com/dotnet/2022/maui/toolkit) with the converter App.xaml uses.
using System.Globalization;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Hosting;

[assembly: XmlnsDefinition("http://schemas.microsoft.com/dotnet/2022/maui/toolkit", "CommunityToolkit.Maui.Converters")]

namespace CommunityToolkit.Maui
{
    /// <summary>Registers the toolkit with the app.</summary>
    public static class AppBuilderExtensions
    {
        /// <summary>Nothing to register: the stand-in's converters need no set-up.</summary>
        public static MauiAppBuilder UseMauiCommunityToolkit(this MauiAppBuilder builder) => builder;
    }
}

namespace CommunityToolkit.Maui.Converters
{
    /// <summary>True when the value is a string that is neither null nor empty.</summary>
    public class IsStringNotNullOrEmptyConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
            value is string text && !string.IsNullOrEmpty(text);

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
            throw new NotSupportedException();
    }
}

// Namespaces the app imports without using any of their members; each needs a type to exist.
namespace CommunityToolkit.Maui.Core.Extensions { internal static class NamespaceAnchor { } }
namespace CommunityToolkit.Maui.Views { internal static class NamespaceAnchor { } }
namespace CommunityToolkit.Maui.Storage { internal static class NamespaceAnchor { } }
