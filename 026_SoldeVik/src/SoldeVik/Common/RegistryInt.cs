/*
 * Exposes one per-user registry value as an int, opening the key on each access and falling back
 * to the constructor default when the value or the key is absent. The operators read the value,
 * adjust it, write it back and return the same instance, so the object works as a persistent
 * counter.
 */
using System;
using Microsoft.Win32;

namespace SoldeVik.Common
{
	public sealed class RegistryInt
	{
		public RegistryInt(string registryKey, string key, int defaultValue = default(int))
		{
			_registryKey = registryKey;
			_key = key;
			_defaultValue = defaultValue;
		}

		public int Value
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

						return Convert.ToInt32(val);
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
						regKey.SetValue(_key, value);
					}
				}
			}
		}

		#region '-- vars --'

		private readonly string _registryKey;
		private readonly string _key;
		private readonly int _defaultValue;

		#endregion

		#region '-- counter operators --'

		public static RegistryInt operator +(RegistryInt a, int b)
		{
			// Example: with 5 stored, a + 3 reads 5 and writes 8, and the result is a itself, so a
			// += 3 leaves the reference unchanged.
			a.Value += b;
			return a;
		}

		public static RegistryInt operator -(RegistryInt a, int b)
		{
			a.Value -= b;
			return a;
		}

		public static RegistryInt operator ++(RegistryInt a)
		{
			return a + 1;
		}

		public static RegistryInt operator --(RegistryInt a)
		{
			return a - 1;
		}

		#endregion
	}
}
