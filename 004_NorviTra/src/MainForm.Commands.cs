/*
 * Wires the main form's menus, toolbar buttons, keyboard shortcuts and document-manager events to
 * whichever label document is active in the dock panel. The active document's drawing area is
 * cached in currentDrawArea by dockPanel_ActiveDocumentChanged, and almost every handler works on
 * that field, guarding or catching the case where no document is open. The form-wide grid, ruler,
 * printer and zoom settings live on the form and are pushed into each drawing area when it becomes
 * active or is opened. Saving, exporting and print preview all go through the snapshot directory
 * under the application base folder, which is recreated and passed to Preview.DelectDir first.
 * Most failures are shown to the user through MessageBoxEx or logged, and a number of handlers
 * swallow them silently.
 */
using DockForms;
using DrawToolLib;
using DrawToolLib.Hepler;
using NorviTra.Hepler;
using MultiLingual;
using PrinterManager;
using PublicTool;
using PublicTool.HeplerClass;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Runtime.Serialization;
using System.Security;
using System.Windows.Forms;
using System.Xml;
using WeifenLuo.WinFormsUI.Docking;

namespace NorviTra
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// Handles the document manager's save request by writing the active drawing area as XML
        /// straight into the stream the manager supplies.
        /// </summary>
        private void docManager_SaveEvent(object sender, SerializationEventArgs e)
        {
            try
            {
                DrawDataSerialization drawDataSerialization = new DrawDataSerialization();
                drawDataSerialization.Area = currentDrawArea.PictureArea;
                drawDataSerialization.List = currentDrawArea.GraphicsList;
                // The XML goes through Save2XML on the draw area, so the DrawDataSerialization
                // object filled above plays no part in what reaches the stream.
                currentDrawArea.Save2XML(e.SerializationStream);
            }
            catch (ArgumentNullException ex)
            {
                // Only these three exception types are caught and reported; any other exception
                // from Save2XML reaches whoever raised the event.
                HandleSaveException(ex, e);
            }
            catch (SerializationException ex2)
            {
                HandleSaveException(ex2, e);
            }
            catch (SecurityException ex3)
            {
                HandleSaveException(ex3, e);
            }
        }

        /// <summary>
        /// After the document manager changes the document, the view is repainted and its history
        /// is cleared, so edits made before the change can't be undone into the new content. The
        /// explorer and property panes are then rebuilt. currentDrawArea is not null-checked, so a
        /// document must be active.
        /// </summary>
        private void docManager_DocChange(object sender, EventArgs e)
        {
            this.currentDrawArea.Refresh();
            this.currentDrawArea.ClearHistory();
            this.SetExplorerForm();
            this.SetPropertyForm();
        }

        private void eventManager_SetPropertyEvent(object sender, PropertyEventArgs e)
        {
            // The property grid is refreshed on every event, but the window is brought up only
            // when the request comes from the right-click menu.
            this.m_propertyWindow.SetPropertyGrid(e.DrawArea);
            if (e.IsRightMenu)
            {
                this.m_propertyWindow.Show();
            }
        }

        /// <summary>
        /// Errors from ApplyProperties are swallowed, so the explorer refresh below runs even when
        /// the value was rejected. A null Key throws at Key.Equals, outside the try.
        /// </summary>
        private void eventManager_ApplyPropertyEvent(string Key, object Value)
        {
            try
            {
                this.currentDrawArea.ApplyProperties(Key, Value);
            }
            catch (Exception)
            {
            }
            if (Key.Equals("Name"))
            {
                // A "Name" change is the only key that alters what the label explorer lists, so
                // only it triggers a rebuild of the explorer tree.
                this.m_labelExplorer.RefreshExplorer(this.currentDoc.Name, this.currentDrawArea);
            }
        }

        /// <summary>
        /// Applies canvas-level settings to the page settings of the active area. "URLNumber" is
        /// read from the value's text, so "3" becomes 3. "CanvasImage" must be a Bitmap and forces
        /// a repaint. Other keys and null keys are ignored, and parse, cast or null failures are
        /// swallowed.
        /// </summary>
        private void Canvas_ApplyPropertyEvent(string Key, object Value)
        {
            try
            {
                if (Key != null)
                {
                    if (!(Key == "URLNumber"))
                    {
                        if (Key == "CanvasImage")
                        {
                            this.currentDrawArea.pictureArea.PageSetting.CanvasImage = (Bitmap)Value;
                            this.currentDrawArea.Refresh();
                        }
                    }
                    else
                    {
                        this.currentDrawArea.pictureArea.PageSetting.URLNumber = int.Parse(Value.ToString());
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Raised when the document is marked as modified; it only rebuilds the explorer and
        /// property panes and does not repaint the canvas.
        /// </summary>
        public void eventManager_DocDirtyEvent(object sender, EventArgs e)
        {
            this.SetExplorerForm();
            this.SetPropertyForm();
        }

        /// <summary>
        /// Each document owns its own drawing area, so the form-wide grid and ruler settings are
        /// copied into the newly active area here. When no document remains, currentDrawArea
        /// becomes null, which is the state the other handlers test for.
        /// </summary>
        private void dockPanel_ActiveDocumentChanged(object sender, EventArgs e)
        {
            if (this.dockPanel.DocumentsCount > 0 && this.dockPanel.ActiveDocument != null)
            {
                LabelDoc labelDoc = (LabelDoc)this.dockPanel.ActiveDocument;
                this.currentDrawArea = labelDoc.GetDrawArea();
                // GridsVisible takes a nullable width: the configured grid width when grids are
                // on, null when they are off.
                var gridWidth = this.gridsVisible == true ? this.gridsWidth : (int?)null;
                this.currentDrawArea.GridsVisible = gridWidth;
                this.currentDrawArea.RulerVisible = this.rulerVisible;
                this.SetCaption(labelDoc);
            }
            else
            {
                this.currentDrawArea = null;
            }
            // The panes are refreshed in both branches so they also clear when the last document
            // closes.
            this.SetExplorerForm();
            this.SetPropertyForm();
        }

        private void HandleLoadException(Exception ex, SerializationEventArgs e)
        {
            MessageBoxEx.Show(this, "Error loading " + e.FileName + ": " + ex.Message, Application.ProductName);
            // Flags the event args so the code that raised the load can see the failure after the
            // message is shown.
            e.Error = true;
        }

        private void HandleSaveException(Exception ex, SerializationEventArgs e)
        {
            MessageBoxEx.Show(this, "Error saving " + e.FileName + ": " + ex.Message, Application.ProductName);
            // Same reporting as HandleLoadException but for saves; e.Error marks the save as
            // failed on the args.
            e.Error = true;
        }

        #region 菜单

        #region 缩放
        /// <summary>
        /// The zoom bar's Tag carries the zoom as a percentage string, so "200" gives a factor of
        /// 2.0. A null Tag means no value has been set and the change is ignored. A non-numeric Tag
        /// throws from float.Parse.
        /// </summary>
        private void statusStripZoomInOutBar_ZoomChanged(object sender, EventArgs e)
        {
            if (this.statusStripZoomInOutBar.Tag == null)
            {
                return;
            }
            float zoomFactor = float.Parse(this.statusStripZoomInOutBar.Tag.ToString()) / 100f;
            if (currentDoc != null)
                this.currentDoc.AdjustZoom(zoomFactor);
        }

        private void toolStripDDBtnGrid_Click(object sender, EventArgs e)
        {
            // The assignment inside the argument flips the field before SetDDBtnGrid runs. This
            // matters because SetDDBtnGrid reads the field, not its parameter, to choose the icon.
            this.SetDDBtnGrid(this.gridsVisible = !this.gridsVisible);
            if (this.currentDrawArea != null)
            {
                // Hidden grids are sent as null, shown grids as the configured width, matching
                // dockPanel_ActiveDocumentChanged.
                var gridWidth = this.gridsVisible == true ? this.gridsWidth : (int?)null;
                this.currentDrawArea.GridsVisible = gridWidth;
            }
        }

        private void toolStripDDBtnRule_Click(object sender, EventArgs e)
        {
            // As with the grid toggle, the field is flipped first, because SetDDBtnRule picks its
            // icon from the field.
            this.SetDDBtnRule(this.rulerVisible = !this.rulerVisible);
            if (this.currentDrawArea != null)
                this.currentDrawArea.RulerVisible = this.rulerVisible;
        }

        /// <summary>
        /// Chooses the coloured or greyed ruler icon from the rulerVisible field; the argument
        /// passed in does not affect the result.
        /// </summary>
        private void SetDDBtnRule(bool _rulerVisible)
        {
            if (this.rulerVisible)
            {
                this.toolStripDDBtnRule.Image = Properties.Resources.RulerHS;
            }
            else
            {
                this.toolStripDDBtnRule.Image = Properties.Resources.RulerHS_Grayed;
            }
        }

        /// <summary>
        /// Chooses the coloured or greyed grid icon from the gridsVisible field; the argument
        /// passed in does not affect the result.
        /// </summary>
        private void SetDDBtnGrid(bool _gridsVisible)
        {
            if (this.gridsVisible)
            {
                this.toolStripDDBtnGrid.Image = Properties.Resources.grid_Toggle;
            }
            else
            {
                this.toolStripDDBtnGrid.Image = Properties.Resources.grid_Toggle_grayed;
            }
        }

        #endregion
        #endregion

        #region 主窗体的快捷键

        private void MainForm_MouseWheel(object sender, MouseEventArgs e)
        {
        }

        /// <summary>
        /// Ctrl+O is handled before the null check so a file can be opened when no document is
        /// open. Every other shortcut needs an active drawing area.
        /// </summary>
        private void MainForm_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Modifiers == Keys.Control)
            {
                if (e.KeyCode == Keys.O)
                {
                    this.but_BarButtonOpen_Click(null, null);
                }
            }
            if (this.currentDrawArea == null)
            {
                return;
            }
            if (e.Modifiers == Keys.Control)
            {
                switch (e.KeyCode)
                {
                    case Keys.A:
                        this.currentDrawArea.SelectAll();
                        break;
                    case Keys.X:
                        this.currentDrawArea.CutSelection();
                        break;
                    case Keys.C:
                        this.currentDrawArea.CopySelection();
                        break;
                    case Keys.V:
                        this.currentDrawArea.PasteSelection();
                        break;
                    case Keys.Z:
                        this.currentDrawArea.Undo();
                        break;
                    case Keys.Y:
                        this.currentDrawArea.Redo();
                        break;
                    case Keys.H:
                        // The help dialog is modal and disposed by the using block once it closes.
                        using (PublicTool.HelpDialog helpDialog = new PublicTool.HelpDialog())
                        {
                            helpDialog.StartPosition = FormStartPosition.CenterParent;
                            helpDialog.ShowDialog();
                        }
                        break;
                    case Keys.S:
                        but_BarButtonSave_Click(null, null);
                        break;
                    case Keys.P:
                        this.FileMenuItem_PrintView_Click(null, null);
                        break;
                }
            }
            else
            {

                switch (e.KeyCode)
                {
                    case Keys.Delete:
                        
                        // Delete is skipped when a TextBox has focus, so the key edits text
                        // instead of removing the selected shapes. If finding the focused control
                        // throws, the selection is deleted anyway.
                        try
                        {
                            Control ctr = GetFocusedControl();  //获取当前焦点控件
                            if (ctr != null)
                            {
                                TextBox tbx = ctr as TextBox;
                                if (tbx != null)
                                {
                                    // This break leaves the switch, not the method, so
                                    // SetStateOfControls below still runs.
                                    break;
                                }
                                this.currentDrawArea.DeleteSelection();
                            }
                            else
                                this.currentDrawArea.DeleteSelection();
                        }
                        catch (Exception)
                        {
                            this.currentDrawArea.DeleteSelection();

                        }

                        break;
                    case Keys.ControlKey:
                        // Marks Control as held; MainForm_KeyUp clears it on the release of any
                        // key.
                        this._controlKey = true;
                        break;
                    case Keys.Escape:
                        // Escape here cancels the active tool. ProcessCmdKey, which runs earlier
                        // in key handling, also clears the selection on Escape.
                        this.currentDrawArea.CancelTool();
                        break;
                }
            }
            // Runs after every handled or unhandled key once a drawing area exists, so toolbar
            // state follows the undo, redo and clipboard changes above.
            this.SetStateOfControls();
        }

        /// <summary>
        /// Arrow keys nudge the selected objects by one unit in the key's direction, for example
        /// Left gives (-1, 0). The property grid is refreshed so the shown position follows. Base
        /// processing is always called, so these keys still reach the normal handling afterward.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (this.currentDrawArea != null)
            {
                switch (keyData)
                {
                    case Keys.Down:
                        this.currentDrawArea.MoveObject(0, 1);
                        this.m_propertyWindow.SetPropertyGrid(this.currentDrawArea);
                        break;
                    case Keys.Left:
                        this.currentDrawArea.MoveObject(-1, 0);
                        this.m_propertyWindow.SetPropertyGrid(this.currentDrawArea);
                        break;
                    case Keys.Right:
                        this.currentDrawArea.MoveObject(1, 0);
                        this.m_propertyWindow.SetPropertyGrid(this.currentDrawArea);
                        break;
                    case Keys.Up:
                        this.currentDrawArea.MoveObject(0, -1);
                        this.m_propertyWindow.SetPropertyGrid(this.currentDrawArea);
                        break;
                    case Keys.Home:
                        break;
                    case Keys.End:
                        break;
                    case Keys.Prior:
                        break;
                    case Keys.Next:
                        break;
                    case Keys.Escape:
                        this.currentDrawArea.ClearSelection();
                        break;
                    case Keys.Space:
                        break;
                }
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        private void MainForm_KeyUp(object sender, KeyEventArgs e)
        {
            this._controlKey = false;
        }

        /// <summary>
        /// Returns null when no window has focus, since GetFocus then gives a zero handle.
        /// </summary>
        Control GetFocusedControl()
        {
            Control focusedControl = null;
            IntPtr focusedHandle = GetFocus();
            if (focusedHandle != IntPtr.Zero)
            {
                // Note that if the focused Control is not a .Net control, then this will return null.  
                focusedControl = Control.FromChildHandle(focusedHandle);
            }
            return (focusedControl);
        }


        /// <summary>
        /// Turns a key code into its digit or name. D5 is "D5" with the first character removed,
        /// giving "5". NumPad7 loses "NumPad", giving "7". Any other key returns its enum name
        /// unchanged.
        /// </summary>
        private String KeyCodeToString(Keys KeyCode)
        {
            if ((KeyCode >= Keys.D0) && (KeyCode <= Keys.D9))  //Regular Number entered
            {
                return KeyCode.ToString().Remove(0, 1);
            }
            else if ((KeyCode >= Keys.NumPad0) && (KeyCode <= Keys.NumPad9))
            {
                return KeyCode.ToString().Replace("NumPad", "");
            }
            else
            {
                return KeyCode.ToString();
            }
        }
        #endregion


        #region 打印机设置


        /// <summary>
        /// A null printer is replaced by a new Printer, so CurrentPrinter is never null after this
        /// call. The printer is also handed to the active area when there is one.
        /// </summary>
        public void SetCurrentPrinter(Printer cprinter)
        {
            if (cprinter == null)
            {
                cprinter = new Printer();
            }
            this.CurrentPrinter = cprinter;
            if (this.currentDrawArea != null)
                this.currentDrawArea.CurrentPrinter = this.CurrentPrinter;
        }
        #endregion



        #region 文件菜单

        /// <summary>
        /// Any exception from creating the document is swallowed, so a failed new-document attempt
        /// gives no message.
        /// </summary>
        private void but_BarButtonNew_Click(object sender, EventArgs e)
        {
          
            try
            {
                this.FormCreateNewDoc();
              }
            catch (Exception)
            {
            }
        }

        private void but_BarButtonOpen_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog openFileDialog = new OpenFileDialog())
            {
                // InitialDirectory is the executable's own path. RestoreDirectory puts the working
                // directory back after the dialog closes.
                openFileDialog.InitialDirectory = Application.ExecutablePath;
                openFileDialog.Filter = DocManager.FileDialogFilterNorviTraI;
                openFileDialog.FilterIndex = 1;
                openFileDialog.RestoreDirectory = true;
                if (openFileDialog.ShowDialog(this) == DialogResult.OK)
                {
                    string fileName = openFileDialog.FileName;
                    string strPath = openFileDialog.FileName;
                    // A file that loads as XML is used as is. One that fails is treated as
                    // encrypted, and GetDecryptFile may replace fileName by reference. From here
                    // strPath keeps the picked path, while fileName may point elsewhere.
                    try
                    {

                        XmlDocument target = new XmlDocument();
                        target.Load(strPath);
                    }
                    catch (Exception)//说明是加密模板
                    {
                        EncryptionAssistant.GetDecryptFile(ref fileName);

                    }
                    // The directory comes from fileName, so for an encrypted template it is the
                    // directory of the path GetDecryptFile returned.
                    string OpentFilePath = new FileInfo(fileName).DirectoryName;


                    // The duplicate check and LoadDocument both use the picked path, while the
                    // document manager below reads fileName.
                    if (this.FindDocumentExits(strPath))
                    {
                        MessageBox.Show(PublicLanguage._FileOpened + strPath);
                    }
                    else
                    {
                        LabelDoc labelDoc = this.LoadDocument(strPath);
                        labelDoc.OpentFilePath = OpentFilePath;
                        // The new area receives the form's printer before it is shown, since
                        // dockPanel_ActiveDocumentChanged does not set a printer.
                        this.currentDrawArea = labelDoc.GetDrawArea();
                        this.currentDrawArea.CurrentPrinter = this.CurrentPrinter;
                        if (this.dockPanel.DocumentStyle == DocumentStyle.SystemMdi)
                        {
                            labelDoc.MdiParent = this;
                            labelDoc.Show();
                        }
                        else
                        {
                            labelDoc.Show(this.dockPanel);
                        }
                        // The document is shown before its content is read; if OpenDocument fails,
                        // the just-shown document is closed and no zoom is applied.
                        try
                        {
                            this.docManager.OpenDocument(fileName);
                         }
                        catch (Exception ex)
                        {
                            labelDoc.Close();
                            MessageBoxEx.Show(this, ex.Message);
                            return;
                        }
                        SetAdjustZoom(labelDoc);
                    }
                }
            }
        }

        /// <summary>
        /// Applies the form's zoom to a freshly opened document. With no Tag yet, the bar and
        /// document are both set to 1.4. Otherwise the Tag is read as a percentage, so "150" gives
        /// 1.5. TryParse writes zoom in every case, so a Tag that does not parse gives a factor of
        /// 0 rather than the 40 it started with.
        /// </summary>
        private void SetAdjustZoom(LabelDoc labelDoc)
        {
            this.currentDrawArea = labelDoc.GetDrawArea();
            if (this.currentDrawArea != null)
            {
                float zoom = 40f;
                if (statusStripZoomInOutBar.Tag == null)
                {
                    this.statusStripZoomInOutBar.Setvalue(1.4f);
                    labelDoc.AdjustZoom(1.4f);

                }
                else
                {
                    float.TryParse(statusStripZoomInOutBar.Tag.ToString(), out zoom);
                    float zoomFactor = zoom / 100f;
                    labelDoc.AdjustZoom(zoomFactor);
                }
            }
        }

        private void but_BarButtonSave_Click(object sender, EventArgs e)
        {

            try
            {
                // The snapshot directory is created if needed and passed to Preview.DelectDir
                // before the save.
                string snapshotDir = AppDomain.CurrentDomain.BaseDirectory + DocManager.SnapShotDir;
                Directory.CreateDirectory(snapshotDir);
                Preview.DelectDir(snapshotDir);



                // With no active document, labelDoc is null and reading FileName throws. That
                // lands in the catch below as a save-failed message.
                LabelDoc labelDoc = (LabelDoc)this.dockPanel.ActiveDocument;
                string _fileName = labelDoc.FileName;

                // SaveDocument may change _fileName by reference to the path the user chose in the
                // *.Mudb dialog. A false result means nothing was saved, and the method returns
                // quietly.
                bool saved = this.docManager.SaveDocument(SaveType.SaveNew, ref _fileName, "", "模板文件(*.Mudb)|*.Mudb");
                if (saved)
                {
                    labelDoc.UpdateFileName(_fileName);
                    this.SetExplorerForm();
                    // The file written at _fileName is removed and replaced by the encrypted copy
                    // of the record file in the snapshot directory. The stored template therefore
                    // comes from that record file, not from what SaveDocument left at the chosen
                    // path.
                    if (File.Exists(_fileName))
                    {
                        File.Delete(_fileName);
                    }
                    if (!EncryptionAssistant.GetEncryptFile(snapshotDir + DocManager.RecordFileName + MultiLingual.Default.Suffix, _fileName, true))
                    {
                        SimpleLog.Log("AESencrypt", "文件加密失败!");
                        MessageBoxEx.Show(this, PublicLanguage._SaveFailed);
                        return;
                    }


                }
                else
                {
                    return;
                }

                // SaveFile and the success message run only when both the save and the encryption
                // succeeded.
                this.SaveFile();

                PublicTool.HeplerClass.MessageBoxEx.Show(this, PublicLanguage._SaveSuccessful);
            }
            catch (Exception ex)
            {

                Tools.LogHelper.eventErrorLogUpdata("log", ex.Message);
                MessageBoxEx.Show(this, PublicLanguage._SaveFailed);
            }
        }
        /// <summary>
        /// Exports the active label as a TSPL text file. After the save dialog, ConvertTOTSPL.TXT
        /// gets the chosen name and the area's rotation. The .txt record file in the snapshot
        /// directory is then copied over the chosen path.
        /// </summary>
        private void ExportTSPL_Click(object sender, EventArgs e)
        {
            try
            {
                string snapshotDir = AppDomain.CurrentDomain.BaseDirectory + DocManager.SnapShotDir;
                Directory.CreateDirectory(snapshotDir);
                Preview.DelectDir(snapshotDir);



                LabelDoc labelDoc = (LabelDoc)this.dockPanel.ActiveDocument;
                string _fileName = labelDoc.FileName;

                bool saved = this.docManager.SaveDocument(SaveType.SaveNew, ref _fileName, "", "tspl文件(*.txt)|*.txt");
                if (saved)
                {
                    // A false result from the converter stops the export before the target file is
                    // touched.
                    if (!ConvertTOTSPL.TXT(_fileName, this.currentDrawArea.PictureArea.rotion))
                    {
                        MessageBoxEx.Show(this, PublicLanguage._SaveFailed);
                        return;
                    }
                    if (File.Exists(_fileName))
                    {
                        File.Delete(_fileName);
                    }

                    // File.Copy does not overwrite, which is why an existing target is deleted
                    // just before.
                    File.Copy(snapshotDir + DocManager.RecordFileName + ".txt", _fileName);
                    //temp
                    File.Delete(snapshotDir + DocManager.RecordFileName + MultiLingual.Default.Suffix);
                }
                else
                {
                    return;
                }
              
            
                PublicTool.HeplerClass.MessageBoxEx.Show(this, PublicLanguage._SaveSuccessful);
            }
            catch (Exception)
            {
                MessageBoxEx.Show(this, PublicLanguage._SaveFailed);
            }
        }

        /// <summary>
        /// The sender's Tag names the tool to activate. With no document open, currentDoc or the
        /// Tag is null and the resulting exception becomes the create-a-task-first message.
        /// </summary>
        private void DrawToolTree_Click(object sender, EventArgs e)
        {
            try
            {
                this.currentDoc.SetActiveTool((sender as Control).Tag.ToString(), "");
            }
            catch (Exception)
            {
                MessageBoxEx.Show(this, PublicLanguage._CreateTheTaskFirst);
            }
        }


        /// <summary>
        /// Same as DrawToolTree_Click for menu items, except the error is also logged. A sender
        /// that is not a ToolStripMenuItem gives the same message.
        /// </summary>
        private void DrawToolTree1_Click(object sender, EventArgs e)
        {

            try
            {
                this.currentDoc.SetActiveTool((sender as ToolStripMenuItem).Tag.ToString(), "");
            }
            catch (Exception ex)
            {
                Tools.LogHelper.eventErrorLogUpdata("log", ex.Message);
                MessageBoxEx.Show(this, PublicLanguage._CreateTheTaskFirst);
            }

        }
        #endregion

        #region 工具菜单

        /// <summary>
        /// Does nothing when no document is active; each alignment handler down to AlignBottom has
        /// the same null guard.
        /// </summary>
        private void but_BarButtonAlignLeft_Click(object sender, EventArgs e)
        {
            if (this.currentDrawArea != null)
                this.currentDrawArea.AlignLeft();
        }

        private void but_BarButtonAlignVCenter_Click(object sender, EventArgs e)
        {
            if (this.currentDrawArea != null)
                this.currentDrawArea.AlignVCenter();
        }

        private void but_BarButtonAlignRight_Click(object sender, EventArgs e)
        {
            if (this.currentDrawArea != null)
                this.currentDrawArea.AlignRight();
        }

        private void but_BarButtonAlignTop_Click(object sender, EventArgs e)
        {
            if (this.currentDrawArea != null)
                this.currentDrawArea.AlignTop();
        }

        private void but_BarButtonAlignHCenter_Click(object sender, EventArgs e)
        {
            if (this.currentDrawArea != null)
                this.currentDrawArea.AlignHCenter();
        }

        private void but_BarButtonAlignBottom_Click(object sender, EventArgs e)
        {
            if (this.currentDrawArea != null)
                this.currentDrawArea.AlignBottom();
        }

        /// <summary>
        /// Besides the null guard, errors from Undo are swallowed. The handlers from Redo through
        /// AlignVerticalCenter wrap their draw-area call the same way, so a failure there shows no
        /// message.
        /// </summary>
        private void but_BarButtonUndo_Click(object sender, EventArgs e)
        {
            try
            {
                if (this.currentDrawArea != null)
                {
                    this.currentDrawArea.Undo();
                }
            }
            catch (Exception)
            {
            }
        }

        private void but_BarButtonRedo_Click(object sender, EventArgs e)
        {
            try
            {
                if (this.currentDrawArea != null)
                {
                    this.currentDrawArea.Redo();
                }
            }
            catch (Exception)
            {
            }
        }

        private void but_BarButtonSameWidth_Click(object sender, EventArgs e)
        {
            try
            {
                if (this.currentDrawArea != null)
                {
                    this.currentDrawArea.SameWidth();
                }
            }
            catch (Exception)
            {
            }
        }

        private void but_BarButtonSameHeight_Click(object sender, EventArgs e)
        {
            try
            {
                if (this.currentDrawArea != null)
                {
                    this.currentDrawArea.SameHeight();
                }
            }
            catch (Exception)
            {
            }
        }

        private void but_BarButtonSpaceAcross_Click(object sender, EventArgs e)
        {
            try
            {
                if (this.currentDrawArea != null)
                {
                    this.currentDrawArea.SpaceAcross();
                }
            }
            catch (Exception)
            {
            }
        }

        private void but_BarButtonSpaceDown_Click(object sender, EventArgs e)
        {
            try
            {
                if (this.currentDrawArea != null)
                {
                    this.currentDrawArea.SpaceDown();
                }
            }
            catch (Exception)
            {
            }
        }

        private void but_BarButtonHorizontally_Click(object sender, EventArgs e)
        {
            try
            {
                if (this.currentDrawArea != null)
                {
                    this.currentDrawArea.AlignHorizontally();
                }
            }
            catch (Exception)
            {
            }
        }

        private void but_BarButtonVerticalCenter_Click(object sender, EventArgs e)
        {
            try
            {
                if (this.currentDrawArea != null)
                {
                    this.currentDrawArea.AlignVerticalCenter();
                }
            }
            catch (Exception)
            {
            }
        }
        #endregion

        #region 打印预览
        protected void FileMenuItem_PrintView_Click(object sender, EventArgs e)
        {
            try
            {
                // The preview is built from the active area and document file name. With no active
                // document, the cast yields null, FileName throws, and the catch shows the
                // preview-failed message.
                using (NorviTra.AidForm.PrintPreview printPreview = new NorviTra.AidForm.PrintPreview(this.currentDrawArea, ((LabelDoc)this.dockPanel.ActiveDocument).FileName))
                {
                    printPreview.StartPosition = FormStartPosition.CenterParent;
                    UtilsHelper.GenerateDataSourceList1(currentDrawArea.GraphicsList);
                    LabelDoc labelDoc = (LabelDoc)this.dockPanel.ActiveDocument;
                    // The current document must be saved through Preview.Save before print data is
                    // gathered; a failed save stops here with a log entry and message.
                    bool saved = Preview.Save(this.docManager, labelDoc.FileName, labelDoc.OpentFilePath, labelDoc);
                    if (!saved)
                    {

                        SimpleLog.Log("PreviewErr");
                        MessageBoxEx.Show(this, PublicLanguage._PreviewFailed);
                        return;
                    }

                    // GetPrintData fills dataVolume on the preview by reference and returns the
                    // rows to print. A null result is the failure signal, and the dialog is then
                    // not shown.
                    printPreview.tmpallDatas = Preview.GetPrintData(currentDrawArea.GraphicsList, ref printPreview.dataVolume);
                    if (printPreview.tmpallDatas != null)
                    {
                        printPreview.ShowDialog();
                    }
                    else
                    {
                        SimpleLog.Log("打印预览失败");
                        MessageBoxEx.Show(this, PublicLanguage._PreviewFailed);
                    }
                    printPreview.Dispose();
                }
            }
            catch (Exception ex)
            {

                Tools.LogHelper.eventErrorLogUpdata("log", ex.Message);
                MessageBoxEx.Show(this, PublicLanguage._PreviewFailed);
            }
        }
        #endregion

        #region 打印布局设置
        /// <summary>
        /// Only runs when a drawing area exists, but the settings dialog is opened on currentDoc.
        /// Failures are logged without a message to the user.
        /// </summary>
        private void but_MenuItemPageSetup_Click(object sender, EventArgs e)
        {
            try
            {
                if (this.currentDrawArea != null)
                {

                    this.currentDoc.LabelSetting();
                }
            }
            catch (Exception ex)
            {
                Tools.LogHelper.eventErrorLogUpdata("log", ex.Message);
            }
        }
        #endregion

        #region Windows菜单
        private void but_BarButtonPropertyWindow_Click(object sender, EventArgs e)
        {
            this.m_propertyWindow.Show();
        }
        #endregion
        #region 语言设置

        /// <summary>
        /// The new language is written as the default only when it differs from the current one. It
        /// takes effect after a restart, which the user may accept or decline.
        /// </summary>
        private void menuItemLanguage_Click(object sender, EventArgs e)
        {
            using (PublicTool.LanguageDialog languageDialog = new PublicTool.LanguageDialog())
            {
                languageDialog.StartPosition = FormStartPosition.CenterParent;
                languageDialog.currentlang = this.CurrentLanguage;
                if (languageDialog.ShowDialog() == DialogResult.OK)
                {
                    if (!this.CurrentLanguage.Equals(languageDialog.currentlang))
                    {
                        MultiLingual.Default.WriteDefaultLanguage(languageDialog.currentlang);
                        if (PublicTool.HeplerClass.MessageBoxEx.Show(this, PublicLanguage._Restart, PublicLanguage._Prompt, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                        {
                            // Application.Exit returns after asking the forms to close, so the
                            // next line still runs and starts a new instance from the executing
                            // assembly's location.
                            Application.Exit();
                            System.Diagnostics.Process.Start(System.Reflection.Assembly.GetExecutingAssembly().Location);
                        }

                    }

                }
            }
        }


        #endregion




        /// <summary>
        /// Releasing mouse capture and sending WM_SYSCOMMAND with SC_MOVE plus HTCAPTION hands the
        /// drag to the system move loop. Pressing on this control therefore moves the whole form,
        /// as dragging a title bar would.
        /// </summary>
        private void tabdrag_MouseDown(object sender, MouseEventArgs e)
        {
            MainForm.ReleaseCapture();
            MainForm.SendMessage(base.Handle, MainForm.WM_SYSCOMMAND, MainForm.SC_MOVE + MainForm.HTCAPTION, 0);



        }

    }
}
