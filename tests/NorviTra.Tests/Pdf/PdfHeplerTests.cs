using System.Drawing;
using System.IO;
using PublicTool.PDF.Hepler;
using Xunit;

namespace NorviTra.Tests.Pdf
{
    /// <summary>
    /// L5: pages of a PDF and of an image, and the crop, black-and-white and dither steps.
    /// </summary>
    [Collection("Pdf")]
    public class PdfHeplerTests
    {
        [Fact]
        public void GetPDFPage_RendersEachPdfPageAndAnImageWithTheirPageCount()
        {
            string folder = PdfFiles.NewFolder();
            string pdf = PdfFiles.TwoPagePdf(folder);
            int count = 0;

            Bitmap first = PDFHepler.GetPDFPage(ref pdf, 0, ref count);
            Bitmap second = PDFHepler.GetPDFPage(ref pdf, 1, ref count);

            Assert.Equal(2, count);
            Assert.Equal(new Size(PdfFiles.PageWidthPx, PdfFiles.PageHeightPx), first.Size);
            Assert.True(PdfFiles.IsBlack(first.GetPixel(152, 101)));
            Assert.False(PdfFiles.IsBlack(first.GetPixel(324, 101)));
            Assert.True(PdfFiles.IsBlack(second.GetPixel(324, 101)));

            string png = PdfFiles.Png(folder);
            Bitmap picture = PDFHepler.GetPDFPage(ref png, 0, ref count);
            Assert.Equal(1, count);
            Assert.Equal(new Size(60, 40), picture.Size);
        }

        [Fact]
        public void GetPDFPage_PageBeyondTheLastOrMissingPdf_GivesNullAndKeepsTheCount()
        {
            string folder = PdfFiles.NewFolder();
            string pdf = PdfFiles.TwoPagePdf(folder);
            int count = 0;
            PDFHepler.GetPDFPage(ref pdf, 0, ref count);

            int after = count;
            Assert.Null(PDFHepler.GetPDFPage(ref pdf, 2, ref after));
            Assert.Equal(2, after);

            string missing = Path.Combine(folder, "missing.pdf");
            int missingCount = -1;
            Assert.Null(PDFHepler.GetPDFPage(ref missing, 0, ref missingCount));
            Assert.Equal(-1, missingCount);
        }

        [Fact]
        public void GetPrintImage_CropsOrKeepsThePageAndLeavesOnlyBlackAndWhite()
        {
            string pdf = PdfFiles.TwoPagePdf(PdfFiles.NewFolder());

            // Option 0 crops to the black box (36 pt = about 101 px square), option 1 keeps the page.
            using (Bitmap cropped = PDFHepler.GetPrintImage(pdf, 0, 0, 0))
            using (Bitmap whole = PDFHepler.GetPrintImage(pdf, 0, 1, 0))
            using (Bitmap dithered = PDFHepler.GetPrintImage(pdf, 1, 1, Image_dll.EffectDither))
            {
                Assert.InRange(cropped.Width, 99, 103);
                Assert.InRange(cropped.Height, 99, 103);
                Assert.True(PdfFiles.IsBlack(cropped.GetPixel(50, 50)));
                Assert.Equal(new Size(PdfFiles.PageWidthPx, PdfFiles.PageHeightPx), whole.Size);
                Assert.Equal(0, PdfFiles.NotBlackOrWhite(whole));
                Assert.Equal(Color.White.ToArgb(), whole.GetPixel(5, 5).ToArgb());

                Assert.Equal(0, PdfFiles.NotBlackOrWhite(dithered));
                Assert.Equal(Color.White.ToArgb(), dithered.GetPixel(5, 5).ToArgb());
                Assert.True(PdfFiles.IsBlack(dithered.GetPixel(324, 101)));
            }
        }

        [Fact]
        public void CropImage_And_CropImage1_CutTheWhiteEdges()
        {
            using (Bitmap picture = PdfFiles.Picture())
            {
                // Content spans x 10..49 and y 5..34.
                Bitmap cropped = PDFHepler.CropImage(picture);
                Assert.InRange(cropped.Width, 39, 40);
                Assert.InRange(cropped.Height, 29, 30);
                Assert.True(PdfFiles.IsBlack(cropped.GetPixel(0, 0)));
                Assert.Equal(200, picture.GetPixel(45, 32).R);

                // CropImage1 also turns the picture black and white by definition, in place.
                Bitmap cropped1 = PDFHepler.CropImage1(picture, 128);
                Assert.Equal(cropped.Size, cropped1.Size);
                Assert.Equal(Color.White.ToArgb(), picture.GetPixel(45, 32).ToArgb());
                Assert.True(PdfFiles.IsBlack(picture.GetPixel(15, 10)));
            }
        }

