/*
 * Holds the main window's save command, its borderless-window resizing and a set of startup
 * background jobs. VisitorLogin starts four independent tasks in no set order: an event log entry,
 * software registration followed by a .NET Framework check, fetching the tools link, and automatic
 * logon. Background work that touches controls goes through OnUiThread. Most network calls copy
 * the public fields of a request object into form values by reflection, sign some of them, POST
 * them with WebClient, and log or swallow exceptions instead of rethrowing. Static helpers build
 * JSON event payloads keyed by an MD5 hex of a client id.
 */
using DrawToolLib.Hepler;
using MultiLingual;
using Newtonsoft.Json;
using PublicTool;
using PublicTool.Forms;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using SignInHelper;
using Tools;
using WeifenLuo.WinFormsUI.Docking;

namespace NorviTra
{
    /// <summary>
    /// Summary description for MainForm.
    /// </summary>
    public partial class MainForm : Form
    {
        #region 拖动无边框窗体

      
        #region 最大化恢复功能
        /// <summary>
        /// Non-client double-click message; WndProc matches it only to break after base.WndProc has
        /// already handled it.
        /// </summary>
        private const int WM_NCLBUTTONDBLCLK = 0x00A3;
        #endregion
        #endregion

        /// <summary>
        /// 保存
        /// </summary>
        private void MenuItemFileSave_Click(object sender, EventArgs e)
        {
            //保存对噢目录
            string RecordPath = AppDomain.CurrentDomain.BaseDirectory + ProductProfile.RecordPath;
            System.IO.Directory.CreateDirectory(RecordPath);
            NorviTra.Hepler.Preview.DelectDir(RecordPath);
            // A null active document casts to null and fails on the next line with
            // NullReferenceException; a document of another type throws InvalidCastException here.
            DockForms.LabelDoc currentDoc = (DockForms.LabelDoc)dockPanel.ActiveDocument;
            string fileName = currentDoc.FileName;
            // The ref argument lets SaveDocument hand back a different path, and that returned
            // path is the one used for the title, the explorer and the copy target below.
            bool result = docManager.SaveDocument(SaveType.SaveNew, ref fileName);
            if (result)
            {
                currentDoc.UpdateFileName(fileName);
                SetExplorerForm();
                // File.Copy without overwrite throws when the target exists, so the old file is
                // removed first; copy plus delete then acts as a move of the record file that
                // replaces the saved file.
                if (File.Exists(fileName))
                    File.Delete(fileName);

                // The source path is built by plain concatenation, so ProductProfile.RecordPath
                // must end with a directory separator.
                File.Copy(RecordPath + DocManager.RecordFileName + MultiLingual.Default.Suffix, fileName);
                File.Delete(RecordPath + DocManager.RecordFileName + MultiLingual.Default.Suffix);
            }
            else
            {
                // When SaveDocument returns false, SaveFile is skipped entirely.
                return;
            }
            // SaveFile failures are only logged; by then the record file has already been copied
            // over the target.
            try
            {
                SaveFile();
            }
            catch (Exception ex)
            {
                LogHelper.eventErrorLogUpdata(MessageLanguage._Error, ex.Message);
            }
        }






        #region 拖动无边框窗体
        /// <summary>
        /// base.WndProc runs first so the default result exists, and only border hits are then
        /// overridden.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            base.WndProc(ref m);
            switch (m.Msg)
            {
                // 0x84 is WM_NCHITTEST; a 5-pixel band at each edge returns the Win32 hit codes
                // for left (10), right (11), top (12), bottom (15) and the four corners (13, 14,
                // 16, 17), which lets the borderless form be resized.
                case 0x84:
                    // LParam carries screen x in the low word and y in the high word; the short
                    // casts keep negative coordinates on monitors left of or above the primary
                    // one.
                    Point vPoint = new Point((short)((long)m.LParam & 0xFFFF),
                        (short)((long)m.LParam >> 16 & 0xFFFF));
                    vPoint = PointToClient(vPoint);
                    // Example: client point (3, 200) on a 600-high form has X <= 5 and Y inside
                    // both limits, so the result is 10, the left edge.
                    if (vPoint.X <= 5)
                        if (vPoint.Y <= 5)
                            m.Result = (IntPtr)13;
                        else if (vPoint.Y >= ClientSize.Height - 5)
                            m.Result = (IntPtr)16;
                        else m.Result = (IntPtr)10;
                    else if (vPoint.X >= ClientSize.Width - 5)
                        if (vPoint.Y <= 5)
                            m.Result = (IntPtr)14;
                        else if (vPoint.Y >= ClientSize.Height - 5)
                            m.Result = (IntPtr)17;
                        else m.Result = (IntPtr)11;
                    else if (vPoint.Y <= 5)
                        m.Result = (IntPtr)12;
                    else if (vPoint.Y >= ClientSize.Height - 5)
                        m.Result = (IntPtr)15;
                    // Points outside the band keep whatever result base.WndProc produced.
                    break;
                case 0xA1: //NCLBUTTONDOWN               
                    if (m.WParam.ToInt32() == HTCAPTION)
                        return;
                    break;
                case WM_NCLBUTTONDBLCLK:
                    break;
                default:
                    break;
            }
        }





