/*
 * ArcMap command that passes the shared XtAttractFeaturesTool singleton to its base class. On
 * execute, it opens that tool's dialog, with a view model built from the tool and the document the
 * dialog supplies.
 */
using System;
using System.Runtime.InteropServices;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.UI.ViewModel;
using ESRI.ArcGIS.ArcMapUI;

namespace SoldeVik.IxdaVan.ArcGIS.Commands
{
    /// <summary>
    /// A class that activates the Attrach Features tool as a command.
    /// </summary>
    [Guid ("56195AAF-55BD-4E3B-9A1C-2A2917257FF9")]
    [ClassInterface (ClassInterfaceType.None)]
    [ProgId ("SoldeVik.IxdaVan.ArcGIS.Commands.AttractFeaturesCmd")]
    [ComVisible (true)]
    public sealed class AttractFeaturesCmd :
        SoldeVikPaidCommand
    {
        public AttractFeaturesCmd ()
            : base (XtSingleton <XtAttractFeaturesTool>.Instance)
        {
        }

        public override bool Enabled
        {
            get
            {
                var map    = Document as IMxDocument;
                // The command is enabled only when the document is an IMxDocument with a non-null
                // focus map. Any other document type disables it.
                var result = (map != null) ? map.FocusMap : null;
                return result != null;
            }
        }

        protected override void DoExecute ()
        {
                ShowToolDialog (document => new XtAttractFeaturesVM (_xtTool, document));
        }
    }
}
