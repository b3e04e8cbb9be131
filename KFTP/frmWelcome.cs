/*
 * Welcome dialog that makes a new config or opens an existing one through the static frmKFTP
 * instance, closing only once a config path is set, or ends the process.
 */
using System;
using System.Windows.Forms;

namespace KFTP
{
    public partial class frmWelcome : Form
    {
        public frmWelcome()
        {
            InitializeComponent();
        }

        private void btnNewConfig_Click(object sender, EventArgs e)
        {
            // If the user cancels, the config path stays null and this dialog stays open.
            frmKFTP.frmKFTPStatic.makeNewFile();
            if (GlobalVariables.strCurrentConfigPath != null)
            {
                ActiveForm.Close();
            }
        }

        private void btnOpenExistingConfig_Click(object sender, EventArgs e)
        {
            frmKFTP.frmKFTPStatic.openConfigFile();
            if (GlobalVariables.strCurrentConfigPath != null)
            {
                ActiveForm.Close();
            }
        }

        private void btnExit_Click(object sender, EventArgs e)
        {
            // Ends the whole process at once, not just this dialog.
            Environment.Exit(Environment.ExitCode);
        }
    }
}
