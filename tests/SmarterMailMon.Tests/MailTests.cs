/*
 * Tests the mail checks against a live server. Each test writes message files into the maildir
 * under MAILMON_TEST_MAIL with App.DropMessage and stores accounts aimed at 127.0.0.1. It then
 * polls with App.WaitFor until a group's Status is no longer "?" before asserting. "?" marks both
 * an account not yet checked and one whose check failed, so the failed login is detected through
 * errorlog.txt instead.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using SmarterMailMon;
using Xunit;

namespace SmarterMailMon.Tests
{
	/// <summary>
	/// Against the dovecot that tests/run starts on loopback.
	/// </summary>
	public class MailTests
	{
		public MailTests()
		{
			// Only the registry is cleared; message files stay between tests, so each test uses
			// its own mailbox user.
			App.ClearRegistry();
		}

		/// <summary>
		/// A refused login also leaves "?", so waiting on this for such an account runs into the
		/// ten-second limit.
		/// </summary>
		static bool Checked(Form1 form, string accountName)
		{
			return App.Group(form, accountName).Status != "?";
		}

		[Fact]
		public void CountsPop3AndImapInboxesAtStart()
		{
			// Messages placed in "new" are counted: two for pop and three for imap, which show as
			// Status "2" and the first item "Inbox (2)".
			App.DropMessage("pop", "new", "p1");
			App.DropMessage("pop", "new", "p2");
			App.DropMessage("imap", "new", "i1");
			App.DropMessage("imap", "new", "i2");
			App.DropMessage("imap", "new", "i3");
			App.StoreAccounts(App.Account("Pop", AccountType.POP, "pop"), App.Account("Imap", AccountType.IMAP, "imap"));
			App.Run(delegate(Form1 form)
			{
				App.WaitFor(delegate { return Checked(form, "Pop") && Checked(form, "Imap"); });
				Assert.Equal("2", App.Group(form, "Pop").Status);
				Assert.Equal("Inbox (2)", App.Group(form, "Pop").Items[0].Text);
				Assert.Equal("3", App.Group(form, "Imap").Status);
				Assert.Equal("Inbox (3)", App.Group(form, "Imap").Items[0].Text);
			});
		}

		[Fact]
		public void IgnoreDeletedLeavesOutFlaggedImapMessages()
		{
			App.DropMessage("flags", "new", "f1");
			// In maildir naming ":2,T" marks the message as trashed, which the IMAP server reports
			// as deleted. The count is 2 with that message included and 1 once IgnoreDeleted is
			// set.
			App.DropMessage("flags", "cur", "f2:2,T");
			App.StoreAccounts(App.Account("Flags", AccountType.IMAP, "flags"));
			App.Run(delegate(Form1 form)
			{
				App.WaitFor(delegate { return Checked(form, "Flags"); });
				Assert.Equal("2", App.Group(form, "Flags").Status);
				// Changes the running program's Settings object directly and forces a check, with
				// no dialog involved.
				Form1.Settings.IgnoreDeleted = true;
				App.Call(form, "pbRefresh_Click");
				App.WaitFor(delegate { return Checked(form, "Flags"); });
				Assert.Equal("1", App.Group(form, "Flags").Status);
			});
		}

		[Fact]
		public void RefusedLoginLeavesTheCountUnknownAndIsLogged()
		{
			// The log is removed first so the wait below matches only this run's entry; the path
			// is relative to the current directory.
			File.Delete("errorlog.txt");
			AccountInfo bad = App.Account("Bad", AccountType.IMAP, "imap");
			bad.Password = "wrong";
			App.StoreAccounts(bad);
			App.Run(delegate(Form1 form)
			{
				App.WaitFor(delegate { return File.Exists("errorlog.txt") && File.ReadAllText("errorlog.txt").Contains("Failed to check mail for Bad"); });
				// Lets pending window messages run once more before the group's text is read.
				Application.DoEvents();
				Assert.Equal("?", App.Group(form, "Bad").Status);
				Assert.Equal("Inbox (?)", App.Group(form, "Bad").Items[0].Text);
			});
		}

		[Fact]
		public void RisingCountAlertsAndBlinksUntilShownOrEmpty()
		{
			string box = Path.Combine(App.MailRoot, "alert@example.test");
			// An account whose count stays unknown must not hold back the others.
			AccountInfo bad = App.Account("Bad", AccountType.IMAP, "imap");
			bad.Password = "wrong";
			// The failing account is stored ahead of Alert, so Alert's check must go on after
			// Bad's fails.
			App.StoreAccounts(bad, App.Account("Alert", AccountType.POP, "alert"));
			App.Run(delegate(Form1 form)
			{
				App.WaitFor(delegate { return Checked(form, "Alert"); });
				Assert.Equal(Form1.MailState.Normal, form.IconState);

				// The window is hidden so that a rising count raises the alert; showing it again
				// returns the icon to Normal.
				form.HideMe(false);
				App.DropMessage("alert", "new", "a1");
				App.Call(form, "pbRefresh_Click");
				App.WaitFor(delegate { return form.IconState == Form1.MailState.GotMail; });
				Assert.Contains(Application.OpenForms.Cast<Form>(), delegate(Form f) { return f.Controls.Count > 0 && f.Controls[0].Text == "You've got mail!"; });
				form.ShowMe();
				App.WaitFor(delegate { return form.IconState == Form1.MailState.Normal; });

				form.HideMe(false);
				App.DropMessage("alert", "new", "a2");
				App.Call(form, "pbRefresh_Click");
				App.WaitFor(delegate { return form.IconState == Form1.MailState.GotMail; });
				// Emptying both "new" and "cur" brings the count to zero, which must clear the
				// alert while the window stays hidden.
				foreach (string folder in new string[] { "new", "cur" })
				{
					foreach (string message in Directory.GetFiles(Path.Combine(box, folder)))
						File.Delete(message);
				}
				App.Call(form, "pbRefresh_Click");
				App.WaitFor(delegate { return form.IconState == Form1.MailState.Normal; });
			});
		}
	}
}
