/*
 * A titled list of shipper units; ShipperUnits returns this same list, not a copy.
 */
using System.Collections.Generic;
using BELVADOR.Models.Sqlite;

namespace BELVADOR.Models.UIModels
{
    public class BinListCollection : List<ShipperUnit>
    {
        public string Heading { get; set; }

        public List<ShipperUnit> ShipperUnits
        {
            get { return this; }
        }
    }
}
