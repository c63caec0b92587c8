using System;
using System.Drawing;

namespace Zentevo.Drawing.PDA
{
	/// <summary>
	/// Simple drawing helpers.
	/// </summary>
	public class SimpleGraphics
	{
		/// <summary>
		/// Draws the background, the foreground over percent (0 to 100) of the width, and the border.
		/// </summary>
		public static void DrawProgressBar(Graphics graphics, Pen border, Brush foreground, Brush background, Rectangle rect, int percent)
		{
			percent = Math.Max(0, Math.Min(100, percent));
			graphics.FillRectangle(background, rect);
			graphics.FillRectangle(foreground, rect.Left, rect.Top, rect.Width * percent / 100, rect.Height);
			graphics.DrawRectangle(border, rect.Left, rect.Top, rect.Width - 1, rect.Height - 1);
		}
	}
}
