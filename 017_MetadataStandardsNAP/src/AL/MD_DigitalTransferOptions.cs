/*
 * Describes how data is handed over: distribution unit text, a transfer size as NapReal, a list of
 * online resources and one offline medium. No constructor creates anything, so OnLine and
 * UnitsOfDistribution start null and the other two keep their type defaults.
 */
using System.Collections.Generic;

namespace Metadata.Standards.NAP.AL
{
    /// <summary>
    ///  MD_DigitalTransferOptions (identificatie.md)
    /// </summary>
    [System.Serializable]
    public class MD_DigitalTransferOptions
    {
        private NapString _unitsOfDistribution;
        private NapReal _transferSize;
        private List<CI_OnlineResource> _onLine;
        private MD_Medium _offLine;

        public NapString UnitsOfDistribution { get { return _unitsOfDistribution; } set { _unitsOfDistribution = value; } }
        public NapReal TransferSize { get { return _transferSize; } set { _transferSize = value; } }
        public List<CI_OnlineResource> OnLine { get { return _onLine; } set { _onLine = value; } }
        public MD_Medium OffLine { get { return _offLine; } set { _offLine = value; } }
    }
}
