namespace ZenroTra.View
{
    partial class LicenseActivationForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LicenseActivationForm));
            this.txt_ActivationCode = new System.Windows.Forms.TextBox();
            this.btn_ValidateCode = new System.Windows.Forms.Button();
            this.lbl_GetCode = new System.Windows.Forms.LinkLabel();
            this.grp_txtActivation = new System.Windows.Forms.GroupBox();
            this.txt_domainName = new System.Windows.Forms.TextBox();
            this.grp_txtDomainName = new System.Windows.Forms.GroupBox();
            this.rdbtnOnlineActivation = new System.Windows.Forms.RadioButton();
            this.rdbtnOfflineActivation = new System.Windows.Forms.RadioButton();
            this.panel1 = new System.Windows.Forms.Panel();
            this.IntroText = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.txtBoxLicPath = new System.Windows.Forms.TextBox();
            this.btnBrowse = new System.Windows.Forms.Button();
            this.grp_txtActivation.SuspendLayout();
            this.grp_txtDomainName.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // txt_ActivationCode
            // 
            this.txt_ActivationCode.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txt_ActivationCode.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txt_ActivationCode.HideSelection = false;
            this.txt_ActivationCode.Location = new System.Drawing.Point(6, 24);
            this.txt_ActivationCode.Multiline = true;
            this.txt_ActivationCode.Name = "txt_ActivationCode";
            this.txt_ActivationCode.Size = new System.Drawing.Size(441, 186);
            this.txt_ActivationCode.TabIndex = 0;
            this.txt_ActivationCode.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txt_ActivationCode_KeyDown);
            // 
            // btn_ValidateCode
            // 
            this.btn_ValidateCode.BackColor = System.Drawing.Color.White;
            this.btn_ValidateCode.Font = new System.Drawing.Font("Segoe UI Semibold", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btn_ValidateCode.ForeColor = System.Drawing.Color.MidnightBlue;
            this.btn_ValidateCode.Location = new System.Drawing.Point(234, 338);
            this.btn_ValidateCode.Name = "btn_ValidateCode";
            this.btn_ValidateCode.Size = new System.Drawing.Size(104, 38);
            this.btn_ValidateCode.TabIndex = 1;
            this.btn_ValidateCode.Text = "Validate";
            this.btn_ValidateCode.UseVisualStyleBackColor = false;
            this.btn_ValidateCode.Click += new System.EventHandler(this.btn_ValidateCode_Click);
            // 
            // lbl_GetCode
            // 
            this.lbl_GetCode.AutoSize = true;
            this.lbl_GetCode.BackColor = System.Drawing.Color.Transparent;
            this.lbl_GetCode.Font = new System.Drawing.Font("Segoe UI Symbol", 11.25F, System.Drawing.FontStyle.Bold);
            this.lbl_GetCode.LinkArea = new System.Windows.Forms.LinkArea(15, 7);
            this.lbl_GetCode.Location = new System.Drawing.Point(63, 306);
            this.lbl_GetCode.Name = "lbl_GetCode";
            this.lbl_GetCode.Size = new System.Drawing.Size(462, 25);
            this.lbl_GetCode.TabIndex = 2;
            this.lbl_GetCode.TabStop = true;
            this.lbl_GetCode.Text = "Please contact Support if you have not received Activation Code.";
            this.lbl_GetCode.UseCompatibleTextRendering = true;
            this.lbl_GetCode.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lbl_GetCode_LinkClicked);
            // 
            // grp_txtActivation
            // 
            this.grp_txtActivation.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.grp_txtActivation.Controls.Add(this.txt_ActivationCode);
            this.grp_txtActivation.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.grp_txtActivation.Font = new System.Drawing.Font("Segoe UI Semibold", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.grp_txtActivation.Location = new System.Drawing.Point(63, 43);
            this.grp_txtActivation.Name = "grp_txtActivation";
            this.grp_txtActivation.Size = new System.Drawing.Size(453, 216);
            this.grp_txtActivation.TabIndex = 3;
            this.grp_txtActivation.TabStop = false;
            this.grp_txtActivation.Text = "Paste Activation Code here.";
            // 
            // txt_domainName
            // 
            this.txt_domainName.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txt_domainName.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txt_domainName.Location = new System.Drawing.Point(14, 16);
            this.txt_domainName.Name = "txt_domainName";
            this.txt_domainName.Size = new System.Drawing.Size(425, 22);
            this.txt_domainName.TabIndex = 4;
            // 
            // grp_txtDomainName
            // 
            this.grp_txtDomainName.BackColor = System.Drawing.Color.White;
            this.grp_txtDomainName.Controls.Add(this.txt_domainName);
            this.grp_txtDomainName.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.grp_txtDomainName.Location = new System.Drawing.Point(63, 263);
            this.grp_txtDomainName.Name = "grp_txtDomainName";
            this.grp_txtDomainName.Size = new System.Drawing.Size(453, 38);
            this.grp_txtDomainName.TabIndex = 5;
            this.grp_txtDomainName.TabStop = false;
            this.grp_txtDomainName.Text = "Enter Registered Domain Name";
            this.grp_txtDomainName.Visible = false;
            // 
            // rdbtnOnlineActivation
            // 
            this.rdbtnOnlineActivation.AutoSize = true;
            this.rdbtnOnlineActivation.BackColor = System.Drawing.SystemColors.GradientInactiveCaption;
            this.rdbtnOnlineActivation.BackgroundImage = global::ZenroTra.Properties.Resources.panelBack;
            this.rdbtnOnlineActivation.Location = new System.Drawing.Point(63, 12);
            this.rdbtnOnlineActivation.Name = "rdbtnOnlineActivation";
            this.rdbtnOnlineActivation.Size = new System.Drawing.Size(105, 17);
            this.rdbtnOnlineActivation.TabIndex = 6;
            this.rdbtnOnlineActivation.TabStop = true;
            this.rdbtnOnlineActivation.Text = "Online Activation";
            this.rdbtnOnlineActivation.UseVisualStyleBackColor = false;
            this.rdbtnOnlineActivation.CheckedChanged += new System.EventHandler(this.rdbtnOnlineActivation_CheckedChanged);
            // 
            // rdbtnOfflineActivation
            // 
            this.rdbtnOfflineActivation.AutoSize = true;
            this.rdbtnOfflineActivation.BackColor = System.Drawing.SystemColors.GradientInactiveCaption;
            this.rdbtnOfflineActivation.BackgroundImage = global::ZenroTra.Properties.Resources.panelBack;
            this.rdbtnOfflineActivation.Location = new System.Drawing.Point(306, 12);
            this.rdbtnOfflineActivation.Name = "rdbtnOfflineActivation";
            this.rdbtnOfflineActivation.Size = new System.Drawing.Size(105, 17);
            this.rdbtnOfflineActivation.TabIndex = 7;
            this.rdbtnOfflineActivation.TabStop = true;
            this.rdbtnOfflineActivation.Text = "Offline Activation";
            this.rdbtnOfflineActivation.UseVisualStyleBackColor = false;
            this.rdbtnOfflineActivation.CheckedChanged += new System.EventHandler(this.rdbtnOfflineActivation_CheckedChanged);
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.Transparent;
            this.panel1.Controls.Add(this.IntroText);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Controls.Add(this.txtBoxLicPath);
            this.panel1.Controls.Add(this.btnBrowse);
            this.panel1.Location = new System.Drawing.Point(64, 65);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(473, 186);
            this.panel1.TabIndex = 8;
            // 
            // IntroText
            // 
            this.IntroText.AutoSize = true;
            this.IntroText.Font = new System.Drawing.Font("Segoe UI", 11F);
            this.IntroText.Location = new System.Drawing.Point(1, 9);
            this.IntroText.Name = "IntroText";
            this.IntroText.Size = new System.Drawing.Size(448, 60);
            this.IntroText.TabIndex = 9;
            this.IntroText.Text = "Thanks for selecting PrinoVex Export Notes\r\nYou are currently using the evaluation version of the product which\r\nhas limited functionalities.\r\n";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Segoe UI", 11F);
            this.label1.Location = new System.Drawing.Point(1, 87);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(155, 20);
            this.label1.TabIndex = 8;
            this.label1.Text = "Select the license file: ";
            // 
            // txtBoxLicPath
            // 
            this.txtBoxLicPath.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtBoxLicPath.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtBoxLicPath.Location = new System.Drawing.Point(3, 112);
            this.txtBoxLicPath.Name = "txtBoxLicPath";
            this.txtBoxLicPath.Size = new System.Drawing.Size(352, 23);
            this.txtBoxLicPath.TabIndex = 7;
            // 
            // btnBrowse
            // 
            this.btnBrowse.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnBrowse.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnBrowse.Location = new System.Drawing.Point(370, 112);
            this.btnBrowse.Name = "btnBrowse";
            this.btnBrowse.Size = new System.Drawing.Size(83, 23);
            this.btnBrowse.TabIndex = 6;
            this.btnBrowse.Text = "Browse";
            this.btnBrowse.UseVisualStyleBackColor = true;
            this.btnBrowse.Click += new System.EventHandler(this.btnBrowse_Click);
            // 
            // LicenseActivationForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.GradientActiveCaption;
            this.BackgroundImage = global::ZenroTra.Properties.Resources.panelBack;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.ClientSize = new System.Drawing.Size(588, 384);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.rdbtnOfflineActivation);
            this.Controls.Add(this.rdbtnOnlineActivation);
            this.Controls.Add(this.grp_txtDomainName);
            this.Controls.Add(this.grp_txtActivation);
            this.Controls.Add(this.lbl_GetCode);
            this.Controls.Add(this.btn_ValidateCode);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "LicenseActivationForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "PrinoVex NSF Converter";
            this.grp_txtActivation.ResumeLayout(false);
            this.grp_txtActivation.PerformLayout();
            this.grp_txtDomainName.ResumeLayout(false);
            this.grp_txtDomainName.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.TextBox txt_ActivationCode;
        private System.Windows.Forms.Button btn_ValidateCode;
        private System.Windows.Forms.LinkLabel lbl_GetCode;
        private System.Windows.Forms.GroupBox grp_txtActivation;
        private System.Windows.Forms.TextBox txt_domainName;
        private System.Windows.Forms.GroupBox grp_txtDomainName;
        private System.Windows.Forms.RadioButton rdbtnOnlineActivation;
        internal System.Windows.Forms.RadioButton rdbtnOfflineActivation;
        private System.Windows.Forms.Panel panel1;
        internal System.Windows.Forms.Button btnBrowse;
        internal System.Windows.Forms.TextBox txtBoxLicPath;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label IntroText;
    }
}
