/*
 * An ArcMap extension that synchronizes a layer's metadata on request. For password-protected
 * metadata it decrypts the XML for synchronization and encrypts it again afterwards. Startup
 * creates the synchronizer manager and looks up a data history extension by a CLSID read from
 * resources. Later methods skip their work when either of these is null. The turn-off and turn-on
 * methods save and restore each automatic synchronizer's enabled state by name.
 */
using System;
using System.Data;
using System.Runtime.InteropServices;
using System.Security.Principal;

using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;

using Configuration;

using static MetadataEditor.AL.Data.HistoryData;
using MetadataEditor.Common;
using MetadataEditor.Common.AL;
using MetadataEditor.Toolbar.ArcMap;

using SoldeVik.Common.Extensions;
using SoldeVik.Utils.Logging;

using IxdaVan.Security;
using IxdaVan.Security.Cryptography;

namespace MetadataEditor.Toolbar.Extensions
{
	[Guid("bdc8bd9a-6c55-4193-9666-b5a548e25ef0")]
	[ProgId("MetadataEditor.Toolbar.Extensions.MetadataSynchronizeExtension")]
	[ClassInterface(ClassInterfaceType.None)]
	[ComVisible(true)]
	public sealed class MetadataSynchronizeExtension : SoldeVikBaseExtension, IMetadataSynchronizer
	{
		#region Constructors

		public MetadataSynchronizeExtension() { }

		#endregion

		#region SoldeVikBaseExtension Members

		public override string Name
		{
			get { return "Metadata Synchronize 10.0"; }
		}

		#endregion

		public override void Startup()
		{
			if (Application == null) return;

			_mdsyncMgr = new MetadataSynchronizerClass() as IMetadataSynchronizerManager;

			try
			{
				UID uid;
				uid = new UIDClass()
				{
					Value = ResourceLoader.GetCachedString(36418)
				};
				_dataHistExtension = Application.FindExtensionByCLSID(uid) as DataHistoryExtension;
			}
			catch (Exception ex) { Logger.Error(ex); }
		}

		#region IMetadataSynchronizer Members

		public void UpdateLayersMetadata(IntPtr layer)
		{
			// Wraps the COM pointer in a managed object and turns password and read-only failures
			// into COM HRESULTs; other exceptions pass through unchanged.
			var item = Marshal.GetObjectForIUnknown(layer);
			try { UpdateLayersMetadata(item); }
			catch (PasswordIncorrectException) { Marshal.ThrowExceptionForHR(-536264668); }
			catch (ReadOnlyException) { Marshal.ThrowExceptionForHR(-536406151); }
		}

		public void UpdateLayersMetadata(object layer)
		{
			var itemMetadata = MetadataHelper.GetMetadata(layer);
			// Layers without metadata are skipped silently, while metadata that cannot be edited
			// raises ReadOnlyException.
			if (itemMetadata == null) return;
			if (!MetadataEditChecker.CanEdit(itemMetadata)) throw new ReadOnlyException("Cannot edit metadata.");
			var xmlPropertySet = (IXmlPropertySet2)itemMetadata.Metadata;
			var xml = xmlPropertySet.GetXml(string.Empty);
			//Determine if contains security data
			var securityData = SimpleMetadataManager.GetSecurityData(xml);
			if (securityData != null)
			{
				//Need to decrypt data for synchronization
				string name = $"Password required to synchronize metadata for '{MetadataHelper.GetName(layer)}'";
				// Gets the password for the security data, passing a message that names the layer,
				// and the result then drives both decryption and the later re-encryption.
				securityData = SecurityManagerHolder.SecurityManager.GetPassword(securityData, name);
				securityData.IsPasswordSaved = true;
				var decryptedXml = SimpleMetadataManager.GetDecryptedXml(MetadataHelper.GetName(layer), xml, securityData);
				xmlPropertySet.SetXml(decryptedXml);
			}
			itemMetadata.Metadata = (IPropertySet)xmlPropertySet;
			// The overwrite synchronization runs on the decrypted XML when security data was
			// present.
			itemMetadata.Synchronize(esriMetadataSyncAction.esriMSAOverwrite, 0);
			//Pro-custom synchronize
			CustomSynchronizer customSynchronizer = null;
			try
			{
				customSynchronizer = MetadataEditor.Common.MetadataManagerCreator.CreateMetadataCustomSynchronizer();
				if (customSynchronizer != null)
				{
					var propSet = itemMetadata.Metadata;
					customSynchronizer.Synchronize(layer, propSet);
					itemMetadata.Metadata = propSet;
				}
			}
			catch (Exception ex)
			{
				// A failing custom synchronizer is only logged, so re-encryption and the history
				// entry still happen.
				Logger.Error(ex, "synchronizing the metadata");
			}
			if (securityData != null)
			{
				//Re-encrypt data after synchronization
				xmlPropertySet = (IXmlPropertySet2)itemMetadata.Metadata;
				xml = xmlPropertySet.GetXml(string.Empty);
				var encryptedXml = SimpleMetadataManager.GetEncryptedXml(xml, securityData);
				xmlPropertySet.SetXml(encryptedXml);
				itemMetadata.Metadata = (IPropertySet)xmlPropertySet;
				// The automatic synchronizers are switched off around the synchronization of the
				// re-encrypted XML, and their earlier states are restored afterwards.
				var tempSynchronizeStates = TurnOffAutoSynchronization();
				itemMetadata.Synchronize(esriMetadataSyncAction.esriMSAAlways, 0);
				TurnOnAutoSynchronization(tempSynchronizeStates);
			}
			SaveToHistory(itemMetadata);
		}

