using BELVADOR.Database;
using BELVADOR.Database.Services;
using Sentry;
using System.ComponentModel;
using System.Text.Json;
using BELVADOR.ApiRestHost;

namespace BELVADOR.ViewModels
{
    public partial class BaseViewModel : INotifyPropertyChanged
    { }
}
