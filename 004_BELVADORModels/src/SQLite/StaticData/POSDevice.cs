using System.Linq;
using Newtonsoft.Json;

namespace BELVADOR.Models.SQLite.StaticData
{
    /// <summary>
    /// Device record as exchanged with the service in JSON.
    /// </summary>
    public class POSDevice
    {
        public POSDevice()
        {
        }

        /// <summary>
        ///Gets or sets device correlation identifier.
        /// </summary>
        public string id { get; set; }

        /// <summary>
        /// Gets or sets device name.
        /// </summary>
        public string name { get; set; }

        /// <summary>
        /// Gets or sets device type. 
        /// PC - Personal_Computer,
        /// LT - Laptop,
        /// TAB - Tablet,
        /// PHN - Phone
        /// </summary>
        public string type { get; set; }

        /// <summary>
        /// Gets or sets device status. 
        /// NEW - NEW,
        /// OFF - OFFLINE,
        /// ONL - ONLINE,
        /// DIS - DISABLED
        /// </summary>
        public string status { get; set; }

        /// <summary>
        /// Converts the POS device model to json.
        /// </summary>
        /// <returns>The json string.</returns>
        public string ToJson()
        {
            // Uses Newtonsoft defaults, so the JSON keys match the lower-case property names.
            return JsonConvert.SerializeObject(this);
        }

        /// <summary>
        /// Populates the POS device model from a json string.
        /// </summary>
        /// <returns>The POS device model instance.</returns>
        /// <param name="data">The json string.</param>
        public static POSDevice FromJson(string data)
        {
            // Returns null when data is the JSON literal null.
            return JsonConvert.DeserializeObject<POSDevice>(data);
        }
    }
}
