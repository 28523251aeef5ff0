// Stand-in for Aspose.HTML (not served by any registry), with only what the DOCX writer calls: the
// licence call, which refuses as a licence server's stand-in would, and the HTML-to-Word conversion,
// which writes a real WordprocessingML file at the output path (see HtmlDocx.cs).
using System;
using System.IO;

namespace Aspose.Html
{
    public class License
    {
        /// <summary>Always refuses: no licence can be granted by this stand-in.</summary>
        public void SetLicense(Stream p_objLicense)
        {
            throw new InvalidOperationException("Aspose.Html licence refused: the stand-in grants no licence.");
        }
    }
}

namespace Aspose.Html.Saving
{
    /// <summary>Options of the Word output; the stand-in writes WordprocessingML (DOCX) whatever the file extension.</summary>
    public class DocSaveOptions { }
}

namespace Aspose.Html.Converters
{
    public static class Converter
    {
        /// <summary>Writes the HTML content as a Word document at p_strOutputPath; the base URI is not used.</summary>
        public static void ConvertHTML(string p_strContent, string p_strBaseUri, Saving.DocSaveOptions p_objOptions, string p_strOutputPath)
        {
            HtmlDocx.Write(p_strContent, p_strOutputPath, null);
        }
    }
}
