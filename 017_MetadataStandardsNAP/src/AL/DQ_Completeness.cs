/*
 * Abstract base for completeness quality elements; its protected constructor lets only subclasses
 * create instances.
 */
namespace Metadata.Standards.NAP.AL
{
    using System;

    [Serializable]
    public abstract class DQ_Completeness : DQ_Element
    {
        #region Protected Constructors

        protected DQ_Completeness()
        {
        }

        #endregion Protected Constructors
    }
}
