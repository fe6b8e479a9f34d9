/*
 * Models one material line on the transaction screen and on receipts: quantity, unit and total
 * refund, a preformatted amount string, image names, and the bays that can take it. MaterialBay
 * keeps only the type and the chosen bay and asset.
 */
using BELVADOR.Models.Sqlite;
using System.Collections.Generic;

namespace BELVADOR.Models
{
    public class UITransactionMaterial
    {
        public string MaterialTypeDescription { get; set; }
        public string MaterialTypeId { get; set; }
        public bool Enabled { get; set; }
        public string MaterialTypeImage { get; set; }
        public string MaterialTypeImageSelected { get; set; }
        public int Quantity { get; set; }
        public double RefundAmount { get; set; }
        /// <summary>
        /// FormatedRefundAmount is separate text, so it has to be set again whenever RefundAmount
        /// changes or the two will disagree.
        /// </summary>
        public string FormatedRefundAmount { get; set; }
        public string BayDescription { get; set; }
        public double UnitRefundAmount { get; set; }
        public List<ShipperUnit> Bays { get; set; }
        public List<string> BayList { get; set; }
        public string SelectedBay { get; set; }
        public string SelectedAssetId { get; set; }

        /// <summary>
        /// Both bay lists start empty rather than null, so callers can add to them or loop over
        /// them without a null check.
        /// </summary>
        public UITransactionMaterial()
        {
            Bays = new List<ShipperUnit>();
            BayList = new List<string>();
        }
    }


    public class MaterialBay
    {
        public string MaterialTypeDescription { get; set; }
        public string MaterialTypeId { get; set; }
        public string SelectedBay { get; set; }
        public string SelectedAssetId { get; set; }
    }
}
