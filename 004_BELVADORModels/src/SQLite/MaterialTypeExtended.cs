/*
 * Same four members as MaterialType, declared as a separate class with no SQLite attributes.
 */
namespace BELVADOR.Models.Sqlite
{
    public class MaterialTypeExtended
    {
        public string id { get; set; }
        public string name { get; set; }
        public bool refundEligible { get; set; }
        public int SortOrder { get; set; }
    }
}
