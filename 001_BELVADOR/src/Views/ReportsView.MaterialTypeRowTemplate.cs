#region Usings

using BELVADOR.Enum;
using BELVADOR.Model;
using BELVADOR.Services;

#endregion

namespace BELVADOR.Views;

public partial class ReportsView : Microsoft.Maui.Controls.ContentView
{
    private sealed partial class MaterialTypeRowTemplate
    {
    }
}
