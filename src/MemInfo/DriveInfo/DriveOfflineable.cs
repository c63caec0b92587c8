#region Using directives

using System;
using System.IO;
using System.Text;

#endregion

namespace Zentevo.MemInfo.DriveInfo
{
	#region DriveOfflineable

	/// <summary>
	/// This class contains and manages information about a special kind of drives on PocketPC (DIY Storage cards)
	/// <para>Note: This class is not localized (exception: friendlyNameOffline is user-definable)</para>
	/// </summary>
	public class DriveOfflineable : DriveProfessional, IDisposable
	{
		#region ToString

		/// <summary>
		/// Returns display name of this drive
		/// </summary>
		public override string DisplayName
		{
			get
			{
				// Only offlineable drives get the prefix: '~' for offlineable, then '*' if the
				// card is present, e.g. "~*Backup" or "~Backup".
				if (_type != DriveType.Offlineable) return _friendlyName;
				string nameDisplayed =	IsOfflineAbleIndicator.ToString();
				if (_inserted)
					nameDisplayed += IsOfflineAbleIsOnlineIndicator;
				return nameDisplayed+_friendlyNameOffline;
			}
		}

		#endregion

		#region Fields

		/// <summary>
		/// Internal storage for offline friendly name of drive
		/// default: string.Empty
		/// </summary>
		private string _friendlyNameOffline = string.Empty;

		/// <summary>
		/// Internal storage for OfflineInformation of this drive
		/// default: string.Empty
		/// </summary>
		private string _offlineInformation = string.Empty;

		/// <summary>
		/// Internal storage shows if object is disposed
		/// default: false
		/// </summary>
		private bool _disposed = false;

		#endregion

		#region Construction & destruction

