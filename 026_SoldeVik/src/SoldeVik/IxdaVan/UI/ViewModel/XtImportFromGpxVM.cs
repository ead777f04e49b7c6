/*
 * Sets up five pages for a GPX import. The geometry, attribute and options pages receive typed
 * parameters, which are looked up by name in Parameters and cast. GetOutputPaths turns each output
 * dataset into a path. An existing folder that is not a geodatabase is treated as a shapefile
 * directory; anything else is resolved through PathUtilities.
 */
using System;
using System.IO;
using System.Linq;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.Utilities;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
	/// <summary>
	/// view model for Import from Gpx
	/// </summary>
	public sealed class XtImportFromGpxVM : XtBaseToolVM
	{
		#region constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="XtImportFromGpxVM"/> class.
		/// </summary>
		public XtImportFromGpxVM(IXtTool tool, Core.IXtDocument document)
			: base(tool, document)
		{
			// Add additional pages
			_pageVMList.Add(new XtDataSourceSelectorPageVM(tool, this,nameof(((XtImportFromGpxTool)tool).InputFile)));
			_pageVMList.Add(new XtDataSourceSelectorPageVM(tool, this, nameof(((XtImportFromGpxTool)tool).OutputLocation)) { ToolNameToGenerateDefaultPath = ToolNames.CreateDefaultPathToGDBImportFromGPX});
			_pageVMList.Add(new ImportFromGpxDatasetsPageViewModel(tool, this, null, (XtParametersParameter<GPXGeometryTypes>) Parameters[nameof(((XtImportFromGpxTool)tool).SelectedGeometriesInGpxFile)]));
			_pageVMList.Add(new GpxExportAttributesPageViewModel(tool, this, null, (XtParametersParameter<GPXAttributeTypes>)Parameters[nameof(((XtImportFromGpxTool)tool).SelectedAttributesInGpxFile)], (XtBooleanValueParameter) Parameters[nameof(((XtImportFromGpxTool) tool).ImportAllAttributesFromGPX)]));
			_pageVMList.Add(new ImportFromGpxOptionsPageViewModel(tool, this, (XtCoordinateSystemParameter) Parameters[nameof(((XtImportFromGpxTool)tool).CoordinateSystem)], (XtCollectionParameter) Parameters[nameof(((XtImportFromGpxTool)tool).ExcludeAttributes)]));
			
			// Choose first page
			CurrentPage = _pageVMList.FirstOrDefault();
			tool.UpdateParameters(Parameters);

		}

		public override string[] GetOutputPaths()
		{
			string[] outputDatasets = GetOutputDatasets();

			var outputPaths = new System.Collections.Generic.List<string>();
			foreach (string outputDataset in outputDatasets)
			{
				// Trailing backslashes are removed so that a path such as "C:\out\data.gdb\" still
				// ends with the geodatabase extension when checked.
				string outputDatasetPath = outputDataset.TrimEnd('\\');
				// Shapefile directory is a Directory
				if (Directory.Exists(outputDatasetPath) && !outputDatasetPath.EndsWith(Constants.EXTENSION_GDB, StringComparison.OrdinalIgnoreCase))
				{
					// First throws if the parameter is missing or nothing is selected. The value
					// of the first selected entry becomes the file name: for example, folder
					// C:\out and a value "Tracks" give C:\out\Tracks.shp.
					string datasetName = Parameters.OfType<XtParametersParameter<GPXGeometryTypes>>().First(p => p.Name == nameof(((XtImportFromGpxTool)Tool).SelectedGeometriesInGpxFile)).SelectedParameters.First().Value;
					outputPaths.Add(Path.Combine(outputDatasetPath, datasetName + ".shp"));
					continue;
				}
				// Geodatabases and paths that are not existing folders are passed untrimmed to
				// PathUtilities.GetExistingPath.
				outputPaths.Add(PathUtilities.GetExistingPath(outputDataset));
			}
			return outputPaths.ToArray();
		}

		#endregion
	}
}
