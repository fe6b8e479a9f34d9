/*
 * Exercises POSDatabase through the shared TestData.Db: setting rows, shipper-unit lookups by
 * state, transactions with their entries, daily reconciliation rows and the purge by cutoff date.
 * Each test adds its own uniquely named rows, because the database is shared with other test
 * classes in the "app" collection.
 */
using BELVADOR.Enum;
using BELVADOR.Models.APIPayload;
using BELVADOR.Models.Sqlite;
using BELVADOR.Models.SQLite.Other;

namespace BELVADOR.Tests;

/// <summary>
/// Shares the "app" collection so these writes run serially with the other database and UI tests.
/// </summary>
[Collection("app")]
public class POSDatabaseTests
{
    [Fact]
    public void SettingRowsRoundTrip()
    {
        var db = TestData.Db;
        // The null check assumes no earlier test created "TestSetting"; the update must then
        // change the stored row that is read back.
        Assert.Null(db.GetPOSSetting("TestSetting"));
        db.AddPOSSetting(new POSSettings { SettingName = "TestSetting", SettingType = "int", SettingValue = "1" });
        var row = db.GetPOSSetting("TestSetting");
        row.SettingValue = "2";
        db.UpdatePOSSetting(row);
        Assert.Equal("2", db.GetPOSSetting("TestSetting").SettingValue);
    }

    [Fact]
    public void ShipperUnitsAreFoundByAssetIdAndState()
    {
        var db = TestData.Db;
        // One Ready and one Active unit show that each lookup filters by state as well as asset
        // id.
        db.AddShipperUnit(new ShipperUnit { AssetId = "DB-BIN-1", State = (int)ShipperUnitState.Ready, CreatedOn = DateTime.Now });
        db.AddShipperUnit(new ShipperUnit { AssetId = "DB-BIN-2", State = (int)ShipperUnitState.Active, CreatedOn = DateTime.Now });

        Assert.NotNull(db.GetReadyShipperUnitByAssetId("DB-BIN-1"));
        Assert.Null(db.GetActiveShipperUnitByAssetId("DB-BIN-1"));
        var active = db.GetActiveShipperUnitByAssetId("DB-BIN-2");
        // The Id assigned on insert is positive.
        Assert.True(active.Id > 0);
        Assert.Contains(db.GetShipperUnitsByState(ShipperUnitState.Active), u => u.AssetId == "DB-BIN-2");
    }

    [Fact]
    public void RefundTransactionIsReadBackWithItsEntries()
    {
        var db = TestData.Db;
        db.AddTransaction(new RefundTransaction { TransactionId = "TX-DB-1", CreatedOn = DateTime.Now });
        // Entries link to the transaction only by TransactionId; 4 plus 6 gives the summed 10.
        db.AddTransaction(new RefundTransactionEntryMaterialTypeEntry { TransactionId = "TX-DB-1", Quantity = 4 });
        db.AddTransaction(new RefundTransactionEntryMaterialTypeEntry { TransactionId = "TX-DB-1", Quantity = 6 });

        Assert.Equal("TX-DB-1", db.GetRefundTransaction("TX-DB-1").TransactionId);
        Assert.Equal(10, db.GetRefundTransactionDetail("TX-DB-1").Sum(e => e.Quantity));
    }

    [Fact]
    public void ReconciliationSummaryAndDetailAreAddedAndUpdated()
    {
        var db = TestData.Db;
        var day = new DateTime(2026, 3, 4);
        db.AddDailyReconciliationSummary(new DailyReconciliationSummary { TransactionDate = day, SchemePaidQuantity = 3 });
        var summary = db.GetDailyReconciliationSummary(day);
        // 3 plus 2 must read back as 5, and the update reports true.
        summary.SchemePaidQuantity += 2;
        Assert.True(db.UpdateDailyReconciliationSummary(summary));
        Assert.Equal(5, db.GetDailyReconciliationSummary(day).SchemePaidQuantity);

        db.AddDailyReconciliationDetail(new DailyReconciliationDetail { TransactionDate = day, MaterialTypeName = "Glass", CRPPaidQuantity = 1 });
        var detail = db.GetDailyReconciliationDetail(day, "Glass");
        detail.CRPPaidQuantity = 7;
        Assert.True(db.UpdateDailyReconciliationDetail(detail));
        Assert.Equal(7, db.GetDailyReconciliationDetail(day, "Glass").CRPPaidQuantity);
        // With the same start and end day, the range overload must return exactly the one Glass
        // row.
        Assert.Single(db.GetDailyReconciliationDetail(day, day, "Glass"));
        // Updating a summary whose Id matches no row returns false.
        Assert.False(db.UpdateDailyReconciliationSummary(new DailyReconciliationSummary { Id = 999999 }));
    }

    [Fact]
    public void PurgeRemovesOnlyOlderTransactionsAndTheirEntries()
    {
        var db = TestData.Db;
        var cutoff = new DateTime(2020, 1, 10);
        db.AddTransaction(new RefundTransaction { TransactionId = "TX-OLD", CreatedOn = cutoff.AddDays(-1) });
        db.AddTransaction(new RefundTransactionEntryMaterialTypeEntry { TransactionId = "TX-OLD", Quantity = 1 });
        // TX-EDGE is created exactly at the cutoff and must survive, so only rows strictly older
        // are purged.
        db.AddTransaction(new RefundTransaction { TransactionId = "TX-EDGE", CreatedOn = cutoff });

        // The return value of 1 counts the purged transaction; its entry row is not counted.
        Assert.Equal(1, db.PurgeRefundTransactions(cutoff));
        Assert.Null(db.GetRefundTransaction("TX-OLD"));
        Assert.Empty(db.GetRefundTransactionDetail("TX-OLD"));
        Assert.NotNull(db.GetRefundTransaction("TX-EDGE"));
    }
}
