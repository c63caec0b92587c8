/*
 * Lets the user edit which drives are displayed: it builds the menu and two combo boxes, then
 * hands each menu click to a SettingsFormCommon that holds the drive collections and the registry
 * configuration. The constructor does not build controls itself; InitializeComponent runs inside
 * Initalize, which is passed to an InitializeTool. Done saves the collection and closes the form,
 * while Remove, Up, Down and Add change the collection only in memory.
 */
#region Using directives

using System;
using System.IO;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

#endregion

namespace Zentevo.MemInfo.Settings
{
	#region SettingsForm
	/// <summary>
	/// This is the settings dialog form class
	/// </summary>
	public class SettingsForm : System.Windows.Forms.Form, IDisposable
	{
		#region Designer generated code

		private System.Windows.Forms.MainMenu MainMenu;
		private System.Windows.Forms.MenuItem MenuItemDone;
		private System.Windows.Forms.MenuItem MenuItemMenu;
		private System.Windows.Forms.MenuItem MenuItemAdd;
		private System.Windows.Forms.MenuItem MenuItemRemove;
		private System.Windows.Forms.MenuItem MenuItemReset;
		private System.Windows.Forms.MenuItem MenuItemUp;
		private System.Windows.Forms.MenuItem MenuItemDown;
		private Label DisplayedDrivesLabel;
		private ComboBox DisplayedDrivesComboBox;
		private Label AvailableDrivesLabel;
		private ComboBox AvailableDrivesComboBox;
		private System.Windows.Forms.MenuItem MenuItemSeparator1;
		#endregion

		#region Fields

		private Zentevo.Tools.InitializeTool _initalizeTool;
		private SettingsFormCommon _common;

		#endregion

		#region Construction and destruction
	
		public SettingsForm(DriveInfo.DriveCollection driveCollection, Tools.PDA.QRegistry configuration)
		{
			_common = new SettingsFormCommon(driveCollection, configuration);
			_initalizeTool = new Zentevo.Tools.InitializeTool(new Zentevo.Tools.InitializeTool.InitalizeFunction(this.Initalize));
		}

