/*
 * Reads and writes two per-user switches. MultipleLayoutsEnabled goes through the shared
 * configuration store, and ShowDialogAgain goes through a value under a current-user registry key.
 * The key, value and setting names all come from StartupLoader.GetSharedString.
 */
using System;
using SoldeVik.Utils.AL;
using Microsoft.Win32;

namespace App.Documents
{
	internal static class AppSettings
	{
		#region constants

		internal const string DialogTitle = @"Multiple layouts";
		private const string configItemEnabled = "Enabled";
		private const string explorerUserkeyLocation = @"Software\Microsoft\Windows\CurrentVersion\Explorer\DontShowMeThisDialogAgain";

		#endregion

		internal static bool MultipleLayoutsEnabled
		{
			get
			{
				object o = ConfigurationManager.LoadSettings(ConfigurationType.Shared, StartupLoader.GetSharedString(8343), StartupLoader.GetSharedString(8352));
				// True only when the stored setting, converted to a string, matches shared string
				// 8360. The setter writes 8360 for true and 8362 for false.
				return Convert.ToString(o) == StartupLoader.GetSharedString(8360);
			}
			set { ConfigurationManager.SaveSettings(ConfigurationType.Shared, StartupLoader.GetSharedString(8343), StartupLoader.GetSharedString(8352), (value ? StartupLoader.GetSharedString(8360) : StartupLoader.GetSharedString(8362))); }
		}

		internal static bool ShowDialogAgain
		{
			get
			{
				// The key is opened read-only. If it is missing, the getter falls through to true.
				using (RegistryKey key = Registry.CurrentUser.OpenSubKey(StartupLoader.GetSharedString(8372), false))
				{
					// a missing value means the dialog is shown
					if (key != null)
						return Array.Exists(key.GetValueNames(), (valueName) => String.Equals(valueName, StartupLoader.GetSharedString(14028), StringComparison.OrdinalIgnoreCase)) == false;
				}

				// default to true
				return true;
			}
			set
			{
				// The key is opened writable. If it does not exist, the setter does nothing and
				// creates no key.
				using (RegistryKey key = Registry.CurrentUser.OpenSubKey(StartupLoader.GetSharedString(8372), true))
				{
					if (key != null)
					{
						// True deletes the value, and passing false means no exception when it is
						// already absent. False writes it as a string.
						if (value == true)
							key.DeleteValue(StartupLoader.GetSharedString(14028), false);
						else
							key.SetValue(StartupLoader.GetSharedString(14028), StartupLoader.GetSharedString(8313), RegistryValueKind.String);
					}
				}
			}
		}
	}
}
