using System.Drawing;
using System.Windows.Forms;

namespace ZenroTra.View
{
    partial class NSFSourceView
    {
        #region Component Designer generated code

        private void InitializeComponent()
        {
            // Sized first, so that the anchored controls keep their distances to the edges.
            this.Size = new Size(850, 460);
            this.RdBtnNSFFiles = new RadioButton { Name = "RdBtnNSFFiles", Text = "NSF files", Location = new Point(12, 10), AutoSize = true, Checked = true };
            this.RdBtnDominoServer = new RadioButton { Name = "RdBtnDominoServer", Text = "Domino server", Location = new Point(120, 10), AutoSize = true };
            this.lblServerName = new Label { Text = "Server name", Location = new Point(12, 43), AutoSize = true };
            this.txtBoxServerName = new TextBox { Name = "txtBoxServerName", Location = new Point(100, 40), Width = 200, Enabled = false };
            this.lblPassword = new Label { Text = "Client password", Location = new Point(315, 43), AutoSize = true };
            this.txtBoxPassword = new TextBox { Name = "txtBoxPassword", Location = new Point(420, 40), Width = 160, UseSystemPasswordChar = true, Enabled = false };
            this.btnGetMailboxes = new Button { Name = "btnGetMailboxes", Text = "Get Mailboxes", Location = new Point(595, 38), Width = 120, Enabled = false };
            this.NSFGridView = new DataGridView { Name = "NSFGridView", Location = new Point(12, 75), Size = new Size(700, 300), Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right, AllowUserToAddRows = false, AllowUserToDeleteRows = false, ReadOnly = true, RowHeadersVisible = false, SelectionMode = DataGridViewSelectionMode.FullRowSelect, MultiSelect = true, AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill };
            this.NSFGridView.Columns.Add("NSFFilePath", "NSF File / Mailbox");
            this.btnAddFiles = new Button { Name = "btnAddFiles", Text = "Add Files", Location = new Point(725, 75), Width = 110, Anchor = AnchorStyles.Top | AnchorStyles.Right };
            this.btnAddFolder = new Button { Name = "btnAddFolder", Text = "Add Folder", Location = new Point(725, 110), Width = 110, Anchor = AnchorStyles.Top | AnchorStyles.Right };
            this.btnRemove = new Button { Name = "btnRemove", Text = "Remove", Location = new Point(725, 145), Width = 110, Anchor = AnchorStyles.Top | AnchorStyles.Right, Enabled = false };
            this.lblNamesFile = new Label { Text = "names.nsf (optional)", Location = new Point(12, 393), AutoSize = true, Anchor = AnchorStyles.Bottom | AnchorStyles.Left };
            this.txtBoxNamesFilePath = new TextBox { Name = "txtBoxNamesFilePath", Location = new Point(150, 390), Width = 562, ReadOnly = true, Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right };
            this.btnBrowseNames = new Button { Name = "btnBrowseNames", Text = "Browse", Location = new Point(725, 388), Width = 110, Anchor = AnchorStyles.Bottom | AnchorStyles.Right };
            this.lblExportAs = new Label { Text = "Export as", Location = new Point(12, 428), AutoSize = true, Anchor = AnchorStyles.Bottom | AnchorStyles.Left };
            this.cmbBoxExportAs = new ComboBox { Name = "cmbBoxExportAs", Location = new Point(150, 425), Width = 200, DropDownStyle = ComboBoxStyle.DropDownList, Anchor = AnchorStyles.Bottom | AnchorStyles.Left };

            this.RdBtnDominoServer.CheckedChanged += new System.EventHandler(this.RdBtnDominoServer_CheckedChanged);
            this.btnGetMailboxes.Click += new System.EventHandler(this.btnGetMailboxes_Click);
            this.btnAddFiles.Click += new System.EventHandler(this.btnAddFiles_Click);
            this.btnAddFolder.Click += new System.EventHandler(this.btnAddFolder_Click);
            this.btnRemove.Click += new System.EventHandler(this.btnRemove_Click);
            this.btnBrowseNames.Click += new System.EventHandler(this.btnBrowseNames_Click);

            this.Controls.AddRange(new Control[] { this.RdBtnNSFFiles, this.RdBtnDominoServer, this.lblServerName, this.txtBoxServerName, this.lblPassword, this.txtBoxPassword, this.btnGetMailboxes, this.NSFGridView, this.btnAddFiles, this.btnAddFolder, this.btnRemove, this.lblNamesFile, this.txtBoxNamesFilePath, this.btnBrowseNames, this.lblExportAs, this.cmbBoxExportAs });
            this.Name = "NSFSourceView";
        }

        #endregion

        internal RadioButton RdBtnNSFFiles;
        internal RadioButton RdBtnDominoServer;
        private Label lblServerName;
        internal TextBox txtBoxServerName;
        private Label lblPassword;
        internal TextBox txtBoxPassword;
        internal Button btnGetMailboxes;
        internal DataGridView NSFGridView;
        internal Button btnAddFiles;
        internal Button btnAddFolder;
        internal Button btnRemove;
        private Label lblNamesFile;
        internal TextBox txtBoxNamesFilePath;
        internal Button btnBrowseNames;
        private Label lblExportAs;
        internal ComboBox cmbBoxExportAs;
    }
}
