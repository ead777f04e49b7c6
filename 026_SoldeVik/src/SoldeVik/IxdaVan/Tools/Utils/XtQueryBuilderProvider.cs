using System;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Logging;

namespace SoldeVik.IxdaVan.Tools.Utils
{
    /// <summary>
    /// Provides access to the ArcMap's Query Builder.
    /// </summary>
    public sealed class XtQueryBuilderProvider
    {
        /// <summary>
        /// Initializes a new instance of the XtQueryBuilderProvider class.
        /// </summary>
        public XtQueryBuilderProvider()
        {
        }

        #region Fields
        private readonly ESRI.ArcGIS.CartoUI.ISQLQueryDialog2 _mSQLQueryDialog = new ESRI.ArcGIS.CartoUI.SQLQueryDialogClass();
        #endregion


        #region Methods
        /// <summary>
        /// Opens the query builder.
        /// </summary>
        /// <param name="parentHwnd">The Windows handle of the parent.</param>
        /// <param name="featureLayer">The feature layer.</param>
        /// <param name="expression">An existing expression to load into the Query Builder.</param>
        /// <returns>True if the user constructed a query; otherwise false.</returns>
        public bool Open(IntPtr parentHwnd, Core.IXtFeatureLayer featureLayer, string expression)
        {
            return ShowQueryDialog(parentHwnd, featureLayer?.OriginalObject as ESRI.ArcGIS.Carto.IFeatureLayer, expression);
        }

        /// <summary>
        /// Opens the query builder for an ArcGIS feature layer.
        /// </summary>
        /// <param name="parentHwnd">The Windows handle of the parent.</param>
        /// <param name="featureLayer">The feature layer.</param>
        /// <param name="expression">An existing expression to load into the Query Builder.</param>
        /// <returns>True if the user constructed a query; otherwise false.</returns>
        internal bool ShowQueryDialog(IntPtr parentHwnd, ESRI.ArcGIS.Carto.IFeatureLayer featureLayer, string expression)
        {
            bool result = false;

            if (_mSQLQueryDialog == null)
                return false;

            if (featureLayer == null)
                return false;

            bool bParentHwnd_Is_0 = (parentHwnd == IntPtr.Zero);
            IntPtr ipHwndToUse = (bParentHwnd_Is_0 ? SoldeVik.Utils.NativeMethods.GetActiveWindow() : parentHwnd);
            int iHwndToUse = ipHwndToUse.ToInt32();

            try
            {
                result = (_mSQLQueryDialog.DoModalEx(expression ?? string.Empty, featureLayer, iHwndToUse) == true);
                if (result == true)
                {
                    Expression = _mSQLQueryDialog.SQLQuery;
                    result = true;
                }
                return result;
            }
            catch (Exception ex)
            {
                Guid tableCLSID = SoldeVik.Utils.AL.UIDs.GetClassId((IPersist)featureLayer);
                Logger.Error(ex, "Error while opening the QueryDialog.", tableCLSID.ToString(global::IxdaVan.StringLookup.Decrypt("", 59038)));
            }

            IDisplayTable displayTable = featureLayer as IDisplayTable;
            IFeatureClass featureClass = (displayTable != null ? (IFeatureClass) displayTable.DisplayTable : featureLayer.FeatureClass);
            if (featureClass == null)
                return false;

            try
            {
                result = (_mSQLQueryDialog.DoModal(expression ?? string.Empty, featureClass, iHwndToUse) == true);
                if (result == true)
                {
                    Expression = _mSQLQueryDialog.SQLQuery;
                    result = true;
                }
            }
            catch (Exception ex)
            {
                Guid clsId = Guid.Empty;
                if (featureClass.CLSID != null)
                    clsId = new Guid((featureClass.CLSID as IUID).Value as string);
                Logger.Error(ex, "Error while opening the QueryDialog.", clsId.ToString(global::IxdaVan.StringLookup.Decrypt("", 59038)));
                return false;
            }

            return result;
        }
        #endregion

        #region Properties
        private string _expression = null;

        /// <summary>
        /// Gets the expression from the Query Builder.
        /// </summary>
        public string Expression
        {
            get { return _expression; }
            private set { _expression = value; }
        }
        #endregion

    }
}
