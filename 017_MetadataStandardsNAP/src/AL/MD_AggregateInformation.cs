/*
 * Links to an aggregate dataset through a citation and an identifier, and records the association
 * type and the initiative type as two General code types. No constructor is defined, so all four
 * fields keep their type defaults until set. The fields name Standards.NAP.General types while the
 * properties name General types; the getters and setters only compile because both resolve to the
 * same types.
 */
namespace Metadata.Standards.NAP.AL
{
    /// <summary>
    ///  MD_AggregateInformation (identificatie.md)
    /// </summary>
    [System.Serializable]
    public class MD_AggregateInformation
    {
        private CI_Citation _aggregateDataSetName;
        private MD_Identifier _aggregateDataSetIdentifier;
        private Standards.NAP.General.DS_AssociationTypeCode _associationType;
        private Standards.NAP.General.DS_InitiativeTypeCode _initiativeType;

        public CI_Citation AggregateDataSetName { get { return _aggregateDataSetName; } set { _aggregateDataSetName = value; } }
        public MD_Identifier AggregateDataSetIdentifier { get { return _aggregateDataSetIdentifier; } set { _aggregateDataSetIdentifier = value; } }
        public General.DS_AssociationTypeCode AssociationType { get { return _associationType; } set { _associationType = value; } }
        public General.DS_InitiativeTypeCode InitiativeType { get { return _initiativeType; } set { _initiativeType = value; } }
    }
}
