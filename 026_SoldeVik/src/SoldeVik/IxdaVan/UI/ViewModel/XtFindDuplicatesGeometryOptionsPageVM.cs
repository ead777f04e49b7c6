/*
 * View model for the find-duplicate-geometry options page. It exposes child controls for the Z and
 * M comparison choices and for the XY and Z tolerances. The page error merges the errors of those
 * child controls. A child's error counts only while its matching parameter in the tool view
 * model's collection is enabled. When none of them reports anything, the page falls back to the
 * base class error. Each parameter is fetched by key on every access rather than cached.
 */
using System.Linq.Expressions;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.UI;
using SoldeVik.IxdaVan.UI.View;
using SoldeVik.IxdaVan.Core.Attributes;
using SoldeVik.IxdaVan.UI.Helpers;
using SoldeVik.IxdaVan.Core.Enums;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public sealed class XtFindDuplicatesGeometryOptionsPageVM : XtBaseParamPageVM
    {
        #region Fields

        public XtEnumAsBooleanControlVM<ZMComparison> CompareZVM { get; private set; }
        public XtEnumAsBooleanControlVM<ZMComparison> CompareMVM { get; private set; }
        public XtDistanceControlVM XYToleranceVM { get; private set; }
        public XtDistanceControlVM ZToleranceVM { get; private set; }
        
        #endregion

        #region Properties

        /// <summary>
        /// Errors are gathered in a fixed order (Z, M, XY tolerance, Z tolerance), one per line.
        /// For example, if compareZ is disabled and only XY tolerance has an error, just that error
        /// is returned, ending in a line break.
        /// </summary>
        public override string Error
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                // A disabled parameter's control error is ignored even when it is non-empty.
                if (CompareZParam.Enabled)
                {
                    // Blank or whitespace-only errors are skipped so they add no empty lines.
                    if (!string.IsNullOrWhiteSpace(CompareZVM.Error))
                        sb.AppendLine(CompareZVM.Error);
                }
                if (CompareMParam.Enabled)
                {
                    if (!string.IsNullOrWhiteSpace(CompareMVM.Error))
                        sb.AppendLine(CompareMVM.Error);
                }
                if (XYToleranceParam.Enabled)
                {
                    if (!string.IsNullOrWhiteSpace(XYToleranceVM.Error))
                        sb.AppendLine(XYToleranceVM.Error);
                }
                if (ZToleranceParam.Enabled)
                {
                    if (!string.IsNullOrWhiteSpace(ZToleranceVM.Error))
                        sb.AppendLine(ZToleranceVM.Error);
                }

                // Any child error takes priority; base.Error is consulted only when every enabled
                // child is clean.
                if (sb.Length > 0)
                {
                    return sb.ToString();
                }

                return base.Error;
            }
        }

        private XtEnumValueParameter<ZMComparison> CompareZParam
        {
            // Direct casts: a parameter of a different type under this key throws
            // InvalidCastException instead of returning null.
            get { return (XtEnumValueParameter<ZMComparison>)_toolVM.Parameters["compareZ"]; }
        }

        private XtEnumValueParameter<ZMComparison> CompareMParam
        {
            get { return (XtEnumValueParameter<ZMComparison>)_toolVM.Parameters["compareMeasure"]; }
        }

        private XtLengthValueParameter XYToleranceParam
        {
            get { return (XtLengthValueParameter)_toolVM.Parameters["xyTolerance"]; }
        }

        /// <summary>
        /// The Z tolerance is read as a plain double parameter, while the XY tolerance is a length
        /// parameter.
        /// </summary>
        private XtDoubleValueParameter ZToleranceParam
        {
            get { return (XtDoubleValueParameter)_toolVM.Parameters["zTolerance"]; }
        }

        #endregion

        #region Constructor

        #endregion

        #region Method Overrides

        protected override UserControl ConstructView()
        {
            return new XtFindDuplicatesGeometryOptionsPage() { DataContext = this };
        }

        protected override void Dispose(bool disposing)
        {
            if (IsDisposed == false)
            {
                if (disposing)
                {
                    // Each child is checked for null separately, so a child that was never created
                    // does not stop the others being disposed.
                    if (CompareZVM != null)
                        CompareZVM.Dispose();
                    if (CompareMVM != null)
                        CompareMVM.Dispose();
                    if (XYToleranceVM != null)
                        XYToleranceVM.Dispose();
                    if (ZToleranceVM != null)
                        ZToleranceVM.Dispose();
                }
            }

            // The base dispose runs whether or not this instance was already disposed.
            base.Dispose(disposing);
        }

        /// <summary>
        /// Adds no handling of its own; parameter changes are left entirely to the base class.
        /// </summary>
        protected override void OnParameterPropertyChanged(IXtParameter parameter, string paramPropertyName)
        {
            base.OnParameterPropertyChanged(parameter, paramPropertyName);
        }

        #endregion

        #region Helper Methods
        #endregion
    }
}
