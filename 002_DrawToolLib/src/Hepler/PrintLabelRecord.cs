using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Xml;

namespace DrawToolLib.Hepler
{
    /// <summary>
    /// 预览用的 PrintLabel 记录：DrawArea.Save2XML 在根元素 MaterialLabel 下为文本、时间文本、二维码、条码和表格各写一条，
    /// DBdata.ReadPrt 按 /MaterialLabel/PrintLabel 读入，TallenixHelper 按记录画出每页的数据。
    /// 记录的字段：ObjectType（StaticText/RuntimeText/QRcode/barcode/Table，放在最前）、ID、StartX、StartY、Width、Height、
    /// AngleRound、Data、DataSource、Font、ForeColor、BackGround；条码 Type、Zoom、HasLabel、DisplaPosition、TextSpacing；
    /// 时间文本 Format；表格 TableValue
    /// </summary>
    public static class PrintLabelRecord
    {
        public const string NodeName = "PrintLabel";

        public static void Save(XmlElement root, GraphicsList graphicsList)
        {
            foreach (DrawObject obj in graphicsList.ToList())
            {
                string objectType = ObjectType(obj);
                if (objectType == null)
                    continue;
                XmlElement record = root.OwnerDocument.CreateElement(NodeName);
                Rectangle r = obj.GetBoundingBox();
                Add(record, "ObjectType", objectType);
                Add(record, "ID", obj.ID);
                Add(record, "StartX", r.X);
                Add(record, "StartY", r.Y);
                Add(record, "Width", r.Width);
                Add(record, "Height", r.Height);
                Add(record, "AngleRound", obj.AngleRound);
                Add(record, "Data", obj.Data);
                XmlDocumentHelper.AddDataSourceList2Xml(record, "DataSource", obj.DataSourceList);
                if (obj is DrawWinText)
                {
                    DrawWinText text = (DrawWinText)obj;
                    Add(record, "Font", FontText(text.Font));
                    Add(record, "ForeColor", text.ForeColor.ToArgb());
                    if (obj is DrawTimeText)
                        Add(record, "Format", ((DrawTimeText)obj).TimeFormat);
                }
                else if (obj is DrawQRCode)
                {
                    Add(record, "ForeColor", ((DrawQRCode)obj).ForeColor.ToArgb());
                    Add(record, "BackGround", ((DrawQRCode)obj).BackColor.ToArgb());
                }
                else if (obj is DrawLibrary)
                {
                    DrawLibrary barcode = (DrawLibrary)obj;
                    Add(record, "Font", FontText(barcode.Font));
                    Add(record, "ForeColor", barcode.ForeColor.ToArgb());
                    Add(record, "BackGround", barcode.BackColor.ToArgb());
                    Add(record, "Type", barcode.Type);
                    Add(record, "Zoom", barcode.Zoom);
                    Add(record, "HasLabel", barcode.Chkgenerate);
                    Add(record, "DisplaPosition", barcode.DisplaPosition);
                    Add(record, "TextSpacing", barcode.TextSpacing);
                }
                else if (obj is DrawTable)
                {
                    Add(record, "ForeColor", obj.Color.ToArgb());
                    ((DrawTable)obj).WriteDictionaryXml(record, "TableValue", ((DrawTable)obj).dicTabInfo);
                }
                root.AppendChild(record);
            }
        }

        private static string ObjectType(DrawObject obj)
        {
            if (obj is DrawTimeText)
                return "RuntimeText";
            if (obj is DrawWinText)
                return "StaticText";
            if (obj is DrawQRCode)
                return "QRcode";
            if (obj is DrawLibrary)
                return "barcode";
            if (obj is DrawTable)
                return "Table";
            return null;
        }

        private static string FontText(Font font)
        {
            return TypeDescriptor.GetConverter(typeof(Font)).ConvertToInvariantString(font);
        }

        private static void Add(XmlElement record, string name, object value)
        {
            XmlElement element = record.OwnerDocument.CreateElement(name);
            element.InnerText = System.Convert.ToString(value, CultureInfo.InvariantCulture) ?? string.Empty;
            record.AppendChild(element);
        }
    }
}