        #endregion

        /// <summary>
        /// Each Task is started and never awaited, so these jobs run concurrently on pool threads
        /// and their exceptions never reach the caller.
        /// </summary>
        void VisitorLogin()
        {
            Task LogTask = new Task(
                () =>
                {
                    // The log call is wrapped so a failed log write cannot fault the task.
                    try
                    {
                        LogHelper.eventLogUpdata("VisitorLogin", "");
                    }
                    catch
                    {
                    }
                });
            LogTask.Start();
            Task RegistrationTask = new Task(RigistRegistration);
            RegistrationTask.Start();
            Task WebsiteTask = new Task(GetToolWebsite);
            WebsiteTask.Start();
            Task LogonTask = new Task(CheckAutomaticLogon);
            LogonTask.Start();
        }

        void HideMainAction()
        {
            HideMain();
        }
        void MainForm_SizeChanged(object sender, EventArgs e)
        {
            SetStateOfControl();
        }


        void AddNavigationAction()
        {
            AddNavigation();
        }
        void CreateNavigationAction()
        {
            CreateNavigation();
        }
        //数据源自动刷新
        void refreshDataSourceTicket()
        {
            // The loop never ends, so this must run on its own thread; every 3 seconds it
            // refreshes the data-source list of whichever drawing area is current.
            while (true)
            {
                Thread.Sleep(3000);
                // currentDrawArea is null when no drawing area is open, and that tick is then
                // skipped.
                if (currentDrawArea != null)
                    currentDrawArea.RefreshDataSourceList();
            }
        }
        void LeftBannerMouseDownAction()
        {
            AddNavigation();
        }
        //OpenWeb
        void SeeMoreUpdate()
        {
            // All of these link handlers open the same url field; Process.Start with a URL string
            // hands it to the shell's default handler.
            System.Diagnostics.Process.Start(url);
        }
        void AboutHtml()
        {
            System.Diagnostics.Process.Start(url);
        }
        void FeedbackIdeas()
        {
            System.Diagnostics.Process.Start(url);
        }
        void ProductGuide()
        {
            System.Diagnostics.Process.Start(url);
        }
        void UserManuale()
        {
            System.Diagnostics.Process.Start(url);
        }
        void OfficialWebsite()
        {
            System.Diagnostics.Process.Start(url);
        }

        void BannerLinkLabelClick()
        {

            Uploadtemplate();
        }




