/*
 * Holds display rows for the reconciliation screens: one per material type with CRP, scheme, other
 * and total quantity, amount and GST, and one per day with the same totals. Values are stored as
 * given, and no total here is computed from its parts.
 */
using System;
using BELVADOR.Models.Sqlite;

namespace BELVADOR.Models.UIModels
{
    public class DailyMaterialTypeReconSummaryView
    {
        public string TransactionDateView { get; set; }
        public string MaterialTypeDescription { get; set; }
        public int CRPPaidQty { get; set; }
        public string Crp { get; set; }
        public double CRPPaidAmt { get; set; }
        public double CRPPaidGST { get; set; }
        public int SchemePaidQty { get; set; }
        public double SchemePaidAmt { get; set; }
        public double SchemePaidGST { get; set; }
        public int OtherQty { get; set; }
        public double OtherAmt { get; set; }
        public double OtherGST { get; set; }
        /// <summary>
        /// OtherVisible, OtherWidth and FontAttribute are display settings that the filling code
        /// chooses for each row.
        /// </summary>
        public bool OtherVisible { get; set; }
        /// <summary>
        /// OtherWidth pairs a number with a string in an unnamed tuple, read as Item1 and Item2.
        /// </summary>
        public (double, string) OtherWidth { get; set; }
        public int TotalQty { get; set; }
        public double TotalAmt { get; set; }
        public double TotalGST { get; set; }
        public string FontAttribute { get; set; }
        public double TotalPSF { get; set; }
    }

    public class DailyReconciliationSummaryView
    {
        /// <summary>
        /// Day keeps the real date while TransactionDateView holds its text, so sorting and
        /// filtering can use Day instead of parsing the text.
        /// </summary>
        public DateTime Day { get; set; }
        public string TransactionDateView { get; set; }
        public double SchemePaid { get; set; }
        public double CRPPaid { get; set; }
        public double OtherPaid { get; set; }
        public double TotalPaid { get; set; }

        public int SchemeQty { get; set; }
        public int CRPQty { get; set; }
        public int OtherQty { get; set; }
        public int TotalQty { get; set; }

        public double SchemeGST { get; set; }
        public double CRPGST { get; set; }
        public double OtherGST { get; set; }
        public double TotalGST { get; set; }
        public double TotalPSF { get; set; }
    }
}
