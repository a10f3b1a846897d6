/*
 * Shows a small form that compares a published version string with the running application's
 * version and, when the published one is newer, downloads a replacement executable. The check
 * button and UpdateMe both call CheckNewVersion, which returns true when no upgrade is needed.
 * UpdateMe starts an asynchronous WebClient download into the ApplicationData folder, and progress
 * events drive MainPB. The completion handler then moves the downloaded file, whose path travels
 * as the user state, into a PicBatProcess folder under the startup path and closes the form.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Net;

namespace PicBatProcess
{
    public class UpgradeMe : Form
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ProgressBar MainPB;
        private System.Windows.Forms.Button btnCheckUpgrade;
        private System.Windows.Forms.Button btnUpgradeMe;

        public UpgradeMe()
        {
            InitializeComponent();
        }

        private void btnCheckUpgrade_Click(object sender, EventArgs e)
        {
            // A true result means the local version is current or newer, so the first message
            // reports being up to date.
            if (CheckNewVersion())
            {
                MessageBox.Show("目前是最新版本");
            }
            else
            {
                MessageBox.Show("目前不是最新版本，请升级到最新版本");
            }
        }

        private void btnUpgradeMe_Click(object sender, EventArgs e)
        {
            UpdateMe();
        }

        public void UpdateMe()
        {
            // The method stops only when the check finds no newer version; a failed download or a
            // version string without four parts returns false, so the download goes ahead.
            if (CheckNewVersion())
            {
                MessageBox.Show("目前是最新版本");
                return;
            }
            string updateMeFilePath="http://updates.example/Software/PicBatProcess/PicBatProcess.exe";

            // The file is first downloaded into a per-user ApplicationData folder, and the
            // completion handler moves it later.
            string newExePath = System.Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) +"\\PicBatProcess\\PicBatProcess.exe";
            if (!Directory.Exists(Path.GetDirectoryName(newExePath)))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(newExePath));
            }
            WebClient wc = new WebClient();
            wc.DownloadFileCompleted += new System.ComponentModel.AsyncCompletedEventHandler(wc_DownloadFileCompleted);
            wc.DownloadProgressChanged += new DownloadProgressChangedEventHandler(wc_DownloadProgressChanged);
            // The destination path is also passed as the user state, so the completion handler
            // knows which file to move.
            wc.DownloadFileAsync(new Uri(updateMeFilePath), newExePath, newExePath);

        }
        void wc_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            try
            {
                MainPB.Minimum = 0;
                // The long byte counts are cast to int, and any exception from setting the bar is
                // swallowed, so a progress update never shows an error.
                MainPB.Maximum = (int)e.TotalBytesToReceive;
                MainPB.Value = (int)e.BytesReceived;
            }
            catch (Exception)
            {

            }
        }

        void wc_DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
        {
            try
            {
                //下载失败或取消时不替换文件
                if (e.Error != null)
                {
                    MessageBox.Show(e.Error.Message);
                    return;
                }
                // The final location differs from the download location and sits under the folder
                // the application started from.
                string newExePath = Application.StartupPath + "\\PicBatProcess\\PicBatProcess.exe";
                if (!Directory.Exists(Path.GetDirectoryName(newExePath)))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(newExePath));
                }
                //替换上次升级留下的文件
                if (File.Exists(newExePath))
                {
                    // Deleting first is needed because File.Move throws when the destination
                    // already exists.
                    File.Delete(newExePath);
                }
                // UserState holds the download path set in UpdateMe.
                File.Move(e.UserState.ToString(), newExePath);
                MessageBox.Show("最新版文件路径： " + newExePath);
                this.Close();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        public bool CheckNewVersion()
        {
            string versionPath = @"http://updates.example/Software/PicBatProcess/Version.txt";
            WebClient wc = new WebClient();
            string webVersionText = null;
            try
            {
                webVersionText = wc.DownloadString(new Uri(versionPath));
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }

            // Missing or empty text, including the case where the download above failed and showed
            // its error, counts as needing an upgrade.
            if (webVersionText==null || webVersionText == string.Empty)
            {
                return false;
            }

            string[] webVersion= webVersionText.Split('.');
            if(webVersion.Length==4)
            {
                int web1= Convert.ToInt32(webVersion[0]);
                int web2= Convert.ToInt32(webVersion[1]);
                int web3= Convert.ToInt32(webVersion[2]);
                int web4= Convert.ToInt32(webVersion[3]);
                int local1,local2,local3,local4;
                string[] localVersion= Application.ProductVersion.Split('.');
                local1= Convert.ToInt32(localVersion[0]);
                local2= Convert.ToInt32(localVersion[1]);
                local3= Convert.ToInt32(localVersion[2]);
                local4= Convert.ToInt32(localVersion[3]);

                if(web1>local1)
                {
                    return false;
                }
                else if (web1 == local1)
                {
                    if (web2 > local2)
                    {
                        return false;
                    }
                    else if (web2 == local2)
                    {
                        if (web3 > local3)
                        {
                            return false;
                        }
                        else if (web3 == local3)
                        {
                            if (web4 > local4)
                            {
                                return false;
                            }
                            else
                            { 
                                return true;
                            }
                        }

                    }
                }
                //网站版本比本地旧
                return true;
            }

            return false;
        }

        protected override void Dispose(bool disposing)
        {
            // The designer container is released only on an explicit Dispose, not from a
            // finalizer.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the bar and both buttons and wires their Click handlers to the methods above.
        /// </summary>
        private void InitializeComponent()
        {
            this.MainPB = new System.Windows.Forms.ProgressBar();
            this.btnCheckUpgrade = new System.Windows.Forms.Button();
            this.btnUpgradeMe = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // MainPB
            // 
            this.MainPB.Location = new System.Drawing.Point(12, 24);
            this.MainPB.Name = "MainPB";
            this.MainPB.Size = new System.Drawing.Size(397, 23);
            this.MainPB.TabIndex = 0;
            // 
            // btnCheckUpgrade
            // 
            this.btnCheckUpgrade.Location = new System.Drawing.Point(13, 71);
            this.btnCheckUpgrade.Name = "btnCheckUpgrade";
            this.btnCheckUpgrade.Size = new System.Drawing.Size(75, 23);
            this.btnCheckUpgrade.TabIndex = 1;
            this.btnCheckUpgrade.Text = "检查更新";
            this.btnCheckUpgrade.UseVisualStyleBackColor = true;
            this.btnCheckUpgrade.Click += new System.EventHandler(this.btnCheckUpgrade_Click);
            // 
            // btnUpgradeMe
            // 
            this.btnUpgradeMe.Location = new System.Drawing.Point(334, 71);
            this.btnUpgradeMe.Name = "btnUpgradeMe";
            this.btnUpgradeMe.Size = new System.Drawing.Size(75, 23);
            this.btnUpgradeMe.TabIndex = 2;
            this.btnUpgradeMe.Text = "更新";
            this.btnUpgradeMe.UseVisualStyleBackColor = true;
            this.btnUpgradeMe.Click += new System.EventHandler(this.btnUpgradeMe_Click);
            // 
            // UpgradeMe
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(421, 104);
            this.Controls.Add(this.btnUpgradeMe);
            this.Controls.Add(this.btnCheckUpgrade);
            this.Controls.Add(this.MainPB);
            this.Name = "UpgradeMe";
            this.Text = "升级图像批量处理大师";
            this.ResumeLayout(false);
        }
    }
}
