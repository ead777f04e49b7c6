/*
 * Converts the planar grid-system parts of a metadata XML tree into data objects and back. Each
 * static Read method walks the direct children of one element, matches each child's name exactly,
 * and stores its text (or a nested object built by another Read method) on a freshly created data
 * object. Children it does not recognise are ignored. Each Write method does the reverse by adding
 * named children under a given element through CreateNode. UTM, UPS, SPCS and ARC readers and
 * writers delegate their nested projection element to the shared projection readers and writers,
 * so the grid-system methods only handle the zone and the choice of projection.
 */
using System;
using System.Xml;
using System.Windows.Forms;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Schema;
using MetadataEditor.AL.Data;
using MetadataEditor.Common;
using MetadataEditor.Common.AL;
using SoldeVik.Utils;

namespace MetadataEditor.AL
{
    public partial class MetadataManager : MetadataManagerBase
    {
        /// <summary>
        /// Builds a TransmerData from the direct children of a transverse Mercator element and
        /// returns it typed as object, so callers must cast it. If a child name appears more than
        /// once, the later element's text overwrites the earlier one. A missing child leaves that
        /// property as the new object had it.
        /// </summary>
        private static object ReadTransverseMercator(XmlNode node)
        {
            // A null element is rejected before any object is created, so callers get
            // ArgumentNullException rather than an empty result.
            if (node == null)
            {
                throw new ArgumentNullException("e");
            }
            Data.PlanarData.TransmerData transmerData = new Data.PlanarData.TransmerData();
            // The manual enumerator with a finally block works like foreach: the enumerator is
            // disposed only when it implements IDisposable, even if a cast or a nested reader
            // throws.
            IEnumerator enumerator = node.ChildNodes.GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    XmlNode xmlNode = (XmlNode)enumerator.Current;

                    // XmlNode.Name is the qualified name, so a prefixed element such as "x:longcm"
                    // matches none of the branches. Text, comment and whitespace nodes have names
                    // starting with "#", so they are skipped too.
                    string name = xmlNode.Name;

                    if (name == "sfctrmer")
                    {
                        // InnerText joins the text of every descendant, which for these leaf
                        // elements is simply the element's content.
                        transmerData.Sfctrmer = xmlNode.InnerText;
                        continue;
                    }

                    if (name == "longcm")
                    {
                        transmerData.Longcm = xmlNode.InnerText;
                        continue;
                    }

                    if (name == "latprjo")
                    {
                        transmerData.Latprjo = xmlNode.InnerText;
                        continue;
                    }

                    if (name == "feast")
                    {
                        transmerData.Feast = xmlNode.InnerText;
                        continue;
                    }

                    // Any name not handled above, including nodes that are not elements, falls
                    // through to here and is ignored.
                    if (name != "fnorth")
                    {
                        continue;
                    }
                    transmerData.Fnorth = xmlNode.InnerText;
                }
            }
            finally
            {
                if (enumerator is IDisposable disposable)
                {
                    disposable.Dispose();
                }
            }

