/*
 * Converts nine kinds of code-list objects between XmlNode content and in-memory objects, with one
 * Read and one Write method per kind. Each Read method takes the code text either from the given
 * node itself or from a child found with SelectSingleNode, then turns it into the object's Code.
 * Each Write method gets or creates a target node with SelectOrCreateSingleNode and sets its
 * InnerText to the code text. Within a pair, the key passed to DecodeString for the child lookup
 * on read is also the second argument on write, so the code lands where the reader looks for it.
 */
namespace Metadata.Standards.NAP.AL
{
    /// <summary>
    /// Class for (de)serializing gmd files to and from in-memory objects
    /// </summary>
    public partial class MetadataManager : MetadataEditor.Common.AL.MetadataManagerBase
    {
        #region Private methods for serializing classes to/from XML

        /// <summary>
        /// Builds a new MD_GeometricObjectTypeCode from a node, taking the code text either from
        /// the node or from one child, and parsing it into the Codes enum. It returns the object or
        /// throws; it never returns null.
        /// </summary>
        private Metadata.Standards.NAP.General.MD_GeometricObjectTypeCode ReadGeometricObjectTypeCode(System.Xml.XmlNode node)
        {
            // Every method here checks for a null node first and passes the name from DecodeString
            // with key 63433 to ArgumentNullException.
            if (node == null)
            {
                throw new System.ArgumentNullException(IxdaVan.StringDecryptor.DecodeString("", 63433));
            }
            Metadata.Standards.NAP.General.MD_GeometricObjectTypeCode code = new Metadata.Standards.NAP.General.MD_GeometricObjectTypeCode();
            // Starts empty so that a missing child below reaches Enum.Parse as an empty string,
            // which makes it throw ArgumentException rather than return a default.
            string text = string.Empty;
            // The node's own InnerText is used only when the node has no child nodes of any kind;
            // otherwise the value has to come from the child selected below.
            if (node.ChildNodes.Count <= 0)
            {
                text = node.InnerText;
            }
            else
            {
                // Key 61278 is also the second argument of the matching SelectOrCreateSingleNode
                // call in WriteGeometricObjectTypeCode, so the reader and the writer agree on
                // where the value sits.
                System.Xml.XmlNode codeNode = base.SelectSingleNode(node, IxdaVan.StringDecryptor.DecodeString("", 61278));
                if (codeNode != null)
                {
                    text = codeNode.InnerText;
                }
            }
            // Enum.Parse with ignoreCase true matches member names regardless of letter case. It
            // also accepts a numeric string, so "3" gives the value 3 even if no member is named
            // for it. Empty or unknown text throws ArgumentException, which reaches the caller.
            code.Code = (Metadata.Standards.NAP.General.MD_GeometricObjectTypeCode.Codes)System.Enum.Parse(typeof(Metadata.Standards.NAP.General.MD_GeometricObjectTypeCode.Codes), text, true);
            return code;
        }

        /// <summary>
        /// Writes the code's enum name into the node found or created under the given node, and
        /// rejects a null node or a null code before it touches the XML.
        /// </summary>
        private void WriteGeometricObjectTypeCode(System.Xml.XmlNode node, Metadata.Standards.NAP.General.MD_GeometricObjectTypeCode code)
        {
            if (node == null)
            {
                throw new System.ArgumentNullException(IxdaVan.StringDecryptor.DecodeString("", 63433));
            }
            // The code object's name for the exception comes from key 59574, and every Write
            // method here uses that same key.
            if (code == null)
            {
                throw new System.ArgumentNullException(IxdaVan.StringDecryptor.DecodeString("", 59574));
            }
            // Keys 58910 and 62532 are the same in all nine Write methods, and only the middle key
            // changes per code type. Setting InnerText replaces whatever the target node held.
            // ToString gives the member name, or the number for a value with no name, and
            // Enum.Parse in the reader accepts both forms.
            base.SelectOrCreateSingleNode(node, IxdaVan.StringDecryptor.DecodeString("", 58910), IxdaVan.StringDecryptor.DecodeString("", 61278), IxdaVan.StringDecryptor.DecodeString("", 62532)).InnerText = code.Code.ToString();
        }

