using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;
using System.Windows.Forms;
using DrawToolLib;
using DrawToolLib.Hepler;
using NorviTra.Hepler;
using Tools;

namespace NorviTra.AidForm
{
    /// <summary>
    /// 打印预览：每条记录一页，翻页、缩放，选择数据（SelectData）后按选中的记录和重复拷贝打印到当前打印机
    /// </summary>
    public partial class PrintPreview : Form
    {
        /// <summary>
        /// 各图元的数据（Preview.GetPrintData）
        /// </summary>
        public List<AllData> tmpallDatas;
        /// <summary>
        /// 记录条数
        /// </summary>
        public int dataVolume;

        private readonly DrawArea drawArea;
        private readonly string fileName;

        // 数据选择的结果：要打印的数据（已按重复拷贝展开）和每页的拷贝数
        private List<AllData> printDatas;
        private List<int> printCopies;
        private bool[] checkList;
        private List<int> repeatCopies = new List<int> { 1 };

        private int pageNumber = 1;
        private float zoom = 1f;
        private bool fit = true;

        public PrintPreview(DrawArea drawArea, string fileName)
        {
            InitializeComponent();
            this.drawArea = drawArea;
            this.fileName = fileName;
            MultiLingual.Localization.RefreshToolbarLanguage(toolStripPreview);
            MultiLingual.Localization.RefreshFormLanguage(this);
        }

        /// <summary>
        /// 预览页数：选择数据后为选中记录的拷贝数之和，否则为记录条数（至少一页）
        /// </summary>
        private int PageCount
        {
            get
            {
                if (printCopies != null)
                    return printCopies.Sum();
                return Math.Max(dataVolume, 1);
            }
        }

        private List<AllData> CurrentDatas
        {
            get { return printDatas ?? tmpallDatas ?? new List<AllData>(); }
        }

        private void PrintPreview_Load(object sender, EventArgs e)
        {
            Text = Text + " - " + System.IO.Path.GetFileNameWithoutExtension(fileName);
            tslPrinter.Text = PrinterName();
            tsbSelectData.Enabled = dataVolume > 1 && tmpallDatas != null && tmpallDatas.Count > 0;
            ShowPage(1);
        }

        private void PrintPreview_Resize(object sender, EventArgs e)
        {
            if (fit)
                LayoutPage();
        }

        /// <summary>
        /// 画一页（页码从1开始），标签大小、白底
        /// </summary>
        private Bitmap RenderPage(int page)
        {
            Size size = drawArea.PictureArea.AreaSize;
            Bitmap bitmap = new Bitmap(Math.Max(size.Width, 1), Math.Max(size.Height, 1));
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                g.Clear(Color.White);
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                drawArea.GraphicsList.Draw1(g, PageCount, DBdata.dicprt, page, CurrentDatas, new Point(0, 0));
            }
            return bitmap;
        }

        private void ShowPage(int page)
        {
            pageNumber = Math.Min(Math.Max(page, 1), PageCount);
            tslPage.Text = pageNumber + "/" + PageCount;
            tsbFirst.Enabled = tsbPrevious.Enabled = pageNumber > 1;
            tsbNext.Enabled = tsbLast.Enabled = pageNumber < PageCount;
            Image old = picPage.Image;
            picPage.Image = RenderPage(pageNumber);
            old?.Dispose();
            LayoutPage();
        }

        /// <summary>
        /// 按缩放比例摆放页面；适应窗口时取能完整显示的比例
        /// </summary>
        private void LayoutPage()
        {
            if (picPage.Image == null)
                return;
            Size image = picPage.Image.Size;
            if (fit)
            {
                float zx = (panelView.ClientSize.Width - 40f) / image.Width;
                float zy = (panelView.ClientSize.Height - 40f) / image.Height;
                zoom = Math.Max(0.05f, Math.Min(zx, zy));
            }
            picPage.Size = new Size((int)(image.Width * zoom), (int)(image.Height * zoom));
            picPage.Location = new Point(Math.Max(20, (panelView.ClientSize.Width - picPage.Width) / 2),
                Math.Max(20, (panelView.ClientSize.Height - picPage.Height) / 2));
            tslZoom.Text = (int)Math.Round(zoom * 100) + "%";
        }

