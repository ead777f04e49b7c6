/*
 * Maps data objects to and from nodes of the metadata XML document. Each Get method reads one node
 * under metadata/spref/horizsys into a new data object and sets EncryptionNeeded from
 * DecryptNode's result. Each Set method finds or creates its target node, writes the encryption
 * attribute from EncryptionNeeded, and then writes the child elements from the object's
 * properties. SetSpdoinfoData handles a deeper tree: it updates the rastinfo block in place but
 * removes and rebuilds the spdoinfog block on every call.
 */
using MetadataEditor.AL.Data;
using MetadataEditor.Common;
using MetadataEditor.Common.AL;
using System;
using System.Xml;
using SoldeVik;
using SoldeVik.IxdaVan.Logging;

namespace MetadataEditor.AL
{
    public partial class MetadataManager : MetadataManagerBase
    {
        /// <summary>
        /// Throws on null data. If the spdoinfo node cannot be obtained, it logs an error and
        /// returns before writing any attribute or child.
        /// </summary>
        public void SetSpdoinfoData(SpdoinfoData data)
        {
            if (data == null) throw new ArgumentNullException(nameof(data));
            var node = SelectOrCreateSingleNode("metadata/spdoinfo");
            if (node == null)
            {
                Logger.Error("Missing Node spdoinfo on data");
                return;
            }
            SetEncryptionAttribute(node, data.EncryptionNeeded);

            UpdateOptionalNode(node, "indsprdf", data.Indsprdf);
            // Unlike indsprdf, direct is always selected or created and assigned, so a direct
            // element exists after every successful call.
            SelectOrCreateSingleNode(node, "direct").InnerText = data.Direct;

            // A null Rastinfo removes any existing rastinfo element, so raster values from an
            // earlier save do not stay in the document.
            if (data.Rastinfo == null)
            {
                RemoveNode(node,"rastinfo");
            }
            else
            {
                var rastinfo = SelectOrCreateSingleNode(node, "rastinfo");

                // Only rasttype and rastifor are written unconditionally here. Every other raster
                // field goes through UpdateOptionalNode.
                SelectOrCreateSingleNode(rastinfo, "rasttype").InnerText = data.Rastinfo.Rasttype;
                UpdateOptionalNode(rastinfo, "rastdtyp", data.Rastinfo.Rastdtyp);
                UpdateOptionalNode(rastinfo, "rowcount", data.Rastinfo.Rowcount);
                UpdateOptionalNode(rastinfo, "colcount", data.Rastinfo.Colcount);
                UpdateOptionalNode(rastinfo, "vrtcount", data.Rastinfo.Vrtcount);
                UpdateOptionalNode(rastinfo, "rastorig", data.Rastinfo.Rastorig);
                UpdateOptionalNode(rastinfo, "rastband", data.Rastinfo.Rastband);
                UpdateOptionalNode(rastinfo, "rastxsz", data.Rastinfo.Rastxsz);
                UpdateOptionalNode(rastinfo, "rastxu", data.Rastinfo.Rastxu);
                UpdateOptionalNode(rastinfo, "rastysz", data.Rastinfo.Rastysz);
                UpdateOptionalNode(rastinfo, "rastyu", data.Rastinfo.Rastyu);
                UpdateOptionalNode(rastinfo, "rastbpp", data.Rastinfo.Rastbpp);
                UpdateOptionalNode(rastinfo, "rastnodt", data.Rastinfo.Rastnodt);
                UpdateOptionalNode(rastinfo, "rastplyr", data.Rastinfo.Rastplyr);
                SelectOrCreateSingleNode(rastinfo, "rastifor").InnerText = data.Rastinfo.Rastifor;
                UpdateOptionalNode(rastinfo, "rastityp", data.Rastinfo.Rastityp);
                UpdateOptionalNode(rastinfo, "rastcmap", data.Rastinfo.Rastcmap);
                UpdateOptionalNode(rastinfo, "rastcomp", data.Rastinfo.Rastcomp);
            }

            // The block is removed first, so a null SpdoinfoGeneral leaves no spdoinfog element. A
            // non-null one is then built from scratch instead of being merged with old TERM
            // entries.
            RemoveNode(node, "spdoinfog");
            if (data.SpdoinfoGeneral == null) return;

            var spdoinfog = CreateNode(node, "spdoinfog");

            // Each TermDescription gets its own TERM element with six children in a fixed order.
            // For example, three descriptions give three TERM siblings under spdoinfog.
            foreach (var td in data.SpdoinfoGeneral.TermDescriptions)
            {
                var term = CreateNode(spdoinfog, "TERM");
                SelectOrCreateSingleNode(term, "Efeatyp").InnerText = td.Efeatyp;
                SelectOrCreateSingleNode(term, "Esritopo").InnerText = td.Esritopo;
                SelectOrCreateSingleNode(term, "Efeacnt").InnerText = td.Efeacnt;
                SelectOrCreateSingleNode(term, "Spindex").InnerText = td.Spindex;
                SelectOrCreateSingleNode(term, "Linrefer").InnerText = td.Linrefer;
                SelectOrCreateSingleNode(term, "Featdesc").InnerText = td.Featdesc;
            }
            // IsSDTS is checked before IsVPF, so if both are set only the SDTS terms are written.
            // If neither is set, spdoinfog holds only the TERM elements.
            if (data.SpdoinfoGeneral.IsSDTS)
            {
                foreach (var kv in data.SpdoinfoGeneral.TermSDTS)
                {
                    // Each key/value pair becomes its own SDTS_Terms element: the key goes to
                    // SDTS_Sverdef and the value to SDTS_Terms_Description.
                    var t = CreateNode(spdoinfog, "SDTS_Terms");
                    SelectOrCreateSingleNode(t, "SDTS_Sverdef").InnerText = kv.Key;
                    SelectOrCreateSingleNode(t, "SDTS_Terms_Description").InnerText = kv.Value;
                }
            }
            else if (data.SpdoinfoGeneral.IsVPF)
            {
                // The VPF case uses a single VPF wrapper holding VPFLevel followed by one VPFTERM
                // element per TermVPF pair.
                var vpf = CreateNode(spdoinfog, "VPF");
                SelectOrCreateSingleNode(vpf, "VPFLevel").InnerText = data.SpdoinfoGeneral.Vpflevel;
                foreach (var kv in data.SpdoinfoGeneral.TermVPF)
                {
                    var t = CreateNode(vpf, "VPFTERM");
                    SelectOrCreateSingleNode(t, "VPFTermName").InnerText = kv.Key;
                    SelectOrCreateSingleNode(t, "TermDef").InnerText = kv.Value;
                }
            }
        }

