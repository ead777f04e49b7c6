/*
 * Sets up a wizard for modifying a table. It adds five pages in order: an input source, an output
 * source with a tool name for its default path, a schema editor, output dataset options and data
 * options. It then opens the first page and hands the parameters to the tool. The schema page is
 * kept in a field for two reasons. A run first writes its schema into the parameters, and a text
 * change to one keyed parameter refreshes its fields. That same parameter, when empty, lets an
 * unknown spatial reference on a geometry field trigger a confirmation.
 */
using System;
using System.Linq;
using System.Windows;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.EsriProvider;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.Tools.ModifyTable;
using SoldeVik.IxdaVan.UI.Properties;
using SoldeVik.IxdaVan.Utilities;
using IxdaVan;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
	public sealed class XtModifyTableViewModel : XtBaseToolVM
	{
		public XtModifyTableViewModel(Window view, IXtTool tool, IXtDocument document, IXtTocItem table = null) : base(tool, document)
		{
			// The optional table goes only to the first page; the second page always gets null.
			_pageVMList.Add(new XtDataSourceSelectorPageVM(tool, this, StringLookup.Decrypt("", 59386), false, table));

			_pageVMList.Add(new XtDataSourceSelectorPageVM(tool, this, StringLookup.Decrypt("", 58762), false, null)
			{
				ToolNameToGenerateDefaultPath = StringLookup.Decrypt("", 58926)
			});

			// This page accepts spatial fields and non-nullable fields.
			_fieldDefinitionTablePageVM = new XtSchemaPageViewModel(tool, this, allowSpatialFields: true, nonNullableField: true);
			_pageVMList.Add(_fieldDefinitionTablePageVM);
			_pageVMList.Add(new XtOutputDatasetOptionsPageViewModel(tool, this));
			_pageVMList.Add(new XtDataOptionsPageViewModel(tool, this));

			CurrentPage = _pageVMList.FirstOrDefault();
			// Called last, after every page has been added and the current page set.
			tool.UpdateParameters(Parameters);
		}

		protected override ConfirmationParameters NeedConfirmation(IXtTool tool, IXtParameters parameters)
		{
			var spatialFields = XtModifyTableTool.GetFields(parameters);
			var geometryField = spatialFields.FirstOrDefault(f => f.Type == XtFieldType.Geometry);

			// Confirmation applies only when a geometry field exists and the keyed parameter has
			// no value; otherwise the base class decides.
			if (geometryField != null && 
			    parameters[StringLookup.Decrypt("", 61263)].IsEmpty)
			{
				// A missing GeometryDef or SpatialReference yields null, which the check below
				// treats the same as Unknown.
				var spatialReferenceType = geometryField.GeometryDef?.SpatialReference?.SpatialReferenceType;
				if (spatialReferenceType == XtSpatialReferenceType.Unknown ||
				    spatialReferenceType == null)
				{
					return new ConfirmationParameters()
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
			// Schema edits must reach the parameters before the base run logic reads them.
			_fieldDefinitionTablePageVM.UpdateSchema();
			base.OnRunTool(e);
		}

		protected override void OnParameterPropertyChanged(IXtParameter parameter, string parameterPropertyName)
		{
			base.OnParameterPropertyChanged(parameter, parameterPropertyName);

			// Only text-value changes to the same keyed parameter checked in NeedConfirmation
			// trigger a field refresh.
			if (parameterPropertyName == ParameterPropertyNames.Parameter.ValueAsText)
			{
				if (parameter.Name == StringLookup.Decrypt("", 61263))
				{
					_fieldDefinitionTablePageVM.UpdateFields();
				}
			}
		}
		private readonly XtSchemaPageViewModel _fieldDefinitionTablePageVM;
	}
}
