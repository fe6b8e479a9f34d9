/*
 * Pairs a material type description with a quantity that starts at 0.
 */
using BELVADOR.Models.Sqlite;

namespace BELVADOR.Models.UIModels
{
    public class TransactionMaterialType
    {
        public TransactionMaterialType()
        {

        }
        public string MaterialTypeDescription { get; set; }
        public int Quantity { get; set; }
    }
}
