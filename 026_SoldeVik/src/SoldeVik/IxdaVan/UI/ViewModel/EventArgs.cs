/*
 * Event argument types that each carry one payload, or a message and an optional exception, for
 * view-model events. Each stores the reference given to its constructor in a readonly field and
 * exposes it through a get-only property. None of them checks for null or copies its input.
 */
using System;
using System.Collections.Generic;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Tools.IdentifyPro;
using SoldeVik.IxdaVan.Tools.IdentifyPro.Attributes;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public class AttributesEventArgs : EventArgs
    {
        /// <summary>
        /// The caller's array itself is kept, so changes made to its elements later are visible to
        /// handlers.
        /// </summary>
        private readonly IXtAttribute[] _attrs;

        public AttributesEventArgs(IXtAttribute[] attrs)
        {
            _attrs = attrs;
        }

        public IXtAttribute[] Attributes
        {
            get { return _attrs; }
        }
    }

    public class AttributeEventArgs : EventArgs
    {
        private readonly IXtAttribute _attr;

        public AttributeEventArgs(IXtAttribute attr)
        {
            _attr = attr;
        }

        public IXtAttribute Attribute
        {
            get { return _attr; }
        }
    }

    public class AttributeValueEventArgs : EventArgs
    {
        private readonly IXtAttributeValue _val;

        public AttributeValueEventArgs(IXtAttributeValue val)
        {
            _val = val;
        }

        public IXtAttributeValue Value
        {
            get { return _val; }
        }
    }

    public class ErrorEventArgs : EventArgs
    {
        private readonly string _message;
        private readonly Exception _exception;

        /// <summary>
        /// With this constructor Exception stays null, so handlers must allow for a missing
        /// exception.
        /// </summary>
        public ErrorEventArgs(string message)
        {
            _message = message;
        }

        /// <summary>
        /// Chains to the message-only constructor so that the message is stored in one place.
        /// </summary>
        public ErrorEventArgs(string message, Exception exception)
            : this(message)
        {
            _exception = exception;
        }

        public string Message
        {
            get { return _message; }
        }

        public Exception Exception
        {
            get { return _exception; }
        }
    }

    public class SpatialReferenceEventArgs : EventArgs
    {
        private readonly IXtSpatialReference _sr;

        public SpatialReferenceEventArgs(IXtSpatialReference sr)
        {
            _sr = sr;
        }

        public IXtSpatialReference SpatialReference
        {
            get { return _sr; }
        }
    }

    public class TocItemEventArgs : EventArgs
    {
        private readonly IXtTocItem _tocItem;

        public TocItemEventArgs(IXtTocItem tocItem)
        {
            _tocItem = tocItem;
        }

        public IXtTocItem TocItem
        {
            get { return _tocItem; }
        }
    }

    public class HighlightEventArgs : EventArgs
    {
        /// <summary>
        /// Stored as given without enumeration, so a deferred sequence is evaluated only when a
        /// handler iterates it, and again on each iteration.
        /// </summary>
        private readonly IEnumerable<ISpatialObject> _objects;

        public HighlightEventArgs(IEnumerable<ISpatialObject> objects)
        {
            _objects = objects;
        }

        public IEnumerable<ISpatialObject> Objects
        {
            get { return _objects; }
        }
    }
}
