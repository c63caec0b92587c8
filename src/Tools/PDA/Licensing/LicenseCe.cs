/*
 * Checks the license when constructed. The expected code is computed from the device's preset ID
 * and compared with the code stored for the application under the current user in the registry. If
 * they differ or nothing is stored, the user is prompted and an entered code is saved. HasLicense
 * then compares against that saved code.
 */
using System;
using System.Windows.Forms;

namespace Zentevo.Tools.PDA.Licensing
{
	/// <summary>
	/// Summary description for LicenseCe.
	/// </summary>
	internal class LicenseCe : LicenseBase
	{
		//
		// static
		//
		private static Control s_parent;

		private static string GetDeviceID()
		{
			string deviceID = new DeviceID().GetPresetID();
			return NormalizeDeviceID(deviceID);
		}

		/// <summary>
		/// Only OK stores the entered code and updates licenseCode; Cancel leaves both unchanged.
		/// </summary>
		private static void InputLicense(string fullApplicationName, ref string licenseCode)
		{
			LicenseInputForm input = new LicenseInputForm(licenseCode);
			if (Dialog.Show(s_parent, input) == DialogResult.OK)
			{
				licenseCode = input.License;
				QRegistry r = new QRegistry("ZentevoSoft", "Licensing");
				r.Mode = QRegistry.QMode.Write;
				r.Location = QRegistry.QLocation.CurrentUser;
				r.Transfer(fullApplicationName, ref licenseCode, String.Empty);
			}
		}
		
		private static string GetLicenseIDFromRegistry(string fullApplicationName)
		{
			QRegistry r = new QRegistry("ZentevoSoft", "Licensing");
			string licenseID = String.Empty;
			r.Mode = QRegistry.QMode.Read;
			r.Location = QRegistry.QLocation.CurrentUser;
			r.Transfer(fullApplicationName, ref licenseID, String.Empty);
			return licenseID;
		}

		//
		// instance
		//
		private string _storedLicenseID;
		private string _currentLicenseID;

		public bool HasLicense
		{
			// An empty stored code never counts as a license, even if the calculated one were
			// empty.
			get { return _currentLicenseID == _storedLicenseID && _storedLicenseID != String.Empty; }
		}
		public LicenseCe(string fullApplicationName, bool hideHourClass, Control parent) : base(fullApplicationName)
		{
			// The parent is static, so the most recently constructed instance decides the owner of
			// the input dialog.
			s_parent = parent;

			_deviceID = GetDeviceID();
			_storedLicenseID = GetLicenseIDFromRegistry(fullApplicationName);
			_currentLicenseID = CalculateGetLicenseID(fullApplicationName, _deviceID);

			if (!HasLicense)
			{
				// When hideHourClass is true, the wait cursor is hidden while the dialog is open
				// and shown again afterwards.
				if (hideHourClass)
					WaitCursor.Hide();
				InputLicense(fullApplicationName, ref _storedLicenseID);
				if (hideHourClass)
					WaitCursor.Show();
			}
		}
	}
}
