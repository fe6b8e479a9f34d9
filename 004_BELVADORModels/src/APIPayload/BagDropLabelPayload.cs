namespace BELVADOR.Models.APIPayload
{
    /// <summary>
    /// Bag-drop labels issued to a member, posted (in an array) to "bags/{crp}/drop-labels".
    /// </summary>
    public class BagDropLabelPayload
    {
        public string labelId { get; set; }
        public int numberOfLabels { get; set; }
        public consumer consumer { get; set; }
        public string generatedOn { get; set; }
    }

    /// <summary>
    /// The member the labels were issued to, by scheme id.
    /// </summary>
    public class consumer
    {
        public consumer() { }
        public consumer(string _schemeId)
        {
            schemeId = _schemeId;
        }
        public string schemeId { get; set; }
    }
}
