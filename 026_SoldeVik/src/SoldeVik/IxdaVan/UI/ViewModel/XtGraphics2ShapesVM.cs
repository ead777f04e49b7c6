/*
 * Builds the graphics-to-shapes dialog and seeds its output coordinate system with the focus map's
 * spatial reference. Before running, it may ask the user to confirm when the chosen coordinate
 * system differs from that of the target feature dataset. At run time, it passes the graphics
 * layers the user ticked to the tool.
 */
using System.Linq;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.UI.Properties;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public sealed class XtGraphics2ShapesVM : XtBaseToolVM
    {
        public XtGraphics2ShapesVM(IXtTool tool, IXtDocument document)
            : base(tool, document)
        {
            _pageVMList.Add(new XtGraphicsLayersPageVM(tool, this, ToolParameterNames.GraphicsLayers, false));
            _pageVMList.Add(new XtEnumValuePageVM<GraphicsType>(tool, this, ToolParameterNames.ShapeType) { ShowItemsToolTip = true });
            _pageVMList.Add(new XtDataSourceSelectorPageVM(tool, this, ToolParameterNames.OutputFeatures));
            var outputPageVm = new XtCoordinateSystemPageVM(tool,this);
            // The focus map's spatial reference becomes the default output coordinate system; the
            // user can still change it on that page.
            outputPageVm.OutputSpatialReferenceControlVM.SpatialReference = Document.FocusMap.SpatialReference;
            _pageVMList.Add(outputPageVm);
            _pageVMList.Add(new XtGraphics2ShapesOptionsPageVM(tool, this));

            CurrentPage = _pageVMList.FirstOrDefault();
            tool.UpdateParameters(Parameters, null);
        }

        /// <summary>
        /// Asks for confirmation only when both the output features and the output coordinate
        /// system are set, the output sits inside a non-null feature dataset, and that dataset's
        /// spatial reference is non-null yet not equal to the chosen one according to
        /// IsEqualLeftLongitude(…, true). For example, writing into a dataset whose reference
        /// differs from the selected coordinate system triggers a Yes/No question, and Yes lets the
        /// run continue. In every other case the base decision applies.
        /// </summary>
        protected override ConfirmationParameters NeedConfirmation(IXtTool tool, IXtParameters parameters)
        {
            var outFeatures = (XtFeatureClassParameter)parameters[ToolParameterNames.OutputFeatures];
            var outCs = (XtCoordinateSystemParameter)parameters[ToolParameterNames.OutputCoordinateSystem];

            if (!outFeatures.IsEmpty && !outCs.IsEmpty && outFeatures.IsInFeatureDataset && outFeatures.FeatureDataset != null)
            {
                IXtSpatialReference sr = outFeatures.FeatureDataset.SpatialReference;
                if (sr != null && !sr.IsEqualLeftLongitude(outCs.CoordinateSystem, true))
                {
                    return new ConfirmationParameters
                    {
                        Caption = Title,
                        Question = Resources.XtGraphics2Shapes_Confirmation,
                        AffirmativeButtonText = Core.Properties.Resources.Yes,
                        NegativeButtonText = Core.Properties.Resources.No,
                        ContinueOnAffirmativeButtonClick = true
                    };
                }
            }

            return base.NeedConfirmation(tool, parameters);
        }

        protected override void OnRunTool(XtToolParametersEventArgs e)
        {
            // First() cannot fail here, because the constructor always adds a graphics layers
            // page.
            XtGraphicsLayersPageVM layersVM = _pageVMList.OfType<XtGraphicsLayersPageVM>().First();
            var tool = (XtGraphics2ShapesTool)_tool;
            // Only the models of layers marked IsSelected are passed on, as a new array, in list
            // order.
            tool.SelectedGraphicsLayers = layersVM.GraphicsLayers.Where(x => x.IsSelected).Select(x => x.Model).ToArray();
        }
    }
}
