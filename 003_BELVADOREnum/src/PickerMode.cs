/*
 * Picker modes listing either processors or carriers; Processor is the value 0.
 */
namespace BELVADOR.Enum;

public enum PickerMode
{
    Processor,
    Carrier
}
