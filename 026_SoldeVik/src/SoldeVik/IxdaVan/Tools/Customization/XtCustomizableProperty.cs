using System;
using System.Collections.Generic;
using System.Drawing.Design;
using System.IO;
using System.Linq.Expressions;
using System.Windows.Forms;
using SoldeVik.Utils.Configurator;
using SoldeVik.Utils.Configurator.Configs;
using SoldeVik.Utils.Configurator.Attributes;
using SoldeVik.Utils.Configurator.Editors;
using SoldeVik.Utils;

namespace SoldeVik.IxdaVan.Tools.Customization
{
	/// <summary>
	/// Stored values are explicit, so members can be reordered without changing saved settings.
	/// </summary>
	[Serializable]
	public enum XtCustomizablePropertyApplyOnType
	{
		ToolRestart = 0,
		ArcMapRestart = 1,
		OpenOrNewDocument = 2
	}

	/// <summary>
	/// The trailing comments give the value type each special property holds.
	/// </summary>
	public enum XtSpecialCustomizablePropertyType
	{
		None,
		SmartAddDataFilters, //string, Internal property: saved as a list of SmartAdd's filters
		Directory, //string
		MetadataTemplateCustomizer, //MetadataTemplateDefinition
		UIScale, //double Slider
		FontScale, //double Slider
		VerticalScale, //double Slider
		ShowLeftPanel, //bool.
		Folder, //string for IFolderBrowserDialog.GetFolder() method
		MultiString, //List<string>
		File //string
	}
}