		private void Initalize()
		{
			InitializeComponent();
			// Must follow InitializeComponent, because it receives the two combo boxes, which are
			// null until InitializeComponent creates them.
			_common.Initalize(DisplayedDrivesComboBox, AvailableDrivesComboBox);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
		}
		/// <summary>
		/// disposes resources
		/// </summary>
		void IDisposable.Dispose()
		{
			// Forwards the explicit IDisposable call to the Form's own Dispose.
			base.Dispose();
		}
		#endregion

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.MainMenu = new System.Windows.Forms.MainMenu();
			this.MenuItemDone = new System.Windows.Forms.MenuItem();
			this.MenuItemMenu = new System.Windows.Forms.MenuItem();
			this.MenuItemRemove = new System.Windows.Forms.MenuItem();
			this.MenuItemReset = new System.Windows.Forms.MenuItem();
			this.MenuItemUp = new System.Windows.Forms.MenuItem();
			this.MenuItemDown = new System.Windows.Forms.MenuItem();
			this.MenuItemSeparator1 = new System.Windows.Forms.MenuItem();
			this.MenuItemAdd = new System.Windows.Forms.MenuItem();
			this.DisplayedDrivesLabel = new System.Windows.Forms.Label();
			this.DisplayedDrivesComboBox = new System.Windows.Forms.ComboBox();
			this.AvailableDrivesLabel = new System.Windows.Forms.Label();
			this.AvailableDrivesComboBox = new System.Windows.Forms.ComboBox();
			// 
			// MainMenu
			// 
			this.MainMenu.MenuItems.Add(this.MenuItemDone);
			this.MainMenu.MenuItems.Add(this.MenuItemMenu);
			//
			// MenuItemDone
			//
			this.MenuItemDone.Text = "Done";
			this.MenuItemDone.Click += new System.EventHandler(this.MenuItemDone_Click);
			//
			// MenuItemMenu
			//
			this.MenuItemMenu.MenuItems.Add(this.MenuItemRemove);
			this.MenuItemMenu.MenuItems.Add(this.MenuItemReset);
			this.MenuItemMenu.MenuItems.Add(this.MenuItemUp);
			this.MenuItemMenu.MenuItems.Add(this.MenuItemDown);
			this.MenuItemMenu.MenuItems.Add(this.MenuItemSeparator1);
			this.MenuItemMenu.MenuItems.Add(this.MenuItemAdd);
			this.MenuItemMenu.Text = "Menu";
			//
			// MenuItemRemove
			//
			this.MenuItemRemove.Text = "Remove";
			this.MenuItemRemove.Click += new System.EventHandler(this.MenuItemRemove_Click);
			//
			// MenuItemReset
			//
			this.MenuItemReset.Text = "Reset";
			this.MenuItemReset.Click += new System.EventHandler(this.MenuItemReset_Click);
			//
			// MenuItemUp
			//
			this.MenuItemUp.Text = "Up";
			this.MenuItemUp.Click += new System.EventHandler(this.MenuItemUp_Click);
			//
			// MenuItemDown
			//
			this.MenuItemDown.Text = "Down";
			this.MenuItemDown.Click += new System.EventHandler(this.MenuItemDown_Click);
			//
			// MenuItemSeparator1
			//
			this.MenuItemSeparator1.Text = "-";
			// 
			// MenuItemAdd
			// 
			this.MenuItemAdd.Text = "Add";
			this.MenuItemAdd.Click += new System.EventHandler(this.MenuItemAdd_Click);
			// 
			// DisplayedDrivesLabel
			// 
			this.DisplayedDrivesLabel.Location = new System.Drawing.Point(8, 8);
			this.DisplayedDrivesLabel.Size = new System.Drawing.Size(160, 22);
			this.DisplayedDrivesLabel.Text = "Displayed drives:";
			// 
			// DisplayedDrivesComboBox
			// 
			this.DisplayedDrivesComboBox.Location = new System.Drawing.Point(8, 32);
			this.DisplayedDrivesComboBox.Size = new System.Drawing.Size(160, 26);
			// 
			// AvailableDrivesLabel
			// 
			this.AvailableDrivesLabel.Location = new System.Drawing.Point(8, 64);
			this.AvailableDrivesLabel.Size = new System.Drawing.Size(160, 22);
			this.AvailableDrivesLabel.Text = "Available drives:";
			// 
			// AvailableDrivesComboBox
			// 
			this.AvailableDrivesComboBox.Location = new System.Drawing.Point(8, 88);
			this.AvailableDrivesComboBox.Size = new System.Drawing.Size(160, 26);
			// 
			// SettingsForm
			//
			this.Controls.Add(this.DisplayedDrivesLabel);
			this.Controls.Add(this.DisplayedDrivesComboBox);
			this.Controls.Add(this.AvailableDrivesLabel);
			this.Controls.Add(this.AvailableDrivesComboBox);
			this.Menu = this.MainMenu;
			this.Text = "WDrives";
		}
		#endregion

		#region Tool Methods

		private void MenuItemDone_Click(object sender, System.EventArgs e)
		{
			// Saving before Close is the only place this form writes Remove, Up, Down and Add
			// changes to the registry.
			_common.Save();
			Close();
		}
		private void MenuItemReset_Click(object sender, EventArgs e)
		{
			// Reset asks for confirmation and saves on its own, unlike the other menu items.
			_common.Reset();
		}
		private void MenuItemRemove_Click(object sender, System.EventArgs e)
		{
			_common.Remove();
		}
		private void MenuItemUp_Click(object sender, EventArgs e)
		{
			_common.Up();
		}
		private void MenuItemDown_Click(object sender, EventArgs e)
		{
			_common.Down();
		}
		private void MenuItemAdd_Click(object sender, System.EventArgs e)
		{
			_common.Add();
		}
		#endregion
	}
	#endregion
}
