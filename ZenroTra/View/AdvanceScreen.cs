using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using log4net;
using TORTEZA.Writer.SysWriterCommon;
using ZenroTra.Classes;
using NamingConvention = ZenroTra.Classes.NamingConvention;

namespace ZenroTra.View
{
    /// <summary>
    /// Advanced options of the file targets other than PST and EML: file naming convention,
    /// folder hierarchy, and the PDF page settings (PDF; kept in XML\PDFSettings.json through
    /// SaveXML) or the vCard settings (vCard). OK stores them in the MigrationSettings statics.
    /// </summary>
    public class AdvanceScreen : Form
    {
        #region Variables

        private const string CLASS_NAME = "AdvanceScreen";
        public static ILog m_objLogFile = LogManager.GetLogger("AdvanceScreen");
        public const string PDF_SETTINGS_FILE = @"\XML\PDFSettings.json";

        private Target m_Target;
        public bool m_ISMaintainFolderHierarchy = true;
        public ComboBox cmbNamingConvention = NewCombo(300, Enum.GetNames(typeof(NamingConvention)));
        public CheckBox chkMaintainHierarchy = new CheckBox { Text = "Maintain folder hierarchy" };

        public ComboBox cmbPaperSize = NewCombo(90, "A4", "Letter", "Legal");
        public ComboBox cmbOrientation = NewCombo(90, "Portrait", "Landscape");
        public TextBox txtTopMargin = NewText("10"), txtBottomMargin = NewText("10"), txtLeftMargin = NewText("10"), txtRightMargin = NewText("10");
        public TextBox txtHeader = new TextBox { Width = 160 }, txtFooter = new TextBox { Width = 160 };
        public CheckBox chkAppendAttach = new CheckBox { Text = "Append attachments to PDF" };
        public CheckBox chkBatesNumbering = new CheckBox { Text = "Bates numbering" };
        public TextBox txtBatesPrefix = NewText(""), txtBatesStartNo = NewText("1"), txtBatesDigits = NewText("6");
        public ComboBox cmbBatesPosition = NewPositionCombo();
        public CheckBox chkDateStamp = new CheckBox { Text = "Date stamp" };
        public ComboBox cmbDateStampPosition = NewPositionCombo();

        public CheckBox chkMergeVcard = new CheckBox { Text = "Merge contacts into one vCard" };
        public ComboBox cmbVcardVersion = NewCombo(90, Enum.GetNames(typeof(VcardSetting.VcardVersion)));

        #endregion

        public AdvanceScreen(Target p_Target)
        {
            m_Target = p_Target;
            Text = "Advanced Options";
            Width = 560;
            Height = m_Target == Target.PDF ? 400 : 200;
            cmbBatesPosition.SelectedItem = Position.BOTTOM_RIGHT.ToString();
            cmbDateStampPosition.SelectedItem = Position.TOP_RIGHT.ToString();
            FlowLayoutPanel objStack = PanelLayout.Stack(this);
            PanelLayout.Row(objStack, PanelLayout.Text("File names"), cmbNamingConvention);
            PanelLayout.Row(objStack, chkMaintainHierarchy);
            if (m_Target == Target.PDF)
            {
                try
                {
                    if (MigrationSettings.pdfPageDetails == null)
                        new SaveXML().GetData(PdfSettingsFile());
                }
                catch (Exception ex)
                {
                    m_objLogFile.Error(CLASS_NAME + "->AdvanceScreen(): ", ex);
                }
                PanelLayout.Row(objStack, PanelLayout.Text("Paper"), cmbPaperSize, cmbOrientation);
                PanelLayout.Row(objStack, PanelLayout.Text("Margins top"), txtTopMargin, PanelLayout.Text("bottom"), txtBottomMargin,
                    PanelLayout.Text("left"), txtLeftMargin, PanelLayout.Text("right"), txtRightMargin);
                PanelLayout.Row(objStack, PanelLayout.Text("Header"), txtHeader, PanelLayout.Text("Footer"), txtFooter);
                PanelLayout.Row(objStack, chkAppendAttach);
                PanelLayout.Row(objStack, chkBatesNumbering, PanelLayout.Text("prefix"), txtBatesPrefix, PanelLayout.Text("start"), txtBatesStartNo,
                    PanelLayout.Text("digits"), txtBatesDigits);
                PanelLayout.Row(objStack, PanelLayout.Text("Bates position"), cmbBatesPosition, chkDateStamp, cmbDateStampPosition);
            }
            else if (m_Target == Target.vCard)
            {
                if (MigrationSettings.vcardDetails == null)
                    MigrationSettings.vcardDetails = new VcardSetting();
                PanelLayout.Row(objStack, chkMergeVcard, PanelLayout.Text("Version"), cmbVcardVersion);
            }
            PanelLayout.OkCancel(this, objStack, SaveSettings);
            LoadSettings();
        }

        #region Methods

        private static ComboBox NewCombo(int p_Width, params string[] p_strItems)
        {
            ComboBox objCombo = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = p_Width };
            objCombo.Items.AddRange(p_strItems);
            objCombo.SelectedIndex = 0;
            return objCombo;
        }

        /// <summary>
        /// The six places SaveXML reads back (codes 1-3 and 7-9 of SysWriterCommon's Position).
        /// </summary>
        private static ComboBox NewPositionCombo()
        {
            return NewCombo(120, Position.TOP_LEFT.ToString(), Position.TOP_MIDDLE.ToString(), Position.TOP_RIGHT.ToString(),
                Position.BOTTOM_LEFT.ToString(), Position.BOTTOM_MIDDLE.ToString(), Position.BOTTOM_RIGHT.ToString());
        }

