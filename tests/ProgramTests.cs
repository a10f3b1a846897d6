/*
 * End-to-end tests that run Program.Main on real picture files in fresh temp folders. Each test
 * fills in the dialog's controls and presses OK, then opens the output files to check their
 * format, size and pixels.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace PicBatProcess.Tests
{
    public class ProgramTests
    {
        [Fact]
        public void Convert_SavesEachPictureInChosenFormat()
        {
            string strDir = Dialogs.NewFolder();
            string strOut = Dialogs.NewFolder();
            string strPng = Path.Combine(strDir, "a.png");
            string strBmp = Path.Combine(strDir, "b.bmp");
            using (Bitmap bitmap = new Bitmap(30, 20)) bitmap.Save(strPng, ImageFormat.Png);
            using (Bitmap bitmap = new Bitmap(40, 10)) bitmap.Save(strBmp, ImageFormat.Bmp);

            // Index 2 selects gif in Program's format arrays, so the png input and the bmp input
            // must both come out as .gif files with unchanged sizes.
            Dialogs.RunMain(new[] { "convert", strPng, strBmp }, frm =>
            {
                ((ConverterFrm)frm).cbPicFormats.SelectedIndex = 2;
                Dialogs.Field<TextBox>(frm, "txtFolderPath").Text = strOut;
                Dialogs.Click(frm, "btnOK_Click");
            });

            using (Image img = Image.FromFile(Path.Combine(strOut, "a.gif")))
            {
                Assert.Equal(ImageFormat.Gif, img.RawFormat);
                Assert.Equal(new Size(30, 20), img.Size);
            }
            using (Image img = Image.FromFile(Path.Combine(strOut, "b.gif")))
            {
                Assert.Equal(ImageFormat.Gif, img.RawFormat);
                Assert.Equal(new Size(40, 10), img.Size);
            }
        }

        [Fact]
        public void Rotate_TurnsPictureClockwiseOnCanvasThatHoldsIt()
        {
            string strDir = Dialogs.NewFolder();
            string strOut = Dialogs.NewFolder();
            string strPng = Path.Combine(strDir, "a.png");
            using (Bitmap bitmap = new Bitmap(200, 100))
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                g.Clear(Color.Blue);
                // A red 20x20 block in the top-left corner of a blue 200x100 picture shows the
                // orientation after rotation.
                g.FillRectangle(Brushes.Red, 0, 0, 20, 20);
                bitmap.Save(strPng, ImageFormat.Png);
            }

            Dialogs.RunMain(new[] { "rotate", strPng }, frm =>
            {
                Dialogs.Field<TrackBar>(frm, "MainTrackbar").Value = 90;
                Dialogs.Field<TextBox>(frm, "txtPicSavePath").Text = strOut;
                Dialogs.Click(frm, "btnOK_Click");
            });

            using (Bitmap img = new Bitmap(Path.Combine(strOut, "a.png")))
            {
                Assert.Equal(ImageFormat.Png, img.RawFormat);
                // At 90 degrees the canvas swaps to 100 wide by 200 high, and the png format is
                // kept.
                Assert.Equal(new Size(100, 200), img.Size);
                // 左上角的红块顺时针转到右上角
                Assert.Equal(Color.Red.ToArgb(), img.GetPixel(90, 10).ToArgb());
                // Output pixel (10,10) maps back to source pixel (10,89), which lies in the blue
                // area.
                Assert.Equal(Color.Blue.ToArgb(), img.GetPixel(10, 10).ToArgb());
            }
        }
    }
}
