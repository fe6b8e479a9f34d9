/*
 * SQLite row recording a batch of bag drop labels, with a generated key and a label identifier
 * that the Unique attribute keeps distinct across rows.
 */
using BELVADOR.Enum;
using SQLite;
using System;

namespace BELVADOR.Models.Sqlite
{
    public class BagDropLabel
    {
        [PrimaryKey, AutoIncrement]
        public long Id { get; set; }
        [Unique]
        public string BagDropLabelId { get; set; }
        public DateTime CreatedOn { get; set; }
        public long NumberOfLabels { get; set; }
        public string PayId { get; set; }
        public string SchemeId { get; set; }
        public BagDropLabelState State { get; set; }
        /// <summary>
        /// Nullable, unlike CreatedOn, so a row can be stored before any upload time exists.
        /// </summary>
        public DateTime? UploadedOn { get; set; }
    }
}
