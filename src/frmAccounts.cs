/*
 * Keeps the working accounts and the list box in step, entry i of one matching item i of the
 * other, and binds the selected entry to the edit fields. Each field edit writes into the selected
 * entry and sets AccountsChanged, while the loading flag mutes those writes whenever the code
 * itself sets controls. Callers set AccountList before showing the dialog and read it back after
 * OK.
 */
using System;
using System.Windows.Forms;

namespace SmarterMailMon
{
	/// <summary>
	/// Adds, edits and removes mail accounts. Edits go to copies of the given accounts, so Cancel
	/// leaves the given list as it was.
	/// </summary>
	public class frmAccounts : System.Windows.Forms.Form
	{
		private System.Windows.Forms.ListBox lstAccounts;
		private System.Windows.Forms.Button btnAdd;
		private System.Windows.Forms.Button btnRemove;
		private System.Windows.Forms.Label lblAccountName;
		private System.Windows.Forms.TextBox txtAccountName;
		private System.Windows.Forms.Label lblAccountType;
		private System.Windows.Forms.ComboBox cboAccountType;
		private System.Windows.Forms.Label lblMailServer;
		private System.Windows.Forms.TextBox txtMailServer;
		private System.Windows.Forms.Label lblPort;
		private System.Windows.Forms.TextBox txtPort;
		private System.Windows.Forms.Label lblEmailAddress;
		private System.Windows.Forms.TextBox txtEmailAddress;
		private System.Windows.Forms.Label lblPassword;
		private System.Windows.Forms.TextBox txtPassword;
		private System.Windows.Forms.Label lblMailServerType;
		private System.Windows.Forms.ComboBox cboMailServerType;
		private System.Windows.Forms.Label lblWebMailServer;
		private System.Windows.Forms.TextBox txtWebMailServer;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;

		private AccountList accountList = new AccountList();
		public bool AccountsChanged = false;
		private bool loading = false;

