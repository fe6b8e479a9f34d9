/*
 * Stores one setting as name, type and value text; nothing here makes SettingName unique.
 */
using SQLite;

namespace BELVADOR.Models.Sqlite
{
    public class POSSettings
    {
        [PrimaryKey, AutoIncrement]
        public long Id { get; set; }
        public string SettingName { get; set; }
        public string SettingType { get; set; }
        public string SettingValue { get; set; }
    }
}
