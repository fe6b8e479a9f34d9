/*
 * Material type with a string id, name, refund eligibility flag and integer sort order.
 */
namespace BELVADOR.Models.Sqlite
{
    public class MaterialType
    {
        public string id { get; set; }
        public string name { get; set; }
        public bool refundEligible { get; set; }
        public int SortOrder { get; set; }
    }
}
