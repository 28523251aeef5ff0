// Stand-in for Aspose.Words (Aspose.Words is not to be used from the registry), with only what the
// DOCX writer calls: the licence call, which refuses as a licence server's stand-in would, and an
// HTML document with one section whose page setup is written into the saved WordprocessingML file
// (see ..\Aspose.Html\HtmlDocx.cs).
using System;
using System.Collections.Generic;
using System.IO;

namespace Aspose.Words
{
    public class License
    {
        /// <summary>Always refuses: no licence can be granted by this stand-in.</summary>
        public void SetLicense(Stream p_objLicense)
        {
            throw new InvalidOperationException("Aspose.Words licence refused: the stand-in grants no licence.");
        }
    }

    public enum Orientation { Portrait }

    public enum PaperSize { A4 }

    /// <summary>Margins in points.</summary>
    public class PageSetup
    {
        public double TopMargin = 72, RightMargin = 72, BottomMargin = 72, LeftMargin = 72;
        public Orientation Orientation;
        public PaperSize PaperSize;
    }

    public class Section
    {
        public PageSetup PageSetup { get; } = new PageSetup();
    }

    public class Document
    {
        private readonly string m_strHtml;

        /// <summary>The sections of the document; an HTML document loads as one.</summary>
        public List<Section> Sections { get; } = new List<Section> { new Section() };

        /// <summary>Loads an HTML document from the stream (UTF-8).</summary>
        public Document(Stream p_objStream)
        {
            using (StreamReader objReader = new StreamReader(p_objStream, System.Text.Encoding.UTF8, true, 4096, true))
                m_strHtml = objReader.ReadToEnd();
        }

        /// <summary>Writes WordprocessingML with the first section's A4 portrait page and margins.</summary>
        public void Save(string p_strPath)
        {
            PageSetup objPage = Sections[0].PageSetup;
            HtmlDocx.Write(m_strHtml, p_strPath, new[] { 11906, 16838, Twips(objPage.TopMargin), Twips(objPage.RightMargin), Twips(objPage.BottomMargin), Twips(objPage.LeftMargin) });
        }

        private static int Twips(double p_dPoints) { return (int)Math.Round(p_dPoints * 20); }
    }
}
