using System.Windows.Input;
using BELVADOR.Models.Sqlite;
using BELVADOR.Services;
using BELVADOR.Setting;

namespace BELVADOR.ViewModels
{
    /// <summary>
    /// Popup view model that finds containers (products) by name or by barcode in the local
    /// product table, so the operator can see which material type a container belongs to.
    /// </summary>
    public class ContainerSearchPopupViewModel : BaseViewModel
    {
        #region Fields
        private string _SearchText;
        private string _Message;
        private bool _ItemsVisible;
        private List<Product> _Items = new();
        #endregion

        #region Properties
        public string SearchText
        {
            get { return _SearchText; }
            set
            {
                if (string.Equals(_SearchText, value, StringComparison.Ordinal))
                    return;
                _SearchText = value;
                OnPropertyChanged(nameof(SearchText));
            }
        }

        public string Message
        {
            get { return _Message; }
            set
            {
                if (string.Equals(_Message, value, StringComparison.Ordinal))
                    return;
                _Message = value;
                OnPropertyChanged(nameof(Message));
            }
        }

        public bool ItemsVisible
        {
            get { return _ItemsVisible; }
            set
            {
                if (_ItemsVisible == value)
                    return;
                _ItemsVisible = value;
                OnPropertyChanged(nameof(ItemsVisible));
            }
        }

        public List<Product> Items
        {
            get { return _Items; }
            set
            {
                _Items = value;
                OnPropertyChanged(nameof(Items));
            }
        }

        public ICommand ClosePressedCommand { get; }
        public ICommand SearchPressedCommand { get; }
        #endregion

        public ContainerSearchPopupViewModel()
        {
            Title = "Container search";
            ClosePressedCommand = new Command(async () => await ServiceLocator.PopupService.Close());
            SearchPressedCommand = new Command(() =>
            {
                if (SearchText != null && long.TryParse(SearchText, out _)) BarcodeSearch(SearchText);
                else SearchItems(SearchText);
            });
        }

        /// <summary>
        /// True for an 8, 12, 13 or 14 digit GTIN whose last digit is the GS1 check digit of the
        /// others (weights 3 and 1 from the right).
        /// </summary>
        public bool IsValidGtin(string code)
        {
            if (string.IsNullOrEmpty(code) || !code.All(char.IsDigit)) return false;
            if (code.Length != 8 && code.Length != 12 && code.Length != 13 && code.Length != 14) return false;

            int sum = 0;
            for (int i = code.Length - 2, weight = 3; i >= 0; i--, weight = 4 - weight)
            {
                sum += (code[i] - '0') * weight;
            }
            int check = (10 - sum % 10) % 10;
            return check == code[^1] - '0';
        }

        /// <summary>
        /// Finds the products whose barcode holds the code.
        /// </summary>
        public void BarcodeSearch(string code)
        {
            Settings.LastActiveTime = DateTime.Now.ToUniversalTime();
            ShowResults(App.App.Database.FindProductsByBarCode(code ?? string.Empty), code);
        }

        /// <summary>
        /// Finds the products whose name holds the text; a blank text clears the list.
        /// </summary>
        public void SearchItems(string text)
        {
            Settings.LastActiveTime = DateTime.Now.ToUniversalTime();
            if (string.IsNullOrWhiteSpace(text))
            {
                Items = new List<Product>();
                ItemsVisible = false;
                Message = string.Empty;
                return;
            }
            ShowResults(App.App.Database.FindProductsByName(text), text);
        }

        private void ShowResults(List<Product> products, string text)
        {
            Items = products ?? new List<Product>();
            ItemsVisible = Items.Count > 0;
            Message = Items.Count > 0 ? string.Empty : $"No containers found for \"{text}\"";
        }
    }
}
