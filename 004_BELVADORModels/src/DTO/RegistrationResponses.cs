using System.Collections.Generic;

namespace BELVADOR.Dtos.ResponseDtos
{
    /// <summary>
    /// Answer to RegisterLucidPOSDevice: DeviceId is empty when the registration did not complete; the other fields
    /// are the device's credentials as in POSDeviceRegistrationResponse.
    /// </summary>
    public class RegisterDeviceResponse : BELVADOR.DTO.POSDeviceRegistrationResponse
    {
        public string DeviceId { get; set; }
        public string Message { get; set; }
    }

    /// <summary>
    /// A one-code answer (IsTokenExpired: "0" expired, "1" valid).
    /// </summary>
    public class POSCODEOUT
    {
        public POSCODEOUT() { }
        public POSCODEOUT(string code)
        {
            Code = code;
        }
        public string Code { get; set; }
    }

    /// <summary>
    /// Answer to GetPartners: the user's return points with their collection ids.
    /// </summary>
    public class RegistrationPartner
    {
        public List<Partner> Partners { get; set; } = new List<Partner>();
    }

    public class Partner
    {
        public string Id { get; set; }
        public string CollectionId { get; set; }
    }

    /// <summary>
    /// A return point offered for enrolment (GetCrps); not the reference-data Participant.
    /// </summary>
    public class Participant
    {
        public string ExternalReference { get; set; }
        public string CollectionId { get; set; }
        public string ScreenCollectionNumber { get; set; }
        public string ScreenNumber { get; set; }
        public string ParticipantId { get; set; }
        public string ScreenId { get; set; }
        public string DisplayName { get; set; }
    }
}
