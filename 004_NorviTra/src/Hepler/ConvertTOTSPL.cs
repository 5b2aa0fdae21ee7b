/*
 * Converts a saved label layout (an XML file next to the executable) into a text file of formatted
 * output lines, one or more per shape. TXT opens the source, writes header lines from the label
 * size, then hands each shape node to WriteTxt, which picks a format by the shape's type string
 * and maps positions through TransformCoordinates. The static fields Rotate, XMax, YMax and Bold
 * carry state between these calls, so TXT must run before WriteTxt and TransformCoordinates. Bold
 * also lives on across conversions, so ISBold writes a bold line only when the wanted state
 * differs from the last one written.
 */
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
    /// <summary>
    /// A static-only converter: every member is static and all conversions share the four fields
    /// below, so two conversions running at once would overwrite each other's rotation, size and
    /// bold state.
    /// </summary>
    internal class ConvertTOTSPL
    { 
    /// <summary>
    /// Rotation in degrees passed to TXT. TransformCoordinates uses it for every point; only 90 and
    /// 270 change a point.
    /// </summary>
    static int Rotate;
    /// <summary>
    /// Label width read from the label size node. It is left unchanged from an earlier conversion
    /// when that node is missing.
    /// </summary>
    static int XMax;
    /// <summary>
    /// Label height, set together with XMax. TransformCoordinates uses their difference.
    /// </summary>
    static int YMax;
    /// <summary>
    /// Last bold state written to the output. It starts false, TXT never resets it, and ISBold
    /// updates it, so it persists between conversions.
    /// </summary>
    static bool Bold;
        #region TXT

            /// <summary>
            /// Returns true when every shape was written, and false when any step throws or
            /// WriteTxt reports a failure. The exception rethrown inside the loop also ends here as
            /// false. Both files are resolved under Application.StartupPath using only the file
            /// name of path.
            /// </summary>
            public static bool TXT(string path, int rotate)
            {
                try
                {
                    Rotate = rotate;
                    // The source file name is path's file name with the substring from
                    // KX0HrYNeb(3464) replaced by the current MultiLingual suffix. The output
                    // keeps path's own file name, so source and output share a folder but differ
                    // in that part of the name.
                    string targetFile = System.Windows.Forms.Application.StartupPath.ToString() + KX0HrYNeb(3476) + Path.GetFileName(path.Replace(KX0HrYNeb(3464), MultiLingual.Default.Suffix));  // 设置后缀
                    path = System.Windows.Forms.Application.StartupPath.ToString() + KX0HrYNeb(3476) + Path.GetFileName(path);
                    // The source is opened first, so a missing source throws and returns false
                    // before any old output is deleted.
                    using (var inputStream = new FileStream(targetFile, FileMode.Open, FileAccess.Read))
                    {
                        if (File.Exists(path))
                        {
                            // An existing output file is removed, so each run starts from an empty
                            // file. FileMode.Create below would also truncate it.
                            File.Delete(path);
                        }
                        using FileStream stream = new FileStream(path, FileMode.Create, FileAccess.Write);
                        using StreamWriter sw = new StreamWriter(stream, System.Text.Encoding.GetEncoding(KX0HrYNeb(17524)));
                        XmlDocument xd = new XmlDocument();
                        // A null resolver stops Load from fetching external resources that the
                        // document references.
                        xd.XmlResolver = null;
                        xd.Load(inputStream);
                        XmlElement xeRoot = null;

                        xeRoot = xd.DocumentElement;

                        // Looks up the label size node under the root. The same format string from
                        // KX0HrYNeb(16496) builds every child lookup in this class.
                        XmlNode LableShow = xeRoot.SelectSingleNode(string.Format(KX0HrYNeb(16496), KX0HrYNeb(16510)));

                        if (LableShow != null)
                        {
                            // Only when this node exists are the label bounds and the header lines
                            // set. Without it, XMax and YMax keep their previous values.
                            Size size = XmlDocumentHelper.ReadSize4Xml(LableShow, KX0HrYNeb(16536));
                            XMax = size.Width;
                            YMax = size.Height;
                            // Header line with the label size divided by 8 using integer division,
                            // for example 800 by 480 gives 100 and 60.
                            sw.WriteLine(KX0HrYNeb(17538), size.Width / 8, size.Height / 8);
                            sw.WriteLine(KX0HrYNeb(17574));
                            // Writes the current static Bold value, which may still hold the last
                            // state from an earlier conversion.
                            sw.WriteLine(KX0HrYNeb(17618), Convert.ToInt32(Bold));
                        }

                        // shapesNode is not null-checked. A layout without it throws here, and TXT
                        // returns false.
                        XmlNode shapesNode = xeRoot.SelectSingleNode(string.Format(KX0HrYNeb(16496), KX0HrYNeb(16610)));
                        XmlNodeList nodeList = null;
                        nodeList = shapesNode.SelectNodes(string.Format(KX0HrYNeb(16496), KX0HrYNeb(16634)));
                        // Shapes are written in document order, and each one's output lines follow
                        // the header directly.
                        foreach (XmlNode shapeNode in nodeList)
                        {
                            try
                            {
                                // A shape without its type child gives null here. InnerText then
                                // throws, and the rethrow below makes TXT return false.
                                XmlNode nodeType = shapeNode.SelectSingleNode(string.Format(KX0HrYNeb(16496), KX0HrYNeb(16658)));
                                string type = nodeType.InnerText;
                                if (!WriteTxt(type, shapeNode, sw))
                                {
                                    // On the first shape that fails, the writers are closed and
                                    // the lines already written stay in the output file.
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

            /// <summary>
            /// Writes the lines for one shape and returns false on any parse or read exception. An
            /// unrecognised type, or a barcode rotation outside 0, 90, 180 and 270, writes nothing
            /// and still returns true.
            /// </summary>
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
                    int rotation = 0;
                    Font font = null;
                    try
                    {
                        // A missing or unreadable element here is ignored, leaving the empty
                        // default.
                        ImportData = XmlDocumentHelper.ReadXmlElement(node, KX0HrYNeb(16684));
                    }
                    catch
                    { }

               
                    // x and y must be integers, otherwise int.Parse throws and the shape fails. sp
                    // is the transformed top-left point that most branches use.
                    int x = int.Parse(XmlDocumentHelper.ReadXmlElement(node, KX0HrYNeb(16726)));
                    int y = int.Parse(XmlDocumentHelper.ReadXmlElement(node, KX0HrYNeb(16742)));
                    Point sp = TransformCoordinates(x, y,Rotate);
                    #endregion
                    // Text shape. rotation, the font and the character spacing setting come from
                    // the node. The font size in points is turned into pixels at 96 per inch, for
                    // example 9 pt gives 9 / 72 * 96 = 12.
                    if (type == KX0HrYNeb(4628))
                    {
                            rotation = int.Parse(XmlDocumentHelper.ReadXmlElement(node, KX0HrYNeb(16818)));

                            data = XmlDocumentHelper.ReadXmlElement(node, KX0HrYNeb(16770));
                            hxz = XmlDocumentHelper.ReadXmlElement(node, KX0HrYNeb(17638));
                            // A non-empty value from KX0HrYNeb(17638) replaces the text entirely,
                            // wrapped between two fixed strings. An empty value keeps the stored
                            // text.
                            data = hxz == "" ? data : KX0HrYNeb(17662) + hxz + KX0HrYNeb(17670);
                            font = XmlDocumentHelper.ReadFont2Xml(node, KX0HrYNeb(16758));
                            int fontSize = (int)(font.Size / 72 * 96);
                            string VariableTextCharacterSpacing = XmlDocumentHelper.ReadXmlElement(node, KX0HrYNeb(17676));
                            // A small horizontal nudge that grows with the font size: 12 pt gives
                            // (int)1.2 + 1 = 2, and 25 pt gives (int)2.5 + 1 = 3.
                            int xOffset = (int)Math.Round(font.Size / 10f, 2) + 1;
                            // When the spacing setting matches this value, the text is rebuilt
                            // from the two column values and written as a single line, and line
                            // splitting is skipped.
                            if (VariableTextCharacterSpacing == KX0HrYNeb(2786))
                            {
                                string xColumn = XmlDocumentHelper.ReadXmlElement(node, KX0HrYNeb(17708));
                                string yColumn = XmlDocumentHelper.ReadXmlElement(node, KX0HrYNeb(17738));
                                data = string.Format(KX0HrYNeb(17762), new object[] { KX0HrYNeb(17808), KX0HrYNeb(17814), xColumn, yColumn, KX0HrYNeb(17670) });
                                ISBold(sw, font.Bold);
                                sw.WriteLine(KX0HrYNeb(17820), new object[]
                {
         sp.X + xOffset, sp.Y, GetFonts(font.Name), rotation, fontSize,fontSize,data
                });
                            }
                            else
                            {
                                // Other text is split only on '\n'. A '\r' before each newline
                                // stays at the end of its line.
                                string[] lines = data.Split('\n');
                                int lineOffset = 0;
                                // The line spacing code picks a multiplier of the font height.
                                // Values outside 0 to 4 leave lineOffset at 0, so every line is
                                // drawn at the same y.
                                int lineSpacing = int.Parse(XmlDocumentHelper.ReadXmlElement(node, KX0HrYNeb(17896)));
                                for (int i = 0; i < lines.Length; i++)
                                {
                                    switch (lineSpacing)
                                    {
                                        case 0:
                                            // The float product is truncated before multiplying by
                                            // the line index. With font.Height 20, case 0 gives
                                            // (int)18.08 = 18, so lines sit at 0, 18, 36 and so
                                            // on.
                                            lineOffset = i * (int)(font.Height * 0.904f);
                                            break;
                                        case 1:
                                            lineOffset = i * (int)(font.Height * 0.98f);
                                            break;
                                        case 2:
                                            lineOffset = i * font.Height;
                                            break;
                                        case 3:
                                            lineOffset = i * (int)(font.Height * 1.5f);
                                            break;
                                        case 4:
                                            lineOffset = i * (int)(font.Height * 2f);
                                            break;
                                    }
                                    // The offset is added to the untransformed y, and the point is
                                    // then rotated again, so each line keeps its own spacing after
                                    // the label rotation.
                                    sp = TransformCoordinates(x, y + lineOffset, Rotate);
                                    // Called before every line, but it writes a bold line only
                                    // when the font's bold state differs from the static Bold.
                                    ISBold(sw, font.Bold);
                                    sw.WriteLine(KX0HrYNeb(17820), new object[]
              {
                  sp.X + xOffset, sp.Y, GetFonts(font.Name), rotation, fontSize,fontSize,lines[i]
              });
                                }
                            }
                    }
                    else if (type == KX0HrYNeb(5264))
                    {
                            // Barcode shape. width and height come from two separate elements,
                            // textdisplay turns the stored boolean into 0 or 1, and ccc is an
                            // integer read from KX0HrYNeb(16842) divided by 3 with integer
                            // division, for example 7 gives 2.
                            string Barcode_data = XmlDocumentHelper.ReadXmlElement(node, KX0HrYNeb(16854));
                            width = int.Parse(XmlDocumentHelper.ReadXmlElement(node, KX0HrYNeb(16782)));
                            height = int.Parse(XmlDocumentHelper.ReadXmlElement(node, KX0HrYNeb(17338)));
                            int textdisplay = Convert.ToInt16(Convert.ToBoolean(XmlDocumentHelper.ReadXmlElement(node, KX0HrYNeb(16798))));
                            rotation = int.Parse(XmlDocumentHelper.ReadXmlElement(node, KX0HrYNeb(16818)));
                            data = XmlDocumentHelper.ReadXmlElement(node, KX0HrYNeb(16770));
                            font = XmlDocumentHelper.ReadFont2Xml(node, KX0HrYNeb(16758));
                            hxz = XmlDocumentHelper.ReadXmlElement(node, KX0HrYNeb(17638));
                            data = hxz == "" ? data : KX0HrYNeb(17662) + hxz + KX0HrYNeb(17670);
                            int ccc = Convert.ToInt16(XmlDocumentHelper.ReadXmlElement(node, KX0HrYNeb(16842))) / 3;
                            string barcodeType = GetBarcodeType(XmlDocumentHelper.ReadXmlElement(node,KX0HrYNeb(16854)));
                            int TSPLfontSize = (int)(font.Size / 72 * 96);
                            int _textgap = 0;
                            // The anchor point shifts with the barcode's own rotation. At 0 it is
                            // sp, at 90 x grows by height, at 180 x grows by height and y by
                            // width, and at 270 y grows by width.
                            switch (rotation)
                            {
                                case 0:
                                    // When text is shown, the fourth field is the size minus the
                                    // font height, for example width 100 and font height 19 give
                                    // 81, and the fifth field is 2. Without text it is the full
                                    // size and 0.
                                    _textgap = width - font.Height;
                                    if (textdisplay == 0 ? false : true)
                                    {
                                        // Of all the barcode cases, only rotation 0 with visible
                                        // text syncs the bold state before writing.
                                        ISBold(sw, font.Bold);
                                        sw.WriteLine(KX0HrYNeb(17922), new object[]
                                        {
                            sp.X, sp.Y, 
                            barcodeType,
                            _textgap,
                            2,
                            rotation,
                            ccc,
                            ccc,
                            data
                                        });
                                    }
                                    else
                                        sw.WriteLine(KX0HrYNeb(17922), new object[]
                                    {
                          sp.X, sp.Y, barcodeType, width, 0, rotation, ccc, ccc, data
                                    });
                                    break;
                                case 90:
                                    _textgap = height - font.Height;
                                    if (textdisplay == 0 ? false : true)
                                    {
                                        sw.WriteLine(KX0HrYNeb(17922), new object[]
                                        {
                                sp.X + height, sp.Y, barcodeType, _textgap, 2, rotation, ccc, ccc, data
                                        });
                                    }
                                    else
                                        sw.WriteLine(KX0HrYNeb(17922), new object[]
                                    {
                                       sp.X + height, sp.Y, barcodeType, height, 0, rotation, ccc, ccc, data
                                    });
                                    break;
                                case 180:
                                    _textgap = width - font.Height;
                                    if (textdisplay == 0 ? false : true)
                                    {
                                        sw.WriteLine(KX0HrYNeb(17922), new object[]
                                        {
                            sp.X + height, sp.Y + width, barcodeType, _textgap, 2, rotation, ccc, ccc, data
                                        });
                                    }
                                    else
                                        sw.WriteLine(KX0HrYNeb(17922), new object[]
                                    {
                          sp.X + height, sp.Y + width, barcodeType, width, 0, rotation, ccc, ccc, data
                                    });
                                    break;
                                case 270:
                                    _textgap = height - font.Height;
                                    if (textdisplay == 0 ? false : true)
                                    {
                                        sw.WriteLine(KX0HrYNeb(17922), new object[]
                                        {
                            sp.X, sp.Y + width, barcodeType, _textgap, 2, rotation, ccc, ccc, data
                                        });
                                    }
                                    else
                                        sw.WriteLine(KX0HrYNeb(17922), new object[]
                                    {
                          sp.X, sp.Y + width,  barcodeType, height, 0, rotation, ccc, ccc,data
                                    });
                                    break;
                            }
                    }
                    else if (type == KX0HrYNeb(5296))
                    {
                            // This type reads data and the optional replacement the same way as
                            // text. lin is the stored integer minus one, for example 3 gives 2,
                            // and the format's other fields are fixed strings.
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
                    else if (type == KX0HrYNeb(8922))
                    {
                            // Line that varies in y. The length is the absolute difference, and
                            // the start is the smaller of y and endY, so y 50 and endY 20 give
                            // length 30 starting at y 20. Its arguments are position, thickness,
                            // then length.
                            int endY = int.Parse(XmlDocumentHelper.ReadXmlElement(node, KX0HrYNeb(17254)));
                            string thickness = XmlDocumentHelper.ReadXmlElement(node, KX0HrYNeb(17266));
                            string length = Math.Abs(endY - y).ToString();
                            if (endY > y)
                                sp = TransformCoordinates(x, y, Rotate);
                            else
                                sp = TransformCoordinates(x, endY, Rotate);
                            sw.WriteLine(KX0HrYNeb(18134), new object[]
                    {
                        sp.X, sp.Y, thickness, length
                    });
                    }
                    else if (type == KX0HrYNeb(16694))
                    {
                            // Line that varies in x, built the same way as the previous branch but
                            // starting at the smaller x. It passes length before thickness, the
                            // reverse of the previous branch, because the same format string takes
                            // the horizontal extent before the vertical one.
                            int endX = int.Parse(XmlDocumentHelper.ReadXmlElement(node, KX0HrYNeb(17242)));
                            string length = Math.Abs(endX - x).ToString();
                            string thickness = XmlDocumentHelper.ReadXmlElement(node, KX0HrYNeb(17266));
                            if (endX > x)
                                sp = TransformCoordinates(x, y, Rotate);
                            else
                                sp = TransformCoordinates(endX, y, Rotate);
                            sw.WriteLine(KX0HrYNeb(18134), new object[]
                    {
                        sp.X, sp.Y, length, thickness
                    });
                    }
                    else if (type == KX0HrYNeb(4658))
                    {
                            // Rectangle. It is written as its transformed top-left point sp, its
                            // transformed bottom-right point (x + width, y + height) and the
                            // thickness. Both corners are shifted through TransformCoordinates by
                            // the same offset.
                            width = int.Parse(XmlDocumentHelper.ReadXmlElement(node, KX0HrYNeb(17338)));
                            height = int.Parse(XmlDocumentHelper.ReadXmlElement(node, KX0HrYNeb(16782)));
                            int right = x + width;
                            int bottom = y + height;
                            string thickness = XmlDocumentHelper.ReadXmlElement(node, KX0HrYNeb(17266));
                            Point bottomRight = TransformCoordinates(right, bottom,Rotate);
                            sw.WriteLine(KX0HrYNeb(18176), new object[]
                    {
                        sp.X, sp.Y, bottomRight.X, bottomRight.Y, thickness
                    });
                    }


                }
                catch (Exception ex)
                {
                    return false;
                }
                return true;
            }
        /// <summary>
        /// Keeps the output's bold state in step with the requested one. It writes a line and
        /// updates the static Bold only on a change, so repeated calls with the same value write
        /// nothing.
        /// </summary>
        static void ISBold(StreamWriter sw, bool bold)
        {
            if (Bold!=bold)
            {
                sw.WriteLine(KX0HrYNeb(17618), Convert.ToInt32(bold));
                Bold = bold;
            }
        }
        /// <summary>
        /// Measures text by drawing on a 100 by 100 bitmap made with the graphics of a new
        /// PictureBox, then adds 20 and truncates. A measured width of 57.6 gives 77.
        /// </summary>
        static int MeasureTextWidth(string text, System.Drawing.Font font)
        {
            PictureBox pic = new PictureBox();//创建一个图片框
            Image bmp = new Bitmap(100, 100, pic.CreateGraphics());//创建一个图片载体
            Graphics graph = Graphics.FromImage(bmp);//把这个图片载体转换为用于绘图的图片
            return (int)(graph.MeasureString(text, font).Width+20);
        }

        /// <summary>
        /// Maps a stored barcode name to the output's type name by exact, case-sensitive
        /// comparison. Four names map to themselves, and the first name, any unlisted name and the
        /// empty string all give KX0HrYNeb(17514).
        /// </summary>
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

        /// <summary>
        /// Maps a font family name to an output font name by exact, case-sensitive comparison. An
        /// unlisted name is returned with the suffix from KX0HrYNeb(20690) appended instead of a
        /// fallback font.
        /// </summary>
        private static string GetFonts(string fontName)
        {
            string tsplFont = "";
            if (fontName == KX0HrYNeb(18304))
                tsplFont = KX0HrYNeb(19194);
            else if (fontName == KX0HrYNeb(18312))
                tsplFont = KX0HrYNeb(19218);
            else if (fontName == KX0HrYNeb(18320))
                tsplFont = KX0HrYNeb(19242);
            else if (fontName == KX0HrYNeb(18332))
                tsplFont = KX0HrYNeb(19266);
            else if (fontName == KX0HrYNeb(18340))
                tsplFont = KX0HrYNeb(19290);
            else if (fontName == KX0HrYNeb(18348))
                tsplFont = KX0HrYNeb(19312);
            else if (fontName == KX0HrYNeb(18360))
                tsplFont = KX0HrYNeb(19336);
            else if (fontName == KX0HrYNeb(18372))
                tsplFont = KX0HrYNeb(19362);
            else if (fontName == KX0HrYNeb(18384))
                tsplFont = KX0HrYNeb(19386);
            else if (fontName == KX0HrYNeb(18396))
                tsplFont = KX0HrYNeb(19414);
            else if (fontName == KX0HrYNeb(18408))
                tsplFont = KX0HrYNeb(19442);
            else if (fontName == KX0HrYNeb(18420))
                tsplFont = KX0HrYNeb(19470);
            else if (fontName == KX0HrYNeb(18432))
                tsplFont = KX0HrYNeb(19496);
            else if (fontName == KX0HrYNeb(18444))
                tsplFont = KX0HrYNeb(19524);
            else if (fontName == KX0HrYNeb(18456))
                tsplFont = KX0HrYNeb(19552);
            else if (fontName == KX0HrYNeb(18464))
                tsplFont = KX0HrYNeb(19576);
            else if (fontName == KX0HrYNeb(18472))
                tsplFont = KX0HrYNeb(19602);
            else if (fontName == KX0HrYNeb(18484))
                tsplFont = KX0HrYNeb(19624);
            else if (fontName == KX0HrYNeb(18496))
                tsplFont = KX0HrYNeb(19646);
            else if (fontName == KX0HrYNeb(18522))
                tsplFont = KX0HrYNeb(19674);
            else if (fontName == KX0HrYNeb(18548))
                tsplFont = KX0HrYNeb(19702);
            else if (fontName == KX0HrYNeb(18574))
                tsplFont = KX0HrYNeb(19730);
            else if (fontName == KX0HrYNeb(18594))
                tsplFont = KX0HrYNeb(19758);
            else if (fontName == KX0HrYNeb(18602))
                tsplFont = KX0HrYNeb(19778);
            else if (fontName == KX0HrYNeb(18618))
                tsplFont = KX0HrYNeb(19802);
            else if (fontName == KX0HrYNeb(18644))
                tsplFont = KX0HrYNeb(19828);
            else if (fontName == KX0HrYNeb(18678))
                tsplFont = KX0HrYNeb(19856);
            else if (fontName == KX0HrYNeb(18694))
                tsplFont = KX0HrYNeb(19898);
            else if (fontName == KX0HrYNeb(18720))
                tsplFont = KX0HrYNeb(19946);
            else if (fontName == KX0HrYNeb(18740))
                tsplFont = KX0HrYNeb(19972);
            else if (fontName == KX0HrYNeb(18764))
                tsplFont = KX0HrYNeb(20018);
            else if (fontName == KX0HrYNeb(18788))
                tsplFont = KX0HrYNeb(20044);
            else if (fontName == KX0HrYNeb(18836))
                tsplFont = KX0HrYNeb(20070);
            else if (fontName == KX0HrYNeb(18858))
                tsplFont = KX0HrYNeb(20114);
            else if (fontName == KX0HrYNeb(18882))
                tsplFont = KX0HrYNeb(20140);
            else if (fontName == KX0HrYNeb(18900))
                tsplFont = KX0HrYNeb(20182);
            else if (fontName == KX0HrYNeb(18918))
                tsplFont = KX0HrYNeb(20224);
            else if (fontName == KX0HrYNeb(18936))
                tsplFont = KX0HrYNeb(20250);
            else if (fontName == KX0HrYNeb(18964))
                tsplFont = KX0HrYNeb(20284);
            else if (fontName == KX0HrYNeb(18980))
                tsplFont = KX0HrYNeb(20308);
            else if (fontName == KX0HrYNeb(19006))
                tsplFont = KX0HrYNeb(20340);
            else if (fontName == KX0HrYNeb(19026))
                tsplFont = KX0HrYNeb(20366);
            else if (fontName == KX0HrYNeb(19044))
                tsplFont = KX0HrYNeb(20392);
            else if (fontName == KX0HrYNeb(19084))
                tsplFont = KX0HrYNeb(20416);
            else if (fontName == KX0HrYNeb(19096))
                tsplFont = KX0HrYNeb(20452);
            else if (fontName == KX0HrYNeb(19108))
                tsplFont = KX0HrYNeb(20480);
            else if (fontName == KX0HrYNeb(19126))
                tsplFont = KX0HrYNeb(20506);
            else if (fontName == KX0HrYNeb(19138))
                tsplFont = KX0HrYNeb(20534);
            else if (fontName == KX0HrYNeb(19150))
                tsplFont = KX0HrYNeb(20562);
            else if (fontName == KX0HrYNeb(19160))
                tsplFont = KX0HrYNeb(20590);
            else if (fontName == KX0HrYNeb(19170))
                tsplFont = KX0HrYNeb(20618);
            else if (fontName == KX0HrYNeb(19178))
                tsplFont = KX0HrYNeb(20646);
            else
                tsplFont = fontName + KX0HrYNeb(20690);

            return tsplFont;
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
            // Only 90 and 270 shift a point, both by YMax - XMax. With XMax 400 and YMax 240,
            // rotation 90 moves y by -160 and rotation 270 moves x by +160. All other rotations
            // return the point unchanged.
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
            // Round-trips the string through UTF-8 bytes. Well-formed text comes back with the
            // same characters, while a lone surrogate comes back as the replacement character,
            // because a default UTF8Encoding replaces invalid data instead of throwing.
            UTF8Encoding utf8 = new System.Text.UTF8Encoding();

            Byte[] encodedBytes = utf8.GetBytes(unicodeString);
            String decodedString = utf8.GetString(encodedBytes);
            return decodedString;
        }
        #endregion


    }
}
