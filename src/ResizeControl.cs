/*
 * Drags the parent control to follow the pointer while the left button is held on this panel.
 * Mouse down records the pointer's offset from the parent's location and starts a 50 ms timer. On
 * each tick where the flag is set and the left button is still down, the parent moves to the
 * pointer position minus that offset, clamped against the working area's right and bottom edges.
 * Mouse up stops the timer.
 */
using System.Drawing;
using System.Windows.Forms;
using System.Timers;

namespace SmarterMailMon
{
    public class ResizeControl : Panel
    {
        protected bool _MouseDown;
        protected System.Timers.Timer tmr;
        protected Point FormOffset;
        public int MinWidth;
        public int MinHeight;

        public ResizeControl()
        {
            tmr = new System.Timers.Timer(50);
            Init();
        }

        protected void Init()
        {
            this.Cursor = Cursors.SizeNWSE;
            tmr.Elapsed += new ElapsedEventHandler(tmr_Elapsed);
        }
        protected void SetSize()
        {
            SetFormLoc(FormOffset);
        }
        protected override void OnMouseUp(MouseEventArgs e)
        {
            tmr.Stop();
            _MouseDown = false;
            base.OnMouseUp(e);
        }
        private void tmr_Elapsed(object sender, ElapsedEventArgs e)
        {
            if (_MouseDown)
            {
                if (Control.MouseButtons == MouseButtons.Left)
                {
                    SetSize();
                }
            }
        }
        protected override void OnMouseDown(MouseEventArgs e)
        {
            // With the pointer at (500,300) and the parent at (400,250), the offset is (100,50).
            // If the pointer later sits at (600,320), the parent is placed at (500,270).
            FormOffset = SubtractPoints(Control.MousePosition, this.Parent.Location);
            _MouseDown = true;
            tmr.Start();
            base.OnMouseDown(e);
        }

        private void SetFormLoc(Point formOffset)
        {
            SetFormLoc(Control.MousePosition, formOffset);
        }

        private void SetFormLoc(Point p, Point formOffset)
        {
            Point newPoint = SubtractPoints(p, formOffset);
            // Keeps at least MinWidth pixels between the new left edge and the working area's
            // right edge. With a right edge of 1920, MinWidth 200 and X 1800, X becomes 1720.
            if ((SystemInformation.WorkingArea.Right - newPoint.X) < this.MinWidth)
            {
                newPoint.X = SystemInformation.WorkingArea.Right - this.MinWidth;
            }
            if ((SystemInformation.WorkingArea.Bottom - newPoint.Y) < this.MinHeight)
            {
                newPoint.Y = SystemInformation.WorkingArea.Bottom - this.MinHeight;
            }
            this.Parent.Location = newPoint;
        }

        private Size SubtractPoints(Size p1, Point p2)
        {
            return new Size(p1.Width - p2.X, p1.Height - p2.Y);
        }

        private Point SubtractPoints(Point p1, Point p2)
        {
            return new Point(p1.X - p2.X, p1.Y - p2.Y);
        }
    }
}
