/*
 * View model for a page holding the tool's "PolygonAlgorithm" enum parameter through one enum
 * control view model. That control is created lazily, but the constructor reads it for the page
 * title, so it always exists once construction ends. Complete and Error consult the control only
 * while the parameter is Enabled, and otherwise fall back to the base results alone.
 */
namespace SoldeVik.IxdaVan.UI.ViewModel
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Controls;
    using SoldeVik.IxdaVan.Core;
    using SoldeVik.IxdaVan.Core.Enums;
    using SoldeVik.IxdaVan.Tools;
    using SoldeVik.IxdaVan.UI.View;

    public sealed class XtPolygonAlgorithmPageVM : XtBaseParamPageVM
    {
        /// <summary>
        /// This field is filled on first access to PolygonAlgorithmVM.
        /// </summary>
        private XtEnumValueControlVM<PolygonBuildingAlgorithm> _polygonAlgorithmVM;

        public XtPolygonAlgorithmPageVM(IXtTool tool, XtBaseToolVM toolVM)
          : base(tool, toolVM, "")
        {
            // An empty primary parameter name is passed to the base, and the title is taken from
            // the control's label.
            this._title = this.PolygonAlgorithmVM.Label;
        }

        private XtEnumValueParameter<PolygonBuildingAlgorithm> PolygonAlgorithmParam
        {
            get { return (XtEnumValueParameter<PolygonBuildingAlgorithm>)_toolVM.Parameters["PolygonAlgorithm"]; }
        }

        public XtEnumValueControlVM<PolygonBuildingAlgorithm> PolygonAlgorithmVM
        {
            get { return _polygonAlgorithmVM ?? (_polygonAlgorithmVM = new XtEnumValueControlVM<PolygonBuildingAlgorithm>(_tool, _toolVM, this.PolygonAlgorithmParam)); }
        }

        #region Base Overrides
        public override bool Complete
        {
            get
            {
                if (!base.Complete)
                    return false;

                // A disabled parameter never blocks completion.
                return this.PolygonAlgorithmParam.Enabled ? this.PolygonAlgorithmVM.Complete : true;
            }
        }

        public override string Error
        {
            get
            {
                string str = Environment.NewLine;
                string[] strArray = new string[2]
                {
                     base.Error,
                     this.PolygonAlgorithmParam.Enabled ? this.PolygonAlgorithmVM.Error : (string) null
                };

                // Blank entries are dropped before joining. For example, a base error of "" and a
                // control error of "X" give "X".
                return string.Join(str, ((IEnumerable<string>)strArray)
                      .Where<string>(e => !string.IsNullOrWhiteSpace(e))).Trim();
            }
        }

        protected override UserControl ConstructView()
        {
            return new XtPolygonAlgorithmPage { DataContext = this };
        }

        protected override void Dispose(bool disposing)
        {
            // The control is disposed only on the disposing path and only before the page is
            // marked disposed.
            if (!IsDisposed && disposing && (this.PolygonAlgorithmVM != null))
                this.PolygonAlgorithmVM.Dispose();
            base.Dispose(disposing);
        }
        #endregion
    }
}
