/*
 * SQLite row for a bag drop issue: an auto-incremented key, an issue identifier, a name and a sort
 * order.
 */
using SQLite;
using System;

namespace BELVADOR.Models.Sqlite
{
    public class BagDropIssue
    {
        [PrimaryKey, AutoIncrement]
        public long Id { get; set; }
        public String BagIssueId { get; set; }
        public String Name { get; set; }
        public long SortOrder { get; set; }
    }
}
