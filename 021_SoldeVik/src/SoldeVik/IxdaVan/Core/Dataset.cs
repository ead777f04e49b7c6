/*
 * Holds a named dataset description made of a list of fields and a list of subtypes.
 */
using System.Collections.Generic;

namespace SoldeVik.IxdaVan.Core
{
    public class Dataset
    {
        #region private fields 

        private string _name;
        private IList<Field> _fields;
        private IList<Subtype> _subtypes;

        #endregion

        #region constructor

        /// <summary>
        /// Both lists are created here and their setters are private, so callers fill the existing
        /// lists in place and never see them null after construction.
        /// </summary>
        public Dataset()
        {
            Fields = new List<Field>();
            Subtypes = new List<Subtype>();
        }

        #endregion

        #region public properties

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public IList<Field> Fields
        {
            get { return _fields; }
            private set { _fields = value; }

        }

        public IList<Subtype> Subtypes
        {
            get { return _subtypes; }
            private set { _subtypes = value; }
        }



        #endregion

    }
}