        /// <summary>
        /// The string parameter is ignored; the button is disabled while the save and upload run
        /// and re-enabled at the end whether or not the save succeeded.
        /// </summary>
        void SaveAndUploadTemplate(string unused)
        {
            toolBarButtonUploadTemplate.Enabled = false;
            DockForms.LabelDoc currentDoc = (DockForms.LabelDoc)dockPanel.ActiveDocument;
            if (NorviTra.Hepler.Preview.Save(docManager, currentDoc.FileName, currentDoc.OpentFilePath, currentDoc))
            {
                #region 上传到小票模板
                using Bitmap preview = new Bitmap(currentDrawArea.pictureArea.AreaSize.Width,
                         currentDrawArea.pictureArea.AreaSize.Height);
                using Graphics g = Graphics.FromImage(preview);
                // The new bitmap starts transparent, so it is filled white before the cards are
                // drawn on top.
                g.FillRectangle(Brushes.White, new RectangleF(0.0f, 0.0f, preview.Width, preview.Height));
                currentDrawArea.GraphicsList.CardsDraw(g);
                // The file name without its extension, placed in the record folder, is the base
                // for both the preview image and the template file passed to Upload.
                string path = AppDomain.CurrentDomain.BaseDirectory + ProductProfile.RecordPath + Path.GetFileNameWithoutExtension(currentDoc.FileName);

                preview.Save(Path.GetFullPath(path + MultiLingual.Default.Identification));
                // From here path names the template file rather than the preview image saved just
                // above.
                path = path + MultiLingual.Default.Suffix;
                // Pixel size is scaled by 8, divided by PageSetting.Note and by Dpi in decimal
                // arithmetic, then rounded; e.g. width 800 with Note 8 and Dpi 100 gives
                // 800*8/8/100 = 8.
                Size PictureSize = new Size(Convert.ToInt32((decimal)((currentDrawArea.pictureArea.AreaSize.Width) * 8) / currentDrawArea.pictureArea.PageSetting.Note / XmlDocumentHelper.Dpi),
            Convert.ToInt32((decimal)((currentDrawArea.pictureArea.AreaSize.Height) * 8) / currentDrawArea.pictureArea.PageSetting.Note / XmlDocumentHelper.Dpi));
                // The success message appears only when Upload returns true; a failed upload shows
                // nothing here.
                if (NorviTra.Hepler.UploadTemplate.Upload(this, CurrentLanguage, PublicTool.HeplerClass.Post.CloudUserid, currentDoc.FileName, PictureSize, path))
                    PublicTool.HeplerClass.MessageBoxEx.Show(this, MultiLingual.PublicLanguage._UploadSucceeded);
                #endregion
            }
            toolBarButtonUploadTemplate.Enabled = true;

        }

