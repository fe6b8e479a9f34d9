using System;

namespace BELVADOR.Models
{
    /// <summary>
    /// Customer row as read from a CSV import; the GST flags are nullable so a blank cell stays
    /// distinct from false.
    /// </summary>
    public class CustomerCsv : ICloneable
    {
        public string Abn { get; set; }
        public string AddressLine1 { get; set; }
        public string AddressLine2 { get; set; }
        public bool? GstConsession { get; set; }
        public bool? GstRegistered { get; set; }
        public string Name { get; set; }
        public string PostCode { get; set; }
        public string SchemeId { get; set; }
        public string State { get; set; }
        public string Suburb { get; set; }

        public CustomerCsv()
        {
        }
 
        /// <summary>
        /// Returns a shallow copy, so changes made through the result leave the source object as
        /// it was.
        /// </summary>
        public object Clone()
        {
            return MemberwiseClone();
        }
    }
}
