using System.Collections.Generic;

namespace SoldeVik.IxdaVan.UI.Common.DragAndDrop
{
    public class DraggedData : IDraggedData
    {
        private Dictionary<string, System.Exception> _exceptions;

        private Dictionary<string, object> _values;

        private object _tag;

        /// <summary>
        /// Values to send to drop event.
        /// </summary>
        public Dictionary<string, object> Values
        {
            get
            {
                return _values ??
                    (_values = new Dictionary<string, object>());
            }
        }

        /// <summary>
        /// Values to send to drop event.
        /// </summary>
        IDictionary<string, object> IDraggedData.Values
        {
            get
            {
                return this.Values;
            }
        }

        public object Tag
        {
            get
            {
                return _tag;
            }
            set
            {
                _tag = value;
            }
        }

        /// <summary>
        /// Exceptions raised by source during requested format retrieval. Dictionary keys are format
        /// identifiers, values are exceptions raised.
        /// </summary>
        public Dictionary<string, System.Exception> Exceptions
        {
            get
            {
                return _exceptions ??
                    (_exceptions = new Dictionary<string, System.Exception>());
            }
        }
    }
}
