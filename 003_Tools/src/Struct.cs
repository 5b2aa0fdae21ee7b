/*
 * Writes application event logs into hourly folders through a native library, uploads them on an
 * hourly timer, defines the JSON model those logs are built from, and uploads files to Qiniu cloud
 * storage after fetching an upload token with a signed web request. Struct.SaveLog hands UTF-8 log
 * text to the native writer and, on its first call, starts the timer and runs one upload pass at
 * once. Each later tick walks every hour folder, uploading the non-empty ones and deleting the
 * empty ones. Root and its nested info classes hold the log fields with mostly empty defaults, and
 * Struct.LogRecord is one shared instance of it. UploadToQiniuCloud.UploadData signs a token
 * request with an MD5 then SHA-1 digest of app id, timestamp and key, then posts the file bytes
 * with that token, while VersionSwitching picks the token endpoint and bucket from the static
 * Version value on each access.
 */
using Newtonsoft.Json;
using Qiniu.Storage;
using MultiLingual;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Net;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;

namespace Tools
{
    
    /// <summary>
    /// Static-only log facility: its timer, first-call flag and current folder path are shared by
    /// the whole process, so SaveLog and the timer tick both work on the same errorLogs folder
    /// under the application base directory.
    /// </summary>
    public class Struct
    {
        //dll库名称
        private const string HELPERDLL = "LogCreateUtility.dll";
        /// <summary>
        /// 字符串类型设置
        /// </summary>
        public const CharSet charSet = CharSet.Ansi;

