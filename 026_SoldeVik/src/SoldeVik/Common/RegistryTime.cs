/*
 * Exposes a registry timestamp as a DateTime through RegistryTimeStore, encoded with the given
 * TimeSettings. Reset deletes the value, after which reads give 1970 again.
 */
using System;

namespace SoldeVik.Common
{
	public class RegistryTime
	{
		public RegistryTime(string registryKey, string key, global::IxdaVan.TimeSettings settings)
		{
			_registryKey = registryKey;
			_key = key;
			_settings = settings;
		}

		public DateTime Value
		{
			// The epoch fallback applies only when the key cannot be opened, since a missing value
			// already decodes to 1970.
			get => global::IxdaVan.RegistryTimeStore.ReadTimestamp(_registryKey, _key, _settings) ?? _settings.UnixEpoch;
			set => global::IxdaVan.RegistryTimeStore.WriteTimestamp(_registryKey, _key, value, _settings);
		}

		public void Reset()
		{
			global::IxdaVan.RegistryTimeStore.DeleteTimestamp(_registryKey, _key);
		}

		#region '-- vars --'

		private string _registryKey;
		private string _key;
		private global::IxdaVan.TimeSettings _settings;

		#endregion
	}
}
