#region Using directives

using System;
using System.IO;
using System.Windows.Forms;

#endregion

namespace Zentevo.MemInfo.DriveInfo
{
	#region Drive

	/// <summary>
	/// This class contains and manages information about drives on PocketPC
	/// <para>Note: This class is not localized</para>
	/// </summary>
	public class Drive : DriveBase, IDisposable
	{
		#region Properties

		/// <summary>
		/// Returns friendly name of Drive
		/// </summary>
		public virtual string DisplayName { get { return _friendlyName; } }
		/// <summary>
		/// Returns friendly name
		/// </summary>
		public virtual string FriendlyName { get { return _friendlyName; } }
		/// <summary>
		/// Returns friendly name
		/// </summary>
		public override string ToString() { return DisplayName; }
		/// <summary>
		/// Returns type of this drive
		/// </summary>
		public DriveType Type { get { return _type; } }
		/// <summary>
		/// Returns size of this drive in bytes
		/// </summary>
		public long Size { get { return _size; } }
		/// <summary>
		/// Returns used memory of this drive in bytes
		/// </summary>
		public long Used { get { return _used; } }
		/// <summary>
		/// Returns free memory of this drive in bytes
		/// </summary>
		public long Free { get { return _size - _used; } }
		/// <summary>
		/// Returns used memory of this drive in percent
		/// </summary>
		public int UsedPercent { get { return _usedPercent; } }
		/// <summary>
		/// Returns true if drive is available
		/// This is only valid for storage cards
		/// </summary>
		public bool Available { get { return _available; } }
		/// <summary>
		/// Returns true if drive is inserted
		/// This is only valid for storage cards
		/// </summary>
		public bool Inserted { get { return _inserted; } }
		/// <summary>
		/// Returns media info (e.g. "(not available)") of this drive
		/// This is only valid for storage cards
		/// </summary>
		public string MediaInfo { get { return _mediaInfo; } }

		#endregion

		#region Fields

		/// <summary>
		/// Internal storage for type of drive
		/// </summary>
		protected DriveType _type;
		/// <summary>
		/// Internal storage for display name of drive
		/// default: string.Empty
		/// </summary>
		protected string _friendlyName = string.Empty;
		/// <summary>
		/// Internal storage for size of drive in bytes
		/// default: 0
		/// </summary>
		protected long _size = 0;
		/// <summary>
		/// Internal storage for used memory of drive in bytes
		/// default: 0
		/// </summary>
		protected long _used = 0;
		/// <summary>
		/// Internal storage for used memory of drive in percent
		/// default: 0
		/// </summary>
		protected int _usedPercent = 0;
		/// <summary>
		/// Internal storage for "available" state of drive
		/// default: true
		/// </summary>
		protected bool _available = true;
		/// <summary>
		/// Internal storage for "inserted" state of drive
		/// default: true
		/// </summary>
		protected bool _inserted = true;
		/// <summary>
		/// Internal storage for media info of drive
		/// default: string.Empty
		/// </summary>
		protected string _mediaInfo = string.Empty;
		/// <summary>
		/// Internal storage shows if object is disposed
		/// default: false
		/// </summary>
		private bool _disposed = false;

		#endregion

		#region Construction & destruction

