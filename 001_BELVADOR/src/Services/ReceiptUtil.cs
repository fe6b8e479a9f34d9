using BELVADOR.Model.DTO;

namespace BELVADOR.Services
{
    /// <summary>
    /// Receipt wording that depends on the scheme's vocabulary for the state.
    /// </summary>
    public static class ReceiptUtil
    {
        /// <summary>
        /// The title line of a receipt, under the heading: the scheme's name for the kind of
        /// transaction (Counter, Bag drop or Collect, from the transaction type COUNTER, BAG_DROP or
        /// CLICK_AND_COLLECT), followed by a space so the document name that follows reads on the
        /// same line (e.g. "COUNTER TRANSACTION RECEIPT").
        /// </summary>
        public static string GetReceiptTitle(SchemeVocabularyDto vocabulary, string transactionType)
        {
            string title = transactionType switch
            {
                "BAG_DROP" => vocabulary?.BagDrop,
                "CLICK_AND_COLLECT" => vocabulary?.Collect,
                _ => vocabulary?.Counter
            };

            return string.IsNullOrEmpty(title) ? "\n" : "\n" + title.ToUpperInvariant() + " ";
        }
    }
}
