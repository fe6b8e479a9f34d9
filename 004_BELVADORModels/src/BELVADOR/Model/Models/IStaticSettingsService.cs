/*
 * Exposes a single read-only settings object for consumers to query.
 */
namespace BELVADOR.Model.Models;

public interface IStaticSettingsService
{
    ISchemeSettingsDto Settings { get; }
}