        /// <summary>
        /// Same pattern as ReadGeometricObjectTypeCode, for MD_TopologyLevelCode, with child lookup
        /// key 61699.
        /// </summary>
        private Metadata.Standards.NAP.General.MD_TopologyLevelCode ReadTopologyLevelCode(System.Xml.XmlNode node)
        {
            if (node == null)
            {
                throw new System.ArgumentNullException(IxdaVan.StringDecryptor.DecodeString("", 63433));
            }
            Metadata.Standards.NAP.General.MD_TopologyLevelCode code = new Metadata.Standards.NAP.General.MD_TopologyLevelCode();
            string text = string.Empty;
            if (node.ChildNodes.Count <= 0)
            {
                text = node.InnerText;
            }
            else
            {
                // This must stay equal to the key in WriteTopologyLevelCode, or values written
                // there will not be found here.
                System.Xml.XmlNode codeNode = base.SelectSingleNode(node, IxdaVan.StringDecryptor.DecodeString("", 61699));
                if (codeNode != null)
                {
                    text = codeNode.InnerText;
                }
            }
            // Throws ArgumentException if the node had children but none matched the lookup,
            // because text is then still empty.
            code.Code = (Metadata.Standards.NAP.General.MD_TopologyLevelCode.Codes)System.Enum.Parse(typeof(Metadata.Standards.NAP.General.MD_TopologyLevelCode.Codes), text, true);
            return code;
        }

        /// <summary>
        /// Counterpart of ReadTopologyLevelCode. It writes under key 61699 with the shared 58910
        /// and 62532 arguments.
        /// </summary>
        private void WriteTopologyLevelCode(System.Xml.XmlNode node, Metadata.Standards.NAP.General.MD_TopologyLevelCode code)
        {
            if (node == null)
            {
                throw new System.ArgumentNullException(IxdaVan.StringDecryptor.DecodeString("", 63433));
            }
            if (code == null)
            {
                throw new System.ArgumentNullException(IxdaVan.StringDecryptor.DecodeString("", 59574));
            }
            base.SelectOrCreateSingleNode(node, IxdaVan.StringDecryptor.DecodeString("", 58910), IxdaVan.StringDecryptor.DecodeString("", 61699), IxdaVan.StringDecryptor.DecodeString("", 62532)).InnerText = code.Code.ToString();
        }

        /// <summary>
        /// Reads an MD_PixelOrientationCode the same way as the other enum-based readers, with
        /// child lookup key 62005.
        /// </summary>
        private Metadata.Standards.NAP.General.MD_PixelOrientationCode ReadPixelOrientationCode(System.Xml.XmlNode node)
        {
            if (node == null)
            {
                throw new System.ArgumentNullException(IxdaVan.StringDecryptor.DecodeString("", 63433));
            }
            Metadata.Standards.NAP.General.MD_PixelOrientationCode code = new Metadata.Standards.NAP.General.MD_PixelOrientationCode();
            string text = string.Empty;
            if (node.ChildNodes.Count <= 0)
            {
                text = node.InnerText;
            }
            else
            {
                System.Xml.XmlNode codeNode = base.SelectSingleNode(node, IxdaVan.StringDecryptor.DecodeString("", 62005));
                if (codeNode != null)
                {
                    text = codeNode.InnerText;
                }
            }
            // Matching is case-insensitive. No match, or an empty string, throws instead of giving
            // a default orientation.
            code.Code = (Metadata.Standards.NAP.General.MD_PixelOrientationCode.Codes)System.Enum.Parse(typeof(Metadata.Standards.NAP.General.MD_PixelOrientationCode.Codes), text, true);
            return code;
        }

        /// <summary>
        /// Writes the orientation enum's name under key 62005, the key ReadPixelOrientationCode
        /// looks up.
        /// </summary>
        private void WritePixelOrientationCode(System.Xml.XmlNode node, Metadata.Standards.NAP.General.MD_PixelOrientationCode code)
        {
            if (node == null)
            {
                throw new System.ArgumentNullException(IxdaVan.StringDecryptor.DecodeString("", 63433));
            }
            if (code == null)
            {
                throw new System.ArgumentNullException(IxdaVan.StringDecryptor.DecodeString("", 59574));
            }
            base.SelectOrCreateSingleNode(node, IxdaVan.StringDecryptor.DecodeString("", 58910), IxdaVan.StringDecryptor.DecodeString("", 62005), IxdaVan.StringDecryptor.DecodeString("", 62532)).InnerText = code.Code.ToString();
        }

