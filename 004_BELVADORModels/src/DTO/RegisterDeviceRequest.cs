namespace BELVADOR.Dtos.RequestDtos
{
    /// <summary>
    /// Body of RegisterLucidPOSDevice: the return point chosen for the device (its external reference) and the name
    /// of the user who enrols it.
    /// </summary>
    public class RegisterDeviceRequest
    {
        public string ScreenCollectionNumber { get; set; }
        public string FirstName { get; set; }
        public string SurName { get; set; }
    }
}
