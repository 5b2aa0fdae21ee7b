using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace PublicTool
{
    /// <summary>
    /// 语言选择：列出语言文件（Language\*.xml）所含的语言，OK 后 currentlang 为所选语言
    /// </summary>
    public class LanguageDialog : Form
    {
        private ComboBox cmbLanguage;
        private Button btnOK;
        private Button btnCancel;

        /// <summary>
        /// 当前语言（ZH-CN、EN ...），OK 后为所选语言
        /// </summary>
        public string currentlang { get; set; }

        public LanguageDialog()
        {
            currentlang = string.Empty;
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            cmbLanguage = new ComboBox { Name = "cmbLanguage", DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(16, 20), Width = 240 };
            btnOK = new Button { Name = "btnOK", Text = "OK", Location = new Point(100, 64) };
            btnCancel = new Button { Name = "btnCancel", Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(181, 64) };
            btnOK.Click += btnOK_Click;
            Controls.AddRange(new Control[] { cmbLanguage, btnOK, btnCancel });
            AcceptButton = btnOK;
            CancelButton = btnCancel;
            Text = "Language";
            ClientSize = new Size(272, 104);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            Load += LanguageDialog_Load;
        }

        private void LanguageDialog_Load(object sender, EventArgs e)
        {
            MultiLingual.Localization.RefreshFormLanguage(this);
            cmbLanguage.Items.Clear();
            string folder = MultiLingual.Localization.LanguageDirectory;
            if (Directory.Exists(folder))
            {
                string[] files = Directory.GetFiles(folder, "*.xml");
                Array.Sort(files, StringComparer.OrdinalIgnoreCase);
                foreach (string file in files)
                {
                    string lang = Path.GetFileNameWithoutExtension(file).ToUpperInvariant();
                    cmbLanguage.Items.Add(lang);
                    if (string.Equals(lang, currentlang, StringComparison.OrdinalIgnoreCase))
                    {
                        cmbLanguage.SelectedIndex = cmbLanguage.Items.Count - 1;
                    }
                }
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            string lang = cmbLanguage.SelectedItem as string;
            if (lang != null && !string.Equals(lang, currentlang, StringComparison.OrdinalIgnoreCase))
            {
                currentlang = lang;
            }
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
