/*
 * Kinds of uploaded data, each with a Description supplying its display text.
 */
using System.ComponentModel;

namespace BELVADOR.Enum;

public enum DataUploadType
{
    [Description("Bag Drop Label")]
    BagDropLabel,


    [Description("Manifest")]
    Manifest,

    [Description("Transaction")]
    Transaction
}
