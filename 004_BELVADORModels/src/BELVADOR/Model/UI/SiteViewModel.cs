using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace BELVADOR.Model.UI
{
    /// <summary>
    /// Base of the site screens' view models: change notification.
    /// </summary>
    public class SiteViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