        void FaceguideBrowser()
        {
            GuideNavigation();
        }
        //自动更新launcher
        void ProgramUpdata()
        {
            try
            {
                System.Threading.Thread.Sleep(3000);
                using (UpdateDialog form = new UpdateDialog(CurrentLanguage.Substring(0, 2), false))
                {
                    form.StartPosition = FormStartPosition.CenterParent;
                    if (form.ShowDialog() == DialogResult.OK)
                    {
                    }
                }
            }
            catch (Exception ex)
            {

            }
        }
        //注册上传
        void RigistRegistration()
        {
            try
            {
                #region 软件注册

                // The signed content is built from the public fields of this object, so every
                // field must be set before the loop and must not be null, since ToString on a null
                // value throws.
                SignInHelper.Struct.VisitorLogin registration = new SignInHelper.Struct.VisitorLogin();
                registration.signature = "";
                registration.fun = "soft.account.add";
                registration.requestType = "SOFT";
                registration.appId = "YOUR_APP_ID";
                registration.timestamp = SignInHelper.Public.GettimeStamp(DateTime.Now);
                registration.tourist_num = LogHelper.sn;
                registration.source = 7;
                // SortedDictionary orders the entries by key, giving the signature content a fixed
                // order whatever order GetFields returns.
                IDictionary<string, string> signParams = new SortedDictionary<string, string>();
                var signFields = registration.GetType().GetFields();
                foreach (var field in signFields)         //设置字符串构建参数
                {

                    // The signature field is left out of its own input and a ticket entry is added
                    // in its place.
                    if (field.Name == "signature")
                    {
                        signParams.Add("ticket", "YOUR_APP_SECRET");
                        continue;
                    }
                    signParams.Add(field.Name, field.GetValue(registration).ToString());
                }
                //本地签名
                registration.signature = SignInHelper.Public.SHA(SignInHelper.Public.GetSignContent(signParams));

                var nvp = new NameValueCollection();
                var fields = registration.GetType().GetFields();
                foreach (var field in fields)         //设置字符串构建参数
                {
                    nvp.Add(field.Name, field.GetValue(registration).ToString());
                }

                var wc = new System.Net.WebClient();
                ServicePointManager.Expect100Continue = true;
                // SecurityProtocol is a process-wide setting, so TLS 1.2 then applies to later
                // requests from any thread.
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
                wc.Headers.Add("lang", SignInHelper.LanguageAdmin.LanguageMappingTable(SignInHelper.LanguageAdmin._DefaultLanguage));
                var resp = wc.UploadValues(MultiLingual.Default.RegisterURL, "POST", nvp);
                string responseInString = System.Text.Encoding.UTF8.GetString(resp);
                SignInHelper.Json.RegistrationReturn registrationReturn = JsonConvert.DeserializeObject<SignInHelper.Json.RegistrationReturn>(responseInString);
                if (registrationReturn != null && Convert.ToBoolean(registrationReturn.Success))
                {
                }



                #endregion
            }
            catch (Exception ex)
            {
                LogHelper.eventErrorLogUpdata(MessageLanguage._Error, ex.Message);
            }
            // This check sits outside the try block, so it runs even when registration fails.
            bool dotNetInstalled = IsDotNetVersionInstalled("4.6.01055");
            if (dotNetInstalled == false)
            {
                using (UpdateNetFramework form = new UpdateNetFramework(CurrentLanguage.Substring(0, 2)))
                {
                    form.StartPosition = FormStartPosition.CenterParent;
                    if (form.ShowDialog() == DialogResult.OK)
                    {
                    }
                }
            }
        }
        //工具类网址获取
        void GetToolWebsite()
        {
            try
            {
                string langId = MultiLingual.Default._DefaultLanguage;//当前选中的语言名称

                // A fallback address is set before the request, so the link still has a target if
                // the request fails or returns no data.
                if (MultiLingual.Default.Version == MultiLingual.Versionenumeration.OfficialVersionzh)
                {
                    ToolWebsite.Tag = "http://www.qrcode-tools.example/qr-barcode.php";
                }
                else
                {
                    ToolWebsite.Tag = "http://global.qrcode-tools.example/qr-barcode.php";
                }
                //参数
                var nvp = new NameValueCollection();
                string timestamp = PublicTool.HeplerClass.Post.GettimeStamp(DateTime.Now);
                nvp["timestamp"] = timestamp;
                // The signature is derived from the same timestamp that is sent, which lets the
                // receiver recompute it.
                nvp["signature"] = PublicTool.HeplerClass.Post.SHA(PublicTool.HeplerClass.Post.GetStringMd5(PublicTool.HeplerClass.Post.appID, timestamp, PublicTool.HeplerClass.Post.appKey));
                nvp["appId"] = PublicTool.HeplerClass.Post.appID;
                var wc = new System.Net.WebClient();
                wc.Headers.Add("lang", CurrentLanguage);
                var resp = wc.UploadValues(MultiLingual.Default.ToolWebsite, "POST", nvp);
                string responseInString = System.Text.Encoding.UTF8.GetString(resp);
                PublicTool.HeplerClass.Post.ToolWebsite websiteReply = JsonConvert.DeserializeObject<PublicTool.HeplerClass.Post.ToolWebsite>(responseInString);
                // Only the first entry is used; a null reply, null data or an empty list keeps the
                // fallback.
                if (websiteReply != null && websiteReply.data != null && websiteReply.data.Count > 0)
                {
                    OnUiThread(delegate
                    {
                        ToolWebsite.Text = websiteReply.data[0].translate_name;
                        ToolWebsite.Tag = websiteReply.data[0].address;
                    });
                }
            }
            catch (Exception ex)
            {
                LogHelper.eventErrorLogUpdata(MessageLanguage._Error, ex.Message);
            }
        }

        //自动登录检查
        void CheckAutomaticLogon()
        {
            try
            {
                // bool.Parse throws on the empty default, so a missing key lands in the catch and
                // is logged, and no automatic logon happens.
                if (bool.Parse(SignInHelper.LanguageAdmin.Read(AppDomain.CurrentDomain.BaseDirectory + @"Config\Login.ini", "AutomaticLogon", "")))
                    AutomaticLogon();
            }
            catch (Exception ex)
            {
                LogHelper.eventErrorLogUpdata(MessageLanguage._Error, ex.Message);
            }
        }

