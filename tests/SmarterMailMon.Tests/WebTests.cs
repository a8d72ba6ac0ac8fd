/*
 * Tests the settings dialog and each path that opens the browser. Launches are seen through the
 * file named by XDG_OPEN_LOG, which each test deletes before it starts. Opened searches that file
 * without regard to case.
 */
using System;
using System.IO;
using System.Windows.Forms;
using SmarterMailMon;
using Xunit;

namespace SmarterMailMon.Tests
{
	/// <summary>
	/// The settings dialog, and what goes to the browser: stubs/xdg-open logs to XDG_OPEN_LOG.
	/// </summary>
	public class WebTests
	{
		static readonly string OpenLog = Environment.GetEnvironmentVariable("XDG_OPEN_LOG");

		public WebTests()
		{
			App.ClearRegistry();
			File.Delete(OpenLog);
		}

		static bool Opened(string text)
		{
			// Both sides are lowercased, so the "ACTION" of the Imail case matches whatever case
			// the page uses.
			return File.Exists(OpenLog) && File.ReadAllText(OpenLog).ToLower().Contains(text.ToLower());
		}

		[Fact]
		public void SettingsDialogAppliesAndSavesTheSettings()
		{
			App.Run(delegate(Form1 form)
			{
				App.WhenOpen<frmSettings>(delegate(frmSettings dlg)
				{
					// 9 minutes gives a timer interval of 540000 ms, and 70 per cent gives
					// MaxOpacity 0.7.
					App.Get<NumericUpDown>(dlg, "nudRefreshRate").Value = 9;
					App.Get<NumericUpDown>(dlg, "nudOpacity").Value = 70;
					App.Get<CheckBox>(dlg, "chkIgnoreDeleted").Checked = true;
					App.Get<CheckBox>(dlg, "chkHideOnAction").Checked = true;
					App.Get<Button>(dlg, "btnOK").PerformClick();
				});
				App.Call(form, "pbSettings_Click");
				Assert.Equal(9 * 60000, form.tmrCheckMail.Interval);
				Assert.Equal(0.7, form.MaxOpacity);
			});
			Settings s = Settings.LoadSettings();
			Assert.Equal(9, s.RefreshRate_min);
			Assert.Equal(0.7, s.Opacity);
			Assert.True(s.IgnoreDeleted);
			Assert.True(s.HideOnAction);
		}

		[Theory]
		[InlineData(MailServerType.SmarterMail, "action=\"http://web.example/login.aspx\"")]
		[InlineData(MailServerType.Imail, "ACTION=\"http://web.example/login.cgi\"")]
		[InlineData(MailServerType.MailEnable, "action=\"http://web.example/login.asp?LanguageID=\"")]
		public void InboxClickOpensAPageThatPostsTheLogin(MailServerType serverType, string action)
		{
			AccountInfo a = App.Account("Web", AccountType.POP, "nobox");
			a.MailServerType = serverType;
			a.WebMailServer = " web.example/ ";
			a.EmailAddress = "me&you@example.test";
			// The value attributes must escape these characters: & as &amp;, " as &quot; and < as
			// &lt;.
			a.Password = "p\"&<q";
			App.StoreAccounts(a);
			App.Run(delegate(Form1 form)
			{
				App.Group(form, "Web").Items[0].PerformClick();
				// Waits until the whole page is in the log; the first line of the log is the
				// page's path.
				App.WaitFor(delegate { return Opened("</html>"); });
				Assert.True(Opened(action));
				Assert.True(Opened("value=\"me&amp;you@example.test\""));
				Assert.True(Opened("value=\"p&quot;&amp;&lt;q\""));
				string page = File.ReadAllLines(OpenLog)[0];
				Assert.Equal(Path.GetTempPath(), Path.GetDirectoryName(page) + Path.DirectorySeparatorChar);
				Assert.True(File.Exists(page));
				// The page was registered for delayed deletion, since DeleteAllFiles removes it.
				FileDeleter.DeleteAllFiles();
				Assert.False(File.Exists(page));
			});
		}

		[Fact]
		public void AboutLinkAndBannerOpenTheirPages()
		{
			App.Run(delegate(Form1 form)
			{
				// Queued before btnHelp_Click, which shows the About dialog modally; pressing OK
				// lets that call return.
				App.WhenOpen<frmAbout>(delegate(frmAbout dlg)
				{
					App.Call(dlg, "lnkHelp_LinkClicked");
					App.Get<Button>(dlg, "btnOK").PerformClick();
				});
				App.Call(form, "btnHelp_Click");
				App.WaitFor(delegate { return Opened("http://www.mailmon-help.example/help/smartermailmon/v1.x"); });
				App.Call(form, "panel1_Click");
				App.WaitFor(delegate { return Opened("http://www.vendor.example"); });
			});
		}
	}
}
