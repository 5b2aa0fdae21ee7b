using System.Drawing;
using System.Windows.Forms;

namespace NorviTra
{
    /// <summary>
    /// 启动画面：标志和状态文字
    /// </summary>
    public class SplashForm : Form, NorviTra.SplashScreen.ISplashForm
    {
        private readonly Label labelStatus;

        public SplashForm()
        {
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.CenterScreen;
            ShowInTaskbar = false;
            TopMost = true;
            Size = new Size(420, 240);
            BackColor = Color.FromArgb(0, 53, 145);
            BackgroundImage = NorviTra.Properties.Resources.NorviTra_Logo;
            BackgroundImageLayout = ImageLayout.Center;
            Text = MultiLingual.Default.CustomerCode;

            labelStatus = new Label();
            labelStatus.Name = "labelStatus";
            labelStatus.Dock = DockStyle.Bottom;
            labelStatus.Height = 28;
            labelStatus.ForeColor = Color.White;
            labelStatus.TextAlign = ContentAlignment.MiddleLeft;
            Controls.Add(labelStatus);
        }

        public string Status
        {
            get { return labelStatus.Text; }
            set { labelStatus.Text = value; labelStatus.Refresh(); }
        }
    }
}
