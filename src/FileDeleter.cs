using System;
using System.Collections;
using System.IO;
using System.Threading;

namespace SmarterMailMon
{
	/// <summary>
	/// Deletes files after a delay, such as the login pages handed to the browser.
	/// </summary>
	public class FileDeleter
	{
		/// <summary>
		/// The timer of each file still waiting, by path.
		/// </summary>
		private static Hashtable Timers = new Hashtable();

		public static void DeleteFile(string path, int seconds)
		{
			lock (Timers)
			{
				Timers[path] = new System.Threading.Timer(new TimerCallback(Delete), path, seconds * 1000, Timeout.Infinite);
			}
		}

		public static void DeleteAllFiles()
		{
			lock (Timers)
			{
				foreach (string path in new ArrayList(Timers.Keys))
					Delete(path);
			}
		}

		private static void Delete(object path)
		{
			lock (Timers)
			{
				System.Threading.Timer timer = (System.Threading.Timer)Timers[path];
				if (timer == null)
					return;
				timer.Dispose();
				Timers.Remove(path);
				try
				{
					File.Delete((string)path);
				}
				catch (Exception ex)
				{
					Form1.LogError("Failed to delete " + path, ex);
				}
			}
		}
	}
}
