/*
 * A view model for an options page that shows three child controls, each bound to the tool view
 * model's parameter stored under "pointLocation", "outputSpatialRef" or "xyFormat". Each child
 * view model is built on first read of its public property and cached in a field, so Dispose
 * releases only the children that were actually created. Complete and Error combine the base
 * page's result with those of the children, and they consult a child only while its parameter or
 * control is enabled. ConstructView builds the view with this page as its data context.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using SoldeVik.Utils.Configurator.Configs;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.UI.View;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
   public sealed class XtAddXYZOptionsPageVM : XtBaseParamPageVM
   {
      private XtSpatialReferenceControlVM _spatialReferenceControlVM;
      /// <summary>
      /// Backing field for XYCoordFormatVM.
      /// </summary>
      private XtEnumValueControlVM<XyConvertMode> _angularUnitsFormatVM;
      private XtEnumValueControlVM<PointLocation> _pointLocationVM;

      public XtAddXYZOptionsPageVM(IXtTool tool, XtBaseToolVM toolVM)
         : base(tool, toolVM, string.Empty)
      {
         _title = Properties.Resources.XtAddXYZOptionsPage_DisplayName;
      }

      #region Properties

      private XtEnumValueParameter<PointLocation> PointLocationParam
      {
         // The explicit cast throws InvalidCastException if the "pointLocation" entry holds a
         // different parameter type.
         get { return ((XtEnumValueParameter<PointLocation>)_toolVM.Parameters["pointLocation"]); }
      }

      public XtEnumValueControlVM<PointLocation> PointLocationVM
      {
         // Lazy creation: the first read builds the control view model from PointLocationParam,
         // and later reads return the cached instance.
         get {return (_pointLocationVM ?? (_pointLocationVM = new XtEnumValueControlVM<PointLocation>(_tool, _toolVM, PointLocationParam)));}
      }

      private XtCoordinateSystemParameter OutputSpatialReferenceParam
      {
         // Uses as, so an entry of a different type gives null rather than an exception.
         get { return _toolVM.Parameters["outputSpatialRef"] as XtCoordinateSystemParameter; }
      }

      public XtSpatialReferenceControlVM OutputSpatialReferenceControlVM
      {
         get
         {
            return _spatialReferenceControlVM ?? (_spatialReferenceControlVM = new XtSpatialReferenceControlVM(_tool, _toolVM, OutputSpatialReferenceParam));
         }
      }

      private XtEnumValueParameter<XyConvertMode> XYCoordFormatParam
      {
         get { return ((XtEnumValueParameter<XyConvertMode>)_toolVM.Parameters["xyFormat"]); }
      }

      public XtEnumValueControlVM<XyConvertMode> XYCoordFormatVM
      {
         get
         {
            return (_angularUnitsFormatVM ?? (_angularUnitsFormatVM = new XtEnumValueControlVM<XyConvertMode>(_tool, _toolVM, XYCoordFormatParam)));
         }
      }

      /// <summary>
      /// The checks run in order and stop at the first failure, so the base page's incompleteness
      /// is reported before any child is consulted. Reading XYCoordFormatVM or PointLocationVM here
      /// creates those children if they don't exist yet.
      /// </summary>
      public override bool Complete
      {
         get
         {
            if (!base.Complete)
            {
               return false;
            }

            if (OutputSpatialReferenceParam.Enabled && !OutputSpatialReferenceControlVM.Complete)
            {
               return false;
            }

            if (XYCoordFormatVM.Enabled && !XYCoordFormatVM.Complete)
            {
               return false;
            }

            // Once the earlier checks pass, an enabled point-location control decides the result
            // alone. If it is disabled, the page counts as complete.
            if (PointLocationVM.Enabled)
            {
               return PointLocationVM.Complete;
            }

            return true;
         }
      }

      public override string Error
      {
         get
         {
            const string newLine = "\r\n";
            // Holds one slot per source, and a disabled parameter contributes null instead of its
            // control's error.
            IEnumerable<string> errors =
               new[]
                  {
                     base.Error,
                     PointLocationParam.Enabled ? PointLocationVM.Error : null,
                     OutputSpatialReferenceParam.Enabled ? OutputSpatialReferenceControlVM.Error : null,
                     XYCoordFormatParam.Enabled ? XYCoordFormatVM.Error : null
                  };

            // Null or whitespace entries are dropped before joining. For example, with base "",
            // point "A" and format "B", the result is "A\r\nB". If every entry is blank, the
            // result is "".
            return string.Join(newLine, errors.Where(e => !string.IsNullOrWhiteSpace(e))).Trim();
         }
      }

      #endregion


      #region Methods

      protected override UserControl ConstructView()
      {
         return new XtAddXYZOptionsPage { DataContext = this };
      }

      protected override void Dispose(bool disposing)
      {
         // Don't deal with items multiple times.
         if (!IsDisposed && disposing)
         {
            // Dispose children
            if (_pointLocationVM != null)
            {
               _pointLocationVM.Dispose();
            }

            if (_spatialReferenceControlVM != null)
            {
               _spatialReferenceControlVM.Dispose();
            }

            if (_angularUnitsFormatVM != null)
            {
               _angularUnitsFormatVM.Dispose();
            }
         }

         // Runs on every call, so the base class performs its own cleanup whether or not the
         // children were disposed here.
         base.Dispose(disposing);
      }

      #endregion
   }
}
