/*
 * Holds one carrier id; the second constructor sets it, the first leaves it null.
 */
using BELVADOR.Models.Sqlite;

namespace BELVADOR.Models
{
    public class carrier
    {
        public carrier() { }
        public carrier(string _id)
        {
            this.id = _id;
        }
        public string id
        {
            get;set;
        }
    }
}