		/// <summary>
		/// constructor, not to be called
		/// </summary>
		protected Drive()
		{
		}
		/// <summary>
		/// constructor, called for any drive types but StorageCard types
		/// </summary>
		/// <param name="type">drive type</param>
		protected internal Drive(DriveType type)
		{
			// fields
			_friendlyName = string.Empty;
			_size = 0;
			_used = 0;
			_usedPercent = 0;
			_available = true;
			_inserted = true;
			_mediaInfo = string.Empty;
			_disposed = false;

			// fields specific for type
			_type = type;
			// Each branch fills the name and figures for one type; types not listed here end in
			// the NotSupportedException at the end, so a new DriveType needs its own branch.
			if (_type == DriveType.MemoryLoad)
			{
				_friendlyName		= "Memory utilization";
				// Memory load comes only as a percentage, so Size and Used stay 0 and Free reads 0
				// for this type.
				_usedPercent		= s_memoryStatus.dwMemoryLoad;
			}
			else if (_type == DriveType.ObjectStore)
			{
				_friendlyName		= "Object Store";
				_size				= s_storeInformation.dwStoreSize;
				_used				= s_storeInformation.dwStoreSize-s_storeInformation.dwFreeSize;
				// The percentage is truncated toward zero, e.g. 30 MB used of 64 MB gives 3000/64
				// = 46. A store size of 0 would throw DivideByZeroException.
				_usedPercent		= (int)(100*_used/_size);
			}
			else if (_type == DriveType.Virtual)
			{
				_friendlyName		= "Virtual";
				_size				= s_memoryStatus.dwTotalVirtual;
				// Used is derived as total minus available, e.g. 32 MB total with 20 MB available
				// gives 12 MB used and 37 percent.
				_used				= s_memoryStatus.dwTotalVirtual-s_memoryStatus.dwAvailVirtual;
				_usedPercent		= (int)(100*_used/_size);
			}
			else if (_type == DriveType.ApplicationRAM)
			{
				_friendlyName		= "Programs (RAM)";
				_size				= s_memoryStatus.dwTotalPhys;
				_used				= s_memoryStatus.dwTotalPhys-s_memoryStatus.dwAvailPhys;
				_usedPercent		= (int)(100*_used/_size);
			}
			else if (_type == DriveType.DataRAM)
			{
				_friendlyName = "Data (RAM)";
				long free, size, avail;
				// An empty path asks for the free space of the root file system, which is shown
				// here as data RAM.
				GetDiskFreeSpaceEx("" , out free, out size, out avail );
				_size				= size;
				_used				= size-avail;
				_usedPercent		= (int)(100*_used/_size);
			}
			else if (_type == DriveType.FlashDrive)
			{
				// PDA.StorageFolder.FlashDriveFolder
				string folderName = Tools.PDA.StorageFolder.FlashDriveFolder();
				// With no flash folder found, the display name falls back to a fixed label;
				// SetFieldsForStorageCard then marks the drive as not available.
				_friendlyName = (folderName == string.Empty) ? "Flash drive" : folderName;
				SetFieldsForStorageCard(folderName);
			}
			else if (_type == DriveType.CompactFlash)
			{
				// PDA.StorageFolder.CompactFlashFolder
				_friendlyName = "CF Card";
				SetFieldsForStorageCard(Tools.PDA.StorageFolder.CompactFlashFolder());
			}
			else if (_type == DriveType.SecureDigital)
			{
				// PDA.StorageFolder.SecureDigitalFolder
				_friendlyName = "SD Card";
				SetFieldsForStorageCard(Tools.PDA.StorageFolder.SecureDigitalFolder());
			}
			else if (_type == DriveType.StorageCard)
				throw new NotSupportedException("Type.StorageCard is not supported by ctor Drive(Type)!");
			else if (_type == DriveType.Dummy)
			{
				// The dummy drive has a size of 100 and a blank name, so it takes a slot in the
				// list without a division by zero or visible text.
				_size				= 100;
				_used				= 0;
				_usedPercent		= 0;
				_friendlyName		= " ";
			}
			else if (_type == DriveType.Drive0Percent)
			{
				_size				= 100;
				_used				= 0;
				_usedPercent		= 0;
				_friendlyName		= string.Format("Testdrive {0}%", _usedPercent);
			}
			else if (_type == DriveType.Drive50Percent)
			{
				_size				= 100;
				_used				= 50;
				_usedPercent		= 50;
				_friendlyName		= string.Format("Testdrive {0}%", _usedPercent);
			}
			else if (_type == DriveType.Drive99Percent)
			{
				_size				= 100;
				_used				= 99;
				_usedPercent		= 99;
				_friendlyName		= string.Format("Testdrive {0}%", _usedPercent);
			}
			else if (_type == DriveType.Drive100Percent)
			{
				_size				= 100;
				_used				= 100;
				_usedPercent		= 100;
				_friendlyName		= string.Format("Testdrive {0}%", _usedPercent);
			}
			else if (_type == DriveType.Drive120Percent)
			{
				// Used above Size on purpose: this test drive gives Free = -20 and 120 percent, to
				// show how the display copes with an overfull drive.
				_size				= 100;
				_used				= 120;
				_usedPercent		= 120;
				_friendlyName		= string.Format("Testdrive {0}%", _usedPercent);
			}
			else throw new NotSupportedException(string.Format("Unknown drive type: {0}", _type.ToString()));
		}
		/// <summary>
		/// constructor, called for drives with type 'StorageCard'
		/// </summary>
		/// 
		/// <param name="type">type of drive</param>
		/// <param name="storageCardName">name of drive</param>
		protected internal Drive(DriveType type, string storageCardName)
		{
			// fields
			_friendlyName = string.Empty;
			_size = 0;
			_used = 0;
			_usedPercent = 0;
			_available = true;
			_inserted = true;
			_mediaInfo = string.Empty;
			_disposed = false;

			// Unlike the other constructor, the name is set before the type check, and a
			// non-StorageCard type throws after the fields are already set.
			_type = type;
			_friendlyName = storageCardName;
			if (_type == DriveType.StorageCard)
				SetFieldsForStorageCard(storageCardName);
			else
				throw new NotSupportedException(type.ToString()+" is not supported by ctor Drive(Type, string)!");
		}
		/// <summary>
		/// destructor
		/// </summary>
		~Drive()
		{
			Dispose(false);
		}
		/// <summary>
		/// IDisposable implementation
		/// see Dispose(bool disposing)
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
		/// <summary>
		/// IDisposable, two-stage disposal
		/// NOTE:
		/// don't call method from constructor!
		/// </summary>
		/// <param name="disposing"></param>
		protected virtual void Dispose(bool disposing)
		{
			// The flag is set even on repeated calls, so a second Dispose or the finalizer after
			// Dispose does nothing.
			if (!_disposed)
			{
				if (disposing)
				{
					// dispose managed resources
				}
				// dispose unmanaged resources
			}
			_disposed = true;
		}

