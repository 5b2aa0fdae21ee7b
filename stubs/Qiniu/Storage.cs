// Stand-in for the Qiniu cloud storage C# SDK (Qiniu.Storage: PutPolicy, Config, FormUploader, PutExtra),
// which no package registry here serves. Only the members the project calls are present. FormUploader
// sends the data as a multipart form POST (fields "key", "token", "file") to the upload address named by
// the "QiniuUploadURL" node of Settings.xml beside the program (the cloud stand-in server).
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Xml;
using Qiniu.Http;

namespace Qiniu.Storage
{
    /// <summary>
    /// Upload policy: the bucket (or bucket:key) the token allows and its deadline (Unix seconds).
    /// </summary>
    public class PutPolicy
    {
        public string Scope { get; set; }

        public int Deadline { get; set; }

        public void SetExpires(int seconds)
        {
            Deadline = (int)(DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds + seconds;
        }
    }

    /// <summary>
    /// Upload configuration: where the form upload goes.
    /// </summary>
    public class Config
    {
        public const string DefaultUploadUrl = "http://127.0.0.1:18080/qiniu/upload";

        public string UploadUrl { get; set; }

        public Config()
        {
            UploadUrl = ReadSetting("QiniuUploadURL", DefaultUploadUrl);
        }

        private static string ReadSetting(string node, string defaultValue)
        {
            try
            {
                string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Settings.xml");
                if (File.Exists(file))
                {
                    XmlDocument doc = new XmlDocument();
                    doc.Load(file);
                    XmlNode n = doc.DocumentElement.SelectSingleNode(node);
                    if (n != null && n.InnerText.Trim() != "")
                    {
                        return n.InnerText.Trim();
                    }
                }
            }
            catch (Exception)
            {
            }
            return defaultValue;
        }
    }

    /// <summary>
    /// Extra upload parameters (none are used by the project).
    /// </summary>
    public class PutExtra
    {
        public string MimeType { get; set; }
    }

    public class FormUploader
    {
        private readonly Config config;

        public FormUploader(Config config)
        {
            this.config = config ?? new Config();
        }

        /// <summary>
        /// Uploads data under key with the upload token; the reply body (JSON {"hash","key"}) is in Text.
        /// </summary>
        public HttpResult UploadData(byte[] data, string key, string token, PutExtra extra)
        {
            HttpResult result = new HttpResult();
            string boundary = "----QiniuBoundary" + DateTime.Now.Ticks.ToString("x");
            string mime = extra != null && !string.IsNullOrEmpty(extra.MimeType) ? extra.MimeType : "application/octet-stream";
            try
            {
                MemoryStream body = new MemoryStream();
                WriteField(body, boundary, "key", key);
                WriteField(body, boundary, "token", token);
                string fileName = key == null ? "file" : Path.GetFileName(key);
                WriteText(body, "--" + boundary + "\r\nContent-Disposition: form-data; name=\"file\"; filename=\"" + fileName +
                    "\"\r\nContent-Type: " + mime + "\r\n\r\n");
                body.Write(data, 0, data.Length);
                WriteText(body, "\r\n--" + boundary + "--\r\n");

                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(config.UploadUrl);
                request.Method = "POST";
                request.ContentType = "multipart/form-data; boundary=" + boundary;
                request.ContentLength = body.Length;
                using (Stream rs = request.GetRequestStream())
                {
                    body.Position = 0;
                    body.CopyTo(rs);
                }
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                {
                    result.Code = (int)response.StatusCode;
                    result.Text = ReadBody(response);
                }
            }
            catch (WebException ex)
            {
                HttpWebResponse response = ex.Response as HttpWebResponse;
                if (response != null)
                {
                    result.Code = (int)response.StatusCode;
                    result.Text = ReadBody(response);
                }
                else
                {
                    result.Code = -1;
                    result.Text = ex.Message;
                }
            }
            return result;
        }

        private static string ReadBody(HttpWebResponse response)
        {
            using (StreamReader sr = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
            {
                return sr.ReadToEnd();
            }
        }

        private static void WriteField(Stream s, string boundary, string name, string value)
        {
            WriteText(s, "--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + name + "\"\r\n\r\n" + value + "\r\n");
        }

        private static void WriteText(Stream s, string text)
        {
            byte[] b = Encoding.UTF8.GetBytes(text);
            s.Write(b, 0, b.Length);
        }
    }
}

namespace Qiniu.Http
{
    /// <summary>
    /// HTTP status code and reply body of an upload.
    /// </summary>
    public class HttpResult
    {
        public int Code { get; set; }
        public string Text { get; set; }
    }
}
