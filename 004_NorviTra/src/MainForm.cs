using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;
using DrawToolLib;
using DockForms;
using PrinterManager;
using MultiLingual;
using PublicTool.PDF.Forms;
using System.Collections.Generic;
using PublicTool.Forms;
using System.Threading.Tasks;
using NorviTra.Hepler;
using PublicTool.HeplerClass;
using NorviTra.Properties;
using Newtonsoft.Json;
using Tools;
using System.IO.Compression;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using ExpandMethod;
using System.Drawing;
using CustomControls;
using System.Threading;
using System.Xml;
using System.IO;
using DrawToolLib.Hepler;
using System.Globalization;

namespace NorviTra
{
    public partial class MainForm : System.Windows.Forms.Form
    {
        #region 变量
        private PublicTool.PDF.Forms.PDFEdit m_PDFEdit;
        private bool m_bSaveLayout = true;
        private string m_UserId = string.Empty;
        private DeserializeDockContent m_deserializeDockContent;
        private LabelExplorer m_labelExplorer;
        private PropertyWindow m_propertyWindow;
        private DocManager docManager;
        private EventManager eventManager;
        public Printer CurrentPrinter;
        private DrawArea currentDrawArea;
        private string CurrentLanguage;
        public const int WM_SYSCOMMAND = 0x112;
        public const int SC_MOVE = 0xF010;
        public const int HTCAPTION = 0x0002;
        bool isMember = false ;
        DateTime memberDays;
        string userName = "";
        string phone = "";
        string email = "";
        string token = "";
        string head_pic ="";
        PublicTool.HeplerClass.Post.PostStruct postStruct;
        string _path = "";
        bool rulerVisible = true;
        bool gridsVisible = false;
        int gridsWidth = 16;
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        internal static extern IntPtr GetFocus();
        [DllImport("user32.dll")]
        public static extern bool ReleaseCapture();
        [DllImport("user32.dll")]
        public static extern bool SendMessage(IntPtr hwnd, int wMsg, int wParam, int lParam);
        bool _controlKey = false;
        private Size tmpSize;
        private Point tmpLocation;
        frmMenbro frmMenbro;
        string page = "";

