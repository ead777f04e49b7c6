/*
 * Exposes one per-user registry value as a bool and opens the key on every get and set. A missing
 * value, or a key that cannot be opened, yields the default given to the constructor.
 */
using System;
using Microsoft.Win32;

namespace SoldeVik.Common
{
	public sealed class RegistryBool
	{
		public RegistryBool(string registryKey, string key, bool defaultValue = false)
		{
			_registryKey = registryKey;
			_key = key;
			_defaultValue = defaultValue;
		}

		public bool Value
		{
			get
			{
				using (var regKey = Registry.CurrentUser.CreateSubKey(_registryKey, RegistryKeyPermissionCheck.ReadWriteSubTree))
				{
					if (regKey != null)
					{
						var val = regKey.GetValue(_key);
						if (val == null)
						{
							val = _defaultValue;
						}

						return Convert.ToBoolean(val);
					}
				}

				return _defaultValue;
			}
			set
			{
				using (var regKey = Registry.CurrentUser.CreateSubKey(_registryKey, RegistryKeyPermissionCheck.ReadWriteSubTree))
				{
					if (regKey != null)
					{
						// A bool is written as text such as True, which Convert.ToBoolean parses
						// back on the next read.
						regKey.SetValue(_key, value);
					}
				}
			}
		}

		#region '-- vars --'

		private readonly string _registryKey;
		private readonly string _key;
		private readonly bool _defaultValue;

		#endregion
	}
}
