using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using PublicTool.PDF.Forms;
using Xunit;

namespace NorviTra.Tests.Pdf
{
    /// <summary>
    /// J20: the documents printing window, printing through the CUPS PDF printer (queue PDF, the
    /// default printer; its files land in ~/PDF or in CUPS_PDF_OUT).
    /// </summary>
    [Collection("Pdf")]
    public class PdfEditTests
    {
        private static Control Find(Form form, string name)
        {
            return form.Controls.Find(name, true).Single();
        }

        private static string PrintedFolder()
        {
            string folder = Environment.GetEnvironmentVariable("CUPS_PDF_OUT");
            return string.IsNullOrEmpty(folder) ? Path.Combine(Environment.GetEnvironmentVariable("HOME"), "PDF") : folder;
        }

        [Fact]
        public void PdfEdit_OpensPagesThroughAndPrintsBothPages()
        {
            string folder = PdfFiles.NewFolder();
            string pdf = PdfFiles.TwoPagePdf(folder);
            string png = PdfFiles.Png(folder);
            string printed = PrintedFolder();
            Directory.CreateDirectory(printed);
            var before = Directory.GetFiles(printed, "*.pdf").ToList();
            bool returned = false;
            using (var form = new PDFEdit())
            {
                form.EventHandler += () => returned = true;
                form.Show();

                Assert.True(form.OpenFile(pdf));
                Assert.Equal("1/2", Find(form, "lblPage").Text);
                ((Button)Find(form, "btnNext")).PerformClick();
                Assert.Equal("2/2", Find(form, "lblPage").Text);
                Assert.Equal(1, form.PageIndex);

                Assert.True(form.OpenFile(png));
                Assert.Equal("1/1", Find(form, "lblPage").Text);

                Assert.True(form.OpenFile(pdf));
                ((Button)Find(form, "btnPrint")).PerformClick();

                string output = null;
                for (int i = 0; i < 120 && output == null; i++)
                {
                    Thread.Sleep(500);
                    output = Directory.GetFiles(printed, "*.pdf").Except(before).FirstOrDefault();
                }
                Assert.NotNull(output);
                Thread.Sleep(1000);
                Assert.Matches(@"Pages:\s+2\s", PdfFiles.Run("pdfinfo", "\"" + output + "\""));
                // The printed first page carries the black box.
                string page = Path.Combine(folder, "printed");
                PdfFiles.Run("pdftoppm", "-f 1 -l 1 -r 50 -png -singlefile \"" + output + "\" \"" + page + "\"");
                using (var image = new System.Drawing.Bitmap(page + ".png"))
                {
                    Assert.Contains(Enumerable.Range(0, image.Width * image.Height),
                        i => PdfFiles.IsBlack(image.GetPixel(i % image.Width, i / image.Width)));
                }

                ((Button)Find(form, "btnDesigner")).PerformClick();
                Assert.True(returned);
                Assert.Equal(DialogResult.OK, form.DialogResult);
            }
        }

        [Fact]
        public void PdfEdit_DoesNotPageBeforeTheFirstOrPastTheLastPage()
        {
            string pdf = PdfFiles.TwoPagePdf(PdfFiles.NewFolder());
            using (var form = new PDFEdit())
            {
                form.Show();
                form.OpenFile(pdf);
                var next = (Button)Find(form, "btnNext");
                var previous = (Button)Find(form, "btnPrevious");
                Assert.False(previous.Enabled);

                next.PerformClick();
                next.PerformClick();

                Assert.Equal(1, form.PageIndex);
                Assert.Equal("2/2", Find(form, "lblPage").Text);
                Assert.False(next.Enabled);
                previous.PerformClick();
                Assert.Equal("1/2", Find(form, "lblPage").Text);
            }
        }

        [Fact]
        public void PdfEdit_UnsupportedOrMissingFile_IsReportedAndTheOpenFileStays()
        {
            string folder = PdfFiles.NewFolder();
            string pdf = PdfFiles.TwoPagePdf(folder);
            string unsupported = Path.Combine(folder, "notes.xyz");
            File.WriteAllText(unsupported, "not a picture");
            using (var form = new PDFEdit())
            {
                form.Show();
                form.OpenFile(pdf);
                bool opened = true;

                int shown = PdfFiles.ClosingMessageBoxes(() => opened = form.OpenFile(unsupported));
                Assert.False(opened);
                Assert.Equal(1, shown);

                shown = PdfFiles.ClosingMessageBoxes(() => opened = form.OpenFile(Path.Combine(folder, "gone.png")));
                Assert.False(opened);
                Assert.Equal(1, shown);

                Assert.Equal(2, form.PageCount);
                Assert.Equal("1/2", Find(form, "lblPage").Text);
            }
        }
    }
}
