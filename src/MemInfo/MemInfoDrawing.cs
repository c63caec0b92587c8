/*
 * Draws each available drive as one row: a text with total, used, free and name, then a bar with
 * the used percent to its right. Texts, sizes, colors and warning thresholds have built-in
 * defaults that InitSkin can replace from the registry. Init then creates the font, brushes and
 * pen from those values, so InitSkin must come first for them to apply. Each PaintDrives call
 * recalculates the layout and the scroll range, then draws rows offset by the scroll position.
 */
using System.Drawing;
using System.Windows.Forms;
using Zentevo.MemInfo.DriveInfo;
using Zentevo.Drawing.PDA;
using System.Drawing.Text;
using Zentevo.Tools;
using Zentevo.Tools.PDA;

namespace Zentevo.MemInfo
{
	/// <summary>
	/// Summary description for MemInfoDrawing.
	/// </summary>
	public class MemInfoDrawing
	{
		private Form _form;
		private System.Windows.Forms.VScrollBar _verticalScrollBar;
		private Rectangle _baseRect;
		private Font _textFont;
		private Brush _textBrush;
		private Pen _barPen;
		private Brush _barForegroundBrush;
		private Brush _barBackgroundBrush;

		private string _totalText;
		private string _usedText;
		private string _freeText;

		private int   _baseBorder           = 5;
		private int   _descriptionBorder    = 5;
		private int   _barBorder            = 8;
		private int   _barHeight            = 16;
		private int   _descriptionHeight    = 22;
		private int   _percentWidth         = 35;
		private int   _fontSize             = 8;
		private Color _textColor            = Color.Black;
		private Color _barPenColor          = Color.Black;
		private Color _barFgColor           = Color.DarkBlue;
		private Color _barBkColor           = Color.LightGray;
		private int   _percentWarning1      = 80;
		private int   _percentWarning2      = 95;
		private Color _barFgColorWarning1   = Color.Yellow;
		private Color _barFgColorWarning2   = Color.Red;
		private Brush _barForegroundBrushWarning1;
		private Brush _barForegroundBrushWarning2;

		public MemInfoDrawing()
		{
			// Short labels are chosen on PocketPC2003SE; they are set here, so registry skin texts
			// can still replace them.
			bool shortTexts = (Core.Platform == PlatformType.PocketPC2003SE);
			_totalText              = shortTexts ? @"T: " : @"Total: ";
			_usedText               = shortTexts ? @"U: " : @"Used: ";
			_freeText               = shortTexts ? @"F: " : @"Free: ";
		}

		public void Init(Form form, System.Windows.Forms.VScrollBar verticalScrollBar)
		{
			_form = form;
            _verticalScrollBar = verticalScrollBar;

			_textFont = new Font(FontFamily.GenericSerif, _fontSize, FontStyle.Regular);
			_textBrush = new SolidBrush(_textColor);
			_barPen = new Pen(_barPenColor);
			_barForegroundBrush = new SolidBrush(_barFgColor);
			_barBackgroundBrush = new SolidBrush(_barBkColor);
			_barForegroundBrushWarning1 = new SolidBrush(_barFgColorWarning1);
			_barForegroundBrushWarning2 = new SolidBrush(_barFgColorWarning2);
		}

		public void InitSkin(QRegistry r)
		{
			r.Section = @"Init.Skin";
			// Each Transfer gets the current field as its default, so a key that is not stored
			// keeps the built-in or platform value.
			r.Transfer("Text.Total",              ref _totalText,             _totalText);
			r.Transfer("Text.Used",               ref _usedText,              _usedText);
			r.Transfer("Text.Free",               ref _freeText,              _freeText);

			r.Transfer("Dim.BaseBorder",          ref _baseBorder,            _baseBorder);
			r.Transfer("Dim.DescriptionBorder",   ref _descriptionBorder,     _descriptionBorder);
			r.Transfer("Dim.BarBorder",           ref _barBorder,             _barBorder);
			r.Transfer("Dim.BarHeight",           ref _barHeight,             _barHeight);
			r.Transfer("Dim.DescriptionHeight",   ref _descriptionHeight,     _descriptionHeight);
			r.Transfer("Dim.PercentWidth",        ref _percentWidth,          _percentWidth);
			r.Transfer("Dim.FontSize",            ref _fontSize,              _fontSize);

			r.Transfer("Color.Text",              ref _textColor,             _textColor);
			r.Transfer("Color.BarPenColor",       ref _barPenColor,           _barPenColor);
			r.Transfer("Color.BarFgColor",        ref _barFgColor,            _barFgColor);
			r.Transfer("Color.BarBkColor",        ref _barBkColor,            _barBkColor);
			r.Transfer("Color.BarFgColorWarning1",ref _barFgColorWarning1,    _barFgColorWarning1);
			r.Transfer("Color.BarFgColorWarning2",ref _barFgColorWarning2,    _barFgColorWarning2);

			r.Transfer("Value.PercentWarning1",   ref _percentWarning1,       _percentWarning1);
			r.Transfer("Value.PercentWarning2",   ref _percentWarning2,       _percentWarning2);
		}

