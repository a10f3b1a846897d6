/*
 * Runs the upgrade window against a Python stub server. xUnit creates a new instance for each
 * test, so each test gets its own site folder, port and server, and Dispose kills that server.
 * Tests write Version.txt and the program file into the site folder, then check what
 * CheckNewVersion returns and what UpdateMe leaves under the startup folder.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;
using Xunit;

namespace PicBatProcess.Tests
{
    /// <summary>
    /// 通过stubs/update_server.py（更新网站的替身）测试升级。
    /// </summary>
    public class UpgradeMeTests : IDisposable
    {
        private readonly string strSiteDir;
        private readonly Process server;

        public UpgradeMeTests()
        {
            string strRoot = Dialogs.NewFolder();
            // The stub is given the root folder, and the tests put the site's files in this
            // subfolder.
            strSiteDir = Path.Combine(strRoot, "Software", "PicBatProcess");
            Directory.CreateDirectory(strSiteDir);

            // Binding to port 0 lets the system choose a free port; the listener is stopped at
            // once so the stub can bind that port.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int nPort = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();

            string strScript = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "update_server.py");
            server = Process.Start(new ProcessStartInfo("python3", "\"" + strScript + "\" \"" + strRoot + "\" " + nPort) { UseShellExecute = false });
            // Polls up to 100 times at 100 ms, about 10 seconds in all, until a connection
            // succeeds; if none does, the constructor carries on.
            for (int i = 0; i < 100; i++)
            {
                try
                {
                    using (new TcpClient("127.0.0.1", nPort)) break;
                }
                catch (SocketException)
                {
                    System.Threading.Thread.Sleep(100);
                }
            }
            // 与http_proxy相同：UpgradeMe的地址经本机的替身应答
            WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + nPort);
        }

        public void Dispose()
        {
            server.Kill();
        }

        [Fact]
        public void CheckNewVersion_IsTrueOnlyWhenSiteHasNoNewerVersion()
        {
            using (UpgradeMe frm = new UpgradeMe())
            {
                File.WriteAllText(Path.Combine(strSiteDir, "Version.txt"), typeof(UpgradeMe).Assembly.GetName().Version.ToString());
                Assert.True(frm.CheckNewVersion());

                File.WriteAllText(Path.Combine(strSiteDir, "Version.txt"), "1.0.0.1");
                Assert.False(frm.CheckNewVersion());
            }
        }

        [Fact]
        public void UpdateMe_PutsServedProgramUnderStartupPath_InPlaceOfEarlierUpdate()
        {
            File.WriteAllText(Path.Combine(strSiteDir, "Version.txt"), "1.0.0.1");
            File.WriteAllText(Path.Combine(strSiteDir, "PicBatProcess.exe"), "new build");
            string strNewExe = Path.Combine(Application.StartupPath, "PicBatProcess", "PicBatProcess.exe");
            // Removes any file left by an earlier run so the first read sees only this download.
            File.Delete(strNewExe);

            RunUpdateMe();
            string strText = File.ReadAllText(strNewExe);

            File.WriteAllText(Path.Combine(strSiteDir, "PicBatProcess.exe"), "newer build");
            RunUpdateMe();
            string strNewerText = File.ReadAllText(strNewExe);
            // Deleted before the asserts so a failing check leaves no file behind.
            File.Delete(strNewExe);

            Assert.Equal("new build", strText);
            Assert.Equal("newer build", strNewerText);
        }

        [Fact]
        public void UpdateMe_FailedDownload_PutsNothingUnderStartupPath()
        {
            File.WriteAllText(Path.Combine(strSiteDir, "Version.txt"), "1.0.0.1");
            string strNewExe = Path.Combine(Application.StartupPath, "PicBatProcess", "PicBatProcess.exe");
            File.Delete(strNewExe);

            RunUpdateMe();

            Assert.False(File.Exists(strNewExe));
        }

        /// <summary>
        /// 运行UpdateMe并关闭弹出的消息框；消息框之后或30秒后关闭窗体
        /// </summary>
        private static void RunUpdateMe()
        {
            UpgradeMe frm = new UpgradeMe();
            DateTime deadline = DateTime.Now.AddSeconds(30);
            bool bShownBox = false;
            using (Timer timer = new Timer { Interval = 200 })
            {
                timer.Tick += (s, e) =>
                {
                    if (bShownBox || DateTime.Now > deadline)
                    {
                        frm.Close();
                    }
                    // ToList takes a snapshot because closing a form removes it from OpenForms;
                    // setting bShownBox makes the next tick close frm.
                    foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f != frm).ToList())
                    {
                        box.Close();
                        bShownBox = true;
                    }
                };
                // UpdateMe starts only once the form is shown, inside the loop of Application.Run,
                // so the timer can close the message boxes it shows.
                frm.Shown += (s, e) => frm.UpdateMe();
                timer.Start();
                Application.Run(frm);
            }
        }
    }
}
