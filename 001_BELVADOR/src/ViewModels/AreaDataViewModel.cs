/*
 * Holds two bindable color strings for the selected grid's foreground and background. Each setter
 * returns when the value is unchanged; otherwise it stores the value and raises the
 * PropertyChanged event declared in this class, passing the property's name.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using BELVADOR.Model;
using BELVADOR.Model.UI;

namespace BELVADOR.ViewModels
{
    public class AreaDataViewModel : SiteViewModel, INotifyPropertyChanged
    {
        string _SelectedGridForeColor;
        string _SelectedGridBackColor;
        public event PropertyChangedEventHandler PropertyChanged;

        public string SelectedGridForeColor
        {
            get { return _SelectedGridForeColor; }
            set
            {
                // String == compares contents, so assigning the same text again, or null over
                // null, raises nothing.
                if (_SelectedGridForeColor == value)
                    return;
                _SelectedGridForeColor = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(SelectedGridForeColor)));
            }
        }
        public string SelectedGridBackColor
        {
            get { return _SelectedGridBackColor; }
            set
            {
                if (_SelectedGridBackColor == value)
                    return;
                _SelectedGridBackColor = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(SelectedGridBackColor)));
            }
        }
    }
}
