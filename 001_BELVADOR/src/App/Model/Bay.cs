/*
 * Plain data holder pairing an integer bay_id with a bin's Guid.
 */
namespace BELVADOR.App.Model;

public class Bay
{
    public int bay_id { get; set; }
    public Guid bin_id { get; set; }
}
