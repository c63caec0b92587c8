#region Using directives

using System;
using System.IO;
using System.ComponentModel;
using System.Windows.Forms;

#endregion

namespace Zentevo.MemInfo.Settings
{
	#region SettingsFormCommon
	/// <summary>
	/// This class contains SettingsForm gui common functions for appications (softwares)
	/// </summary>
	public class SettingsFormCommon
	{
		#region Fields

		private ComboBox _drivesListBox;
		private ComboBox _availableDrivesListBox;
		private DriveInfo.DriveCollection _driveCollection;
		private DriveInfo.DriveCollection _availableDriveCollection;
		private Zentevo.Tools.PDA.QRegistry _drivesConfiguration;

		#endregion

		#region Construction and destruction
	
		/// <summary>
		/// The available list is a separate collection, so building it never changes the drives the
		/// user has chosen.
		/// </summary>
		public SettingsFormCommon(DriveInfo.DriveCollection driveCollection, Tools.PDA.QRegistry drivesConfiguration)
		{
			// member variables
			_driveCollection			= driveCollection;
			_drivesConfiguration		= drivesConfiguration;
			// available collection
			_availableDriveCollection	= new DriveInfo.DriveCollection();
		}

		public void Initalize(ComboBox drivesListBox, ComboBox availableDrivesListBox)
		{
			// DrivesListBox
			_drivesListBox = drivesListBox;
			// The displayed list is filled with names only, so its indices must match
			// _driveCollection one to one.
			DrivesListBoxDataBinding(true);
			// AvailableDrivesListBox
			_availableDrivesListBox = availableDrivesListBox;
			AvailableDrivesListBoxDataBinding(_drivesConfiguration);
		}

		#endregion

		#region Data bindings

		/// <summary>
		/// updates binding for drives listbox to (un)bind if something changes
		/// </summary>
		/// 
		/// <param name="bind">true to bind, false to unbind</param>
		private void DrivesListBoxDataBinding(bool bind)
		{
			if (!bind)
				// clears all items
				_drivesListBox.Items.Clear();
			else
			{
				foreach(DriveInfo.Drive d in _driveCollection)
					_drivesListBox.Items.Add(d.DisplayName);
			}
		}
		/// <summary>
		/// populates available drives listbox
		/// </summary>
		/// 
		/// <param name="drivesConfiguration">QRegistry on KeyName DrivesConfiguration ("WDrives" for default project)</param>
		private void AvailableDrivesListBoxDataBinding(Tools.PDA.QRegistry drivesConfiguration)
		{
			// only the professional version has this method
			DriveInfo.DriveOfflineable.InitAllDrives(_availableDriveCollection, TestDrivesEnabled, true, true);
			// set data source
			_availableDrivesListBox.DataSource = _availableDriveCollection;
		}

		/// <summary>
		/// gets testdrives state from registry
		/// </summary>
		private bool TestDrivesEnabled
		{
			get
			{
				// The registry mode is shared, so it is restored after the read to leave the
				// caller's mode as it was.
				Tools.PDA.QRegistry.QMode m = _drivesConfiguration.Mode;
				_drivesConfiguration.Mode = Tools.PDA.QRegistry.QMode.Read;
				bool b = false;
				_drivesConfiguration.Transfer("TestDrives", ref b, false);
				_drivesConfiguration.Mode = m;
				return b;
			}
		}
		#endregion

		#region Properties

		private DriveInfo.Drive SelectedDrive
		{
			get
			{
				// This relies on the list's index equalling the collection index; with no
				// selection, -1 would be used as an index.
				return _driveCollection[_drivesListBox.SelectedIndex];
			}
		}

		#endregion

		#region Toolbar Methods

		/// <summary>
		/// user clicked the Done menu item, exit this dialog with a save operation
		/// </summary>
		public void Save()
		{
			DriveInfo.DriveProfessional.Save(_driveCollection);
		}

