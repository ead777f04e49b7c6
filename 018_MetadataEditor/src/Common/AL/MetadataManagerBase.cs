/*
 * Holds one metadata XmlDocument and manages per-node encryption of its contents, the stored key
 * data and a change-history log. The Encrypt attribute on each element tracks its state: True
 * means its content was replaced by a base64 ciphertext child, DirtyTrue means it holds plaintext
 * that GetXml will encrypt, and no attribute means plain data. DecryptNode and DecryptAllNodes
 * turn True into DirtyTrue, and EncryptDocumentNodes, run by GetXml and Save, turns DirtyTrue back
 * into True with a key from SecurityManager, showing message boxes when it cannot get one. SetXml
 * replaces the document and reloads the key data stored in it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using MetadataEditor.AL.Data;
using MetadataEditor.Common.Properties;
using SoldeVik.IxdaVan.Logging;
using IxdaVan.Security.Cryptography;
using IxdaVan.Security.Data;

namespace MetadataEditor.Common.AL
{
    /// <summary>
    /// Defines functionality that's used by the different metadata managers
    /// and provides common functions.
    /// </summary>
    [Serializable]
    public abstract partial class MetadataManagerBase
    {
        /// <summary>
        /// Marks an element holding decrypted plaintext that waits to be encrypted again;
        /// bool.TryParse rejects this value, which is how DecryptNode tells it apart from True and
        /// False.
        /// </summary>
        internal const string _DIRTY_TRUE = "DirtyTrue";
        internal const string _SECURITY_ATTRIBUTE = "Encrypt";
        internal const string _SECURITY_XML_ELEMENT_NAME = "EncryptedElement";
        private XmlDocument _document;
        /// <summary>
        /// Set once a key cannot be obtained while decrypting; afterwards DecryptNode throws on
        /// every marked node and EncryptDocumentNodes does nothing, until SetXml clears it.
        /// </summary>
        private bool _hasNotDecryptedData;
        private SecurityManager _sm = new SecurityManager();
        /// <summary>
        /// Name, hint and salt read from the document, plus the password once known; null until a
        /// loaded document holds key data or a new key is created.
        /// </summary>
        private SecurityData _securityData;

        protected MetadataManagerBase()
        {
            _document = new XmlDocument();
            // Clearing the resolver stops the document from fetching external DTDs or entities.
            _document.XmlResolver = null;

            XmlDeclaration declaration =
                _document.CreateXmlDeclaration("1.0", "UTF-16", null); //$NON-NLS-1$ //$NON-NLS-2$
            _document.AppendChild(declaration);
            // A placeholder document element, so a new manager always has a DocumentElement; the
            // first CreateNode on the document moves it into a comment.
            XmlNode root = _document.CreateNode(XmlNodeType.Element, "root", null); //$NON-NLS-1$
            _document.AppendChild(root);
        }

        public abstract MetadataManagerBase MakeFunctionalClone();

        public abstract string SecurityDataPath { get; }

        public abstract string HistoryDataPath { get; }

        [field: NonSerialized]
        public event EventHandler<MetadataSavingEventArgs> MetadataSaving;

        /// <summary>
        /// Null unless overridden; CreateNode uses it when a child is added directly to the
        /// document without a prefix.
        /// </summary>
        protected virtual string RootNodePrefix
        {
            get { return null; }
        }

        protected virtual string RootNodeUrl
        {
            get { return null; }
        }

        public SecurityManager SecurityManager
        {
            get { return _sm; }
            set { _sm = value; }
        }

        /// <summary>
        /// Changes the password that protects the encrypted data.
        /// </summary>
        /// <returns></returns>
        public bool ChangePassword()
        {
            try
            {
                // Nodes still encrypted with the old key are decrypted first, while _securityData
                // still holds the old password, and only then is the new data stored, so the next
                // GetXml encrypts every DirtyTrue node with the new key. A null result or a wrong
                // password returns false without touching the document.
                SecurityData newSecurityData = SecurityManager.ChangePassword(_securityData, ItemName);
                if (newSecurityData != null)
                {
                    DecryptAllNodes();
                    _securityData = newSecurityData;
                    return true;
                }
            }
            catch (PasswordIncorrectException)
            {
            }
            return false;
        }

        private SymmetricAlgorithm GetPasswordFromEncryptionAttributes()
        {
            // Without stored key data a new key is created and its password is marked saved, so
            // later calls do not prompt again; a null result means no key was produced.
            if (_securityData == null)
            {
                _securityData = SecurityManager.CreateNewKey(ItemName);

                if (_securityData == null)
                {
                    return null;
                }

                _securityData.IsPasswordSaved = true;

                return SecurityManager.GenerateCryptoServiceProvider(_securityData.Password);
            }

            try
            {
                // Existing key data without a known password leads to a prompt; a wrong password
                // gives null instead of an exception.
                if (!_securityData.IsPasswordSaved)
                {
                    _securityData = SecurityManager.GetPassword(_securityData, ItemName ?? string.Empty);
                    _securityData.IsPasswordSaved = true;
                }

                return SecurityManager.GenerateCryptoServiceProvider(_securityData.Password);
            }
            catch (PasswordIncorrectException)
            {
                return null;
            }
        }

        /// <summary>
        /// Decrypt the information contained in a node that has an
        /// Encrypt attribute.
        /// </summary>
        /// <param name="root">the node to be decrypted.</param>
        /// <returns>true if the node was decrypted or is already marked as decrypted, otherwise false.</returns>
        /// <exception cref="System.Security.Cryptography.CryptographicException">The data could not be decrypted.</exception>
        protected bool DecryptNode(XmlNode root)
        {
            if (root == null)
            {
                return false;
            }

            // A node without an Encrypt attribute is not encrypted and returns false.
            XmlAttribute encryptAttr = root.Attributes[_SECURITY_ATTRIBUTE];

            if (encryptAttr == null)
            {
                return false;
            }

            // Once a key could not be obtained, no further decryption is tried.
            if (_hasNotDecryptedData)
            {
                throw new CryptographicException(Resources.UnableDecrypt);
            }

            // True decrypts the node, DirtyTrue is already plaintext and returns true, and False
            // or any other value returns false.
            if (bool.TryParse(encryptAttr.Value, out bool result))
            {
                if (result)
                {
                    SymmetricAlgorithm sa = GetPasswordFromEncryptionAttributes();
                    if (sa == null)
                    {
                        // Recording the failure before throwing makes later calls fail at once
                        // instead of prompting again.
                        _hasNotDecryptedData = true;
                        MessageBox.Show(Resources.EncryptionFailed, string.Format(Resources.EncryptionFailedTitle, ItemName), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        throw new CryptographicException(Resources.UnableDecrypt);
                    }
                    try
                    {
                        // The ciphertext child is replaced by the decrypted inner XML, and the
                        // attribute becomes DirtyTrue so that saving encrypts it again. When no
                        // such child exists, the node is left as it is but still reported as
                        // decrypted.
                        XmlNode xmlSecurityNode = root.SelectSingleNode(_SECURITY_XML_ELEMENT_NAME);
                        if (xmlSecurityNode != null)
                        {
                            byte[] encrMessage = Convert.FromBase64String(xmlSecurityNode.InnerText);
                            root.InnerXml = DataProtector.Unprotect(encrMessage, sa);
                            encryptAttr.Value = _DIRTY_TRUE;
                        }
                    }
                    catch (Exception e)
                    {
                            Logger.Error(e);
                            MessageBox.Show(Resources.UnableDecryptDetail, string.Format(Resources.UnableDecryptTitle, ItemName), MessageBoxButtons.OK, MessageBoxIcon.Error);
                            throw new CryptographicException(Resources.UnableDecryptText, e);
                    }
                    return true;
                }
            }
            else if (string.Equals(encryptAttr.Value, _DIRTY_TRUE))
            {
                return true;
            }
            return false;
        }

        private void EncryptDocumentNodes()
        {
            if (_hasNotDecryptedData)
            {
                return;
            }

            // Only nodes in the DirtyTrue state are encrypted; nodes already marked True keep
            // their ciphertext.
            XmlNodeList encryptedNodeList = _document.SelectNodes(string.Format(CultureInfo.InvariantCulture, "//*[@{0}='{1}']", _SECURITY_ATTRIBUTE, _DIRTY_TRUE)); //$NON-NLS-1$
            if (encryptedNodeList != null && encryptedNodeList.Count != 0)
            {
                SymmetricAlgorithm cryptoAlg = GetPasswordFromEncryptionAttributes();

                if (cryptoAlg == null)
                {
                    // When no key could be obtained, the user may choose to try once more.
                    if (MessageBox.Show(Resources.DecryptionWarningText, Resources.DecryptionWarningTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                    {
                        cryptoAlg = GetPasswordFromEncryptionAttributes();
                    }
                }

                if (cryptoAlg != null)
                {
                    // The content of each node is replaced by its ciphertext and marked True, then
                    // the key data is written into the document so it can be read back on load.
                    foreach (XmlElement encryptedNode in encryptedNodeList)
                    {
                        EncryptNode(encryptedNode, cryptoAlg);
                        encryptedNode.Attributes[_SECURITY_ATTRIBUTE].Value = bool.TrueString;
                    }
                    SetSecurityData(_securityData);
                }
                else
                {
                    // Without a key the nodes are saved as plain data: their Encrypt attributes
                    // are removed, and the key data is dropped if no node is left in the True
                    // state.
                    MessageBox.Show(Resources.DecryptionWarningText2, Resources.DecryptionWarningTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    RemoveAssetSecurityNodes();
                    foreach (XmlElement encryptedNode in encryptedNodeList)
                    {
                        XmlAttribute attribute = encryptedNode.Attributes[_SECURITY_ATTRIBUTE];
                        encryptedNode.Attributes.Remove(attribute);
                    }
                }
            }
            else
            {
                // With nothing to encrypt, the key data is removed when no True nodes remain
                // either.
                RemoveAssetSecurityNodes();
            }
        }

        private void DecryptAllNodes()
        {
            XmlNodeList encryptedNodeList = _document.SelectNodes(string.Format(CultureInfo.InvariantCulture, "//*[@{0}='{1}']", _SECURITY_ATTRIBUTE, bool.TrueString)); //$NON-NLS-1$
            if (encryptedNodeList == null || encryptedNodeList.Count == 0)
            {
                return;
            }

            // Failures are swallowed per node so one bad node does not stop the rest; a node that
            // fails keeps its True state and its ciphertext.
            foreach (XmlNode encryptedNode in encryptedNodeList)
            {
                try
                {
                    DecryptNode(encryptedNode);
                }
                catch (CryptographicException)
                {
                }
                catch (Exception e)
                {
                    Logger.Error(e, "Unable to decrypt the metadata node."); //$NON-NLS-1$
                }
            }
        }

        private void EncryptNode(XmlNode node, SymmetricAlgorithm cryptoAlg)
        {
            // The ciphertext is base64 with line breaks; Convert.FromBase64String ignores that
            // whitespace when DecryptNode reads it back.
            byte[] encrMessage = DataProtector.Protect(node.InnerXml, cryptoAlg);
            node.InnerXml = string.Empty;
            SelectOrCreateSingleNode(node, _SECURITY_XML_ELEMENT_NAME).InnerText = Convert.ToBase64String(encrMessage, Base64FormattingOptions.InsertLineBreaks);
        }

        protected void SetEncryptionAttribute(XmlNode node, bool encryptionNeeded)
        {
            // Enabling appends Encrypt=DirtyTrue so the next save encrypts the node; disabling
            // removes the ciphertext child together with the attribute.
            if (encryptionNeeded)
            {
                XmlAttribute attribute = _document.CreateAttribute(_SECURITY_ATTRIBUTE);
                attribute.Value = _DIRTY_TRUE;
                node.Attributes.Append(attribute);
            }
            else
            {
                XmlAttribute attribute = node.Attributes[_SECURITY_ATTRIBUTE];
                if (attribute != null)
                {
                    RemoveNode(node, _SECURITY_XML_ELEMENT_NAME);
                    node.Attributes.Remove(attribute);
                }
            }
        }

        private void RemoveAssetSecurityNodes()
        {
            // The key data node is removed only when no element is still in the True state, since
            // such elements could not be decrypted without it.
            XmlNodeList encryptedNodeList = _document.SelectNodes(string.Format(CultureInfo.InvariantCulture, "//*[@{0}='{1}']", _SECURITY_ATTRIBUTE, bool.TrueString)); //$NON-NLS-1$
            if (encryptedNodeList == null || encryptedNodeList.Count == 0)
            {
                XmlNode securityData = SelectSingleNode(SecurityDataPath);
                if (securityData != null)
                {
                    securityData.ParentNode.RemoveChild(securityData);
                }
            }
        }

        /// <summary>
        /// generate the XML for the managed items.
        /// </summary>
        /// <returns></returns>
        public string GetXml()
        {
            // OnBeforeGetXml lets derived managers update the document first. Encryption then
            // changes the document itself, so DirtyTrue nodes are left encrypted after this call
            // returns.
            OnBeforeGetXml();

            EncryptDocumentNodes();

            return _document.OuterXml;
        }

        /// <summary>
        /// Returns document contents with unencrypted information.
        /// </summary>
        /// <returns></returns>
        public string GetUnprotectedXml()
        {
            OnBeforeGetXml();

            // Decrypting leaves nodes in the DirtyTrue state, so the next GetXml encrypts them
            // again; nodes that fail to decrypt come back still encrypted.
            DecryptAllNodes();

            return _document.OuterXml;
        }

        public void SetXml(string xmlContents)
        {
            // The new document replaces the current one only if it parses; on failure the error is
            // logged, the previous document stays, and the key state below is still reset.
            try
            {
                XmlDocument document = new XmlDocument();
                document.XmlResolver = null;
                document.LoadXml(xmlContents);
                _document = document;
            }
            catch (Exception e)
            {
                Logger.Error(e, Resources.InvalidXmlInfo);
            }

            _hasNotDecryptedData = false;
            // Only name, hint and salt are read back from the document.
            _securityData = GetSecurityData();
        }

        public void Save()
        {
            // GetXml encrypts the document first, and the resulting text goes to the
            // MetadataSaving subscribers.
            OnMetadataSaving(new MetadataSavingEventArgs(GetXml()));
        }

        private string RootedSecurityDataPath
        {
            get
            {
                // Replaces the first segment of SecurityDataPath with the name of the actual
                // document element: with the path Asset/Security and the element Item it yields
                // Item/Security. A leading slash gives index 0, so the element name is prepended
                // to the whole path instead.
                int index = SecurityDataPath.IndexOf('/');
                if (index >= 0 && _document.DocumentElement != null)
                {
                    return _document.DocumentElement.LocalName + "/" + SecurityDataPath.Substring(index + 1); //$NON-NLS-1$
                }
                return SecurityDataPath;
            }
        }

        public SecurityData GetSecurityData()
        {
            // The configured path is tried first, then the same path under the current document
            // element.
            XmlNode securityNode = SelectSingleNode(SecurityDataPath);
            if (securityNode == null)
            {
                securityNode = SelectSingleNode(RootedSecurityDataPath);
                if (securityNode == null)
                {
                    return null;
                }
            }
            SecurityData securityData = new SecurityData();

            foreach (XmlNode node in securityNode.ChildNodes)
            {
                // Children are matched on their full Name, so a prefixed child is not recognised;
                // unknown children are ignored.
                switch (node.Name)
                {
                    case "SecurityName": //$NON-NLS-1$
                        securityData.Name = node.InnerText;
                        break;
                    case "SecurityHint": //$NON-NLS-1$
                        securityData.Hint = node.InnerText;
                        break;
                    case "Salt": //$NON-NLS-1$
                        securityData.Salt = node.InnerText;
                        break;
                }
            }
            return securityData;
        }

        public void SetSecurityData(SecurityData data)
        {
            if (data == null)
            {
                return;
            }

            // Missing path steps are created, and the three values overwrite existing children or
            // create new ones.
            XmlNode xmlSecurityData = SelectOrCreateSingleNode(SecurityDataPath);

            if (xmlSecurityData == null)
            {
                Logger.Error("Unable to load encryption information.  Saving of asset will most likely fail"); //$NON-NLS-1$
                return;
            }

            SelectOrCreateSingleNode(xmlSecurityData, "SecurityName").InnerText = data.Name; //$NON-NLS-1$
            SelectOrCreateSingleNode(xmlSecurityData, "SecurityHint").InnerText = data.Hint; //$NON-NLS-1$
            SelectOrCreateSingleNode(xmlSecurityData, "Salt").InnerText = data.Salt; //$NON-NLS-1$
            return;
        }

        public int GetNewHistoryDataChangeset()
        {
            // Returns the highest parseable changeset plus one. Unparseable texts are skipped, and
            // with no entries the result is 0; the values 3, 7 and x give 8.
            int maxChangeset = -1;
            foreach (XmlNode node in SelectNodes(HistoryDataPath + "/HistoryData/Changeset")) //$NON-NLS-1$
            {
                if (int.TryParse(node.InnerText, out int result) && maxChangeset < result)
                {
                    maxChangeset = result;
                }
            }
            return maxChangeset + 1;
        }

        public HistoryData GetHistoryData()
        {
            HistoryData data = new HistoryData();
            // One Entry per HistoryData element; a field whose child is missing keeps its default.
            foreach (XmlNode entryNode in SelectNodes(HistoryDataPath + "/HistoryData")) //$NON-NLS-1$
            {
                HistoryData.Entry entry = new HistoryData.Entry();
                foreach (XmlNode childNode in entryNode.ChildNodes)
                {
                    switch (childNode.Name)
                    {
                        case "ChangeType": //$NON-NLS-1$
                            entry.ChangeType = childNode.InnerText;
                            break;
                        case "User": //$NON-NLS-1$
                            entry.User = childNode.InnerText;
                            break;
                        case "Date": //$NON-NLS-1$
                            entry.Date = childNode.InnerText;
                            break;
                        case "Comment": //$NON-NLS-1$
                            entry.Comment = childNode.InnerText;
                            break;
                        case "Changeset": //$NON-NLS-1$
                            entry.Changeset = childNode.InnerText;
                            break;
                    }
                }
                data.Log.Add(entry);
            }
            return data;
        }

        public void SetHistoryData(HistoryData.Entry data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data"); //$NON-NLS-1$
            }

            XmlNode xmlHistoryData = SelectOrCreateSingleNode(HistoryDataPath);

            if (xmlHistoryData == null)
            {
                Logger.Error("Unable to load history information.  Saving of asset will most likely fail"); //$NON-NLS-1$
                return;
            }

            // Each call appends a new HistoryData element, and earlier entries are never changed.
            XmlNode logEntry = CreateNode(xmlHistoryData, "HistoryData"); //$NON-NLS-1$
            CreateNode(logEntry, "Changeset").InnerText = data.Changeset; //$NON-NLS-1$
            CreateNode(logEntry, "ChangeType").InnerText = data.ChangeType; //$NON-NLS-1$
            CreateNode(logEntry, "User").InnerText = data.User; //$NON-NLS-1$
            CreateNode(logEntry, "Date").InnerText = data.Date; //$NON-NLS-1$
            CreateNode(logEntry, "Comment").InnerText = data.Comment; //$NON-NLS-1$
        }

        /// <summary>
        /// The item name (metadata source name).
        /// </summary>
        public string ItemName { get; set; }

        protected virtual void OnMetadataSaving(MetadataSavingEventArgs e)
        {
            // Copying the delegate to a local keeps a handler that is removed on another thread
            // from causing a null call between the check and the call.
            EventHandler<MetadataSavingEventArgs> metadataSaving = MetadataSaving;
            if (metadataSaving != null)
            {
                metadataSaving(this, e);
            }
        }

        protected virtual void OnBeforeGetXml()
        { }

        protected void AddNamespace(string prefix, string namespaceUrl)
        {
            if (_document.DocumentElement == null)
            {
                return;
            }

            // An empty prefix sets the default namespace attribute xmlns, otherwise xmlns:prefix.
            string xmlPrefix = string.IsNullOrEmpty(prefix) ? "xmlns" : string.Format("xmlns:{0}", prefix); //$NON-NLS-1$ //$NON-NLS-2$
            _document.DocumentElement.SetAttribute(xmlPrefix, namespaceUrl);
        }

        protected void RemoveNamespace(string prefix)
        {
            if (_document.DocumentElement == null)
            {
                return;
            }

            string xmlPrefix = string.IsNullOrEmpty(prefix) ? "xmlns" : string.Format("xmlns:{0}", prefix); //$NON-NLS-1$ //$NON-NLS-2$
            _document.DocumentElement.RemoveAttribute(xmlPrefix);
        }

        protected Dictionary<string, string> GetNamespaces()
        {
            Dictionary<string, string> namespaces = new Dictionary<string, string>();

            if (_document.DocumentElement != null)
            {
                foreach (XmlAttribute attribute in _document.DocumentElement.Attributes)
                {
                    if (attribute.Name.StartsWith("xmlns")) //$NON-NLS-1$
                    {
                        // The key is the part after the colon, or an empty string for the default
                        // namespace.
                        string[] parts = attribute.Name.Split(new char[] { ':' }, StringSplitOptions.RemoveEmptyEntries);
                        namespaces.Add(parts.Length > 1 ? parts[1] : string.Empty, attribute.Value);
                    }

                }
            }

            return namespaces;
        }

        private void CommentOutRootNode()
        {
            if (_document.DocumentElement == null)
            {
                return;
            }

            // Removing the element lets a new document element be appended. Its XML is kept as a
            // comment, base64-encoded because the base64 alphabet has no hyphen, so no double
            // hyphen can break the comment syntax.
            string removedXml = _document.RemoveChild(_document.DocumentElement).OuterXml;

            string encodedXml = Convert.ToBase64String(Encoding.UTF8.GetBytes(removedXml), Base64FormattingOptions.InsertLineBreaks);

            XmlComment comment = _document.CreateComment(encodedXml);
            _document.AppendChild(comment);
        }       
    }
}
