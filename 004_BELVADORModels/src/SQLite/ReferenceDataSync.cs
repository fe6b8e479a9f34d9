using System;
using SQLite;

namespace BELVADOR.Models.Sqlite
{
    /// <summary>
    /// One log row per table sync, with separate download and update phases.
    /// </summary>
    public class ReferenceDataSync
    { 
        /// <summary>
        /// Unique Identifier
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public long Id { get; set; }
        
        /// <summary>
        /// Name of the table
        /// </summary>
        public string TableName { get; set; }
        
        /// <summary>
        /// Current status
        /// </summary>
        public string Status { get; set; }
        
        /// <summary>
        /// Start of transaction
        /// </summary>
        public DateTime StartTime { get; set; }
        
        /// <summary>
        /// End of transaction
        /// </summary>
        public DateTime EndTime { get; set; }
        
        /// <summary>
        /// Beginning of download
        /// </summary>
        public DateTime DownloadStartTime { get; set; }
        
        /// <summary>
        /// End of download
        /// </summary>
        public DateTime DownloadEndTime { get; set; }
        
        /// <summary>
        /// Beginning of update
        /// </summary>
        public DateTime UpdateStartTime { get; set; }
        
        /// <summary>
        /// End of update
        ///</summary>
        public DateTime UpdateEndTime { get; set; }
        
        /// <summary>
        /// Total duration in seconds
        /// </summary>
        public int TotalSeconds { get; set; }
        
        /// <summary>
        ///  Number of rows inserted or updated
        /// </summary>
        public int NumberOfRows { get; set; }
    }

    /// <summary>
    /// Same timings as ReferenceDataSync plus StartDate, without Id.
    /// </summary>
    public class ReferenceDataSyncView
    {
        /// <summary>
        /// Name of the table
        /// </summary>
        public string TableName { get; set; }
        
        /// <summary>
        /// Current status
        /// </summary>
        public string Status { get; set; }
        
        /// <summary>
        /// Date of transaction
        /// </summary>
        public DateTime StartDate { get; set; }

        /// <summary>
        /// Start of transaction
        /// </summary>
        public DateTime StartTime { get; set; }

        /// <summary>
        /// End of transaction
        /// </summary>
        public DateTime EndTime { get; set; }

        /// <summary>
        /// Beginning of download
        /// </summary>
        public DateTime DownloadStartTime { get; set; }

        /// <summary>
        /// End of download
        /// </summary>
        public DateTime DownloadEndTime { get; set; }

        /// <summary>
        /// Beginning of update
        /// </summary>
        public DateTime UpdateStartTime { get; set; }

        /// <summary>
        /// End of update
        ///</summary>
        public DateTime UpdateEndTime { get; set; }

        /// <summary>
        /// Total duration in seconds
        /// </summary>
        public int TotalSeconds { get; set; }

        /// <summary>
        ///  Number of rows inserted or updated
        /// </summary>
        public int NumberOfRows { get; set; }
    }
}