        #region DllImportExport
        /// <summary>
        /// 创建日志函数声明
        /// </summary>
        /// <param name="strLog">日志JSON字符串</param>
        /// <param name="strLogJsonLength">日志JSON字符串长度</param>
        /// <param name="strFilePath">日志存储目录</param>
        /// <returns></returns>
        [DllImport(HELPERDLL, EntryPoint = "LogCreateProcess", CharSet = charSet, CallingConvention = CallingConvention.Cdecl)]
        private static extern int LogCreateProcess(byte[] strLog, int strLogJsonLength, string strFilePath);
        /// <summary>
        /// 日志上传函数
        /// </summary>
        /// <param name="strFilePath">日志存储文件夹路径</param>
        /// <param name="strUrl">日志上传路径</param>
        /// <param name="strResponse">日志上传结果</param>
        /// <param name="buffSize">日志上传结果字符串长度</param>
        /// <returns></returns>
        [DllImport(HELPERDLL, EntryPoint = "UploadLogs", CharSet = charSet, CallingConvention = CallingConvention.Cdecl)]
        private static extern int UploadLogs(string strFilePath, string strUrl, byte[] strResponse, int buffSize);
        #endregion
        /// <summary>
        /// Evaluated once, when the class is first used: a non-empty LogUrl in the settings wins,
        /// otherwise the built-in collector address is used, and later changes to the setting are
        /// not seen.
        /// </summary>
        private static string url = Default.LogUrl != "" ? Default.LogUrl : "http://eventtracking.example/api/collecteFileLogEncryption";
        /// <summary>
        /// One shared log record for callers to fill; because its create_time getter stamps the
        /// current time on every read, serializing it records the moment of serialization.
        /// </summary>
        public static Root LogRecord = new Root();
        /// <summary>
        /// A Windows Forms timer raises Tick through the message loop of the thread that started
        /// it, so hourly passes run on that thread and only fire while its message loop is running.
        /// </summary>
        private static System.Windows.Forms.Timer tmrLoopSend = new System.Windows.Forms.Timer();
        /// <summary>
        /// Set by the first SaveLog and never cleared, so the timer is wired and started only once
        /// per process, even after stopLogTimer.
        /// </summary>
        private static bool isInit = false;
        /// <summary>
        /// Holds the folder of the most recent SaveLog call and is overwritten on each call.
        /// </summary>
        private static string logFilePath = "";
        /// <summary>
        /// 创建日志
        /// </summary>
        /// <param name="logs">日志内容</param>
        /// <returns></returns>
        public static int SaveLog(string logs)
        {
            // ret is the native result (0 on success); -2 when the log could not be handed on.
            int ret = -2;
            try
            {
                // One folder per clock hour: the format gives eight digits, two each for year,
                // month, day and hour, so every log written within the same hour lands in the same
                // folder and the uploader treats each folder as one batch.
                logFilePath = AppDomain.CurrentDomain.BaseDirectory + "errorLogs\\" +
                          DateTime.Now.ToString("yyMMddHH");
                // CreateDirectory also creates the errorLogs parent, so after the first call the
                // root the tick lists exists.
                if (!System.IO.Directory.Exists(logFilePath))
                    System.IO.Directory.CreateDirectory(logFilePath);
                // The native call takes a byte count, not a character count; in UTF-8 a Chinese
                // character is three bytes, so a string of 10 such characters passes length 30.
                byte[] logsbytes = Encoding.UTF8.GetBytes(logs);
                ret = LogCreateProcess(logsbytes, logsbytes.Length, logFilePath);
                // First call only: hook the handler, start the hourly timer and run one upload
                // pass now instead of waiting a full hour; the flag keeps later calls from adding
                // the handler again, which would run each pass twice.
                if (!isInit)
                {
                    isInit = true;
                    // 60 * 60 * 1000 = 3,600,000 ms, one tick per hour.
                    tmrLoopSend.Interval = 60 * 60 * 1000;//单位ms
                    tmrLoopSend.Tick += tmrLoopSend_Tick;
                    tmrLoopSend.Start();
                    tmrLoopSend_Tick(null, null);
                }
            }
            catch (Exception ex)
            {
                // Exceptions from folder creation, the native call or the timer setup are logged
                // and swallowed; ret then stays -2 unless the native call had already returned.
                SimpleLog.Log("定时日志上异常" + ex.ToString());
            }
            return ret;
        }
        /// <summary>
        /// Stops and disposes the shared timer and ignores any error. The disposed timer is not
        /// recreated, and since isInit stays true a later SaveLog will not start timed uploads
        /// again.
        /// </summary>
        public static void stopLogTimer()
        {
            try
            {
                tmrLoopSend.Stop();
                tmrLoopSend.Dispose();
            }
            catch (System.Exception)
            {
            }
        }
        /// <summary>
        /// 日志定时上传
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void tmrLoopSend_Tick(object sender, EventArgs e)
        {
            bool BIsOk = false;
            try
            {
                // Lists hour folders under the same root SaveLog writes to; if the root is
                // missing, GetDirectories throws and the pass ends in the catch below with nothing
                // uploaded.
                string ErrorlogPath = AppDomain.CurrentDomain.BaseDirectory + "errorLogs";
                DirectoryInfo rootDir = new DirectoryInfo(ErrorlogPath);
                DirectoryInfo[] hourFolders = rootDir.GetDirectories();
                foreach (DirectoryInfo hourFolder in hourFolders)
                {
                    string[] files = Directory.GetFiles(hourFolder.FullName);
                    // Non-empty folders are handed whole to the native uploader, including the
                    // current hour's folder that SaveLog may still be writing to.
                    if (files.Length != 0)
                    {
                        // 2048-byte buffer for the native reply; its length is passed along so the
                        // native side knows the limit.
                        byte[] strResponse = new byte[2048];
                        int ret = UploadLogs(hourFolder.FullName, url, strResponse, strResponse.Length);
                        // Unused bytes stay zero, so NULs become spaces and are trimmed off,
                        // leaving just the reply text.
                        String response = Encoding.UTF8.GetString(strResponse).Replace('\0', ' ').Trim();
                        // 0 from the native call means success; the result is only logged, and the
                        // folder is left in place here either way.
                        BIsOk = ret == 0 ? true : false;
                        SimpleLog.Log("定时日志上报，上报结果：" + (BIsOk ? "成功" : "失败"));
                    }
                    else
                    {
                        // Directory.Delete without recursion removes only an empty folder; a
                        // folder with subfolders but no files makes it throw, and the catch then
                        // ends the whole pass.
                        System.IO.Directory.Delete(hourFolder.FullName);
                    }
                }
            }
            catch (Exception ex)
            {
                SimpleLog.Log("定时日志上传异常" + ex.ToString());
            }
        }
    }