        [Fact]
        public void CropImage_And_CropImage1_KeepTheLastContentRowAndColumnAndLeaveAWhitePageWhole()
        {
            // Content spans x 10..49 and y 5..34: 40 × 30, ending in the gray box.
            using (Bitmap picture = PdfFiles.Picture())
            using (Bitmap cropped = PDFHepler.CropImage(picture))
            using (Bitmap cropped1 = PDFHepler.CropImage1(picture))
            {
                Assert.Equal(new Size(40, 30), cropped.Size);
                Assert.Equal(200, cropped.GetPixel(39, 29).R);
                Assert.Equal(new Size(40, 30), cropped1.Size);
                Assert.True(PdfFiles.IsBlack(cropped1.GetPixel(39, 29)));
            }
            // Content up to the last column and row, and a page with nothing on it.
            using (Bitmap edge = new Bitmap(20, 10))
            using (Bitmap white = new Bitmap(20, 10))
            {
                using (Graphics graphics = Graphics.FromImage(edge))
                {
                    graphics.Clear(Color.White);
                    graphics.FillRectangle(Brushes.Black, 5, 3, 15, 7);
                }
                using (Graphics graphics = Graphics.FromImage(white))
                {
                    graphics.Clear(Color.White);
                }
                Assert.Equal(new Size(15, 7), PDFHepler.CropImage(edge).Size);
                Assert.Equal(new Size(15, 7), PDFHepler.CropImage1(edge).Size);
                Assert.Equal(white.Size, PDFHepler.CropImage(white).Size);
                Assert.Equal(white.Size, PDFHepler.CropImage1(white).Size);
            }
        }

        [Fact]
        public void GetImage_And_GetImage1_TurnPixelsDarkerThanTheDefinitionBlack()
        {
            using (Bitmap picture = PdfFiles.Picture())
            {
                Bitmap strict = PDFHepler.GetImage(picture, 255);
                Bitmap loose = PDFHepler.GetImage(picture, 128);
                Bitmap none = PDFHepler.GetImage(picture, 0);
                Assert.Equal(Color.Black.ToArgb(), strict.GetPixel(45, 32).ToArgb());
                Assert.Equal(Color.White.ToArgb(), strict.GetPixel(2, 2).ToArgb());
                Assert.Equal(Color.White.ToArgb(), loose.GetPixel(45, 32).ToArgb());
                Assert.Equal(Color.Black.ToArgb(), loose.GetPixel(15, 10).ToArgb());
                Assert.Equal(Color.White.ToArgb(), none.GetPixel(15, 10).ToArgb());
                Assert.Equal(200, picture.GetPixel(45, 32).R);

                Bitmap fast = PDFHepler.GetImage1(picture, 128);
                Assert.Equal(0, PdfFiles.NotBlackOrWhite(fast));
                Assert.Equal(Color.White.ToArgb(), PDFHepler.GetImage1(PdfFiles.Picture()).GetPixel(2, 2).ToArgb());
                Assert.Equal(Color.White.ToArgb(), fast.GetPixel(45, 32).ToArgb());
                Assert.Equal(Color.Black.ToArgb(), fast.GetPixel(15, 10).ToArgb());
            }
        }

        [Fact]
        public void ApplyFloydSteinberg_KeepsWhiteWhiteAndDarkBlack()
        {
            using (Bitmap picture = PdfFiles.Picture())
            {
                Bitmap result = PDFHepler.ApplyFloydSteinberg(picture);

                Assert.Equal(0, PdfFiles.NotBlackOrWhite(result));
                Assert.Equal(Color.White.ToArgb(), result.GetPixel(2, 2).ToArgb());
                Assert.Equal(Color.Black.ToArgb(), result.GetPixel(15, 10).ToArgb());
                Assert.Equal(200, picture.GetPixel(45, 32).R);
            }
        }

        [Fact]
        public void ApplyFloydSteinberg_SpreadsTheErrorSoAFlatGrayKeepsItsShade()
        {
            // Light gray 192 dithers to about a quarter black pixels, dark gray 64 to three quarters.
            foreach (int gray in new[] { 192, 64 })
            {
                using (Bitmap flat = new Bitmap(40, 40))
                {
                    using (Graphics graphics = Graphics.FromImage(flat))
                    {
                        graphics.Clear(Color.FromArgb(gray, gray, gray));
                    }
                    Bitmap result = PDFHepler.ApplyFloydSteinberg(flat);
                    int black = 0;
                    for (int y = 0; y < 40; y++)
                        for (int x = 0; x < 40; x++)
                            black += result.GetPixel(x, y).ToArgb() == Color.Black.ToArgb() ? 1 : 0;
                    Assert.Equal(0, PdfFiles.NotBlackOrWhite(result));
                    Assert.InRange(black / 1600.0, (255 - gray) / 255.0 - 0.05, (255 - gray) / 255.0 + 0.05);
                }
            }
        }
    }
}
