/*
 * Steps of POS registration, listed from accepting the license to starting POS.
 */
namespace BELVADOR.Enum;

public enum POSRegistrationStep
{
    AcceptLicense,
    SetupLogin,
    ProcessLogin,
    SetupSelectCRP,
    SelectCRP,
    ConfirmCRP,
    RegisterPOS,
    GetReferenceData,
    StartPOS
}
