using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace SignInHelper
{
    /// <summary>
    /// 登录模块的语言与配置文件（ini：每行 键=值）
    /// </summary>
    public class LanguageAdmin
    {
        /// <summary>
        /// 登录模块当前语言（zh_CN / en_US ...）
        /// </summary>
        public static string _DefaultLanguage = "en_US";

        /// <summary>
        /// 登录窗体文字，按语言取值
        /// </summary>
        static readonly Dictionary<string, string[]> Texts = new Dictionary<string, string[]>
        {
            // key                 zh_CN                         en_US
            { "Title",           new[] { "登录",                     "Sign in" } },
            { "Account",         new[] { "手机号/邮箱",              "Phone / e-mail" } },
            { "Password",        new[] { "密码",                     "Password" } },
            { "Remember",        new[] { "记住密码，自动登录",       "Remember me and sign in automatically" } },
            { "SignIn",          new[] { "登录",                     "Sign in" } },
            { "Cancel",          new[] { "取消",                     "Cancel" } },
            { "AccountEmpty",    new[] { "请输入账号",               "Please enter your account" } },
            { "AccountFormat",   new[] { "请输入正确的手机号或邮箱", "Please enter a valid phone number or e-mail address" } },
            { "PasswordLength",  new[] { "密码长度为6-16位",         "The password must be 6 to 16 characters" } },
            { "NetworkError",    new[] { "无法连接服务器",           "Cannot reach the server" } },
        };

        /// <summary>
        /// 登录窗体文字
        /// </summary>
        public static string GetText(string key)
        {
            string[] values;
            if (!Texts.TryGetValue(key, out values))
            {
                return key;
            }
            return LanguageMappingTable(_DefaultLanguage) == "zh-cn" ? values[0] : values[1];
        }

        /// <summary>
        /// 语言名称映射为服务器的语言类型
        /// </summary>
        public static string LanguageMappingTable(string language)
        {
            string lang = (language ?? string.Empty).Trim().Replace('_', '-').ToLower();
            switch (lang)
            {
                case "zh-cn":
                case "zh":
                case "简体中文":
                    return "zh-cn";
                case "zh-tw":
                case "繁體中文":
                    return "zh-tw";
                case "ja":
                case "ja-jp":
                case "日本語":
                    return "ja";
                case "ko":
                case "ko-kr":
                case "한국어":
                    return "ko";
                case "de":
                case "de-de":
                case "deutsch":
                    return "de";
                default:
                    return "en";
            }
        }

        /// <summary>
        /// 读取 ini 文件中的值，文件或键不存在时返回默认值
        /// </summary>
        public static string Read(string path, string key, string defaultValue)
        {
            try
            {
                if (!File.Exists(path))
                {
                    return defaultValue;
                }
                foreach (string line in File.ReadAllLines(path, Encoding.UTF8))
                {
                    int index = line.IndexOf('=');
                    if (index <= 0 || line.StartsWith(";") || line.StartsWith("["))
                    {
                        continue;
                    }
                    if (line.Substring(0, index).Trim() == key)
                    {
                        return line.Substring(index + 1).Trim();
                    }
                }
            }
            catch (Exception ex)
            {
                Tools.LogHelper.eventErrorLogUpdata("SignInHelper -> LanguageAdmin.Read()", ex.Message);
            }
            return defaultValue;
        }

        /// <summary>
        /// 写入 ini 文件中的值（键存在则替换，否则追加）
        /// </summary>
        public static bool Write(string path, string key, string value)
        {
            try
            {
                string directory = Path.GetDirectoryName(path);
                if (!string.IsNullOrEmpty(directory))
                {
                    Directory.CreateDirectory(directory);
                }
                List<string> lines = File.Exists(path) ? new List<string>(File.ReadAllLines(path, Encoding.UTF8)) : new List<string>();
                bool found = false;
                for (int i = 0; i < lines.Count; i++)
                {
                    int index = lines[i].IndexOf('=');
                    if (index > 0 && lines[i].Substring(0, index).Trim() == key)
                    {
                        lines[i] = key + "=" + value;
                        found = true;
                    }
                }
                if (!found)
                {
                    lines.Add(key + "=" + value);
                }
                File.WriteAllLines(path, lines.ToArray(), new UTF8Encoding(false));
                return true;
            }
            catch (Exception ex)
            {
                Tools.LogHelper.eventErrorLogUpdata("SignInHelper -> LanguageAdmin.Write()", ex.Message);
                return false;
            }
        }
    }
}
