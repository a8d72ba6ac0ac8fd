using System;
using System.Threading;
using System.Windows.Forms;
using MailKit;
using MailKit.Net.Imap;
using MailKit.Net.Pop3;
using MailKit.Search;
using MailKit.Security;
using Xceed.SmartUI;

namespace SmarterMailMon
{
	/// <summary>
	/// One group of the task pane: an account, with its Inbox entry under it.
	/// </summary>
	public class MailLabel : SmartItem
	{
		public AccountInfo AccountInfo;

		/// <summary>
		/// The inbox's message count from the last check, or "?" when it is not known.
		/// </summary>
		public string Status = "?";

		public MailLabel()
		{
			this.ItemClick += new SmartItemClickEventHandler(MailLabel_ItemClick);
		}

		public void CloseDropDown()
		{
			Expanded = false;
		}

		protected override void OnExpandedChanged(EventArgs e)
		{
			AccountInfo.Open = Expanded;
			base.OnExpandedChanged(e);
		}

		/// <summary>
		/// Counts the inbox on a background thread, then shows the count through the pane's thread.
		/// </summary>
		public void UpdateInfo()
		{
			Thread t = new Thread(new ThreadStart(CheckInbox));
			t.IsBackground = true;
			Form1.ThreadPool.Add(t);
			t.Start();
		}

		private void CheckInbox()
		{
			string status = "?";
			try
			{
				status = CountMessages().ToString();
			}
			catch (Exception ex)
			{
				Form1.LogError("Failed to check mail for " + AccountInfo.AccountName, ex);
			}
			try
			{
				TaskPane.Invoke(new MethodInvoker(delegate { SetStatus(status); }));
			}
			catch (InvalidOperationException)
			{
				// The window closed while the check ran.
			}
		}

		private void SetStatus(string status)
		{
			Status = status;
			Items[0].Text = "Inbox (" + status + ")";
		}

		private int CountMessages()
		{
			if (AccountInfo.AccountType == AccountType.POP)
			{
				using (Pop3Client client = new Pop3Client())
				{
					client.Connect(AccountInfo.MailServer, AccountInfo.GetPort(), SecureSocketOptions.Auto);
					client.Authenticate(AccountInfo.EmailAddress, AccountInfo.Password);
					int count = client.Count;
					client.Disconnect(true);
					return count;
				}
			}
			using (ImapClient client = new ImapClient())
			{
				client.Connect(AccountInfo.MailServer, AccountInfo.GetPort(), SecureSocketOptions.Auto);
				client.Authenticate(AccountInfo.EmailAddress, AccountInfo.Password);
				client.Inbox.Open(FolderAccess.ReadOnly);
				int count = client.Inbox.Count;
				if (Form1.Settings.IgnoreDeleted)
					count -= client.Inbox.Search(SearchQuery.Deleted).Count;
				client.Disconnect(true);
				return count;
			}
		}

		private void MailLabel_ItemClick(object sender, SmartItemClickEventArgs e)
		{
			Form1.WebMailLogin(AccountInfo.MailServerType, AccountInfo.WebMailServer, AccountInfo.EmailAddress, AccountInfo.Password, "Inbox");
		}
	}
}
