using System;
using System.Xml;

using Metadata.Standards.NAP.General;

namespace Metadata.Standards.NAP.AL
{
    /// <summary>
    /// NAP MetadataManager to read/write NAP documents
    /// </summary>
	public partial class MetadataManager : MetadataEditor.Common.AL.MetadataManagerBase
    {
        #region MD_ApplicationSchemaInformation

        /// <summary>
        /// Writes a MD_ApplicationSchemaInformation instance as a gmd XML child node in the parent XmlNode.
        /// </summary>
        /// <param name="node">the parent XML node</param>
        /// <param name="subject">the MD_ApplicationSchemaInformation instance to write</param>
        /// <param name="subjectAdditions">indicates if the MD_ApplicationSchemaInformation instance is an addition (e.g., writing a component inside of a composit)</param>
        private void WriteApplicationSchemaInformation(XmlNode node, MD_ApplicationSchemaInformation subject, bool subjectAdditions)
        {
            if (node == null) throw new ArgumentNullException(CORE_CONSTANTS.NODE_NULL);
            if (subject == null) throw new ArgumentNullException(NAP_CONSTANTS.PARAM_RELATION);

            XmlNode applicationSchemaInformationNode = CreateGMDNode(node, NAP_CONSTANTS.APPLICATIONSCHEMAINFORMATION, subjectAdditions);

            WriteCitation(CreateGMDNode(applicationSchemaInformationNode, NAP_CONSTANTS.NAME), subject.Name, false);
            WriteString(CreateGMDNode(applicationSchemaInformationNode, NAP_CONSTANTS.SCHEMALANGUAGE), subject.SchemaLanguage);
            WriteString(CreateGMDNode(applicationSchemaInformationNode, NAP_CONSTANTS.CONSTRAINTLANGUAGE), subject.ConstraintLanguage);
            WriteString(CreateGMDNode(applicationSchemaInformationNode, NAP_CONSTANTS.APPLICATIONSCHEMAASCII), subject.SchemaAscii);
            WriteBinary(CreateGMDNode(applicationSchemaInformationNode, NAP_CONSTANTS.GRAPHICSFILE), subject.GraphicsFile);
            WriteBinary(CreateGMDNode(applicationSchemaInformationNode, NAP_CONSTANTS.SOFTWAREDEVFILE), subject.SoftwareDevelopmentFile);
            WriteString(CreateGMDNode(applicationSchemaInformationNode, NAP_CONSTANTS.SOFTWAREDEVFILEFORMAT), subject.SoftwareDevelopmentFileFormat);
        }

        #endregion

        #region MD_PortrayalCatalogueReference