		public frmAccounts()
		{
			InitializeComponent();
			cboAccountType.Items.AddRange(Enum.GetNames(typeof(AccountType)));
			cboMailServerType.Items.AddRange(Enum.GetNames(typeof(MailServerType)));
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.lstAccounts = new System.Windows.Forms.ListBox();
			this.btnAdd = new System.Windows.Forms.Button();
			this.btnRemove = new System.Windows.Forms.Button();
			this.lblAccountName = new System.Windows.Forms.Label();
			this.txtAccountName = new System.Windows.Forms.TextBox();
			this.lblAccountType = new System.Windows.Forms.Label();
			this.cboAccountType = new System.Windows.Forms.ComboBox();
			this.lblMailServer = new System.Windows.Forms.Label();
			this.txtMailServer = new System.Windows.Forms.TextBox();
			this.lblPort = new System.Windows.Forms.Label();
			this.txtPort = new System.Windows.Forms.TextBox();
			this.lblEmailAddress = new System.Windows.Forms.Label();
			this.txtEmailAddress = new System.Windows.Forms.TextBox();
			this.lblPassword = new System.Windows.Forms.Label();
			this.txtPassword = new System.Windows.Forms.TextBox();
			this.lblMailServerType = new System.Windows.Forms.Label();
			this.cboMailServerType = new System.Windows.Forms.ComboBox();
			this.lblWebMailServer = new System.Windows.Forms.Label();
			this.txtWebMailServer = new System.Windows.Forms.TextBox();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lstAccounts
			// 
			this.lstAccounts.Location = new System.Drawing.Point(8, 8);
			this.lstAccounts.Name = "lstAccounts";
			this.lstAccounts.Size = new System.Drawing.Size(150, 238);
			this.lstAccounts.TabIndex = 0;
			this.lstAccounts.SelectedIndexChanged += new System.EventHandler(this.lstAccounts_SelectedIndexChanged);
			// 
			// btnAdd
			// 
			this.btnAdd.Location = new System.Drawing.Point(8, 256);
			this.btnAdd.Name = "btnAdd";
			this.btnAdd.Size = new System.Drawing.Size(72, 23);
			this.btnAdd.TabIndex = 1;
			this.btnAdd.Text = "&Add";
			this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
			// 
			// btnRemove
			// 
			this.btnRemove.Location = new System.Drawing.Point(86, 256);
			this.btnRemove.Name = "btnRemove";
			this.btnRemove.Size = new System.Drawing.Size(72, 23);
			this.btnRemove.TabIndex = 2;
			this.btnRemove.Text = "&Remove";
			this.btnRemove.Click += new System.EventHandler(this.btnRemove_Click);
			// 
			// lblAccountName
			// 
			this.lblAccountName.Location = new System.Drawing.Point(168, 11);
			this.lblAccountName.Name = "lblAccountName";
			this.lblAccountName.Size = new System.Drawing.Size(100, 16);
			this.lblAccountName.Text = "Account name:";
			// 
			// txtAccountName
			// 
			this.txtAccountName.Location = new System.Drawing.Point(270, 8);
			this.txtAccountName.Name = "txtAccountName";
			this.txtAccountName.Size = new System.Drawing.Size(180, 20);
			this.txtAccountName.TabIndex = 3;
			this.txtAccountName.TextChanged += new System.EventHandler(this.Field_Changed);
			// 
			// lblAccountType
			// 
			this.lblAccountType.Location = new System.Drawing.Point(168, 39);
			this.lblAccountType.Name = "lblAccountType";
			this.lblAccountType.Size = new System.Drawing.Size(100, 16);
			this.lblAccountType.Text = "Account type:";
			// 
			// cboAccountType
			// 
			this.cboAccountType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboAccountType.Location = new System.Drawing.Point(270, 36);
			this.cboAccountType.Name = "cboAccountType";
			this.cboAccountType.Size = new System.Drawing.Size(180, 21);
			this.cboAccountType.TabIndex = 4;
			this.cboAccountType.SelectedIndexChanged += new System.EventHandler(this.Field_Changed);
			// 
			// lblMailServer
			// 
			this.lblMailServer.Location = new System.Drawing.Point(168, 67);
			this.lblMailServer.Name = "lblMailServer";
			this.lblMailServer.Size = new System.Drawing.Size(100, 16);
			this.lblMailServer.Text = "Mail server:";
			// 
			// txtMailServer
			// 
			this.txtMailServer.Location = new System.Drawing.Point(270, 64);
			this.txtMailServer.Name = "txtMailServer";
			this.txtMailServer.Size = new System.Drawing.Size(180, 20);
			this.txtMailServer.TabIndex = 5;
			this.txtMailServer.TextChanged += new System.EventHandler(this.Field_Changed);
			// 
			// lblPort
			// 
			this.lblPort.Location = new System.Drawing.Point(168, 95);
			this.lblPort.Name = "lblPort";
			this.lblPort.Size = new System.Drawing.Size(100, 16);
			this.lblPort.Text = "Port (blank: standard):";
			// 
			// txtPort
			// 
			this.txtPort.Location = new System.Drawing.Point(270, 92);
			this.txtPort.Name = "txtPort";
			this.txtPort.Size = new System.Drawing.Size(60, 20);
			this.txtPort.TabIndex = 6;
			this.txtPort.TextChanged += new System.EventHandler(this.Field_Changed);
			// 
			// lblEmailAddress
			// 
			this.lblEmailAddress.Location = new System.Drawing.Point(168, 123);
			this.lblEmailAddress.Name = "lblEmailAddress";
			this.lblEmailAddress.Size = new System.Drawing.Size(100, 16);
			this.lblEmailAddress.Text = "Email address:";
			// 
			// txtEmailAddress
			// 
			this.txtEmailAddress.Location = new System.Drawing.Point(270, 120);
			this.txtEmailAddress.Name = "txtEmailAddress";
			this.txtEmailAddress.Size = new System.Drawing.Size(180, 20);
			this.txtEmailAddress.TabIndex = 7;
			this.txtEmailAddress.TextChanged += new System.EventHandler(this.Field_Changed);
			// 
			// lblPassword
			// 
			this.lblPassword.Location = new System.Drawing.Point(168, 151);
			this.lblPassword.Name = "lblPassword";
			this.lblPassword.Size = new System.Drawing.Size(100, 16);
			this.lblPassword.Text = "Password:";
			// 
			// txtPassword
			// 
			this.txtPassword.Location = new System.Drawing.Point(270, 148);
			this.txtPassword.Name = "txtPassword";
			this.txtPassword.PasswordChar = '*';
			this.txtPassword.Size = new System.Drawing.Size(180, 20);
			this.txtPassword.TabIndex = 8;
			this.txtPassword.TextChanged += new System.EventHandler(this.Field_Changed);
			// 
			// lblMailServerType
			// 
			this.lblMailServerType.Location = new System.Drawing.Point(168, 179);
			this.lblMailServerType.Name = "lblMailServerType";
			this.lblMailServerType.Size = new System.Drawing.Size(100, 16);
			this.lblMailServerType.Text = "Web mail type:";
			// 
			// cboMailServerType
			// 
			this.cboMailServerType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboMailServerType.Location = new System.Drawing.Point(270, 176);
			this.cboMailServerType.Name = "cboMailServerType";
			this.cboMailServerType.Size = new System.Drawing.Size(180, 21);
			this.cboMailServerType.TabIndex = 9;
			this.cboMailServerType.SelectedIndexChanged += new System.EventHandler(this.Field_Changed);
			// 
			// lblWebMailServer
			// 
			this.lblWebMailServer.Location = new System.Drawing.Point(168, 207);
			this.lblWebMailServer.Name = "lblWebMailServer";
			this.lblWebMailServer.Size = new System.Drawing.Size(100, 16);
			this.lblWebMailServer.Text = "Web mail server:";
			// 
			// txtWebMailServer
			// 
			this.txtWebMailServer.Location = new System.Drawing.Point(270, 204);
			this.txtWebMailServer.Name = "txtWebMailServer";
			this.txtWebMailServer.Size = new System.Drawing.Size(180, 20);
			this.txtWebMailServer.TabIndex = 10;
			this.txtWebMailServer.TextChanged += new System.EventHandler(this.Field_Changed);
			// 
			// btnOK
			// 
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.Location = new System.Drawing.Point(294, 256);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(75, 23);
			this.btnOK.TabIndex = 11;
			this.btnOK.Text = "OK";
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(375, 256);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.TabIndex = 12;
			this.btnCancel.Text = "Cancel";
			// 
			// frmAccounts
			// 
			this.AcceptButton = this.btnOK;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(460, 288);
			this.Controls.Add(this.lstAccounts);
			this.Controls.Add(this.btnAdd);
			this.Controls.Add(this.btnRemove);
			this.Controls.Add(this.lblAccountName);
			this.Controls.Add(this.txtAccountName);
			this.Controls.Add(this.lblAccountType);
			this.Controls.Add(this.cboAccountType);
			this.Controls.Add(this.lblMailServer);
			this.Controls.Add(this.txtMailServer);
			this.Controls.Add(this.lblPort);
			this.Controls.Add(this.txtPort);
			this.Controls.Add(this.lblEmailAddress);
			this.Controls.Add(this.txtEmailAddress);
			this.Controls.Add(this.lblPassword);
			this.Controls.Add(this.txtPassword);
			this.Controls.Add(this.lblMailServerType);
			this.Controls.Add(this.cboMailServerType);
			this.Controls.Add(this.lblWebMailServer);
			this.Controls.Add(this.txtWebMailServer);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmAccounts";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Accounts";
			this.ResumeLayout(false);

		}
		#endregion

