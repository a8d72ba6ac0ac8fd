// Stand-in for the Xceed SmartUI task-pane library, which cannot be had here. Written from the
// program's own calls: a pane that lists groups with their items, collapses and expands a group
// when its header is clicked, and reports a click on an item to its group. It checks no licence.
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Xceed.SmartUI
{
	public class Licenser
	{
		/// <summary>
		/// Only held; the stand-in checks nothing.
		/// </summary>
		public static string LicenseKey;
	}

	public class SmartItemClickEventArgs : EventArgs
	{
	}

	public delegate void SmartItemClickEventHandler(object sender, SmartItemClickEventArgs e);

	/// <summary>
	/// A group of the pane, or an item under a group.
	/// </summary>
	public class SmartItem
	{
		private string text = string.Empty;
		private bool expanded = true;
		internal SmartItem ParentItem;
		internal Control Pane;
		public SmartItemCollection Items;

		/// <summary>
		/// Raised on a group when one of its items is clicked.
		/// </summary>
		public event SmartItemClickEventHandler ItemClick;

		public SmartItem()
		{
			Items = new SmartItemCollection(this, null);
		}

		public SmartItem(string text) : this()
		{
			this.text = text;
		}

		public string Text
		{
			get { return text; }
			set
			{
				text = value;
				Redraw();
			}
		}

		public bool Expanded
		{
			get { return expanded; }
			set
			{
				if (expanded != value)
				{
					expanded = value;
					OnExpandedChanged(EventArgs.Empty);
					Redraw();
				}
			}
		}

		/// <summary>
		/// The pane that shows this item, or null while it is in none.
		/// </summary>
		public Control TaskPane
		{
			get { return ParentItem != null ? ParentItem.TaskPane : Pane; }
		}

		protected virtual void OnExpandedChanged(EventArgs e)
		{
		}

		public void PerformClick()
		{
			if (ParentItem != null && ParentItem.ItemClick != null)
				ParentItem.ItemClick(ParentItem, new SmartItemClickEventArgs());
		}

		internal void Redraw()
		{
			Control pane = TaskPane;
			if (pane != null)
				pane.Invalidate();
		}
	}

	public class SmartItemCollection : CollectionBase
	{
		private SmartItem owner;
		private Control pane;

		internal SmartItemCollection(SmartItem owner, Control pane)
		{
			this.owner = owner;
			this.pane = pane;
		}

		public SmartItem this[int index]
		{
			get { return (SmartItem)List[index]; }
		}

		public int Add(SmartItem item)
		{
			item.ParentItem = owner;
			item.Pane = pane;
			int index = List.Add(item);
			item.Redraw();
			return index;
		}

		public int Add(string text)
		{
			return Add(new SmartItem(text));
		}

		protected override void OnClearComplete()
		{
			if (pane != null)
				pane.Invalidate();
		}
	}

	namespace Controls.ExplorerTaskPane
	{
		public class SmartExplorerTaskPane : Control
		{
			private const int Gap = 8;
			private const int HeaderHeight = 24;
			private const int ItemHeight = 20;
			public SmartItemCollection Items;

			private delegate bool RowHandler(SmartItem item, Rectangle bounds);

			public SmartExplorerTaskPane(IContainer container)
			{
				if (container != null)
					container.Add(this);
				Items = new SmartItemCollection(null, this);
				SetStyle(ControlStyles.DoubleBuffer | ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.ResizeRedraw, true);
				BackColor = Color.FromArgb(214, 223, 247);
			}

			/// <summary>
			/// Hands each shown row to the handler, top to bottom, until it returns true.
			/// </summary>
			private void EachRow(RowHandler handler)
			{
				int y = Gap;
				foreach (SmartItem group in Items)
				{
					if (handler(group, new Rectangle(Gap, y, Width - 2 * Gap, HeaderHeight)))
						return;
					y += HeaderHeight;
					if (group.Expanded)
					{
						foreach (SmartItem item in group.Items)
						{
							if (handler(item, new Rectangle(Gap, y, Width - 2 * Gap, ItemHeight)))
								return;
							y += ItemHeight;
						}
					}
					y += Gap;
				}
			}

			protected override void OnPaint(PaintEventArgs e)
			{
				base.OnPaint(e);
				Font bold = new Font(Font, FontStyle.Bold);
				EachRow(delegate(SmartItem item, Rectangle bounds)
				{
					if (item.ParentItem == null)
					{
						e.Graphics.FillRectangle(Brushes.RoyalBlue, bounds);
						TextRenderer.DrawText(e.Graphics, item.Text, bold, bounds, Color.White, TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
						TextRenderer.DrawText(e.Graphics, item.Expanded ? "-" : "+", Font, bounds, Color.White, TextFormatFlags.VerticalCenter | TextFormatFlags.Right);
					}
					else
					{
						e.Graphics.FillRectangle(Brushes.White, bounds);
						TextRenderer.DrawText(e.Graphics, item.Text, Font, Rectangle.Inflate(bounds, -Gap, 0), Color.Navy, TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
					}
					return false;
				});
				bold.Dispose();
			}

			protected override void OnMouseClick(MouseEventArgs e)
			{
				base.OnMouseClick(e);
				EachRow(delegate(SmartItem item, Rectangle bounds)
				{
					if (!bounds.Contains(e.Location))
						return false;
					if (item.ParentItem == null)
						item.Expanded = !item.Expanded;
					else
						item.PerformClick();
					return true;
				});
			}
		}
	}
}
