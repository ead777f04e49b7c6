/*
 * Reads and writes parts of an XML metadata document for the partial MetadataManager:
 * object-reference attributes, scope descriptions, and the role and restriction code lists. Parse
 * methods read an XmlNode into a model object. Write methods build nodes through the base-class
 * helpers CreateNode, SetAttribute and SelectOrCreateSingleNode. Every element and attribute name
 * comes from a StringDecryptor.DecodeString call. Each write path uses the same name and key as
 * its matching parse path, so written output can be parsed back into an equal value.
 */
using System;
using System.ComponentModel.Design;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using SoldeVik.IxdaVan.Logging;
using MetadataEditor.Common.AL;
using Metadata.Standards.NAP.General;
using IxdaVan;

namespace Metadata.Standards.NAP.AL 
{
	public partial class MetadataManager : MetadataEditor.Common.AL.MetadataManagerBase
	{
        #region Gml:31.1 ObjectReference

        /// <summary>
        /// Copies the eight properties of an ObjectReference onto the container as attributes, all
        /// under one namespace prefix and URI pair. Actuate and Show are enums, so their member
        /// names are written. A null container returns silently, but value must not be null,
        /// because reading value.Actuate would throw a NullReferenceException.
        /// </summary>
        private void WriteObjectReference(XmlNode container, ObjectReference value) 
        {
            if (container == null) return;
            this.SetAttribute(container, StringDecryptor.DecodeString(@"ä", 58555), StringDecryptor.DecodeString(@"Û", 61189), StringDecryptor.DecodeString(@"ï", 61996), value.Actuate.ToString());
            this.SetAttribute(container, StringDecryptor.DecodeString(@"ä", 58555), StringDecryptor.DecodeString(@"Û", 61189), StringDecryptor.DecodeString(@"ß", 59797), value.Arcrole);
            this.SetAttribute(container, StringDecryptor.DecodeString(@"ä", 58555), StringDecryptor.DecodeString(@"Û", 61189), StringDecryptor.DecodeString(@"ú", 61017), value.HRef);
            this.SetAttribute(container, StringDecryptor.DecodeString(@"ä", 58555), StringDecryptor.DecodeString(@"Û", 61189), StringDecryptor.DecodeString(@"ë", 57576), value.Role);
            this.SetAttribute(container, StringDecryptor.DecodeString(@"ä", 58555), StringDecryptor.DecodeString(@"Û", 61189), StringDecryptor.DecodeString(@"â", 59513), value.Show.ToString());
            this.SetAttribute(container, StringDecryptor.DecodeString(@"ä", 58555), StringDecryptor.DecodeString(@"Û", 61189), StringDecryptor.DecodeString(@"ñ", 60876), value.Title);
            this.SetAttribute(container, StringDecryptor.DecodeString(@"ä", 58555), StringDecryptor.DecodeString(@"Û", 61189), StringDecryptor.DecodeString(@"Ö", 59929), value.Type);
            this.SetAttribute(container, StringDecryptor.DecodeString(@"ä", 58555), StringDecryptor.DecodeString(@"Û", 61189), StringDecryptor.DecodeString(@"ö", 60849), value.UuidRef);
        }
        
        #endregion

        #region ISO 19115-2:2009 Metadata Information

