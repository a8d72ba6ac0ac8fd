/*
 * Appends messages to a text file, one caller at a time under a shared lock.
 */
using System.IO;

namespace SmarterMailMon
{
public class Tracker
{
	private static bool active = true;
	public static string FilePath = "tracker.txt";
	public static void Log(string message)
	{
		Log(message, 0, 0);
	}
	static object filelocker = new object();
	/// <summary>
	/// Writes prerows blank lines, the message, then postrows blank lines; zero or negative counts
	/// write none.
	/// </summary>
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
