/*
 * Converts constraint, date and identifier objects to and from gmd XML nodes as part of the
 * partial MetadataManager. Each reader walks the direct children of the given node, switches on
 * each child's LocalName, fills a freshly constructed object, and skips children it does not
 * recognise. Each writer creates a wrapper element under the parent with CreateNode or
 * CreateGMDNode, passing its flag y to that call, and then appends one child element per field or
 * list item. Repeated elements such as useLimitation are collected into lists when read and
 * written back as one element per entry.
 */
using System;
using System.Xml;
using Metadata.Standards.NAP.General;
using MetadataEditor.Common;
using MetadataEditor.Common.AL;
using IxdaVan;

namespace Metadata.Standards.NAP.AL
{
    public partial class MetadataManager : MetadataManagerBase
    {
        #region Function API

        #region Constraints

        /// <summary>
        /// Creates the MD_Constraints wrapper and writes one gmd:useLimitation child per entry, in
        /// list order; an empty UseLimitation list leaves a bare wrapper element.
        /// </summary>
        private void WriteConstraints(XmlNode e, MD_Constraints x, bool y)
        {
            if (e == null) { throw new ArgumentNullException(nameof(e)); }
            if (x == null) { throw new ArgumentNullException(nameof(x)); }

            XmlNode constraintsNode = CreateNode(e, "gmd", "MD_Constraints", "gmd:MD_Constraints", y);

            foreach (NapString useLimitation in x.UseLimitation)
                WriteString(CreateNode(constraintsNode, "gmd", "useLimitation", "gmd:useLimitation"), useLimitation);
        }

        /// <summary>
        /// useLimitation children accumulate in a list, while classification, userNote,
        /// classificationSystem and handlingDescription are single-valued, so if one of them
        /// appears twice the later child overwrites the earlier.
        /// </summary>
        private MD_SecurityConstraints ReadSecurityConstraints(XmlNode e)
        {
            if (e == null) { throw new ArgumentNullException("e"); }

            MD_SecurityConstraints value = new MD_SecurityConstraints();

            foreach (XmlNode childNode in e.ChildNodes)
            {
                string s = childNode.LocalName;

                // The switch uses LocalName, so the namespace prefix on a child does not affect
                // which case it matches.
                switch (s)
                {
                    case "useLimitation":
                        value.UseLimitation.Add(ReadString(childNode));
                        break;
                    case "classification":
                        value.Classification = ReadClassificationCode(childNode);
                        break;
                    case "userNote":
                        value.UserNote = ReadString(childNode);
                        break;
                    case "classificationSystem":
                        value.ClassificationSystem = ReadString(childNode);
                        break;
                    case "handlingDescription":
                        value.HandlingDescription = ReadString(childNode);
                        break;
                    default:
                        break;
                }
            }

            return value;
        }

        /// <summary>
        /// The classification child is always created whatever x.Classification holds, whereas the
        /// three text fields go through WriteStringNode with false as its last argument.
        /// </summary>
        private void WriteSecurityConstraints(XmlNode e, MD_SecurityConstraints x, bool y)
        {
            XmlNode node = CreateNode(e, "gmd", "MD_SecurityConstraints", "gmd:MD_SecurityConstraints", y);

            foreach (NapString value in x.UseLimitation)
                WriteString(CreateNode(node, "gmd", "useLimitation", "gmd:useLimitation"), value);
            WriteClassificationCode(CreateNode(node, "gmd", "classification", "gmd:classification"), x.Classification);

            WriteStringNode(node, "gmd", "userNote", "gmd:userNote", x.UserNote, false);
            WriteStringNode(node, "gmd", "classificationSystem", "gmd:classificationSystem", x.ClassificationSystem, false);
            WriteStringNode(node, "gmd", "handlingDescription", "gmd:handlingDescription", x.HandlingDescription, false);
        }

        /// <summary>
        /// All four recognised child kinds append to lists, so repeated accessConstraints or
        /// useConstraints elements each add one parsed restriction code.
        /// </summary>
        private MD_LegalConstraints ReadLegalConstraints(XmlNode e)
        {
            if (e == null) { throw new ArgumentNullException("e"); }

            MD_LegalConstraints value = new MD_LegalConstraints();

            foreach (XmlNode childNode in e.ChildNodes)
            {
                switch (childNode.LocalName)
                {
                    case "useLimitation":
                        value.UseLimitation.Add(ReadString(childNode));
                        break;
                    case "accessConstraints":
                        value.AccessConstraints.Add(ParseRestrictionCode(childNode));
                        break;
                    case "useConstraints":
                        value.UseConstraints.Add(ParseRestrictionCode(childNode));
                        break;
                    case "otherConstraints":
                        value.OtherConstraints.Add(ReadString(childNode));
                        break;
                }
            }

            return value;
        }

