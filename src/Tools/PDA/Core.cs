using System;

namespace Zentevo.Tools.PDA
{
	public enum PlatformType
	{
		PocketPC,
		PocketPC2003SE,
		Other
	}

	/// <summary>
	/// Tells the platform the program runs on.
	/// </summary>
	public class Core
	{
		public static PlatformType Platform
		{
			get
			{
				OperatingSystem os = Environment.OSVersion;
				if (os.Platform != PlatformID.WinCE)
					return PlatformType.Other;
				// Pocket PC 2003 Second Edition runs Windows CE 4.21.
				if (os.Version.Major == 4 && os.Version.Minor == 21)
					return PlatformType.PocketPC2003SE;
				return PlatformType.PocketPC;
			}
		}
	}
}
