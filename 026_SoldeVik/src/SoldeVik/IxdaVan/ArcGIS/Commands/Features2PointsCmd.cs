/*
 * Exposes a free COM command around the shared features-to-points tool instance. It is enabled
 * only when an ArcMap document with a focus map is open. Executing it hands ShowToolDialog a
 * factory that creates the matching view model for the tool and document.
 */
using System.Runtime.InteropServices;
using ESRI.ArcGIS.ArcMapUI;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.UI.ViewModel;

namespace SoldeVik.IxdaVan.ArcGIS.Commands
{
    [ComVisible(true), Guid("07C3BF6E-6781-4860-8A03-36EE3C6E2543"), ClassInterface(ClassInterfaceType.None), ProgId("SoldeVik.IxdaVan.ArcGIS.Commands.Features2PointsCmd")]
    public sealed class Features2PointsCmd : SoldeVikFreeCommand
    {
        public Features2PointsCmd() : base(XtSingleton<XtFeatures2PointsUITool>.Instance)
        {
        }

        public override bool Enabled
        {
            get
            {
                IMxDocument document = Document as IMxDocument;
                // Both checks are needed: a null cast means the host is not ArcMap, and a null
                // FocusMap means there is no map to act on.
                return document != null && document.FocusMap != null;
            }
        }

        protected override void DoExecute()
        {
            ShowToolDialog(CreateViewModel);
        }

        private XtBaseToolVM CreateViewModel(IXtDocument document)
        {
            return new XtFeatures2PointsVM(_xtTool, document);
        }
    }
}
