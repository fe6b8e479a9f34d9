/*
 * Who pays a refund, the CRP or the Scheme, with descriptions and text storage.
 */
using System;
using System.ComponentModel;
using SQLite;

namespace BELVADOR.Enum
{
    [StoreAsText]
    [Serializable]
    public enum RefundPaymentType
    {
        [Description("CRP Paid")]
        CRP,

        [Description("Scheme Paid")]
        Scheme
    }
}
