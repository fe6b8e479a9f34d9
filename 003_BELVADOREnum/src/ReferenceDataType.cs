/*
 * Kinds of reference data; each Description gives the display text for its member.
 */
using System.ComponentModel;

namespace BELVADOR.Enum;

[Serializable]
public enum ReferenceDataType
{
    [Description("Material Type")]
    MaterialType,

    [Description("Product")]
    Product,
        
    [Description("Customer")]
    Customer,

    [Description("Processor")]
    Processor,

    [Description("Carrier")]
    Carrier,

    /// <summary>
    /// The display text reads "Refund Point", although the member is named ContainerRefundPoint.
    /// </summary>
    [Description("Refund Point")]
    ContainerRefundPoint,

    [Description("Employee")]
    Employee,

    [Description("Photo ID Type")]
    PhotoIdType,

    [Description("Bag Issue")]
    BagIssue
}