		#endregion

		#region SetFields...

		/// <summary>
		/// sets fields of specific storage card type
		/// (InitializeDrives must be called before)
		/// </summary>
		/// <param name="folder"></param>
		protected internal void SetFieldsForStorageCard(string folder)
		{
			// is the folder name valid?
			if (folder == string.Empty)
			{
				// folder name is not valid
				// An empty folder means the card slot could not be resolved; the drive stays in
				// the list but is reported as neither available nor inserted, with size 0.
				_mediaInfo		= "(not available)";
				_available		= false;
				_inserted		= false;
			}
			// storage card is a folder on the root, e.g. "SD_FlashMain" or "An Folder"
			// so try to do this
			else
			{
				// can get free space with new API
				if (IsStorageCardInserted(folder))
				{
					// get free disk space via API
					// push to fields
					long free, size, avail;
					GetDiskFreeSpaceEx(folder, out free, out size, out avail);
					// A size of 0 would make the percentage divide by zero, so in that case the
					// fields keep their defaults of 0.
					if (size > 0)
					{
						_size				= size;
						_used			= size-avail;
						_usedPercent		= (int)(100*_used/_size);
					}
				}
				// can't get free space
				else
				{
					// A card that is known but not present keeps Available true and only clears
					// Inserted, so it can still be listed as a removed card.
					_friendlyName		= folder;
					_mediaInfo			= "(not inserted)";
					_inserted			= false;
				}
			}
		}

		#endregion

		#region static methods

		/// <summary>
		/// adds some (depending on settings!) drives to a DriveCollection
		/// </summary>
		/// <param name="driveCollection">collection to add items to</param>
		/// <param name="storageCardsAutoEnum">do a full (default) configuration?</param>
		public static void Init(DriveCollection driveCollection, bool storageCardsAutoEnum)
		{
			// was base class initialzed?
			// this needs to be the first line!
			__init(driveCollection);
			//
			driveCollection.Add(new Drive(DriveType.ApplicationRAM));
			// RAM entries always come first; storage cards follow in the order GetStorageCardNames
			// returns them.
			driveCollection.Add(new Drive(DriveType.DataRAM));
			// Auto-enumeration lists every card folder found; otherwise the three fixed card types
			// are added whether or not a card is present.
			if (storageCardsAutoEnum)
			{
				foreach (string storageCardName in GetStorageCardNames())
					driveCollection.Add(new Drive(DriveType.StorageCard, storageCardName));
			}
			else
			{
				driveCollection.Add(new Drive(DriveType.FlashDrive));
				driveCollection.Add(new Drive(DriveType.CompactFlash));
				driveCollection.Add(new Drive(DriveType.SecureDigital));
			}
		}
		#endregion
	}
	#endregion
}
