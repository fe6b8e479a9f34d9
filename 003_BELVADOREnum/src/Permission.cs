/*
 * Names ten permissions, covering counter, bag drop, manifests, shipper units, settings and data
 * sync.
 */
namespace BELVADOR.Enum;

public enum Permission
{
    CounterTransaction,

    BagDropCount,

    EligibleContainerCheck,

    Manifest,

    ShipperUnitActive,

    ShipperUnitClose,

    DailyReconciliation,

    Settings,

    ReferenceDataSynchronise,

    UploadData
}
