using System.Collections.Generic;

namespace BELVADOR.Models.APIPayload
{
    /// <summary>
    /// One manifest as posted (in an array) to "shipping/{crp}/manifests"; property names are the JSON keys.
    /// </summary>
    public class ManifestPayload
    {
        public string externalId { get; set; }
        public string licensePlate { get; set; }
        public string generatedOn { get; set; }
        public string generatedBy { get; set; }
        public BELVADOR.Models.carrier carrier { get; set; }
        public processor processor { get; set; }
        public List<line> lines { get; set; }
    }

    /// <summary>
    /// One shipped bin of a manifest.
    /// </summary>
    public class line
    {
        public string assetId { get; set; }
        public string materialTypeId { get; set; }
        public string transactionMaterialTypeId { get; set; }
        public double emptyWeight { get; set; }
        public double actualWeight { get; set; }
        public double convertedWeight { get; set; }
        public long quantity { get; set; }
        public long transactionQuantity { get; set; }
        public string shipperUnitTypeId { get; set; }
    }

    /// <summary>
    /// Processor reference identified only by its id, as carrier is.
    /// </summary>
    public class processor
    {
        public processor() { }
        public processor(string _id)
        {
            id = _id;
        }
        public string id { get; set; }
    }

    /// <summary>
    /// The bin type a manifest line was shipped in.
    /// </summary>
    public class shipperunit
    {
        public string shipperunitTypeId { get; set; }
        public string shipperunitType { get; set; }
        public double emptyWeight { get; set; }
        public double volume { get; set; }
        public string processSiteNumber { get; set; }
    }
}