    /// <summary>
    /// Each public lowercase property becomes a JSON key of the same name under Newtonsoft
    /// serialization, backed by a private field with an empty or zero default, so keys serialize as
    /// empty values rather than null unless set to null.
    /// </summary>
    public class User_info
    {
        public int user_id { get { return userID; } set { userID = value; } }
        public string user_name { get { return userName; } set { userName = value; } }
        public string email { get { return Email; } set { Email = value; } }
        public string is_vip { get { return isVip; } set { isVip = value; } }
        int userID = 0;
        string userName = "";
        string Email = "";
        string isVip = "";

    }
    /// <summary>
    /// Device section of the log record; all four fields default to empty strings.
    /// </summary>
    public class Device_info
    {
        public string sn { get { return SN; } set { SN = value; } }
        public string device_type { get { return deviceType; } set { deviceType = value; } }
        public string firm_version { get { return firm_Version; } set { firm_Version = value; } }
        public string wifi_version { get { return wifi_Version; } set { wifi_Version = value; } }
        string SN = "";
        string deviceType = "";
        string firm_Version = "";
        string wifi_Version = "";
    }
    /// <summary>
    /// Operating-system section; strings default to empty and android_from_back to 0.
    /// </summary>
    public class Os_info
    {
        public string cpu { get { return Cpu; } set { Cpu = value; } }
        public string brand { get { return Brand; } set { Brand = value; } }
        public string manufacturer { get { return Manufacturer; } set { Manufacturer = value; } }
        public string model { get { return Model; } set { Model = value; } }
        public string os_version { get { return os_Version; } set { os_Version = value; } }
        public string android_os_product { get { return android_os_Product; } set { android_os_Product = value; } }
        public string android_finger_printer { get { return android_finger_Printer; } set { android_finger_Printer = value; } }
        public string network { get { return netWork; } set { netWork = value; } }
        public string device_id { get { return device_ID; } set { device_ID = value; } }
        public string hardware_version { get { return hardware_Version; } set { hardware_Version = value; } }
        public string log_version { get { return log_Version; } set { log_Version = value; } }

        public int android_from_back { get { return android_from_Back; } set { android_from_Back = value; } }
        public string desc { get { return Desc; } set { Desc = value; } }
        public string is_root { get { return is_Root; } set { is_Root = value; } }
        public string addr { get { return Addr; } set { Addr = value; } }
        public string channel { get { return Channel; } set { Channel = value; } }
        public string memory { get { return Memory; } set { Memory = value; } }
        string Cpu = "";
        string Brand = "";
        string Manufacturer = "";
        string Model = "";
        string os_Version = "";
        string android_os_Product = "";
        string android_finger_Printer = "";
        string netWork = "";
        string device_ID = "";
        string hardware_Version = "";
        string log_Version = "";

        int android_from_Back = 0;
        string Desc = "";
        string is_Root = "";
        string Addr = "";
        string Channel = "";
        string Memory = "";
    }
    /// <summary>
    /// os_info has no setter and is created with the object, so callers fill it in place and it is
    /// never null; Newtonsoft deserialization populates this existing instance.
    /// </summary>
    public class App_info
    {
        public string app_name { get { return app_Name; } set { app_Name = value; } }
        public string app_version { get { return app_Version; } set { app_Version = value; } }
        public string package_name { get { return package_Name; } set { package_Name = value; } }
        public string app_build_number { get { return app_build_Number; } set { app_build_Number = value; } }
        public string build_type { get { return build_Type; } set { build_Type = value; } }
        public string os { get { return OS; } set { OS = value; } }
        public Os_info os_info { get { return os_Info; } }

        string app_Name = "NorviTra_PC";
        string app_Version = "";
        string package_Name = "";
        string app_build_Number = "";
        string build_Type = "";
        string OS = "";
        Os_info os_Info = new Os_info();
    }
    public class Edit_model_data
    {
        public string @event { get { return myEven; } set { myEven = value; } }
        public string desc { get { return Desc; } set { Desc = value; } }
        public string request_params { get { return request_Params; } set { request_Params = value; } }
        public string start_time { get { return start_Time; } set { start_Time = value; } }
        public string end_time { get { return end_Time; } set { end_Time = value; } }
        public string response { get { return Response; } set { Response = value; } }
        public string page_name { get { return page_Name; } set { page_Name = value; } }

