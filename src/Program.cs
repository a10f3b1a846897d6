/*
 * Reads a mode from the first command-line argument and treats the rest as picture paths. Convert
 * and rotate each show a settings dialog and process every file only when that dialog returns OK.
 * Processing reads the static fields as its settings, so the format index and output folder must
 * be valid by then. Conversion re-encodes each picture under its base name; rotation redraws it on
 * a canvas that fits the turned picture and keeps its format and file name.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace PicBatProcess
{
    /// <summary>
    /// 程序入口及各设置界面传递的设置值。
    /// </summary>
    static class Program
    {
        /// <summary>
        /// 输出图片格式的索引，顺序同ConverterFrm.InitPicFormats
        /// </summary>
        public static int nPicFormatIndex;
        /// <summary>
        /// 图片输出路径
        /// </summary>
        public static string strPicSavePath = string.Empty;
        /// <summary>
        /// 第一张图片，用于翻转预览；没有图片时为空字符串
        /// </summary>
        public static string strFirstFile = string.Empty;
        /// <summary>
        /// 图片旋转角度，正值为顺时针
        /// </summary>
        public static int nPicRotateAngle;

        /// <summary>
        /// 输出图片的扩展名，顺序同ConverterFrm.InitPicFormats
        /// </summary>
        private static readonly string[] strPicExts = { "jpg", "png", "gif", "bmp", "tif", "wmf", "emf" };
        /// <summary>
        /// 输出图片的格式，顺序同ConverterFrm.InitPicFormats
        /// </summary>
        private static readonly ImageFormat[] picFormats = { ImageFormat.Jpeg, ImageFormat.Png, ImageFormat.Gif, ImageFormat.Bmp, ImageFormat.Tiff, ImageFormat.Wmf, ImageFormat.Emf };

        /// <summary>
        /// 应用程序的主入口点：convert 图片...、rotate 图片... 或 upgrade
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            // With no arguments the command is empty and falls through to the usage message;
            // Skip(1) then yields an empty array, so no file is touched.
            string strCommand = args.Length > 0 ? args[0] : string.Empty;
            string[] strFiles = args.Skip(1).ToArray();

            if (strCommand == "convert")
            {
                if (new ConverterFrm().ShowDialog() == DialogResult.OK)
                {
                    ConvertPics(strFiles);
                }
            }
            else if (strCommand == "rotate")
            {
                if (strFiles.Length > 0)
                {
                    // Set before the dialog is created so the rotate dialog can preview the first
                    // picture; it stays empty when no files were passed.
                    strFirstFile = strFiles[0];
                }
                if (new RotateFrm().ShowDialog() == DialogResult.OK)
                {
                    RotatePics(strFiles);
                }
            }
            else if (strCommand == "upgrade")
            {
                Application.Run(new UpgradeMe());
            }
            else
            {
                MessageBox.Show("用法：PicBatProcess.exe convert|rotate 图片... 或 PicBatProcess.exe upgrade");
            }
        }

        /// <summary>
        /// 按nPicFormatIndex的格式把图片转换到strPicSavePath
        /// </summary>
        /// <param name="strFiles">图片文件</param>
        public static void ConvertPics(string[] strFiles)
        {
            foreach (string strFile in strFiles)
            {
                using (Image img = Image.FromFile(strFile))
                {
                    // The index picks both the extension and the encoder from two parallel arrays,
                    // so their order must match; for example, index 2 writes a.png as a.gif.
                    string strSaveFile = Path.Combine(strPicSavePath, Path.GetFileNameWithoutExtension(strFile) + "." + strPicExts[nPicFormatIndex]);
                    img.Save(strSaveFile, picFormats[nPicFormatIndex]);
                }
            }
        }

        /// <summary>
        /// 把图片绕中心旋转nPicRotateAngle度，按原格式保存到strPicSavePath
        /// </summary>
        /// <param name="strFiles">图片文件</param>
        public static void RotatePics(string[] strFiles)
        {
            double angle = nPicRotateAngle * Math.PI / 180;
            double cos = Math.Abs(Math.Cos(angle));
            double sin = Math.Abs(Math.Sin(angle));

            foreach (string strFile in strFiles)
            {
                using (Image img = Image.FromFile(strFile))
                {
                    //刚好放下旋转后整张图片的画布
                    int nWidth = (int)Math.Round(img.Width * cos + img.Height * sin);
                    // Taking absolute values lets one formula serve any angle. For 200x100 at 90
                    // degrees, cos rounds away and sin is 1, giving 100 wide by 200 high; at 45
                    // degrees the canvas is about 212 square.
                    int nHeight = (int)Math.Round(img.Width * sin + img.Height * cos);

                    using (Bitmap bitmap = new Bitmap(nWidth, nHeight))
                    using (Graphics g = Graphics.FromImage(bitmap))
                    {
                        // Moving the origin to the canvas centre, rotating, and then drawing the
                        // picture centred on that origin turns it about its own centre; positive
                        // angles turn clockwise because y points down.
                        g.TranslateTransform(nWidth / 2f, nHeight / 2f);
                        g.RotateTransform(nPicRotateAngle);
                        g.DrawImage(img, -img.Width / 2f, -img.Height / 2f, img.Width, img.Height);

                        bitmap.Save(Path.Combine(strPicSavePath, Path.GetFileName(strFile)), img.RawFormat);
                    }
                }
            }
        }
    }
}
