using System;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using static vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il;
using System.Drawing;
using System.Text;
using DrawToolLib.Hepler;

namespace NorviTra.Hepler
{
    internal class ConvertTOTSPL
    { 
    static int Rotate;
    static int XMax;
    static int YMax;
    static bool Bold;
        #region TXT

            public static bool TXT(string path, int rotate)
            {
                try
                {
                    Rotate = rotate;
                    string targetFile = System.Windows.Forms.Application.StartupPath.ToString() + KX0HrYNeb(3476) + Path.GetFileName(path.Replace(KX0HrYNeb(3464), MultiLingual.Default.Suffix));  // 设置后缀
                    path = System.Windows.Forms.Application.StartupPath.ToString() + KX0HrYNeb(3476) + Path.GetFileName(path);
                    using (var inputStream = new FileStream(targetFile, FileMode.Open, FileAccess.Read))
                    {
                        if (File.Exists(path))
                        {
                            File.Delete(path);
                        }
                        using FileStream stream = new FileStream(path, FileMode.Create, FileAccess.Write);
                        using StreamWriter sw = new StreamWriter(stream, System.Text.Encoding.GetEncoding(KX0HrYNeb(17524)));
                        XmlDocument xd = new XmlDocument();
                        xd.XmlResolver = null;
                        xd.Load(inputStream);
                        XmlElement xeRoot = null;

                        xeRoot = xd.DocumentElement;

                        XmlNode LableShow = xeRoot.SelectSingleNode(string.Format(KX0HrYNeb(16496), KX0HrYNeb(16510)));

                        if (LableShow != null)
                        {
                            Size size = XmlDocumentHelper.ReadSize4Xml(LableShow, KX0HrYNeb(16536));
                            XMax = size.Width;
                            YMax = size.Height;
                            sw.WriteLine(KX0HrYNeb(17538), size.Width / 8, size.Height / 8);
                            sw.WriteLine(KX0HrYNeb(17574));
                            sw.WriteLine(KX0HrYNeb(17618), Convert.ToInt32(Bold));
                        }

                        XmlNode shapesNode = xeRoot.SelectSingleNode(string.Format(KX0HrYNeb(16496), KX0HrYNeb(16610)));
                        XmlNodeList nodeList = null;
                        nodeList = shapesNode.SelectNodes(string.Format(KX0HrYNeb(16496), KX0HrYNeb(16634)));
                        foreach (XmlNode nnode in nodeList)
                        {
                            try
                            {
                                XmlNode nodeType = nnode.SelectSingleNode(string.Format(KX0HrYNeb(16496), KX0HrYNeb(16658)));
                                string type = nodeType.InnerText;
                                if (!WriteTxt(type, nnode, sw))
                                {
                                    sw.Close();
                                    stream.Close();
                                    return false;
                                }
                            }
                            catch (Exception ex)
                            {
                                throw;
                            }
                        }
                        sw.Close();
                        stream.Close();
                    }


                }
                catch (Exception)
                {
                    return false;
                }
                return true;
            }

