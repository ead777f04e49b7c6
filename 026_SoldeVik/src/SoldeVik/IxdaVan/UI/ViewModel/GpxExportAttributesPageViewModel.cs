using System.ComponentModel;
using System.Linq.Expressions;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.UI.Properties;
using SoldeVik.IxdaVan.UI.View;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
  public sealed class GpxExportAttributesPageViewModel : XtBaseParamPageVM
  {
    #region Private Fields

    private readonly XtFeatureLayerParameter _fileParameter;

    #endregion Private Fields

    #region Constructors

    /// <summary>
    /// Constructor to initialize page control for GPX Attributes
    /// </summary>
    /// <param name="tool">Current tool</param>
    /// <param name="toolVM">Current tool View Model</param>
    /// <param name="inFile">GPX file</param>
    /// <param name="parameter">GPX parameters Attributes</param>
    /// <param name="enumAttrType">Boolean for creating additional attributes</param>
    public GpxExportAttributesPageViewModel(IXtTool tool, XtBaseToolVM toolVM, XtFeatureLayerParameter inFile, XtParametersParameter<GPXAttributeTypes> parameter, XtBooleanValueParameter enumAttrType)
      : base(tool, toolVM, parameter.Name)
    {
      _title = parameter.DisplayName;
      _fileParameter = inFile;
      ParametersSelectorVM = new XtParametersSelectorVM<GPXAttributeTypes>(tool, toolVM, parameter)
      {
        ParameterNameColumnHeader = Resources.XtKmlAttributesPage_AttributeNameColumnHeader,
        SelectAll = true
      };
      enumAttrType.PropertyChanged += Parameter_PropertyChanged;
      AddAdditionalAttributesParameter = enumAttrType;
    }

    private void Parameter_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      if (e.PropertyName == "Value")
      {
        this.OnPropertyChanged(() => AddAdditionalAttributesLabel);
      }
    }

    #endregion Constructors

    #region Public Properties

    /// <summary>
    /// Gets or sets a value indicating whether [add additional attributes].
    /// </summary>
    /// <value><c>true</c> if [add additional attributes]; otherwise, <c>false</c>.</value>
    public bool AddAdditionalAttributes
    {
      get { return AddAdditionalAttributesParameter.Value; }
      set
      {
        this.OnPropertyChanging(() => AddAdditionalAttributes);
        AddAdditionalAttributesParameter.Value = value;
        this.OnPropertyChanged(() => AddAdditionalAttributes);
      }
    }

    /// <summary>
    /// Gets the add additional attributes label.
    /// </summary>
    /// <value>The add additional attributes label.</value>
    public string AddAdditionalAttributesLabel
    {
      get
      {
        var label = AddAdditionalAttributesParameter.Label;
        return string.IsNullOrWhiteSpace(label) ? AddAdditionalAttributesParameter.DisplayName : label;
      }
    }

    /// <summary>
    /// Gets the add additional attributes parameter.
    /// </summary>
    /// <value>The add additional attributes parameter.</value>
    public XtBooleanValueParameter AddAdditionalAttributesParameter { get; }

    /// <summary>
    /// Gets the error message for this instance.
    /// </summary>
    /// <value>The error message.</value>
    public override string Error
    {
      get { return ParametersSelectorVM.Error; }
    }

    /// <summary>
    /// Gets the warning message for this instance.
    /// </summary>
    /// <value>The warning message.</value>
    public override string Warning
    {
      get { return ShowWarnings ? ParametersSelectorVM.Warning : string.Empty; }
    }

    /// <summary>
    /// Gets the VM for selecting additional parameters
    /// </summary>
    public XtParametersSelectorVM<GPXAttributeTypes> ParametersSelectorVM { get; }

    #endregion Public Properties

    #region XtBaseParamPageVM Members

    /// <summary>
    /// Constructs the view.
    /// </summary>
    /// <returns></returns>
    protected override System.Windows.Controls.UserControl ConstructView()
    {
      return new XtGpxExportAttributesPage { DataContext = this };
    }

    /// <summary>
    /// Disposes the specified disposing.
    /// </summary>
    /// <param name="disposing">if set to <c>true</c> clean up all managed resources.</param>
    protected override void Dispose(bool disposing)
    {
      if (!IsDisposed && disposing)
      {
        if (ParametersSelectorVM != null)
          ParametersSelectorVM.Dispose();
      }
      base.Dispose(disposing);
    }

    #endregion XtBaseParamPageVM Members
  }
}
