/*
 * Runs the settings dialog through scripted plans against a device registry section, then checks
 * its lists, its messages and what it saved. The constructor points DriveProfessional at the
 * shared QRegistry and builds the form over an empty DriveCollection. Each test fills that
 * collection with Refresh before Open shows the dialog. In a plan, actions pick combo box rows and
 * click menu items, and each dialog result answers a message box in turn.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using Zentevo.MemInfo.DriveInfo;
using Zentevo.MemInfo.Settings;
using Zentevo.Tools.PDA;

/// <summary>
/// The settings dialog, opened as MainForm's Settings menu opens it, used through its menu.
/// </summary>
[Collection("Device")]
public class SettingsTests : DeviceTest
{
	QRegistry _configuration = new QRegistry("ZentevoSoft", "MemInfoNET");
	DriveCollection _drives = new DriveCollection();
	SettingsForm _form;

	public SettingsTests()
	{
		_configuration.Section = @"Init.Drives";
		DriveProfessional.DrivesConfiguration = _configuration;
		Store(@"MemInfoNET\Init.Drives", "TestDrives", 1);
		_form = new SettingsForm(_drives, _configuration);
	}

	ComboBox Displayed { get { return (ComboBox)Field(_form, "DisplayedDrivesComboBox"); } }
	ComboBox Available { get { return (ComboBox)Field(_form, "AvailableDrivesComboBox"); } }

	string Names(ListControl list)
	{
		return string.Join(", ", ((ComboBox)list).Items.Cast<object>());
	}

	/// <summary>
	/// A displayed index of -1 leaves no displayed row selected, which the second test uses to add
	/// with nothing chosen.
	/// </summary>
	Action Do(string menuItem, int displayed, int available = 0)
	{
		return () =>
		{
			Available.SelectedIndex = available;
			Displayed.SelectedIndex = displayed;
			Click(_form, menuItem);
		};
	}

	/// <summary>
	/// Returns the list that User.Plan fills with the text of each message box shown while the
	/// modal dialog runs.
	/// </summary>
	System.Collections.Generic.List<string> Open(params object[] plan)
	{
		var said = User.Plan(plan);
		Dialog.Show(null, _form);
		return said;
	}

	[Fact]
	public void TheDialogListsTheDrivesAndAddMovesAndDoneSaveTheList()
	{
		Card("SDMemory", "MemInfo Test Card");
		DriveProfessional.Refresh(_drives);
		string displayed = null, available = null;
		// Add puts Object Store (available row 4) in with Data (row 1) selected, and Up on row 1
		// then lifts it to the top, giving the saved order checked below.
		Open((Action)(() => { displayed = Names(Displayed); available = Names(Available); }),
			Do("MenuItemAdd", 1, 4), Do("MenuItemUp", 1), Do("MenuItemDone", 0));
		Assert.Equal("Programs (RAM), Data (RAM), MemInfo Test Card", displayed);
		Assert.Equal("Programs (RAM), Data (RAM), MemInfo Test Card, Memory utilization, Object Store, Virtual, "
			+ "Testdrive 0%, Testdrive 50%, Testdrive 99%, Testdrive 100%, Testdrive 120%", available);
		DriveCollection saved = new DriveCollection();
		DriveProfessional.Load(saved);
		Assert.Equal("Object Store, Programs (RAM), Data (RAM), MemInfo Test Card", string.Join(", ", saved.Cast<Drive>().Select(drive => drive.DisplayName)));
	}

	[Fact]
	public void EachWrongUseGetsItsMessageAndRemoveAndResetAsk()
	{
		// With this stored type, Programs (RAM) is the only displayed drive, so the first Remove
		// is refused.
		Store(@"MemInfoNET\Init.Drives", "Drive00.Type", 3);
		DriveProfessional.Refresh(_drives);
		string added = null, removed = null;
		// Add with no displayed row selected appends Virtual and selects it at row 1.
		var said = Open(Do("MenuItemRemove", 0), DialogResult.OK, Do("MenuItemUp", 0), DialogResult.OK,
			Do("MenuItemDown", 0), DialogResult.OK, Do("MenuItemAdd", 0, 0), DialogResult.OK,
			Do("MenuItemAdd", -1, 4), (Action)(() => added = Names(Displayed) + " " + Displayed.SelectedIndex),
			Do("MenuItemRemove", 0), DialogResult.Yes, (Action)(() => removed = Names(Displayed)),
			Do("MenuItemReset", 0), DialogResult.Yes, (Action)(() => _form.Close()));
		Assert.Equal(new[] { "You cannot remove all drives.", "Please select a drive.", "Please select a drive.",
			"This drive is already displayed.", "Really remove Programs (RAM)?",
			"Really reset displayed drives to MemInfo.NET factory settings?" }, said);
		Assert.Equal("Programs (RAM), Virtual 1", added);
		Assert.Equal("Virtual", removed);
		// After Reset, slot 01 is expected to name Data (RAM) and slot 02's type to read back -1.
		Assert.Equal("Data (RAM)", Stored(@"MemInfoNET\Init.Drives", "Drive01.Name"));
		Assert.Equal(-1, Stored(@"MemInfoNET\Init.Drives", "Drive02.Type"));
	}
}
