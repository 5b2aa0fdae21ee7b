using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;
using Tools;

namespace NorviTra.Hepler
{
    /// <summary>
    /// 导出 CPCL：把标签（DrawArea.Save2XML 写的 XML，或其加密文件）转成 CPCL 指令文本。画布 1 像素 = 1 打印点（203 dpi）。
    /// 导出文字、时间文字、条码、二维码、直线和矩形框；其他图元 CPCL 没有对应指令，不导出。
    /// </summary>
    public class ConvertTOCPCL
    {
        // CPCL 内置字体 7 号 0 尺寸：24 点高
        private const int FontNumber = 7;
        private const int FontHeight = 24;

        /// <summary>
        /// fileName 为保存对话框选中的文件：读取 DocManager 保存的暂存标签（SnapShot\同名 + Suffix，
        /// 没有时读 fileName 本身），指令写到 TXT\同名.txt，再复制到 fileName
        /// </summary>
        public static void TOTxt(string fileName)
        {
            string source = AppDomain.CurrentDomain.BaseDirectory + DocManager.SnapShotDir + Path.GetFileNameWithoutExtension(fileName) + MultiLingual.Default.Suffix;
            bool hasSnapshot = File.Exists(source);
            if (!hasSnapshot)
            {
                source = fileName;
            }
            XmlDocument xd = new XmlDocument();
            xd.XmlResolver = null;
            try
            {
                Load(xd, source);
            }
            catch (XmlException)
            {
                // passMark 格式：先解密再读取
                EncryptionAssistant.GetDecryptFile(ref source);
                Load(xd, source);
            }
            string directory = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TXT");
            Directory.CreateDirectory(directory);
            string target = Path.Combine(directory, Path.GetFileNameWithoutExtension(fileName) + ".txt");
            File.WriteAllText(target, Convert(xd.DocumentElement), new UTF8Encoding(false));
            if (hasSnapshot)
            {
                File.Copy(target, fileName, true);
            }
        }

