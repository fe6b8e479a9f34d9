namespace BELVADOR.Models.SQLite.StaticData
{
    /// <summary>
    /// Participant reference data from the service; type, taxonomyType and status are short code
    /// strings.
    /// </summary>
    public class Participant
    {
        /// <summary>
        /// Gets or sets entity correlation identifier.
        /// </summary>
        public string id { get; set; }

        /// <summary>
        /// Gets or sets entity name.
        /// </summary>
        public string name { get; set; }

        /// <summary>
        /// Gets or sets entity type. 
        /// CRP - Container_Return_Point,
        /// RCP - Reverse_Collection_Point,
        /// MRF - Material_Recycling_Facility
        /// </summary>
        public string type { get; set; }

        /// <summary>
        /// Gets or sets entity business classification. 
        /// NFP - Not_For_Profit,
        /// NAC - Not_A_Charity,
        /// CHA - Charity
        /// </summary>
        public string taxonomyType { get; set; }

        /// <summary>
        /// Gets or sets entity ABN.
        /// </summary>
        public string abn { get; set; }

        /// <summary>
        /// Gets or sets entity first line of address.
        /// </summary>
        public string addressLine1 { get; set; }

        /// <summary>
        /// Gets or sets entity suburb name.
        /// </summary>
        public string suburb { get; set; }

        /// <summary>
        /// Gets or sets entity state name.
        /// </summary>
        public string stateName { get; set; }

        /// <summary>
        /// Gets or sets entity postcode.
        /// </summary>
        public string postCode { get; set; }

        public string phoneNumber { get; set; }

        public string supplierName { get; set; }

        public string supplierNumber { get; set; }

        /// <summary>
        /// Gets or sets status of entity. 
        /// ACTV - ACTIVE, 
        /// INAC - INACTIVE
        /// </summary>
        public string status { get; set; }

        /// <summary>
        /// Gets the list of material types handled by the entity.
        /// </summary>
        public string[] materialTypes { get; set; }
    }
}
