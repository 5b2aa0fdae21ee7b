/*
 * Handles the main window's custom title bar, the drawing-tool buttons and the cloud-account
 * features. Close, minimise and maximise buttons drive the form directly, and the closing handlers
 * route dirty documents through docManager.CloseDocument before anything closes. The user button
 * opens a member popup whose string tags come back through MenbroReturn; those tags switch
 * language, sign in or out, or open web pages built from the signed-in fields (host, phone, email,
 * userName, token). Signing in fills those fields and Post.CloudUserid, and GetMemberStatus then
 * queries membership and updates isMember, memberDays and plMember. Tool buttons open pickers
 * positioned beside them, and a picker's result reaches the current document through CloseReturn.
 */
#region 引用命名
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Text;
using System.IO;
using System.Windows.Forms;
using NorviTra.Properties;
using WeifenLuo.WinFormsUI.Docking;
using System.Reflection;
using System.Text;
using DockForms;
using PublicTool.Forms;
using PublicTool.HeplerClass;
using System.Net;
using Tools;
using System.Xml;
using System.Collections.Specialized;
using System.Linq;
using ExpandMethod;
using MultiLingual;

using Newtonsoft.Json;
using System.Threading.Tasks;

#endregion
namespace NorviTra
{
    public partial class MainForm : Form
    {
        #region 事件
        #region 按钮事件
        //关闭按钮
        private void btnclose_Click(object sender, System.EventArgs e)
        {
            // Logs the close and stops the log timer before Close() raises the FormClosing
            // handlers below, where the close can still be cancelled.
            LogHelper.eventLogUpdata("关闭设计器", "");
            Struct.stopLogTimer();
            Close();
        }

        private void MainForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
        }

        private void MainForm_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
        {
            // Runs only for closes started by the user and only when a document is current; other
            // close reasons and an empty workspace close with no prompt.
            if (e.CloseReason == CloseReason.UserClosing && currentDoc!=null)
            {
                // A new document is saved as new, an existing one over its own file name; the
                // string answer decides what happens next.
                string closeAnswer = docManager.CloseDocument(currentDoc, currentDoc.IsNewDoc ? SaveType.SaveNew : SaveType.SaveOld, currentDoc.FileName);
                if (closeAnswer == "Exit")
                {
                    // An "Exit" answer cancels the close, so the application stays open.
                    e.Cancel = true;
                }
                if (closeAnswer == "Save")
                {
                    // The count is taken once, before the loop, because every closed document
                    // leaves the dock panel and the live count shrinks.
                    int n = dockPanel.DocumentsCount;
                    for (int i = 0; i < n; i++)
                    {
                        // Index 0 is read from a fresh array on each pass, because closing a
                        // document shifts the rest down. Each Close also raises FormDocClose for
                        // that document.
                        LabelDoc labelDoc = (LabelDoc)dockPanel.DocumentsToArray()[0];
                        labelDoc.Close();
                    }
                }
            }
        }

        private void FormDocClose(object sender, System.Windows.Forms.FormClosingEventArgs e)
        {
            //可以在这一步捕捉文档关闭 的事件，从而可以进行再次保存的处理。
            LabelDoc labelDoc = (LabelDoc)sender;
            // Only user-started closes of dirty documents prompt; a clean document, or one closed
            // for any other reason, closes silently.
            if (e.CloseReason == CloseReason.UserClosing)
            {
                if (labelDoc.Dirty)
                {
                    string closeAnswer = docManager.CloseDocument(labelDoc, labelDoc.IsNewDoc ? SaveType.SaveNew : SaveType.SaveOld, labelDoc.FileName);
                    if (closeAnswer == "Exit")
                    {
                        // "Exit" keeps this document open; any answer other than "Exit" or "Save"
                        // lets it close without saving.
                        e.Cancel = true;
                    }
                    else if (closeAnswer == "Save")
                    {
                        MenuItemFileSave_Click(sender, e);
                    }
                }
            }
        }
        //最小化
        private void btnzoomout_Click(object sender, System.EventArgs e)
        {
            WindowState = System.Windows.Forms.FormWindowState.Minimized;
        }

