/*
 * Converts projection parameter blocks of a metadata XML document to and from typed parameter
 * objects, one method per projection and direction. The read methods scan only the direct children
 * of the given element, copy the inner text of each element name they recognise into a new
 * parameter object, skip every other child, and return that object typed as object. The write
 * methods go the other way: for each field they take the node CreateNode returns for the element
 * and a child name, and set its inner text. Both directions check their arguments before touching
 * any node.
 */
#region

using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using System.Xml;
using ESRI.ArcGIS.Geodatabase;
using static MetadataEditor.AL.Data.PlanarData;
using MetadataEditor.Common;
using MetadataEditor.Common.AL;
using SoldeVik;
using SoldeVik.IxdaVan.Logging;
using IWorkspace = ESRI.ArcGIS.Geodatabase.IWorkspace;

#endregion

namespace MetadataEditor.AL
{
    /// <summary>
    /// Manages the metadata for a single XML metadata file.
    /// </summary>
    public partial class MetadataManager : MetadataManagerBase
    {
        #region Update XmlNodes

        /// <summary>
        /// Writes stdparll, longcm, feast and fnorth in that order; the null checks come first, so
        /// a null argument throws before any child node is created or changed.
        /// </summary>
        private void WriteEquirectangularData(XmlNode e, EquirectData dParams)
        {
            if (e == null) throw new ArgumentNullException(nameof(e));
            if (dParams == null) throw new ArgumentNullException(nameof(dParams));

            CreateNode(e, "stdparll").InnerText = dParams.Stdparll;
            CreateNode(e, "longcm").InnerText = dParams.Longcm;
            CreateNode(e, "feast").InnerText = dParams.Feast;
            CreateNode(e, "fnorth").InnerText = dParams.Fnorth;
        }

        /// <summary>
        /// Builds an AzimequiData from longcm, latprjo, feast and fnorth; a child that is absent
        /// leaves its property at the value the new object starts with.
        /// </summary>
        private static object ReadAzimuthalEquidistantData(XmlNode e)
        {
            if (e == null)
                throw new ArgumentNullException(nameof(e));

            var result = new AzimequiData();

            // ChildNodes also holds text and comment nodes, whose names such as "#text" match no
            // case and fall through. The switch compares names exactly and case-sensitively, so
            // "LongCM" is ignored.
            foreach (XmlNode subNode in e.ChildNodes)
            {
                switch (subNode.Name)
                {
                    case ("longcm"):
                        // If a name occurs twice, the later child wins: <longcm>-100</longcm>
                        // followed by <longcm>-90</longcm> leaves Longcm as "-90".
                        result.Longcm = subNode.InnerText;
                        break;

                    case ("latprjo"):
                        result.Latprjo = subNode.InnerText;
                        break;

                    case ("feast"):
                        result.Feast = subNode.InnerText;
                        break;

                    case ("fnorth"):
                        result.Fnorth = subNode.InnerText;
                        break;
                }
            }
            // The caller must cast the result back to AzimequiData to use its fields.
            return result;
        }

        /// <summary>
        /// Uses the same four element names as ReadAzimuthalEquidistantData, so text read by that
        /// method can be written back under the same names.
        /// </summary>
        private void WriteAzimuthalEquidistantData(XmlNode e, AzimequiData dParams)
        {
            if (e == null) throw new ArgumentNullException(nameof(e));
            if (dParams == null) throw new ArgumentNullException(nameof(dParams));

            CreateNode(e, "longcm").InnerText = dParams.Longcm;
            CreateNode(e, "latprjo").InnerText = dParams.Latprjo;
            CreateNode(e, "feast").InnerText = dParams.Feast;
            CreateNode(e, "fnorth").InnerText = dParams.Fnorth;
        }

        /// <summary>
        /// Reads the five perspective parameters heightpt, longpc, latprjc, feast and fnorth into a
        /// GvnspData.
        /// </summary>
        private static object ReadPerspectiveData(XmlNode e)
        {
            if (e == null)
                throw new ArgumentNullException(nameof(e));

