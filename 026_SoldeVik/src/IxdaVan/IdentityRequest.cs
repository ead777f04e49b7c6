/*
 * Mutable settings bag handed from IdentityExecutor to DecomposeFeatureConverter: the output
 * feature class, overlay layer and its selection flag, tolerance, the input and overlay field
 * mappings and the overlay ID field index.
 */
using System.Collections.Generic;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;

using SoldeVik.IxdaVan.Tools.Many2One;
using SoldeVik.Utils.AL;
using ESRI.ArcGIS.esriSystem;

namespace IxdaVan
{
    internal sealed class IdentityRequest
    {
        /// <summary>
        /// IdentityExecutor sets this to the newly created output feature class, not to a class of
        /// the overlay layer.
        /// </summary>
        IFeatureClass overlay_featureClass;
        Tolerance tol;
        /// <summary>
        /// Both mapping lists are assigned by reference, so they are the same objects RemapFields
        /// rewrote before the request was built.
        /// </summary>
        List<int> inputMapIndex;
        List<int> overlay_MapIndex;
        IFeatureLayer overlay_fLayer;
        bool overlay_useSelected;
        /// <summary>
        /// Holds -1 when the overlay ID field is not written.
        /// </summary>
        int overlay_IDfieldIndex;
        public IFeatureClass FeatureClass
        {
            get { return overlay_featureClass; }
            set { overlay_featureClass = value; }
        }
        public Tolerance Tolerance
        {
            get { return tol; }
            set { tol = value; }
        }
        public List<int> InputMapping
        {
            get { return inputMapIndex; }
            set { inputMapIndex = value; }
        }
        public List<int> OverlayMapping
        {
            get { return overlay_MapIndex; }
            set { overlay_MapIndex = value; }
        }
        public IFeatureLayer OverlayLayer
        {
            get { return overlay_fLayer; }
            set { overlay_fLayer = value; }
        }
        public bool UseSelected
        {
            get { return overlay_useSelected; }
            set { overlay_useSelected = value; }
        }
        public int IdFieldIndex
        {
            get { return overlay_IDfieldIndex; }
            set { overlay_IDfieldIndex = value; }
        }
    }
}
