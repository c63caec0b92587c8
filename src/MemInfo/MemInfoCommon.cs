/*
 * Holds two application options and moves them to or from the registry in the direction given by
 * mode. The same registry object is then passed on so the drawing skin values move the same way.
 */
namespace Zentevo.MemInfo
{
	/// <summary>
	/// Summary description for MemInfoCommon.
	/// </summary>
	public class MemInfoCommon
	{
		private bool _quickLaunch;
		private bool _askBeforeClose;
		public bool QuickLaunch
		{
			get { return _quickLaunch; }
		}
		public bool AskBeforeClose
		{
			get { return _askBeforeClose; }
		}
		/// <summary>
		/// Runs after every transfer, so on platforms other than PocketPC QuickLaunch is always
		/// false in memory, whatever the registry holds.
		/// </summary>
		private void AdjustQuickLaunch()
		{
			if ((Zentevo.Tools.PDA.Core.Platform != Zentevo.Tools.PDA.PlatformType.PocketPC) && _quickLaunch)
				_quickLaunch = false;
		}
		public void InitReg(Zentevo.Tools.PDA.QRegistry.QMode mode, MemInfoDrawing memInfoDrawing)
		{
			Zentevo.Tools.PDA.QRegistry r = new Zentevo.Tools.PDA.QRegistry("ZentevoSoft", "MemInfoNET");
			r.Mode = mode;
			r.Section = @"Init.Settings";
			r.Transfer("QuickLaunch", ref _quickLaunch, false);
			r.Transfer("AskBeforeClose", ref _askBeforeClose, false);
			memInfoDrawing.InitSkin(r);
			AdjustQuickLaunch();
		}
	}
}
