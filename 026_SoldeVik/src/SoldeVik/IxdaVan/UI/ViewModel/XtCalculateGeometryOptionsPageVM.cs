/*
 * A view model for the geometry-calculation options page that reads the "defaultUnit",
 * "outputAreaUnit", "outputSpatialRef" and "measurementType" parameters from the tool view model.
 * It exposes the enabled state and value of the two unit parameters. When either unit parameter's
 * Enabled property changes, it raises a property change and revalidates that parameter through the
 * tool, storing the messages under the same name. Complete and Error combine results from the
 * spatial-reference and measurement-type controls. Each child control property is null-checked
 * before it is disposed.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Core.Validation;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.UI.View;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
   public sealed class XtCalculateGeometryOptionsPageVM : XtBaseParamPageVM
   {
      /// <summary>
      /// Holds the name of IXtParameter.Enabled, found once per type by the static constructor.
      /// OnParameterPropertyChanged compares incoming property names against this value.
      /// </summary>
      private static readonly string EnabledParameterPropertyName;

      static XtCalculateGeometryOptionsPageVM()
      {
         // The name comes from an expression over the property rather than a string literal, so it
         // follows any rename of Enabled.
         EnabledParameterPropertyName = SoldeVik.Utils.Configurator.ReflectionUtils.GetPropertyName((IXtParameter x) => x.Enabled);
      }

      public XtDistanceControlVM UnknownSpatialRefUnitsVM { get; private set; }

      private XtEnumValueParameter<Units> UnknownSpatialRefUnitsParam
      {
         get { return ((XtEnumValueParameter<Units>)_toolVM.Parameters["defaultUnit"]); }
      }

      /// <summary>
      /// Read directly from the parameter on each access, with nothing cached.
      /// </summary>
      public bool UnknownSpatialRefUnitsEnabled
      {
         get { return UnknownSpatialRefUnitsParam.Enabled; }
      }

      public Units UnknownSpatialRefUnitsValue
      {
         get { return UnknownSpatialRefUnitsParam.Value; }
      }

      private XtCoordinateSystemParameter OutputSpatialReferenceParam
      {
         get { return _toolVM.Parameters["outputSpatialRef"] as XtCoordinateSystemParameter; }
      }

      public XtSpatialReferenceControlVM OutputSpatialReferenceControlVM { get; private set; }

      public XtDistanceControlVM OutputUnitsVM { get; private set; }

      private XtEnumValueParameter<Units> OutputUnitsParam
      {
         get { return ((XtEnumValueParameter<Units>)_toolVM.Parameters["outputAreaUnit"]); }
      }

      public bool OutputUnitsEnabled
      {
         get { return OutputUnitsParam.Enabled; }
      }

      public Units OutputUnitsValue
      {
         get { return OutputUnitsParam.Value; }
      }

      private XtEnumValueParameter<MeasurementType> MeasurementTypeParam
      {
         get { return ((XtEnumValueParameter<MeasurementType>)_toolVM.Parameters["measurementType"]); }
      }

      public XtEnumValueControlVM<MeasurementType> MeasurementTypeVM { get; private set; }

      /// <summary>
      /// If OutputSpatialReferenceControlVM is null, both child checks are skipped. For example,
      /// when the base page is complete and that control is absent, the result is true whatever the
      /// parameters' Enabled states.
      /// </summary>
      public override bool Complete
      {
         get
         {
            if (!base.Complete)
            {
               return false;
            }

            if (OutputSpatialReferenceParam.Enabled &&
                OutputSpatialReferenceControlVM != null && !OutputSpatialReferenceControlVM.Complete)
            {
               return false;
            }

            // When measurement type is enabled, the result is taken from the spatial-reference
            // control's Complete.
            if (MeasurementTypeParam.Enabled && OutputSpatialReferenceControlVM != null)
            {
               return OutputSpatialReferenceControlVM.Complete;
            }

            return true;
         }
      }

      public override string Error
      {
         get
         {
            const string newLine = "\r\n";
            // Unlike the other pages, the base page's error is not included, and the joined text
            // is not trimmed.
            IEnumerable<string> errors =
               new[]
                  {
                     OutputSpatialReferenceParam.Enabled ? OutputSpatialReferenceControlVM.Error : null,
                     MeasurementTypeParam.Enabled ? MeasurementTypeVM == null ? null : MeasurementTypeVM.Error : null
                  };

            return string.Join(newLine, errors.Where(e => !string.IsNullOrWhiteSpace(e)));
         }
      }

      protected override UserControl ConstructView()
      {
         return new XtCalculateGeometryOptionsPage { DataContext = this };
      }

      protected override void Dispose(bool disposing)
      {
         // Don't deal with items multiple times.
         if (!IsDisposed && disposing)
         {
            // Dispose children
            if (OutputSpatialReferenceControlVM != null)
            {
               OutputSpatialReferenceControlVM.Dispose();
            }

            if (MeasurementTypeVM != null)
            {
               MeasurementTypeVM.Dispose();
            }

            if (UnknownSpatialRefUnitsVM != null)
            {
               UnknownSpatialRefUnitsVM.Dispose();
            }

            if (OutputUnitsVM != null)
            {
               OutputUnitsVM.Dispose();
            }
         }

         base.Dispose(disposing);
      }

      /// <summary>
      /// Matches by instance identity against the current entry in the parameter collection. Any
      /// change other than Enabled, and any other parameter, is ignored.
      /// </summary>
      protected override void OnParameterPropertyChanged(IXtParameter parameter, string paramPropertyName)
      {
         // Handle the units lists.
         if (ReferenceEquals(parameter, UnknownSpatialRefUnitsParam))
         {
            if (paramPropertyName == EnabledParameterPropertyName)
            {
               // The possible values may have changed - update the UI.
               OnPropertyChanged("UnknownSpatialRefUnits");
               // Enabling or disabling can make the current value valid or invalid, so the value
               // is revalidated right after the UI is told to refresh.
               ValidateUnknownSpatialRefUnitsValue();
            }
         }
         else if (ReferenceEquals(parameter, OutputUnitsParam))
         {
            if (paramPropertyName == EnabledParameterPropertyName)
            {
               // The possible list of values may have changed - update the UI.
               OnPropertyChanged("OutputUnits");
               ValidateOutputUnitsValue();
            }
         }
      }

      /// <summary>
      /// While the parameter is disabled, no validation runs and a null result is passed on.
      /// Messages are keyed by "UnknownSpatialRefUnits", the same name raised as a property change.
      /// </summary>
      private void ValidateUnknownSpatialRefUnitsValue()
      {
         IXtValidationResult result = null;
         XtEnumValueParameter<Units> param = UnknownSpatialRefUnitsParam;
         if (param.Enabled)
         {
            result = _tool.ValidateParameter(param, _toolVM.Parameters);
         }

         SetMessages("UnknownSpatialRefUnits", result, true);
      }

      /// <summary>
      /// Same pattern as the unknown-units validation, keyed by "OutputUnits".
      /// </summary>
      private void ValidateOutputUnitsValue()
      {
         IXtValidationResult result = null;
         XtEnumValueParameter<Units> param = OutputUnitsParam;
         if (param.Enabled)
         {
            result = _tool.ValidateParameter(param, _toolVM.Parameters);
         }

         SetMessages("OutputUnits", result, true);
      }
   }
}
