using AsyncAwaitBestPractices;
using BELVADOR.App.UI.Services;
using BELVADOR.Enum;
using BELVADOR.Models.Sqlite;
using BELVADOR.Setting;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BELVADOR.Services
{
    /// <summary>
    /// Creates a manifest for the ticked closed bins: stores it with its shipper units, ships the
    /// bins, tells the local coordination service and queues the upload to the scheme's server.
    /// </summary>
    public static class ManifestCreationService
    {
        /// <summary>
        /// Only units with AssetChecked go on the manifest. Returns the manifest's local Id, which
        /// ViewManifest shows and prints. A transfer manifest is recognised by its plate "TRANS".
        /// </summary>
        public static long CreateManifest(string manifestId, string licensePlate, Processor processor, Carrier carrier, int state, List<ShipperUnit> shipperUnits)
        {
            try
            {
                var units = shipperUnits.Where(s => s.AssetChecked).ToList();
                ServiceLocator.Logger.Information("Creating manifest {ManifestId} with {Count} shipper units", manifestId, units.Count);

                var now = DateTime.Now;
                long.TryParse(Settings.CurrentEmployeeId, out var employeeId);
                var manifest = new Manifest()
                {
                    ManifestId = manifestId,
                    LicensePlate = licensePlate,
                    IsTransfer = string.Equals(licensePlate, "TRANS", StringComparison.OrdinalIgnoreCase),
                    State = state,
                    TotalWeight = units.Sum(s => s.Weight),
                    ProcessorId = processor?.ProcessorId ?? 0,
                    CarrierId = carrier?.CarrierId ?? 0,
                    CreatedEmployeeId = employeeId,
                    CreatedOn = now,
                    LastUpdatedOn = now
                };
                var id = App.App.Database.AddManifest(manifest);

                App.App.Database.AddManifestShipperUnits(units.Select(s => new ManifestShipperUnit()
                {
                    ManifestId = id,
                    ShipperUnitId = s.Id,
                    LastUpdatedOn = now
                }).ToList());

                // The bins move on to Shipped, so they leave the closed lists.
                foreach (var unit in units)
                {
                    unit.State = (int)ShipperUnitState.Shipped;
                    App.App.Database.UpdateShipperUnit(unit);
                }

                // A copy of each shipped bin is kept, so the manifest still prints once the bin row
                // is purged or reused.
                App.App.Database.AddManifestedShipperUnits(units.Select(s => new ManifestedShipperUnit()
                {
                    Id = s.Id, AssetId = s.AssetId, MaterialTypeDescription = s.MaterialTypeDescription,
                    BayDescription = s.BayDescription, MaterialTypeImage = s.MaterialTypeImage, Quantity = s.Quantity,
                    State = s.State, Weight = s.Weight, CreatedOn = s.CreatedOn, EmptyWeight = s.EmptyWeight,
                    ActiveEmployeeId = s.ActiveEmployeeId, ActiveOn = s.ActiveOn, ClosedEmployeeId = s.ClosedEmployeeId,
                    ClosedOn = s.ClosedOn, ConvertedWeight = s.ConvertedWeight, CoordinationId = s.CoordinationId,
                    CreatedEmployeeId = s.CreatedEmployeeId, MaterialTypeId = s.MaterialTypeId,
                    MaterialTypeMaterialTypeId = s.MaterialTypeMaterialTypeId, TransactionQuantity = s.TransactionQuantity,
                    TransactionQuantityRemote = s.TransactionQuantityRemote, Version = s.Version, AssetChecked = s.AssetChecked
                }).ToList());

                if (Settings.LocalCSEnabled)
                {
                    SyncCoordinationServiceDataService.PutManifest(manifest);
                }

                SyncManifestService.CreateUploadTask(manifestId, carrier, processor, licensePlate, units).SafeFireAndForget();

                MessagingService.Instance.Send<string, string>("BinsViewModel", "BinShipped", manifestId);
                ServiceLocator.Logger.Information("Manifest {ManifestId} created with Id {Id}", manifestId, id);
                return id;
            }
            catch (Exception ex)
            {
                ServiceLocator.Logger.Error(ex, "CreateManifest failed");
                throw;
            }
        }
    }
}
