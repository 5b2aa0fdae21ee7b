using Newtonsoft.Json;
using System;
using System.Security.Cryptography;
using System.Text;

namespace Tools
{
    /// <summary>
    /// Builds a log record (Struct.LogRecord) for an event or an error and hands it to Struct.SaveLog,
    /// which writes it into the hour's folder under errorLogs.
    /// </summary>
    public class LogHelper
    {
        private static readonly object locker = new object();
        private static string serialNumber;

        /// <summary>
        /// Version of the program, written into every record.
        /// </summary>
        public static string AppVersion = "";

        /// <summary>
        /// Serial number of this machine (visitor number): MD5 of machine and user name.
        /// </summary>
        public static string sn
        {
            get
            {
                if (serialNumber == null)
                {
                    using (MD5 md5 = MD5.Create())
                    {
                        byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(Environment.MachineName + "|" + Environment.UserName));
                        StringBuilder builder = new StringBuilder();
                        for (int i = 0; i < hash.Length; i++)
                        {
                            builder.Append(hash[i].ToString("X2"));
                        }
                        serialNumber = builder.ToString();
                    }
                }
                return serialNumber;
            }
        }

        /// <summary>
        /// 错误日志
        /// </summary>
        public static void eventErrorLogUpdata(string title, string message)
        {
            Save(1, "error", title, message);
        }

        /// <summary>
        /// 事件日志
        /// </summary>
        public static void eventLogUpdata(string title, string message)
        {
            Save(0, "event", title, message);
        }

        private static int Save(int code, string step, string title, string message)
        {
            string json;
            lock (locker)
            {
                Root root = Struct.LogRecord;
                root.code = code;
                root.device_info.sn = sn;
                root.app_info.app_version = AppVersion;
                root.app_info.os = Environment.OSVersion.Platform.ToString();
                root.app_info.os_info.os_version = Environment.OSVersion.VersionString;
                root.app_info.os_info.device_id = sn;
                root.message.Clear();
                MessageItem item = new MessageItem();
                item.step = step;
                item.edit_model_data.@event = title;
                item.edit_model_data.desc = message;
                item.edit_model_data.start_time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                root.message.Add(item);
                json = JsonConvert.SerializeObject(root);
            }
            return Struct.SaveLog(json);
        }
    }
}