		private bool PleaseSelectADrive(bool condition)
		{
			if (condition)
			{
				MessageBox.Show("Please select a drive.", "Information",
					MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
				return false;
			}
			return true;
		}
		/// <summary>
		/// resets drives to factory values
		/// </summary>
		public void Reset()
		{
			if (MessageBox.Show("Really reset displayed drives to MemInfo.NET factory settings?",
				"Question", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
			{
				// clear discover list binding
				DrivesListBoxDataBinding(false);
				DriveInfo.DriveProfessional.Reset(_driveCollection);
				// save things
				DriveInfo.DriveProfessional.Save(_driveCollection);
				// rebind it!
				DrivesListBoxDataBinding(true);
			}
		}
		/// <summary>
		/// removes the selected drive from list
		/// </summary>
		public void Remove()
		{
			// only one drive displayed?
			if (_drivesListBox.Items.Count==1)
				MessageBox.Show("You cannot remove all drives.", "Information",
					MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
			// no, remove one
			else if (PleaseSelectADrive(_drivesListBox.SelectedIndex<0))
			{
				// ask him
				if (MessageBox.Show(string.Format("Really remove {0}?",
					SelectedDrive.DisplayName), "Question", MessageBoxButtons.YesNo,
					MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
				{
					// disable data binding to prevent SelectedIndex -1
					int selectedIndex = _drivesListBox.SelectedIndex;
					// The list is cleared before the collection changes and refilled afterwards,
					// so both keep the same order and count.
					DrivesListBoxDataBinding(false);
					_driveCollection.RemoveAt(selectedIndex);
					// bind again
					DrivesListBoxDataBinding(true);
				}
			}
		}
		/// <summary>
		/// adds the selected available drive to list
		/// </summary>
		public void Add()
		{
			// nothing?
			if (_availableDrivesListBox.SelectedIndex<0)
				MessageBox.Show("Please select a special drive to add.", "Information",
					MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
			// is already displayed?
			else if (_driveCollection.Contains((DriveInfo.Drive)_availableDrivesListBox.SelectedValue))
				MessageBox.Show("This drive is already displayed.", "Information",
					MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
			// handle adding operation
			else
			{
				int selectedIndex = _drivesListBox.SelectedIndex;
				object selectedItem = _availableDrivesListBox.SelectedValue;
				// disable data binding
				DrivesListBoxDataBinding(false);
				// With no selected drive, -1 is passed as the insert position; the selection is
				// then moved to the last item.
				_driveCollection.Insert(selectedIndex, selectedItem);
				// bind again
				DrivesListBoxDataBinding(true);
				// After rebinding, the new drive is selected: in its inserted slot, or last when
				// nothing was selected.
				_drivesListBox.SelectedIndex = (selectedIndex == -1) ?
					_drivesListBox.Items.Count-1 : selectedIndex;
			}
		}
		/// <summary>
		/// handles up/down operations
		/// </summary>
		/// <param name="up">is up true, is down = false</param>
		private void UpDown(bool up)
		{
			DriveInfo.Drive d = SelectedDrive;
			int index = _drivesListBox.SelectedIndex;
			// disable data binding
			DrivesListBoxDataBinding(false);
			_driveCollection.RemoveAt(index);
			if (up) index--; else index++;
			_driveCollection.Insert(index, d);
			// bind again
			DrivesListBoxDataBinding(true);
			_drivesListBox.SelectedIndex = index;
		}
		/// <summary>
		/// moves the selected drive up
		/// </summary>
		public void Up()
		{
			// The first item cannot move up, so that case gets the same message as having no
			// selection.
			if (!PleaseSelectADrive(_drivesListBox.SelectedIndex==-1 || _drivesListBox.SelectedIndex==0))
				return;
			UpDown(true);
		}
		/// <summary>
		/// moves the selected drive down
		/// </summary>
		public void Down()
		{
			// The last item cannot move down, so UpDown never moves an index past the end.
			if (!PleaseSelectADrive(_drivesListBox.SelectedIndex==-1 || _drivesListBox.SelectedIndex==_drivesListBox.Items.Count-1))
				return;
			UpDown(false);
		}
		#endregion
	}
	#endregion
}
