using System;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using DrawToolLib;

namespace NorviTra.Tests.Canvas
{
    /// <summary>
    /// A DrawArea whose mouse input and modifier keys the tests drive.
    /// </summary>
    public class TestDrawArea : DrawArea
    {
        public Keys Modifiers;

        protected override Keys ModifierKeysState
        {
            get { return Modifiers; }
        }

        public void MouseDownAt(Point client)
        {
            OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, client.X, client.Y, 0));
        }

        public void MouseMoveTo(Point client)
        {
            OnMouseMove(new MouseEventArgs(MouseButtons.Left, 0, client.X, client.Y, 0));
        }

        public void MouseUpAt(Point client)
        {
            OnMouseUp(new MouseEventArgs(MouseButtons.Left, 1, client.X, client.Y, 0));
        }

        public void DoubleClickAt(Point client)
        {
            OnMouseDoubleClick(new MouseEventArgs(MouseButtons.Left, 2, client.X, client.Y, 0));
        }

        /// <summary>The client point the canvas maps to a page point (searched through its own mouse mapping).</summary>
        public Point ForwardTrack(Point page)
        {
            Point zero = BackTrackMouse(Point.Empty);
            Point client = new Point((int)((page.X - zero.X) * Zoom), (int)((page.Y - zero.Y) * Zoom));
            while (BackTrackMouse(client).X < page.X) client.X++;
            while (BackTrackMouse(client).X > page.X) client.X--;
            while (BackTrackMouse(client).Y < page.Y) client.Y++;
            while (BackTrackMouse(client).Y > page.Y) client.Y--;
            return client;
        }

        /// <summary>Press at one page point, move, release at another.</summary>
        public void Drag(Point pageFrom, Point pageTo)
        {
            MouseDownAt(ForwardTrack(pageFrom));
            MouseMoveTo(ForwardTrack(new Point((pageFrom.X + pageTo.X) / 2, (pageFrom.Y + pageTo.Y) / 2)));
            MouseMoveTo(ForwardTrack(pageTo));
            MouseUpAt(ForwardTrack(pageTo));
        }

        public void Click(Point page)
        {
            MouseDownAt(ForwardTrack(page));
            MouseUpAt(ForwardTrack(page));
        }

        /// <summary>The whole label as Save2XML writes it.</summary>
        public string Xml()
        {
            using (MemoryStream stream = new MemoryStream())
            {
                Save2XML(stream);
                return Encoding.UTF8.GetString(stream.ToArray());
            }
        }
    }

    /// <summary>
    /// A shown Form holding a TestDrawArea.
    /// </summary>
    public sealed class CanvasHost : IDisposable
    {
        public Form Form { get; private set; }
        public TestDrawArea Area { get; private set; }

        public CanvasHost()
        {
            Form = new Form();
            Form.ClientSize = new Size(700, 500);
            Area = new TestDrawArea();
            Area.Dock = DockStyle.Fill;
            Form.Controls.Add(Area);
            Form.Show();
            Application.DoEvents();
        }

        public DrawRectangle AddRectangle(int x, int y, int width, int height)
        {
            DrawRectangle r = new DrawRectangle(x, y, width, height);
            Area.GraphicsList.Add(r);
            return r;
        }

        public void Select(DrawObject first, params DrawObject[] others)
        {
            Area.GraphicsList.UnselectAll();
            first.SetSelected(true);
            first.SetFirstSelected(true);
            foreach (DrawObject obj in others)
                obj.SetSelected(true);
        }

        public void Dispose()
        {
            Form.Close();
            Form.Dispose();
        }
    }
}