            var result = new GvnspData();

            foreach (XmlNode subNode in e.ChildNodes)
            {
                switch (subNode.Name)
                {
                    case ("heightpt"):
                        result.Heightpt = subNode.InnerText;
                        break;

                    case ("longpc"):
                        result.Longpc = subNode.InnerText;
                        break;

                    case ("latprjc"):
                        // The element latprjc maps to the property LatitudeOfProjectionCenter;
                        // WritePerspectiveData uses the same pairing.
                        result.LatitudeOfProjectionCenter = subNode.InnerText;
                        break;

                    case ("feast"):
                        result.Feast = subNode.InnerText;
                        break;

                    case ("fnorth"):
                        result.Fnorth = subNode.InnerText;
                        break;
                }
            }
            return result;
        }

        /// <summary>
        /// Writes height, projection-centre longitude and latitude, then false easting and
        /// northing, in the order the read method lists them.
        /// </summary>
        private void WritePerspectiveData(XmlNode e, GvnspData dParams)
        {
            if (e == null) throw new ArgumentNullException(nameof(e));
            if (dParams == null) throw new ArgumentNullException(nameof(dParams));

            CreateNode(e, "heightpt").InnerText = dParams.Heightpt;
            CreateNode(e, "longpc").InnerText = dParams.Longpc;
            CreateNode(e, "latprjc").InnerText = dParams.LatitudeOfProjectionCenter;
            CreateNode(e, "feast").InnerText = dParams.Feast;
            CreateNode(e, "fnorth").InnerText = dParams.Fnorth;
        }

        /// <summary>
        /// Same pattern as ReadPerspectiveData without heightpt: longpc, latprjc, feast and fnorth
        /// fill a GnomonicData.
        /// </summary>
        private static object ReadGnomonicData(XmlNode e)
        {
            if (e == null)
                throw new ArgumentNullException(nameof(e));

            var result = new GnomonicData();

            foreach (XmlNode subNode in e.ChildNodes)
            {
                switch (subNode.Name)
                {
                    case ("longpc"):
                        result.Longpc = subNode.InnerText;
                        break;

                    case ("latprjc"):
                        result.LatitudeOfProjectionCenter = subNode.InnerText;
                        break;

                    case ("feast"):
                        result.Feast = subNode.InnerText;
                        break;

                    case ("fnorth"):
                        result.Fnorth = subNode.InnerText;
                        break;
                }
            }
            return result;
        }

        /// <summary>
        /// Writes the four gnomonic elements; latprjc again takes its text from
        /// LatitudeOfProjectionCenter.
        /// </summary>
        private void WriteGnomonicData(XmlNode e, GnomonicData dParams)
        {
            if (e == null) throw new ArgumentNullException(nameof(e));
            if (dParams == null) throw new ArgumentNullException(nameof(dParams));

            CreateNode(e, "longpc").InnerText = dParams.Longpc;
            CreateNode(e, "latprjc").InnerText = dParams.LatitudeOfProjectionCenter;
            CreateNode(e, "feast").InnerText = dParams.Feast;
            CreateNode(e, "fnorth").InnerText = dParams.Fnorth;
        }

        /// <summary>
        /// Reads the Mercator parameters, where stdparll and sfequat are alternatives held in one
        /// Value field and told apart by the IsStdparll and IsSfequat flags.
        /// </summary>
        private static object ReadMercatorData(XmlNode e)
        {
            if (e == null)
                throw new ArgumentNullException(nameof(e));

            var result = new MercatorData();

