/*
 * Serializes a PlanarData object into the XML metadata document of MetadataManager, under the node
 * at metadata/idinfo/native/Layout/Page/MapFrame. WritePlanarData finds or creates that node and
 * passes it to RemoveAllNode with the name spref before adding anything. It then writes one spref
 * element per coordinate entry, or a single bare spref when there are none. Each entry's spref
 * gets the shared encryption attribute, a horizsys child filled by WritePlanarCoordinateInfo, and
 * a projection or grid-system child chosen by the entry's encoding type. The per-type parameters
 * go to writer methods of the same partial class, several of which serve more than one projection,
 * so each entry's EncodingData must hold the type that its case casts it to.
 */
namespace MetadataEditor.AL
{
    using Common;
    using Common.AL;
    using Data;
    using System;
    using System.Xml;
    using SoldeVik;
    using SoldeVik.IxdaVan.Logging;
    using IxdaVan;

    public partial class MetadataManager : MetadataManagerBase
    {
        /// <summary>
        /// Writes the planar data.
        /// </summary>
        /// <param name="planarData">Planar data to write.</param>
        private void WritePlanarData(PlanarData planarData)
        {
            // A null argument is rejected before the document is touched, so no MapFrame node is
            // created or changed for it.
            if (planarData == null)
            {
                throw new ArgumentNullException("planarData");
            }
            // select and/or create  alias tag.
            XmlNode alias = this.SelectOrCreateSingleNode("metadata/idinfo/native/Layout/Page/MapFrame");
            // SelectOrCreateSingleNode returns null when it can neither find nor add the MapFrame
            // path; the method then only logs and returns, raising no exception and writing no
            // spref output.
            if (alias == null)
            {
                // The empty object array supplies no format arguments to the logger call.
                Logger.Error("found and/or be unable to add \"//idinfo/native//Layout/Page/MapFrame\",Serialization Aborted.", new object[0]);
            }
            else
            {
                // This runs before either branch below, so it applies whether zero or many entries
                // follow, and it runs before any spref of this call exists.
                this.RemoveAllNode(alias, "spref");
                // A count of zero or less takes this branch; the else branch is reached only when
                // CoordinateInfos holds at least one entry.
                if (planarData.CoordinateInfos.Count <= 0)
                {
                    // With no coordinate entries a single spref is still written, carrying only
                    // the encryption attribute and no horizsys or encoding child.
                    XmlNode horizontalDatum = this.CreateNode(alias, "spref");
                    // EncryptionNeeded is read from planarData rather than from an entry, so every
                    // spref this method writes, on either branch, gets the same setting.
                    this.SetEncryptionAttribute(horizontalDatum, planarData.EncryptionNeeded);
                }
                else
                {
                    // Despite its name, this variable holds the spref element of the current
                    // entry; the planci and gridsys children are created beneath it, as siblings
                    // of horizsys.
                    XmlNode planci = null;
                    PlanarCoordinateEncodingType encodingType = PlanarCoordinateEncodingType.AlbersConicalEqualArea;
                    // Entries are written in the enumeration order of CoordinateInfos, one spref
                    // each; for example two entries, Mercator then UTM, give MapFrame two spref
                    // children, the first holding horizsys and planci with plance and mercator,
                    // the second holding horizsys and gridsys with gridsysn and utm.
                    foreach (PlanarData.Entry entry in planarData.CoordinateInfos)
                    {
                        // A new spref is created for every entry, so no two entries ever share
                        // one.
                        planci = this.CreateNode(alias, "spref");
                        this.SetEncryptionAttribute(planci, planarData.EncryptionNeeded);
                        // horizsys is created before the encoding child, which fixes horizsys as
                        // the first child of each spref; its content comes from entry.Planci, kept
                        // apart from EncodingData.
                        this.WritePlanarCoordinateInfo(this.CreateNode(planci, "horizsys"), entry.Planci);
                        // The switch dispatches on each entry's own type, so entries in one
                        // PlanarData may mix projections and grid systems.
                        encodingType = entry.EncodingType;
                        XmlNode encodingNode = null;
                        // Each case uses a direct cast on EncodingData, so an object of another
                        // type throws InvalidCastException out of the method, leaving the failing
                        // entry's spref and horizsys and all earlier entries already in the
                        // document.
                        switch (encodingType)
                        {
                            // Projection cases share one pattern: a planci node, a plance node
                            // whose text comes from PlanarEncodingLookup.GetEncodingName, then a
                            // child named for the projection that a type-specific writer fills.
                            case PlanarCoordinateEncodingType.AlbersConicalEqualArea:
                                encodingNode = this.CreateNode(planci, "planci");
                                // The plance text is looked up from the enum value, not stored on
                                // the entry, so it depends only on EncodingType.
                                this.CreateNode(encodingNode, "plance").InnerText = PlanarEncodingLookup.GetEncodingName(entry.EncodingType);
                                // WriteAlbersData takes PlanarData.AlbersData; the equicon and
                                // lambertc cases reuse the same writer and data type, differing
                                // only in the element name.
                                this.WriteAlbersData(this.CreateNode(encodingNode, "albers"), (PlanarData.AlbersData)entry.EncodingData);
                                break;

                            case PlanarCoordinateEncodingType.AzimuthalEquidistant:
                                encodingNode = this.CreateNode(planci, "planci");
                                this.CreateNode(encodingNode, "plance").InnerText = PlanarEncodingLookup.GetEncodingName(entry.EncodingType);
                                // WriteAzimuthalEquidistantData with AzimequiData also serves the
                                // polycon and loximuth cases.
                                this.WriteAzimuthalEquidistantData(this.CreateNode(encodingNode, "azimequi"), (PlanarData.AzimequiData)entry.EncodingData);
                                break;

                            case PlanarCoordinateEncodingType.EquidistantConic:
                                encodingNode = this.CreateNode(planci, "planci");
                                this.CreateNode(encodingNode, "plance").InnerText = PlanarEncodingLookup.GetEncodingName(entry.EncodingType);
                                // Equidistant conic reuses the Albers writer, so its EncodingData
                                // must be an AlbersData instance rather than a type of its own.
                                this.WriteAlbersData(this.CreateNode(encodingNode, "equicon"), (PlanarData.AlbersData)entry.EncodingData);
                                break;

                            case PlanarCoordinateEncodingType.Equirectangular:
                                encodingNode = this.CreateNode(planci, "planci");
                                this.CreateNode(encodingNode, "plance").InnerText = PlanarEncodingLookup.GetEncodingName(entry.EncodingType);
                                // WriteEquirectangularData with EquirectData is shared with the
                                // bonne, winkel1 and winkel2 cases.
                                this.WriteEquirectangularData(this.CreateNode(encodingNode, "equirect"), (PlanarData.EquirectData)entry.EncodingData);
                                break;

                            case PlanarCoordinateEncodingType.GeneralVerticalNearSidedPerspective:
                                encodingNode = this.CreateNode(planci, "planci");
                                this.CreateNode(encodingNode, "plance").InnerText = PlanarEncodingLookup.GetEncodingName(entry.EncodingType);
                                // This is the only case that uses WritePerspectiveData with
                                // GvnspData.
                                this.WritePerspectiveData(this.CreateNode(encodingNode, "gvnsp"), (PlanarData.GvnspData)entry.EncodingData);
                                break;

                            case PlanarCoordinateEncodingType.Gnomonic:
                                encodingNode = this.CreateNode(planci, "planci");
                                this.CreateNode(encodingNode, "plance").InnerText = PlanarEncodingLookup.GetEncodingName(entry.EncodingType);
                                // WriteGnomonicData with GnomonicData is reused by the lamberta,
                                // orthogr and stereo cases.
                                this.WriteGnomonicData(this.CreateNode(encodingNode, "gnomonic"), (PlanarData.GnomonicData)entry.EncodingData);
                                break;

                            case PlanarCoordinateEncodingType.LambertAzimuthalEqualArea:
                                encodingNode = this.CreateNode(planci, "planci");
                                this.CreateNode(encodingNode, "plance").InnerText = PlanarEncodingLookup.GetEncodingName(entry.EncodingType);
                                // Lambert azimuthal equal area shares the gnomonic writer and data
                                // type, written under lamberta.
                                this.WriteGnomonicData(this.CreateNode(encodingNode, "lamberta"), (PlanarData.GnomonicData)entry.EncodingData);
                                break;

                            case PlanarCoordinateEncodingType.LambertConformalConic:
                                encodingNode = this.CreateNode(planci, "planci");
                                this.CreateNode(encodingNode, "plance").InnerText = PlanarEncodingLookup.GetEncodingName(entry.EncodingType);
                                // Lambert conformal conic is the third user of the Albers writer,
                                // under lambertc.
                                this.WriteAlbersData(this.CreateNode(encodingNode, "lambertc"), (PlanarData.AlbersData)entry.EncodingData);
                                break;

                            case PlanarCoordinateEncodingType.Mercator:
                                encodingNode = this.CreateNode(planci, "planci");
                                this.CreateNode(encodingNode, "plance").InnerText = PlanarEncodingLookup.GetEncodingName(entry.EncodingType);
                                // Mercator has its own writer and MercatorData; oblique and
                                // transverse Mercator are separate cases with their own types.
                                this.WriteMercatorData(this.CreateNode(encodingNode, "mercator"), (PlanarData.MercatorData)entry.EncodingData);
                                break;

                            case PlanarCoordinateEncodingType.ModifiedStereographicforAlaska:
                                encodingNode = this.CreateNode(planci, "planci");
                                this.CreateNode(encodingNode, "plance").InnerText = PlanarEncodingLookup.GetEncodingName(entry.EncodingType);
                                // The modsak element is filled by WriteModifiedSinusoidalData from
                                // ModsakData, a writer no other case uses.
                                this.WriteModifiedSinusoidalData(this.CreateNode(encodingNode, "modsak"), (PlanarData.ModsakData)entry.EncodingData);
                                break;

                            case PlanarCoordinateEncodingType.MillerCylindrical:
                                encodingNode = this.CreateNode(planci, "planci");
                                this.CreateNode(encodingNode, "plance").InnerText = PlanarEncodingLookup.GetEncodingName(entry.EncodingType);
                                // WriteMillerData with MillerData is the most shared writer here,
                                // used by thirteen cases: miller, sinusoid, vandg, behrmann, the
                                // six Eckert elements, gallstereo, mollweid and quartic.
                                this.WriteMillerData(this.CreateNode(encodingNode, "miller"), (PlanarData.MillerData)entry.EncodingData);
                                break;

                            case PlanarCoordinateEncodingType.ObliqueMercator:
                                encodingNode = this.CreateNode(planci, "planci");
                                this.CreateNode(encodingNode, "plance").InnerText = PlanarEncodingLookup.GetEncodingName(entry.EncodingType);
                                // WriteObliqueMercator with ObqmercData is used only for obqmerc.
                                this.WriteObliqueMercator(this.CreateNode(encodingNode, "obqmerc"), (PlanarData.ObqmercData)entry.EncodingData);
                                break;

                            case PlanarCoordinateEncodingType.Orthographic:
                                encodingNode = this.CreateNode(planci, "planci");
                                this.CreateNode(encodingNode, "plance").InnerText = PlanarEncodingLookup.GetEncodingName(entry.EncodingType);
                                // Orthographic reuses the gnomonic writer under orthogr.
                                this.WriteGnomonicData(this.CreateNode(encodingNode, "orthogr"), (PlanarData.GnomonicData)entry.EncodingData);
                                break;

                            case PlanarCoordinateEncodingType.PolarStereographic:
                                encodingNode = this.CreateNode(planci, "planci");
                                this.CreateNode(encodingNode, "plance").InnerText = PlanarEncodingLookup.GetEncodingName(entry.EncodingType);
                                // WritePolarStandard with PolarstData is used only for polarst.
                                this.WritePolarStandard(this.CreateNode(encodingNode, "polarst"), (PlanarData.PolarstData)entry.EncodingData);
                                break;

                            case PlanarCoordinateEncodingType.Polyconic:
                                encodingNode = this.CreateNode(planci, "planci");
                                this.CreateNode(encodingNode, "plance").InnerText = PlanarEncodingLookup.GetEncodingName(entry.EncodingType);
                                // Polyconic reuses the azimuthal equidistant writer and
                                // AzimequiData under polycon.
                                this.WriteAzimuthalEquidistantData(this.CreateNode(encodingNode, "polycon"), (PlanarData.AzimequiData)entry.EncodingData);
                                break;

                            case PlanarCoordinateEncodingType.Robinson:
                                encodingNode = this.CreateNode(planci, "planci");
                                this.CreateNode(encodingNode, "plance").InnerText = PlanarEncodingLookup.GetEncodingName(entry.EncodingType);
                                // WriteRobinson with RobinsonData is used only for robinson.
                                this.WriteRobinson(this.CreateNode(encodingNode, "robinson"), (PlanarData.RobinsonData)entry.EncodingData);
                                break;

                            case PlanarCoordinateEncodingType.Sinusoidal:
                                encodingNode = this.CreateNode(planci, "planci");
                                this.CreateNode(encodingNode, "plance").InnerText = PlanarEncodingLookup.GetEncodingName(entry.EncodingType);
                                // Sinusoidal reuses the Miller writer and MillerData under
                                // sinusoid.
                                this.WriteMillerData(this.CreateNode(encodingNode, "sinusoid"), (PlanarData.MillerData)entry.EncodingData);
                                break;

                            case PlanarCoordinateEncodingType.SpaceObliqueMercator:
                                encodingNode = this.CreateNode(planci, "planci");
                                this.CreateNode(encodingNode, "plance").InnerText = PlanarEncodingLookup.GetEncodingName(entry.EncodingType);
                                // WriteSpaceOblique with SpaceobqData is used only for spaceobq.
                                this.WriteSpaceOblique(this.CreateNode(encodingNode, "spaceobq"), (PlanarData.SpaceobqData)entry.EncodingData);
                                break;

                            case PlanarCoordinateEncodingType.Stereographic:
                                encodingNode = this.CreateNode(planci, "planci");
                                this.CreateNode(encodingNode, "plance").InnerText = PlanarEncodingLookup.GetEncodingName(entry.EncodingType);
                                // Stereographic reuses the gnomonic writer under stereo.
                                this.WriteGnomonicData(this.CreateNode(encodingNode, "stereo"), (PlanarData.GnomonicData)entry.EncodingData);
                                break;

                            case PlanarCoordinateEncodingType.TransverseMercator:
                                encodingNode = this.CreateNode(planci, "planci");
                                this.CreateNode(encodingNode, "plance").InnerText = PlanarEncodingLookup.GetEncodingName(entry.EncodingType);
                                // WriteTransverseMercator with TransmerData is shared with the
                                // cassini case.
                                this.WriteTransverseMercator(this.CreateNode(encodingNode, "transmer"), (PlanarData.TransmerData)entry.EncodingData);
                                break;

                            case PlanarCoordinateEncodingType.VanderGrinten:
                                encodingNode = this.CreateNode(planci, "planci");
                                this.CreateNode(encodingNode, "plance").InnerText = PlanarEncodingLookup.GetEncodingName(entry.EncodingType);
                                // Van der Grinten reuses the Miller writer under vandg.
                                this.WriteMillerData(this.CreateNode(encodingNode, "vandg"), (PlanarData.MillerData)entry.EncodingData);
                                break;

                            // Other projection definitions carry no structured parameters:
                            // EncodingData must be a string, which becomes the text of plandp
                            // beside plance.
                            case PlanarCoordinateEncodingType.OtherProjectionDefinition:
                                encodingNode = this.CreateNode(planci, "planci");
                                this.CreateNode(encodingNode, "plance").InnerText = PlanarEncodingLookup.GetEncodingName(entry.EncodingType);
                                this.CreateNode(encodingNode, "plandp").InnerText = (string)entry.EncodingData;
                                break;

                            case PlanarCoordinateEncodingType.Behrmann:
                                encodingNode = this.CreateNode(planci, "planci");
                                this.CreateNode(encodingNode, "plance").InnerText = PlanarEncodingLookup.GetEncodingName(entry.EncodingType);
                                // Behrmann reuses the Miller writer under behrmann.
                                this.WriteMillerData(this.CreateNode(encodingNode, "behrmann"), (PlanarData.MillerData)entry.EncodingData);
                                break;

                            case PlanarCoordinateEncodingType.Bonne:
                                encodingNode = this.CreateNode(planci, "planci");
                                this.CreateNode(encodingNode, "plance").InnerText = PlanarEncodingLookup.GetEncodingName(entry.EncodingType);
                                // Bonne reuses the equirectangular writer and EquirectData under
                                // bonne.
                                this.WriteEquirectangularData(this.CreateNode(encodingNode, "bonne"), (PlanarData.EquirectData)entry.EncodingData);
                                break;

                            case PlanarCoordinateEncodingType.Cassini:
                                encodingNode = this.CreateNode(planci, "planci");
                                this.CreateNode(encodingNode, "plance").InnerText = PlanarEncodingLookup.GetEncodingName(entry.EncodingType);
                                // Cassini reuses the transverse Mercator writer and TransmerData
                                // under cassini.
                                this.WriteTransverseMercator(this.CreateNode(encodingNode, "cassini"), (PlanarData.TransmerData)entry.EncodingData);
                                break;

                            // The six Eckert cases differ only in the element name, eckert1 to
                            // eckert6; all write MillerData through WriteMillerData.
                            case PlanarCoordinateEncodingType.EckertI:
                                encodingNode = this.CreateNode(planci, "planci");
                                this.CreateNode(encodingNode, "plance").InnerText = PlanarEncodingLookup.GetEncodingName(entry.EncodingType);
                                this.WriteMillerData(this.CreateNode(encodingNode, "eckert1"), (PlanarData.MillerData)entry.EncodingData);
                                break;

                            case PlanarCoordinateEncodingType.EckertII:
                                encodingNode = this.CreateNode(planci, "planci");
                                this.CreateNode(encodingNode, "plance").InnerText = PlanarEncodingLookup.GetEncodingName(entry.EncodingType);
                                this.WriteMillerData(this.CreateNode(encodingNode, "eckert2"), (PlanarData.MillerData)entry.EncodingData);
                                break;

                            case PlanarCoordinateEncodingType.EckertIII:
                                encodingNode = this.CreateNode(planci, "planci");
                                this.CreateNode(encodingNode, "plance").InnerText = PlanarEncodingLookup.GetEncodingName(entry.EncodingType);
                                this.WriteMillerData(this.CreateNode(encodingNode, "eckert3"), (PlanarData.MillerData)entry.EncodingData);
                                break;

                            case PlanarCoordinateEncodingType.EckertIV:
                                encodingNode = this.CreateNode(planci, "planci");
                                this.CreateNode(encodingNode, "plance").InnerText = PlanarEncodingLookup.GetEncodingName(entry.EncodingType);
                                this.WriteMillerData(this.CreateNode(encodingNode, "eckert4"), (PlanarData.MillerData)entry.EncodingData);
                                break;

                            case PlanarCoordinateEncodingType.EckertV:
                                encodingNode = this.CreateNode(planci, "planci");
                                this.CreateNode(encodingNode, "plance").InnerText = PlanarEncodingLookup.GetEncodingName(entry.EncodingType);
                                this.WriteMillerData(this.CreateNode(encodingNode, "eckert5"), (PlanarData.MillerData)entry.EncodingData);
                                break;

                            case PlanarCoordinateEncodingType.EckertVI:
                                encodingNode = this.CreateNode(planci, "planci");
                                this.CreateNode(encodingNode, "plance").InnerText = PlanarEncodingLookup.GetEncodingName(entry.EncodingType);
                                this.WriteMillerData(this.CreateNode(encodingNode, "eckert6"), (PlanarData.MillerData)entry.EncodingData);
                                break;

                            case PlanarCoordinateEncodingType.GallStereographic:
                                encodingNode = this.CreateNode(planci, "planci");
                                this.CreateNode(encodingNode, "plance").InnerText = PlanarEncodingLookup.GetEncodingName(entry.EncodingType);
                                // Gall stereographic reuses the Miller writer under gallstereo.
                                this.WriteMillerData(this.CreateNode(encodingNode, "gallstereo"), (PlanarData.MillerData)entry.EncodingData);
                                break;

                            case PlanarCoordinateEncodingType.Loximuthal:
                                encodingNode = this.CreateNode(planci, "planci");
                                this.CreateNode(encodingNode, "plance").InnerText = PlanarEncodingLookup.GetEncodingName(entry.EncodingType);
                                // Loximuthal reuses the azimuthal equidistant writer under
                                // loximuth.
                                this.WriteAzimuthalEquidistantData(this.CreateNode(encodingNode, "loximuth"), (PlanarData.AzimequiData)entry.EncodingData);
                                break;

                            case PlanarCoordinateEncodingType.Mollweide:
                                encodingNode = this.CreateNode(planci, "planci");
                                this.CreateNode(encodingNode, "plance").InnerText = PlanarEncodingLookup.GetEncodingName(entry.EncodingType);
                                // Mollweide reuses the Miller writer under mollweid.
                                this.WriteMillerData(this.CreateNode(encodingNode, "mollweid"), (PlanarData.MillerData)entry.EncodingData);
                                break;

                            case PlanarCoordinateEncodingType.QuarticAuthalic:
                                encodingNode = this.CreateNode(planci, "planci");
                                this.CreateNode(encodingNode, "plance").InnerText = PlanarEncodingLookup.GetEncodingName(entry.EncodingType);
                                // Quartic authalic reuses the Miller writer under quartic.
                                this.WriteMillerData(this.CreateNode(encodingNode, "quartic"), (PlanarData.MillerData)entry.EncodingData);
                                break;

                            // WinkelI and WinkelII both use the equirectangular writer, under
                            // winkel1 and winkel2.
                            case PlanarCoordinateEncodingType.WinkelI:
                                encodingNode = this.CreateNode(planci, "planci");
                                this.CreateNode(encodingNode, "plance").InnerText = PlanarEncodingLookup.GetEncodingName(entry.EncodingType);
                                this.WriteEquirectangularData(this.CreateNode(encodingNode, "winkel1"), (PlanarData.EquirectData)entry.EncodingData);
                                break;

                            case PlanarCoordinateEncodingType.WinkelII:
                                encodingNode = this.CreateNode(planci, "planci");
                                this.CreateNode(encodingNode, "plance").InnerText = PlanarEncodingLookup.GetEncodingName(entry.EncodingType);
                                this.WriteEquirectangularData(this.CreateNode(encodingNode, "winkel2"), (PlanarData.EquirectData)entry.EncodingData);
                                break;

                            // Grid-system cases replace the planci and plance pair with gridsys
                            // and gridsysn, whose text still comes from GetEncodingName, so one
                            // lookup supplies both projection and grid-system names.
                            case PlanarCoordinateEncodingType.UniversalTransverseMercator:
                                encodingNode = this.CreateNode(planci, "gridsys");
                                this.CreateNode(encodingNode, "gridsysn").InnerText = PlanarEncodingLookup.GetEncodingName(entry.EncodingType);
                                // WriteUtm with UtmData fills the utm child.
                                this.WriteUtm(this.CreateNode(encodingNode, "utm"), (PlanarData.UtmData)entry.EncodingData);
                                break;

                            case PlanarCoordinateEncodingType.UniversalPolarStereographic:
                                encodingNode = this.CreateNode(planci, "gridsys");
                                this.CreateNode(encodingNode, "gridsysn").InnerText = PlanarEncodingLookup.GetEncodingName(entry.EncodingType);
                                // WriteUps with UpsData fills the ups child.
                                this.WriteUps(this.CreateNode(encodingNode, "ups"), (PlanarData.UpsData)entry.EncodingData);
                                break;

                            case PlanarCoordinateEncodingType.StatePlaneCoordinateSystem:
                                encodingNode = this.CreateNode(planci, "gridsys");
                                this.CreateNode(encodingNode, "gridsysn").InnerText = PlanarEncodingLookup.GetEncodingName(entry.EncodingType);
                                // WriteSpcs with SpcsData fills the spcs child.
                                this.WriteSpcs(this.CreateNode(encodingNode, "spcs"), (PlanarData.SpcsData)entry.EncodingData);
                                break;

                            case PlanarCoordinateEncodingType.ARCCoordinateSystem:
                                encodingNode = this.CreateNode(planci, "gridsys");
                                this.CreateNode(encodingNode, "gridsysn").InnerText = PlanarEncodingLookup.GetEncodingName(entry.EncodingType);
                                // WriteArcsys with ArcsysData fills the arcsys child.
                                this.WriteArcsys(this.CreateNode(encodingNode, "arcsys"), (PlanarData.ArcsysData)entry.EncodingData);
                                break;

                            // As with other projection definitions, this fallback takes
                            // EncodingData as a string, stored here in gridsysp next to gridsysn.
                            case PlanarCoordinateEncodingType.OtherGridSystemsDefinition:
                                encodingNode = this.CreateNode(planci, "gridsys");
                                this.CreateNode(encodingNode, "gridsysn").InnerText = PlanarEncodingLookup.GetEncodingName(entry.EncodingType);
                                this.CreateNode(encodingNode, "gridsysp").InnerText = (string)entry.EncodingData;
                                break;

                            // Local planar has no planci or gridsys wrapper and no name element:
                            // WriteLocalPlanar receives the spref node itself, so what it writes
                            // sits directly beside horizsys.
                            case PlanarCoordinateEncodingType.LocalPlanar:
                                this.WriteLocalPlanar(planci, (PlanarData.LocalPlanarData)entry.EncodingData);
                                break;

                            // An encoding type with no case leaves the entry's spref with only its
                            // encryption attribute and horizsys; nothing is logged or thrown and
                            // EncodingData is not read.
                            default:
                                break;
                        }
                    }
                }
            }
        }
    }
}
