/*
 * Loads two kinds of XML configuration into static dictionaries keyed by 1-based position, and
 * builds ZPL command bytes for a printer. ReadXML flattens each /Setting/Row into name-to-text
 * pairs in dicxml. ReadPrt flattens each /MaterialLabel/PrintLabel into dicprt; when the file
 * cannot be loaded as plain XML, it has EncryptionAssistant decrypt it into a cache copy and loads
 * that instead. Each DriverOs command method returns one ASCII-encoded ZPL fragment, and SendBuff
 * adds a two-byte length prefix before handing the packet to the native WriteDataToPrinter.
 * PrinterSettings round-trip through Base64 BinaryFormatter text, and a type binder limits what
 * deserialization accepts.
 */
using DataSourceManager;
using DrawToolLib;
using PrinterManager.ZPL;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Printing;
using System.IO.Pipes;
using System.Linq;
using System.Runtime.InteropServices.ComTypes;
using System.Runtime.Serialization;
using System.Security.Cryptography;
using System.Xml;
using Tools;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security.Policy;
using System.Text;
using DrawToolLib.Hepler;

namespace NorviTra.Hepler
{
    /// <summary>
    /// 加载最初的xml数据到集合中
    /// </summary>
    public class DBdata
    {
        //original tml集合
        public  static Dictionary<string, string> listxml;
        /// <summary>
        /// Keyed by row position in document order, starting at 1. ReadXML clears it on every call,
        /// so it only holds the last file read.
        /// </summary>
        public static Dictionary<int, Dictionary<string, string>> dicxml = new Dictionary<int, Dictionary<string, string>>();
        /// <summary>
        /// Scratch dictionary for the label being built in ReadPrt. After the loop it still points
        /// at the last PrintLabel's entries, which are in dicprt only if that label was valid.
        /// </summary>
        public static Dictionary<string, object> listprt;
        /// <summary>
        /// Keys run 1..n over valid labels only, so skipped PrintLabel nodes leave no gaps in the
        /// numbering.
        /// </summary>
        public static Dictionary<int, Dictionary<string, object>> dicprt = new Dictionary<int, Dictionary<string, object>>();
        /// <summary>
        /// original tml加载到内存
        /// </summary>
        /// <param name="path"></param>
        public static void ReadXML(string  path)
        {
            // Cleared before loading, so a failing Load leaves the dictionary empty rather than
            // holding the previous file.
            dicxml.Clear();
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.Load(path);
            XmlElement root = xmlDoc.DocumentElement;
            // This absolute path reads only Row elements directly under a Setting root; any other
            // root gives an empty dicxml.
            XmlNodeList allNodes = root.SelectNodes("/Setting/Row");
            int rowNumber = 0;
            foreach (XmlNode item in allNodes)
            {
                rowNumber++;
                // A fresh dictionary is needed for each row because dicxml stores the reference,
                // not a copy.
                listxml = new Dictionary<string, string>();
                for (int i = 0; i < item.ChildNodes.Count; i++)
                {
                    // A child without a Name attribute throws, and so does a repeated Name on Add.
                    // Both are swallowed, so the child is dropped and, for duplicates, the first
                    // value wins.
                    try
                    {
                        listxml.Add(item.ChildNodes[i].Attributes["Name"].Value, item.ChildNodes[i].InnerText);
                    }
                    catch
                    {

                    }
                }
              
                // Every Row takes a number, even one whose children were all skipped; it gets an
                // empty dictionary.
                dicxml.Add(rowNumber, listxml);
            }
        }
        /// <summary>
        /// prt文件加载到内存中
        /// </summary>
        /// <param name="path"></param>
        public static void ReadPrt(string path)
        {
            dicprt.Clear();
            XmlDocument xmlDoc = new XmlDocument();
            // Any load failure, not only an encrypted file, sends control to decryption. If the
            // decrypted copy also fails to load, that exception leaves ReadPrt.
            try
            {
                xmlDoc.Load(path);
            }
            catch (Exception)
            {
                // Replaces path with the decrypted cache copy under the application base
                // directory.
                EncryptionAssistant.GetDecryptFile(ref path);
                xmlDoc.Load(path);
            }
            XmlElement root = xmlDoc.DocumentElement;
            XmlNodeList allNodes = root.SelectNodes("/MaterialLabel/PrintLabel");
            int objectNumber = 0; 
            foreach (XmlNode item in allNodes)
            {
                bool Valid = false;
                listprt = new Dictionary<string, object>();
                for (int i = 0; i < item.ChildNodes.Count; i++)
                {
                    // BackGround keeps its full markup including its own tag. This Add sits
                    // outside the try, so a failure here is not swallowed.
                    if(item.ChildNodes[i].Name== "BackGround")
                    {
                        listprt.Add(item.ChildNodes[i].Name, item.ChildNodes[i].OuterXml);
                    }
                    else
                    {
                        // A repeated element name throws on Add and is dropped silently, so the
                        // first occurrence wins.
                        try
                        {
                            if (item.ChildNodes[i].Name == "DataSource")
                            {
                                // The helper receives the whole PrintLabel node plus the element
                                // name, not the DataSource child itself.
                                listprt.Add(item.ChildNodes[i].Name, XmlDocumentHelper.ReadDataSourceList2Xml(item, "DataSource"));
                            }
                            else
                            {
                                listprt.Add(item.ChildNodes[i].Name, item.ChildNodes[i].InnerText);
                            }
                        }
                        catch (Exception)
                        {

                        }
                    }
                    // The match is exact and case-sensitive. "Barcode" or "QRCode", for example,
                    // leaves the label invalid, and it is not stored.
                    if (item.ChildNodes[i].Name == "ObjectType" && (item.ChildNodes[i].InnerText == "StaticText"||
                        item.ChildNodes[i].InnerText== "RuntimeText" || item.ChildNodes[i].InnerText == "QRcode" ||
                        item.ChildNodes[i].InnerText == "barcode" ||item.ChildNodes[i].InnerText == "Table"))
                    {
                        if (item.ChildNodes[i].InnerText == "Table")
                        {
                            // Tables also get a TableValue entry, which DrawTable parses from the
                            // PrintLabel node.
                            listprt.Add("TableValue", new DrawTable().ReadDictionaryXml(item, "TableValue"));
                        }
                        Valid = true;

                    }
                }
                if (Valid)
                {
                    objectNumber++;
                    dicprt.Add(objectNumber, listprt);
                }
                
                
            }
        }
    }

