/*
 * Holds the state of a dialog for adding a hyperlink that points either to a document or to a URL,
 * and raises change notifications so a bound view can follow it. The selected link type decides
 * which of the two text values IsEmpty checks. SetHyperlinkTypeCommand switches the type from a
 * command parameter, while SelectDocumentCommand asks a DocumentDialogRequested subscriber for a
 * path and stores it in DocumentLink. Both commands are created on first access and reused
 * afterwards.
 */
using System.Windows.Input;
using SoldeVik.IxdaVan.UI.Common;
using SoldeVik.IxdaVan.UI.ViewModel.IdentifyPro;
using SoldeVik.IxdaVan.Tools.IdentifyPro.Hyperlinks;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    /// <summary>
    /// ViewModel for the XtAddHyperlinkWindow XAML dialog
    /// </summary>
    public sealed class XtAddHyperlinkWindowViewModel : XtBaseVM
    {
        /// <summary>
        /// The subscriber supplies the file path; it is called with null as the first argument and
        /// a title string, and a null or blank result counts as no selection.
        /// </summary>
        public event OpenFileDialog DocumentDialogRequested;

        private HyperlinkType _hyperlinkType = HyperlinkType.Document;
        public HyperlinkType HyperlinkType
        {
            get
            {
                return _hyperlinkType;
            }
            set
            {
                // Unchanged values raise nothing; a real change also raises IsEmpty, because its
                // result depends on the type.
                if (_hyperlinkType == value)
                {
                    return;
                }

                OnPropertyChanging("HyperlinkType");
                _hyperlinkType = value;
                OnPropertyChanged("HyperlinkType");
                OnPropertyChanged("IsEmpty");
            }
        }

        private string _documentLink;
        public string DocumentLink
        {
            get
            {
                return _documentLink;
            }
            set
            {
                // There is no equality check here, so assigning the same value still raises both
                // notifications.
                _documentLink = value;
                OnPropertyChanged("DocumentLink");
                OnPropertyChanged("IsEmpty");
            }
        }

        private string _url;
        public string URL
        {
            get
            {
                return _url;
            }
            set
            {
                _url = value;
                OnPropertyChanged("URL");
                OnPropertyChanged("IsEmpty");
            }
        }

        public bool IsEmpty
        {
            get
            {
                // Only the field for the current type is checked: with type URL and URL set to "
                // ", this returns true even when DocumentLink holds a path.
                switch (_hyperlinkType)
                {
                    case HyperlinkType.URL:
                        if (string.IsNullOrWhiteSpace(URL))
                        {
                            return true;
                        }
                        break;
                    case HyperlinkType.Document:
                        return string.IsNullOrWhiteSpace(DocumentLink);
                }
                // Any type value other than the two handled cases counts as not empty.
                return false;
            }
        }


        private ICommand _setHyperlinkTypeCommand;
        public ICommand SetHyperlinkTypeCommand
        {
            get
            {
                return _setHyperlinkTypeCommand
                    ?? (_setHyperlinkTypeCommand = new RelayCommand(param =>
                        {
                            try
                            {
                                // A null parameter or one that is not a boxed HyperlinkType throws
                                // on the cast, and the empty catch leaves the type unchanged.
                                HyperlinkType = (HyperlinkType) param;
                            }
                            catch { }
                        }));
            }
        }

        private ICommand _selectDocumentCommand;
        public ICommand SelectDocumentCommand
        {
            get
            {
                return _selectDocumentCommand
                    ?? (_selectDocumentCommand = new RelayCommand(param =>
                        {
                            try
                            {
                                // Choose a document from the file system.
                                var openDialogHandler = DocumentDialogRequested;
                                // Without a subscriber the path is null, so the command returns
                                // without touching DocumentLink.
                                var path = (openDialogHandler == null
                                        ? null
                                        : openDialogHandler(null, IdentifyProResources.IdentifyPro_Hyperlinks_AddDocument_DialogTitle));
                                if (string.IsNullOrWhiteSpace(path))
                                {
                                    return;
                                }

                                // Set the document path on the object.
                                DocumentLink = path;
                            }
                            catch { }
                        }));
            }
        }
    }
}
