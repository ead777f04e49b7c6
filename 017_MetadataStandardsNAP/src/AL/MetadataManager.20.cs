/*
 * Maps the image-description part of gmd/gmi-prefixed XML metadata to typed objects and back for
 * the partial MetadataManager. Read methods walk a node's children and dispatch on element name to
 * the matching reader. Write methods create gmd child nodes under a parent and fill each one
 * through the matching writer. Citation and range-dimension lists are read one child at a time and
 * written one item at a time onto the same parent node.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using MetadataEditor.Common;
using System.Xml;
using Metadata.Standards.NAP.General;
using SoldeVik;

namespace Metadata.Standards.NAP.AL
{
    public partial class MetadataManager : MetadataEditor.Common.AL.MetadataManagerBase
    {
        #region Internal methods

        /// <summary>
        /// Accepts two shapes: a wrapper whose gmd:MD_CoverageContentTypeCode child holds the code,
        /// or a leaf node whose own text is the code. If a wrapper has children but no such
        /// element, Code keeps the default from the new instance.
        /// </summary>
        private MD_CoverageContentTypeCode ReadContentTypeCode(XmlNode node)
        {
            var ret = new MD_CoverageContentTypeCode();

            if (node.ChildNodes.Count > 0)
            {
                var codeNode = this.SelectSingleNode(node, "gmd:MD_CoverageContentTypeCode");
                if (codeNode != null)
                {
                    // The parse ignores case, so text that differs from a member name only in
                    // letter case still matches. Text that names no member, including empty text,
                    // throws ArgumentException instead of giving a default.
                    ret.Code = (MD_CoverageContentTypeCode.Codes)Enum.Parse(typeof(MD_CoverageContentTypeCode.Codes), codeNode.InnerText, true);
                }
            }
            else
            {
                ret.Code = (MD_CoverageContentTypeCode.Codes) Enum.Parse(typeof(MD_CoverageContentTypeCode.Codes), node.InnerText, true);
            }

            return ret;
        }

        private void WriteContentTypeCode(XmlNode node, MD_CoverageContentTypeCode ctc)
        {
            if (node == null) throw new ArgumentNullException("XmlNode object is null");
            if (ctc == null) throw new ArgumentNullException("ContentTypeCode object is null");

            // The enum member's name, from ToString, is what gets stored, which is the form that
            // ReadContentTypeCode parses back.
            this.SelectOrCreateSingleNode(node, "gmd:contentType", "gmd:MD_CoverageContentTypeCode", "codeListValue").InnerText = ctc.Code.ToString();
        }

        /// <summary>
        /// Children are matched by LocalName, so the namespace prefix does not matter here. Unknown
        /// children are skipped, and a repeated child overwrites the earlier value, so the last one
        /// wins. Properties with no matching child keep the defaults of the new instance.
        /// </summary>
        private MD_ImageDescription ReadImageDescription(XmlNode node)
        {
            if (node == null) throw new ArgumentNullException("XmlNode object is null");

            var imageDescription = new MD_ImageDescription();
            foreach (XmlNode n in node.ChildNodes)
            {
                if (n.LocalName == "attributeDescription")
                {
                    imageDescription.AttributeDescription = n.InnerText;
                }
                else if (n.LocalName == "contentType")
                {
                    // The whole contentType element is passed on, and ReadContentTypeCode decides
                    // whether it is a wrapper or a leaf.
                    imageDescription.ContentType = this.ReadContentTypeCode(n);
                }
                else if (n.LocalName == "dimension")
                {
                    // Each child of dimension becomes one list entry. A child that is neither
                    // MD_RangeDimension nor MI_Band adds a null entry.
                    imageDescription.Dimension = this.ReadRangeDimensions(n);
                }
                else if (n.LocalName == "illuminationElevationAngle")
                {
                    imageDescription.IlluminationElevationAngle = this.ReadReal(n);
                }
                else if (n.LocalName == "illuminationAzimuthAngle")
                {
                    imageDescription.IlluminationAzimuthAngle = this.ReadReal(n);
                }
                else if (n.LocalName == "imagingCondition")
                {
                    imageDescription.ImagingCondition = this.ReadImagingConditionCode(n);
                }
                else if (n.LocalName == "imageQualityCode")
                {
                    imageDescription.ImageQualityCode = this.ReadIdentifier(n);
                }
                else if (n.LocalName == "cloudCoverPercentage")
                {
                    imageDescription.CloudCoverPercentage = this.ReadReal(n);
                }
                else if (n.LocalName == "processingLevelCode")
                {
                    imageDescription.ProcessingLevelCode = this.ReadIdentifier(n);
                }
                else if (n.LocalName == "compressionGenerationQuantity")
                {
                    imageDescription.CompressionGenerationQuantity = this.ReadInteger(n);
                }
                else if (n.LocalName == "triangulationIndicator")
                {
                    imageDescription.TriangulationIndicator = this.ReadBoolean(n);
                }
                else if (n.LocalName == "radiometricCalibrationDataAvailability")
                {
                    imageDescription.RadiometricCalibrationDataAvailability = this.ReadBoolean(n);
                }
                else if (n.LocalName == "cameraCalibrationInformationAvailability")
                {
                    imageDescription.CameraCalibrationInformationAvailability = this.ReadBoolean(n);
                }
                else if (n.LocalName == "filmDistortionInformationAvailability")
                {
                    imageDescription.FilmDistortionInformationAvailability = this.ReadBoolean(n);
                }
                else if (n.LocalName == "lensDistortionInformationAvailability")
                {
                    imageDescription.LensDistortionInformationAvailability = this.ReadBoolean(n);
                }
            }


            return imageDescription;
        }

        /// <summary>
        /// Creates gmd:MD_ImageDescription under node, passing overwrite through to CreateGMDNode,
        /// and then adds one child per property. The order of the calls below sets the element
        /// order in the output. Every property is written whatever its value, so a null ContentType
        /// or Dimension makes its writer throw ArgumentNullException partway through. Any elements
        /// already added stay in the tree.
        /// </summary>
        private void WriteImageDescription(XmlNode node, MD_ImageDescription iDesc, Boolean overwrite)
        {
            if (node == null) throw new ArgumentNullException("XmlNode object is null");
            if (iDesc == null) throw new ArgumentNullException("ImageDescription object is null");

            var newNode = CreateGMDNode(node, "gmd:MD_ImageDescription", overwrite);

            CreateGMDNode(newNode, "attributeDescription").InnerText = iDesc.AttributeDescription;
            this.WriteContentTypeCode(CreateGMDNode(newNode, "contentType"), iDesc.ContentType);
            this.WriteRangeDimensions(CreateGMDNode(newNode, "dimension"), iDesc.Dimension);
            this.WriteReal(CreateGMDNode(newNode, "illuminationElevationAngle"), iDesc.IlluminationElevationAngle);
            this.WriteReal(CreateGMDNode(newNode, "illuminationAzimuthAngle"), iDesc.IlluminationAzimuthAngle);
            this.WriteImagingConditionCode(CreateGMDNode(newNode, "imagingCondition"), iDesc.ImagingCondition);
            // Both identifier writes pass false as the overwrite flag to WriteIdentifier.
            this.WriteIdentifier(CreateGMDNode(newNode, "imageQualityCode"), iDesc.ImageQualityCode, false);
            this.WriteReal(CreateGMDNode(newNode, "cloudCoverPercentage"), iDesc.CloudCoverPercentage);
            this.WriteIdentifier(CreateGMDNode(newNode, "processingLevelCode"), iDesc.ProcessingLevelCode, false);
            this.WriteInteger(CreateGMDNode(newNode, "compressionGenerationQuantity"), iDesc.CompressionGenerationQuantity);
            this.WriteBoolean(CreateGMDNode(newNode, "triangulationIndicator"), iDesc.TriangulationIndicator);
            this.WriteBoolean(CreateGMDNode(newNode, "radiometricCalibrationDataAvailability"), iDesc.RadiometricCalibrationDataAvailability);
            this.WriteBoolean(CreateGMDNode(newNode, "cameraCalibrationInformationAvailability"), iDesc.CameraCalibrationInformationAvailability);
            this.WriteBoolean(CreateGMDNode(newNode, "filmDistortionInformationAvailability"), iDesc.FilmDistortionInformationAvailability);
            this.WriteBoolean(CreateGMDNode(newNode, "lensDistortionInformationAvailability"), iDesc.LensDistortionInformationAvailability);
        }

        /// <summary>
        /// Every child node is handed to ParseCitation whatever its kind, so the list has exactly
        /// one entry per child node.
        /// </summary>
        private List<CI_Citation> ReadCitations(XmlNode node)
        {
            if (node == null) throw new ArgumentNullException("XmlNode object is null");

            var ret = new List<CI_Citation>();
            foreach (XmlNode child in node.ChildNodes)
            {
                ret.Add(this.ParseCitation(child));
            }


            return ret;
        }

        /// <summary>
        /// All citations go onto the same parent with overwrite false, in list order. An empty list
        /// writes nothing and does not throw.
        /// </summary>
        private void WriteCitations(XmlNode node, List<CI_Citation> citasen)
        {
            if (node == null) throw new ArgumentNullException("XmlNode object is null");
            if (citasen == null) throw new ArgumentNullException("CI_Citation list is null");

            foreach (CI_Citation citasie in citasen)
            {
                this.WriteCitation(node, citasie, false);
            }
        }

        /// <summary>
        /// The result always has one entry per child node. For example, a dimension holding one
        /// gmd:MD_RangeDimension and one gmi:MI_Band gives two entries, and any third child of
        /// another kind adds a null.
        /// </summary>
        private List<MD_RangeDimension> ReadRangeDimensions(XmlNode node)
        {
            if (node == null) throw new ArgumentNullException("XmlNode object is null");

            var ret = new List<MD_RangeDimension>();
            foreach (XmlNode child in node.ChildNodes)
            {
                ret.Add(this.ReadRangeDimension(child));
            }

            return ret;
        }

        /// <summary>
        /// Each dimension is written onto the same parent node in list order, so reading it back
        /// keeps that order.
        /// </summary>
        private void WriteRangeDimensions(XmlNode node, List<MD_RangeDimension> rangeDimensions)
        {
            if (node == null) throw new ArgumentNullException("XmlNode object is null");
            if (rangeDimensions == null) throw new ArgumentNullException("RangeDimension list is null");

            foreach (MD_RangeDimension rangeDimension in rangeDimensions)
            {
                this.WriteRangeDimension(node, rangeDimension);
            }
        }

        /// <summary>
        /// Unlike the LocalName checks elsewhere in this class, this method compares the qualified
        /// Name. The elements must therefore carry exactly the gmd or gmi prefix to be recognised.
        /// Anything else returns null rather than throwing.
        /// </summary>
        private MD_RangeDimension ReadRangeDimension(XmlNode node)
        {
            if (node == null) throw new ArgumentNullException("XmlNode object is null");

            if (node.Name == "gmd:MD_RangeDimension")
            {
                MD_RangeDimension ret = new MD_RangeDimension();

                foreach (XmlNode child in node.ChildNodes)
                {
                    if (child.LocalName == "sequenceIdentifier")
                    {
                        // The sequence identifier takes the raw InnerText, while the descriptor
                        // goes through ReadString.
                        ret.SequenceIdentifier = child.InnerText;
                    }
                    else if (child.LocalName == "descriptor")
                    {
                        ret.Descriptor = this.ReadString(child);
                    }
                }
                return ret;
            }
            else if (node.Name == "gmi:MI_Band")
            {
                // Bands are parsed by ReadBand, and its result takes the place of a plain range
                // dimension in the list.
                return this.ReadBand(node);
            }
            else
                return null;
        }
        #endregion
    }
}
