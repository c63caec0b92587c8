/*
 * Main window, which wires settings, drawing and the drive list together. The constructor reads
 * the settings from the registry and hands Initalize to an InitializeTool. Initalize builds the
 * menu, shows the trial notice, checks expiry and prepares drawing. Every paint checks expiry
 * again, refreshes _drives through DriveProfessional and draws them, so a refresh only means
 * invalidating the form. Closing can ask for confirmation and then writes the settings back.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Zentevo.MemInfo.DriveInfo;
using Zentevo.MemInfo;
using Zentevo.MemInfo.Settings;
using Zentevo.Drawing.PDA;

namespace Zentevo.MemInfo
{
	/// <summary>
	/// Summary description for MainForm.
	/// </summary>
	public class MainForm : System.Windows.Forms.Form
	{
		#region Dialog items
		private System.Windows.Forms.MainMenu mainMenu;
		private System.Windows.Forms.MenuItem menuItemExit;
		private System.Windows.Forms.MenuItem menuItemMenu;
		private System.Windows.Forms.MenuItem menuItemRefresh;
		private System.Windows.Forms.MenuItem menuItemAbout;
		private System.Windows.Forms.MenuItem menuItemHelp;
		private System.Windows.Forms.MenuItem menuItemHelpContents;
		private System.Windows.Forms.VScrollBar mainVerticalScrollBar;
		#endregion
		/// <summary>
		/// OnPaint draws only once this tool reports Completed, so paints that arrive before
		/// Initalize finishes draw nothing of their own.
		/// </summary>
		private Zentevo.Tools.InitializeTool   _initalizeTool;
		private const string      c_AppName = "WDrives";
		/// <summary>
		/// Once this is set, OnPaint and OnClosing return at once: no drawing, no close prompt, no
		/// settings write and no base call.
		/// </summary>
		private bool              _applicationExit = false;
		private DriveCollection   _drives = new DriveCollection();
		private MemInfoDrawing    _memInfoDrawing = new MemInfoDrawing();
		private MemInfoCommon     _memInfoCommon = new MemInfoCommon();
		/// <summary>
		/// The same instance is shared with DriveProfessional and with SettingsForm; its Section is
		/// set in the constructor before it is handed on.
		/// </summary>
		private Zentevo.Tools.PDA.QRegistry _drivesConfiguration = new Zentevo.Tools.PDA.QRegistry("ZentevoSoft", "MemInfoNET");

		public MainForm()
		{
			_drivesConfiguration.Section = @"Init.Drives";
			DriveProfessional.DrivesConfiguration = _drivesConfiguration;
			// Reading the settings also loads skin values into _memInfoDrawing before its Init
			// creates the brushes and fonts, so the skin colors take effect.
			_memInfoCommon.InitReg(Zentevo.Tools.PDA.QRegistry.QMode.Read, _memInfoDrawing);
			_initalizeTool  = new Zentevo.Tools.InitializeTool(new Zentevo.Tools.InitializeTool.InitalizeFunction(Initalize));
		}

		#region Customized code
		/// <summary>
		/// The order matters. The menu items must exist before InitializeProfessionalVersion looks
		/// up menuItemRefresh, and drawing needs the scroll bar that InitializeComponent creates.
		/// </summary>
		private void Initalize()
		{
			InitializeComponent();
			InitializeProfessionalVersion();

			Zentevo.Tools.PDA.WaitCursor.Hide();
			MessageBox.Show("Trial version.", c_AppName, MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);

			// If the trial has expired, the form closes and drawing is never set up.
			CheckTrialExpired();
			if (!_applicationExit)
			{
				_memInfoDrawing.Init(this, mainVerticalScrollBar);
				RefreshDrives();
			}
		}
		
		/// <summary>
		/// Settings is inserted directly after Refresh. If Refresh were not in the menu, IndexOf
		/// would return -1 and the item would go to position 0.
		/// </summary>
		private void InitializeProfessionalVersion()
		{
			MenuItem itemSettings = new MenuItem();
			itemSettings.Text = "&Settings";
			itemSettings.Click += new System.EventHandler(this.settingsMenuItem_Click);
			int index = menuItemMenu.MenuItems.IndexOf(menuItemRefresh) + 1;
			menuItemMenu.MenuItems.Add(index, itemSettings);
		}

		/// <summary>
		/// Runs at startup and on every paint, so a running instance also closes once the cutoff
		/// time passes.
		/// </summary>
		private void CheckTrialExpired()
		{
			DateTime expiresOn = new DateTime(2010, 06, 16);
			if (DateTime.Now >= expiresOn)
			{
				MessageBox.Show(string.Format("This evaluation version of {0} has expired.", c_AppName));
				_applicationExit = true;
				Close();
			}
		}
		#endregion

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.mainMenu = new System.Windows.Forms.MainMenu();
			this.menuItemExit = new System.Windows.Forms.MenuItem();
			this.menuItemMenu = new System.Windows.Forms.MenuItem();
			this.menuItemRefresh = new System.Windows.Forms.MenuItem();
			this.menuItemAbout = new System.Windows.Forms.MenuItem();
			this.mainVerticalScrollBar = new System.Windows.Forms.VScrollBar();
			this.menuItemHelp = new System.Windows.Forms.MenuItem();
			this.menuItemHelpContents = new System.Windows.Forms.MenuItem();
			//
			// mainMenu
			//
			this.mainMenu.MenuItems.Add(this.menuItemExit);
			this.mainMenu.MenuItems.Add(this.menuItemMenu);
			// 
			// menuItemExit
			//
			this.menuItemExit.Text = "Exit";
			this.menuItemExit.Click += new System.EventHandler(this.menuItemExit_Click);
			// 
			// menuItemMenu
			// 
			this.menuItemMenu.MenuItems.Add(this.menuItemRefresh);
			this.menuItemMenu.MenuItems.Add(this.menuItemHelp);
			this.menuItemMenu.Text = "Menu";
			// 
			// menuItemRefresh
			// 
			this.menuItemRefresh.Text = "Refresh";
			this.menuItemRefresh.Click += new System.EventHandler(this.menuItemRefresh_Click);
			// 
			// menuItemAbout
			//
			this.menuItemAbout.Text = "About";
			this.menuItemAbout.Click += new System.EventHandler(this.menuItemAbout_Click);
			// 
			// mainVerticalScrollBar
			// 
			this.mainVerticalScrollBar.LargeChange = 1;
			this.mainVerticalScrollBar.Location = new System.Drawing.Point(168, 0);
			this.mainVerticalScrollBar.Maximum = 0;
			this.mainVerticalScrollBar.Size = new System.Drawing.Size(6, 184);
			// 
			// menuItemHelp
			// 
			this.menuItemHelp.MenuItems.Add(this.menuItemHelpContents);
			this.menuItemHelp.MenuItems.Add(this.menuItemAbout);
			this.menuItemHelp.Text = "Help";
			// 
			// menuItemHelpContents
			// 
			this.menuItemHelpContents.Text = "Contents";
			this.menuItemHelpContents.Click += new System.EventHandler(this.menuItemHelpContents_Click);
			//
			// MainForm
			//
			this.Controls.Add(this.mainVerticalScrollBar);
			this.Menu = this.mainMenu;
			this.Text = c_AppName;
			// The form sees the keys first, also while the scroll bar has the focus.
			this.KeyPreview = true;
			this.KeyUp += new KeyEventHandler(this.FormMain_KeyUp);
		}

		static void Main() 
		{
			Application.Run(new MainForm());
		}

		/// <summary>
		/// Only invalidates the form; the drive data is fetched again in OnPaint.
		/// </summary>
		private void RefreshDrives()
		{
			Invalidate();
		}

		protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
		{
			if (_applicationExit)
				return;
			if (_initalizeTool.Completed)
			{
				CheckTrialExpired();
				DriveProfessional.Refresh(_drives);
				_memInfoDrawing.PaintDrives(e, _drives);
			}
			base.OnPaint(e);
		}

		private bool AskClose()
		{
			if(! _memInfoCommon.AskBeforeClose)
				return true;
			else
			{
				DialogResult result = MessageBox.Show(String.Format("Really close {0}?", c_AppName), c_AppName, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
				return (result == DialogResult.Yes);
			}
		}

		protected override void OnClosing(CancelEventArgs e)
		{
			if (_applicationExit)
				return;
			if (!AskClose())
				e.Cancel = true;
			else
				_memInfoCommon.InitReg(Zentevo.Tools.PDA.QRegistry.QMode.Write, _memInfoDrawing);
			base.OnClosing(e);
		}

		private void menuItemExit_Click(object sender, System.EventArgs e) { Close(); }
		private void menuItemRefresh_Click(object sender, System.EventArgs e) { RefreshDrives(); }
		private void menuItemAbout_Click(object sender, System.EventArgs e)
		{
			MessageBox.Show(
				  @"MemInfo.NET 3.3-SP1-Trial"
				+ "\n" + @""
				+ "\n" + @"    Copyright 2005-2010"
				+ "\n" + @"    Jane Sample"
				+ "\n" + @""
				+ "\n" + @"http://www.vendor.example"
				+ "\n" + @"mailto:info@vendor.example"
				+ "\n" + @""
				+ "\n" + @"    zentevo4cfdll 1.0.7.76"
				+ "\n" + @"    ZentevoPdaTools " + new ZentevoPdaTools().GetProductVersion()
				, "About");
		}
		/// <summary>
		/// Up and Down move the scroll bar one step within Minimum and Maximum; each step shifts
		/// the list by one drive row at the next paint.
		/// </summary>
		private void FormMain_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Down)
			{
				if (mainVerticalScrollBar.Value < mainVerticalScrollBar.Maximum)
				{
					++mainVerticalScrollBar.Value;
					RefreshDrives();
				}
			}
			else if (e.KeyCode == Keys.Up)
				if (mainVerticalScrollBar.Value > mainVerticalScrollBar.Minimum)
				{
					--mainVerticalScrollBar.Value;
					RefreshDrives();
				}
		}
		/// <summary>
		/// The dialog works on the live drive collection and the shared configuration.
		/// </summary>
		private void settingsMenuItem_Click(object sender, System.EventArgs e)
		{
			using (SettingsForm s = new SettingsForm(_drives, _drivesConfiguration))
				Zentevo.Tools.PDA.Dialog.Show(this, s);
		}
		private void menuItemHelpContents_Click(object sender, System.EventArgs e)
		{
			new Zentevo.Tools.PDA.Help("MemInfoNET.htm").Open();
		}
	}
}
