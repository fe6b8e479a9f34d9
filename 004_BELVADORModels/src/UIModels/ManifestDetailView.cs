/*
 * Holds one manifest row for display: its local ID, creation time, manifest ID, processor name and
 * status text.
 */
using System;

namespace BELVADOR.Models.UIModels
{
    public class ManifestDetailView
    {
        public long Id { get; set; }
        public DateTime CreatedOn { get; set; }
        public string ManifestId { get; set; }
        public string ProcessorName { get; set; }
        public string StatusDescription { get; set; }
    }
}
