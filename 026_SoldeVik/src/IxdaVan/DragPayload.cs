/*
 * Holds the data a drag carries: a string-keyed value map that is created on first access and also
 * exposed through IDraggedData, a free-form tag, and a string-keyed error map also created on
 * first access.
 */
using System;
using System.Collections.Generic;
using BriteTra.UI.Common.DragAndDrop;

namespace IxdaVan
{
    internal class DragPayload : IDraggedData
    {
        #region IDraggedData implementation

        public Dictionary<string, object> Values => values ?? (values = new Dictionary<string, object>());

        IDictionary<string, object> IDraggedData.Values => Values;

        #endregion

        public object Tag { get; set; }

        public Dictionary<string, Exception> Errors => _errors ?? (_errors = new Dictionary<string, Exception>());

        private Dictionary<string, Exception> _errors;
        private Dictionary<string, object> values;
    }
}
