using BELVADOR.Enum;
using BELVADOR.Setting;

namespace BELVADOR.Services
{
    /// <summary>
    /// Moves a device from the local coordination service to the online one: the bins it still
    /// holds (not yet shipped) are created on the online service, then local coordination is off.
    /// </summary>
    public static class MigrationService
    {
        public static async Task MigrateLocalCsToOcs()
        {
            if (!Settings.LocalCSEnabled)
                return;
            if (!SyncOCSService.CheckInternetAccess())
            {
                ServiceLocator.Logger.Information("Migration to the online coordination service postponed: no internet access");
                return;
            }

            var bins = App.App.Database.GetShipperUnitsByStates(new List<ShipperUnitState>
                { ShipperUnitState.Ready, ShipperUnitState.Active, ShipperUnitState.Full, ShipperUnitState.Closed });
            foreach (var bin in bins)
            {
                await SyncOCSService.CreateBin("create", bin, bin.State == (int)ShipperUnitState.Active).ConfigureAwait(false);
            }

            Settings.LocalCSEnabled = false;
            Settings.OnlineCSEnabled = true;
            ServiceLocator.Logger.Information("Migrated {Count} bins to the online coordination service", bins.Count);
        }
    }
}
