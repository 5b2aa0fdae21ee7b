using System;
using System.IO;
using System.Net;
using System.Text;
using Tools;

namespace NorviTra
{
    /// <summary>
    /// 简单 HTTP 请求
    /// </summary>
    public class myHTTP
    {
        /// <summary>
        /// 以指定方法请求 url，data 为表单参数（a=1&amp;b=2）；GET 时附加在地址后。返回响应文本，失败时返回空字符串。
        /// </summary>
        public static string GetpageInterval(string url, string method, string data)
        {
            try
            {
                bool isGet = string.Equals(method, "GET", StringComparison.OrdinalIgnoreCase);
                if (isGet && !string.IsNullOrEmpty(data))
                {
                    url += (url.Contains("?") ? "&" : "?") + data;
                }
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                request.Method = isGet ? "GET" : method.ToUpper();
                request.Timeout = 15000;
                if (!isGet)
                {
                    byte[] body = Encoding.UTF8.GetBytes(data ?? string.Empty);
                    request.ContentType = "application/x-www-form-urlencoded";
                    request.ContentLength = body.Length;
                    using (Stream stream = request.GetRequestStream())
                    {
                        stream.Write(body, 0, body.Length);
                    }
                }
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                {
                    return reader.ReadToEnd();
                }
            }
            catch (Exception ex)
            {
                LogHelper.eventErrorLogUpdata("myHTTP -> GetpageInterval()", url + " " + ex.Message);
                return string.Empty;
            }
        }
    }
}
