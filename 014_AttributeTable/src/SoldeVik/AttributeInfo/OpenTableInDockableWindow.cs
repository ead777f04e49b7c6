using System.Runtime.InteropServices;
using ESRI.ArcGIS.ArcMapUI;
using AttributeTable;
using SoldeVik.AttributeInfo.Independent.Enums;
using SoldeVik.AttributeInfo.Persistence;
using SoldeVik.AttributeInfo.Properties;
using SoldeVik.Common;

namespace SoldeVik.AttributeInfo
{
	/// <summary>
	/// A command that allows opening the attribute table for the target selected/target layer in a docked window.
	/// </summary>
	[Guid("A2EF7DE8-88D2-4E8F-8F12-BF7C3AC32FC8")]
	[ProgId("SoldeVik.AttributeInfo.OpenTableInDockableWindow")]
	[ComVisible(true)]
	[ClassInterface(ClassInterfaceType.None)]
	public sealed class OpenTableInDockableWindow : SoldeVikBaseCommand
	{
		/// <summary>
		/// Fixed command name other code can use to find this command.
		/// </summary>
		public const string CommandName = "SoldeVik_OpenTableInDockableWindow";

		/// <summary>
		/// A constructor for the Open Table In Dockable Window command button.
		/// </summary>
		public OpenTableInDockableWindow()
		{
			_name = ResourceLoader.LookupString(15099);
			_caption = Resources.StringResource141;
			_toolTip = Resources.StringResource143;
			_message = Resources.StringResource142;
			_bitmap = Resources.BitmapResource25;
		}

		/// <summary>
		/// Enabled only when there is an application and its document has a layer with an attribute
		/// table.
		/// </summary>
		public override bool Enabled => Application != null && GeoExtensions.HasAttributeTable(Application.Document as IMxDocument);

		/// <summary>
		/// Opens the table in the attribute grid.
		/// </summary>
		protected override void DoExecute()
		{
			// The table is opened through the persistence extension, found by its CLSID. Nothing
			// happens if the extension isn't loaded, isn't an IDescriptionProvider, or has no
			// Description.
			if (Application == null)
				return;

			if (Application.FindExtensionByCLSID(AttributeGridPersistenceExtension.PersistenceUid) is IDescriptionProvider extension)
				extension.Description?.OpenActiveTable(OpenAttributeTableMode.LastUsedDockableWindow);
		}
	}
}
