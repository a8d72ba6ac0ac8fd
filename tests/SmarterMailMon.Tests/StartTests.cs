/*
 * Tests startup, the window's behaviour, exit, error logging and FileDeleter. Settings and
 * accounts are written to the registry before App.Run, so the program's start reads them. The
 * callback passed to App.Run then asserts on the running form. tracker.txt and errorlog.txt are
 * read from the current directory.
 */
using System;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using SmarterMailMon;
using Xunit;

namespace SmarterMailMon.Tests
{
	public class StartTests
	{
		public StartTests()
		{
			App.ClearRegistry();
		}

		[Fact]
		public void StartAppliesStoredSettingsAndListsAccounts()
		{
			Settings s = new Settings();
			// 7 minutes becomes a check timer interval of 7 * 60000 = 420000 ms.
			s.RefreshRate_min = 7;
			s.Opacity = 0.8;
			s.MainFormSize = new Size(320, 400);
			s.Save();
			App.StoreAccounts(App.Account("One", AccountType.POP, "nobox"), App.Account("Two", AccountType.IMAP, "nobox"));

			App.Run(delegate(Form1 form)
			{
				Assert.Equal(2, App.Pane(form).Items.Count);
				Assert.Equal(7 * 60000, form.tmrCheckMail.Interval);
				Assert.Equal(0.8, form.MaxOpacity);
				Assert.Equal(new Size(320, 400), form.Size);
				// The stored size is applied with the window's bottom-right corner on the working
				// area's bottom-right corner: for example, x = Right - 320 and y = Bottom - 400.
				Assert.Equal(new Point(SystemInformation.WorkingArea.Right - 320, SystemInformation.WorkingArea.Bottom - 400), form.Location);
			});
		}

		[Fact]
		public void StartWithNothingStoredUsesDefaults()
		{
			App.Run(delegate(Form1 form)
			{
				Assert.Empty(App.Pane(form).Items);
				// With nothing stored, the refresh rate is 5 minutes (300000 ms) and the opacity
				// is 1.0.
				Assert.Equal(5 * 60000, form.tmrCheckMail.Interval);
				Assert.Equal(1.0, form.MaxOpacity);
				Assert.Equal(Form1.DefaultStartSize, form.Size);
			});
		}

		[Fact]
		public void WindowHidesShowsResizesAndRemembersItsSize()
		{
			App.Run(delegate(Form1 form)
			{
				// Menu items are chosen by index, hide as 0 and show as 1, so reordering the menu
				// breaks this test.
				form.ContextMenu.MenuItems[0].PerformClick();
				Assert.False(form.IsVisible);
				form.ContextMenu.MenuItems[1].PerformClick();
				Assert.Equal(form.MaxOpacity, form.Opacity);

				Control grip = App.Get<Control>(form, "pnlTopLeft");
				App.Call(grip, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0));
				App.Call(grip, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0));

				// Moving the window while its bottom-right corner stays at the working area's
				// corner is expected to resize it to 400 x 300. The size is stored later, so the
				// registry is polled.
				form.Location = new Point(SystemInformation.WorkingArea.Right - 400, SystemInformation.WorkingArea.Bottom - 300);
				Assert.Equal(new Size(400, 300), form.Size);
				App.WaitFor(delegate { return Settings.LoadSettings().MainFormSize == new Size(400, 300); });

				// A mask's runs of the exclude colour are cut out at the offset given.
				Color exclude = Color.FromArgb(255, 0, 0);
				// A 4 x 1 mask with pixel 1 excluded, applied at offset (10, 5), removes point
				// (11, 5) only. Point (12, 5) comes from pixel 2 and stays, and the unshifted
				// point (1, 0) also stays.
				Bitmap mask = new Bitmap(4, 1);
				mask.SetPixel(1, 0, exclude);
				Region rgn = new Region(new Rectangle(0, 0, 20, 20));
				form.MaskRegion(rgn, mask, exclude, 10, 5);
				Assert.False(rgn.IsVisible(11, 5));
				Assert.True(rgn.IsVisible(1, 0));
				Assert.True(rgn.IsVisible(12, 5));
			});
		}

		[Fact]
		public void ExitSavesTheSizeDeletesPendingPagesAndLogs()
		{
			File.Delete("tracker.txt");
			string page = Path.GetTempFileName();
			App.Run(delegate(Form1 form)
			{
				// The 60-second delay is still pending when the window closes, so exit must delete
				// the file at once.
				FileDeleter.DeleteFile(page, 60);
				form.Location = new Point(SystemInformation.WorkingArea.Right - 350, SystemInformation.WorkingArea.Bottom - 200);
				Assert.True(form.RunClosingCheck());
				Assert.False(File.Exists(page));
				Assert.Equal(new Size(350, 200), Settings.LoadSettings().MainFormSize);
			});
			string log = File.ReadAllText("tracker.txt");
			Assert.Contains("===[ APPLICATION START ]===", log);
			// The exit entry ends with a blank line.
			Assert.Contains("EXITING APP" + Environment.NewLine + Environment.NewLine, log);
		}

		[Fact]
		public void UnhandledUiExceptionGoesToErrorLog()
		{
			File.Delete("errorlog.txt");
			App.Run(delegate(Form1 form)
			{
				Button button = new Button();
				form.Controls.Add(button);
				// The exception is raised inside a UI event handler, and the program must write it
				// to errorlog.txt instead of ending the run.
				button.GotFocus += delegate { throw new InvalidOperationException("test failure"); };
				button.Focus();
				App.WaitFor(delegate { return File.Exists("errorlog.txt"); });
			});
			Assert.Contains("test failure", File.ReadAllText("errorlog.txt"));
		}

		[Fact]
		public void FileDeleterDeletesAfterTheDelayOrAtOnce()
		{
			string soon = Path.GetTempFileName();
			string later = Path.GetTempFileName();
			// A one-second delay checked after 1.5 seconds leaves half a second of margin; the
			// 60-second file must still exist at that point.
			FileDeleter.DeleteFile(soon, 1);
			FileDeleter.DeleteFile(later, 60);
			Assert.True(File.Exists(soon));
			Thread.Sleep(1500);
			Assert.False(File.Exists(soon));
			Assert.True(File.Exists(later));
			// DeleteAllFiles removes files still waiting for their delay.
			FileDeleter.DeleteAllFiles();
			Assert.False(File.Exists(later));
		}
	}
}
