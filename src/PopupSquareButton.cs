/*
 * Draws a two-pixel bevel border around a picture box, but only while the pointer is over it. The
 * bevel is raised, with light top-left and dark bottom-right edges, and turns sunken, with the
 * colours swapped, while the left button is held. Mouse enter, down and up draw the bevel at once
 * on a Graphics from CreateGraphics. Mouse leave instead invalidates, so the next ordinary paint
 * runs with IsMouseIn false and leaves the border out. Each colour feeds a solid outer pen and a
 * half-transparent inner pen.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SmarterMailMon
{
    public class PopupSquareButton : PictureBox
    {
        #region Private Members
        /// <summary>
        /// Pen 1 of each colour draws the outer ring and pen 2 the inner ring one pixel in. Both
        /// pens are rebuilt whenever that colour is set.
        /// </summary>
        private Pen LightPen1;
        private Pen LightPen2;
        private Pen DarkPen1;
        private Pen DarkPen2;

        protected bool IsMouseIn = false;
        #endregion

        public PopupSquareButton()
        {
            Init();
        }

        #region Private Methods
        protected void Init()
        {
            // Setting both colours here creates the pens that the getters and DrawLines read.
            LightColor = Color.Gray;
            DarkColor = Color.Black;
        }

        public Color LightColor
        {
            get
            {
                return LightPen1.Color;
            }
            set
            {
                LightPen1 = new Pen(value);
                // Same colour at alpha 128: Gray (128,128,128) gives ARGB (128,128,128,128) for
                // the inner line.
                LightPen2 = new Pen(Color.FromArgb(128, value.R, value.G, value.B));
            }
        }
        public Color DarkColor
        {
            get
            {
                return DarkPen1.Color;
            }
            set
            {
                DarkPen1 = new Pen(value);
                DarkPen2 = new Pen(Color.FromArgb(128, value.R, value.G, value.B));
            }
        }
        #endregion

        #region Protected Methods And Overrides
        protected override void OnMouseEnter(EventArgs e)
        {
            IsMouseIn = true;
            base.OnMouseEnter(e);
            OnPaint();
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            IsMouseIn = false;
            base.OnMouseLeave(e);
            this.Invalidate();
        }
        
        /// <summary>
        /// Paints the whole client rectangle right away instead of waiting for a queued paint, and
        /// disposes the Graphics afterwards.
        /// </summary>
        protected void OnPaint()
        {
            using (Graphics g = this.CreateGraphics())
                this.OnPaint(new PaintEventArgs(g, new Rectangle(0, 0, this.Width, this.Height)));
        }
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (IsMouseIn)
            {
                DrawLines(e.Graphics);
            }
        }
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            // Repaints so the bevel flips to sunken, because DrawLines reads the button state at
            // paint time.
            OnPaint();
        }
        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            OnPaint();
        }
        /// <summary>
        /// Outer lines run from 1 to Width-2 and leave the corner pixels bare. With Width 20 the
        /// top line spans x 1 to 18 and the right line sits at x 19.
        /// </summary>
        protected void DrawLines(Graphics g)
        {
            // Only the left button alone counts here; with another button also held, the bevel
            // draws raised.
            if (Control.MouseButtons == MouseButtons.Left)
            {
                // Dark
                g.DrawLine(DarkPen1, 1, 0, this.Width - 2, 0);
                g.DrawLine(DarkPen1, 0, 1, 0, this.Height - 2);
                g.DrawLine(DarkPen2, 1, 1, this.Width - 2, 1);
                g.DrawLine(DarkPen2, 1, 1, 1, this.Height - 2);
                // Light
                g.DrawLine(LightPen1, 1, this.Height - 1, this.Width - 2, this.Height - 1);
                g.DrawLine(LightPen1, this.Width - 1, 1, this.Width - 1, this.Height - 2);
                g.DrawLine(LightPen2, 1, this.Height - 2, this.Width - 2, this.Height - 2);
                g.DrawLine(LightPen2, this.Width - 2, 1, this.Width - 2, this.Height - 2);
            }
            else
            {
                // Light
                g.DrawLine(LightPen1, 1, 0, this.Width - 2, 0);
                g.DrawLine(LightPen1, 0, 1, 0, this.Height - 2);
                g.DrawLine(LightPen2, 1, 1, this.Width - 2, 1);
                g.DrawLine(LightPen2, 1, 1, 1, this.Height - 2);
                // Dark
                g.DrawLine(DarkPen1, 1, this.Height - 1, this.Width - 2, this.Height - 1);
                g.DrawLine(DarkPen1, this.Width - 1, 1, this.Width - 1, this.Height - 2);
                g.DrawLine(DarkPen2, 1, this.Height - 2, this.Width - 2, this.Height - 2);
                g.DrawLine(DarkPen2, this.Width - 2, 1, this.Width - 2, this.Height - 2);
            }
        }
        #endregion
    }
}
