/*
 * SQLite row pairing a processor with a material type id and its name.
 */
using SQLite;

namespace BELVADOR.Models.Sqlite
{
    public class ProcessorMaterialType
    {
        [PrimaryKey, AutoIncrement]
        public long Id { get; set; }
        /// <summary>
        /// A string, unlike the long key of the same name in Processor.
        /// </summary>
        public string ProcessorId { get; set; }
        public long MaterialTypeId { get; set; }
        public string MaterialTypeName { get; set; }
    }
}
