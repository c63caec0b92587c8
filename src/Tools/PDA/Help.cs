using System;
using System.Diagnostics;
using System.IO;

namespace Zentevo.Tools.PDA
{
	/// <summary>
	/// Opens a help file that lies beside the program in the system's viewer.
	/// </summary>
	public class Help
	{
		private string _fileName;

		public Help(string fileName)
		{
			_fileName = fileName;
		}

		public void Open()
		{
			string folder = Path.GetDirectoryName(typeof(Help).Assembly.Location);
			ProcessStartInfo info = new ProcessStartInfo(Path.Combine(folder, _fileName));
			info.UseShellExecute = true;
			// Mono's shell execute on Unix starts programs only, so a document is handed to the
			// desktop's opener.
			if (Environment.OSVersion.Platform == PlatformID.Unix)
			{
				info.Arguments = "\"" + info.FileName + "\"";
				info.FileName = "xdg-open";
			}
			Process.Start(info);
		}
	}
}