        void AutomaticLogon()
        {
            if (NorviTra.SignIn.LogIn.AutomaticLogon())
            {
                // The user id goes into both the upload id and m_UserId; an empty id returns
                // before the avatar or first-login steps.
                PublicTool.HeplerClass.Post.CloudUserid = m_UserId = SignInHelper.Public.userId;
                userName = SignInHelper.Public.userName;
                if (string.IsNullOrEmpty(PublicTool.HeplerClass.Post.CloudUserid))
                    return;
                if (string.IsNullOrEmpty(SignInHelper.Public.head_pic))
                {
                    OnUiThread(delegate { BtnUserSetting.BackgroundImage = Properties.Resources.NorviTra_Login; });
                }
                else
                {
                    string path = System.AppDomain.CurrentDomain.BaseDirectory + @"image/UserName.png";
                    // The old avatar is removed first so a failed download cannot leave the
                    // previous image looking current.
                    if (File.Exists(path))
                    {
                        File.Delete(path);
                    }
                    bool result = PublicTool.HeplerClass.HttpDown.HttpDownload(SignInHelper.Public.head_pic, path);
                    // A failed download may leave a partial file, which is deleted.
                    if (result == false)
                    {
                        File.Delete(path);
                    }
                    if (result)
                    {
                        // Copying into a new Bitmap and disposing the loaded image releases the
                        // file lock from Image.FromFile; the button gets only the copy.
                        System.Drawing.Image imgInput = System.Drawing.Image.FromFile(path);
                        Bitmap imgTemp = new Bitmap(imgInput);
                        OnUiThread(delegate { BtnUserSetting.BackgroundImage = imgTemp; });
                        imgInput.Dispose();
                    }
                }
                // The first-login call runs in its own fire-and-forget task and only for the
                // OfficialVersionen build.
                if (MultiLingual.Default.Version == MultiLingual.Versionenumeration.OfficialVersionen)
                {
                    //登陆
                    Task FirstTime = new Task(
                        () =>
                        {
                            NorviTra.SignIn.LogIn.FirstTime(SignInHelper.Public.token, SignInHelper.Public.userId);
                        }

                        );
                    FirstTime.Start();
                }
            }
        }
        //启动时的后台任务（工具网址、自动登录）把界面的修改交给界面线程
        void OnUiThread(Action action)
        {
            // Once the window handle exists, the action is queued to the UI thread with
            // BeginInvoke without waiting; before that it runs at once on the calling thread.
            if (this.IsHandleCreated)
                this.BeginInvoke(action);
            else
                action();
        }
        /// <summary>
        /// Starts the daily first sign-in call as a fire-and-forget task.
        /// </summary>
        void BuryingPoint()
        {
            Task TaskStart = new Task(
                () =>
                {
                    NorviTra.SignIn.LogIn.EveryDayFirstSign();
                });
            TaskStart.Start();
        }






        static string BuildJsonData(string clientId, string pageTitle, string userId = null)
        {
            // The raw client id is never sent; its MD5 hex fills client_id and every nested id.
            string md5 = ComputeMD5Hash(clientId);

            var payload = new
            {
                client_id = md5,
                user_id = userId,
                events = new[] { new { name = "pv", page = new { title = pageTitle, param_title = "参数标题", param_name = "参数名称", page_id = md5 },
                        client = new { info = new { id = md5 } } } }
            };

            // With Newtonsoft's default settings a null userId is serialized as null rather than
            // omitted.
            return JsonConvert.SerializeObject(payload);
        }

        static string BuildJsonData1(string clientId, string pageTitle, string userId = null)
        {
            // Same key scheme as BuildJsonData, but the event carries a report object with a fixed
            // value of 100 and a token from EncryptionAssistant.GetPassword.
            string md5 = ComputeMD5Hash(clientId);

            var payload = new
            {
                client_id = md5,
                user_id = userId,
                events = new[] { new { name = "pv", report = new { id = md5, title = pageTitle, value = 100, token = NorviTra.Hepler.EncryptionAssistant.GetPassword() } } }
            };

            return JsonConvert.SerializeObject(payload);
        }
        static string BuildJsonData2(string clientId, string userId = null)
        {
            // The event has no page section, only the client and agent ids, both set to the hash.
            string md5 = ComputeMD5Hash(clientId);

            var payload = new
            {
                client_id = md5,
                user_id = userId,
                events = new[] { new { name = "pv", client = new { info = new { id = md5 } }, agent = new { agent_id = md5 } } }
            };

            return JsonConvert.SerializeObject(payload);
        }
        static string BuildJsonData3(string clientId, string userId = null)
        {
            // Same shape as BuildJsonData2 except the event name is "yd".
            string md5 = ComputeMD5Hash(clientId);

            var payload = new
            {
                client_id = md5,
                user_id = userId,
                events = new[] { new { name = "yd", client = new { info = new { id = md5 } }, agent = new { agent_id = md5 } } }
            };

            return JsonConvert.SerializeObject(payload);
        }

