/*
 * Mirrors one error entry in an API reply, with its code, texts, severity, and category and domain
 * labels.
 */
namespace BELVADOR.Models.UIModels
{
    public class errors
    {
        public string code { get; set; }
        public string description { get; set; }
        public string message { get; set; }
        public string severity { get; set; }
        public string category { get; set; }
        public string domain { get; set; }
        public string subDomain { get; set; }
    }

}
