using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using PublicTool.HeplerClass;

namespace PublicTool.Forms
{
    /// <summary>
    /// Common part of the cloud and shared template dialogs: lists the templates the cloud answers,
    /// downloads the chosen one into a local folder and returns its path with OK.
    /// </summary>
    public abstract class TemplateListForm : Form
    {
        protected ListBox lstTemplates;
        protected Label lblStatus;
        protected Button btnRefresh;
        protected Button btnOK;
        protected Button btnCancel;

        /// <summary>
        /// 界面语言（zh、en）
        /// </summary>
        public string Currentlang { get; set; }
        /// <summary>
        /// 下载到本地的模板路径
        /// </summary>
        public string Path { get; set; }

        protected abstract string ListUrl { get; }
        protected abstract string UserId { get; }
        protected abstract string LocalFolder { get; }
        protected abstract string Title(bool zh);

        protected TemplateListForm()
        {
            Currentlang = "en";
            Path = string.Empty;
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            lstTemplates = new ListBox { Name = "lstTemplates", Dock = DockStyle.Fill, IntegralHeight = false };
            lblStatus = new Label { Name = "lblStatus", Dock = DockStyle.Bottom, Height = 24, TextAlign = ContentAlignment.MiddleLeft };
            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 36, FlowDirection = FlowDirection.RightToLeft };
            btnCancel = new Button { Name = "btnCancel", DialogResult = DialogResult.Cancel };
            btnOK = new Button { Name = "btnOK" };
            btnRefresh = new Button { Name = "btnRefresh" };
            buttons.Controls.AddRange(new Control[] { btnCancel, btnOK, btnRefresh });
            btnOK.Click += btnOK_Click;
            btnRefresh.Click += (s, e) => RefreshList();
            lstTemplates.DoubleClick += btnOK_Click;
            lstTemplates.DisplayMember = "name";
            Controls.Add(lstTemplates);
            Controls.Add(lblStatus);
            Controls.Add(buttons);
            AcceptButton = btnOK;
            CancelButton = btnCancel;
            ClientSize = new Size(420, 360);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            Load += (s, e) =>
            {
                bool zh = IsZh;
                Text = Title(zh);
                btnOK.Text = zh ? "打开" : "Open";
                btnCancel.Text = zh ? "取消" : "Cancel";
                btnRefresh.Text = zh ? "刷新" : "Refresh";
                MultiLingual.Localization.RefreshFormLanguage(this);
                RefreshList();
            };
        }

        protected bool IsZh
        {
            get { return (Currentlang ?? "").StartsWith("zh", StringComparison.OrdinalIgnoreCase); }
        }

        /// <summary>
        /// 重新获取模板列表
        /// </summary>
        protected void RefreshList()
        {
            FillList(lstTemplates, lblStatus, ListUrl, UserId, Currentlang, IsZh, IsZh ? "没有模板" : "No templates");
        }

        /// <summary>
        /// 从云端取文件列表填入 list（模板和数据文件共用），失败或为空时在 status 里说明
        /// </summary>
        internal static void FillList(ListBox list, Label status, string url, string userId, string lang, bool zh, string emptyText)
        {
            list.Items.Clear();
            try
            {
                Post.FileListRoot root = Post.GetFileList(url, userId, lang);
                if (root == null || root.code != 200)
                {
                    status.Text = (zh ? "获取列表失败：" : "Could not get the list: ") + (root == null ? "" : root.message);
                    return;
                }
                foreach (Post.FileItem item in root.data ?? new System.Collections.Generic.List<Post.FileItem>())
                {
                    list.Items.Add(item);
                }
                status.Text = list.Items.Count == 0 ? emptyText : string.Empty;
                if (list.Items.Count > 0)
                {
                    list.SelectedIndex = 0;
                }
            }
            catch (Exception ex)
            {
                Tools.LogHelper.eventErrorLogUpdata("异常捕获", ex.Message);
                status.Text = (zh ? "无法连接云端：" : "Cannot reach the cloud: ") + ex.Message;
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            Post.FileItem item = lstTemplates.SelectedItem as Post.FileItem;
            if (item == null)
            {
                lblStatus.Text = IsZh ? "请选择模板" : "Choose a template";
                return;
            }
            if (!Directory.Exists(LocalFolder))
            {
                Directory.CreateDirectory(LocalFolder);
            }
            string file = System.IO.Path.Combine(LocalFolder, System.IO.Path.GetFileName(item.name));
            if (!HttpDown.HttpDownload(item.url, file))
            {
                lblStatus.Text = IsZh ? "下载失败" : "Download failed";
                return;
            }
            Path = file;
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
