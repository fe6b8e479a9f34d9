/*
 * Each property name is a JSON key of the heartbeat: the device's identity, its app and OS
 * versions, its environment, position and IP address, and one user-defined field.
 */
namespace BELVADOR.Models.APIPayload
{
    /// <summary>
    /// The device heartbeat posted (as one object) to "devices/{crp}/heartbeat/{posId}".
    /// </summary>
    public class HeartbeatPayload
    {
        public string posVersion { get; set; }
        public string id { get; set; }
        public string posName { get; set; }
        public string type { get; set; }
        public string posEnvironment { get; set; }
        public string osVersion { get; set; }
        /// <summary>
        /// Longitude and latitude are doubles, so a position that was never set posts as 0.
        /// </summary>
        public double longitude { get; set; }
        public double latitude { get; set; }
        public string ipAddress { get; set; }
        public string userDefined1 { get; set; }
    }
}
