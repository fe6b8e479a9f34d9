/*
 * Turns a finished refund into stored records and an upload task. CreateTransaction keeps the
 * usable rows, works out totals and GST, and stores the transaction header, stopping if that
 * fails. For each row it then stores a material entry, adds the containers to the row's active bin
 * and updates that material type's reconciliation; after that it writes the summary
 * reconciliation, the extension and the day's totals kept in Settings. UpdateReconciliation reads
 * or creates the daily, weekly and monthly rows for one moment and hands Add a setter for each
 * column, and Add picks the column from the paid-by value. The upload task is created last.
 */
using System.Globalization;
using BELVADOR.Enum;
using BELVADOR.Models;
using BELVADOR.Models.APIPayload;
using BELVADOR.Models.Sqlite;
using BELVADOR.Models.SQLite.Other;
using BELVADOR.Setting;

namespace BELVADOR.Services
{
    /// <summary>
    /// Records a refund transaction once the customer has been paid: the transaction, its material
    /// entries and extension, the quantities put into the active bins, the daily, weekly and
    /// monthly reconciliation figures and the day's totals; then creates the upload task that
    /// posts it to the scheme's server.
    /// </summary>
    public static class RefundTransactionService
    {
        /// <summary>
        /// Every failure path returns this exact text, so a caller can compare the result with the
        /// constant instead of parsing it.
        /// </summary>
        public const string TransactionFailed = "*** transaction failed ***";

