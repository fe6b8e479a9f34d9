/*
 * Adds a LastUpdatedOn time to ShipperUnit, raising a change notification only when a different
 * value is assigned.
 */
using System;

namespace BELVADOR.Models.Sqlite
{
    public class ShipperUnitFromCS : ShipperUnit
    {
        private DateTime insertDate;
        public DateTime LastUpdatedOn
        {
            get
            {
                return insertDate;
            }
            set
            {
                // Assigning the same time returns early, so no notification is raised for an
                // unchanged value.
                if (DateTime.Equals(insertDate, value))
                {
                    return;
                }
                insertDate = value;
                RaisePropertyChanged(Model.PropertyNameCollection.LastUpdatedOn);
            }
        }
    }
}
