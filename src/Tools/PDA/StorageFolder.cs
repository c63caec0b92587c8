using System;
using System.Collections;
using Microsoft.Win32;

namespace Zentevo.Tools.PDA
{
	/// <summary>
	/// Names the storage card folders at the device root, as the device's storage manager
	/// profiles give them.
	/// </summary>
	public class StorageFolder
	{
		private const string c_Profiles = @"System\StorageManager\Profiles";

		/// <summary>
		/// The value "Folder" of the profile, string.Empty where there is none.
		/// </summary>
		private static string ProfileFolder(string profile)
		{
			using (RegistryKey key = Registry.LocalMachine.OpenSubKey(c_Profiles + @"\" + profile))
				return (key == null) ? string.Empty : Convert.ToString(key.GetValue("Folder", string.Empty));
		}

		public static string SecureDigitalFolder()
		{
			return ProfileFolder("SDMemory");
		}

		public static string CompactFlashFolder()
		{
			return ProfileFolder("PCMCIA");
		}

		public static string FlashDriveFolder()
		{
			return ProfileFolder("MSFlash");
		}

		/// <summary>
		/// The folder of every profile, each once.
		/// </summary>
		public static string[] GetStorageCardNames()
		{
			ArrayList names = new ArrayList();
			using (RegistryKey profiles = Registry.LocalMachine.OpenSubKey(c_Profiles))
				if (profiles != null)
					foreach (string profile in profiles.GetSubKeyNames())
					{
						string folder = ProfileFolder(profile);
						if (folder != string.Empty && !names.Contains(folder))
							names.Add(folder);
					}
			return (string[])names.ToArray(typeof(string));
		}
	}
}
