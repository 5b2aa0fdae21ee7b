namespace NorviTra
{
    partial class FCommonIconsII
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

        private void InitializeComponent()
        {
            this.btnImageFile = new System.Windows.Forms.Button();
            this.lblIcons = new System.Windows.Forms.Label();
            this.flpIcons = new System.Windows.Forms.FlowLayoutPanel();
            this.SuspendLayout();
            // 
            // btnImageFile
            // 
            this.btnImageFile.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnImageFile.Location = new System.Drawing.Point(8, 8);
            this.btnImageFile.Name = "btnImageFile";
            this.btnImageFile.Size = new System.Drawing.Size(204, 30);
            this.btnImageFile.TabIndex = 0;
            this.btnImageFile.Text = "Image file";
            this.btnImageFile.Click += new System.EventHandler(this.btnImageFile_Click);
            // 
            // lblIcons
            // 
            this.lblIcons.Location = new System.Drawing.Point(8, 46);
            this.lblIcons.Name = "lblIcons";
            this.lblIcons.Size = new System.Drawing.Size(204, 18);
            this.lblIcons.Text = "Common icons";
            // 
            // flpIcons
            // 
            this.flpIcons.Location = new System.Drawing.Point(4, 66);
            this.flpIcons.Name = "flpIcons";
            this.flpIcons.Size = new System.Drawing.Size(212, 104);
            this.flpIcons.TabIndex = 1;
            // 
            // FCommonIconsII
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(220, 176);
            this.Controls.Add(this.btnImageFile);
            this.Controls.Add(this.lblIcons);
            this.Controls.Add(this.flpIcons);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "FCommonIconsII";
            this.ShowInTaskbar = false;
            this.Deactivate += new System.EventHandler(this.FCommonIconsII_Deactivate);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FCommonIconsII_FormClosed);
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.Button btnImageFile;
        private System.Windows.Forms.Label lblIcons;
        private System.Windows.Forms.FlowLayoutPanel flpIcons;
    }
}
