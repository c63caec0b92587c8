using System.Globalization;

namespace Zentevo.Drawing.PDA
{
	/// <summary>
	/// Formats sizes for display.
	/// </summary>
	public class StringSizeInfo
	{
		/// <summary>
		/// The size in megabytes with two decimals, e.g. "1.50 MB".
		/// </summary>
		public static string MB2(long bytes)
		{
			return (bytes / 1048576.0).ToString("0.00", CultureInfo.InvariantCulture) + " MB";
		}
	}
}
