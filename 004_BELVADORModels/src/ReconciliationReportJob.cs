/*
 * Collects everything a reconciliation report print needs for one day: the day, week and month
 * bounds, the quantities, amounts, GST and PSF totals for each period, a unit price, the return
 * point and the per-material lines. Figures are split into total, CRP, scheme and other columns,
 * and only the daily quantity and daily amount sets also carry a cash column.
 */
using BELVADOR.Models.Sqlite;
using SQLite;
using System;
using System.Collections.Generic;

namespace BELVADOR.Models
{
    public class ReconciliationReportJob
    {
        [PrimaryKey, AutoIncrement]
        public long Id { get; set; }
        public string PrinterName { get; set; }
        public DateTime Day { get;  set; }

        /// <summary>
        /// The week and month bounds are separate DateTime fields, so report code must set each
        /// one; any left unset stays DateTime.MinValue.
        /// </summary>
        public DateTime WeekStart { get;  set; }
        public DateTime WeekEnd { get;  set; }
        public DateTime MonthStart { get;  set; }
        public DateTime MonthEnd { get;  set; }

        public int DailyQtyTotal { get;  set; }
        public int DailyQtyCash { get;   set; }
        public int DailyQtyCRP { get;   set; }
        public int DailyQtyScheme { get;   set; }
        public int DailyQtyOther { get;   set; }

        public int WTDQtyTotal { get;   set; }
        public int WTDQtyCRP { get;   set; }
        public int WTDQtyScheme { get;   set; }
        public int WTDQtyOther { get;   set; }

        public int MTDQtyTotal { get;   set; }
        public int MTDQtyCRP { get;   set; }
        public int MTDQtyScheme { get;   set; }
        public int MTDQtyOther { get;   set; }

        /// <summary>
        /// Amounts are doubles, so adding 0.1 ten times gives 0.9999999999999999, which prints
        /// wrongly unless it is rounded before display.
        /// </summary>
        public double DailyAmtTotal { get;   set; }
        public double DailyAmtCash { get;   set; }
        public double DailyAmtCRP { get;   set; }
        public double DailyAmtScheme { get;   set; }
        public double DailyAmtOther { get;   set; }

        public double DailyGSTTotal { get;   set; }
        public double DailyGSTCRP { get;   set; }
        public double DailyGSTScheme { get;   set; }
        public double DailyGSTOther { get;   set; }

        public double WTDAmtTotal { get;   set; }
        public double WTDAmtCRP { get;   set; }
        public double WTDAmtScheme { get;   set; }
        public double WTDAmtOther { get;   set; }

        public double WTDGSTTotal { get;   set; }
        public double WTDGSTCRP { get;   set; }
        public double WTDGSTScheme { get;   set; }
        public double WTDGSTOther { get;   set; }

        public double MTDAmtTotal { get;   set;  }
        public double MTDAmtCRP { get;   set;  }
        public double MTDAmtScheme { get;   set; }
        public double MTDAmtOther { get;   set; }

        public double MTDGSTTotal { get;   set; }
        public double MTDGSTCRP { get;   set; }
        public double MTDGSTScheme { get;   set; }
        public double MTDGSTOther { get;   set; }


        /// <summary>
        /// UnitPrice is one figure for the whole report, not a figure for each material line.
        /// </summary>
        public double UnitPrice { get;  set; }
        public double DailyPSFTotal { get; set; }
        public double WTDPSFTotal { get; set; }
        public double MTDPSFTotal { get; set; }

        public ContainerReturnPoint62 ContainerReturnPoint { get;  set; }
        /// <summary>
        /// Each DailyReconMaterial entry carries its own daily and WTD split for one material type.
        /// </summary>
        public List<DailyReconMaterial> DailyReconMaterials { get; set; }

        /// <summary>
        /// The constructor makes the material list and return point non-null, so callers can add
        /// lines and set point fields straight away.
        /// </summary>
        public ReconciliationReportJob()
        {
            DailyReconMaterials = new List<DailyReconMaterial>();
            ContainerReturnPoint = new ContainerReturnPoint62();
        }
    }
}
