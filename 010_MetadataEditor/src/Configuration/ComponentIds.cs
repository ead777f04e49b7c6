/*
 * Holds fixed COM identifier strings, each in a plain and a brace-wrapped form, and two ESRI UID
 * objects that are built once in the static constructor. Each UID takes its Value from a cached
 * resource string and gets a SubType before it is stored in its readonly field.
 */
using ESRI.ArcGIS.esriSystem;

namespace Configuration
{
	internal static class ComponentIds
	{
		public const string ComponentGuidA = "6c360c91-44dc-4cfb-a699-e709ef0419e4";
		public const string ComponentGuidABraced = "{6c360c91-44dc-4cfb-a699-e709ef0419e4}";
		public const string ComponentGuidB = "41a06c3b-3fd7-4533-bf1f-bb46dd448e18";
		public const string ComponentGuidBBraced = "{41a06c3b-3fd7-4533-bf1f-bb46dd448e18}";
		public const string ComponentGuidC = "816029f8-f5fb-4464-a1ab-5954d1e053fd";
		public const string ComponentGuidCBraced = "{816029f8-f5fb-4464-a1ab-5954d1e053fd}";
		public const string ComponentGuidD = "8af33ef5-6497-4c50-a9bc-f9fa6aeccc96";
		public const string ComponentGuidDBraced = "{8af33ef5-6497-4c50-a9bc-f9fa6aeccc96}";
		public const string ComponentGuidE = "31174e8f-2117-4524-aec4-cf5233920d09";
		public const string ComponentGuidEBraced = "{31174e8f-2117-4524-aec4-cf5233920d09}";
		/// <summary>
		/// The plain form of this identifier is the Guid attribute value of
		/// BatchEditMetadataCommand.
		/// </summary>
		public const string BatchEditCommandGuid = "e79bc100-0cf1-49fc-a14c-6e24363e3452";
		public const string BatchEditCommandGuidBraced = "{e79bc100-0cf1-49fc-a14c-6e24363e3452}";
		public const string ComponentGuidF = "ae6b521f-3812-4ae4-8d5b-6d904fe2e247";
		public const string ComponentGuidFBraced = "{ae6b521f-3812-4ae4-8d5b-6d904fe2e247}";

		public static readonly UID CommandUid;
		public static readonly UID ToolbarUid;

		/// <summary>
		/// Runs once, before the first access to CommandUid or ToolbarUid; reading the const
		/// strings does not trigger it. Each UID is configured in a local variable first, so the
		/// public field never holds a half-set object.
		/// </summary>
		static ComponentIds()
		{
			UID commandUid = new UIDClass();
			commandUid.Value = ResourceLoader.GetCachedString(36837);
			commandUid.SubType = 7;
			CommandUid = commandUid;

			UID toolbarUid = new UIDClass();
			toolbarUid.Value = ResourceLoader.GetCachedString(36814);
			toolbarUid.SubType = 21;
			ToolbarUid = toolbarUid;
		}
	}
}
