/*
 * Builds a five-page view model for exporting the metadata of the chosen inputs to HTML: input
 * datasets, output folder, style sheet, transform file and template file, each page bound by name
 * to a tool parameter and labeled from resources. The transform and template pages get
 * default-location actions that read the chosen style sheet at the moment they run, then fill
 * their parameter from the matching entry in the tool's StyleSheets list. GetOutputPaths predicts
 * the produced .htm file from folder_path and the first input's dataset info, so the folder can be
 * opened once the tool finishes.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.IO;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.esriSystem;
using MetadataEditor.UI.Xsl;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Display;
using SoldeVik.IxdaVan.Core.Geodatabase;
using SoldeVik.IxdaVan.Statistics;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.UI.View;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public sealed class XtBatchExportMetadataToHtmlVM : XtBaseToolVM
    {
        public XtBatchExportMetadataToHtmlVM(IXtTool tool, IXtDocument document)
            : base(tool, document)
        {
            // The input page uses the multi-source selector with the use-selection option hidden.
            // GetOutputPaths later reads this same "in_features" parameter as an
            // IXtMultipleDataSourceParameter.
            var inFeatures = new XtDataSourceSelectorXPageVM(tool, this, "in_features") { ShowUseSelection = false };
            inFeatures.DataContext.NewPathWatermark = Core.Properties.Resources.BatchExportMetadataToHtml_in_features_DisplayName;
            inFeatures.DataContext.QuickLinksLabel = Core.Properties.Resources.BatchExportMetadataToHtml_in_features_Tooltip;
            _pageVMList.Add(inFeatures);

            // ChangedByStatisticsProperty sets which statistics property records changes to this
            // path. The dataset info command is turned off for this page.
            var folderPath = new XtDataSourceSelectorPageVM(tool, this, "folder_path", false, null) { ChangedByStatisticsProperty = StatisticsPropertyType.FolderPathChangedBy };
            folderPath.DataContext.InputFieldWatermark = Core.Properties.Resources.BatchExportMetadataToHtml_folder_path_DisplayName;
            folderPath.DataContext.QuickLinksLabel = Core.Properties.Resources.BatchExportMetadataToHtml_folder_path_Tooltip;
            folderPath.DataContext.ShowDatasetInfoCommand = false;
            _pageVMList.Add(folderPath);

            _pageVMList.Add(new XtMetadataStyleSelectorPageVM(tool, this, "style_sheet") { ShowItemsToolTip = false });

            var transformFile = new XtDataSourceSelectorPageVM(tool, this, "transform_file", false, null) { ChangedByStatisticsProperty = StatisticsPropertyType.TransformationFileChangedBy };
            // Runs when a default location is requested. It finds the style sheet whose Name
            // equals the current text of the "style_sheet" parameter and copies that sheet's
            // Translator into this page's parameter. The value is left as it was if style_sheet is
            // not an XtCollectionParameter, if StyleSheets is not an IList<FileSystemsStylesheet>,
            // or if no name matches.
            transformFile.DataContext.GenerateDefaultLocationAction = a =>
            {
                var styleSheetsParamVM = Parameters["style_sheet"] as XtCollectionParameter;
                var existing = (((XtBatchExportMetadataToHtmlTool)tool).StyleSheets as IList<FileSystemsStylesheet>);
                var fss = styleSheetsParamVM == null || existing == null ? null : existing.FirstOrDefault(aa => aa.Name == styleSheetsParamVM.ValueAsText);

                if (fss == null) { return; }
                // The action's argument is cast directly, so it has to be an
                // XtDataSourceSelectorVM or the cast throws.
                var vm = (XtDataSourceSelectorVM)a;

                vm.Parameter.ValueAsText = fss.Translator;
            };
            transformFile.DataContext.QuickLinksLabel = Core.Properties.Resources.BatchExportMetadataToHtml_transform_file_Description;

            _pageVMList.Add(transformFile);

            var templateFile = new XtDataSourceSelectorPageVM(tool, this, "template_file", false, null) { ChangedByStatisticsProperty = StatisticsPropertyType.TemplateFileChangedBy };
            var td = templateFile.DataContext;
            // Uses the same lookup as the transform file action, but fills the template parameter
            // with the style sheet's Path instead of its Translator.
            td.GenerateDefaultLocationAction = a =>
            {
                var styleSheetsParamVM = Parameters["style_sheet"] as XtCollectionParameter;
                var existing = (((XtBatchExportMetadataToHtmlTool)tool).StyleSheets as IList<FileSystemsStylesheet>);
                var fss = styleSheetsParamVM == null || existing == null ? null : existing.FirstOrDefault(aa => aa.Name == styleSheetsParamVM.ValueAsText);

                if (fss == null) { return; }
                var vm = (XtDataSourceSelectorVM)a;

                vm.Parameter.ValueAsText = fss.Path;
            };
            td.QuickLinksLabel = Core.Properties.Resources.BatchExportMetadataToHtml_template_Description;
            _pageVMList.Add(templateFile);

            // The input page is shown first, and the parameters go to the tool only after all five
            // pages exist.
            CurrentPage = _pageVMList.FirstOrDefault();

            tool.UpdateParameters(Parameters);
        }

        /// <summary>
        /// Returns an empty array when folder_path or in_features is missing. Otherwise it returns
        /// a one-element array holding the first matching .htm file.
        /// </summary>
        public override string[] GetOutputPaths()
        {
            // Predict where the outputs will be located
            // so we can open the folder upon completion
            // Path to .htm output is identifed under:
            // in a subfolder of folder_path (based on sanitized value in dataset_info)
            // with name id_number + ".htm"
            // for example:
            
            // Param folder_path value: file://c:/temp/html  
            // id is 33813
            // therefore output file is:
            // file://c:/temp/html/33813.htm

            // We'll just look for any .htm file in that folder to be safer

            var p = Parameters.FirstOrDefault(m => m.Name == "folder_path");
            if (p == null) { return new string[0]; }
            string folderPath = p.ValueAsText;

            var idParam = Parameters.OfType<IXtMultipleDataSourceParameter>().FirstOrDefault(m => m.Name == "in_features");
            if (folderPath == null || idParam == null) { return new string[0]; }
            // Only the first input dataset is used. Its "dataset_info_safe" entry names the
            // subfolder and is joined with "\*.htm" as the search pattern, so a value of roads
            // searches roads\*.htm under folderPath.
            string outSubfolder = idParam[0].DatasetInfo["dataset_info_safe"];

            // look for any .htm file in above folder
            return new[] {Directory.GetFiles(folderPath, (outSubfolder+@"\*.htm")).FirstOrDefault()};

        }

    }
}
