/*
 * Plain data holder for a field that carries only its name, with no checks on the value assigned.
 */
using System;

namespace SoldeVik.IxdaVan.Core
{
    public class Field
    {

        #region private fields

        private String _name;

        #endregion

        #region constructor

        public Field()
            : base()
        {
        }

        #endregion

        #region public properties

        public String Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
            }
        }

        #endregion
    }
}
