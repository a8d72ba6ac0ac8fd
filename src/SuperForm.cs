/*
 * Provides a borderless, always-on-top window whose outline is a rectangle with pixel-shaped
 * corner areas cut away, and which appears and disappears by animating Opacity instead of showing
 * or hiding. The constructor builds the controls, then InitRegions precomputes the corner shapes
 * from control positions. RenderRegion joins those shapes with the current size through
 * ExcludeRegions whenever the form is shown or resized. Resize and move handlers keep the right
 * and bottom edges on the working area's bottom-right corner. Closing goes through
 * RunClosingCheck, which saves state and then calls the static ExitApp.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Text;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;

namespace SmarterMailMon
{
	public class SuperForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Static, so it is shared by every instance; ExitApp sets it, and RunClosingCheck then
		/// returns at once without saving again.
		/// </summary>
		public static bool ShuttingDown = false;
		/// <summary>
		/// Serializes Fade calls on one form, so two fades run one after the other instead of
		/// interleaving opacity writes.
		/// </summary>
		private object fadeLocker = new object();

		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Durations in milliseconds used by HideMe and ShowMe; MaxOpacity is the level ShowMe
		/// fades up to.
		/// </summary>
		public double FadeInTime_ms = 200;
		public double FadeOutTime_ms = 180;
		public double MaxOpacity = 1;

		private System.Windows.Forms.ContextMenu contextMenu1;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.MenuItem menuItem2;
		private System.Windows.Forms.MenuItem menuItem3;
		private System.Windows.Forms.Panel pnlTopRight;
		protected ResizeControl pnlTopLeft;
		protected System.Windows.Forms.Panel pnlUserSpace;
		private System.Windows.Forms.Panel pnlTopButtons;
		private System.Windows.Forms.Panel pnlBottomLeft;
		private System.Windows.Forms.Panel pnlBottomRight;
		private System.Windows.Forms.Panel pnlBottom;
		private System.Windows.Forms.Panel pnlLeftSide;
		private System.Windows.Forms.Panel pnlRightSide;
		private System.Windows.Forms.Panel pnlTopFatBar;
		private System.Windows.Forms.Panel pnlTopSkinnyBar;
		private PopupSquareButton pbMinimize;
		private PopupSquareButton pbClose;
		public HoverButton pbSettings;
		public HoverButton pbRefresh;
		private System.Windows.Forms.ToolTip toolTip1;
		private System.Windows.Forms.Panel panel1;
		public HoverButton btnHelp;
		public HoverButton btnAccounts;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.Panel panel3;
		private System.Windows.Forms.MenuItem menuItem4;
		/// <summary>
		/// Built once by InitRegions in form coordinates; rgnTopRight is kept at x 0 and moved to
		/// the right edge only while ExcludeRegions runs.
		/// </summary>
		public Region rgnTopLeft;
		public Region rgnTopRight;
		public Region rgnTopMiddle;
		/// <summary>
		/// SetButtonProps applies these at load, replacing the designer's gray and black button
		/// colours.
		/// </summary>
		private Color LightButtonColor = Color.FromArgb(223,232,245);
		private Color DarkButtonColor = Color.FromArgb(170, 190, 217);
		private Size LastSize = Size.Empty;
		/// <summary>
		/// When true, the next MaskRegion call writes every excluded rectangle to a text file,
		/// opens it, and clears the flag, so it dumps only once.
		/// </summary>
		public bool DumpMaskRegions = false;

		public SuperForm()
		{
			InitializeComponent();
			// Must follow InitializeComponent, because it reads pnlTopLeft.Location and
			// pnlTopButtons.Left.
			InitRegions();
			this.SetStyle(ControlStyles.DoubleBuffer | ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint, true  );
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(SuperForm));
			this.contextMenu1 = new System.Windows.Forms.ContextMenu();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.menuItem2 = new System.Windows.Forms.MenuItem();
			this.menuItem4 = new System.Windows.Forms.MenuItem();
			this.menuItem3 = new System.Windows.Forms.MenuItem();
			this.pnlTopLeft = new ResizeControl();
			this.pnlTopRight = new System.Windows.Forms.Panel();
			this.pbClose = new PopupSquareButton();
			this.pbMinimize = new PopupSquareButton();
			this.pnlLeftSide = new System.Windows.Forms.Panel();
			this.pnlRightSide = new System.Windows.Forms.Panel();
			this.pnlUserSpace = new System.Windows.Forms.Panel();
			this.pnlTopButtons = new System.Windows.Forms.Panel();
			this.pnlTopFatBar = new System.Windows.Forms.Panel();
			this.panel1 = new System.Windows.Forms.Panel();
			this.pbRefresh = new HoverButton();
			this.pbSettings = new HoverButton();
			this.pnlBottom = new System.Windows.Forms.Panel();
			this.pnlBottomLeft = new System.Windows.Forms.Panel();
			this.pnlBottomRight = new System.Windows.Forms.Panel();
			this.pnlTopSkinnyBar = new System.Windows.Forms.Panel();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.btnHelp = new HoverButton();
			this.btnAccounts = new HoverButton();
			this.panel2 = new System.Windows.Forms.Panel();
			this.panel3 = new System.Windows.Forms.Panel();
			this.pnlTopRight.SuspendLayout();
			this.SuspendLayout();
			// 
			// contextMenu1
			// 
			this.contextMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						 this.menuItem1,
																						 this.menuItem2,
																						 this.menuItem4,
																						 this.menuItem3});
			// 
			// menuItem1
			// 
			this.menuItem1.Index = 0;
			this.menuItem1.Text = "Hide";
			this.menuItem1.Click += new System.EventHandler(this.menuItem1_Click);
			// 
			// menuItem2
			// 
			this.menuItem2.Index = 1;
			this.menuItem2.Text = "Show";
			this.menuItem2.Click += new System.EventHandler(this.menuItem2_Click);
			// 
			// menuItem4
			// 
			this.menuItem4.Index = 2;
			this.menuItem4.Text = "-";
			// 
			// menuItem3
			// 
			this.menuItem3.Index = 3;
			this.menuItem3.Text = "E&xit";
			this.menuItem3.Click += new System.EventHandler(this.menuItem3_Click);
			// 
			// pnlTopLeft
			// 
			this.pnlTopLeft.BackgroundImage = (Image)resources.GetObject("pnlTopLeft.BackgroundImage");
			this.pnlTopLeft.Cursor = System.Windows.Forms.Cursors.SizeNWSE;
			this.pnlTopLeft.Location = new System.Drawing.Point(0, 20);
			this.pnlTopLeft.Name = "pnlTopLeft";
			this.pnlTopLeft.Size = new System.Drawing.Size(19, 19);
			this.pnlTopLeft.TabIndex = 0;
			this.pnlTopLeft.Paint += new System.Windows.Forms.PaintEventHandler(this.pnlTopLeft_Paint);
			// 
			// pnlTopRight
			// 
			this.pnlTopRight.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.pnlTopRight.BackgroundImage = (Image)resources.GetObject("pnlTopRight.BackgroundImage");
			this.pnlTopRight.Controls.Add(this.pbClose);
			this.pnlTopRight.Controls.Add(this.pbMinimize);
			this.pnlTopRight.Location = new System.Drawing.Point(265, 0);
			this.pnlTopRight.Name = "pnlTopRight";
			this.pnlTopRight.Size = new System.Drawing.Size(42, 26);
			this.pnlTopRight.TabIndex = 2;
			// 
			// pbClose
			// 
			this.pbClose.DarkColor = System.Drawing.Color.Black;
			this.pbClose.Image = (Image)resources.GetObject("pbClose.Image");
			this.pbClose.LightColor = System.Drawing.Color.Gray;
			this.pbClose.Location = new System.Drawing.Point(23, 6);
			this.pbClose.Name = "pbClose";
			this.pbClose.Size = new System.Drawing.Size(15, 15);
			this.pbClose.TabIndex = 1;
			this.pbClose.TabStop = false;
			this.pbClose.Click += new System.EventHandler(this.pbClose_Click);
			// 
			// pbMinimize
			// 
			this.pbMinimize.DarkColor = System.Drawing.Color.Black;
			this.pbMinimize.Image = (Image)resources.GetObject("pbMinimize.Image");
			this.pbMinimize.LightColor = System.Drawing.Color.Gray;
			this.pbMinimize.Location = new System.Drawing.Point(8, 6);
			this.pbMinimize.Name = "pbMinimize";
			this.pbMinimize.Size = new System.Drawing.Size(15, 15);
			this.pbMinimize.TabIndex = 0;
			this.pbMinimize.TabStop = false;
			this.pbMinimize.Click += new System.EventHandler(this.pbMinimize_Click);
			// 
			// pnlLeftSide
			// 
			this.pnlLeftSide.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left)));
			this.pnlLeftSide.BackgroundImage = (Image)resources.GetObject("pnlLeftSide.BackgroundImage");
			this.pnlLeftSide.Location = new System.Drawing.Point(0, 32);
			this.pnlLeftSide.Name = "pnlLeftSide";
			this.pnlLeftSide.Size = new System.Drawing.Size(6, 352);
			this.pnlLeftSide.TabIndex = 4;
			// 
			// pnlRightSide
			// 
			this.pnlRightSide.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.pnlRightSide.BackgroundImage = (Image)resources.GetObject("pnlRightSide.BackgroundImage");
			this.pnlRightSide.Location = new System.Drawing.Point(300, 0);
			this.pnlRightSide.Name = "pnlRightSide";
			this.pnlRightSide.Size = new System.Drawing.Size(7, 400);
			this.pnlRightSide.TabIndex = 5;
			// 
			// pnlUserSpace
			// 
			this.pnlUserSpace.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.pnlUserSpace.BackColor = System.Drawing.SystemColors.Control;
			this.pnlUserSpace.Location = new System.Drawing.Point(5, 26);
			this.pnlUserSpace.Name = "pnlUserSpace";
			this.pnlUserSpace.Size = new System.Drawing.Size(295, 352);
			this.pnlUserSpace.TabIndex = 6;
			// 
			// pnlTopButtons
			// 
			this.pnlTopButtons.BackgroundImage = (Image)resources.GetObject("pnlTopButtons.BackgroundImage");
			this.pnlTopButtons.Location = new System.Drawing.Point(48, 0);
			this.pnlTopButtons.Name = "pnlTopButtons";
			this.pnlTopButtons.Size = new System.Drawing.Size(34, 26);
			this.pnlTopButtons.TabIndex = 7;
			// 
			// pnlTopFatBar
			// 
			this.pnlTopFatBar.BackgroundImage = (Image)resources.GetObject("pnlTopFatBar.BackgroundImage");
			this.pnlTopFatBar.Location = new System.Drawing.Point(80, 0);
			this.pnlTopFatBar.Name = "pnlTopFatBar";
			this.pnlTopFatBar.Size = new System.Drawing.Size(75, 26);
			this.pnlTopFatBar.TabIndex = 8;
			// 
			// panel1
			// 
			this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.panel1.BackgroundImage = (Image)resources.GetObject("panel1.BackgroundImage");
			this.panel1.Cursor = System.Windows.Forms.Cursors.Hand;
			this.panel1.Location = new System.Drawing.Point(158, 4);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(108, 19);
			this.panel1.TabIndex = 0;
			this.panel1.Click += new System.EventHandler(this.panel1_Click);
			this.panel1.Paint += new System.Windows.Forms.PaintEventHandler(this.panel1_Paint);
			// 
			// pbRefresh
			// 
			this.pbRefresh.BackgroundImage = (Image)resources.GetObject("pbRefresh.BackgroundImage");
			this.pbRefresh.Image = (Image)resources.GetObject("pbRefresh.Image");
			this.pbRefresh.Location = new System.Drawing.Point(91, 4);
			this.pbRefresh.Name = "pbRefresh";
			this.pbRefresh.Size = new System.Drawing.Size(19, 19);
			this.pbRefresh.TabIndex = 1;
			this.pbRefresh.TabStop = false;
			this.toolTip1.SetToolTip(this.pbRefresh, "Refresh");
			// 
			// pbSettings
			// 
			this.pbSettings.BackgroundImage = (Image)resources.GetObject("pbSettings.BackgroundImage");
			this.pbSettings.Image = (Image)resources.GetObject("pbSettings.Image");
			this.pbSettings.Location = new System.Drawing.Point(70, 4);
			this.pbSettings.Name = "pbSettings";
			this.pbSettings.Size = new System.Drawing.Size(19, 19);
			this.pbSettings.TabIndex = 0;
			this.pbSettings.TabStop = false;
			this.toolTip1.SetToolTip(this.pbSettings, "Settings");
			// 
			// pnlBottom
			// 
			this.pnlBottom.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.pnlBottom.BackgroundImage = (Image)resources.GetObject("pnlBottom.BackgroundImage");
			this.pnlBottom.Location = new System.Drawing.Point(0, 377);
			this.pnlBottom.Name = "pnlBottom";
			this.pnlBottom.Size = new System.Drawing.Size(303, 7);
			this.pnlBottom.TabIndex = 0;
			// 
			// pnlBottomLeft
			// 
			this.pnlBottomLeft.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
			this.pnlBottomLeft.BackgroundImage = (Image)resources.GetObject("pnlBottomLeft.BackgroundImage");
			this.pnlBottomLeft.Location = new System.Drawing.Point(0, 377);
			this.pnlBottomLeft.Name = "pnlBottomLeft";
			this.pnlBottomLeft.Size = new System.Drawing.Size(6, 7);
			this.pnlBottomLeft.TabIndex = 9;
			// 
			// pnlBottomRight
			// 
			this.pnlBottomRight.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.pnlBottomRight.BackgroundImage = (Image)resources.GetObject("pnlBottomRight.BackgroundImage");
			this.pnlBottomRight.Location = new System.Drawing.Point(300, 377);
			this.pnlBottomRight.Name = "pnlBottomRight";
			this.pnlBottomRight.Size = new System.Drawing.Size(7, 7);
			this.pnlBottomRight.TabIndex = 10;
			// 
			// pnlTopSkinnyBar
			// 
			this.pnlTopSkinnyBar.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.pnlTopSkinnyBar.BackgroundImage = (Image)resources.GetObject("pnlTopSkinnyBar.BackgroundImage");
			this.pnlTopSkinnyBar.Location = new System.Drawing.Point(8, 20);
			this.pnlTopSkinnyBar.Name = "pnlTopSkinnyBar";
			this.pnlTopSkinnyBar.Size = new System.Drawing.Size(235, 6);
			this.pnlTopSkinnyBar.TabIndex = 3;
			// 
			// btnHelp
			// 
			this.btnHelp.BackgroundImage = (Image)resources.GetObject("btnHelp.BackgroundImage");
			this.btnHelp.Image = (Image)resources.GetObject("btnHelp.Image");
			this.btnHelp.Location = new System.Drawing.Point(133, 4);
			this.btnHelp.Name = "btnHelp";
			this.btnHelp.Size = new System.Drawing.Size(19, 19);
			this.btnHelp.TabIndex = 0;
			this.btnHelp.TabStop = false;
			this.toolTip1.SetToolTip(this.btnHelp, "Help / About");
			// 
			// btnAccounts
			// 
			this.btnAccounts.BackgroundImage = (Image)resources.GetObject("btnAccounts.BackgroundImage");
			this.btnAccounts.Image = (Image)resources.GetObject("btnAccounts.Image");
			this.btnAccounts.Location = new System.Drawing.Point(112, 4);
			this.btnAccounts.Name = "btnAccounts";
			this.btnAccounts.Size = new System.Drawing.Size(19, 19);
			this.btnAccounts.TabIndex = 11;
			this.btnAccounts.TabStop = false;
			this.toolTip1.SetToolTip(this.btnAccounts, "Accounts");
			// 
			// panel2
			// 
			this.panel2.BackgroundImage = (Image)resources.GetObject("panel2.BackgroundImage");
			this.panel2.Location = new System.Drawing.Point(153, 0);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(3, 26);
			this.panel2.TabIndex = 12;
			// 
			// panel3
			// 
			this.panel3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.panel3.BackgroundImage = (Image)resources.GetObject("panel3.BackgroundImage");
			this.panel3.Location = new System.Drawing.Point(156, 0);
			this.panel3.Name = "panel3";
			this.panel3.Size = new System.Drawing.Size(109, 26);
			this.panel3.TabIndex = 0;
			// 
			// SuperForm
			// 
			this.AutoScale = false;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.SystemColors.Control;
			this.ClientSize = new System.Drawing.Size(307, 384);
			this.ContextMenu = this.contextMenu1;
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.panel3);
			this.Controls.Add(this.panel2);
			this.Controls.Add(this.btnAccounts);
			this.Controls.Add(this.btnHelp);
			this.Controls.Add(this.pbRefresh);
			this.Controls.Add(this.pbSettings);
			this.Controls.Add(this.pnlTopLeft);
			this.Controls.Add(this.pnlBottomLeft);
			this.Controls.Add(this.pnlBottomRight);
			this.Controls.Add(this.pnlBottom);
			this.Controls.Add(this.pnlTopButtons);
			this.Controls.Add(this.pnlTopRight);
			this.Controls.Add(this.pnlTopFatBar);
			this.Controls.Add(this.pnlRightSide);
			this.Controls.Add(this.pnlLeftSide);
			this.Controls.Add(this.pnlTopSkinnyBar);
			this.Controls.Add(this.pnlUserSpace);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Name = "SuperForm";
			this.Opacity = 0;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Text = "Form1";
			this.TopMost = true;
			this.Resize += new System.EventHandler(this.Form1_Resize);
			this.Load += new System.EventHandler(this.Form1_Load);
			this.LocationChanged += new System.EventHandler(this.SuperForm_LocationChanged);
			this.Paint += new System.Windows.Forms.PaintEventHandler(this.SuperForm_Paint);
			this.pnlTopRight.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		public void FadeMT(double endOpacity, double milliseconds)
		{
			// The start opacity is read now, on the caller's thread, so a fade that waits behind
			// the lock still starts from the opacity at call time.
			FadeMT(this.Opacity, endOpacity, milliseconds);
		}
		/// <summary>
		/// Each thread fades with its own call's arguments. It is a background thread, so it does
		/// not keep the process alive.
		/// </summary>
		public void FadeMT(double startOpacity, double endOpacity, double milliseconds)
		{
			Thread t = new Thread(delegate() { Fade(startOpacity, endOpacity, milliseconds); });
			t.IsBackground = true;
			Form1.ThreadPool.Add(t);
			t.Start();
		}

		/// <summary>
		/// Runs on the calling thread and returns only when the fade ends; HideMe and ShowMe use
		/// this overload.
		/// </summary>
		private void Fade(double endOpacity, double milliseconds)
		{
			Fade(this.Opacity, endOpacity, milliseconds);
		}

		private void Fade(double startOpacity, double endOpacity, double milliseconds)
		{
			lock (fadeLocker)
			{
				// Linear, clock-based fade: with start 0, end 1 and 200 ms, at 50 ms elapsed
				// Opacity = 1 × 0.25 + 0 = 0.25. A slow step skips ahead rather than stretching
				// the fade. With milliseconds of zero or less, the first check sets the end value
				// at once.
				double delta = endOpacity - startOpacity;
				DateTime start = DateTime.Now;
				while (true)
				{
					double elapsed = (DateTime.Now - start).TotalMilliseconds;
					if (elapsed >= milliseconds)
					{
						// The last step assigns endOpacity exactly, so later tests such as Opacity
						// == 0 hold after a fade out.
						this.Opacity = endOpacity;
						break;
					}
					this.Opacity = delta * (elapsed / milliseconds) + startOpacity;
					Thread.Sleep(15);
				}
			}
		}

		private void menuItem3_Click(object sender, System.EventArgs e)
		{
			ExitApp();
		}
		public static void TestLog(string text)
		{
			Tracker.Log(text);
		}
		public bool RunClosingCheck()
		{
			if (SuperForm.ShuttingDown) 
			{
				TestLog("ShuttingDown is true");
				return true;
			}
			else
			{
				TestLog("ShuttingDown is false");
				TestLog("Starting RunClosingCheck()");
				// Settings and the account list are saved before ExitApp, which ends the
				// application.
				Form1.Settings.MainFormSize = this.Size;
				Form1.Settings.Save();
				// A failed save, including a failed cast when this form is not a Form1, is logged
				// and does not stop the exit.
				try
				{
					((Form1)this).AccountList.Save();
				}
				catch (Exception ex)
				{
					Form1.LogError("Failed to save the account list on application exit", ex);
				}
				TestLog("Test if HasShutdownStarted");
				SuperForm.ExitApp();
				TestLog("Test if HasShutdownStarted");
				return true;
			}
			
		}
		public static void ExitApp()
		{
			// The flag is set first so that any RunClosingCheck reached during shutdown skips
			// saving.
			SuperForm.ShuttingDown = true;
			TestLog("Exiting app (start)");
			FileDeleter.DeleteAllFiles();
			Tracker.Log("EXITING APP", 0, 1);
			Application.Exit();
		}
		public void DockInCorner()
		{
			// Resizes so the right and bottom edges meet the working area: with its right at 1280,
			// bottom at 1000 and location (973, 616), the size becomes 307 × 384.
			Size = new Size(SystemInformation.WorkingArea.Right - Location.X, SystemInformation.WorkingArea.Bottom - Location.Y);
		}
		public bool IsVisible
		{
			get
			{
				// Hidden means opacity 0; the window itself stays shown.
				return !(Opacity == 0);
			}
		}
		public void ToggleVisible()
		{
			if (this.Opacity == 0)
			{
				ShowMe();
			}
			else
			{
				this.HideMe();
			}
		}
		public void HideMe()
		{
			HideMe(true);
		}
		public void HideMe(bool fade)
		{
			if (fade)
			{
				Fade(0, FadeOutTime_ms);
			}
			else
			{
				this.Opacity = 0;
			}
		}
		public void ShowMe()
		{
			// The window shape is rebuilt after the fade-in finishes.
			Fade(MaxOpacity, FadeInTime_ms);
			RenderRegion();
		}
		private void menuItem1_Click(object sender, System.EventArgs e)
		{
			HideMe();
		}

		private void menuItem2_Click(object sender, System.EventArgs e)
		{
			ShowMe();
		}

		private void Form1_Load(object sender, System.EventArgs e)
		{
			// Puts the form in the bottom-right corner of the working area using its designer
			// size.
			this.Location = new Point(SystemInformation.WorkingArea.Right - this.Size.Width, SystemInformation.WorkingArea.Bottom - this.Size.Height);
			this.SetButtonProps();
			this.RenderResizer();
			this.pnlTopLeft.MinWidth = 305;
			this.pnlTopLeft.MinHeight = 80;

		}

		/// <summary>
		/// Applied at load, overriding the colours set in InitializeComponent.
		/// </summary>
		private void SetButtonProps()
		{
			this.pbMinimize.LightColor = LightButtonColor;
			this.pbMinimize.DarkColor = DarkButtonColor;
			this.pbClose.LightColor = LightButtonColor;
			this.pbClose.DarkColor = DarkButtonColor;
		}
		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint (e);
		}

		private void RenderRegion()
		{
			// The shape starts as the whole form rectangle, and the corner areas are removed from
			// it.
			Region rgn = new Region(new System.Drawing.Rectangle(0, 0, this.Width, this.Height));
			ExcludeRegions(rgn);
			
			this.Region = rgn;
		}
		public void MaskRegion(Region rgn, Image mask, Color excludeColor, int xOffset, int yOffset)
		{
			// The cast throws if the image is not a Bitmap.
			MaskRegion(rgn, (Bitmap)mask, excludeColor, xOffset, yOffset);
		}

		public void MaskRegion(Region rgn, Image mask, Color excludeColor)
		{
			MaskRegion(rgn, (Bitmap)mask, excludeColor, 0, 0);
		}

		private void button1_Click(object sender, System.EventArgs e)
		{
			ExitApp();
		}

		/// <summary>
		/// Scans the mask row by row and turns each horizontal run of excludeColor pixels into a
		/// one-pixel-high rectangle removed from rgn. For example, if row 2 matches at x 3 to 5 and
		/// not at 6, the rectangle is (3 + xOffset, 2 + yOffset, 3, 1). Color's == also compares
		/// whether a colour is named, so excludeColor must be built from ARGB values to match
		/// GetPixel results.
		/// </summary>
		public void MaskRegion(Region rgn, Bitmap mask, Color excludeColor, int xOffset, int yOffset)
		{
			StringBuilder regions = new StringBuilder();
			// Sentinel meaning no run is open; no pixel can have negative coordinates.
			Point noExclusion = new Point(-7,-7);
			Point startExclusion = noExclusion;
			
			for (int y = 0; y < mask.Height; y ++)
			{
				for (int x = 0; x < mask.Width; x ++)
				{
					if (mask.GetPixel(x, y) == excludeColor)
					{
						if (startExclusion == noExclusion)
						{
							startExclusion = new Point(x, y);
						}
					}
					else
					{
						if (startExclusion != noExclusion)
						{
							Rectangle r = new Rectangle(startExclusion.X + xOffset, startExclusion.Y + yOffset, x - startExclusion.X, 1);
							if (DumpMaskRegions)
								regions.Append(r.ToString() + "\r\n");
							rgn.Exclude(r);
							
							startExclusion = noExclusion;
						}
					}
				}
				// A run that reaches the right edge is closed here with width mask.Width − start
				// X, so runs never carry over to the next row.
				if (startExclusion != noExclusion)
				{
					Rectangle r = new Rectangle(startExclusion.X + xOffset, startExclusion.Y + yOffset, mask.Width - startExclusion.X, 1);
					if (DumpMaskRegions)
						regions.Append(r.ToString() + "\r\n");
					rgn.Exclude(r);
					startExclusion = noExclusion;
				}
			}

			if (DumpMaskRegions)
			{
				string path = "c:\\pathlog.txt";
				StreamWriter sw = new StreamWriter(path);
				sw.Write(regions.ToString());
				sw.Close();
				Process.Start(path);
				DumpMaskRegions = false;
			}
		}

		/// <summary>
		/// Removes a stair-step triangle from the lower right of the 19 × 19 grip. Row 7 removes x
		/// 17–18, and each lower row reaches one pixel further left. Rows 17 and 18 both span x
		/// 7–18; mod widens every strip by one.
		/// </summary>
		public void RenderResizer()
		{
			Region rgn = new Region(new Rectangle(0, 0, this.pnlTopLeft.Width, this.pnlTopLeft.Height));
			int mod = 1;
			rgn.Exclude(new Rectangle(17, 7, 1 + mod, 1));
			rgn.Exclude(new Rectangle(16, 8, 2 + mod, 1));
			rgn.Exclude(new Rectangle(15, 9, 3 + mod, 1));
			rgn.Exclude(new Rectangle(14, 10, 4 + mod, 1));
			rgn.Exclude(new Rectangle(13, 11, 5 + mod, 1));
			rgn.Exclude(new Rectangle(12, 12, 6 + mod, 1));
			rgn.Exclude(new Rectangle(11, 13, 7 + mod, 1));
			rgn.Exclude(new Rectangle(10, 14, 8 + mod, 1));
			rgn.Exclude(new Rectangle(9, 15, 9 + mod, 1));
			rgn.Exclude(new Rectangle(8, 16, 10 + mod, 1));
			rgn.Exclude(new Rectangle(7, 17, 11 + mod, 1));
			rgn.Exclude(new Rectangle(7, 18, 11 + mod, 1));

			this.pnlTopLeft.Region = rgn;
		}

		/// <summary>
		/// Shapes come from control positions at this moment; moving pnlTopLeft or pnlTopButtons
		/// later does not update them. rgnTopLeft, at (0, 20), covers x 0–3 on row 20, x 0–1 on row
		/// 21, and x 0 on rows 22–23.
		/// </summary>
		public void InitRegions()
		{
			
			this.rgnTopLeft = new Region(new Rectangle(this.pnlTopLeft.Location, new Size(4,4)));
			rgnTopLeft.MakeEmpty();
			rgnTopLeft.Union(new Rectangle(this.pnlTopLeft.Location,new Size(4,1)));
			rgnTopLeft.Union(new Rectangle(0,this.pnlTopLeft.Top + 1,2,1));
			rgnTopLeft.Union(new Rectangle(0,this.pnlTopLeft.Top + 2,1,2));

			this.rgnTopRight = new Region(new Rectangle(0,0,9,7));
			rgnTopRight.MakeEmpty();
			rgnTopRight.Union(new Rectangle(0,0,9,1));
			rgnTopRight.Union(new Rectangle(3,1,6,1));
			rgnTopRight.Union(new Rectangle(5,2,4,1));
			rgnTopRight.Union(new Rectangle(6,3,3,1));
			rgnTopRight.Union(new Rectangle(7,4,2,1));
			rgnTopRight.Union(new Rectangle(8,5,1,2));

			this.rgnTopMiddle = new Region(new Rectangle(0,0,31,20));
			rgnTopMiddle.MakeEmpty();
			rgnTopMiddle.Union(new Rectangle(0,0,31,1));
			rgnTopMiddle.Union(new Rectangle(0,1,28,1));
			rgnTopMiddle.Union(new Rectangle(0,2,26,1));
			rgnTopMiddle.Union(new Rectangle(0,3,25,1));
			rgnTopMiddle.Union(new Rectangle(0,4,24,1));
			rgnTopMiddle.Union(new Rectangle(0,5,23,1));
			rgnTopMiddle.Union(new Rectangle(0,6,22,1));
			rgnTopMiddle.Union(new Rectangle(0,7,21,1));
			rgnTopMiddle.Union(new Rectangle(0,8,20,1));
			rgnTopMiddle.Union(new Rectangle(0,9,19,1));
			rgnTopMiddle.Union(new Rectangle(0,10,18,1));
			rgnTopMiddle.Union(new Rectangle(0,11,17,1));
			rgnTopMiddle.Union(new Rectangle(0,12,16,1));
			rgnTopMiddle.Union(new Rectangle(0,13,15,1));
			rgnTopMiddle.Union(new Rectangle(0,14,14,1));
			rgnTopMiddle.Union(new Rectangle(0,15,13,1));
			rgnTopMiddle.Union(new Rectangle(0,16,12,1));
			rgnTopMiddle.Union(new Rectangle(0,17,10,1));
			rgnTopMiddle.Union(new Rectangle(0,18,7,1));
			rgnTopMiddle.Union(new Rectangle(0,19,4,1));
			// The sloped notch starts at pnlTopButtons.Left (48), and everything left of it in the
			// top 20 rows is removed too.
			rgnTopMiddle.Translate(this.pnlTopButtons.Left, 0);
			rgnTopMiddle.Union(new Rectangle(0,0,this.pnlTopButtons.Left,20));

		}
		public void ExcludeRegions(Region rgn)
		{
			rgn.Exclude(rgnTopLeft);
			rgn.Exclude(rgnTopMiddle);
			// Moved to the right edge for the exclusion and back afterwards, so the stored region
			// stays at x 0; at width 307 it covers x 298–306.
			rgnTopRight.Translate(this.Width - 9, 0);
			rgn.Exclude(rgnTopRight);
			rgnTopRight.Translate(-1 * (this.Width - 9), 0);
		}

		private void Form1_Resize(object sender, System.EventArgs e)
		{
			// Mono restores the size it was created with once the Load handlers have docked it.
			DockInCorner();
			// The shape depends on Width and Height, so it is rebuilt after each size change.
			RenderRegion();

			
		}

		private void SuperForm_LocationChanged(object sender, System.EventArgs e)
		{
			// Moving the form resizes it, so its right and bottom edges stay on the corner.
			DockInCorner();
		}

		private void button2_Click(object sender, System.EventArgs e)
		{
			this.pnlUserSpace.BackColor = Color.Red;
			pnlUserSpace.Controls[0].Visible = false;
		}

		private void pbClose_Click(object sender, System.EventArgs e)
		{
			this.RunClosingCheck();
		}

		/// <summary>
		/// Only fades to opacity 0; the window is not minimized.
		/// </summary>
		private void pbMinimize_Click(object sender, System.EventArgs e)
		{
			HideMe();
		}

		private void panel1_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
		
		}

		/// <summary>
		/// Opens a fixed web address through Form1.PopupWindow.
		/// </summary>
		public static void PopupEvbeDexMain()
		{
			Form1.PopupWindow("http://www.vendor.example", true, true);
		}
		private void panel1_Click(object sender, System.EventArgs e)
		{
			PopupEvbeDexMain();
		}

		private void pnlTopLeft_DoubleClick(object sender, System.EventArgs e)
		{
			MessageBox.Show(this.Size.ToString());
		}

		private void pnlTopLeft_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
		
		}

		private void SuperForm_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
		
		}

		private void button1_Click_1(object sender, System.EventArgs e)
		{
			// Always throws.
			throw new Exception("This is only a test.  Did it log?");
		}
	}
}
