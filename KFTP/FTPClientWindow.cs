/*
 * Runs one unattended FTP job described by an XML config file. The constructor loads the email
 * settings and starts a BackgroundWorker, whose DoWork connects through TorvoTia.FtpClient, walks
 * each file entry and sends it to a download or upload search. Each transfer sets the shared
 * transferring flag and queues a thread-pool poller, which marshals the library's percent onto the
 * progress bar. Status lines pass through WriteToLog, which appends them to the log file and the
 * status box. Each successful transfer adds a line to strReceivedFiles, which becomes the final
 * report; getError turns exceptions into readable text that is emailed when error mail is on.
 */
using System;
using System.Linq;
using System.IO;
using System.Net;
using System.ComponentModel;
using System.Threading;
using System.Windows.Forms;
using System.Reflection;
using System.Xml;


namespace KFTP
{
    public partial class FTPClientWindow : Form
    {
        #region Variables
        /// <summary>
        /// Set in the constructor; updateStatus appends to this instance's text box, and
        /// btnCancel_Click closes this instance.
        /// </summary>
        public static FTPClientWindow staticVar;
        public string programDirectory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
        /// <summary>
        /// One client is shared by the worker thread, the Cancel All handler on the window's thread
        /// and the progress poller.
        /// </summary>
        public TorvoTia.FtpClient oFTP = new TorvoTia.FtpClient();
        public string adminEmailAddress;
        public string ftpEmailAddress;
        public string currentFile;
        /// <summary>
        /// Each successful transfer appends one line here. It starts null, which string
        /// concatenation treats as empty, and is cleared after the report is sent on the normal
        /// path.
        /// </summary>
        public string strReceivedFiles;
        /// <summary>
        /// Read from the configuration element at the start of DoWork, and WriteToLog opens this
        /// path on every call, so nothing may log before that read.
        /// </summary>
        public string logPath;
        public StreamWriter log;
        // True while GrabFromFTP or UploadToFTP runs its transfer; the progress poller ends with it.
        private volatile bool transferring;
        #endregion

        #region Delegates
        /// <summary>
        /// Lets updateStatus re-call itself on the window's thread when it is called from the
        /// worker.
        /// </summary>
        public delegate void updateStatusDelegate(string statusMsg);
        /// <summary>
        /// Lets updateProgressBar re-call itself on the window's thread when the poller calls it
        /// from a pool thread.
        /// </summary>
        private delegate void updateProgressBarDelegate(int intValue);
        #endregion

        #region Constructor
        public FTPClientWindow()
        {
            // Creates the controls, so it must run before the progress bar fields below are
            // touched.
            InitializeComponent();
            // Set before the worker starts, so every updateStatus call made by the worker reaches
            // this window.
            staticVar = this;
            // The progress bar's range is set here, on the window's thread; the poller only asks
            // this thread to update its value.
            progressBar1.Maximum = 100;
            progressBar1.Minimum = 0;
            // The worker starts at once and reads the connection settings and file entries from
            // the config file itself. loadConfig only fills the email globals used by SendEmail,
            // so it runs first. The handle is made before the worker starts, so the worker's
            // status lines are invoked on this thread rather than written from the worker while
            // the window has no handle yet.
            CreateHandle();
            loadConfig();
            bgFTPClient.RunWorkerAsync();
        }
        #endregion

        #region Functions