        /// <summary>
        /// Returns null only for a null container. The kind of scope is chosen by the local name of
        /// the first child, and all children with that name are then gathered. For example, a
        /// container holding three children with the attributes name yields
        /// ScopeDescriptionType.attributes and an Attributes list of three references.
        /// </summary>
        private MD_ScopeDescription ParseScopeDescription(XmlNode container)
        {
            if (container == null) return null;

            var children = container.ChildNodes.Count;
            // Steps into a single wrapper element, the same one WriteScopeDescription creates, so
            // both wrapped and bare input parse. ChildNodes counts every node type, so a wrapper
            // with any sibling node is not unwrapped.
            if (children == 1 && container.ChildNodes[0].LocalName == StringDecryptor.DecodeString(@"¡", 59179)) container = container.ChildNodes[0];
            
            var value = new MD_ScopeDescription();
            // An empty container yields a fresh object whose ScopeDescriptionType and lists are
            // left unset.
            if (!container.HasChildNodes) return value;

            var name = container.FirstChild.LocalName;
            if (name == StringDecryptor.DecodeString(@"É", 62222))
            {
                value.ScopeDescriptionType = ScopeDescriptionType.attributes;
                // SelectNodes picks every child with the matching name. Children with other names
                // are skipped, even if they come after the first one.
                foreach (XmlNode n in this.SelectNodes(container, StringDecryptor.DecodeString(@"É", 62222)))
                {
                    value.Attributes.Add(ReadObjectReference<GF_AttributeType>(n));
                }
            }
            else if (name == StringDecryptor.DecodeString(@"ß", 62182))
            {
                value.ScopeDescriptionType = ScopeDescriptionType.features;
                foreach (XmlNode n in this.SelectNodes(container, StringDecryptor.DecodeString(@"ß", 62182)))
                {
                    value.Features.Add(ReadObjectReference<GF_FeatureType>(n));
                }
            }
            else if (name == StringDecryptor.DecodeString(@"à", 57454))
            {
                value.ScopeDescriptionType = ScopeDescriptionType.featureInstances;
                foreach (XmlNode n in this.SelectNodes(container, StringDecryptor.DecodeString(@"à", 57454)))
                {
                    // Feature instances are read as GF_FeatureType references, and attribute
                    // instances below as GF_AttributeType, matching the lists they fill.
                    value.FeatureInstances.Add(ReadObjectReference<GF_FeatureType>(n));
                }
            }
            else if (name == StringDecryptor.DecodeString(@"À", 59875))
            {
                value.ScopeDescriptionType = ScopeDescriptionType.attributeInstances;
                foreach (XmlNode n in this.SelectNodes(container, StringDecryptor.DecodeString(@"À", 59875)))
                {
                    value.AttributeInstances.Add(ReadObjectReference<GF_AttributeType>(n));
                }
            }
            else if (name == StringDecryptor.DecodeString(@"½", 61846))
            {
                value.ScopeDescriptionType = ScopeDescriptionType.dataset;
                // The dataset and other kinds take a single string from the first child only; any
                // further children are ignored.
                value.Dataset = ReadString(container.FirstChild);
            }
            else if (name == StringDecryptor.DecodeString(@"ó", 57416))
            {
                value.ScopeDescriptionType = ScopeDescriptionType.other;
                value.Other = ReadString(container.FirstChild);
            }
            // If the first child's name matches none of the six names, the object is returned with
            // no type set and empty collections.
            return value;
        }
        
        /// <summary>
        /// Mirrors ParseScopeDescription: it creates one wrapper node, then one child per item of
        /// the selected kind, each using the same names the parser checks. Any type not listed,
        /// including the other kind itself, falls through to the default branch and writes
        /// value.Other.
        /// </summary>
        private void WriteScopeDescription(XmlNode container, MD_ScopeDescription value)
        {
            var child = CreateNode(container, StringDecryptor.DecodeString(@"Î", 58910), StringDecryptor.DecodeString(@"¡", 59179), StringDecryptor.DecodeString(@"×", 62532));
            // The switch only looks at ScopeDescriptionType, so items in the other collections are
            // not written.
            switch (value.ScopeDescriptionType)
            {
                case ScopeDescriptionType.attributes:
                    foreach (var v in value.Attributes)
                    {
                        WriteObjectReference(CreateNode(child, StringDecryptor.DecodeString(@"Î", 58910), StringDecryptor.DecodeString(@"É", 62222), StringDecryptor.DecodeString(@"×", 62532)), v);
                    }
                    break;
                case ScopeDescriptionType.features:
                    foreach (var v in value.Features)
                    {
                        WriteObjectReference(CreateNode(child, StringDecryptor.DecodeString(@"Î", 58910), StringDecryptor.DecodeString(@"ß", 62182), StringDecryptor.DecodeString(@"×", 62532)), v);
                    }
                    break;
                case ScopeDescriptionType.featureInstances:
                    foreach (var v in value.FeatureInstances)
                    {
                        WriteObjectReference(CreateNode(child, StringDecryptor.DecodeString(@"Î", 58910), StringDecryptor.DecodeString(@"à", 57454), StringDecryptor.DecodeString(@"×", 62532)), v);
                    }
                    break;
                case ScopeDescriptionType.attributeInstances:
                    foreach (var v in value.AttributeInstances)
                    {
                        WriteObjectReference(CreateNode(child, StringDecryptor.DecodeString(@"Î", 58910), StringDecryptor.DecodeString(@"À", 59875), StringDecryptor.DecodeString(@"×", 62532)), v);
                    }
                    break;
                case ScopeDescriptionType.dataset:
                    WriteString(CreateNode(child, StringDecryptor.DecodeString(@"Î", 58910), StringDecryptor.DecodeString(@"½", 61846), StringDecryptor.DecodeString(@"×", 62532)), value.Dataset);
                    break;
                default:
                    WriteString(CreateNode(child, StringDecryptor.DecodeString(@"Î", 58910), StringDecryptor.DecodeString(@"ó", 57416), StringDecryptor.DecodeString(@"×", 62532)), value.Other);
                    break;
            }
        }
        
