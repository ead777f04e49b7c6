using IxdaVan.Security.Data;

namespace MetadataEditor.Common.AL
{
    /// <summary>
    /// Reads and changes a metadata document's protection without an editor, through the active standard's manager;
    /// written from its callers (the synchronize extension decrypts a document to synchronize it, then encrypts it
    /// again with the same key).
    /// </summary>
    public static class SimpleMetadataManager
    {
        /// <summary>The document's key (no password), or null when nothing in it is protected.</summary>
        public static SecurityData GetSecurityData(string xml)
        {
            return Load(null, xml, null).GetSecurityData();
        }

        public static string GetDecryptedXml(string name, string xml, SecurityData securityData)
        {
            return Load(name, xml, securityData).GetUnprotectedXml();
        }

        /// <summary>Encrypts again the nodes that were decrypted (marked to be encrypted).</summary>
        public static string GetEncryptedXml(string xml, SecurityData securityData)
        {
            return Load(null, xml, securityData).GetXml();
        }

        private static MetadataManagerBase Load(string name, string xml, SecurityData securityData)
        {
            MetadataManagerBase manager = MetadataManagerCreator.CreateMetadataManager();
            manager.ItemName = name;
            manager.SetXml(xml, securityData);
            return manager;
        }
    }
}
