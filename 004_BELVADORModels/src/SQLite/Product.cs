/*
 * SQLite row for a product with a name, barcode and material type, keyed by an int rather than a
 * long.
 */
using SQLite;

namespace BELVADOR.Models.Sqlite
{
    public class Product
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public string Name { get; set; }
        public string Barcode { get; set; }
        public string MaterialType { get; set; }
    }
}