        /// <summary>
        /// Reads an MD_DimensionNameTypeCode, looking for the child under key 62548 when the node
        /// has children.
        /// </summary>
        private Metadata.Standards.NAP.General.MD_DimensionNameTypeCode ReadDimensionNameTypeCode(System.Xml.XmlNode node)
        {
            if (node == null)
            {
                throw new System.ArgumentNullException(IxdaVan.StringDecryptor.DecodeString("", 63433));
            }
            Metadata.Standards.NAP.General.MD_DimensionNameTypeCode code = new Metadata.Standards.NAP.General.MD_DimensionNameTypeCode();
            string text = string.Empty;
            if (node.ChildNodes.Count <= 0)
            {
                text = node.InnerText;
            }
            else
            {
                System.Xml.XmlNode codeNode = base.SelectSingleNode(node, IxdaVan.StringDecryptor.DecodeString("", 62548));
                if (codeNode != null)
                {
                    text = codeNode.InnerText;
                }
            }
            // As in the other enum readers, parsing happens after the branch, so both branches
            // share the same case-insensitive rules and the same exceptions.
            code.Code = (Metadata.Standards.NAP.General.MD_DimensionNameTypeCode.Codes)System.Enum.Parse(typeof(Metadata.Standards.NAP.General.MD_DimensionNameTypeCode.Codes), text, true);
            return code;
        }

        /// <summary>
        /// Writes the dimension name type under key 62548 and replaces any existing text in the
        /// target node.
        /// </summary>
        private void WriteDimensionNameTypeCode(System.Xml.XmlNode node, Metadata.Standards.NAP.General.MD_DimensionNameTypeCode code)
        {
            if (node == null)
            {
                throw new System.ArgumentNullException(IxdaVan.StringDecryptor.DecodeString("", 63433));
            }
            if (code == null)
            {
                throw new System.ArgumentNullException(IxdaVan.StringDecryptor.DecodeString("", 59574));
            }
            base.SelectOrCreateSingleNode(node, IxdaVan.StringDecryptor.DecodeString("", 58910), IxdaVan.StringDecryptor.DecodeString("", 62548), IxdaVan.StringDecryptor.DecodeString("", 62532)).InnerText = code.Code.ToString();
        }

        /// <summary>
        /// Follows the same lookup steps as the enum readers, but converts the text with
        /// MD_MediumNameCode.ParseCode instead of Enum.Parse. Its behaviour on empty or unknown
        /// text is decided there.
        /// </summary>
        private Metadata.Standards.NAP.General.MD_MediumNameCode ReadMediumNameCode(System.Xml.XmlNode node)
        {
            if (node == null)
            {
                throw new System.ArgumentNullException(IxdaVan.StringDecryptor.DecodeString("", 63433));
            }
            Metadata.Standards.NAP.General.MD_MediumNameCode code = new Metadata.Standards.NAP.General.MD_MediumNameCode();
            string text = string.Empty;
            if (node.ChildNodes.Count <= 0)
            {
                text = node.InnerText;
            }
            else
            {
                // Key 62144 pairs with the middle argument in WriteMediumNameCode.
                System.Xml.XmlNode codeNode = base.SelectSingleNode(node, IxdaVan.StringDecryptor.DecodeString("", 62144));
                if (codeNode != null)
                {
                    text = codeNode.InnerText;
                }
            }
            // When the node has children but none matches key 62144, ParseCode receives
            // string.Empty.
            code.Code = Metadata.Standards.NAP.General.MD_MediumNameCode.ParseCode(text);
            return code;
        }

        /// <summary>
        /// Uses MD_MediumNameCode.WriteCode rather than ToString, so the text written is whatever
        /// that helper produces for ParseCode to read back.
        /// </summary>
        private void WriteMediumNameCode(System.Xml.XmlNode node, Metadata.Standards.NAP.General.MD_MediumNameCode code)
        {
            if (node == null)
            {
                throw new System.ArgumentNullException(IxdaVan.StringDecryptor.DecodeString("", 63433));
            }
            if (code == null)
            {
                throw new System.ArgumentNullException(IxdaVan.StringDecryptor.DecodeString("", 59574));
            }
            base.SelectOrCreateSingleNode(node, IxdaVan.StringDecryptor.DecodeString("", 58910), IxdaVan.StringDecryptor.DecodeString("", 62144), IxdaVan.StringDecryptor.DecodeString("", 62532)).InnerText = Metadata.Standards.NAP.General.MD_MediumNameCode.WriteCode(code.Code);
        }

