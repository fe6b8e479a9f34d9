/*
 * Defines the SQLite tables for reconciliation totals at day, week and month level, each in a
 * summary form and a per-material detail form, plus a queue of upload tasks. Every row splits paid
 * quantity, value and GST into scheme, CRP and other, and stamps CreatedTime; the period is a
 * DateTime for days and a string key for weeks and months. Nothing here marks the period columns
 * unique, so rows for the same period can coexist unless the writing code prevents it.
 */
using System;
using SQLite;

namespace BELVADOR.Models.SQLite.Other
{
    /// <summary>
    /// Day-level totals; TransactionDate is a full DateTime, so a lookup by day matches only when
    /// writers and readers use the same time part, for example midnight.
    /// </summary>
    public class DailyReconciliationSummary
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public DateTime TransactionDate { get; set; }
        public DateTime CreatedTime { get; set; }
        public int SchemePaidQuantity { get; set; }
        public int CRPPaidQuantity { get; set; }
        public int OtherPaidQuantity { get; set; }
        public double SchemePaidValue { get; set; }
        public double CRPPaidValue { get; set; }
        public double OtherPaidValue { get; set; }
        public double SchemePaidGST { get; set; }
        public double CRPPaidGST { get; set; }
        public double OtherPaidGST { get; set; }
    }

    /// <summary>
    /// Same figures as the day summary plus MaterialTypeName, so several rows can share one date
    /// and are told apart by material type name.
    /// </summary>
    public class DailyReconciliationDetail
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public string MaterialTypeName { get; set; }
        public DateTime TransactionDate { get; set; }
        public DateTime CreatedTime { get; set; }
        public int SchemePaidQuantity { get; set; }
        public int CRPPaidQuantity { get; set; }
        public int OtherPaidQuantity { get; set; }
        public double SchemePaidValue { get; set; }
        public double CRPPaidValue { get; set; }
        public double OtherPaidValue { get; set; }
        public double SchemePaidGST { get; set; }
        public double CRPPaidGST { get; set; }
        public double OtherPaidGST { get; set; }
    }

    public class WeeklyReconciliationSummary
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        /// <summary>
        /// YearWeek is text, so ordering and range queries compare it as a string, and its format
        /// must stay fixed-width for that order to follow date order.
        /// </summary>
        public string YearWeek { get; set; }
        public DateTime CreatedTime { get; set; }
        public int SchemePaidQuantity { get; set; }

        public int CRPPaidQuantity { get; set; }
        public int OtherPaidQuantity { get; set; }

        public double SchemePaidValue { get; set; }

        public double CRPPaidValue { get; set; }

        public double OtherPaidValue { get; set; }

        public double SchemePaidGST { get; set; }

        public double CRPPaidGST { get; set; }

        public double OtherPaidGST { get; set; }
    }

    /// <summary>
    /// Per-material form of the weekly row, identified by YearWeek together with MaterialTypeName.
    /// </summary>
    public class WeeklyReconciliationDetail
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        public string MaterialTypeName { get; set; }


        public string YearWeek { get; set; }
        public DateTime CreatedTime { get; set; }

        public int SchemePaidQuantity { get; set; }

        public int CRPPaidQuantity { get; set; }

        public int OtherPaidQuantity { get; set; }

        public double SchemePaidValue { get; set; }

        public double CRPPaidValue { get; set; }

        public double OtherPaidValue { get; set; }

        public double SchemePaidGST { get; set; }

        public double CRPPaidGST { get; set; }

        public double OtherPaidGST { get; set; }
    }

    /// <summary>
    /// Month-level totals; with YearMonth zero-padded, "202409" sorts before "202410" as text,
    /// while an unpadded "20249" would sort after it.
    /// </summary>
    public class MonthlyReconciliationSummary
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        /// <summary>
        /// Format : YYYYMM  - must sort correctly
        /// </summary>
        public string YearMonth { get; set; }

        public DateTime CreatedTime { get; set; }

        public int SchemePaidQuantity { get; set; }

        public int CRPPaidQuantity { get; set; }

        public int OtherPaidQuantity { get; set; }

        public double SchemePaidValue { get; set; }

        public double CRPPaidValue { get; set; }

        public double OtherPaidValue { get; set; }

        public double SchemePaidGST { get; set; }

        public double CRPPaidGST { get; set; }

        public double OtherPaidGST { get; set; }
    }

    /// <summary>
    /// Per-material form of the monthly row; the same YearMonth padding rule applies when filtering
    /// or ordering by month.
    /// </summary>
    public class MonthlyReconciliationDetail
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        public string MaterialTypeName { get; set; }

        /// <summary>
        /// Format : YYYYMM  - must sort correctly
        /// </summary>
        public string YearMonth { get; set; }

        public DateTime CreatedTime { get; set; }

        public int SchemePaidQuantity { get; set; }

        public int CRPPaidQuantity { get; set; }

        public int OtherPaidQuantity { get; set; }

        public double SchemePaidValue { get; set; }

        public double CRPPaidValue { get; set; }

        public double OtherPaidValue { get; set; }

        public double SchemePaidGST { get; set; }

        public double CRPPaidGST { get; set; }

        public double OtherPaidGST { get; set; }
    }

    /// <summary>
    /// One queued upload for a report date: the payloads record what was sent and what came back.
    /// Type and Reference are free text, so matching a task to its report depends on the exact
    /// strings writers use.
    /// </summary>
    public class POSUploadTask
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        public DateTime ReportDate { get; set; }

        public DateTime RunTime { get; set; }

        /// <summary>
        /// The Time is was saved to the table
        /// </summary>
        public DateTime CreatedTime { get; set; }

        /// <summary>
        /// The time the task is out of date
        /// </summary>
        public DateTime DueTime { get; set; }

        public string Type { get; set; }

        public string Reference { get; set; }

        /// <summary>
        /// Payloads are stored as whole strings, so large bodies grow the table with every task
        /// that is kept.
        /// </summary>
        public string RequestPayload { get; set; }

        public string ResponsePayload { get; set; }

        /// <summary>
        /// can be pending, success or fail
        /// </summary>
        public string Status { get; set; }

    }
}