        /// <summary>
        /// Output is grouped by kind in a fixed order: useLimitation, then accessConstraints,
        /// useConstraints and otherConstraints. A document read with otherConstraints ahead of
        /// useLimitation is therefore written back with useLimitation first.
        /// </summary>
        private void WriteLegalConstraints(XmlNode e, MD_LegalConstraints x, bool y)
        {
            XmlNode legalConstraintsNode = CreateNode(e, "gmd", "MD_LegalConstraints", "gmd:MD_LegalConstraints", y);

            // characterstring
            foreach (NapString useLimitation in x.UseLimitation)
                WriteString(CreateNode(legalConstraintsNode, "gmd", "useLimitation", "gmd:useLimitation"), useLimitation);

            // MD_RestrictionCode
            foreach (MD_RestrictionCode restrictionCode in x.AccessConstraints)
                WriteRestrictionCode(CreateNode(legalConstraintsNode, "gmd", "accessConstraints", "gmd:accessConstraints"), restrictionCode);
            // Access and use restriction codes are written from separate lists even though they
            // share the same writer, which keeps the two element names distinct.
            foreach (MD_RestrictionCode restrictionCode in x.UseConstraints)
                WriteRestrictionCode(CreateNode(legalConstraintsNode, "gmd", "useConstraints", "gmd:useConstraints"), restrictionCode);

            foreach (NapString otherConstraints in x.OtherConstraints)
                WriteString(CreateNode(legalConstraintsNode, "gmd", "otherConstraints", "gmd:otherConstraints"), otherConstraints);
        }

        #endregion

        #region CI_Date

        /// <summary>
        /// Only date and dateType children are read; a missing child leaves that property as the
        /// CI_Date constructor set it, and a repeated one keeps the last value.
        /// </summary>
        private CI_Date ReadDate(XmlNode e)
        {
            if (e == null) { throw new ArgumentNullException(); }

            CI_Date value = new CI_Date();

            foreach (XmlNode childNode in e.ChildNodes)
            {
                if (childNode.LocalName == "date")
                    value.Date = ReadDateTime(childNode);
                else if (childNode.LocalName == "dateType")
                    value.DateType = ParseDateType(childNode);
            }

            return value;
        }

        /// <summary>
        /// Both date and dateType children are always written, date first.
        /// </summary>
        private void WriteDate(XmlNode e, CI_Date x, bool y)
        {
            // validate
            if (e == null) { throw new ArgumentNullException(nameof(e)); }
            if (x == null) { throw new ArgumentNullException(nameof(x)); }

            // node
            XmlNode ciDateNode = CreateGMDNode(e, "CI_Date", y);

            // write
            WriteDateTime(CreateGMDNode(ciDateNode, "date"), x.Date);
            WriteDateType(CreateGMDNode(ciDateNode, "dateType"), x.DateType);
        }

        #endregion

        /// <summary>
        /// Authority is set only when the authority child contains a CI_Citation that
        /// SelectSingleNode finds; otherwise it keeps its constructed value. The code child is read
        /// as a string.
        /// </summary>
        private MD_Identifier ReadIdentifier(XmlNode e)
        {
            if (e == null) { throw new ArgumentNullException(nameof(e)); }

            MD_Identifier value = new MD_Identifier();

            foreach (XmlNode childNode in e.ChildNodes)
            {
                if (childNode.LocalName == "authority")
                {
                    XmlNode ciCitationNode = SelectSingleNode(childNode, "CI_Citation");
                    if (ciCitationNode != null)
                        value.Authority = ParseCitation(ciCitationNode);
                }
                else if (childNode.LocalName == "code")
                    value.Code = ReadString(childNode);
            }

            return value;
        }

        private void WriteIdentifier(XmlNode e, MD_Identifier x, bool y)
        {
            // validate
            if (e == null) { throw new ArgumentNullException(nameof(e)); }
            if (x == null) { throw new ArgumentNullException(nameof(x)); }

            // node
            XmlNode mdIdentifierNode = CreateGMDNode(e, "MD_Identifier", y);
            // Authority is optional: when it is null no authority element is created. The same y
            // flag is handed to WriteCitation as well as to the MD_Identifier node, and the code
            // element is always written after any authority.
            if (x.Authority != null)
                WriteCitation(CreateGMDNode(mdIdentifierNode, "authority"), x.Authority, y);

            // write
            WriteString(CreateGMDNode(mdIdentifierNode, "code"), x.Code);
        }

        #endregion
    }
}
