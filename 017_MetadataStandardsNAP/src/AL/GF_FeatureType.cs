/*
 * Feature type reference that adds nothing to ObjectReference and only calls its parameterless
 * constructor.
 */
namespace Metadata.Standards.NAP.AL
{
    using Metadata.Standards.NAP.General;
    using System;
    using SoldeVik;

    [Serializable]
    public class GF_FeatureType : ObjectReference
    {
        public GF_FeatureType()
            : base()
        {
        }
    }
}
