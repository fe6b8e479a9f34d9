/*
 * SQLite row holding a search value and its type under a scheme id, with an auto-incremented key.
 */
using SQLite;

namespace BELVADOR.Models.Sqlite
{
    public class CustomerLookup
    {
        [PrimaryKey, AutoIncrement]
        public long Id { get; set; }

        public string SchemeId { get; set; }
        public string SearchValue { get; set; }

        public string Type { get; set; }
    }
}
