using IxdaVan.Security.Data;

namespace MetadataEditor.Common.AL
{
    public abstract partial class MetadataManagerBase
    {
        /// <summary>
        /// Loads the document with the key (its password known) that its protected nodes are read and written with.
        /// </summary>
        internal void SetXml(string xmlContents, SecurityData securityData)
        {
            SetXml(xmlContents);
            if (securityData != null)
            {
                _securityData = securityData;
            }
        }
    }
}
