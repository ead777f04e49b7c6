/*
 * Pairs a NapDateTime with a CI_DateTypeCode. The parameterless constructor fills both with fresh
 * default instances, while the two-argument constructor stores the given references as they are,
 * null included.
 */
namespace Metadata.Standards.NAP.AL
{
    /// <summary>
    ///  CI_Date (kwaliteit.md)
    /// </summary>
    [System.Serializable]
    public class CI_Date
    {
        private NapDateTime _date;
        private Standards.NAP.General.CI_DateTypeCode _dateType;

        public CI_Date()
        {
            _date = new NapDateTime();
            _dateType = new Standards.NAP.General.CI_DateTypeCode();
        }

        public CI_Date(NapDateTime dateTime, Standards.NAP.General.CI_DateTypeCode code)
        {
            _date = dateTime;
            _dateType = code;
        }

        public NapDateTime Date { get { return _date; } set { _date = value; } }
        public Standards.NAP.General.CI_DateTypeCode DateType { get { return _dateType; } set { _dateType = value; } }
    }
}
