/*
 * Writes the planar coordinate information as XML child elements under a given node.
 * WritePlanarCoordinateInfo always writes plance and plandu through CreateNode. The Plance text
 * then decides what follows: a coordrep block, a distbear block, or neither.
 */
using System;
using System.Xml;
using static MetadataEditor.AL.Data.PlanarData;

namespace MetadataEditor.AL
{
    public partial class MetadataManager : MetadataEditor.Common.AL.MetadataManagerBase
    {
        #region Planar Coordinate Information

        /// <summary>
        /// Serializes planar coordinate information to the xml node.
        /// </summary>
        /// <param name="node"></param>
        /// <param name="planbrinfo"></param>
        private void WritePlanarCoordinateInfo(XmlNode node, PlanarCoordinateInformationData planbrinfo)
        {
            // Both arguments are checked before anything is written, so null input throws
            // ArgumentNullException and leaves the node unchanged.
            if (node == null) throw new ArgumentNullException("node");
            if (planbrinfo == null) throw new ArgumentNullException("planbrinfo");

            string plance = planbrinfo.Plance;
            XmlNode planceNode = CreateNode(node, "plance");
            planceNode.InnerText = plance;
            CreateNode(node, "plandu").InnerText = (planbrinfo.Plandu);

            // The match ignores case, so "Vector" and "COORDINATE PAIR" both choose coordrep. Any
            // other value, including an empty or null Plance, writes no resolution block.
            if (String.Equals(planbrinfo.Plance, "coordinate pair", StringComparison.OrdinalIgnoreCase) || String.Equals(planbrinfo.Plance, "vector", StringComparison.OrdinalIgnoreCase))
            {
                XmlNode coordrepNode = CreateNode(node, "coordrep");
                CreateNode(coordrepNode, "absres").InnerText = (planbrinfo.Coordrep.Absres);
                CreateNode(coordrepNode, "ordres").InnerText = (planbrinfo.Coordrep.Ordres);
            }
            else if (String.Equals(planbrinfo.Plance, "distance and bearing", StringComparison.OrdinalIgnoreCase))
            {
                // Distbear is read only in this branch, so it is needed only when Plance is
                // "distance and bearing". Coordrep is likewise read only above.
                XmlNode distbearNode = CreateNode(node, "distbear");
                CreateNode(distbearNode, "distres").InnerText = (planbrinfo.Distbear.Distres);
                CreateNode(distbearNode, "bearres").InnerText = (planbrinfo.Distbear.Bearres);
                CreateNode(distbearNode, "bearunit").InnerText = (planbrinfo.Distbear.Bearunit);
                CreateNode(distbearNode, "bearrefd").InnerText = (planbrinfo.Distbear.Bearrefd);
                CreateNode(distbearNode, "bearrefm").InnerText = (planbrinfo.Distbear.Bearrefm);
            }
        }

        #endregion
    }
}
