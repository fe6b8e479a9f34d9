/*
 * Empty subclass of BaseViewModel; it adds nothing beyond what BaseViewModel provides.
 */
using BELVADOR.Model;
using System.Timers;
using System.Security.Cryptography;
using BELVADOR.Enum;

namespace BELVADOR.ViewModels
{
    public class TimekeepingViewModel : BaseViewModel
    {
    }
}