            return transmerData;
        }

        /// <summary>
        /// Writes the five transverse Mercator parameters as children of node in a fixed order,
        /// copying each string as it stands without checking it. Both arguments must be non-null.
        /// The node is usually one created by the caller, as WriteUtm and WriteSpcs do.
        /// </summary>
        private void WriteTransverseMercator(XmlNode node, Data.PlanarData.TransmerData data)
        {
            if (node == null)
            {
                throw new ArgumentNullException("e");
            }
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            // The write order here is the child order in the output. Reading does not depend on
            // order, because ReadTransverseMercator matches by name.
            CreateNode(node, "sfctrmer").InnerText = data.Sfctrmer;
            CreateNode(node, "longcm").InnerText = data.Longcm;
            CreateNode(node, "latprjo").InnerText = data.Latprjo;
            CreateNode(node, "feast").InnerText = data.Feast;
            CreateNode(node, "fnorth").InnerText = data.Fnorth;
        }

        /// <summary>
        /// Reads a UTM grid element: the zone text plus an optional nested transverse Mercator
        /// element. The result is returned as object holding a UtmData.
        /// </summary>
        private static object ReadUtm(XmlNode node)
        {
            if (node == null)
            {
                throw new ArgumentNullException("e");
            }
            Data.PlanarData.UtmData utmData = new Data.PlanarData.UtmData();
            IEnumerator enumerator = node.ChildNodes.GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    XmlNode xmlNode = (XmlNode)enumerator.Current;

                    string name = xmlNode.Name;

                    if (name == "utmzone")
                    {
                        utmData.Utmzone = xmlNode.InnerText;
                        continue;
                    }
                    if (name != "transmer")
                    {
                        continue;
                    }
                    // The nested element is parsed by the same reader used on its own, and its
                    // object result is cast back to TransmerData. If no transmer child exists,
                    // Transmer stays as the new UtmData left it.
                    utmData.Transmer = (Data.PlanarData.TransmerData)ReadTransverseMercator(xmlNode);
                }
            }
            finally
            {
                if (enumerator is IDisposable disposable)
                {
                    disposable.Dispose();
                }
            }

            return utmData;
        }

        /// <summary>
        /// Mirrors ReadUtm by writing the zone first, then a transmer child filled by
        /// WriteTransverseMercator.
        /// </summary>
        private void WriteUtm(XmlNode node, Data.PlanarData.UtmData data)
        {
            if (node == null)
            {
                throw new ArgumentNullException("e");
            }
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            CreateNode(node, "utmzone").InnerText = data.Utmzone;
            // data.Transmer is passed straight through. If it is null, WriteTransverseMercator
            // throws after the transmer element has already been created, so node is left partly
            // written.
            WriteTransverseMercator(CreateNode(node, "transmer"), data.Transmer);
        }

        /// <summary>
        /// Reads a UPS grid element: the zone text and an optional polar stereographic element,
        /// which is parsed by ReadPolarStandard and cast to PolarstData.
        /// </summary>
        private static object ReadUps(XmlNode node)
        {
            if (node == null)
            {
                throw new ArgumentNullException("e");
            }
            Data.PlanarData.UpsData upsData = new Data.PlanarData.UpsData();
            IEnumerator enumerator = node.ChildNodes.GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    XmlNode xmlNode = (XmlNode)enumerator.Current;

                    string name = xmlNode.Name;

                    if (name == "upszone")
                    {
                        upsData.Upszone = xmlNode.InnerText;
                        continue;
                    }
                    if (name != "polarst")
                    {
                        continue;
                    }
                    upsData.Polarst = (Data.PlanarData.PolarstData)ReadPolarStandard(xmlNode);
                }
            }
            finally
            {
                if (enumerator is IDisposable disposable)
                {
                    disposable.Dispose();
                }
            }

            return upsData;
        }

        /// <summary>
        /// Writes the UPS zone, then a polarst child whose content comes from WritePolarStandard. A
        /// null Polarst reaches that method after its element has been created.
        /// </summary>
        private void WriteUps(XmlNode node, Data.PlanarData.UpsData data)
        {
            if (node == null)
            {
                throw new ArgumentNullException("e");
            }
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            CreateNode(node, "upszone").InnerText = data.Upszone;
            WritePolarStandard(CreateNode(node, "polarst"), data.Polarst);
        }

        /// <summary>
        /// Reads a state plane element. The zone is plain text, while each recognised projection
        /// child sets its own Is flag and fills the matching property. The flags are only ever set
        /// here, never cleared, so an element with two projection children comes back with two
        /// flags true.
        /// </summary>
        private static object ReadSpcs(XmlNode node)
        {
            if (node == null)
            {
                throw new ArgumentNullException("e");
            }
            Data.PlanarData.SpcsData spcsData = new Data.PlanarData.SpcsData();
            IEnumerator enumerator = node.ChildNodes.GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    XmlNode xmlNode = (XmlNode)enumerator.Current;

                    string name = xmlNode.Name;

                    if (name == "spcszone")
                    {
                        spcsData.Spcszone = xmlNode.InnerText;
                        continue;
                    }

                    // The lambertc element is parsed with ParseAlbersData and stored as
                    // AlbersData. It uses the same reader and type as the Albers projection, with
                    // no separate Lambert type.
                    if (name == "lambertc")
                    {
                        spcsData.IsLambertc = true;
                        spcsData.Lambertc = (Data.PlanarData.AlbersData)ParseAlbersData(xmlNode);
                        continue;
                    }

                    if (name == "transmer")
                    {
                        spcsData.IsTransmer = true;
                        spcsData.Transmer = (Data.PlanarData.TransmerData)ReadTransverseMercator(xmlNode);
                        continue;
                    }

                    if (name == "obqmerc")
                    {
                        spcsData.IsObliqueMercator = true;
                        spcsData.ObliqueMercator = (Data.PlanarData.ObqmercData)ReadObliqueMercator(xmlNode);
                        continue;
                    }

                    if (name != "polycon")
                    {
                        continue;
                    }
                    spcsData.IsPolycon = true;
                    // The polycon element is read with the azimuthal equidistant reader and stored
                    // as AzimequiData. WriteSpcs writes it back with the matching azimuthal
                    // equidistant writer.
                    spcsData.Polycon = (Data.PlanarData.AzimequiData)ReadAzimuthalEquidistantData(xmlNode);
                }
            }
            finally
            {
                if (enumerator is IDisposable disposable)
                {
                    disposable.Dispose();
                }
            }

            return spcsData;
        }

        /// <summary>
        /// Writes the SPCS zone and at most one projection child, picked by the Is flags. If every
        /// flag is false, only spcszone is written.
        /// </summary>
        private void WriteSpcs(XmlNode node, Data.PlanarData.SpcsData data)
        {
            if (node == null)
            {
                throw new ArgumentNullException("e");
            }
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            CreateNode(node, "spcszone").InnerText = data.Spcszone;
            // The flags are tested in a fixed order: Lambertc, then ObliqueMercator, then Polycon,
            // then Transmer. This differs from the order ReadSpcs checks them. For example, a
            // source element with both lambertc and transmer children reads back with IsLambertc
            // and IsTransmer both true, but is written out with lambertc alone.
            if (data.IsLambertc)
            {
                WriteAlbersData(CreateNode(node, "lambertc"), data.Lambertc);
            }
            else if (data.IsObliqueMercator)
            {
                WriteObliqueMercator(CreateNode(node, "obqmerc"), data.ObliqueMercator);
            }
            else if (data.IsPolycon)
            {
                WriteAzimuthalEquidistantData(CreateNode(node, "polycon"), data.Polycon);
            }
            else if (data.IsTransmer)
            {
                WriteTransverseMercator(CreateNode(node, "transmer"), data.Transmer);
            }
        }

        /// <summary>
        /// Reads an ARC coordinate system element: the zone text plus either an equirectangular or
        /// an azimuthal equidistant projection. Each sets its own flag, in the same way ReadSpcs
        /// does.
        /// </summary>
        private static object ReadArcsys(XmlNode node)
        {
            if (node == null)
            {
                throw new ArgumentNullException("e");
            }
            Data.PlanarData.ArcsysData arcsysData = new Data.PlanarData.ArcsysData();
            IEnumerator enumerator = node.ChildNodes.GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    XmlNode xmlNode = (XmlNode)enumerator.Current;

                    string name = xmlNode.Name;

                    if (name == "arczone")
                    {
                        arcsysData.Arczone = xmlNode.InnerText;
                        continue;
                    }

                    if (name == "equirect")
                    {
                        arcsysData.IsEquirect = true;
                        // Equirectangular content is read by ParseEquirectData, and WriteArcsys
                        // writes it back through WriteEquirectangularData.
                        arcsysData.Equirect = (Data.PlanarData.EquirectData)ParseEquirectData(xmlNode);
                        continue;
                    }

                    if (name != "azimequi")
                    {
                        continue;
                    }
                    arcsysData.IsAzimequi = true;
                    arcsysData.Azimequi = (Data.PlanarData.AzimequiData)ReadAzimuthalEquidistantData(xmlNode);
                }
            }
            finally
            {
                if (enumerator is IDisposable disposable)
                {
                    disposable.Dispose();
                }
            }

            return arcsysData;
        }

        /// <summary>
        /// Writes the ARC zone, then one projection child. Equirect is checked before Azimequi, so
        /// when both flags are true only equirect is written. When neither is set, only arczone
        /// appears.
        /// </summary>
        private void WriteArcsys(XmlNode node, Data.PlanarData.ArcsysData data)
        {
            if (node == null)
            {
                throw new ArgumentNullException("e");
            }
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            CreateNode(node, "arczone").InnerText = data.Arczone;
            if (data.IsEquirect)
            {
                WriteEquirectangularData(CreateNode(node, "equirect"), data.Equirect);
            }
            else if (data.IsAzimequi)
            {
                WriteAzimuthalEquidistantData(CreateNode(node, "azimequi"), data.Azimequi);
            }
        }

        /// <summary>
        /// Reads local planar information from the direct localpd and localpgi children of the
        /// element it is given. Both values are kept as raw text.
        /// </summary>
        private static object ReadLocalPlanar(XmlNode node)
        {
            if (node == null)
            {
                throw new ArgumentNullException("e");
            }
            Data.PlanarData.LocalPlanarData localPlanarData = new Data.PlanarData.LocalPlanarData();
            IEnumerator enumerator = node.ChildNodes.GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    XmlNode xmlNode = (XmlNode)enumerator.Current;

                    string name = xmlNode.Name;

                    if (name == "localpd")
                    {
                        localPlanarData.Localpd = xmlNode.InnerText;
                        continue;
                    }
                    if (name != "localpgi")
                    {
                        continue;
                    }
                    localPlanarData.Localpgi = xmlNode.InnerText;
                }
            }
            finally
            {
                if (enumerator is IDisposable disposable)
                {
                    disposable.Dispose();
                }
            }

            return localPlanarData;
        }

        private void WriteLocalPlanar(XmlNode node, Data.PlanarData.LocalPlanarData data)
        {
            if (node == null)
            {
                throw new ArgumentNullException("e");
            }
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            // Unlike the other writers, this one first adds its own planci child under node and
            // puts localpd and localpgi inside it. To read the result back with ReadLocalPlanar,
            // the caller must pass that planci element, not node.
            XmlNode parent = CreateNode(node, "planci");
            CreateNode(parent, "localpd").InnerText = data.Localpd;
            CreateNode(parent, "localpgi").InnerText = data.Localpgi;
        }

        /// <summary>
        /// Reads planar coordinate information and returns it typed, not as object. The encoding
        /// and units are plain text children. The distbear and coordrep groups are each parsed by
        /// an inner loop over their own children, in the same way as the outer loop.
        /// </summary>
        private static Data.PlanarData.PlanarCoordinateInformationData ReadPlanarCoordinateInformation(XmlNode node)
        {
            if (node == null)
            {
                throw new ArgumentNullException("e");
            }
            Data.PlanarData.PlanarCoordinateInformationData planarCoordinateInformationData = new Data.PlanarData.PlanarCoordinateInformationData();
            IEnumerator enumerator = node.ChildNodes.GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    XmlNode xmlNode = (XmlNode)enumerator.Current;

                    string name = xmlNode.Name;

                    if (name == "plance")
                    {
                        planarCoordinateInformationData.Plance = xmlNode.InnerText;
                        continue;
                    }

                    if (name == "plandu")
                    {
                        planarCoordinateInformationData.Plandu = xmlNode.InnerText;
                        continue;
                    }

                    // Each distbear element gets a fresh DistbearData holding its five resolution
                    // and bearing reference texts. A second distbear element therefore replaces
                    // the first one's object entirely instead of merging into it.
                    if (name == "distbear")
                    {
                        Data.PlanarData.PlanarCoordinateInformationData.DistbearData distbearData = new Data.PlanarData.PlanarCoordinateInformationData.DistbearData();
                        IEnumerator distbearEnumerator = xmlNode.ChildNodes.GetEnumerator();
                        try
                        {
                            // Inside the group, unknown children are skipped and repeated names
                            // overwrite earlier ones, the same rule as the outer loop.
                            while (distbearEnumerator.MoveNext())
                            {
                                XmlNode distbearNode = (XmlNode)distbearEnumerator.Current;

                                string childName = distbearNode.Name;

                                if (childName == "distres")
                                {
                                    distbearData.Distres = distbearNode.InnerText;
                                    continue;
                                }

                                if (childName == "bearres")
                                {
                                    distbearData.Bearres = distbearNode.InnerText;
                                    continue;
                                }

                                if (childName == "bearunit")
                                {
                                    distbearData.Bearunit = distbearNode.InnerText;
                                    continue;
                                }

                                if (childName == "bearrefd")
                                {
                                    distbearData.Bearrefd = distbearNode.InnerText;
                                    continue;
                                }

                                if (childName != "bearrefm")
                                {
                                    continue;
                                }
                                distbearData.Bearrefm = distbearNode.InnerText;
                            }
                        }
                        finally
                        {
                            // The inner enumerator is disposed in its own finally block, before
                            // the outer loop moves on.
                            if (distbearEnumerator is IDisposable distbearDisposable)
                            {
                                distbearDisposable.Dispose();
                            }
                        }
                        // The object is attached only after its children have been read. If
                        // reading throws, Distbear keeps its previous value.
                        planarCoordinateInformationData.Distbear = distbearData;
                        continue;
                    }

                    if (name != "coordrep")
                    {
                        continue;
                    }
                    // A coordrep element produces a new CoordrepData holding the abscissa and
                    // ordinate resolution texts. As with distbear, a later coordrep replaces an
                    // earlier one.
                    Data.PlanarData.PlanarCoordinateInformationData.CoordrepData coordrepData = new Data.PlanarData.PlanarCoordinateInformationData.CoordrepData();
                    IEnumerator coordrepEnumerator = xmlNode.ChildNodes.GetEnumerator();
                    try
                    {
                        while (coordrepEnumerator.MoveNext())
                        {
                            XmlNode coordrepNode = (XmlNode)coordrepEnumerator.Current;

                            string childName = coordrepNode.Name;

                            if (childName == "absres")
                            {
                                coordrepData.Absres = coordrepNode.InnerText;
                                continue;
                            }
                            if (childName != "ordres")
                            {
                                continue;
                            }
                            coordrepData.Ordres = coordrepNode.InnerText;
                        }
                    }
                    finally
                    {
                        if (coordrepEnumerator is IDisposable coordrepDisposable)
                        {
                            coordrepDisposable.Dispose();
                        }
                    }
                    // If the element has no coordrep child, Coordrep is never assigned and keeps
                    // whatever the new PlanarCoordinateInformationData started with.
                    planarCoordinateInformationData.Coordrep = coordrepData;
                }
            }
            finally
            {
                if (enumerator is IDisposable disposable)
                {
                    disposable.Dispose();
                }
            }

            // The result only holds the children that were found. Nothing here checks that
            // required parts such as the encoding method are present.
            return planarCoordinateInformationData;
        }
    }
}
