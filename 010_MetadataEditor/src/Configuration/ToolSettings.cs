/*
 * Reads on/off switches stored as named values under the "Auto Save MXD" registry key. Every
 * property reads the registry again on each access, with nothing cached.
 */
using System.Windows.Forms;

using SoldeVik;
using SoldeVik.Utils.AL;


namespace Configuration
{
	internal static class ToolSettings
	{
		internal const string ProductCaption = @"Metadata Editor";

		public static bool IsAutoSaveEnabled
		{
			get
			{
				return GetInfoAutosave("AutoSaveEnabled");
			}
		}

		public static bool IsSaveHistoryEnabled
		{
			get
			{
				return GetInfoAutosave(ResourceLoader.GetCachedString(32978));
			}
		}

		public static bool IsLayerHistoryEnabled
		{
			get
			{
				return GetInfoAutosave("SingleLayers");
			}
		}

		public static bool IsLayerSaveEnabled
		{
			get
			{
				return GetInfoAutosave("DataChange");
			}
		}

		public static bool IsMetadataSyncEnabled
		{
			get
			{
				return GetInfoAutosave(ResourceLoader.GetCachedString(33130));
			}
		}

		private static bool GetInfoAutosave(string value)
		{
			string autoSave = ConfigurationManager.LoadSettings(ConfigurationType.RegistryKey, @"Auto Save MXD", value, null) as string;
			// The "as string" cast turns a missing or non-string value into null. A switch counts
			// as on only when the stored text equals the cached resource string.
			return autoSave == ResourceLoader.GetCachedString(33110);
		}
	}
}