        /// <summary>
        /// Stores the transaction and queues its upload. Returns a confirmation text, or
        /// "*** transaction failed ***" when nothing was refunded or it could not be stored.
        /// </summary>
        public static async Task<string> CreateTransaction(
            string transactionType,
            List<UITransactionMaterial> uiTransactionMaterials,
            PayMethod payMethod,
            MemberOrNonMember memberNonMember,
            string verificationType,
            string verificationId,
            string verificationName,
            bool statDecCompleted,
            string consumerId,
            string customerName,
            string transactionId,
            List<RefundTransactionEntryLoyaltyProgram> loyaltyPrograms,
            string bagIssueType,
            bool gstApplicable,
            string refundCRP,
            string bagLabelId,
            string consumerPostcode,
            string consumerSchemeId,
            string recipientId,
            string agreementId,
            string agreementType,
            double agreementFee,
            double agreementOverrideTotal,
            double agreementOverrideRate)
        {
            // No exception leaves this method: any exception from the steps below is logged with
            // the transaction id and turned into the failure text.
            try
            {
                // Only rows that can take containers and hold some are recorded, the same rows the
                // upload sends.
                var materials = (uiTransactionMaterials ?? new List<UITransactionMaterial>())
                    .Where(m => m.Enabled && m.Quantity > 0).ToList();
                // A null list is treated as empty, and so is a list with only disabled or
                // zero-quantity rows; either way nothing is written.
                if (materials.Count == 0)
                {
                    ServiceLocator.Logger.Information("CreateTransaction {TransactionId}: no containers entered", transactionId);
                    return TransactionFailed;
                }

                // One local timestamp is taken here and reused for the header's creation time, the
                // reconciliation day, week and month, and the daily-total reset. All records of
                // one transaction therefore fall into the same periods, even when the work runs
                // past midnight.
                DateTime now = DateTime.Now;
                int totalQuantity = materials.Sum(m => m.Quantity);
                // Math.Round without a mode uses banker's rounding, so an exact midpoint goes to
                // the even cent.
                double totalValue = Math.Round(materials.Sum(m => m.RefundAmount), 2);
                // Each row's GST is rounded before summing, so the total equals the sum of the
                // per-row GST stored on the entries. Example with GST: rows of 11.00 and 2.20 give
                // 1.00 and 0.20, so totalGst is 1.20 and totalValue is 13.20.
                double totalGst = materials.Sum(m => Gst(m.RefundAmount, gstApplicable));

                // Cash is paid by the return point, vouchers and other payments are the return
                // point's other payments, everything else is paid by the scheme.
                string paidBy = payMethod switch
                {
                    PayMethod.Cash => "CRP_PAID",
                    PayMethod.Voucher or PayMethod.OtherPayment => "OTHER_PAID",
                    _ => "SCHEME_PAID"
                };

                // RefundTransactionType folds OTHER_PAID into CRP_PAID, while the reconciliation
                // keeps all three columns apart. SchemeId falls back to recipientId when
                // consumerId is null or empty. Price and cost both carry the rounded refund total.
                var transaction = new RefundTransaction
                {
                    TransactionId = transactionId,
                    InvoiceId = transactionId,
                    CreatedOn = now,
                    CreatedEmployeeEmployeeId = Settings.CurrentEmployeeId,
                    CustomerDeclaration = statDecCompleted,
                    Customername = customerName,
                    crp = refundCRP,
                    GstAmount = (decimal)totalGst,
                    TotalPrice = (decimal)totalValue,
                    TotalCost = (decimal)totalValue,
                    PaymentMethod = payMethod.ToString(),
                    RefundPaymentType = paidBy == "SCHEME_PAID" ? "SCHEME_PAID" : "CRP_PAID",
                    SchemeId = string.IsNullOrEmpty(consumerId) ? recipientId : consumerId,
                    SchemeEntry = consumerSchemeId,
                    BagIssue = bagIssueType,
                    BagDropLabelId = bagLabelId,
                    VerificationType = verificationType,
                    VerificationId = verificationId,
                    VerificationName = verificationName,
                    Latitude = (decimal)Settings.Latitude,
                    Longitude = (decimal)Settings.Longitude
                };
                // Only the header's result is checked. When it is not stored, the method returns
                // before any entry, bin, reconciliation, setting or upload task is written.
                if (!App.App.Database.AddTransaction(transaction))
                {
                    ServiceLocator.Logger.Error("CreateTransaction {TransactionId}: the transaction could not be stored", transactionId);
                    return TransactionFailed;
                }

                foreach (UITransactionMaterial material in materials)
                {
                    // With no asset selected, or no active bin for that asset, the entry is stored
                    // with a null ShipperUnitId and no bin is changed.
                    ShipperUnit bin = string.IsNullOrEmpty(material.SelectedAssetId)
                        ? null
                        : App.App.Database.GetActiveShipperUnitByAssetId(material.SelectedAssetId);

                    // The entry's refund and total are the row amount rounded to cents, and its
                    // GST comes from the same Gst call used for the totals above.
                    App.App.Database.AddTransaction(new RefundTransactionEntryMaterialTypeEntry
                    {
                        TransactionId = transactionId,
                        AssetId = material.SelectedAssetId,
                        MaterialTypeMaterialTypeId = material.MaterialTypeId,
                        Quantity = material.Quantity,
                        RefundAmount = (decimal)Math.Round(material.RefundAmount, 2),
                        GstAmount = (decimal)Gst(material.RefundAmount, gstApplicable),
                        TotalAmount = (decimal)Math.Round(material.RefundAmount, 2),
                        ShipperUnitId = bin?.Id
                    });

                    // The containers went into the row's active bin: its quantity grows, and the
                    // count still to be reported to the coordination service with it.
                    if (bin != null)
                    {
                        // Three counters grow by the same amount: the bin's running quantity and
                        // both transaction counts. A row of 12 containers into a bin holding 40
                        // leaves it at 52.
                        bin.Quantity += material.Quantity;
                        bin.TransactionQuantity += material.Quantity;
                        bin.TransactionQuantityRemote += material.Quantity;
                        App.App.Database.UpdateShipperUnit(bin);
                        // A per-device record of the added quantity is also written, marked Synced
                        // "N".
                        App.App.Database.AddTransaction(new ShippingUnitQuantity
                        {
                            DeviceName = Settings.POSName,
                            AssetId = bin.AssetId,
                            Synced = "N",
                            Quantity = material.Quantity
                        });
                    }

                    // The detail rows get the unrounded row amount. The summary call below gets
                    // the rounded total, so detail and summary values can differ by rounding.
                    UpdateReconciliation(now, material.MaterialTypeDescription, paidBy, material.Quantity, material.RefundAmount, Gst(material.RefundAmount, gstApplicable));
                }
                // Passing null as the material type switches UpdateReconciliation to the summary
                // rows. It runs once per transaction, after all rows.
                UpdateReconciliation(now, null, paidBy, totalQuantity, totalValue, totalGst);

                // AgreementInPlace is true exactly when an agreement id was given; the fee and
                // type are stored as passed.
                App.App.Database.AddTransactionExtension(new RefundTransactionExtension
                {
                    TransactionId = transactionId,
                    TransactionType = transactionType,
                    AgreementId = agreementId,
                    AgreementType = agreementType,
                    AgreementFee = agreementFee,
                    AgreementInPlace = !string.IsNullOrEmpty(agreementId)
                });

                // The day's totals shown on the dashboard start again on a new day.
                if (Settings.TranscationDay != now.Day)
                {
                    // Only the day of the month is compared. If the stored day is 14 and today is
                    // the 15th, both totals go back to 0 before this transaction is added.
                    Settings.TranscationDay = now.Day;
                    Settings.DailyQuantity = 0;
                    Settings.DailyValue = 0;
                }
                Settings.DailyQuantity += totalQuantity;
                // The running value is rounded after each addition, so repeated double sums stay
                // at cents: 13.20 plus 0.10 is kept as 13.3.
                Settings.DailyValue = Math.Round(Settings.DailyValue + totalValue, 2);
                Settings.CurrentTransactionId = transactionId;
                // The day's totals and the current transaction id are persisted together here,
                // before the upload task is created.
                SettingsService.SaveSettings();

                ServiceLocator.Logger.Information("CreateTransaction {TransactionId}: {Quantity} containers, {Value} stored", transactionId, totalQuantity, totalValue);

                // Nulls among the optional strings and the loyalty list become empty values here.
                // The row count is the number of filtered rows, and one override figure is passed:
                // the total for agreement type "TOTAL", else the rate.
                await SyncTransactionService.CreateUploadTask(transactionType, materials, payMethod, memberNonMember, statDecCompleted,
                    transactionId, totalQuantity, materials.Count, loyaltyPrograms ?? new List<RefundTransactionEntryLoyaltyProgram>(),
                    verificationType ?? string.Empty, verificationId ?? string.Empty, verificationName ?? string.Empty, consumerId ?? string.Empty,
                    bagIssueType ?? string.Empty, gstApplicable, refundCRP, bagLabelId, consumerPostcode ?? string.Empty, consumerSchemeId,
                    recipientId, agreementId, agreementType, agreementFee,
                    agreementType == "TOTAL" ? agreementOverrideTotal : agreementOverrideRate).ConfigureAwait(false);

                return $"Transaction {transactionId} completed";
            }
            catch (Exception ex)
            {
                ServiceLocator.Logger.Error(ex, "CreateTransaction {TransactionId}", transactionId);
                return TransactionFailed;
            }
        }

