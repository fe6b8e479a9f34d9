/*
 * Describes one reference table's sync row on screen: name, reference, table, whether sync is
 * allowed, the last request and response payloads, error text and colour, last sync time and
 * status image.
 */
using System;

namespace BELVADOR.Models.UIModels
{
    public class SyncRefItem
    {
        public SyncRefItem()
        {
        }

        public string Name { get; set; }

        public string Reference { get; set; }

        public string TableName { get; set; }

        public bool AllowSync { get; set; }

        public string RequestPayload { get; set; }

        public string ResponsePayload { get; set; }

        public string ErrorMessage { get; set; }

        public string ErrorColor { get; set; }  
    
        public DateTime LastSynchronised { get; set; }

        public string StatusImage { get; set; }
    }
}