        //最大化
        private void btnzoomin_Click(object sender, System.EventArgs e)
        {
            // Acts as a toggle. The form counts as maximised only when its size equals the working
            // area exactly, and only the size is compared, not the location.
            if (Size == new System.Drawing.Size(SystemInformation.WorkingArea.Width, SystemInformation.WorkingArea.Height))
            {
                // Restores the size and location saved on the last maximise.
                Size = tmpSize;
                Location = tmpLocation;
            }
            else
            {
                // Saves the current bounds first so the next click can restore them.
                tmpSize = Size;
                tmpLocation = Location;
                Size = new System.Drawing.Size(SystemInformation.WorkingArea.Width, SystemInformation.WorkingArea.Height);
                Location = new System.Drawing.Point(0, 0);
                // Recomputes the zoom for the larger canvas; this runs only on maximise, not on
                // restore.
                statusStripZoomInOutBar_ZoomChanged(null, null);
            }
        }

        //控件bar鼠标下按
        private void control_MouseDown(object sender, MouseEventArgs e)
        {
            // The button's Tag picks the action, so each button using this handler needs a Tag; a
            // Tag matching no case does nothing.
            switch (((System.Windows.Forms.Button)sender).Tag.ToString())
            {
                case "ZTJ":
                    // Refreshes membership first, when a user is signed in, so the popup is built
                    // from current isMember and memberDays values.
                    if (!string.IsNullOrEmpty(Post.CloudUserid)) GetMemberStatus(CurrentLanguage);

                    // Any open popup is closed first. A form shown modelessly is disposed when
                    // closed, so the check below then passes and a fresh popup is built on every
                    // press.
                    if (frmMenbro != null)
                        frmMenbro.Close();
                    if (frmMenbro == null || (frmMenbro != null && frmMenbro.IsDisposed))
                    {
                        Point point = PointToScreen(BtnUserSetting.Location);

                        // The popup is placed at a manual screen position worked out from the user
                        // button's screen point and the form's current width.
                        frmMenbro = new frmMenbro(CurrentLanguage, userName, isMember, memberDays, SignInHelper.Public.head_pic)
                        {
                            StartPosition = FormStartPosition.Manual,
                            Location = new Point(point.X + Size.Width - 214, point.Y + 73),
                            TopLevel = true
                        };
                        // Choices made in the popup come back as tags to MenbroReturn.
                        frmMenbro.OnReceived += MenbroReturn;
                        frmMenbro.CurrentLanguage = CurrentLanguage;
                        if (frmMenbro != null && !frmMenbro.IsDisposed) frmMenbro.Show(this);
                    }
                    break;
                // WinText, Line and Rectangle share one pattern: DrawToolTree_Click runs first,
                // then the matching list is shown and moved to a fixed offset from a screen point.
                case "WinText":
                    DrawToolTree_Click(sender, e);
                    TextList.Show();
                    Point p = PointToScreen(TextList.Location);
                    TextList.Location = new Point(p.X + 82, p.Y + 133);
                    break;
                case "Line":
                    DrawToolTree_Click(sender, e);
                    LineList.Show();
                    Point p1 = PointToScreen(Line.Location);
                    LineList.Location = new Point(p1.X + 82, p1.Y + 402);
                    break;
                case "Rectangle":
                    DrawToolTree_Click(sender, e);
                    ShapeList.Show();
                    Point p2 = PointToScreen(Rectangle.Location);
                    ShapeList.Location = new Point(p2.X + 82, p2.Y + 471);
                    break;
                case "Image":
                    // Like the member popup, any open picker is closed and a new one is made on
                    // each press.
                    DrawToolTree_Click(sender, e);
                    if (imagePicker != null)
                        imagePicker.Close();
                    if (imagePicker == null || (imagePicker != null && imagePicker.IsDisposed))
                    {
                        Point p3 = PointToScreen(Image.Location);
                        imagePicker = new FCommonIconsII()
                        {
                            StartPosition = FormStartPosition.Manual,
                            Location = new Point(p3.X + 82, p3.Y + 334),
                            TopLevel = true
                        };
                        // Gives the picker the first two characters of the language, so "ZH-CN"
                        // becomes "ZH". CurrentLanguage therefore needs at least two characters
                        // here.
                        imagePicker.CurrentLanguage = CurrentLanguage.Substring(0, 2);
                        // When the picker closes, its tag goes to CloseReturn, which applies it as
                        // the active tool.
                        imagePicker.CloseEvent += CloseReturn;
                        if (imagePicker != null && !imagePicker.IsDisposed) imagePicker.Show(this);
                    }
                    break;
            }
        }

