namespace BELVADOR.Enum;

public static class ShipperUnitStateExtensions
{
    /// <summary>
    /// The state as stored in ShipperUnit.State.
    /// </summary>
    public static int AsInt(this ShipperUnitState state) => (int)state;
}
