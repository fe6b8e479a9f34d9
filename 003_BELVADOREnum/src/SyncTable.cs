/*
 * Names the datasets a sync can target, with delta variants for customers, relationships and
 * products.
 */
namespace BELVADOR.Enum;

public enum SyncTable
{
    ReferenceData,

    MaterialType,

    PhotoIdType,

    Customer,

    BagDropIssue,

    Product,

    Employee,

    POSDevice,

    Carrier,

    Processor,

    ContainerReturnPoint,

    Heartbeat,

    MetaData,

    MetaDataNoRefresh,

    ShipperUnitType,

    Relationships,

    CustomerDelta,

    RelationshipsDelta,

    ProductDelta,

    POSConfig,

    /// <summary>
    /// Plural alias equal to Customer, which has the value 3.
    /// </summary>
    Customers = Customer
}
