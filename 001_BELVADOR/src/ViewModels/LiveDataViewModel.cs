/*
 * Empty view model that declares INotifyPropertyChanged but adds no members to SiteViewModel.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using BELVADOR.Model;
using BELVADOR.Model.UI;

namespace BELVADOR.ViewModels
{
    public class LiveDataViewModel : SiteViewModel, INotifyPropertyChanged
    {
    }
}
