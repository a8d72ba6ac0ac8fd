/*
 * Loads the given settings into the controls, and on OK builds a fresh Settings object from them,
 * so the object passed in is not changed here. Accounts go through a nested frmAccounts dialog.
 * Its list replaces accountList only when that dialog returns OK with changes, and AccountsChanged
 * tells the caller to read GetAccounts.
 */
using System;
using System.Windows.Forms;

namespace SmarterMailMon
{
	/// <summary>
	/// Edits the settings, and the accounts through frmAccounts. On OK, settings holds the result.
	/// </summary>
	public class frmSettings : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label lblRefreshRate;
		private System.Windows.Forms.NumericUpDown nudRefreshRate;
		private System.Windows.Forms.Label lblOpacity;
		private System.Windows.Forms.NumericUpDown nudOpacity;
		private System.Windows.Forms.CheckBox chkIgnoreDeleted;
		private System.Windows.Forms.CheckBox chkHideOnAction;
		private System.Windows.Forms.Button btnAccounts;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;

		public Settings settings;
		private AccountList accountList;
		public bool AccountsChanged = false;

		public frmSettings(Settings settings, AccountList accountList)
		{
			InitializeComponent();
			this.settings = settings;
			this.accountList = accountList;
			// Opacity must lie between 0.1 and 1 and RefreshRate_min between 1 and 1440, the
			// spinners' ranges, or setting Value throws.
			nudRefreshRate.Value = settings.RefreshRate_min;
			nudOpacity.Value = (decimal)(settings.Opacity * 100);
			chkIgnoreDeleted.Checked = settings.IgnoreDeleted;
			chkHideOnAction.Checked = settings.HideOnAction;
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.lblRefreshRate = new System.Windows.Forms.Label();
			this.nudRefreshRate = new System.Windows.Forms.NumericUpDown();
			this.lblOpacity = new System.Windows.Forms.Label();
			this.nudOpacity = new System.Windows.Forms.NumericUpDown();
			this.chkIgnoreDeleted = new System.Windows.Forms.CheckBox();
			this.chkHideOnAction = new System.Windows.Forms.CheckBox();
			this.btnAccounts = new System.Windows.Forms.Button();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this.nudRefreshRate)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.nudOpacity)).BeginInit();
			this.SuspendLayout();
			// 
			// lblRefreshRate
			// 
			this.lblRefreshRate.Location = new System.Drawing.Point(8, 11);
			this.lblRefreshRate.Name = "lblRefreshRate";
			this.lblRefreshRate.Size = new System.Drawing.Size(160, 16);
			this.lblRefreshRate.Text = "Check mail every (minutes):";
			// 
			// nudRefreshRate
			// 
			this.nudRefreshRate.Location = new System.Drawing.Point(176, 8);
			this.nudRefreshRate.Maximum = new decimal(new int[] {1440, 0, 0, 0});
			this.nudRefreshRate.Minimum = new decimal(new int[] {1, 0, 0, 0});
			this.nudRefreshRate.Name = "nudRefreshRate";
			this.nudRefreshRate.Size = new System.Drawing.Size(60, 20);
			this.nudRefreshRate.TabIndex = 0;
			this.nudRefreshRate.Value = new decimal(new int[] {5, 0, 0, 0});
			// 
			// lblOpacity
			// 
			this.lblOpacity.Location = new System.Drawing.Point(8, 39);
			this.lblOpacity.Name = "lblOpacity";
			this.lblOpacity.Size = new System.Drawing.Size(160, 16);
			this.lblOpacity.Text = "Opacity (%):";
			// 
			// nudOpacity
			// 
			this.nudOpacity.Location = new System.Drawing.Point(176, 36);
			this.nudOpacity.Minimum = new decimal(new int[] {10, 0, 0, 0});
			this.nudOpacity.Name = "nudOpacity";
			this.nudOpacity.Size = new System.Drawing.Size(60, 20);
			this.nudOpacity.TabIndex = 1;
			this.nudOpacity.Value = new decimal(new int[] {100, 0, 0, 0});
			// 
			// chkIgnoreDeleted
			// 
			this.chkIgnoreDeleted.Location = new System.Drawing.Point(8, 64);
			this.chkIgnoreDeleted.Name = "chkIgnoreDeleted";
			this.chkIgnoreDeleted.Size = new System.Drawing.Size(240, 20);
			this.chkIgnoreDeleted.TabIndex = 2;
			this.chkIgnoreDeleted.Text = "Ignore deleted messages (IMAP)";
			// 
			// chkHideOnAction
			// 
			this.chkHideOnAction.Location = new System.Drawing.Point(8, 88);
			this.chkHideOnAction.Name = "chkHideOnAction";
			this.chkHideOnAction.Size = new System.Drawing.Size(240, 20);
			this.chkHideOnAction.TabIndex = 3;
			this.chkHideOnAction.Text = "Hide the window on action";
			// 
			// btnAccounts
			// 
			this.btnAccounts.Location = new System.Drawing.Point(8, 120);
			this.btnAccounts.Name = "btnAccounts";
			this.btnAccounts.Size = new System.Drawing.Size(75, 23);
			this.btnAccounts.TabIndex = 4;
			this.btnAccounts.Text = "&Accounts...";
			this.btnAccounts.Click += new System.EventHandler(this.btnAccounts_Click);
			// 
			// btnOK
			// 
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.Location = new System.Drawing.Point(92, 152);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(75, 23);
			this.btnOK.TabIndex = 5;
			this.btnOK.Text = "OK";
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(173, 152);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.TabIndex = 6;
			this.btnCancel.Text = "Cancel";
			// 
			// frmSettings
			// 
			this.AcceptButton = this.btnOK;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(256, 184);
			this.Controls.Add(this.lblRefreshRate);
			this.Controls.Add(this.nudRefreshRate);
			this.Controls.Add(this.lblOpacity);
			this.Controls.Add(this.nudOpacity);
			this.Controls.Add(this.chkIgnoreDeleted);
			this.Controls.Add(this.chkHideOnAction);
			this.Controls.Add(this.btnAccounts);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmSettings";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Settings";
			((System.ComponentModel.ISupportInitialize)(this.nudRefreshRate)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.nudOpacity)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		public AccountList GetAccounts()
		{
			return accountList;
		}

		private void btnOK_Click(object sender, System.EventArgs e)
		{
			Settings s = new Settings();
			s.RefreshRate_min = (int)nudRefreshRate.Value;
			// Percent goes back to a fraction: 85 becomes 0.85.
			s.Opacity = (double)nudOpacity.Value / 100;
			s.IgnoreDeleted = chkIgnoreDeleted.Checked;
			s.HideOnAction = chkHideOnAction.Checked;
			// MainFormSize has no control here, so it is carried over from the old settings rather
			// than reset.
			s.MainFormSize = settings.MainFormSize;
			settings = s;
		}

		private void btnAccounts_Click(object sender, System.EventArgs e)
		{
			frmAccounts faccounts = new frmAccounts();
			faccounts.AccountList = accountList;
			if (faccounts.ShowDialog() == DialogResult.OK && faccounts.AccountsChanged)
			{
				accountList = faccounts.AccountList;
				AccountsChanged = true;
			}
		}
	}
}
