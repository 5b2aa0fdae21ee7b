namespace NorviTra
{
    partial class frmMenbro
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private System.Windows.Forms.Button CreateItem(string name, string tag, int top)
        {
            System.Windows.Forms.Button button = new System.Windows.Forms.Button();
            button.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            button.FlatAppearance.BorderSize = 0;
            button.Location = new System.Drawing.Point(0, top);
            button.Name = name;
            button.Size = new System.Drawing.Size(214, 30);
            button.Tag = tag;
            button.Text = name;
            button.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            button.Padding = new System.Windows.Forms.Padding(12, 0, 0, 0);
            button.Click += new System.EventHandler(this.Item_Click);
            return button;
        }

        private System.Windows.Forms.Button CreateLanguage(string text, string tag)
        {
            System.Windows.Forms.Button button = new System.Windows.Forms.Button();
            button.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            button.FlatAppearance.BorderSize = 0;
            button.AutoSize = true;
            button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            button.Name = "btnLanguage" + tag.Replace("-", "");
            button.Tag = tag;
            button.Text = text;
            button.Click += new System.EventHandler(this.Item_Click);
            return button;
        }

        private void InitializeComponent()
        {
            this.picHead = new System.Windows.Forms.PictureBox();
            this.lblUserName = new System.Windows.Forms.LinkLabel();
            this.lblMember = new System.Windows.Forms.Label();
            this.flpLanguage = new System.Windows.Forms.FlowLayoutPanel();
            this.btnRenew = CreateItem("btnRenew", "renew", 154);
            this.btnDataMaintenance = CreateItem("btnDataMaintenance", "datamaintenance", 184);
            this.btnFeedback = CreateItem("btnFeedback", "Feedback", 214);
            this.btnUpdate = CreateItem("btnUpdate", "Update", 244);
            this.btnAbout = CreateItem("btnAbout", "Cancellation", 274);
            this.btnSignOut = CreateItem("btnSignOut", "Quit", 304);
            ((System.ComponentModel.ISupportInitialize)(this.picHead)).BeginInit();
            this.flpLanguage.SuspendLayout();
            this.SuspendLayout();
            // 
            // picHead
            // 
            this.picHead.Location = new System.Drawing.Point(10, 10);
            this.picHead.Name = "picHead";
            this.picHead.Size = new System.Drawing.Size(40, 40);
            this.picHead.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.picHead.BackColor = System.Drawing.Color.Gainsboro;
            this.picHead.TabStop = false;
            // 
            // lblUserName
            // 
            this.lblUserName.AutoEllipsis = true;
            this.lblUserName.Location = new System.Drawing.Point(58, 12);
            this.lblUserName.Name = "lblUserName";
            this.lblUserName.Size = new System.Drawing.Size(150, 18);
            this.lblUserName.TabStop = true;
            this.lblUserName.Click += new System.EventHandler(this.Item_Click);
            // 
            // lblMember
            // 
            this.lblMember.Location = new System.Drawing.Point(58, 32);
            this.lblMember.Name = "lblMember";
            this.lblMember.Size = new System.Drawing.Size(150, 18);
            this.lblMember.ForeColor = System.Drawing.Color.DimGray;
            // 
            // flpLanguage
            // 
            this.flpLanguage.Controls.Add(CreateLanguage("简体中文", "ZH-CN"));
            this.flpLanguage.Controls.Add(CreateLanguage("English", "EN"));
            this.flpLanguage.Controls.Add(CreateLanguage("繁體中文", "ZH-TW"));
            this.flpLanguage.Controls.Add(CreateLanguage("日本語", "JA"));
            this.flpLanguage.Controls.Add(CreateLanguage("한국어", "KO"));
            this.flpLanguage.Location = new System.Drawing.Point(4, 56);
            this.flpLanguage.Name = "flpLanguage";
            this.flpLanguage.Size = new System.Drawing.Size(206, 96);
            // 
            // frmMenbro
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(214, 336);
            this.Controls.Add(this.picHead);
            this.Controls.Add(this.lblUserName);
            this.Controls.Add(this.lblMember);
            this.Controls.Add(this.flpLanguage);
            this.Controls.Add(this.btnRenew);
            this.Controls.Add(this.btnDataMaintenance);
            this.Controls.Add(this.btnFeedback);
            this.Controls.Add(this.btnUpdate);
            this.Controls.Add(this.btnAbout);
            this.Controls.Add(this.btnSignOut);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "frmMenbro";
            this.ShowInTaskbar = false;
            this.Deactivate += new System.EventHandler(this.frmMenbro_Deactivate);
            ((System.ComponentModel.ISupportInitialize)(this.picHead)).EndInit();
            this.flpLanguage.ResumeLayout(false);
            this.flpLanguage.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.PictureBox picHead;
        private System.Windows.Forms.LinkLabel lblUserName;
        private System.Windows.Forms.Label lblMember;
        private System.Windows.Forms.FlowLayoutPanel flpLanguage;
        private System.Windows.Forms.Button btnRenew;
        private System.Windows.Forms.Button btnDataMaintenance;
        private System.Windows.Forms.Button btnFeedback;
        private System.Windows.Forms.Button btnUpdate;
        private System.Windows.Forms.Button btnAbout;
        private System.Windows.Forms.Button btnSignOut;
    }
}