        // Member
        private void MenbroReturn(string tag)
        {
            // The five language tags all go to LanguageSet. The other tags open web pages or
            // account actions, and tags not listed are ignored.
            switch (tag)
            {
                case "ZH-CN":
                    LanguageSet(tag);
                    break;
                case "EN":
                    LanguageSet(tag);
                    break;
                case "ZH-TW":
                    LanguageSet(tag);
                    break;
                case "JA":
                    LanguageSet(tag);
                    break;
                case "KO":
                    LanguageSet(tag);
                    break;
                //会员续费
                case "renew":
                    // Pages tied to an account need a signed-in user. Without one, the method
                    // calls itself with "sign", which runs the sign-in flow instead.
                    if (!string.IsNullOrEmpty(Post.CloudUserid))
                    {
                        page = "buy";
                        // Each page URL carries the host, the page path, the token and the user
                        // id, with phone, email and userName URL-encoded; page and url are shared
                        // fields, overwritten on each call.
                        url = string.Format("https://{0}/{1}?cloud_token={2}&user_id={3}&phone={4}&email={5}&nickname={6}", host, page, SignInHelper.Public.token, PublicTool.HeplerClass.Post.CloudUserid, WebUtility.UrlEncode(phone), WebUtility.UrlEncode(email), WebUtility.UrlEncode(userName));
                        // Process.Start on a URL opens it in the default browser. Running it on a
                        // Task keeps the UI thread from waiting for the browser to launch.
                        task = new Task(() =>
                        {
                            System.Diagnostics.Process.Start(url);
                        });
                        task.Start();
                    }
                    else
                        MenbroReturn("sign");
                    break;
                //登录
                case "sign":
                    btn_SignIn_Click(null, null);
                    break;
                //退出
                case "Quit":
                    // Quitting only clears the local user id and resets the avatar and member
                    // badge; no server call is made.
                    PublicTool.HeplerClass.Post.CloudUserid = string.Empty;
                    BtnUserSetting.BackgroundImage = NorviTra.Properties.Resources.NorviTra_Unlogin;
                    plMember.Visible = false;
                    break;
                //云端数据维护
                case "datamaintenance":
                    if (!string.IsNullOrEmpty(Post.CloudUserid))
                    {
                        page = "design/design/profile";
                        url = string.Format("https://{0}/{1}?cloud_token={2}&user_id={3}&phone={4}&email={5}&nickname={6}", host, page, SignInHelper.Public.token, PublicTool.HeplerClass.Post.CloudUserid, WebUtility.UrlEncode(phone), WebUtility.UrlEncode(email), WebUtility.UrlEncode(userName));
                        task = new Task(() =>
                        {
                            System.Diagnostics.Process.Start(url);
                        });
                        task.Start();
                    }
                    else
                        MenbroReturn("sign");
                    break;
                //检查更新
                case "Update":
                    DetectUpdates_Click(null, null);
                    break;
                //意见反馈
                case "Feedback":
                    page = "design/design/feedback";
                    // Unlike "FeedbackSigned", plain feedback opens even when no one is signed in,
                    // in which case the user id in the query is empty.
                    url = string.Format("https://{0}/{1}?cloud_token={2}&user_id={3}&phone={4}&email={5}&nickname={6}", host, page, SignInHelper.Public.token, PublicTool.HeplerClass.Post.CloudUserid, WebUtility.UrlEncode(phone), WebUtility.UrlEncode(email), WebUtility.UrlEncode(userName));
                    task = new Task(() =>
                    {
                        System.Diagnostics.Process.Start(url);
                    });
                    task.Start();
                    break;
                //意见反馈（需登录）
                case "FeedbackSigned":
                    if (!string.IsNullOrEmpty(Post.CloudUserid))
                    {
                        page = "design/design/feedback";
                        url = string.Format("https://{0}/{1}?cloud_token={2}&user_id={3}&phone={4}&email={5}&nickname={6}", host, page, SignInHelper.Public.token, PublicTool.HeplerClass.Post.CloudUserid, WebUtility.UrlEncode(phone), WebUtility.UrlEncode(email), WebUtility.UrlEncode(userName));
                        task = new Task(() =>
                        {
                            System.Diagnostics.Process.Start(url);
                        });
                        task.Start();
                    }
                    else
                        MenbroReturn("sign");
                    break;
                //关于
                case "Cancellation":
                    // Uses the host by default; when Logo is 0 the about page is taken from SsoURL
                    // instead.
                    url = string.Format("https://{0}/login/about", host);
                    if (MultiLingual.Default.Logo == 0)
                        url = MultiLingual.Default.SsoURL + "/login/about";
                    task = new Task(() =>
                    {
                        System.Diagnostics.Process.Start(url);
                    });
                    task.Start();
                    break;
                //安全退出
                case "Close":
                    if (!string.IsNullOrEmpty(Post.CloudUserid))
                    {
                        // The logout page is opened in the browser, but Post.CloudUserid is not
                        // cleared here, unlike "Quit".
                        page = "../login/logout";
                        url = string.Format("https://{0}/{1}?cloud_token={2}&user_id={3}&phone={4}&email={5}&nickname={6}", host, page, SignInHelper.Public.token, PublicTool.HeplerClass.Post.CloudUserid, WebUtility.UrlEncode(phone), WebUtility.UrlEncode(email), WebUtility.UrlEncode(userName));
                        task = new Task(() =>
                        {
                            System.Diagnostics.Process.Start(url);
                        });
                        task.Start();
                    }
                    else
                        MenbroReturn("sign");
                    break;
            }
        }

