/*
 * Declares one parameterless method that returns a POSLocation to callers.
 */
using BELVADOR.Model;

namespace BELVADOR.Models.Interfaces;

public interface ILocationService
{
    POSLocation GetPOSLocation();
}
