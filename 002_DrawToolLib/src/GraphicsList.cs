using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Globalization;
using System.Diagnostics;
using System.Security;
using System.Security.Permissions;
using System.Reflection;
using System.Linq;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Xml;
using System.Text;
using BarcodeLib;
using System.Windows.Forms;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using MultiLingual;
using DrawToolLib.Hepler;
using DataSourceManager.Models;
using Tools;
using PublicTool.HeplerClass;
using PrinterManager.Helper;

namespace DrawToolLib
{
    /// <summary>
    /// This class represents a list of graphics.
    /// It is serializable via ISerializable.
    /// </summary>
    [Serializable]
    public class GraphicsList : ISerializable
    {
        #region Data Members

        // 条形码对象
        private DrawLibrary Barcode = new DrawLibrary();
        private DrawQRCode QRCode = new DrawQRCode();
        private DrawWinText WinText = new DrawWinText();

        // 对象列表
        private List<DrawObject> graphicsList;

        // 文档脏观察接口
        private List<DocumentDirtyObserver> observers;

        // 文档是否已经修改的标识
        private bool dirty;

        // XML索引字段来计算对象数量对象
        private const String entryCount = "Count";

        // XML索引字段的对象类型
        private const String entryType = "Type";

        // XML索引字段的对象列表
        private const String entryName = "ObjectList";

        // XML索引字段的单个Draw元素
        private const String DrawObjectNode = "DrawObject";

        // XML索引字段的对象顺序
        private const String OrderEntry = "zOrder";

        /// <summary>
        /// Constructs the default GraphicsList.  This constructor
        /// is usually called when a new document is created, since
        /// a document always starts out with a list.
        /// </summary>
        public GraphicsList()
        {
            graphicsList = new List<DrawObject>();
            observers = new List<DocumentDirtyObserver>();
            dirty = false;
        }
        #endregion

