/*
 * Serializable Bates numbering and stamp settings for PDF output, plus the Position enum, whose
 * nine placements run from 1 to 9 row by row, from top left to bottom right. Numeric options such
 * as the start number, digit count and increment are stored as strings, so whoever reads them must
 * parse them and handle null. The constructor leaves every text field null and places the number
 * at BOTTOM_RIGHT and any date stamp at TOP_RIGHT. It turns the digit-count option on and the
 * other flags off.
 */
using System;
using System.Drawing;

namespace TORTEZA.Writer.SysWriterCommon
{
    public enum Position
    {
        /// <summary>
        /// Numbering starts at 1, so default(Position), which is 0, matches no named member; the
        /// constructor therefore sets both positions explicitly.
        /// </summary>
        TOP_LEFT = 1,
        TOP_MIDDLE,
        TOP_RIGHT,
        MIDDLE_LEFT,
        CENTER,
        MIDDLE_RIGHT,
        BOTTOM_LEFT,
        BOTTOM_MIDDLE,
        BOTTOM_RIGHT,
    }
    [Serializable]
    public class PdfBatesNum
    {
        #region Public Members

        public string PrefixText;
        public string SufixText;
        public string BatesStartNo;
        public string BatesNoOfDigit;
        public string IncrementedBy;
        public string PrefixTextForFile;
        public string SufixTextForFile;
        public string BatesStartNoForFile;
        public string BatesNoOfDigitForFile;
        public string IncrementedByForFile;
        public string TextSeperator;
        public string ConfidentialText;
        public string ConfidentialTextPos;
        public string DestPath;
        public bool SameBatesNo;
        public Position _BatesNumberPosition;
        public bool _bool_exportedFileNameAsPrefix;
        public bool _BatesNumberOfDigitIsOn;
        public bool ChkDateTime;
        public string _DateTimeFormat;
        public Position _DateStampPosition;
        public string FontSize;
        public string _FontType;
        /// <summary>
        /// Nullable, so the constructor can leave it null with no colour selected.
        /// </summary>
        public Nullable<Color> ColorSelected;
        #endregion Public Members

        #region Public Methods

        public PdfBatesNum()
        {
            this.PrefixText = null;
            this.SufixText = null;
            this.BatesStartNo = null;
            this.BatesNoOfDigit = null;
            this.IncrementedBy = null;
            this.PrefixTextForFile = null;
            this.SufixTextForFile = null;
            this.BatesStartNoForFile = null;
            this.BatesNoOfDigitForFile = null;
            this.IncrementedByForFile = null;
            this.TextSeperator = null;
            this.ConfidentialText = null;
            this.ConfidentialTextPos = null;
            this.DestPath = null;
            this.SameBatesNo = false;
            this._BatesNumberPosition = Position.BOTTOM_RIGHT;
            this._bool_exportedFileNameAsPrefix = false;
            this._BatesNumberOfDigitIsOn = true;
            this.ChkDateTime = false;
            this._DateTimeFormat = null;
            this._DateStampPosition = Position.TOP_RIGHT;
            this.FontSize = null;
            this._FontType = null;
            this.ColorSelected = null;
        }

        #endregion Public Methods
    }
}
