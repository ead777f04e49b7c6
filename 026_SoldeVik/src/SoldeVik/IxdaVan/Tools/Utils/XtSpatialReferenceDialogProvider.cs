/*
 * Wraps the ArcGIS spatial reference dialog for creating or editing a coordinate system. Callers
 * first set the dimension flags and filter properties, then call ShowCreateDialog or
 * ShowEditDialog with a parent window handle. Both methods configure the dialog through
 * ApplyDialogContext, which optionally binds it to the map passed to the constructor. Each method
 * then converts any returned ISpatialReference into an IXtSpatialReference via XtAoFactory and
 * returns whether one was produced. The converted value is exposed as ResultSpatialReference,
 * which is reset at the start of every call.
 */
using System;
using ESRI.ArcGIS.CatalogUI;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Carto;
using SoldeVik.IxdaVan.Core;

namespace SoldeVik.IxdaVan.Tools.Utils
{
    public class XtSpatialReferenceDialogProvider
    {
        private readonly IXtMap _XtMap;
        private bool _hasXY;
        private bool _hasZ;
        private bool _hasM;
        private bool _showOnlyGeographic;
        private bool _showOnlyProjected;
        private IXtSpatialReference _resultSpatialReference;

        /// <summary>
        /// The defaults ask for an XY-only reference with no Z or M, and with both filter flags
        /// true the dialog lists geographic and projected systems alike.
        /// </summary>
        public XtSpatialReferenceDialogProvider(IXtMap mapContext = null)
        {
            _XtMap = mapContext;

            _hasXY = true;
            _showOnlyGeographic = true;
            _showOnlyProjected = true;
        }

        public bool HasXY
        {
            get { return _hasXY; }
            set { _hasXY = value; }
        }

        public bool HasZ
        {
            get { return _hasZ; }
            set { _hasZ = value; }
        }

        public bool HasM
        {
            get { return _hasM; }
            set { _hasM = value; }
        }

        public bool ShowOnlyGeographic
        {
            get { return _showOnlyGeographic; }
            set { _showOnlyGeographic = value; }
        }

        public bool ShowOnlyProjected
        {
            get { return _showOnlyProjected; }
            set { _showOnlyProjected = value; }
        }

        /// <summary>
        /// Only the two dialog methods write this property. It stays null after a cancelled or
        /// failed dialog.
        /// </summary>
        public IXtSpatialReference ResultSpatialReference
        {
            get { return _resultSpatialReference; }
            private set { _resultSpatialReference = value; }
        }


        public bool ShowCreateDialog(IntPtr parentHwnd)
        {
            // Clearing the result first keeps an earlier result from surviving a call that fails
            // or is cancelled.
            ResultSpatialReference = null;

            try
            {
                var spatialReferenceDialog = new SpatialReferenceDialogClass();

                ApplyDialogContext(spatialReferenceDialog);

                // The ISpatialReference result comes back null when no spatial reference is
                // created, and the method then returns false.
                ISpatialReference newSpatialReference = spatialReferenceDialog.DoModalCreate(
                                                                                                HasXY,
                                                                                                HasZ,
                                                                                                HasM,
                                                                                                parentHwnd.ToInt32()
                                                                                            );
                if (newSpatialReference != null)
                {
                    ResultSpatialReference = XtAoFactory.Instance.ConstructXtSpatialReference(newSpatialReference);
                }
                return (newSpatialReference != null);
            }
            catch
            {
                return false;
            }
        }

        public bool ShowEditDialog(IntPtr parentHwnd, IXtSpatialReference inputSpatialReference, bool coordPageReadOnly, bool xyDomainPageReadOnly, bool mDomainPageReadOnly, bool zDomainPageReadOnly)
        {
            // Without an input, editing starts from an unknown coordinate system. Otherwise it
            // starts from the underlying ArcObjects reference wrapped by the input.
            var spatialReference = inputSpatialReference != null
                            ? (ISpatialReference) inputSpatialReference.OriginalObject
                            : new UnknownCoordinateSystemClass();

            ResultSpatialReference = null;

            try
            {
                var spatialReferenceDialog = new SpatialReferenceDialogClass();

                ApplyDialogContext(spatialReferenceDialog);

                // The four read-only flags lock the matching dialog pages, while HasXY, HasZ and
                // HasM choose which domains the dialog offers.
                spatialReference = spatialReferenceDialog.DoModalEdit(
                                                            spatialReference,
                                                            HasXY,
                                                            HasZ,
                                                            HasM,
                                                            coordPageReadOnly,
                                                            xyDomainPageReadOnly,
                                                            mDomainPageReadOnly,
                                                            zDomainPageReadOnly,
                                                            parentHwnd.ToInt32()
                                                        );
                if (spatialReference != null)
                {
                    ResultSpatialReference = XtAoFactory.Instance.ConstructXtSpatialReference(spatialReference);
                }
                return (spatialReference != null);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// The map context and filter are only applied when the dialog object also supports
        /// ISpatialReferenceDialogContext. Otherwise the dialog runs with its own defaults.
        /// </summary>
        private void ApplyDialogContext(ISpatialReferenceDialog2 spatialReferenceDialog)
        {
            var spatRefDialogContext = spatialReferenceDialog as ISpatialReferenceDialogContext;
            if (spatRefDialogContext != null)
            {
                if (_XtMap != null)
                {
                    // The map is passed only when the wrapped object is an IBasicMap. Any other
                    // wrapped object is ignored.
                    var basicMap = _XtMap.OriginalObject as IBasicMap;
                    if (basicMap != null)
                    {
                        spatRefDialogContext.BasicMap = basicMap;
                    }
                }

                // The XOR picks a single filter only when exactly one flag is true: Geographic
                // true and Projected false gives Geographic, the reverse gives Projected, and both
                // true or both false give Both.
                spatRefDialogContext.XYFilter = ((ShowOnlyGeographic ^ ShowOnlyProjected) ? (ShowOnlyGeographic ? esriSpatialReferenceXYFilter.esriSRXYFilter_Geographic : esriSpatialReferenceXYFilter.esriSRXYFilter_Projected) : esriSpatialReferenceXYFilter.esriSRXYFilter_Both);
            }
        }
    }
}