        string url = string.Empty;
        string host = MultiLingual.Default.WebURL;
        private Task task;
        private FCommonIconsII imagePicker;
        private Dictionary<string, ToolTip> dicCtls = new Dictionary<string, ToolTip>();
        private System.ComponentModel.IContainer components = null;
        private DockPanel dockPanel;
        private ToolStripStatusLabel toolStripStatusLabel1;
        private ToolStripStatusLabel toolStripStatusLabel2;
        private ToolStripStatusLabel tsStuMousePointY;
        private ToolStripStatusLabel tsStuPrint;
        private ToolStripDropDownButton toolStripDDBtnGrid;
        private ToolStripDropDownButton toolStripDDBtnRule;
        private ToolStripStatusLabel tsStuMousePointX;
        private TableLayoutPanel tableLayoutPanel1;
        private Panel paneltop;
        private Panel panel_left;
        private Panel panel_top;
        private Panel panel38;
        private Panel panel37;
        private Panel panel36;
        private ToolStripStatusLabel toolStripStatusLabel8;
        private StatusStrip statusBar;
        private StatusStripZoomInOut statusStripZoomInOutBar;
        private TableLayoutPanel tabdrag;
        private Button btnzoomout;
        private Button btnzoomin;
        private Button btnclose;
        private TableLayoutPanel tableLayoutPanel2;
        private TableLayoutPanel tableLayoutPanel7;
        private TableLayoutPanel tableLayoutPanel6;
        private TableLayoutPanel tableLayoutPanel5;
        private TableLayoutPanel tableLayoutPanel3;
        private TableLayoutPanel tableLayoutPanel4;
        private Panel panel1;
        private Panel panel2;
        private Panel panel3;
        private ContextMenuStrip ShapeList;
        private ToolStripMenuItem rectangleToolStripMenuItem;
        private ToolStripMenuItem roundRectangleToolStripMenuItem;
        private ToolStripMenuItem diamondToolStripMenuItem;
        private ToolStripMenuItem ellipseToolStripMenuItem;
        private ToolStripMenuItem triangleToolStripMenuItem;
        private Button WinText;
        private Button GeneralBarcode;
        private Button Image;
        private Button QRCode;
        private Button Rectangle;
        private Button Line;
        private ContextMenuStrip LineList;
        private ToolStripMenuItem lineToolStripMenuItem;
        private ToolStripMenuItem lineVerticalToolStripMenuItem;
        private ToolStripMenuItem horizontalLineToolStripMenuItem;
        private ContextMenuStrip ExportOrdersList;
        private ToolStripMenuItem ExportCPCL;
        private ContextMenuStrip TextList;
        private ToolStripMenuItem TSMText;
        private ToolStripMenuItem TSMTimeText;
        private ToolStripMenuItem SolidRectangleToolStripMenuItem;
        private Button Table;
        private ToolStrip toolBarForm;
        private ToolStripButton toolBarButtonNew;
        private ToolStripButton toolBarButtonOpen;
        private ToolStripButton toolBarButtonSave;
        private ToolStripButton toolBarButtonPreview;
        private ToolStripButton toolBarButtonPageSetup;
        private ToolStripButton toolBarButtonSharedTemplates;
        private ToolStripButton toolBarButtonCloudTemplate;
        private ToolStripButton toolBarButtonCloudData;
        private ToolStripButton toolBarButtonUploadTemplate;
        private TableLayoutPanel tableLayoutPanel9;
        private ToolStrip toolBarEdit;
        private ToolStripButton toolBarButtonUndo;
        private ToolStripButton toolBarButtonRedo;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripButton toolBarButtonAlignLeft;
        private ToolStripButton toolBarButtonAlignVCenter;
        private ToolStripButton toolBarButtonAlignRight;
        private ToolStripButton toolBarButtonAlignTop;
        private Panel panel4;
        private ToolStripButton toolBarButtonAlignHCenter;
        private ToolStripButton toolBarButtonAlignBottom;
        private ToolStripButton toolBarButtonSameWidth;
        private ToolStripButton toolBarButtonSameHeight;
        private ToolStripButton toolBarButtonSpaceAcross;
        private ToolStripButton toolBarButtonSpaceDown;
        private ToolStripButton toolBarButtonHorizontally;
        private ToolStripButton toolBarButtonVerticalCentering;
        private ToolStripSeparator toolStripSeparator2;
        private Panel panel5;
        private Button BtnUserSetting;
        private Panel plMember;
        private ToolStrip toolStrip1;
        private ToolStripButton txtiDPRTHMark;
        private ToolStripButton ToolWebsite;
        private ToolStripButton Administration;
        private ToolStripButton toolDocumentsPrinting;
        private ToolStripButton ToolNorviTraJumpTo;
        private ToolStripButton menuItemLanguage;
        #endregion
        #region 窗口拖拽
        private void PDFEdit_Click(object sender, EventArgs e)
        {
            if (m_PDFEdit == null)
            {
                m_PDFEdit = new PDFEdit();
                m_PDFEdit.EventHandler += ShowMain;
            }
            m_PDFEdit.StartPosition = FormStartPosition.Manual;
            m_PDFEdit.Location = this.Location;
            var hideThread = new Thread(HideMain);
            hideThread.Start();
            m_PDFEdit.Owner = this;
            m_PDFEdit.Size = this.Size;
            if (m_PDFEdit.ShowDialog() == DialogResult.OK)
            {
                this.Location = m_PDFEdit.Location;
            }
            else
            {
                this.Close();
            }

        }
        void ShowMain()
        {
            this.Visible = true;
        }

        void HideMain()
        {
            Thread.Sleep(100);
            this.BeginInvoke(new Action(() => this.Visible = false));
        }
        #endregion
        #region 当前元素
        private LabelDoc currentDoc
        {
            get
            {
                LabelDoc currentDoc = null;
                if (dockPanel.DocumentsCount > 0)
                    currentDoc = (LabelDoc)dockPanel.ActiveDocument;
                return currentDoc;
            }
        }

