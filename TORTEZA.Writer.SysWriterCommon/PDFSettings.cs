using System;

namespace TORTEZA.Writer.SysWriterCommon
{
    /// <summary>
    /// Holds pdf settings
    /// </summary>
    [Serializable]
    public class PDFSettings
    {
        /// <summary>
        /// Page and margin values are strings that start empty, not null. Their units and format
        /// are not checked here.
        /// </summary>
        public string Paper_Orientation;
        public string Paper_Size;
        public string Top_Margin;
        public string Bottom_Margin;
        public string Left_Margin;
        public string Right_Margin;
        public string Color;
        /// <summary>
        /// These attachment flags are independent. Nothing here stops several of them being true at
        /// once.
        /// </summary>
        public bool AppendAttachtoPdf;
        public bool SaveAttachNativeFormat;
        public bool SaveAttachOnPin;
        public bool MIMEView;
        /// <summary>
        /// page width holds apge width in terms of integer
        /// will be used by Pdfservice
        /// </summary>
        public int Page_Width;
        /// <summary>
        /// The angle is a string, not a number, and starts empty.
        /// </summary>
        public string PageRotateAngle;
        /// <summary>
        /// Holds PDF Bates numvering object
        /// </summary>
        public PdfBatesNum PdfBatesNum;

        /// <summary>
        /// Holds PDF Bates numvering true/false
        /// </summary>
        public bool BatesNumbering;

        /// <summary>
        /// Holds Page Header text
        /// </summary>
        public string PageHeaderText;

        /// <summary>
        /// Holds Page Footer Text
        /// </summary>
        public string PageFooterText;

        /// <summary>
        /// Holds Create Folder For Attach Flag
        /// </summary>
        public bool CreateFolderForAttach;

        /// <summary>
        /// Holds file name for attachment 
        /// </summary>
        public String FileNameForAttch;

        /// <summary>
        /// Holds bates series flag
        /// </summary>
        public bool BatesSeries;

        /// <summary>
        /// page Height holds apge height in terms of floating point value
        /// will be used by Pdftools (version 3.2)
        /// </summary>
        public float Page_Height;

        /// <summary>
        /// page zoom holds zooming level of page
        /// will be used by Pdftools (version 3.2)
        /// </summary>
        public float Page_Zoom;

        /// <summary>
        /// Holds the path of pdf tool
        /// will be Used by Pdftools
        /// </summary>
        public string PdfToolPath;

        /// <summary>
        /// To Generate Table of contents
        /// </summary>
        public bool GenerateTOC;

        /// <summary>
        /// To header Text for TOC
        /// </summary>
        public string TOCHeaderText;

        /// <summary>
        /// To convert color document into grayscale, default is false
        /// </summary>
        public bool GrayScale;

        /// <summary>
        /// To Store Images as flateDecode image in pdf document, so that quality loss is minimal, default is false
        /// </summary>
        public bool PageLowQuality;

        /// <summary>
        /// To enable custodian information for native attachments in PDF. Default is false.
        /// </summary>
        public bool CustodianInfo;

        /// <summary>
        /// To Export Native attachment html script full content vs html script content in PDF. Default is false.
        /// </summary>
        public bool ExportHTMLScript;

        /// <summary>
        /// To Export Native attachment rtf script full content vs rtf script content in PDF. Default is false.
        /// </summary>
        public bool ExportRtfScript;

        /// <summary>
        /// Add watermarks which includes NSF link, DiskId and user address details.
        /// </summary>
        public bool AddWaterMarks;

        /// <summary>
        /// Every string starts as string.Empty, every bool as false, and every number as 0. Only
        /// PdfBatesNum starts null.
        /// </summary>
        public PDFSettings()
        {
            this.Paper_Orientation = string.Empty;
            this.Paper_Size = string.Empty;
            this.Top_Margin = string.Empty;
            this.Bottom_Margin = string.Empty;
            this.Left_Margin = string.Empty;
            this.Right_Margin = string.Empty;
            this.Color = string.Empty;
            this.AppendAttachtoPdf = false;
            this.SaveAttachNativeFormat = false;
            this.SaveAttachOnPin = false;
            this.MIMEView = false;
            // Width is an int while Height and Zoom are floats. A value of 0 in each means unset
            // and is stored as is.
            this.Page_Width = 0;
            this.PageRotateAngle = string.Empty;
            // Setting BatesNumbering does not create this object. It stays null until assigned, so
            // Bates output needs both.
            this.PdfBatesNum = null;
            this.BatesNumbering = false;
            this.PageHeaderText = string.Empty;
            this.PageFooterText = string.Empty;
            this.CreateFolderForAttach = false;
            this.FileNameForAttch = string.Empty;
            this.BatesSeries = false;
            this.Page_Height = 0;
            // Zero zoom is not replaced with a default here.
            this.Page_Zoom = 0;
            this.PdfToolPath = string.Empty;
            this.GenerateTOC = false;
            this.TOCHeaderText = string.Empty;
            this.GrayScale = false;
            this.PageLowQuality = false;
            this.CustodianInfo = false;
            this.ExportHTMLScript = false;
            this.ExportRtfScript = false;
            this.AddWaterMarks = false;
        }
    }
}
