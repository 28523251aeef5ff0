namespace ZenroTra.View
{
    partial class ExchangeUsrCntrl
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.MailboxGridView = new System.Windows.Forms.DataGridView();
            this.NsfFile = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ExchangeMailbox = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Authentication = new System.Windows.Forms.DataGridViewImageColumn();
            this.tableLayoutPanel1.SuspendLayout();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.MailboxGridView)).BeginInit();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.Controls.Add(this.panel1, 0, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(1160, 280);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.MailboxGridView);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Margin = new System.Windows.Forms.Padding(0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(1160, 280);
            this.panel1.TabIndex = 0;
            // 
            // MailboxGridView
            // 
            this.MailboxGridView.AllowUserToAddRows = false;
            this.MailboxGridView.AllowUserToDeleteRows = false;
            this.MailboxGridView.AllowUserToResizeColumns = false;
            this.MailboxGridView.AllowUserToResizeRows = false;
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(192)))));
            this.MailboxGridView.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
            this.MailboxGridView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.MailboxGridView.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.MailboxGridView.BackgroundColor = System.Drawing.SystemColors.Window;
            this.MailboxGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.MailboxGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.NsfFile,
            this.ExchangeMailbox,
            this.Authentication});
            this.MailboxGridView.Location = new System.Drawing.Point(57, 33);
            this.MailboxGridView.Name = "MailboxGridView";
            this.MailboxGridView.RowHeadersVisible = false;
            this.MailboxGridView.Size = new System.Drawing.Size(1047, 227);
            this.MailboxGridView.TabIndex = 0;
            this.MailboxGridView.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(this.MailboxGridView_CellEndEdit);
            // 
            // NsfFile
            // 
            this.NsfFile.HeaderText = "NSF File(s)";
            this.NsfFile.Name = "NsfFile";
            this.NsfFile.ReadOnly = true;
            // 
            // ExchangeMailbox
            // 
            this.ExchangeMailbox.HeaderText = "Exchange Mailbox SMTP Address";
            this.ExchangeMailbox.Name = "ExchangeMailbox";
            // 
            // Authentication
            // 
            this.Authentication.HeaderText = "Authentication";
            this.Authentication.Name = "Authentication";
            // 
            // ExchangeUsrCntrl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "ExchangeUsrCntrl";
            this.Size = new System.Drawing.Size(1160, 280);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.MailboxGridView)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Panel panel1;
        public System.Windows.Forms.DataGridView MailboxGridView;
        private System.Windows.Forms.DataGridViewTextBoxColumn NsfFile;
        private System.Windows.Forms.DataGridViewTextBoxColumn ExchangeMailbox;
        private System.Windows.Forms.DataGridViewImageColumn Authentication;
    }
}
