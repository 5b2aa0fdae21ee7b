using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using PublicTool.HeplerClass;
using Tools;

namespace PublicTool.Forms
{
    /// <summary>
    /// 云端数据：列出用户的数据文件，上传本地文件（经 UploadToQiniuCloud.UploadData），下载所选文件到本地文件夹
    /// </summary>
    public class CloudData : Form
    {
        /// <summary>
        /// 云端数据文件的功能目录（hm/用户/data/日期/文件名）
        /// </summary>
        public const string Func = "data";

        private readonly string userId;
        private ListBox lstFiles;
        private TextBox txtFile;
        private Button btnBrowse;
        private Button btnUpload;
        private TextBox txtFolder;
        private Button btnDownload;
        private Button btnClose;
        private Label lblStatus;

        /// <summary>
        /// 界面语言（zh、en）
        /// </summary>
        public string Currentlang { get; set; }
        /// <summary>
        /// 数据文件类型：0 Excel 与文本数据文件，其他 所有文件（选择上传文件时的筛选）
        /// </summary>
        public int FileType { get; set; }

        public CloudData(string userId)
        {
            this.userId = userId;
            Currentlang = "en";
            InitializeComponent();
        }

        private bool IsZh
        {
            get { return (Currentlang ?? "").StartsWith("zh", StringComparison.OrdinalIgnoreCase); }
        }

        private void InitializeComponent()
        {
            lstFiles = new ListBox { Name = "lstFiles", Dock = DockStyle.Fill, IntegralHeight = false, DisplayMember = "name" };
            TableLayoutPanel bottom = new TableLayoutPanel { Dock = DockStyle.Bottom, Height = 100, ColumnCount = 2, RowCount = 3 };
            bottom.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            bottom.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 180));
            bottom.RowStyles.Add(new RowStyle(SizeType.Absolute, 33));
            bottom.RowStyles.Add(new RowStyle(SizeType.Absolute, 33));
            bottom.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
            txtFile = new TextBox { Name = "txtFile", Dock = DockStyle.Fill };
            txtFolder = new TextBox { Name = "txtFolder", Dock = DockStyle.Fill, Text = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CloudData") };
            btnBrowse = new Button { Name = "btnBrowse", Width = 80 };
            btnUpload = new Button { Name = "btnUpload", Width = 80 };
            btnDownload = new Button { Name = "btnDownload", Width = 80 };
            btnClose = new Button { Name = "btnClose", Width = 80, DialogResult = DialogResult.OK };
            lblStatus = new Label { Name = "lblStatus", Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleLeft };
            FlowLayoutPanel up = new FlowLayoutPanel { Dock = DockStyle.Fill, Margin = new Padding(0) };
            up.Controls.AddRange(new Control[] { btnBrowse, btnUpload });
            FlowLayoutPanel down = new FlowLayoutPanel { Dock = DockStyle.Fill, Margin = new Padding(0) };
            down.Controls.AddRange(new Control[] { btnDownload, btnClose });
            bottom.Controls.Add(txtFile, 0, 0);
            bottom.Controls.Add(up, 1, 0);
            bottom.Controls.Add(txtFolder, 0, 1);
            bottom.Controls.Add(down, 1, 1);
            bottom.Controls.Add(lblStatus, 0, 2);
            bottom.SetColumnSpan(lblStatus, 2);
            btnBrowse.Click += btnBrowse_Click;
            btnUpload.Click += btnUpload_Click;
            btnDownload.Click += btnDownload_Click;
            Controls.Add(lstFiles);
            Controls.Add(bottom);
            CancelButton = btnClose;
            ClientSize = new Size(520, 380);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            Load += CloudData_Load;
        }

        private void CloudData_Load(object sender, EventArgs e)
        {
            bool zh = IsZh;
            Text = zh ? "云端数据" : "Cloud data";
            btnBrowse.Text = zh ? "浏览..." : "Browse...";
            btnUpload.Text = zh ? "上传" : "Upload";
            btnDownload.Text = zh ? "下载" : "Download";
            btnClose.Text = zh ? "关闭" : "Close";
            MultiLingual.Localization.RefreshFormLanguage(this);
            RefreshList();
        }

        private void RefreshList()
        {
            TemplateListForm.FillList(lstFiles, lblStatus, Post.urlDataList, userId, Currentlang, IsZh, IsZh ? "没有数据文件" : "No data files");
        }

        private void btnBrowse_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog dlg = new OpenFileDialog())
            {
                dlg.Filter = FileType == 0 ? "Data files|*.xlsx;*.xls;*.csv;*.txt|All files|*.*" : "All files|*.*";
                if (dlg.ShowDialog(this) == DialogResult.OK)
                {
                    txtFile.Text = dlg.FileName;
                }
            }
        }

        private void btnUpload_Click(object sender, EventArgs e)
        {
            string file = txtFile.Text.Trim();
            if (!File.Exists(file))
            {
                lblStatus.Text = IsZh ? "请选择要上传的文件" : "Choose a file to upload";
                return;
            }
            UploadToQiniuCloud.QiniuResult result = UploadToQiniuCloud.UploadData(Path.GetFileName(file), file, true, userId, Func);
            if (result == null)
            {
                lblStatus.Text = IsZh ? "上传失败" : "Upload failed";
                return;
            }
            RefreshList();
            lblStatus.Text = (IsZh ? "已上传：" : "Uploaded: ") + result.key;
        }

        private void btnDownload_Click(object sender, EventArgs e)
        {
            Post.FileItem item = lstFiles.SelectedItem as Post.FileItem;
            if (item == null)
            {
                lblStatus.Text = IsZh ? "请选择文件" : "Choose a file";
                return;
            }
            string folder = txtFolder.Text.Trim();
            try
            {
                if (!Directory.Exists(folder))
                {
                    Directory.CreateDirectory(folder);
                }
                string file = Path.Combine(folder, Path.GetFileName(item.name));
                lblStatus.Text = HttpDown.HttpDownload(item.url, file) ? (IsZh ? "已下载：" : "Downloaded: ") + file : (IsZh ? "下载失败" : "Download failed");
            }
            catch (Exception ex)
            {
                LogHelper.eventErrorLogUpdata("异常捕获", ex.Message);
                lblStatus.Text = (IsZh ? "下载失败：" : "Download failed: ") + ex.Message;
            }
        }
    }
}
