/*
 * Wraps an identify result row for reporting and exposes its name, non-geometry attributes and
 * related rows. Attributes and Relates are built on first read and cached in fields. ClearCache
 * refreshes the underlying row and drops both caches, so the next read rebuilds them from current
 * data.
 */
#region

using System.Linq;
using ESRI.ArcGIS.Geodatabase;
using SoldeVik.IxdaVan.Tools.IdentifyPro;
using SoldeVik.IxdaVan.Tools.IdentifyPro.Attributes;

#endregion

namespace SoldeVik.IxdaVan.Tools.FeatureReport
{
    /// <summary>Report object.</summary>
    public class ReportObject
    {
        private readonly XtRowIdentifyObject _identifyObject;
        private ReportAttribute[] _attributes;
        private ReportObject[] _relates;

        public ReportObject(XtRowIdentifyObject identifyObject)
        {
            _identifyObject = identifyObject;
        }

        /// <summary>
        /// Throws InvalidCastException when the table is not an IDataset.
        /// </summary>
        internal virtual IDataset Layer => (IDataset)_identifyObject.Table;

        /// <summary>The name of the feature.</summary>
        public string Name => string.IsNullOrWhiteSpace(_identifyObject.DisplayName)
            ? _identifyObject.Name
            : _identifyObject.DisplayName;

        /// <summary>Gets the attributes.</summary>
        public ReportAttribute[] Attributes =>
            _attributes ?? (_attributes = _identifyObject
                .BuildAttributes()
                .Where(attr => attr.Type != XtAttributeType.Geometry)
                .Select(attr => new ReportAttribute(attr))
                .ToArray());

        /// <summary>Gets the relates.</summary>
        public ReportObject[] Relates
        {
            get
            {
                // Relates that are not XtRowIdentifyObject are dropped by OfType; feature rows
                // become ReportFeature, and the rest become plain ReportObject.
                return _relates ?? (_relates = _identifyObject
                    .GetRelates(null)
                    .OfType<XtRowIdentifyObject>()
                    .Select(relate =>
                    {
                        if (relate is XtFeatureIdentifyObject identifyFeature)
                            return new ReportFeature(identifyFeature);

                        return new ReportObject(relate);
                    })
                    .ToArray());
            }
        }

        internal virtual void ClearCache()
        {
            // The row is refreshed before the caches are cleared, so the rebuilt attributes and
            // relates read the new row state.
            _identifyObject.RefreshRow();
            _attributes = null;
            _relates = null;
        }
    }
}