            private static bool WriteTxt(string type, XmlNode node, StreamWriter sw)
            {
                try
                {
                    #region 基本信息的赋值
                    string ImportData = "";//导入数据
                    string data = "";
                    string hxz = "";
                    int height = 0;
                    int width = 0;
                    int Align = 0;
                    Font font = null;
                    try
                    {
                        ImportData = XmlDocumentHelper.ReadXmlElement(node, KX0HrYNeb(16684));
                    }
                    catch
                    { }

               
                    int x = int.Parse(XmlDocumentHelper.ReadXmlElement(node, KX0HrYNeb(16726)));
                    int y = int.Parse(XmlDocumentHelper.ReadXmlElement(node, KX0HrYNeb(16742)));
                    Point sp = TransformCoordinates(x, y,Rotate);
                    #endregion
                    string newType = type;
                    if (newType == KX0HrYNeb(4628))
                    {
                            Align = int.Parse(XmlDocumentHelper.ReadXmlElement(node, KX0HrYNeb(16818)));

                            data = XmlDocumentHelper.ReadXmlElement(node, KX0HrYNeb(16770));
                            hxz = XmlDocumentHelper.ReadXmlElement(node, KX0HrYNeb(17638));
                            data = hxz == "" ? data : KX0HrYNeb(17662) + hxz + KX0HrYNeb(17670);
                            font = XmlDocumentHelper.ReadFont2Xml(node, KX0HrYNeb(16758));
                            int angle = (int)(font.Size / 72 * 96);
                            string VariableTextCharacterSpacing = XmlDocumentHelper.ReadXmlElement(node, KX0HrYNeb(17676));
                            int jj = (int)Math.Round(font.Size / 10f, 2) + 1;
                            if (VariableTextCharacterSpacing == KX0HrYNeb(2786))
                            {
                                string xColumn = XmlDocumentHelper.ReadXmlElement(node, KX0HrYNeb(17708));
                                string yColumn = XmlDocumentHelper.ReadXmlElement(node, KX0HrYNeb(17738));
                                data = string.Format(KX0HrYNeb(17762), new object[] { KX0HrYNeb(17808), KX0HrYNeb(17814), xColumn, yColumn, KX0HrYNeb(17670) });
                                ISBold(sw, font.Bold);
                                sw.WriteLine(KX0HrYNeb(17820), new object[]
                {
         sp.X + jj, sp.Y, GetFonts(font.Name), Align, angle,angle,data
                });
                            }
                            else
                            {
                                string[] dd = data.Split('\n');
                                int d = 0;
                                int alig = int.Parse(XmlDocumentHelper.ReadXmlElement(node, KX0HrYNeb(17896)));
                                for (int i = 0; i < dd.Length; i++)
                                {
                                    switch (alig)
                                    {
                                        case 0:
                                            d = i * (int)(font.Height * 0.904f);
                                            break;
                                        case 1:
                                            d = i * (int)(font.Height * 0.98f);
                                            break;
                                        case 2:
                                            d = i * font.Height;
                                            break;
                                        case 3:
                                            d = i * (int)(font.Height * 1.5f);
                                            break;
                                        case 4:
                                            d = i * (int)(font.Height * 2f);
                                            break;
                                    }
                                    sp = TransformCoordinates(x, y + d, Rotate);
                                    ISBold(sw, font.Bold);
                                    sw.WriteLine(KX0HrYNeb(17820), new object[]
              {
                  sp.X + jj, sp.Y, GetFonts(font.Name), Align, angle,angle,dd[i]
              });
                                }
                            }
                    }
                    else if (newType == KX0HrYNeb(5264))
                    {
                            string Barcode_data = XmlDocumentHelper.ReadXmlElement(node, KX0HrYNeb(16854));
                            width = int.Parse(XmlDocumentHelper.ReadXmlElement(node, KX0HrYNeb(16782)));
                            height = int.Parse(XmlDocumentHelper.ReadXmlElement(node, KX0HrYNeb(17338)));
                            int textdisplay = Convert.ToInt16(Convert.ToBoolean(XmlDocumentHelper.ReadXmlElement(node, KX0HrYNeb(16798))));
                            Align = int.Parse(XmlDocumentHelper.ReadXmlElement(node, KX0HrYNeb(16818)));
                            data = XmlDocumentHelper.ReadXmlElement(node, KX0HrYNeb(16770));
                            font = XmlDocumentHelper.ReadFont2Xml(node, KX0HrYNeb(16758));
                            hxz = XmlDocumentHelper.ReadXmlElement(node, KX0HrYNeb(17638));
                            data = hxz == "" ? data : KX0HrYNeb(17662) + hxz + KX0HrYNeb(17670);
                            int ccc = Convert.ToInt16(XmlDocumentHelper.ReadXmlElement(node, KX0HrYNeb(16842))) / 3;
                            string tiao = GetBarcodeType(XmlDocumentHelper.ReadXmlElement(node,KX0HrYNeb(16854)));
                            int TSPLfontSize = (int)(font.Size / 72 * 96);
                            int _textgap = 0;
                            switch (Align)
                            {
                                case 0:
                                    _textgap = width - font.Height;
                                    if (textdisplay == 0 ? false : true)
                                    {
                                        ISBold(sw, font.Bold);
                                        sw.WriteLine(KX0HrYNeb(17922), new object[]
                                        {
                            sp.X, sp.Y, 
                            tiao,
                            _textgap,
                            2,
                            Align,
                            ccc,
                            ccc,
                            data
                                        });
                                    }
                                    else
                                        sw.WriteLine(KX0HrYNeb(17922), new object[]
                                    {
                          sp.X, sp.Y, tiao, width, 0, Align, ccc, ccc, data
                                    });
                                    break;
                                case 90:
                                    _textgap = height - font.Height;
                                    if (textdisplay == 0 ? false : true)
                                    {
                                        sw.WriteLine(KX0HrYNeb(17922), new object[]
                                        {
                                sp.X + height, sp.Y, tiao, _textgap, 2, Align, ccc, ccc, data
                                        });
                                    }
                                    else
                                        sw.WriteLine(KX0HrYNeb(17922), new object[]
                                    {
                                       sp.X + height, sp.Y, tiao, height, 0, Align, ccc, ccc, data
                                    });
                                    break;
                                case 180:
                                    _textgap = width - font.Height;
                                    if (textdisplay == 0 ? false : true)
                                    {
                                        sw.WriteLine(KX0HrYNeb(17922), new object[]
                                        {
                            sp.X + height, sp.Y + width, tiao, _textgap, 2, Align, ccc, ccc, data
                                        });
                                    }
                                    else
                                        sw.WriteLine(KX0HrYNeb(17922), new object[]
                                    {
                          sp.X + height, sp.Y + width, tiao, width, 0, Align, ccc, ccc, data
                                    });
                                    break;
                                case 270:
                                    _textgap = height - font.Height;
                                    if (textdisplay == 0 ? false : true)
                                    {
                                        sw.WriteLine(KX0HrYNeb(17922), new object[]
                                        {
                            sp.X, sp.Y + width, tiao, _textgap, 2, Align, ccc, ccc, data
                                        });
                                    }
                                    else
                                        sw.WriteLine(KX0HrYNeb(17922), new object[]
                                    {
                          sp.X, sp.Y + width,  tiao, height, 0, Align, ccc, ccc,data
                                    });
                                    break;
                            }
                    }
                    else if (newType == KX0HrYNeb(5296))
                    {
                            string text = XmlDocumentHelper.ReadXmlElement(node, KX0HrYNeb(16658));
                            data = XmlDocumentHelper.ReadXmlElement(node, KX0HrYNeb(16770));
                            hxz = XmlDocumentHelper.ReadXmlElement(node, KX0HrYNeb(17638));
                            data = hxz == "" ? data : KX0HrYNeb(17662) + hxz + KX0HrYNeb(17670);
                            int lin = Convert.ToInt16(XmlDocumentHelper.ReadXmlElement(node, KX0HrYNeb(16842))) - 1;
                            sw.WriteLine(KX0HrYNeb(18020), new object[]
                            {
                          sp.X, sp.Y, KX0HrYNeb(17106), lin,KX0HrYNeb(18112),KX0HrYNeb(9372), KX0HrYNeb(18118),KX0HrYNeb(18126),data
                            });
                    }
                    else if (newType == KX0HrYNeb(8922))
                    {
                            int toX = int.Parse(XmlDocumentHelper.ReadXmlElement(node, KX0HrYNeb(17254)));
                            string toY = XmlDocumentHelper.ReadXmlElement(node, KX0HrYNeb(17266));
                            string d2 = Math.Abs(toX - y).ToString();
                            if (toX > y)
                                sp = TransformCoordinates(x, y, Rotate);
                            else
                                sp = TransformCoordinates(x, toX, Rotate);
                            sw.WriteLine(KX0HrYNeb(18134), new object[]
                    {
                        sp.X, sp.Y, toY, d2
                    });
                    }
                    else if (newType == KX0HrYNeb(16694))
                    {
                            int down = int.Parse(XmlDocumentHelper.ReadXmlElement(node, KX0HrYNeb(17242)));
                            string d = Math.Abs(down - x).ToString();
                            string ysd = XmlDocumentHelper.ReadXmlElement(node, KX0HrYNeb(17266));
                            if (down > x)
                                sp = TransformCoordinates(x, y, Rotate);
                            else
                                sp = TransformCoordinates(down, y, Rotate);
                            sw.WriteLine(KX0HrYNeb(18134), new object[]
                    {
                        sp.X, sp.Y, d, ysd
                    });
                    }
                    else if (newType == KX0HrYNeb(4658))
                    {
                            width = int.Parse(XmlDocumentHelper.ReadXmlElement(node, KX0HrYNeb(17338)));
                            height = int.Parse(XmlDocumentHelper.ReadXmlElement(node, KX0HrYNeb(16782)));
                            int toxxc = x + width;
                            int toyxc = y + height;
                            string typt = XmlDocumentHelper.ReadXmlElement(node, KX0HrYNeb(17266));
                            Point pxiao = TransformCoordinates(toxxc, toyxc,Rotate);
                            sw.WriteLine(KX0HrYNeb(18176), new object[]
                    {
                        sp.X, sp.Y, pxiao.X, pxiao.Y, typt
                    });
                    }


                }
                catch (Exception ex)
                {
                    return false;
                }
                return true;
            }
        static void ISBold(StreamWriter sw, bool bold)
        {
            if (Bold!=bold)
            {
                sw.WriteLine(KX0HrYNeb(17618), Convert.ToInt32(bold));
                Bold = bold;
            }
        }
        static int MeasureTextWidth(string text, System.Drawing.Font font)
        {
            PictureBox pic = new PictureBox();//创建一个图片框
            Image bmp = new Bitmap(100, 100, pic.CreateGraphics());//创建一个图片载体
            Graphics graph = Graphics.FromImage(bmp);//把这个图片载体转换为用于绘图的图片
            return (int)(graph.MeasureString(text, font).Width+20);
        }

