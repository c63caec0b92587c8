using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

/// <summary>
/// What all tests share: the storage card profiles in a registry folder of the tests' own, and at
/// the end the removal of what the tests made in the current user's registry store (~/.mono).
/// </summary>
public class Ground : IDisposable
{
	readonly string _machine = Path.Combine(Path.GetTempPath(), "meminfo-tests-" + Guid.NewGuid().ToString("N"));
	readonly string _userStoreMade;

	public Ground()
	{
		Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", _machine);
		Application.SetUnhandledExceptionMode(UnhandledExceptionMode.ThrowException);
		string path = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
		foreach (string part in new[] { ".mono", "registry", "CurrentUser", "software", "zentevosoft" })
			if (_userStoreMade == null && !Directory.Exists(path = Path.Combine(path, part)))
				_userStoreMade = path;
	}

	public void Dispose()
	{
		foreach (string made in new[] { _machine, _userStoreMade })
			if (made != null && Directory.Exists(made))
				Directory.Delete(made, true);
	}
}

[CollectionDefinition("Device")]
public class DeviceCollection : ICollectionFixture<Ground>
{
}

/// <summary>
/// The device of a test: the program's registry key, clear before and after each test, and card
/// folders at the root (MONO_IOMAP), each a small tmpfs of a chosen size.
/// </summary>
public abstract class DeviceTest : IDisposable
{
	readonly List<string> _cards = new List<string>();

	protected DeviceTest()
	{
		ClearRegistry();
	}

	public virtual void Dispose()
	{
		foreach (string card in _cards.ToArray())
			Eject(card);
		ClearRegistry();
	}

	static void ClearRegistry()
	{
		if (Registry.CurrentUser.OpenSubKey(@"Software\ZentevoSoft") != null)
			Registry.CurrentUser.DeleteSubKeyTree(@"Software\ZentevoSoft");
		if (Registry.LocalMachine.OpenSubKey("System") != null)
			Registry.LocalMachine.DeleteSubKeyTree("System");
	}

	/// <summary>
	/// Names a card folder under the device's storage profile.
	/// </summary>
	protected static string Card(string profile, string folder)
	{
		using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"System\StorageManager\Profiles\" + profile))
			key.SetValue("Folder", folder);
		return folder;
	}

	/// <summary>
	/// Inserts the card: its folder at the root, with CECOPY.ID holding the label if one is given.
	/// </summary>
	protected void Insert(string folder, int megabytes, string label = null)
	{
		Directory.CreateDirectory("/" + folder);
		_cards.Add(folder);
		Run("mount", "-t tmpfs -o size=" + megabytes + "m tmpfs \"/" + folder + "\"");
		if (label != null)
			File.WriteAllText("/" + folder + "/CECOPY.ID", label + "\r\nrest\r\n");
	}

	protected void Eject(string folder)
	{
		Run("umount", "\"/" + folder + "\"");
		Directory.Delete("/" + folder);
		_cards.Remove(folder);
	}

	protected static void Fill(string folder, int megabytes)
	{
		File.WriteAllBytes("/" + folder + "/fill", new byte[megabytes << 20]);
	}

	protected static void Run(string program, string arguments)
	{
		using (Process process = Process.Start(new ProcessStartInfo(program, arguments) { UseShellExecute = false }))
		{
			process.WaitForExit();
			Assert.Equal(0, process.ExitCode);
		}
	}

	protected static void Store(string section, string name, object value)
	{
		using (RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Software\ZentevoSoft\" + section))
			key.SetValue(name, value);
	}

	protected static object Stored(string section, string name)
	{
		using (RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Software\ZentevoSoft\" + section))
			return key == null ? null : key.GetValue(name);
	}

	protected static object Field(object owner, string name)
	{
		return owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
	}

	protected static void Click(object owner, string menuItem)
	{
		((MenuItem)Field(owner, menuItem)).PerformClick();
	}
}

/// <summary>
/// Answers what a job opens, as its user would: a DialogResult answers the next message box, an
/// Action acts on the topmost open form once no message box is open. Returns the message texts.
/// </summary>
public static class User
{
	static readonly FieldInfo s_text = typeof(MessageBox).GetNestedType("MessageBoxForm", BindingFlags.NonPublic)
		.GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
	static Timer s_timer;

	public static List<string> Plan(params object[] plan)
	{
		if (s_timer != null)
			s_timer.Dispose();
		Queue<object> steps = new Queue<object>(plan);
		List<string> said = new List<string>();
		DateTime end = DateTime.Now.AddSeconds(20);
		Timer timer = s_timer = new Timer();
		timer.Interval = 50;
		timer.Tick += delegate
		{
			Form[] open = Application.OpenForms.Cast<Form>().ToArray();
			Form box = open.FirstOrDefault(f => f.GetType().DeclaringType == typeof(MessageBox));
			if (DateTime.Now > end)
			{
				timer.Dispose();
				foreach (Form form in open)
					form.Close();
			}
			else if (box != null)
			{
				said.Add((string)s_text.GetValue(box));
				box.DialogResult = (steps.Count > 0 && steps.Peek() is DialogResult) ? (DialogResult)steps.Dequeue() : DialogResult.Cancel;
			}
			else if (steps.Count > 0 && steps.Peek() is Action && open.Length > 0)
				open[open.Length - 1].BeginInvoke((Action)steps.Dequeue());
		};
		timer.Start();
		return said;
	}
}
