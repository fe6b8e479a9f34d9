namespace BELVADOR.Model.DTO
{
    /// <summary>
    /// A state scheme's words for the three kinds of transaction, as shown on screens and receipts.
    /// </summary>
    public class SchemeVocabularyDto
    {
        public string StateAbbrev { get; set; }
        public string Counter { get; set; }
        public string BagDrop { get; set; }
        public string Collect { get; set; }
    }
}
