/*
 * SQLite row for a container return point with identity, address and contact fields, plus a helper
 * that builds a display label from name, suburb and postcode.
 */
using SQLite;
using System;
using System.Text;

namespace BELVADOR.Models.Sqlite
{
    public class ContainerReturnPoint62
    {
        [PrimaryKey, AutoIncrement]
        public long ContainerReturnPointId { get; set; }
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
        public string ccspSiteNumber { get; set; }

        /// <summary>
        /// Builds "name - suburb - postcode" from trimmed parts and needs name to be set, since it
        /// is trimmed without a null check. Suburb is left out when null or already in the name,
        /// and postcode is left out when null. Example: name "Depot North ", suburb "north",
        /// postcode "1234" gives "Depot North - 1234".
        /// </summary>
        public string GetDisplayName()
        {
            StringBuilder s = new StringBuilder();
            s.Append(this.name.Trim());
            // The test ignores case but trims only the suburb, so a suburb already in the name is
            // not repeated.
            if (this.suburb != null && !this.name.ToLower().Contains(this.suburb.ToLower().Trim()))
            {
                s.Append($" - {this.suburb.Trim()}");
            }
            if (this.postCode != null)
            {
                s.Append($" - {this.postCode.Trim()}");
            }
            return s.ToString();
        }
    } 
}
