using System.Windows.Forms;

namespace Zentevo.Tools.PDA
{
	/// <summary>
	/// Shows dialogs modally.
	/// </summary>
	public class Dialog
	{
		/// <summary>
		/// Shows dialog over parent, which may be null, and returns its result.
		/// </summary>
		public static DialogResult Show(Control parent, Form dialog)
		{
			return dialog.ShowDialog(parent);
		}
	}
}
