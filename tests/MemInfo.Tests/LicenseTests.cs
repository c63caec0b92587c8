/*
 * Checks licensing through its dialog and through the parts that need none. With no matching key,
 * LicenseCe shows LicenseInputForm. User.Plan answers that dialog through a Type step, and what is
 * accepted is stored in Software\ZentevoSoft\Licensing under the application name. The plan must
 * be made before the LicenseCe constructor runs, because the constructor returns only after the
 * dialog closes.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Xunit;
using Zentevo.Tools.PDA;
using Zentevo.Tools.PDA.Licensing;

/// <summary>
/// The licence check with its dialog, the licence key and the system information.
/// </summary>
[Collection("Device")]
public class LicenseTests : DeviceTest
{
	const string Licensing = "Licensing";

	/// <summary>
	/// Makes a User.Plan step that runs on the topmost open form. It passes the info label text and
	/// the key box's current text to seen, then types key and clicks the named menu item through
	/// its private field.
	/// </summary>
	static Action Type(string key, string menuItem, Action<string, string> seen = null)
	{
		return () =>
		{
			Form form = Application.OpenForms[Application.OpenForms.Count - 1];
			TextBox box = (TextBox)Field(form, "LicenseTextBox");
			if (seen != null)
				seen(((Label)Field(form, "InfoLabelTwo")).Text, box.Text);
			box.Text = key;
			Click(form, menuItem);
		};
	}

	[Fact]
	public void WithoutAMatchingKeyTheDialogShowsTheDeviceIdAndStoresWhatIsTyped()
	{
		string label = null, shown = null;
		User.Plan(Type("1-2-a", "MenuItemOK", (l, s) => { label = l; shown = s; }));
		// "1-2-a" matches no generated key, so HasLicense is false, yet clicking OK stores what
		// was typed.
		Assert.False(new LicenseCe("WDrives", false, null).HasLicense);
		Assert.Equal("Your device ID is:\n" + new DeviceID().GetID(), label);
		Assert.Equal("", shown);
		Assert.Equal("1-2-a", Stored(Licensing, "WDrives"));

		// The next dialog opens with the stored key, and Cancel leaves that key stored.
		User.Plan(Type("3-4-a", "MenuItemCancel", (l, s) => shown = s));
		Assert.False(new LicenseCe("WDrives", false, null).HasLicense);
		Assert.Equal("1-2-a", shown);
		Assert.Equal("1-2-a", Stored(Licensing, "WDrives"));
	}

	[Fact]
	public void CancelStoresNothingAndKeepsThePassedInKey()
	{
		User.Plan(Type("3-4-a", "MenuItemCancel"));
		Assert.False(new LicenseCe("WDrives", false, null).HasLicense);
		Assert.Null(Stored(Licensing, "WDrives"));

		// Built with "1-2-a", the form keeps that License after Cancel, even though "3-4-a" was
		// typed.
		LicenseInputForm input = new LicenseInputForm("1-2-a");
		User.Plan(Type("3-4-a", "MenuItemCancel"));
		Assert.Equal(DialogResult.Cancel, Dialog.Show(null, input));
		Assert.Equal("1-2-a", input.License);
	}

	[Fact]
	public void TheKeySumsRunsOfSevenCharactersThatTheSeventhClosesForAnyGroupingOfTheId()
	{
		// "ABCDE" + "FGH" + "zentevo": A-G sum to 0x1dc, H closes; z-v sum to 0x29c, o closes.
		Assert.Equal("1dc-29c-0-a", new LicenseBase("ABCDE", "f-g h").Generate());
		// Case, spaces and dashes in the device ID do not change the generated key.
		Assert.Equal(new LicenseBase("WDrives", "0a1b-2c3d").Generate(), new LicenseBase("WDrives", " 0A1B2C3D").Generate());
	}

	[Fact]
	public void TheNameMustHaveFiveToTenCharactersAndTheDeviceIdMustBeSet()
	{
		// Five and ten characters pass, four and eleven fail. An ID of only a space and a dash
		// counts as unset, and that error appears only at Generate.
		Assert.Equal("Application name is too short.", Assert.Throws<LicensingException>(() => new LicenseBase("ABCD", "01")).Message);
		Assert.Equal("Application name is too long.", Assert.Throws<LicensingException>(() => new LicenseBase("ABCDEFGHIJK", "01")).Message);
		Assert.NotEmpty(new LicenseBase("ABCDEFGHIJ", "01").Generate());
		Assert.Equal("DeviceID not set.", Assert.Throws<LicensingException>(() => new LicenseBase("ABCDE", " - ").Generate()).Message);
	}

	[Fact]
	public void SystemInformationIsAppendedWithTheDeviceId()
	{
		TextBox box = new TextBox();
		box.Text = "Licence";
		LicenseBase.AddSystemInfo(box, "WDrives 3.3");
		// Here the device ID is expected to be the first 16 characters of /etc/machine-id,
		// upper-cased and joined in groups of four by '-'.
		string machine = File.ReadAllText("/etc/machine-id").Substring(0, 16).ToUpperInvariant();
		string id = string.Join("-", machine.Substring(0, 4), machine.Substring(4, 4), machine.Substring(8, 4), machine.Substring(12, 4));
		Assert.Equal("Licence\r\n\r\nSystem information:\r\n  APP: WDrives 3.3\r\n  CLR: " + Environment.Version
			+ "\r\n  OS: " + Environment.OSVersion.ToString().Replace("Microsoft ", "") + "\r\n  Device ID: " + id, box.Text);
	}
}
