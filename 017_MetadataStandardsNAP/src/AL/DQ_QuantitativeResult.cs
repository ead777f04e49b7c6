/*
 * Holds a quantitative quality result as a list of value strings, together with a value type, a
 * unit and an error statistic.
 */
namespace Metadata.Standards.NAP.AL
{
    using Metadata.Standards.NAP.General;
    using System;
    using System.Collections.Generic;

    [Serializable]
    public class DQ_QuantitativeResult
    {
        private string _valueType;
        private string _valueUnit;
        private NapString _errorStatistic;
        private List<string> _value;

        /// <summary>
        /// Joins the first value and the unit with a space, so Value ["2.5", "3.1"] and unit "m"
        /// give "2.5 m"; any later values are left out. With no values it returns the unit alone,
        /// which is null after the constructor.
        /// </summary>
        public override string ToString()
        {
            if (_value.Count > 0)
            {
                return _value[0] + " " + _valueUnit;
            }
            return _valueUnit;
        }

        #region Constructors

        /// <summary>
        /// Type and unit start null, while the value list and the error statistic start as fresh
        /// empty objects, so ToString can read Count at once.
        /// </summary>
        public DQ_QuantitativeResult()
        {
            _valueType = null;
            _valueUnit = null;
            _value = new List<string>();
            _errorStatistic = new NapString();
        }

        #endregion Constructors

        #region Public Properties

        public string ValueType
        {
            get { return _valueType; }
            set { _valueType = value; }
        }

        public string ValueUnit
        {
            get { return _valueUnit; }
            set { _valueUnit = value; }
        }

        public NapString ErrorStatistic
        {
            get { return _errorStatistic; }
            set { _errorStatistic = value; }
        }

        public List<string> Value
        {
            get { return _value; }
            set { _value = value; }
        }

        #endregion Public Properties
    }
}
