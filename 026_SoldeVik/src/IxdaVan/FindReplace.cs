/*
 * Connects the ArcGIS field calculator's per-row callbacks to a progress dialog, and bundles the
 * settings of a find/replace search. The caller creates CalculatorCallbackAdapter with the row
 * range and descriptions and hands it to the calculator, which calls Status as rows are written.
 * The caller then calls Complete to hide the progress display. SearchOptions can be set only in
 * its constructor, and it can be compared with an earlier search.
 */
using ESRI.ArcGIS.Catalog;
using ESRI.ArcGIS.CatalogUI;
using ESRI.ArcGIS.ADF.BaseClasses;
using ESRI.ArcGIS.ADF.CATIDs;

// ESRI namespaces
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.DataSourcesRaster;

namespace IxdaVan
{
    internal class CalculatorCallbackAdapter : ESRI.ArcGIS.GeoDatabaseUI.ICalculatorCallback
    {
        private ProgressDialogHost _field;

        public CalculatorCallbackAdapter(int rowProgBarStart, int totalRows, string fieldsToWrite, string calculationDescription)
        {
            _field = new ProgressDialogHost(rowProgBarStart, totalRows, fieldsToWrite, calculationDescription);
        }

        #region ICalculatorCallback Members

        //This method is called when the calculator calculates a row
        public bool Status(int rowsWritten, bool lastStatus)
        {
            // UpdateProgress's result goes back unchanged as the answer to the calculator's status
            // call.
            return _field.UpdateProgress(rowsWritten, lastStatus);
        }

        //This method is called when the calculator encounteres an error
        public bool CalculatorError(int rowID, bool bHasOID, ESRI.ArcGIS.GeoDatabaseUI.esriCalculatorErrorType errorType,
          bool bShowPrompt, string errorMsg)
        {
            //We could show the prompt, but we don't to keep things moving fast
            return true; //Continue writing to table
        }

        public void CalculatorWarning(int rowID, bool bHasOID, ESRI.ArcGIS.GeoDatabaseUI.esriCalculatorErrorType errorType, string errorMsg)
        {
        }

        #endregion

        /// <summary>
        /// This is not part of the callback interface, so the calculator never calls it and the
        /// owner must call it when calculation ends.
        /// </summary>
        internal void Complete()
        {
            _field.HideProgress();
        }
    }

    /// <summary>
    /// Holds the options of a find/replace search
    /// </summary>
    internal struct SearchOptions
    {
        internal ViewState SearchTable { get; private set; }
        internal bool FindCaseSensitive { get; private set; }
        internal bool SearchOnlySelected { get; private set; }
        internal string SearchText { get; private set; }
        internal string ReplaceText { get; private set; }
        internal ResponseKind SearchFilter { get; private set; }
        internal SoldeVik.AttributeInfo.Independent.Enums.SearchDirection Direction { get; private set; }

        /// <summary>
        /// Chaining to this() zeroes the backing fields, which C# requires before a struct
        /// constructor can set auto-properties.
        /// </summary>
        internal SearchOptions(ViewState frc, bool findCaseSensitive, bool searchOnlySelected, string searchText, string replaceText, ResponseKind frt, SoldeVik.AttributeInfo.Independent.Enums.SearchDirection sd)
            : this()
        {
            SearchTable = frc;
            FindCaseSensitive = findCaseSensitive;
            SearchOnlySelected = searchOnlySelected;
            SearchText = searchText;
            ReplaceText = replaceText;
            SearchFilter = frt;
            Direction = sd;
        }

        /// <summary>
        /// Direction is not compared, so the same text searched up and then down counts as
        /// equivalent.
        /// </summary>
        internal bool IsEquivalentTo(SearchOptions sv)
        {
            return !(sv.SearchTable != SearchTable ||
                //options
                sv.FindCaseSensitive != FindCaseSensitive ||
                sv.SearchOnlySelected != SearchOnlySelected ||
                sv.SearchText != SearchText ||
                sv.ReplaceText != ReplaceText ||
                sv.SearchFilter != SearchFilter);
        }
    }

}
