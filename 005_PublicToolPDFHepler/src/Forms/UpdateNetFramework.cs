using System;
using System.Drawing;
using System.Windows.Forms;
using Tools;

namespace PublicTool.Forms
{
    /// <summary>
    /// 提示安装 .NET Framework 4.6.1 或更高版本，下载按钮把下载页交给系统外壳打开
    /// </summary>
    public class UpdateNetFramework : Form
    {
        /// <summary>
        /// .NET Framework 下载页
        /// </summary>
        public const string DownloadUrl = "https://dotnet.microsoft.com/download/dotnet-framework";

        private readonly string language;
        private Label lblMessage;
        private Button btnDownload;
        private Button btnClose;

        public UpdateNetFramework(string language)
        {
            this.language = language ?? "en";
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            bool zh = language.StartsWith("zh", StringComparison.OrdinalIgnoreCase);
            lblMessage = new Label
            {
                Name = "lblMessage", Dock = DockStyle.Fill, Padding = new Padding(12), TextAlign = ContentAlignment.MiddleLeft,
                Text = zh ? "本软件需要 .NET Framework 4.6.1 或更高版本，请下载安装后重新启动。" : "This program needs .NET Framework 4.6.1 or later. Please download and install it, then start the program again."
            };
            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 36, FlowDirection = FlowDirection.RightToLeft };
            btnClose = new Button { Name = "btnClose", DialogResult = DialogResult.Cancel, Text = zh ? "关闭" : "Close" };
            btnDownload = new Button { Name = "btnDownload", Width = 90, Text = zh ? "下载" : "Download" };
            buttons.Controls.AddRange(new Control[] { btnClose, btnDownload });
            btnDownload.Click += btnDownload_Click;
            Controls.Add(lblMessage);
            Controls.Add(buttons);
            CancelButton = btnClose;
            Text = ".NET Framework";
            ClientSize = new Size(400, 160);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            Load += (s, e) => MultiLingual.Localization.RefreshFormLanguage(this);
        }

        private void btnDownload_Click(object sender, EventArgs e)
        {
            try
            {
                System.Diagnostics.Process.Start(DownloadUrl);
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
