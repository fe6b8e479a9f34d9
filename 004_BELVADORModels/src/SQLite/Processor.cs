/*
 * SQLite row with a processor's identity, business and contact details, using the same data
 * columns as Carrier. ProcessorId is the local auto-incremented key, while the string id has no
 * key or unique constraint here.
 */
using SQLite;

namespace BELVADOR.Models.Sqlite
{
    public class Processor
    {
        [PrimaryKey, AutoIncrement]
        public long ProcessorId { get; set; }
        public string id { get; set; }
        public string name { get; set; }
        public string type { get; set; }
        public string taxonomyType { get; set; }
        public string abn { get; set; }
        public string addressLine1 { get; set; }
        public string suburb { get; set; }
        public string stateName { get; set; }
        public string postCode { get; set; }
        public string phoneNumber { get; set; }
        public string supplierName { get; set; }
        public string supplierNumber { get; set; }
        public string status { get; set; }
    }
}
