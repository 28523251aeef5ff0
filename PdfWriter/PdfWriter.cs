using System;
using System.Collections.Generic;
using System.Linq;
using HtmlWriter2;
using PdfSharp.Drawing;
using PdfSharp.Fonts;
using PdfSharp.Pdf;
using TORTEZA.SysMessagingItems;
using TORTEZA.Writer;
using TORTEZA.Writer.SysWriterCommon;

namespace PdfWriter
{
    /// <summary>
    /// Writes each mail, appointment, contact, task or journal as a .pdf of its fields and body,
    /// laid out with the PDFSettings the UI passes: paper size and orientation, margins (mm),
    /// header and footer text, Bates number and date stamp, attachments appended as pages or saved
    /// beside the file (page name + "_Attachments").
    /// </summary>
    public class PdfWriter : ItemFileWriter
    {
        #region Member Variables
        private const string CLASS_NAME = "PdfWriter";
        /// <summary>The next Bates number while numbering runs on across files; -1 before the first.</summary>
        private long m_lngBatesNo = -1;
        #endregion

        static PdfWriter()
        {
            try
            {
                if (GlobalFontSettings.FontResolver == null)
                    GlobalFontSettings.FontResolver = new FontResolver();
            }
            catch (Exception ex)
            {
                m_objLogger.Error(CLASS_NAME + "->FontResolver: " + ex.Message, ex);
            }
        }

        public PdfWriter(CreateWriterParams p_objCreateParam) : base(p_objCreateParam)
        {
        }

        protected override string WriteItem(Folder p_objFolder, CreateParams p_objParams)
        {
            GenericMessageItem objItem = p_objParams.objGenericMsgItem;
            PDFSettings objSettings = p_objParams.pdfPageDetails ?? new PDFSettings();
            string strDir = DestinationFolder(p_objFolder, p_objParams);
            string strPath = UniqueFilePath(strDir, FileName(p_objParams), ".pdf");
            Attachment[] arrAttachments = p_objParams.ShowAttachment ? ItemPage.Attachments(objItem) : new Attachment[0];
            List<Attachment> lstNative = new List<Attachment>(arrAttachments);

            using (PdfDocument objDoc = new PdfDocument())
            {
                objDoc.Info.Title = ItemPage.Title(objItem);
                PageWriter objPages = new PageWriter(objDoc, objSettings);
                objPages.Write(ItemPage.Title(objItem), PageWriter.TITLE_FONT);
                foreach (KeyValuePair<string, string> objField in ItemPage.Fields(objItem))
                    objPages.Write(objField.Key + ": " + objField.Value, PageWriter.BODY_FONT);
                if (arrAttachments.Length > 0)
                    objPages.Write("Attachments: " + string.Join("; ", arrAttachments.Select(ItemPage.AttachmentName)), PageWriter.BODY_FONT);
                if (p_objParams.ShowInternetHeader && objItem is Mail && ItemPage.InternetHeaders(objItem).Length > 0)
                {
                    objPages.Rule();
                    objPages.Write(ItemPage.InternetHeaders(objItem), PageWriter.SMALL_FONT);
                }
                objPages.Rule();
                objPages.Write(ItemPage.BodyText(objItem), PageWriter.BODY_FONT);
                // Appended attachments stay beside the file too only when native copies are asked for.
                if (objSettings.AppendAttachtoPdf)
                    lstNative.RemoveAll(a => objPages.Append(a) && !objSettings.SaveAttachNativeFormat);
                objPages.Close();
                Stamp(objDoc, objSettings);
                objDoc.Save(strPath);
            }
            SaveAttachments(strDir, System.IO.Path.GetFileNameWithoutExtension(strPath), lstNative.ToArray());
            return strPath;
        }

