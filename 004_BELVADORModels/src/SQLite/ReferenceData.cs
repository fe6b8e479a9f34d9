using SQLite;
using System;

namespace BELVADOR.Models.Sqlite
{
    /// <summary>
    /// Cached API result per reference data name with its last sync time.
    /// </summary>
    public class ReferenceData
    {
        /// <summary>
        /// Unique Identifier
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public long Id { get; set; }
        /// <summary>
        /// Name of Reference Data
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// Any error messages that occur during retrieval from the API
        /// </summary>
        public string ErrorMessage { get; set; }
        /// <summary>
        /// Time reference data was last pulled from the API
        /// </summary>
        public DateTime LastSynchronised { get; set; }
        /// <summary>
        /// Current status for the reference data
        /// </summary>
        public int Status { get; set; }
        /// <summary>
        /// API URL
        /// </summary>
        public string URL { get; set; }
        /// <summary>
        /// Object notation of the results returned from the API
        /// </summary>
        public string ObjectNotation { get; set; }
    } 
}
