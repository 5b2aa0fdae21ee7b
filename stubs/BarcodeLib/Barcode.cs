// Stand-in for the BarcodeLib barcode library (Barcode, TYPE, LabelPositions) that the
// drawing library was built against. The symbols are encoded by ZXing.Net; this file only
// maps the library's types onto ZXing formats and paints the modules in the chosen colours.
using System;
using System.Collections.Generic;
using System.Drawing;
using ZXing;
using ZXing.Common;

namespace BarcodeLib
{
    /// <summary>
    /// 条码类型（CODE39 为 0：新建与读不出类型的条码都用它）
    /// </summary>
    public enum TYPE
    {
        CODE39,
        CODE39Extended,
        CODE93,
        CODE128,
        EAN13,
        EAN8,
        JAN13,
        ISBN,
        UPCA,
        UPCE,
        Interleaved2of5,
        ITF14,
        Codabar,
        MSI_Mod10,
        Modified_Plessey,
        DATAMATRIX
    }

    /// <summary>
    /// 标签文字位置
    /// </summary>
    public enum LabelPositions
    {
        TOPLEFT,
        TOPCENTER,
        TOPRIGHT,
        BOTTOMLEFT,
        BOTTOMCENTER,
        BOTTOMRIGHT
    }

    /// <summary>
    /// 条码生成：模块宽 1 像素，无留白，返回 null 表示数据不能编成该类型
    /// </summary>
    public class Barcode
    {
        private const string Code39Chars = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ-. $/+%";
        private Color foreColor = Color.Black;
        private Color backColor = Color.White;
        private Font labelFont = new Font("Microsoft Sans Serif", 10, FontStyle.Bold);
        private LabelPositions labelPosition = LabelPositions.BOTTOMCENTER;

        public Color ForeColor
        {
            get { return foreColor; }
            set { foreColor = value; }
        }

        public Color BackColor
        {
            get { return backColor; }
            set { backColor = value; }
        }

        public Font LabelFont
        {
            get { return labelFont; }
            set { labelFont = value; }
        }

        public LabelPositions LabelPosition
        {
            get { return labelPosition; }
            set { labelPosition = value; }
        }

        /// <summary>
        /// 编码并画出条码；width 小于条码所需宽度时取所需宽度（每模块 1 像素）
        /// </summary>
        public Image Encode(TYPE type, string data, int width, int height)
        {
            if (string.IsNullOrEmpty(data))
                return null;
            string contents = data;
            BarcodeFormat format;
            Dictionary<EncodeHintType, object> hints = new Dictionary<EncodeHintType, object>();
            hints[EncodeHintType.MARGIN] = 0;
            switch (type)
            {
                case TYPE.CODE39:
                    format = BarcodeFormat.CODE_39;
                    foreach (char c in data)
                    {
                        if (Code39Chars.IndexOf(c) < 0)
                            return null;
                    }
                    break;
                case TYPE.CODE39Extended: format = BarcodeFormat.CODE_39; break;
                case TYPE.CODE93: format = BarcodeFormat.CODE_93; break;
                case TYPE.CODE128: format = BarcodeFormat.CODE_128; break;
                case TYPE.EAN13: format = BarcodeFormat.EAN_13; break;
                case TYPE.EAN8: format = BarcodeFormat.EAN_8; break;
                case TYPE.JAN13:
                    format = BarcodeFormat.EAN_13;
                    contents = Symbologies.JAN13.Normalize(data);
                    break;
                case TYPE.ISBN:
                    format = BarcodeFormat.EAN_13;
                    contents = Symbologies.ISBN.Normalize(data);
                    break;
                case TYPE.UPCA: format = BarcodeFormat.UPC_A; break;
                case TYPE.UPCE: format = BarcodeFormat.UPC_E; break;
                case TYPE.Interleaved2of5: format = BarcodeFormat.ITF; break;
                case TYPE.ITF14:
                    format = BarcodeFormat.ITF;
                    if (data.Length != 13 && data.Length != 14)
                        return null;
                    break;
                case TYPE.Codabar: format = BarcodeFormat.CODABAR; break;
                case TYPE.MSI_Mod10: format = BarcodeFormat.MSI; break;
                case TYPE.Modified_Plessey: format = BarcodeFormat.PLESSEY; break;
                case TYPE.DATAMATRIX: format = BarcodeFormat.DATA_MATRIX; break;
                default: return null;
            }
            if (contents == null)
                return null;
            BitMatrix matrix;
            try
            {
                matrix = new MultiFormatWriter().encode(contents, format, Math.Max(1, width), Math.Max(1, height), hints);
            }
            catch (ArgumentException)
            {
                return null;
            }
            catch (WriterException)
            {
                return null;
            }
            catch (InvalidOperationException)
            {
                return null;
            }
            return Paint(matrix, foreColor, backColor);
        }

        internal static Bitmap Paint(BitMatrix matrix, Color fore, Color back)
        {
            Bitmap bmp = new Bitmap(matrix.Width, matrix.Height);
            using (Graphics g = Graphics.FromImage(bmp))
            using (SolidBrush brush = new SolidBrush(fore))
            {
                g.Clear(back);
                for (int y = 0; y < matrix.Height; y++)
                {
                    int x = 0;
                    while (x < matrix.Width)
                    {
                        if (!matrix[x, y])
                        {
                            x++;
                            continue;
                        }
                        int start = x;
                        while (x < matrix.Width && matrix[x, y])
                            x++;
                        g.FillRectangle(brush, start, y, x - start, 1);
                    }
                }
            }
            return bmp;
        }
    }
}
