/*
 * Describes a subtype by an integer code and a name, together with its own list of fields.
 */
using System;
using System.Collections.Generic;

namespace SoldeVik.IxdaVan.Core
{
    public class Subtype
    {
        #region private fields

        int _code;
        String _name;
        IList<Field> _fields;

        #endregion

        #region constructor

        /// <summary>
        /// The field list is created here and has a private setter, so callers add fields to this
        /// list instead of replacing it.
        /// </summary>
        public Subtype()
            : base()
        {
            Fields = new List<Field>();
        }

        #endregion

        #region public properties

        public int Code
        {
            get { return _code; }
            set { _code = value; }
        }

        public String Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public IList<Field> Fields
        {
            get { return _fields; }
            private set { _fields = value; }
        }
        #endregion
    }
}
