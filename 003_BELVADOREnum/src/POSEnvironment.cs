/*
 * POS target environments UAT, SIT and Production, kept separate from AppEnvironment.
 */
namespace BELVADOR.Enum;

public enum POSEnvironment
{
    UAT,

    SIT,

    Production,
}
