/*
 * FillJob works out the week and month around the job's day, then sums the daily summary rows and
 * the per-material detail rows into the job. GetReportLines turns those figures into fixed-width
 * text lines, which the two public methods wrap as HTML or send to a printer. Both public paths go
 * through GetReportLines, so each call overwrites the job's dates and figures.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using BELVADOR.Models;
using BELVADOR.Models.SQLite.Other;
using BELVADOR.Setting;

namespace BELVADOR.Services;

/// <summary>
/// The daily reconciliation report of a container return point: the day's quantities, refunds and
/// GST split into CRP paid, scheme paid and other, with the week-to-date and month-to-date figures
/// and the day's material types, from the daily reconciliation tables. It is shown as HTML and
/// printed as text on the receipt printer.
/// </summary>
public static class ReconciliationReportService
{
    /// <summary>
    /// Fills the job's figures for its day and returns the report as an HTML page.
    /// </summary>
    public static string GetDailyReconciliationReportHTML(ReconciliationReportJob job)
    {
        try
        {
            // Each line is HTML-encoded and its spaces become non-breaking spaces in Courier New,
            // because HTML collapses runs of spaces and the columns only line up in a fixed-width
            // font.
            var lines = GetReportLines(job)
                .Select(line => "<span style=\"font-family:'Courier New'\">" + WebUtility.HtmlEncode(line).Replace(" ", "&nbsp;") + "</span>")
                .ToArray();
            return PDFDocumentPrintService.GetDocumentHTML(lines);
        }
        catch (Exception ex)
        {
            ServiceLocator.Logger.Error(ex, "GetDailyReconciliationReportHTML failed");
            // The error is logged and rethrown, so the caller decides what to show; the print path
            // below only logs it.
            throw;
        }
    }

    /// <summary>
    /// Fills the job's figures for its day and prints the report on the job's printer, else on the
    /// selected receipt printer. Nothing is printed when no printer is selected.
    /// </summary>
    public static async Task PrintReconciliationReportAsync(ReconciliationReportJob job)
    {
        try
        {
            ServiceLocator.Logger.Information("Print reconciliation report started");
            if (string.IsNullOrEmpty(job.PrinterName))
            {
                job.PrinterName = Settings.SelectedReceiptPrinter;
            }
            // These names mean no printer is chosen; the report is then skipped with a log line. A
            // printer filled in from the settings stays written into the job.
            if (string.IsNullOrEmpty(job.PrinterName) || job.PrinterName == "None selected" || job.PrinterName == "No Receipt Printer")
            {
                ServiceLocator.Logger.Information("***** No printer selected for the reconciliation report");
                return;
            }

            // Lines are joined with line feeds, and four more line feeds end the document.
            var document = string.Join("\n", GetReportLines(job)) + "\n\n\n\n";
            // Printing runs on a thread-pool thread so the awaiting caller does not block on the
            // spooler call.
            await Task.Run(() => WindowsPrinterService.PrintDocument(document, job.PrinterName, "Reconciliation")).ConfigureAwait(false);
            ServiceLocator.Logger.Information("Print reconciliation report completed");
        }
        catch (Exception ex)
        {
            // Any failure, including while building the lines, is only logged, and the awaiting
            // caller sees a completed task.
            ServiceLocator.Logger.Error(ex, "PrintReconciliationReportAsync failed");
        }
    }

    /// <summary>
    /// Sets the job's week (Monday to Sunday) and month around its day, and sums the daily
    /// reconciliation rows of the day, of the week up to the day and of the month up to the day.
    /// </summary>
    private static void FillJob(ReconciliationReportJob job)
    {
        // The time of day is dropped so the ranges below start at midnight.
        var day = job.Day.Date;
        job.Day = day;
        // Shifts DayOfWeek so Monday is 0. A Wednesday (3) gives (3+6)%7 = 2, stepping back two
        // days to Monday. A Sunday (0) gives 6, stepping back to the previous Monday.
        job.WeekStart = day.AddDays(-(((int)day.DayOfWeek + 6) % 7));
        job.WeekEnd = job.WeekStart.AddDays(6);
        job.MonthStart = new DateTime(day.Year, day.Month, 1);
        // The first of the next month minus one day is the last day of this month; for example, 1
        // March minus one day gives 28 or 29 February.
        job.MonthEnd = job.MonthStart.AddMonths(1).AddDays(-1);
        job.UnitPrice = Settings.UnitRefundAmount;

        // Every range ends at midnight after the day, so week and month figures run only up to the
        // report's day, not to WeekEnd or MonthEnd.
        var next = day.AddDays(1);
        var summaries = App.App.Database.GetDailyReconciliationSummary();
        var daily = summaries.Where(s => s.TransactionDate >= day && s.TransactionDate < next).ToList();
        var week = summaries.Where(s => s.TransactionDate >= job.WeekStart && s.TransactionDate < next).ToList();
        var month = summaries.Where(s => s.TransactionDate >= job.MonthStart && s.TransactionDate < next).ToList();

        job.DailyQtyCRP = daily.Sum(s => s.CRPPaidQuantity);
        job.DailyQtyScheme = daily.Sum(s => s.SchemePaidQuantity);
        job.DailyQtyOther = daily.Sum(s => s.OtherPaidQuantity);
        job.DailyQtyTotal = job.DailyQtyCRP + job.DailyQtyScheme + job.DailyQtyOther;
        job.DailyAmtCRP = daily.Sum(s => s.CRPPaidValue);
        job.DailyAmtScheme = daily.Sum(s => s.SchemePaidValue);
        job.DailyAmtOther = daily.Sum(s => s.OtherPaidValue);
        job.DailyAmtTotal = job.DailyAmtCRP + job.DailyAmtScheme + job.DailyAmtOther;
        job.DailyGSTCRP = daily.Sum(s => s.CRPPaidGST);
        job.DailyGSTScheme = daily.Sum(s => s.SchemePaidGST);
        job.DailyGSTOther = daily.Sum(s => s.OtherPaidGST);
        job.DailyGSTTotal = job.DailyGSTCRP + job.DailyGSTScheme + job.DailyGSTOther;

        job.WTDQtyCRP = week.Sum(s => s.CRPPaidQuantity);
        job.WTDQtyScheme = week.Sum(s => s.SchemePaidQuantity);
        job.WTDQtyOther = week.Sum(s => s.OtherPaidQuantity);
        job.WTDQtyTotal = job.WTDQtyCRP + job.WTDQtyScheme + job.WTDQtyOther;
        job.WTDAmtCRP = week.Sum(s => s.CRPPaidValue);
        job.WTDAmtScheme = week.Sum(s => s.SchemePaidValue);
        job.WTDAmtOther = week.Sum(s => s.OtherPaidValue);
        job.WTDAmtTotal = job.WTDAmtCRP + job.WTDAmtScheme + job.WTDAmtOther;
        job.WTDGSTCRP = week.Sum(s => s.CRPPaidGST);
        job.WTDGSTScheme = week.Sum(s => s.SchemePaidGST);
        job.WTDGSTOther = week.Sum(s => s.OtherPaidGST);
        job.WTDGSTTotal = job.WTDGSTCRP + job.WTDGSTScheme + job.WTDGSTOther;

        job.MTDQtyCRP = month.Sum(s => s.CRPPaidQuantity);
        job.MTDQtyScheme = month.Sum(s => s.SchemePaidQuantity);
        job.MTDQtyOther = month.Sum(s => s.OtherPaidQuantity);
        job.MTDQtyTotal = job.MTDQtyCRP + job.MTDQtyScheme + job.MTDQtyOther;
        job.MTDAmtCRP = month.Sum(s => s.CRPPaidValue);
        job.MTDAmtScheme = month.Sum(s => s.SchemePaidValue);
        job.MTDAmtOther = month.Sum(s => s.OtherPaidValue);
        job.MTDAmtTotal = job.MTDAmtCRP + job.MTDAmtScheme + job.MTDAmtOther;
        job.MTDGSTCRP = month.Sum(s => s.CRPPaidGST);
        job.MTDGSTScheme = month.Sum(s => s.SchemePaidGST);
        job.MTDGSTOther = month.Sum(s => s.OtherPaidGST);
        job.MTDGSTTotal = job.MTDGSTCRP + job.MTDGSTScheme + job.MTDGSTOther;

        // Material types of the day, with their week-to-date quantities.
        var weekDetails = App.App.Database.GetDailyReconciliationDetail(job.WeekStart, next);
        // Rows are grouped by material name, with a missing name grouped as an empty string, and
        // sorted by that name. A material appears if it has any rows this week, even with a zero
        // day quantity.
        job.DailyReconMaterials = weekDetails
            .GroupBy(d => d.MaterialTypeName ?? string.Empty)
            .OrderBy(g => g.Key)
            .Select(g =>
            {
                // The detail rows run from WeekStart to the end of the day, so rows on or after
                // the day's midnight are exactly the day's rows.
                var dayRows = g.Where(d => d.TransactionDate >= day).ToList();
                var material = new DailyReconMaterial
                {
                    MaterialTypeDescription = g.Key,
                    DailyQtyCRP = dayRows.Sum(d => d.CRPPaidQuantity),
                    DailyQtyScheme = dayRows.Sum(d => d.SchemePaidQuantity),
                    DailyQtyOther = dayRows.Sum(d => d.OtherPaidQuantity),
                    WTDQtyCRP = g.Sum(d => d.CRPPaidQuantity),
                    WTDQtyScheme = g.Sum(d => d.SchemePaidQuantity),
                    WTDQtyOther = g.Sum(d => d.OtherPaidQuantity)
                };
                material.DailyQtyTotal = material.DailyQtyCRP + material.DailyQtyScheme + material.DailyQtyOther;
                material.WTDQtyTotal = material.WTDQtyCRP + material.WTDQtyScheme + material.WTDQtyOther;
                return material;
            }).ToList();
    }

    /// <summary>
    /// The report as lines of at most 48 characters, the width of a receipt.
    /// </summary>
    private static List<string> GetReportLines(ReconciliationReportJob job)
    {
        // FillJob must run first, because every date and figure below is read from the job it
        // fills.
        FillJob(job);
        // Without a return point, an empty one is used, so the header lines print with blank
        // fields.
        var crp = job.ContainerReturnPoint ?? new Models.Sqlite.ContainerReturnPoint62();
        var lines = new List<string>
        {
            "DAILY RECONCILIATION REPORT",
            string.Empty,
            crp.name ?? string.Empty,
            crp.addressLine1 ?? string.Empty,
            (crp.suburb + " " + crp.stateName + " " + crp.postCode).Trim(),
            "ABN: " + crp.abn,
            "POS ID: " + Settings.POSName,
            string.Empty,
            "Date:  " + job.Day.ToString("dd-MMM-yyyy"),
            "Week:  " + job.WeekStart.ToString("dd-MMM-yyyy") + " to " + job.WeekEnd.ToString("dd-MMM-yyyy"),
            "Month: " + job.MonthStart.ToString("MMMM yyyy"),
            string.Empty,
            Row(string.Empty, "Day", "WTD", "MTD"),
            "Quantity",
            Row("  CRP paid", job.DailyQtyCRP, job.WTDQtyCRP, job.MTDQtyCRP),
            Row("  Scheme paid", job.DailyQtyScheme, job.WTDQtyScheme, job.MTDQtyScheme),
            Row("  Other", job.DailyQtyOther, job.WTDQtyOther, job.MTDQtyOther),
            Row("  Total", job.DailyQtyTotal, job.WTDQtyTotal, job.MTDQtyTotal),
            "Refund (incl. GST)",
            Row("  CRP paid", job.DailyAmtCRP, job.WTDAmtCRP, job.MTDAmtCRP),
            Row("  Scheme paid", job.DailyAmtScheme, job.WTDAmtScheme, job.MTDAmtScheme),
            Row("  Other", job.DailyAmtOther, job.WTDAmtOther, job.MTDAmtOther),
            Row("  Total", job.DailyAmtTotal, job.WTDAmtTotal, job.MTDAmtTotal),
            "GST",
            Row("  CRP paid", job.DailyGSTCRP, job.WTDGSTCRP, job.MTDGSTCRP),
            Row("  Scheme paid", job.DailyGSTScheme, job.WTDGSTScheme, job.MTDGSTScheme),
            Row("  Other", job.DailyGSTOther, job.WTDGSTOther, job.MTDGSTOther),
            Row("  Total", job.DailyGSTTotal, job.WTDGSTTotal, job.MTDGSTTotal),
            string.Empty,
            Row("Material type", "Day qty", "WTD qty", string.Empty)
        };
        // Each material adds one row with its day and week totals; the month column is empty and
        // is trimmed away by Row.
        foreach (var material in job.DailyReconMaterials)
        {
            lines.Add(Row("  " + material.MaterialTypeDescription, material.DailyQtyTotal.ToString(), material.WTDQtyTotal.ToString(), string.Empty));
        }
        lines.Add(string.Empty);
        lines.Add("Printed: " + DateTime.Now.ToString("dd-MMM-yyyy HH:mm:ss"));
        return lines;
    }

    private static string Row(string name, int day, int week, int month) => Row(name, day.ToString(), week.ToString(), month.ToString());

    /// <summary>
    /// Amounts print with two decimals; for example, 3.5 prints as "3.50" and 0 as "0.00".
    /// </summary>
    private static string Row(string name, double day, double week, double month) => Row(name, day.ToString("0.00"), week.ToString("0.00"), month.ToString("0.00"));

    /// <summary>
    /// A name in 18 characters, then three right-aligned columns of 10.
    /// </summary>
    private static string Row(string name, string day, string week, string month)
    {
        // Names longer than 18 characters are cut, but values are padded and not cut, so a value
        // over 10 characters pushes the line past 48.
        name = name.Length > 18 ? name.Substring(0, 18) : name;
        // For example, Row("  Total", "12", "30", "45") gives "  Total" padded to 18, then "12",
        // "30" and "45" each right-aligned in 10, for 48 characters. TrimEnd drops the blank tail
        // when the last column is empty.
        return (name.PadRight(18) + day.PadLeft(10) + week.PadLeft(10) + month.PadLeft(10)).TrimEnd();
    }
}
