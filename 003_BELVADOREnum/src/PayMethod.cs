/*
 * Payment methods stored as text; CASH and VOUCHER are aliases of Cash and Voucher.
 */
using SQLite;

namespace BELVADOR.Enum;

[StoreAsText]
[Serializable]
public enum PayMethod
{
    Cash,
    EFT,
    Donation,
    Voucher,
    Group,
    OtherPayment,
    DonationRefund,
    CASH = Cash,
    VOUCHER = Voucher
}
