/*
 * Derives a license code from an application name and a normalized device ID, and appends system
 * information to a text box. The protected constructor requires a name of 5 to 10 characters.
 * Generate requires a device ID, which only the public constructor sets.
 */
using System;
using System.Windows.Forms;

namespace Zentevo.Tools.PDA.Licensing
{
	/// <summary>
	/// Summary description for LicenseBase.
	/// </summary>
	internal class  LicenseBase
	{
		protected string _fullApplicationName;
		protected string _deviceID;

		//
		// static
		//
		protected static string NormalizeDeviceID(string deviceID)
		{
			// For example, " ab-12 cd " becomes "AB12CD".
			deviceID = deviceID.Trim();
			deviceID = deviceID.Replace("-", String.Empty);
			deviceID = deviceID.Replace(" ", String.Empty);
			deviceID = deviceID.ToUpper();
			return deviceID;
		}

		/// <summary>
		/// Character codes are summed in runs, and each run is written in hex followed by "-". At
		/// every index that is a positive multiple of 7, the sum so far is written and reset, and
		/// that character is not added. A 9-character input therefore sums indices 0–6, skips index
		/// 7, sums index 8 and ends as "hex-hex-a".
		/// </summary>
		protected static string CalculateGetLicenseID(string fullApplicationName, string deviceID)
		{
			string inputString = fullApplicationName + NormalizeDeviceID(deviceID) + "zentevo";
			long accu = 0;
			string output = String.Empty;

			for (int i = 0; i < inputString.Length; i++)
				if (i > 0 && i % 7 == 0)
				{
					output = output + accu.ToString("x") + "-";
					accu = 0;
				}
				else
					accu = accu + inputString [i];

			output = output + accu.ToString("x") + "-a";
			return output;
		}

		//
		// instance
		//
		protected LicenseBase(string fullApplicationName)
		{
			_fullApplicationName = fullApplicationName;

			// The field is assigned before the length checks; a null name throws
			// NullReferenceException here.
			if (fullApplicationName.Length < 5)
				throw new LicensingException("Application name is too short.");
			if (fullApplicationName.Length > 10)
				throw new LicensingException("Application name is too long.");
		}

		public LicenseBase(string fullApplicationName, string deviceID) : this(fullApplicationName)
		{
			_deviceID = NormalizeDeviceID(deviceID);
		}

		public string Generate()
		{
			// Both an empty and a null device ID are rejected.
			if (_deviceID == String.Empty || _deviceID == null)
				throw new LicensingException("DeviceID not set.");

			return CalculateGetLicenseID(_fullApplicationName, _deviceID);
		}

		/// <summary>
		/// Any exception becomes message text, so the text box always gets a block appended after a
		/// blank line.
		/// </summary>
		public static void AddSystemInfo(TextBox textBox, string appinfo)
		{
			string text;
			try
			{
				Version   runtimeVersion = Environment.Version;
				OperatingSystem osVersion = Environment.OSVersion;

				DeviceID deviceID = new DeviceID();
				text = "System information:" + "\r\n" +
					"  APP: " + appinfo + "\r\n" +
					"  CLR: " + runtimeVersion.ToString() + "\r\n" +
					"  OS: " + osVersion.ToString().Replace("Microsoft ", String.Empty) + "\r\n" +
					"  Device ID: " + deviceID.GetID();
			}
			catch (Exception e)
			{
				text = "Error retrieving system information: " + e.Message;
			}
			textBox.Text = textBox.Text + "\r\n\r\n" + text;
		}
	}
}
