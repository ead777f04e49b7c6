using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using SoldeVik.Utils;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.UI.Common;
using SoldeVik.IxdaVan.UI.View;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
	public sealed class XtRandomPointsMinDistancePageVM : XtBaseParamPageVM
	{
		#region Constructors

		public XtRandomPointsMinDistancePageVM(IXtTool tool, XtBaseToolVM toolVM)
			: base(tool, toolVM, "MinDistanceSource")
		{
			// Field picker
			FieldsControlVM = new XtFieldsControlVM(tool, toolVM, false, MinDistanceFieldParameter, false)
			{
				ShowNumericFilterButton = false,
				ShowTextFilterButton = false,
				ShowDateFilterButton = false,
				ShowOtherFilterButton = false
			};

			// Event handlers
			FieldsControlVM.SelectionChanged += OnFieldsControlVMSelectionChanged;

			// Distance UI
			DistanceControlVM = new XtDistanceControlVM(tool, toolVM, MinDistanceParameter)
			{
				ShowLabel = false
			};

			FromFieldUnitsVM = new XtDistanceControlVM(tool, toolVM, MinDistanceUnitsParameter)
			{
				ShowLabel = false
			};
		}

		#endregion Constructors

		#region Methods

		/// <summary>
		/// Called when the selection of the FieldsControlVM changes.
		/// </summary>
		/// <param name="sender">The parameter is not used.</param>
		/// <param name="e">The parameter is not used.</param>
		/// <remarks>
		/// Sets the MinDistanceFieldParameter.SelectedField to the first field in the FieldsControlVM.CheckedFields.
		/// </remarks>
		void OnFieldsControlVMSelectionChanged(object sender, EventArgs e)
		{
			MinDistanceFieldParameter.SelectedField = FieldsControlVM.CheckedFields.Select(f => f.Model).FirstOrDefault();
		}

		/// <summary>
		/// Creates the RandomPointsMinDistancePage view.
		/// </summary>
		/// <returns>A UserControl representing the page.</returns>
		protected override UserControl ConstructView()
		{
			return new XtRandomPointsMinDistancePage { DataContext = this };
		}

		/// <remarks>
		/// Notifies the UI when bound properties change.
		/// </remarks>
		protected override void OnParameterPropertyChanged(IXtParameter parameter, string paramPropertyName)
		{
			base.OnParameterPropertyChanged(parameter, paramPropertyName);

			if (parameter.Name == "MinDistanceSource")
			{
				OnPropertyChanged("MinDistanceSource");
				OnPropertyChanged("IsFieldOptionVisible");
			}
		}

		/// <summary>
		/// Called to dispose this instance
		/// </summary>
		/// <param name="disposing">Indicates whether managed resources are disposed, i.e. this method wasn't called by the finalizer.</param>
		/// <remarks>
		/// Removes the event listener FieldsControlVMSelectionChanged.
		/// </remarks>
		protected override void Dispose(bool disposing)
		{
			if (!IsDisposed)
			{
				if (disposing)
				{
					if (FieldsControlVM != null)
					{
						FieldsControlVM.SelectionChanged -= OnFieldsControlVMSelectionChanged;

						FieldsControlVM.Dispose();
					}

					if (DistanceControlVM != null)
						DistanceControlVM.Dispose();

					if (FromFieldUnitsVM != null)
						FromFieldUnitsVM.Dispose();
				}
			}

			base.Dispose(disposing);
		}

		public void SelectedTOCLayerUpdate()
		{
			OnParameterPropertyChanged(_toolVM.Parameters["MinDistanceSource"], ParameterPropertyNames.Parameter.ValueAsText);
		}

		#endregion Methods

		#region Properties

		/// <summary>
		/// Gets the XtFieldsControlVM.
		/// </summary>
		public XtFieldsControlVM FieldsControlVM { get; private set; }

		/// <summary>
		/// Gets the XtDistanceControlVM for the minimum distance.
		/// </summary>
		public XtDistanceControlVM DistanceControlVM { get; private set; }

		/// <summary>
		/// Gets the XtDistanceControlVM for the units of the distance field.
		/// </summary>
		public XtDistanceControlVM FromFieldUnitsVM { get; private set; }

		/// <summary>
		/// Gets the XtParameter that defines the ToleranceSource value.
		/// </summary>
		public XtEnumValueParameter<ToleranceSource> MinDistanceSourceParameter
		{
			get { return (XtEnumValueParameter<ToleranceSource>)_toolVM.Parameters["MinDistanceSource"]; }
		}

		public XtEnumValueParameter<Localization2.Units> MinDistanceUnitsParameter
		{
			get { return (XtEnumValueParameter<Localization2.Units>)_toolVM.Parameters["MinDistanceUnits"]; }
		}

		/// <summary>
		/// Gets the XtLengthValueParameter that defines the minimum distance.
		/// </summary>
		public XtLengthValueParameter MinDistanceParameter
		{
			get { return (XtLengthValueParameter)_toolVM.Parameters["MinDistance"]; }
		}

		public XtFieldParameter MinDistanceFieldParameter
		{
			get { return (XtFieldParameter)_toolVM.Parameters["MinDistanceField"]; }
		}

		public bool IsFieldOptionVisible
		{
			get { return MinDistanceSourceParameter.Values.Contains(ToleranceSource.FromField); }
		}

		/// <summary>
		/// Gets or sets the source of the minimum distance.
		/// </summary>
		/// <remarks>
		/// Updates the _toolVM.Parameters parameter when invoked.
		/// </remarks>
		public ToleranceSource MinDistanceSource
		{
			get { return MinDistanceSourceParameter.Value; }
			set
			{
				OnPropertyChanging("MinDistanceSource");

				MinDistanceSourceParameter.Value = value;

				OnPropertyChanged("MinDistanceSource");

				_tool.UpdateParameters(_toolVM.Parameters);

				_toolVM.OnErrorPropertyChange();
			}
		}

		/// <summary>
		/// Gets the static Sequence of Units.
		/// </summary>
		/// <value>
		/// A descriptive unit of length measurement.
		/// </value>
		public IEnumerable<EnumUIItem<Localization2.Units>> Units
		{
			get { return EnumUIItem<Localization2.Units>.Wrap(u => (int)u <= 12); }
		}

		/// <summary>
		/// Gets or sets the unit of the minimum distance read from a field.
		/// </summary>
		/// <value>
		/// The descriptive unit that the distance is measured in.
		/// </value>
		public Localization2.Units Unit
		{
			get { return MinDistanceUnitsParameter.Value; }

			set
			{
				OnPropertyChanging("Unit");

				MinDistanceUnitsParameter.Value = value;

				_tool.UpdateParameters(_toolVM.Parameters);

				OnPropertyChanged("Unit");
			}
		}

		public override string Error
		{
			get
			{
				switch (MinDistanceSource)
				{
				case ToleranceSource.FromField:
					return FieldsControlVM.Error;
				}

				return string.Empty;
			}
		}

		#endregion Properties
	}
}