        private void LanguageSet(string tag)
        {
            // Choosing the language already in use does nothing.
            if (!CurrentLanguage.Equals(tag))
            {
                string lang = tag;
                // The new language is written as the default before the prompt, so it takes effect
                // at the next start even if the user declines the restart now.
                MultiLingual.Default.WriteDefaultLanguage(lang);
                if (PublicTool.HeplerClass.MessageBoxEx.Show(this, MultiLingual.PublicLanguage._Restart, MultiLingual.PublicLanguage._Prompt,
MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    // On Yes, the app exits and a new instance of the same executable is started
                    // so that it loads the new language.
                    System.Windows.Forms.Application.Exit();
                    Process.Start(System.Reflection.Assembly.GetExecutingAssembly().Location);
                }
            }
        }

        //会员状态
        private void GetMemberStatus(string Currentlang)
        {
            try
            {
                System.Net.WebClient wc = new System.Net.WebClient();
                System.Collections.Specialized.NameValueCollection post = new System.Collections.Specialized.NameValueCollection();
                // The request is signed with the time stamp, appid and appKey combined by
                // GetStringMd5 and then hashed by Post.SHA.
                postStruct.time_stamp = PublicTool.HeplerClass.Post.GettimeStamp(DateTime.Now);
                postStruct.appid = PublicTool.HeplerClass.Post.appID;
                postStruct.signature = PublicTool.HeplerClass.Post.SHA(PublicTool.HeplerClass.Post.GetStringMd5(postStruct.appid, postStruct.time_stamp, PublicTool.HeplerClass.Post.appKey));
                // Every public field of postStruct becomes a form field by reflection, so adding a
                // field to that struct adds it to the request.
                foreach (var p in postStruct.GetType().GetFields())
                {
                    post.Add(p.Name, p.GetValue(postStruct).ToString());
                }
                wc.Headers.Add("lang", Currentlang);
                // user_id is set through the indexer after the loop, so it is added, or replaces a
                // field of the same name.
                post["user_id"] = PublicTool.HeplerClass.Post.CloudUserid;

                byte[] responseArray = wc.UploadValues(PublicTool.HeplerClass.Post.GetMemberStatus, "POST", post);
                string reguestJsonStr = Encoding.UTF8.GetString(responseArray);
                PublicTool.HeplerClass.Post.NewRoot.Root1 rt1 = JsonConvert.DeserializeObject<PublicTool.HeplerClass.Post.NewRoot.Root1>(reguestJsonStr);
                if (rt1 != null && rt1.code == 200)
                {
                    // A status of "1" means member; any other number means non-member. Text that
                    // is not a number throws and ends in the catch below.
                    int ismember = int.Parse(rt1.data.status);
                    if (ismember == 1)
                    {
                        isMember = true;
                        // The expire time is read as seconds since the Unix epoch.
                        memberDays = GetTime(rt1.data.expire_time, false);
                        plMember.Visible = true;
                        plMember.BackgroundImage = NorviTra.Properties.Resources.NorviTra_IsVIP;
                    }
                    else
                    {
                        isMember = false;
                        plMember.Visible = true;
                        plMember.BackgroundImage = NorviTra.Properties.Resources.NorviTra_NoVIP;
                    }
                    LogHelper.eventLogUpdata("获取会员状态信息", isMember.ToString());
                }
                else
                    SimpleLog.Log(reguestJsonStr, "接口响应数据");
            }
            catch (Exception er)
            {
                // Network, parse and JSON errors are logged and swallowed, so the badge keeps its
                // previous state.
                LogHelper.eventErrorLogUpdata("出错日志", er.Message);
            }
        }

        public DateTime GetTime(long TimeStamp, bool AccurateToMilliseconds = false)
        {
            // Converts the epoch to local time, so the result is expressed in the machine's time
            // zone.
            DateTime currTime = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));/*当地时区*/
            if (AccurateToMilliseconds)
            {
                // One millisecond is 10,000 ticks, so 86,400,000 gives the epoch plus one day.
                return currTime.AddTicks(TimeStamp * 10000);

            }
            // One second is 10,000,000 ticks, so 86,400 gives the epoch plus one day.
            return currTime.AddTicks(TimeStamp * 10000000);
        }


        private void CloseReturn(string tag)
        {
            try
            {
                // An empty tag does nothing.
                if (!string.IsNullOrEmpty(tag))
                {
                    // A tool needs an open document; without one the user is asked to create one
                    // and the tag is dropped.
                    if (currentDoc == null)
                    {
                        MessageBox.Show(MultiLingual.PublicLanguage._CreateTheTaskFirst);
                        return;
                    }
                    currentDoc?.SetActiveTool(tag);
                }
            }
            catch (Exception ex)
            {
                LogHelper.eventErrorLogUpdata("出错日志", ex.Message);
                // Any failure while setting the tool is logged and then shown as the same "create
                // a task first" message.
                MessageBox.Show(MultiLingual.PublicLanguage._CreateTheTaskFirst);
            }
        }
        #endregion
        #region 鼠标移动事件
        //提示
        private void Prompt_MouseHover(object sender, EventArgs e)
        {
            // Each control name has one cached ToolTip. FirstOrDefault on a miss returns a pair
            // with a null Key, which is what the check below detects.
            KeyValuePair<string, ToolTip> dicpair = dicCtls.Where(x => x.Key == (sender as Control).Name).FirstOrDefault();
            ToolTip toolTip;
            if (string.IsNullOrEmpty(dicpair.Key))
            {
                toolTip = new ToolTip()
                {
                    AutoPopDelay = 5000,
                    InitialDelay = 500,
                    ReshowDelay = 500,
                    ShowAlways = true // Force the ToolTip to be displayed whether or not the form is active.
                };
                // Caches the new ToolTip so later hovers reuse it rather than creating another.
                dicCtls.AddOrReplace((sender as Control).Name, toolTip);
            }
            else
                toolTip = dicpair.Value;
            toolTip.Active = true;
            // Picks the localised tip by control name. Names with no case below get an active
            // ToolTip but no text.
            switch ((sender as Control).Name)
            {
                case "WinText":
                    toolTip.SetToolTip(WinText, PublicLanguage._WinTextTip);
                    break;
                case "GeneralBarcode":
                    toolTip.SetToolTip(GeneralBarcode, PublicLanguage._BarcodeTip);
                    break;
                case "QRCode":
                    toolTip.SetToolTip(QRCode, PublicLanguage._QRCodeTip);
                    break;
                case "Image":
                    toolTip.SetToolTip(Image, PublicLanguage._ImageTip);
                    break;
                case "Table":
                    toolTip.SetToolTip(Table, PublicLanguage._TableTip);
                    break;
                case "Line":
                    toolTip.SetToolTip(Line, PublicLanguage._LineTip);
                    break;
                case "Rectangle":
                    toolTip.SetToolTip(Rectangle, PublicLanguage._RectangleTip);
                    break;
            }
        }
        #endregion
        #endregion

        private void ExportCPCL_Click(object sender, EventArgs e)
        {
            try
            {
                // Creates the TXT folder if it is missing, then clears it, so the export starts
                // from an empty folder.
                Directory.CreateDirectory(AppDomain.CurrentDomain.BaseDirectory + "\\TXT\\");
                NorviTra.Hepler.Preview.DelectDir(AppDomain.CurrentDomain.BaseDirectory + "\\TXT\\");

                // If there is no active document, the cast gives null and reading FileName throws,
                // which ends in the failure message below.
                LabelDoc labelDoc = (LabelDoc)dockPanel.ActiveDocument;
                string fileName = labelDoc.FileName;
                // Saves the active document as a new file under a fixed name, and fileName comes
                // back through ref with the saved path.
                bool saved = docManager.SaveDocument(SaveType.SaveNew, ref fileName, labelDoc.OpentFilePath, "旧-发送CPCL打印机.bw");
                if (saved)
                {
                    // Converts only after a successful save; a declined save shows neither
                    // message.
                    NorviTra.Hepler.ConvertTOCPCL.TOTxt(fileName);
                    PublicTool.HeplerClass.MessageBoxEx.Show(this, MultiLingual.PublicLanguage._Exportsuccessful);
                }
            }
            catch (Exception er)
            {
                LogHelper.eventErrorLogUpdata("出错日志", er.Message);
                PublicTool.HeplerClass.MessageBoxEx.Show(this, MultiLingual.PublicLanguage._EFPCANTP);
            }
        }

        #region 云端

        private void btn_SignIn_Click(object sender, EventArgs e)
        {
            string frmMsg = string.Empty, userid = string.Empty;
            // Sign-in runs only when no user is signed in. The out parameters fill the head_pic,
            // phone, email, token and userName fields that MenbroReturn later builds URLs from.
            if (string.IsNullOrEmpty(PublicTool.HeplerClass.Post.CloudUserid))
            {
                if (NorviTra.SignIn.LogIn.Signin(CurrentLanguage, Color.FromArgb(0, 53, 145), out frmMsg, out userid, out head_pic, out phone, out email, out token, out userName))
                {
                    PublicTool.HeplerClass.Post.CloudUserid = m_UserId = userid;
                    // A successful sign-in that still returns an empty user id stops here,
                    // skipping the avatar and the membership check.
                    if (string.IsNullOrEmpty(PublicTool.HeplerClass.Post.CloudUserid)) return;
                    //云平台用户头像
                    if (string.IsNullOrEmpty(head_pic))
                    {
                        BtnUserSetting.BackgroundImage = NorviTra.Properties.Resources.NorviTra_Login;

                    }
                    else
                    {
                        string fileName = AppDomain.CurrentDomain.BaseDirectory + "/PicTemp/CloudImage.png";
                        if (System.IO.File.Exists(fileName))
                        {
                            // Any previous avatar file is deleted before the download.
                            System.IO.File.Delete(fileName);
                        }
                        bool isSuccess = PublicTool.HeplerClass.HttpDown.HttpDownload(head_pic, fileName);
                        if (!isSuccess) { System.IO.File.Delete(fileName); }
                        if (isSuccess)
                        {
                            // The image is copied into a new Bitmap and the original is disposed,
                            // because Image.FromFile keeps the file locked while the image exists.
                            // This lets the delete above succeed on the next sign-in.
                            System.Drawing.Image imge = System.Drawing.Image.FromFile(fileName);
                            System.Drawing.Image newables = new Bitmap(imge);
                            BtnUserSetting.BackgroundImage = newables;
                            imge.Dispose();
                        }
                    }

                    if (MultiLingual.Default.Version == MultiLingual.Versionenumeration.OfficialVersionen)
                    {
                        // Only in this version enumeration is the sign-in permission posted, in
                        // the background. The base URL is SsoURL when Logo is 0 and OpenURL
                        // otherwise.
                        Task task = new Task(() =>
                        {
                            if (MultiLingual.Default.Logo == 0)
                                myHTTP.GetpageInterval(MultiLingual.Default.SsoURL + "/design/design/singinpermission", "POST"
                                             , "user_id=" + PublicTool.HeplerClass.Post.CloudUserid
                                             + "&customer_name=示例软件"
                                             + "&token=" + SignInHelper.Public.token
                                             + "&appid=" + PublicTool.HeplerClass.Post.appID);
                            else
                                myHTTP.GetpageInterval(MultiLingual.Default.OpenURL + "/design/design/singinpermission", "POST"
                                , "user_id=" + PublicTool.HeplerClass.Post.CloudUserid
                                + "&customer_name=示例软件"
                                + "&token=" + SignInHelper.Public.token
                                + "&appid=" + PublicTool.HeplerClass.Post.appID);
                        });
                        task.Start();
                    }

                }
            }
            // Runs for a fresh sign-in and also for a user already signed in, so every call
            // refreshes the member badge.
            if (!string.IsNullOrEmpty(PublicTool.HeplerClass.Post.CloudUserid))
            {
                GetMemberStatus(CurrentLanguage);
            }
        }


        //云平台
        private void Cloud_Click(object sender, EventArgs e)
        {
            // Offers sign-in first. If the user cancels, the id stays empty and the block below is
            // skipped.
            if (PublicTool.HeplerClass.Post.CloudUserid == string.Empty)
                btn_SignIn_Click(null, null);
            if (PublicTool.HeplerClass.Post.CloudUserid != string.Empty)
            {
                // The ToolStripButton's Tag picks the cloud action: "1" opens shared templates,
                // "2" opens cloud data.
                switch (((System.Windows.Forms.ToolStripButton)sender).Tag.ToString())
                {
                    case "1":
                        using (CloudShareTemplates shareTemplates = new CloudShareTemplates(PublicTool.HeplerClass.Post.CloudUserid))
                        {
                            shareTemplates.StartPosition = FormStartPosition.CenterParent;
                            shareTemplates.Currentlang = CurrentLanguage.Substring(0, 2);
                            // Only an OK result with a chosen template path goes on to open a
                            // file.
                            if (shareTemplates.ShowDialog() == DialogResult.OK)
                            {
                                _path = shareTemplates.Path;
                                try
                                {
                                    //如果能正常加载。代表是正常xml
                                    XmlDocument xml = new XmlDocument();
                                    xml.Load(_path);
                                }
                                catch //加载失败，passMark格式，首先解密，然后加载解密的临时文件
                                {
                                    NorviTra.Hepler.EncryptionAssistant.GetDecryptFile(ref _path);
                                }
                                // Opens either the original path or the decrypted temporary file
                                // that GetDecryptFile put into _path.
                                OpenTheFile(_path);
                            }
                        }
                        break;
                    case "2":
                        if (PublicTool.HeplerClass.Post.CloudUserid == string.Empty)
                            btn_SignIn_Click(null, null);
                        using (CloudData cloudData = new CloudData(PublicTool.HeplerClass.Post.CloudUserid))
                        {
                            cloudData.StartPosition = FormStartPosition.CenterParent;
                            cloudData.Currentlang = CurrentLanguage.Substring(0, 2);
                            cloudData.FileType = 0;
                            if (cloudData.ShowDialog() == DialogResult.OK)
                            {

                            }
                        }
                        break;
                }
            }
        }

        #endregion
    }
}
