using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using DockForms;
using DrawToolLib;
using WeifenLuo.WinFormsUI.Docking;
using Xunit;

namespace NorviTra.Tests.Designer
{
    // The designer's windows are driven from one thread: no other collection may show forms meanwhile.
    [CollectionDefinition("Designer", DisableParallelization = true)]
    public class DesignerCollection
    {
    }

    // The designer's main window as Program.Main starts it (first-run guides off), its controls by field name.
    // A watchdog closes any window the test leaves unanswered for 5 s and fails the test.
    public sealed class DesignerHost : IDisposable
    {
        public readonly MainForm Form;
        private readonly System.Windows.Forms.Timer watchdog;
        private readonly Dictionary<Form, Stopwatch> seen = new Dictionary<Form, Stopwatch>();
        private readonly List<string> strays = new List<string>();
        private readonly bool[] flags;

        static DesignerHost()
        {
            // Each MainForm keeps a pool thread for good (data-source refresh loop): many in one process would starve
            // Mono's pool (as many threads as CPUs) and stall every web request.
            ThreadPool.SetMinThreads(64, 64);
        }

        public DesignerHost(string path = "")
        {
            // Set for each window (another collection's fixture may have written back a Settings.xml with the flags on),
            // and written back as found on dispose.
            flags = new[] { MultiLingual.Default.Create, MultiLingual.Default.AddElement, MultiLingual.Default.Guide };
            MultiLingual.Default.WriteNodeValue("CreateNavigation", false);
            MultiLingual.Default.WriteNodeValue("AddElement", false);
            MultiLingual.Default.WriteNodeValue("Guide", false);
            watchdog = new System.Windows.Forms.Timer { Interval = 250 };
            watchdog.Tick += (s, e) => CloseStrays(5000);
            watchdog.Start();
            Form = new MainForm(path);
            Stopwatch started = Stopwatch.StartNew();
            Form.Show();
            // 3 s after start the update check shows its dialog from a worker thread (it closes itself when there is no
            // newer version); under Mono a modal window disables every other window: wait until it has gone.
            bool shown = false;
            while (started.ElapsedMilliseconds < 10000)
            {
                Pump(20);
                bool open = Application.OpenForms.OfType<PublicTool.Forms.UpdateDialog>().Any();
                shown |= open;
                if (!open && (shown || started.ElapsedMilliseconds > 6000))
                    break;
            }
        }

        private void CloseStrays(int limit)
        {
            foreach (Form form in Application.OpenForms.Cast<Form>().ToArray())
            {
                if (form == Form || form is DockContent || !form.Visible)
                    continue;
                Stopwatch open;
                if (!seen.TryGetValue(form, out open))
                    seen[form] = open = Stopwatch.StartNew();
                if (open.ElapsedMilliseconds < limit)
                    continue;
                strays.Add(form.GetType().FullName + " \"" + form.Text + "\"");
                seen.Remove(form);
                if (form.InvokeRequired)
                    form.BeginInvoke(new Action(form.Close));
                else
                    form.Close();
            }
        }

        public T Get<T>(string field)
        {
            return (T)typeof(MainForm).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public).GetValue(Form);
        }