        /// <summary>
        /// Returns null when there is no geodetic node. Otherwise each child is matched by element
        /// name, and unrecognized names are skipped. If a name appears twice, the later child's
        /// text overwrites the earlier one, so two horizdn elements leave Horizdn holding the
        /// second.
        /// </summary>
        public GeodeticModelData GetGeodeticModelData()
        {
            var node = SelectSingleNode("metadata/spref/horizsys/geodetic");
            if (node == null)
            {
                return null;
            }
            var data = new GeodeticModelData();
            data.EncryptionNeeded = DecryptNode(node);
            foreach (XmlNode child in node.ChildNodes)
            {
                switch (child.Name)
                {
                    case "horizdn":
                        data.Horizdn = child.InnerText;
                        continue;
                    case "ellips":
                        data.Ellips = child.InnerText;
                        continue;
                    case "semiaxis":
                        data.Semiaxis = child.InnerText;
                        continue;
                    case "denflat":
                        data.Denflat = child.InnerText;
                        continue;
                }
            }
            return data;
        }

        /// <summary>
        /// Throws on null data. It sets the encryption attribute before writing the four geodetic
        /// children, and logs and returns if the node cannot be obtained.
        /// </summary>
        public void SetGeodeticModelData(GeodeticModelData data)
        {
            if (data == null) throw new ArgumentNullException(nameof(data));
            var node = SelectOrCreateSingleNode("metadata/spref/horizsys/geodetic");
            if (node == null)
            {
                Logger.Error("Missing Node eainfo on data");
                return;
            }
            SetEncryptionAttribute(node, data.EncryptionNeeded);

            UpdateOptionalNode(node, "horizdn", data.Horizdn);
            UpdateOptionalNode(node, "ellips", data.Ellips);
            UpdateOptionalNode(node, "semiaxis", data.Semiaxis);
            UpdateOptionalNode(node, "denflat", data.Denflat);
        }

        /// <summary>
        /// Reads geogcsn and projcsn the same way GetGeodeticModelData reads its children, and
        /// returns null when cordsysn is absent.
        /// </summary>
        public CoordinateSystemNameData GetCoordinateSystemNameData()
        {
            var node = SelectSingleNode("metadata/spref/horizsys/cordsysn");
            if (node == null)
            {
                return null;
            }
            var data = new CoordinateSystemNameData();
            data.EncryptionNeeded = DecryptNode(node);
            foreach (XmlNode child in node.ChildNodes)
            {
                switch (child.Name)
                {
                    case "geogcsn":
                        data.Geogcsn = child.InnerText;
                        continue;
                    case "projcsn":
                        data.Projcsn = child.InnerText;
                        continue;
                }
            }
            return data;
        }

        /// <summary>
        /// Writes back the two cordsysn children read by GetCoordinateSystemNameData, after setting
        /// the encryption attribute.
        /// </summary>
        public void SetCoordinateSystemNamePanel(CoordinateSystemNameData data)
        {
            if (data == null) throw new ArgumentNullException(nameof(data));
            var node = SelectOrCreateSingleNode("metadata/spref/horizsys/cordsysn");
            if (node == null)
            {
                Logger.Error("Missing Node eainfo on data");
                return;
            }
            SetEncryptionAttribute(node, data.EncryptionNeeded);

            UpdateOptionalNode(node, "geogcsn", data.Geogcsn);
            UpdateOptionalNode(node, "projcsn", data.Projcsn);
        }
    }
}
