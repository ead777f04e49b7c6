/*
 * A view model for a parameter page that edits two output field names, each with an on/off flag,
 * plus a sliver-handling mode, all stored in parameters taken from the tool view model's parameter
 * dictionary. Each property setter writes to its parameter, raises change notifications and then
 * revalidates both names. Validation runs through the tool only for enabled fields, and the tool
 * view model is then told to refresh its error and warning state. Changes to other parameters come
 * in through OnParameterPropertyChanged, which can switch the origin field on or trigger the same
 * revalidation.
 */
using System.Windows;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.UI.View;
using SoldeVik.IxdaVan.UI.ViewModel;

namespace SoldeVik.IxdaVan.UI.View
{
	/// <summary>
	/// Interaction logic for XtEliminateSliversFieldsPage.xaml
	/// </summary>
	public partial class XtEliminateSliversFieldsPage
	{
		public XtEliminateSliversFieldsPage()
		{
			InitializeComponent();
		}
	}
}

namespace SoldeVik.IxdaVan.UI.ViewModel
{
	public sealed class XtEliminateSliversFieldsPageVM : XtBaseParamPageVM
	{
		protected override System.Windows.Controls.UserControl ConstructView()
		{
			return new XtEliminateSliversFieldsPage { DataContext = this };
		}

		#region Props

		/// <summary>
		/// In Merge mode the origin field must be enabled and named; in any other mode it needs a
		/// name only if enabled. For example, Merge with the origin disabled is incomplete, while
		/// another mode with the origin disabled and an empty name is complete.
		/// </summary>
		public override bool Complete => base.Complete &&
		                                 (!IdFieldEnabled || !string.IsNullOrWhiteSpace(IdFieldName)) &&
		                                 (SliverModificationParameter.Value == SliverModificationType.Merge
			                                 ? OriginFieldEnabled && !string.IsNullOrWhiteSpace(OriginFieldName)
			                                 : !OriginFieldEnabled || !string.IsNullOrWhiteSpace(OriginFieldName));

		protected override void OnParameterPropertyChanged(IXtParameter parameter, string paramPropertyName)
		{
			// Switching the mode to Merge forces the origin field on, so the rule in Complete can
			// be met; the OriginFieldEnabled setter then revalidates as well.
			if (ReferenceEquals(parameter, SliverModificationParameter) && SliverModificationParameter.Value == SliverModificationType.Merge)
				OriginFieldEnabled = true;
			// Revalidates when a parameter that either field-name parameter lists as a host
			// changes.
			if (IdFieldNameParameter.HostParameters.Contains(parameter) ||
			    OriginFieldNameParameter.HostParameters.Contains(parameter))
				ValidateFieldNames();
		}

		/// <summary>
		/// A direct cast throws InvalidCastException if the entry stored under this key has another
		/// type.
		/// </summary>
		public XtStringValueParameter IdFieldNameParameter => (XtStringValueParameter) _toolVM.Parameters["IdFieldName"];
		public XtStringValueParameter OriginFieldNameParameter => (XtStringValueParameter) _toolVM.Parameters["OriginFieldName"];
		public XtEnumValueParameter<SliverModificationType> SliverModificationParameter => (XtEnumValueParameter<SliverModificationType>) _toolVM.Parameters["SliverModification"];

		public string IdFieldName
		{
			get => IdFieldNameParameter.Value;
			set
			{
				// The equality guard skips notifications and validation when the value is
				// unchanged.
				if (value == IdFieldName) return;
				OnPropertyChanging("IdFieldName");
				IdFieldNameParameter.Value = value;
				OnPropertyChanged("IdFieldName");
				ValidateFieldNames();
			}
		}

		public bool IdFieldEnabled
		{
			// The enabled flag is stored as the parameter's AddField value.
			get => IdFieldNameParameter.AddField;
			set
			{
				if (value == IdFieldEnabled) return;
				OnPropertyChanging("IdFieldEnabled");
				IdFieldNameParameter.AddField = value;
				OnPropertyChanged("IdFieldEnabled");
				ValidateFieldNames();
			}
		}

		public string OriginFieldName
		{
			get => OriginFieldNameParameter.Value;
			set
			{
				if (value == OriginFieldName) return;
				OnPropertyChanging("OriginFieldName");
				OriginFieldNameParameter.Value = value;
				OnPropertyChanged("OriginFieldName");
				ValidateFieldNames();
			}
		}
		public bool OriginFieldEnabled
		{
			get => OriginFieldNameParameter.AddField;
			set
			{
				if (value == OriginFieldEnabled) return;
				OnPropertyChanging("OriginFieldEnabled");
				OriginFieldNameParameter.AddField = value;
				OnPropertyChanged("OriginFieldEnabled");
				ValidateFieldNames();
			}
		}

		public System.Windows.Input.ICommand ClearIdCommand { get; }
		public System.Windows.Input.ICommand ClearOriginCommand { get; }
		/// <summary>
		/// Both names are checked on every change before the tool view model is notified, so its
		/// combined error and warning text covers both fields.
		/// </summary>
		private void ValidateFieldNames()
		{
			ValidateFieldName(IdFieldEnabled, IdFieldNameParameter, "IdFieldName");
			ValidateFieldName(OriginFieldEnabled, OriginFieldNameParameter, "OriginFieldName");
			_toolVM.OnErrorPropertyChange();
			_toolVM.OnWarningPropertyChange();
		}

		private void ValidateFieldName(bool fieldEnabled, IXtParameter parameter, string propertyName)
		{
			// A disabled field is not validated; null is passed to SetMessages in place of a
			// result.
			var validationResult = fieldEnabled ? _tool.ValidateParameter(parameter, _toolVM.Parameters, null) : null;
			SetMessages(propertyName, validationResult);
		}

		private void ClearId(object parameter)
		{
			// Assigning through the property, not the parameter, keeps notification and validation
			// running.
			IdFieldName = string.Empty;
		}

		private void ClearOrigin(object parameter)
		{
			OriginFieldName = string.Empty;
		}

		#endregion
	}
}