		/// <summary>
		/// Looks up each synchronizer's earlier state by name; a name missing from the dictionary
		/// gets false from TryGetValue, so that synchronizer is disabled. Errors are logged per
		/// synchronizer and the loop continues.
		/// </summary>
		public void TurnOnAutoSynchronization(System.Collections.Generic.IDictionary<string, bool> previousStates)
		{
			if (_mdsyncMgr == null) return;

			for (int i = 0, count = _mdsyncMgr.NumSynchronizers; i < count; i++)
			{
				try
				{
					bool enable;
					previousStates.TryGetValue(_mdsyncMgr.GetSynchronizer(i).Name, out enable);
					_mdsyncMgr.SetEnabled(i, enable);
				}
				catch (Exception ex) { Logger.Error(ex); }
			}
		}

		/// <summary>
		/// Records name→enabled and then disables each synchronizer. A duplicate name makes Add
		/// throw before SetEnabled, so that synchronizer stays enabled and the error is logged.
		/// Without a manager, an empty dictionary is returned.
		/// </summary>
		public System.Collections.Generic.IDictionary<string, bool> TurnOffAutoSynchronization()
		{
			var previousSettings = new System.Collections.Generic.Dictionary<string, bool>();
			if (_mdsyncMgr != null)
			{
				for (int i = 0, count = _mdsyncMgr.NumSynchronizers; i < count; i++)
				{
					try
					{
						previousSettings.Add(_mdsyncMgr.GetSynchronizer(i).Name, _mdsyncMgr.GetEnabled(i));
						_mdsyncMgr.SetEnabled(i, false);
					}
					catch (Exception ex) { Logger.Error(ex); }
				}
			}
			return previousSettings;
		}

		#endregion

		/// <summary>
		/// Skipped when no history extension was found. The entry uses the current Windows user, or
		/// the anonymous identity's name, plus the local time as current-culture text and a fixed
		/// comment. Failures are only logged.
		/// </summary>
		private void SaveToHistory(IMetadata md)
		{
			if (_dataHistExtension == null) return;

			try
			{
				var currentUser = WindowsIdentity.GetCurrent();
				var history = new Entry
				{
					ChangeType = ResourceLoader.GetCachedString(36606),
					User = currentUser != null ? currentUser.Name : WindowsIdentity.GetAnonymous().Name,
					Date = DateTime.Now.ToString(),
					Comment = Resources.LocalizedTextNc
				};
				_dataHistExtension.TrySaveDataHistory(md, history);
			}
			catch (Exception ex)
			{
				Logger.Error(ex);
			}
		}

		#region Variables

		private DataHistoryExtension _dataHistExtension = null;
		private IMetadataSynchronizerManager _mdsyncMgr = null;

		#endregion
	}
}