        /// <summary>
        /// Puts header and footer text, the Bates number and the date stamp on every page, each in
        /// its place (Position: top/middle/bottom x left/middle/right; texts sharing a place stack).
        /// The Bates number is prefix + number (zero-padded to the digits) + suffix, counting from
        /// the start number by the increment per page (per file with SameBatesNo); it restarts for
        /// each file unless numbering runs across files (bool_acrossPDFBatesNumbering or BatesSeries).
        /// </summary>
        private void Stamp(PdfDocument p_objDoc, PDFSettings p_objSettings)
        {
            PdfBatesNum objBates = p_objSettings.PdfBatesNum ?? new PdfBatesNum();
            double dSize;
            XFont objFont = new XFont(string.IsNullOrEmpty(objBates._FontType) ? "Arial" : objBates._FontType,
                double.TryParse(objBates.FontSize, out dSize) && dSize > 0 ? dSize : 10);
            XBrush objBrush = objBates.ColorSelected.HasValue ? new XSolidBrush(XColor.FromArgb(objBates.ColorSelected.Value.ToArgb())) : XBrushes.Black;
            long lngStart, lngStep, lngDigits;
            if (!long.TryParse(objBates.BatesStartNo, out lngStart)) lngStart = 1;
            if (!long.TryParse(objBates.IncrementedBy, out lngStep) || lngStep == 0) lngStep = 1;
            if (!objBates._BatesNumberOfDigitIsOn || !long.TryParse(objBates.BatesNoOfDigit, out lngDigits)) lngDigits = 0;
            if (m_lngBatesNo < 0 || !(m_objWriterParams.bool_acrossPDFBatesNumbering || p_objSettings.BatesSeries))
                m_lngBatesNo = lngStart;
            string strDate = DateTime.Now.ToString(string.IsNullOrEmpty(objBates._DateTimeFormat) ? "dd-MM-yyyy" : objBates._DateTimeFormat);

            foreach (PdfPage objPage in p_objDoc.Pages)
            {
                List<KeyValuePair<Position, string>> lstStamps = new List<KeyValuePair<Position, string>>();
                if (!string.IsNullOrEmpty(p_objSettings.PageHeaderText))
                    lstStamps.Add(new KeyValuePair<Position, string>(Position.TOP_MIDDLE, p_objSettings.PageHeaderText));
                if (!string.IsNullOrEmpty(p_objSettings.PageFooterText))
                    lstStamps.Add(new KeyValuePair<Position, string>(Position.BOTTOM_MIDDLE, p_objSettings.PageFooterText));
                if (p_objSettings.BatesNumbering)
                {
                    lstStamps.Add(new KeyValuePair<Position, string>(objBates._BatesNumberPosition,
                        objBates.PrefixText + m_lngBatesNo.ToString().PadLeft((int)lngDigits, '0') + objBates.SufixText));
                    if (!objBates.SameBatesNo)
                        m_lngBatesNo += lngStep;
                }
                if (objBates.ChkDateTime)
                    lstStamps.Add(new KeyValuePair<Position, string>(objBates._DateStampPosition, strDate));
                if (lstStamps.Count == 0)
                    continue;

                using (XGraphics objGfx = XGraphics.FromPdfPage(objPage, XGraphicsPdfPageOptions.Append))
                {
                    double dWidth = objPage.Width.Point, dHeight = objPage.Height.Point, dLine = objFont.GetHeight();
                    double dEdge = Math.Max(12, Math.Min(PageWriter.Margin(p_objSettings.Left_Margin), dWidth / 4));
                    Dictionary<Position, int> dicUsed = new Dictionary<Position, int>();
                    foreach (KeyValuePair<Position, string> objStamp in lstStamps)
                    {
                        int iPos = Math.Max(0, (int)objStamp.Key - 1), iLine;
                        dicUsed.TryGetValue(objStamp.Key, out iLine);
                        dicUsed[objStamp.Key] = iLine + 1;
                        double dText = objGfx.MeasureString(objStamp.Value, objFont).Width;
                        double dX = iPos % 3 == 0 ? dEdge : iPos % 3 == 1 ? (dWidth - dText) / 2 : dWidth - dEdge - dText;
                        double dY = iPos / 3 == 0 ? 8 + iLine * dLine : iPos / 3 == 1 ? (dHeight - dLine) / 2 + iLine * dLine : dHeight - 8 - (iLine + 1) * dLine;
                        objGfx.DrawString(objStamp.Value, objFont, objBrush, new XRect(dX, dY, dText + 1, dLine), XStringFormats.TopLeft);
                    }
                }
            }
            if (objBates.SameBatesNo && p_objSettings.BatesNumbering)
                m_lngBatesNo += lngStep;
        }
    }
}
