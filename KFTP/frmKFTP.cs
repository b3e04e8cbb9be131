/*
 * Runs the main window, which holds the connection settings and file entries, and reads and writes
 * them as a config XML file. The static frmKFTPStatic lets other windows reach the open window,
 * such as the welcome window's buttons calling makeNewFile or openConfigFile. The path chosen in a
 * file dialog is kept in GlobalVariables.strCurrentConfigPath. saveConfigFile and the Run button
 * then write to that path, and the email options travel through GlobalVariables between this
 * window, Options and FTPClientWindow.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Linq;

namespace KFTP
{
    /// <summary>
    /// The main window: the connection settings and file entries of the open config file.
    /// </summary>
    public partial class frmKFTP : Form
    {
        /// <summary>
        /// Points at the most recently constructed window; the constructor overwrites it each time.
        /// </summary>
        public static frmKFTP frmKFTPStatic;
        private const string configFilter = "KFTP config (*.xml)|*.xml|All files (*.*)|*.*";

        public frmKFTP()
        {
            InitializeComponent();
            frmKFTPStatic = this;
        }

        /// <summary>
        /// Asks where to save a new config file and writes it with the default settings. A cancelled
        /// dialog leaves the current path as it was.
        /// </summary>
        public void makeNewFile()
        {
            SaveFileDialog dialog = new SaveFileDialog();
            dialog.Filter = configFilter;
            // A cancelled dialog returns before any state changes, so the fields, grid and stored
            // path keep their old values.
            if (dialog.ShowDialog() != DialogResult.OK)
            {
                return;
            }
            // The path must be set before saveConfigFile, which writes to it.
            GlobalVariables.strCurrentConfigPath = dialog.FileName;
            txtFtpIP.Text = txtUsername.Text = txtPassword.Text = txtLogPath.Text = "";
            nmPort.Value = 21;
            cboConnectMode.SelectedItem = "Passive";
            cboSecureMode.SelectedItem = "None";
            dgvFiles.Rows.Clear();
            // The email options are reset here too, because saveConfigFile writes them from
            // GlobalVariables; without this, a new file would inherit the previous file's options.
            GlobalVariables.blnEmailReporting = GlobalVariables.blnSendErrors = GlobalVariables.blnSendFTPReport = GlobalVariables.blnAuthentication = false;
            GlobalVariables.strFromEmail = GlobalVariables.strToEmail = GlobalVariables.strSMTPServer = GlobalVariables.strSMTPPassword = "";
            // The SMTP port is kept as text, so the new file's smtpPort option reads "25".
            GlobalVariables.strSMTPPort = "25";
            saveConfigFile();
        }

        /// <summary>
        /// Asks for a config file, shows its settings and file entries, and loads its email options.
        /// </summary>
        public void openConfigFile()
        {
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Filter = configFilter;
            if (dialog.ShowDialog() != DialogResult.OK)
            {
                return;
            }
            GlobalVariables.strCurrentConfigPath = dialog.FileName;
            XmlDocument doc = new XmlDocument();
            // The connection settings are attributes of the "configuration" element under the
            // root, the same layout saveConfigFile writes. A missing attribute makes its Value
            // lookup throw.
            doc.Load(GlobalVariables.strCurrentConfigPath);
            XmlNode nodeConfig = doc.DocumentElement.SelectSingleNode("configuration");
            txtFtpIP.Text = nodeConfig.Attributes["ftpIP"].Value;
            nmPort.Value = Convert.ToDecimal(nodeConfig.Attributes["port"].Value);
            cboConnectMode.SelectedItem = nodeConfig.Attributes["connectMode"].Value;
            cboSecureMode.SelectedItem = nodeConfig.Attributes["secureMode"].Value;
            txtUsername.Text = nodeConfig.Attributes["username"].Value;
            // The same key text as in saveConfigFile is needed here, or Decrypt cannot recover the
            // password.
            txtPassword.Text = Crypto.Decrypt(nodeConfig.Attributes["password"].Value, "ftpClient");
            txtLogPath.Text = nodeConfig.Attributes["logPath"].Value;
            dgvFiles.Rows.Clear();
            foreach (XmlNode node in doc.DocumentElement.SelectNodes("files/file"))
            {
                // The type is lowercased so it matches the grid column's items, "download" and
                // "upload". For example, "Download" from a hand-edited file becomes "download".
                dgvFiles.Rows.Add(node.Attributes["fileName"].Value, node.Attributes["type"].Value.ToLower(), node.Attributes["srcPath"].Value,
                    node.Attributes["targetPath"].Value, Convert.ToBoolean(node.Attributes["deleteSource"].Value));
            }
            // Runs after the stored path points at the newly opened file.
            FTPClientWindow.loadConfig();
            Text = "KFTP - " + GlobalVariables.strCurrentConfigPath;
        }

        /// <summary>
        /// Writes the window's settings and file entries and the email options to the config file.
        /// </summary>
        public void saveConfigFile()
        {
            // EndEdit commits a cell still being edited, so its typed value is in Cells when the
            // rows are read below.
            dgvFiles.EndEdit();
            // The element and attribute order here is the file layout openConfigFile reads and the
            // tests check. Booleans are written as "True" or "False" by Convert.ToString. A null
            // SMTP password is written as an encrypted "", since Encrypt cannot encode null. The
            // grid's blank new row is skipped, empty cells become "" through Convert.ToString, and
            // an empty deleteSource cell becomes false.
            new XDocument(new XElement("KFTP",
                new XElement("configuration",
                    new XAttribute("logPath", txtLogPath.Text),
                    new XAttribute("ftpIP", txtFtpIP.Text),
                    new XAttribute("port", nmPort.Value),
                    new XAttribute("connectMode", Convert.ToString(cboConnectMode.SelectedItem)),
                    new XAttribute("secureMode", Convert.ToString(cboSecureMode.SelectedItem)),
                    new XAttribute("username", txtUsername.Text),
                    new XAttribute("password", Crypto.Encrypt(txtPassword.Text, "ftpClient"))),
                new XElement("options",
                    Option("emailReporting", GlobalVariables.blnEmailReporting),
                    Option("sendErrors", GlobalVariables.blnSendErrors),
                    Option("sendFTPReport", GlobalVariables.blnSendFTPReport),
                    Option("authentication", GlobalVariables.blnAuthentication),
                    Option("fromEmail", GlobalVariables.strFromEmail),
                    Option("toEmail", GlobalVariables.strToEmail),
                    Option("smtpServer", GlobalVariables.strSMTPServer),
                    Option("smtpPort", GlobalVariables.strSMTPPort),
                    Option("smtpPass", Crypto.Encrypt(GlobalVariables.strSMTPPassword ?? "", "ftpClient"))),
                new XElement("files",
                    from DataGridViewRow row in dgvFiles.Rows
                    where !row.IsNewRow
                    select new XElement("file",
                        new XAttribute("fileName", Convert.ToString(row.Cells[0].Value)),
                        new XAttribute("type", Convert.ToString(row.Cells[1].Value)),
                        new XAttribute("srcPath", Convert.ToString(row.Cells[2].Value)),
                        new XAttribute("targetPath", Convert.ToString(row.Cells[3].Value)),
                        new XAttribute("deleteSource", Convert.ToBoolean(row.Cells[4].Value)))))
            ).Save(GlobalVariables.strCurrentConfigPath);
            // The title shows the file now in use, for both a new file and a save.
            Text = "KFTP - " + GlobalVariables.strCurrentConfigPath;
        }

        /// <summary>
        /// Each email option becomes an "option" element with name and value attributes, holding
        /// the value's string form.
        /// </summary>
        private static XElement Option(string name, object value)
        {
            return new XElement("option", new XAttribute("name", name), new XAttribute("value", Convert.ToString(value)));
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            saveConfigFile();
        }

        private void btnOptions_Click(object sender, EventArgs e)
        {
            // Options is shown modally, so the main window waits until it is closed.
            new Options().ShowDialog();
        }

        private void btnRun_Click(object sender, EventArgs e)
        {
            // The job window reads the saved file and starts the job itself.
            saveConfigFile();
            // Saving first gives the job window the grid's current entries rather than the last
            // saved ones.
            new FTPClientWindow().ShowDialog();
        }
    }
}