        /// <summary>
        /// Reads an MD_MediumFormatCode with child lookup key 58237 and the usual case-insensitive
        /// enum parse.
        /// </summary>
        private Metadata.Standards.NAP.General.MD_MediumFormatCode ReadMediumFormatCode(System.Xml.XmlNode node)
        {
            if (node == null)
            {
                throw new System.ArgumentNullException(IxdaVan.StringDecryptor.DecodeString("", 63433));
            }
            Metadata.Standards.NAP.General.MD_MediumFormatCode code = new Metadata.Standards.NAP.General.MD_MediumFormatCode();
            string text = string.Empty;
            if (node.ChildNodes.Count <= 0)
            {
                text = node.InnerText;
            }
            else
            {
                System.Xml.XmlNode codeNode = base.SelectSingleNode(node, IxdaVan.StringDecryptor.DecodeString("", 58237));
                if (codeNode != null)
                {
                    text = codeNode.InnerText;
                }
            }
            // Unknown or empty format text throws ArgumentException to the caller.
            code.Code = (Metadata.Standards.NAP.General.MD_MediumFormatCode.Codes)System.Enum.Parse(typeof(Metadata.Standards.NAP.General.MD_MediumFormatCode.Codes), text, true);
            return code;
        }

        /// <summary>
        /// Writes the format enum's name under key 58237, where ReadMediumFormatCode looks for it.
        /// </summary>
        private void WriteMediumFormatCode(System.Xml.XmlNode node, Metadata.Standards.NAP.General.MD_MediumFormatCode code)
        {
            if (node == null)
            {
                throw new System.ArgumentNullException(IxdaVan.StringDecryptor.DecodeString("", 63433));
            }
            if (code == null)
            {
                throw new System.ArgumentNullException(IxdaVan.StringDecryptor.DecodeString("", 59574));
            }
            base.SelectOrCreateSingleNode(node, IxdaVan.StringDecryptor.DecodeString("", 58910), IxdaVan.StringDecryptor.DecodeString("", 58237), IxdaVan.StringDecryptor.DecodeString("", 62532)).InnerText = code.Code.ToString();
        }

        /// <summary>
        /// Reads an MD_SpatialRepresentationTypeCode, with child lookup key 57528.
        /// </summary>
        private Metadata.Standards.NAP.General.MD_SpatialRepresentationTypeCode ReadSpatialRepresentationTypeCode(System.Xml.XmlNode node)
        {
            if (node == null)
            {
                throw new System.ArgumentNullException(IxdaVan.StringDecryptor.DecodeString("", 63433));
            }
            Metadata.Standards.NAP.General.MD_SpatialRepresentationTypeCode code = new Metadata.Standards.NAP.General.MD_SpatialRepresentationTypeCode();
            string text = string.Empty;
            if (node.ChildNodes.Count <= 0)
            {
                text = node.InnerText;
            }
            else
            {
                System.Xml.XmlNode codeNode = base.SelectSingleNode(node, IxdaVan.StringDecryptor.DecodeString("", 57528));
                if (codeNode != null)
                {
                    text = codeNode.InnerText;
                }
            }
            // A numeric string is accepted here as well, as with every Enum.Parse reader.
            code.Code = (Metadata.Standards.NAP.General.MD_SpatialRepresentationTypeCode.Codes)System.Enum.Parse(typeof(Metadata.Standards.NAP.General.MD_SpatialRepresentationTypeCode.Codes), text, true);
            return code;
        }

        /// <summary>
        /// Writes the spatial representation type under key 57528 with the shared 58910 and 62532
        /// arguments.
        /// </summary>
        private void WriteSpatialRepresentationTypeCode(System.Xml.XmlNode node, Metadata.Standards.NAP.General.MD_SpatialRepresentationTypeCode code)
        {
            if (node == null)
            {
                throw new System.ArgumentNullException(IxdaVan.StringDecryptor.DecodeString("", 63433));
            }
            if (code == null)
            {
                throw new System.ArgumentNullException(IxdaVan.StringDecryptor.DecodeString("", 59574));
            }
            base.SelectOrCreateSingleNode(node, IxdaVan.StringDecryptor.DecodeString("", 58910), IxdaVan.StringDecryptor.DecodeString("", 57528), IxdaVan.StringDecryptor.DecodeString("", 62532)).InnerText = code.Code.ToString();
        }

