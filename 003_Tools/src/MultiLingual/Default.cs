using System;
using System.Globalization;
using System.IO;
using System.Xml;

namespace MultiLingual
{
    /// <summary>
    /// Program settings kept in the plain XML file Settings.xml beside the program: language, customer
    /// code, version, server addresses, file suffixes, first-run flags and logo.
    /// </summary>
    public class Default
    {
        public const string FileName = "Settings.xml";
        private static readonly object locker = new object();

        /// <summary>
        /// Full path of the settings file.
        /// </summary>
        public static string SettingsPath
        {
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, FileName); }
        }

        public static string WebURL { get { return ReadNode("WebURL", ""); } }
        public static string VersionNumber { get { return ReadNode("VersionNumber", "1.0.0"); } }
        public static string CustomerCode { get { return ReadNode("CustomerCode", ""); } }
        public static string Suffix { get { return ReadNode("Suffix", ".nvt"); } }
        public static string OldSuffix { get { return ReadNode("OldSuffix", ".shl"); } }
        public static string Identification { get { return ReadNode("Identification", ".png"); } }
        public static string RegisterURL { get { return ReadNode("RegisterURL", ""); } }
        public static string FirstTime { get { return ReadNode("FirstTime", ""); } }
        public static string Synchronous { get { return ReadNode("Synchronous", ""); } }
        public static string ToolWebsite { get { return ReadNode("ToolWebsite", ""); } }
        public static string ServerUrl { get { return ReadNode("ServerUrl", ""); } }
        /// <summary>
        /// Token service of the cloud upload (Tools.VersionSwitching.GetTokenUrl).
        /// </summary>
        public static string TokenUrl { get { return ReadNode("TokenUrl", ""); } }
        /// <summary>
        /// Log collection service that Tools.Struct uploads the errorLogs folders to.
        /// </summary>
        public static string LogUrl { get { return ReadNode("LogUrl", ""); } }
        /// <summary>
        /// Host of the sign-in permission notice and the about page when Logo is 0 (MainForm.TitleBar.cs).
        /// </summary>
        public static string SsoURL { get { return ReadNode("SsoURL", ""); } }
        /// <summary>
        /// Host of the sign-in permission notice for the other logo (MainForm.TitleBar.cs).
        /// </summary>
        public static string OpenURL { get { return ReadNode("OpenURL", ""); } }
        public static string _DefaultLanguage { get { return ReadDefaultLanguage(); } }
        public static int Logo { get { return ReadInt("Logo", 0); } }
        public static double Scale { get; set; } = 1;
        public static bool AddElement { get { return ReadBool("AddElement", true); } }
        /// <summary>
        /// First-run flag of the new-label guide, cleared by WriteNodeValue("CreateNavigation", false).
        /// </summary>
        public static bool Create { get { return ReadBool("CreateNavigation", true); } }
        public static bool Guide { get { return ReadBool("Guide", true); } }

        public static Versionenumeration Version
        {
            get
            {
                Versionenumeration v;
                return Enum.TryParse(ReadNode("Version", ""), true, out v) ? v : Versionenumeration.OfficialVersionzh;
            }
        }

        /// <summary>
        /// Language name (ZH-CN, EN, ...) from the settings file.
        /// </summary>
        public static string ReadDefaultLanguage()
        {
            return ReadNode("Language", "EN");
        }

        public static void WriteDefaultLanguage(string language)
        {
            WriteNode("Language", language);
        }

        public static void WriteNodeValue(string node, bool value)
        {
            WriteNode(node, value ? "true" : "false");
        }

        public static string ReadNode(string node, string defaultValue)
        {
            lock (locker)
            {
                try
                {
                    XmlDocument doc = Load();
                    XmlNode n = doc.DocumentElement.SelectSingleNode(node);
                    if (n != null)
                    {
                        return n.InnerText.Trim();
                    }
                }
                catch (Exception ex)
                {
                    SimpleLog.Log(ex);
                }
                return defaultValue;
            }
        }

        public static void WriteNode(string node, string value)
        {
            lock (locker)
            {
                XmlDocument doc = Load();
                XmlNode n = doc.DocumentElement.SelectSingleNode(node);
                if (n == null)
                {
                    n = doc.DocumentElement.AppendChild(doc.CreateElement(node));
                }
                n.InnerText = value;
                doc.Save(SettingsPath);
            }
        }

        private static int ReadInt(string node, int defaultValue)
        {
            int v;
            return int.TryParse(ReadNode(node, ""), NumberStyles.Integer, CultureInfo.InvariantCulture, out v) ? v : defaultValue;
        }

        private static bool ReadBool(string node, bool defaultValue)
        {
            bool v;
            return bool.TryParse(ReadNode(node, ""), out v) ? v : defaultValue;
        }

        private static XmlDocument Load()
        {
            XmlDocument doc = new XmlDocument();
            if (File.Exists(SettingsPath))
            {
                doc.Load(SettingsPath);
            }
            else
            {
                doc.AppendChild(doc.CreateElement("Settings"));
            }
            return doc;
        }
    }
}
