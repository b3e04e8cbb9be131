using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using Xunit;

/// <summary>
/// Test helper: starts the real servers on 127.0.0.1 and stops them at the end: pyftpdlib
/// (plain FTP, AUTH TLS and AUTH SSL; user "user", password "pass"), a second one on SlowHost and
/// SlowPort over the same root, plain FTP only with a greeting of several lines, whose data channel
/// moves 100000 bytes a second, so that a cancel or an abort finds its transfer still running, and
/// whose passive replies end in 200, and vsftpd (implicit SSL, anonymous, writable "pub"), with a
/// certificate for "localhost" signed by a test CA that Mono is made to trust for the run.
/// </summary>
public class Servers : IDisposable
{
    public readonly string Dir = Path.Combine(Path.GetTempPath(), "kftp-tests-" + Guid.NewGuid().ToString("N"));
    public const string SlowHost = "127.0.0.200";
    public readonly ushort FtpPort = FreePort(), SlowPort = FreePort(), ImplicitPort = FreePort(), SmtpPort = FreePort();
    readonly List<Process> processes = new List<Process>();
    readonly X509Certificate2 ca;
    readonly string caFile;

    public string FtpRoot { get { return Path.Combine(Dir, "ftp"); } }
    public string AnonPub { get { return Path.Combine(Dir, "anon", "pub"); } }

    public Servers()
    {
        Directory.CreateDirectory(FtpRoot);
        Directory.CreateDirectory(AnonPub);
        // Mono's file dialogs open on the desktop folder and refuse every name while it is missing.
        Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.Desktop));
        Run("chmod", "777 " + AnonPub);
        File.WriteAllText(Path.Combine(Dir, "san.cnf"), "subjectAltName=DNS:localhost\n");
        Run("openssl", "req -x509 -newkey rsa:2048 -nodes -days 2 -subj /CN=KFTP-Test-CA -keyout ca.key -out ca.pem");
        Run("openssl", "req -newkey rsa:2048 -nodes -subj /CN=localhost -keyout server.key -out server.csr");
        Run("openssl", "x509 -req -days 2 -in server.csr -CA ca.pem -CAkey ca.key -CAcreateserial -extfile san.cnf -out server.pem");
        // cert-sync fills both of Mono's user stores: the X509Store one and the one TLS reads.
        Run("cert-sync", "--user ca.pem");
        ca = new X509Certificate2(Path.Combine(Dir, "ca.pem"));
        caFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), ".mono", "new-certs", "Trust", Run("openssl", "x509 -hash -noout -in ca.pem").Trim() + ".0");

        string ftpd = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ftpd.py") + " ";
        Start("/usr/bin/python3", ftpd + "127.0.0.1 " + FtpPort + " " + FtpRoot + " server.pem server.key", FtpPort);
        Start("/usr/bin/python3", ftpd + SlowHost + " " + SlowPort + " " + FtpRoot + " server.pem server.key 100000", SlowPort, SlowHost);
        int pasv = FreePort();
        File.WriteAllText(Path.Combine(Dir, "vsftpd.conf"), string.Join("\n",
            "listen=YES", "listen_ipv6=NO", "background=NO", "listen_address=127.0.0.1", "listen_port=" + ImplicitPort,
            "anonymous_enable=YES", "local_enable=NO", "no_anon_password=NO", "anon_root=" + Path.Combine(Dir, "anon"),
            "write_enable=YES", "anon_upload_enable=YES", "anon_mkdir_write_enable=YES", "anon_other_write_enable=YES", "anon_umask=022",
            "ssl_enable=YES", "implicit_ssl=YES", "allow_anon_ssl=YES", "require_ssl_reuse=NO", "ssl_ciphers=HIGH",
            "rsa_cert_file=" + Path.Combine(Dir, "server.pem"), "rsa_private_key_file=" + Path.Combine(Dir, "server.key"),
            "seccomp_sandbox=NO", "pasv_min_port=" + pasv, "pasv_max_port=" + pasv, "") + "\n");
        Start("/usr/sbin/vsftpd", "vsftpd.conf", ImplicitPort);
        Start("/usr/bin/python3", "-u -m aiosmtpd -n -l 127.0.0.1:" + SmtpPort, SmtpPort);
        // The windows need a window manager to be activated as on a desktop.
        Start("/usr/bin/openbox", "", 0);
    }

    public static ushort FreePort()
    {
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        ushort port = (ushort)((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    /// <summary>Runs a command in Dir to its end, returns its output and fails when it does.</summary>
    public string Run(string file, string arguments)
    {
        Process p = Process.Start(new ProcessStartInfo(file, arguments) { WorkingDirectory = Dir, UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true });
        string output = p.StandardOutput.ReadToEnd() + p.StandardError.ReadToEnd();
        p.WaitForExit();
        if (p.ExitCode != 0) throw new Exception(file + " " + arguments + ": " + output);
        return output;
    }

    public string SmtpLog { get { return Path.Combine(Dir, "python3" + SmtpPort + ".log"); } }

    /// <summary>Starts a server in Dir, its output in a log file there, and waits for its port.</summary>
    public void Start(string file, string arguments, int port, string host = "127.0.0.1")
    {
        string log = Path.Combine(Dir, Path.GetFileName(file) + port + ".log");
        processes.Add(Process.Start(new ProcessStartInfo("/bin/sh", "-c \"exec " + file + " " + arguments + " >" + log + " 2>&1\"") { WorkingDirectory = Dir, UseShellExecute = false }));
        if (port == 0) return;
        for (DateTime end = DateTime.Now.AddSeconds(15); ; Thread.Sleep(100))
        {
            try { new TcpClient(host, port).Close(); return; }
            catch (SocketException) { if (DateTime.Now > end) throw new Exception(file + " did not start: " + File.ReadAllText(log)); }
        }
    }

    public void Dispose()
    {
        foreach (Process p in processes)
        {
            try { p.Kill(); p.WaitForExit(); } catch (InvalidOperationException) { }
        }
        X509Store store = new X509Store(StoreName.Root, StoreLocation.CurrentUser);
        store.Open(OpenFlags.ReadWrite);
        store.Remove(ca);
        store.Close();
        File.Delete(caFile);
        Directory.Delete(Dir, true);
    }
}

[CollectionDefinition("servers")]
public class ServersCollection : ICollectionFixture<Servers> { }
