using System;
using System.Runtime.InteropServices;

namespace Zentevo.Tools.PDA
{
	/// <summary>
	/// The device's preset ID, read from the HAL.
	/// </summary>
	public class DeviceID
	{
		private const int IOCTL_HAL_GET_DEVICEID = 0x01010054;
		// DEVICE_ID header: dwSize, dwPresetIDOffset, dwPresetIDBytes, dwPlatformIDOffset,
		// dwPlatformIDBytes.
		private const int c_HeaderSize = 20;

		[DllImport("coredll.dll")]
		private static extern bool KernelIoControl(int ioControlCode, IntPtr inBuf, int inBufSize, byte[] outBuf, int outBufSize, ref int bytesReturned);

		private byte[] _presetID;

		public DeviceID()
		{
			// Asked once with the bare header to learn dwSize, then with a buffer of that size.
			byte[] buffer = new byte[c_HeaderSize];
			BitConverter.GetBytes(c_HeaderSize).CopyTo(buffer, 0);
			int bytesReturned = 0;
			KernelIoControl(IOCTL_HAL_GET_DEVICEID, IntPtr.Zero, 0, buffer, buffer.Length, ref bytesReturned);
			buffer = new byte[Math.Max(BitConverter.ToInt32(buffer, 0), c_HeaderSize)];
			if (!KernelIoControl(IOCTL_HAL_GET_DEVICEID, IntPtr.Zero, 0, buffer, buffer.Length, ref bytesReturned))
				throw new NotSupportedException("The device ID cannot be read.");
			_presetID = new byte[BitConverter.ToInt32(buffer, 8)];
			Array.Copy(buffer, BitConverter.ToInt32(buffer, 4), _presetID, 0, _presetID.Length);
		}

		/// <summary>
		/// The preset ID bytes as upper-case hex.
		/// </summary>
		public string GetPresetID()
		{
			return BitConverter.ToString(_presetID).Replace("-", string.Empty);
		}

		/// <summary>
		/// The preset ID as shown to the user: hex in groups of four, joined by '-'.
		/// </summary>
		public string GetID()
		{
			string presetID = GetPresetID();
			string id = string.Empty;
			for (int i = 0; i < presetID.Length; i += 4)
				id += (i == 0 ? string.Empty : "-") + presetID.Substring(i, Math.Min(4, presetID.Length - i));
			return id;
		}
	}
}
