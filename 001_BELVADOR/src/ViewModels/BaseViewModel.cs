using BELVADOR.Database;
using BELVADOR.Services;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Text.Json;

namespace BELVADOR.ViewModels
{
    /// <summary>
    /// Base of the view models: change notification, the page title, and the helpers they share.
    /// </summary>
    public partial class BaseViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public string Title { get; set; }

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// "6.1.0" gives 6100; anything that is not three numbers gives 0.
        /// </summary>
        public int VersionValue(string VersionString) => SyncTransactionService.VersionValue(VersionString);

        public void ShowUserError(string title, string message, string button)
        {
            MainThread.BeginInvokeOnMainThread(async () =>
                await ServiceLocator.PopupService.Display(new BELVADOR.Views.Popups.ConfirmationPopupView("", title, message, button)));
        }

        protected virtual void SelectionPopup_Disappearing(object sender, EventArgs e)
        {
        }
    }
}
