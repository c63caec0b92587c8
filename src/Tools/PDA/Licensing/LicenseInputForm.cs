/*
 * Dialog that shows the device ID and a text box prefilled with the existing code. OK and Cancel
 * set DialogResult and close the form. The Closed handler copies the entered text to License only
 * for OK, so a cancelled dialog returns the original code.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace Zentevo.Tools.PDA.Licensing
{
	/// <summary>
	/// Summary description for LicenseInputForm.
	/// </summary>
	internal class LicenseInputForm : System.Windows.Forms.Form
	{
		//
		// dialog items
		//
		private System.Windows.Forms.Label InfoLabel;
		private System.Windows.Forms.TextBox LicenseTextBox;
		private System.Windows.Forms.Label InfoLabelTwo;
		private System.Windows.Forms.MainMenu MainMenu;
		private System.Windows.Forms.MenuItem MenuItemOK;
		private System.Windows.Forms.MenuItem MenuItemCancel;

		//
		// vars
		//
		private string _license;

		public string License
		{
			get { return _license; }
		}

		//
		// constructor
		//
		public LicenseInputForm(string license)
		{
			//
			// required for Windows Form Designer support
			//
			InitializeComponent();
			// Appended after InitializeComponent, which creates the label and sets its base text.
			InfoLabelTwo.Text += "\n" + new DeviceID().GetID();

			//
			// initialize
			//
			_license = license;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			base.Dispose( disposing );
		}

		//
		// methods
		//
		private void InitializeComponent()
		{
			this.InfoLabel = new System.Windows.Forms.Label();
			this.LicenseTextBox = new System.Windows.Forms.TextBox();
			this.InfoLabelTwo = new System.Windows.Forms.Label();
			this.MainMenu = new System.Windows.Forms.MainMenu();
			this.MenuItemOK = new System.Windows.Forms.MenuItem();
			this.MenuItemCancel = new System.Windows.Forms.MenuItem();
			// 
			// InfoLabel
			// 
			this.InfoLabel.Location = new System.Drawing.Point(8, 8);
			this.InfoLabel.Size = new System.Drawing.Size(160, 64);
			this.InfoLabel.Text = "Input the license key which you have received via e-mail.";
			// 
			// LicenseTextBox
			// 
			this.LicenseTextBox.Location = new System.Drawing.Point(8, 72);
			this.LicenseTextBox.Size = new System.Drawing.Size(160, 25);
			this.LicenseTextBox.Text = "";
			// 
			// InfoLabelTwo
			// 
			this.InfoLabelTwo.Location = new System.Drawing.Point(8, 104);
			this.InfoLabelTwo.Size = new System.Drawing.Size(160, 72);
			this.InfoLabelTwo.Text = "Your device ID is:";
			//
			// MainMenu
			//
			this.MainMenu.MenuItems.Add(this.MenuItemOK);
			this.MainMenu.MenuItems.Add(this.MenuItemCancel);
			// 
			// MenuItemOK
			// 
			this.MenuItemOK.Text = "OK";
			this.MenuItemOK.Click += new System.EventHandler(this.MenuItemOK_Click);
			// 
			// MenuItemCancel
			// 
			this.MenuItemCancel.Text = "Cancel";
			this.MenuItemCancel.Click += new System.EventHandler(this.MenuItemCancel_Click);
			// 
			// LicenseInputForm
			//
			this.Controls.Add(this.InfoLabelTwo);
			this.Controls.Add(this.LicenseTextBox);
			this.Controls.Add(this.InfoLabel);
			this.Menu = this.MainMenu;
			this.Text = "Licensing";
			this.Load += new System.EventHandler(this.LicenseInputForm_Load);
			this.Closed += new System.EventHandler(this.LicenseInputForm_Closed);
		}

		//
		// event handlers
		//
		private void MenuItemOK_Click(object sender, System.EventArgs e)
		{
			DialogResult = DialogResult.OK;
			Close();
		}
		private void MenuItemCancel_Click(object sender, System.EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
			Close();
		}
		private void LicenseInputForm_Load(object sender, System.EventArgs e)
		{
			LicenseTextBox.Text = _license;
			// Puts the caret after the prefilled text so typing continues at the end.
			LicenseTextBox.Select(LicenseTextBox.Text.Length, 0);
			LicenseTextBox.Focus();
		}
		private void LicenseInputForm_Closed(object sender, System.EventArgs e)
		{
			// Closed runs after a menu handler has set DialogResult, so only OK replaces the
			// stored code.
			if (DialogResult == DialogResult.OK)
				_license = LicenseTextBox.Text;
		}
	}
}
