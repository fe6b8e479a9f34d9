namespace BELVADOR.DTO
{
    /// <summary>
    /// The device the scheme's server registered for a signed-in user: its id, name, secret (its password for the
    /// device login) and type, with the return point it serves and the server it belongs to.
    /// </summary>
    public class POSDeviceRegistrationResponse
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Secret { get; set; }
        public string Type { get; set; }
        public string ContainerReturnPoint { get; set; }
        public string ServerUrl { get; set; }
    }
}
