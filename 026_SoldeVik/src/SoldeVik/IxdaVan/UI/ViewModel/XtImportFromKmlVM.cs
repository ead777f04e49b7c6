/*
 * Builds the KML import dialog from six pages and works out the paths of the files that the import
 * produces. Outputs that already carry an extension are resolved through GetExistingPath. Outputs
 * without an extension are matched against files on disk that share the base name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.UI.ViewModel.Parameters;
using SoldeVik.IxdaVan.Utilities;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public sealed class XtImportFromKmlVM : XtBaseToolVM
    {
        public XtImportFromKmlVM(IXtTool tool, IXtDocument document)
            : base(tool, document)
        {
            _pageVMList.Add(new XtDataSourceSelectorPageVM(tool, this, ToolParameterNames.InputKml));
            _pageVMList.Add(new XtDataSourceSelectorPageVM(tool, this, ToolParameterNames.OutputFeatureClass) { ToolNameToGenerateDefaultPath = Constants.Tools.XtImportFromKmlTool });
            _pageVMList.Add(new XtDataSourceSelectorPageVM(tool, this, ToolParameterNames.ArchiveFolder) { ToolNameToGenerateDefaultPath = Constants.Tools.XtImportFromKmlTool });
            _pageVMList.Add(new XtKmlAttributesPageVM(tool, this));
            _pageVMList.Add(new XtExtentPageVM(tool, this, ToolParameterNames.Extent));
            _pageVMList.Add(new XtKmlImportOptionsPageVM(tool, this));

            CurrentPage = _pageVMList.FirstOrDefault();
            tool.UpdateParameters(Parameters, null);
        }

        /// <summary>
        /// Returns one entry per output dataset, in the same order as the datasets. An entry is
        /// null when no file on disk matches.
        /// </summary>
        public override string[] GetOutputPaths()
        {
            String[] outputs = GetOutputDatasets();
            var results = new List<String>();

            foreach (String output in outputs)
            {
                // A path with any extension is treated as a complete file name and resolved
                // directly.
                if (Path.GetExtension(output) != String.Empty)
                {
                    results.Add(output.GetExistingPath());
                    continue;
                }

                // For a path such as out\roads, the search looks in out for roads.* and returns
                // the first match, for example roads.shp. Directory.GetFiles throws if the
                // directory does not exist.
                String dir = Path.GetDirectoryName(output);
                String fileName = Path.GetFileNameWithoutExtension(output);

                results.Add(Directory.GetFiles(dir, fileName + ".*").FirstOrDefault());
            }

            return results.ToArray();
        }
    }
}
