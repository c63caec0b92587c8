/*
 * Runs MainForm under Application.Run, with User.Plan answering its message boxes. On start it
 * shows the trial notice and then the expiry notice; after both are answered with OK, the form is
 * disposed before Run returns. Start repeats this for tests that then call menu handlers on that
 * form. Each such test plans new answers before clicking, because a new Plan replaces the old
 * timer.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;
using Zentevo.MemInfo;

/// <summary>
/// MainForm as Main runs it: through the expired trial, then its menu handlers.
/// </summary>
[Collection("Device")]
public class MainFormTests : DeviceTest
{
	MainForm Start()
	{
		MainForm form = new MainForm();
		// Two OKs answer the trial notice and the expiry message.
		User.Plan(DialogResult.OK, DialogResult.OK);
		Application.Run(form);
		return form;
	}

	static string Texts(Menu menu)
	{
		return string.Join(" ", menu.MenuItems.Cast<MenuItem>().Select(item => item.Text));
	}

	[Fact]
	public void StartShowsTheMenuTheTrialNoticeAndTheExpiryThenCloses()
	{
		MainForm form = new MainForm();
		var said = User.Plan(DialogResult.OK, DialogResult.OK);
		Application.Run(form);
		Assert.Equal(new[] { "Trial version.", "This evaluation version of WDrives has expired." }, said);
		Assert.True(form.IsDisposed);
		Menu menu = (Menu)Field(form, "mainMenu");
		// Lists the top menu, then the children of its second item, then the children of that
		// item's third entry, joined by " / ".
		Assert.Equal("Exit Menu / Refresh &Settings Help / Contents About",
			Texts(menu) + " / " + Texts(menu.MenuItems[1]) + " / " + Texts(menu.MenuItems[1].MenuItems[2]));
	}

	[Fact]
	public void AboutShowsTheToolsVersion()
	{
		MainForm form = Start();
		var said = User.Plan(DialogResult.OK);
		Click(form, "menuItemAbout");
		// The About text must end with a version equal to MainForm's assembly version.
		Assert.EndsWith("\n    ZentevoPdaTools " + typeof(MainForm).Assembly.GetName().Version, Assert.Single(said));
	}

	[Fact]
	public void HelpContentsOpensTheHelpPageInTheViewer()
	{
		MainForm form = Start();
		string viewer = Path.Combine(Path.GetTempPath(), "meminfo-viewer-" + Process.GetCurrentProcess().Id);
		Directory.CreateDirectory(viewer);
		string path = Environment.GetEnvironmentVariable("PATH");
		try
		{
			// A script named xdg-open, put first on PATH, copies the first 200 bytes of its
			// argument and then renames the copy. The test therefore sees "shown" only once the
			// copy is complete.
			File.WriteAllText(viewer + "/xdg-open", "#!/bin/sh\nhead -c 200 \"$1\" > \"" + viewer + "/part\"\nmv \"" + viewer + "/part\" \"" + viewer + "/shown\"\n");
			Run("chmod", "+x \"" + viewer + "/xdg-open\"");
			Environment.SetEnvironmentVariable("PATH", viewer + ":" + path);
			Click(form, "menuItemHelpContents");
			// Waits up to 100 × 50 ms = 5 s, because the viewer runs as a separate process.
			for (int i = 0; i < 100 && !File.Exists(viewer + "/shown"); i++)
				System.Threading.Thread.Sleep(50);
			Assert.Contains("<title>MemInfo.NET Help</title>", File.ReadAllText(viewer + "/shown"));
		}
		finally
		{
			// PATH is restored and the folder is removed even when the assert fails.
			Environment.SetEnvironmentVariable("PATH", path);
			Directory.Delete(viewer, true);
		}
	}

	[Fact]
	public void ExitAsksBeforeClosingWhenAskBeforeCloseIsSet()
	{
		Store(@"MemInfoNET\Init.Settings", "AskBeforeClose", 1);
		MainForm form = Start();
		var said = User.Plan(DialogResult.No);
		// AskClose is private, so it is called through reflection; the planned No makes it return
		// false.
		bool close = (bool)typeof(MainForm).GetMethod("AskClose", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, null);
		Assert.False(close);
		Assert.Equal("Really close WDrives?", Assert.Single(said));
	}
}