        private static string GetBarcodeType(string barcode)
        {
            string type = "";
            if (barcode == KX0HrYNeb(17402))
                type = KX0HrYNeb(17514);
            else if (barcode == KX0HrYNeb(18230))
                type = KX0HrYNeb(18296);
            else if (barcode == KX0HrYNeb(18246))
                type = KX0HrYNeb(18246);
            else if (barcode == KX0HrYNeb(18260))
                type = KX0HrYNeb(18260);
            else if (barcode == KX0HrYNeb(18272))
                type = KX0HrYNeb(18272);
            else if (barcode == KX0HrYNeb(18284))
                type = KX0HrYNeb(18284);
            else
                type = KX0HrYNeb(17514);
            return type;
        }

        private static string GetFonts(string fonts)
        {
            string f = "";
            if (fonts == KX0HrYNeb(18304))
                f = KX0HrYNeb(19194);
            else if (fonts == KX0HrYNeb(18312))
                f = KX0HrYNeb(19218);
            else if (fonts == KX0HrYNeb(18320))
                f = KX0HrYNeb(19242);
            else if (fonts == KX0HrYNeb(18332))
                f = KX0HrYNeb(19266);
            else if (fonts == KX0HrYNeb(18340))
                f = KX0HrYNeb(19290);
            else if (fonts == KX0HrYNeb(18348))
                f = KX0HrYNeb(19312);
            else if (fonts == KX0HrYNeb(18360))
                f = KX0HrYNeb(19336);
            else if (fonts == KX0HrYNeb(18372))
                f = KX0HrYNeb(19362);
            else if (fonts == KX0HrYNeb(18384))
                f = KX0HrYNeb(19386);
            else if (fonts == KX0HrYNeb(18396))
                f = KX0HrYNeb(19414);
            else if (fonts == KX0HrYNeb(18408))
                f = KX0HrYNeb(19442);
            else if (fonts == KX0HrYNeb(18420))
                f = KX0HrYNeb(19470);
            else if (fonts == KX0HrYNeb(18432))
                f = KX0HrYNeb(19496);
            else if (fonts == KX0HrYNeb(18444))
                f = KX0HrYNeb(19524);
            else if (fonts == KX0HrYNeb(18456))
                f = KX0HrYNeb(19552);
            else if (fonts == KX0HrYNeb(18464))
                f = KX0HrYNeb(19576);
            else if (fonts == KX0HrYNeb(18472))
                f = KX0HrYNeb(19602);
            else if (fonts == KX0HrYNeb(18484))
                f = KX0HrYNeb(19624);
            else if (fonts == KX0HrYNeb(18496))
                f = KX0HrYNeb(19646);
            else if (fonts == KX0HrYNeb(18522))
                f = KX0HrYNeb(19674);
            else if (fonts == KX0HrYNeb(18548))
                f = KX0HrYNeb(19702);
            else if (fonts == KX0HrYNeb(18574))
                f = KX0HrYNeb(19730);
            else if (fonts == KX0HrYNeb(18594))
                f = KX0HrYNeb(19758);
            else if (fonts == KX0HrYNeb(18602))
                f = KX0HrYNeb(19778);
            else if (fonts == KX0HrYNeb(18618))
                f = KX0HrYNeb(19802);
            else if (fonts == KX0HrYNeb(18644))
                f = KX0HrYNeb(19828);
            else if (fonts == KX0HrYNeb(18678))
                f = KX0HrYNeb(19856);
            else if (fonts == KX0HrYNeb(18694))
                f = KX0HrYNeb(19898);
            else if (fonts == KX0HrYNeb(18720))
                f = KX0HrYNeb(19946);
            else if (fonts == KX0HrYNeb(18740))
                f = KX0HrYNeb(19972);
            else if (fonts == KX0HrYNeb(18764))
                f = KX0HrYNeb(20018);
            else if (fonts == KX0HrYNeb(18788))
                f = KX0HrYNeb(20044);
            else if (fonts == KX0HrYNeb(18836))
                f = KX0HrYNeb(20070);
            else if (fonts == KX0HrYNeb(18858))
                f = KX0HrYNeb(20114);
            else if (fonts == KX0HrYNeb(18882))
                f = KX0HrYNeb(20140);
            else if (fonts == KX0HrYNeb(18900))
                f = KX0HrYNeb(20182);
            else if (fonts == KX0HrYNeb(18918))
                f = KX0HrYNeb(20224);
            else if (fonts == KX0HrYNeb(18936))
                f = KX0HrYNeb(20250);
            else if (fonts == KX0HrYNeb(18964))
                f = KX0HrYNeb(20284);
            else if (fonts == KX0HrYNeb(18980))
                f = KX0HrYNeb(20308);
            else if (fonts == KX0HrYNeb(19006))
                f = KX0HrYNeb(20340);
            else if (fonts == KX0HrYNeb(19026))
                f = KX0HrYNeb(20366);
            else if (fonts == KX0HrYNeb(19044))
                f = KX0HrYNeb(20392);
            else if (fonts == KX0HrYNeb(19084))
                f = KX0HrYNeb(20416);
            else if (fonts == KX0HrYNeb(19096))
                f = KX0HrYNeb(20452);
            else if (fonts == KX0HrYNeb(19108))
                f = KX0HrYNeb(20480);
            else if (fonts == KX0HrYNeb(19126))
                f = KX0HrYNeb(20506);
            else if (fonts == KX0HrYNeb(19138))
                f = KX0HrYNeb(20534);
            else if (fonts == KX0HrYNeb(19150))
                f = KX0HrYNeb(20562);
            else if (fonts == KX0HrYNeb(19160))
                f = KX0HrYNeb(20590);
            else if (fonts == KX0HrYNeb(19170))
                f = KX0HrYNeb(20618);
            else if (fonts == KX0HrYNeb(19178))
                f = KX0HrYNeb(20646);
            else
                f = fonts + KX0HrYNeb(20690);

            return f;
        }

        /// <summary>
        /// 转换坐标
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="rotate"></param>
        /// <returns></returns>
        private static Point TransformCoordinates(int x, int y, int rotate)
        {
            if (90 == rotate)
            {
                y += (YMax - XMax);
            }
            else if (270 == rotate)
            {
                x -= (YMax - XMax);
            }
            return new Point(x, y);
        }

        /// <summary>
        /// 获取其字符串。
        /// </summary>
        /// <param name="unicodeString"></param>
        /// <returns></returns>
        //编码转换
        public static string Get_uft8(string unicodeString)
        {
            UTF8Encoding utf8 = new System.Text.UTF8Encoding();

            Byte[] encodedBytes = utf8.GetBytes(unicodeString);
            String decodedString = utf8.GetString(encodedBytes);
            return decodedString;
        }
        #endregion


    }
}