		/// <summary>
		/// With the defaults, a row is 22+5+16+8 = 51 pixels. A base height of 260 leaves 250,
		/// which fits 4 rows, so 6 drives give a scroll Maximum of 2. The method returns the
		/// negated scroll Value as the first row index: at Value 2, the first drive is placed two
		/// rows above the visible area.
		/// </summary>
		private int InitPaintDrives(int driveCount)
		{
			_baseRect = FormUtility.CalculateBaseRect(_form);
			FormUtility.CalculateVerticalScrollBar(_baseRect, ref _verticalScrollBar);

			int driveHeight = _descriptionHeight + _descriptionBorder + _barHeight + _barBorder;
			int availableHeight = _baseRect.Height - 2 * _baseBorder;
			int displayableDrives = availableHeight / driveHeight;

			_verticalScrollBar.Minimum = 0;
			// Maximum is 0 when all drives fit, which also hides the scroll bar.
			_verticalScrollBar.Maximum = (driveCount <= displayableDrives) ? 0 : driveCount - displayableDrives;
			_verticalScrollBar.LargeChange = 1;
			_verticalScrollBar.SmallChange = 1;
			_verticalScrollBar.Visible = (_verticalScrollBar.Maximum > 0);

			return -_verticalScrollBar.Value;
		}

		/// <summary>
		/// With the defaults, below 80% uses the normal color, 80 to 94 the first warning color,
		/// and 95 or more (including the 120% test drive) the second.
		/// </summary>
		private Brush GetForegroundBrush(Drive drive)
		{
			if (drive.UsedPercent < _percentWarning1)
				return _barForegroundBrush;
			else if (drive.UsedPercent < _percentWarning2)
				return _barForegroundBrushWarning1;
			else
				return _barForegroundBrushWarning2;
		}

		public void PaintDrives(PaintEventArgs e, DriveCollection drives)
		{
			// Only available drives are counted, which matches the loop below skipping unavailable
			// ones, so they take no row and add no scroll range.
			int y = InitPaintDrives(drives.CountAvailable);

			Rectangle baseRect = new Rectangle(_baseRect.Left  + _baseBorder, _baseRect.Top    + _baseBorder,
											   _baseRect.Width - 2 * _baseBorder, _baseRect.Height - 2 * _baseBorder);
			// The bar leaves room for the percent label and, when it is shown, for the scroll bar.
			int barWidth = baseRect.Width - _percentWidth;
			if (_verticalScrollBar.Visible)
				barWidth -= _verticalScrollBar.Width;

			foreach (Drive drive in drives)
			{
				if (!drive.Available)
					continue;

				Rectangle descriptionRect = new Rectangle(baseRect.Left, baseRect.Top + y * (_descriptionHeight + _descriptionBorder + _barHeight + _barBorder),
														  baseRect.Width, _descriptionHeight);
				// A drive with size 0 shows no figures; the leading line break puts its name and
				// media info on the second line, where other rows show the name.
				if (drive.Size == 0)
					e.Graphics.DrawString("\n" + drive.DisplayName + " " + drive.MediaInfo,
						_textFont, _textBrush, descriptionRect.Left, descriptionRect.Top);
				else
					e.Graphics.DrawString(_totalText + StringSizeInfo.MB2(drive.Size) + "  " + _usedText + StringSizeInfo.MB2(drive.Used)
													+ "  " + _freeText + StringSizeInfo.MB2(drive.Free) + "\n" + drive.DisplayName,
						_textFont, _textBrush, descriptionRect.Left, descriptionRect.Top);

				Rectangle barRect = new Rectangle(baseRect.Left, descriptionRect.Top + descriptionRect.Height + _descriptionBorder,
												  barWidth, _barHeight);
				SimpleGraphics.DrawProgressBar(e.Graphics, _barPen, GetForegroundBrush(drive), _barBackgroundBrush, barRect, drive.UsedPercent);

				// The percent label fills the width to the right of the bar after a description
				// border gap.
				Rectangle percentRect = new Rectangle(baseRect.Left + barRect.Width + _descriptionBorder, barRect.Top,
													  baseRect.Width - barRect.Width - _descriptionBorder, barRect.Height);
				e.Graphics.DrawString(drive.UsedPercent.ToString("d0") + "%", _textFont, _textBrush, percentRect);

				// y advances only for drawn drives, so skipped drives leave no gaps.
				++y;
			}
		}
	}
}
