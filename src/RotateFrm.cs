/*
 * Dialog that previews a rotation angle on the first image and collects that angle and an output
 * folder. On load, the image at Program.strFirstFile is read into img and shown. Each trackbar
 * scroll draws a rotated preview into a new bitmap and disposes the previous preview, but never
 * img. OK checks the save path, disposes img and writes the trackbar angle and the trimmed path
 * into Program's static fields; cancel disposes img without touching those fields.
 * GetRotateFlipType maps a list index to a RotateFlipType in the same order as the labels
 * InitCombobox adds.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

#pragma warning disable 1591, CS1591, CS0108
namespace PicBatProcess
{
    /// <summary>
    /// 图片翻转设置界面。
    /// </summary>
    public class RotateFrm : Form
    {
        private IContainer components;
        private PictureBox picRotate;
        private TrackBar MainTrackbar;
        private Button btnCancel;
        private Button btnOK;
        private ToolTip toolTip1;
        private Label label1;
        private TextBox txtPicSavePath;
        private Button btnOpen;
        /// <summary>
        /// Source image loaded in RotateFrm_Load; it stays null when no first file is set, and is
        /// disposed by OK or cancel rather than by the preview code.
        /// </summary>
        private Image img;

        public RotateFrm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 初始化组合框显示值
        /// </summary>
        /// <param name="cb">组合框</param>
        private void InitCombobox(ComboBox cb)
        {
            // The order of these labels matches the cases in GetRotateFlipType, so index 0 here
            // maps to case 0 there.
            cb.Items.Add("翻转90度");
            cb.Items.Add("水平翻转90度");
            cb.Items.Add("垂直翻转90度");
            cb.Items.Add("水平垂直翻转90度");
            cb.Items.Add("翻转180度");
            cb.Items.Add("水平翻转180度");
            cb.Items.Add("垂直翻转180度");
            cb.Items.Add("水平垂直翻转180度");
            cb.Items.Add("翻转270度");
            cb.Items.Add("水平翻转270度");
            cb.Items.Add("垂直翻转270度");
            cb.Items.Add("水平垂直翻转270度");

            //默认显示翻转90
            cb.SelectedIndex = 0;
        }

        /// <summary>
        /// 控制取消按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            if (img != null)
            {
                img.Dispose();
                img = null;
            }

            this.Hide();
            this.Dispose();
            Close();
        }

        /// <summary>
        /// 控制旋转角度trackbar
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MainTrackbar_Scroll(object sender, EventArgs e)
        {
            //显示角度
            toolTip1.SetToolTip(MainTrackbar, MainTrackbar.Value.ToString()); 

            // Without a loaded image, only the tooltip is updated.
            if (img == null)
            {
                return;
            }

            // Each scroll draws from img again rather than from the previous preview, so angles do
            // not add up across scrolls.
            Bitmap bitmap = new Bitmap(picRotate.Width, picRotate.Height);//新建一个位图类
            Graphics g = Graphics.FromImage(bitmap);
            // Moving the origin to the box centre makes the rotation turn about that point. For a
            // 528x328 box the origin is (264,164), and the image is drawn 176x109 with its
            // top-left corner there, then turned by Value degrees (-360 to 360).
            g.TranslateTransform(picRotate.Width / 2, picRotate.Height / 2);  //设置对象进行旋转的中心 
            g.RotateTransform(MainTrackbar.Value);       //设置旋转的角度
            g.DrawImage(img, 0, 0, picRotate.Width / 3, picRotate.Height / 3);    //画出旋转的图像

            //释放上一次的预览位图，原图img留给确定和取消释放
            Image oldImage = picRotate.Image;
            picRotate.Image = bitmap;
            // On the first scroll the old image is img itself, set in RotateFrm_Load, so it is
            // kept for later redraws; later scrolls dispose the previous preview bitmap.
            if (oldImage != null && oldImage != img)
            {
                oldImage.Dispose();
            }
            g.Dispose();
            g = null;
        }

        private void RotateFrm_Load(object sender, EventArgs e)
        {
            if (Program.strFirstFile == string.Empty)
            {
                return;
            }

            // Image.FromFile keeps the file open until img is disposed by OK or cancel.
            img = Image.FromFile(Program.strFirstFile);
            picRotate.Image = img;
        }

        /// <summary>
        /// 根据索引值获取旋转方式
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        private RotateFlipType GetRotateFlipType(int index)
        {
            // Indices outside 0 to 11 fall through to default and return RotateNoneFlipNone.
            RotateFlipType type = RotateFlipType.RotateNoneFlipNone;

            switch (index)
            {
                case 0:
                    //翻转90度
                    type = RotateFlipType.Rotate90FlipNone;
                    break;
                case 1:
                    //水平翻转90度
                    type = RotateFlipType.Rotate90FlipX;
                    break;
                case 2:
                    //垂直翻转90度
                    type = RotateFlipType.Rotate270FlipX;
                    break;
                // Several labels share one result because a flip plus a rotation equals another
                // rotation: flipping both ways and then rotating 90 degrees is the same as
                // Rotate270FlipNone.
                case 3:
                    //水平垂直翻转90度
                    type = RotateFlipType.Rotate270FlipNone;
                    break;
                case 4:
                    //翻转180度
                    type = RotateFlipType.Rotate180FlipNone;
                    break;
                case 5:
                    //水平翻转180度
                    type = RotateFlipType.Rotate180FlipX;
                    break;
                case 6:
                    //垂直翻转180度
                    type = RotateFlipType.RotateNoneFlipX;
                    break;
                // A 180 degree rotation and a flip both ways cancel out, so this case returns the
                // unchanged orientation.
                case 7:
                    //水平垂直翻转180度
                    type = RotateFlipType.RotateNoneFlipNone;
                    break;
                case 8:
                    //翻转270度
                    type = RotateFlipType.Rotate270FlipNone;
                    break;
                case 9:
                    //水平翻转270度
                    type = RotateFlipType.Rotate270FlipX;
                    break;
                case 10:
                    //垂直翻转270度
                    type = RotateFlipType.Rotate90FlipX;
                    break;
                case 11:
                    //水平垂直翻转270度
                    type = RotateFlipType.Rotate90FlipNone;
                    break;

                default:
                    break;
            }

            return type;
        }
        
        /// <summary>
        /// 控制确认按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnOK_Click(object sender, EventArgs e)
        {
            // The path is checked before img is disposed, so an empty path leaves the preview and
            // the source image usable.
            if (txtPicSavePath.Text == string.Empty)
            {
                MessageBox.Show("图片输出路径不能为空");
                return;
            }

            this.DialogResult = DialogResult.OK;

            if (img != null)
            {
                img.Dispose();
                img = null;
            }
            // The stored angle is the raw trackbar value, from -360 to 360, not a RotateFlipType.
            Program.nPicRotateAngle = MainTrackbar.Value;
            Program.strPicSavePath = txtPicSavePath.Text.Trim();

            this.Hide();
            this.Dispose();
            Close();
        }

        /// <summary>
        /// 控制打开文件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnOpen_Click(object sender, EventArgs e)
        {
            CommDlg dlg = new CommDlg();
            txtPicSavePath.Text = dlg.GetFolderPath("设置图片输出路径");
        }

        protected override void Dispose(bool disposing)
        {
            // components holds toolTip1, so disposing it releases the tooltip along with the form.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new Container();
            this.picRotate = new PictureBox();
            this.MainTrackbar = new TrackBar();
            this.btnCancel = new Button();
            this.btnOK = new Button();
            this.toolTip1 = new ToolTip(this.components);
            this.label1 = new Label();
            this.txtPicSavePath = new TextBox();
            this.btnOpen = new Button();
            ((ISupportInitialize)(this.picRotate)).BeginInit();
            ((ISupportInitialize)(this.MainTrackbar)).BeginInit();
            this.SuspendLayout();
            // 
            // picRotate
            // 
            this.picRotate.Dock = DockStyle.Top;
            this.picRotate.Location = new Point(0, 0);
            this.picRotate.Name = "picRotate";
            this.picRotate.Size = new Size(528, 328);
            this.picRotate.SizeMode = PictureBoxSizeMode.Zoom;
            this.picRotate.TabIndex = 0;
            this.picRotate.TabStop = false;
            // 
            // MainTrackbar
            // 
            this.MainTrackbar.AutoSize = false;
            this.MainTrackbar.Dock = DockStyle.Top;
            this.MainTrackbar.Location = new Point(0, 328);
            this.MainTrackbar.Maximum = 360;
            this.MainTrackbar.Minimum = -360;
            this.MainTrackbar.Name = "MainTrackbar";
            this.MainTrackbar.Size = new Size(528, 27);
            this.MainTrackbar.TabIndex = 1;
            this.MainTrackbar.TickStyle = TickStyle.None;
            this.MainTrackbar.Scroll += new EventHandler(this.MainTrackbar_Scroll);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new Point(332, 391);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(75, 23);
            this.btnCancel.TabIndex = 9;
            this.btnCancel.Text = "取消";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
            // 
            // btnOK
            // 
            this.btnOK.Location = new Point(117, 391);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new Size(75, 23);
            this.btnOK.TabIndex = 8;
            this.btnOK.Text = "确定";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new Point(13, 362);
            this.label1.Name = "label1";
            this.label1.Size = new Size(89, 12);
            this.label1.TabIndex = 10;
            this.label1.Text = "图片保存路径：";
            // 
            // txtPicSavePath
            // 
            this.txtPicSavePath.Location = new Point(108, 359);
            this.txtPicSavePath.Name = "txtPicSavePath";
            this.txtPicSavePath.ReadOnly = true;
            this.txtPicSavePath.Size = new Size(319, 21);
            this.txtPicSavePath.TabIndex = 11;
            // 
            // btnOpen
            // 
            this.btnOpen.Location = new Point(441, 357);
            this.btnOpen.Name = "btnOpen";
            this.btnOpen.Size = new Size(75, 23);
            this.btnOpen.TabIndex = 12;
            this.btnOpen.Text = "打开";
            this.btnOpen.UseVisualStyleBackColor = true;
            this.btnOpen.Click += new EventHandler(this.btnOpen_Click);
            // 
            // RotateFrm
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(528, 426);
            this.Controls.Add(this.btnOpen);
            this.Controls.Add(this.txtPicSavePath);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.MainTrackbar);
            this.Controls.Add(this.picRotate);
            this.Name = "RotateFrm";
            this.Text = "图片翻转设置";
            this.Load += new EventHandler(this.RotateFrm_Load);
            ((ISupportInitialize)(this.picRotate)).EndInit();
            ((ISupportInitialize)(this.MainTrackbar)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
#pragma warning restore 1591, CS1591, CS0108
