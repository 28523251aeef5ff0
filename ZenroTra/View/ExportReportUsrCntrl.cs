using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using log4net;

namespace ZenroTra.View
{
    /// <summary>
    /// Step 2's export report: one row per source file (columns named as Manager's events and
    /// SecondStepPresenter name them), the overall progress bar and its percent label.
    /// </summary>
    public class ExportReportUsrCntrl : UserControl
    {
        #region Variables

        private const string CLASS_NAME = "ExportReportUsrCntrl";
        public static ILog m_objLogFile = LogManager.GetLogger(CLASS_NAME);
        public DataGridView dtGrdVwFinalReport;
        public ProgressBar FinalProgress;
        public Label lblPercent;

        #endregion

        #region Constructor

        public ExportReportUsrCntrl()
        {
            dtGrdVwFinalReport = new DataGridView { Name = "dtGrdVwFinalReport", Dock = DockStyle.Fill, AllowUserToAddRows = false, AllowUserToDeleteRows = false, ReadOnly = true, RowHeadersVisible = false, AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill };
            string[,] strColumns = { { "FinalRepFilePath", "File Path" }, { "FinalRepMails", "Mails" }, { "FinalRepCalendars", "Calendars" }, { "FinalRepContacts", "Contacts" }, { "FinalRepTasks", "Tasks" }, { "FinalRepJournals", "Journals" }, { "FinalFailCount", "Failed Items" }, { "FinalRepSize", "Size" }, { "FinalRepDuration", "Duration" }, { "FinalReportStatus", "Status" } };
            for (int i = 0; i < strColumns.GetLength(0); i++)
                dtGrdVwFinalReport.Columns.Add(strColumns[i, 0], strColumns[i, 1]);
            dtGrdVwFinalReport.Columns["FinalRepFilePath"].FillWeight = 300;
            dtGrdVwFinalReport.Columns["FinalRepDuration"].FillWeight = 180;

            FinalProgress = new ProgressBar { Name = "FinalProgress", Dock = DockStyle.Fill, Minimum = 0, Maximum = 100 };
            lblPercent = new Label { Name = "lblPercent", Text = "0 %", Dock = DockStyle.Right, Width = 60, TextAlign = System.Drawing.ContentAlignment.MiddleCenter };
            Panel pnlProgress = new Panel { Dock = DockStyle.Bottom, Height = 26 };
            pnlProgress.Controls.Add(FinalProgress);
            pnlProgress.Controls.Add(lblPercent);
            Controls.Add(dtGrdVwFinalReport);
            Controls.Add(pnlProgress);
            Dock = DockStyle.Fill;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Writes the grid as CSV (header row of column titles, then one line per file), creating
        /// the folder when it is missing.
        /// </summary>
        public void exportToCSV(string p_strFilePath)
        {
            try
            {
                // The presenter joins the name with '\'; on Mono that must become the path separator.
                p_strFilePath = p_strFilePath.Replace('\\', Path.DirectorySeparatorChar);
                Directory.CreateDirectory(Path.GetDirectoryName(p_strFilePath));
                StringBuilder objCSV = new StringBuilder();
                for (int i = 0; i < dtGrdVwFinalReport.Columns.Count; i++)
                    objCSV.Append(i == 0 ? "" : ",").Append(CSVField(dtGrdVwFinalReport.Columns[i].HeaderText));
                objCSV.AppendLine();
                foreach (DataGridViewRow dr in dtGrdVwFinalReport.Rows)
                {
                    for (int i = 0; i < dr.Cells.Count; i++)
                        objCSV.Append(i == 0 ? "" : ",").Append(CSVField(Convert.ToString(dr.Cells[i].Value)));
                    objCSV.AppendLine();
                }
                File.WriteAllText(p_strFilePath, objCSV.ToString(), Encoding.UTF8);
            }
            catch (Exception Ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->exportToCSV(): ", Ex);
            }
        }

        private static string CSVField(string p_strValue)
        {
            return "\"" + p_strValue.Replace("\"", "\"\"") + "\"";
        }

        #endregion
    }
}
