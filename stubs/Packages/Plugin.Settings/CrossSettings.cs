// Stands in for Xam.Plugins.Settings (Plugin.Settings.CrossSettings, Plugin.Settings.Abstractions.ISettings),
// kept in MAUI Preferences.
using Microsoft.Maui.Storage;
using Plugin.Settings.Abstractions;

namespace Plugin.Settings.Abstractions
{
    /// <summary>Named values kept across runs.</summary>
    public interface ISettings
    {
        /// <summary>The value kept under <paramref name="key"/>, or <paramref name="defaultValue"/> when there is none.</summary>
        T GetValueOrDefault<T>(string key, T defaultValue);

        /// <summary>Keeps <paramref name="value"/> under <paramref name="key"/>.</summary>
        bool AddOrUpdateValue<T>(string key, T value);
    }
}

namespace Plugin.Settings
{
    /// <summary>The settings of this app.</summary>
    public static class CrossSettings
    {
        public static ISettings Current { get; } = new PreferencesSettings();

        sealed class PreferencesSettings : ISettings
        {
            public T GetValueOrDefault<T>(string key, T defaultValue) => Preferences.Default.Get(key, defaultValue);

            public bool AddOrUpdateValue<T>(string key, T value)
            {
                Preferences.Default.Set(key, value);
                return true;
            }
        }
    }
}
