/*
 * Checks the drive display and the kept drive list against the test device. Each test stores drive
 * entries or card profiles in the registry, may mount tmpfs cards, and then builds a Screen or
 * calls DriveProfessional directly. It checks painted rows, loaded names, or what was saved back.
 * Entries must be stored before the Screen or Load that reads them. DeviceTest clears the registry
 * around each test, so no test sees another's entries.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using Xunit;
using Zentevo.MemInfo.DriveInfo;

/// <summary>
/// The drive display, the kept drive list, scrolling and refresh, the skin and settings, storage
/// cards and offline drives.
/// </summary>
[Collection("Device")]
public class DriveTests : DeviceTest
{
	/// <summary>
	/// The section that Screen points DriveProfessional at, so entries stored here are the ones it
	/// loads and saves.
	/// </summary>
	const string Drives = @"MemInfoNET\Init.Drives";

	/// <summary>
	/// Writes entry i as DriveNN.Name and DriveNN.Type, using a two-digit index. A string becomes a
	/// storage card of that name; an int is stored as the type, with an empty name. For example,
	/// StoreList(100, "X") writes Drive00 as ("", 100) and Drive01 as ("X", StorageCard).
	/// </summary>
	static void StoreList(params object[] drives)
	{
		for (int i = 0; i < drives.Length; i++)
		{
			string name = drives[i] as string;
			Store(Drives, string.Format("Drive{0:d2}.Name", i), name ?? "");
			Store(Drives, string.Format("Drive{0:d2}.Type", i), name == null ? (int)drives[i] : (int)DriveBase.DriveType.StorageCard);
		}
	}

	/// <summary>
	/// Joins the display names in collection order, so the asserts check order as well as content.
	/// </summary>
	static string Names(DriveCollection drives)
	{
		return string.Join(", ", drives.Cast<Drive>().Select(drive => drive.DisplayName));
	}

	[Fact]
	public void DisplayShowsEachAvailableDriveWithItsFiguresBarAndPercent()
	{
		// An 8 MB card with 2 MB written gives 2/8 = 25 percent, the bar fill row 0 expects.
		Insert(Card("SDMemory", "MemInfo Test Card"), 8);
		Fill("MemInfo Test Card", 2);
		// The asserts expect three rows, with the flash drive entry in none of them. The gone card
		// has a name but no mounted folder, so only its name and "(not inserted)" show.
		StoreList((int)DriveBase.DriveType.FlashDrive, "MemInfo Test Card", (int)DriveBase.DriveType.Drive99Percent, "MemInfo Gone Card");
		using (Screen screen = new Screen(268))
		{
			screen.Paint();
			screen.AssertRow(0, "Total: 8.00 MB  Used: 2.00 MB  Free: 6.00 MB\nMemInfo Test Card", Color.DarkBlue, 25);
			// The 99 percent test drive shows zero figures, but its bar is red.
			screen.AssertRow(1, "Total: 0.00 MB  Used: 0.00 MB  Free: 0.00 MB\nTestdrive 99%", Color.Red, 99);
			screen.AssertRow(2, "\nMemInfo Gone Card (not inserted)", Color.DarkBlue, 0);
			Assert.Equal(3, screen.Drives.CountAvailable);
		}
	}

	[Fact]
	public void WithNoListStoredTheDefaultListIsBuiltWithTheMachinesFiguresAndSaved()
	{
		// Only the profile is stored and nothing is mounted, so the card is listed but not
		// inserted.
		Card("SDMemory", "MemInfo Test Card");
		DriveCollection drives = new DriveCollection();
		using (new Screen(268))
			DriveProfessional.Refresh(drives);
		// With Init.Drives empty, Refresh builds the default list: two RAM entries, then the card
		// profile.
		Assert.Equal("Programs (RAM), Data (RAM), MemInfo Test Card", Names(drives));
		Assert.Equal(new DriveInfo("/").TotalSize, drives[1].Size);
		Assert.InRange(drives[0].Size, 1, int.MaxValue);
		// The saved list ends with an empty name and type -1 after the three entries.
		Assert.Equal(new object[] { "Programs (RAM)", 3, "Data (RAM)", 4, "MemInfo Test Card", 8, "", -1 },
			Enumerable.Range(0, 4).SelectMany(i => new[] { Stored(Drives, string.Format("Drive{0:d2}.Name", i)), Stored(Drives, string.Format("Drive{0:d2}.Type", i)) }));
	}

	[Fact]
	public void LoadStopsAtTheFirstGapAndSaveClearsOneEntryPastTheList()
	{
		StoreList((int)DriveBase.DriveType.Drive0Percent, (int)DriveBase.DriveType.Drive50Percent, (int)DriveBase.DriveType.Drive99Percent);
		// Drive01 becomes an empty name with type -1, a gap, so Load keeps only Drive00.
		Store(Drives, "Drive01.Name", "");
		Store(Drives, "Drive01.Type", -1);
		using (new Screen(268))
		{
			DriveCollection drives = new DriveCollection();
			DriveProfessional.Load(drives);
			Assert.Equal("Testdrive 0%", Names(drives));
			// The three entries are stored again before Save, so the asserts show that Save writes
			// its one-entry list, marks Drive01 with -1, and leaves Drive02 as stored.
			StoreList((int)DriveBase.DriveType.Drive0Percent, (int)DriveBase.DriveType.Drive50Percent, (int)DriveBase.DriveType.Drive99Percent);
			DriveProfessional.Save(drives);
		}
		Assert.Equal(-1, Stored(Drives, "Drive01.Type"));
		Assert.Equal((int)DriveBase.DriveType.Drive99Percent, Stored(Drives, "Drive02.Type"));
	}

	[Fact]
	public void MoreDrivesThanFitShowTheScrollBarWhichMovesOneDriveAndRefreshReadsAnew()
	{
		Insert(Card("SDMemory", "MemInfo Test Card"), 8);
		// Six entries, but the 184-pixel screen fits three 51-pixel rows after the 5-pixel top. So
		// the asserted Maximum of 3 is six entries less three visible.
		StoreList("MemInfo Test Card", 100, 101, 102, 103, 104);
		using (Screen screen = new Screen(184))
		{
			screen.Paint();
			Assert.True(screen.Bar.Visible);
			Assert.Equal(3, screen.Bar.Maximum);
			screen.AssertRow(0, "Total: 8.00 MB  Used: 0.00 MB  Free: 8.00 MB\nMemInfo Test Card", Color.DarkBlue, 0);
			// Filling the card between paints shows that each Paint rereads it: 4 of 8 MB gives 50
			// percent once scrolled back.
			Fill("MemInfo Test Card", 4);
			// One step of the bar moves the first row down one drive, to type 100.
			++screen.Bar.Value;
			screen.Paint();
			screen.AssertRow(0, "Total: 0.00 MB  Used: 0.00 MB  Free: 0.00 MB\nTestdrive 0%", Color.DarkBlue, 0);
			--screen.Bar.Value;
			screen.Paint();
			screen.AssertRow(0, "Total: 8.00 MB  Used: 4.00 MB  Free: 4.00 MB\nMemInfo Test Card", Color.DarkBlue, 50);
		}
	}

	[Fact]
	public void SkinAndSettingsComeFromTheRegistryAndAreSavedBack()
	{
		const string Skin = @"MemInfoNET\Init.Skin", Settings = @"MemInfoNET\Init.Settings";
		Store(Skin, "Text.Total", "All: ");
		Store(Skin, "Color.BarFgColorWarning1", Color.Green.ToArgb());
		// With warning thresholds of 50 and 100 and a green first warning colour, the asserts
		// expect 50% and 99% in green, 100% in red, and 0% in the default dark blue.
		Store(Skin, "Value.PercentWarning1", 50);
		Store(Skin, "Value.PercentWarning2", 100);
		Store(Settings, "QuickLaunch", 1);
		Store(Settings, "AskBeforeClose", 1);
		StoreList(100, 101, 102, 103);
		using (Screen screen = new Screen(268))
		{
			screen.Paint();
			screen.AssertRow(0, "All: 0.00 MB  Used: 0.00 MB  Free: 0.00 MB\nTestdrive 0%", Color.DarkBlue, 0);
			screen.AssertRow(1, "All: 0.00 MB  Used: 0.00 MB  Free: 0.00 MB\nTestdrive 50%", Color.Green, 50);
			screen.AssertRow(2, "All: 0.00 MB  Used: 0.00 MB  Free: 0.00 MB\nTestdrive 99%", Color.Green, 99);
			screen.AssertRow(3, "All: 0.00 MB  Used: 0.00 MB  Free: 0.00 MB\nTestdrive 100%", Color.Red, 100);
			// Quick launch is for Pocket PC alone.
			Assert.False(screen.Common.QuickLaunch);
			Assert.True(screen.Common.AskBeforeClose);
			// Writing back stores QuickLaunch as 0, even though 1 was stored, because the setting
			// reads false here.
			screen.Common.InitReg(Zentevo.Tools.PDA.QRegistry.QMode.Write, screen.Drawing);
		}
		Assert.Equal(0, Stored(Settings, "QuickLaunch"));
		Assert.Equal(1, Stored(Settings, "AskBeforeClose"));
		Assert.Equal("All: ", Stored(Skin, "Text.Total"));
	}

	[Fact]
	public void EachCardFolderIsListedAnInsertedOneWithItsSize()
	{
		Insert(Card("SDMemory", "MemInfo Test Card"), 8);
		Card("PCMCIA", "MemInfo Gone Card");
		// Two profiles name the same folder; Single in the asserts shows the folder is listed
		// once.
		Card("MSFlash", "MemInfo Test Card");
		DriveCollection drives = new DriveCollection();
		using (new Screen(268))
			DriveProfessional.Refresh(drives);
		Drive inserted = drives.Cast<Drive>().Single(drive => drive.DisplayName == "MemInfo Test Card");
		Drive gone = drives.Cast<Drive>().Single(drive => drive.DisplayName == "MemInfo Gone Card");
		// 8 << 20 is 8388608 bytes, the tmpfs size given at Insert.
		Assert.Equal(8L << 20, inserted.Size);
		Assert.True(inserted.Inserted);
		Assert.Equal("(not inserted)", gone.MediaInfo);
		Assert.Equal(0, gone.Size);
		Assert.False(gone.Inserted);
	}

	[Fact]
	public void ACardWithCecopyIdBecomesAnOfflineDriveThatKeepsItsFiguresWhenRemoved()
	{
		// The label makes Insert write CECOPY.ID. The asserts expect the offline drive named with
		// "~*" while the card is in, and with "~" alone once it is ejected.
		Insert(Card("SDMemory", "MemInfo Test Card"), 8, "Backup");
		Fill("MemInfo Test Card", 2);
		using (Screen screen = new Screen(268))
		{
			DriveCollection available = new DriveCollection();
			DriveOfflineable.InitAllDrives(available, false, true, true);
			Drive offline = available.Cast<Drive>().Single(drive => drive.Type == DriveBase.DriveType.Offlineable);
			Assert.Equal("~*Backup", offline.DisplayName);
			screen.Drives.Add(offline);
			DriveProfessional.Save(screen.Drives);
			// The name packs folder, label, total bytes, used bytes and percent, separated by '|'.
			// Used is seven digits starting with 2, since 2 MB is 2097152 bytes.
			Assert.Matches(@"^MemInfo Test Card\|Backup\|8388608\|2\d{6}\|25$", (string)Stored(Drives, "Drive00.Name"));

			DriveOfflineable.InitOfflineDrives(available = new DriveCollection());
			Assert.Equal("~*Backup", Names(available));
			Eject("MemInfo Test Card");
			screen.Paint();
			// After ejecting, the row still shows the saved 8 MB total and 2 MB used.
			screen.AssertRow(0, "Total: 8.00 MB  Used: 2.00 MB  Free: 6.00 MB\n~Backup", Color.DarkBlue, 25);
			DriveOfflineable.InitOfflineDrives(available = new DriveCollection());
			Assert.Equal("~Backup", Names(available));
		}
	}

	[Fact]
	public void OfflineDrivesMatchWhateverTheirMarksAndADamagedEntryIsRejected()
	{
		DriveCollection drives = new DriveCollection();
		drives.Add(new DriveOfflineable(null, null, "Card|Backup|100|50|50"));
		// Matching ignores the ~ and * marks on the label, but a plain storage card named
		// "~Backup" does not match an offline drive.
		Assert.True(drives.Contains(new DriveOfflineable(null, null, "Card|~*Backup|100|50|50")));
		Assert.False(drives.Contains(new DriveOfflineable(null, null, "Card|Other|100|50|50")));
		Assert.False(new DriveCollection { new Drive(DriveBase.DriveType.StorageCard, "~Backup") }.Contains(drives[0]));
		// The asserts expect a label containing " | " to come back whole after Save and Load.
		Insert(Card("SDMemory", "MemInfo Test Card"), 8, "Photos | Music");
		using (Screen screen = new Screen(268))
		{
			DriveOfflineable.InitOfflineDrives(screen.Drives);
			DriveProfessional.Save(screen.Drives);
			DriveProfessional.Load(drives = new DriveCollection());
			Assert.Equal("~*Photos | Music", Names(drives));
			// A four-field entry instead of five makes Load throw NotSupportedException.
			Store(Drives, "Drive00.Name", "Card|Backup|100|50");
			Assert.Throws<NotSupportedException>(() => DriveProfessional.Load(drives));
		}
	}
}
