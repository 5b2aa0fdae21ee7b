using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using Tools;

namespace SignInHelper
{
    /// <summary>
    /// 登录用户信息与签名工具
    /// </summary>
    public class Public
    {
        /// <summary>
        /// 用户头像地址
        /// </summary>
        public static string head_pic = string.Empty;
        /// <summary>
        /// 登录令牌
        /// </summary>
        public static string token = string.Empty;
        /// <summary>
        /// 用户ID
        /// </summary>
        public static string userId = string.Empty;
        /// <summary>
        /// 用户名
        /// </summary>
        public static string userName = string.Empty;
        /// <summary>
        /// 手机号
        /// </summary>
        public static string phone = string.Empty;
        /// <summary>
        /// 邮箱
        /// </summary>
        public static string email = string.Empty;

        /// <summary>
        /// 时间戳（秒）
        /// </summary>
        public static string GettimeStamp(DateTime now)
        {
            return UploadToQiniuCloud.GettimeStamp(now);
        }

        /// <summary>
        /// SHA1签名（小写十六进制）
        /// </summary>
        public static string SHA(string content)
        {
            return UploadToQiniuCloud.SHA(content);
        }

        /// <summary>
        /// 拼接待签名字符串：按参数顺序 key=value，以 &amp; 连接，跳过空键和空值
        /// </summary>
        public static string GetSignContent(IDictionary<string, string> parameters)
        {
            StringBuilder content = new StringBuilder();
            foreach (KeyValuePair<string, string> pair in parameters)
            {
                if (string.IsNullOrEmpty(pair.Key) || string.IsNullOrEmpty(pair.Value))
                {
                    continue;
                }
                if (content.Length > 0)
                {
                    content.Append("&");
                }
                content.Append(pair.Key).Append("=").Append(pair.Value);
            }
            return content.ToString();
        }

        /// <summary>
        /// 是否邮箱
        /// </summary>
        public static bool IsEmail(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return false;
            }
            return Regex.IsMatch(value, @"^[A-Za-z0-9._%+\-]+@[A-Za-z0-9\-]+(\.[A-Za-z0-9\-]+)*\.[A-Za-z]{2,}$");
        }

        /// <summary>
        /// 是否手机号（可带国际区号 +）
        /// </summary>
        public static bool IsPhoneNumber(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return false;
            }
            return Regex.IsMatch(value, @"^\+?[0-9]{7,15}$");
        }
    }
}
