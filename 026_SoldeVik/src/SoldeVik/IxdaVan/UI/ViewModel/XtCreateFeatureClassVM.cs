/*
 * Builds the create-feature-class wizard from three pages: output selector, schema (field
 * definitions) and output dataset options. Before the tool runs it may ask for confirmation when
 * the geometry field's coordinate system is unknown. It refreshes the schema when no output name
 * is set, and refreshes the field list whenever the spatial reference value text changes.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Geoprocessing;
using SoldeVik.IxdaVan.Geoprocessing;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.Tools.ModifyTable;
using SoldeVik.IxdaVan.UI.Properties;
using SoldeVik.IxdaVan.UI.ViewModel;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public sealed class XtCreateFeatureClassVM : XtBaseToolVM
    {
        #region Constructors

        public XtCreateFeatureClassVM(Window view, IXtTool tool, IXtDocument document) :
            base(tool, document)
        {
            _pageVMList.Add(new XtDataSourceSelectorPageVM(tool, this, Resources.XtCreateFeatureClass_OutputFeatureClass_Caption, false));
            _pageVMList.Add(_fieldDefinitionTablePageVM = new XtSchemaPageViewModel(tool, this, false, true));
            _pageVMList.Add(new XtOutputDatasetOptionsPageViewModel(tool, this));
            CurrentPage = _pageVMList.FirstOrDefault();
            tool.UpdateParameters(Parameters);
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// A prompt is returned only when three things hold: a geometry field exists, the spatial
        /// reference parameter is not empty, and that field's coordinate system type is
        /// XtUnknownCoordinateSystem. Otherwise the base decision applies.
        /// </summary>
        protected override ConfirmationParameters NeedConfirmation(IXtTool tool, IXtParameters parameters)
        {
            var geomFieldDef =
                XtModifyTableTool.GetFields(parameters).FirstOrDefault(f => f.Type == XtFieldType.Geometry);

            if (geomFieldDef != null && !parameters[SoldeVikGPParameterNames.XtCreateFeatureclass_SpatialReference].IsEmpty)
            {
                // If the field has no geometry definition or spatial reference, this is null. The
                // test below is then false, and the base decision applies.
                XtSpatialReferenceType? geomFieldSrType = geomFieldDef.GeometryDef?.SpatialReference?.SpatialReferenceType;

                if (geomFieldSrType == XtSpatialReferenceType.XtUnknownCoordinateSystem)
                {
                    // Because ContinueOnAffirmativeButtonClick is true, answering Yes goes on with
                    // the run.
                    return new ConfirmationParameters
                    {
                        Caption = Title,
                        Question = Resources.UnknownSpatialReference_Confirmation,
                        AffirmativeButtonText = Core.Properties.Resources.Yes,
                        NegativeButtonText = Core.Properties.Resources.No,
                        ContinueOnAffirmativeButtonClick = true
                    };
                }
            }
            return base.NeedConfirmation(tool, parameters);
        }

        protected override void OnRunTool(XtToolParametersEventArgs e)
        {
            // The output parameter must implement IXtFileParameter. When its FullName is null,
            // empty or whitespace, the schema is updated before the base run.
            if (string.IsNullOrWhiteSpace(((IXtFileParameter)Parameters[SoldeVikGPParameterNames.XtCreateFeatureclass_OutputFeatureclass])
                .FullName))
            {
                _fieldDefinitionTablePageVM.UpdateSchema();
            }
            base.OnRunTool(e);
        }

        #endregion Methods

        #region Event Handlers

        protected override void OnParameterPropertyChanged(IXtParameter parameter, string parameterPropertyName)
        {
            base.OnParameterPropertyChanged(parameter, parameterPropertyName);
            // This tool reacts to ValueAsText changes, not to display value changes, and only for
            // the spatial reference parameter.
            if (parameterPropertyName != SoldeVik.IxdaVan.Core.ParameterPropertyNames.Parameter.ValueAsText)
                return;

            switch (parameter.Name)
            {
                case SoldeVikGPParameterNames.XtCreateFeatureclass_SpatialReference:
                    {
                        _fieldDefinitionTablePageVM.UpdateFields();
                        break;
                    }
            }
        }

        #endregion Event Handlers

        #region Fields

        /// <summary>
        /// Set once in the constructor. It is used to refresh the schema before a run and the
        /// fields after a spatial reference change.
        /// </summary>
        private readonly XtSchemaPageViewModel _fieldDefinitionTablePageVM;

        #endregion Fields
    }
}
