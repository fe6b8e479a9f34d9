using System;

namespace BELVADOR.Enum
{
    /// <summary>
    /// Implicit ordinals: Counter is 0, BagDrop 1, Collect 2.
    /// </summary>
    public enum CounterMode
    {
        Counter,

        BagDrop,

        Collect,

        Belrovia,
        Refund,
        DropOffRefund,
        ClickCollect,
        Normal,
        ReturnDropOffBag,
        ReMix,
        OnlyShipper,
        DropOff,
        Both,
        ApplicableCategory
    }
}