        /// <summary>
        /// Differs from the other readers in that no parse is attempted when the node has children
        /// but none matches key 59840. Code then keeps whatever value the new MD_CharacterSetCode
        /// was constructed with, instead of causing an exception.
        /// </summary>
        private Metadata.Standards.NAP.General.MD_CharacterSetCode ReadCharacterSetCode(System.Xml.XmlNode node)
        {
            if (node == null)
            {
                throw new System.ArgumentNullException(IxdaVan.StringDecryptor.DecodeString("", 63433));
            }
            Metadata.Standards.NAP.General.MD_CharacterSetCode code = new Metadata.Standards.NAP.General.MD_CharacterSetCode();
            if (node.ChildNodes.Count > 0)
            {
                System.Xml.XmlNode codeNode = base.SelectSingleNode(node, IxdaVan.StringDecryptor.DecodeString("", 59840));
                if (codeNode != null)
                {
                    // Conversion goes through MD_CharacterSetCode.ParseCode, not Enum.Parse, so
                    // case and format rules are defined by that method.
                    code.Code = Metadata.Standards.NAP.General.MD_CharacterSetCode.ParseCode(codeNode.InnerText);
                }
            }
            else
            {
                // With no child nodes at all, the node's own text is parsed, even when it is
                // empty.
                code.Code = Metadata.Standards.NAP.General.MD_CharacterSetCode.ParseCode(node.InnerText);
            }
            return code;
        }

        /// <summary>
        /// Writes the character set code under key 59840, the key ReadCharacterSetCode looks up.
        /// </summary>
        private void WriteCharacterSetCode(System.Xml.XmlNode node, Metadata.Standards.NAP.General.MD_CharacterSetCode code)
        {
            if (node == null)
            {
                throw new System.ArgumentNullException(IxdaVan.StringDecryptor.DecodeString("", 63433));
            }
            if (code == null)
            {
                throw new System.ArgumentNullException(IxdaVan.StringDecryptor.DecodeString("", 59574));
            }
            // The text written is Code.ToString(), while reading uses ParseCode. A round trip only
            // works if ParseCode accepts the ToString form.
            base.SelectOrCreateSingleNode(node, IxdaVan.StringDecryptor.DecodeString("", 58910), IxdaVan.StringDecryptor.DecodeString("", 59840), IxdaVan.StringDecryptor.DecodeString("", 62532)).InnerText = code.Code.ToString();
        }

        /// <summary>
        /// Reads an MD_KeywordTypeCode, with child lookup key 60349 and a case-insensitive enum
        /// parse.
        /// </summary>
        private Metadata.Standards.NAP.General.MD_KeywordTypeCode ReadKeywordTypeCode(System.Xml.XmlNode node)
        {
            if (node == null)
            {
                throw new System.ArgumentNullException(IxdaVan.StringDecryptor.DecodeString("", 63433));
            }
            Metadata.Standards.NAP.General.MD_KeywordTypeCode code = new Metadata.Standards.NAP.General.MD_KeywordTypeCode();
            string text = string.Empty;
            if (node.ChildNodes.Count <= 0)
            {
                text = node.InnerText;
            }
            else
            {
                System.Xml.XmlNode codeNode = base.SelectSingleNode(node, IxdaVan.StringDecryptor.DecodeString("", 60349));
                if (codeNode != null)
                {
                    text = codeNode.InnerText;
                }
            }
            // As in the other Enum.Parse readers, a missing child leaves the text empty and this
            // call throws ArgumentException.
            code.Code = (Metadata.Standards.NAP.General.MD_KeywordTypeCode.Codes)System.Enum.Parse(typeof(Metadata.Standards.NAP.General.MD_KeywordTypeCode.Codes), text, true);
            return code;
        }

        /// <summary>
        /// Writes the keyword type's enum name under key 60349, matching the lookup in
        /// ReadKeywordTypeCode.
        /// </summary>
        private void WriteKeywordTypeCode(System.Xml.XmlNode node, Metadata.Standards.NAP.General.MD_KeywordTypeCode code)
        {
            if (node == null)
            {
                throw new System.ArgumentNullException(IxdaVan.StringDecryptor.DecodeString("", 63433));
            }
            if (code == null)
            {
                throw new System.ArgumentNullException(IxdaVan.StringDecryptor.DecodeString("", 59574));
            }
            // Any previous content of the found or created node is replaced by the member name.
            base.SelectOrCreateSingleNode(node, IxdaVan.StringDecryptor.DecodeString("", 58910), IxdaVan.StringDecryptor.DecodeString("", 60349), IxdaVan.StringDecryptor.DecodeString("", 62532)).InnerText = code.Code.ToString();
        }

        #endregion
    }
}