        string myEven = "";//事件名称
        string Desc = "";//描述
        string request_Params = "";
        string start_Time = "";
        string end_Time = "";
        string Response = "";
        string page_Name = "";//当前页面名称
    }
    /// <summary>
    /// edit_model_data is read-only and created with the item, so a new MessageItem already carries
    /// an empty Edit_model_data to fill.
    /// </summary>
    public class MessageItem
    {
        public string step { get { return Step; } set { Step = value; } }
        public Edit_model_data edit_model_data { get { return edit_model_Data; } }
        string Step = "";
        Edit_model_data edit_model_Data = new Edit_model_data();
    }
    /// <summary>
    /// Has no members, so an instance serializes as an empty JSON object.
    /// </summary>
    public class Extend
    {

    }
    //日志json模型类
    public class Root
    {
        /// <summary>
        /// create_time is rewritten on every get, so a value set earlier is replaced by the current
        /// local time in yyyy-MM-dd HH:mm:ss form whenever it is read.
        /// </summary>
        public int code { get { return Code; } set { Code = value; } }
        public string es_index_type { get { return es_index_Type; } set { es_index_Type = value; } }
        public string create_time { get { create_Time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"); return create_Time; } set { create_Time = value; } }
        /// <summary>
        /// The nested sections and both lists have no setters and are created with the record, so
        /// they are never null and callers add to them in place.
        /// </summary>
        public User_info user_info { get { return user_Info; } }
        public Device_info device_info { get { return Device_Info; } }
        public App_info app_info { get { return app_Info; } }
        public List<MessageItem> message { get { return Message; } }
        public List<ExtendItem> extend { get { return exends; } }
        int Code = 0;
        string es_index_Type = "pc";
        string create_Time = "";
        User_info user_Info = new User_info();
        Device_info Device_Info = new Device_info();
        App_info app_Info = new App_info();
        List<MessageItem> Message = new List<MessageItem>();
        List<ExtendItem> exends = new List<ExtendItem>();
        /// <summary>
        /// Empty item type; each entry added to extend serializes as an empty JSON object.
        /// </summary>
        public class ExtendItem
        {

        }
    }



    /// <summary>
    /// The nested types mirror JSON replies: Root is the token response whose data.data carries the
    /// upload token, QiniuResult the storage reply, and Root1 with DataItem and ListItem a named
    /// list reply.
    /// </summary>
    public class UploadToQiniuCloud
    {
        public class Root
        {
            public int code { get; set; }
            public string message { get; set; }
            public Data data { get; set; }
        }
        public class Data
        {
            public string url { get; set; }
            public string data { get; set; }
        }
        public class QiniuResult
        {
            public string hash { get; set; }
            public string key { get; set; }
        }
        public class ListItem
        {
            public string name { get; set; }
            public string url { get; set; }
            public string md { get; set; }
            public string img_url { get; set; }
            public int is_me_sp { get; set; }
            public int sort { get; set; }
            public string install_name { get; set; }
        }
        public class DataItem
        {
            public string name { get; set; }
            public List<ListItem> list { get; set; }
        }
        public class Root1
        {
            public int code { get; set; }
            public string message { get; set; }
            public List<DataItem> data { get; set; }
        }
        /// <summary>
        /// 上传文件
        /// </summary>
        /// <param name="filename">文件名</param>
        /// <param name="filepath">文件路径</param>
        /// <returns>上传结果</returns>
        public static QiniuResult UploadData(string filename, string filepath, bool scopeToKey, string userid,string func)
        {
            try
            {
                // Key example: filename a.png, userid 42 and func print give hm/42/print/, then
                // the local date as yyyy-MM-dd, then /a.png; the same name uploaded on the same
                // day gets the same key.
                string saveKey = "hm/" + userid + "/" + func + "/" + DateTime.Now.Date.ToString("yyyy-MM-dd") + "/" + filename;
                // The whole file is read into memory before any network call; a missing file
                // throws, and the method returns null.
                byte[] data = File.ReadAllBytes(filepath);
                PutPolicy putPolicy = new PutPolicy();
                putPolicy.Scope = scopeToKey ? VersionSwitching.Bucket + ":" + saveKey : VersionSwitching.Bucket;
                putPolicy.SetExpires(30);
                try
                {
                    // The same timestamp string is sent as time_stamp and mixed into the
                    // signature, so both must come from this one value.
                    String time_stamp = GettimeStamp(DateTime.Now);
                    using WebClient webClient = new WebClient();

                    System.Collections.Specialized.NameValueCollection postVars = new System.Collections.Specialized.NameValueCollection();
                    postVars["bucket"] = VersionSwitching.Bucket;
                    // The signature is the lowercase SHA-1 hex of the lowercase MD5 hex of appID,
                    // timestamp and appKey joined with no separator.
                    postVars["signature"] = SHA(GetStringMd5(appID, time_stamp, appKey));
                    postVars["time_stamp"] = time_stamp;
                    postVars["appid"] = appID;
                    // Form-encoded POST to the endpoint chosen by VersionSwitching; network errors
                    // throw and fall into the inner catch.
                    byte[] responseArray = webClient.UploadValues(VersionSwitching.GetTokenUrl, "POST", postVars);
                    // 解析二进制数组返回文本
                    string result = System.Text.Encoding.UTF8.GetString(responseArray);
                    var tokenReply = (Root)JsonConvert.DeserializeObject(result, typeof(Root));
                    // Only code 200 in the JSON body counts; any other code or an empty reply
                    // skips the upload, and the method returns null without a message.
                    if (tokenReply != null && tokenReply.code == 200)
                    {
                        string token = tokenReply.data.data;
                        Config config = new Config();
                        FormUploader fm = new FormUploader(config);
                        // Uploads the bytes under saveKey with the fetched token and no extra
                        // upload options.
                        Qiniu.Http.HttpResult hr = fm.UploadData(data, saveKey, token, null);
                        if (hr.Code == 200)
                        {
                            // A 200 reply body carries hash and key, which are parsed into
                            // QiniuResult.
                            return JsonConvert.DeserializeObject<QiniuResult>(hr.Text);
                        }
                        else
                        {
                            // Other status codes show the reply text to the user and fall through
                            // to return null.
                            MessageBox.Show(hr.Text);
                        }
                    }
                }
                catch(Exception ex)
                {
                    LogHelper.eventErrorLogUpdata("异常捕获", ex.Message);
                }                
            }
            catch (Exception ex)
            {
                LogHelper.eventErrorLogUpdata("异常捕获", ex.Message);
            }
            // null stands for every failure: file read, token request, rejected token, non-200
            // upload or an exception, each logged or shown above.
            return null;
        }
        public static string appID = "YOUR_APP_ID";
        public static string appKey = "YOUR_APP_KEY";
        /// <summary>
        /// Joins str1 to str7 with &amp; (a, b, c, d, e, f, g becomes
        /// a&amp;b&amp;c&amp;d&amp;e&amp;f&amp;g) and returns the SHA-1 as uppercase hex, unlike
        /// the one-argument overload, which lowercases.
        /// </summary>
        public static string SHA(string str1, string str2, string str3, string str4, string str5, string str6, string str7, string str8, string str9, string str10)
        {
            string str = string.Format("{0}&{1}&{2}&{3}&{4}&{5}&{6}", str1, str2, str3, str4, str5, str6, str7);
            return SHA1(str, Encoding.UTF8);
        }
        public static string SHA(string content)
        {
            string result = SHA1(content, Encoding.UTF8).ToLower();
            return result;
        }
        /// <summary>
        /// BitConverter gives pairs such as 0A-1B; removing the dashes leaves 40 uppercase hex
        /// characters for the 20-byte digest. Any exception is logged and an empty string is
        /// returned.
        /// </summary>
        public static string SHA1(string content, Encoding encode)
        {
            try
            {
                SHA1 sha1 = new SHA1CryptoServiceProvider();
                byte[] bytes_in = encode.GetBytes(content);
                byte[] bytes_out = sha1.ComputeHash(bytes_in);
                sha1.Dispose();
                string result = BitConverter.ToString(bytes_out);
                result = result.Replace("-", "");
                return result;
            }
            catch (Exception ex)
            {
                LogHelper.eventErrorLogUpdata("异常捕获", ex.Message);
                return "";
            }
        }
        /// <summary>
        /// Concatenates the three values with no separator and returns 32 lowercase hex characters;
        /// the bytes come from Encoding.Default, so non-ASCII input hashes according to that
        /// platform encoding.
        /// </summary>
        public static string GetStringMd5(string appid,string timestamp,string appkey)
        {         
            var str = appid + timestamp + appkey;
            MD5 md5 = System.Security.Cryptography.MD5.Create();
            byte[] hash = md5.ComputeHash(System.Text.Encoding.Default.GetBytes(str));
            StringBuilder builder = new StringBuilder();
            for (int i = 0; i < hash.Length; i++)
            {
                builder.Append(hash[i].ToString("x2"));
            }
            return builder.ToString();
        }
        /// <summary>
        /// Converts the Unix epoch to local time so that subtracting it from a local now gives
        /// milliseconds since the epoch, then keeps the first ten digits, which for a
        /// thirteen-digit count is whole seconds: 1234567890123 becomes 1234567890.
        /// </summary>
        public static string GettimeStamp(DateTime now)
        {
            DateTime dateTimeStart = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));

            long lTime = (long)((now - dateTimeStart).TotalMilliseconds);
            return lTime.ToString().Substring(0, 10);
        }
    }
    /// <summary>
    /// Values follow declaration order, Mm = 0 through Inch = 3, when stored or cast as numbers.
    /// </summary>
    public enum MeasureUnit
    {
        /// <summary>
        /// 单位：毫米
        /// </summary>
        Mm,
        /// <summary>
        /// 单位：厘米
        /// </summary>
        Cm,
        /// <summary>
        /// 单位：点
        /// </summary>
        Dot,
        /// <summary>
        /// 单位：英寸
        /// </summary>
        Inch
    }

