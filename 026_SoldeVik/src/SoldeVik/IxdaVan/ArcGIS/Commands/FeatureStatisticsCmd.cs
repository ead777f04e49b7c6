/*
 * Exposes a paid COM command that runs the shared statistics tool instance. It is enabled only
 * while an ArcMap document has a focus map. On execution it hands ShowToolDialog a factory that
 * builds a statistics view model bound to that tool and the given document.
 */
using System.Runtime.InteropServices;
using ESRI.ArcGIS.ArcMapUI;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.UI.ViewModel;

namespace SoldeVik.IxdaVan.ArcGIS.Commands
{
    [ComVisible(true), Guid("4B576AB9-1E59-4504-B9E0-E760974BD71D"), ClassInterface(ClassInterfaceType.None), ProgId("SoldeVik.IxdaVan.ArcGIS.Commands.FeatureStatisticsCmd")]
    public sealed class FeatureStatisticsCmd : SoldeVikPaidCommand
    {
        public FeatureStatisticsCmd() : base(XtSingleton<XtFeatureStatisticsTool>.Instance)
        {
        }

        public override bool Enabled
        {
            get
            {
                IMxDocument document = Document as IMxDocument;
                // Returns false when the document is not an ArcMap document and also when no map
                // has focus.
                return document != null && document.FocusMap != null;
            }
        }

        protected override void DoExecute()
        {
            ShowToolDialog(CreateViewModel);
        }

        private XtBaseToolVM CreateViewModel(IXtDocument document)
        {
            return new XtFeatureStatisticsVM(_xtTool, document);
        }
    }
}
