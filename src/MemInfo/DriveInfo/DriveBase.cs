/*
 * Declares the native memory and storage structures and the coredll.dll calls that fill them. It
 * also holds a static snapshot shared by all drives, the drive type list, storage-card helpers and
 * DriveCollection, a non-generic list of Drive objects. __init clears the collection and refreshes
 * s_memoryStatus and s_storeInformation. The Drive constructors read those statics, so __init has
 * to run before any drive is created, as Drive.Init does.
 */
using System;
using System.Runtime.InteropServices;
using System.IO;
using System.Collections;
using System.Collections.Generic;

namespace Zentevo.MemInfo.DriveInfo
{
	public abstract class DriveBase
	{
		#region Native methods/structs
		/// <summary>
		/// LayoutKind.Sequential keeps the fields in the declared order, which must match the
		/// layout GlobalMemoryStatus writes.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		protected struct MEMORYSTATUS 
		{
			public int dwLength;
			public int dwMemoryLoad;
			public int dwTotalPhys;
			public int dwAvailPhys;
			public int dwTotalPageFile;
			public int dwAvailPageFile;
			public int dwTotalVirtual;
			public int dwAvailVirtual;
		};

		[StructLayout(LayoutKind.Sequential)]
		protected struct STORE_INFORMATION
		{
			public int dwStoreSize;
			public int dwFreeSize;
		};

		[DllImport("coredll.dll")]
		protected static extern void GlobalMemoryStatus(out MEMORYSTATUS memStatus);

		/// <summary>
		/// Drive uses the second out value as the drive size and the third as its free space.
		/// </summary>
		[DllImport("coredll.dll")]
		protected static extern bool GetDiskFreeSpaceEx(string directoryName, out long freeBytesAvailableToCaller, out long totalNumberOfBytes, out long totalNumberOfFreeBytes);

		[DllImport("coredll.dll")]
		protected static extern bool GetStoreInformation(out STORE_INFORMATION storeInfo);
		#endregion

		#region Static initialization
		/// <summary>
		/// This snapshot is shared by every Drive and changes only in __init, so drives created
		/// later still report the state at the last __init call.
		/// </summary>
		protected static MEMORYSTATUS s_memoryStatus;
		protected static STORE_INFORMATION s_storeInformation;

		/// <summary>
		/// Drive(DriveType) gives values 99 to 104 fixed test figures and throws
		/// NotSupportedException for StorageCard and Offlineable. StorageCard needs the
		/// two-argument constructor.
		/// </summary>
		public enum DriveType
		{
			MemoryLoad = 0,
			ObjectStore = 1,
			Virtual = 2,
			ApplicationRAM = 3,
			DataRAM = 4,
			FlashDrive = 5,
			CompactFlash = 6,
			SecureDigital = 7,
			StorageCard = 8,
			Dummy = 99,
			Drive0Percent = 100,
			Drive50Percent = 101,
			Drive99Percent = 102,
			Drive100Percent = 103,
			Drive120Percent = 104,
			Offlineable = 200
		}

		protected static void __init(DriveCollection driveCollection)
		{
			// The collection is cleared first, so running the init again replaces the drive list
			// instead of adding to it.
			driveCollection.Clear();
			GlobalMemoryStatus(out s_memoryStatus);
			GetStoreInformation(out s_storeInformation);
		}
		#endregion

		//
		// hardware stuff
		//
		protected static bool IsStorageCardInserted(string storageCardName)
		{
			// A card counts as inserted when a folder of that name exists at the root: for
			// example, "SD Card" checks "\SD Card".
			return System.IO.Directory.Exists(@"\" + storageCardName);
		}

		protected static string[] GetStorageCardNames()
		{
			string[] a = Zentevo.Tools.PDA.StorageFolder.GetStorageCardNames();

			ArrayList list = new ArrayList();
			foreach (string s in a)
				list.Add(s);
			return (string[])list.ToArray(typeof(string));
		}
	}

	/// <summary>
	/// Add and Insert accept any object, but the indexer and all loops here cast to Drive, so
	/// reading a non-Drive item throws InvalidCastException.
	/// </summary>
	public class DriveCollection : CollectionBase, System.IDisposable
	{
		public int Add(object item)
		{
			return List.Add(item);
		}
		public void Insert(int index, object item)
		{
			// quickfix: -1 insert as last item
			if (index == -1)
				List.Add(item);
			else
				List.Insert(index, item);
		}
		public Drive this[int index]
        {
			get { return ((Drive)List[index]); }
			set { List[index] = value; }
		}

		/// <summary>
		/// Starts from Count and subtracts one for each drive with Available false: 5 drives, 2 of
		/// them unavailable, gives 3.
		/// </summary>
		public int CountAvailable
		{
			get
			{
				int available = Count;
				foreach (Drive drive in List)
					if (! drive.Available)
						--available;
				return available;
			}
		}

		/// <summary>
		/// Two drives match when their display names are equal after the offline indicator
		/// characters are trimmed from both ends of each, and their Type values are equal.
		/// </summary>
		public bool Contains(Drive drive)
		{
			foreach (Drive listedDrive in List)
			{
				string driveDisplayName = drive.DisplayName;
				string listedDisplayName = listedDrive.DisplayName;
				
				driveDisplayName = driveDisplayName.Trim(DriveOfflineable.IsOfflineAbleIndicator);
				driveDisplayName = driveDisplayName.Trim(DriveOfflineable.IsOfflineAbleIsOnlineIndicator);
				listedDisplayName = listedDisplayName.Trim(DriveOfflineable.IsOfflineAbleIndicator);
				listedDisplayName = listedDisplayName.Trim(DriveOfflineable.IsOfflineAbleIsOnlineIndicator);
				if (listedDisplayName == driveDisplayName)
					if (listedDrive.Type == drive.Type)
						return true;
			}
			return false;
		}

		#region Implementation of IDisposable
		~DriveCollection()
		{
			Dispose(false);
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		private bool _disposed = false;
		/// <summary>
		/// Contained drives are disposed only on an explicit Dispose; the finalizer path leaves
		/// them alone.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (! _disposed)
				if (disposing)
				{
					// Get rid of managed resources
					foreach (Drive drive in this.List)
						drive.Dispose();
				}
			// Note disposing has been done.
			_disposed = true;
		}
        #endregion
	}
}
