// Stands in for Xam.Plugins.Settings: the app imports its two namespaces (Plugin.Settings,
// Plugin.Settings.Abstractions) and names the type ISettings; it calls none of its members.
namespace Plugin.Settings.Abstractions
{
    /// <summary>Named values kept across runs.</summary>
    public interface ISettings
    {
    }
}

namespace Plugin.Settings
{
}