        /// <summary>
        /// The GST inside a GST-inclusive amount (a tenth of the taxable part), 0 when GST does
        /// not apply.
        /// </summary>
        private static double Gst(double amount, bool gstApplicable) =>
            gstApplicable ? Math.Round(amount - amount / 1.1, 2) : 0;

        /// <summary>
        /// Adds the figures to the day's, the week's and the month's reconciliation: the summary
        /// when materialType is null, else that material type's detail row.
        /// </summary>
        private static void UpdateReconciliation(DateTime now, string materialType, string paidBy, int quantity, double value, double gst)
        {
            DateTime day = now.Date;
            // The key uses the ISO week-numbering year, not the calendar year. A day in the last
            // days of December can fall in week 01 of the next ISO year, and a day in early
            // January in the last week of the previous one. The week is padded to two digits.
            string yearWeek = $"{ISOWeek.GetYear(day)}-{ISOWeek.GetWeekOfYear(day):00}";
            // The invariant culture keeps the month key as a four-digit year, a dash and a
            // two-digit month, whatever the device's culture.
            string yearMonth = day.ToString("yyyy-MM", CultureInfo.InvariantCulture);

            // A null material type selects the summary rows. Any other value, the empty string
            // included, selects that material type's detail rows.
            if (materialType == null)
            {
                var daily = App.App.Database.GetDailyReconciliationSummary(day);
                // Whether the row existed is captured before ??= replaces null, because afterwards
                // daily is never null and the choice between Add and Update would be lost.
                bool isNew = daily == null;
                // A new row starts with zero columns and records the transaction's own timestamp
                // as its creation time.
                daily ??= new DailyReconciliationSummary { TransactionDate = day, CreatedTime = now };
                // The lambdas close over daily, so Add writes straight into this row object; only
                // one of the three column groups changes per call.
                Add(paidBy, quantity, value, gst,
                    q => daily.SchemePaidQuantity += q, q => daily.CRPPaidQuantity += q, q => daily.OtherPaidQuantity += q,
                    v => daily.SchemePaidValue += v, v => daily.CRPPaidValue += v, v => daily.OtherPaidValue += v,
                    g => daily.SchemePaidGST += g, g => daily.CRPPaidGST += g, g => daily.OtherPaidGST += g);
                if (isNew) App.App.Database.AddDailyReconciliationSummary(daily); else App.App.Database.UpdateDailyReconciliationSummary(daily);

                // The weekly and monthly rows follow the same read-or-create, add, then
                // insert-or-update steps, keyed by the week and month strings computed above.
                var weekly = App.App.Database.GetWeeklyReconciliationSummary(yearWeek);
                isNew = weekly == null;
                weekly ??= new WeeklyReconciliationSummary { YearWeek = yearWeek, CreatedTime = now };
                Add(paidBy, quantity, value, gst,
                    q => weekly.SchemePaidQuantity += q, q => weekly.CRPPaidQuantity += q, q => weekly.OtherPaidQuantity += q,
                    v => weekly.SchemePaidValue += v, v => weekly.CRPPaidValue += v, v => weekly.OtherPaidValue += v,
                    g => weekly.SchemePaidGST += g, g => weekly.CRPPaidGST += g, g => weekly.OtherPaidGST += g);
                if (isNew) App.App.Database.AddWeeklyReconciliationSummary(weekly); else App.App.Database.UpdateWeeklyReconciliationSummary(weekly);

                var monthly = App.App.Database.GetMonthlyReconciliationSummary(yearMonth);
                isNew = monthly == null;
                monthly ??= new MonthlyReconciliationSummary { YearMonth = yearMonth, CreatedTime = now };
                Add(paidBy, quantity, value, gst,
                    q => monthly.SchemePaidQuantity += q, q => monthly.CRPPaidQuantity += q, q => monthly.OtherPaidQuantity += q,
                    v => monthly.SchemePaidValue += v, v => monthly.CRPPaidValue += v, v => monthly.OtherPaidValue += v,
                    g => monthly.SchemePaidGST += g, g => monthly.CRPPaidGST += g, g => monthly.OtherPaidGST += g);
                if (isNew) App.App.Database.AddMonthlyReconciliationSummary(monthly); else App.App.Database.UpdateMonthlyReconciliationSummary(monthly);
                // Returning here keeps the summary figures from also being written to the detail
                // rows below.
                return;
            }

            // Detail rows are keyed by period and material type name. Two material types with the
            // same description therefore share one detail row.
            var dailyDetail = App.App.Database.GetDailyReconciliationDetail(day, materialType);
            bool newDetail = dailyDetail == null;
            dailyDetail ??= new DailyReconciliationDetail { TransactionDate = day, MaterialTypeName = materialType, CreatedTime = now };
            Add(paidBy, quantity, value, gst,
                q => dailyDetail.SchemePaidQuantity += q, q => dailyDetail.CRPPaidQuantity += q, q => dailyDetail.OtherPaidQuantity += q,
                v => dailyDetail.SchemePaidValue += v, v => dailyDetail.CRPPaidValue += v, v => dailyDetail.OtherPaidValue += v,
                g => dailyDetail.SchemePaidGST += g, g => dailyDetail.CRPPaidGST += g, g => dailyDetail.OtherPaidGST += g);
            if (newDetail) App.App.Database.AddDailyReconciliationDetail(dailyDetail); else App.App.Database.UpdateDailyReconciliationDetail(dailyDetail);

            var weeklyDetail = App.App.Database.GetWeeklyReconciliationDetail(yearWeek, materialType);
            newDetail = weeklyDetail == null;
            weeklyDetail ??= new WeeklyReconciliationDetail { YearWeek = yearWeek, MaterialTypeName = materialType, CreatedTime = now };
            Add(paidBy, quantity, value, gst,
                q => weeklyDetail.SchemePaidQuantity += q, q => weeklyDetail.CRPPaidQuantity += q, q => weeklyDetail.OtherPaidQuantity += q,
                v => weeklyDetail.SchemePaidValue += v, v => weeklyDetail.CRPPaidValue += v, v => weeklyDetail.OtherPaidValue += v,
                g => weeklyDetail.SchemePaidGST += g, g => weeklyDetail.CRPPaidGST += g, g => weeklyDetail.OtherPaidGST += g);
            if (newDetail) App.App.Database.AddWeeklyReconciliationDetail(weeklyDetail); else App.App.Database.UpdateWeeklyReconciliationDetail(weeklyDetail);

            var monthlyDetail = App.App.Database.GetMonthlyReconciliationDetail(yearMonth, materialType);
            newDetail = monthlyDetail == null;
            monthlyDetail ??= new MonthlyReconciliationDetail { YearMonth = yearMonth, MaterialTypeName = materialType, CreatedTime = now };
            Add(paidBy, quantity, value, gst,
                q => monthlyDetail.SchemePaidQuantity += q, q => monthlyDetail.CRPPaidQuantity += q, q => monthlyDetail.OtherPaidQuantity += q,
                v => monthlyDetail.SchemePaidValue += v, v => monthlyDetail.CRPPaidValue += v, v => monthlyDetail.OtherPaidValue += v,
                g => monthlyDetail.SchemePaidGST += g, g => monthlyDetail.CRPPaidGST += g, g => monthlyDetail.OtherPaidGST += g);
            if (newDetail) App.App.Database.AddMonthlyReconciliationDetail(monthlyDetail); else App.App.Database.UpdateMonthlyReconciliationDetail(monthlyDetail);
        }

        /// <summary>
        /// Adds quantity, value and GST to the scheme-paid, return-point-paid or other-paid column.
        /// </summary>
        private static void Add(string paidBy, int quantity, double value, double gst,
            Action<int> schemeQ, Action<int> crpQ, Action<int> otherQ,
            Action<double> schemeV, Action<double> crpV, Action<double> otherV,
            Action<double> schemeG, Action<double> crpG, Action<double> otherG)
        {
            // Any value other than the two named ones goes to the scheme-paid column.
            // CreateTransaction only ever passes CRP_PAID, OTHER_PAID or SCHEME_PAID.
            switch (paidBy)
            {
                case "CRP_PAID": crpQ(quantity); crpV(value); crpG(gst); break;
                case "OTHER_PAID": otherQ(quantity); otherV(value); otherG(gst); break;
                default: schemeQ(quantity); schemeV(value); schemeG(gst); break;
            }
        }
    }
}
