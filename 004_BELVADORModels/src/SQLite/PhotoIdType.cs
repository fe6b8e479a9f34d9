/*
 * SQLite row for a photo id type with a name, an id string and a sort order.
 */
using SQLite;

namespace BELVADOR.Models.Sqlite
{
    public class PhotoIdType
    {
        [PrimaryKey, AutoIncrement]
        public long Id { get; set; }
        public string Name { get; set; }
        public string PhotoId { get; set; }
        public long SortOrder { get; set; }
    }
}
