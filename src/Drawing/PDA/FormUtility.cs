using System.Drawing;
using System.Windows.Forms;

namespace Zentevo.Drawing.PDA
{
	/// <summary>
	/// Layout helpers for forms.
	/// </summary>
	public class FormUtility
	{
		/// <summary>
		/// The rectangle of the form to draw in: its client area.
		/// </summary>
		public static Rectangle CalculateBaseRect(Form form)
		{
			return form.ClientRectangle;
		}

		/// <summary>
		/// Places the bar along the right edge of baseRect, at its full height.
		/// </summary>
		public static void CalculateVerticalScrollBar(Rectangle baseRect, ref VScrollBar verticalScrollBar)
		{
			verticalScrollBar.Bounds = new Rectangle(baseRect.Right - verticalScrollBar.Width, baseRect.Top,
				verticalScrollBar.Width, baseRect.Height);
		}
	}
}
