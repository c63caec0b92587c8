/*
 * Builds the parts MainForm paints from: form, scroll bar, drawing and settings. Skin and settings
 * are read from the test registry key, and drives are refreshed from Init.Drives on each paint.
 * Paint renders into a bitmap, and AssertRow draws one expected row by hand and compares its band
 * pixel by pixel. Each Paint calls Refresh first, so it reflects the current cards and registry.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Xunit;
using Zentevo.MemInfo;
using Zentevo.MemInfo.DriveInfo;
using Zentevo.Tools.PDA;

/// <summary>
/// What MainForm builds after the trial check, painted the way its OnPaint paints, into a bitmap.
/// </summary>
public class Screen : IDisposable
{
	public readonly Form Form = new Form();
	public readonly VScrollBar Bar = new VScrollBar();
	public readonly MemInfoDrawing Drawing = new MemInfoDrawing();
	public readonly MemInfoCommon Common = new MemInfoCommon();
	public readonly DriveCollection Drives = new DriveCollection();
	public Bitmap Image = new Bitmap(1, 1);

	public Screen(int height)
	{
		QRegistry configuration = new QRegistry("ZentevoSoft", "MemInfoNET");
		configuration.Section = @"Init.Drives";
		// DrivesConfiguration is static, so each Screen sets it before any drives load.
		DriveProfessional.DrivesConfiguration = configuration;
		Common.InitReg(QRegistry.QMode.Read, Drawing);
		Form.ClientSize = new Size(240, height);
		Form.Controls.Add(Bar);
		Form.Show();
		// Init runs after the form is shown at its final client size.
		Drawing.Init(Form, Bar);
	}

	public void Paint()
	{
		DriveProfessional.Refresh(Drives);
		Image.Dispose();
		// The bitmap is 240 wide, the form's client width.
		Image = new Bitmap(240, Form.ClientSize.Height);
		using (Graphics graphics = Graphics.FromImage(Image))
		{
			graphics.Clear(Color.White);
			Drawing.PaintDrives(new PaintEventArgs(graphics, Form.ClientRectangle), Drives);
		}
	}

	/// <summary>
	/// The row shows text, and a bar filled to percent in the colour fill, then the percent.
	/// </summary>
	public void AssertRow(int row, string text, Color fill, int percent)
	{
		// Rows are 51 pixels apart from a top of 5, and bars are 195 wide less the scroll bar when
		// it shows; for example, row 2 starts at y = 107.
		int top = 5 + row * 51, width = 195 - (Bar.Visible ? Bar.Width : 0);
		using (Bitmap expected = new Bitmap(Image.Width, Image.Height))
		using (Graphics graphics = Graphics.FromImage(expected))
		using (Font font = new Font(FontFamily.GenericSerif, 8, FontStyle.Regular))
		using (Brush brush = new SolidBrush(fill))
		{
			graphics.Clear(Color.White);
			graphics.DrawString(text, font, Brushes.Black, 5, top);
			graphics.FillRectangle(Brushes.LightGray, 5, top + 27, width, 16);
			// The fill is capped at 100 percent, while the label shows the percent as given.
			graphics.FillRectangle(brush, 5, top + 27, width * Math.Min(percent, 100) / 100, 16);
			graphics.DrawRectangle(Pens.Black, 5, top + 27, width - 1, 15);
			graphics.DrawString(percent + "%", font, Brushes.Black, new RectangleF(10 + width, top + 27, 225 - width, 16));
			// Only the row's own 51-pixel band is compared, clipped at the bitmap's bottom edge.
			for (int y = top; y < Math.Min(top + 51, Image.Height); y++)
				for (int x = 0; x < Image.Width; x++)
					Assert.True(expected.GetPixel(x, y) == Image.GetPixel(x, y), string.Format("row {0} differs at {1},{2}", row, x, y));
		}
	}

	public void Dispose()
	{
		Form.Dispose();
		Image.Dispose();
	}
}
