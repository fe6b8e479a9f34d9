/*
 * Holds a conversion between two units with a factor for each direction; both factors are stored,
 * so neither is computed from the other.
 */
namespace BELVADOR.Models.SQLite.StaticData
{
    public class MaterialTypeConversion
    {
        public string id { get; set; }
        public string fromUnit { get; set; }
        public string toUnit { get; set; }
        public double conversionFactor { get; set; }
        public double inverseConversionFactor { get; set; }
    }
}
