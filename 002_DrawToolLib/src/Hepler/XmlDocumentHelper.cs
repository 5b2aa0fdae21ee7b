using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Xml;

namespace DrawToolLib.Hepler
{
    /// <summary>
    /// 标签文件 XML 读写帮助类（图元、表格单元、数据源列表）
    /// </summary>
    public class XmlDocumentHelper
    {
        /// <summary>
        /// 画布比例：画布像素 = Dpi * 标签宽(mm) * Note / 8；
        /// 取 64 时 1 像素 = 1 打印点（203 dpi，8 点/毫米）
        /// </summary>
        public static decimal Dpi = 64m;

        /// <summary>
        /// 已加载的图元步数（每加载一个条码图元加一）
        /// </summary>
        public static int Step;

        private const string attrName = "Name";
        private const string nodeDictionary = "DataSource";
        private const string nodeItem = "Item";

        #region 简单值
        public static void AddXmlElement(XmlElement node, string name, object value)
        {
            XmlElement element = node.OwnerDocument.CreateElement(name);
            element.InnerText = value == null ? string.Empty : Convert.ToString(value, CultureInfo.InvariantCulture);
            node.AppendChild(element);
        }

        /// <summary>
        /// 读取子元素文本，没有该元素时返回 null
        /// </summary>
        public static string ReadXmlElement(XmlNode node, string name)
        {
            XmlNode element = node.SelectSingleNode("./" + name);
            if (element == null)
                return null;
            return element.InnerText;
        }

        public static void CountLoadedStep(XmlNode node)
        {
            Step++;
        }
        #endregion

        #region 尺寸
        public static void AddSize4Xml(XmlElement node, string name, Size value)
        {
            XmlElement element = node.OwnerDocument.CreateElement(name);
            element.SetAttribute("Width", value.Width.ToString(CultureInfo.InvariantCulture));
            element.SetAttribute("Height", value.Height.ToString(CultureInfo.InvariantCulture));
            node.AppendChild(element);
        }

        public static Size ReadSize4Xml(XmlNode node, string name)
        {
            XmlElement element = node.SelectSingleNode("./" + name) as XmlElement;
            if (element == null)
                return Size.Empty;
            return new Size(int.Parse(element.GetAttribute("Width"), CultureInfo.InvariantCulture),
                int.Parse(element.GetAttribute("Height"), CultureInfo.InvariantCulture));
        }

        public static void AddSize5Xml(XmlElement node, string name, RectangleF value)
        {
            XmlElement element = node.OwnerDocument.CreateElement(name);
            element.SetAttribute("X", value.X.ToString("R", CultureInfo.InvariantCulture));
            element.SetAttribute("Y", value.Y.ToString("R", CultureInfo.InvariantCulture));
            element.SetAttribute("Width", value.Width.ToString("R", CultureInfo.InvariantCulture));
            element.SetAttribute("Height", value.Height.ToString("R", CultureInfo.InvariantCulture));
            node.AppendChild(element);
        }

        public static RectangleF ReadSize5Xml(XmlNode node, string name)
        {
            XmlElement element = node.SelectSingleNode("./" + name) as XmlElement;
            if (element == null)
                return RectangleF.Empty;
            return new RectangleF(float.Parse(element.GetAttribute("X"), CultureInfo.InvariantCulture),
                float.Parse(element.GetAttribute("Y"), CultureInfo.InvariantCulture),
                float.Parse(element.GetAttribute("Width"), CultureInfo.InvariantCulture),
                float.Parse(element.GetAttribute("Height"), CultureInfo.InvariantCulture));
        }
        #endregion

        #region 字体
        public static void AddFont2Xml(XmlElement node, string name, Font value)
        {
            XmlElement element = node.OwnerDocument.CreateElement(name);
            if (value != null)
            {
                element.SetAttribute("FontFamily", value.FontFamily.Name);
                element.SetAttribute("Size", value.Size.ToString("R", CultureInfo.InvariantCulture));
                element.SetAttribute("Style", ((int)value.Style).ToString(CultureInfo.InvariantCulture));
                element.SetAttribute("Unit", ((int)value.Unit).ToString(CultureInfo.InvariantCulture));
            }
            node.AppendChild(element);
        }

