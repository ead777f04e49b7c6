/*
 * Decides when to look for a newer release, downloads an XML release list, picks the newest usable
 * entry and records each check's outcome in the current user's registry. A caller first runs
 * CheckForUpdateAsync, which consults ShouldCheckNow and caches the downloaded document.
 * RefreshManifest then parses that cache into DownloadUrl, ReleaseNotes and LatestVersion and
 * records success or failure. IsUpdateAvailable compares the results with the running assembly's
 * version and with any version saved by StoreVersion.
 */
namespace IxdaVan
{
	using System;
	using System.Net;
	using System.Reflection;
	using System.Threading.Tasks;
	using System.Xml;
	using Microsoft.Win32;
	using SoldeVik.Utils.Configurator.Configs;
	using SoldeVik.IxdaVan.Logging;

	internal sealed class UpdateChecker
	{
		private static readonly string BaseKeyPath = ProductPaths.AppInfo.RootKey;
		private static readonly string RegistryKeyPath = BaseKeyPath + StringLookup.Decrypt("꼚甗潬牫挭", 57726);
		private const string LastCheckTimeValueName = "LastCheckTime";
		private const string LastCheckSucceededValueName = "LastCheckSucceeded";
		private const string BlockUpToValueName = "BlockUpTo";

		/// <summary>
		/// Serializes this instance's registry reads and writes; separate instances do not share
		/// it.
		/// </summary>
		private readonly object syncRoot;
		private readonly string manifestUrl;
		private XmlDocument manifest;
		private string downloadUrl;
		private string releaseNotes;
		private Version latestVersion;

		public UpdateChecker()
		{
			syncRoot = new object();
			manifestUrl = StringLookup.Decrypt("꼚甗潬牫挭", 58162);
			// Starting from the running version means ParseManifest only accepts strictly newer
			// entries, and IsUpdateAvailable stays false until one is found.
			LatestVersion = CurrentVersion;
		}

		/// <summary>
		/// 最新的版本下载地址
		/// </summary>
		public string DownloadUrl
		{
			get { return downloadUrl; }
			private set { downloadUrl = value; }
		}

		public string ReleaseNotes
		{
			get { return releaseNotes; }
			private set { releaseNotes = value; }
		}

		/// <summary>
		/// 当前的版本
		/// </summary>
		public Version CurrentVersion
		{
			get { return Assembly.GetExecutingAssembly().GetName().Version; }
		}

		/// <summary>
		/// 检查到的最新的版本
		/// </summary>
		public Version LatestVersion
		{
			get { return latestVersion; }
			private set { latestVersion = value; }
		}

		/// <summary>
		/// 版本信息文件是否加载成功了
		/// </summary>
		public bool HasCachedManifest
		{
			get { return manifest != null; }
		}

		/// <summary>
		/// 有应用程序更新吗？
		/// </summary>
		public bool IsUpdateAvailable()
		{
			// A version saved by StoreVersion raises the bar. With current 1.0 and stored 1.2, a
			// latest of 1.2 gives false but 1.3 gives true. Without a readable stored version,
			// only the running version is compared.
			Version version;
			if (TryReadStoredVersion(out version))
			{
				if (LatestVersion > version)
				{
					return LatestVersion > CurrentVersion;
				}

				return false;
			}

			return LatestVersion > CurrentVersion;
		}

