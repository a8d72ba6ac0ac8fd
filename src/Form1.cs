/*
 * Watches a list of mail accounts from the system tray. Each account in AccountList becomes a
 * MailLabel in a task pane. A timer (five minutes by default, later set from settings) calls
 * UpdateInfo on every label, and a one-second timer sums the labels' counts to decide whether the
 * tray icon blinks and an alert pops up. Settings live in one static instance, and assigning a new
 * one pushes its refresh rate and opacity into the open form and saves it. Webmail login writes a
 * self-submitting HTML form to a temp file and opens it in the browser. Main loads the icons
 * before the form exists, and Form1_Load reads the settings and accounts before Render builds the
 * labels.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Threading;
using System.IO;
using System.Web;
using System.Web.UI;


namespace SmarterMailMon
{
	public class Form1 : SuperForm
	{
		/// <summary>
		/// Serializes LogError so that concurrent callers append whole entries to errorlog.txt, one
		/// after another.
		/// </summary>
		public static object LogLocker = new object();

		/// <summary>
		/// string.Format template: {0} is the server host, {1} the email, {2} the password and {3}
		/// the folder; the doubled braces in the script are escapes that come out as single braces,
		/// and the body's onload submits the form at once.
		/// </summary>
		protected const string SmarterMailLoginPage = @"<html>
<head>
<title>Smartermail Login</title>
</head>
<SCRIPT LANGUAGE=""JavaScript"">
function GoToMail()
{{
document.mailform.submit();
}}
</SCRIPT>
<body onload=""GoToMail()"">
<form name=""mailform"" action=""http://{0}/login.aspx"" method=""post"">
<input type=""hidden"" name=""shortcutLink"" value=""autologin"" id=""shortcutLink"">
<input type=""hidden"" name=""email"" id=""email"" value=""{1}"">
<input type=""hidden"" name=""password"" id=""password"" value=""{2}"">
<input type=""hidden"" name=""folder"" id=""folder"" value=""{3}"">
</form>
Logging in...
</body>
</html>";

		/// <summary>
		/// Same scheme as the SmarterMail page, but it posts to login.cgi and uses only
		/// placeholders {0} to {2}.
		/// </summary>
		protected const string ImailLoginPage = @"<html>
<head>
<title>Smartermail Login</title>
</head>
<SCRIPT LANGUAGE=""JavaScript"">
function GoToMail()
{{
document.logon.submit();
}}
</SCRIPT>
<body onload=""GoToMail()"">
<FORM NAME=""logon"" METHOD=""POST"" ACTION=""http://{0}/login.cgi"">
<INPUT TYPE=""hidden"" NAME=""page"" VALUE=""login"">
<INPUT TYPE=""hidden"" NAME=""userid"" value=""{1}"">
<INPUT TYPE=""hidden"" NAME=""passwd"" value=""{2}"">
<INPUT TYPE=""hidden"" NAME=""Expire_Cache"" VALUE=""1"">
</FORM>
Logging in...
</body>
</html>";

		/// <summary>
		/// Posts to login.asp and uses only placeholders {0} to {2}, like the Imail page.
		/// </summary>
		protected const string MailEnableLoginPage = @"<html>
<head>
<title>Smartermail Login</title>
</head>
<SCRIPT LANGUAGE=""JavaScript"">
function GoToMail()
{{
document.subform.submit();
}}
</SCRIPT>
<body onload=""GoToMail()"">
<form method=post name=subform id=subform action=""http://{0}/login.asp?LanguageID="">
<input type=hidden name=UserID VALUE=""{1}"">
<input type=hidden name=Password value=""{2}"">
<input type=hidden name=skin value=""default"">
<input type=hidden value=""Log In"" name=btnLogin>
</form>
Logging in...
</body>
</html>";

		private System.Windows.Forms.NotifyIcon notifyIcon1;
		/// <summary>
		/// Public so the static Settings setter can change its interval through the form it finds
		/// in Application.OpenForms.
		/// </summary>
		public System.Windows.Forms.Timer tmrCheckMail;

        private System.Windows.Forms.ContextMenu contextMenu1;
        private System.Windows.Forms.MenuItem menuItem1;
        private System.Windows.Forms.MenuItem menuItem2;
        private System.Windows.Forms.TextBox textBox1;
        private System.Windows.Forms.TextBox textBox2;
        private System.Windows.Forms.Button button3;
        private System.Windows.Forms.TextBox textBox3;
        private System.Windows.Forms.Timer tmrSize;

		/// <summary>
		/// Set by Main when the first argument is /show, and read once in Form1_Load.
		/// </summary>
		public static bool ShowOnStartup = false;

		/// <summary>
		/// Replaced as a whole by the settings and accounts dialogs, then saved and rendered again.
		/// </summary>
		public AccountList AccountList = new AccountList();
		

		private System.Windows.Forms.Timer tmrIcon;
		/// <summary>
		/// Makes overlapping Fade calls run one after another instead of fighting over Opacity.
		/// </summary>
		private object fadeLocker = new object();
		/// <summary>
		/// These three feed only the parameterless Fade overload.
		/// </summary>
		private double fadeStart;
		private double fadeEnd;
		private double fadeMilliseconds;
		/// <summary>
		/// Maps each account hash to the count seen on the previous icon tick, so that tmrIcon_Tick
		/// can detect increases.
		/// </summary>
		private System.Collections.Hashtable htMessages = new Hashtable();

		protected Form1.MailState _IconState = Form1.MailState.Normal;
		public static System.Drawing.Size DefaultStartSize = new System.Drawing.Size(255, 390);

		private System.Drawing.Region RegionStore = new System.Drawing.Region(new Rectangle(0, 0, 0, 0));

		public static System.Collections.ArrayList ThreadPool = new System.Collections.ArrayList();

        private Xceed.SmartUI.Controls.ExplorerTaskPane.SmartExplorerTaskPane tpMain;
		private System.ComponentModel.IContainer components;

		protected static System.Drawing.Icon NormalIcon = null;
		protected static System.Drawing.Icon GotMailIcon1 = null;
		protected static System.Drawing.Icon GotMailIcon2 = null;
		/// <summary>
		/// The shared settings instance; it is replaced only through the Settings property setter.
		/// </summary>
		private static Settings _Settings = new Settings();

		/// <summary>
		/// Shared by every form instance; the IconBlinkMode setter creates it on first use.
		/// </summary>
		protected static Thread IconBlinkThread = null;

		public Form1()
		{

			// InitializeComponent must run first, because MyInit passes the components container
			// to the task pane.
			InitializeComponent();
			MyInit();
		}

		/// <summary>
		/// Appends a timestamped caption and exception text to errorlog.txt, a path relative to the
		/// current directory; any failure while writing is swallowed, so logging never throws back
		/// to the caller.
		/// </summary>
		public static void LogError(string caption, Exception ex)
		{
			lock (LogLocker)
			{
				StreamWriter sw = null;
				
				try
				{
					sw = new StreamWriter("errorlog.txt", true);
					sw.Write(string.Format("[{0}] {1}\r\n{2}\r\n\r\n", DateTime.Now, caption, ex.ToString()));				
				}
				catch
				{

				}
				finally
				{
					// sw stays null if the StreamWriter constructor itself threw.
					if(sw != null)
						sw.Close();
				}
			}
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

		/// <summary>
		/// Builds the task pane in code rather than in the designer method, puts it into
		/// pnlUserSpace and wires the base form's Accounts and Help buttons.
		/// </summary>
		public void MyInit()
		{
            this.tpMain = new Xceed.SmartUI.Controls.ExplorerTaskPane.SmartExplorerTaskPane(this.components);
            this.tpMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tpMain.Location = new System.Drawing.Point(0, 0);
            this.tpMain.Name = "tpMain";
            // Dock Fill overrides this size once the pane is laid out.
            this.tpMain.Size = new System.Drawing.Size(1310, 955);
            this.tpMain.TabIndex = 5;
            this.tpMain.Text = "tpMain";
            this.pnlUserSpace.Controls.Add(this.tpMain);
            // A Fill-docked control at the back of the z-order gets only the space left over by
            // its docked siblings.
            this.tpMain.SendToBack();

            this.btnAccounts.Click += new System.EventHandler(this.btnAccounts_Click);
            this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Form1));
            this.notifyIcon1 = new System.Windows.Forms.NotifyIcon(this.components);
            this.contextMenu1 = new System.Windows.Forms.ContextMenu();
            this.menuItem2 = new System.Windows.Forms.MenuItem();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.tmrCheckMail = new System.Windows.Forms.Timer(this.components);
            this.tmrIcon = new System.Windows.Forms.Timer(this.components);
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.textBox2 = new System.Windows.Forms.TextBox();
            this.button3 = new System.Windows.Forms.Button();
            this.textBox3 = new System.Windows.Forms.TextBox();
            this.tmrSize = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // notifyIcon1
            // 
            this.notifyIcon1.ContextMenu = this.contextMenu1;
            this.notifyIcon1.Icon = ((System.Drawing.Icon)(resources.GetObject("notifyIcon1.Icon")));
            this.notifyIcon1.Text = "SmarterMailMon";
            this.notifyIcon1.Visible = true;
            this.notifyIcon1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.notifyIcon1_MouseDown);
            // 
            // contextMenu1
            // 
            this.contextMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItem2,
            this.menuItem1});
            // 
            // menuItem2
            // 
            this.menuItem2.Index = 0;
            this.menuItem2.Text = "&Show";
            this.menuItem2.Click += new System.EventHandler(this.menuItem2_Click_1);
            // 
            // menuItem1
            // 
            this.menuItem1.Index = 1;
            this.menuItem1.Text = "E&xit";
            this.menuItem1.Click += new System.EventHandler(this.menuItem1_Click_1);
            // 
            // tmrCheckMail
            // 
            this.tmrCheckMail.Enabled = true;
            this.tmrCheckMail.Interval = 300000;
            this.tmrCheckMail.Tick += new System.EventHandler(this.tmrCheckMail_Tick);
            // 
            // tmrIcon
            // 
            this.tmrIcon.Enabled = true;
            this.tmrIcon.Interval = 1000;
            this.tmrIcon.Tick += new System.EventHandler(this.tmrIcon_Tick);
            // 
            // textBox1
            // 
            this.textBox1.Location = new System.Drawing.Point(24, 192);
            this.textBox1.Name = "textBox1";
            this.textBox1.TabIndex = 7;
            this.textBox1.Text = "textBox1";
            this.textBox1.Visible = false;
            // 
            // textBox2
            // 
            this.textBox2.Location = new System.Drawing.Point(128, 192);
            this.textBox2.Name = "textBox2";
            this.textBox2.TabIndex = 8;
            this.textBox2.Text = "textBox2";
            this.textBox2.Visible = false;
            // 
            // button3
            // 
            this.button3.Location = new System.Drawing.Point(104, 264);
            this.button3.Name = "button3";
            this.button3.TabIndex = 9;
            this.button3.Text = "button3";
            this.button3.Visible = false;
            this.button3.Click += new System.EventHandler(this.button3_Click);
            // 
            // textBox3
            // 
            this.textBox3.Location = new System.Drawing.Point(88, 224);
            this.textBox3.Name = "textBox3";
            this.textBox3.TabIndex = 8;
            this.textBox3.Text = "textBox3";
            this.textBox3.Visible = false;
            // 
            // tmrSize
            // 
            this.tmrSize.Enabled = true;
            this.tmrSize.Interval = 500;
            this.tmrSize.Tick += new System.EventHandler(this.tmrSize_Tick);
            // 
            // Form1
            // 
            this.Controls.Add(this.textBox3);
            this.Controls.Add(this.button3);
            this.Controls.Add(this.textBox2);
            this.Controls.Add(this.textBox1);
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.Name = "Form1";
            this.Text = "SmarterMailMon";
            this.Resize += new System.EventHandler(this.Form1_Resize);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.Form1_Closing);
            this.Load += new System.EventHandler(this.Form1_Load);
            this.LocationChanged += new System.EventHandler(this.Form1_LocationChanged);
            this.Controls.SetChildIndex(this.textBox1, 0);
            this.Controls.SetChildIndex(this.textBox2, 0);
            this.Controls.SetChildIndex(this.button3, 0);
            this.Controls.SetChildIndex(this.textBox3, 0);
            this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// WinForms needs a single-threaded apartment for clipboard, drag-and-drop and common
		/// dialogs.
		/// </summary>
		[STAThread]
		static void Main(string[] args) 
		{

			Tracker.Log("===[ APPLICATION START ]===");

			// Only the first argument is checked, after trimming and lowercasing, so "/SHOW " also
			// matches.
			if(args.Length > 0 && args[0].Trim().ToLower() == "/show")
				ShowOnStartup = true;

			// Must run before the form exists, since the IconState setter and the blink thread
			// read these static icons.
			InitializeIcons();

			Xceed.SmartUI.Licenser.LicenseKey = "YOUR-XCEED-LICENSE-KEY";

			// Only exceptions raised on the UI thread reach this handler; they are logged instead
			// of shown in the default dialog.
			Application.ThreadException += new System.Threading.ThreadExceptionEventHandler(Application_ThreadException);

			Application.Run(new Form1());

		}

		public static void Application_ThreadException(object sender, System.Threading.ThreadExceptionEventArgs e)
		{
			LogError("Generic unhandled exception", e.Exception);
		}

		public static void PopupWindow(string url)
		{
			PopupWindow(url, false, false);
		}

		/// <summary>
		/// With force set, the form is hidden unless open is true; without force, the HideOnAction
		/// setting decides.
		/// </summary>
		public static void PopupWindow(string url, bool force, bool open)
		{
			if(force)
			{
				if(!open)
					((Form1)Form.ActiveForm).HideMe();
			}
			else
			{
				if(Settings.HideOnAction)
					((Form1)Form.ActiveForm).HideMe();
			}
		
			try
			{
				// Process.Start on a URL hands it to the shell's default handler.
				System.Diagnostics.Process.Start(url);
			}
			catch
			{
				// Mono's shell open never runs the desktop's opener, so it is run by name.
				System.Diagnostics.Process.Start("xdg-open", url);
			}
		}
		

		private void menuItem2_Click(object sender, System.EventArgs e)
		{
			RunClosingCheck();
		}

		

		/// <summary>
		/// Cancelling here keeps the window open whenever RunClosingCheck returns false.
		/// </summary>
		private void Form1_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if(!RunClosingCheck())
				e.Cancel = true;
		}

		private void menuItem1_Click(object sender, System.EventArgs e)
		{
			
		}

		/// <summary>
		/// Settings load first because the interval, position and opacity all come from them, and
		/// LoadList must come before Render, which reads AccountList.
		/// </summary>
		private void Form1_Load(object sender, System.EventArgs e)
		{
			Settings.Load();

			// Minutes to milliseconds: a rate of 5 gives 300000, the same as the designer default.
			tmrCheckMail.Interval = Settings.RefreshRate_min * 60000;

			// Puts the form's bottom-right corner on the bottom-right corner of the screen's
			// working area.
			this.Location = new Point(System.Windows.Forms.SystemInformation.WorkingArea.Right - Settings.MainFormSize.Width,
				System.Windows.Forms.SystemInformation.WorkingArea.Bottom - Settings.MainFormSize.Height);

			DockInCorner();

			MaxOpacity = Settings.Opacity;

			if(!ShowOnStartup)
				HideMe(false);
			
			LoadList();
	
			Render();

			// These handlers are attached once per Load, after Render, so each click fires them
			// once.
			pbSettings.Click +=new EventHandler(pbSettings_Click);
			pbRefresh.Click +=new EventHandler(pbRefresh_Click);
			
			// Close MailLabel's that aren't supposed to stay open.
			foreach(MailLabel ml in tpMain.Items)
			{
				// The cast to MailLabel holds because Render adds only MailLabel items to the
				// pane.
				if(!ml.AccountInfo.Open)
					ml.CloseDropDown();
			}

			// Force to show, since something else forces itself invisible
			if(ShowOnStartup)
			{
				ShowMe();
			}
		}

		private void Fade()
		{
			Fade(fadeStart, fadeEnd, fadeMilliseconds);
		}

		private void Fade(double endOpacity, double milliseconds)
		{
			Fade(this.Opacity, endOpacity, milliseconds);
		}

		/// <summary>
		/// Runs a blocking loop on the calling thread that moves Opacity linearly and sets
		/// endOpacity exactly at the end. For example, 0.2 to 1.0 over 400 ms gives 0.8 × 0.25 +
		/// 0.2 = 0.4 after 100 ms, with steps about 15 ms apart.
		/// </summary>
		private void Fade(double startOpacity, double endOpacity, double milliseconds)
		{
			lock(fadeLocker)
			{
				double delta = endOpacity - startOpacity;
				DateTime start = DateTime.Now;

				while(true)
				{
					double ms = (DateTime.Now - start).TotalMilliseconds;
					if(ms >= milliseconds)
					{
						this.Opacity = endOpacity;
						break;
					}
					else
					{
						this.Opacity = delta * (ms / milliseconds) + startOpacity;
					}
					
					Thread.Sleep(15);
				}
			}

		}

/// <summary>
/// Setting this finds the open form named "Form1", applies the new refresh interval and maximum
/// opacity, shows the form again if it is visible at a different opacity, and finally saves the new
/// settings.
/// </summary>
public static Settings Settings
		{
			get
			{
				return _Settings;
			}

			set
			{
				_Settings = value;

				Form1 f = ((Form1)Application.OpenForms["Form1"]);

				f.tmrCheckMail.Interval = value.RefreshRate_min * 60000;
				f.MaxOpacity = value.Opacity;
				// An opacity above zero is taken to mean that the form is currently shown.
				if(f.Opacity > 0 && f.Opacity != value.Opacity)
					f.ShowMe();

				value.Save();
			}
		}

		/// <summary>
		/// Acts only on a real change. Entering GotMail pops one alert per transition and starts
		/// blinking, while going back to Normal stops the blinking and restores the plain icon.
		/// </summary>
		public Form1.MailState IconState
		{
			get
			{
				return _IconState;
			}
			
			set
			{
				if(value != _IconState)
				{
					if(value == MailState.GotMail)
						ShowAlert("You've got mail!");
					

					_IconState = value;

					if(value == MailState.Normal)
					{
						this.IconBlinkMode = false;
						this.notifyIcon1.Icon = Form1.NormalIcon;
					}
					else
					{
						this.IconBlinkMode = true;
					}
				}
			}
		}

		/// <summary>
		/// Any thread state other than Suspended counts as blinking. The setter calls both Resume
		/// and Start, each inside its own catch. On first use Resume throws because the thread has
		/// not started yet, so Start runs it. Later, Resume wakes the suspended thread and Start
		/// throws because the thread is already running.
		/// </summary>
		public bool IconBlinkMode
		{
			get
			{
				if(IconBlinkThread == null)
					return false;

				return IconBlinkThread.ThreadState != System.Threading.ThreadState.Suspended;
			}
			set
			{
				if(value)
				{
					if(IconBlinkThread == null) 
					{
						IconBlinkThread = new System.Threading.Thread(new ThreadStart(this.BlinkIcon));
						// A background thread does not keep the process alive after the form
						// closes.
						IconBlinkThread.IsBackground = true;
					}
					
					try
					{
						IconBlinkThread.Resume();
					} 
					catch
					{
					}

					try
					{
						IconBlinkThread.Start();
					}
					catch
					{
					}
				}
				else
				{
					// The thread is suspended only if it is currently blinking.
					if(IconBlinkMode)
						IconBlinkThread.Suspend();
				}
			}

		}

		/// <summary>
		/// Swaps between the two mail icons every 1200 ms, so one full cycle takes 2.4 s. The loop
		/// never returns; it is stopped only by Suspend or by the process ending.
		/// </summary>
		protected void BlinkIcon()
		{
			int ms = 1200;
			
			while (true)
			{
				notifyIcon1.Icon = Form1.GotMailIcon1;
				Thread.Sleep(ms);
				notifyIcon1.Icon = Form1.GotMailIcon2;
				Thread.Sleep(ms);				
			}
		}

		/// <summary>
		/// A right-click toggles the window, and showing it resets IconState so that the blinking
		/// stops.
		/// </summary>
		private void notifyIcon1_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if(e.Button == MouseButtons.Right)
			{
				ToggleVisible();

				if(this.IsVisible)
					IconState = MailState.Normal;

			}
		}

		private void menuItem6_Click(object sender, System.EventArgs e)
		{
			HideMe();
		}

		public void LoadList()
		{
			this.AccountList.Load();
		}

		public void SaveList()
		{
			this.AccountList.Save();
		}

		/// <summary>
		/// Rebuilds every label from AccountList, each one starting with an "Inbox (?)" item before
		/// UpdateInfo runs. SuspendLayout and ResumeLayout batch the relayout, and DockInCorner
		/// moves the form back into place after its content changes.
		/// </summary>
		public void Render()
		{
			SuspendLayout();

            tpMain.Items.Clear();

			foreach(AccountInfo ai in this.AccountList.Accounts)
			{
				MailLabel ml = new MailLabel();
				ml.Text = ai.AccountName;
				ml.AccountInfo = ai;
				ml.Items.Add("Inbox (?)");

                tpMain.Items.Add(ml);
				ml.UpdateInfo();
			}

			DockInCorner();
			ResumeLayout();

			this.Invalidate();
		}

		public static void WebMailLogin(MailServerType serverType, string webMailServer, string emailAddress, string password)
		{
			WebMailLogin(serverType, webMailServer, emailAddress, password, string.Empty);
		}

		/// <summary>
		/// Rejects the Other server type and hides the form if the settings ask for it. It
		/// normalizes the host and encodes the credentials, writes the matching login page to a
		/// temp file, and opens that file in a browser.
		/// </summary>
		public static void WebMailLogin(MailServerType serverType, string webMailServer, string emailAddress, string password, string folder)
		{
			if(serverType == MailServerType.Other)
			{
				MessageBox.Show("The server type you have chosen cannot be automatically logged into!", "SmarterMailMon");
				return;
			}
			
			if(Settings.HideOnAction)
				((Form1)Form.ActiveForm).HideMe();
		
			webMailServer = webMailServer.Trim();

			// These loops strip leading and trailing slashes, backslashes and spaces, so "//host\\
			// " becomes "host".
			while(webMailServer.StartsWith("/") || webMailServer.StartsWith("\\") || webMailServer.StartsWith(" "))
				webMailServer = webMailServer.Substring(1);

			while(webMailServer.EndsWith("/") || webMailServer.EndsWith("\\") || webMailServer.EndsWith(" "))
				webMailServer = webMailServer.Substring(0, webMailServer.Length-1);

			webMailServer = webMailServer.Trim();

			// Attribute encoding keeps quotes, ampersands and angle brackets in the values from
			// breaking out of the value="..." attributes.
			emailAddress = HttpUtility.HtmlAttributeEncode(emailAddress);
			password = HttpUtility.HtmlAttributeEncode(password);
			folder = HttpUtility.HtmlAttributeEncode(folder);
						
			// The current tick count gives each call its own file name.
			string pagePath = Path.Combine(Path.GetTempPath(), DateTime.Now.Ticks.ToString() + ".html");

			StreamWriter sw = new StreamWriter(pagePath);

			if(serverType == MailServerType.SmarterMail)
				sw.Write(string.Format(SmarterMailLoginPage, webMailServer, emailAddress, password, folder));
			else if(serverType == MailServerType.Imail)
				sw.Write(string.Format(ImailLoginPage, webMailServer, emailAddress, password));
			else if(serverType == MailServerType.MailEnable)
				sw.Write(string.Format(MailEnableLoginPage, webMailServer, emailAddress, password));

			sw.Close();

			try
			{
				// Opening the .html path launches the default browser; if that fails, iexplore is
				// started with the full path.
				System.Diagnostics.Process.Start(pagePath);
			}
			catch
			{
				try
				{
					FileInfo fi = new FileInfo(pagePath);					
					System.Diagnostics.Process.Start("iexplore", fi.FullName);
				}
				catch(Exception ex)
				{
					Form1.LogError("Failed to open browser window", ex);
					MessageBox.Show("Failed to open browser window", "SmarterMailMon", MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}

			// The file is handed to FileDeleter, because Process.Start returns before the browser
			// has necessarily read it.
			FileDeleter.DeleteFile(pagePath, 20);
		}

		public void DeleteButton_Click(object sender, System.EventArgs e)
		{
			// The account index comes from the button's name after its first three characters, so
			// "btn2" removes the third account.
			int i = int.Parse(((Button)sender).Name.Substring(3));
			
			AccountList.Accounts.RemoveAt(i);

			SaveList();
			Render();
		}

		private void Form1_DoubleClick(object sender, System.EventArgs e)
		{

		}

		private void CheckMail()
		{
			foreach(Object o in tpMain.Items)
			{
				MailLabel ml = (MailLabel)o;

				ml.UpdateInfo();
			}
		}

		private void btnRefresh_Click(object sender, System.EventArgs e)
		{
			UpdateAll();
		}

		private void UpdateAll()
		{
			foreach(Object o in tpMain.Items)
			{
				MailLabel ml = (MailLabel)o;

				ml.UpdateInfo();
			}
		}

		/// <summary>
		/// Each tick calls UpdateInfo on every label; the interval comes from RefreshRate_min.
		/// </summary>
		private void tmrCheckMail_Tick(object sender, System.EventArgs e)
		{
			UpdateAll();
		}

		/// <summary>
		/// Sums every label's numeric Status. Labels whose status doesn't parse, such as before
		/// their first update, are skipped and leave htMessages untouched. Mail counts as new when
		/// an account is seen for the first time with a nonzero count, or when its count rises (3
		/// to 5 is new mail, 5 to 2 is not). A total of zero, or the form being visible while in
		/// GotMail, resets the state to Normal.
		/// </summary>
		private void tmrIcon_Tick(object sender, System.EventArgs e)
		{
			bool got_mail = false;
			int m_total = 0;
			Hashtable ht = new Hashtable(tpMain.Items.Count + 2);

			// Figure out if we've got new mail
			foreach(Object o in tpMain.Items)
			{
				MailLabel ml = (MailLabel)o;
				
				try
				{
					string hash = ml.AccountInfo.GetHash();
					int num = int.Parse(ml.Status);
					
					m_total += num;

					if(num > 0)
					{
						if(htMessages[hash] == null)
						{
							if(num > 0)
								got_mail = true;								
						}
						else
						{
							if(num > (int)htMessages[hash])
								got_mail = true;
						}
					}
					
					ht[hash] = num;


				}
				catch
				{
					continue;
				}
			}

			if(m_total == 0)
			{
				IconState = MailState.Normal;
			}
			else
			{
				if(IsVisible && IconState == MailState.GotMail)
				{
					IconState = MailState.Normal;
				}
				else if(got_mail)
				{				
					IconState = MailState.GotMail;
				}
			}

			// htMessages is updated only after the decision, so every comparison is made against
			// the previous tick; entries for accounts that were removed stay in the table.
			foreach(string s in ht.Keys)
			{
				htMessages[s] = ht[s];
			}
			ht.Clear();
			ht = null;

		}

		/// <summary>
		/// Builds a small topmost tool window in the bottom-right corner of the working area, kept
		/// off the taskbar. Its Close button closes it, and double-clicking it disposes it.
		/// </summary>
		public void ShowAlert(string text)
		{
			Form popup = new Form();
			Label lblText = new Label();
			Button btnClosePopup = new Button();

			lblText.AutoSize = true;
			lblText.Location = new Point(12, 16);
			lblText.Text = text;

			btnClosePopup.Location = new Point(113, 48);
			btnClosePopup.Text = "Close";
			btnClosePopup.Click += new EventHandler(this.btnClosePopup_Click);

			popup.ClientSize = new Size(200, 80);
			popup.Controls.Add(lblText);
			popup.Controls.Add(btnClosePopup);
			popup.FormBorderStyle = FormBorderStyle.FixedToolWindow;
			popup.ShowInTaskbar = false;
			popup.StartPosition = FormStartPosition.Manual;
			popup.Text = "SmarterMailMon";
			popup.TopMost = true;
			popup.DoubleClick += new EventHandler(this.SubFormDoubleClick);
			popup.Location = new Point(SystemInformation.WorkingArea.Right - popup.Width, SystemInformation.WorkingArea.Bottom - popup.Height);
			popup.Show();
		}

		protected void btnClosePopup_Click(object sender, EventArgs e)
		{
			((Form)((System.Windows.Forms.Control)sender).TopLevelControl).Close();
		}

		protected void SubFormDoubleClick(object sender, EventArgs e)
		{
			((System.Windows.Forms.Control)sender).Dispose();
		}

		/// <summary>
		/// Loads the three embedded icons; the null checks make repeated calls do nothing.
		/// </summary>
		protected static void InitializeIcons()
		{
			if(NormalIcon == null)
			{
				System.IO.Stream s = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("SmarterMailMon.NoMail.ICO");
			
				NormalIcon = new Icon(s);
			}

			if(GotMailIcon1 == null)
			{
				System.IO.Stream s = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("SmarterMailMon.EmailIcon.ico");

				GotMailIcon1 = new Icon(s);
			}

			if(GotMailIcon2 == null)
			{
				System.IO.Stream s = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("SmarterMailMon.EmailIconRed.ico");

				GotMailIcon2 = new Icon(s);
			}
		}

		private void button2_Click(object sender, System.EventArgs e)
		{
			ShowAlert("Here is some sample text");
		}

		private void tlRefresh_Click(object sender, Xceed.SmartUI.SmartItemClickEventArgs e)
		{
			btnRefresh_Click(sender, EventArgs.Empty);
		}

		private void menuItem1_Click_1(object sender, System.EventArgs e)
		{
			RunClosingCheck();
		}

		private void menuItem2_Click_1(object sender, System.EventArgs e)
		{
			ShowMe();
		}

		private void Form1_Resize(object sender, System.EventArgs e)
		{
			// A minimized window is hidden instead, and its state is set back to Normal so that it
			// doesn't reappear minimized.
			if(this.WindowState == FormWindowState.Minimized)
			{
				HideMe(false);

				this.WindowState = FormWindowState.Normal;
			}
		}

		private void Form1_LocationChanged(object sender, System.EventArgs e)
		{
			
		}

		private void pbSettings_Click(object sender, EventArgs e)
		{
			// Assigning Settings goes through the property setter, which applies and saves the new
			// settings; the accounts are replaced only when the dialog reports a change.
			frmSettings f = new frmSettings(Settings, AccountList);
			
			if(f.ShowDialog() == DialogResult.OK)
			{
				Settings = f.settings;

				if(f.AccountsChanged)
				{
					AccountList = f.GetAccounts();
					SaveList();
					Render();
				}
				
			}
		}

		private void button3_Click(object sender, System.EventArgs e)
		{
			// Reads start opacity, end opacity and duration from the hidden text boxes; after
			// FadeMT, the UI thread sleeps 1.5 s and then sets full opacity again.
			double st = double.Parse(textBox1.Text);
			double end = double.Parse(textBox2.Text);
			int ms = int.Parse(textBox3.Text);

			FadeMT(st, end, ms);
			Thread.Sleep(1500);
			this.Opacity = 1.0;
		}

		/// <summary>
		/// Saves the form size whenever it differs from the stored size, checking at most twice a
		/// second.
		/// </summary>
		private void tmrSize_Tick(object sender, System.EventArgs e)
		{
			if(this.Size != Settings.MainFormSize)
			{
				Settings.MainFormSize = this.Size;
				Settings.Save();
			}
		}

		/// <summary>
		/// Hands the current list to the dialog and adopts the edited list only when the user
		/// confirms and the dialog reports a change.
		/// </summary>
		protected void btnAccounts_Click(object sender, System.EventArgs e)
		{
			frmAccounts faccounts = new frmAccounts();
			faccounts.AccountList = AccountList;
			if(faccounts.ShowDialog() == DialogResult.OK)
			{
				if(faccounts.AccountsChanged)
				{
					AccountList = faccounts.AccountList;
					SaveList();
					Render();
				}
			}
		}
		
		private void pbRefresh_Click(object sender, EventArgs e)
		{
			// Rebuilding the labels also calls UpdateInfo on each of them.
			Render();
		}

		public static void PopupHelp()
		{
			// With force and open both set, the form stays visible while the help page opens.
			PopupWindow("http://www.mailmon-help.example/help/smartermailmon/v1.x", true, true);
		}

		private void btnHelp_Click(object sender, EventArgs e)
		{
			frmAbout fabout = new frmAbout();
			fabout.ShowDialog();
		}

/// <summary>
/// The two tray states that IconState switches between.
/// </summary>
public enum MailState
		{
			Normal,
			GotMail
		}
	}
}
