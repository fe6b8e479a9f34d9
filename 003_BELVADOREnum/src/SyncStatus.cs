/*
 * Overall sync result: OK, in progress, a kind of failure, or device offline.
 */
namespace BELVADOR.Enum;

public enum SyncStatus
{
    OK,
    InProgress,
    ReferenceDataFailure,
    TransactionDataFailure,
    DeviceOffline
}
