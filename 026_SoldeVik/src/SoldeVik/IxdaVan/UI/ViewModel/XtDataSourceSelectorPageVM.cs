/*
 * Wraps a data-source selector view model as one page of a tool's parameter wizard and passes most
 * state and display options straight through to it. The constructor picks the selector's form from
 * the primary parameter's type: a file parameter first, otherwise a data-source parameter. The
 * page's completion, error and warning state come from the selector, and ConstructView binds the
 * view to that same selector. When UpdateTool is set, changes to the selected-objects flag are
 * pushed into the tool, which then recomputes its parameters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Validation;
using SoldeVik.IxdaVan.Statistics;
using SoldeVik.IxdaVan.Tools;

using SoldeVik.IxdaVan.Tools.Density;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
	public class XtDataSourceSelectorPageVM : XtBaseParamPageVM
	{
		private readonly XtDataSourceSelectorVM _dataSourceSelectorVM;

		private const string UseSelectedObjects = "UseSelectedObjects";

		public XtDataSourceSelectorPageVM(IXtTool tool, XtBaseToolVM toolVM, string primaryParamName,
			bool forceTakeSelected = false, IXtTocItem tocItem = null)
			: base(tool, toolVM, primaryParamName)
		{
			var fileParam = PrimaryParam as IXtFileParameter;
			if (fileParam != null)
				_dataSourceSelectorVM = new XtDataSourceSelectorVM(tool, toolVM, fileParam);
			else
			{
				var dsParam = PrimaryParam as IXtDataSourceParameter;
				// If the parameter is neither kind, dsParam is null here. forceTakeSelected and
				// tocItem only reach this data-source form, never the file form.
				_dataSourceSelectorVM = new XtDataSourceSelectorVM(tool, toolVM, dsParam, forceTakeSelected, tocItem);
			}
		}

		public override bool Complete
		{
			// Both the base page and the selector must report complete. Error and Warning ignore
			// the base and come only from the selector.
			get { return base.Complete && _dataSourceSelectorVM.Complete; }
		}

		public override string Error
		{
			get { return _dataSourceSelectorVM.Error; }
		}

		public override string Warning
		{
			get { return _dataSourceSelectorVM.Warning; }
		}

		public override void Initialize()
		{
			_dataSourceSelectorVM.Initialize();
		}

		protected override void Dispose(bool disposing)
		{
			if (!IsDisposed)
			{
				// The selector is disposed only on the first explicit Dispose call, not from a
				// finalizer; base.Dispose runs in every case.
				if (disposing)
				{
					if (_dataSourceSelectorVM != null)
						_dataSourceSelectorVM.Dispose();
				}
			}

			base.Dispose(disposing);
		}

		public bool UpdateTool { get; set; }

		protected override void OnParameterPropertyChanged(IXtParameter parameter, string paramPropertyName)
		{
			base.OnParameterPropertyChanged(parameter, paramPropertyName);

			if (UpdateTool)
			{
				// Only this property name triggers the update, and the cast throws for any
				// parameter that is not an XtFeatureLayerParameter. Only a density tool receives
				// the flag, but every tool gets the parameter marked altered and its parameters
				// recomputed.
				if (paramPropertyName == UseSelectedObjects)
				{
					var xtDensityTool = Tool as XtDensityTool;
					if (xtDensityTool != null)
						xtDensityTool.UseInputSelection = ((XtFeatureLayerParameter) parameter).UseSelectedObjects;

					parameter.GpParameter.Altered = true;

					Tool.UpdateParameters(_toolVM.Parameters, null);
				}
			}
		}

		public StatisticsPropertyType? ChangedByStatisticsProperty
		{
			get { return _dataSourceSelectorVM.ChangedByStatisticsProperty; }
			set { _dataSourceSelectorVM.ChangedByStatisticsProperty = value; }
		}


		public IEnumerable<string> ParameterNamesToTrack
		{
			get
			{
				var parametersToTrack = _dataSourceSelectorVM.ParametersToTrack;
				if (parametersToTrack == null)
					return null;

				// Select is lazy, so names are read when the caller enumerates; a null tracked
				// list stays null.
				return parametersToTrack.Select(p => p.Name);
			}
			set
			{
				// Names map back to the tool view model's parameters with the same Name, and names
				// with no match are dropped. For example, names {A, B} against parameters A and C
				// track only A. A null value or a missing parameter list clears tracking.
				if (value != null && _toolVM.Parameters != null)
					_dataSourceSelectorVM.ParametersToTrack =
						_toolVM.Parameters.Where(a => value.Contains(a.Name));
				else
					_dataSourceSelectorVM.ParametersToTrack = null;
			}
		}

		public string ToolNameToGenerateDefaultPath
		{
			get { return _dataSourceSelectorVM.ToolNameToGenerateDefaultPath; }
			set { _dataSourceSelectorVM.ToolNameToGenerateDefaultPath = value; }
		}

		public void Refresh()
		{
			// An empty property name is the WPF signal that all bound properties should refresh.
			_dataSourceSelectorVM.OnPropertyChanged(string.Empty);
		}

		public void ValidateDataSourcePath()
		{
			_dataSourceSelectorVM.ValidateDataSourcePath(false);
		}

		public void ClearErrors()
		{
			_dataSourceSelectorVM.ClearErrors();
		}
		public void ClearWarnings()
		{
			_dataSourceSelectorVM.ClearWarnings();
		}

		public bool ShowCatalogCommand
		{
			get { return _dataSourceSelectorVM.ShowCatalogCommand; }
			set { _dataSourceSelectorVM.ShowCatalogCommand = value; }
		}

		public bool ShowHistoryCommand
		{
			get { return _dataSourceSelectorVM.ShowHistoryCommand; }
			set { _dataSourceSelectorVM.ShowHistoryCommand = value; }
		}

		public bool ShowFavoritesCommand
		{
			get { return _dataSourceSelectorVM.ShowFavoritesCommand; }
			set { _dataSourceSelectorVM.ShowFavoritesCommand = value; }
		}

		public bool ShowSelectedObjectsOption
		{
			get { return _dataSourceSelectorVM.ShowSelectedObjectsOption; }
			set { _dataSourceSelectorVM.ShowSelectedObjectsOption = value; }
		}

		public bool ShowNoRecordsWarning
		{
			get { return _dataSourceSelectorVM.ShowNoRecordsWarning; }
			set { _dataSourceSelectorVM.ShowNoRecordsWarning = value; }
		}

		public bool EnableManualPathEditing
		{
			get { return _dataSourceSelectorVM.EnableManualPathEditing; }
			set { _dataSourceSelectorVM.EnableManualPathEditing = value; }
		}


		protected override UserControl ConstructView()
		{
			return new View.XtDataSourceSelector { DataContext = _dataSourceSelectorVM };
		}

		public XtDataSourceSelectorVM DataContext
		{
			get { return _dataSourceSelectorVM; }
		}

		public void SetMessages(IXtValidationResult validationResult)
		{
			// The validation result is stored under the PrimaryDataSource key in the selector's
			// messages.
			_dataSourceSelectorVM.Messages.SetMessages("PrimaryDataSource", validationResult);
		}
	}
}
