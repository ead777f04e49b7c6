/*
 * Drives the output-type page of the zonal statistics tool, exposing the output type O as Method.
 * When Method is OneTable, the page also uses an output table selector and a zone ID field picker.
 * The picker's first checked field is written into IDZONEFIELD, and a display value change there
 * triggers revalidation. A value change of O toggles IsNewTableVisible and asks the tool to update
 * its parameters. Error, Warning and Complete take the table and field sub view models into
 * account only for OneTable, and Dispose unhooks both handlers before disposing those sub view
 * models.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Core.Validation;
using SoldeVik.IxdaVan.Statistics;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.UI.Properties;
using SoldeVik.IxdaVan.UI.View;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
	public sealed class XtRasterStatisticsOutputTypePageVM
		: XtBaseParamPageVM
	{
		private readonly XtDataSourceSelectorVM _outputTableVM;

		private readonly XtFieldsControlVM _fieldControlVM;

		private XtEnumValueParameter<RasterStatisticsOutputType> _outputType;

		private readonly XtParametersSelectorVM<StatisticsParameters> _statisticsParamaterSelectorVM;

		private bool _isNewTableVisible;

		private string _tempDir = String.Empty;

		private IEnumerable<string> _errorMessages = Enumerable.Empty<string>();
		
		public XtRasterStatisticsOutputTypePageVM(IXtTool tool, XtBaseToolVM toolVM, XtParametersSelectorVM<StatisticsParameters> statisticsParamaterSelectorVM)
			: base(tool, toolVM, "O")
		{
			_statisticsParamaterSelectorVM = statisticsParamaterSelectorVM;

			_outputType = (XtEnumValueParameter<RasterStatisticsOutputType>) _toolVM.Parameters["O"];

			_outputTableVM = new XtDataSourceSelectorVM(tool, toolVM, OutputTableParam, false);
			_outputTableVM.PropertyChanged += OutputTableVM_PropertyChanged;

			// Sets the starting visibility from the current output type; after this, each value
			// change of O toggles it in OnParameterPropertyChanged.
			_isNewTableVisible = _outputType.Value == RasterStatisticsOutputType.OneTable;

			_fieldControlVM = new XtFieldsControlVM(tool, toolVM, false, ZoneIdFieldParam, false)
			                  	{
			                  		CaptionTextBlockLabel = Resources.ExtractRasterZonalStatistics_id_field_Label,
			                  		ChangedByStatisticsProperty = StatisticsPropertyType.ZoneIdFieldsChangedBy,
			                  		CopiedStatisticsProperty = StatisticsPropertyType.ZoneIdFieldsCopied
			                  	};
			_fieldControlVM.SelectionChanged += FieldControlVM_SelectionChanged;
		}

		private void OutputTableVM_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// An empty property name means a general refresh; then the path and the text of the
			// data source are brought into step, with a non-null path overwriting the text, else a
			// non-null text becoming the path.
			if (String.IsNullOrEmpty(e.PropertyName))
			{
				IXtDataSourceParameter dataSource = OutputTableParam;
				if (dataSource.DataSourcePath != null)
				{
					if (dataSource.ValueAsText != dataSource.DataSourcePath)
						dataSource.ValueAsText = dataSource.DataSourcePath;
				}
				else if (dataSource.ValueAsText != null)
					dataSource.DataSourcePath = dataSource.ValueAsText;
			}
		}

		private void FieldControlVM_SelectionChanged(object sender, EventArgs e)
		{
			var zoneIdField = ZoneIdFieldParam;
			// Only the first checked field is used; with nothing checked, the selected field is
			// set to the default value.
			zoneIdField.SelectedField = _fieldControlVM.CheckedFields.Select(f => f.Model).FirstOrDefault();
		}

		protected override void Dispose(Boolean disposing)
		{
			// Handlers are removed before each Dispose call so the disposed sub view models no
			// longer call back into this page.
			if (!IsDisposed && disposing)
			{
				var fieldsVM = _fieldControlVM;
				if (fieldsVM != null)
				{
					_fieldControlVM.SelectionChanged -= FieldControlVM_SelectionChanged;
					_fieldControlVM.Dispose();
				}
			    if (_outputTableVM != null)
			    {
			        _outputTableVM.PropertyChanged -= OutputTableVM_PropertyChanged;
			        _outputTableVM.Dispose();
			    }
			}
			base.Dispose(disposing);
		}

		protected override System.Windows.Controls.UserControl ConstructView()
		{
			return new XtRasterStatisticsOutputTypePage();
		}

		protected override void OnParameterPropertyChanged(IXtParameter parameter, String paramPropertyName)
		{
			if (String.CompareOrdinal(parameter.Name, "IDZONEFIELD") == 0)
			{
				// Only display value changes of IDZONEFIELD revalidate it; the errors found
				// replace _errorMessages, which Error merges in.
				if (String.CompareOrdinal(paramPropertyName, ParameterPropertyNames.Parameter.DisplayValue) != 0) return;
				var validationResult = _tool.ValidateParameter(parameter, _toolVM.Parameters, null, false, false);
				_errorMessages = validationResult.Errors.ToList();
				_toolVM.OnErrorPropertyChange();
			}
			else if (String.CompareOrdinal(parameter.Name, "O") == 0)
			{
				if (String.CompareOrdinal(paramPropertyName, XtEnumValueParameter<RasterStatisticsOutputType>.PropertyNames.Value) != 0) return;
				// Toggled rather than computed from the value, so it depends on the flag matching
				// the value from the constructor onward.
				IsNewTableVisible = !IsNewTableVisible;
				_tool.UpdateParameters(_toolVM.Parameters, null);
			}
		}

        public override string Error
		{
			get
			{
				// Merges base.Error, the stored validation errors and, for OneTable, the sub view
				// model errors, then drops empty and duplicate entries and joins the rest by
				// newlines; for example, an empty base error plus two identical messages yields
				// one line.
				IEnumerable<string> errors = new[] {base.Error}.Concat(_errorMessages);
				if (Method == RasterStatisticsOutputType.OneTable)
					errors = errors.Concat(new[] {_outputTableVM.Error, _fieldControlVM.Error});
				return String.Join(Environment.NewLine, errors.Where(e => !String.IsNullOrEmpty(e)).Distinct());
			}
		}

		public override string Warning
		{
			get
			{
				// For OneTable the table selector's warning replaces the base warning instead of
				// being added to it.
				if (Method == RasterStatisticsOutputType.OneTable)
					return _outputTableVM.Warning;
                return base.Warning;
			}
		}

		public override bool Complete
		{
			get
			{
				if (!base.Complete)
					return false;
				// Other output types need only the base checks; OneTable also needs both the table
				// selector and the field picker complete.
				if (Method != RasterStatisticsOutputType.OneTable)
					return true;
				if (!_outputTableVM.Complete)
					return false;
				return FieldsControlVM.Complete;
			}
		}

		public RasterStatisticsOutputType Method
		{
			get { return _outputType.Value; }
			set
			{
				_outputType.Value = value;
				// After storing the value, the tool recomputes dependent parameters and the tool
				// view model refreshes errors, since Error depends on Method.
				_tool.UpdateParameters(_toolVM.Parameters, null);
				_toolVM.OnErrorPropertyChange();
			}
		}

		public XtDataSourceSelectorVM OutputTableVM
		{
			get { return _outputTableVM; }
		}

		public XtFieldsControlVM FieldsControlVM
		{
			get { return _fieldControlVM; }
		}

		public bool IsNewTableVisible
		{
			get { return _isNewTableVisible; }
			set
			{
				// Notifications are raised only when the value actually changes.
				if (_isNewTableVisible == value) return;
				OnPropertyChanging(() => IsNewTableVisible);
				_isNewTableVisible = value;
				OnPropertyChanged(() => IsNewTableVisible);
			}
		}

		private IXtDataSourceParameter OutputTableParam
		{
			// Looked up in the tool view model's parameter collection on every access rather than
			// cached.
			get { return (IXtDataSourceParameter) _toolVM.Parameters["O"]; }
		}

        private IXtFieldParameter ZoneIdFieldParam
		{
			get { return (IXtFieldParameter) _toolVM.Parameters["IDZONEFIELD"]; }
		}
	}
}