        /// <summary>
        /// The PDF settings file in the XML folder beside the program.
        /// </summary>
        private static string PdfSettingsFile()
        {
            return Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + PDF_SETTINGS_FILE;
        }

        private static TextBox NewText(string p_strText)
        {
            return new TextBox { Width = 45, Text = p_strText };
        }

        private static void SelectItem(ComboBox p_objCombo, string p_strItem)
        {
            if (p_objCombo.Items.Contains(p_strItem))
                p_objCombo.SelectedItem = p_strItem;
        }

        /// <summary>
        /// Shows the stored settings, so a cancelled edit is not kept.
        /// </summary>
        public void LoadSettings()
        {
            SelectItem(cmbNamingConvention, MigrationSettings.SNamingConvention.ToString());
            chkMaintainHierarchy.Checked = m_ISMaintainFolderHierarchy;
            PDFSettings objPdf = MigrationSettings.pdfPageDetails;
            if (objPdf != null)
            {
                SelectItem(cmbPaperSize, objPdf.Paper_Size);
                SelectItem(cmbOrientation, objPdf.Paper_Orientation);
                txtTopMargin.Text = objPdf.Top_Margin;
                txtBottomMargin.Text = objPdf.Bottom_Margin;
                txtLeftMargin.Text = objPdf.Left_Margin;
                txtRightMargin.Text = objPdf.Right_Margin;
                txtHeader.Text = objPdf.PageHeaderText;
                txtFooter.Text = objPdf.PageFooterText;
                chkAppendAttach.Checked = objPdf.AppendAttachtoPdf;
                chkBatesNumbering.Checked = objPdf.BatesNumbering;
                if (objPdf.PdfBatesNum != null)
                {
                    txtBatesPrefix.Text = objPdf.PdfBatesNum.PrefixText;
                    txtBatesStartNo.Text = objPdf.PdfBatesNum.BatesStartNo;
                    txtBatesDigits.Text = objPdf.PdfBatesNum.BatesNoOfDigit;
                    SelectItem(cmbBatesPosition, objPdf.PdfBatesNum._BatesNumberPosition.ToString());
                    chkDateStamp.Checked = objPdf.PdfBatesNum.ChkDateTime;
                    SelectItem(cmbDateStampPosition, objPdf.PdfBatesNum._DateStampPosition.ToString());
                }
            }
            if (MigrationSettings.vcardDetails != null)
            {
                chkMergeVcard.Checked = MigrationSettings.vcardDetails.MergeVcardContacts;
                SelectItem(cmbVcardVersion, MigrationSettings.vcardDetails.vcardVersion.ToString());
            }
        }

        /// <summary>
        /// Stores the shown settings; the PDF page settings are also saved to the settings file.
        /// </summary>
        public void SaveSettings()
        {
            MigrationSettings.SNamingConvention = (NamingConvention)Enum.Parse(typeof(NamingConvention), cmbNamingConvention.SelectedItem.ToString());
            m_ISMaintainFolderHierarchy = chkMaintainHierarchy.Checked;
            if (m_Target == Target.PDF)
            {
                PDFSettings objPdf = new PDFSettings();
                objPdf.Paper_Size = cmbPaperSize.SelectedItem.ToString();
                objPdf.Paper_Orientation = cmbOrientation.SelectedItem.ToString();
                objPdf.Top_Margin = txtTopMargin.Text;
                objPdf.Bottom_Margin = txtBottomMargin.Text;
                objPdf.Left_Margin = txtLeftMargin.Text;
                objPdf.Right_Margin = txtRightMargin.Text;
                objPdf.PageHeaderText = txtHeader.Text;
                objPdf.PageFooterText = txtFooter.Text;
                objPdf.AppendAttachtoPdf = chkAppendAttach.Checked;
                objPdf.BatesNumbering = chkBatesNumbering.Checked;
                objPdf.PdfBatesNum = new PdfBatesNum();
                objPdf.PdfBatesNum.PrefixText = txtBatesPrefix.Text;
                objPdf.PdfBatesNum.SufixText = "";
                objPdf.PdfBatesNum.BatesStartNo = txtBatesStartNo.Text;
                objPdf.PdfBatesNum.BatesNoOfDigit = txtBatesDigits.Text;
                objPdf.PdfBatesNum.IncrementedBy = "1";
                objPdf.PdfBatesNum._BatesNumberPosition = (Position)Enum.Parse(typeof(Position), cmbBatesPosition.SelectedItem.ToString());
                objPdf.PdfBatesNum.ChkDateTime = chkDateStamp.Checked;
                objPdf.PdfBatesNum._DateTimeFormat = "dd-MM-yyyy";
                objPdf.PdfBatesNum._DateStampPosition = (Position)Enum.Parse(typeof(Position), cmbDateStampPosition.SelectedItem.ToString());
                objPdf.PdfBatesNum.FontSize = "10";
                objPdf.PdfBatesNum._FontType = "Arial";
                MigrationSettings.pdfPageDetails = objPdf;
                try
                {
                    new SaveXML().SaveData(PdfSettingsFile());
                }
                catch (Exception ex)
                {
                    m_objLogFile.Error(CLASS_NAME + "->SaveSettings(): ", ex);
                }
            }
            else if (m_Target == Target.vCard)
            {
                MigrationSettings.vcardDetails.MergeVcardContacts = chkMergeVcard.Checked;
                MigrationSettings.vcardDetails.vcardVersion = (VcardSetting.VcardVersion)Enum.Parse(typeof(VcardSetting.VcardVersion), cmbVcardVersion.SelectedItem.ToString());
            }
        }

        #endregion
    }
}