        private string currentDocName {
            get
            {
                if (currentDoc == null)
                {
                    return "";
                }
                return currentDoc.DocName;
            }
        }
        #endregion
        public MainForm(string path)
        {
            CurrentLanguage = MultiLingual.Default.ReadDefaultLanguage();
            System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(CurrentLanguage);
            InitializeComponent();
            NorviTra.SplashScreen.Splasher.Show(typeof(NorviTra.SplashForm));

            LoadLanguage();
            _path = path;
            NorviTra.SplashScreen.Splasher.Status = MultiLingual.PublicLanguage._LoadingPrinter;
            SetCurrentPrinter(PrinterSet.GetSavePrinter());

            this.MouseWheel+=new MouseEventHandler(MainForm_MouseWheel);
            CreateStandardControls();

            ChangeLang();

            RightToLeftLayout = true;
            m_labelExplorer.RightToLeftLayout = this.RightToLeftLayout;

            m_deserializeDockContent = new DeserializeDockContent(GetContentFromPersistString);
            NorviTra.SplashScreen.Splasher.Status = MultiLingual.PublicLanguage._InitializationComplete;
            NorviTra.SplashScreen.Splasher.Close();
            VisitorLogin();
            BuryingPoint();
            AutomaticDetection();
        }
        private void MainForm_Load(object sender, EventArgs e)
        {
            InitializeHelperObjects();
            FormLayoutByCode();
            LogHelper.AppVersion = MultiLingual.Default.VersionNumber;

            Application.Idle += Application_OnIdle;

            this.Controls.Add(statusBar);

            this.txtiDPRTHMark.Text = new LabelDoc().GetDrawArea().fileInfo.VersionNumber;
            this.toolStripStatusLabel1.Text += MultiLingual.Default.CustomerCode;

            Task.Factory.StartNew(() =>
            {
                AnalysisLog();
            });
            Task.Factory.StartNew(() =>
            {
             
            });
            this.Text = MultiLingual.Default.CustomerCode;
            panel4.BackgroundImage = MultiLingual.Default.Logo == 0 ? NorviTra.Properties.Resources.NorviTra_Logo : NorviTra.Properties.Resources.NorviTra_Logo_iDPRT;

            MultiLingual.Default.Scale = 1;
            if (_path != "")
            {
                OpenTheFile(_path);
                if (MultiLingual.Default.AddElement)
                {
                    try
                    {
                        Action action = delegate
                        {
                            ShowAddElementGuide(null, null);
                            SetStateOfControls();
                        };
                        if (this.IsHandleCreated)
                            this.BeginInvoke(action);
                    }
                    catch (Exception)
                    {

                    }

                }
            }
            else
            {
                if (MultiLingual.Default.Create)
                {
                    try
                    {
                        Action action = delegate
                        {
                            PageSet();
                        };
                        if (this.IsHandleCreated)
                            this.BeginInvoke(action);
                    }
                    catch (Exception)
                    {

                    }
                }
            }
            Task task = new Task(RefreshDataSourceLoop);
            task.Start();
        }
        private void SetStateOfControl()
        {
            bool bDoc = false;
            if (dockPanel.DocumentsCount > 0 && currentDoc != null)
                bDoc = true;

            toolBarButtonSave.Enabled = bDoc;
            toolBarButtonPreview.Enabled = bDoc;
            toolBarButtonPageSetup.Enabled = bDoc;
            WinText.Enabled = bDoc;
            GeneralBarcode.Enabled = bDoc;
            QRCode.Enabled = bDoc;
            Image.Enabled = bDoc;
            Line.Enabled = bDoc;
            Rectangle.Enabled = bDoc;
            Table.Enabled = bDoc;
            toolBarButtonUploadTemplate.Enabled = bDoc;
            bool bUndo = true;
            bool bRedo = true;
            bool bAlign = true;
            bool bAlign1 = true;

            if (currentDrawArea == null)
            {
                bUndo = false;
                bRedo = false;
                bAlign = false;
                bAlign1 = false;
            }
            else
            {
                bUndo = currentDrawArea.CanUndo;
                bRedo = currentDrawArea.CanRedo;
                bAlign = currentDrawArea.CanAlign;
                bAlign1 = currentDrawArea.CanAlign1;
            }
            toolBarButtonUndo.Enabled = bUndo;
            toolBarButtonRedo.Enabled = bRedo;

            toolBarButtonAlignBottom.Enabled = bAlign;
            toolBarButtonAlignTop.Enabled = bAlign;
            toolBarButtonAlignHCenter.Enabled = bAlign;
            toolBarButtonAlignLeft.Enabled = bAlign;
            toolBarButtonAlignRight.Enabled = bAlign;
            toolBarButtonAlignVCenter.Enabled = bAlign;
            toolBarButtonSameWidth.Enabled = bAlign;
            toolBarButtonSameHeight.Enabled = bAlign;
            toolBarButtonSpaceAcross.Enabled = bAlign;
            toolBarButtonSpaceDown.Enabled = bAlign;
            toolBarButtonHorizontally.Enabled = bAlign1;
            toolBarButtonVerticalCentering.Enabled = bAlign1;
        }
        public void OpenTheFile(string path)
        {
            string filename = path;
            
            string PackageFilesPath = new FileInfo(filename).DirectoryName;
            LabelDoc labelDoc;
            try
            {
                XmlDocument xmld = new XmlDocument();
                xmld.XmlResolver = null;
                xmld.Load(filename);
            }
            catch (Exception)
            {
                EncryptionAssistant.GetDecryptFile(ref filename);
            }
            labelDoc = LoadDocument(filename);
            labelDoc.OpentFilePath = PackageFilesPath;
            currentDrawArea = labelDoc.GetDrawArea();
            currentDrawArea.CurrentPrinter = CurrentPrinter;

            if (this.dockPanel.DocumentStyle == DocumentStyle.SystemMdi)
            {
                labelDoc.MdiParent = this;
                labelDoc.Show();
            }
            else
                labelDoc.Show(dockPanel);
            try
            {
                docManager.OpenDocument(filename);
            }
            catch (Exception ex)
            {
                labelDoc.Close();
                MessageBoxEx.Show(this, ex.Message);
            }
            SetAdjustZoom(labelDoc);
        }
        private void CreateStandardControls()
        {
            m_labelExplorer = new LabelExplorer();
            m_labelExplorer.TreeNodeClickEvent += ExplorerNodeClickEvent;
            m_labelExplorer.TreeNodeMoveEvent += new LabelExplorer.TreeNodeMoveEventHandler(ExplorerNodeMoveEvent);

            m_propertyWindow = new PropertyWindow();
            m_propertyWindow.PropertyChangeEvent += eventManager_ApplyPropertyEvent;
            m_propertyWindow.CanvasPropertyChangeEvent += Canvas_ApplyPropertyEvent;
            m_propertyWindow.OnNavigation += OnNavigation;
        }

