#region Using directives

using System;

#endregion

namespace Zentevo.MemInfo.DriveInfo
{
	#region DriveProfessional

	/// <summary>
	/// This class is a inneritance layer between Drive/DriveOfflineable and the DriveDetailForm,
	/// mainly used for storage cards and offlineable drives
	/// </summary>
	public class DriveProfessional : Drive
	{
		#region Fields
		
		/// <summary>
		/// registry configuration object to store drives, may be null
		/// </summary>
		protected static Tools.PDA.QRegistry s_DrivesConfiguration = null;

		#endregion

		#region Properties

		/// <summary>
		/// qregistry access to store is made thru property
		/// <value>QRegistry</value>
		/// </summary>
		static public Tools.PDA.QRegistry DrivesConfiguration
		{
			get { return s_DrivesConfiguration; }
			set { s_DrivesConfiguration = value; }
		}

		#endregion

		#region Configuration saving and loading (Professional version only!)

		/// <summary>
		/// completely resets collection and initalizes it anew
		/// </summary>
		/// 
		/// <param name="driveCollection">DriveCollection object</param>
		public static void Reset(DriveCollection driveCollection)
		{
			// was base class initialzed?
			// this needs to be the first line!
			__init(driveCollection);
			//
			Drive.Init(driveCollection, true);
		}

		/// <summary>
		/// clears collection, recreates it from registry, and saves it again
		/// </summary>
		/// 
		/// <param name="driveCollection">DriveCollection object</param>
		public static void Refresh(DriveCollection driveCollection)
		{
			// Loading before saving writes the list back in a clean, numbered form and clears any
			// trailing entry left by a longer earlier list.
			Load(driveCollection);
			Save(driveCollection);
		}

		/// <summary>
		/// loads configuration from registry into a DriveCollection object
		/// </summary>
		/// 
		/// <param name="driveCollection">DriveCollection object</param>
		public static void Load(DriveCollection driveCollection)
		{
			// was base class initialzed?
			// this needs to be the first line!
			__init(driveCollection);
			// qregistry object
			s_DrivesConfiguration.Mode = Tools.PDA.QRegistry.QMode.Read;
			// load from registry and create objects (assign to collection)
			int driveCount = 0;
			// Entries are numbered Drive00, Drive01 and so on; the first gap, where both name and
			// type come back as defaults, ends the list, so later entries are never read.
			while(true)
			{
				// drive data in the registry is stored like this:
				// Drive00.Name (string)
				// Drive00.Type (int)
				string driveName = string.Format("Drive{0:d2}", driveCount);
				string name = string.Empty;						// required for offlinedrive
				int type = -1;
				s_DrivesConfiguration.Transfer(driveName+".Name", ref name, string.Empty);
				s_DrivesConfiguration.Transfer(driveName+".Type", ref type, -1);
				// success? if not, exit while
				if (name == string.Empty && type == -1) break;
				// type?
				Drive d;
				// The stored integer is cast without a check; a value outside DriveType reaches
				// new Drive(t), which throws NotSupportedException.
				DriveType t = (DriveType)type;
				// storage cards
				if (t == DriveType.StorageCard)
					d = new Drive(t, name);
				// offlinedrives
				else if (t == DriveType.Offlineable)
				{
					// name is "longname#"
					// longname is computed in ctor
					d = new DriveOfflineable(null, null, name);
				}
				// others
				else
					d = new Drive(t);
				// add drive to collection
				driveCollection.Add(d);
				driveCount++;
			}
			// add some drives to list if there was failure on reading from registry
			if (driveCollection.Count == 0) Drive.Init(driveCollection, true);
		}

		/// <summary>
		/// saves configuration of a DriveCollection object into registry
		/// </summary>
		/// 
		/// <param name="driveCollection">DriveCollection object</param>
		public static void Save(DriveCollection driveCollection)
		{
			// qregistry object
			int driveCount = driveCollection.Count;
			s_DrivesConfiguration.Mode = Tools.PDA.QRegistry.QMode.Write;
			// store to registry reading objects from collection
			// note: one additional loop to erase remainder from last operation
			for(int i = 0; i < driveCount+1; i++)
			{
				// drive data in the registry is stored like this:
				// Drive00.Name (string)
				// Drive00.Type (int)
				string driveName	= string.Format("Drive{0:d2}", i);
				int type			= -1;
				string name			= string.Empty;
				if (i < driveCount)
				{
					Drive d				= driveCollection[i];
					type				= (int)d.Type;
					name				= d.DisplayName;
					// offlinedrive
					if (d.Type == DriveType.Offlineable)
					{
						DriveOfflineable dO = (DriveOfflineable)d;
						// An inserted card is read again so that the saved sizes are current for
						// when the card is later removed.
						if (dO.Inserted)
							dO.SetFieldsForStorageCard(d.FriendlyName);
						// returns offlinedrivestring
						name = dO.GetOfflineInformationString();
					}
				}
				s_DrivesConfiguration.Transfer(driveName+".Name", ref name, string.Empty);
				s_DrivesConfiguration.Transfer(driveName+".Type", ref type, -1);
			}
		}
		#endregion
	}
	#endregion
}
