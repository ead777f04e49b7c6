/*
 * Serializes and parses service parameters, member names, spatial resolution and representative
 * fractions between model objects and XML nodes. The write methods build nested elements under a
 * caller-supplied parent through CreateSRVNode and SelectOrCreateSingleNode, then store values
 * with WriteString, WriteBoolean and WriteInteger. The read methods walk child nodes by local
 * name, so namespace prefixes are ignored, and fill newly constructed model objects.
 * WriteParameter delegates its name to WriteMemberName, WriteResolution delegates its scale to
 * WriteRepresentativeFraction, and ReadResolution delegates to ReadRepresentativeFraction.
 */
using System;
using System.Xml;
using MetadataEditor.Common;

namespace Metadata.Standards.NAP.AL {

    public partial class MetadataManager : MetadataEditor.Common.AL.MetadataManagerBase {


        /// <summary>
        /// Throws ArgumentNullException when either argument is null. Name, direction, optionality,
        /// repeatability and value type are written on every call, and the description only
        /// sometimes.
        /// </summary>
        private void WriteParameter(XmlNode parent, SV_Parameter v) {
            if (parent == null) {
                throw new ArgumentNullException("parent");
            }
            if (v == null) {
                throw new ArgumentNullException("v");
            }

            // Create Parameter Element
            XmlNode parameterNode = CreateSRVNode(parent, "srv:SV_Parameter");

            WriteMemberName(CreateSRVNode(parameterNode, "srv:name"), v.Name);

            WriteParameterDirection(CreateSRVNode(parameterNode, "srv:direction"), v.Direction);

            // A null or empty description produces no srv:description element at all.
            if (!string.IsNullOrEmpty(v.Description)) {
                WriteString(CreateSRVNode(parameterNode, "srv:description"), v.Description);
            }

            WriteString(CreateSRVNode(parameterNode, "srv:optionality"), v.Optionality);

            WriteBoolean(CreateSRVNode(parameterNode, "srv:repeatability"), v.Repeatability);

            // The value type is nested three levels deep: srv:valueType, then gco:TypeName, then
            // aName holding v.ValueType.AName.
            XmlNode valueTypeNode = CreateSRVNode(parameterNode, "srv:valueType");
            XmlNode typeNameNode = SelectOrCreateSingleNode(valueTypeNode, "gco:MemberName", "gco:TypeName", "gco:CharacterString");
            WriteString(SelectOrCreateSingleNode(typeNameNode, "gco:MemberName", "aName", "gco:CharacterString"), v.ValueType.AName);
        }

        /// <summary>
        /// Returns a new MemberName whose fields keep their constructed defaults when the matching
        /// child is absent; children with other local names are skipped.
        /// </summary>
        private MemberName ReadMemberName(XmlNode parent) {
            if ((parent == null)) {
                throw new ArgumentNullException("parent");
            }

            MemberName m = new MemberName();


            // If aName appears more than once, the last occurrence wins because each match
            // overwrites m.AName.
            foreach (XmlNode ChildNode in parent) {
                string sName = ChildNode.LocalName;
                if (sName == "aName") {
                    m.AName = ReadString(ChildNode);
                } else if (sName == "attributeType") {
                    // When attributeType has no aName child, AttributeType is left exactly as
                    // MemberName's constructor created it.
                    XmlNode typeNode = SelectSingleNode(ChildNode, "aName");
                    if (typeNode != null) {
                        m.AttributeType.AName = ReadString(typeNode);
                    }
                } else {
                    continue;
                }
            }

            return m;
        }


        private void WriteMemberName(XmlNode parent, MemberName v) {
            if ((parent == null)) {
                throw new ArgumentNullException("parent");
            }
            if ((v == null)) {
                throw new ArgumentNullException("v");
            }

            // Writes aName directly under parent, then the attribute type under attributeType,
            // then TypeName, then aName.
            XmlNode anode = SelectOrCreateSingleNode(parent, "gco:MemberName", "aName", "gco:CharacterString");
            WriteString(anode, v.AName);

            XmlNode node1 = SelectOrCreateSingleNode(parent, "gco:MemberName", "attributeType", "gco:CharacterString");
            XmlNode node2 = SelectOrCreateSingleNode(node1, "gco:MemberName", "gco:TypeName", "gco:CharacterString");
            WriteString(SelectOrCreateSingleNode(node2, "gco:MemberName", "aName", "gco:CharacterString"), v.AttributeType.AName);
        }

