/*
 * Tests the File Audit main window end to end with xUnit. Each test gets a new, shown form and an
 * empty temp folder with a random name. It sets controls found by name, clicks buttons, makes real
 * file-system changes, and pumps the message loop until the audit box or log file shows the
 * expected line. Answer deals with modal boxes by pressing a named button from a WinForms timer,
 * because the call that opens the box blocks the test thread. Dispose stops a running audit before
 * disposing the form, then deletes the folder and everything in it.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using Xunit;

// Mono's WinForms crashes when test classes run in parallel.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Adaptive.WindowsUtilities.Tests
{
	/// <summary>
	/// Drives the real File Audit window: controls by their designer names, buttons by PerformClick.
	/// </summary>
	public class scrMainTests : IDisposable
	{
		/// <summary>
		/// xUnit creates a new instance of the class for each Fact, so every test gets its own
		/// window.
		/// </summary>
		private readonly scrMain form = new scrMain();
		/// <summary>
		/// A random name under the temp path keeps tests from sharing files; the constructor
		/// creates the folder.
		/// </summary>
		private readonly string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

		// rename(2), as mv does: Mono reports File.Move as a create and a delete.
		[DllImport("libc")]
		private static extern int rename(string oldPath, string newPath);

		/// <summary>
		/// Shows the form and lets it handle its pending messages before a test drives it.
		/// </summary>
		public scrMainTests()
		{
			Directory.CreateDirectory(folder);
			form.Show();
			Application.DoEvents();
		}

		public void Dispose()
		{
			// ExitDuringAnAuditAsksFirst leaves the form disposed, so that case is skipped.
			// Otherwise a running audit is stopped before the folder it watches is deleted.
			if(!form.IsDisposed)
			{
				if(Find<Button>("btnStopAudit").Enabled)
					Click("btnStopAudit");
				form.Dispose();
			}
			Directory.Delete(folder, true);
		}

		private T Find<T>(string name) where T : Control
		{
			// Searches nested controls as well. Throws IndexOutOfRangeException if no control has
			// the name, and InvalidCastException if the type differs.
			return (T)form.Controls.Find(name, true)[0];
		}

		private void Click(string name)
		{
			Find<Button>(name).PerformClick();
		}

		private string Audit
		{
			get { return Find<TextBox>("txtAudit").Text; }
		}

		/// <summary>
		/// fileName sets chkFileName, which FileNameBoxDecidesWhetherDeletesAreRecorded ties to
		/// recording deletes. An enabled Stop button shows the start succeeded.
		/// </summary>
		private void StartAudit(bool fileName)
		{
			Find<TextBox>("txtDirectory").Text = folder;
			Find<CheckBox>("chkFileName").Checked = fileName;
			Click("btnStartAudit");
			Assert.True(Find<Button>("btnStopAudit").Enabled);
		}

		/// <summary>
		/// Pumps the window's messages, where the watcher's events arrive, until the condition holds or time runs out.
		/// </summary>
		private static bool Pump(Func<bool> until, int milliseconds = 10000)
		{
			// With the default 10000, the condition is checked about every 20 ms plus DoEvents
			// time, for up to ten seconds.
			DateTime end = DateTime.Now.AddMilliseconds(milliseconds);
			while(!until() && DateTime.Now < end)
			{
				Application.DoEvents();
				Thread.Sleep(20);
			}
			// Checked once more, so a condition that becomes true just at the deadline still
			// passes.
			return until();
		}

		/// <summary>
		/// Runs an action that opens a modal box, presses the box's button and returns its caption.
		/// </summary>
		private string Answer(Action open, string button)
		{
			string caption = null;
			// A Forms timer ticks on the UI thread, inside the modal box's own message loop, while
			// open() is still blocked.
			System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
			timer.Interval = 100;
			timer.Tick += delegate
			{
				// The box is any visible open form other than the main window; until one appears,
				// each tick just returns.
				Form modal = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f != form && f.Visible);
				if(modal == null)
					return;
				timer.Stop();
				caption = modal.Text;
				// Mnemonic ampersands are removed so "&Yes" matches "Yes". Clicking closes the box
				// and lets open() return.
				modal.Controls.OfType<Button>().First(b => b.Text.Replace("&", "") == button).PerformClick();
			};
			timer.Start();
			open();
			// If no box ever appeared, caption stays null and the caller's assertion fails.
			timer.Dispose();
			return caption;
		}

		[Fact]
		public void AuditOnScreenRecordsEachKindOfChange()
		{
			string created = Path.Combine(folder, "a.txt"), renamed = Path.Combine(folder, "b.txt");
			StartAudit(true);
			File.WriteAllText(created, "");
			// The "] " after the bracketed timestamp and the trailing CRLF make the match cover a
			// whole line.
			Assert.True(Pump(() => Audit.Contains("] CREATED->" + created + "\r\n")));
			File.AppendAllText(created, "x");
			Assert.True(Pump(() => Audit.Contains("] CHANGED->" + created + "\r\n")));
			// rename returns 0 on success. A single call should produce one RENAMED line with both
			// the old and new path.
			Assert.Equal(0, rename(created, renamed));
			Assert.True(Pump(() => Audit.Contains("] RENAMED->" + created + " TO " + renamed + "\r\n")));
			File.Delete(renamed);
			Assert.True(Pump(() => Audit.Contains("] DELETED->" + renamed + "\r\n")));
		}

		[Fact]
		public void SaveToLogAppendsToTheFileAndNotTheScreen()
		{
			// The log is inside the watched folder: its own lines must not be audited.
			string file = Path.Combine(folder, "a.txt"), log = Path.Combine(folder, "audit.log");
			File.WriteAllText(file, "");
			File.WriteAllText(log, "old line\r\n");
			Find<CheckBox>("chkSaveToLog").Checked = true;
			Find<TextBox>("txtLogFileName").Text = log;
			Find<CheckBox>("chkDisplayOnScreen").Checked = false;
			StartAudit(false);
			File.AppendAllText(file, "x");
			// Opened with FileShare.ReadWrite because the form may still hold the log open for
			// writing.
			Assert.True(Pump(() => ReadShared(log).Contains("] CHANGED->" + file)));
			// Waits a further second for any extra line, such as one caused by the log's own
			// writes, before counting.
			Pump(() => false, 1000);
			Click("btnStopAudit");
			string[] lines = File.ReadAllLines(log);
			// The old line is kept, which shows the log is appended to, plus exactly one recorded
			// change.
			Assert.Equal(2, lines.Length);
			Assert.Equal("old line", lines[0]);
			Assert.EndsWith("] CHANGED->" + file, lines[1]);
			Assert.Equal("", Audit);
		}

		private static string ReadShared(string path)
		{
			using(StreamReader reader = new StreamReader(new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
				return reader.ReadToEnd();
		}

		[Fact]
		public void StartAuditRefusesWithoutFolderLogFileOrOutput()
		{
			// First case: no folder is given.
			Assert.Equal("Start Audit", Answer(() => Click("btnStartAudit"), "OK"));
			AssertNotWatching();

			Find<TextBox>("txtDirectory").Text = folder;
			// Second case: Save to log is checked but the log file name is empty.
			Find<CheckBox>("chkSaveToLog").Checked = true;
			Assert.Equal("Start Audit", Answer(() => Click("btnStartAudit"), "OK"));
			AssertNotWatching();

			Find<CheckBox>("chkSaveToLog").Checked = false;
			// Third case: neither screen nor log output is selected.
			Find<CheckBox>("chkDisplayOnScreen").Checked = false;
			Assert.Equal("Start Audit", Answer(() => Click("btnStartAudit"), "OK"));
			AssertNotWatching();
		}

		private void AssertNotWatching()
		{
			Assert.True(Find<Button>("btnStartAudit").Enabled);
			Assert.False(Find<Button>("btnStopAudit").Enabled);
			Assert.True(Find<GroupBox>("gbFolder").Enabled);
		}

		[Fact]
		public void StartAuditWorksAgainAfterAFailedStart()
		{
			string file = Path.Combine(folder, "a.txt");
			// A folder that does not exist makes the start fail with an error box. The test then
			// checks that a normal start still works.
			Find<TextBox>("txtDirectory").Text = Path.Combine(folder, "missing");
			Assert.Equal("Start Audit Error", Answer(() => Click("btnStartAudit"), "OK"));
			StartAudit(true);
			File.WriteAllText(file, "");
			Assert.True(Pump(() => Audit.Contains("CREATED->" + file)));
		}

		[Fact]
		public void FileNameBoxDecidesWhetherDeletesAreRecorded()
		{
			string deleted = Path.Combine(folder, "a.txt"), changed = Path.Combine(folder, "b.txt");
			File.WriteAllText(deleted, "");
			File.WriteAllText(changed, "");
			StartAudit(false);
			File.Delete(deleted);
			File.AppendAllText(changed, "x");
			// Events arrive in order: once the change is in, a recorded delete would be too.
			Assert.True(Pump(() => Audit.Contains("CHANGED->" + changed)));
			Assert.DoesNotContain("DELETED->", Audit);
			Click("btnStopAudit");

			File.WriteAllText(deleted, "");
			StartAudit(true);
			File.Delete(deleted);
			Assert.True(Pump(() => Audit.Contains("DELETED->" + deleted)));
		}

		[Fact]
		public void StopAuditUnlocksTheSettingsAndRecordsNothingMore()
		{
			string file = Path.Combine(folder, "a.txt");
			File.WriteAllText(file, "");
			StartAudit(true);
			Assert.False(Find<GroupBox>("gbAudit").Enabled);
			Click("btnStopAudit");
			Assert.True(Find<GroupBox>("gbAudit").Enabled);
			Assert.True(Find<GroupBox>("gbLog").Enabled);
			AssertNotWatching();
			File.AppendAllText(file, "x");
			// Gives a stray event a second to arrive before checking that nothing was recorded.
			Pump(() => false, 1000);
			Assert.Equal("", Audit);
		}

		[Fact]
		public void ClearEmptiesTheAuditBox()
		{
			Find<TextBox>("txtAudit").Text = "[date] CREATED->file\r\n";
			Click("btnClear");
			Assert.Equal("", Audit);
		}

		[Fact]
		public void ExitDuringAnAuditAsksFirst()
		{
			string file = Path.Combine(folder, "a.txt");
			StartAudit(true);
			// Answering No keeps the window and the audit running, as the following create shows.
			Assert.Equal("Exit", Answer(() => Click("btnExit"), "No"));
			Assert.False(form.IsDisposed);
			File.WriteAllText(file, "");
			Assert.True(Pump(() => Audit.Contains("CREATED->" + file)));

			Assert.Equal("Exit", Answer(() => Click("btnExit"), "Yes"));
			// Disposal can happen through the message loop, so the test pumps until it does.
			Assert.True(Pump(() => form.IsDisposed));
		}

		[Fact]
		public void HelpFileIsBuiltBesideTheProgram()
		{
			// CodeBase is a URI; LocalPath turns it into a file path for the program's folder.
			string chm = Path.Combine(Path.GetDirectoryName(new Uri(typeof(scrMain).Assembly.CodeBase).LocalPath), "FileAudit.chm");
			// "ITSF" is the signature at the start of a compiled HTML Help file.
			Assert.Equal("ITSF", new string(File.ReadAllText(chm).Take(4).ToArray()));
		}

		[Fact]
		public void HelpAboutOpensTheAboutDialog()
		{
			// Second item of the second top-level menu, which the caption check confirms is the
			// About item.
			MenuItem about = form.Menu.MenuItems[1].MenuItems[1];
			Assert.Equal("About File Audit", Answer(() => about.PerformClick(), "OK"));
		}
	}
}
