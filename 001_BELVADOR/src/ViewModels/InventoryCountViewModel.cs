/*
 * Empty subclass of BaseViewModel with no members of its own.
 */
using BELVADOR.Model;
using System.Timers;
using BELVADOR.Enum;

namespace BELVADOR.ViewModels
{
    public class InventoryCountViewModel : BaseViewModel
    {
    }
}
