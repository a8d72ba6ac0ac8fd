using System;
using System.IO;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using SmarterMailMon;
using Xceed.SmartUI.Controls.ExplorerTaskPane;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SmarterMailMon.Tests
{
	/// <summary>
	/// Runs the program as Main does, with the registry of the test's own HOME, and reaches its parts.
	/// </summary>
	static class App
	{
		public const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

		public static T Get<T>(object o, string name)
		{
			return (T)o.GetType().GetField(name, Any).GetValue(o);
		}

		/// <summary>
		/// Calls a handler as its event does, or another method with the arguments given.
		/// </summary>
		public static void Call(object o, string name, params object[] args)
		{
			Type type = o.GetType();
			while (type.GetMethod(name, Any) == null)
				type = type.BaseType;
			type.GetMethod(name, Any).Invoke(o, args.Length > 0 ? args : new object[] { o, null });
		}

		public static SmartExplorerTaskPane Pane(Form1 form)
		{
			return Get<SmartExplorerTaskPane>(form, "tpMain");
		}

		public static MailLabel Group(Form1 form, string accountName)
		{
			foreach (MailLabel ml in Pane(form).Items)
			{
				if (ml.AccountInfo.AccountName == accountName)
					return ml;
			}
			return null;
		}

		public static void ClearRegistry()
		{
			foreach (string key in new[] { "Settings", "Accounts" })
			{
				RegistryKey rk = Registry.CurrentUser.CreateSubKey(@"Software\EvbeDex\SmarterMailMon\" + key);
				foreach (string name in rk.GetValueNames())
					rk.DeleteValue(name);
			}
		}

		public static AccountInfo Account(string name, AccountType type, string user)
		{
			AccountInfo a = new AccountInfo();
			a.AccountName = name;
			a.AccountType = type;
			a.MailServer = "127.0.0.1";
			a.Port = type == AccountType.POP ? 10110 : 10143;
			a.EmailAddress = user + "@example.test";
			a.Password = "secret";
			return a;
		}

		public static void StoreAccounts(params AccountInfo[] accounts)
		{
			AccountList list = new AccountList();
			foreach (AccountInfo a in accounts)
				list.Add(a);
			list.Save();
		}

		/// <summary>
		/// Starts the program through Main with /show, runs the test once the window shows, then
		/// exits through RunClosingCheck as the close button does.
		/// </summary>
		public static void Run(Action<Form1> whileRunning)
		{
			Exception failure = null;
			SuperForm.ShuttingDown = false;
			typeof(Form1).GetField("_Settings", Any).SetValue(null, new Settings());
			System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
			timer.Interval = 100;
			timer.Tick += delegate
			{
				Form1 form = (Form1)Application.OpenForms["Form1"];
				if (form == null || !form.IsVisible)
					return;
				timer.Stop();
				try
				{
					whileRunning(form);
				}
				catch (Exception ex)
				{
					failure = ex;
				}
				form.RunClosingCheck();
			};
			timer.Start();
			typeof(Form1).GetMethod("Main", Any).Invoke(null, new object[] { new string[] { "/show" } });
			timer.Dispose();
			if (failure != null)
				ExceptionDispatchInfo.Capture(failure).Throw();
		}

		/// <summary>
		/// Handles the next dialog of type T once it is open, while the caller shows it modally.
		/// </summary>
		public static void WhenOpen<T>(Action<T> handle) where T : Form
		{
			System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
			timer.Interval = 100;
			timer.Tick += delegate
			{
				foreach (Form f in Application.OpenForms)
				{
					if (f is T && f.Visible)
					{
						timer.Dispose();
						handle((T)f);
						return;
					}
				}
			};
			timer.Start();
		}

		/// <summary>
		/// Keeps the window's messages flowing until the condition holds, for at most ten seconds.
		/// </summary>
		public static void WaitFor(Func<bool> condition, [System.Runtime.CompilerServices.CallerLineNumber] int line = 0)
		{
			DateTime end = DateTime.Now.AddSeconds(10);
			while (!condition())
			{
				Assert.True(DateTime.Now < end, "timed out waiting at line " + line);
				Application.DoEvents();
				Thread.Sleep(20);
			}
		}

		public static string MailRoot
		{
			get { return Environment.GetEnvironmentVariable("MAILMON_TEST_MAIL"); }
		}

		public static string DropMessage(string user, string folder, string name)
		{
			string path = Path.Combine(MailRoot, user + "@example.test", folder, name);
			File.WriteAllText(path, "From: sender@example.test\r\nSubject: " + name + "\r\n\r\nHello\r\n");
			return path;
		}
	}
}
