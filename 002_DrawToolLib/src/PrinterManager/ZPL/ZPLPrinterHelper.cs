using System;
using System.Globalization;
using BarcodeLib;

namespace PrinterManager.ZPL
{
    /// <summary>
    /// 图元转 ZPL 指令。画布 1 像素 = 203 dpi 下的 1 个打印点，按打印机 dpi 换算
    /// </summary>
    public class ZPLPrinterHelper
    {
        private const double CanvasDpi = 203.0;
        private const int LabelLineDots = 20;

        /// <summary>
        /// 一维条码：^FO 原点，^BY 模块宽，条码指令（方向、条高、是否打印文字），^FD 数据
        /// </summary>
        /// <param name="x">外框左上角 x（画布像素）</param>
        /// <param name="y">外框左上角 y（画布像素）</param>
        /// <param name="width">外框宽</param>
        /// <param name="height">外框高（含文字行）</param>
        /// <param name="zoom">放大倍数：模块宽 = zoom / 3 像素</param>
        /// <param name="data">条码数据</param>
        /// <param name="angle">旋转角度 0/90/180/270</param>
        /// <param name="type">条码类型</param>
        /// <param name="hasLabel">是否打印数据文字</param>
        /// <param name="dpi">打印机分辨率</param>
        public static string ZPL_DrawBarcode(int x, int y, int width, int height, int zoom, string data, int angle, TYPE type, bool hasLabel, int dpi)
        {
            double scale = dpi > 0 ? dpi / CanvasDpi : 1.0;
            string o;
            switch (((angle % 360) + 360) % 360)
            {
                case 90: o = "R"; break;
                case 180: o = "I"; break;
                case 270: o = "B"; break;
                default: o = "N"; break;
            }
            int box = (o == "R" || o == "B") ? width : height;
            int barHeight = (int)Math.Round((box - (hasLabel ? LabelLineDots : 0)) * scale);
            if (barHeight < 1)
                barHeight = 1;
            int module = (int)Math.Round(zoom / 3.0 * scale);
            if (module < 1)
                module = 1;
            string f = hasLabel ? "Y" : "N";
            string h = barHeight.ToString(CultureInfo.InvariantCulture);
            string field;
            switch (type)
            {
                case TYPE.CODE39:
                case TYPE.CODE39Extended: field = "^B3" + o + ",N," + h + "," + f + ",N"; break;
                case TYPE.CODE93: field = "^BA" + o + "," + h + "," + f + ",N,N"; break;
                case TYPE.EAN13:
                case TYPE.JAN13:
                case TYPE.ISBN: field = "^BE" + o + "," + h + "," + f + ",N"; break;
                case TYPE.EAN8: field = "^B8" + o + "," + h + "," + f + ",N"; break;
                case TYPE.UPCA: field = "^BU" + o + "," + h + "," + f + ",N,Y"; break;
                case TYPE.UPCE: field = "^B9" + o + "," + h + "," + f + ",N,Y"; break;
                case TYPE.Interleaved2of5:
                case TYPE.ITF14: field = "^B2" + o + "," + h + "," + f + ",N,N"; break;
                case TYPE.Codabar: field = "^BK" + o + ",N," + h + "," + f + ",N,A,A"; break;
                case TYPE.MSI_Mod10: field = "^BM" + o + ",B," + h + "," + f + ",N,N"; break;
                case TYPE.Modified_Plessey: field = "^BP" + o + ",N," + h + "," + f + ",N"; break;
                case TYPE.DATAMATRIX:
                    // 画布上此类型画成以 FNC1 开头的 Code 128（GS1-128），打印保持一致
                    field = "^BC" + o + "," + h + "," + f + ",N,N";
                    data = ">8" + data;
                    break;
                default: field = "^BC" + o + "," + h + "," + f + ",N,N"; break;
            }
            return string.Format(CultureInfo.InvariantCulture, "^FO{0},{1}^BY{2}{3}^FD{4}^FS",
                (int)Math.Round(x * scale), (int)Math.Round(y * scale), module, field, data);
        }
    }
}
