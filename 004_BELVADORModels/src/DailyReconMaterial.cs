/*
 * Holds the counted quantities for one material type in a reconciliation, as day figures and WTD
 * figures, each split into total, CRP, scheme and other.
 */
using BELVADOR.Models.Sqlite;

namespace BELVADOR.Models
{
    public class DailyReconMaterial
    {
        public string MaterialTypeDescription { get; set; }
        public string MaterialTypeId { get; set; }
        public int DailyQtyTotal { get; set; }
        public int DailyQtyCRP { get; set; }
        public int DailyQtyScheme { get; set; }
        public int DailyQtyOther { get; set; }

        /// <summary>
        /// The WTD fields use the same four-way split as the daily ones, so code that fills one set
        /// can mirror the other.
        /// </summary>
        public int WTDQtyTotal { get; set; }
        public int WTDQtyCRP { get; set; }
        public int WTDQtyScheme { get; set; }
        public int WTDQtyOther { get; set; }
    }

}
