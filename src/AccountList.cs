/*
 * Keeps mail account settings in the current user's registry, with one value per account. GetHash
 * binary-serializes an AccountInfo and base64-encodes it into a string, and FromHash reverses
 * this. AccountList.Save wipes every value under its key, then writes the list as values named 0,
 * 1, 2 and so on. Load clears the in-memory list and decodes each stored value back into it. Every
 * instance shares one static registry key, which is created if absent when the class is first
 * used.
 */
using System;
using System.Collections;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using Microsoft.Win32;



namespace SmarterMailMon
{
    public enum AccountType
    {
        POP,
        IMAP
    }

    public enum MailServerType
    {
        Other,
        SmarterMail,
        Imail,
        MailEnable
    }

    [Serializable]
    public class AccountInfo
    {
        public string AccountName = string.Empty;
        /// <summary>
        /// Whether the account's group in the task pane is expanded.
        /// </summary>
        public bool Open = true;
        public AccountType AccountType = AccountType.POP;
        public string MailServer = string.Empty;
        /// <summary>
        /// Zero takes the standard port of the account type.
        /// </summary>
        public int Port = 0;
        public string EmailAddress = string.Empty;
        public string Password = string.Empty;
        public MailServerType MailServerType = MailServerType.Other;
        public string WebMailServer = string.Empty;

        public int GetPort()
        {
            if (Port != 0)
                return Port;
            // A Port of zero falls back to 110 for POP and 143 for IMAP, and any nonzero Port is
            // returned as it is.
            return AccountType == AccountType.POP ? 110 : 143;
        }

        /// <summary>
        /// The whole account as one string, serialized and base64-encoded.
        /// </summary>
        public string GetHash()
        {
            MemoryStream ms = new MemoryStream();
            new BinaryFormatter().Serialize(ms, this);
            return Convert.ToBase64String(ms.ToArray());
        }

        public static AccountInfo FromHash(string hash)
        {
            MemoryStream ms = new MemoryStream(Convert.FromBase64String(hash));
            return (AccountInfo)new BinaryFormatter().Deserialize(ms);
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
			// Clearing first removes values left from a longer earlier list; for example, saving
			// two accounts after five leaves no values named 2, 3 or 4.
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
				// A value that isn't a base64 string of a serialized AccountInfo makes the
				// conversion or the cast throw, and Load then stops with the list only partly
				// filled.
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
}