        /// <summary>
        /// Reads a MD_PortrayalCatalogueReference instance from an XML node.
        /// </summary>
        /// <param name="node">the XML node with the needed values</param>
        /// <returns>a populated MD_PortrayalCatalogueReference instance</returns>
        /// <exception cref="System.ArgumentException">if node is null</exception>
        private MD_PortrayalCatalogueReference ReadPortrayalCatalogueReference(XmlNode node)
        {
            if (node == null) throw new ArgumentNullException(CORE_CONSTANTS.NODE_NULL);

            MD_PortrayalCatalogueReference result = new MD_PortrayalCatalogueReference();

            foreach (XmlNode relationNode in node.ChildNodes)
            {
                if (relationNode.LocalName == NAP_CONSTANTS.PORTRAYALCATALOGUECITATION)
                {
                    XmlNode citationNode = base.SelectSingleNode(relationNode, NAP_CONSTANTS.CITATION);
                    if (citationNode != null)
                    {
                        result.PortrayalCatalogueCitation.Add(ParseCitation(citationNode));
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// Writes a MD_PortrayalCatalogueReference instance as a gmd XML child node in the parent XmlNode.
        /// </summary>
        /// <param name="node">the parent XML node</param>
        /// <param name="subject">the MD_PortrayalCatalogueReference instance to write</param>
        /// <param name="subjectAdditions">indicates if the MD_PortrayalCatalogueReference instance is an addition (e.g., writing a component inside of a composit)</param>
        private void WritePortrayalCatalogueReference(XmlNode node, MD_PortrayalCatalogueReference subject, bool subjectAdditions)
        {
            if (node == null) throw new ArgumentNullException(CORE_CONSTANTS.NODE_NULL);
            if (subject == null) throw new ArgumentNullException(NAP_CONSTANTS.PARAM_RELATION);

            XmlNode portrayalcatalogueReferenceNode = CreateGMDNode(node, NAP_CONSTANTS.PORTRAYALCATALOGUEREFERENCE, subjectAdditions);

            foreach (CI_Citation portrayalcatalogueCitation in subject.PortrayalCatalogueCitation)
            {
                WriteCitation(CreateGMDNode(portrayalcatalogueReferenceNode, NAP_CONSTANTS.PORTRAYALCATALOGUECITATION), portrayalcatalogueCitation, false);
            }
        }

        #endregion

        #region MD_ContentInformation

        /// <summary>
        /// Reads a MD_ContentInformation instance from an XML node.
        /// </summary>
        /// <param name="node">the XML node with the needed values</param>
        /// <returns>a populated MD_ContentInformation instance</returns>
        /// <exception cref="System.ArgumentException">if node is null</exception>
        private MD_ContentInformation ReadContentInformation(XmlNode node)
        {
            if (node == null) throw new ArgumentNullException(CORE_CONSTANTS.NODE_NULL);

            if (node.Name == NAP_CONSTANTS.MD_FEATURECATALOGUEDESC)
            {
                return ReadFeatureCatalogueDescription(node);
            }
            else if (node.Name == NAP_CONSTANTS.MD_COVERAGEDESC)
            {
                return ReadCoverageDescription(node);
            }
            else if (node.Name == NAP_CONSTANTS.MD_IMAGEDESCRIPTION)
            {
                return ReadImageDescription(node);
            }

            return null;
        }
        /// <summary>
        /// Writes a MD_ContentInformation instance (an instance of a type which extends MD_ContentInformation) as a gmd XML child node in the parent XmlNode.
        /// </summary>
        /// <param name="node">the parent XML node</param>
        /// <param name="subject">the MD_ContentInformation instance to write</param>
        /// <param name="subjectAdditions">indicates if the MD_ContentInformation instance is an addition (e.g., writing a component inside of a composit)</param>
        private void WriteContentInformation(XmlNode node, MD_ContentInformation subject, bool subjectAdditions)
        {
            if (node == null) throw new ArgumentNullException(CORE_CONSTANTS.NODE_NULL);
            if (subject == null) throw new ArgumentNullException(NAP_CONSTANTS.PARAM_RELATION);

            Type subjectType = subject.GetType();
            if (subjectType == typeof(MD_FeatureCatalogueDescription))
            {
                WriteFeatureCatalogueDescription(node, (MD_FeatureCatalogueDescription)subject, subjectAdditions);
            }
            else if (subjectType == typeof(MD_CoverageDescription))
            {
                WriteCoverageDescription(node, (MD_CoverageDescription)subject, subjectAdditions);
            }
            else if (subjectType == typeof(MD_ImageDescription))
            {
                WriteImageDescription(node, (MD_ImageDescription)subject, subjectAdditions);
            }
        }

        /// <summary>
        /// Reads a MD_FeatureCatalogueDescription instance from an XML node.
        /// </summary>
        /// <param name="node">the XML node with the needed values</param>
        /// <returns>a populated MD_FeatureCatalogueDescription instance</returns>
        /// <exception cref="System.ArgumentException">if node is null</exception>
        private MD_FeatureCatalogueDescription ReadFeatureCatalogueDescription(XmlNode node)
        {
            if (node == null) throw new ArgumentNullException(CORE_CONSTANTS.NODE_NULL);

            MD_FeatureCatalogueDescription result = new MD_FeatureCatalogueDescription();

            foreach (XmlNode relationNode in node.ChildNodes)
            {
                if (relationNode.LocalName == NAP_CONSTANTS.COMPLIANCECODE)
                {
                    result.ComplianceCode = ReadBoolean(relationNode);
                }
                else if (relationNode.LocalName == NAP_CONSTANTS.LANGUAGE)
                {
                    result.Language.Add(ReadString(relationNode));
                }
                else if (relationNode.LocalName == NAP_CONSTANTS.INCLUDEDWITHDS)
                {
                    result.IncludedWithDataset = ReadBoolean(relationNode);
                }
                else if (relationNode.LocalName == NAP_CONSTANTS.FEATURETYPES)
                {
                    result.FeatureTypes.Add(relationNode.InnerText);
                }
                else if (relationNode.LocalName == NAP_CONSTANTS.FEATURECATALOGUECITATION)
                {
                    result.FeatureCatalogueCitation = ReadCitations(relationNode);
                }
            }

            return result;
        }
        /// <summary>
        /// Writes a MD_FeatureCatalogueDescription instance as a gmd XML child node in the parent XmlNode.
        /// </summary>
        /// <param name="node">the parent XML node</param>
        /// <param name="subject">the MD_FeatureCatalogueDescription instance to write</param>
        /// <param name="subjectAdditions">indicates if the MD_FeatureCatalogueDescription instance is an addition (e.g., writing a component inside of a composit)</param>
        private void WriteFeatureCatalogueDescription(XmlNode node, MD_FeatureCatalogueDescription subject, bool subjectAdditions)
        {
            if (node == null) throw new ArgumentNullException(CORE_CONSTANTS.NODE_NULL);
            if (subject == null) throw new ArgumentNullException(NAP_CONSTANTS.PARAM_RELATION);

            XmlNode featureCatalogueDescriptionNode = CreateGMDNode(node, NAP_CONSTANTS.MD_FEATURECATALOGUEDESCRIPTION, subjectAdditions);
            WriteBoolean(CreateGMDNode(featureCatalogueDescriptionNode, NAP_CONSTANTS.COMPLIANCECODE), subject.ComplianceCode);

            foreach (NapString language in subject.Language)
            {
                WriteString(CreateGMDNode(featureCatalogueDescriptionNode, NAP_CONSTANTS.LANGUAGE), language);
            }

            WriteBoolean(CreateGMDNode(featureCatalogueDescriptionNode, NAP_CONSTANTS.INCLUDEDWITHDS), subject.IncludedWithDataset);

            foreach (string featureType in subject.FeatureTypes)
            {
                CreateGMDNode(featureCatalogueDescriptionNode, NAP_CONSTANTS.FEATURETYPES).InnerText = featureType;
            }

            WriteCitations(CreateGMDNode(featureCatalogueDescriptionNode, NAP_CONSTANTS.FEATURECATALOGUECITATION), subject.FeatureCatalogueCitation);
        }

        /// <summary>
        /// Reads a MD_CoverageDescription instance from an XML node.
        /// </summary>
        /// <param name="node">the XML node with the needed values</param>
        /// <returns>a populated MD_CoverageDescription instance</returns>
        /// <exception cref="System.ArgumentException">if node is null</exception>
        private MD_CoverageDescription ReadCoverageDescription(XmlNode node)
        {
            if (node == null) throw new ArgumentNullException(CORE_CONSTANTS.NODE_NULL);

            if (node.Name == NAP_CONSTANTS.MD_COVERAGEDESC)
            {
                MD_CoverageDescription result = new MD_CoverageDescription();
                foreach (XmlNode relationNode in node.ChildNodes)
                {
                    if (relationNode.LocalName == NAP_CONSTANTS.ATTRIBUTEDESCRIPTION)
                    {
                        result.AttributeDescription = relationNode.InnerText;
                    }
                    else if (relationNode.LocalName == NAP_CONSTANTS.CONTENTTYPE)
                    {
                        result.ContentType = ReadContentTypeCode(node);
                    }
                    else if (relationNode.LocalName == NAP_CONSTANTS.DIMENSION)
                    {
                        result.Dimension = ReadRangeDimensions(relationNode);
                    }
                }
                return result;
            }
            else if (node.Name == NAP_CONSTANTS.MD_IMAGEDESCRIPTION)
            {
                return ReadImageDescription(node);
            }

            return null;
        }
        /// <summary>
        /// Writes a MD_CoverageDescription instance as a gmd XML child node in the parent XmlNode.
        /// </summary>
        /// <param name="node">the parent XML node</param>
        /// <param name="subject">the MD_CoverageDescription instance to write</param>
        /// <param name="subjectAdditions">indicates if the MD_CoverageDescription instance is an addition (e.g., writing a component inside of a composit)</param>
        private void WriteCoverageDescription(XmlNode node, MD_CoverageDescription subject, bool subjectAdditions)
        {
            if (node == null) throw new ArgumentNullException(CORE_CONSTANTS.NODE_NULL);
            if (subject == null) throw new ArgumentNullException(NAP_CONSTANTS.PARAM_RELATION);

            Type subjectType = subject.GetType();
            if (subjectType == typeof(MD_CoverageDescription))
            {
                XmlNode coverageeDescriptionNode = CreateGMDNode(node, NAP_CONSTANTS.MD_COVERAGEDESCRIPTION, subjectAdditions);
                CreateGMDNode(coverageeDescriptionNode, NAP_CONSTANTS.ATTRIBUTEDESCRIPTION).InnerText = subject.AttributeDescription;
                WriteContentTypeCode(CreateGMDNode(coverageeDescriptionNode, NAP_CONSTANTS.CONTENTTYPE), subject.ContentType);
                WriteRangeDimensions(CreateGMDNode(coverageeDescriptionNode, NAP_CONSTANTS.DIMENSION), subject.Dimension);
            }
            else if (subjectType == typeof(MD_ImageDescription))
            {
                WriteImageDescription(node, (MD_ImageDescription)subject, subjectAdditions);
            }
        }

        #endregion
        /// <summary>
        /// Reads a MD_ImagingConditionCode instance from an XML node.
        /// </summary>
        /// <param name="node">the XML node with the needed values</param>
        /// <returns>a populated MD_ImagingConditionCode instance</returns>
        private Metadata.Standards.NAP.General.MD_ImagingConditionCode ReadImagingConditionCode(XmlNode node)
        {
            Metadata.Standards.NAP.General.MD_ImagingConditionCode result = new Metadata.Standards.NAP.General.MD_ImagingConditionCode();

            if (node.ChildNodes.Count > 0)
            {
                XmlNode codeNode = base.SelectSingleNode(node, NAP_CONSTANTS.ISO_MD_IMAGINGCONDCODE);
                if (codeNode != null)
                {
                    result.Code = (Metadata.Standards.NAP.General.MD_ImagingConditionCode.Codes)Enum.Parse(typeof(Metadata.Standards.NAP.General.MD_ImagingConditionCode.Codes), codeNode.InnerText, true);
                }
            }
            else
            {
                result.Code = (Metadata.Standards.NAP.General.MD_ImagingConditionCode.Codes)Enum.Parse(typeof(Metadata.Standards.NAP.General.MD_ImagingConditionCode.Codes), node.InnerText, true);
            }
            return result;
        }

        /// <summary>
        /// Writes a MD_ImagingConditionCode instance as a gmd XML child node in the parent XmlNode.
        /// </summary>
        /// <param name="node">the parent XML node</param>
        /// <param name="subject">the MD_ImagingConditionCode instance to write</param>
        private void WriteImagingConditionCode(XmlNode node, Metadata.Standards.NAP.General.MD_ImagingConditionCode subject)
        {
            if (node == null) throw new ArgumentNullException(CORE_CONSTANTS.NODE_NULL);
            if (subject == null) throw new ArgumentNullException(NAP_CONSTANTS.PARAM_RELATION);

            SelectOrCreateSingleNode(node, NAP_CONSTANTS.MD_IMAGINGCONDCODE, NAP_CONSTANTS.ISO_MD_IMAGINGCONDCODE, NAP_CONSTANTS.HREF_MD_IMAGINGCONDCODE).InnerText = subject.Code.ToString();
        }
    }
}
