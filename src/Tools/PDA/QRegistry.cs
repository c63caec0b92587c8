using System;
using System.Drawing;
using Microsoft.Win32;

namespace Zentevo.Tools.PDA
{
	/// <summary>
	/// Reads or writes, as Mode says, the values of the registry key Software\company\application,
	/// or of its subkey Section.
	/// </summary>
	public class QRegistry
	{
		public enum QMode
		{
			Read,
			Write
		}

		public enum QLocation
		{
			CurrentUser
		}

		private string _keyName;
		private string _section = string.Empty;
		private QMode _mode = QMode.Read;
		private QLocation _location = QLocation.CurrentUser;

		public QRegistry(string company, string application)
		{
			_keyName = @"Software\" + company + @"\" + application;
		}

		public string Section
		{
			get { return _section; }
			set { _section = value; }
		}

		public QMode Mode
		{
			get { return _mode; }
			set { _mode = value; }
		}

		public QLocation Location
		{
			get { return _location; }
			set { _location = value; }
		}

		/// <summary>
		/// In Write mode stores value and returns it; in Read mode returns the stored value, or
		/// defaultValue where there is none.
		/// </summary>
		private object Transfer(string name, object value, object defaultValue)
		{
			string keyName = (_section == string.Empty) ? _keyName : _keyName + @"\" + _section;
			if (_mode == QMode.Write)
			{
				using (RegistryKey key = Registry.CurrentUser.CreateSubKey(keyName))
					key.SetValue(name, value);
				return value;
			}
			using (RegistryKey key = Registry.CurrentUser.OpenSubKey(keyName))
			{
				object stored = (key == null) ? null : key.GetValue(name);
				return (stored == null) ? defaultValue : stored;
			}
		}

		public void Transfer(string name, ref string value, string defaultValue)
		{
			value = Convert.ToString(Transfer(name, (object)value, defaultValue));
		}

		public void Transfer(string name, ref int value, int defaultValue)
		{
			value = Convert.ToInt32(Transfer(name, (object)value, defaultValue));
		}

		public void Transfer(string name, ref bool value, bool defaultValue)
		{
			value = Convert.ToInt32(Transfer(name, value ? 1 : 0, defaultValue ? 1 : 0)) != 0;
		}

		public void Transfer(string name, ref Color value, Color defaultValue)
		{
			value = Color.FromArgb(Convert.ToInt32(Transfer(name, value.ToArgb(), defaultValue.ToArgb())));
		}
	}
}