        /// <summary>
        /// Reads each options/option element by its name attribute and copies its value attribute
        /// into GlobalVariables. A missing option makes SelectSingleNode return null, and the
        /// attribute access then throws. Convert.ToBoolean accepts only "true" or "false", ignoring
        /// case, and throws FormatException on anything else. The constructor calls this outside
        /// any try, so such errors escape the constructor.
        /// </summary>
        public static void loadConfig()
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(GlobalVariables.strCurrentConfigPath);
            GlobalVariables.blnEmailReporting = Convert.ToBoolean(doc.DocumentElement.SelectSingleNode("options/option[@name='emailReporting']").Attributes["value"].Value);
            GlobalVariables.blnSendErrors = Convert.ToBoolean(doc.DocumentElement.SelectSingleNode("options/option[@name='sendErrors']").Attributes["value"].Value);
            GlobalVariables.blnSendFTPReport = Convert.ToBoolean(doc.DocumentElement.SelectSingleNode("options/option[@name='sendFTPReport']").Attributes["value"].Value);
            GlobalVariables.blnAuthentication = Convert.ToBoolean(doc.DocumentElement.SelectSingleNode("options/option[@name='authentication']").Attributes["value"].Value);
            GlobalVariables.strFromEmail = doc.DocumentElement.SelectSingleNode("options/option[@name='fromEmail']").Attributes["value"].Value;
            GlobalVariables.strToEmail = doc.DocumentElement.SelectSingleNode("options/option[@name='toEmail']").Attributes["value"].Value;
            GlobalVariables.strSMTPServer = doc.DocumentElement.SelectSingleNode("options/option[@name='smtpServer']").Attributes["value"].Value;
            GlobalVariables.strSMTPPort = doc.DocumentElement.SelectSingleNode("options/option[@name='smtpPort']").Attributes["value"].Value;
            // An empty smtpPass is stored as it is; only a non-empty value is passed through
            // Crypto.Decrypt.
            if (doc.DocumentElement.SelectSingleNode("options/option[@name='smtpPass']").Attributes["value"].Value != "")
            {
                GlobalVariables.strSMTPPassword = Crypto.Decrypt(doc.DocumentElement.SelectSingleNode("options/option[@name='smtpPass']").Attributes["value"].Value, "ftpClient");
            }
            else
            {
                GlobalVariables.strSMTPPassword = doc.DocumentElement.SelectSingleNode("options/option[@name='smtpPass']").Attributes["value"].Value;
            }
        }

