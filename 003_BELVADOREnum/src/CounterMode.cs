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

        // Names the counter code uses for the same three screens (the values are the screens'):
        // the bag-drop service and its drop-off / re-mix variants are Bag drop, the refund and
        // "normal" counter names are Counter, click & collect is Collect. The three
        // mode-message handlers (Counter, Bag drop, Collect selected) test ApplicableCategory,
        // OnlyShipper and Both in that order.
        Belrovia = BagDrop,
        Refund = Counter,
        DropOffRefund = BagDrop,
        ClickCollect = Collect,
        Normal = Counter,
        ReturnDropOffBag = BagDrop,
        ReMix = BagDrop,
        OnlyShipper = BagDrop,
        DropOff = BagDrop,
        Both = Collect,
        ApplicableCategory = Counter
    }
}
