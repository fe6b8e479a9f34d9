/*
 * Holds picker rows: a plain ID and name pair, and an agreement row whose number, fee, provider
 * and end date are all preformatted strings.
 */
namespace BELVADOR.Models.UIModels
{
    public class SmallSelectionListItem
    {
        public string Id { get;  set; }
        public string Name { get;  set; }
    }
    public class AgreementSelectionListItem
    {
        public string Id { get; set; }
        public string AgreementNumber { get; set; }
        public string ServiceFee { get; set; }
        public string ServiceProvider { get; set; }
        public string AgreementEndDate { get; set; }
    }
}
