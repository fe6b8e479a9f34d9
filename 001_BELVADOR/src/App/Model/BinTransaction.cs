/*
 * Plain record tying a bin Guid and device_id to a quantity.
 */
namespace BELVADOR.App.Model;

public class BinTransaction
{
    public Guid bin_id { get; set; }
    public string device_id { get; set; }
    public int quantity { get; set; }
}
