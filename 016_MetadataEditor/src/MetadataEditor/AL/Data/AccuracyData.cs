/*
 * Holds one accuracy record that can be serialized: a string value, Attraccr, and a list of nested
 * Attribute entries, each holding two strings. Both constructors set every string to empty and
 * create an empty list, so a new instance returns no nulls until a setter stores one.
 */
using System.Collections.Generic;
using MetadataEditor.Common.AL.Data;

namespace MetadataEditor.AL.Data
{
    [System.Serializable]
    public class AccuracyData : AbstractData
    {
        private string _attraccr;
        private IList<Attribute> _qattracc;

        public AccuracyData()
        {
            _attraccr = string.Empty;
            _qattracc = new List<Attribute>();
        }

        public string Attraccr
        {
            get { return _attraccr; }
            set { _attraccr = value; }
        }

        /// <summary>
        /// The setter swaps the list reference itself, so code still holding the old list keeps
        /// editing that old instance.
        /// </summary>
        public IList<Attribute> Qattracc
        {
            get { return _qattracc; }
            set { _qattracc = value; }
        }

        /// <summary>
        /// The nested type carries its own Serializable mark because the attribute on AccuracyData
        /// does not apply to nested types.
        /// </summary>
        [System.Serializable]
        public class Attribute
        {
            private string _attraccv;
            private string _attracce;

            public Attribute()
            {
                _attracce = string.Empty;
                _attraccv = string.Empty;
            }

            public string Attraccv
            {
                get { return _attraccv; }
                set { _attraccv = value; }
            }

            public string Attracce
            {
                get { return _attracce; }
                set { _attracce = value; }
            }
        }
    }
}
