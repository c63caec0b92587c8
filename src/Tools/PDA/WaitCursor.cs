using System.Windows.Forms;

namespace Zentevo.Tools.PDA
{
	/// <summary>
	/// Shows and hides the wait cursor.
	/// </summary>
	public class WaitCursor
	{
		public static void Show()
		{
			Cursor.Current = Cursors.WaitCursor;
		}

		public static void Hide()
		{
			Cursor.Current = Cursors.Default;
		}
	}
}