        private void InitializeHelperObjects()
        {
            docManager = new DocManager(this);
            docManager.SaveEvent += new SaveEventHandler(docManager_SaveEvent);
            docManager.LoadEvent += new LoadEventHandler(docManager_LoadEvent);
            docManager.DocChangedEvent += new EventHandler(docManager_DocChange);

            eventManager = new EventManager();
            eventManager.SetPropertyEvent += eventManager_SetPropertyEvent;
            eventManager.DocDirtyEvent += new EventManager.DocDirtyEventHandler(eventManager_DocDirtyEvent);
        }
        private void FormLayoutByCode()
        {
            m_labelExplorer.Show(dockPanel, DockState.DockRight);
            m_propertyWindow.Show(m_labelExplorer.Pane, m_labelExplorer);
        }
        public void FormCreateNewDoc()
        {
            DrawArea previousDrawArea = currentDrawArea;

            LabelDoc labelDoc = CreateNewDocument();
            currentDrawArea = labelDoc.GetDrawArea();
            Size size = new Size(currentDrawArea.PictureArea.Width, currentDrawArea.PictureArea.Height);

            using (NorviTraPageDialog dlg = new NorviTraPageDialog(size, labelDoc.FileName))
            {
                dlg.StartPosition = FormStartPosition.CenterParent;
                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    currentDrawArea.CurrentPrinter = CurrentPrinter;

                    if (dlg.LabelPage.Unit == "inch")
                        dlg.LabelPage.Note = dlg.inch;
                    else
                        dlg.LabelPage.Note = 1;

                    size.Width = (int)(XmlDocumentHelper.Dpi * dlg.LabelPage.LabelWidth * dlg.LabelPage.Note / 8m);
                    size.Height = (int)(XmlDocumentHelper.Dpi * dlg.LabelPage.LabelHeight * dlg.LabelPage.Note / 8m);

                    currentDrawArea.PictureArea.AreaSize = size;

                    currentDrawArea.PictureArea.PageSetting = dlg.LabelPage;

                    currentDrawArea.RulerUnit(dlg.LabelPage.Unit);

                    labelDoc.Initialize(dlg._LabelName, eventManager, true);

                    statusStripZoomInOutBar.Setvalue(1.4f);
                }
                else
                {
                    currentDrawArea = previousDrawArea;
                    return;
                }
            }
            if (this.dockPanel.DocumentStyle == DocumentStyle.SystemMdi)
            {
                labelDoc.MdiParent = this;
                labelDoc.Show();
            }
            else
                labelDoc.Show(dockPanel);
            labelDoc.AdjustZoom(1.4f);
            if (MultiLingual.Default.AddElement)
            {
                try
                {
                    Action action = delegate
                    {
                        ShowAddElementGuide(null, null);
                        SetStateOfControls();
                    };
                    if (this.IsHandleCreated)
                        this.BeginInvoke(action);
                }
                catch (Exception)
                {

                }

            }
        }

