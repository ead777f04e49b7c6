/*
 * Abstract base for content information types, with no members; its protected constructor
 * restricts creation to subclasses.
 */
namespace Metadata.Standards.NAP.AL
{
    using Metadata.Standards.NAP.General;
    using System;

    [Serializable]
    public abstract class MD_ContentInformation
    {
        #region Protected Constructors

        protected MD_ContentInformation()
        {
        }

        #endregion Protected Constructors
    }
}