        #region Document Dirty
        /// <summary>
        /// After a document is created, associate a dirty observer
        /// with it so the GraphicsList can notify the document when
        /// it has been modified.
        /// </summary>
        /// <param name="obs"></param>
        public void AddObserver(DocumentDirtyObserver obs)
        {
            observers.Add(obs);
            NotifyDirty();
        }
        #endregion
        #region Constructors
        /// <summary>
        /// Internal deserialization constructor, called by
        /// the run time when an object graph needs to be
        /// deserialized.
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        public GraphicsList(SerializationInfo info,
            StreamingContext context)
        {
            graphicsList = new List<DrawObject>();
            observers = new List<DocumentDirtyObserver>();
            int count = info.GetInt32(entryCount);
            for (int i = 0; i < count; ++i)
            {
                // Call the nonpublic constructor for the specific 
                // type and initialize it with the stream info.
                try
                {
                    // Must specify an explicit Culture to convert the value
                    // that is returned by the StringBuilder.ToString method.
                    String type = info.GetString(String.Format(CultureInfo.InvariantCulture,
                        "{0}{1}", entryType, i));

                    DrawObject obj = (DrawObject)Assembly.GetExecutingAssembly().CreateInstance(type);
                    if (obj.KeyName != "RFID")
                    {
                        obj.LoadFromStream(info, i);
                        graphicsList.Add(obj);
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.eventErrorLogUpdata("异常捕获", ex.Message);
                }
            }
        }

        /// <summary>
        /// Loads the list from the provided serialization info.
        /// </summary>
        /// <param name="info"></param>
        public void LoadFromStream(SerializationInfo info)
        {
            graphicsList = new List<DrawObject>();
            observers = new List<DocumentDirtyObserver>();
            int count = info.GetInt32(entryCount);
            for (int i = 0; i < count; ++i)
            {
                // Must specify an explicit Culture to convert the value
                // that is returned by the StringBuilder.ToString method.
                String type = info.GetString(String.Format(CultureInfo.InvariantCulture,
                    "{0}{1}", entryType, i));

                // Call the nonpublic constructor for the specific 
                // type and initialize it with the stream info.
                DrawObject obj = (DrawObject)Assembly.GetExecutingAssembly().CreateInstance(type);
                obj.LoadFromStream(info, i);
                graphicsList.Add(obj);
            }
        }
        public virtual void SaveToStream(SerializationInfo info)
        {
            info.AddValue(entryCount, graphicsList.Count);
            int i = 0;
            foreach (DrawObject obj in graphicsList)
            {
                info.AddValue(String.Format(CultureInfo.InvariantCulture,
                    "{0}{1}", entryType, i), obj.GetType().FullName);
                obj.SaveToStream(info, i);
                ++i;
            }
        }
        #endregion
        #region ISerializable
        /// <summary>
        /// This method is called by the runtime once
        /// for each object being serialized.
        /// It serializes the item data into a SerializationInfo object.
        /// RFID objects are skipped.
        /// </summary>
        /// <param name="info">Serialization Information</param>
        /// <param name="context">Streaming Context</param>
        [SecurityPermissionAttribute(SecurityAction.Demand,
SerializationFormatter = true)]
        public virtual void GetObjectData(SerializationInfo info,
            StreamingContext context)
        {
            DrawCopyCount = 1;
            info.AddValue(entryCount, graphicsList.Count(o => o.KeyName != "RFID"));
            int i = 0;
            foreach (DrawObject obj in graphicsList)
            {
                if (obj.KeyName != "RFID")
                {
                    info.AddValue(String.Format(CultureInfo.InvariantCulture,
                        "{0}{1}", entryType, i), obj.GetType().FullName);
                    obj.SaveToStream(info, i);
                    ++i;
                }
            }
        }

        /// <summary>
        /// 保存单元
        /// </summary>
        /// <param name="root">根元素</param>
        /// <param name="areaSize">区域大小</param>
        public void SaveToXML(XmlElement root, Size areaSize)
        {
            XmlDocument doc = root.OwnerDocument;

            XmlElement objlist = doc.CreateElement(entryName);

            XmlAttribute attr = doc.CreateAttribute(entryCount);
            attr.Value = Count.ToString();
            objlist.Attributes.Append(attr);

            // Write out the individual objects
            int i = 0;
            foreach (DrawObject obj in graphicsList)
            {
                XmlElement drawobj = doc.CreateElement(DrawObjectNode);

                XmlElement attrOrder = doc.CreateElement(OrderEntry);
                attrOrder.InnerText = i.ToString();
                drawobj.AppendChild(attrOrder);

                // 把内部类型转为参照类型
                XmlElement attrtype = doc.CreateElement(entryType);
                attrtype.InnerText = obj.GetType().Name == "DrawLibrary" ? "GeneralBarcode" : obj.GetType().Name.Substring(4, obj.GetType().Name.Length - 4);
                drawobj.AppendChild(attrtype);
                obj.AreaSize = areaSize;
                obj.SaveToXML(drawobj);
                objlist.AppendChild(drawobj);
                ++i;
            }
            root.AppendChild(objlist);
        }

        /// <summary>
        /// 加载单元
        /// </summary>
        /// <param name="root">根元素</param>
        /// <param name="drawarea">绘图区域</param>
        public void LoadFromXML(XmlElement root, DrawArea drawarea)
        {
            graphicsList = new List<DrawObject>();
            observers = new List<DocumentDirtyObserver>();

            // Read the number of objects
            XmlNode objlist = root.SelectSingleNode(String.Format("./{0}", entryName));
            // Restore the individual objects
            XmlNodeList objectNodeList = objlist.SelectNodes(String.Format("./{0}", DrawObjectNode));
            foreach (XmlNode node in objectNodeList)
            {
                try
                {
                    XmlNode type = node.SelectSingleNode(String.Format("./{0}", GraphicsList.entryType));
                    string keytype = type.InnerText;
                    if (keytype == "Barcode" || keytype == "GeneralBarcode")
                    {
                        keytype = "Library";
                    }
                    DrawObject obj = (DrawObject)Assembly.GetExecutingAssembly().CreateInstance("DrawToolLib.Draw" + keytype);
                    obj.LoadFromXML(node, drawarea);
                    graphicsList.Add(obj);
                }
                catch (Exception ex)
                {
                    LogHelper.eventErrorLogUpdata("异常捕获", ex.Message);
                    MessageBox.Show(PublicLanguage._NullData);
                }
            }
        }
        public void GetPrintData(ref List<AllData> tmpallDatas, ref int printPagination, ref Dictionary<int, Dictionary<string, object>> dicprt)
        {
            if (tmpallDatas == null)
                tmpallDatas = new List<AllData>();
            printPagination = 1;
            //每一个图形
            foreach (DrawObject list_item in graphicsList)
            {
                AllData objectData = new AllData();
                objectData.Id = list_item.ID;
                List<string> columnNames = new List<string>();
                List<List<string>> dataLists = new List<List<string>>();
                for (int i = 0; i < list_item.DataSourceList1.Count; i++)
                {
                    List<string> values = new List<string>();
                    string columnName = string.Empty;
                    //类型
                    string type = list_item.DataSourceList1[i]["Type"];
                    //如果是固定值
                    if (type == "0")
                    {
                        string value = list_item.DataSourceList1[i]["FirstValue"];
                        values.Add(value);
                    }
                    else if (type == "1")//如果是数据库或者Excel
                    {
                        string connectionstr = list_item.DataSourceList1[i]["ConnectionStr"];
                        string column = list_item.DataSourceList1[i]["ColumnName"];
                        string table = list_item.DataSourceList1[i]["TableName"];
                        if (connectionstr.ToLower().Contains("xls") || connectionstr.ToLower().Contains("xlsx"))
                        {
                            string excelurl = list_item.DataSourceList1[i]["ExcelUrl"];
                            if (File.Exists(connectionstr))//本地Excel
                            {
                                DataTable tab = new NPoiExcelDataConnection().GetSheetDataFromNew(connectionstr, table);
                                values = tab.AsEnumerable().Select(c => c.Field<string>(column)).ToList();
                            }
                            else if (excelurl.Contains("https:"))//云端Excel
                            {
                                string localpath = AppDomain.CurrentDomain.BaseDirectory + "PrinterSetting\\Thumbnails\\Cloud\\Test\\" + Path.GetFileName(excelurl);
                                bool downloaded = HttpDown.HttpDownload(excelurl, localpath);
                                if (downloaded)
                                {
                                    DataTable tab = new NPoiExcelDataConnection().GetSheetDataFromNew(localpath, table);
                                    values = tab.AsEnumerable().Select(c => c.Field<string>(column)).ToList();
                                }
                            }
                            else
                            {
                                MessageBox.Show(PublicLanguage._FileDoesNotExist + connectionstr);
                                return;
                            }
                        }
                        else
                        {
                            //有sql就用sql
                            string strsql = list_item.DataSourceList1[i]["QuerySql"];
                            SqlConnection connection = new SqlConnection(connectionstr);
                            connection.Open();
                            SqlCommand command = new SqlCommand(strsql, connection);
                            SqlDataReader reader = command.ExecuteReader();
                            while (reader.Read())
                            {
                                values.Add(reader.GetValue(0).ToString());
                            }
                            connection.Close();
                        }
                        int num = values.Count;
                        if (printPagination > 1)
                            printPagination = printPagination > num ? num : printPagination;
                        else
                            printPagination = num;
                        columnName = column;
                    }
                    else if (type == "2")//如果是自动计算的
                    {
                        string firstvalue = list_item.DataSourceList1[i]["FirstValue"];
                        long first = long.Parse(firstvalue);                                           //首位值
                        long step = long.Parse(list_item.DataSourceList1[i]["AddedValue"]);             //差值
                        long quantity = long.Parse(list_item.DataSourceList1[i]["Quantity"]);        //计算次数
                        for (int c = 0; c < quantity; c++)
                        {
                            values.Add((c * step + first).ToString().PadLeft(firstvalue.Length, '0'));
                        }
                        int num = values.Count;
                        if (printPagination > 1)
                            printPagination = printPagination > num ? num : printPagination;
                        else
                            printPagination = num;
                        columnName = "Value";
                    }
                    columnNames.Add(columnName);
                    dataLists.Add(values);
                }
                objectData.ColumnNamelist = columnNames;
                objectData.Datalist = dataLists;
                tmpallDatas.Add(objectData);
            }
        }
        #endregion

        #region Dirty
        /// <summary>
        /// Calls each of the observers if the dirty flag
        /// is set.
        /// </summary>
        protected void NotifyDirty()
        {
            if (dirty)
                foreach (DocumentDirtyObserver observer in observers)
                {
                    observer.IsDirty(this);
                }
        }

        #endregion

        #region Methods
        /// <summary>
        /// Draws the list of objects to the graphics
        /// surface. Used for printing and metafile export.
        /// </summary>
        /// <param Name="g">Graphics object to render to.</param>
        public void Draw(Graphics g)
        {
            int objectCount = graphicsList.Count;

            //从下往上绘制,顺序是和界面上一致的
            for (int i = objectCount - 1; i >= 0; i--)
            {
                DrawObject obj = graphicsList[i];
                obj.Draw(g, 0);
                if (obj.Selected)
                {
                    obj.DrawTracker(g);
                }
            }
        }
        /// <summary>
        /// Draws the list of objects to the graphics
        /// surface. Used for printing and metafile export.
        /// </summary>
        /// <param Name="g">Graphics object to render to.</param>
        public void CardsDraw(Graphics g)
        {
            int objectCount = graphicsList.Count;

            //从下往上绘制,顺序是和界面上一致的
            for (int i = objectCount - 1; i >= 0; i--)
            {
                DrawObject obj = graphicsList[i];
                obj.Draw(g, 0);
            }
        }
        public void Draw1(Graphics g, int count, Dictionary<int, Dictionary<string, object>> dicprt, int PreviewPageNumber, List<AllData> allDatas, Point point)
        {
            int objectCount = graphicsList.Count;
            //从下往上绘制,顺序是和界面上一致的
            for (int i = objectCount - 1; i >= 0; i--)
            {
                DrawObject obj = graphicsList[i];
                int id = obj.ID;
                switch (obj.KeyName)
                {
                    case "BarCode":
                        {
                            string data = Getdata(allDatas, id, PreviewPageNumber);
                            if (!TallenixHelper.DrawBarCode(dicprt, Barcode, g, data, obj.ID.ToString(), point))
                                obj.Draw(g, 0);
                        }
                        break;
                    case "QRCode":
                        {
                            string data = Getdata(allDatas, id, PreviewPageNumber);
                            if (!TallenixHelper.DrawQRCode(dicprt, QRCode, g, data, obj.ID.ToString(), point))
                                obj.Draw(g, 0);
                        }
                        break;
                    case "WinText":
                        {
                            string data = Getdata(allDatas, id, PreviewPageNumber);
                            if (!TallenixHelper.DrawWinTexte(dicprt, WinText, g, data, obj.ID.ToString(), point))
                                obj.Draw(g, 0);
                        }
                        break;
                    case "TimeText":
                        {
                            string data = Getdata(allDatas, id, PreviewPageNumber);
                            if (!TallenixHelper.DrawTimeTexte(dicprt, g, data, obj.ID.ToString(), point))
                                obj.Draw(g, 0);
                        }
                        break;
                    case "Image":
                        {
                            //只画边框
                            obj.NorviTraDraw(g, point);
                        }
                        break;
                    case "Table":
                        {                           
                            if (!TallenixHelper.DrawTable(dicprt, g, GetTabledata(allDatas, id, PreviewPageNumber),  obj.ID.ToString(), point))
                                obj.Draw(g, 0);
                        }
                        break;
                    default:
                        obj.NorviTraDraw(g, point);
                        break;
                }
            }
        }

        /// <summary>
        /// 获取表格类数据
        /// </summary>
        /// <param Name="allDatas"></param>
        List<string> GetTabledata(List<AllData> allDatas, int id, int pageNumber)
        {
            List<string> values = new List<string>();
            foreach (AllData objectData in allDatas)
            {
                if (objectData.Id == id)
                {
                    for (int i = 0; i < objectData.Datalist.Count; i++)
                    {
                        List<string> strData = objectData.Datalist[i];
                        values.Add(strData.Count > 1 ? strData[pageNumber - 1] : strData[0]);
                    }
                    break;
                }
            }
            return values;
        }
        /// <summary>
        /// 获取一条完整String类字段
        /// </summary>
        /// <param Name="allDatas"></param>
        /// <returns></returns>
        string Getdata(List<AllData> allDatas, int id, int pageNumber)
        {
            string text = "";
            foreach (AllData objectData in allDatas)
            {
                if (objectData.Id == id)
                {
                    for (int i = 0; i < objectData.Datalist.Count; i++)
                    {
                        List<string> strData = objectData.Datalist[i];
                        text += strData.Count > 1 ? strData[pageNumber - 1] : strData[0];
                    }
                    break;
                }
            }
            return text;
        }
        /// <summary>
        /// 适用于提供价签和打印
        /// </summary>
        /// <param Name="g"></param>
        /// <param Name="count"></param>
        /// <param Name="dicprt"></param>
        /// <param Name="PreviewPageNumber"></param>
        public void DrawI(Graphics g, int count, Dictionary<int, Dictionary<string, object>> dicprt, int PreviewPageNumber, List<AllData> allDatas, Point point)
        {
            int objectCount = graphicsList.Count;

            //从下往上绘制,顺序是和界面上一致的
            for (int i = objectCount - 1; i >= 0; i--)
            {
                DrawObject obj = graphicsList[i];
                int id = obj.ID;
                switch (obj.KeyName)
                {
                    case "BarCode":
                        {
                            string data = Getdata(allDatas, id, PreviewPageNumber);
                            if (!TallenixHelper.DrawBarCode(dicprt, Barcode, g, data, obj.ID.ToString(), point))
                                obj.Draw(g, 0);
                        }
                        break;
                    case "QRCode":
                        {
                            string data = Getdata(allDatas, id, PreviewPageNumber);
                            if (!TallenixHelper.DrawQRCode(dicprt, QRCode, g, data, obj.ID.ToString(), point))
                                obj.Draw(g, 0);
                        }
                        break;
                    case "WinText":
                        {
                            string data = Getdata(allDatas, id, PreviewPageNumber);
                            if (!TallenixHelper.DrawWinTexte(dicprt, WinText, g, data, obj.ID.ToString(), point))
                                obj.Draw(g, 0);
                        }
                        break;
                    default:
                        break;
                }
            }
        }
        /// <summary>
        /// 适用于提取部分数据
        /// </summary>
        /// <param Name="g"></param>
        /// <param Name="count"></param>
        /// <param Name="dicprt"></param>
        /// <param Name="PreviewPageNumber"></param>
        public void DrawII(Graphics g, int count, Dictionary<int, Dictionary<string, string>> dicprt, int PreviewPageNumber, Dictionary<int, Dictionary<string, string>> dic, Point point)
        {
            int objectCount = graphicsList.Count;

            //从下往上绘制,顺序是和界面上一致的
            for (int i = objectCount - 1; i >= 0; i--)
            {
                DrawObject obj = graphicsList[i];
                int id = obj.ID;
                switch (obj.KeyName)
                {
                    case "BarCode":
                        break;
                    case "QRCode":
                        break;
                    case "WinText":
                        break;
                    case "Image":
                        {
                            //只画边框
                            obj.NorviTraDraw(g, point);
                        }
                        break;
                    default:
                        obj.NorviTraDraw(g, point);
                        break;
                }
            }
        }
        /// <summary>
        /// Dumps the graphics list to the Debug output.
        /// </summary>
        public void Dump()
        {
            Trace.WriteLine("");
            foreach (DrawObject obj in graphicsList)
            {
                obj.Dump();
            }
        }

        /// <summary>
        /// Removes all the objects from the list.
        /// </summary>
        public bool Clear()
        {
            bool hadObjects = (graphicsList.Count > 0);
            graphicsList.Clear();
            return hadObjects;
        }

        /// <summary>
        /// Indicates if any of the objects in the list have been modified.
        /// </summary>
        public bool Dirty
        {
            get
            {
                return dirty;
            }

            set
            {
                dirty = value;
                if (dirty)
                {
                    NotifyDirty();
                }
            }
        }

        /// <summary>
        /// The number of objects in the list.
        /// </summary>
        public int Count
        {
            get { return graphicsList.Count; }
        }

        /// <summary>
        /// Returns an object based on its index position in the list.
        /// </summary>
        /// <param Name="index">Use this value to select a specific object.</param>
        /// <returns>Returns the object at the specified index.</returns>
        public DrawObject this[int index]
        {
            get
            {
                if (index < 0 || index >= graphicsList.Count)
                    return null;
                return graphicsList[index];
            }
        }

        /// <summary>
        /// This method calcs the size of the minimum area
        /// that surrounds al the objects in the list.  Used
        /// to calculate the size for scrolling the viewport.
        /// </summary>
        /// <returns>Returns a size structure containing the
        /// calculated values.</returns>
        public Size GetSize()
        {
            Size size = new Size(0, 0);
            Point ptMin = new Point(0, 0);
            Point ptMax = new Point(0, 0);

            foreach (DrawObject obj in graphicsList)
            {
                Rectangle r = obj.GetBoundingBox();

                ptMin.X = ((r.X < ptMin.X) ? r.X : ptMin.X);
                ptMin.Y = ((r.Y < ptMin.Y) ? r.Y : ptMin.Y);

                ptMax.X = ((r.X + r.Width > ptMax.X) ? (r.X + r.Width) : ptMax.X);
                ptMax.Y = ((r.Y + r.Height > ptMax.Y) ? (r.Y + r.Height) : ptMax.Y);
            }

            size.Width = Math.Max(size.Width, ptMax.X - ptMin.X);
            size.Height = Math.Max(size.Height, ptMax.Y - ptMin.Y);

            size.Width += 50;
            size.Height += 50;

            return size;
        }

        /// <summary>
        /// 返回有多少条信息被选中
        /// </summary>
        public int SelectionCount
        {
            get
            {
                //循环实现，多个select的使用
                int count = 0;
                foreach (DrawObject obj in Selection)
                {
                    ++count;
                }
                return count;
            }
        }
        /// <summary>
        /// 返回被选中的其中一个
        /// </summary>
        /// <param name="obj"></param>
        /// <returns>true 被选中的其中一个</returns>
        public bool InSelected(DrawObject obj)
        {
            //循环实现，多个select的使用
            bool bInSelected = false;
            foreach (DrawObject temp in Selection)
            {
                if (obj.ID == temp.ID)
                {
                    bInSelected = true;
                    break;
                }
            }
            return bInSelected;
        }
        public DrawObject GetFirstSelected()
        {
            //循环实现
            DrawObject objFirstSelected = null;
            if (SelectionCount == 0)
                return objFirstSelected;
            foreach (DrawObject obj in Selection)
            {
                if (obj.FirstSelected)
                {
                    objFirstSelected = obj;
                    break;
                }
            }
            return objFirstSelected;
        }
        /// <summary>
        /// 返回选中的所有控件的集合
        /// </summary>
        public IEnumerable<DrawObject> Selection
        {
            get
            {
                //属性本身返回，用迭代器实现
                foreach (DrawObject obj in graphicsList)
                {
                    if (obj.Selected)
                    {
                        yield return obj;
                    }
                }
            }
        }

        public GraphicsList SelectionList
        {
            get
            {
                GraphicsList newList = new GraphicsList();
                foreach (DrawObject obj in graphicsList)
                {
                    if (obj.Selected)
                    {
                        newList.Add(obj.Clone());
                    }
                }
                return newList;
            }
        }


        /// <summary>
        /// Returns the list of objects. Primarily
        /// used by external code (the TreeView) to get a list
        /// of objects it can enumerate, find the type of, and
        /// display.
        /// </summary>
        /// <returns>A list of DrawObjects.</returns>
        public List<DrawObject> ToList()
        {
            return graphicsList;
        }
        static int DrawCopyCount = 0;
        /// <summary>
        /// Adds a new object to the list and marks
        /// the document as dirty.
        /// </summary>
        /// <param Name="obj">Reference to the object to add.</param>
        public void Add(DrawObject obj)
        {
            obj.Name = obj.KeyName + (CountObject(obj.KeyName) + 1);
            if (obj.KeyName == "RFID")
            {
                int count = 1;
                foreach (DrawObject temp in graphicsList)
                {
                    if (temp.KeyName == "RFID")
                        count++;
                }
                obj.Move(obj.GetBoundingBox().X, 28 * count);
            }
            graphicsList.Insert(0, obj);
            Dirty = true;
        }
        /// <summary>
        /// 复制一组对象，并给名字加上序号
        /// </summary>
        /// <param Name="list"></param>
        /// <returns></returns>
        public bool AddList(List<DrawObject> _list)
        {
            foreach (var obj in _list)
            {
                obj.ID = obj.GetHashCode();
                obj.Name = obj.KeyName + (CountObject(obj.KeyName) + 1);
                obj.Move(20 * DrawCopyCount, 20 * DrawCopyCount);
                DrawCopyCount += 1;
                graphicsList.Insert(0, obj);
            }
            Dirty = true;
            if (_list.Count > 0)
                return true;
            else
                return false;
        }
        /// <summary>
        /// 计算某类名字的对象的最大序号
        /// </summary>
        /// <param Name="_keyname"></param>
        /// <returns></returns>
        private int CountObject(string _keyname)
        {
            int maxnum = 0;
            foreach (DrawObject obj in graphicsList)
            {
                if (obj.KeyName.Equals(_keyname))
                {
                    int num = int.Parse(obj.Name.ToLower().Replace(obj.KeyName.ToLower(), ""));
                    if (num > maxnum) maxnum = num;
                }
            }
            return maxnum;
        }
        /// <summary>
        /// Used for undo actions. Inserts the provided
        /// object at the specified index.
        /// </summary>
        /// <param Name="index">Index location.</param>
        /// <param Name="obj">Object to insert.</param>
        public void Insert(int index, DrawObject obj)
        {
            if (index >= 0 && index <= graphicsList.Count)
            {
                graphicsList.Insert(index, obj);
            }
        }

        /// <summary>
        /// Used for undo actions. Replaces the object at
        /// the specified index with the provided object.
        /// </summary>
        /// <param Name="index">Index location.</param>
        /// <param Name="obj">Object to replace with.</param>
        public void Replace(int index, DrawObject obj)
        {
            if (index >= 0 && index < graphicsList.Count)
            {
                graphicsList.RemoveAt(index);
                graphicsList.Insert(index, obj);
            }

        }

        /// <summary>
        /// Used for undo actions. Removes the object at
        /// the specified index.
        /// </summary>
        /// <param Name="index">Index location of the object to remove.</param>
        public void RemoveAt(int index)
        {
            graphicsList.RemoveAt(index);
        }

        /// <summary>
        /// Used by ESC key handler to cancel drawing. Deletes the
        /// first object in the list.
        /// </summary>
        public void DeleteLastAddedObject()
        {
            if (graphicsList.Count > 0)
            {
                graphicsList.RemoveAt(0);
            }
        }

        /// <summary>
        /// 删除列表中最后加入的n个元素
        /// </summary>
        /// <param Name="_n"></param>
        public void DeleteLastAddedObjectList(int _n)
        {
            int n = _n;
            while (n > 0)
            {
                if (graphicsList.Count > 0)
                {
                    graphicsList.RemoveAt(0);
                }
                n--;
            }
        }

        /// <summary>
        /// This method uses a rectangle, provided by the rubber 
        /// band routine in the Document class, to search for
        /// objects intersecting with it and selects the ones
        /// found.
        /// </summary>
        /// <param Name="rectangle">Rectangle representing the rubber band.</param>
        public void SelectInRectangle(Rectangle rectangle)
        {
            UnselectAll();
            int countselected = 0;
            foreach (DrawObject obj in graphicsList)
            {
                if (obj.IntersectsWith(rectangle))
                {
                    if (countselected == 0)
                        obj.SetFirstSelected(true);
                    else
                    {
                        obj.SetSelected(true);
                    }
                    countselected += 1;
                }
            }
        }

        public void UnselectAll()
        {
            foreach (DrawObject obj in graphicsList)
            {
                obj.UnSelected();
            }
        }
        public void SelectAll()
        {
            this.UnselectAll();
            int selectindex = 0;
            if (graphicsList.Count == 0)
                return;
            foreach (DrawObject obj in graphicsList)
            {
                if (selectindex == 0)
                    obj.SetFirstSelected(true);
                else
                {
                    obj.SetSelected(true);
                }
                selectindex++;
            }
        }
        /// <summary>
        /// This method deletes all objects that are currently
        /// selected.
        /// </summary>
        public bool DeleteSelection()
        {
            bool deleted = false;
            int count = graphicsList.Count;
            for (int i = count - 1; i >= 0; --i)
            {
                if (graphicsList[i].Selected)
                {
                    graphicsList.RemoveAt(i);
                    deleted = true;
                }
            }
            return deleted;
        }
        /// <summary>
        /// 被删除后剩余的重新排序并称新的位置
        /// </summary>
        public void RefreshRFIDControl(float zoom)
        {
            //删除后剩余Rfid控件重新排序
            Dictionary<int, DrawObject> rfidList = new Dictionary<int, DrawObject>();
            int rfidMax = 0;
            foreach (DrawObject obj in graphicsList)
            {
                if (obj.KeyName == "RFID")
                {
                    var index = int.Parse(obj.Name.Replace("RFID", ""));
                    rfidMax = (index > rfidMax) ? index : rfidMax;
                    rfidList.Add(index, obj);
                }
            }
            int left = 0;
            for (int i = 1; i <= rfidMax; i++)
            {
                foreach (var item in rfidList)
                {
                    if (item.Key == i)
                    {
                        DrawRFID rfid = (DrawRFID)item.Value;
                        int side = (int)(40 / zoom);
                        rfid.Rectangle = new Rectangle(left * side, -side, side, side);
                        left += 1;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Used when Order to Front is selected. Removes
        /// all selected objects, and then re-inserts them
        /// in the first position of the list.
        /// </summary>
        /// <returns>
        /// Returns true if any selected objects were found,
        /// false otherwise.
        /// </returns>
        public bool MoveSelectionToFront()
        {
            // Move Selected objects to front of list
            List<DrawObject> selectedObjects = new List<DrawObject>();

            int objectCount = graphicsList.Count;
            for (int i = objectCount - 1; i >= 0; --i)
            {
                if (graphicsList[i].Selected)
                {
                    selectedObjects.Add(graphicsList[i]);
                    graphicsList.RemoveAt(i);
                }
            }
            objectCount = selectedObjects.Count;

            for (int i = 0; i < objectCount; ++i)
            {
                graphicsList.Insert(0, selectedObjects[i]);
            }
            return objectCount > 0;
        }

        /// <summary>
        /// Used when Order to Back is selected. Removes
        /// all selected objects, and then re-inserts them
        /// in order at the end of the list.
        /// </summary>
        /// <returns>
        /// Returns true if any selected objects were found,
        /// false otherwise.
        /// </returns>
        public bool MoveSelectionToBack()
        {
            // Move Selected objects to back of list
            List<DrawObject> selectedObjects = new List<DrawObject>();

            int objectCount = graphicsList.Count;
            for (int i = objectCount - 1; i >= 0; --i)
            {
                if (graphicsList[i].Selected)
                {
                    selectedObjects.Add(graphicsList[i]);
                    graphicsList.RemoveAt(i);
                }
            }
            objectCount = selectedObjects.Count;

            for (int i = objectCount - 1; i >= 0; --i)
            {
                graphicsList.Add(selectedObjects[i]);
            }
            return objectCount > 0;
        }
        /// <summary>
        /// Locking 右键菜单选择锁定图元
        /// </summary>
        /// <returns>
        /// Always returns true.
        /// </returns>
        public bool Locking()
        {
            int objectCount = graphicsList.Count;
            for (int i = objectCount - 1; i >= 0; --i)
            {
                if (graphicsList[i].Selected)
                {
                    graphicsList[i].Lock = !graphicsList[i].Lock;
                }
            }
            return true;
        }
        /// <summary>
        /// Locking 查询快捷菜单是否锁定
        /// </summary>
        /// <returns>
        /// Returns the lock state of the last selected object,
        /// false if none is selected.
        /// </returns>
        public bool LockState()
        {
            int objectCount = graphicsList.Count;
            for (int i = objectCount - 1; i >= 0; --i)
            {
                if (graphicsList[i].Selected)
                {
                    return graphicsList[i].Lock;
                }
            }
            return false;
        }
        /// <summary>
        /// Swaps the first selected object with its neighbour
        /// in the list, one position up or down.
        /// </summary>
        /// <param Name="direction">1 moves towards the front, any other value towards the back.</param>
        /// <returns>
        /// Returns true if the list is not empty,
        /// false otherwise.
        /// </returns>
        public bool MoveSelection(int direction)
        {
            int objectCount = graphicsList.Count;

            DrawObject obj = null;
            for (int i = 0; i < objectCount; ++i)
                if (graphicsList[i].Selected)
                {
                    if (direction == 1)
                    {
                        if (i > 0)
                        {
                            obj = graphicsList[i - 1];
                            graphicsList[i - 1] = graphicsList[i];
                            graphicsList[i] = obj;
                        }
                    }
                    else
                    {
                        if (i < objectCount - 1)
                        {
                            obj = graphicsList[i + 1];
                            graphicsList[i + 1] = graphicsList[i];
                            graphicsList[i] = obj;
                        }
                    }
                    break;
                }

            return objectCount > 0;
        }

        /// <summary>
        /// Moves an object at a specified index position to
        /// a new position in the list. Used for drag/drop operations
        /// on the TreeView.
        /// </summary>
        /// <param Name="index">Index of object to move.</param>
        /// <param Name="newposition">Where to move the object to.</param>
        /// <returns>
        /// Returns true if move successful, false otherwise.
        /// </returns>
        public bool MoveObject(int index, int newposition)
        {
            if (index == newposition)
                return false;

            DrawObject obj = graphicsList[index];
            if (index < newposition)
            {
                if (newposition == graphicsList.Count)
                {
                    graphicsList.RemoveAt(index);
                    graphicsList.Add(obj);
                }
                else
                {
                    graphicsList.Insert(newposition, obj);
                    graphicsList.RemoveAt(index);
                }
            }
            else
            {
                graphicsList.RemoveAt(index);
                graphicsList.Insert(newposition, obj);
            }
            return true;
        }

        /// <summary>
        /// Move all selected objects by the x and y amount provided.
        /// 移动所有被选中的控件
        /// </summary>
        /// <param Name="deltaX">Amount to move along the x axis.</param>
        /// <param Name="deltaY">Amount to move along the y axis.</param>
        public void Move(int deltaX, int deltaY)
        {
            foreach (DrawObject obj in Selection)
                if (!obj.Lock)
                    obj.Move(deltaX, deltaY);
        }

        /// <summary>
        /// Returns a GraphicsProperties class used by the
        /// PropertyGrid control to display the properties
        /// of all selected objects.
        /// 返回选中控件的属性值集合类型
        /// </summary>
        /// <returns>
        /// Returns a GraphicsProperties class.
        /// </returns>
        public GraphicsProperties GetProperties()
        {
            GraphicsProperties props = new GraphicsProperties();
            if (SelectionCount < 1)
                return props;
            bool firsttime = true;
            int colorFirst = 0;
            int widthFirst = 1;
            bool isCommonColor = true;
            bool isCommonPenWidth = true;
            foreach (DrawObject obj in Selection)
            {
                if (firsttime)
                {
                    colorFirst = obj.Color.ToArgb();
                    widthFirst = obj.PenWidth;
                    firsttime = false;
                }
                else
                {
                    if (obj.Color.ToArgb() != colorFirst)
                        isCommonColor = false;
                    if (obj.PenWidth != widthFirst)
                        isCommonPenWidth = false;
                }
            }
            if (isCommonColor)
            {
                props.Color = Color.FromArgb(colorFirst);
            }
            if (isCommonPenWidth)
            {
                props.PenWidth = widthFirst;
            }
            return props;
        }

        /// <summary>
        /// Assigns the named property value to
        /// all selected objects.
        /// </summary>
        /// <param Name="strKey">Name of the property to set.</param>
        /// <param Name="objValue">Value to assign.</param>
        /// <returns>
        /// Returns true if any selected object was changed, false otherwise.
        /// </returns>
        public bool ApplyProperties(string strKey, object objValue)
        {
            bool changed = false;
            foreach (DrawObject obj in graphicsList)
            {
                if (obj.Selected)
                {
                    Type t = obj.GetType();
                    if (obj.KeyName == "WinText" && strKey == "AngleRound")
                    {
                        Rectangle bounds = obj.GetBoundingBox();
                        PropertyInfo rectangleProperty = t.GetProperty("Rectangle");
                        if (Math.Abs((int)objValue - ((DrawWinText)obj).AngleRound) % 180 != 0)
                            rectangleProperty.SetValue(obj, new Rectangle(bounds.X, bounds.Y, bounds.Height, bounds.Width), null);
                    }
                    PropertyInfo pi = t.GetProperty(strKey);
                    pi.SetValue(obj, objValue, null);
                    obj.ApplyProperties();
                    changed = true;
                }
            }
            return changed;
        }

        private bool ApplyProperties(GraphicsProperties properties)
        {
            return false;
        }

        #endregion
    }
}
