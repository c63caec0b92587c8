namespace Zentevo.Drawing.PDA
{
	/// <summary>
	/// Tells the version of the PDA tools.
	/// </summary>
	public class ZentevoPdaTools
	{
		/// <summary>
		/// The version of the assembly that holds the tool classes.
		/// </summary>
		public string GetProductVersion()
		{
			return typeof(ZentevoPdaTools).Assembly.GetName().Version.ToString();
		}
	}
}
