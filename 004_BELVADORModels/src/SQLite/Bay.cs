/*
 * SQLite row naming a bay, keyed by an auto-incremented Id.
 */
using SQLite;

namespace BELVADOR.Models.Sqlite
{
    public class Bay
    {
        [PrimaryKey, AutoIncrement]
        public long Id { get; set; }
        public string Name { get; set; }
    }
}