		private bool TryReadStoredVersion(out Version storedVersion)
		{
			storedVersion = null;
			try
			{
				lock (syncRoot)
				{
					// Opened read-only and not created, so a missing key simply yields false.
					using (var key = Registry.CurrentUser.OpenSubKey(RegistryKeyPath, RegistryKeyPermissionCheck.ReadSubTree))
					{
						if (key != null)
						{
							if (Version.TryParse(Convert.ToString(key.GetValue(StringLookup.Decrypt("圪嗜汤因慓", 61858))), out storedVersion))
							{
								return true;
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				Logger.Error(ex, StringLookup.Decrypt("꼚甗潬牫挭", 60853));
			}

			return false;
		}

		/// <summary>
		/// 是否需要检查更新
		/// </summary>
		public bool ShouldCheckNow()
		{
			// Returns false when checks are disabled in configuration. Otherwise, missing or
			// unparsable check records and any exception all mean check now.
			if (Configs.Instance.UpdateNotification.EnableNewVersionCheck)
			{
				try
				{
					lock (syncRoot)
					{
						var checkPeriod = Configs.Instance.UpdateNotification.CheckPeriod;
						// CreateSubKey makes the key if it is absent, so on a first run the parse
						// below fails and the method returns true.
						using (var key = Registry.CurrentUser.CreateSubKey(RegistryKeyPath, RegistryKeyPermissionCheck.ReadWriteSubTree))
						{
							if (key == null)
							{
								return false;
							}

							int lastCheckSlot;
							int lastCheckSucceeded;
							DateTime dateTime;
							if (!int.TryParse(Convert.ToString(key.GetValue(StringLookup.Decrypt("驸渕汬渲挭", 58310))), out lastCheckSlot) || !int.TryParse(Convert.ToString(key.GetValue(StringLookup.Decrypt("驸渕汬渲挭", 60016))), out lastCheckSucceeded))
							{
								return true;
							}

							// After a success the next check waits CheckPeriod days from the
							// recorded slot; after a failure it waits only 30 minutes.
							if (lastCheckSucceeded == 1)
							{
								// 没出错，就按设定的检查周期检查
								dateTime = FromTimeSlot(lastCheckSlot).AddDays(checkPeriod);
							}
							else
							{
								// 出错了，就延期半小时再检查
								dateTime = FromTimeSlot(lastCheckSlot).AddMinutes(30d);
							}

							return DateTime.Now >= dateTime;
						}
					}
				}
				catch
				{
					return true;
				}
			}

			return false;
		}

		public async Task CheckForUpdateAsync()
		{
			try
			{
				if (!ShouldCheckNow())
				{
					return;
				}

				// Clearing first keeps HasCachedManifest false during the download and leaves it
				// false if the download fails.
				manifest = null;
				manifest = await DownloadManifestAsync();
				// Only failure is recorded here. Success is written by RefreshManifest after
				// parsing, so a downloaded manifest that is never refreshed leaves the previous
				// record and schedule in place.
				if (manifest == null)
				{
					WriteCheckResult(false);
				}
			}
			catch (Exception ex)
			{
				Logger.Error(ex, StringLookup.Decrypt("椝洯漪殫椉", 60415));
			}
		}

		public void ClearCache()
		{
			manifest = null;
		}

		private async Task<XmlDocument> DownloadManifestAsync()
		{
			try
			{
				using (var webClient = new WebClient())
				{
					// Any network or XML error is logged and becomes a null result instead of
					// propagating.
					var xmlText = await webClient.DownloadStringTaskAsync(manifestUrl).ConfigureAwait(false);
					var document = new XmlDocument();
					// With no resolver, LoadXml does not fetch external DTDs or entities.
					document.XmlResolver = null;
					document.LoadXml(xmlText);
					return document;
				}
			}
			catch (Exception ex)
			{
				Logger.Error(ex, StringLookup.Decrypt("氅洯漪殫椉", 60493));
			}

			return null;
		}

		public bool RefreshManifest()
		{
			// Returns true whenever a manifest is cached, even if parsing fails; the parse outcome
			// only goes into the registry record.
			var document = manifest;
			if (document != null)
			{
				if (ParseManifest(document))
				{
					WriteCheckResult(true);
				}
				else
				{
					WriteCheckResult(false);
				}

				return true;
			}

			return false;
		}

		private bool ParseManifest(XmlDocument document)
		{
			if (document == null)
			{
				return false;
			}

			string rootNodeName = StringLookup.Decrypt("꼚唺滾殀漵染樵洡渕", 61708);
			string itemNodeName = StringLookup.Decrypt("抯嗜总椅榉", 61713);
			string versionNodeName = StringLookup.Decrypt("氅洯漪椅榉", 59607);
			string urlNodeName = StringLookup.Decrypt("欰椧渣", 63063);
			string notesNodeName = StringLookup.Decrypt("椃昧椊椅榉", 60130);

			try
			{
				var documentElement = document.DocumentElement;
				// The list node is looked up as a child of the document element by a relative
				// path.
				var rootNode = documentElement == null ? null : documentElement.SelectSingleNode(rootNodeName);
				if (rootNode == null)
				{
					Logger.Error(StringLookup.Decrypt("椸漴漮欰椧渣", 58080));
					return false;
				}
				var itemNodes = rootNode.SelectNodes(itemNodeName);
				if (itemNodes == null)
				{
					return false;
				}
				foreach (XmlNode itemNode in itemNodes)
				{
					var versionNode = itemNode.SelectSingleNode(versionNodeName);
					var versionText = versionNode == null ? null : versionNode.InnerText;
					var urlNode = itemNode.SelectSingleNode(urlNodeName);
					var urlText = urlNode == null ? null : urlNode.InnerText;
					var notesNode = itemNode.SelectSingleNode(notesNodeName);
					var notesText = notesNode == null ? null : notesNode.InnerText;
					Version version;
					// An item counts only with a parsable version plus url and notes nodes
					// present, and it replaces the current pick only when strictly greater. Items
					// 1.1, 1.3 and 1.2 against running 1.0 end at 1.3 whatever their order. Picks
					// are never reset, so repeated calls keep the best version seen so far.
					if (Version.TryParse(versionText, out version))
					{
						if (urlText != null)
						{
							if (notesText != null)
							{
								if (version > LatestVersion)
								{
									DownloadUrl = urlText;
									ReleaseNotes = notesText;
									LatestVersion = version;
								}
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				Logger.Error(ex, StringLookup.Decrypt("桃想椷洇漮椂洯漪殫椉", 57717));
				return false;
			}

			// True even when no item qualified.
			return true;
		}

		public void StoreVersion(Version version)
		{
			try
			{
				lock (syncRoot)
				{
					using (var key = Registry.CurrentUser.CreateSubKey(RegistryKeyPath, RegistryKeyPermissionCheck.ReadWriteSubTree))
					{
						if (key != null)
						{
							// TryReadStoredVersion reads this value back through Version.TryParse.
							key.SetValue(StringLookup.Decrypt("圪嗜汤因慓", 61858), version);
						}
					}
				}
			}
			catch (Exception ex)
			{
				Logger.Error(ex, StringLookup.Decrypt("有漨潫渤设因椰洯漪殫椉", 59806));
			}
		}

		/// <summary>
		/// Counts whole ten-minute slots since local midnight on 1 January 1970; for example, 1,234
		/// seconds gives slot 2.
		/// </summary>
		private int ToTimeSlot(DateTime time)
		{
			return (int)(time - new DateTime(1970, 01, 01, 00, 00, 00, DateTimeKind.Local)).TotalSeconds / 600;
		}

		private DateTime FromTimeSlot(int slot)
		{
			// Turns a slot back into its start time, so slot 2 is 1,200 seconds past the epoch and
			// a round trip drops up to ten minutes.
			return new DateTime(1970, 01, 01, 00, 00, 00, DateTimeKind.Local).AddSeconds(slot * 600);
		}

		private void WriteCheckResult(bool succeeded)
		{
			try
			{
				lock (syncRoot)
				{
					using (var key = Registry.CurrentUser.CreateSubKey(RegistryKeyPath, RegistryKeyPermissionCheck.ReadWriteSubTree))
					{
						if (key == null)
						{
							return;
						}

						DateTime lastCheckTime = DateTime.Now;
						// Records the time as a slot number and the outcome as a 1 or 0 flag, both
						// as DWORDs: the pair that ShouldCheckNow reads.
						key.SetValue(StringLookup.Decrypt("驸渕汬渲挭", 58310), ToTimeSlot(lastCheckTime), RegistryValueKind.DWord);

						key.SetValue(StringLookup.Decrypt("驸渕汬渲挭", 60016), succeeded ? 1 : 0, RegistryValueKind.DWord);
					}
				}
			}
			catch (Exception ex)
			{
				Logger.Error(ex, StringLookup.Decrypt("氅渗漬樼渤設渥渞漪寔椁设渲", 59736));
			}
		}
	}
}
