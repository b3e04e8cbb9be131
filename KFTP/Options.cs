/*
 * A Windows Forms dialog that edits the email-report settings held in static fields of
 * GlobalVariables. The constructor copies those fields into the controls. The CheckedChanged
 * handlers then enable or disable the dependent controls in three nested levels: reporting, then
 * authentication, then Edit Password. OK and Send Test Email both run ApplySettings, which writes
 * the controls back and calls frmKFTP.frmKFTPStatic.saveConfigFile. Cancel closes the form without
 * writing anything.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace KFTP
{
    public class Options : Form
    {
        private System.ComponentModel.IContainer components = null;
        private CheckBox chkEmailReporting;
        private CheckBox chkSendErrors;
        private CheckBox chkSendFTPReport;
        private TextBox txtFromEmail;
        private Label lblFromEmail;
        private Label lblToEmail;
        private TextBox txtToEmail;
        private Label lblSMTPServer;
        private TextBox txtSMTPServer;
        private CheckBox chkAuthentication;
        private Label lblSMTPPassword;
        private TextBox txtSMTPPassword;
        private GroupBox grpEmailSettings;
        private Button btnCancel;
        private Button btnApply;
        private Button btnTestEmail;
        private Label lblSMTPPort;
        private NumericUpDown nmPort;

        /// <summary>
        /// Each constructor call overwrites this field, and the Cancel and OK handlers close
        /// whichever instance it holds at that moment.
        /// </summary>
        public static Options staticVar;
        public CheckBox chkChangePassword;


        public Options()
        {
            InitializeComponent();

            staticVar = this;
            chkEmailReporting.Checked = GlobalVariables.blnEmailReporting;
            chkSendErrors.Checked = GlobalVariables.blnSendErrors;
            chkSendFTPReport.Checked = GlobalVariables.blnSendFTPReport;
            chkAuthentication.Checked = GlobalVariables.blnAuthentication;
            txtFromEmail.Text = GlobalVariables.strFromEmail;
            txtToEmail.Text = GlobalVariables.strToEmail;
            txtSMTPServer.Text = GlobalVariables.strSMTPServer;
            // Convert.ToInt32 throws on a non-numeric string. Assigning a Value outside the
            // control's 0–65535 range also throws.
            nmPort.Value = Convert.ToInt32(GlobalVariables.strSMTPPort);
            // The stored password fills the box, but the box stays disabled until Edit Password is
            // checked.
            txtSMTPPassword.Text = GlobalVariables.strSMTPPassword;
        }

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
            this.chkEmailReporting = new System.Windows.Forms.CheckBox();
            this.chkSendErrors = new System.Windows.Forms.CheckBox();
            this.chkSendFTPReport = new System.Windows.Forms.CheckBox();
            this.txtFromEmail = new System.Windows.Forms.TextBox();
            this.lblFromEmail = new System.Windows.Forms.Label();
            this.lblToEmail = new System.Windows.Forms.Label();
            this.txtToEmail = new System.Windows.Forms.TextBox();
            this.lblSMTPServer = new System.Windows.Forms.Label();
            this.txtSMTPServer = new System.Windows.Forms.TextBox();
            this.chkAuthentication = new System.Windows.Forms.CheckBox();
            this.lblSMTPPassword = new System.Windows.Forms.Label();
            this.txtSMTPPassword = new System.Windows.Forms.TextBox();
            this.grpEmailSettings = new System.Windows.Forms.GroupBox();
            this.chkChangePassword = new System.Windows.Forms.CheckBox();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnApply = new System.Windows.Forms.Button();
            this.btnTestEmail = new System.Windows.Forms.Button();
            this.lblSMTPPort = new System.Windows.Forms.Label();
            this.nmPort = new System.Windows.Forms.NumericUpDown();
            this.grpEmailSettings.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nmPort)).BeginInit();
            this.SuspendLayout();
            // 
            // chkEmailReporting
            // 
            this.chkEmailReporting.AutoSize = true;
            this.chkEmailReporting.Location = new System.Drawing.Point(6, 19);
            this.chkEmailReporting.Name = "chkEmailReporting";
            this.chkEmailReporting.Size = new System.Drawing.Size(103, 17);
            this.chkEmailReporting.TabIndex = 3;
            this.chkEmailReporting.Text = "Email Reporting:";
            this.chkEmailReporting.UseVisualStyleBackColor = true;
            this.chkEmailReporting.CheckedChanged += new System.EventHandler(this.chkEmailReporting_CheckedChanged);
            // 
            // chkSendErrors
            // 
            this.chkSendErrors.AutoSize = true;
            this.chkSendErrors.Enabled = false;
            this.chkSendErrors.Location = new System.Drawing.Point(35, 43);
            this.chkSendErrors.Name = "chkSendErrors";
            this.chkSendErrors.Size = new System.Drawing.Size(84, 17);
            this.chkSendErrors.TabIndex = 4;
            this.chkSendErrors.Text = "Send Errors.";
            this.chkSendErrors.UseVisualStyleBackColor = true;
            // 
            // chkSendFTPReport
            // 
            this.chkSendFTPReport.AutoSize = true;
            this.chkSendFTPReport.Enabled = false;
            this.chkSendFTPReport.Location = new System.Drawing.Point(35, 67);
            this.chkSendFTPReport.Name = "chkSendFTPReport";
            this.chkSendFTPReport.Size = new System.Drawing.Size(112, 17);
            this.chkSendFTPReport.TabIndex = 5;
            this.chkSendFTPReport.Text = "Send FTP Report.";
            this.chkSendFTPReport.UseVisualStyleBackColor = true;
            // 
            // txtFromEmail
            // 
            this.txtFromEmail.Enabled = false;
            this.txtFromEmail.Location = new System.Drawing.Point(118, 89);
            this.txtFromEmail.Name = "txtFromEmail";
            this.txtFromEmail.Size = new System.Drawing.Size(200, 20);
            this.txtFromEmail.TabIndex = 6;
            // 
            // lblFromEmail
            // 
            this.lblFromEmail.AutoSize = true;
            this.lblFromEmail.Enabled = false;
            this.lblFromEmail.Location = new System.Drawing.Point(32, 92);
            this.lblFromEmail.Name = "lblFromEmail";
            this.lblFromEmail.Size = new System.Drawing.Size(61, 13);
            this.lblFromEmail.TabIndex = 7;
            this.lblFromEmail.Text = "From Email:";
            // 
            // lblToEmail
            // 
            this.lblToEmail.AutoSize = true;
            this.lblToEmail.Enabled = false;
            this.lblToEmail.Location = new System.Drawing.Point(32, 118);
            this.lblToEmail.Name = "lblToEmail";
            this.lblToEmail.Size = new System.Drawing.Size(51, 13);
            this.lblToEmail.TabIndex = 9;
            this.lblToEmail.Text = "To Email:";
            // 
            // txtToEmail
            // 
            this.txtToEmail.Enabled = false;
            this.txtToEmail.Location = new System.Drawing.Point(118, 115);
            this.txtToEmail.Name = "txtToEmail";
            this.txtToEmail.Size = new System.Drawing.Size(200, 20);
            this.txtToEmail.TabIndex = 8;
            // 
            // lblSMTPServer
            // 
            this.lblSMTPServer.AutoSize = true;
            this.lblSMTPServer.Enabled = false;
            this.lblSMTPServer.Location = new System.Drawing.Point(32, 144);
            this.lblSMTPServer.Name = "lblSMTPServer";
            this.lblSMTPServer.Size = new System.Drawing.Size(74, 13);
            this.lblSMTPServer.TabIndex = 11;
            this.lblSMTPServer.Text = "SMTP Server:";
            // 
            // txtSMTPServer
            // 
            this.txtSMTPServer.Enabled = false;
            this.txtSMTPServer.Location = new System.Drawing.Point(118, 141);
            this.txtSMTPServer.Name = "txtSMTPServer";
            this.txtSMTPServer.Size = new System.Drawing.Size(200, 20);
            this.txtSMTPServer.TabIndex = 10;
            // 
            // chkAuthentication
            // 
            this.chkAuthentication.AutoSize = true;
            this.chkAuthentication.Enabled = false;
            this.chkAuthentication.Location = new System.Drawing.Point(35, 206);
            this.chkAuthentication.Name = "chkAuthentication";
            this.chkAuthentication.Size = new System.Drawing.Size(130, 17);
            this.chkAuthentication.TabIndex = 13;
            this.chkAuthentication.Text = "SMTP Authentication:";
            this.chkAuthentication.UseVisualStyleBackColor = true;
            this.chkAuthentication.CheckedChanged += new System.EventHandler(this.chkAuthentication_CheckedChanged);
            // 
            // lblSMTPPassword
            // 
            this.lblSMTPPassword.AutoSize = true;
            this.lblSMTPPassword.Enabled = false;
            this.lblSMTPPassword.Location = new System.Drawing.Point(53, 229);
            this.lblSMTPPassword.Name = "lblSMTPPassword";
            this.lblSMTPPassword.Size = new System.Drawing.Size(56, 13);
            this.lblSMTPPassword.TabIndex = 16;
            this.lblSMTPPassword.Text = "Password:";
            // 
            // txtSMTPPassword
            // 
            this.txtSMTPPassword.Enabled = false;
            this.txtSMTPPassword.Location = new System.Drawing.Point(115, 226);
            this.txtSMTPPassword.Name = "txtSMTPPassword";
            this.txtSMTPPassword.PasswordChar = '*';
            this.txtSMTPPassword.Size = new System.Drawing.Size(143, 20);
            this.txtSMTPPassword.TabIndex = 15;
            // 
            // grpEmailSettings
            // 
            this.grpEmailSettings.Controls.Add(this.nmPort);
            this.grpEmailSettings.Controls.Add(this.lblSMTPPort);
            this.grpEmailSettings.Controls.Add(this.btnTestEmail);
            this.grpEmailSettings.Controls.Add(this.chkChangePassword);
            this.grpEmailSettings.Controls.Add(this.chkEmailReporting);
            this.grpEmailSettings.Controls.Add(this.lblSMTPPassword);
            this.grpEmailSettings.Controls.Add(this.chkSendErrors);
            this.grpEmailSettings.Controls.Add(this.chkSendFTPReport);
            this.grpEmailSettings.Controls.Add(this.txtFromEmail);
            this.grpEmailSettings.Controls.Add(this.txtSMTPPassword);
            this.grpEmailSettings.Controls.Add(this.lblFromEmail);
            this.grpEmailSettings.Controls.Add(this.txtToEmail);
            this.grpEmailSettings.Controls.Add(this.lblSMTPServer);
            this.grpEmailSettings.Controls.Add(this.chkAuthentication);
            this.grpEmailSettings.Controls.Add(this.lblToEmail);
            this.grpEmailSettings.Controls.Add(this.txtSMTPServer);
            this.grpEmailSettings.Location = new System.Drawing.Point(12, 7);
            this.grpEmailSettings.Name = "grpEmailSettings";
            this.grpEmailSettings.Size = new System.Drawing.Size(411, 260);
            this.grpEmailSettings.TabIndex = 17;
            this.grpEmailSettings.TabStop = false;
            this.grpEmailSettings.Text = "Email Settings";
            // 
            // chkChangePassword
            // 
            this.chkChangePassword.AutoSize = true;
            this.chkChangePassword.Enabled = false;
            this.chkChangePassword.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.chkChangePassword.Location = new System.Drawing.Point(264, 228);
            this.chkChangePassword.Name = "chkChangePassword";
            this.chkChangePassword.Size = new System.Drawing.Size(96, 18);
            this.chkChangePassword.TabIndex = 20;
            this.chkChangePassword.Text = "Edit Password";
            this.chkChangePassword.UseVisualStyleBackColor = true;
            this.chkChangePassword.CheckedChanged += new System.EventHandler(this.chkChangePassword_CheckedChanged);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(12, 273);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 19;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnApply
            // 
            this.btnApply.Location = new System.Drawing.Point(348, 273);
            this.btnApply.Name = "btnApply";
            this.btnApply.Size = new System.Drawing.Size(75, 23);
            this.btnApply.TabIndex = 20;
            this.btnApply.Text = "OK";
            this.btnApply.UseVisualStyleBackColor = true;
            this.btnApply.Click += new System.EventHandler(this.btnApply_Click);
            // 
            // btnTestEmail
            // 
            this.btnTestEmail.Location = new System.Drawing.Point(217, 37);
            this.btnTestEmail.Name = "btnTestEmail";
            this.btnTestEmail.Size = new System.Drawing.Size(101, 23);
            this.btnTestEmail.TabIndex = 21;
            this.btnTestEmail.Text = "Send Test Email";
            this.btnTestEmail.UseVisualStyleBackColor = true;
            this.btnTestEmail.Click += new System.EventHandler(this.btnTestEmail_Click);
            // 
            // lblSMTPPort
            // 
            this.lblSMTPPort.AutoSize = true;
            this.lblSMTPPort.Enabled = false;
            this.lblSMTPPort.Location = new System.Drawing.Point(32, 172);
            this.lblSMTPPort.Name = "lblSMTPPort";
            this.lblSMTPPort.Size = new System.Drawing.Size(62, 13);
            this.lblSMTPPort.TabIndex = 23;
            this.lblSMTPPort.Text = "SMTP Port:";
            // 
            // nmPort
            // 
            this.nmPort.Enabled = false;
            this.nmPort.Location = new System.Drawing.Point(118, 167);
            this.nmPort.Maximum = new decimal(new int[] { 65535, 0, 0, 0 });
            this.nmPort.Name = "nmPort";
            this.nmPort.Size = new System.Drawing.Size(96, 20);
            this.nmPort.TabIndex = 24;
            this.nmPort.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.nmPort.Value = new decimal(new int[] { 25, 0, 0, 0 });
            // 
            // Options
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Gainsboro;
            this.ClientSize = new System.Drawing.Size(435, 304);
            this.Controls.Add(this.btnApply);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.grpEmailSettings);
            this.Name = "Options";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Options";
            this.grpEmailSettings.ResumeLayout(false);
            this.grpEmailSettings.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nmPort)).EndInit();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Turns the whole email group on or off. Turning it on leaves the password label and box
        /// disabled, because only Edit Password enables them.
        /// </summary>
        private void chkEmailReporting_CheckedChanged(object sender, EventArgs e)
        {
            if (chkEmailReporting.Checked == true)
            {

                //Allow Options
                chkSendErrors.Enabled = true;
                chkSendFTPReport.Enabled = true;
                chkAuthentication.Enabled = true;


                txtFromEmail.Enabled = true;
                txtToEmail.Enabled = true;
                lblFromEmail.Enabled = true;
                lblToEmail.Enabled = true;

                txtSMTPServer.Enabled = true;
                lblSMTPServer.Enabled = true;
                nmPort.Enabled = true;
                lblSMTPPort.Enabled = true;


                // Edit Password becomes usable only if authentication was already checked.
                if (chkAuthentication.Checked == true)
                {
                    chkChangePassword.Enabled = true;
                }


            }

            else if (chkEmailReporting.Checked == false)
            {
                //Disable Options
                chkSendErrors.Enabled = false;
                chkSendFTPReport.Enabled = false;
                chkAuthentication.Enabled = false;


                txtFromEmail.Enabled = false;
                txtToEmail.Enabled = false;
                lblFromEmail.Enabled = false;
                lblToEmail.Enabled = false;

                txtSMTPServer.Enabled = false;
                lblSMTPServer.Enabled = false;
                lblSMTPPassword.Enabled = false;
                txtSMTPPassword.Enabled = false;
                // Clearing Edit Password here means a later ApplySettings keeps the stored
                // password rather than the box text.
                chkChangePassword.Enabled = false;
                chkChangePassword.Checked = false;
                nmPort.Enabled = false;
                lblSMTPPort.Enabled = false;
            }
        }

        private void chkAuthentication_CheckedChanged(object sender, EventArgs e)
        {
            if (chkAuthentication.Checked == true)
            {
                chkChangePassword.Enabled = true;
            }
            // Unchecking authentication also clears Edit Password, so the stored password is not
            // overwritten on apply.
            if (chkAuthentication.Checked == false)
            {
                lblSMTPPassword.Enabled = false;
                txtSMTPPassword.Enabled = false;
                chkChangePassword.Enabled = false;
                chkChangePassword.Checked = false;
            }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            staticVar.Close();
        }

        private void btnApply_Click(object sender, EventArgs e)
        {
            ApplySettings();
            staticVar.Close();
        }

        private void ApplySettings()
        {

            // When reporting is off, the three sub-flags are forced to false whatever their
            // checkboxes show.
            GlobalVariables.blnEmailReporting = chkEmailReporting.Checked;
            if (chkEmailReporting.Checked == true)
            {
                GlobalVariables.blnSendErrors = chkSendErrors.Checked;
                GlobalVariables.blnSendFTPReport = chkSendFTPReport.Checked;
                GlobalVariables.blnAuthentication = chkAuthentication.Checked;
            }
            else if (chkEmailReporting.Checked == false)
            {
                GlobalVariables.blnSendErrors = false;
                GlobalVariables.blnSendFTPReport = false;
                GlobalVariables.blnAuthentication = false;
            }
            // Addresses, server and port are copied whether or not reporting is enabled.
            GlobalVariables.strFromEmail = txtFromEmail.Text;
            GlobalVariables.strToEmail = txtToEmail.Text;
            GlobalVariables.strSMTPServer = txtSMTPServer.Text;
            // The control has no decimal places, so a port of 587 becomes "587", which the
            // constructor parses back with Convert.ToInt32.
            GlobalVariables.strSMTPPort = nmPort.Value.ToString();
            // Without Edit Password, the password field in GlobalVariables keeps its previous
            // value.
            if (chkChangePassword.Checked == true)
            {
                GlobalVariables.strSMTPPassword = txtSMTPPassword.Text;
            }

            frmKFTP.frmKFTPStatic.saveConfigFile();
        }

        /// <summary>
        /// Shows or hides the password input.
        /// </summary>
        private void chkChangePassword_CheckedChanged(object sender, EventArgs e)
        {
            if (chkChangePassword.Checked == true)
            {
                lblSMTPPassword.Enabled = true;
                txtSMTPPassword.Enabled = true;
            }

            else if (chkChangePassword.Checked == false)
            {
                lblSMTPPassword.Enabled = false;
                txtSMTPPassword.Enabled = false;
            }
        }

        private void btnTestEmail_Click(object sender, EventArgs e)
        {

            // Settings are applied and saved before the test, so pressing Cancel afterwards does
            // not undo them. The string that SendEmail returns is shown in a message box.
            ApplySettings();
            string strMessage = "Test Message sent from KFTP 1.0";
            MessageBox.Show(FTPClientWindow.SendEmail(GlobalVariables.strFromEmail, GlobalVariables.strToEmail, "KFTP Test Email", strMessage, true));
        }







    }
}
