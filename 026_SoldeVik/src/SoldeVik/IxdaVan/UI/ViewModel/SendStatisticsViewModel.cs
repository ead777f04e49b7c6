/*
 * Holds an XML text for a statistics dialog and a background-mode flag. The text is parsed into an
 * XmlDocument lazily, on first read of XmlDocument. The flag raises PropertyChanging and
 * PropertyChanged through names resolved once from a property expression.
 */
using System.Linq.Expressions;
using System.Xml;
using SoldeVik.Utils.Configurator;
using SoldeVik.IxdaVan.Utilities;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public class SendStatisticsViewModel : XtBaseVM
    {
        private readonly string _xmlContents;
        private XmlDocument _xmlDocument;
        private bool _sendStatisticsInBackgroundMode;

        public SendStatisticsViewModel() { }

        public SendStatisticsViewModel(string xmlContents)
        {
            _xmlContents = xmlContents;
        }

        #region props

        /// <summary>
        /// Parses _xmlContents on first access and returns the same cached instance afterwards, so
        /// later edits to the document persist across reads.
        /// </summary>
        public XmlDocument XmlDocument
        {
            get
            {
                if (_xmlDocument == null)
                {
                    _xmlDocument = new XmlDocument();
                    _xmlDocument.LoadXml(_xmlContents);
                }

                return _xmlDocument;
            }
        }

        public bool SendStatisticsInBackgroundMode
        {
            get { return _sendStatisticsInBackgroundMode; }
            set
            {
                // Assigning the current value raises no notifications; otherwise PropertyChanging
                // fires before the store and PropertyChanged after.
                if (_sendStatisticsInBackgroundMode != value)
                {
                    OnPropertyChanging(PropertyNames.SendStatisticsInBackgroundModeProperty);
                    _sendStatisticsInBackgroundMode = value;
                    OnPropertyChanged(PropertyNames.SendStatisticsInBackgroundModeProperty);
                }
            }
        }

        #endregion

        /// <summary>
        /// The name comes from a lambda, so a property rename stays in sync without string
        /// literals.
        /// </summary>
        private static class PropertyNames
        {
            public static readonly string SendStatisticsInBackgroundModeProperty = ReflectionUtils.GetPropertyName<SendStatisticsViewModel, bool>(_ => _.SendStatisticsInBackgroundMode);
        }
    }
}
