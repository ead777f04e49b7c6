/*
 * Abstract base for positional accuracy elements; its protected constructor lets only subclasses
 * create instances.
 */
namespace Metadata.Standards.NAP.AL
{
    using System;

    [Serializable]
    public abstract class DQ_PositionalAccuracy : DQ_Element
    {
        #region Protected Constructors

        protected DQ_PositionalAccuracy()
        {
        }

        #endregion Protected Constructors
    }
}