		/// <summary>
		/// constructor, called for storage cards with name==offlabel
		/// </summary>
		/// 
		/// <param name="storageCardName">StorageCard, null if not to be defined (because created from offlineinfo</param>
		/// <param name="offlineName">Offline Name/label, null if not to be definied</param>
		/// <param name="offlineInformation">OfflineInformation-String, null if not to be defined</param>
		public DriveOfflineable(string storageCardName, string offlineName, string offlineInformation)
		{
			// fields
			_friendlyNameOffline = string.Empty;
			_offlineInformation = string.Empty;
			_disposed = false;

			// type
			_type = DriveType.Offlineable;
			// basic checks
			if (storageCardName==string.Empty || offlineInformation==string.Empty)
				throw new NotSupportedException("The ctor Drive(Type, string, string, string, bool) has invalid values");
			// defined from OfflineInformation
			if (storageCardName == null && offlineName == null && offlineInformation != null)
			{
				// storage card properties defined from offlineinformation string (from registry)
				_offlineInformation = offlineInformation;
				// Name and offline label come from the saved string, so the inserted test below
				// compares against the stored label.
				InitFieldsFromOfflineInformationString(_offlineInformation);
				// testing id
				_inserted = GetStorageCardOfflineName(_friendlyName) == _friendlyNameOffline;
			}
			// normal drive
			else if (storageCardName != null && offlineName != null && offlineInformation == null)
			{
				_friendlyName			= storageCardName;
				_friendlyNameOffline	= offlineName;
				// testing id
				_inserted = GetStorageCardOfflineName(_friendlyName) == _friendlyNameOffline;
				// Live sizes are read after the label check; SetFieldsForStorageCard may then
				// clear _inserted again if the folder is not present.
				SetFieldsForStorageCard(storageCardName);
			}
			// error
			else throw new NotSupportedException("The ctor Drive(Type, string, string, string, bool) has invalid values");
		}
		/// <summary>
		/// destructor
		/// </summary>
		~DriveOfflineable()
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
		protected override void Dispose(bool disposing)
		{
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

		#region static methods

		/// <summary>
		/// These two characters mark offlineable drives in DisplayName, so they should not be
		/// changed without care, since DisplayName is what Save writes for the other drive types.
		/// </summary>
		internal static readonly char IsOfflineAbleIndicator = '~';
		internal static readonly char IsOfflineAbleIsOnlineIndicator = '*';
		/// <summary>
		/// does the same as Init, but deletes any drives before
		/// </summary>
		/// <param name="driveCollection">collection to add items to</param>
		public static void InitAllDrives(DriveCollection driveCollection, bool testDrives, bool storageCardsAutoEnum, bool offlineDrives)
		{
			// was base class initialzed?
			// this needs to be the first line!
			__init(driveCollection);
			//
			Drive.Init(driveCollection, storageCardsAutoEnum);
			// The memory drives are added after the RAM and card drives from Drive.Init, which
			// sets their order in the available list.
			driveCollection.Add(new Drive(DriveType.MemoryLoad));
			driveCollection.Add(new Drive(DriveType.ObjectStore));
			driveCollection.Add(new Drive(DriveType.Virtual));
			if (testDrives)
			{
				driveCollection.Add(new Drive(DriveType.Drive0Percent));
				driveCollection.Add(new Drive(DriveType.Drive50Percent));
				driveCollection.Add(new Drive(DriveType.Drive99Percent));
				driveCollection.Add(new Drive(DriveType.Drive100Percent));
				driveCollection.Add(new Drive(DriveType.Drive120Percent));
			}
			if (offlineDrives)
				InitOfflineDrives(driveCollection);
		}

		private static void AddOfflineDrivesFromRegistry(DriveCollection driveCollection)
		{
			// qregistry object
			DriveProfessional.s_DrivesConfiguration.Mode = Tools.PDA.QRegistry.QMode.Read;
			// load from registry and create objects (assign to collection)
			int driveCount = 0;
			while(true)
			{
				// drive data in the registry is stored like this:
				// Drive00.Name (string)
				// Drive00.Type (int)
				string driveName = string.Format("Drive{0:d2}", driveCount);
				string name = string.Empty;						// required for offlinedrive
				int type = -1;
				DriveProfessional.s_DrivesConfiguration.Transfer(driveName+".Name", ref name, string.Empty);
				DriveProfessional.s_DrivesConfiguration.Transfer(driveName+".Type", ref type, -1);
				// success? if not, exit while
				if (name == string.Empty && type == -1) break;
				// real offlinedrive?
				DriveType t = (DriveType)type;
				if (t == DriveType.Offlineable)
				{
					// name is "longname#"
					// longname is computed in ctor
					DriveOfflineable d = new DriveOfflineable(null, null, name);
					// is not already in use
					if (!driveCollection.Contains(d))
						// add drive to collection
						driveCollection.Add(d);
				}
				driveCount++;
			}
		}

		/// <summary>
		/// adds offline drives of the inserted storage cards and offline drives from registry
		/// </summary>
		/// <param name="driveCollection"></param>
		public static void InitOfflineDrives(DriveCollection driveCollection)
		{
			string offlineLabel;
			foreach (string storageCardName in GetStorageCardNames())
			{
				// does this storage card have a CECOPY.ID file :-)) ?
				offlineLabel = GetStorageCardOfflineName(storageCardName);
				// optionally to insert or not to insert; now we decide to do!
				// -->completly and with all Storage cards
				if (offlineLabel != string.Empty)
					driveCollection.Add(new DriveOfflineable(storageCardName, offlineLabel, null));
			}
			// Inserted cards are added first, then saved offline drives; the saved ones are only
			// added where Contains does not find them already.
			AddOfflineDrivesFromRegistry(driveCollection);
		}

		/// <summary>
		/// gets the offline name of a inserted and presetend storage card
		/// </summary>
		/// <param name="storageCard"></param>
		/// <returns></returns>
		public static string GetStorageCardOfflineName(string storageCard)
		{
			// storage card exists
			if(!IsStorageCardInserted(storageCard)) return string.Empty;
			// this is how it all splits into several fragments of code:
			string fileName = string.Format(@"\{0}\CECOPY.ID", storageCard);
			// ...and this is how it all is brought together, in just one single line! :o)
			if (!System.IO.File.Exists(fileName)) return string.Empty;
			// read contents of file
			using(StreamReader reader = new StreamReader(fileName, System.Text.Encoding.Default))
			{
				string line = reader.ReadLine();
				// Only the first line counts, trimmed; an empty file gives an empty label, which
				// callers treat as "no offline label".
				return (line != null) ? line.Trim() : string.Empty;
			}
		}
		#endregion

		#region offlinedrivestring coder

		//
		// OfflineInformation builders/decoders
		//

		/// <summary>
		/// builds offlineinformation for storage in a configuration (e.g. registry)
		/// </summary>
		/// 
		/// <returns>information string</returns>
		public string GetOfflineInformationString()
		{
			// Fields are separated by '|', e.g. "SD Card|Backup|1024|512|50". A label that contains
			// '|' gives more than five parts; the reader joins the middle parts back into the label.
			return string.Format("{0}|{1}|{2}|{3}|{4}", _friendlyName, _friendlyNameOffline, _size.ToString(), _used.ToString(), _usedPercent.ToString());
		}
		/// <summary>
		/// sets this properties with values from OfflineInformationString
		/// </summary>
		/// 
		/// <param name="offlineInformation">Offline Information String (see: GetOfflineInformationString())</param>
		private void InitFieldsFromOfflineInformationString(string offlineInformation)
		{
			string[] parts = offlineInformation.Split('|');
			// A string with fewer than five parts throws, and non-numeric sizes throw from
			// Convert, so a damaged registry entry stops the whole load.
			if (parts.Length<5) throw new NotSupportedException(string.Format("Invalid data: {0}", offlineInformation));
			_friendlyName			= parts[0];
			_friendlyNameOffline	= string.Join("|", parts, 1, parts.Length-4);
			_size					= Convert.ToInt64(parts[parts.Length-3]);
			_used					= Convert.ToInt64(parts[parts.Length-2]);
			_usedPercent			= Convert.ToInt32(parts[parts.Length-1]);
		}

		#endregion
	}
	#endregion
}
