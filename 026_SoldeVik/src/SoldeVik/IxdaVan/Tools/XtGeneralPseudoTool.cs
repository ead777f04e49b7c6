using ESRI.ArcGIS.Framework;
using SoldeVik.Common.Converters;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Logging;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Catalog;

namespace SoldeVik.IxdaVan.Tools
{
    public abstract class XtGeneralPseudoTool : XtBaseComponent
    {
        #region Constructor

        /// <summary>
        /// Creates a general pseudo tool component with the given name.
        /// </summary>
        /// <param name="pseudoToolName">PseudoTool name</param>
        public XtGeneralPseudoTool(string pseudoToolName)
            : base(pseudoToolName)
        {
            // do nothing
        }

        #endregion
    }
}
