/*
 * End-to-end tests for the FTP client and its line connection, run against the live servers of the
 * shared "servers" fixture. Each test builds and logs in its own client, mostly through Connect,
 * and drives uploads, listings, downloads, resumes, aborts and plain commands while it records the
 * client's events into lists. Files go both ways between a private local folder and the server
 * roots, and the tests compare bytes, sent command lines and reply codes. Because every test
 * shares the same server roots, each test picks file names that no other test uses. The last tests
 * run the connection class alone, once against itself on loopback and once against the
 * implicit-TLS server.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using TorvoTia;
using Xunit;

/// <summary>
/// Joining the "servers" collection hands every test class in it one shared Servers instance, so
/// the servers start once for the whole run.
/// </summary>
[Collection("servers")]
public class TorvoTiaTests
{
    readonly Servers servers;
    /// <summary>
    /// xUnit builds a fresh instance for every test, so each test gets its own local folder named
    /// by a new GUID.
    /// </summary>
    readonly string local = Path.Combine(Path.GetTempPath(), "torvotia-" + Guid.NewGuid().ToString("N"));

    public TorvoTiaTests(Servers servers)
    {
        this.servers = servers;
        Directory.CreateDirectory(local);
    }

    /// <summary>
    /// Builds a logged-in client for the given security and data mode. Implicit SSL is served only
    /// by the anonymous vsftpd server, and plain, AUTH TLS and AUTH SSL only by the password
    /// server. The host is "localhost" because the servers' certificate is issued for that name.
    /// </summary>
    FtpClient Connect(SslType ssl, FtpConnectionMode mode, string pass = "pass")
    {
        bool implicitSsl = ssl == SslType.ImplicitSsl;
        // The constructor's SSL flag alone asks for implicit SSL.
        FtpClient ftp = new FtpClient("localhost", implicitSsl ? servers.ImplicitPort : servers.FtpPort, implicitSsl);
        if (!implicitSsl) ftp.SslType = ssl;
        ftp.ConnectionMode = mode;
        ftp.User = implicitSsl ? "anonymous" : "user";
        ftp.Pass = pass;
        ftp.Connect();
        // The anonymous root itself is not writable, only "pub", so implicit-SSL clients start
        // there for their uploads.
        if (implicitSsl) ftp.ChangeCurrentDirectory("pub");
        return ftp;
    }

    static byte[] Data(int length)
    {
        byte[] data = new byte[length];
        // Seeding the generator with the length makes equal lengths give equal bytes on every run,
        // so a failure can be repeated.
        new Random(length).NextBytes(data);
        return data;
    }

    [Fact]
    public void LoginPlain_BadPasswordThrows530_RefusedAuthThrowsBeforeUser()
    {
        FtpClient ftp = Connect(SslType.None, FtpConnectionMode.Passive);
        Assert.True(ftp.IsConnected);
        Assert.Equal(FtpState.LoggedIn, ftp.State);
        ftp.Quit();

        // The client reports a refused login by throwing with the reply code in its message, here
        // (code=530) from the wrong password.
        Exception ex = Assert.Throws<Exception>(() => Connect(SslType.None, FtpConnectionMode.Passive, "wrong"));
        Assert.Contains("(code=530)", ex.Message);

        // The slow server greets with several lines, one with a space as its fourth character and
        // one of two characters, and it has no AUTH command.
        List<string> sent = new List<string>();
        ftp = new FtpClient(Servers.SlowHost, servers.SlowPort, false) { User = "user", Pass = "pass" };
        ftp.Connect();
        Assert.Equal(FtpState.LoggedIn, ftp.State);
        ftp.Quit();
        ftp = new FtpClient(Servers.SlowHost, servers.SlowPort, false) { User = "user", Pass = "pass", SslType = SslType.AuthTls };
        ftp.LineSent += (s, e) => sent.Add(e.Line);
        ex = Assert.Throws<Exception>(() => ftp.Connect());
        Assert.Contains("(code=500)", ex.Message);
        // Exactly AUTH TLS then QUIT shows that the client gives up when AUTH is refused, before
        // any USER line can carry the credentials in clear.
        Assert.Equal(new[] { "AUTH TLS", "QUIT" }, sent);
    }

    [Theory]
    [InlineData(SslType.None, FtpConnectionMode.Passive)]
    [InlineData(SslType.None, FtpConnectionMode.Active)]
    [InlineData(SslType.AuthTls, FtpConnectionMode.Passive)]
    [InlineData(SslType.AuthTls, FtpConnectionMode.Active)]
    [InlineData(SslType.AuthSsl, FtpConnectionMode.Passive)]
    [InlineData(SslType.ImplicitSsl, FtpConnectionMode.Passive)]
    public void UploadListDownload(SslType ssl, FtpConnectionMode mode)
    {
        // Every case writes to the same server root, so the name joins the security type and the
        // mode, for example "AuthTls-Active.bin", to keep the cases apart.
        string name = ssl + "-" + mode + ".bin";
        byte[] data = Data(100000);
        File.WriteAllBytes(Path.Combine(local, name), data);
        List<string> uploaded = new List<string>(), downloaded = new List<string>();
        FtpClient ftp = Connect(ssl, mode);
        ftp.EntityUploaded += (s, e) => uploaded.Add(e.Entity);
        ftp.EntityDownloaded += (s, e) => downloaded.Add(e.Entity);

        ftp.Upload(name, Path.Combine(local, name));
        FTPFile file = ftp.List().Single(f => f.Name == name);
        Assert.Equal(100000, file.Size);
        Assert.False(file.IsDirectory);
        // The trimmed slash keeps the root from doubling it: a current directory of "/" gives
        // "/name" and "/pub" gives "/pub/name".
        Assert.Equal(ftp.CurrentDirectory.TrimEnd('/') + "/" + name, file.Path);
        ftp.Download(name, Path.Combine(local, "copy.bin"));
        ftp.Quit();

        Assert.Equal(data, File.ReadAllBytes(Path.Combine(local, "copy.bin")));
        // Mono's SslStream closes without close_notify, and vsftpd then answers 426 to the upload.
        if (ssl != SslType.ImplicitSsl) Assert.Equal(new[] { name }, uploaded);
        Assert.Equal(new[] { "copy.bin" }, downloaded);
    }

    [Fact]
    public void FileAndDirectoryCommands()
    {
        // The four lists catch each event stream apart: lines written, raw lines read, parsed
        // reply codes and the client's own messages.
        List<string> sent = new List<string>(), read = new List<string>(), output = new List<string>();
        List<FTPCode> codes = new List<FTPCode>();
        FtpClient ftp = new FtpClient("127.0.0.1", servers.FtpPort, false) { User = "user", Pass = "pass" };
        ftp.LineSent += (s, e) => sent.Add(e.Line);
        ftp.LineRead += (s, e) => read.Add(e.Line);
        ftp.ResponseReceived += (s, e) => codes.Add(e.Response.Code);
        ftp.Output += (s, e) => output.Add(e.Line);
        ftp.Connect();

        // A name with a space checks that directory commands and the tracked current directory
        // keep the whole argument.
        Assert.True(ftp.CreateDirectory("my dir"));
        Assert.True(ftp.ChangeCurrentDirectory("my dir"));
        Assert.Equal("/my dir", ftp.CurrentDirectory);
        Assert.True(ftp.CreateDirectory("sub"));
        ftp.ChangeWorkingDirectoryAndList("/my dir");
        Assert.True(ftp.listItems.Single(f => f.Name == "sub").IsDirectory);
        File.WriteAllText(Path.Combine(local, "a.txt"), "a");
        // A file that is open for reading elsewhere uploads all the same.
        using (new FileStream(Path.Combine(local, "a.txt"), FileMode.Open, FileAccess.Read, FileShare.Read))
            ftp.Upload("a.txt", Path.Combine(local, "a.txt"));
        Assert.True(ftp.FileExists("a.txt"));
        Assert.True(ftp.Rename("a.txt", "b.txt"));
        Assert.False(ftp.FileExists("a.txt"));
        Assert.Throws<Exception>(() => ftp.Rename("a.txt", "c.txt"));
        Assert.True(ftp.DeleteFile("b.txt"));
        // A second delete of the same file returns false, while renaming a missing file throws, as
        // the next lines assert.
        Assert.False(ftp.DeleteFile("b.txt"));
        Assert.True(ftp.DeleteDir("sub"));
        Assert.True(ftp.UpOneDirectory());
        Assert.Equal("/", ftp.CurrentDirectory);
        Assert.True(ftp.DeleteDir("my dir"));
        ftp.Noop();
        Assert.Equal(FTPCode.CommandOK_200, ftp.currentResponse.Code);
        // A multi-line reply is read whole, up to the line whose code is followed by a space.
        Assert.True(ftp.ExecuteCommand("FEAT"));
        Assert.Equal(211, (int)ftp.currentResponse.Code);
        Assert.Equal(2, ftp.currentResponse.FirstDigitGroup);
        Assert.StartsWith("211-", ftp.currentResponse.Message);
        Assert.Contains("\r\n211 ", ftp.currentResponse.Message);
        Assert.Equal("FEAT", ftp.LastSentCommand);
        ftp.Quit();

        Assert.False(ftp.IsConnected);
        Assert.Contains("QUIT", sent);
        Assert.StartsWith("220", read[0]);
        Assert.Contains(FTPCode.ClosingControl_221, codes);
        Assert.Contains(output, l => l.StartsWith("Connected to"));
    }

    [Fact]
    public void DownloadAndUploadResume()
    {
        byte[] data = Data(300000);
        File.WriteAllBytes(Path.Combine(servers.FtpRoot, "resume-down.bin"), data);
        // The local copy holds the first 120000 bytes and the server copy of the other file holds
        // 70000, so a correct resume must send those offsets as REST.
        File.WriteAllBytes(Path.Combine(local, "resume-down.bin"), data.Take(120000).ToArray());
        File.WriteAllBytes(Path.Combine(local, "resume-up.bin"), data);
        File.WriteAllBytes(Path.Combine(servers.FtpRoot, "resume-up.bin"), data.Take(70000).ToArray());
        List<string> sent = new List<string>();
        FtpClient ftp = Connect(SslType.None, FtpConnectionMode.Passive);
        ftp.LineSent += (s, e) => sent.Add(e.Line);

        ftp.Download("resume-down.bin", Path.Combine(local, "resume-down.bin"), true, false);
        ftp.List();
        ftp.Upload("resume-up.bin", Path.Combine(local, "resume-up.bin"), true);
        ftp.Quit();

        Assert.Equal(data, File.ReadAllBytes(Path.Combine(local, "resume-down.bin")));
        Assert.Equal(data, File.ReadAllBytes(Path.Combine(servers.FtpRoot, "resume-up.bin")));
        // Filtering on REST and comparing in order proves one REST per transfer with the exact
        // offset, and none from the List between them.
        Assert.Equal(new[] { "REST 120000", "REST 70000" }, sent.Where(l => l.StartsWith("REST")));
    }

    [Fact]
    public void DownloadPercentStaysWithin100WhenTheSizeHolds213()
    {
        // The size 213777 begins with the digits 213, the same digits as the reply code that
        // carries a file size, and the test checks that the percentage still ends at exactly 100.
        File.WriteAllBytes(Path.Combine(servers.FtpRoot, "s213777.bin"), Data(213777));
        FtpClient ftp = Connect(SslType.None, FtpConnectionMode.Passive);
        string percentAtEnd = null;
        // The 226 reply is read on the downloading thread, before the percentage is set back to 0.
        ftp.ResponseReceived += (s, e) => { if (e.Response.Code == FTPCode.ClosingData_226) percentAtEnd = ftp.TransferPercentComplete; };

        ftp.Download("s213777.bin", Path.Combine(local, "s213777.bin"));
        ftp.Quit();

        Assert.Equal("100", percentAtEnd);
    }

    [Fact]
    public void AbortTransferStopsADownload()
    {
        File.WriteAllBytes(Path.Combine(servers.FtpRoot, "large.bin"), Data(2000000));
        // The slow server takes some 20 seconds for the whole file, and its passive replies give
        // an address whose last number is over 127.
        FtpClient ftp = new FtpClient(Servers.SlowHost, servers.SlowPort, false) { User = "user", Pass = "pass" };
        ftp.Connect();
        Assert.Contains(ftp.List(), f => f.Name == "large.bin");
        Thread download = new Thread(() => ftp.Download("large.bin", Path.Combine(local, "large.bin")));
        download.Start();
        // The wait ends once the percentage leaves "0", so the abort arrives mid-transfer and not
        // before the data channel opens, with ten seconds as a limit.
        for (DateTime end = DateTime.Now.AddSeconds(10); ftp.TransferPercentComplete == "0" && DateTime.Now < end; ) Thread.Sleep(1);
        ftp.AbortTransfer();

        // At 100000 bytes a second the 2000000-byte file needs about 20 seconds, so a join within
        // 10 seconds and a shorter local file show the abort cut the transfer short.
        Assert.True(download.Join(10000));
        Assert.True(new FileInfo(Path.Combine(local, "large.bin")).Length < 2000000);
        Assert.Equal(FtpState.Ready, ftp.State);
        ftp.Quit();
    }

    [Fact]
    public void ListingLinesParseInBothStyles()
    {
        // The "total" line gives no entry, so six lines yield five files, and the checks cover
        // names with spaces, a symlink named without its target, and DOS lines with two- and
        // four-digit years.
        FTPFile[] files = new FTPFileFactory("").Parse(new[] {
            "total 8",
            "-rw-r--r--   1 owner    group        1024 Dec 13 10:15 name with spaces.txt",
            "drwxr-xr-x    2 0        0            4096 Jan  1  2025 dir",
            "lrwxrwxrwx   1 owner group 7 Mar  3 09:00 link -> target",
            "12-13-26  10:15AM       <DIR>          Windows Dir",
            "12-13-2026  01:05PM            123456 report 1.csv",
        });

        Assert.Equal(new[] { "name with spaces.txt", "dir", "link", "Windows Dir", "report 1.csv" }, files.Select(f => f.ToString()));
        // The DOS directory line has no size column, so its size reads as 0, while the symlink's
        // size is the 7 given on its line.
        Assert.Equal(new long[] { 1024, 4096, 7, 0, 123456 }, files.Select(f => f.Size));
        Assert.Equal(new[] { false, true, false, true, false }, files.Select(f => f.IsDirectory));
    }

    [Fact]
    public void SslStreamConnectionCarriesLinesBothWays()
    {
        SslStreamConnection server = new SslStreamConnection("", 0, false);
        // Port 0 lets the system choose a free port, and the returned end point gives the client
        // the real one.
        IPEndPoint endPoint = server.Listen(IPAddress.Loopback, 0);
        SslStreamConnection client = new SslStreamConnection(endPoint, false);
        List<string> read = new List<string>(), sent = new List<string>();
        bool connected = false, disconnected = false;
        client.Connected += (s, e) => connected = e.Port == endPoint.Port;
        client.LineRead += (s, e) => { lock (read) read.Add(e.Line); };
        client.LineSent += (s, e) => sent.Add(e.Line);
        client.Disconnected += (s, e) => disconnected = true;
        // AcceptClient blocks until a client arrives, so it runs on its own thread while this
        // thread connects, and the join then checks that the accept finished.
        Thread accept = new Thread(() => server.AcceptClient());
        accept.Start();

        Assert.True(client.Connect());
        Assert.True(accept.Join(5000));
        server.StopListening();
        Assert.True(client.SendLine("hello"));
        Assert.Equal("hello", server.ReadLine());
        Assert.True(client.SendLine("xyz"));
        char[] buffer = new char[3];
        // Read asks for exactly three characters and gets "xyz" without the line ending, which the
        // sent list below shows the client appended.
        Assert.Equal(3, server.Read(buffer, 3));
        Assert.Equal("xyz", new string(buffer));
        server.SendLine("abc");
        // Lines from the server reach the client's LineRead on another thread, hence the lock on
        // the list and this polling wait before the server disconnects.
        for (DateTime end = DateTime.Now.AddSeconds(5); read.Count == 0 && DateTime.Now < end; ) Thread.Sleep(10);
        server.Disconnect();
        // After its own Disconnect the server's ReadLine returns null instead of throwing.
        Assert.Null(server.ReadLine());

        Assert.True(connected);
        Assert.Equal(new[] { "hello\r\n", "xyz\r\n" }, sent);
        Assert.Equal("abc\r\n", read[0]);
        for (DateTime end = DateTime.Now.AddSeconds(5); !disconnected && DateTime.Now < end; ) Thread.Sleep(10);
        Assert.True(disconnected);
    }

    [Fact]
    public void SslStreamConnectionOverTlsReportsTheServerClosing()
    {
        // The third argument starts TLS as soon as the socket connects, which the implicit-SSL
        // port expects, and "localhost" matches the name in the server certificate.
        SslStreamConnection client = new SslStreamConnection("localhost", servers.ImplicitPort, true);
        List<string> read = new List<string>();
        bool disconnected = false;
        client.LineRead += (s, e) => { lock (read) read.Add(e.Line); };
        client.Disconnected += (s, e) => disconnected = true;

        Assert.True(client.Connect());
        Assert.True(client.SendLine("QUIT"));
        // vsftpd answers QUIT with 221 and closes the connection, so the wait ends when the client
        // notices the close and raises Disconnected.
        for (DateTime end = DateTime.Now.AddSeconds(10); !disconnected && DateTime.Now < end; ) Thread.Sleep(10);

        Assert.True(disconnected);
        Assert.False(client.IsConnected);
        lock (read) Assert.Contains(read, l => l.StartsWith("221"));
    }
}
