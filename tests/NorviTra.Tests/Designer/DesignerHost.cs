using System;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DockForms;
using DrawToolLib;
using WeifenLuo.WinFormsUI.Docking;

namespace NorviTra.Tests.Designer
{
    /// <summary>
    /// The designer's main window as Program.Main starts it, shown, with access to its controls by field name.
    /// First-run guides and the start-up page dialog are switched off in the settings first.
    /// </summary>
    public sealed class DesignerHost : IDisposable
    {
        public readonly MainForm Form;

        static DesignerHost()
        {
            MultiLingual.Default.WriteNodeValue("CreateNavigation", false);
            MultiLingual.Default.WriteNodeValue("AddElement", false);
            MultiLingual.Default.WriteNodeValue("Guide", false);
        }

        public DesignerHost(string path = "")
        {
            Form = new MainForm(path);
            Form.Show();
            Pump(300);
        }

        public T Get<T>(string field)
        {
            return (T)typeof(MainForm).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public).GetValue(Form);
        }

        public object Call(string method, params object[] args)
        {
            return typeof(MainForm).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public).Invoke(Form, args);
        }

        public DockPanel DockPanel
        {
            get { return Get<DockPanel>("dockPanel"); }
        }

        public LabelDoc Doc
        {
            get { return (LabelDoc)DockPanel.ActiveDocument; }
        }

        public DrawArea Area
        {
            get { return Doc.GetDrawArea(); }
        }

        /// <summary>Runs the idle handler (button states), then clicks the tool strip button.</summary>
        public void Click(string toolStripButton)
        {
            Call("Application_OnIdle", Form, EventArgs.Empty);
            Get<ToolStripItem>(toolStripButton).PerformClick();
            Pump(50);
        }

        /// <summary>Runs the idle handler (button states), then clicks the element button.</summary>
        public void Press(string button)
        {
            Call("Application_OnIdle", Form, EventArgs.Empty);
            Get<Button>(button).PerformClick();
            Pump(50);
        }

        /// <summary>Presses the left mouse button on a control (the element buttons react on MouseDown).</summary>
        public static void MouseDown(Control control)
        {
            typeof(Control).GetMethod("OnMouseDown", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(control, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0) });
        }

        /// <summary>Click-and-release on the canvas at a page point (the active tool places its element there).</summary>
        public void ClickCanvas(Point page)
        {
            DrawArea area = Area;
            Point client = area.ForwardTrack(page);
            MethodInfo down = typeof(Control).GetMethod("OnMouseDown", BindingFlags.NonPublic | BindingFlags.Instance);
            MethodInfo up = typeof(Control).GetMethod("OnMouseUp", BindingFlags.NonPublic | BindingFlags.Instance);
            down.Invoke(area, new object[] { new MouseEventArgs(MouseButtons.Left, 1, client.X, client.Y, 0) });
            up.Invoke(area, new object[] { new MouseEventArgs(MouseButtons.Left, 1, client.X, client.Y, 0) });
            Pump(50);
        }

        /// <summary>New button → page dialog filled in and confirmed.</summary>
        public void NewLabel(decimal width, decimal height, string name = null)
        {
            WhenDialog<NorviTraPageDialog>(d =>
            {
                d.LabelWidth = width;
                d.LabelHeight = height;
                d.Unit = "mm";
                if (name != null)
                    d.LabelName = name;
                ((Button)d.AcceptButton).PerformClick();
            });
            Click("toolBarButtonNew");
        }

        /// <summary>When a form of type T opens (modal dialogs included), runs act on it once.</summary>
        public static void WhenDialog<T>(Action<T> act) where T : Form
        {
            WhenDialog(f => f is T, f => act((T)f));
        }

        public static void WhenDialog(Func<Form, bool> match, Action<Form> act)
        {
            Form[] before = Application.OpenForms.Cast<Form>().ToArray();
            Timer timer = new Timer { Interval = 100 };
            Stopwatch watch = Stopwatch.StartNew();
            timer.Tick += (s, e) =>
            {
                Form form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => !before.Contains(f) && f.Visible && match(f));
                if (form == null && watch.ElapsedMilliseconds < 20000)
                    return;
                timer.Stop();
                timer.Dispose();
                if (form != null)
                    act(form);
            };
            timer.Start();
        }

        /// <summary>Answers the next message box (MessageBoxEx / MessageBox) with the given result.</summary>
        public static void Answer(DialogResult result)
        {
            WhenDialog(f => f.GetType().FullName.Contains("MessageBox"), f =>
            {
                f.DialogResult = result;
            });
        }

        public static void Pump(int milliseconds)
        {
            Stopwatch watch = Stopwatch.StartNew();
            do
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(10);
            }
            while (watch.ElapsedMilliseconds < milliseconds);
        }

        public void Dispose()
        {
            foreach (IDockContent doc in DockPanel.Documents.ToArray())
            {
                ((LabelDoc)doc).Dirty = false;
            }
            Form.Dispose();
            Pump(50);
        }
    }
}

namespace NorviTra.Tests.Designer
{
    public static class FileDialogs
    {
        /// <summary>When Mono's open/save file dialog opens, types the path into its file name box and confirms.</summary>
        public static void Choose(string path)
        {
            DesignerHost.WhenDialog(f => Controls(f).OfType<ComboBox>().Any(c => c.DropDownStyle == ComboBoxStyle.DropDown), f =>
            {
                ComboBox name = Controls(f).OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown);
                name.Text = path;
                Button ok = Controls(f).OfType<Button>().First(b => b.Text.Replace("&", "") == "Save" || b.Text.Replace("&", "") == "Open");
                ok.PerformClick();
            });
        }

        private static System.Collections.Generic.IEnumerable<Control> Controls(Control parent)
        {
            foreach (Control c in parent.Controls)
            {
                yield return c;
                foreach (Control child in Controls(c))
                    yield return child;
            }
        }
    }
}
