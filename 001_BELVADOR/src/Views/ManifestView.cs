/*
 * Declares part of a MAUI content view with a nested state type that holds no data.
 */
using Microsoft.Maui.Controls;

using BELVADOR.Services;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;
using System.Runtime.CompilerServices;

namespace BELVADOR.Views;

public partial class ManifestView : ContentView
{
    /// <summary>
    /// Private and sealed, so only ManifestView can use it and no type can derive from it.
    /// </summary>
    private sealed class ManifestState
    {
        public ManifestState()
        {
        }
    }
}
