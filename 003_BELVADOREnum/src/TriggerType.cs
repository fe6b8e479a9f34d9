/*
 * What started a job run: in the background, manually, or on start.
 */
namespace BELVADOR.Enum;

public enum TriggerType
{
    Background,
    Manual,
    OnStart
}
