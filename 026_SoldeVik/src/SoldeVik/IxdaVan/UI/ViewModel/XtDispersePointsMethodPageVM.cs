/*
 * Binds a disperse-points tool's parameter page to the tool view model's shared parameter
 * collection, reading and writing the method and pattern enum parameters by key and passing each
 * write back through the tool's UpdateParameters. Tolerance and radius are edited through two
 * distance-control view models built on the numeric parameters; this page creates and disposes
 * them. Parameter change events are filtered so that the pattern's enabled state and the radius
 * display refresh when a relevant parameter changes. Error merges both controls' messages, and
 * Complete requires both to hold a value.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.UI.View;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public sealed class XtDispersePointsMethodPageVM : XtBaseParamPageVM
    {
        private XtDistanceControlVM _toleranceVM;
        private XtDistanceControlVM _radiusVM;

        public XtDispersePointsMethodPageVM(IXtTool tool, XtBaseToolVM toolVM)
            : base(tool, toolVM, "xttool_disp_pts_method")
        {
            // Both controls are created here, so Error and Complete read them without null checks
            // once construction has finished.
            this._toleranceVM = new XtDistanceControlVM(tool, toolVM, this.ToleranceParam, (DistanceAcceptanceCriteria) null);
            this._radiusVM = new XtDistanceControlVM(tool, toolVM, this.RadiusParam, (DistanceAcceptanceCriteria) null);
            this._title = Properties.Resources.XtDispersePointsMethodPage_Title;
        }

        protected override System.Windows.Controls.UserControl ConstructView()
        {
            return (System.Windows.Controls.UserControl) new XtDispersePointsMethodPage();
        }

        protected override void OnParameterPropertyChanged(IXtParameter parameter, string paramPropertyName)
        {
            // A change to the pattern's enabled state only re-raises PatternParamEnabled and
            // returns early, so it never triggers the radius refresh below.
            if (paramPropertyName == ParameterPropertyNames.Parameter.Enabled && parameter.Name == "xttool_disp_pts_pattern")
            {
                this.OnPropertyChanged<bool>((Expression<Func<bool>>) (() => this.PatternParamEnabled));
                return;
            }
            // The radius display and its validation are refreshed when the tolerance's display
            // value changes, or when the units change on either the radius or the tolerance
            // parameter.
            if ((paramPropertyName == ParameterPropertyNames.Parameter.DisplayValue && parameter.Name == "xttool_disp_pts_tolerance") ||
                (paramPropertyName == XtLengthValueParameter.PropertyNames.XtUnits &&
                 (parameter.Name == "xttool_disp_pts_radius" || parameter.Name == "xttool_disp_pts_tolerance")))
            {
                this.RadiusVM.OnPropertyChanged("DisplayValue");
                this.RadiusVM.ValidateValue();
            }
        }

        protected override void Dispose(bool disposing)
        {
            // The owned controls are disposed only on explicit disposal and only once;
            // base.Dispose runs in every case.
            if (!this.IsDisposed && disposing)
            {
                if (this._toleranceVM != null)
                    this._toleranceVM.Dispose();
                if (this._radiusVM != null)
                    this._radiusVM.Dispose();
            }
            base.Dispose(disposing);
        }

        public override string Error
        {
            get
            {
                string toleranceVmMessage = this._toleranceVM.Error;
                var radiusVmMessage = this._radiusVM.Error;
                // An empty tolerance message yields the radius message as is. Two non-empty
                // messages are joined by a newline, e.g. "A" and "B" become "A", a newline, then
                // "B".
                if (string.IsNullOrWhiteSpace(toleranceVmMessage))
                    return radiusVmMessage;
                return string.IsNullOrWhiteSpace(radiusVmMessage)
                    ? toleranceVmMessage
                    : toleranceVmMessage + System.Environment.NewLine + radiusVmMessage;
            }
        }

        public override bool Complete
        {
            get
            {
                // For example, a tolerance value but no radius value makes the page incomplete
                // even when the base checks pass.
                return base.Complete && this._toleranceVM.Value.HasValue && this._radiusVM.Value.HasValue;
            }
        }

        public DispersePointsMethod Method
        {
            get
            {
                return ((XtEnumValueParameter<DispersePointsMethod>) this._toolVM.Parameters["xttool_disp_pts_method"]).Value;
            }
            set
            {
                // The order matters: the changing notification is raised, the parameter is
                // written, and the tool recomputes from the whole collection before the changed
                // notification, so listeners see the state after the update.
                this.OnPropertyChanging<DispersePointsMethod>((Expression<Func<DispersePointsMethod>>)(() => this.Method));
                ((XtEnumValueParameter<DispersePointsMethod>) this._toolVM.Parameters["xttool_disp_pts_method"]).Value = value;
                this._tool.UpdateParameters(this._toolVM.Parameters, null);
                this.OnPropertyChanged<DispersePointsMethod>((Expression<Func<DispersePointsMethod>>)(() => this.Method));
            }
        }

        public DispersePointsPattern Pattern
        {
            get
            {
                return ((XtEnumValueParameter<DispersePointsPattern>) this._toolVM.Parameters["xttool_disp_pts_pattern"]).Value;
            }
            set
            {
                // Same sequence as Method; a new pattern also goes through UpdateParameters, which
                // may in turn alter other parameters such as enablement.
                this.OnPropertyChanging<DispersePointsPattern>((Expression<Func<DispersePointsPattern>>)(() => this.Pattern));
                ((XtEnumValueParameter<DispersePointsPattern>) this._toolVM.Parameters["xttool_disp_pts_pattern"]).Value = value;
                this._tool.UpdateParameters(this._toolVM.Parameters, null);
                this.OnPropertyChanged<DispersePointsPattern>((Expression<Func<DispersePointsPattern>>)(() => this.Pattern));
            }
        }

        public bool PatternParamEnabled
        {
            get
            {
                return this.PatternParam.Enabled;
            }
        }

        public string DisperseMethodTitle
        {
            get
            {
                return this.MethodParam.DisplayName;
            }
        }

        public string DispersePatternTitle
        {
            get
            {
                return this.PatternParam.DisplayName;
            }
        }

        public XtDistanceControlVM ToleranceVM
        {
            get
            {
                return this._toleranceVM;
            }
        }

        public XtDistanceControlVM RadiusVM
        {
            get
            {
                return this._radiusVM;
            }
        }

        /// <summary>
        /// The cast uses as, so a parameter under this key that is not numeric comes back as null.
        /// </summary>
        private IXtNumericParameter ToleranceParam
        {
            get
            {
                return this._toolVM.Parameters["xttool_disp_pts_tolerance"] as IXtNumericParameter;
            }
        }

        private IXtNumericParameter RadiusParam
        {
            get
            {
                return this._toolVM.Parameters["xttool_disp_pts_radius"] as IXtNumericParameter;
            }
        }

        private IXtParameter PatternParam
        {
            get
            {
                return this._toolVM.Parameters["xttool_disp_pts_pattern"];
            }
        }

        private IXtParameter MethodParam
        {
            get
            {
                return this._toolVM.Parameters["xttool_disp_pts_method"];
            }
        }
    }
}
