/*
 * Converts the distribution-medium and spatial-representation parts of a metadata record between
 * XmlNode trees and model objects, as one part of the partial MetadataManager class. Each Read
 * method walks the direct children of the element it is given and matches on LocalName, so any
 * namespace prefix is ignored, then fills a new model object. Each Write method appends elements
 * in a fixed order beneath the parent it is given, mostly through CreateGMDNode. Nested objects
 * are handed to other methods: transfer options go to WriteMedium and WriteOnlineResource, grid
 * representations to ReadDimension and WriteDimension, and vector representations to
 * ReadGeometricObjects and WriteGeometricObject. No state is kept between calls beyond the XML
 * nodes passed in.
 */
using System;
using System.Windows.Forms;
using System.Xml;
using MetadataEditor.Common;
using MetadataEditor.Common.AL;
using Metadata.Standards.NAP.General;

namespace Metadata.Standards.NAP.AL
{
    #region classes

    public partial class MetadataManager : MetadataManagerBase
    {
        /// <summary>
        /// Writes one transferOptions element under node and puts the option fields directly inside
        /// it, with no separate MD_DigitalTransferOptions wrapper element. Child order follows the
        /// call order: units, size, one onLine element per online resource, then offLine. An empty
        /// OnLine collection yields no onLine elements. OffLine is passed to WriteMedium, which
        /// throws ArgumentNullException when it is null.
        /// </summary>
        private void WriteDigitalTransferOptions(XmlNode node, MD_DigitalTransferOptions digTransOpts)
        {
            if (node == null) { throw new ArgumentNullException(nameof(node)); }
            if (digTransOpts == null) { throw new ArgumentNullException(nameof(digTransOpts)); }

            XmlNode digTransOptsNode = CreateGMDNode(node, "transferOptions");
            WriteString(CreateGMDNode(digTransOptsNode,"unitsOfDistribution"), digTransOpts.UnitsOfDistribution);
            WriteReal(CreateGMDNode(digTransOptsNode,"transferSize"), digTransOpts.TransferSize);
            foreach (CI_OnlineResource cior in digTransOpts.OnLine)
                WriteOnlineResource(CreateGMDNode(digTransOptsNode,"onLine"), cior);
            WriteMedium(CreateGMDNode(digTransOptsNode,"offLine"), digTransOpts.OffLine);
        }
        /// <summary>
        /// Expects node to be the element whose children are the medium fields, such as the
        /// MD_Medium element that WriteMedium creates. A repeated single-valued field keeps its
        /// last occurrence. Density and mediumFormat are appended, so two density children give a
        /// Density list of two values in document order. Children with other local names are
        /// ignored, and a missing child leaves whatever the MD_Medium constructor set.
        /// </summary>
        private MD_Medium ReadMedium(XmlNode node)
        {
            if (node == null) { throw new ArgumentNullException(nameof(node)); }

            var medium = new MD_Medium();
            foreach(XmlNode childNode in node.ChildNodes)
            {
                switch(childNode.LocalName)
                {
                    case "name":
                        {
                            medium.Name = ReadMediumNameCode(childNode);
                            break;
                        }
                    case "density":
                        {
                            medium.Density.Add(ReadReal(childNode));
                            break;
                        }
                    case "densityUnits":
                        {
                            medium.DensityUnits = ReadString(childNode);
                            break;
                        }
                    case "volumes":
                        {
                            medium.Volumes = ReadInteger(childNode);
                            break;
                        }
                    case "mediumFormat":
                        {
                            medium.MediumFormat.Add(ReadMediumFormatCode(childNode));
                            break;
                        }
                    case "mediumNote":
                        {
                            medium.MediumNote = ReadString(childNode);
                            break;
                        }
                }
            }

            return medium;
        }
        /// <summary>
        /// Wraps the fields in a new MD_Medium element under node, which is the layout ReadMedium
        /// parses. Each Density and MediumFormat entry becomes its own repeated element, written in
        /// list order.
        /// </summary>
        private void WriteMedium(XmlNode node, MD_Medium medium)
        {
            if (node == null) { throw new ArgumentNullException(nameof(node)); }
            if (medium == null) { throw new ArgumentNullException(nameof(medium)); }

            XmlNode mediumNode = CreateGMDNode(node, "MD_Medium");
            WriteMediumNameCode(CreateGMDNode(mediumNode, "name"), medium.Name);
            foreach (var d in medium.Density)
                WriteReal(CreateGMDNode(mediumNode, "density"), d);
            WriteString(CreateGMDNode(mediumNode, "densityUnits"), medium.DensityUnits);
            WriteInteger(CreateGMDNode(mediumNode, "volumes"), medium.Volumes);
            foreach (var mediumFormat in medium.MediumFormat)
                WriteMediumFormatCode(CreateGMDNode(mediumNode, "mediumFormat"), mediumFormat);
            WriteString(CreateGMDNode(mediumNode, "mediumNote"), medium.MediumNote);
        }
        /// <summary>
        /// Uses the same child-by-child scan as ReadMedium. For axisDimensionProperties only the
        /// inner MD_Dimension element is parsed, and each one found adds one entry to
        /// AxisDimensionProperties.
        /// </summary>
        private MD_GridSpatialRepresentation ReadGridSpatialRepresentation(XmlNode node)
        {
            if (node == null) { throw new ArgumentNullException(nameof(node)); }

            var gridSpatialRepresentation = new MD_GridSpatialRepresentation();
            foreach(XmlNode childNode in node.ChildNodes)
            {
                switch(childNode.LocalName)
                {
                    case "numberOfDimensions":
                        {
                            gridSpatialRepresentation.NumberOfDimensions = ReadInteger(childNode);
                            break;
                        }
                    case "axisDimensionProperties":
                        {
                            var axisDimension = SelectSingleNode(childNode, "MD_Dimension");
                            // An axisDimensionProperties element with no MD_Dimension child is
                            // skipped. Here continue moves on to the next child, which has the
                            // same effect as break because nothing follows the switch in the loop
                            // body.
                            if (axisDimension == null)
                                continue;
                            gridSpatialRepresentation.AxisDimensionProperties.Add(ReadDimension(axisDimension));
                            break;
                        }
                    case "cellGeometry":
                        {
                            gridSpatialRepresentation.CellGeometry = ReadCellGeometryCode(childNode);
                            break;
                        }
                    case "transformationParameterAvailability":
                        {
                            gridSpatialRepresentation.TransformationParameterAvailability = ReadBoolean(childNode);
                            break;
                        }
                }
            }

            return gridSpatialRepresentation;
        }
        /// <summary>
        /// Creates an MD_GridSpatialRepresentation element under node and passes useIdref to
        /// CreateGMDNode for that outer element only; the child elements are created without it.
        /// Each axis dimension gets its own axisDimensionProperties element, and WriteDimension
        /// adds the MD_Dimension wrapper that ReadGridSpatialRepresentation looks for.
        /// </summary>
        private void WriteGridSpatialRepresentation(XmlNode node, MD_GridSpatialRepresentation gridSpatialRepresentation, bool useIdref)
        {
            if (node == null) { throw new ArgumentNullException(nameof(node)); }
            if (gridSpatialRepresentation == null) { throw new ArgumentNullException(nameof(gridSpatialRepresentation)); }

            var n = CreateGMDNode(node, "MD_GridSpatialRepresentation", useIdref);
            WriteInteger(CreateGMDNode(n, "numberOfDimensions"), gridSpatialRepresentation.NumberOfDimensions);
            foreach (MD_Dimension axisDimensionProperties in gridSpatialRepresentation.AxisDimensionProperties)
                WriteDimension(CreateGMDNode(n, "axisDimensionProperties"), axisDimensionProperties);
            WriteCellGeometryCode(CreateGMDNode(n, "cellGeometry"), gridSpatialRepresentation.CellGeometry);
            WriteBoolean(CreateGMDNode(n, "transformationParameterAvailability"), gridSpatialRepresentation.TransformationParameterAvailability);
        }
        /// <summary>
        /// node is the MD_Dimension element itself, not its axisDimensionProperties parent.
        /// dimension.Resolution is dereferenced without a null check, so the MD_Dimension
        /// constructor is expected to supply it.
        /// </summary>
        private MD_Dimension ReadDimension(XmlNode node)
        {
            if (node == null) { throw new ArgumentNullException(nameof(node)); }

            var dimension = new MD_Dimension();
            foreach(XmlNode childNode in node.ChildNodes)
            {
                switch(childNode.LocalName)
                {
                    case "dimensionName":
                        {
                            dimension.DimensionName = ReadDimensionNameTypeCode(childNode);
                            break;
                        }
                    case "dimensionSize":
                        {
                            dimension.DimensionSize = ReadInteger(childNode);
                            break;
                        }
                    case "resolution":
                        {
                            // The resolution value sits in a nested Measure element. If its text
                            // does not parse as a double under the current culture, Value keeps
                            // its earlier value. The uom attribute is looked up without a
                            // namespace and copied only when present.
                            var measure = SelectSingleNode(childNode, "Measure");
                            if (measure != null)
                            {
                                if (Double.TryParse(measure.InnerText, out double tmp))
                                    dimension.Resolution.Value = tmp;
                                if (measure.Attributes["uom"] != null)
                                    dimension.Resolution.Uom = measure.Attributes["uom"].Value;
                            }

                            break;
                        }
                }
            }

            return dimension;
        }
        /// <summary>
        /// Writes the name and size through CreateGMDNode, then obtains the resolution and Measure
        /// nodes through SelectOrCreateSingleNode with explicit gmd and gco prefixes, unlike the
        /// sibling elements.
        /// </summary>
        private void WriteDimension(XmlNode node, MD_Dimension dimension)
        {
            if (node == null) { throw new ArgumentNullException(nameof(node)); }
            if (dimension == null) { throw new ArgumentNullException(nameof(dimension)); }

            // NAP MD_Dimension
            var n = CreateGMDNode(node, "MD_Dimension");
            WriteDimensionNameTypeCode(CreateGMDNode(n, "dimensionName"), dimension.DimensionName);
            WriteInteger(CreateGMDNode(n, "dimensionSize"), dimension.DimensionSize);
            var resolution = SelectOrCreateSingleNode(n, "gmd:resolution", "resolution", "gmd");
            var measure = SelectOrCreateSingleNode(resolution, "gco:Measure", "Measure", "gco");
            // Value is formatted with the parameterless ToString, that is, with the current
            // culture. The uom attribute is set with an empty prefix and namespace, which matches
            // the unqualified attribute lookup in ReadDimension.
            measure.InnerText = dimension.Resolution.Value.ToString();
            base.SetAttribute(measure, string.Empty, string.Empty, "uom", dimension.Resolution.Uom);
        }
        /// <summary>
        /// Reads topologyLevel, keeping the last one if it repeats. It collects one
        /// MD_GeometricObjects entry per geometricObjects child; a geometricObjects child with no
        /// MD_GeometricObjects element inside adds nothing.
        /// </summary>
        private MD_VectorSpatialRepresentation ReadVectorSpatialRepresentation(XmlNode node)
        {
            if (node == null) { throw new ArgumentNullException(nameof(node)); }

            var vectorSpatialRepresentation = new MD_VectorSpatialRepresentation();
            foreach(XmlNode childNode in node.ChildNodes)
            {
                switch(childNode.LocalName)
                {
                    case "topologyLevel":
                        {
                            vectorSpatialRepresentation.TopologyLevel = ReadTopologyLevelCode(childNode);
                            break;
                        }
                    case "geometricObjects":
                        {
                            var geometricObject = SelectSingleNode(childNode, "MD_GeometricObjects");
                            if (geometricObject != null)
                                vectorSpatialRepresentation.GeometricObjects.Add(ReadGeometricObjects(geometricObject));
                            break;
                        }
                }
            }

            return vectorSpatialRepresentation;
        }
        /// <summary>
        /// Mirrors WriteGridSpatialRepresentation: useIdref affects only the outer element, and
        /// each geometric object gets its own geometricObjects element. An empty GeometricObjects
        /// list writes only topologyLevel.
        /// </summary>
        private void WriteVectorSpatialRepresentation(XmlNode node, MD_VectorSpatialRepresentation vectorSpatialRepresentation, bool useIdref)
        {
            if (node == null) { throw new ArgumentNullException(nameof(node)); }
            if (vectorSpatialRepresentation == null) { throw new ArgumentNullException(nameof(vectorSpatialRepresentation)); }

            var n = CreateGMDNode(node, "MD_VectorSpatialRepresentation", useIdref);
            WriteTopologyLevelCode(CreateGMDNode(n, "topologyLevel"), vectorSpatialRepresentation.TopologyLevel);
            foreach (MD_GeometricObjects geometricObject in vectorSpatialRepresentation.GeometricObjects)
                WriteGeometricObject(CreateGMDNode(n, "geometricObjects"), geometricObject);
        }
        /// <summary>
        /// node is the MD_GeometricObjects element found by ReadVectorSpatialRepresentation. The
        /// type and count are read from their children, a repeated child overwrites the earlier
        /// value, and any other child is ignored.
        /// </summary>
        private MD_GeometricObjects ReadGeometricObjects(XmlNode node)
        {
            if (node == null) { throw new ArgumentNullException(nameof(node)); }

            var geometricObject = new MD_GeometricObjects();
            foreach(XmlNode childNode in node.ChildNodes)
            {
                switch(childNode.LocalName)
                {
                    case "geometricObjectType":
                        {
                            geometricObject.GeometricObjectType = ReadGeometricObjectTypeCode(childNode);
                            break;
                        }
                    case "geometricObjectCount":
                        {
                            geometricObject.GeometricObjectCount = ReadInteger(childNode);
                            break;
                        }
                }
            }

            return geometricObject;
        }

        #endregion
    }
}