        public object Call(string method, params object[] args)
        {
            return typeof(MainForm).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public).Invoke(Form, args);
        }

        public DockPanel DockPanel { get { return Get<DockPanel>("dockPanel"); } }

        public LabelDoc Doc { get { return (LabelDoc)DockPanel.ActiveDocument; } }

        public DrawArea Area { get { return Doc.GetDrawArea(); } }

        public void Click(string toolStripButton)
        {
            Call("Application_OnIdle", Form, EventArgs.Empty);
            Get<ToolStripItem>(toolStripButton).PerformClick();
            Pump(50);
        }

        public void Press(string button)
        {
            Call("Application_OnIdle", Form, EventArgs.Empty);
            Button control = Get<Button>(button);
            Assert.True(control.Enabled);
            Raise(control, "OnClick", EventArgs.Empty);
            Pump(50);
        }

        public void Add(string button, Point page)
        {
            Press(button);
            ClickCanvas(page);
        }

        // Raises a control's event as its window message would (OnClick, OnMouseDown, ...).
        public static void Raise(Control control, string onEvent, EventArgs e)
        {
            control.GetType().GetMethod(onEvent, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { e });
        }

        // A control lies wholly inside each of its parents, so it shows and takes the mouse.
        public static bool Shown(Control control)
        {
            for (; control.Parent != null; control = control.Parent)
            {
                if (!control.Parent.ClientRectangle.Contains(control.Bounds))
                    return false;
            }
            return true;
        }

        public static void MouseDown(Control control)
        {
            Raise(control, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0));
        }

        // The canvas client point over a page point, found through the canvas's own mouse mapping.
        public static Point ClientPoint(DrawArea area, Point page)
        {
            Point zero = area.BackTrackMouse(Point.Empty);
            Point client = new Point((int)((page.X - zero.X) * area.Zoom), (int)((page.Y - zero.Y) * area.Zoom));
            while (area.BackTrackMouse(client).X < page.X) client.X++;
            while (area.BackTrackMouse(client).X > page.X) client.X--;
            while (area.BackTrackMouse(client).Y < page.Y) client.Y++;
            while (area.BackTrackMouse(client).Y > page.Y) client.Y--;
            return client;
        }

        public void ClickCanvas(Point page, int clicks = 1)
        {
            Point c = ClientPoint(Area, page);
            MouseEventArgs e = new MouseEventArgs(MouseButtons.Left, clicks, c.X, c.Y, 0);
            Raise(Area, "OnMouseDown", e);
            Raise(Area, "OnMouseUp", e);
            if (clicks == 2)
                Raise(Area, "OnMouseDoubleClick", e);
            Pump(50);
        }

        // A key on the canvas as the message loop hands it on: ProcessCmdKey, then (KeyPreview) the form's KeyDown.
        public void Key(Keys keyData)
        {
            Area.Focus();
            Message m = Message.Create(Area.Handle, 0x100, (IntPtr)(keyData & Keys.KeyCode), IntPtr.Zero);
            if (!(bool)typeof(MainForm).GetMethod("ProcessCmdKey", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Form, new object[] { m, keyData }))
                Raise(Form, "OnKeyDown", new KeyEventArgs(keyData));
            Pump(20);
        }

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

        // When a form of type T opens (modal dialogs included), runs act on it once.
        public static void WhenDialog<T>(Action<T> act) where T : Form
        {
            WhenDialog(f => f is T, f => act((T)f));
        }

        public static void WhenDialog(Func<Form, bool> match, Action<Form> act)
        {
            Form[] before = Application.OpenForms.Cast<Form>().ToArray();
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 100 };
            Pending.Add(timer);
            Stopwatch watch = Stopwatch.StartNew();
            timer.Tick += (s, e) =>
            {
                Form form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => !before.Contains(f) && f.Visible && match(f));
                if (form == null && watch.ElapsedMilliseconds < 20000)
                    return;
                timer.Stop();
                timer.Dispose();
                Pending.Remove(timer);
                if (form != null)
                    act(form);
            };
            timer.Start();
        }

        // Answers the next message box; its text (kept by Mono's message box in a field) goes to Answered.
        public static string Answered;

        public static void Answer(DialogResult result)
        {
            Answered = null;
            WhenDialog(f => f.GetType().FullName.Contains("MessageBox"), f =>
            {
                Answered = string.Join(" ", f.GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Instance)
                    .Where(x => x.FieldType == typeof(string)).Select(x => x.GetValue(f)));
                f.DialogResult = result;
            });
        }

        private static readonly List<System.Windows.Forms.Timer> Pending = new List<System.Windows.Forms.Timer>();

        public static void Pump(int milliseconds)
        {
            Stopwatch watch = Stopwatch.StartNew();
            do
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
            while (watch.ElapsedMilliseconds < milliseconds);
        }

        public void Dispose()
        {
            foreach (System.Windows.Forms.Timer timer in Pending.ToArray())
            {
                timer.Stop();
                timer.Dispose();
            }
            Pending.Clear();
            watchdog.Stop();
            watchdog.Dispose();
            CloseStrays(0);
            foreach (IDockContent doc in DockPanel.Documents.ToArray())
            {
                ((LabelDoc)doc).Dirty = false;
            }
            Form.Dispose();
            Pump(50);
            MultiLingual.Default.WriteNodeValue("CreateNavigation", flags[0]);
            MultiLingual.Default.WriteNodeValue("AddElement", flags[1]);
            MultiLingual.Default.WriteNodeValue("Guide", flags[2]);
            if (strays.Count > 0)
                Assert.Fail("windows nobody answered: " + string.Join(", ", strays));
        }
    }

    public static class FileDialogs
    {
        // When Mono's open/save file dialog opens, types the path into its file name box and confirms.
        public static void Choose(string path)
        {
            // Where the folder it remembers (~/.mono/mwf_config) is gone, Mono's dialog starts on the Desktop and refuses
            // to save while that folder does not exist.
            System.IO.Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory));
            DesignerHost.WhenDialog(f => All(f).OfType<ComboBox>().Any(c => c.DropDownStyle == ComboBoxStyle.DropDown), f =>
            {
                All(f).OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = path;
                All(f).OfType<Button>().First(b => b.Text.Replace("&", "") == "Save" || b.Text.Replace("&", "") == "Open").PerformClick();
            });
        }

        private static IEnumerable<Control> All(Control parent)
        {
            return parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));
        }
    }
}
