using System;
using System.Collections.Generic;
using System.Text;
using System.Net;
using System.Text.RegularExpressions;
using System.Net.Sockets;
using System.Net.Security;
using System.IO;
using System.Security.Cryptography.X509Certificates;

namespace TorvoTia
{
    /// <summary>
    /// A class to encapsulate TCP/SSLStream connection and ability to do FTP.
    /// </summary>
    public class FtpClient
    {
        // used to keep the process running while
        // connection is still valid
        private bool retryConnect = true;

        // the main connection class that handles all the ssl/tcp streams
        private SslStreamConnection connection;
        private SslStreamConnection dataConnection;

        // a temp variable to hold the multi-part response from the remote server
        private string message = "";

        // this stores the last response from the remote FTP server
        public FtpResponse currentResponse = null;

        // the internal IPEndPoint used for passive data connections.
        private IPEndPoint currentIPEndPoint;

        public FTPFile[] listItems = null;

        private long transferringFileSize = 0;
        private long receivingFileSize = 0;
        // A double, not a decimal: the transfer writes it while another thread reads it, and a
        // 64-bit write is not torn the way a 128-bit decimal is.
        private double percentComplete = 0;

        private FtpState state = FtpState.Ready;

        // all the properties below are used to connect to the client

        /// <summary>
        /// Should we use SSL to connect to the remote location.
        /// There are three modes that console.net supports.  
        /// Disabled = no security protocol used, 
        /// Implicit = the client begins SSL, 
        /// Explicit = authorize authentication.
        /// </summary>
        private SslType sslType = SslType.Disabled;

        /// <summary>
        /// When using Active FTP connections, specify the minimum
        /// local port to attempt to open for listening.  Default: 4096
        /// </summary>
        private ushort minActivePort = 4096;

        /// <summary>
        /// When using Active FTP connections, specify the maximum
        /// local port to attempt to open for listening.  Default: 8192
        /// </summary>
        private ushort maxActivePort = 8192;

        /// <summary>
        /// String value of the optional forced active IP address.  
        /// This was neccessary due to FTP clients behind 
        /// a NAT/Firewall not sending the correct IPEndPoint.
        /// </summary>
        private string forcedActiveIP = null;

        // whether the client is connected or not
        private bool isConnected = false;

        /// <summary>
        /// The name of the client.
        /// </summary>
        private string name = "";
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public string TransferPercentComplete
        {
            // Rounded to a whole number with group separators for display, for example 37.6
            // becomes "38".
            get { return (percentComplete).ToString("N0"); }
        }

        /// <summary>
        /// Username to login with on the FTP server.
        /// </summary>
        private string user = "anonymous";
        public string User
        {
            get { return user; }
            set { user = value; }
        }

