/*
 * Plain data holder for a bin: string identifiers, integer override and total quantities, empty
 * weight and a status string.
 */
namespace BELVADOR.App.Model;

public class Bin
{
    public string crp_id { get; set; }
    public string material_type_id { get; set; }
    public string asset_id { get; set; }
    public string bin_type_id { get; set; }
    public int override_quantity { get; set; }
    public int total_quantity { get; set; }
    public int empty_weight { get; set; }
    public string status { get; set; }
}
