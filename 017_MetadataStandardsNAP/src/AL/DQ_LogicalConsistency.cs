/*
 * Abstract base for logical consistency elements; its protected constructor lets only subclasses
 * create instances.
 */
namespace Metadata.Standards.NAP.AL
{
    using System;

    [Serializable]
    public abstract class DQ_LogicalConsistency : DQ_Element
    {
        #region Protected Constructors

        protected DQ_LogicalConsistency()
        {
        }

        #endregion Protected Constructors
    }
}
