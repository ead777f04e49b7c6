/*
 * Keeps the list of GeoRSS connections and the notifier parameters as one lazily created instance,
 * stored as XML through XmlSerializer in a folder under the user's ApplicationData. The first read
 * of Instance loads the config file if it exists, otherwise it starts empty. AddConnection and
 * DeleteConnection replace the array and save at once. ChangeConnectionProperties edits an entry
 * in place without saving.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using SoldeVik.IxdaVan.Logging;

namespace SoldeVik.IxdaVan.Core.GeoRss
{
	using global::IxdaVan;

	[XmlRoot("config")]
	public sealed class GeoRssConnections
	{
		private const string ConfigFileName = "georssconfig.xml";
		private const string GeoRssConnectionsFolderName = "GeoRSS Connections";
		public const string ConnectionFileExtension = "xml";

		private static string _geoRssConnectionsFolderPath;
		private static GeoRssConnections _instance;

		/// <summary>
		/// Defaults give an empty array and fresh parameters, so a new instance can be concatenated
		/// onto and serialized without null checks.
		/// </summary>
		private GeoRssConnections()
		{
			Connections = new GeoRssConnection[0];
			NotifierParameters = new GeoRssNotifier.Parameters();
		}

		public static string GeoRssConnectionsFolderPath
		{
			get
			{
				// Recomputed when unset or when the folder was deleted; CreateDirectory builds any
				// missing parents and returns an existing folder without error.
				if (String.IsNullOrEmpty(_geoRssConnectionsFolderPath) || !Directory.Exists(_geoRssConnectionsFolderPath))
				{
					_geoRssConnectionsFolderPath = Directory.CreateDirectory(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), StringLookup.GetMessage("", 60860), StringLookup.GetMessage("", 59067))).FullName;
				}
				return _geoRssConnectionsFolderPath;
			}
		}

		private static string ConfigFullPath
		{
			get
			{
				return Path.Combine(GeoRssConnectionsFolderPath, StringLookup.GetMessage("", 59110));
			}
		}

		public static GeoRssConnections Instance
		{
			get
			{
				if (_instance == null)
				{
					if (File.Exists(ConfigFullPath))
					{
						// Deserialize returns null on any failure, so Instance then returns null
						// and retries loading on its next read.
						_instance = Deserialize(ConfigFullPath);
					}
					else
					{
						_instance = new GeoRssConnections();
					}
				}
				return _instance;
			}
		}

		[DebuggerHidden]
		private static GeoRssConnections Deserialize(string path)
		{
			try
			{
				using (var fileStream = File.OpenRead(path))
				{
					var serializer = new XmlSerializer(typeof (GeoRssConnections));
					return (GeoRssConnections) serializer.Deserialize(fileStream);
				}
			}
			// Do not tell the user anything in case when reading settings went wrong
			catch (Exception)
			{}
			return null;
		}

		[XmlElement("notifier")]
		public GeoRssNotifier.Parameters NotifierParameters { get; set; }

		[XmlArray("connections")]
		[XmlArrayItem(ElementName = "connection", Type = typeof (GeoRssConnection))]
		public GeoRssConnection[] Connections { get; set; }

		public void AddConnection(GeoRssConnection connection)
		{
			// The new connection goes first, and names are not checked for duplicates.
			Connections = new[] {connection}.Concat(Connections).ToArray();
			Instance.Save();
		}

		public void ChangeConnectionProperties(string name, GeoRssConnection updatedConnection)
		{
			// Matches by exact, case-sensitive Name and takes only the first hit.
			var tmpConnection = Connections.FirstOrDefault(b => b.Name == name);

			if (tmpConnection == null) return;

			// Not saved here; the change reaches disk only on a later Save.
			tmpConnection.Name = updatedConnection.Name;
			tmpConnection.Url = updatedConnection.Url;
		}

		public void DeleteConnection(string name)
		{
			// Removes every entry with that name, not just the first.
			Connections = Connections.Where(b => b.Name != name).ToArray();
			Instance.Save();
		}

		public void Save()
		{
			try
			{
				// StreamWriter creates or truncates the file, so the whole config is rewritten
				// each time.
				using (var stream = new StreamWriter(ConfigFullPath))
				{
					var serializer = new XmlSerializer(typeof (GeoRssConnections));
					serializer.Serialize(stream, this);
					stream.Close();
				}
			}
			catch (Exception e)
			{
				// Failures are logged and swallowed, so callers cannot tell whether the save
				// succeeded.
				Logger.Error(e, StringLookup.GetMessage("", 62286));
			}
		}
	}
}
