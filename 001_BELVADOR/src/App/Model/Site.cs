/*
 * Plain data holder pairing a crp_id string with an integer bay count.
 */
namespace BELVADOR.App.Model;

public class Site
{
    public string crp_id { get; set; }
    public int bay_count { get; set; }
}
