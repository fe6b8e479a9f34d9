using System;
using System.ComponentModel;
using SQLite;

namespace BELVADOR.Models.Sqlite
{
    /// <summary>
    /// A shipper unit (bin) held on this device: the same columns as ManifestedShipperUnit, with
    /// its own key. Listeners hear of changes raised through RaisePropertyChanged.
    /// </summary>
    public class ShipperUnit : INotifyPropertyChanged
    {
        /// <summary>
        /// The properties below are plain auto-properties, so setting them raises nothing; only a
        /// call to RaisePropertyChanged notifies listeners.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// sqlite-net assigns the key on insert.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public long Id { get; set; }
        public string AssetId { get; set; }
        public string MaterialTypeDescription { get; set; }
        public string BayDescription { get; set; }
        public string MaterialTypeImage { get; set; }
        public long Quantity { get; set; }
        public int State { get; set; }
        public decimal Weight { get; set; }
        public DateTime CreatedOn { get; set; }
        public decimal EmptyWeight { get; set; }
        public long ActiveEmployeeId { get; set; }
        public DateTime ActiveOn { get; set; }
        public long ClosedEmployeeId { get; set; }
        public DateTime ClosedOn { get; set; }
        public decimal? ConvertedWeight { get; set; }
        public string CoordinationId { get; set; }
        public long CreatedEmployeeId { get; set; }
        public long MaterialTypeId { get; set; }
        public string MaterialTypeMaterialTypeId { get; set; }
        public long TransactionQuantity { get; set; }
        public long TransactionQuantityRemote { get; set; }
        public long Version { get; set; }
        public bool AssetChecked { get; set; }

        /// <summary>
        /// Listeners subscribed on another thread are called on the caller's thread; no null check
        /// is made on propertyName.
        /// </summary>
        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
