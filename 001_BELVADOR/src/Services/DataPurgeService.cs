/*
 * Deletes old local records in a background task. Refund transactions and daily reconciliation
 * summaries and details older than two months are removed, as are manifests and uploads older than
 * 42 days. It then logs the counts the calls return and the elapsed time. PurgeRefundTransactions
 * returns at once without waiting, and the caller does not see an exception inside the task.
 */
using BELVADOR.Database;
using BELVADOR.Models.Sqlite;
using SQLite;

namespace BELVADOR.Services
{
    public static class DataPurgeService
    {
        public static void PurgeRefundTransactions()
        {
            Task.Run(async () =>
            {
                var dte = DateTime.Now;

                // The transaction, reconciliation, manifest and upload tables are created here
                // if missing (nothing else creates them on a device's start), so the purge runs
                // on the real tables.
                App.App.Database.CheckTransactionData();

                // Each cutoff is read from DateTime.Now at its own call and keeps the time of day.
                // AddMonths(-2) clamps the day, so the 31st maps to the 30th when the target month
                // has 30 days.
                var d2 = App.App.Database.PurgeGetDailyReconciliationSummary(DateTime.Now.AddMonths(-2));
                var d1 = App.App.Database.PurgeGetDailyReconciliationDetail(DateTime.Now.AddMonths(-2));
                var d3 = App.App.Database.PurgeRefundTransactions(DateTime.Now.AddMonths(-2));

                var d4 = App.App.Database.PurgeManifests(DateTime.Now.AddDays(-42));
                var d5 = App.App.Database.PurgeUploads(DateTime.Now.AddDays(-42));

                ServiceLocator.Logger.Information("******** Transaction Purge *******************");
                ServiceLocator.Logger.Information("Number of Transaction Rows = " + d3.ToString());
                ServiceLocator.Logger.Information("Number of Day Detail Rows = " + d1.ToString());
                ServiceLocator.Logger.Information("Number of Day Summary Rows = " + d2.ToString());
                ServiceLocator.Logger.Information("Number of Manifests = " + d4.ToString());
                ServiceLocator.Logger.Information("Number of Uploads = " + d5.ToString());
                // The logged purge dates are computed again and cut to the date, so they show the
                // day of the cutoffs passed above without their time.
                ServiceLocator.Logger.Information("Transaction Purge date = " + DateTime.Now.AddMonths(-2).Date.ToString());
                ServiceLocator.Logger.Information("Manifest & upload purge date = " + DateTime.Now.AddDays(-42).Date.ToString());
                ServiceLocator.Logger.Information("Elapsed Time = " + ((DateTime.Now-dte).TotalSeconds).ToString());
                ServiceLocator.Logger.Information("**********************************************");
            });
        }
    }
}
