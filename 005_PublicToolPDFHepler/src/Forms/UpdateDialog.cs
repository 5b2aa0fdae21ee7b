using System;
using System.Drawing;
using System.Windows.Forms;
using Newtonsoft.Json;
using PublicTool.HeplerClass;
using Tools;

namespace PublicTool.Forms
{
    /// <summary>
    /// 检测更新：比较 Default.VersionNumber 与云端最新版本；有新版本时提供下载。
    /// 自动检测（manual 为 false）时，没有新版本或检测失败则不显示而直接关闭。
    /// </summary>
    public class UpdateDialog : Form
    {
        private readonly string language;
        private readonly bool manual;
        private Label lblMessage;
        private Button btnDownload;
        private Button btnClose;
        private string downloadUrl = string.Empty;

        private bool hasNewVersion;

        public UpdateDialog(string language, bool manual)
        {
            this.language = language ?? "en";
            this.manual = manual;
            InitializeComponent();
        }

        private bool IsZh
        {
            get { return language.StartsWith("zh", StringComparison.OrdinalIgnoreCase); }
        }

        private void InitializeComponent()
        {
            lblMessage = new Label { Name = "lblMessage", Dock = DockStyle.Fill, Padding = new Padding(12), TextAlign = ContentAlignment.MiddleLeft };
            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 36, FlowDirection = FlowDirection.RightToLeft };
            btnClose = new Button { Name = "btnClose", DialogResult = DialogResult.Cancel };
            btnDownload = new Button { Name = "btnDownload", Width = 90, Visible = false };
            buttons.Controls.AddRange(new Control[] { btnClose, btnDownload });
            btnDownload.Click += btnDownload_Click;
            Controls.Add(lblMessage);
            Controls.Add(buttons);
            CancelButton = btnClose;
            ClientSize = new Size(400, 180);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            Load += UpdateDialog_Load;
        }

        private void UpdateDialog_Load(object sender, EventArgs e)
        {
            bool zh = IsZh;
            Text = zh ? "检测更新" : "Check for updates";
            btnClose.Text = zh ? "关闭" : "Close";
            btnDownload.Text = zh ? "下载" : "Download";
            string current = MultiLingual.Default.VersionNumber;
            try
            {
                Post.VersionRoot root = JsonConvert.DeserializeObject<Post.VersionRoot>(Post.Request(Post.urlLatestVersion, null, language));
                if (root == null || root.code != 200 || root.data == null)
                {
                    lblMessage.Text = (zh ? "无法获取最新版本：" : "Could not get the latest version: ") + (root == null ? "" : root.message);
                }
                else if (IsNewer(root.data.version, current))
                {
                    hasNewVersion = true;
                    downloadUrl = root.data.url ?? string.Empty;
                    lblMessage.Text = (zh ? "发现新版本 " : "A new version is available: ") + root.data.version
                        + (zh ? "（当前版本 " : " (current version ") + current + (zh ? "）" : ")")
                        + (string.IsNullOrEmpty(root.data.content) ? "" : Environment.NewLine + root.data.content);
                    btnDownload.Visible = true;
                }
                else
                {
                    lblMessage.Text = (zh ? "当前已是最新版本 " : "You have the latest version ") + current;
                }
            }
            catch (Exception ex)
            {
                LogHelper.eventErrorLogUpdata("异常捕获", ex.Message);
                lblMessage.Text = (zh ? "无法连接更新服务：" : "Cannot reach the update service: ") + ex.Message;
            }
            MultiLingual.Localization.RefreshFormLanguage(this);
            if (!manual && !hasNewVersion)
            {
                DialogResult = DialogResult.Cancel;
            }
        }

        /// <summary>
        /// latest 是否比 current 新（按版本号各段比较；无法解析时按字符串不相等）
        /// </summary>
        public static bool IsNewer(string latest, string current)
        {
            Version latestVersion, currentVersion;
            if (Version.TryParse((latest ?? "").Trim(), out latestVersion) && Version.TryParse((current ?? "").Trim(), out currentVersion))
            {
                return latestVersion > currentVersion;
            }
            return !string.IsNullOrEmpty(latest) && !string.Equals(latest.Trim(), (current ?? "").Trim(), StringComparison.OrdinalIgnoreCase);
        }

        private void btnDownload_Click(object sender, EventArgs e)
        {
            try
            {
                System.Diagnostics.Process.Start(downloadUrl);
            }
            catch (Exception ex)
            {
                LogHelper.eventErrorLogUpdata("异常捕获", ex.Message);
            }
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
