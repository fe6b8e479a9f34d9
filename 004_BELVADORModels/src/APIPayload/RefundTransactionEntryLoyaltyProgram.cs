namespace BELVADOR.Models.APIPayload
{
    /// <summary>
    /// A loyalty programme and the customer's number in it, recorded with a refund.
    /// </summary>
    public class RefundTransactionEntryLoyaltyProgram
    {
        public string Name { get; set; }
        public string Number { get; set; }
    }
}
