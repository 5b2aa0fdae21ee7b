using System;
using System.Drawing;
using System.Windows.Forms;

namespace FormBase
{
    /// <summary>
    /// 无边框对话框的基类：带标题和关闭按钮的标题栏，可拖动
    /// </summary>
    public class FormBase : Form
    {
        private readonly Panel panelTitle;
        private readonly Label labelTitle;
        private readonly Button buttonClose;
        private Point dragStart;

        public FormBase()
        {
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.CenterParent;

            panelTitle = new Panel { Name = "panelTitle", Dock = DockStyle.Top, Height = 32, BackColor = Color.FromArgb(0, 53, 145) };
            labelTitle = new Label { Name = "labelTitle", Dock = DockStyle.Fill, ForeColor = Color.White, TextAlign = ContentAlignment.MiddleLeft };
            buttonClose = new Button { Name = "buttonClose", Dock = DockStyle.Right, Width = 32, Text = "×", ForeColor = Color.White, FlatStyle = FlatStyle.Flat };
            buttonClose.FlatAppearance.BorderSize = 0;
            buttonClose.Click += (s, e) =>
            {
                DialogResult = DialogResult.Cancel;
                Close();
            };
            labelTitle.MouseDown += (s, e) => dragStart = e.Location;
            labelTitle.MouseMove += (s, e) =>
            {
                if (e.Button == MouseButtons.Left)
                    Location = new Point(Location.X + e.X - dragStart.X, Location.Y + e.Y - dragStart.Y);
            };
            panelTitle.Controls.Add(labelTitle);
            panelTitle.Controls.Add(buttonClose);
            Controls.Add(panelTitle);
        }

        /// <summary>
        /// 标题栏文字
        /// </summary>
        public string Title
        {
            get { return labelTitle.Text; }
            set { labelTitle.Text = value; Text = value; }
        }
    }
}