        private void btnCancel_Click(object sender, System.EventArgs e)
        {
            // CancelAsync throws InvalidOperationException unless WorkerSupportsCancellation is
            // true, so it is set first. The cancel is marked before the transfer is aborted, so
            // the worker sees it once the aborted transfer returns and deletes no source file.
            bgFTPClient.WorkerSupportsCancellation = true;
            bgFTPClient.CancelAsync();
            // With a data connection open, the running transfer is aborted before the session is
            // closed. With only the control connection open, the session is quit, and a failure is
            // shown in a message box.
            if (oFTP.dataConnection_IsConnected)
            {
                oFTP.AbortTransfer();
                oFTP.Quit();
            }
            else if (oFTP.IsConnected)
            {
                try
                {
                    oFTP.Quit();
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.ToString());
                }
            }
            // The worker's status lines go through Invoke, which waits for this thread to run
            // them. Pumping messages here lets those calls finish while the worker winds down; a
            // plain blocking wait on IsBusy would leave both threads waiting on each other.
            do
            {
                Application.DoEvents();
            } while (bgFTPClient.IsBusy);
            // Runs once the worker is idle, so the window is not closed while the worker still
            // invokes onto it.
            staticVar.Close();
        }

        /// <summary>
        /// Reads the configuration element's connection attributes, sets up oFTP, connects, then
        /// handles each files/file entry in document order. Errors in a single entry are caught per
        /// entry so the loop goes on; any other error reaches the outer catch, which closes the
        /// session, logs and emails.
        /// </summary>
        private void bgFTPClient_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(GlobalVariables.strCurrentConfigPath);
                XmlNode nodeConfig = doc.DocumentElement.SelectSingleNode("configuration");
                logPath = nodeConfig.Attributes["logPath"].Value;
                string strIPAddress = nodeConfig.Attributes["ftpIP"].Value;
                // The port is parsed twice; at the ushort.Parse below, a value outside 0 to 65535
                // throws OverflowException, which the outer catch handles.
                int port = Convert.ToInt32(nodeConfig.Attributes["port"].Value);
                // Lowercased so "Passive" or "ACTIVE" also match; any other value leaves
                // ConnectionMode as it was and logs no mode line.
                string strConnectMode = nodeConfig.Attributes["connectMode"].Value.ToLower();
                string strSecureMode = nodeConfig.Attributes["secureMode"].Value;
                string strUserName = nodeConfig.Attributes["username"].Value;
                string strPassword = nodeConfig.Attributes["password"].Value;
                string strDecryptedPassword = Crypto.Decrypt(strPassword, "ftpClient");

                // Passing true writes a blank line and a dashed timestamp header in the log before
                // this line, marking the start of a run.
                WriteToLog(log, "FTP Client Connecting to " + strIPAddress + "....", true);


                oFTP.Host = strIPAddress;
                oFTP.Port = ushort.Parse(port.ToString());
                oFTP.User = strUserName;
                oFTP.Pass = strDecryptedPassword;

                if (strConnectMode == "passive")
                {
                    oFTP.ConnectionMode = TorvoTia.FtpConnectionMode.Passive;
                    WriteToLog(log, "Connection Mode: PASSIVE", false);
                }
                else if (strConnectMode == "active")
                {
                    oFTP.ConnectionMode = TorvoTia.FtpConnectionMode.Active;
                    WriteToLog(log, "Connection Mode: ACTIVE", false);
                }


                // Compared in lower case; an unmatched value leaves SslType as it was and logs no
                // secure-mode line.
                if (strSecureMode.ToLower() == "explicit ssl")
                {
                    oFTP.SslType = TorvoTia.SslType.AuthSsl;
                    WriteToLog(log, "Secure Mode: Explicit SSL", false);
                }
                else if (strSecureMode.ToLower() == "explicit tls")
                {
                    oFTP.SslType = TorvoTia.SslType.AuthTls;
                    WriteToLog(log, "Secure Mode: Explicit TLS", false);
                }
                else if (strSecureMode.ToLower() == "implicit ssl")
                {
                    oFTP.SslType = TorvoTia.SslType.ImplicitSsl;
                    WriteToLog(log, "Secure Mode: Implicit SSL", false);
                }
                else if (strSecureMode.ToLower() == "none")
                {
                    oFTP.SslType = TorvoTia.SslType.None;
                    WriteToLog(log, "Secure Mode: None", false);
                }


                oFTP.Connect();
                WriteToLog(log, "Logged Into FTP Server (" + strIPAddress + ")", false);
                // A config with no files element makes SelectSingleNode return null and throws
                // here, before any transfer; an empty files element runs no entries and still
                // sends the report.
                XmlNodeList nodeList = doc.DocumentElement.SelectSingleNode("files").SelectNodes("file");
                foreach (XmlNode node in nodeList)
                {
                    // Checked before each entry, so Cancel All skips the remaining entries; the
                    // report below is still built and sent.
                    if (bgFTPClient.CancellationPending)
                    {
                        if (oFTP.IsConnected)
                        {
                            oFTP.Quit();
                        }
                        break;
                    }

                    string strFileName = node.Attributes["fileName"].Value;
                    // Each entry starts from the root, so its srcPath resolves the same way
                    // whichever directory the previous entry left.
                    oFTP.ChangeCurrentDirectory("/");
                    string strFileType = node.Attributes["type"].Value.ToLower();
                    string strSourcePath = node.Attributes["srcPath"].Value;
                    string strTargetPath = node.Attributes["targetPath"].Value;
                    // Must read "true" or "false"; any other value throws and skips to the outer
                    // catch, ending the whole run.
                    bool blnDeleteSource = Convert.ToBoolean(node.Attributes["deleteSource"].Value);


                    currentFile = strFileName;
                    // A blank line separates entries in the status box.
                    updateStatus("");
                    updateStatus("Searching: \"" + strSourcePath + strFileName + "\" TYPE: " + strFileType);


                    // Types other than "download" or "upload" get only the Searching line and no
                    // transfer.
                    if (strFileType == "download")
                    {
                        try
                        {
                            FileSearchThenDownload(strSourcePath, strFileName, strTargetPath, oFTP, blnDeleteSource);
                        }
                        catch (Exception ex)
                        {
                            // A failed download search is shown in the status box and emailed, and
                            // the loop moves to the next entry.
                            string strMsg = ex.ToString() + "\r\n\r\nError occurred on the following file " + currentFile;
                            updateStatus(strMsg);
                            SendEmail(GlobalVariables.strFromEmail, GlobalVariables.strToEmail, "KFTP Exception", strMsg, GlobalVariables.blnSendErrors);
                            continue;
                        }
                    }
                    else if (strFileType == "upload")
                    {
                        try
                        {
                            FileSearchThenUpload(strSourcePath, strFileName, strTargetPath, oFTP, blnDeleteSource);
                        }
                        catch (Exception ex)
                        {
                            // A failed upload search is emailed only, and the loop then moves to
                            // the next entry.
                            string strMsg = ex.ToString() + "\r\n\r\nError occurred on the following file " + currentFile;
                            SendEmail(GlobalVariables.strFromEmail, GlobalVariables.strToEmail, "KFTP Exception", strMsg, GlobalVariables.blnSendErrors);
                        }
                    }
                }
                // Closes the session after the loop, whether it ran to the end or stopped on a
                // cancel.
                if (oFTP.IsConnected)
                {
                    oFTP.Quit();
                }
                // For example, one download of a.txt adds "a.txt -- Downloaded to: " plus the
                // target path, placed between this banner and the completion time.
                string report = "--------------------" + Environment.NewLine;
                report += "     FTP REPORT     " + Environment.NewLine;
                report += "--------------------" + Environment.NewLine;
                report += strReceivedFiles + Environment.NewLine;
                report += "Job Completed:" + DateTime.Now.ToString() + Environment.NewLine;

                WriteToLog(log, report, false);

                SendEmail(GlobalVariables.strFromEmail, GlobalVariables.strToEmail, "KFTP Report", report, GlobalVariables.blnSendFTPReport);
                strReceivedFiles = "";
            }
            catch (Exception ex)
            {
                // The session is closed here too, so an error after Connect leaves no connection
                // open.
                if (oFTP.IsConnected)
                {
                    oFTP.Quit();
                }
                // getError maps known FTP reply codes to short messages and appends the current
                // file name.
                string strMsg = getError(ex.ToString());
                WriteToLog(log, strMsg, true);
                SendEmail(GlobalVariables.strFromEmail, GlobalVariables.strToEmail, "KFTP Exception", strMsg, GlobalVariables.blnSendErrors);
            }
        }

        /// <summary>
        /// Called from the worker thread, where InvokeRequired is true, so the call is re-sent to
        /// the window's thread and the worker waits until the line is added.
        /// </summary>
        public void updateStatus(string statusMsg)
        {
            if (this.InvokeRequired)
            {
                Object[] objValue = { statusMsg };
                this.Invoke(new updateStatusDelegate(this.updateStatus), objValue);
            }
            else
            {
                // The box's whole text is rebuilt on each call, with a newline after each message.
                staticVar.txtFTPStatus.Text = staticVar.txtFTPStatus.Text + statusMsg + Environment.NewLine;
            }
        }

        /// <summary>
        /// Lists the remote directory, then checks each non-directory item against strFileName. "*"
        /// matches every name; a pattern containing "*" drops all asterisks and matches by prefix,
        /// so "ABC*" matches "ABC_01.txt"; anything else must match the whole name,
        /// case-sensitively. Errors in one file are logged and emailed, and the loop goes on.
        /// </summary>
        public void FileSearchThenDownload(string strFTPDirectory, string strFileName, string targetPath, TorvoTia.FtpClient oFTP, bool deleteSource)
        {
            oFTP.ChangeWorkingDirectoryAndList(strFTPDirectory);
                foreach (TorvoTia.FTPFile item in oFTP.listItems)
                {
                    // If connected, the session is closed and the method returns; if not, the loop
                    // just stops; either way no further files are read.
                    if (bgFTPClient.CancellationPending)
                    {
                        if (oFTP.IsConnected)
                        {
                            oFTP.Quit();
                            return;
                        }
                        break;
                    }
                    if (!item.IsDirectory)
                    {
                        string fileName = item.Name;
                        currentFile = fileName;

                        // The listed name is appended to targetPath to build the local path, so a
                        // name holding a path separator or other invalid character, or "." or
                        // "..", is logged and skipped instead.
                        if (!IsPlainFileName(fileName))
                        {
                            WriteToLog(log, System.DateTime.Now.ToString() + " -> Skipped invalid file name: " + fileName, false);
                            continue;
                        }

                        try
                        {
                            if (strFileName.Equals("*"))
                            {
                                WriteToLog(log, System.DateTime.Now.ToString() + " -> Downloading:" + fileName + " to " + targetPath, false);
                                // The local path is a plain concatenation, so targetPath must end
                                // with a separator, for example "C:\in\" plus "a.txt".
                                GrabFromFTP(fileName, targetPath + fileName, oFTP, deleteSource);
                            }
                            else if (strFileName.Contains("*"))
                            {
                                if (fileName.StartsWith(strFileName.Replace("*", "")))
                                {
                                    WriteToLog(log, System.DateTime.Now.ToString() + " -> Downloading:" + fileName + " to " + targetPath, false);
                                    GrabFromFTP(fileName, targetPath + fileName, oFTP, deleteSource);
                                }
                            }
                            else
                            {
                                if (fileName.Equals(strFileName))
                                {
                                    WriteToLog(log, System.DateTime.Now.ToString() + " -> Downloading:" + fileName + " to " + targetPath, false);
                                    GrabFromFTP(fileName, targetPath + fileName, oFTP, deleteSource);
                                }
                            }

                            // A download stopped by Cancel All leaves a partial file, which is
                            // not reported as downloaded.
                            if (System.IO.File.Exists(targetPath + item) && !bgFTPClient.CancellationPending)
                            {
                                strReceivedFiles += item + " -- Downloaded to: " + targetPath + Environment.NewLine;
                            }
                        }
                        catch (Exception ex)
                        {
                            // Logs and emails a failure on this file only; the loop goes on with
                            // the next listed item.
                            string strMsg = getError(ex.ToString());
                            WriteToLog(log, strMsg, true);
                            SendEmail(GlobalVariables.strFromEmail, GlobalVariables.strToEmail, "KFTP Exception", strMsg, GlobalVariables.blnSendErrors);
                        }
                    }
                }
        }

        /// <summary>
        /// Returns false for null or empty, for "." and "..", and for any name containing a
        /// character from Path.GetInvalidFileNameChars.
        /// </summary>
        private static bool IsPlainFileName(string name)
        {
            return !string.IsNullOrEmpty(name)
                && name != "." && name != ".."
                && name.IndexOfAny(Path.GetInvalidFileNameChars()) < 0;
        }

        /// <summary>
        /// Raises the transferring flag and starts the poller before the download, then clears the
        /// flag in finally, so the poller stops even when the download throws. Errors are logged
        /// and emailed here and not rethrown, so the caller's catch does not see them.
        /// </summary>
        public void GrabFromFTP(string SourcePath, string TargetPath, TorvoTia.FtpClient oFTP, bool delete)
        {

            try
            {

                 transferring = true;
                 // Queued after the flag is set, so the poller's first check sees the transfer as
                 // running.
                 ThreadPool.QueueUserWorkItem(new WaitCallback(bgProgress_DoWork));

                 oFTP.Download(SourcePath, TargetPath, true);


                // The server copy is deleted only after the local file exists, and not after a
                // cancel, which leaves the local file partly downloaded.
                if (File.Exists(TargetPath))
                    {
                        if (delete && !bgFTPClient.CancellationPending)
                        {
                            oFTP.DeleteFile(SourcePath);
                            WriteToLog(log, SourcePath + " has been deleted from the FTP Server!", false);
                        }
                    }
            }
            catch (Exception ex)
            {
                string strMsg = getError(ex.ToString());
                WriteToLog(log, strMsg, true);
                SendEmail(GlobalVariables.strFromEmail, GlobalVariables.strToEmail, "KFTP Exception", strMsg, GlobalVariables.blnSendErrors);
            }
            finally
            {
                transferring = false;
            }
          
        }

        /// <summary>
        /// Uses fileName as a DirectoryInfo.GetFiles search pattern, so wildcards such as "*.csv"
        /// are expanded locally. A missing SourcePath throws here, and the per-entry catch in
        /// DoWork handles it. Each match is uploaded in turn, and a failure on one file is logged
        /// and emailed without stopping the rest.
        /// </summary>
        public void FileSearchThenUpload(string SourcePath, string fileName, string TargetPath, TorvoTia.FtpClient oFTP, bool delete)
        {
                DirectoryInfo directory = new DirectoryInfo(SourcePath);
                FileInfo[] files = directory.GetFiles(fileName);
                foreach (FileInfo file in files)
                {
                    // Same cancel handling as the download search: the session is closed if
                    // connected, and no more files are uploaded.
                    if (bgFTPClient.CancellationPending)
                    {
                        if (oFTP.IsConnected)
                        {
                            oFTP.Quit();
                            return;
                        }
                        break;
                    }
                    try
                    {
                        // Only the bare name is passed, so SourcePath must end with a separator
                        // for SourcePath plus the name to form the local path.
                        UploadToFTP(SourcePath, file.Name, TargetPath, oFTP, delete);
                    }
                    catch (Exception ex)
                    {
                        string strMsg = getError(ex.ToString());
                        WriteToLog(log, strMsg, true);
                        SendEmail(GlobalVariables.strFromEmail, GlobalVariables.strToEmail, "KFTP Exception", strMsg, GlobalVariables.blnSendErrors);
                    }
                }


        }

        /// <summary>
        /// Uploads SourcePath plus fileName to TargetPath plus fileName, with the remote path first
        /// in the Upload call. It runs the progress poller the same way GrabFromFTP does and clears
        /// the flag in finally. Errors are logged and emailed here rather than rethrown.
        /// </summary>
        public void UploadToFTP(string SourcePath, string fileName, string TargetPath, TorvoTia.FtpClient oFTP, bool delete)
        {
            try
            {  
                WriteToLog(log, System.DateTime.Now.ToString() + " -> Uploading:" + SourcePath + fileName + " to " + TargetPath, false);
                transferring = true;
                ThreadPool.QueueUserWorkItem(new WaitCallback(bgProgress_DoWork));
                oFTP.Upload(TargetPath + fileName, SourcePath + fileName);

                if (oFTP.IsConnected && !bgFTPClient.CancellationPending)
                {
                    // The target directory is listed again so the local file is deleted, and the
                    // report line added, only when the server shows the uploaded name and the
                    // upload was not stopped by Cancel All.
                    oFTP.ChangeWorkingDirectoryAndList(TargetPath);

                    // The local copy is deleted, when asked, only after this check finds the name
                    // on the server.
                    if (oFTP.FileExists(fileName))
                    {
                        if (delete)
                        {
                            File.Delete(SourcePath + fileName);
                            WriteToLog(log, SourcePath + fileName + " has been deleted!", false);
                        }
                        strReceivedFiles += fileName + " -- Uploaded to: " + TargetPath + Environment.NewLine;
                    }
                }
            }
            catch (Exception ex)
            {
                string strMsg = getError(ex.ToString());
                WriteToLog(log, strMsg, true);
                SendEmail(GlobalVariables.strFromEmail, GlobalVariables.strToEmail, "KFTP Exception", strMsg, GlobalVariables.blnSendErrors);
            }
            finally
            {
                transferring = false;
            }

        }

        public void WriteToLog(StreamWriter log, string text, Boolean writeDate)
        {
            // The file is reopened in append mode on every call and closed before the status box
            // is updated, so each entry is flushed and the file is not held open between calls.
            log = new StreamWriter(logPath, true);
            // Passing true adds a blank line and a dashed timestamp header before the text in the
            // log; the status box gets only the text.
            if (writeDate == true)
            {
                log.WriteLine(); //Used for ending line to look better
                log.WriteLine("--------------------------------" + DateTime.Now.ToString() + "----------------------------------");
            }
            log.WriteLine(text);
            log.Close();
            updateStatus(text);
        }

        /// <summary>
        /// Checks the lowercased exception text for "code=" plus a reply number, in the order
        /// below, and the first match picks the message; with no match, the full exception text is
        /// kept. For example, text holding "Code=550" becomes the Access Denied message.
        /// </summary>
        public string getError(string errorMsg)
        {
            string strMsg = null;

            if (errorMsg.ToLower().Contains("code=530"))
            {
                strMsg = "Incorrect Username or Password!" + Environment.NewLine;
            }
            else if (errorMsg.ToLower().Contains("code=550"))
            {
                strMsg = "Access Denied: Either the file/directory does not exist or you do not have the appropriate permissions." + Environment.NewLine;
            }
            else if (errorMsg.ToLower().Contains("code=452"))
            {
                strMsg = "Requested action not taken. Insufficient storage space in system." + Environment.NewLine;
            }
            else if (errorMsg.ToLower().Contains("code=503"))
            {
                strMsg = "Bad sequence of commands.";
            }
            else if (errorMsg.ToLower().Contains("code=532"))
            {
                strMsg = "Need account for storing files.";
            }
            else if (errorMsg.ToLower().Contains("code=552"))
            {
                strMsg = "Requested file action aborted, storage allocation exceeded.";
            }
            else if (errorMsg.ToLower().Contains("code=553"))
            {
                strMsg = "Requested action not taken. Illegal file name.";
            }
            else if (errorMsg.ToLower().Contains("code=451"))
            {
                strMsg = "Requested action aborted, local error in processing.";
            }
            else if (errorMsg.ToLower().Contains("code=450"))
            {
                strMsg = "Requested file action not taken. File unavailable (e.g., file busy).";
            }
            else if (errorMsg.ToLower().Contains("code=426"))
            {
                strMsg = "Connection closed, transfer aborted.";
            }
            else if (errorMsg.ToLower().Contains("code=425"))
            {
                strMsg = "Can't open data connection.";
            }
            if (strMsg == null)
            {
                strMsg = errorMsg;
            }

            // currentFile is still null only before the first entry starts, so a failed login at
            // Connect yields just "Incorrect Username or Password!" with no file line.
            if (currentFile != null)
            {
                strMsg = strMsg + Environment.NewLine + "Error occurred on the following file " + currentFile;
            }

            return strMsg;
        }

        /// <summary>
        /// Returns "No email sent" without building a message when Send is false. Otherwise it
        /// builds a plain-text mail in which the from address also serves as display name and, with
        /// authentication on, as the SMTP user name. Every step sits inside the try, so failures
        /// come back as a hint string and are not thrown. Callers in this class ignore the returned
        /// string.
        /// </summary>
        public static string SendEmail(string from, string to, string subject, string text, bool Send)
        {
            if (Send == true)
            {
                try
                {
                    System.Net.Mail.MailMessage objEmail = new System.Net.Mail.MailMessage();
                    objEmail.To.Add(to);
                    objEmail.From = new System.Net.Mail.MailAddress(from, from);
                    objEmail.Subject = subject;
                    objEmail.Body = text;
                    objEmail.IsBodyHtml = false; //Otherwise it will be an HTML email
                    System.Net.Mail.SmtpClient smtp = new System.Net.Mail.SmtpClient();
                    if (GlobalVariables.blnAuthentication == true)
                    {
                        smtp.Credentials = new System.Net.NetworkCredential(from, GlobalVariables.strSMTPPassword);
                    }
                    // The port is stored as text and converted on each send; a non-numeric value
                    // throws FormatException, which the catch below turns into the returned text.
                    smtp.Port = Convert.ToInt32(GlobalVariables.strSMTPPort); //Port to send to
                    smtp.Host = GlobalVariables.strSMTPServer; //SMTP Server address or ipaddress
                    smtp.Send(objEmail); //Send the message
                    return "Sent Successfully!";
                }
                catch (Exception ex)
                {
                    // The lowercased exception text is matched in this order, and the first match
                    // picks the hint; any other failure returns the full exception text.
                    if (ex.ToString().ToLower().Contains("remote name could not be resolved"))
                    {
                        return "Please check your SMTP server settings" + Environment.NewLine;
                    }
                    else if (ex.ToString().ToLower().Contains("mailbox unavailable"))
                    {
                        return "Please check your From email address" + Environment.NewLine;
                    }
                    else if (ex.ToString().ToLower().Contains("server requires a secure connection"))
                    {
                        return "SMTP credentials are incorrect!(From email address or SMTP password)" + Environment.NewLine;
                    }
                    else if (ex.ToString().ToLower().Contains("unable to connect"))
                    {
                        return "Please check your SMTP server settings." + Environment.NewLine;
                    }
                    else
                    {
                        return ex.ToString();
                    }
                }
            }
            else
            {
                return "No email sent";
            }
        }

        #endregion

        /// <summary>
        /// Runs on the window's thread once DoWork returns. Clicking the relabelled button runs the
        /// same cancel handler, which with the worker idle quits any open session and closes the
        /// window.
        /// </summary>
        private void bgFTPClient_Completed(object sender, RunWorkerCompletedEventArgs e)
        {
            btnCancel.Text = "OK";
        }

        private void btnPercentDone_Click(object sender, EventArgs e)
        {
            MessageBox.Show(oFTP.TransferPercentComplete);
        }

        /// <summary>
        /// Runs on a thread-pool thread and polls until the library reports exactly "100" or the
        /// transfer has ended, whichever comes first. A non-numeric value makes int.Parse throw.
        /// </summary>
        private void bgProgress_DoWork(object parameter)
        {
            // Each pass calls updateProgressBar, which waits until the window's thread applies the
            // value. If the flag has already been cleared, the loop runs no passes.
            while (oFTP.TransferPercentComplete != "100" && transferring)
            {
                updateProgressBar(int.Parse(oFTP.TransferPercentComplete));
            }
        }

        /// <summary>
        /// The poller calls this from a pool thread, so the value is marshalled with Invoke.
        /// Exceptions from Invoke, such as after the window has closed, are swallowed; an unhandled
        /// exception on a pool thread would otherwise end the process.
        /// </summary>
        private void updateProgressBar(int intValue)
        {
            if (this.InvokeRequired)
            {
                try
                {
                    Object[] objValue = { intValue };
                    this.Invoke(new updateProgressBarDelegate(this.updateProgressBar), objValue);
                }
                catch
                {
                }
            }
            else
            {
                // The percent is read again on the window's thread; a value outside the 0 to 100
                // range set in the constructor makes ProgressBar.Value throw
                // ArgumentOutOfRangeException.
                progressBar1.Value = int.Parse(oFTP.TransferPercentComplete);
                lblProgress.Text = oFTP.TransferPercentComplete + "%";
            }
        }
    }
}
