using System.Drawing;
using System.Windows.Forms;

namespace ZenroTra.View
{
    partial class SecondStepUserControl
    {
        #region Component Designer generated code

        private void InitializeComponent()
        {
            // Sized first, so that the anchored controls keep their distances to the edges.
            this.Size = new Size(850, 460);
            this.pnlOptions = new Panel { Name = "pnlOptions", Location = new Point(12, 10), Size = new Size(823, 400), Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right, AutoScroll = true };
            this.m_objExpReport = new ExportReportUsrCntrl { Name = "m_objExpReport", Visible = false };
            this.pnlOptions.Controls.Add(this.m_objExpReport);
            this.btnStart = new Button { Name = "btnStart", Text = "Start", Location = new Point(605, 420), Width = 110, Anchor = AnchorStyles.Bottom | AnchorStyles.Right };
            this.btnStop = new Button { Name = "btnStop", Text = "Stop", Location = new Point(605, 420), Width = 110, Anchor = AnchorStyles.Bottom | AnchorStyles.Right, Visible = false };
            this.btnSaveReport = new Button { Name = "btnSaveReport", Text = "Save Report", Location = new Point(485, 420), Width = 110, Anchor = AnchorStyles.Bottom | AnchorStyles.Right, Visible = false };
            this.btnOk = new Button { Name = "btnOk", Text = "OK", Location = new Point(725, 420), Width = 110, Anchor = AnchorStyles.Bottom | AnchorStyles.Right, Visible = false, Enabled = false };

            this.btnStart.Click += new System.EventHandler(this.btnStart_Click);
            this.btnStop.Click += new System.EventHandler(this.btnStop_Click);
            this.btnSaveReport.Click += new System.EventHandler(this.btnSaveReport_Click);
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);

            this.Controls.AddRange(new Control[] { this.pnlOptions, this.btnStart, this.btnStop, this.btnSaveReport, this.btnOk });
            this.Name = "SecondStepUserControl";
        }

        #endregion

        internal Panel pnlOptions;
        public ExportReportUsrCntrl m_objExpReport;
        internal Button btnStart;
        public Button btnStop;
        public Button btnSaveReport;
        public Button btnOk;
    }
}