        private IDockContent FindDocument(string text)
        {
            if (this.dockPanel.DocumentStyle == DocumentStyle.SystemMdi)
            {
                foreach (Form form in MdiChildren)
                {
                    string s = form.Text;
                    if (s.EndsWith("*"))
                        s = s.Substring(0, s.Length - 1);

                    if (s == text)
                        return form as IDockContent;
                }

                return null;
            }
            else
            {
                foreach (IDockContent content in dockPanel.Documents)
                {
                    string s = content.DockHandler.TabText;
                    if (s.EndsWith("*"))
                        s = s.Substring(0, s.Length - 1);

                    if (s == text)
                        return content;
                }

                return null;
            }
        }

        private bool FindDocumentExits(string filePath)
        {
            try
            {
                foreach (IDockContent content in dockPanel.Documents)
                {
                    if (filePath == content.DockHandler.ToolTipText)
                        return true;
                }
            }
            catch (Exception ex)
            {
                LogHelper.eventErrorLogUpdata("MainForm-FindDocumentExits", ex.Message);
            }

            return false;
        }

        private LabelDoc CreateNewDocument()
        {
            LabelDoc labelDoc = new LabelDoc();
            int count = 1;
            string text = PublicLanguage._label + count.ToString();
            while (FindDocument(text) != null)
            {
                count++;
                text = PublicLanguage._label + count.ToString();
            }
            labelDoc.GetDrawArea().MouseMove += new MouseEventHandler(DrawAreaMouseMove);
            labelDoc.Initialize(text, eventManager, true, new FormClosingEventHandler(FormDocClose));
            return labelDoc;
        }

        private LabelDoc LoadDocument(string text)
        {
            LabelDoc labelDoc = new LabelDoc();
            labelDoc.GetDrawArea().MouseMove += new MouseEventHandler(DrawAreaMouseMove);
            labelDoc.Initialize(text, eventManager, false, new FormClosingEventHandler(FormDocClose));
            return labelDoc;
        }

