/*
 * Names three device startup stages: show startup, get reference data, start POS.
 */
namespace BELVADOR.Enum;

public enum DeviceStartup
{
    ShowStartup,
    GetReferenceData,
    StartPOS
}
