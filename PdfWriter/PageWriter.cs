using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using HtmlWriter2;
using PdfSharp;
using PdfSharp.Drawing;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;
using TORTEZA.SysMessagingItems;
using TORTEZA.Writer.SysWriterCommon;

namespace PdfWriter
{
    /// <summary>
    /// Lays text out on pages of the chosen paper (A4, Letter, Legal …; Portrait or Landscape) within
    /// the margins, wrapping at word ends and starting a new page when one is full; appends
    /// attachments (PDF pages, images, text) after the item.
    /// </summary>
    internal class PageWriter
    {
        #region Member Variables
        private const string CLASS_NAME = "PageWriter";
        private static readonly log4net.ILog m_objLogger = log4net.LogManager.GetLogger(CLASS_NAME);
        internal static readonly XFont TITLE_FONT = new XFont("Arial", 14, XFontStyleEx.Bold);
        internal static readonly XFont BODY_FONT = new XFont("Arial", 10);
        internal static readonly XFont SMALL_FONT = new XFont("Arial", 8);
        private static readonly string[] TEXT_TYPES = { ".txt", ".csv", ".log", ".xml", ".htm", ".html", ".eml", ".ics", ".vcf", ".json" };
        private static readonly string[] IMAGE_TYPES = { ".jpg", ".jpeg", ".png", ".bmp", ".gif" };
        private readonly PdfDocument m_objDoc;
        private readonly XSize m_objSize;
        private readonly XRect m_objArea;
        private XGraphics m_objGfx;
        private double m_dY;
        #endregion

        public PageWriter(PdfDocument p_objDoc, PDFSettings p_objSettings)
        {
            m_objDoc = p_objDoc;
            PageSize enmSize;
            if (!Enum.TryParse(p_objSettings.Paper_Size, true, out enmSize) || enmSize == PageSize.Undefined)
                enmSize = PageSize.A4;
            m_objSize = PageSizeConverter.ToSize(enmSize);
            if (string.Equals(p_objSettings.Paper_Orientation, "Landscape", StringComparison.OrdinalIgnoreCase))
                m_objSize = new XSize(m_objSize.Height, m_objSize.Width);
            double dLeft = Margin(p_objSettings.Left_Margin), dTop = Margin(p_objSettings.Top_Margin);
            m_objArea = new XRect(dLeft, dTop, Math.Max(72, m_objSize.Width - dLeft - Margin(p_objSettings.Right_Margin)),
                Math.Max(72, m_objSize.Height - dTop - Margin(p_objSettings.Bottom_Margin)));
        }

        /// <summary>A margin in points from its text in millimetres (empty or unreadable: 10 mm).</summary>
        internal static double Margin(string p_strMillimetres)
        {
            double dValue;
            if (!double.TryParse(p_strMillimetres, NumberStyles.Float, CultureInfo.InvariantCulture, out dValue) || dValue < 0)
                dValue = 10;
            return XUnit.FromMillimeter(dValue).Point;
        }

        /// <summary>Writes the text's lines, each wrapped to the width.</summary>
        public void Write(string p_strText, XFont p_objFont)
        {
            double dLine = p_objFont.GetHeight();
            foreach (string strPara in (p_strText ?? string.Empty).Replace("\r\n", "\n").Replace('\r', '\n').Replace("\t", "    ").Split('\n'))
            {
                foreach (string strLine in Wrap(strPara, p_objFont))
                {
                    if (m_objGfx == null || m_dY + dLine > m_objArea.Bottom)
                        NewPage();
                    m_objGfx.DrawString(strLine, p_objFont, XBrushes.Black, new XRect(m_objArea.Left, m_dY, m_objArea.Width, dLine), XStringFormats.TopLeft);
                    m_dY += dLine;
                }
            }
        }

        public void Rule()
        {
            if (m_objGfx == null || m_dY + 8 > m_objArea.Bottom)
                NewPage();
            m_objGfx.DrawLine(XPens.Gray, m_objArea.Left, m_dY + 4, m_objArea.Right, m_dY + 4);
            m_dY += 8;
        }

        /// <summary>Adds an attachment as pages: a PDF's own pages, an image fitted to a page, a
        /// text file as text. False when its kind can't be shown or it can't be read.</summary>
        public bool Append(Attachment p_objAttachment)
        {
            string strName = ItemPage.AttachmentName(p_objAttachment), strExt = Path.GetExtension(strName).ToLowerInvariant();
            try
            {
                if (strExt == ".pdf")
                {
                    using (PdfDocument objImport = PdfReader.Open(new MemoryStream(p_objAttachment.AsArray), PdfDocumentOpenMode.Import))
                    {
                        Close();
                        foreach (PdfPage objPage in objImport.Pages)
                            m_objDoc.AddPage(objPage);
                    }
                    return true;
                }
                if (IMAGE_TYPES.Contains(strExt))
                {
                    using (XImage objImage = XImage.FromStream(new MemoryStream(p_objAttachment.AsArray)))
                    {
                        NewPage();
                        Write(strName, BODY_FONT);
                        double dScale = Math.Min(1, Math.Min(m_objArea.Width / objImage.PointWidth, (m_objArea.Bottom - m_dY) / objImage.PointHeight));
                        m_objGfx.DrawImage(objImage, m_objArea.Left, m_dY, objImage.PointWidth * dScale, objImage.PointHeight * dScale);
                        Close();
                    }
                    return true;
                }
                if (TEXT_TYPES.Contains(strExt))
                {
                    string strText = Encoding.UTF8.GetString(p_objAttachment.AsArray);
                    NewPage();
                    Write(strName, TITLE_FONT);
                    Write(strExt.StartsWith(".htm") ? ItemPage.HtmlToText(strText) : strText, BODY_FONT);
                    return true;
                }
            }
            catch (Exception ex)
            {
                m_objLogger.Error(CLASS_NAME + "->Append: " + strName + ": " + ex.Message);
            }
            return false;
        }

        /// <summary>Ends drawing on the current page; the next text starts a new one.</summary>
        public void Close()
        {
            if (m_objGfx != null)
                m_objGfx.Dispose();
            m_objGfx = null;
        }

        private void NewPage()
        {
            Close();
            PdfPage objPage = m_objDoc.AddPage();
            objPage.Width = XUnit.FromPoint(m_objSize.Width);
            objPage.Height = XUnit.FromPoint(m_objSize.Height);
            m_objGfx = XGraphics.FromPdfPage(objPage);
            m_dY = m_objArea.Top;
        }

        /// <summary>Splits a paragraph into lines that fit the width, at spaces, or inside a word
        /// longer than a line.</summary>
        private IEnumerable<string> Wrap(string p_strPara, XFont p_objFont)
        {
            if (m_objGfx == null)
                NewPage();
            string strLine = string.Empty;
            foreach (string strWord in p_strPara.Split(' '))
            {
                string strTry = strLine.Length == 0 ? strWord : strLine + " " + strWord;
                if (m_objGfx.MeasureString(strTry, p_objFont).Width <= m_objArea.Width)
                {
                    strLine = strTry;
                    continue;
                }
                if (strLine.Length > 0)
                    yield return strLine;
                strLine = strWord;
                while (strLine.Length > 1 && m_objGfx.MeasureString(strLine, p_objFont).Width > m_objArea.Width)
                {
                    int iFit = strLine.Length - 1;
                    while (iFit > 1 && m_objGfx.MeasureString(strLine.Substring(0, iFit), p_objFont).Width > m_objArea.Width)
                        iFit--;
                    yield return strLine.Substring(0, iFit);
                    strLine = strLine.Substring(iFit);
                }
            }
            yield return strLine;
        }
    }
}
