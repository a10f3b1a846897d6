/*
 * Dialog that collects an output image format and an output folder for batch conversion. The
 * constructor builds the controls first and then fills the format list, so the combo box already
 * has items and a selection when it is shown. The open button fills the read-only path box from a
 * folder dialog. The OK button refuses an empty path, then writes the format index and the trimmed
 * path into Program's static fields and closes with DialogResult.OK. Cancel closes with
 * DialogResult.Cancel and leaves those fields untouched.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

#pragma warning disable 1591, CS1591, CS0108
namespace PicBatProcess
{
    /// <summary>
    /// 图片转换设置界面。
    /// </summary>
    public class ConverterFrm : Form
    {
        private IContainer components;
        private Label label1;
        private Label label2;
        private TextBox txtFolderPath;
        private Button btnOpenFolder;
        private Button btnOK;
        private Button btnCancel;
        public ComboBox cbPicFormats;

        public ConverterFrm()
        {
            InitializeComponent();

            InitPicFormats(cbPicFormats);
        }

        /// <summary>
        /// 初始化图片格式下拉列表
        /// </summary>
        /// <param name="cb"></param>
        private void InitPicFormats(ComboBox cb)
        {
            List<string> nameList = new List<string>();
            nameList.Add("jpg图片");
            nameList.Add("png图片");
            nameList.Add("gif图片");
            nameList.Add("bmp图片");
            nameList.Add("tif图片");
            nameList.Add("wmf图片");
            nameList.Add("emf图片");            

            // Items go in list order, so the index later stored in Program.nPicFormatIndex is the
            // position here: 0 is jpg, 1 is png, and so on up to 6 for emf. Reordering this list
            // changes what a stored index means.
            cb.Items.AddRange(nameList.ToArray());
            cb.SelectedIndex = 0;
        }

        /// <summary>
        /// 控制打开文件夹
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnOpenFolder_Click(object sender, EventArgs e)
        {
            CommDlg dlg = new CommDlg();
            txtFolderPath.Text = dlg.GetFolderPath("选择图片输出文件夹");
        }

        /// <summary>
        /// 控制取消设置按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;

            this.Hide();
            this.Dispose();
            Close();
        }

        /// <summary>
        /// 控制确定转换按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnOK_Click(object sender, EventArgs e)
        {
            // The path box is read-only, so its text only comes from the folder dialog. Returning
            // here leaves the Program fields unchanged when no folder was chosen.
            if (txtFolderPath.Text == string.Empty)
            {
                MessageBox.Show("请选择图片输出路径");
                return;
            }

            Program.nPicFormatIndex = cbPicFormats.SelectedIndex;
            Program.strPicSavePath = txtFolderPath.Text.Trim();

            this.DialogResult = DialogResult.OK;

            this.Hide();
            this.Dispose();
            Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.label1 = new Label();
            this.cbPicFormats = new ComboBox();
            this.label2 = new Label();
            this.txtFolderPath = new TextBox();
            this.btnOpenFolder = new Button();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new Point(13, 13);
            this.label1.Name = "label1";
            this.label1.Size = new Size(89, 12);
            this.label1.TabIndex = 0;
            this.label1.Text = "输出图片格式：";
            // 
            // cbPicFormats
            // 
            this.cbPicFormats.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbPicFormats.Font = new Font("宋体", 12F);
            this.cbPicFormats.FormattingEnabled = true;
            this.cbPicFormats.Location = new Point(109, 4);
            this.cbPicFormats.Name = "cbPicFormats";
            this.cbPicFormats.Size = new Size(267, 24);
            this.cbPicFormats.TabIndex = 1;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new Point(15, 43);
            this.label2.Name = "label2";
            this.label2.Size = new Size(89, 12);
            this.label2.TabIndex = 2;
            this.label2.Text = "输出图片路径：";
            // 
            // txtFolderPath
            // 
            this.txtFolderPath.Location = new Point(111, 33);
            this.txtFolderPath.Name = "txtFolderPath";
            this.txtFolderPath.ReadOnly = true;
            this.txtFolderPath.Size = new Size(265, 21);
            this.txtFolderPath.TabIndex = 3;
            // 
            // btnOpenFolder
            // 
            this.btnOpenFolder.Location = new Point(381, 31);
            this.btnOpenFolder.Name = "btnOpenFolder";
            this.btnOpenFolder.Size = new Size(75, 23);
            this.btnOpenFolder.TabIndex = 4;
            this.btnOpenFolder.Text = "打开";
            this.btnOpenFolder.UseVisualStyleBackColor = true;
            this.btnOpenFolder.Click += new EventHandler(this.btnOpenFolder_Click);
            // 
            // btnOK
            // 
            this.btnOK.Location = new Point(17, 74);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new Size(75, 23);
            this.btnOK.TabIndex = 5;
            this.btnOK.Text = "确定";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new Point(300, 74);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(75, 23);
            this.btnCancel.TabIndex = 6;
            this.btnCancel.Text = "取消";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
            // 
            // ConverterFrm
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(468, 105);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnOpenFolder);
            this.Controls.Add(this.txtFolderPath);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.cbPicFormats);
            this.Controls.Add(this.label1);
            this.Name = "ConverterFrm";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "图片批量转换设置";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
#pragma warning restore 1591, CS1591, CS0108
