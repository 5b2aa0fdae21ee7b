using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace NorviTra.Tests.Pdf
{
    /// <summary>
    /// Files the PDF tests make, and small helpers around them.
    /// </summary>
    internal static class PdfFiles
    {
        /// <summary>
        /// Page size of the made PDF in points (2 × 1 inch): 406 × 203 pixels at 203 dpi.
        /// </summary>
        public const int PageWidthPx = 406;
        public const int PageHeightPx = 203;

        public static string NewFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "pdftests_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        /// <summary>
        /// A two-page PDF written by hand. Page 1 holds one black box (36..72 pt across, 18..54 pt
        /// up); page 2 holds the same box and a second one at 100..130 pt.
        /// </summary>
        public static string TwoPagePdf(string folder)
        {
            string[] contents =
            {
                "0 g 36 18 36 36 re f",
                "0 g 36 18 36 36 re f 100 18 30 36 re f"
            };
            var objects = new List<string>
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R 5 0 R] /Count 2 >>"
            };
            for (int i = 0; i < contents.Length; i++)
            {
                objects.Add(string.Format("<< /Type /Page /Parent 2 0 R /MediaBox [0 0 144 72] /Contents {0} 0 R >>", objects.Count + 2));
                objects.Add(string.Format("<< /Length {0} >>\nstream\n{1}\nendstream", contents[i].Length, contents[i]));
            }
            var pdf = new StringBuilder("%PDF-1.4\n");
            var offsets = new List<int>();
            for (int i = 0; i < objects.Count; i++)
            {
                offsets.Add(pdf.Length);
                pdf.AppendFormat("{0} 0 obj\n{1}\nendobj\n", i + 1, objects[i]);
            }
            int xref = pdf.Length;
            pdf.AppendFormat("xref\n0 {0}\n0000000000 65535 f \n", objects.Count + 1);
            foreach (int offset in offsets)
            {
                pdf.AppendFormat("{0:D10} 00000 n \n", offset);
            }
            pdf.AppendFormat("trailer\n<< /Size {0} /Root 1 0 R >>\nstartxref\n{1}\n%%EOF\n", objects.Count + 1, xref);
            string path = Path.Combine(folder, "two pages.pdf");
            File.WriteAllText(path, pdf.ToString(), Encoding.ASCII);
            return path;
        }

        /// <summary>
        /// A 60 × 40 white PNG with a black box at (10..29, 5..24) and a light gray (200) box at
        /// (40..49, 30..34).
        /// </summary>
        public static string Png(string folder)
        {
            string path = Path.Combine(folder, "picture.png");
            using (Bitmap bitmap = Picture())
            {
                bitmap.Save(path, ImageFormat.Png);
            }
            return path;
        }

        public static Bitmap Picture()
        {
            Bitmap bitmap = new Bitmap(60, 40, PixelFormat.Format32bppArgb);
            using (Graphics graphics = Graphics.FromImage(bitmap))
            {
                graphics.Clear(Color.White);
                graphics.FillRectangle(Brushes.Black, 10, 5, 20, 20);
                using (Brush gray = new SolidBrush(Color.FromArgb(200, 200, 200)))
                {
                    graphics.FillRectangle(gray, 40, 30, 10, 5);
                }
            }
            return bitmap;
        }

        public static bool IsBlack(Color color)
        {
            return color.R < 60 && color.G < 60 && color.B < 60;
        }

        /// <summary>
        /// Number of pixels that are neither pure black nor pure white.
        /// </summary>
        public static int NotBlackOrWhite(Bitmap bitmap)
        {
            int count = 0;
            for (int y = 0; y < bitmap.Height; y++)
            {
                for (int x = 0; x < bitmap.Width; x++)
                {
                    int argb = bitmap.GetPixel(x, y).ToArgb();
                    if (argb != Color.Black.ToArgb() && argb != Color.White.ToArgb())
                    {
                        count++;
                    }
                }
            }
            return count;
        }

        /// <summary>
        /// Runs action while closing every message box it shows; returns how many were shown.
        /// </summary>
        public static int ClosingMessageBoxes(Action action)
        {
            var shown = new HashSet<Form>();
            using (var timer = new Timer { Interval = 100 })
            {
                timer.Tick += (sender, e) =>
                {
                    foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
                    {
                        if (form.GetType().Name.Contains("MessageBox"))
                        {
                            shown.Add(form);
                            form.Close();
                        }
                    }
                };
                timer.Start();
                action();
            }
            return shown.Count;
        }

        /// <summary>
        /// Output of a poppler-utils program (pdfinfo, pdftoppm).
        /// </summary>
        public static string Run(string tool, string arguments)
        {
            var info = new ProcessStartInfo(tool, arguments) { UseShellExecute = false, RedirectStandardOutput = true };
            using (Process process = Process.Start(info))
            {
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return output;
            }
        }
    }
}
