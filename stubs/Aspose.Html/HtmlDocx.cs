// Part of the Aspose.Html and Aspose.Words stand-ins (this file is compiled into both): writes an
// HTML text as a WordprocessingML document whose body is the HTML as an altChunk (Word lays the
// HTML out when it opens the file), with an optional page size and margins. Uses DocumentFormat.OpenXml.
using System.IO;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace Aspose
{
    internal static class HtmlDocx
    {
        /// <param name="p_objPage">page size and margins in twips (width, height, top, right, bottom, left), or null</param>
        internal static void Write(string p_strHtml, string p_strPath, int[] p_objPage)
        {
            using (WordprocessingDocument objDoc = WordprocessingDocument.Create(p_strPath, WordprocessingDocumentType.Document))
            {
                MainDocumentPart objMain = objDoc.AddMainDocumentPart();
                AlternativeFormatImportPart objChunk = objMain.AddAlternativeFormatImportPart(AlternativeFormatImportPartType.Html, "htmlChunk1");
                using (Stream objStream = objChunk.GetStream(FileMode.Create))
                {
                    byte[] arrHtml = System.Text.Encoding.UTF8.GetBytes(p_strHtml ?? string.Empty);
                    objStream.Write(arrHtml, 0, arrHtml.Length);
                }
                W.Body objBody = new W.Body(new W.AltChunk { Id = "htmlChunk1" });
                if (p_objPage != null)
                    objBody.Append(new W.SectionProperties(
                        new W.PageSize { Width = (UInt32Value)(uint)p_objPage[0], Height = (UInt32Value)(uint)p_objPage[1] },
                        new W.PageMargin { Top = p_objPage[2], Right = (UInt32Value)(uint)p_objPage[3], Bottom = p_objPage[4], Left = (UInt32Value)(uint)p_objPage[5] }));
                objMain.Document = new W.Document(objBody);
                objMain.Document.Save();
            }
        }
    }
}
