/*
 * Employee record with user name, posPin, access level and active flag; it carries no SQLite key
 * attributes.
 */
namespace BELVADOR.Models.Sqlite
{
    public class Employee
    {
        public string id { get; set; }
        public string userName { get; set; }
        public string posPin { get; set; }
        public string access { get; set; }
        public bool active { get; set; }
    }
}
