using System;
using System.Drawing;
using System.Windows.Forms;
using Tools;

namespace PublicTool.Forms
{
    /// <summary>
    /// 跳转：把网站地址（Default.WebURL）交给系统外壳打开
    /// </summary>
    public class FormJumpTo : Form
    {
        private Label lblMessage;
        private Button btnJump;
        private Button btnCancel;

        private readonly string Url;

        public FormJumpTo()
        {
            string url = MultiLingual.Default.WebURL;
            Url = url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase) ? url : "http://" + url;
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            string prompt = MultiLingual.PublicLanguage._NorviTraJumpTo;
            lblMessage = new Label { Name = "lblMessage", Dock = DockStyle.Fill, Padding = new Padding(12), TextAlign = ContentAlignment.MiddleLeft, Text = (string.IsNullOrEmpty(prompt) ? "Open the website?" : prompt) + Environment.NewLine + Url };
            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 36, FlowDirection = FlowDirection.RightToLeft };
            btnCancel = new Button { Name = "btnCancel", DialogResult = DialogResult.Cancel, Text = "Cancel" };
            btnJump = new Button { Name = "btnJump", Text = "OK" };
            buttons.Controls.AddRange(new Control[] { btnCancel, btnJump });
            btnJump.Click += btnJump_Click;
            Controls.Add(lblMessage);
            Controls.Add(buttons);
            AcceptButton = btnJump;
            CancelButton = btnCancel;
            Text = "Jump to";
            ClientSize = new Size(380, 150);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            Load += (s, e) => MultiLingual.Localization.RefreshFormLanguage(this);
        }

        private void btnJump_Click(object sender, EventArgs e)
        {
            try
            {
                System.Diagnostics.Process.Start(Url);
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
