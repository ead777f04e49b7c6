using System;
using System.Runtime.InteropServices;

using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.UI.ViewModel;

namespace SoldeVik.IxdaVan.ArcGIS.Commands
{
	/// <summary>
	/// SoldeVik Command that shows the 'Features 2 Centroids' tool.
	/// </summary>
	[ComVisible(true)]
    [ProgId("SoldeVik.IxdaVan.ArcGIS.Commands.Shapes2CentroidsCmd")]
    [Guid("2F37B306-23BA-4B7B-BCD5-1E4AEEE07029")]
    [ClassInterface(ClassInterfaceType.None)]
    public sealed class Shapes2CentroidsCmd : SoldeVikFreeCommand
	{
        /// <summary>
        /// Initializes a new instance of the <see cref="Shapes2CentroidsCmd" /> class.
        /// </summary>
        public Shapes2CentroidsCmd()
            : base(XtSingleton<XtFeatures2CentroidsTool>.Instance)
		{
        }

        /// <summary>
        /// Gets a value indicating whether the command is enabled.
        /// </summary>
        /// <value><c>true</c> if ennabled; otherwise, <c>false</c>.</value>
        public override bool Enabled
        {
            get
            {
                // Enabled only for an ArcMap document; any other host document kind leaves the
                // command disabled.
                var pDoc = Document as ESRI.ArcGIS.ArcMapUI.IMxDocument;
                if (pDoc == null)
                    return false;

                // A map document with no focus map has nothing to turn into centre points, so the
                // dialog is never offered.
                return pDoc.FocusMap != null;
            }
        }

        /// <summary>
        /// Executes the command.
        /// </summary>
        protected override void DoExecute()
        {
            // create viewmodel function
            Func<IXtDocument, XtBaseToolVM> createViewModelFunc = d => new XtFeatures2CentroidsVM(_xtTool, d);

            // show toolDialog usings provided viewmodel function
            ShowToolDialog(createViewModelFunc);

        }
        
	}
}
