/*
 * Builds a single HTML page from an array of text lines. The header opens the document, adds print
 * styles and opens the body. Each line follows with a line break, and the footer closes the body
 * and the html element.
 */
using System.Text;

namespace BELVADOR.Services;

public static class PDFDocumentPrintService
{
    /// <summary>
    /// Joins the sections in order, and an empty array gives only the header and footer. Lines are
    /// appended as given, so any markup in them is rendered rather than shown as text.
    /// </summary>
    public static string GetDocumentHTML(string[] Lines)
    {
        var sb = new StringBuilder();

        // add header new
        sb.Append(MakeHeaderSection());

        // add file content 
        foreach(var line in Lines)
        {
            sb.Append(MakeDetailSection(line));
        }
        
        // add footer 
        sb.Append(MakeFooterSection());

        return sb.ToString();
    }

    private static string MakeHeaderSection()
    {
        var sb = new StringBuilder();
        sb.Append("<!DOCTYPE html>");
        sb.Append("<html>");
        sb.Append("<style>");
        // Under print media, content overflow is made visible and every element with class page
        // forces a page break after it.
        sb.Append("@media print {\r\n                     * { overflow: visible !important; } \r\n                      .page { page-break-after:always; }}");

        sb.Append("p.small {");
        sb.Append("line-height: 0.2; }");

        sb.Append("px.small {");
        sb.Append("line-height: 0.8; } ");

        sb.Append("body {");
        // The body has a fixed size and is centred horizontally by its automatic side margins.
        sb.Append(" height: 842px;\r\n                            width: 595px;   \r\n                            margin-left: auto;\r\n                            margin-right: auto;");
        sb.Append("}");

        sb.Append("</style>");

        sb.Append("<body>");
        
        return sb.ToString();
    }

    private static string MakeDetailSection(string line)
    {
        var sb = new StringBuilder();
        
        sb.Append(line);
        sb.Append("<br>");

        return sb.ToString();
    }

    private static string MakeFooterSection()
    {
        var sb = new StringBuilder();
        sb.Append("</body>");
        sb.Append("</html>");

        return sb.ToString();
    }

}
