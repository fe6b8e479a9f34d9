using BELVADOR.Services;
using BELVADOR.Setting;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace BELVADOR.App.UI.Pages;

/// <summary>
/// The Razor page BlazorPopupView's web view renders (root component "#app"): it shows the
/// document HTML the popup put in the BlazorInjector and, once shown, prints it through the app's
/// document print service (the selected document printer). The desktop manifest HTML holds one
/// copy, so it is printed once per ManifestCopies; elsewhere the copies are already in the HTML.
/// </summary>
public class Counter : ComponentBase
{
    private string html;

    protected override void OnInitialized()
    {
        html = BELVADOR.App.App.myBlazorInjector?.HTMLString ?? string.Empty;
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.AddMarkupContent(0, html);
    }

    protected override void OnAfterRender(bool firstRender)
    {
        if (!firstRender || string.IsNullOrEmpty(html))
            return;
        try
        {
            int copies = DeviceInfo.Idiom == DeviceIdiom.Desktop ? Settings.ManifestCopies : 1;
            for (int i = 0; i < copies; i++)
            {
                ServiceLocator.GetService<BELVADOR.Models.Interfaces.IPrintService>().Print(html);
            }
            ServiceLocator.Logger.Information("Manifest printed, {Copies} copies", copies);
        }
        catch (Exception ex)
        {
            ServiceLocator.Logger.Error(ex, "Manifest print failed");
        }
    }
}
