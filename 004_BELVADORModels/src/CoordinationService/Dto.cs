using BELVADOR.Models.Sqlite;

namespace CoordinationService.Dto
{
    /// <summary>
    /// A shipper unit as the local coordination service takes it: the unit with its update time.
    /// </summary>
    public class ShipperUnitDto : ShipperUnitFromCS
    {
    }

    /// <summary>
    /// A quantity of one asset counted on one device, as the local coordination service takes it.
    /// </summary>
    public class ShippingUnitQuantityDto : ShippingUnitQuantity
    {
    }

    /// <summary>
    /// A manifest as the local coordination service takes it.
    /// </summary>
    public class ManifestDto : Manifest
    {
    }
}
