namespace KFTP
{
    partial class frmKFTP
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

        #region Windows Form Designer generated code

        private System.Windows.Forms.Label AddLabel(string text, int x, int y)
        {
            System.Windows.Forms.Label label = new System.Windows.Forms.Label();
            label.AutoSize = true;
            label.Location = new System.Drawing.Point(x, y + 3);
            label.Text = text;
            this.grpConnection.Controls.Add(label);
            return label;
        }

        private void InitializeComponent()
        {
            this.grpConnection = new System.Windows.Forms.GroupBox();
            this.txtFtpIP = new System.Windows.Forms.TextBox();
            this.nmPort = new System.Windows.Forms.NumericUpDown();
            this.cboConnectMode = new System.Windows.Forms.ComboBox();
            this.cboSecureMode = new System.Windows.Forms.ComboBox();
            this.txtUsername = new System.Windows.Forms.TextBox();
            this.txtPassword = new System.Windows.Forms.TextBox();
            this.txtLogPath = new System.Windows.Forms.TextBox();
            this.grpFiles = new System.Windows.Forms.GroupBox();
            this.dgvFiles = new System.Windows.Forms.DataGridView();
            this.colFileName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colType = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.colSrcPath = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colTargetPath = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colDeleteSource = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.btnOptions = new System.Windows.Forms.Button();
            this.btnSave = new System.Windows.Forms.Button();
            this.btnRun = new System.Windows.Forms.Button();
            this.grpConnection.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nmPort)).BeginInit();
            this.grpFiles.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvFiles)).BeginInit();
            this.SuspendLayout();
            // 
            // grpConnection
            // 
            this.grpConnection.Controls.Add(this.txtFtpIP);
            this.grpConnection.Controls.Add(this.nmPort);
            this.grpConnection.Controls.Add(this.cboConnectMode);
            this.grpConnection.Controls.Add(this.cboSecureMode);
            this.grpConnection.Controls.Add(this.txtUsername);
            this.grpConnection.Controls.Add(this.txtPassword);
            this.grpConnection.Controls.Add(this.txtLogPath);
            this.AddLabel("FTP Server:", 6, 20);
            this.AddLabel("Port:", 330, 20);
            this.AddLabel("Connect Mode:", 6, 47);
            this.AddLabel("Secure Mode:", 330, 47);
            this.AddLabel("Username:", 6, 74);
            this.AddLabel("Password:", 330, 74);
            this.AddLabel("Log Path:", 6, 101);
            this.grpConnection.Location = new System.Drawing.Point(12, 7);
            this.grpConnection.Name = "grpConnection";
            this.grpConnection.Size = new System.Drawing.Size(610, 130);
            this.grpConnection.TabIndex = 0;
            this.grpConnection.TabStop = false;
            this.grpConnection.Text = "Connection";
            // 
            // txtFtpIP
            // 
            this.txtFtpIP.Location = new System.Drawing.Point(100, 20);
            this.txtFtpIP.Name = "txtFtpIP";
            this.txtFtpIP.Size = new System.Drawing.Size(200, 20);
            this.txtFtpIP.TabIndex = 1;
            // 
            // nmPort
            // 
            this.nmPort.Location = new System.Drawing.Point(420, 20);
            this.nmPort.Maximum = new decimal(new int[] { 65535, 0, 0, 0 });
            this.nmPort.Name = "nmPort";
            this.nmPort.Size = new System.Drawing.Size(80, 20);
            this.nmPort.TabIndex = 2;
            this.nmPort.Value = new decimal(new int[] { 21, 0, 0, 0 });
            // 
            // cboConnectMode
            // 
            this.cboConnectMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboConnectMode.Items.AddRange(new object[] { "Passive", "Active" });
            this.cboConnectMode.Location = new System.Drawing.Point(100, 47);
            this.cboConnectMode.Name = "cboConnectMode";
            this.cboConnectMode.Size = new System.Drawing.Size(200, 21);
            this.cboConnectMode.TabIndex = 3;
            this.cboConnectMode.SelectedIndex = 0;
            // 
            // cboSecureMode
            // 
            this.cboSecureMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboSecureMode.Items.AddRange(new object[] { "None", "Explicit SSL", "Explicit TLS", "Implicit SSL" });
            this.cboSecureMode.Location = new System.Drawing.Point(420, 47);
            this.cboSecureMode.Name = "cboSecureMode";
            this.cboSecureMode.Size = new System.Drawing.Size(180, 21);
            this.cboSecureMode.TabIndex = 4;
            this.cboSecureMode.SelectedIndex = 0;
            // 
            // txtUsername
            // 
            this.txtUsername.Location = new System.Drawing.Point(100, 74);
            this.txtUsername.Name = "txtUsername";
            this.txtUsername.Size = new System.Drawing.Size(200, 20);
            this.txtUsername.TabIndex = 5;
            // 
            // txtPassword
            // 
            this.txtPassword.Location = new System.Drawing.Point(420, 74);
            this.txtPassword.Name = "txtPassword";
            this.txtPassword.PasswordChar = '*';
            this.txtPassword.Size = new System.Drawing.Size(180, 20);
            this.txtPassword.TabIndex = 6;
            // 
            // txtLogPath
            // 
            this.txtLogPath.Location = new System.Drawing.Point(100, 101);
            this.txtLogPath.Name = "txtLogPath";
            this.txtLogPath.Size = new System.Drawing.Size(500, 20);
            this.txtLogPath.TabIndex = 7;
            // 
            // grpFiles
            // 
            this.grpFiles.Controls.Add(this.dgvFiles);
            this.grpFiles.Location = new System.Drawing.Point(12, 143);
            this.grpFiles.Name = "grpFiles";
            this.grpFiles.Size = new System.Drawing.Size(610, 220);
            this.grpFiles.TabIndex = 8;
            this.grpFiles.TabStop = false;
            this.grpFiles.Text = "Files";
            // 
            // dgvFiles
            // 
            this.dgvFiles.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colFileName, this.colType, this.colSrcPath, this.colTargetPath, this.colDeleteSource});
            this.dgvFiles.Location = new System.Drawing.Point(6, 19);
            this.dgvFiles.Name = "dgvFiles";
            this.dgvFiles.Size = new System.Drawing.Size(598, 195);
            this.dgvFiles.TabIndex = 9;
            // 
            // colFileName
            // 
            this.colFileName.HeaderText = "fileName";
            this.colFileName.Name = "colFileName";
            this.colFileName.Width = 110;
            // 
            // colType
            // 
            this.colType.HeaderText = "type";
            this.colType.Items.AddRange(new object[] { "download", "upload" });
            this.colType.Name = "colType";
            this.colType.Width = 80;
            // 
            // colSrcPath
            // 
            this.colSrcPath.HeaderText = "srcPath";
            this.colSrcPath.Name = "colSrcPath";
            this.colSrcPath.Width = 140;
            // 
            // colTargetPath
            // 
            this.colTargetPath.HeaderText = "targetPath";
            this.colTargetPath.Name = "colTargetPath";
            this.colTargetPath.Width = 140;
            // 
            // colDeleteSource
            // 
            this.colDeleteSource.HeaderText = "deleteSource";
            this.colDeleteSource.Name = "colDeleteSource";
            this.colDeleteSource.Width = 75;
            // 
            // btnOptions
            // 
            this.btnOptions.Location = new System.Drawing.Point(12, 369);
            this.btnOptions.Name = "btnOptions";
            this.btnOptions.Size = new System.Drawing.Size(75, 23);
            this.btnOptions.TabIndex = 10;
            this.btnOptions.Text = "Options";
            this.btnOptions.UseVisualStyleBackColor = true;
            this.btnOptions.Click += new System.EventHandler(this.btnOptions_Click);
            // 
            // btnSave
            // 
            this.btnSave.Location = new System.Drawing.Point(466, 369);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(75, 23);
            this.btnSave.TabIndex = 11;
            this.btnSave.Text = "Save";
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // btnRun
            // 
            this.btnRun.Location = new System.Drawing.Point(547, 369);
            this.btnRun.Name = "btnRun";
            this.btnRun.Size = new System.Drawing.Size(75, 23);
            this.btnRun.TabIndex = 12;
            this.btnRun.Text = "Run";
            this.btnRun.UseVisualStyleBackColor = true;
            this.btnRun.Click += new System.EventHandler(this.btnRun_Click);
            // 
            // frmKFTP
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(634, 401);
            this.Controls.Add(this.grpConnection);
            this.Controls.Add(this.grpFiles);
            this.Controls.Add(this.btnOptions);
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.btnRun);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "frmKFTP";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "KFTP";
            this.grpConnection.ResumeLayout(false);
            this.grpConnection.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nmPort)).EndInit();
            this.grpFiles.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgvFiles)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        public System.Windows.Forms.GroupBox grpConnection;
        public System.Windows.Forms.TextBox txtFtpIP;
        public System.Windows.Forms.NumericUpDown nmPort;
        public System.Windows.Forms.ComboBox cboConnectMode;
        public System.Windows.Forms.ComboBox cboSecureMode;
        public System.Windows.Forms.TextBox txtUsername;
        public System.Windows.Forms.TextBox txtPassword;
        public System.Windows.Forms.TextBox txtLogPath;
        public System.Windows.Forms.GroupBox grpFiles;
        public System.Windows.Forms.DataGridView dgvFiles;
        private System.Windows.Forms.DataGridViewTextBoxColumn colFileName;
        private System.Windows.Forms.DataGridViewComboBoxColumn colType;
        private System.Windows.Forms.DataGridViewTextBoxColumn colSrcPath;
        private System.Windows.Forms.DataGridViewTextBoxColumn colTargetPath;
        private System.Windows.Forms.DataGridViewCheckBoxColumn colDeleteSource;
        public System.Windows.Forms.Button btnOptions;
        public System.Windows.Forms.Button btnSave;
        public System.Windows.Forms.Button btnRun;
    }
}
