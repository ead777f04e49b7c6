/*
 * Holds ordering details for a resource: fees, planned available date, ordering instructions and
 * turnaround. SV_ServiceIdentification refers to it as AccessProperties. No constructor is
 * declared, so every field starts null, and readers must check for null before converting a field
 * to text.
 */
using System;

namespace Metadata.Standards.NAP.AL
{
    [Serializable]
    public class MD_StandardOrderProcess
    {
        private NapString _fees;
        private NapDateTime _plannedAvailableDateTime;
        private NapString _orderingInstructions;
        private NapString _turnaround;

        public NapString Fees
        {
            get { return _fees; }
            set { _fees = value; }
        }
        public NapDateTime PlannedAvailableDateTime
        {
            get { return _plannedAvailableDateTime; }
            set { _plannedAvailableDateTime = value; }
        }
        public NapString OrderingInstructions
        {
            get { return _orderingInstructions; }
            set { _orderingInstructions = value; }
        }
        public NapString Turnaround
        {
            get { return _turnaround; }
            set { _turnaround = value; }
        }
    }
}