        private static void Load(XmlDocument xd, string path)
        {
            using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read))
            {
                xd.Load(stream);
            }
        }

        /// <summary>
        /// 标签 XML 转 CPCL 指令
        /// </summary>
        private static string Convert(XmlElement root)
        {
            StringBuilder sb = new StringBuilder();
            Size size = Size.Empty;
            XmlNode page = root.SelectSingleNode("./PictureArea");
            if (page != null)
            {
                size = DrawToolLib.Hepler.XmlDocumentHelper.ReadSize4Xml(page, "AreaSize");
            }
            sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "! 0 200 200 {0} 1", size.Height));
            sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "PAGE-WIDTH {0}", size.Width));
            XmlNode objects = root.SelectSingleNode("./ObjectList");
            if (objects != null)
            {
                XmlNodeList nodes = objects.SelectNodes("./DrawObject");
                // 列表第一个在最上层，从下往上输出
                for (int i = nodes.Count - 1; i >= 0; i--)
                {
                    try
                    {
                        WriteObject(nodes[i], sb);
                    }
                    catch (Exception ex)
                    {
                        LogHelper.eventErrorLogUpdata("Hepler/ConvertTOCPCL.cs -> WriteObject()", ex.Message);
                    }
                }
            }
            sb.AppendLine("FORM");
            sb.AppendLine("PRINT");
            return sb.ToString();
        }

        private static void WriteObject(XmlNode node, StringBuilder sb)
        {
            string keyName = Read(node, "KeyName");
            if (string.IsNullOrEmpty(keyName))
            {
                keyName = Read(node, "Type");
            }
            int x = ReadInt(node, "X");
            int y = ReadInt(node, "Y");
            int width = ReadInt(node, "Width");
            int height = ReadInt(node, "Height");
            int angle = ((ReadInt(node, "AngleRound") % 360) + 360) % 360;
            int penWidth = Math.Max(1, ReadInt(node, "PenWidth"));
            switch (keyName)
            {
                case "WinText":
                case "TimeText":
                    {
                        string data = keyName == "TimeText"
                            ? DateTime.Now.ToString(Read(node, "TimeFormat") ?? string.Empty, CultureInfo.CurrentCulture)
                            : Read(node, "Data") ?? string.Empty;
                        Font font = DrawToolLib.Hepler.XmlDocumentHelper.ReadFont2Xml(node, "Font");
                        int lineHeight = font == null ? FontHeight : (int)Math.Round(font.Unit == GraphicsUnit.Pixel ? font.Size : font.SizeInPoints / 72f * 96f);
                        int mag = Math.Max(1, Math.Min(16, (int)Math.Round(lineHeight / (double)FontHeight)));
                        string command = angle == 90 ? "TEXT90" : angle == 180 ? "TEXT180" : angle == 270 ? "TEXT270" : "TEXT";
                        sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "SETMAG {0} {0}", mag));
                        sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "SETBOLD {0}", font != null && font.Bold ? 1 : 0));
                        string[] lines = data.Replace("\r", "").Split('\n');
                        for (int i = 0; i < lines.Length; i++)
                        {
                            sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "{0} {1} 0 {2} {3} {4}", command, FontNumber, x, y + i * FontHeight * mag, lines[i]));
                        }
                        sb.AppendLine("SETMAG 0 0");
                        sb.AppendLine("SETBOLD 0");
                    }
                    break;
                case "BarCode":
                case "GeneralBarcode":
                    {
                        // 条码画的是数据源的 FirstValue（DrawLibrary.GenerateImage），没有数据源时为 Data
                        List<Dictionary<string, string>> sources = DrawToolLib.Hepler.XmlDocumentHelper.ReadDataSourceList2Xml(node, "DataSourceList");
                        string data = sources.Count > 0 ? DrawToolLib.Hepler.UtilsHelper.GetFirstValue(sources) : Read(node, "Data") ?? string.Empty;
                        string type = BarcodeType(Read(node, "BarcodeType"));
                        bool hasLabel = string.Equals(Read(node, "HasLabel"), "true", StringComparison.OrdinalIgnoreCase);
                        bool vertical = angle == 90 || angle == 270;
                        int length = vertical ? height : width;
                        int barHeight = vertical ? width : height;
                        int modules = type == "128" ? 11 * data.Length + 35 : type == "39" ? 16 * (data.Length + 2) : 95;
                        int narrow = Math.Max(1, length / Math.Max(modules, 1));
                        if (hasLabel)
                        {
                            barHeight = Math.Max(10, barHeight - FontHeight - 4);
                            sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "BARCODE-TEXT {0} 0 4", FontNumber));
                        }
                        sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "{0} {1} {2} 1 {3} {4} {5} {6}",
                            vertical ? "VBARCODE" : "BARCODE", type, narrow, barHeight, x, vertical ? y + height : y, data));
                        if (hasLabel)
                        {
                            sb.AppendLine("BARCODE-TEXT OFF");
                        }
                    }
                    break;
                case "QRCode":
                    {
                        string data = Read(node, "Data") ?? string.Empty;
                        string level = (Read(node, "ErrorCorrection") ?? "M").Trim().ToUpper();
                        if (level != "L" && level != "M" && level != "Q" && level != "H")
                        {
                            level = "M";
                        }
                        int modules = QRModules(data.Length);
                        int unit = Math.Max(1, Math.Min(32, Math.Min(width, height) / modules));
                        sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "BARCODE QR {0} {1} M 2 U {2}", x, y, unit));
                        sb.AppendLine(level + "A," + data);
                        sb.AppendLine("ENDQR");
                    }
                    break;
                case "Line":
                case "VerticalLine":
                case "HorizontalLine":
                    sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "LINE {0} {1} {2} {3} {4}", x, y, x + width, y + height, penWidth));
                    break;
                case "Rectangle":
                case "RoundRectangle":
                    {
                        Rectangle r = Normalize(x, y, width, height);
                        sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "BOX {0} {1} {2} {3} {4}", r.Left, r.Top, r.Right, r.Bottom, penWidth));
                    }
                    break;
                case "SolidRectangle":
                    {
                        // 实心矩形：一条与矩形等高的横线
                        Rectangle r = Normalize(x, y, width, height);
                        sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "LINE {0} {1} {2} {1} {3}", r.Left, r.Top, r.Right, Math.Max(1, r.Height)));
                    }
                    break;
            }
        }

        /// <summary>
        /// 二维码的模块数（M 纠错、字节模式时按数据长度取最小版本）
        /// </summary>
        private static int QRModules(int length)
        {
            int[] capacity = { 14, 26, 42, 62, 84, 106, 122, 152, 180, 213 };
            for (int version = 1; version <= capacity.Length; version++)
            {
                if (length <= capacity[version - 1])
                    return 17 + 4 * version + 8;
            }
            return 17 + 4 * 10 + 8;
        }

        private static string BarcodeType(string type)
        {
            switch (type)
            {
                case "CODE39":
                case "CODE39Extended":
                    return "39";
                case "CODE93":
                    return "93";
                case "EAN13":
                case "JAN13":
                case "ISBN":
                    return "EAN13";
                case "EAN8":
                    return "EAN8";
                case "UPCA":
                    return "UPCA";
                case "UPCE":
                    return "UPCE";
                case "Interleaved2of5":
                case "ITF14":
                    return "I2OF5";
                case "Codabar":
                    return "CODABAR";
                case "MSI_Mod10":
                    return "MSI";
                default:
                    return "128";
            }
        }

        private static Rectangle Normalize(int x, int y, int width, int height)
        {
            return DrawToolLib.DrawRectangle.GetNormalizedRectangle(new Rectangle(x, y, width, height));
        }

        private static string Read(XmlNode node, string name)
        {
            return DrawToolLib.Hepler.XmlDocumentHelper.ReadXmlElement(node, name);
        }

        private static int ReadInt(XmlNode node, string name)
        {
            int value;
            return int.TryParse(Read(node, name), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : 0;
        }
    }
}
