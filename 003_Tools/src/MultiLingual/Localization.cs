using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Xml;

namespace MultiLingual
{
    /// <summary>
    /// Control texts by control name from the language files Language\&lt;culture&gt;.xml beside the program:
    /// &lt;Language&gt;&lt;Control name="..."&gt;text&lt;/Control&gt;...&lt;String name="..."&gt;text&lt;/String&gt;&lt;/Language&gt;.
    /// </summary>
    public class Localization
    {
        public const string DefaultLanguageFile = "en";
        private static Dictionary<string, string> controls = new Dictionary<string, string>();

        /// <summary>
        /// Whether a language file is loaded and control texts are replaced.
        /// </summary>
        public static bool HasLang { get; set; }

        public static string LanguageDirectory
        {
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Language"); }
        }

        /// <summary>
        /// Loads the control texts of the language (ZH-CN, EN, ...); false when no file of that language can be read.
        /// </summary>
        public static bool Load(string language)
        {
            Dictionary<string, string> texts = ReadSection(language, "Control");
            if (texts == null)
            {
                return false;
            }
            controls = texts;
            HasLang = true;
            return true;
        }

        public static void RefreshFormLanguage(Form form)
        {
            if (!HasLang || form == null)
            {
                return;
            }
            ApplyText(form, "");
            RefreshControls(form.Controls, form.Name + ".");
        }

        public static void RefreshToolbarLanguage(ToolStrip toolStrip)
        {
            if (!HasLang || toolStrip == null)
            {
                return;
            }
            RefreshItems(toolStrip.Items);
        }

        private static void RefreshControls(Control.ControlCollection collection, string prefix)
        {
            foreach (Control control in collection)
            {
                ApplyText(control, prefix);
                ToolStrip strip = control as ToolStrip;
                if (strip != null)
                {
                    RefreshItems(strip.Items);
                }
                RefreshControls(control.Controls, prefix);
            }
        }

        private static void RefreshItems(ToolStripItemCollection items)
        {
            foreach (ToolStripItem item in items)
            {
                string text;
                if (!string.IsNullOrEmpty(item.Name) && controls.TryGetValue(item.Name, out text))
                {
                    item.Text = text;
                    item.ToolTipText = text;
                }
                ToolStripDropDownItem dropDown = item as ToolStripDropDownItem;
                if (dropDown != null)
                {
                    RefreshItems(dropDown.DropDownItems);
                }
            }
        }

        /// <summary>
        /// Sets the text of the control from "FormName.controlName", else from "controlName".
        /// </summary>
        private static void ApplyText(Control control, string prefix)
        {
            string text;
            if (!string.IsNullOrEmpty(control.Name) &&
                (controls.TryGetValue(prefix + control.Name, out text) || controls.TryGetValue(control.Name, out text)))
            {
                control.Text = text;
            }
        }

        /// <summary>
        /// Path of the language file: Language\zh-CN.xml for ZH-CN, Language\en.xml for EN (names compared without case).
        /// </summary>
        public static string GetLanguageFile(string language)
        {
            if (string.IsNullOrEmpty(language) || !Directory.Exists(LanguageDirectory))
            {
                return null;
            }
            foreach (string file in Directory.GetFiles(LanguageDirectory, "*.xml"))
            {
                if (string.Equals(Path.GetFileNameWithoutExtension(file), language, StringComparison.OrdinalIgnoreCase))
                {
                    return file;
                }
            }
            return null;
        }

        /// <summary>
        /// Texts of one section (Control or String) of a language file by name; null when the file is missing or unreadable.
        /// </summary>
        internal static Dictionary<string, string> ReadSection(string language, string section)
        {
            string file = GetLanguageFile(language);
            if (file == null)
            {
                return null;
            }
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(file);
                Dictionary<string, string> texts = new Dictionary<string, string>();
                foreach (XmlNode node in doc.DocumentElement.SelectNodes(section))
                {
                    XmlAttribute name = node.Attributes["name"];
                    if (name != null)
                    {
                        texts[name.Value] = node.InnerText;
                    }
                }
                return texts;
            }
            catch (Exception ex)
            {
                SimpleLog.Log(ex);
                return null;
            }
        }
    }
}