		public AccountList AccountList
		{
			get
			{
				return accountList;
			}
			set
			{
				accountList = new AccountList();
				lstAccounts.Items.Clear();
				foreach (AccountInfo a in value.Accounts)
				{
					accountList.Add(AccountInfo.FromHash(a.GetHash()));
					lstAccounts.Items.Add(a.AccountName);
				}
				if (lstAccounts.Items.Count > 0)
					lstAccounts.SelectedIndex = 0;
				// Needed when the list is empty, where no selection event fires to refresh the
				// fields.
				ShowAccount();
			}
		}

		private AccountInfo SelectedAccount
		{
			get
			{
				if (lstAccounts.SelectedIndex < 0)
					return null;
				return (AccountInfo)accountList.Accounts[lstAccounts.SelectedIndex];
			}
		}

		private void ShowAccount()
		{
			AccountInfo a = SelectedAccount;
			if (a == null)
				a = new AccountInfo();
			loading = true;
			txtAccountName.Text = a.AccountName;
			// The combos are filled from Enum.GetNames, so this cast relies on the enum values
			// running 0, 1, 2 in declaration order.
			cboAccountType.SelectedIndex = (int)a.AccountType;
			txtMailServer.Text = a.MailServer;
			txtPort.Text = a.Port == 0 ? string.Empty : a.Port.ToString();
			txtEmailAddress.Text = a.EmailAddress;
			txtPassword.Text = a.Password;
			cboMailServerType.SelectedIndex = (int)a.MailServerType;
			txtWebMailServer.Text = a.WebMailServer;
			loading = false;
		}

