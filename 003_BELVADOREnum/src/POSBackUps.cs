/*
 * Names eleven backed-up datasets: shipper units, refunds, daily, weekly and monthly
 * reconciliation summaries and details, and manifests.
 */
namespace BELVADOR.Enum;

public enum POSBackUps
{
    ShipperUnit,

    RefundTransaction,

    RefundTransactionEntryMaterialTypeEntry,

    DailyReconciliationSummary,

    DailyReconciliationDetail,

    WeeklyReconciliationSummary,

    WeeklyReconciliationDetail,

    MonthlyReconciliationSummary,

    MonthlyReconciliationDetail,

    Manifest,

    ManifestExtension
}