    //版本切换相关
    public class VersionSwitching
    {
        //版本切换
        public static Versionenumeration Version = Versionenumeration.OfficialVersionzh;
        public static string GetTokenUrl
        {
            get
            {
                // Version is read on every access, so changing it switches the endpoint for the
                // next upload. Values without a case fall back to the official Chinese endpoint.
                // A TokenUrl in the settings file takes the place of all of them.
                if (Default.TokenUrl != "")
                    return Default.TokenUrl;
                switch (Version)
                {
                    case Versionenumeration.OfficialVersionzh:
                        {
                            return "https://businessapi.example/api/tem.app_shared/getToken";
                        }
                    case Versionenumeration.OfficialVersionen:
                        {
                            return "https://business-en.example/api/tem.app_shared/getToken";
                        }
                    case Versionenumeration.TestVersionzh:
                        {
                            return "http://203.0.113.10:8006/api/tem.app_shared/getToken";
                        }
                    case Versionenumeration.TestVersionen:
                        {
                            return "";
                        }
                    case Versionenumeration.OSCARVersion:
                        {
                            return "";
                        }
                    case Versionenumeration.EMarkVersion:
                        {
                            return "";
                        }
                    case Versionenumeration.LabelDesignerVersion:
                        {
                            return "https://businessapi.example/api/tem.app_shared/getToken";
                        }
                }
                return "https://businessapi.example/api/tem.app_shared/getToken";
            }
        }
        /// <summary>
        /// Follows the same Version switch as GetTokenUrl but has no settings override;
        /// TestVersionen, OSCARVersion and EMarkVersion give an empty bucket, and values without a
        /// case fall back to the default.
        /// </summary>
        public static string Bucket {
            get
            {
                switch (Version)
                {
                    case Versionenumeration.OfficialVersionzh:
                        {
                            return "hm-bucket";
                        }
                    case Versionenumeration.OfficialVersionen:
                        {
                            return "na-bucket";
                        }
                    case Versionenumeration.TestVersionzh:
                        {
                            return "hm-bucket";
                        }
                    case Versionenumeration.TestVersionen:
                        {
                            return "";
                        }
                    case Versionenumeration.OSCARVersion:
                        {
                            return "";
                        }
                    case Versionenumeration.EMarkVersion:
                        {
                            return "";
                        }
                    case Versionenumeration.LabelDesignerVersion:
                        {
                            return "hm-bucket";
                        }
                }
                return "hm-bucket";
            }
        }
    }
}