        private void tsbFirst_Click(object sender, EventArgs e)
        {
            ShowPage(1);
        }

        private void tsbPrevious_Click(object sender, EventArgs e)
        {
            ShowPage(pageNumber - 1);
        }

        private void tsbNext_Click(object sender, EventArgs e)
        {
            ShowPage(pageNumber + 1);
        }

        private void tsbLast_Click(object sender, EventArgs e)
        {
            ShowPage(PageCount);
        }

        private void tsbZoomIn_Click(object sender, EventArgs e)
        {
            fit = false;
            zoom = Math.Min(zoom * 1.25f, 8f);
            LayoutPage();
        }

        private void tsbZoomOut_Click(object sender, EventArgs e)
        {
            fit = false;
            zoom = Math.Max(zoom / 1.25f, 0.05f);
            LayoutPage();
        }

        private void tsbFit_Click(object sender, EventArgs e)
        {
            fit = true;
            LayoutPage();
        }

        /// <summary>
        /// 选择数据：全选/全不选/反选、重复拷贝
        /// </summary>
        private void tsbSelectData_Click(object sender, EventArgs e)
        {
            using (SelectData selectData = new SelectData(tmpallDatas, dataVolume, checkList, repeatCopies))
            {
                selectData.StartPosition = FormStartPosition.CenterParent;
                if (selectData.ShowDialog(this) == DialogResult.OK)
                {
                    checkList = selectData.CheckList;
                    repeatCopies = selectData.tmpRepeatCopies;
                    printDatas = selectData.tmpAllDatas;
                    printCopies = selectData.RepeatCopies;
                    ShowPage(1);
                }
            }
        }

        private string PrinterName()
        {
            string name = drawArea.CurrentPrinter == null ? null : drawArea.CurrentPrinter.Name;
            return string.IsNullOrEmpty(name) ? new PrinterSettings().PrinterName : name;
        }

        /// <summary>
        /// 打印文档：每页一张标签，页面大小为标签大小
        /// </summary>
        private PrintDocument CreatePrintDocument()
        {
            PrintDocument document = new PrintDocument();
            document.DocumentName = System.IO.Path.GetFileNameWithoutExtension(fileName);
            document.PrinterSettings.PrinterName = PrinterName();
            document.PrintController = new StandardPrintController();
            SizeF label = LabelSizeInHundredthsOfInch();
            document.DefaultPageSettings.PaperSize = new PaperSize("Label", (int)Math.Round(label.Width), (int)Math.Round(label.Height));
            document.DefaultPageSettings.Margins = new Margins(0, 0, 0, 0);
            int page = 1;
            document.BeginPrint += (s, e) => page = 1;
            document.PrintPage += (s, e) =>
            {
                // 画布 1 像素 = 1 打印点：按点画成图，再铺满标签大小的页面
                using (Bitmap bitmap = RenderPage(page))
                {
                    e.Graphics.DrawImage(bitmap, new RectangleF(0, 0, label.Width, label.Height));
                }
                page++;
                e.HasMorePages = page <= PageCount;
            };
            return document;
        }

        /// <summary>
        /// 标签大小（1/100 英寸）
        /// </summary>
        private SizeF LabelSizeInHundredthsOfInch()
        {
            PageSetting setting = drawArea.PictureArea.PageSetting;
            float width = (float)setting.LabelWidth;
            float height = (float)setting.LabelHeight;
            if (!string.Equals(setting.Unit, "inch", StringComparison.OrdinalIgnoreCase))
            {
                width /= 25.4f;
                height /= 25.4f;
            }
            return new SizeF(width * 100f, height * 100f);
        }

        private void tsbPrint_Click(object sender, EventArgs e)
        {
            try
            {
                using (PrintDocument document = CreatePrintDocument())
                {
                    document.Print();
                }
                LogHelper.eventLogUpdata("打印", fileName + " " + PageCount);
            }
            catch (Exception ex)
            {
                LogHelper.eventErrorLogUpdata("AidForm/PrintPreview.cs -> Print", ex.Message);
                PublicTool.HeplerClass.MessageBoxEx.Show(this, ex.Message);
            }
        }

        private void PrintPreview_FormClosed(object sender, FormClosedEventArgs e)
        {
            picPage.Image?.Dispose();
            picPage.Image = null;
        }
    }
}
