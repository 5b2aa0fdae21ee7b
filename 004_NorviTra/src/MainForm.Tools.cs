/*
 * Gathers MainForm's tool-menu and shell handlers: the update check, the cloud template upload,
 * the first-run guide overlays, language switching, opening the website, an elevated launch of a
 * helper program, drag-and-drop opening of label files, a font dump for diagnostics, and disposal.
 * Work that could block the UI runs on a Task: the website launch and the update check. The upload
 * starts on a Task but hops back to the UI thread through Invoke. Each guide overlay sets its
 * settings flag to false before it is shown. Drag-and-drop tries the file as XML first and
 * decrypts it only when that parse fails.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Reflection;
using System.Security.Principal;
using System.Threading.Tasks;
using System.Windows.Forms;
using CustomControls;
using DrawToolLib;
using DockForms;
using NorviTra.AidForm;
using NorviTra.Hepler;
using Microsoft.Win32;
using MultiLingual;
using NPOI.HSSF.Util;
using PrinterManager;
using PublicTool.Forms;
using PublicTool.HeplerClass;
using SimpleGuide;
using Tools;
using Tools.Forms;
using WeifenLuo.WinFormsUI.Docking;
using MessageBox = System.Windows.Forms.MessageBox;

namespace NorviTra
{
    public partial class MainForm : Form
    {
        #region 检测更新

        /// <summary>
        ///     启动更新检测
        /// </summary>
        private void DetectUpdates_Click(object sender, EventArgs e)
        {
            // The dialog gets only the first two characters of the culture name, so "zh-CN"
            // becomes "zh"; a CurrentLanguage shorter than two characters would make Substring
            // throw.
            using (var formUpdate = new UpdateDialog(CurrentLanguage.Substring(0,2),true))
            {
                formUpdate.StartPosition = FormStartPosition.CenterParent;
                if (formUpdate.ShowDialog() == DialogResult.OK)
                {
                }
            }
        }

        #endregion

        #region 客户端数据

        private void btn_UploadTemplate_Click(object sender, EventArgs e)
        {
            // With no cloud user id, the sign-in handler runs first; the next check reads the id
            // again because sign-in may fail or be cancelled.
            if (Post.CloudUserid == string.Empty)
                btn_SignIn_Click(null, null);
            // Upload also needs an open document; without one the click does nothing.
            if (Post.CloudUserid != string.Empty && currentDoc != null)
            {
                // 启动新线程上传打印标签
                Task thUploadtemplate = new Task(Uploadtemplate);
                // The task only hands the real work back to the UI thread, so the click handler
                // returns at once.
                thUploadtemplate.Start();
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread and marshals SaveAndUploadTemplate onto the UI thread,
        /// passing an empty string.
        /// </summary>
        private void Uploadtemplate()
        {
            try
            {
                Action<string> action = SaveAndUploadTemplate;
                // Invoke throws when the window handle does not exist yet or has been destroyed,
                // so the call is skipped in that case. Invoke also blocks this pool thread until
                // the save and upload finish.
                if (IsHandleCreated)
                    Invoke(action, "");
            }
            catch (Exception ex)
            {
                // Exceptions thrown by SaveAndUploadTemplate come back through Invoke and land
                // here, logged with the version and cloud user id.
                LogHelper.eventErrorLogUpdata(
                    "NorviTraKey" + "-版本号：" + CurrentVersion + "-用户:" + Post.CloudUserid + "-任务管地区-快捷上传云端",
                    ex.Message);
            }
        }

        #endregion

        #region 引导页面

        /// <summary>
        /// Shows a one-step guide that points at button index 1 of toolBarForm.
        /// </summary>
        private void CreateNavigation()
        {
            var guideList = new List<NavigationPage.GuideObject>
            {
                new NavigationPage.GuideObject
                {
                    GuideControl = toolBarForm,
                    GuideButtonIndex = 1,
                    GuideTitle = PublicLanguage._Newlabel,
                    GuideContent = PublicLanguage._NewlabelContant,
                    GuidePosition = 0,
                    GuideScale = Default.Scale
                }
            };

            var guideWin = new GuideWin(guideList, this);

            // The flag is cleared before the window appears, so this guide is not offered again
            // even if the user closes it early.
            Default.WriteNodeValue("CreateNavigation", false);

            // GuideWin is a WPF window; making the WinForms handle its owner keeps the overlay
            // above the main form and minimises it together with the form.
            var helper = new System.Windows.Interop.WindowInteropHelper(guideWin);
            helper.Owner = Handle;

            guideWin.Show();
        }

        private void AddNavigation()
        {
            try
            {
                // Runs only while the AddElement setting is still true; any exception while
                // building or showing the guide is swallowed.
                if (Default.AddElement)
                {
                    var guideList = new List<NavigationPage.GuideObject>
                    {
                        new NavigationPage.GuideObject
                        {
                            GuideControl = tableLayoutPanel2,
                            GuideTitle = PublicLanguage._AddElement,
                            GuideContent = PublicLanguage._AddElementContant,
                            GuidePosition = 1,
                            GuideScale = Default.Scale
                        }
                    };

                    var guideWin = new GuideWin(guideList, this);

                    Default.WriteNodeValue("AddElement", false);

                    var helper = new System.Windows.Interop.WindowInteropHelper(guideWin);
                    helper.Owner = Handle;

                    guideWin.Show();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// BeginInvoke queues GuideNavigation on the UI thread and returns without waiting, so the
        /// caller goes on before the guide is built.
        /// </summary>
        private void OnNavigation()
        {
            try
            {
                if (Default.Guide)
                {
                    Action action = GuideNavigation;
                    if (IsHandleCreated)
                        BeginInvoke(action);
                }
            }
            catch (Exception)
            {
            }
        }

        private void GuideNavigation()
        {
            var guideList = new List<NavigationPage.GuideObject>
            {
                new NavigationPage.GuideObject
                {
                    // This step has no GuideControl; it is placed by hand over the property window
                    // at the form's right edge. For example, a 1200-wide form with a 300-wide
                    // property window puts it at x = 900.
                    GuideLocation = new Point(Width - m_propertyWindow.Width, 135),
                    GuideSize = new Size(m_propertyWindow.Width, m_propertyWindow.Height + 42),
                    GuideTitle = PublicLanguage._ElementAttribute,
                    GuideContent = PublicLanguage._ElementAttributeContant,
                    GuidePosition = 2,
                    GuideScale = Default.Scale
                },
                new NavigationPage.GuideObject
                {
                    GuideControl = toolBarEdit,
                    GuideTitle = PublicLanguage._ElementOperation,
                    GuideContent = PublicLanguage._ElementOperationContant,
                    GuidePosition = 0,
                    GuideScale = Default.Scale
                },
                new NavigationPage.GuideObject
                {
                    GuideControl = toolBarForm,
                    GuideButtonIndex = 3,
                    GuideTitle = PublicLanguage._Print,
                    GuideContent = PublicLanguage._PrintContant,
                    GuidePosition = 0,
                    GuideScale = Default.Scale
                },
                new NavigationPage.GuideObject
                {
                    GuideControl = panel5,
                    GuideTitle = PublicLanguage._MoreHelp,
                    GuideContent = PublicLanguage._MoreHelpContant,
                    GuidePosition = 2,
                    GuideScale = Default.Scale
                }
            };

            var guideWin = new GuideWin(guideList, this);

            // Cleared before showing, as in the other guides, so the four-step tour is offered
            // only while the Guide setting is true.
            Default.WriteNodeValue("Guide", false);

            var helper = new System.Windows.Interop.WindowInteropHelper(guideWin);
            helper.Owner = Handle;

            guideWin.Show();
        }

        #endregion

        #region 多语言加载

        private void LoadLanguage()
        {
            // When loading fails, the user is warned and HasLang is set to false.
            if (!Localization.Load(Default._DefaultLanguage))
            {
                MessageBox.Show(PublicLanguage._CantLoad, PublicLanguage._Error, MessageBoxButtons.OK,
                    MessageBoxIcon.Exclamation);
                Localization.HasLang = false;
            }
        }

        private void ChangeLang()
        {
            // PublicLanguage is reloaded first because ToolNorviTraJumpTo.Text below reads from it.
            PublicLanguage.GetXMLValue(CurrentLanguage);
            // Each toolbar and list strip is relabelled separately.
            Localization.RefreshToolbarLanguage(statusBar);
            Localization.RefreshToolbarLanguage(toolStrip1);
            Localization.RefreshToolbarLanguage(toolBarForm);
            Localization.RefreshToolbarLanguage(toolBarEdit);
            Localization.RefreshToolbarLanguage(ShapeList);
            Localization.RefreshToolbarLanguage(LineList);
            Localization.RefreshToolbarLanguage(TextList);

            Localization.RefreshFormLanguage(this);
            Localization.RefreshFormLanguage(m_labelExplorer);
            // Dock tabs show TabText rather than Text, so the freshly translated Text is copied
            // over.
            m_labelExplorer.TabText = m_labelExplorer.Text;

            Localization.RefreshFormLanguage(m_propertyWindow);
            m_propertyWindow.TabText = m_propertyWindow.Text;

            ToolNorviTraJumpTo.Text = PublicLanguage._NorviTraJumpTo;
        }

        #endregion

        #region 官网

        private void ToolWebsite_Click(object sender, EventArgs e)
        {
            var openWebsite = new Task(() =>
            {
                // Opens the address stored in the button's Tag, or a built-in default address when
                // Tag is null. Launching on a Task keeps the shell call from stalling the UI
                // thread.
                Process.Start(ToolWebsite.Tag != null ? ToolWebsite.Tag.ToString() : "https://www.label-vendor.example/");
            });
            openWebsite.Start();
        }

        #endregion

        #region 管理员权限运行

        private void Administration_Click(object sender, EventArgs e)
        {
            try
            {
                // The "runas" verb, which takes effect only with UseShellExecute, asks Windows to
                // elevate through a UAC prompt. The path comes from the executable's folder, so a
                // different working directory does not matter.
                var info = new ProcessStartInfo
                {
                    UseShellExecute = true,
                    WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory + "app",
                    FileName = AppDomain.CurrentDomain.BaseDirectory + "app\\BarcodeActivePlatform.exe",
                    Verb = "runas"
                };

                try
                {
                    // Failures here, including the user declining the UAC prompt, are swallowed,
                    // so the click has no visible effect in that case.
                    Process.Start(info);
                }
                catch
                {
                }
            }
            catch (Exception)
            {
                // Rethrows with the original stack trace.
                throw;
            }
        }

        #endregion

        #region 软件自动检测

        private void AutomaticDetection()
        {
            // The update check runs on the thread pool; the menu handler above opens the dialog on
            // the UI thread instead.
            var updateCheck = new Task(ProgramUpdata);
            updateCheck.Start();
        }

        #endregion

        private void toolBarButtonSharedTemplates_Click(object sender, EventArgs e)
        {
            using (var form = new SharedTemplates())
            {
                form.StartPosition = FormStartPosition.CenterParent;
                form.Currentlang = CurrentLanguage.Substring(0, 2);
                // The file is opened only on OK, using the path the dialog reports.
                if (form.ShowDialog() == DialogResult.OK) OpenTheFile(form.Path);
            }
        }

        #region 拖拽事件

        /// <summary>
        ///     拖拽事件
        /// </summary>
        private void MainForm_DragDrop(object sender, DragEventArgs e)
        {
            var paths = (string[]) e.Data.GetData(DataFormats.FileDrop);
            // Only the first dropped file is opened; any others are ignored.
            if (paths.Length <= 0) return;
            var openPath = paths[0];
            // openFile keeps the dropped path, while openPath may be replaced below by the
            // decrypted file's path.
            var openFile = paths[0];
            string tempFolder;
            try
            {
                var xmlDoc = new System.Xml.XmlDocument();
                // A successful XML parse means the file is used as is; any load error is taken to
                // mean an encrypted file.
                xmlDoc.Load(openFile);
            }
            catch (Exception)
            {
                // The ref argument lets the helper replace openPath with the location of its
                // decrypted output.
                EncryptionAssistant.GetDecryptFile(ref openPath);
            }

            // The folder is taken from openPath, so for an encrypted file it is the decrypted
            // copy's folder, not the dropped file's folder.
            tempFolder = new FileInfo(openPath).DirectoryName;
            // The duplicate check uses the original dropped path.
            if (FindDocumentExits(openFile))
            {
                MessageBox.Show(PublicLanguage._FileOpened + openFile);
            }
            else
            {
                var labelDoc = LoadDocument(openFile);
                labelDoc.OpentFilePath = tempFolder;
                currentDrawArea = labelDoc.GetDrawArea();
                currentDrawArea.CurrentPrinter = CurrentPrinter;
                if (dockPanel.DocumentStyle == DocumentStyle.SystemMdi)
                {
                    labelDoc.MdiParent = this;
                    labelDoc.Show();
                }
                else
                {
                    labelDoc.Show(dockPanel);
                }

                try
                {
                    // The document manager gets the decrypted path; if it throws, the new document
                    // window is closed and the error is shown.
                    docManager.OpenDocument(openPath);
                }
                catch (Exception ex)
                {
                    labelDoc.Close();
                    MessageBoxEx.Show(this, ex.Message);
                }

                SetAdjustZoom(labelDoc);
            }
        }

        private void MainForm_DragOver(object sender, DragEventArgs e)
        {
            // The Copy effect is set only for file-drop data; any other data leaves the effect
            // unchanged.
            if (e.Data.GetDataPresent(DataFormats.FileDrop)) e.Effect = DragDropEffects.Copy;
        }

        /// <summary>
        ///     进入窗体拖拽事件
        /// </summary>
        private void MainForm_DragEnter(object sender, DragEventArgs e)
        {
            // Brings focus to the form as soon as a drag enters it.
            Focus();
        }

        #endregion

        #region 字体获取

        /// <summary>
        ///     获取窗体字体
        /// </summary>
        private static void GetFontInformation(Control.ControlCollection controls, string formName)
        {
            // Depth-first walk that logs the form name, type, control name and font name of every
            // control, recursing into each control that has children.
            foreach (Control item in controls)
            {
                var font = item.Font;
                SimpleLog.Log("窗体：" + formName);
                SimpleLog.Log("类型：" + item.GetType().Name);
                SimpleLog.Log("控件名称：" + item.Name);
                SimpleLog.Log("字体：" + font.Name);

                if (item.HasChildren) GetFontInformation(item.Controls, formName);
            }
        }

        /// <summary>
        ///     获取窗体字体
        /// </summary>
        private static void getFonts()
        {
            // Reflects over this assembly and creates an instance of every Form subtype. Types
            // without a parameterless constructor, or whose constructor throws, are skipped
            // silently.
            var assembly = Assembly.GetExecutingAssembly();
            foreach (var type in assembly.GetTypes())
                if (typeof(Form).IsAssignableFrom(type))
                {
                    var FormName = type.Name;
                    try
                    {
                        var f = Activator.CreateInstance(type) as Form;
                        GetFontInformation(f.Controls, FormName);
                    }
                    catch (Exception)
                    {
                    }
                }
        }

        #endregion
        private void ToolNorviTraJumpTo_Click(object sender, EventArgs e)
        {
            // Shows the jump-to dialog centred on this form.
            using (var form = new FormJumpTo())
            {
                form.StartPosition = FormStartPosition.CenterParent;
                if (form.ShowDialog() == DialogResult.OK)
                {

                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Releases the designer's component container before the base form's own cleanup.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
