/*
 * Drives the real windows through their buttons to check config files, options, email and FTP jobs
 * against local test servers. When schedules an action on the UI message loop before a modal
 * window opens, because ShowDialog blocks the test until that window closes. So the tests queue
 * the click that will end a window, then open it. Config builds a new config through the welcome
 * window and fills the main window; Run starts the job and returns the log once the job window
 * shows OK. All of these tests share static state through frmKFTPStatic, FTPClientWindow.staticVar
 * and GlobalVariables.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;
using KFTP;
using Xunit;

/// <summary>
/// Every test class in the "servers" collection receives the same Servers fixture, and xUnit runs
/// the tests of one collection one at a time. That matters here because the tests share static
/// state.
/// </summary>
[Collection("servers")]
public class KFTPTests
{
    readonly Servers servers;
    /// <summary>
    /// xUnit creates a new instance for each test, so each test gets its own temporary folder for
    /// its config and log files.
    /// </summary>
    readonly string dir = Path.Combine(Path.GetTempPath(), "kftp-" + Guid.NewGuid().ToString("N"));

    public KFTPTests(Servers servers)
    {
        this.servers = servers;
        Directory.CreateDirectory(dir);
    }

    /// <summary>
    /// Shows the form before searching its whole control tree. A name with no match throws, because
    /// element [0] of an empty array does not exist.
    /// </summary>
    static T Find<T>(Control form, string name) where T : Control
    {
        form.Show();
        return (T)form.Controls.Find(name, true)[0];
    }

    /// <summary>Does what a user does once the condition holds, from the window's own message loop.</summary>
    static void When(Func<bool> condition, Action action)
    {
        // A Windows Forms timer ticks on the thread that owns the message loop, so it keeps firing
        // inside a modal ShowDialog. It checks the condition every 100 ms. It stops before running
        // the action, so an action that opens another modal loop cannot run twice.
        System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 100 };
        timer.Tick += (s, e) => { if (condition()) { timer.Stop(); action(); } };
        timer.Start();
    }

    /// <summary>Answers the next file dialog with a file name, or cancels it when the name is null.</summary>
    static void AnswerFileDialog(string fileName)
    {
        // The file dialogs are found among the open forms by their titles, "Save As" and "Open".
        Func<Form> dialog = () => Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Text == "Save As" || f.Text == "Open");
        When(() => dialog() != null, () =>
        {
            Form form = dialog();
            Control[] all = form.Controls.Cast<Control>().SelectMany(Descendants).ToArray();
            if (fileName != null)
                all.OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = fileName;
            // A null name picks Cancel. Otherwise the button is Open in an Open dialog and Save in
            // a Save As dialog.
            all.OfType<Button>().First(b => b.Text == (fileName == null ? "Cancel" : form.Text == "Open" ? "Open" : "Save")).PerformClick();
        });
    }

    static Control[] Descendants(Control c)
    {
        // Returns the control itself followed by all of its descendants, depth first.
        return new[] { c }.Concat(c.Controls.Cast<Control>().SelectMany(Descendants)).ToArray();
    }

    /// <summary>Shows the welcome window over a new main window, as the program starts, and clicks a button.</summary>
    static frmWelcome Welcome(string button, string fileName)
    {
        // Creating the window sets frmKFTPStatic, so the welcome buttons act on a fresh main
        // window rather than one left over from an earlier test.
        new frmKFTP();
        frmWelcome welcome = new frmWelcome();
        // Both answers are queued before ShowDialog, because the welcome window and the file
        // dialog it opens block the test.
        AnswerFileDialog(fileName);
        When(() => welcome.Visible, () =>
        {
            Find<Button>(welcome, button).PerformClick();
            // Closes the welcome window if the button left it open, so ShowDialog below returns.
            if (welcome.Visible) welcome.Close();
        });
        welcome.ShowDialog();
        return welcome;
    }

    string Config(string user, string pass, params XElement[] files)
    {
        // Cleared so that a path left over from an earlier test cannot be mistaken for the new
        // one.
        GlobalVariables.strCurrentConfigPath = null;
        string path = Path.Combine(dir, "job.xml");
        Welcome("btnNewConfig", path);
        frmKFTP main = frmKFTP.frmKFTPStatic;
        main.Show();
        main.txtFtpIP.Text = "localhost";
        main.nmPort.Value = servers.FtpPort;
        main.txtUsername.Text = user;
        main.txtPassword.Text = pass;
        main.txtLogPath.Text = Path.Combine(dir, "job.log");
        foreach (XElement f in files)
            main.dgvFiles.Rows.Add(f.Attributes().Select(a => (object)a.Value).ToArray());
        // The sender, recipient and SMTP port point the job's email at the test SMTP server.
        GlobalVariables.blnEmailReporting = GlobalVariables.blnSendErrors = GlobalVariables.blnSendFTPReport = true;
        GlobalVariables.strFromEmail = "kftp@localhost";
        GlobalVariables.strToEmail = "admin@localhost";
        GlobalVariables.strSMTPServer = "127.0.0.1";
        GlobalVariables.strSMTPPort = servers.SmtpPort.ToString();
        return path;
    }

    /// <summary>Clicks Run and waits for the job's end, then clicks OK; returns the log.</summary>
    string Run()
    {
        // The click on OK is queued first, because the Run click below blocks until the job window
        // closes.
        When(() => FTPClientWindow.staticVar != null && Find<Button>(FTPClientWindow.staticVar, "btnCancel").Text == "OK",
            () => Find<Button>(FTPClientWindow.staticVar, "btnCancel").PerformClick());
        // Cleared so the condition cannot match a job window from an earlier run.
        FTPClientWindow.staticVar = null;
        frmKFTP.frmKFTPStatic.btnRun.PerformClick();
        return File.ReadAllText(Path.Combine(dir, "job.log"));
    }

    static XElement Entry(string fileName, string type, string src, string target, bool delete)
    {
        return new XElement("file", new XAttribute("fileName", fileName), new XAttribute("type", type),
            new XAttribute("srcPath", src), new XAttribute("targetPath", target), new XAttribute("deleteSource", delete));
    }

    [Fact]
    public void StartShowsWelcomeAndExitEndsTheProgram()
    {
        Assert.NotNull(new frmWelcome().btnNewConfig.Image);
        Assert.NotNull(new frmWelcome().btnOpenExistingConfig.Image);
        // Starts the program as its own Mono process, so Application.Run and the welcome window
        // run exactly as at startup.
        Process kftp = Process.Start(new ProcessStartInfo("mono", typeof(frmKFTP).Assembly.Location) { UseShellExecute = false });
        Process.Start("xdotool", "search --sync --name \"KFTP - Welcome!\" windowactivate --sync mousemove --window %1 145 114 click 1").WaitForExit(10000);
        // The process must exit within 10 seconds after the click. It is killed otherwise, so the
        // test leaves no process behind.
        bool exited = kftp.WaitForExit(10000);
        if (!exited) kftp.Kill();
        Assert.True(exited);
    }

    [Fact]
    public void NewConfigCancelKeepsWelcome_SaveWritesEveryNode()
    {
        GlobalVariables.strCurrentConfigPath = null;
        // A cancelled save dialog leaves the stored path null.
        Assert.True(Welcome("btnNewConfig", null).Visible == false && GlobalVariables.strCurrentConfigPath == null);

        string path = Path.Combine(dir, "new.xml");
        Welcome("btnNewConfig", path);
        Assert.Equal(path, GlobalVariables.strCurrentConfigPath);
        XElement config = XElement.Load(path);
        XElement connection = config.Element("configuration");
        Assert.Equal("21", connection.Attribute("port").Value);
        Assert.Equal("Passive", connection.Attribute("connectMode").Value);
        Assert.Equal("None", connection.Attribute("secureMode").Value);
        // The attribute order must match the order saveConfigFile writes.
        Assert.Equal(new[] { "logPath", "ftpIP", "port", "connectMode", "secureMode", "username", "password" }, connection.Attributes().Select(a => a.Name.LocalName));
        Assert.Equal(new[] { "emailReporting", "sendErrors", "sendFTPReport", "authentication", "fromEmail", "toEmail", "smtpServer", "smtpPort", "smtpPass" },
            config.Element("options").Elements("option").Select(o => o.Attribute("name").Value));
        // "25" is the port makeNewFile sets for a new file.
        Assert.Equal("25", config.Element("options").Elements().Single(o => o.Attribute("name").Value == "smtpPort").Attribute("value").Value);
        Assert.Empty(config.Element("files").Elements());
        Assert.Contains(path, frmKFTP.frmKFTPStatic.Text);
    }

    [Fact]
    public void SavedConfigOpensAgain()
    {
        string path = Config("user", "secret", Entry("data*", "download", "/in/", "/tmp/in/", true));
        frmKFTP.frmKFTPStatic.cboSecureMode.SelectedItem = "Explicit TLS";
        GlobalVariables.strSMTPPassword = "smtp secret";
        frmKFTP.frmKFTPStatic.btnSave.PerformClick();
        string text = File.ReadAllText(path);
        // Neither "secret" nor "smtp secret" may appear in the saved file in plain text.
        Assert.DoesNotContain("secret", text);

        // Cleared so the next assertion shows the value was read back from the file.
        GlobalVariables.strSMTPPassword = null;
        Welcome("btnOpenExistingConfig", path);
        frmKFTP main = frmKFTP.frmKFTPStatic;
        Assert.Equal("localhost", main.txtFtpIP.Text);
        Assert.Equal(servers.FtpPort, main.nmPort.Value);
        Assert.Equal("Explicit TLS", main.cboSecureMode.SelectedItem);
        Assert.Equal("secret", main.txtPassword.Text);
        Assert.Equal(new object[] { "data*", "download", "/in/", "/tmp/in/", true }, main.dgvFiles.Rows[0].Cells.Cast<DataGridViewCell>().Select(c => c.Value));
        Assert.Equal("smtp secret", GlobalVariables.strSMTPPassword);
        Assert.Equal(servers.SmtpPort.ToString(), GlobalVariables.strSMTPPort);
        // An empty password must round-trip.
        Assert.Equal("", Crypto.Decrypt(Crypto.Encrypt("", "ftpClient"), "ftpClient"));
    }

    [Fact]
    public void OptionsShowSavedSettings_OkSavesAndCancelDoesNot()
    {
        string path = Config("user", "pass");
        GlobalVariables.blnAuthentication = true;
        Options options = new Options();
        // With authentication set, the window opens with authentication on. The password box stays
        // disabled until Change Password is checked.
        Assert.True(Find<CheckBox>(options, "chkSendErrors").Enabled);
        Assert.True(options.chkChangePassword.Enabled);
        Assert.False(Find<TextBox>(options, "txtSMTPPassword").Enabled);
        options.chkChangePassword.Checked = true;
        Assert.True(Find<TextBox>(options, "txtSMTPPassword").Enabled);
        Find<TextBox>(options, "txtToEmail").Text = "ops@localhost";
        Find<Button>(options, "btnCancel").PerformClick();
        // Cancel must not write the edited address to the file.
        Assert.False(File.ReadAllText(path).Contains("ops@localhost"));

        options = new Options();
        Find<TextBox>(options, "txtToEmail").Text = "ops@localhost";
        Find<CheckBox>(options, "chkEmailReporting").Checked = false;
        // Turning email reporting off disables the authentication box. Apply then saves
        // authentication as "False".
        Assert.False(Find<CheckBox>(options, "chkAuthentication").Enabled);
        Find<Button>(options, "btnApply").PerformClick();
        XElement saved = XElement.Load(path);
        Assert.Equal(new[] { "False", "False", "ops@localhost" }, new[] { "emailReporting", "authentication", "toEmail" }
            .Select(n => saved.Element("options").Elements().Single(o => o.Attribute("name").Value == n).Attribute("value").Value));
    }

    [Fact]
    public void SendTestEmailSavesAndDelivers()
    {
        string path = Config("user", "pass");
        Options options = new Options();
        // Closes the message box the test email raises, so the click returns.
        When(() => Application.OpenForms.Cast<Form>().Any(f => f.GetType().Name.Contains("MessageBox")),
            () => Application.OpenForms.Cast<Form>().First(f => f.GetType().Name.Contains("MessageBox")).Close());
        Find<Button>(options, "btnTestEmail").PerformClick();

        Assert.Contains("Subject: KFTP Test Email", File.ReadAllText(servers.SmtpLog));
        Assert.Contains("admin@localhost", File.ReadAllText(path));
        // A free port has no server listening on it, so the send fails.
        GlobalVariables.strSMTPPort = Servers.FreePort().ToString();
        // With no server there, Mono's refusal text matches no class and comes back whole.
        Assert.Contains("Connection refused", FTPClientWindow.SendEmail("a@localhost", "b@localhost", "x", "y", true));
    }

    [Fact]
    public void RunDownloadsAndUploadsWithReport()
    {
        Directory.CreateDirectory(Path.Combine(servers.FtpRoot, "out"));
        Directory.CreateDirectory(Path.Combine(servers.FtpRoot, "in"));
        File.WriteAllText(Path.Combine(servers.FtpRoot, "out", "data_1.txt"), "one");
        File.WriteAllText(Path.Combine(servers.FtpRoot, "out", "other.txt"), "other");
        Directory.CreateDirectory(Path.Combine(dir, "down"));
        Directory.CreateDirectory(Path.Combine(dir, "up"));
        File.WriteAllText(Path.Combine(dir, "up", "report.csv"), "a,b");
        // The middle entry's source folder does not exist. Its error must not stop the third
        // entry, and it shows up in the mailed report.
        Config("user", "pass",
            Entry("data*", "download", "/out/", Path.Combine(dir, "down") + "/", true),
            Entry("*.csv", "upload", Path.Combine(dir, "missing") + "/", "/in/", true),
            Entry("*.csv", "upload", Path.Combine(dir, "up") + "/", "/in/", true));

        string log = Run();

        // Only "data_1.txt" matches "data*". It is downloaded and, since deleteSource is set,
        // removed from the server, while "other.txt" stays.
        Assert.Equal("one", File.ReadAllText(Path.Combine(dir, "down", "data_1.txt")));
        Assert.False(File.Exists(Path.Combine(servers.FtpRoot, "out", "data_1.txt")));
        Assert.True(File.Exists(Path.Combine(servers.FtpRoot, "out", "other.txt")));
        Assert.Equal("a,b", File.ReadAllText(Path.Combine(servers.FtpRoot, "in", "report.csv")));
        Assert.False(File.Exists(Path.Combine(dir, "up", "report.csv")));
        Assert.Contains("Logged Into FTP Server (localhost)", log);
        Assert.Contains("data_1.txt -- Downloaded to: ", log);
        Assert.Contains("report.csv -- Uploaded to: /in/", log);
        Assert.Contains("Job Completed:", log);
        Assert.Contains("Subject: KFTP Report", File.ReadAllText(servers.SmtpLog));
        Assert.Contains("DirectoryNotFoundException", File.ReadAllText(servers.SmtpLog));
    }

    [Fact]
    public void CancelAllStopsTheJobAndClosesTheWindow()
    {
        // The file is large enough that the slow server is still sending it when the cancel click
        // comes.
        File.WriteAllBytes(Path.Combine(servers.FtpRoot, "huge.bin"), new byte[2000000]);
        Config("user", "pass", Entry("huge.bin", "download", "/", dir + "/", true));
        // The slow server takes some 20 seconds for the whole file; the click comes once the
        // progress bar shows it running, or, should it never be seen running, on OK at the job's
        // end. The progress poller runs on a pool thread and must leave the bar to the window's.
        frmKFTP.frmKFTPStatic.txtFtpIP.Text = Servers.SlowHost;
        frmKFTP.frmKFTPStatic.nmPort.Value = servers.SlowPort;
        FTPClientWindow.staticVar = null;
        When(() => FTPClientWindow.staticVar != null && (Find<ProgressBar>(FTPClientWindow.staticVar, "progressBar1").Value > 0
                || Find<Button>(FTPClientWindow.staticVar, "btnCancel").Text == "OK"),
            () => Find<Button>(FTPClientWindow.staticVar, "btnCancel").PerformClick());

        // Makes any control access from a thread other than the window's throw during the run.
        // finally turns the check back off for the other tests.
        Control.CheckForIllegalCrossThreadCalls = true;
        try { frmKFTP.frmKFTPStatic.btnRun.PerformClick(); }
        finally { Control.CheckForIllegalCrossThreadCalls = false; }

        Assert.False(FTPClientWindow.staticVar.Visible);
        // The download was stopped, so the local file is missing or shorter than 2,000,000 bytes.
        // The server copy stays, since the job never finished it.
        Assert.True(!File.Exists(Path.Combine(dir, "huge.bin")) || new FileInfo(Path.Combine(dir, "huge.bin")).Length < 2000000);
        Assert.True(File.Exists(Path.Combine(servers.FtpRoot, "huge.bin")));
        Assert.DoesNotContain("huge.bin -- Downloaded to", File.ReadAllText(Path.Combine(dir, "job.log")));
    }

    [Fact]
    public void WrongPasswordIsReportedAndMailed()
    {
        // The job must report the failed login both in the log and in the mailed report.
        Config("user", "wrong", Entry("*", "download", "/", dir + "/", false));

        Assert.Contains("Incorrect Username or Password!", Run());
        Assert.Contains("Incorrect Username or Password!", File.ReadAllText(servers.SmtpLog));
    }

    [Fact]
    public void GetErrorClassifiesReplyCodes()
    {
        // Creates the window without running its constructor, so getError is called with no window
        // shown and no job started.
        FTPClientWindow window = (FTPClientWindow)System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(FTPClientWindow));
        // The reply code in the "(code=...)" text picks the message, whatever the letter case of
        // "code". Text with no code comes back unchanged.
        Assert.StartsWith("Incorrect Username or Password!", window.getError("System.Exception: 530 Login incorrect.(code=530)"));
        Assert.StartsWith("Access Denied", window.getError("550 No such file(CODE=550)"));
        Assert.StartsWith("Can't open data connection.", window.getError("(code=425)"));
        Assert.Equal("something else", window.getError("something else"));
        // With a current file set, the message names that file at its end.
        window.currentFile = "a.txt";
        Assert.EndsWith("Error occurred on the following file a.txt", window.getError("(code=452)"));
    }
}