    /// <summary>
    /// Platform-invoke declarations: a printer write function from a native library named Printer,
    /// plus the GDI calls that create a device context and send escapes to it.
    /// </summary>
    public class WindowsAPI
    {
        [DllImport("Printer")]
        public static extern int WriteDataToPrinter(string printerName, Byte[] pbBuffer, long dwBufferBytes);  

        [DllImport("gdi32.dll")]
        public static extern int ExtEscape
           (IntPtr hdc, int
           nEscape, int cbInput, IntPtr
           lpszInData, int cbOutput, IntPtr
           lpszOutData);

        [DllImport("gdi32.dll")]
        public static extern IntPtr
           CreateDC(string lpszDriver,
           string lpszDevice, IntPtr
           lpszOutput, IntPtr
           lpInitData);
    }

    /// <summary>
    /// ZPL指令解析
    /// </summary>
    class DriverOs
    {
        /// <summary>
        /// ZPL发送数据内容
        /// </summary>
        /// <param name="buff"></param>
        /// <param name="PrinterName"></param>
        /// <returns></returns>
        public bool SendBuff(byte[] buff, string PrinterName)
        {
          
            try
            {
                // Prepends the length low byte first. A 300-byte buffer (0x012C) gives the prefix
                // 0x2C, 0x01 and a 302-byte packet. Only the low 16 bits are kept, so lengths
                // above 65535 wrap.
                byte[] lengthPrefix = new byte[2];
                lengthPrefix[1] = (byte)(((buff.Length) >> 8) & 0xFF);
                lengthPrefix[0] = (byte)(buff.Length & 0xFF);
                byte[] packet = new byte[buff.Length + 2];
                lengthPrefix.CopyTo(packet, 0);
                buff.CopyTo(packet, 2);
                // The native int result is not examined. True means nothing threw; any exception
                // is logged and reported as false.
                WindowsAPI.WriteDataToPrinter(PrinterName, packet, packet.Length);
                return true;
            }
            catch(Exception ex)
            {
                LogHelper.eventErrorLogUpdata("发送ZPL指令", ex.Message);
                return false;
            }
        }
        /// <summary>
        /// Builds a whole label that recalls a stored graphic: ^PW sets width, ^LL length, ^FT
        /// origin, and ^XG takes the name and X/Y scale. The template uses only {0} to {6}, so
        /// string.Format ignores reserved and rr.
        /// </summary>
        public byte[] ZPLCommand1(string printWidth,string labelLength,string originX,string originY,string imageName,string scaleX,string scaleY,string reserved,int rr)
        {
            string ZPL;
            ZPL = "^XA ^MMT ^PW{0} ^LL{1} ^LS0 ^FT{2},{3}^XG{4}, {5},{6}^FS ^XZ";
            ZPL = string.Format(ZPL, printWidth, labelLength, originX, originY, imageName, scaleX, scaleY, reserved, rr);
            return Encoding.ASCII.GetBytes(ZPL);
        }
        public byte[] ZPLCommand2(int PW)
        {
            string ZPL;
            ZPL = "^XA ^MMT ^PW{0} ^LL{1} ^LS{2} ^XZ";
            // Only the first three arguments are consumed: PW, then "1" for both ^LL and ^LS.
            // PW=800 gives "^XA ^MMT ^PW800 ^LL1 ^LS1 ^XZ".
            ZPL = string.Format(ZPL, PW, "1", "1", "1", PW, "1","0","0","1");
            return Encoding.ASCII.GetBytes(ZPL);
        }
        public   byte[] ZPLCommand3(Bitmap bitmap)
        {
            int Width;
            int Height;
            using Bitmap bm = new Bitmap(886, 532);
            bm.SetResolution(300, 300);
            byte[] byts;
            using Graphics g = Graphics.FromImage(bm);
            g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.SingleBitPerPixelGridFit;
            g.Clear(Color.White);
            g.DrawImage(bitmap, 0, 0, bitmap.Width, bitmap.Height);
            // The hex body and both numbers come from the bitmap argument via
            // ZebraUnity.BitmapToHex. The header takes Width, Width, Height in that order, and no
            // ^FS is appended; the header and body are joined as raw bytes.
            byts = ZebraUnity.BitmapToHex(bitmap, out Width, out Height);
            string ZPL;
            ZPL = "^GFA,{0},{1},{2},";
            ZPL = string.Format(ZPL, Width, Width, Height);
            byte[] Z = Encoding.ASCII.GetBytes(ZPL);
            byte[] ZPLgf = new byte[Z.Length + byts.Length];
            Z.CopyTo(ZPLgf, 0);
            byts.CopyTo(ZPLgf, Z.Length); 
            return ZPLgf;
        }
        #region 二维码生成
        /// <summary>
        /// 生成 QR code
        /// </summary>
        /// <param name="parameter">参数，主要对应 ^BQ</param>
        /// <returns></returns>
        public  byte[] ZPLCommand4(Parameter parameter)
        {
            string ZPL;
            // ^FO places the field at x=parameter.FO, y=parameter.GB. ^BQN,2,3 starts a QR code in
            // normal orientation, model 2, magnification 3. Per ZPL, the field data and ^FS have
            // to follow.
            ZPL = "^FO{0},{1}^BQN,2,3";
            ZPL = string.Format(ZPL,parameter.FO, parameter.GB);
            return Encoding.ASCII.GetBytes(ZPL);
        }
        #endregion
        #region 普通字符串 ZPL
        /// <summary>
        /// 普通字符串打印
        /// </summary>
        /// <param name="RF"></param>
        /// <param name="FD"></param>
        /// <returns></returns>
        public byte[] ZPLCommand5(string RF,string FD)
        {
            string ZPL;
            // RF goes straight after the font-0 command and FD after a space, then ^FS closes the
            // field. ASCII encoding turns each non-ASCII character into '?'.
            ZPL = "^A0{0} {1} ^FS";
            ZPL = string.Format(ZPL, RF, FD);
            return Encoding.ASCII.GetBytes(ZPL);
        }
        public byte[] ZPLCommand6()
        {
            string ZPL;
            // Same bytes as ZPLCommand8: ^XZ ends a format opened by ^XA.
            ZPL = "^XZ";
            return Encoding.ASCII.GetBytes(ZPL);
        }
        /// <summary>
        /// 换行
        /// </summary>
        /// <returns></returns>
        public byte[] ZPLCommand7()
        {
            string ZPL;
            // ^FS closes the current field.
            ZPL = "^FS";
            return Encoding.ASCII.GetBytes(ZPL);
        }
        #endregion
        public byte[] ZPLCommand8()
        {
            string ZPL;
            ZPL = "^XZ";
            return Encoding.ASCII.GetBytes(ZPL);
        }
        /// <summary>
        /// 中文字符串转Hex
        /// </summary>
        /// <param name="str"></param>
        /// <param name="encoding"></param>
        /// <returns></returns>
        public string StringToHexString(string str, Encoding encoding)
        {
            // Colons are removed first, then each encoded byte becomes two lowercase hex digits.
            // "A:B" in UTF-8 gives "4142".
            str=str.Replace(":", "");
            byte[] bytes = encoding.GetBytes(str);
            string returnStr = string.Empty;
            for (int i = 0; i < bytes.Length; i++)
            {
                returnStr += bytes[i].ToString("x2");
            }
            return returnStr;
        }
        /// <summary>
        /// 对Settings进行序列化
        /// </summary>
        /// <param name="settings">PrinterSettings</param>
        /// <returns></returns>
        public static string SettingToString(PrinterSettings settings)
        {
            // Null in gives null out. SettingFromString maps null back to a default
            // PrinterSettings, because FromBase64String throws on null and the catch returns a new
            // instance.
            if (settings == null) return null;
            System.Runtime.Serialization.Formatters.Binary.BinaryFormatter binFormat = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
            using (System.IO.MemoryStream memStream = new System.IO.MemoryStream())
            {
                binFormat.Serialize(memStream, settings);

                return Convert.ToBase64String(memStream.ToArray());
            }
        }
        public static PrinterSettings SettingFromString(string base64)
        {
            try
            {
                System.Runtime.Serialization.Formatters.Binary.BinaryFormatter binFormat = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                // The binder limits which types the stream may name. A rejected type, bad Base64
                // or any other failure is logged, and a default PrinterSettings is returned.
                binFormat.Binder = new PrinterSettingsBinder();
                using (System.IO.MemoryStream memStream = new System.IO.MemoryStream(Convert.FromBase64String(base64)))
                {
                    return (PrinterSettings)binFormat.Deserialize(memStream);
                }
            }
            catch (Exception ex)
            {
                LogHelper.eventErrorLogUpdata("发送ZPL指令", ex.Message);
            }
            return new PrinterSettings();
        }

        /// <summary>
        /// 仅允许打印设置相关类型的反序列化
        /// </summary>
        private sealed class PrinterSettingsBinder : SerializationBinder
        {
            /// <summary>
            /// Accepts a type only if it (or an array's element type) is primitive, is string, or
            /// lives in System.Drawing.Printing within PrinterSettings' own assembly. A name that
            /// cannot be resolved also ends in SerializationException.
            /// </summary>
            public override Type BindToType(string assemblyName, string typeName)
            {
                Type type = Type.GetType(typeName + ", " + assemblyName, false);
                if (type != null)
                {
                    Type checkType = type.IsArray ? type.GetElementType() : type;
                    bool printingType = checkType.Assembly == typeof(PrinterSettings).Assembly && checkType.Namespace == "System.Drawing.Printing";
                    if (printingType || checkType.IsPrimitive || checkType == typeof(string))
                    {
                        return type;
                    }
                }
                throw new SerializationException("Type not allowed: " + typeName);
            }
        }
    }
}
