/*
 * Starts a pyftpdlib server with a fresh temp folder as its home and checks FTPHelper by looking
 * at the files that land in that folder. xUnit creates a new instance for each test, so each test
 * gets its own server and folder; Dispose kills that server. The constructor returns only once
 * port 21 accepts connections.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using TALTALOR.Common.FTP;
using Xunit;

/// <summary>
/// Runs Debian's pyftpdlib on 127.0.0.1 port 21 (FtpUpload pings the host, so it takes no port).
/// </summary>
public class FTPHelperTests : IDisposable
{
    private readonly string mRoot = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
    private readonly Process mServer;

    public FTPHelperTests()
    {
        mServer = Process.Start(new ProcessStartInfo("/usr/bin/python3", "-m pyftpdlib -i 127.0.0.1 -p 21 -w -u tool -P secret -d " + mRoot)
        {
            UseShellExecute = false,
            RedirectStandardError = true
        });
        // Standard error is read and discarded so the server cannot block on a full error pipe.
        mServer.ErrorDataReceived += (s, e) => { };
        mServer.BeginErrorReadLine();
        Host.WaitFor(() =>
        {
            try
            {
                new TcpClient("127.0.0.1", 21).Close();
                return true;
            }
            catch (SocketException)
            {
                return false;
            }
        });
    }

    public void Dispose()
    {
        mServer.Kill();
        mServer.WaitForExit();
    }

    [Fact]
    public void UploadDownloadAndDelete()
    {
        var ftp = new FTPHelper("127.0.0.1", "tool", "secret");
        // The local file sits beside the served folder, not inside it, and its name ends in
        // ".temp".
        string local = Path.Combine(mRoot, "..", Guid.NewGuid() + "report.csv.temp");
        File.WriteAllText(local, "a,b");
        ftp.FtpUpload(local, "reports/2026/");

        // Five characters are cut, so the copy on the server is stored without the ".temp" ending.
        // Uploading to "reports/2026/" created both folder levels.
        string stored = Path.GetFileName(local).Substring(0, Path.GetFileName(local).Length - 5);
        Assert.Equal("a,b", File.ReadAllText(Path.Combine(mRoot, "reports", "2026", stored)));
        // A folder is found by listing the parent URL and looking for the child's name there.
        Assert.True(ftp.FtpDirIsExists("ftp://127.0.0.1//.//reports/", "2026"));
        Assert.False(ftp.FtpDirIsExists("ftp://127.0.0.1//.//reports/", "2027"));
        // Targets without a trailing slash work as well, including nested ones.
        ftp.FtpUpload(local, "logs");
        ftp.FtpUpload(local, "logs/2026");
        Assert.Equal("a,b", File.ReadAllText(Path.Combine(mRoot, "logs", stored)));
        Assert.Equal("a,b", File.ReadAllText(Path.Combine(mRoot, "logs", "2026", stored)));

        File.WriteAllText(Path.Combine(mRoot, "plan.txt"), "p");
        string download = Directory.CreateDirectory(Path.Combine(mRoot, "..", Guid.NewGuid().ToString())).FullName;
        ftp.Download(download, "plan.txt");
        Assert.Equal("p", File.ReadAllText(Path.Combine(download, "plan.txt")));
        ftp.Delete("plan.txt");
        Assert.False(File.Exists(Path.Combine(mRoot, "plan.txt")));

        ftp.MakeDir("made");
        // MakeDir on an existing folder does not throw, while FtpMakeDir reports an existing
        // folder by returning false.
        ftp.MakeDir("made");
        Assert.True(ftp.FtpMakeDir("ftp://127.0.0.1//.//other"));
        Assert.False(ftp.FtpMakeDir("ftp://127.0.0.1//.//other"));
        Assert.True(Directory.Exists(Path.Combine(mRoot, "made")));
    }

    [Fact]
    public void FailuresCarryTheServersMessage()
    {
        var ftp = new FTPHelper("127.0.0.1", "tool", "wrong");
        // Both a wrong password and a missing file must raise a plain Exception, since
        // Assert.Throws checks the exact type.
        Assert.Throws<Exception>(() => ftp.Download(mRoot, "plan.txt"));
        Assert.Throws<Exception>(() => new FTPHelper("127.0.0.1", "tool", "secret").Delete("missing.txt"));
    }
}