        public bool dataConnection_IsConnected
        {
            // Returns false instead of throwing when no data connection has been created yet.
            get
            {
                try
                {
                    return dataConnection.IsConnected;
                }
                catch
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Password to login with on the FTP server.
        /// </summary>
        private string pass = "guest";
        public string Pass
        {
            get { return pass; }
            set { pass = value; }
        }

        public FtpState State
        {
            get { return state; }
            set { state = value; }
        }

        /// <summary>
        /// IP or Hostname to connect to.
        /// </summary>
        private string host = "127.0.0.1";
        public string Host
        {
            get { return host; }
            set { host = value; }
        }

        /// <summary>
        /// Port to connect to on the remote FTP server.
        /// Ports over 20,000 are not recommended for security reasons.
        /// </summary>
        private ushort port = 21;
        public ushort Port
        {
            get { return port; }
            set { port = value; }
        }

        public SslType SslType
        {
            get { return sslType; }
            set { sslType = value; }
        }

        public ushort MinActivePort
        {
            get { return minActivePort; }
            set { minActivePort = value; }
        }

        public ushort MaxActivePort
        {
            get { return maxActivePort; }
            set { maxActivePort = value; }
        }

        public string ForcedActiveIP
        {
            get { return forcedActiveIP; }
            set { forcedActiveIP = value; }
        }

        private FtpConnectionMode connectionMode = FtpConnectionMode.Passive;
        public FtpConnectionMode ConnectionMode
        {
            get { return connectionMode; }
            set { connectionMode = value; }
        }

        private String currentDirectory = "/";
        public String CurrentDirectory
        {
            get { return currentDirectory; }
            set { currentDirectory = value; }
        }

        public bool IsConnected
        {
            get { return isConnected; }
        }

        private String lastSentCommand = "";
        public String LastSentCommand
        {
            get { return lastSentCommand; }
            set { lastSentCommand = value; }
        }


        /// <summary>
        /// Creates a default FTP client.
        /// Port=21
        /// </summary>
        public FtpClient()
        {

        }

        /// <summary>
        /// Creates an FTP client that connects to the specified FTP server.
        /// </summary>
        /// <param name="host">remote FTP host to connect to</param>
        /// <param name="port">port to connect on.  Should not be above 20000 for security reasons.</param>
        /// <param name="isSSL">whether to use ssl or not</param>
        public FtpClient(string host, UInt16 port, bool isSSL)
        {
            // SSL here means implicit SSL, where the connection starts encrypted; SslType can
            // still be set to another mode afterwards.
            this.host = host;
            this.port = port;
            if (isSSL)
            {
                this.sslType = SslType.ImplicitSsl;
            }
        }

        /// <summary>
        /// Connects to the remote FTP Server.
        /// </summary>
        /// <exception cref="System.Exception">Thrown when the connection to the remote FTP server goes bad.</exception>
        public void Connect()
        {
            // An already connected client returns early and keeps its state.
            if (isConnected)
            {
                return;
            }

            this.state = FtpState.Connecting;
            retryConnect = true;

            // loops until the connection has been made
            while (retryConnect == true)
            {
                bool isSsl = false;
                // Only implicit SSL starts encrypted; the AUTH modes connect in plain text and
                // upgrade later in Login.
                if (sslType == SslType.ImplicitSsl)
                {
                    isSsl = true;
                }

                this.connection = new SslStreamConnection(this.host, this.port, isSsl);
                this.connection.ManualReading = true;
                this.connection.Connected += new SslStreamConnection.ConnectedEvent(connection_Connected);
                this.connection.Disconnected += new SslStreamConnection.DisconnectedEvent(connection_Disconnected);

                this.OnOutput("Connecting to " + this.name + " --> " + this.connection.Host + ":" + this.connection.Port + " ...\r\n", System.Drawing.Color.Maroon);

                if (!connection.Connect())
                {
                    this.OnOutput("Connect to " + this.name + " failed (" + this.connection.LastException.Message + ")\r\n", System.Drawing.Color.Red);
                    // The failed connection is dropped, so later calls that use connection will
                    // throw until Connect succeeds.
                    this.connection = null;
                    throw new Exception("Could not find FTP Server!");
                }
                else
                {
                    this.OnOutput("Connected to " + this.name + "\r\n", System.Drawing.Color.Maroon);
                    retryConnect = false;
                    this.isConnected = true;
                }
            }

            state = FtpState.Connected;

            Login();
        }

        /// <summary>
        /// Logs into the remote FTP Server
        /// </summary>
        private void Login()
        {
            // The server greeting is read before any command is sent; a greeting other than 220 or
            // 550 leaves the state at Connected without logging in and without an exception.
            currentResponse = ReadResponse();

            // Login first sets up auth.
            if (currentResponse != null)
            {
                if (currentResponse.Code == FTPCode.SendUserCommand_220)
                {
                    // With encryption the order must be AUTH, then PBSZ, then USER and PASS, so
                    // the credentials travel over the secured control channel.
                    if (sslType != SslType.Disabled)
                    {
                        EnableSecureLayer();
                        SetPBSZ();
                    }

                    AuthUser();
                    AuthPass();
                    state = FtpState.LoggedIn;
                    return;
                }
                else if (currentResponse.Code == FTPCode.ActionNotTakenFileUnavailable_550)
                {
                    this.QuitKeepingRefusal();
                    // The last three characters of the FTPCode name are the numeric code, for
                    // example FileActionOK_250 becomes "250".
                    throw new Exception(currentResponse.Message + "(code=" + currentResponse.Code.ToString().Substring(currentResponse.Code.ToString().Length - 3) + ")");
                }
            }
        }

        private void connection_Disconnected(object sender, SslStreamConnection.DisconnectedEventArgs e)
        {
            this.isConnected = false;
        }

        private void connection_Connected(object sender, SslStreamConnection.ConnectedEventArgs e)
        {
            this.isConnected = true;
        }

        private IPEndPoint ParseIPEndPoint(string text)
        {

            // Matches the six comma-separated numbers inside parentheses in a 227 reply; returns
            // null when no parenthesised group of six is present, which makes the passive setup
            // return false.
            Regex rIpAddress = new Regex(@"\((?<h1>[\S]*),(?<h2>[\S]*),(?<h3>[\S]*),(?<h4>[\S]*),(?<p1>[\S]*),(?<p2>[\S]*)\)", RegexOptions.Compiled);
            if (rIpAddress.IsMatch(text))
            {
                //out should be: (131,107,2,100,195,149)

                long address = 0;
                //(
                address += System.Convert.ToInt32(rIpAddress.Match(text).Result("${h1}"));//131
                // ,
                address += (System.Convert.ToInt32(rIpAddress.Match(text).Result("${h2}")) << 8);//107
                //,
                address += (System.Convert.ToInt32(rIpAddress.Match(text).Result("${h3}")) << 16);//2
                //,
                // As a long, so a fourth number of 128 or more does not overflow into the sign bit.
                address += (System.Convert.ToInt64(rIpAddress.Match(text).Result("${h4}")) << 24);//100
                //,
                int port = 0;
                // The port is the fifth number times 256 plus the sixth. Example: 195,149 gives
                // 195*256 + 149 = 50069.
                port += (System.Convert.ToInt32(rIpAddress.Match(text).Result("${p1}")) << 8);//195
                //,
                port += (System.Convert.ToInt32(rIpAddress.Match(text).Result("${p2}")) << 0);//149
                //)

                IPEndPoint remote = new IPEndPoint(address, port);
                return remote;
            }
            return null;
        }

        private String ParseCurrentDirectory(String text)
        {

            // Takes the text between the first and last double quote of the PWD reply, allowing
            // spaces in the path; returns null when the reply has no quoted path, and that null
            // becomes CurrentDirectory.
            Regex rDirectory = new Regex("\"(?<h1>[\\S ]*)\"", RegexOptions.Compiled);
            if (rDirectory.IsMatch(text))
            {
                return rDirectory.Match(text).Result("${h1}");
            }
            return null;
        }

        public void AbortTransfer()
        {
            // The state is set before disconnecting so the transfer loop on another thread sees
            // the abort and swallows the read or write error that follows.
            state = FtpState.TransferAborted;
            this.dataConnection.Disconnect();
        }

        public bool UpOneDirectory()
        {
            this.ExecuteCommand("CDUP");

            if (currentResponse.Code == FTPCode.FileActionOK_250)
            {
                this.GetCurrentDirectory();
                return true;
            }

            return false;
        }

        private void AuthUser()
        {
            state = FtpState.USER;
            this.ExecuteCommand("USER " + user);

            if (currentResponse.Code != FTPCode.SendPasswordCommand_331)
            {
                this.QuitKeepingRefusal();
                throw new Exception(currentResponse.Message + "(code=" + currentResponse.Code.ToString().Substring(currentResponse.Code.ToString().Length - 3) + ")");
            }
        }

        private void AuthPass()
        {
            state = FtpState.PASS;
            this.ExecuteCommand("PASS " + pass);

            if (currentResponse.Code != FTPCode.LoggedInProceed_230)
            {
                this.QuitKeepingRefusal();
                throw new Exception(currentResponse.Message + "(code=" + currentResponse.Code.ToString().Substring(currentResponse.Code.ToString().Length - 3) + ")");
            }
        }

        private long GetSize(string filename)
        {
            this.ExecuteCommand("SIZE " + filename);

            if (currentResponse.Code == FTPCode.FileStatus_213)
            {
                // The reply text has its leading "213" code cut off and what remains is parsed as
                // the size; a non-numeric remainder makes Int64.Parse throw. A reply other than 213
                // gives size 0, which turns off percentage updates in Download.
                string size = currentResponse.Message.Substring(3);
                return Int64.Parse(size);
            }
            return 0;
        }

        private bool SetPBSZ()
        {
            state = FtpState.PBSZ;
            // PBSZ 0 is sent because the data stream is TLS-protected without a separate buffer
            // size; the result is not checked by Login.
            this.ExecuteCommand("PBSZ 0");

            if (currentResponse.Code == FTPCode.CommandOK_200)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Downloads a file from the remote FTP server
        /// </summary>
        /// <param name="sRemoteFilename">remote filename to download</param>
        public void Download(string sRemoteFilename)
        {
            Download(sRemoteFilename, sRemoteFilename, false, false);
        }


        /// <summary>
        /// Downloads a file from the remote FTP Server.  
        /// If the file already exists we can resume
        /// </summary>
        /// <param name="sRemoteFilename">remote filename to download</param>
        /// <param name="bResume">whether to use resume or not</param>
        public void Download(string sRemoteFilename, bool bResume)
        {
            Download(sRemoteFilename, sRemoteFilename, bResume, false);
        }

        /// <summary>
        /// Downloads a file from the remote FTP Server and saves it as a different filename.
        /// </summary>
        /// <param name="sRemoteFilename">remote filename to download</param>
        /// <param name="sLocalFilename">local filename to save to</param>
        public void Download(string sRemoteFilename, string sLocalFilename)
        {

            Download(sRemoteFilename, sLocalFilename, false, false);

        }

        /// <summary>
        /// Downloads a file from the remote FTP Server and saves it as a different filename.
        /// </summary>
        /// <param name="sRemoteFilename">remote filename to download</param>
        /// <param name="sLocalFilename">local filename to save to</param>
        /// <param name="bOverWrite">whether to overwrite the local file or not.</param>
        public void Download(string sRemoteFilename, string sLocalFilename, bool bOverWrite)
        {
            Download(sRemoteFilename, sLocalFilename, false, bOverWrite);
        }

        /// <summary>
        /// Downloads a file from the remote FTP Server and saves it as a different filename.
        /// </summary>
        /// <param name="sRemoteFilename">remote filename to download</param>
        /// <param name="sLocalFilename">local filename to save to</param>
        /// <param name="bResume">whether to use resume or not</param>
        /// <param name="bOverWrite">whether to overwrite the local file or not.</param>
        public void Download(string sRemoteFilename, string sLocalFilename, bool bResume, bool bOverWrite)
        {
            if (this.connection.IsConnected)
            {
                state = FtpState.Transferring;
                ChangeTransferType(FtpTransferType.Binary);

                // PROT must be set before PASV if an AUTH was done:
                if (sslType != SslType.Disabled)
                    ChangeProtectionType(FtpProtectionType.P);

                // The data connection is opened before SIZE and RETR; its result is not checked,
                // so a failed connection shows up only at the first read.
                CreateDataConnection();
                receivingFileSize = 0;
                transferringFileSize = 0;
                percentComplete = 0;
                transferringFileSize = this.GetSize(sRemoteFilename);

                FileStream file = null;

                // Unless resuming, an existing file is deleted with overwrite and throws without it.
                if (File.Exists(sLocalFilename) && !bResume)
                {
                    if (bOverWrite == true)
                    {
                        File.Delete(sLocalFilename);
                    }
                    else
                    {
                        this.dataConnection.Disconnect();
                        state = FtpState.Ready;
                        throw (new Exception("File already Exists on local Drive: " + sLocalFilename));
                    }
                }

                if (bResume && File.Exists(sLocalFilename))
                {
                    try
                    {
                        file = new FileStream(sLocalFilename, FileMode.Open);
                    }
                    catch (Exception ex)
                    {
                        throw(ex);
                    }

                    // REST gives the byte offset already held locally; the server must answer 350
                    // before RETR, otherwise the download stops here and the file is closed.
                    this.ExecuteCommand("REST " + file.Length);
                    if (currentResponse.Code != FTPCode.FileCommandPending_350)
                    {
                        file.Close();
                        this.dataConnection.Disconnect();
                        state = FtpState.Ready;
                        throw new Exception(currentResponse.Message + "(code=" + currentResponse.Code.ToString().Substring(currentResponse.Code.ToString().Length - 3) + ")");
                    }
                    file.Seek(file.Length, SeekOrigin.Begin);
                }
                else
                {
                    try
                    {
                        file = new FileStream(sLocalFilename, FileMode.Create);
                    }
                    catch (Exception ex)
                    {
                        file = null;
                        throw(ex);
                    }
                }

                this.ExecuteCommand("RETR " + sRemoteFilename);

                // Any preliminary or positive reply is accepted. In Active mode the server
                // connects back only after RETR, so the accept must wait until now; TLS on the
                // data channel also starts only once the server has agreed.
                switch (currentResponse.Code)
                {
                    case FTPCode.DataAlreadyOpen_125:
                    case FTPCode.OpeningData_150:
                    case FTPCode.EnteringPassive_227:
                    case FTPCode.FileActionOK_250:
                        if (connectionMode == FtpConnectionMode.Active)
                        {
                            dataConnection.AcceptClient();
                            dataConnection.StopListening();
                        }
                        if (sslType != SslType.Disabled)
                        {
                            dataConnection.EnableSecureLayer();
                        }
                        break;
                    default:
                        file.Close();
                        file = null;
                        this.dataConnection.Disconnect();
                        throw new Exception(currentResponse.Message + "(code=" + currentResponse.Code.ToString().Substring(currentResponse.Code.ToString().Length - 3) + ")");
                }

                byte[] data = new Byte[4096];

                try
                {
                    // read and write until we don't receive any more data,
                    // meaning the transfer is completed successfully
                    while (true)
                    {
                        int bytesRead = 0;

                        // :NOTE: we had a bug where the dataConnection wasn't connecting for Passive, but
                        //        it seems like its only for 1 time thing.  The second connection works swell.
                        //        We should check a proper time to use the AcceptClient.  Maybe along with
                        //        a command buffer to make sure we're ready. Keeping in mind that Async
                        //        connections may cause some issues with being on different threads and such.
                        //        Quicker transfer time would be nice without lagging the GUI's out.
                        if (sslType != SslType.Disabled)
                        {
                            SslStream dataSslStream = this.dataConnection.sslStream;
                            bytesRead = dataSslStream.Read(data, 0, data.Length);
                        }
                        else
                        {
                            NetworkStream dataTcpStream = this.dataConnection.tcpClient.GetStream();
                            bytesRead = dataTcpStream.Read(data, 0, data.Length);
                        }

                        // A zero-byte read means the server closed the data connection, which is
                        // how the end of the file is signalled.
                        if (bytesRead == 0)
                        {
                            break;
                        }

                        file.Write(data, 0, bytesRead);

                        this.receivingFileSize += bytesRead;
                        // When SIZE did not give a size, the percentage stays 0. Example: 2048 of
                        // 8192 bytes gives 25.
                        if (this.transferringFileSize > 0)
                        {
                            this.percentComplete = (double)((decimal)this.receivingFileSize / (decimal)this.transferringFileSize) * 100; 
                        }
                    }

                    file.Close();
                    // The 226 reply arrives on the control channel only after the data connection
                    // closes, so it is read after the loop, once the client has closed its end too.
                    this.dataConnection.Disconnect();
                    this.ReadResponse();

                    if (currentResponse.Code == FTPCode.ClosingData_226)
                    {
                        OnEntityDownloaded(Path.GetFileName(sLocalFilename));
                    }
                }
                catch (Exception ex)
                {

                    // Errors caused by AbortTransfer or Quit closing the data connection are
                    // swallowed; all others are wrapped with their full text.
                    if ((state != FtpState.TransferAborted) && 
                        (state != FtpState.QUIT))
                    {
                        throw (new Exception(ex.ToString()));
                    }
                }
                finally
                {
                    // Cleanup runs on every path; the data connection is disconnected a second
                    // time even after a normal finish.
                    file.Close();
                    this.dataConnection.Disconnect();
                    state = FtpState.Ready;
                    percentComplete = 0;
                }

            }
            else
            {
                throw new Exception("FTP Not Connected - Download Cannot Begin");
            }
        }


        /// <summary>
        /// Uploads a specified filename to the remote location and saves it as the same filename.
        /// </summary>
        /// <param name="sRemoteFilename">local & remote filename</param>
        public void Upload(string sRemoteFilename)
        {
            Upload(sRemoteFilename, sRemoteFilename, false);
        }

        /// <summary>
        /// Uploads a local file to the FTP Server.
        /// </summary>
        /// <param name="sRemoteFilename">local & remote filename</param>
        /// <param name="bResume">whether to use resume or not</param>
        public void Upload(string sRemoteFilename, bool bResume)
        {
            Upload(sRemoteFilename, sRemoteFilename, bResume);
        }

        /// <summary>
        /// Uploads a specified local filename to the remote server with a different remote filename.
        /// </summary>
        /// <param name="sRemoteFilename">remote filename to save to</param>
        /// <param name="sLocalFilename">filename to open locally on the machine</param>
        public void Upload(string sRemoteFilename, string sLocalFilename)
        {
            Upload(sRemoteFilename, sLocalFilename, false);
        }

        /// <summary>
        /// Uploads a specified local file to the remote server with a different remote filename.
        /// </summary>
        /// <param name="sRemoteFilename">remote filename to save to</param>
        /// <param name="sLocalFilename">filename to open locally on the machine</param>
        /// <param name="bResume">whether to use resume or not</param>
        public void Upload(string sRemoteFilename, string sLocalFilename, bool bResume)
        {
            if (this.connection.IsConnected)
            {
                state = FtpState.Transferring;
                ChangeTransferType(FtpTransferType.Binary);

                System.IO.FileInfo fInfo = new FileInfo(sLocalFilename);
                receivingFileSize = 0;
                transferringFileSize = 0;
                // The progress denominator is the local file length; an empty file makes the
                // division in the loop throw, and that is caught below and rethrown.
                transferringFileSize = fInfo.Length;
                percentComplete = 0;

                // PROT must be set before PASV if an AUTH was done:
                if (sslType != SslType.Disabled)
                    ChangeProtectionType(FtpProtectionType.P);
                CreateDataConnection();

                FileStream file = null;

                try
                {
                    // Opened for reading only, so a read-only file or one open elsewhere uploads.
                    file = new FileStream(sLocalFilename, FileMode.Open, FileAccess.Read);
                }
                catch (Exception ex)
                {
                    file = null;
                    throw (ex);
                }

                if (bResume)
                {
                    int nSize = 0;
                    // The resume offset comes from the last List result, so List must have been
                    // called on the target directory first; with no match the offset is 0 and the
                    // whole file is sent.
                    foreach (FTPFile fItem in this.listItems)
                    {
                        if (fItem.Name == sRemoteFilename)
                        {
                            // Convert.ToInt32 limits the resume offset to files under 2 GB; larger
                            // sizes throw OverflowException.
                            nSize = Convert.ToInt32(fItem.Size);
                        }
                    }

                    this.ExecuteCommand("REST " + nSize);
                    if (currentResponse.Code != FTPCode.FileCommandPending_350)
                    {
                        file.Close();
                        this.dataConnection.Disconnect();
                        state = FtpState.Ready;
                        throw new Exception(currentResponse.Message + "(code=" + currentResponse.Code.ToString().Substring(currentResponse.Code.ToString().Length - 3) + ")");
                    }
                    file.Seek(nSize, SeekOrigin.Begin);

                }

                this.ExecuteCommand("STOR " + sRemoteFilename);

                // When using Passive FTP connections, the following response codes
                // will be replied from the server:
                // 125 - FTPCode.DataAlreadyOpen_125
                // 150 - FTPCode.OpeningData_150
                // 227 - FTPCode.EnteringPassive_227  (Includes IPEndPoint)
                // 250 - FTPCode.FileActionOK_250
                // 425 - FTPCode.CannotOpenConnection_425

                // When using Active FTP connections, the following response codes
                // will be replied from the server:
                // 125 - FTPCode.DataAlreadyOpen_125
                // 150 - FTPCode.OpeningData_150
                // 200 - FTPCode.CommandOK_200
                // 250 - FTPCode.FileActionOK_250
                // 425 - FTPCode.CannotOpenConnection_425

                switch (currentResponse.Code)
                {
                    case FTPCode.DataAlreadyOpen_125:
                    case FTPCode.OpeningData_150:
                    case FTPCode.EnteringPassive_227:
                    case FTPCode.FileActionOK_250:
                        if (connectionMode == FtpConnectionMode.Active)
                        {
                            dataConnection.AcceptClient();
                            dataConnection.StopListening();
                        }
                        if (sslType != SslType.Disabled)
                        {
                            dataConnection.EnableSecureLayer();
                        }
                        break;
                    default:
                        file.Close();
                        file = null;
                        this.dataConnection.Disconnect();
                        throw new Exception(currentResponse.Message + "(code=" + currentResponse.Code.ToString().Substring(currentResponse.Code.ToString().Length - 3) + ")");
                }

                byte[] data = new Byte[4096];

                try
                {
                    // read and write until we don't receive any more data,
                    // meaning the transfer is completed successfully
                    while (true)
                    {
                        // Sleep(0) gives up the rest of the time slice on each block so other
                        // threads, such as the UI, can run during long transfers.
                        System.Threading.Thread.Sleep(0);

                        int bytesRead = file.Read(data, 0, data.Length);

                        if (bytesRead == 0)
                        {
                            break;
                        }

                        if (sslType != SslType.Disabled)
                        {
                            SslStream dataSslStream = this.dataConnection.sslStream;
                            dataSslStream.Write(data, 0, bytesRead);
                        }
                        else
                        {
                            NetworkStream dataTcpStream = this.dataConnection.tcpClient.GetStream();
                            dataTcpStream.Write(data, 0, bytesRead);
                        }
                        this.receivingFileSize += bytesRead;
                        this.percentComplete = (double)((decimal)this.receivingFileSize / (decimal)this.transferringFileSize) * 100; 
                    }

                    // The data connection is closed before reading the reply, because the server
                    // only sends 226 after it sees the end of the stream.
                    this.dataConnection.Disconnect();
                    this.ReadResponse();

                    if (currentResponse.Code == FTPCode.ClosingData_226)
                    {
                        OnEntityUploaded(sRemoteFilename);
                    }
                }
                catch (Exception ex)
                {

                    if ((state != FtpState.TransferAborted) &&
                        (state != FtpState.QUIT))
                    {
                        throw (new Exception(ex.ToString()));
                    }
                }
                finally
                {
                    file.Close();
                    this.dataConnection.Disconnect();
                    state = FtpState.Ready;
                    percentComplete = 0;
                }

            }
            else
            {
                throw new Exception("FTP Not Connected - Download Cannot Begin");
            }
        }


        /// <summary>
        /// Uploads the contents of an open file stream to the remote server.
        /// </summary>
        /// <param name="sRemoteFilename">remote filename to save to</param>
        /// <param name="file">stream to read the data from</param>
        public void UploadStream(string sRemoteFilename, FileStream file)
        {
            UploadStream(sRemoteFilename, file, false);
        }


        /// <summary>
        /// Uploads the contents of an open file stream to the remote server.
        /// </summary>
        /// <param name="sRemoteFilename">remote filename to save to</param>
        /// <param name="file">stream to read the data from</param>
        /// <param name="bResume">whether to use resume or not</param>
        public void UploadStream(string sRemoteFilename, FileStream file, bool bResume)
        {
            // The caller owns the stream and its start position; it is closed here on success or
            // on a refused REST or STOR, but not when the copy loop throws.
            if (this.connection.IsConnected)
            {
                state = FtpState.Transferring;
                ChangeTransferType(FtpTransferType.Binary);

                // PROT must be set before PASV if an AUTH was done:
                if (sslType != SslType.Disabled)
                    ChangeProtectionType(FtpProtectionType.P);

                CreateDataConnection();

                if (bResume)
                {
                    int nSize = 0;
                    foreach (FTPFile fItem in this.listItems)
                    {
                        if (fItem.Name == sRemoteFilename)
                        {
                            nSize = Convert.ToInt32(fItem.Size);
                        }
                    }

                    this.ExecuteCommand("REST " + nSize);
                    if (currentResponse.Code != FTPCode.FileCommandPending_350)
                    {
                        file.Close();
                        this.dataConnection.Disconnect();
                        state = FtpState.Ready;
                        throw new Exception(currentResponse.Message + "(code=" + currentResponse.Code.ToString().Substring(currentResponse.Code.ToString().Length - 3) + ")");
                    }
                    file.Seek(nSize, SeekOrigin.Begin);

                }

                this.ExecuteCommand("STOR " + sRemoteFilename);

                switch (currentResponse.Code)
                {
                    case FTPCode.DataAlreadyOpen_125:
                    case FTPCode.OpeningData_150:
                    case FTPCode.EnteringPassive_227:
                    case FTPCode.FileActionOK_250:
                        if (connectionMode == FtpConnectionMode.Active)
                        {
                            dataConnection.AcceptClient();
                            dataConnection.StopListening();
                        }
                        if (sslType != SslType.Disabled)
                        {
                            dataConnection.EnableSecureLayer();
                        }
                        break;
                    default:
                        file.Close();
                        file = null;
                        this.dataConnection.Disconnect();
                        throw new Exception(currentResponse.Message + "(code=" + currentResponse.Code.ToString().Substring(currentResponse.Code.ToString().Length - 3) + ")");
                }

                byte[] data = new Byte[4096];

                try
                {
                    // read and write until we don't receive any more data,
                    // meaning the transfer is completed successfully
                    while (true)
                    {
                        // AbortTransfer and Quit set the state from another thread, so it is
                        // checked before each block and the loop stops early.
                        if (state == FtpState.TransferAborted || state == FtpState.QUIT)
                        {
                            break;
                        }

                        System.Threading.Thread.Sleep(0);

                        int bytesRead = file.Read(data, 0, data.Length);

                        if (bytesRead == 0)
                        {
                            break;
                        }

                        if (sslType != SslType.Disabled)
                        {
                            SslStream dataSslStream = this.dataConnection.sslStream;
                            dataSslStream.Write(data, 0, bytesRead);
                        }
                        else
                        {
                            NetworkStream dataTcpStream = this.dataConnection.tcpClient.GetStream();
                            dataTcpStream.Write(data, 0, bytesRead);
                        }
                    }

                    file.Close();

                }
                catch (Exception ex)
                {

                    if ((state != FtpState.TransferAborted) &&
                        (state != FtpState.QUIT))
                    {
                        throw (new Exception(ex.ToString()));
                    }
                }
                finally
                {
                    this.dataConnection.Disconnect();
                    state = FtpState.Ready;
                }

                // The final reply is read after the finally block, so it is also read after an
                // abort; its code decides whether EntityUploaded is raised.
                this.ReadResponse();

                if (currentResponse.Code == FTPCode.ClosingData_226)
                {
                    OnEntityUploaded(sRemoteFilename);
                }
            }
            else
            {
                throw new Exception("FTP Not Connected - Download Cannot Begin");
            }
        }


        /// <summary>
        /// Renames a file on the remote FTP server.
        /// </summary>
        /// <param name="sRenameFrom">Old filename to change</param>
        /// <param name="sRenameTo">New filename to change to</param>
        /// <returns>returns true if the file was renamed</returns>
        public bool Rename(string sRenameFrom, string sRenameTo)
        {
            bool bRename = false;
            // RNFR command
            this.ExecuteCommand("RNFR " + sRenameFrom);

            // check response
            if (currentResponse.Code == FTPCode.FileCommandPending_350)
            {
                // RNTO command
                this.ExecuteCommand("RNTO " + sRenameTo);

                // check response
                if (currentResponse.Code == FTPCode.FileActionOK_250)
                {
                    bRename = true;
                }
            }
            else
            {
                bRename = false;
                // Only a refused RNFR throws; a refused RNTO just returns false.
                throw new Exception(currentResponse.Message);
            }
            return bRename;
        }

        /// <summary>
        /// Deletes a file on the FTP Server.
        /// </summary>
        /// <param name="sFileName">file to remove on FTP Server</param>
        /// <returns>returns true if successful.  False if an error occured.</returns>
        public bool DeleteFile(string sFileName)
        {
            bool bDeleted = false;
            // DELE command
            this.ExecuteCommand("DELE " + sFileName);

            // first digit group 2 = file deleted
            if (currentResponse.FirstDigitGroup == 2)
            {
                bDeleted = true;
            }
            else
            {
                bDeleted = false;
            }
            return bDeleted;
        }



        /// <summary>
        /// Deletes (removes) the specified directory on the FTP Server.
        /// </summary>
        /// <param name="sDirName">directory to remove (must be completely empty)</param>
        /// <returns>returns true if successful.  False if an error occured.</returns>
        public bool DeleteDir(string sDirName)
        {
            bool bDeleted = false;
            // RMD command
            this.ExecuteCommand("RMD " + sDirName);

            // rmd 2 = file deleted
            if (currentResponse.FirstDigitGroup == 2)
            {
                bDeleted = true;
            }
            else
            {
                bDeleted = false;
            }
            return bDeleted;
        }

        /// <summary>
        /// Creates a new directory on the remote server.
        /// </summary>
        /// <param name="dirName">folder to create</param>
        /// <returns>returns true if successful and false if failed.</returns>
        public bool CreateDirectory(string dirName)
        {
            this.ExecuteCommand("MKD " + dirName);

            // proper make dir
            if (currentResponse.FirstDigitGroup == 2)
            {
                return true;
            }

            return false;
        }


        /// <summary>
        /// Quits the FTP Connection.
        /// </summary>
        public void Quit()
        {
            state = FtpState.QUIT;
            try
            {
                // Errors while sending QUIT are ignored so the connection is always closed, even
                // when the server has already gone away.
                this.ExecuteCommand("QUIT");
            }
            catch
            {
            }

            this.connection.Disconnect();
            this.isConnected = false;
        }

        /// <summary>
        /// Quits after a refused command. Quit reads its own reply, so the refusal is kept as
        /// currentResponse for the exception text that follows.
        /// </summary>
        private void QuitKeepingRefusal()
        {
            FtpResponse refused = currentResponse;
            this.Quit();
            currentResponse = refused;
        }

        /// <summary>
        /// Tests if an entity exists on the FTP location.
        /// </summary>
        /// <param name="fileName">remote filename to check for</param>
        /// <returns>returns true if the file exists and false if its not found</returns>
        public bool FileExists(string fileName)
        {
            bool bExists;
            this.ExecuteCommand("SIZE " + fileName);

            if (currentResponse.Code == FTPCode.FileStatus_213)
            {
                bExists = true;
            }
            else
            {
                bExists = false;
            }
            return bExists;
        }

        /// <summary>
        /// Returns the current working directory from the remote FTP Location.
        /// </summary>
        /// <returns>the remote working directory</returns>
        private string GetCurrentDirectory()
        {
            state = FtpState.PWD;
            this.ExecuteCommand("PWD");
            // CurrentDirectory is overwritten with the parsed reply, and becomes null if the reply
            // has no quoted path.
            string currentDir = this.ParseCurrentDirectory(currentResponse.Message);
            this.currentDirectory = currentDir;
            return currentDir;
        }

        /// <summary>
        /// Changes the working directory.
        /// </summary>
        /// <param name="path">directory to change to</param>
        /// <returns>returns true if the working directory was successfully changed and false if it fails</returns>
        public bool ChangeCurrentDirectory(string path)
        {

            // An empty or null path is treated as the root directory.
            if (path == "" || path == null)
            {
                path = "/";
            }

            this.ExecuteCommand("CWD " + path);

            if (currentResponse.Code == FTPCode.FileActionOK_250)
            {
                this.GetCurrentDirectory();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Changes the transfer type between binary and ASCII.
        /// </summary>
        /// <param name="type">transfer type to use</param>
        /// <returns>returns true if the transfer type was changed, and false if it fails</returns>
        private bool ChangeTransferType(FtpTransferType type)
        {
            string command = "TYPE ";
            // Only AsciiNonPrint and Binary add a type letter; any other value, such as the Ascii
            // used by List, sends "TYPE " with no argument.
            if (type == FtpTransferType.AsciiNonPrint)
            {
                command += "A";
            }
            else if (type == FtpTransferType.Binary)
            {
                command += "I";
            }

            this.ExecuteCommand(command);

            if (currentResponse.Code == FTPCode.CommandOK_200)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Changes the data protection type if using SSL.
        /// </summary>
        /// <param name="type">P = encrypted & C = cleartxt.</param>
        /// <returns>Returns true if the protection type was set and false if it fails.</returns>
        private bool ChangeProtectionType(FtpProtectionType type)
        {
            string command = "PROT ";
            if (type == FtpProtectionType.P)
            {
                command += "P";
            }
            else if (type == FtpProtectionType.C)
            {
                command += "C";
            }

            this.ExecuteCommand(command);

            if (currentResponse.Code == FTPCode.CommandOK_200)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Sends a no-operation command to the remote FTP Server
        /// </summary>
        public void Noop()
        {
            this.ExecuteCommand("NOOP");
        }


        /// <summary>
        /// Obtains a directory listing of the current directory.  the List property is also populated
        /// with the remote location list information.
        /// </summary>
        /// <returns>returns file & directory list as FTPFile[]</returns>
        public FTPFile[] List()
        {
            return this.List("");
        }


        /// <summary>
        /// Obtains a directory listing of a specified directory
        /// </summary>
        /// <param name="path">path to the remote location.</param>
        /// <returns>returns file & directory list as FTPFile[]</returns>
        public FTPFile[] List(string path)
        {
            // change to the working directory.
            // If path = "" it will work in the current directory.
            if (path != "")
            {
                this.ChangeCurrentDirectory(path);
            }

            this.GetCurrentDirectory();

            this.ChangeTransferType(FtpTransferType.Ascii);

            // PROT must be set before PASV if an AUTH was done:
            if (sslType != SslType.Disabled)
                ChangeProtectionType(FtpProtectionType.P);

            this.CreateDataConnection(); 

            // start with the LIST command:
            state = FtpState.LISTal;
            this.ExecuteCommand("LIST");

            // 1xx/2xx = good response
            if (currentResponse.FirstDigitGroup != 1 && currentResponse.FirstDigitGroup != 2)
            {
                dataConnection.Disconnect();
            }
            else
            {
                List<String> dirList = new List<String>();
                String line = "";

                // Some older passive FTP implementations 
                // expect client to receive before sending.
                if (connectionMode == FtpConnectionMode.Active)
                {
                    dataConnection.AcceptClient();
                    dataConnection.StopListening();
                }

                // prepare for receiving

                try
                {
                    if (sslType != SslType.Disabled)
                    {
                        dataConnection.EnableSecureLayer();
                    }
                    // loop and read, loop and read
                    while ((line = dataConnection.ReadLine()) != null)
                    {
                        dirList.Add(line);
                    }
                }
                catch
                {
                    // A read error leaves an empty listing rather than a partial one.
                    dirList = new List<String>();
                }
                finally
                {
                    dataConnection.Disconnect();
                }

                // The reply that closes the listing must be consumed here, or the next command
                // would read it as its own reply.
                this.ReadResponse();

                // parse the output:

                FTPFileFactory factory = new FTPFileFactory("");
                if (dirList.Count > 0)
                {
                    listItems = factory.Parse(dirList.ToArray());
                }
                else
                {
                    listItems = new FTPFile[0];
                }

                // let's see what the actual path is.
                String actualpath = this.currentDirectory;
                for (int i = 0; i < listItems.Length; i++)
                {
                    // Each entry gets its full path, adding a slash only when the directory does
                    // not already end with one; "/" plus "a.txt" gives "/a.txt".
                    listItems[i].Path = actualpath + (actualpath.EndsWith("/") ? "" : "/") + listItems[i].Name;
                }
            }

            return listItems;
        }

        /// <summary>
        /// Change the current working directory and get a listing of files and directories in it
        /// </summary>
        /// <param name="path">path of directory to get list from</param>
        public void ChangeWorkingDirectoryAndList(string path)
        {
            this.ChangeCurrentDirectory(path);
            this.List();
        }



        /// <summary>
        /// Creates a data connection in the configured connection mode.
        /// </summary>
        /// <returns>true if data connect was successful</returns>
        private bool CreateDataConnection()
        {

            bool returnValue = false;
            // Only Passive and Active create a connection; any other mode leaves the previous
            // dataConnection in place and returns false.
            if (connectionMode == FtpConnectionMode.Passive)
            {
                returnValue = this.CreatePassiveDataConnection();
            }
            else if (connectionMode == FtpConnectionMode.Active)
            {
                returnValue = this.CreateActiveDataConnection();
            }
            return returnValue;
        }

        /// <summary>
        /// Creates an active data connection
        /// </summary>
        /// <returns>true if bind/conntect succeeded</returns>
        private bool CreateActiveDataConnection()
        {
            // The port here is a placeholder; this instance is only used to listen, and the secure
            // layer is added later by EnableSecureLayer after the server connects, against the
            // host the client connected to.
            dataConnection = new SslStreamConnection(this.host, 1, false);//we give false to Ssl because we don't know the port yet and this way the port issue doesn't hurt us and the local endpoint is defined 

            IPEndPoint remote = null;
            // Tries each local port from MinActivePort to MaxActivePort and keeps the first one
            // that listens; if MaxActivePort is 65535 the ushort counter wraps to 0 and the loop
            // would not end on its own.
            for (ushort p = minActivePort; p <= maxActivePort; p++)
            {
                remote = dataConnection.Listen(IPAddress.Any, p);
                if (remote != null)
                {
                    break;
                }
            }
            if (remote == null) return false;
            // Without a forced IP the address advertised in PORT is the local end of the control
            // connection, which behind NAT is a private address the server cannot reach.
            if (forcedActiveIP == null)
            {
                remote.Address = this.connection.LocalEndPoint.Address;
            }
            else
            {
                //some FTP clients will return their LAN ip instead of their WAN ip 
                remote.Address = IPAddress.Parse(forcedActiveIP);
            }
            string command = "PORT " + GetPortString(remote);
            this.ExecuteCommand(command);

            // Any reply outside the 1xx and 2xx groups means the server refused PORT, so the
            // listener is closed and no data connection is kept.
            if (currentResponse.FirstDigitGroup != 1 && currentResponse.FirstDigitGroup != 2)
            {
                dataConnection.Disconnect();
                return false;
            }

            return true;
        }

        /// <summary>
        /// Parse the specified IPEndPoint for the FTP PORT command
        /// argument.  Mainly used for active FTP connections.
        /// </summary>
        /// <param name="ipe">
        /// The IPEndPoint to decode.
        /// </param>
        /// <returns>
        /// A string representation of the p,p argument for
        /// the FTP PORT command.
        /// </returns>
        private string GetPortString(IPEndPoint ipe)
        {
            byte[] remoteAddressBytes = ipe.Address.GetAddressBytes();
            int remotePort = ipe.Port;

            // Formats the address octets and the port split into high and low bytes for PORT.
            // Example: port 4096 gives 16,0 since 4096 = 16*256 + 0. GetAddressBytes returns four
            // bytes only for IPv4, so the listening address must be IPv4.
            return String.Format(
                "{0},{1},{2},{3},{4},{5}",
                remoteAddressBytes[0],
                remoteAddressBytes[1],
                remoteAddressBytes[2],
                remoteAddressBytes[3],
                ((remotePort >> 8) & 0xFF),
                (remotePort & 0xFF));
        }

        /// <summary>
        /// Creates a passive data connection
        /// </summary>
        /// <returns>true if connect succeeded</returns>
        private bool CreatePassiveDataConnection()
        {
            state = FtpState.PASV;

            this.ExecuteCommand("PASV");

            if (currentResponse.Code == FTPCode.EnteringPassive_227)
            {
                currentIPEndPoint = ParseIPEndPoint(currentResponse.Message);

                if (currentIPEndPoint != null)
                {
                    // We have our endpoint

                    dataConnection = new SslStreamConnection(currentIPEndPoint, false);
                    SetupPassiveDataConnection();

                    dataConnection.Connect();
                    // The socket goes to the address in the reply, but TLS checks the server's
                    // certificate against the host the client connected to.
                    dataConnection.Host = this.host;

                    // Success depends on the socket having connected, not on the PASV reply alone.
                    return dataConnection.IsConnected;
                }
            }
            return false;
        }

        private void SetupPassiveDataConnection()
        {
            dataConnection.Connected += new SslStreamConnection.ConnectedEvent(dataConnection_Connected);
            dataConnection.ManualReading = true;
        }

        private void dataConnection_Connected(object sender, SslStreamConnection.ConnectedEventArgs e)
        {
        }

        /// <summary>
        /// Executes an FTP command to the remote connection.
        /// </summary>
        /// <param name="command">the command to execute on the remote server</param>
        /// <returns>returns true if successful and false if there was an error</returns>
        public bool ExecuteCommand(string command)
        {
            // send command
            bool status = connection.SendLine(command);

            // Recorded even when sending failed, so LastSentCommand reflects the attempt rather
            // than a confirmed send.
            this.lastSentCommand = command;

            if (status)
            {
                OnLineSent(command);
            }

            //read reply
            currentResponse = this.ReadResponse();

            if (currentResponse != null)
            {
                return true;
            }

            return false;
        }

        private FtpResponse ReadResponse()
        {
            FtpResponse response = null;

            message = "";
            string line = "";

            do
            {
                // A reply ends on a line that starts with its first line's code and a space
                // ("226 Done"); a first line with a dash there ("226-...") opens a multi-line
                // reply, and every line up to that last one, whatever its text, is collected into
                // the same message.
                line = connection.ReadLine();

                // An empty line ends reading early and returns null, so callers that read
                // currentResponse.Code right after ExecuteCommand rely on the server always
                // answering.
                if (line == "")
                {
                    return response;
                }
                message += (line + "\r\n");

                this.OnLineRead((line + "\r\n"));
            } while (line.Length < 4 || line[3] != ' ' || !line.StartsWith(message.Substring(0, 3)));

            // The whole multi-line text is parsed once, and currentResponse is replaced here as
            // well as by ExecuteCommand, so the reads after a transfer also update it.
            response = new FtpResponse(message);
            message = "";
            currentResponse = response;

            this.OnResponseReceived(currentResponse);

            return response;
        }

        private void EnableSecureLayer()
        {
            state = FtpState.EnablingSsl;

            if (sslType == SslType.AuthSsl)
            {
                this.ExecuteCommand("AUTH SSL");
            }
            else if (sslType == SslType.AuthTls)
            {
                this.ExecuteCommand("AUTH TLS");
            }

            if (currentResponse.Code == FTPCode.ServerWantsSecureSession_234)
            {
                ChangeSecurityProtocol();
            }
            else if (sslType != SslType.ImplicitSsl)
            {
                // A refused AUTH ends the session before USER, so the credentials are never sent
                // in clear text.
                this.QuitKeepingRefusal();
                throw new Exception(currentResponse.Message + "(code=" + currentResponse.Code.ToString().Substring(currentResponse.Code.ToString().Length - 3) + ")");
            }
        }

        private void ChangeSecurityProtocol()
        {
            // The existing control stream is upgraded in place after the server answers 234, so
            // later commands are sent encrypted.
            this.connection.EnableSecureLayer();
        }



        /// <summary>
        /// Event that is raised when the connection to the remote location is attempted
        /// </summary>
        public event FtpClientOutputEvent Output;
        public delegate void FtpClientOutputEvent(object sender, FtpClientOutputEventArgs e);
        public class FtpClientOutputEventArgs : EventArgs
        {
            private String line;
            public String Line
            {
                get { return line; }
                set { line = value; }
            }

            private System.Drawing.Color color;
            public System.Drawing.Color Color
            {
                get { return color; }
                set { color = value; }
            }
        }

        protected virtual void OnOutput(string line, System.Drawing.Color c)
        {
            if (Output != null)
            {
                FtpClientOutputEventArgs e = new FtpClientOutputEventArgs();
                e.Line = line;
                e.Color = c;
                Output(this, e);
            }
        }

        /// <summary>
        /// Event that is raised when a response has been received from the remote location
        /// </summary>
        public event FtpClientResponseReceivedEvent ResponseReceived;
        public delegate void FtpClientResponseReceivedEvent(object sender, FtpClientResponseReceivedEventArgs e);
        public class FtpClientResponseReceivedEventArgs : EventArgs
        {
            private FtpResponse response;
            public FtpResponse Response
            {
                get { return response; }
                set { response = value; }
            }
        }

        protected virtual void OnResponseReceived(FtpResponse response)
        {
            if (ResponseReceived != null)
            {
                FtpClientResponseReceivedEventArgs e = new FtpClientResponseReceivedEventArgs();
                e.Response = response;
                ResponseReceived(this, e);
            }
        }

        /// <summary>
        /// Event that is raised when a line has been read from the remote location
        /// </summary>
        public event FtpClientLineReadEvent LineRead;
        public delegate void FtpClientLineReadEvent(object sender, FtpClientLineReadEventArgs e);
        public class FtpClientLineReadEventArgs : EventArgs
        {
            private String line;
            public String Line
            {
                get { return line; }
                set { line = value; }
            }
        }

        protected virtual void OnLineRead(string line)
        {
            if (LineRead != null)
            {
                FtpClientLineReadEventArgs e = new FtpClientLineReadEventArgs();
                e.Line = line;
                LineRead(this, e);
            }
        }

        /// <summary>
        /// Event that is raised when a line has been sent to the remote location
        /// </summary>
        public event FtpClientLineSentEvent LineSent;
        public delegate void FtpClientLineSentEvent(object sender, FtpClientLineSentEventArgs e);
        public class FtpClientLineSentEventArgs : EventArgs
        {
            private string line;
            public string Line
            {
                get { return line; }
                set { line = value; }
            }
        }

        protected virtual void OnLineSent(string line)
        {
            if (LineSent != null)
            {
                FtpClientLineSentEventArgs e = new FtpClientLineSentEventArgs();
                e.Line = line;
                LineSent(this, e);
            }
        }

        /// <summary>
        /// Event that is raised when an entity has been deleted from the remote location
        /// </summary>
        public event FtpClientEntityDeletedEvent EntityDeleted;
        public delegate void FtpClientEntityDeletedEvent(object sender, FtpClientEntityDeletedEventArgs e);
        public class FtpClientEntityDeletedEventArgs : EventArgs
        {
            private FTPFile entity;
            public FTPFile Entity
            {
                get { return entity; }
                set { entity = value; }
            }

            private bool deleted;
            public bool Deleted
            {
                get { return deleted; }
                set { deleted = value; }
            }
        }

        /// <summary>
        /// Only the entity is copied into the event arguments; the deleted flag passed in is not
        /// set, so Deleted is always false.
        /// </summary>
        protected virtual void OnEntityDeleted(FTPFile entity, bool deleted)
        {
            if (EntityDeleted != null)
            {
                FtpClientEntityDeletedEventArgs e = new FtpClientEntityDeletedEventArgs();
                e.Entity = entity;
                EntityDeleted(this, e);
            }
        }

        /// <summary>
        /// Event that is raised when an entity has been downloaded from the remote location
        /// </summary>
        public event FtpClientEntityDownloadedEvent EntityDownloaded;
        public delegate void FtpClientEntityDownloadedEvent(object sender, FtpClientEntityDownloadedEventArgs e);
        public class FtpClientEntityDownloadedEventArgs : EventArgs
        {
            private string entity;
            public string Entity
            {
                get { return entity; }
                set { entity = value; }
            }
        }

        protected virtual void OnEntityDownloaded(string entity)
        {
            if (EntityDownloaded != null)
            {
                FtpClientEntityDownloadedEventArgs e = new FtpClientEntityDownloadedEventArgs();
                e.Entity = entity;
                EntityDownloaded(this, e);
            }
        }

        /// <summary>
        /// Event that is raised when an entity has been uploaded to the remote location
        /// </summary>
        public event FtpClientEntityUploadedEvent EntityUploaded;
        public delegate void FtpClientEntityUploadedEvent(object sender, FtpClientEntityUploadedEventArgs e);
        public class FtpClientEntityUploadedEventArgs : EventArgs
        {
            private string entity;
            public string Entity
            {
                get { return entity; }
                set { entity = value; }
            }
        }

        protected virtual void OnEntityUploaded(string entity)
        {
            if (EntityUploaded != null)
            {
                FtpClientEntityUploadedEventArgs e = new FtpClientEntityUploadedEventArgs();
                e.Entity = entity;
                EntityUploaded(this, e);
            }
        }

        public delegate void ReadResponseDelegate();
    }
}
