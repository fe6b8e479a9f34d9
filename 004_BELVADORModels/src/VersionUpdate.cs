/*
 * Describes an available update: its title, its URL and whether it is forced.
 */
namespace BELVADOR.Models
{
    public class VersionUpdate
    {
        public bool Forced { get;  set;  }
        public string Title { get; set; }
        public string UpdateUrl { get; set; }
    }
}
