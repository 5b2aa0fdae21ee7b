namespace NorviTra.AidForm
{
    partial class PrintPreview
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
            this.toolStripPreview = new System.Windows.Forms.ToolStrip();
            this.tsbPrint = new System.Windows.Forms.ToolStripButton();
            this.tsbSelectData = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.tsbFirst = new System.Windows.Forms.ToolStripButton();
            this.tsbPrevious = new System.Windows.Forms.ToolStripButton();
            this.tslPage = new System.Windows.Forms.ToolStripLabel();
            this.tsbNext = new System.Windows.Forms.ToolStripButton();
            this.tsbLast = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.tsbZoomOut = new System.Windows.Forms.ToolStripButton();
            this.tslZoom = new System.Windows.Forms.ToolStripLabel();
            this.tsbZoomIn = new System.Windows.Forms.ToolStripButton();
            this.tsbFit = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.tslPrinter = new System.Windows.Forms.ToolStripLabel();
            this.panelView = new System.Windows.Forms.Panel();
            this.picPage = new System.Windows.Forms.PictureBox();
            this.toolStripPreview.SuspendLayout();
            this.panelView.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picPage)).BeginInit();
            this.SuspendLayout();
            // 
            // toolStripPreview
            // 
            this.toolStripPreview.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStripPreview.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsbPrint,
            this.tsbSelectData,
            this.toolStripSeparator1,
            this.tsbFirst,
            this.tsbPrevious,
            this.tslPage,
            this.tsbNext,
            this.tsbLast,
            this.toolStripSeparator2,
            this.tsbZoomOut,
            this.tslZoom,
            this.tsbZoomIn,
            this.tsbFit,
            this.toolStripSeparator3,
            this.tslPrinter});
            this.toolStripPreview.Location = new System.Drawing.Point(0, 0);
            this.toolStripPreview.Name = "toolStripPreview";
            this.toolStripPreview.Size = new System.Drawing.Size(800, 25);
            this.toolStripPreview.TabIndex = 0;
            // 
            // tsbPrint
            // 
            this.tsbPrint.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.tsbPrint.Name = "tsbPreviewPrint";
            this.tsbPrint.Text = "Print";
            this.tsbPrint.Click += new System.EventHandler(this.tsbPrint_Click);
            // 
            // tsbSelectData
            // 
            this.tsbSelectData.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.tsbSelectData.Name = "tsbPreviewSelectData";
            this.tsbSelectData.Text = "Select data";
            this.tsbSelectData.Click += new System.EventHandler(this.tsbSelectData_Click);
            // 
            // tsbFirst
            // 
            this.tsbFirst.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.tsbFirst.Name = "tsbPreviewFirst";
            this.tsbFirst.Text = "|<";
            this.tsbFirst.Click += new System.EventHandler(this.tsbFirst_Click);
            // 
            // tsbPrevious
            // 
            this.tsbPrevious.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.tsbPrevious.Name = "tsbPreviewPrevious";
            this.tsbPrevious.Text = "<";
            this.tsbPrevious.Click += new System.EventHandler(this.tsbPrevious_Click);
            // 
            // tslPage
            // 
            this.tslPage.Name = "tslPreviewPage";
            this.tslPage.Text = "1/1";
            // 
            // tsbNext
            // 
            this.tsbNext.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.tsbNext.Name = "tsbPreviewNext";
            this.tsbNext.Text = ">";
            this.tsbNext.Click += new System.EventHandler(this.tsbNext_Click);
            // 
            // tsbLast
            // 
            this.tsbLast.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.tsbLast.Name = "tsbPreviewLast";
            this.tsbLast.Text = ">|";
            this.tsbLast.Click += new System.EventHandler(this.tsbLast_Click);
            // 
            // tsbZoomOut
            // 
            this.tsbZoomOut.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.tsbZoomOut.Name = "tsbPreviewZoomOut";
            this.tsbZoomOut.Text = "-";
            this.tsbZoomOut.Click += new System.EventHandler(this.tsbZoomOut_Click);
            // 
            // tslZoom
            // 
            this.tslZoom.Name = "tslPreviewZoom";
            this.tslZoom.Text = "100%";
            // 
            // tsbZoomIn
            // 
            this.tsbZoomIn.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.tsbZoomIn.Name = "tsbPreviewZoomIn";
            this.tsbZoomIn.Text = "+";
            this.tsbZoomIn.Click += new System.EventHandler(this.tsbZoomIn_Click);
            // 
            // tsbFit
            // 
            this.tsbFit.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.tsbFit.Name = "tsbPreviewFit";
            this.tsbFit.Text = "Fit";
            this.tsbFit.Click += new System.EventHandler(this.tsbFit_Click);
            // 
            // tslPrinter
            // 
            this.tslPrinter.Name = "tslPreviewPrinter";
            this.tslPrinter.Text = "";
            // 
            // panelView
            // 
            this.panelView.AutoScroll = true;
            this.panelView.BackColor = System.Drawing.Color.Gray;
            this.panelView.Controls.Add(this.picPage);
            this.panelView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelView.Location = new System.Drawing.Point(0, 25);
            this.panelView.Name = "panelView";
            this.panelView.Size = new System.Drawing.Size(800, 525);
            this.panelView.TabIndex = 1;
            // 
            // picPage
            // 
            this.picPage.BackColor = System.Drawing.Color.White;
            this.picPage.Location = new System.Drawing.Point(20, 20);
            this.picPage.Name = "picPage";
            this.picPage.Size = new System.Drawing.Size(100, 100);
            this.picPage.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.picPage.TabStop = false;
            // 
            // PrintPreview
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(800, 550);
            this.Controls.Add(this.panelView);
            this.Controls.Add(this.toolStripPreview);
            this.MinimizeBox = false;
            this.Name = "PrintPreview";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "Print preview";
            this.Load += new System.EventHandler(this.PrintPreview_Load);
            this.Resize += new System.EventHandler(this.PrintPreview_Resize);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.PrintPreview_FormClosed);
            this.toolStripPreview.ResumeLayout(false);
            this.toolStripPreview.PerformLayout();
            this.panelView.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.picPage)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.ToolStrip toolStripPreview;
        private System.Windows.Forms.ToolStripButton tsbPrint;
        private System.Windows.Forms.ToolStripButton tsbSelectData;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripButton tsbFirst;
        private System.Windows.Forms.ToolStripButton tsbPrevious;
        private System.Windows.Forms.ToolStripLabel tslPage;
        private System.Windows.Forms.ToolStripButton tsbNext;
        private System.Windows.Forms.ToolStripButton tsbLast;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripButton tsbZoomOut;
        private System.Windows.Forms.ToolStripLabel tslZoom;
        private System.Windows.Forms.ToolStripButton tsbZoomIn;
        private System.Windows.Forms.ToolStripButton tsbFit;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripLabel tslPrinter;
        private System.Windows.Forms.Panel panelView;
        private System.Windows.Forms.PictureBox picPage;
    }
}
