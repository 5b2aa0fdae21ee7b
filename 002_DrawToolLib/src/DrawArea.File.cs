using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Xml;
using DrawToolLib.Hepler;

namespace DrawToolLib
{
    /// <summary>
    /// 画布的保存和读取
    /// </summary>
    public partial class DrawArea
    {
        // XML 节点名
        private const string entryRoot = "MaterialLabel";
        private const string entryPictureArea = "PictureArea";
        private const string entryAreaSize = "AreaSize";
        private const string entryRotion = "Rotion";
        private const string entryLabelWidth = "LabelWidth";
        private const string entryLabelHeight = "LabelHeight";
        private const string entryUnit = "Unit";
        private const string entryNote = "Note";
        private const string entryCanvasImage = "CanvasImage";
        private const string entryURLNumber = "URLNumber";
        private const string entryVersionNumber = "VersionNumber";

        /// <summary>
        /// 把整个标签（页面设置和图元）写成 XML；根元素 MaterialLabel 下另有预览用的 PrintLabel 记录（PrintLabelRecord）
        /// </summary>
        public void Save2XML(Stream stream)
        {
            XmlDocument doc = new XmlDocument();
            doc.AppendChild(doc.CreateXmlDeclaration("1.0", "utf-8", null));
            XmlElement root = doc.CreateElement(entryRoot);
            doc.AppendChild(root);

            XmlElement page = doc.CreateElement(entryPictureArea);
            root.AppendChild(page);
            PageSetting setting = pictureArea.PageSetting ?? new PageSetting();
            XmlDocumentHelper.AddSize4Xml(page, entryAreaSize, pictureArea.AreaSize);
            AddValue(page, entryRotion, pictureArea.rotion.ToString(CultureInfo.InvariantCulture));
            AddValue(page, entryLabelWidth, setting.LabelWidth.ToString(CultureInfo.InvariantCulture));
            AddValue(page, entryLabelHeight, setting.LabelHeight.ToString(CultureInfo.InvariantCulture));
            AddValue(page, entryUnit, setting.Unit);
            AddValue(page, entryNote, setting.Note.ToString(CultureInfo.InvariantCulture));
            AddValue(page, entryURLNumber, setting.URLNumber.ToString(CultureInfo.InvariantCulture));
            if (setting.CanvasImage != null)
                XmlDocumentHelper.AddImage2Xml(page, entryCanvasImage, setting.CanvasImage);
            AddValue(page, entryVersionNumber, fileInfo.VersionNumber);

            graphicsList.SaveToXML(root, pictureArea.AreaSize);
            PrintLabelRecord.Save(root, graphicsList);
            doc.Save(stream);
        }

        /// <summary>
        /// 读取 Save2XML 写的标签
        /// </summary>
        public void LoadFromXML(Stream stream)
        {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(stream);
            XmlElement root = doc.DocumentElement;

            PageSetting setting = new PageSetting();
            Size areaSize = pictureArea.AreaSize;
            int rotion = 0;
            XmlNode page = root.SelectSingleNode("./" + entryPictureArea);
            if (page != null)
            {
                areaSize = XmlDocumentHelper.ReadSize4Xml(page, entryAreaSize);
                rotion = ReadInt(page, entryRotion);
                setting.LabelWidth = ReadDecimal(page, entryLabelWidth, 0);
                setting.LabelHeight = ReadDecimal(page, entryLabelHeight, 0);
                string unit = ReadValue(page, entryUnit);
                if (!string.IsNullOrEmpty(unit))
                    setting.Unit = unit;
                setting.Note = ReadDecimal(page, entryNote, 1);
                setting.URLNumber = ReadInt(page, entryURLNumber);
                if (page.SelectSingleNode("./" + entryCanvasImage) != null)
                    setting.CanvasImage = XmlDocumentHelper.ReadImage2Xml(page, entryCanvasImage) as Bitmap;
                string version = ReadValue(page, entryVersionNumber);
                if (!string.IsNullOrEmpty(version))
                    fileInfo.VersionNumber = version;
            }

            graphicsList.LoadFromXML(root, this);
            pictureArea.rotion = rotion;
            pictureArea.PageSetting = setting;
            pictureArea.AreaSize = areaSize;
            RulerUnit(setting.Unit);
            ClearHistory();
            Refresh();
        }

        /// <summary>
        /// 刷新引用了其他图元的数据源（后台线程定时调用）
        /// </summary>
        public void RefreshDataSourceList()
        {
            if (InvokeRequired)
            {
                if (IsHandleCreated && !IsDisposed)
                    BeginInvoke(new Action(RefreshDataSourceList));
                return;
            }
            bool related = false;
            DrawObject[] objects = graphicsList.ToList().ToArray();
            foreach (DrawObject obj in objects)
            {
                if (UtilsHelper.ISRelation(graphicsList, obj.ID))
                {
                    UtilsHelper.RefreshAssociates(graphicsList, obj.ID, obj.DataSourceList);
                    related = true;
                }
            }
            if (related)
                Invalidate();
        }

        private static void AddValue(XmlElement node, string name, string value)
        {
            XmlElement element = node.OwnerDocument.CreateElement(name);
            element.InnerText = value ?? "";
            node.AppendChild(element);
        }

        private static string ReadValue(XmlNode node, string name)
        {
            XmlNode element = node.SelectSingleNode("./" + name);
            return element == null ? null : element.InnerText;
        }

        private static int ReadInt(XmlNode node, string name)
        {
            int value;
            return int.TryParse(ReadValue(node, name), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : 0;
        }

        private static decimal ReadDecimal(XmlNode node, string name, decimal defaultValue)
        {
            decimal value;
            return decimal.TryParse(ReadValue(node, name), NumberStyles.Number, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
        }
    }
}
