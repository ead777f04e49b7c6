using System.Runtime.InteropServices;
using SoldeVik.MultipleLayouts.Extension;
using IxdaVan;

namespace SoldeVik.MultipleLayouts.Configuration
{
  /// <summary>
  /// Class MultipleLayoutsConfig.
  /// </summary>
  [Guid("2ad93ee7-58da-417d-8dff-1502b33871b5")]
  [ClassInterface(ClassInterfaceType.None)]
  [ComVisible(true)]
  public sealed class MultipleLayoutsConfig : IMultipleLayoutsConfig
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="MultipleLayoutsConfig"/> class.
    /// </summary>
    public MultipleLayoutsConfig()
    {
    }

    /// <summary>
    /// Gets or sets a value indicating whether this <see cref="MultipleLayoutsConfig"/> is enabled.
    /// </summary>
    /// <value><c>true</c> if enabled; otherwise, <c>false</c>.</value>
    public bool Enabled
    {
      get
      {
        var multipleLayoutsExtension = FindMultipleLayoutsExtension();

        if (multipleLayoutsExtension != null)
          return multipleLayoutsExtension.Enabled;

        return false;
      }
      set
      {
		var multipleLayoutsExtension = FindMultipleLayoutsExtension();

		if (multipleLayoutsExtension != null)
		  multipleLayoutsExtension.Enabled = value;
	  }
	}

    /// <summary>
    /// Indicates whether a message box warning about the map logic should be shown.
    /// </summary>
    public bool ShowMapLogicMessage
    {
      get { return MultipleLayoutsSettings.ShowMapLogicMessage; }
      set { MultipleLayoutsSettings.ShowMapLogicMessage = value; }
    }

    /// <summary>
    /// Finds the multiple layouts extension.
    /// </summary>
    /// <returns>IMultipleLayoutsExtension.</returns>
    private static IMultipleLayoutsExtension FindMultipleLayoutsExtension()
    {
      var application = ActualMultipleLayoutsExtension.AppContext?.FindExtension(ComIdentifiers2.LayoutsExtensionId);
      return application as IMultipleLayoutsExtension;
    }
  }
}