        #endregion
        #region Gml 3.2 Metadata Schema Element - Date Information

        /// <summary>
        /// With no child nodes, the container's own InnerText is parsed as the code. With any child
        /// nodes, a text node included, the code comes from the selected child element. If that
        /// element is missing, Code keeps its default. Enum.Parse ignores case, so an upper-case
        /// member name is accepted, but unmatched or empty text throws ArgumentException.
        /// </summary>
        private General.CI_RoleCode ParseRoleCode(XmlNode container)
        {
            var value = new General.CI_RoleCode();
            switch (container.ChildNodes.Count)
            {
                case 0:
                    value.Code = (General.CI_RoleCode.Codes)Enum.Parse(typeof(General.CI_RoleCode.Codes), container.InnerText, true);
                    break;
                default:
                    var node = this.SelectSingleNode(container, StringDecryptor.DecodeString(@"ñ", 61699));
                    if (node != null) value.Code = (General.CI_RoleCode.Codes) Enum.Parse(typeof (General.CI_RoleCode.Codes), node.InnerText, true);
                    break;
            }
            return value;
        }
        
        /// <summary>
        /// Writes the enum member name into the child element that ParseRoleCode selects, so a
        /// written code parses back to the same member.
        /// </summary>
        private void WriteRoleCode(XmlNode container, General.CI_RoleCode value)
        {
            // Both arguments are checked before any node is touched, so a null input leaves the
            // document unchanged.
            if (container == null) throw new ArgumentNullException(StringDecryptor.DecodeString(@"É", 63433));
            if (value == null) throw new ArgumentNullException(StringDecryptor.DecodeString(@"¹", 59574));

            SelectOrCreateSingleNode(container, StringDecryptor.DecodeString(@"Î", 58910), StringDecryptor.DecodeString(@"ñ", 61699), StringDecryptor.DecodeString(@"×", 62532)).InnerText = value.Code.ToString();
        }
        
        /// <summary>
        /// Same two-way read as ParseRoleCode, using the restriction code element name and the
        /// MD_RestrictionCode.Codes enum.
        /// </summary>
        private MD_RestrictionCode ParseRestrictionCode(XmlNode container)
        {
            var value = new MD_RestrictionCode();
            switch (container.ChildNodes.Count)
            {
                case 0:
                    value.Code = (MD_RestrictionCode.Codes)Enum.Parse(typeof(MD_RestrictionCode.Codes), container.InnerText, true);
                    break;
                default:
                    // When the named child is absent, no exception is thrown and Code stays at its
                    // default.
                    var node = this.SelectSingleNode(container, StringDecryptor.DecodeString(@"÷", 57692));
                    if (node != null) value.Code = (MD_RestrictionCode.Codes) Enum.Parse(typeof (MD_RestrictionCode.Codes), node.InnerText, true);
                    break;
            }
            return value;
        }

        /// <summary>
        /// Counterpart of ParseRestrictionCode. It writes Code's member name into the element that
        /// the parser reads.
        /// </summary>
        private void WriteRestrictionCode(XmlNode container, MD_RestrictionCode value)
        {
            if (container == null) throw new ArgumentNullException(StringDecryptor.DecodeString(@"É", 63433));
            if (value == null) throw new ArgumentNullException(StringDecryptor.DecodeString(@"¹", 59574));

            // SelectOrCreateSingleNode gets the same namespace arguments as the scope-description
            // writer, so every code element in this part shares one namespace.
            SelectOrCreateSingleNode(container, StringDecryptor.DecodeString(@"Î", 58910), StringDecryptor.DecodeString(@"÷", 57692), StringDecryptor.DecodeString(@"×", 62532)).InnerText = value.Code.ToString();
        }
        
        #endregion
    }
}
