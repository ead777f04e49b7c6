using System.ComponentModel;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
  /// <summary>
  /// Opened document information.
  /// </summary>
  internal sealed class OpenedDocument : INotifyPropertyChanged
  {
    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="OpenedDocument"/> class.
    /// </summary>
    public OpenedDocument()
    {
      DocumentName = Properties.Resources.XtMxdInfo_CurrentDocumentName;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="OpenedDocument"/> class.
    /// </summary>
    /// <param name="documentName">Name of the document.</param>
    /// <param name="documentPath">The document path.</param>
    public OpenedDocument(string documentName, string documentPath)
    {
      DocumentName = documentName;
      DocumentPath = documentPath;
    }

    #endregion Constructors

    #region INotifyPropertyChanged Members

    /// <summary>
    /// Occurs when a property value changes.
    /// </summary>
    public event PropertyChangedEventHandler PropertyChanged;

    #endregion INotifyPropertyChanged Members

    #region Public Properties

    /// <summary>
    /// Gets or sets the name of the document.
    /// </summary>
    /// <value>The name of the document.</value>
    public string DocumentName { get; set; }

    /// <summary>
    /// Gets or sets the document path.
    /// </summary>
    /// <value>The document path.</value>
    public string DocumentPath { get; set; }

    /// <summary>
    /// Gets a value indicating whether this instance is current ArcMap document.
    /// </summary>
    /// <value>
    /// <c>true</c> if this instance is current ArcMap document; otherwise, <c>false</c>.
    /// </value>
    public bool IsCurrentArcMapDocument
    {
      get
      {
        return DocumentName.Equals(Properties.Resources.XtMxdInfo_CurrentDocumentName, System.StringComparison.Ordinal);
      }
    }

    #endregion Public Properties

    #region Protected Methods

    /// <summary>
    /// Called when [property changed].
    /// </summary>
    /// <param name="propertyName">Name of the property.</param>
    protected void OnPropertyChanged(string propertyName)
    {
      PropertyChangedEventHandler handler = PropertyChanged;
      if (handler == null) return;
      handler(this, new PropertyChangedEventArgs(propertyName));
    }

    #endregion Protected Methods
  }
}
