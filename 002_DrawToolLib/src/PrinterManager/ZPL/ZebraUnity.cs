using System.Drawing;
using System.Text;

namespace PrinterManager.ZPL
{
    /// <summary>
    /// 位图转 ZPL ^GFA 图形数据
    /// </summary>
    public class ZebraUnity
    {
        /// <summary>
        /// 把位图转成 ^GFA 的十六进制 ASCII 数据（1 = 黑点，每行按字节补齐）
        /// </summary>
        /// <param name="bitmap">源图</param>
        /// <param name="totalBytes">图形数据总字节数（^GFA 的第一、二个参数）</param>
        /// <param name="rowBytes">每行字节数（^GFA 的第三个参数）</param>
        public static byte[] BitmapToHex(Bitmap bitmap, out int totalBytes, out int rowBytes)
        {
            rowBytes = (bitmap.Width + 7) / 8;
            totalBytes = rowBytes * bitmap.Height;
            StringBuilder hex = new StringBuilder(totalBytes * 2);
            for (int y = 0; y < bitmap.Height; y++)
            {
                for (int b = 0; b < rowBytes; b++)
                {
                    int value = 0;
                    for (int bit = 0; bit < 8; bit++)
                    {
                        int x = b * 8 + bit;
                        if (x < bitmap.Width && IsBlack(bitmap.GetPixel(x, y)))
                            value |= 0x80 >> bit;
                    }
                    hex.Append(value.ToString("X2"));
                }
            }
            return Encoding.ASCII.GetBytes(hex.ToString());
        }

        private static bool IsBlack(Color c)
        {
            if (c.A < 128)
                return false;
            return (c.R * 299 + c.G * 587 + c.B * 114) / 1000 < 128;
        }
    }
}
