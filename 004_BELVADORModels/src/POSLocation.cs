/*
 * Holds a latitude and longitude pair with address parts such as admin area, country, locality,
 * postal code and three feature names; the coordinates read 0 until they are set.
 */
using BELVADOR.Models.Sqlite;

namespace BELVADOR.Models
{
    public class POSLocation
    {
        public POSLocation() { }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public string AdminArea { get; set; }
        public string Country { get; set; }
        public string FeatureName1 { get; set; }
        public string FeatureName2 { get; set; }
        public string FeatureName3 { get; set; }
        public string Locality { get; set; }
        public string PostalCode { get; set; }

    }

}
