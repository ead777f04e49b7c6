/*
 * Plain settings for the polyline split, filled by the caller and read by PolylineSplitExecutor,
 * which converts the interval and tolerance values. OutputStorage may be a workspace or a feature
 * dataset, and OutputWorkspace resolves either one to a workspace.
 */
using System;

using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.esriSystem;

using SoldeVik.Common.Converters;
using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Tools.Properties;

namespace SoldeVik.IxdaVan.Tools.SplitPolylines
{
    public sealed class SplitPolylinesParameters
    {
        private string _outputFeatureClassName;

        public IFeatureLayer InputFeatureLayer { get; set; }
        public bool UseSelectedFeatures { get; set; }

        public object OutputStorage { get; set; }
        public IWorkspace OutputWorkspace
        {
            get
            {
                // A workspace is used directly; otherwise OutputStorage is cast to a feature
                // dataset and its workspace is returned.
                return OutputStorage as IWorkspace ?? ((IFeatureDataset)OutputStorage).Workspace;
            }
        }
        public string OutputFeatureClassName
        {
            get { return _outputFeatureClassName; }
            // Surrounding spaces are trimmed, so " Roads " is stored as "Roads", and null stays
            // null.
            set { _outputFeatureClassName = (value != null) ? value.Trim() : null; }
        }
        public ISpatialReference OutputSpatialReference { get; set; }

        public SplitPolylineMethod SplitMethod { get; set; }
        /// <summary>
        /// A value of zero or less means no interval; a positive value is given in IntervalUnits.
        /// </summary>
        public double Interval { get; set; }
        public esriUnits IntervalUnits { get; set; }
        public int SegCount { get; set; }
        public bool UseTolerance { get; set; }
        /// <summary>
        /// Given in ToleranceUnits, and only converted when SplitLayer is set.
        /// </summary>
        public double Tolerance { get; set; }
        public esriUnits ToleranceUnits { get; set; }
        public IFeatureLayer SplitLayer { get; set; }
        public bool UseSplitLayerSelection { get; set; }

        public bool AddIdField { get; set; }
        /// <summary>
        /// Used only when AddIdField is true, for the field mapped to the input's object IDs.
        /// </summary>
        public string IdFieldName { get; set; }
    }
}