namespace MultiLingual
{
    /// <summary>
    /// Values are explicit, 0 to 6, so a number stored or cast from elsewhere keeps its meaning
    /// even if members are reordered.
    /// </summary>
    public enum Versionenumeration
    {
        /// <summary>
        /// 官方版本中文
        /// </summary>
        OfficialVersionzh = 0,
        /// <summary>
        /// 官方版本欧美
        /// </summary>
        OfficialVersionen = 1,
        /// <summary>
        /// 内部测试版本中文
        /// </summary>
        TestVersionzh = 2,
        /// <summary>
        /// 内部测试版本欧美
        /// </summary>
        TestVersionen = 3,
        /// <summary>
        /// Oscar版本
        /// </summary>
        OSCARVersion = 4,
        /// <summary>
        /// EMark版本
        /// </summary>
        EMarkVersion = 5,
        /// <summary>
        /// label打印中文softMatrix-PC
        /// </summary>
        LabelDesignerVersion = 6
    }
}

namespace Tools
{
    /// <summary>
    /// defaultFontFamily starts null and stays so until some caller assigns it.
    /// </summary>
    public class Attributes
    {
        public static System.Drawing.FontFamily defaultFontFamily = null;
    }
}

namespace Tools.Forms
{
    /// <summary>
    /// myFontFamily is another name for dicFontFamily: both read the same list, and assigning
    /// either replaces the list seen through both.
    /// </summary>
    public class FontHelper
    {
        public static List<FontFamily> dicFontFamily = new List<FontFamily>();
        public static List<FontFamily> myFontFamily { get => dicFontFamily; set => dicFontFamily = value; }
    }
}
