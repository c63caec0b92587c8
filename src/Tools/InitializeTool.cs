using System;
using System.Windows.Forms;

namespace Zentevo.Tools
{
	/// <summary>
	/// Runs a form's initialization once its message loop runs, under the wait cursor.
	/// </summary>
	public class InitializeTool
	{
		public delegate void InitalizeFunction();

		private InitalizeFunction _function;
		private Timer _timer = new Timer();
		private bool _completed = false;

		/// <summary>
		/// True once the function has run.
		/// </summary>
		public bool Completed
		{
			get { return _completed; }
		}

		public InitializeTool(InitalizeFunction function)
		{
			_function = function;
			PDA.WaitCursor.Show();
			// A form timer ticks only inside the message loop, so the function runs after the
			// constructor, on the shown form.
			_timer.Interval = 1;
			_timer.Tick += new EventHandler(Timer_Tick);
			_timer.Enabled = true;
		}

		private void Timer_Tick(object sender, EventArgs e)
		{
			_timer.Enabled = false;
			_timer.Dispose();
			_function();
			_completed = true;
			PDA.WaitCursor.Hide();
		}
	}
}
