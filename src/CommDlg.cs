/*
 * Shows a folder picker with the given caption and returns the chosen path, or an empty string
 * when the user does not confirm with OK; the dialog is disposed in both cases.
 */
using System.Windows.Forms;

namespace PicBatProcess
{
    /// <summary>
    /// 通用对话框。
    /// </summary>
    public class CommDlg
    {
        /// <summary>
        /// 选择文件夹
        /// </summary>
        /// <param name="description">对话框上的说明</param>
        /// <returns>选中的文件夹，取消时为空字符串</returns>
        public string GetFolderPath(string description)
        {
            using (FolderBrowserDialog dlg = new FolderBrowserDialog())
            {
                dlg.Description = description;
                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    return dlg.SelectedPath;
                }
            }

            return string.Empty;
        }
    }
}
