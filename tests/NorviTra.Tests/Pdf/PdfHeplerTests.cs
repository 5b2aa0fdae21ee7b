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
    }
}
