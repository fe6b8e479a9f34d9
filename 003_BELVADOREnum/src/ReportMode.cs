/*
 * Report granularity: per transaction, or per day, week or month.
 */
namespace BELVADOR.Enum;

public enum ReportMode
{
    Transaction,
    Day,
    Week,
    Month
}