            foreach (XmlNode subNode in e.ChildNodes)
            {
                switch (subNode.Name)
                {
                    case ("stdparll"):
                        // Value is shared, so when both stdparll and sfequat are present it keeps
                        // the text of whichever comes later, and both flags end up true.
                        result.Value = subNode.InnerText;
                        result.IsStdparll = true;
                        break;

                    case ("sfequat"):
                        result.Value = subNode.InnerText;
                        result.IsSfequat = true;
                        break;

                    case ("longcm"):
                        result.Longcm = subNode.InnerText;
                        break;

                    case ("feast"):
                        result.Feast = subNode.InnerText;
                        break;

                    case ("fnorth"):
                        result.Fnorth = subNode.InnerText;
                        break;
                }
            }
            return result;
        }

        /// <summary>
        /// Writes at most one of stdparll or sfequat, then longcm, feast and fnorth.
        /// </summary>
        private void WriteMercatorData(XmlNode e, MercatorData dParams)
        {
            if (e == null) throw new ArgumentNullException(nameof(e));
            if (dParams == null) throw new ArgumentNullException(nameof(dParams));

            // IsStdparll is tested first and takes precedence when both flags are true; when
            // neither flag is set, no stdparll or sfequat element is written and only the three
            // remaining elements are written.
            if (dParams.IsStdparll)
                CreateNode(e, "stdparll").InnerText = dParams.Value;
            else if (dParams.IsSfequat)
                CreateNode(e, "sfequat").InnerText = dParams.Value;

            CreateNode(e, "longcm").InnerText = dParams.Longcm;
            CreateNode(e, "feast").InnerText = dParams.Feast;
            CreateNode(e, "fnorth").InnerText = dParams.Fnorth;
        }

        /// <summary>
        /// Reads only feast and fnorth into a ModsakData; any other child, longcm included, is
        /// ignored.
        /// </summary>
        private static object ReadModifiedSinusoidalData(XmlNode e)
        {
            if (e == null)
                throw new ArgumentNullException(nameof(e));

            var result = new ModsakData();

            foreach (XmlNode subNode in e.ChildNodes)
            {
                switch (subNode.Name)
                {
                    case ("feast"):
                        result.Feast = subNode.InnerText;
                        break;

                    case ("fnorth"):
                        result.Fnorth = subNode.InnerText;
                        break;
                }
            }
            return result;
        }

        /// <summary>
        /// Writes only the false easting and northing, the same two elements
        /// ReadModifiedSinusoidalData reads.
        /// </summary>
        private void WriteModifiedSinusoidalData(XmlNode e, ModsakData dParams)
        {
            if (e == null) throw new ArgumentNullException(nameof(e));
            if (dParams == null) throw new ArgumentNullException(nameof(dParams));

            CreateNode(e, "feast").InnerText = dParams.Feast;
            CreateNode(e, "fnorth").InnerText = dParams.Fnorth;
        }

        /// <summary>
        /// Reads longcm, feast and fnorth into a MillerData; there is no latitude or parallel
        /// element for this projection.
        /// </summary>
        private static object ReadMillerData(XmlNode e)
        {
            if (e == null)
                throw new ArgumentNullException(nameof(e));

            var result = new MillerData();

            foreach (XmlNode subNode in e.ChildNodes)
            {
                switch (subNode.Name)
                {
                    case ("longcm"):
                        result.Longcm = subNode.InnerText;
                        break;

                    case ("feast"):
                        result.Feast = subNode.InnerText;
                        break;

                    case ("fnorth"):
                        result.Fnorth = subNode.InnerText;
                        break;
                }
            }
            return result;
        }

        /// <summary>
        /// Writes the three Miller elements in the same order the read method recognises them.
        /// </summary>
        private void WriteMillerData(XmlNode e, MillerData dParams)
        {
            if (e == null) throw new ArgumentNullException(nameof(e));
            if (dParams == null) throw new ArgumentNullException(nameof(dParams));

            CreateNode(e, "longcm").InnerText = dParams.Longcm;
            CreateNode(e, "feast").InnerText = dParams.Feast;
            CreateNode(e, "fnorth").InnerText = dParams.Fnorth;
        }

        #endregion

    }
}
