/*
 * Holds a fixed name and value for display, outside any table row, and turns the value into text
 * with an optional format and suffix. The alias always equals the name, and the attribute starts
 * visible. Every schema and edit member returns a constant: no subtypes, domains or length, index
 * -1, never editable or dirty, with a Discard that does nothing. Only the value and the visibility
 * can change after construction.
 */
using System;
using IxdaVan;

namespace SoldeVik.IxdaVan.Tools.IdentifyPro.Attributes
{
    public class XtSimpleAttribute : IXtAttribute
    {
        private readonly string _alias;
        private readonly string _format;
        private readonly string _name;
        private readonly string _postfix;
        private readonly object _row;
        private object _value;
        private bool _isVisible;

        /// <summary>
        /// The format and postfix are optional and stay null when omitted.
        /// </summary>
        public XtSimpleAttribute(string name, object value, string format = null, string postfix = null)
        {
            _name = name;
            _value = value;
            _format = format;
            _postfix = postfix;
            _alias = name;

            IsVisible = true;
        }

        public string Alias { get { return _alias; } }
        public string Name { get { return _name; } }
        public object Value
        {
            get { return _value; }
            set
            {
                _value = value;
            }
        }

        public object Row { get { return _row; } }

        /// <summary>
        /// When a format is given, it is spliced into a composite format item, so it must start
        /// with ':' or ','. For example, ":N2" builds "{0:N2}" and turns 3.14159 into "3.14" under
        /// the current culture.
        /// </summary>
        public string GetValueAsText(bool formatted = true)
        {
            var result = string.Empty;
            var value = Value;

            if (!value.DBNull())
            {
                if (formatted)
                {
                    // A formatted request with no format falls back to ToString.
                    if (!string.IsNullOrEmpty(_format))
                    {
                        result = string.Format("{0" + _format + "}", value);
                    }
                else
                    {
                        result = value.ToString();
                    }
                }
                else
                {
                    result = value.ToString();
                }
            }
            else
            {
                result = string.Empty;
            }

            // The postfix is appended even when the value is DBNull, so an empty value with
            // postfix " m" yields " m".
            if (!string.IsNullOrEmpty(_postfix))
                result += _postfix;

            return result;
        }

        public int Length { get { return 0; } }
        public bool HasSubtypes { get { return false; } }
        public SubtypeCatalog Subtypes { get { return null; } }

        public bool HasRange { get { return false; } }
        public RangeDomain Range { get { return null; } }
        public bool HasCodedValues { get { return false; } }
        public CodedValueDictionary CodedValues { get { return null; } }
        public int Index { get { return -1; } }
        public bool IsEditable { get { return false; } }
        public bool IsDirty { get { return false; } }

        public bool IsVisible
        {
            get { return _isVisible; }
            set { _isVisible = value; }
        }

        public XtAttributeType Type { get { return XtAttributeType.Unknown; } }
        public bool IsJoined { get { return false; } }
        public bool IsRelateKey { get { return false; } }
        public void Discard() { }
    }
}
