using System.Drawing;
using System.Windows.Forms;

namespace ZenroTra
{
    partial class MainForm
    {
        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            // Sized first, so that the anchored controls keep their distances to the edges.
            this.ClientSize = new Size(860, 560);
            this.HomeToolStripBtn = new ToolStripButton("Home", global::ZenroTra.Properties.Resources.m_home) { Name = "HomeToolStripBtn" };
            this.ActivateToolStripBtn = new ToolStripButton("Activate", global::ZenroTra.Properties.Resources.key16) { Name = "ActivateToolStripBtn" };
            this.AboutToolStripBtn = new ToolStripButton("About", global::ZenroTra.Properties.Resources.About) { Name = "AboutToolStripBtn" };
            this.ExitToolStripBtn = new ToolStripButton("Exit", global::ZenroTra.Properties.Resources.m_exit) { Name = "ExitToolStripBtn" };
            this.MainToolStrip = new ToolStrip { Name = "MainToolStrip", GripStyle = ToolStripGripStyle.Hidden };
            this.MainToolStrip.Items.AddRange(new ToolStripItem[] { this.HomeToolStripBtn, this.ActivateToolStripBtn, this.AboutToolStripBtn, this.ExitToolStripBtn });
            this.lblStep = new Label { Name = "lblStep", Dock = DockStyle.Top, Height = 32, Font = new Font(FontFamily.GenericSansSerif, 11F, FontStyle.Bold), TextAlign = ContentAlignment.MiddleLeft, Padding = new Padding(12, 0, 0, 0) };
            this.pnlStepHost = new Panel { Name = "pnlStepHost", Dock = DockStyle.Fill };
            this.btnNext = new Button { Name = "btnNext", Text = "Next >", Width = 110, Anchor = AnchorStyles.Right | AnchorStyles.Top, Location = new Point(737, 6) };
            this.pnlBottom = new Panel { Name = "pnlBottom", Size = new Size(860, 38), Dock = DockStyle.Bottom };
            this.pnlBottom.Controls.Add(this.btnNext);

            this.HomeToolStripBtn.Click += new System.EventHandler(this.HomeToolStripBtn_Click);
            this.ActivateToolStripBtn.Click += new System.EventHandler(this.ActivateToolStripBtn_Click);
            this.AboutToolStripBtn.Click += new System.EventHandler(this.AboutToolStripBtn_Click);
            this.ExitToolStripBtn.Click += new System.EventHandler(this.ExitToolStripBtn_Click);
            this.btnNext.Click += new System.EventHandler(this.btnNext_Click);
            this.Shown += new System.EventHandler(this.MainForm_Shown);

            this.Controls.Add(this.pnlStepHost);
            this.Controls.Add(this.pnlBottom);
            this.Controls.Add(this.lblStep);
            this.Controls.Add(this.MainToolStrip);
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Icon = global::ZenroTra.Properties.Resources.prinovex;
            this.Name = "MainForm";
        }

        #endregion

        private ToolStrip MainToolStrip;
        public ToolStripButton HomeToolStripBtn;
        private ToolStripButton ActivateToolStripBtn;
        private ToolStripButton AboutToolStripBtn;
        private ToolStripButton ExitToolStripBtn;
        private Label lblStep;
        internal Panel pnlStepHost;
        private Panel pnlBottom;
        internal Button btnNext;
    }
}
