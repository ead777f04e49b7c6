/*
 * Abstract base for every data quality element: it stores how a measure is named, identified and
 * described, how it was evaluated and when, and it holds at most one quantitative result and one
 * conformance result. The subclasses shown add no members of their own, so the subtype alone marks
 * the kind of quality that is measured. ToString picks a display label from the name list and
 * falls back to the description.
 */
namespace Metadata.Standards.NAP.AL
{
    using Metadata.Standards.NAP.AL;
    using Metadata.Standards.NAP.General;
    using MetadataEditor.Common;
    using MetadataEditor.Common.AL;
    using System;
    using System.Collections.Generic;

    [Serializable]
    public abstract class DQ_Element
    {
        private List<NapString> _nameOfMeasure;
        private MD_Identifier _measureIdentification;
        private NapString _measureDescription;
        private DQ_EvaluationMethodTypeCode _evaluationMethodType;
        private NapString _evaluationMethodDescription;
        private CI_Citation _evaluationProcedure;
        private List<NapDateTime> _dateTime;
        /// <summary>
        /// The quantitative and conformance results sit in separate fields, so an element can hold
        /// one of each, only one of them, or neither.
        /// </summary>
        private DQ_QuantitativeResult _qResult;
        private DQ_ConformanceResult _cResult;

        /// <summary>
        /// Returns the first entry of NameOfMeasure when the list has any, and otherwise the
        /// description; for names ["Error rate", "RMSE"] it gives "Error rate". NameOfMeasure must
        /// be set before this is called, since nothing in this class creates the list.
        /// </summary>
        public override string ToString()
        {
            if (_nameOfMeasure.Count > 0)
            {
                return (string)_nameOfMeasure[0];
            }
            return (string)_measureDescription;
        }

        #region Public Properties

        public List<NapString> NameOfMeasure
        {
            get { return _nameOfMeasure; }
            set { _nameOfMeasure = value; }
        }

        public MD_Identifier MeasureIdentification
        {
            get { return _measureIdentification; }
            set { _measureIdentification = value; }
        }

        public NapString MeasureDescription
        {
            get { return _measureDescription; }
            set { _measureDescription = value; }
        }

        public DQ_EvaluationMethodTypeCode EvaluationMethodType
        {
            get { return _evaluationMethodType; }
            set { _evaluationMethodType = value; }
        }

        public NapString EvaluationMethodDescription
        {
            get { return _evaluationMethodDescription; }
            set { _evaluationMethodDescription = value; }
        }

        public CI_Citation EvaluationProcedure
        {
            get { return _evaluationProcedure; }
            set { _evaluationProcedure = value; }
        }

        public List<NapDateTime> DateTime
        {
            get { return _dateTime; }
            set { _dateTime = value; }
        }

        public DQ_QuantitativeResult QResult
        {
            get { return _qResult; }
            set { _qResult = value; }
        }

        public DQ_ConformanceResult CResult
        {
            get { return _cResult; }
            set { _cResult = value; }
        }

        #endregion Public Properties
    }
}