        /// <summary>
        /// 更新每日第一次打开
        /// </summary>
        static void UpdataEveryDayOpen(string deviceId)
        {
            try
            {
                // Sets the same process-wide TLS options as registration, so this works even if it
                // runs first.
                ServicePointManager.Expect100Continue = true;
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
                SignInHelper.Struct.DailyActivityReceiver activity = new SignInHelper.Struct.DailyActivityReceiver();
                activity.device_id = deviceId;
                activity.genre = "yd";
                var nvp = new NameValueCollection();
                var fields = activity.GetType().GetFields();

                foreach (var field in fields)         //设置字符串构建参数
                {
                    // Each public field becomes one form value; a null field makes ToString throw,
                    // and the catch swallows it.
                    nvp.Add(field.Name, field.GetValue(activity).ToString());
                }
                var wc = new System.Net.WebClient();
                //获取返回值
                var resp = wc.UploadValues(PublicTool.HeplerClass.Post.urlDailyActivityReceiver, "POST", nvp);
                string responseInString = System.Text.Encoding.UTF8.GetString(resp);
            }
            catch (Exception ex)
            {
            }
        }





        #region Md5值转化算法
        /// <summary>  
        /// 计算字符串的MD5值  
        /// </summary>  
        static string ComputeMD5Hash(string input)
        {
            // Example: 16 hash bytes, each formatted "x2" as two lowercase hex digits, give a
            // 32-character string; a null input throws from GetBytes.
            using (MD5 md5 = MD5.Create())
            {
                var data = md5.ComputeHash(Encoding.UTF8.GetBytes(input));
                //创建一个新的StringBuilder收集字节
                StringBuilder sBuilder = new StringBuilder();
                //循环遍历哈希数据的每一个字节并格式化为十六进制字符串
                for (int i = 0; i < data.Length; i++)
                {
                    sBuilder.Append(data[i].ToString("x2"));
                }
                return sBuilder.ToString();
            }
        }
        #endregion
        /// <summary>
        /// 向指定的URL post数据
        /// </summary>
        /// <param name="uri">url</param>
        /// <param name="data">Json数据</param>
        /// <returns></returns>
        static HttpWebResponse PostData(string uri, string data)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(uri);
            request.Method = "POST";
            request.ContentType = "application/json";

            // Disposing the writer closes the request stream, which must happen before GetResponse
            // sends the request.
            using (StreamWriter writer = new StreamWriter(request.GetRequestStream()))
            {
                writer.Write(data);
            }

            // The caller owns the returned response and must dispose it; GetResponse throws
            // WebException on error status codes.
            return (HttpWebResponse)request.GetResponse();
        }

        bool IsDotNetVersionInstalled(string version)
        {

            // The zero seed ranks below any real version string, so the first one read always
            // replaces it.
            string highestVersion = "0.0.000000";
            // An empty machine name makes OpenRemoteBaseKey open the local machine's hive.
            using (Microsoft.Win32.RegistryKey baseKey = Microsoft.Win32.RegistryKey.OpenRemoteBaseKey(Microsoft.Win32.RegistryHive.LocalMachine, ""))
            using (Microsoft.Win32.RegistryKey rk = baseKey.OpenSubKey(@"SOFTWARE\Microsoft\NET Framework Setup\NDP"))
            {
                foreach (string skName in rk.GetSubKeyNames())
                {
                    // Only subkeys starting with "v" are version entries; their Version value is
                    // read directly.
                    if (skName.StartsWith("v"))
                    {
                        //轉出這個version來
                        using Microsoft.Win32.RegistryKey skey = rk.OpenSubKey(skName);
                        string installedVersion = (string)skey.GetValue("Version", "");
                        if (string.Compare(installedVersion, highestVersion) > 0)
                        {
                            highestVersion = installedVersion;
                        }

                        // Child keys are searched only when the v-key itself has no Version value.
                        if (installedVersion != "")
                        {
                            continue;
                        }
                        foreach (string sskName in skey.GetSubKeyNames())
                        {
                            // 再從下面讀取
                            using Microsoft.Win32.RegistryKey ssKey = skey.OpenSubKey(sskName);

                            installedVersion = (string)ssKey.GetValue("Version", "");
                            if (string.Compare(installedVersion, highestVersion) > 0)
                            {
                                highestVersion = installedVersion;
                            }
                        }
                    }
                }
            }
            // Versions are compared as strings, character by character: "4.8.03761" ranks above
            // "4.6.01055", and an exact match counts as installed.
            return string.Compare(highestVersion, version) >= 0 ? true : false;
        }

    }
}
