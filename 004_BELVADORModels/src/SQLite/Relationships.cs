/*
 * SQLite row linking a group id to an individual id, with its last modification time kept as text.
 */
using SQLite;

namespace BELVADOR.Models.Sqlite
{
    public class Relationships
    {
        [PrimaryKey, AutoIncrement]
        public long Id { get; set; }
        public string groupId { get; set; }
        public string individualId { get; set; }
        public string lastModifiedOn { get; set; }
    }
}
