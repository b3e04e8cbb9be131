namespace KFTP
{
    partial class frmWelcome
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

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmWelcome));
            this.label1 = new System.Windows.Forms.Label();
            this.btnNewConfig = new System.Windows.Forms.Button();
            this.btnOpenExistingConfig = new System.Windows.Forms.Button();
            this.btnExit = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(65, 9);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(127, 14);
            this.label1.TabIndex = 0;
            this.label1.Text = "Choose an option below:";
            // 
            // btnNewConfig
            // 
            this.btnNewConfig.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnNewConfig.Image = ((System.Drawing.Image)(resources.GetObject("btnNewConfig.Image")));
            this.btnNewConfig.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnNewConfig.Location = new System.Drawing.Point(22, 39);
            this.btnNewConfig.Name = "btnNewConfig";
            this.btnNewConfig.Size = new System.Drawing.Size(99, 34);
            this.btnNewConfig.TabIndex = 1;
            this.btnNewConfig.Text = "New Config";
            this.btnNewConfig.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnNewConfig.UseVisualStyleBackColor = true;
            this.btnNewConfig.Click += new System.EventHandler(this.btnNewConfig_Click);
            // 
            // btnOpenExistingConfig
            // 
            this.btnOpenExistingConfig.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnOpenExistingConfig.Image = global::KFTP.Properties.Resources.FolderIcon;
            this.btnOpenExistingConfig.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnOpenExistingConfig.Location = new System.Drawing.Point(127, 39);
            this.btnOpenExistingConfig.Name = "btnOpenExistingConfig";
            this.btnOpenExistingConfig.Size = new System.Drawing.Size(92, 34);
            this.btnOpenExistingConfig.TabIndex = 2;
            this.btnOpenExistingConfig.Text = "Open Config";
            this.btnOpenExistingConfig.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnOpenExistingConfig.UseVisualStyleBackColor = true;
            this.btnOpenExistingConfig.Click += new System.EventHandler(this.btnOpenExistingConfig_Click);
            // 
            // btnExit
            // 
            this.btnExit.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnExit.Location = new System.Drawing.Point(85, 79);
            this.btnExit.Name = "btnExit";
            this.btnExit.Size = new System.Drawing.Size(75, 27);
            this.btnExit.TabIndex = 3;
            this.btnExit.Text = "Exit";
            this.btnExit.UseVisualStyleBackColor = true;
            this.btnExit.Click += new System.EventHandler(this.btnExit_Click);
            // 
            // frmWelcome
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(242, 113);
            this.ControlBox = false;
            this.Controls.Add(this.btnExit);
            this.Controls.Add(this.btnOpenExistingConfig);
            this.Controls.Add(this.btnNewConfig);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "frmWelcome";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "KFTP - Welcome!";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        public System.Windows.Forms.Label label1;
        public System.Windows.Forms.Button btnNewConfig;
        public System.Windows.Forms.Button btnOpenExistingConfig;
        public System.Windows.Forms.Button btnExit;
    }
}
