/*
 * Stores a named job's status and its last run time, which stays null until a run is recorded.
 */
using System;
using BELVADOR.Enum;
using SQLite;

namespace BELVADOR.Models.Sqlite
{
    public class Job
    {
        [PrimaryKey, AutoIncrement]
        public long Id { get; set; }

        public DateTime? LastRun { get; set; }

        /// <summary>
        /// Unique makes SQLite reject a second row with the same Name.
        /// </summary>
        [Unique]
        public string Name { get; set; }

        public JobStatus Status { get; set; }

    }
}