        private MD_Resolution ReadResolution(XmlNode parent) {
            if (parent == null) {
                throw new ArgumentNullException("parent");
            }

            MD_Resolution v = new MD_Resolution();

            // Unrecognised children are ignored, so an empty element yields a default
            // MD_Resolution.
            foreach (XmlNode childNode in parent.ChildNodes) {
                string name = childNode.LocalName;
                if (name == "equivalentScale") {
                    v.EquivalentScale = ReadRepresentativeFraction(childNode);

                } else if (name == "distance") {
                    XmlNode distanceNode = SelectSingleNode(childNode, "gco:Distance");
                    if (distanceNode != null) {
                        double distanceValue;
                        // TryParse uses the current culture, and unparsable text leaves
                        // Distance.Value unchanged. For example, a gco:Distance of "2.5" with uom
                        // "m" gives Value 2.5 and Uom "m" under a culture that uses a dot as the
                        // decimal separator.
                        if (double.TryParse(distanceNode.InnerText, out distanceValue)) {
                            v.Distance.Value = distanceValue;
                        }
                        if (distanceNode.Attributes["uom"] != null) {
                            v.Distance.Uom = distanceNode.Attributes["uom"].Value;
                        }
                    }
                } else {
                    continue;
                }
            }
            return v;
        }

        /// <summary>
        /// Returns null only for a null parent; otherwise the result is always a new fraction.
        /// </summary>
        private MD_RepresentativeFraction ReadRepresentativeFraction(XmlNode parent) {
            XmlNode target = parent;
            if ((target == null)) {
                return null;
            }
            // Unwraps the single MD_RepresentativeFraction child written by
            // WriteRepresentativeFraction, so both wrapped and bare forms find gmd:denominator.
            if ((parent.ChildNodes.Count == 1) && (parent.ChildNodes[0].LocalName == "MD_RepresentativeFraction")) {
                target = parent.ChildNodes[0];
            }

            return new MD_RepresentativeFraction() {
                Denominator = ReadInteger(SelectSingleNode(target, "gmd:denominator"))
            };
        }

        private void WriteResolution(XmlNode parent, MD_Resolution v) {
            if (parent == null) {
                throw new ArgumentNullException("parent");
            }

            if ((v == null)) {
                throw new ArgumentNullException("v");
            }

            XmlNode resolutionNode = SelectOrCreateSingleNode(parent,
                "gmd:spatialResolution",
                "gmd:MD_Resolution",
                "gco:Record");

            // The scale is written unconditionally, so v.EquivalentScale must be non-null, or
            // WriteRepresentativeFraction throws ArgumentNullException.
            XmlNode scaleNode = SelectOrCreateSingleNode(resolutionNode,
                "gmd:spatialResolution",
                "equivalentScale",
                "gco:Record");

            WriteRepresentativeFraction(scaleNode, v.EquivalentScale);

            XmlNode distanceParentNode = SelectOrCreateSingleNode(resolutionNode,
                "gmd:spatialResolution",
                "distance",
                "gco:Record");

            XmlNode distanceNode = SelectOrCreateSingleNode(distanceParentNode,
                "gco:MemberName",
                "gco:Distance",
                "gco:CharacterString");

            // ToString uses the current culture, so 2.5 may be written as "2,5"; ReadResolution
            // parses with the current culture too, so both sides must run under the same culture.
            distanceNode.InnerText = v.Distance.Value.ToString();
            // The uom attribute is created with an empty prefix and namespace.
            SetAttribute(distanceNode, string.Empty, string.Empty, "uom", v.Distance.Uom);
        }

        private void WriteRepresentativeFraction(XmlNode parent, MD_RepresentativeFraction v) {
            if (parent == null) {
                throw new ArgumentNullException("parent");
            }

            if ((v == null)) {
                throw new ArgumentNullException("v");
            }

            // Wraps the denominator in an MD_RepresentativeFraction element, the shape
            // ReadRepresentativeFraction unwraps when it is the only child.
            XmlNode resolutionNode = SelectOrCreateSingleNode(parent,
                "gmd:spatialResolution",
                "MD_RepresentativeFraction",
                "gco:Record");

            XmlNode scaleNode = SelectOrCreateSingleNode(resolutionNode,
                "gmd:denominator");

            WriteInteger(scaleNode, v.Denominator);

        }

        /// <summary>
        /// returns a name built from the first MemberName or TypeName child node
        /// </summary>
        /// <parameter name="parent">the parent node that contains the name node</parameter>
        /// <returns>GenericName</returns>
        private GenericName ReadGenericName(XmlNode parent) {
            if (parent == null) {
                throw new ArgumentNullException("parent");
            }
            // Order decides the type: children TypeName "x" then MemberName "y" yield
            // ScopedName("x"), because the first match returns immediately.
            foreach (XmlNode childNode in parent.ChildNodes) {
                switch (childNode.LocalName) {//check internal node types and return the first found based on the childNodes order
                    case "MemberName":
                        return new LocalName(childNode.InnerText);
                    case "TypeName":
                        return new ScopedName(childNode.InnerText);
                }
            }
            return new LocalName(); //all else fails, blank
        }
    }
}
