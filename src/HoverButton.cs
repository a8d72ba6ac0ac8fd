/*
 * Hides the picture box's image while the pointer is over it and puts the saved image back when
 * the pointer leaves.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace SmarterMailMon
{
    public class HoverButton : PictureBox
    {
        private Image AlterImage;

        protected override void OnMouseEnter(EventArgs e)
        {
            AlterImage = this.Image;
            this.Image = null;
            base.OnMouseEnter(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            // An image assigned while the pointer is over the box is replaced by the saved one
            // here.
            this.Image = AlterImage;
            AlterImage = null;
            base.OnMouseLeave(e);
        }
    }
}
