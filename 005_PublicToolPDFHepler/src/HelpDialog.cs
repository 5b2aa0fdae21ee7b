using System;
using System.Drawing;
using System.Windows.Forms;

namespace PublicTool
{
    /// <summary>
    /// 帮助：列出设计器的快捷键
    /// </summary>
    public class HelpDialog : Form
    {
        private TextBox txtHelp;
        private Button btnOK;

        public HelpDialog()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            txtHelp = new TextBox
            {
                Name = "txtHelp", Dock = DockStyle.Fill, Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Vertical,
                Text = string.Join(Environment.NewLine, new string[]
                {
                    "Ctrl+O    Open / 打开",
                    "Ctrl+S    Save / 保存",
                    "Ctrl+P    Print preview / 打印预览",
                    "Ctrl+A    Select all / 全选",
                    "Ctrl+X    Cut / 剪切",
                    "Ctrl+C    Copy / 复制",
                    "Ctrl+V    Paste / 粘贴",
                    "Ctrl+Z    Undo / 撤销",
                    "Ctrl+Y    Redo / 重做",
                    "Ctrl+H    Help / 帮助",
                    "Delete    Delete selection / 删除",
                    "Arrows    Move selection by one dot / 移动",
                    "Esc       Cancel tool, clear selection / 取消",
                })
            };
            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 36, FlowDirection = FlowDirection.RightToLeft };
            btnOK = new Button { Name = "btnOK", Text = "OK", DialogResult = DialogResult.OK };
            buttons.Controls.Add(btnOK);
            Controls.Add(txtHelp);
            Controls.Add(buttons);
            AcceptButton = btnOK;
            CancelButton = btnOK;
            Text = "Help";
            ClientSize = new Size(380, 300);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            Load += (s, e) => MultiLingual.Localization.RefreshFormLanguage(this);
        }
    }
}