        /// <summary>
        /// 读取字体，没有该元素时返回 null
        /// </summary>
        public static Font ReadFont2Xml(XmlNode node, string name)
        {
            XmlElement element = node.SelectSingleNode("./" + name) as XmlElement;
            if (element == null || !element.HasAttribute("FontFamily"))
                return null;
            float size = float.Parse(element.GetAttribute("Size"), CultureInfo.InvariantCulture);
            FontStyle style = (FontStyle)int.Parse(element.GetAttribute("Style"), CultureInfo.InvariantCulture);
            GraphicsUnit unit = element.HasAttribute("Unit") ? (GraphicsUnit)int.Parse(element.GetAttribute("Unit"), CultureInfo.InvariantCulture) : GraphicsUnit.Point;
            return new Font(element.GetAttribute("FontFamily"), size, style, unit);
        }
        #endregion

        #region 图片
        public static void AddImage2Xml(XmlElement node, string name, Image value)
        {
            XmlElement element = node.OwnerDocument.CreateElement(name);
            if (value != null)
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    using (Bitmap copy = new Bitmap(value))
                    {
                        copy.Save(ms, ImageFormat.Png);
                    }
                    element.InnerText = Convert.ToBase64String(ms.ToArray());
                }
            }
            node.AppendChild(element);
        }

        /// <summary>
        /// 读取图片，没有该元素或为空时返回 null
        /// </summary>
        public static Image ReadImage2Xml(XmlNode node, string name)
        {
            XmlNode element = node.SelectSingleNode("./" + name);
            if (element == null || string.IsNullOrEmpty(element.InnerText))
                return null;
            byte[] bytes = Convert.FromBase64String(element.InnerText);
            using (MemoryStream ms = new MemoryStream(bytes))
            {
                using (Image image = Image.FromStream(ms))
                {
                    return new Bitmap(image);
                }
            }
        }
        #endregion

        #region 数据源列表
        /// <summary>
        /// 数据源列表写成 &lt;name&gt;&lt;DataSource&gt;&lt;Item Name="键"&gt;值&lt;/Item&gt;...&lt;/DataSource&gt;...&lt;/name&gt;
        /// </summary>
        public static void AddDataSourceList2Xml(XmlElement node, string name, List<Dictionary<string, string>> value)
        {
            XmlElement element = node.OwnerDocument.CreateElement(name);
            WriteDictionaryList(element, value);
            node.AppendChild(element);
        }

        /// <summary>
        /// 读取数据源列表，没有该元素时返回空列表
        /// </summary>
        public static List<Dictionary<string, string>> ReadDataSourceList2Xml(XmlNode node, string name)
        {
            XmlNode element = node.SelectSingleNode("./" + name);
            if (element == null)
                return new List<Dictionary<string, string>>();
            return ReadDictionaryList(element);
        }

        public static string DictionaryListToString(List<Dictionary<string, string>> value)
        {
            XmlDocument doc = new XmlDocument();
            XmlElement root = doc.CreateElement("DataSourceList");
            doc.AppendChild(root);
            WriteDictionaryList(root, value);
            return root.OuterXml;
        }

        public static List<Dictionary<string, string>> StringToListForDictionary(string value)
        {
            if (string.IsNullOrEmpty(value))
                return new List<Dictionary<string, string>>();
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(value);
            return ReadDictionaryList(doc.DocumentElement);
        }

        private static void WriteDictionaryList(XmlElement element, List<Dictionary<string, string>> value)
        {
            if (value == null)
                return;
            XmlDocument doc = element.OwnerDocument;
            foreach (Dictionary<string, string> dictionary in value)
            {
                XmlElement dic = doc.CreateElement(nodeDictionary);
                foreach (KeyValuePair<string, string> pair in dictionary)
                {
                    XmlElement item = doc.CreateElement(nodeItem);
                    item.SetAttribute(attrName, pair.Key);
                    item.InnerText = pair.Value ?? string.Empty;
                    dic.AppendChild(item);
                }
                element.AppendChild(dic);
            }
        }

        private static List<Dictionary<string, string>> ReadDictionaryList(XmlNode element)
        {
            List<Dictionary<string, string>> list = new List<Dictionary<string, string>>();
            foreach (XmlNode dic in element.SelectNodes("./" + nodeDictionary))
            {
                Dictionary<string, string> dictionary = new Dictionary<string, string>();
                foreach (XmlNode item in dic.SelectNodes("./" + nodeItem))
                {
                    XmlAttribute key = item.Attributes[attrName];
                    if (key != null)
                        dictionary[key.Value] = item.InnerText;
                }
                list.Add(dictionary);
            }
            return list;
        }
        #endregion
    }
}