		private void Field_Changed(object sender, System.EventArgs e)
		{
			AccountInfo a = SelectedAccount;
			// With nothing selected, typing changes no account.
			if (loading || a == null)
				return;
			a.AccountName = txtAccountName.Text;
			a.AccountType = (AccountType)cboAccountType.SelectedIndex;
			a.MailServer = txtMailServer.Text;
			// TryParse writes 0 on failure, so blank text or text like "abc" stores port 0, which
			// ShowAccount shows as blank.
			int.TryParse(txtPort.Text, out a.Port);
			a.EmailAddress = txtEmailAddress.Text;
			a.Password = txtPassword.Text;
			a.MailServerType = (MailServerType)cboMailServerType.SelectedIndex;
			a.WebMailServer = txtWebMailServer.Text;
			// Renaming the list item can raise SelectedIndexChanged; loading keeps that from
			// calling ShowAccount and rewriting the fields mid-edit.
			loading = true;
			lstAccounts.Items[lstAccounts.SelectedIndex] = a.AccountName;
			loading = false;
			AccountsChanged = true;
		}

		private void lstAccounts_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (!loading)
				ShowAccount();
		}

		private void btnAdd_Click(object sender, System.EventArgs e)
		{
			AccountInfo a = new AccountInfo();
			a.AccountName = "New account";
			accountList.Add(a);
			// Items.Add returns the new item's index, which is also the new account's index;
			// selecting it raises SelectedIndexChanged, which shows the account.
			lstAccounts.SelectedIndex = lstAccounts.Items.Add(a.AccountName);
			AccountsChanged = true;
			// Focuses the name box with its text selected, so typing replaces the placeholder name
			// at once.
			txtAccountName.Focus();
			txtAccountName.SelectAll();
		}

		private void btnRemove_Click(object sender, System.EventArgs e)
		{
			int i = lstAccounts.SelectedIndex;
			if (i < 0)
				return;
			accountList.Accounts.RemoveAt(i);
			lstAccounts.Items.RemoveAt(i);
			// Keeps the same position, or moves to the new last item when the last was removed;
			// with none left this is -1 and the fields show a new AccountInfo's values.
			lstAccounts.SelectedIndex = Math.Min(i, lstAccounts.Items.Count - 1);
			ShowAccount();
			AccountsChanged = true;
		}
	}
}
