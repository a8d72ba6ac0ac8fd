using System.Collections;
using System.IO;
using System.Drawing;
using System.Runtime.Serialization.Formatters.Binary;
using Microsoft.Win32;


namespace SmarterMailMon
{
	public partial class Settings
	{
		public int RefreshRate_min = 5;
		public Size MainFormSize = Form1.DefaultStartSize;
		public bool IgnoreDeleted = false;
		public double Opacity = 1;
		public bool HideOnAction = false;

		public void Save()
		{
			// Integers go in as DWORD values, but Opacity and the flags go in as strings, so the
			// load side must parse text for those.
			rkSettings.SetValue("RefreshRate_min", RefreshRate_min);
			rkSettings.SetValue("Opacity", Opacity.ToString());
			rkSettings.SetValue("MainFormWidth", MainFormSize.Width);
			rkSettings.SetValue("MainFormHeight", MainFormSize.Height);
			rkSettings.SetValue("IgnoreDeleted", IgnoreDeleted.ToString());
			rkSettings.SetValue("HideOnAction", HideOnAction.ToString());

		}

		/// <summary>
		/// Reads back what Save writes; a value not stored yet keeps its current one.
		/// </summary>
		public void Load()
		{
			RefreshRate_min = (int)rkSettings.GetValue("RefreshRate_min", RefreshRate_min);
			MainFormSize = new Size((int)rkSettings.GetValue("MainFormWidth", MainFormSize.Width),
				(int)rkSettings.GetValue("MainFormHeight", MainFormSize.Height));
			Opacity = double.Parse((string)rkSettings.GetValue("Opacity", Opacity.ToString()));
			IgnoreDeleted = bool.Parse((string)rkSettings.GetValue("IgnoreDeleted", IgnoreDeleted.ToString()));
			HideOnAction = bool.Parse((string)rkSettings.GetValue("HideOnAction", HideOnAction.ToString()));
		}


		/// <summary>
		/// CreateSubKey opens the key for writing, or creates it if absent, when the class is first
		/// used.
		/// </summary>
		private static RegistryKey rkSettings =
			Registry.CurrentUser.CreateSubKey(@"Software\EvbeDex\SmarterMailMon\Settings");

		public static Settings LoadSettings()
		{
			Settings settings = new Settings();
			settings.Load();
			return settings;
		}

	}

public class AccountList
	{
		public ArrayList Accounts = new ArrayList();
		public void Add(AccountInfo acct)
		{
			Accounts.Add(acct);
		}

		public void Save()
		{
			// Every stored value is wiped first so that accounts removed from the list do not
			// survive in the registry.
			ClearValues();
			int i = 0;
			foreach (AccountInfo a in Accounts)
			{
				// Numbered value names keep accounts that share a name apart.
				rkAccounts.SetValue((i++).ToString(), a.GetHash());
			}
		}
		static void ClearValues()
		{
			foreach (string s in rkAccounts.GetValueNames())
			{
				rkAccounts.DeleteValue(s, false);
			}
		}

		static RegistryKey rkAccounts =
			Registry.CurrentUser.CreateSubKey(@"Software\EvbeDex\SmarterMailMon\Accounts");

		public void Load()
		{
			Accounts.Clear();
			foreach (string s in rkAccounts.GetValueNames())
			{
				// Each value must be a string; the loaded order follows the registry's value
				// enumeration.
				Accounts.Add(AccountInfo.FromHash((string)rkAccounts.GetValue(s)));
			}
		}
		public static AccountList LoadAccountList()
		{
			AccountList acctList = new AccountList();
			acctList.Load();
			return acctList;
		}

	}






public class Tracker
{
	private static bool active = true;
	public static string FilePath = "tracker.txt";
	public static void Log(string message)
	{
		Log(message, 0, 0);
	}
	static object filelocker = new object();
	public static void Log(string message, int prerows, int postrows)
		{
			if (!active)
				return;
			lock (filelocker)
			{
				StreamWriter sw = new StreamWriter(FilePath, true);
				for (int i = 0; i < prerows; i++)
					sw.WriteLine();
				sw.WriteLine(message);
				for (int i = 0; i < postrows; i++)
					sw.WriteLine();
				sw.Close();
			}
		}
	}
}