        private void SaveFile()
        {
            LabelDoc labelDoc = (LabelDoc)dockPanel.ActiveDocument;
            if (labelDoc.Dirty)
            {
                string filename = labelDoc.FileName;
                bool bOK = docManager.SaveDocument(
                    labelDoc.IsNewDoc ? SaveType.SaveNew : SaveType.SaveOld, ref filename);
                if (bOK)
                {
                    labelDoc.UpdateFileName(filename);
                    SetExplorerForm();
                }
            }
        }
        private IDockContent GetContentFromPersistString(string persistString)
        {
            if (persistString == typeof(LabelExplorer).ToString())
                return m_labelExplorer;
            else if (persistString == typeof(PropertyWindow).ToString())
                return m_propertyWindow;

            else
            {
                string[] parsedStrings = persistString.Split(new char[] { ',' });
                if (parsedStrings.Length != 3)
                    return null;

                if (parsedStrings[0] != typeof(LabelDoc).ToString())
                    return null;

                LabelDoc labelDoc = new LabelDoc();
                if (parsedStrings[1] != string.Empty)
                    labelDoc.FileName = parsedStrings[1];
                if (parsedStrings[2] != string.Empty)
                    labelDoc.Text = parsedStrings[2];

                return labelDoc;
            }
        }
        public void SetStateOfControls()
        {
            bool bDoc = false;
            if (dockPanel.DocumentsCount > 0 && currentDoc != null)
                bDoc = currentDoc.Dirty;

            bool bUndo = true;
            bool bRedo = true;
            bool bAlign = true;
            bool bAlign1 = true;

            if (currentDrawArea == null)
            {
                bUndo = false;
                bRedo = false;
                bAlign = false;
                bAlign1 = false;
            }
            else
            {
                bRedo = currentDrawArea.CanRedo;
                bUndo = currentDrawArea.CanUndo;
                bAlign = currentDrawArea.CanAlign;
            }
            SetDDBtnGrid(gridsVisible);
            SetDDBtnRule(rulerVisible);
        }
        private void SetCaption(LabelDoc labledoc)
        {
            this.Text = String.Format(CultureInfo.InvariantCulture, "{0} - {1} {2}",
                MultiLingual.Default.CustomerCode,
            Path.GetFileName(labledoc.FileName),
            labledoc.Dirty ? "*" : "");
        }
        private void AdjustZoom(float _amount)
        {
            if (currentDrawArea != null)
            {
                currentDrawArea.Zoom = _amount;
                currentDrawArea.Invalidate();
            }
            SetStateOfControls();
        }

        public void ExplorerNodeClickEvent(Object sender, TreeViewEventArgs e)
        {
            var treeview = (Control)sender;
            int index = 0;
            if (treeview.Tag == null)
                return;
            if (Int32.TryParse(treeview.Tag.ToString(), out index))
                if (currentDrawArea != null)
                    currentDrawArea.ChangeSelection(index);//先改变选择状态
        }

        //这个函数用来实现引用资源管理器的拖拽功能
        public void ExplorerNodeMoveEvent(Object sender, NodeMoveEventArgs e)
        {
            var treeview = (Control)sender;
            int index = 0;
            if (treeview.Tag == null) return;
            if (Int32.TryParse(treeview.Tag.ToString(), out index))
                if (currentDrawArea != null)
                    currentDrawArea.ZmoveObject(e.SourceIndex, e.DestIndex);
        }

        //这个函数用来在激活其他窗口时刷新引用资源管理器
        private void SetExplorerForm()
        {
            if (currentDrawArea == null)
            {
                m_labelExplorer.ResetExplorer(currentDocName);
            }
            else
            {
                m_labelExplorer.RefreshExplorer(currentDocName, currentDrawArea);
            }
        }
        //这个函数用来在激活其他窗口和改变选择时刷新属性窗口
        private void SetPropertyForm()
        {
            m_propertyWindow.SetProperty(currentDrawArea);
        }

        /// <summary>
        /// 画布鼠标事件
        /// </summary>
        public void DrawAreaMouseMove(Object sender, MouseEventArgs e)
        {
        }

        //此函数用作从磁盘载入文档
        private void docManager_LoadEvent(object sender, SerializationEventArgs e)
        {
            try
            {
                currentDrawArea.LoadFromXML(e.SerializationStream);
            }
            catch (ArgumentNullException _e)
            {
                SimpleLog.Log(_e);
                HandleLoadException(_e, e);
            }
            catch (System.Runtime.Serialization.SerializationException exception)
            {
                SimpleLog.Log(exception);
                HandleLoadException(exception, e);
            }
            catch (System.Security.SecurityException exception)
            {
                SimpleLog.Log(exception);
                HandleLoadException(exception, e);
            }
        }
    }
}
