/*
 * Holds the program's refresh, window and behaviour options and keeps them under one registry key
 * of the current user. The refresh rate and window size are stored as integers, while Opacity and
 * the two flags are stored as text and parsed back by Load. LoadSettings builds an instance with
 * the field defaults and then overlays whatever is stored.
 */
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
			// The casts to int hold because Save writes these values as integers, so the registry
			// returns them as int.
			RefreshRate_min = (int)rkSettings.GetValue("RefreshRate_min", RefreshRate_min);
			MainFormSize = new Size((int)rkSettings.GetValue("MainFormWidth", MainFormSize.Width),
				(int)rkSettings.GetValue("MainFormHeight", MainFormSize.Height));
			Opacity = double.Parse((string)rkSettings.GetValue("Opacity", Opacity.ToString()));
			IgnoreDeleted = bool.Parse((string)rkSettings.GetValue("IgnoreDeleted", IgnoreDeleted.ToString()));
			HideOnAction = bool.Parse((string)rkSettings.GetValue("HideOnAction", HideOnAction.ToString()));
		}


		private static RegistryKey rkSettings =
			Registry.CurrentUser.CreateSubKey(@"Software\EvbeDex\SmarterMailMon\Settings");

		public static Settings LoadSettings()
		{
			Settings settings = new Settings();
			settings.Load();
			return settings;
		}

	}
}
