/*
 * Tests the accounts dialog and the collapsed state of account groups by starting the program
 * through App.Run and driving its controls by field name. A handler is queued with App.WhenOpen
 * before App.Call opens the modal dialog, because the call blocks until the handler presses OK or
 * Cancel. Results are checked in two places: the main window's task pane and what
 * AccountList.LoadAccountList reads back from the registry.
 */
using System.Windows.Forms;
using SmarterMailMon;
using Xunit;

namespace SmarterMailMon.Tests
{
	public class AccountTests
	{
		public AccountTests()
		{
			// xUnit builds a new instance for each test, so every test starts with the stored
			// Settings and Accounts values removed.
			App.ClearRegistry();
		}

		/// <summary>
		/// Clicks Add first so that the fields fill a new entry instead of the selected one. The
		/// combo indexes are the enum values cast to int, so the enum order must match the order of
		/// the combo items.
		/// </summary>
		static void Enter(frmAccounts dlg, string name, AccountType type, string server, string port, string email, string password, MailServerType serverType, string webMailServer)
		{
			App.Get<Button>(dlg, "btnAdd").PerformClick();
			App.Get<TextBox>(dlg, "txtAccountName").Text = name;
			App.Get<ComboBox>(dlg, "cboAccountType").SelectedIndex = (int)type;
			App.Get<TextBox>(dlg, "txtMailServer").Text = server;
			App.Get<TextBox>(dlg, "txtPort").Text = port;
			App.Get<TextBox>(dlg, "txtEmailAddress").Text = email;
			App.Get<TextBox>(dlg, "txtPassword").Text = password;
			App.Get<ComboBox>(dlg, "cboMailServerType").SelectedIndex = (int)serverType;
			App.Get<TextBox>(dlg, "txtWebMailServer").Text = webMailServer;
		}

		/// <summary>
		/// Returns the first account with that address, or null, which makes the assertions after
		/// it throw.
		/// </summary>
		static AccountInfo Find(AccountList list, string email)
		{
			foreach (AccountInfo a in list.Accounts)
			{
				if (a.EmailAddress == email)
					return a;
			}
			return null;
		}

		[Fact]
		public void AccountsDialogStoresTwoAccountsOfOneNameAndRemovesOne()
		{
			App.Run(delegate(Form1 form)
			{
				App.WhenOpen<frmAccounts>(delegate(frmAccounts dlg)
				{
					// Both entries share the name "Work", so the test shows that a repeated name
					// adds a second account instead of replacing the first; the two are told apart
					// by address.
					Enter(dlg, "Work", AccountType.IMAP, "127.0.0.1", "1", "one@example.test", "pw1", MailServerType.SmarterMail, "web1.example");
					Enter(dlg, "Work", AccountType.POP, "localhost", "", "two@example.test", "pw2", MailServerType.MailEnable, "web2.example");
					App.Get<Button>(dlg, "btnOK").PerformClick();
				});
				App.Call(form, "btnAccounts_Click");
				Assert.Equal(2, App.Pane(form).Items.Count);

				AccountList stored = AccountList.LoadAccountList();
				Assert.Equal(2, stored.Accounts.Count);
				AccountInfo one = Find(stored, "one@example.test");
				Assert.Equal("Work", one.AccountName);
				Assert.Equal(AccountType.IMAP, one.AccountType);
				Assert.Equal("127.0.0.1", one.MailServer);
				Assert.Equal(1, one.Port);
				Assert.Equal("pw1", one.Password);
				Assert.Equal(MailServerType.SmarterMail, one.MailServerType);
				Assert.Equal("web1.example", one.WebMailServer);
				AccountInfo two = Find(stored, "two@example.test");
				Assert.Equal("Work", two.AccountName);
				Assert.Equal(AccountType.POP, two.AccountType);
				Assert.Equal(110, two.GetPort());
				Assert.Equal(MailServerType.MailEnable, two.MailServerType);

				App.WhenOpen<frmAccounts>(delegate(frmAccounts dlg)
				{
					ListBox list = App.Get<ListBox>(dlg, "lstAccounts");
					// Selects the last entry; only the counts are checked afterwards, not which
					// account went.
					list.SelectedIndex = list.Items.Count - 1;
					App.Get<Button>(dlg, "btnRemove").PerformClick();
					App.Get<Button>(dlg, "btnOK").PerformClick();
				});
				App.Call(form, "btnAccounts_Click");
				Assert.Single(App.Pane(form).Items);
				Assert.Single(AccountList.LoadAccountList().Accounts);
			});
		}

		[Fact]
		public void CancelLeavesTheAccountsAsTheyWere()
		{
			App.StoreAccounts(App.Account("Kept", AccountType.POP, "nobox"));
			App.Run(delegate(Form1 form)
			{
				App.WhenOpen<frmAccounts>(delegate(frmAccounts dlg)
				{
					// The rename and the removal both happen before Cancel, and the form's list
					// must still hold the one stored account under its old name.
					App.Get<TextBox>(dlg, "txtAccountName").Text = "Renamed";
					App.Get<Button>(dlg, "btnRemove").PerformClick();
					App.Get<Button>(dlg, "btnCancel").PerformClick();
				});
				App.Call(form, "btnAccounts_Click");
				Assert.Equal("Kept", ((AccountInfo)form.AccountList.Accounts[0]).AccountName);
				Assert.Single(form.AccountList.Accounts);
			});
		}

		[Fact]
		public void CollapsedGroupStaysCollapsedAfterRestart()
		{
			App.StoreAccounts(App.Account("Closed", AccountType.POP, "nobox"), App.Account("Open", AccountType.POP, "nobox"));
			App.Run(delegate(Form1 form)
			{
				App.Group(form, "Closed").Expanded = false;
			});
			// The second Run starts the program again from the same registry, so the collapsed
			// state must have been stored by the first run.
			App.Run(delegate(Form1 form)
			{
				Assert.False(App.Group(form, "Closed").Expanded);
				Assert.True(App.Group(form, "Open").Expanded);
			});
		}
	}
}
