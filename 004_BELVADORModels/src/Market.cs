/*
 * Holds a single state name, which stays null until it is set.
 */
using BELVADOR.Models.Sqlite;

namespace BELVADOR.Models
{
    public class Market
    {
        public Market() { }

        public string StateName { get; set; }
    }
}
