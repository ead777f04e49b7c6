/*
 * Abstract base for temporal accuracy elements; its protected constructor lets only subclasses
 * create instances.
 */
namespace Metadata.Standards.NAP.AL
{
    using System;

    [Serializable]
    public abstract class DQ_TemporalAccuracy : DQ_Element
    {
        #region Protected Constructors

        protected DQ_TemporalAccuracy()
        {
        }

        #endregion Protected Constructors
    }
}
