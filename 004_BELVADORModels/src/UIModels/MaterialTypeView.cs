/*
 * Wraps a MaterialType with name, sort order and enabled text; DisplaySortOrder is a string, so
 * "10" sorts before "9".
 */
using BELVADOR.Models.Sqlite;

namespace BELVADOR.Models.UIModels
{
    public class MaterialTypeView
    {
        public MaterialTypeView()
        {
        }

        public string Name { get; set; }
        public string DisplaySortOrder { get; set; }
        public string Enabled { get; set; }
        public MaterialType MaterialType { get; set; }
    }
}
