/*
 * Builds thematic map templates ("themes") from an ArcMap document's focus map and applies them
 * back to a document. Themes are read from .theme files in the themes folder, where only the
 * header is checked. CollectThemeLayers turns each feature layer into a rule (dataset name,
 * geometry type, renderer fields) with its renderer, labels, scales and transparency.
 * ApplyThemeToDocument copies every focus-map layer into a hidden work group and, for each copied
 * feature layer, builds styled layers for every matching theme rule (MatchesFeatureClass). It
 * rebuilds the theme's group hierarchy and places each layer in theme order (FindInsertIndex with
 * LayerKey); unmatched copies are appended in that hidden group. The remaining helpers edit
 * labeling classes stored as serialized bytes and render symbol previews as bitmaps.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Windows.Media.Imaging;
using System.Xml;
using ObriNo.Licensing.Core;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.DisplayUI;
using ESRI.ArcGIS.Editor;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using SoldeVik.Common.Licensing;
using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Geoprocessing;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Tools.ThematicMapper;
using SoldeVik.IxdaVan.Tools.Properties;

namespace IxdaVan
{
    internal partial class ThemeMapBuilder
    {
        // Klasa sadrzi metode koje koriste tematske karte i stilove

        /// <summary>
        /// Dohvata teme, sortirane od najnovije ka najstarijoj
        /// </summary>
        /// <returns>Vraca teme</returns>
        public static IEnumerable<Theme> LoadThemes()
        {
            // Only the top level of the themes folder is scanned, and only files with the .theme
            // extension are considered.
            string[] files = Directory.GetFiles(MapThemeStorage.GetThemesFolder(), "*.theme", SearchOption.TopDirectoryOnly);
            Theme theme;
            List<Theme> themes = new List<Theme>();

            for (int i = 0; i < files.Length; i++)
            {
                // ReadThemeFile returns null for a file whose header is incomplete, whose version
                // is missing or below 1, or which fails to parse; such files are left out of the
                // list without any error being raised.
                theme = ReadThemeFile(files[i]);

                if (theme != null)
                {
                    themes.Add(theme);
                }
            }

            // Sorts newest first by file creation time: the comparer returns 1 when x was created
            // earlier, which moves x after y. For example, files created at 10:00 and 11:00 come
            // out as the 11:00 file, then the 10:00 file. Creation times are read from disk on
            // every comparison, and equal times keep no guaranteed order.
            themes.Sort(delegate (Theme x, Theme y)
            {
                if (File.GetCreationTime(x.Path) == File.GetCreationTime(y.Path))
                {
                    return 0;
                }
                else if (File.GetCreationTime(x.Path) < File.GetCreationTime(y.Path))
                {
                    return 1;
                }
                else
                {
                    return -1;
                }
            });

            // Every file has already been parsed at this point; the returned list is not evaluated
            // lazily.
            return themes;
        }

        /// <summary>
        /// Dohvata tematsku kartu na zadatoj putanji
        /// </summary>
        /// <param name="path">Putanja</param>
        /// <returns>Tematska karta</returns>
        public static Theme ReadThemeFile(string path)
        {
            /*
            1   ThemeTool
            2   Name
            4   Layers
            */

            byte number = 0;
            // A value of -1 means no Version attribute has been read yet; the theme is accepted
            // only once a value of 1 or more has been read.
            int version = -1;

            using (XmlTextReader xmlReader = new XmlTextReader(path))
            {
                // With DTD processing prohibited, a file that contains a DTD makes Read throw,
                // which the catch below turns into a null result.
                xmlReader.DtdProcessing = DtdProcessing.Prohibit;
                // Any exception while reading is swallowed, for example malformed XML, a Version
                // attribute that isn't an integer or ReadOnly text that isn't an XML boolean; the
                // method then returns null.
                try
                {
                    Theme theme = new Theme();
                    // A single forward pass over all nodes; element names are matched at any
                    // depth, not only directly under the root.
                    while (xmlReader.Read())
                    {
                        if (xmlReader.Name == "ThemeTool" && xmlReader.NodeType == XmlNodeType.Element)
                        {
                            // Each required element ORs its own bit into number; continue skips
                            // the completion check on this node, so the check fires on a later
                            // node.
                            number = (byte)(number | 1);
                            continue;
                        }

                        // The version is read from an attribute named Version on a Version
                        // element. There is no continue here: the reader is left on that
                        // attribute, the element checks below no longer match, and control falls
                        // through to the completion check.
                        if (xmlReader.Name == "Version" && xmlReader.NodeType == XmlNodeType.Element)
                        {
                            for (int i = 0; i < xmlReader.AttributeCount; ++i)
                            {
                                xmlReader.MoveToAttribute(i);
                                if (xmlReader.Name == "Version")
                                    version = xmlReader.ReadContentAsInt();
                            }
                        }

                        // The name is read as the element's text; reading it consumes the whole
                        // element.
                        if (xmlReader.Name == "Name" && xmlReader.NodeType == XmlNodeType.Element)
                        {
                            theme.Name = xmlReader.ReadElementContentAsString();
                            number = (byte)(number | 2);
                            continue;
                        }

                        // Description and ReadOnly are optional; they fill the theme but set no
                        // bit, so a file without them is still accepted.
                        if (xmlReader.Name == "Description" && xmlReader.NodeType == XmlNodeType.Element)
                        {
                            theme.Description = xmlReader.ReadElementContentAsString();
                            continue;
                        }

                        if (xmlReader.Name == "ReadOnly" && xmlReader.NodeType == XmlNodeType.Element)
                        {
                            // Accepts the XML boolean forms such as "true", "false", "1" and "0";
                            // any other text throws and the whole file is rejected.
                            theme.ReadOnly = xmlReader.ReadElementContentAsBoolean();
                            continue;
                        }

                        if (xmlReader.Name == "Layers" && xmlReader.NodeType == XmlNodeType.Element)
                        {
                            // Only the start of Layers is noted; the layer content itself is not
                            // parsed by this method.
                            number = (byte)(number | 4);
                            continue;
                        }

                        // 7 is 1 | 2 | 4: ThemeTool, Name and Layers have all been seen. Example:
                        // ThemeTool gives 1, Name gives 3, Layers gives 7, and the next node that
                        // isn't one of the handled elements triggers the check.
                        if (number == 7)
                        {
                            // With a version below 1 the loop keeps reading; unless another
                            // Version element raises the value later, the document ends and null
                            // is returned.
                            if (version >= 1)
                            {
                                // Path is set only on accepted themes; LoadThemes sorts by the
                                // creation time of this path.
                                theme.Path = path;
                                return theme;
                            }

                            continue;
                        }
                    }
                }
                catch { }
                finally
                {
                    xmlReader.Close();
                }
            }

            // Reached when the document ends without the full header or a valid version, or after
            // an exception was swallowed.
            return null;
        }

        /// <summary>
        /// Primenjuje izgled tematske karte
        /// </summary>
        /// <param name="source">Izvornik</param>
        /// <param name="target">Cilj</param>
        public static void CopyRenderer(XtFeatureLayer source, ThemeLayer target)
        {
            // Only simple, class-breaks and unique-value renderers are taken over; for any other
            // renderer kind, or a source that isn't a geo feature layer, the target's renderer is
            // left as it was.
            IGeoFeatureLayer geoFeatureLayer = source.OriginalObject as IGeoFeatureLayer;
            IGeoFeatureLayer geoFeatureLayer_1 = geoFeatureLayer;
            if (geoFeatureLayer_1 != null &&
                (geoFeatureLayer_1.Renderer is ISimpleRenderer ||
                geoFeatureLayer_1.Renderer is IClassBreaksRenderer ||
                geoFeatureLayer_1.Renderer is IUniqueValueRenderer))
            {
                target.Renderer = geoFeatureLayer_1.Renderer;
            }
        }

        /// <summary>
        /// 0 - uspesno, 1 - neuspesno, 2 - tip geometrije se ne poklapa
        /// </summary>
        /// <param name="path">Putanja datoteke sloja stila</param>
        /// <param name="target"></param>
        /// <returns></returns>
        public static int ApplyRendererFile(string path, ThemeLayer target)
        {
            // Return codes follow the summary: 0 when the renderer was applied, 1 for an unusable
            // layer file or an unsupported renderer, 2 when the geometry types differ.
            ILayerFile layerFile = new LayerFileClass();
            layerFile.Open(path);
            // A layer file whose layer isn't a feature layer, or whose data source can't be
            // resolved (null FeatureClass), gives 1.
            IFeatureLayer featureLayer = layerFile.Layer as FeatureLayer;

            if (featureLayer == null || featureLayer.FeatureClass == null)
            {
                return 1;
            }
            // Compares the theme rule's geometry with the layer file's shape type; for example a
            // Line rule against a polyline layer passes, while a Line rule against a polygon layer
            // returns 2 and leaves the target unchanged.
            if (!IsGeometryCompatible(target.RuleProperties.GeometryType, featureLayer.FeatureClass.ShapeType))
            {
                return 2;
            }

            IGeoFeatureLayer geoFeatureLayer = layerFile.Layer as IGeoFeatureLayer;
            // Even with matching geometry, a renderer other than the three supported kinds returns
            // 1 without touching the target.
            if (geoFeatureLayer != null && (geoFeatureLayer.Renderer is ISimpleRenderer || geoFeatureLayer.Renderer is IClassBreaksRenderer || geoFeatureLayer.Renderer is IUniqueValueRenderer))
            {
                target.Renderer = geoFeatureLayer.Renderer;
                return 0;
            }

            return 1;
        }

        /// <summary>
        /// Bira simbol teme preko dijaloga za izbor simbola.
        /// Vraca false ako je greska nastala, kao i ako se odustalo od promene
        /// </summary>
        /// <param name="hWnd">Roditeljski prozor dijaloga</param>
        /// <param name="target"></param>
        /// <returns></returns>
        public static bool SelectThemeSymbol(int hWnd, ThemeLayer target)
        {
            // Returns false before any dialog is shown when there is no target or it has no rule
            // properties.
            if (target == null || target.RuleProperties == null)
            {
                return false;
            }

            ISymbol symbol = null;

            // The dialog starts from the current simple renderer's symbol; for any other renderer,
            // or none, it starts from the document's default symbol for the rule's geometry type.
            if (target != null && target.Renderer is ISimpleRenderer)
            {
                symbol = ((ISimpleRenderer)target.Renderer).Symbol;
            }
            else
            {
                symbol = GetDefaultSymbol(target.RuleProperties.GeometryType);
            }

            ISymbolSelector symbolSelector = new SymbolSelectorClass();
            // If the symbol can't be added the dialog is never shown; cancelling the dialog also
            // returns false. In both cases the target's renderer is not changed.
            if (!symbolSelector.AddSymbol(symbol) ||
                !symbolSelector.SelectSymbol(hWnd))
            {
                return false;
            }

            // Index 0 is the single symbol that was added above.
            symbol = symbolSelector.GetSymbolAt(0);
            // Whatever renderer the target had, including class-breaks or unique-value, is
            // replaced by a simple renderer that draws every feature with the chosen symbol.
            SimpleRendererClass simpleRenderer = new SimpleRendererClass() { Symbol = symbol };
            target.Renderer = simpleRenderer;

            return true;
        }

        /// <summary>
        /// Dohvata opseg stranice layout-a mape umanjen za marginu
        /// </summary>
        /// <param name="pageLayout"></param>
        public static IEnvelope GetPageExtent(IPageLayout pageLayout)
        {
            double pageWidth;
            double pageHeight;

            IEnvelope envelope = new EnvelopeClass();
            envelope.SetEmpty();

            // Reads the page width and height from the layout's page.
            pageLayout.Page.QuerySize(out pageWidth, out pageHeight);

            // Builds a box from the page origin (0, 0) to (width, height).
            ESRI.ArcGIS.esriSystem.WKSEnvelope pageBounds = new ESRI.ArcGIS.esriSystem.WKSEnvelope();
            pageBounds.XMin = 0.0;
            pageBounds.YMax = pageHeight;
            pageBounds.YMin = 0.0;
            pageBounds.XMax = pageWidth;
            envelope.PutWKSCoords(ref pageBounds);

            esriUnits pageUnitType = pageLayout.Page.Units;
            // When the page units aren't inches, each coordinate is passed to the converter as an
            // inch value and replaced by the result in the page units; for inches the box is kept
            // as measured.
            if (pageUnitType != esriUnits.esriInches)
            {
                ESRI.ArcGIS.esriSystem.WKSEnvelope convertedWKS;
                envelope.QueryWKSCoords(out convertedWKS);

                IUnitConverter converter = new UnitConverterClass();

                convertedWKS.XMin = converter.ConvertUnits(convertedWKS.XMin, esriUnits.esriInches, pageUnitType);
                convertedWKS.YMin = converter.ConvertUnits(convertedWKS.YMin, esriUnits.esriInches, pageUnitType);
                convertedWKS.XMax = converter.ConvertUnits(convertedWKS.XMax, esriUnits.esriInches, pageUnitType);
                convertedWKS.YMax = converter.ConvertUnits(convertedWKS.YMax, esriUnits.esriInches, pageUnitType);

                envelope.PutWKSCoords(ref convertedWKS);
            }

            // With asRatio false the expansion is additive per side, so -0.75 moves every edge
            // 0.75 units inward. Example: an 8.5 by 11 page becomes the box from (0.75, 0.75) to
            // (7.75, 10.25), that is 7 by 9.5.
            envelope.Expand(-0.75, -0.75, false);
            return envelope;
        }

        /// <summary>
        /// Primenjuje temu na slojeve dokumenta
        /// </summary>
        /// <param name="a">Tematska karta</param>
        /// <param name="doc">Dokument</param>
        /// <param name="setAsCurrentMap">Ako je true, tema se primenjuje na novu mapu sa novim okvirom</param>
        public static void ApplyThemeToDocument(Theme a, IXtDocument doc, bool setAsCurrentMap)
        {
            #region License check

            // The license is checked before anything in the document is touched, and any failure
            // throws. A license bound to a host must carry a host ID equal to this machine's code.
            if (License.TimeLimitedLicense.Lic.NeedHostID &&
                (!License.TimeLimitedLicense.Lic.HostID.HasValue ||
                    License.TimeLimitedLicense.Lic.HostID.Value != MachineIdentity.MachineCode))
            {
                throw new NotImplementedException();
            }

            // For perpetual and trial licenses a validity window is built. notBefore is raised to
            // the latest of the protection, creation and activation dates. notAfter is lowered to
            // the earliest of activation date plus activation limit days, the expiration date when
            // it is in use, and protection date plus day limit.
            if ((License.TimeLimitedLicense.Lic.UsageType == LicenseUsageType.Perpetual) ||
                (License.TimeLimitedLicense.Lic.UsageType == LicenseUsageType.Trial))
            {
                // A missing protection date falls back to 1 January of year 1, which never raises
                // notBefore.
                DateTime protectedFrom = License.TimeLimitedLicense.Lic.ProtectionData.ProtectionDate.HasValue ? License.TimeLimitedLicense.Lic.ProtectionData.ProtectionDate.Value : new DateTime(1, 1, 1);
                DateTime notBefore = DateTime.MinValue;
                DateTime notAfter = DateTime.MaxValue;
                if (notBefore < protectedFrom)
                {
                    notBefore = protectedFrom;
                }
                if (License.TimeLimitedLicense.Lic.CreationDate.HasValue)
                {
                    if (notBefore < License.TimeLimitedLicense.Lic.CreationDate.Value)
                    {
                        notBefore = License.TimeLimitedLicense.Lic.CreationDate.Value;
                    }
                }
                if (License.TimeLimitedLicense.Lic.ActivationDate != null)
                {
                    if (notBefore < License.TimeLimitedLicense.Lic.ActivationDate.Value)
                    {
                        notBefore = License.TimeLimitedLicense.Lic.ActivationDate.Value;
                    }

                    // Example: activation on 1 March with a limit of 30 days caps notAfter at 31
                    // March; a limit of zero or none adds no cap.
                    if (License.TimeLimitedLicense.Lic.ActivationLimit != null && License.TimeLimitedLicense.Lic.ActivationLimit.Value > 0)
                    {
                        if (notAfter > License.TimeLimitedLicense.Lic.ActivationDate.Value.AddDays(License.TimeLimitedLicense.Lic.ActivationLimit.Value))
                        {
                            notAfter = License.TimeLimitedLicense.Lic.ActivationDate.Value.AddDays(License.TimeLimitedLicense.Lic.ActivationLimit.Value);
                        }
                    }
                }
                if (License.TimeLimitedLicense.Lic.ExpirationDate != null)
                {
                    if (License.TimeLimitedLicense.Lic.UseExpirationDate)
                    {
                        if (notAfter > License.TimeLimitedLicense.Lic.ExpirationDate.Value)
                        {
                            notAfter = License.TimeLimitedLicense.Lic.ExpirationDate.Value;
                        }
                    }
                }
                // The day limit counts from the protection date, not from activation; for example
                // a protection date of 1 January with 14 days caps notAfter at 15 January.
                if (License.TimeLimitedLicense.Lic.DayLimit != null && License.TimeLimitedLicense.Lic.DayLimit.Value > 0)
                {
                    if (notAfter > protectedFrom.AddDays(License.TimeLimitedLicense.Lic.DayLimit.Value))
                    {
                        notAfter = protectedFrom.AddDays(License.TimeLimitedLicense.Lic.DayLimit.Value);
                    }
                }
                // A tolerance of one day: a start date up to one day ahead of the current time is
                // still accepted.
                TimeSpan maxHourOffset = new TimeSpan(1, 0, 0, 0);
                DateTime licenseNow = DateTime.Now;
                DateTime now = licenseNow.ToUniversalTime();
                // Outside the window the operation is aborted by an exception.
                if (notBefore > now + maxHourOffset || now > notAfter)
                {
                    throw new Exception();
                }

                if (License.TimeLimitedLicense.Lic.UsageType == LicenseUsageType.None)
                {
                    throw new NotImplementedException();
                }
            }
            else if (License.TimeLimitedLicense.Lic.UsageType == LicenseUsageType.Subscription)
            {
                // A subscription fails only when its remaining time is known and used up and there
                // is no positive extra time; an unknown remaining time passes.
                if (License.TimeLimitedLicense.Lic.DaysLeftByUsageType != null)
                {
                    TimeSpan timeSpan = License.TimeLimitedLicense.Lic.DaysLeftByUsageType.Value;
                    if (timeSpan.TotalSeconds <= 0)
                    {
                        if (License.TimeLimitedLicense.Lic.ExtraDaysLeftByUsageType == null || License.TimeLimitedLicense.Lic.ExtraDaysLeftByUsageType.Value.TotalSeconds <= 0)
                        {
                            throw new NullRefFault001();
                        }
                    }
                }
            }
            else if (License.TimeLimitedLicense.Lic.UsageType == LicenseUsageType.None)
            {
                // A license without a usage type is rejected, and so is any usage type not handled
                // above.
                throw new NotImplementedException();
            }
            else
            {
                throw new NullRefFault002();
            }
            #endregion

            // The wrapped document must be an ArcMap document; otherwise an exception is thrown
            // with a looked-up message.
            IMxDocument mxDocument = doc.OriginalObject as IMxDocument;
            if (mxDocument == null)
            {
                throw new Exception(StringLookup.Decrypt("", 59420));
            }

            // Declared outside the try so the finally block can turn drawing back on, but only for
            // a map that was actually reached.
            IMap focusMap = null;

            try
            {
                // Table-of-contents updates and page layout events are held back during the bulk
                // layer changes; the finally block turns both back on and forces one update and
                // refresh, even on cancel or exception.
                mxDocument.DelayUpdateContents = true;

                ((IPageLayout3)mxDocument.PageLayout).DelayEvents = true;

                // Applying a theme while an edit session is active is refused with a localized
                // message. Because this is already inside the try, the finally block still runs
                // with no map touched.
                IEditor editorExtension = ArcGisUtils.FindEditorExtension((IApplication)null);

                if (editorExtension != null && editorExtension.EditState == esriEditState.esriStateEditing)
                {
                    throw new Exception(Resources.LocalizedText4013);
                }

                // The same shared cancel tracker is checked in ApplyThemeToLayer; cancelling
                // before the work starts returns with nothing changed.
                IXtMahappCancelTracker progress = XtSingleton<XtMahappCancelTrackerProvider>.Instance.CancelTracker;
                if (progress.IsCanceled)
                {
                    return;
                }
                progress.Message = Resources.LocalizedText3413;
                progress.MinRange = 0;
                // Two progress steps per layer in the focus map's Layers: one while copying and
                // one per copied feature layer while applying. For example, 5 layers give a range
                // of 0 to 10.
                progress.MaxRange = 2 * doc.FocusMap.Layers.Count();
                progress.StepValue = 1;

                // In new-map mode the theme goes into a freshly created map named and described
                // after the theme, and the source map keeps its layers. Otherwise the focus map is
                // rebuilt in place.
                if (setAsCurrentMap)
                {
                    focusMap = mxDocument.Maps.Create();
                    focusMap.Name = a.Name;
                    focusMap.Description = a.Description;
                }
                else
                {
                    focusMap = mxDocument.FocusMap;
                }

                // Paired with DelayDrawing(false) in the finally block.
                focusMap.DelayDrawing(true);

                XtGroupLayer wrk_grp_tmp = null;
                // This hidden group collects a copy of every layer and is the same object as
                // wrk_grp_tmp. Matched copies are removed from it later, and whatever is left is
                // appended to the map at the end.
                XtGroupLayer groupLayer = new XtGroupLayer();
                groupLayer.Name = "App Theme Copy";
                groupLayer.Visible = false;
                wrk_grp_tmp = groupLayer;
                // Index into doc.FocusMap.Layers; the loop below reads layers from the wrapper's
                // focus map in both modes.
                int current = 0;

                // The target map takes the theme's spatial reference before any layer is inserted.
                focusMap.SpatialReference = a.SpatialReference;
                // Maps a theme group's LayerId to the group layer already built for it. It is
                // shared by every ApplyThemeToLayer call, so layers from the same theme group end
                // up in a single group in the map.
                Dictionary<Guid, IXtGroupLayer> dictAlreadyCreatedGroupLayers =
                    new Dictionary<Guid, IXtGroupLayer>();

                // The count is evaluated on every pass because in-place mode removes layers while
                // looping.
                while (current < doc.FocusMap.Layers.Count())
                {
                    if (progress.IsCanceled)
                    {
                        return;
                    }

                    IXtLayer layer = doc.FocusMap.Layers.ElementAt(current);

                    progress.Step();

                    if (layer != wrk_grp_tmp)
                    {
                        IPersistStream layerOriginalPersistStream = layer.OriginalObject as IPersistStream;
                        // Each layer is deep-copied through its persist stream, so the copy,
                        // including the sublayers of a group, doesn't depend on the original.
                        ILayer layerObjectCopy = new ObjectCopyClass().Copy(layerOriginalPersistStream) as ILayer;
                        IXtLayer layerCopy = XtAoFactory.Instance.ConstructLayer(layerObjectCopy);
                        wrk_grp_tmp.Add(layerCopy);
                        // In place, the original is removed and the index stepped back so the next
                        // layer, which moves into the freed slot, isn't skipped. Example: with [A,
                        // B, C] and current 0, A is removed, current becomes -1 and then 0, which
                        // now points at B.
                        if (!setAsCurrentMap)
                        {
                            doc.FocusMap.RemoveLayer(layer);
                            current--;
                        }
                    }

                    current++;
                }

                // A flat map from every copied feature layer, at any depth, to the group that
                // holds it; group layers themselves are not keys.
                Dictionary<IXtLayer, IXtGroupLayer>
                    dictLayerToGroupLayer = new Dictionary<IXtLayer, IXtGroupLayer>();
                // Counts how many source layers point at each dataset path; it is shared across
                // calls so that only the first layer over a dataset produces new themed layers.
                Dictionary<string, int> dictConsumerIDToUsageCount =
                    new Dictionary<string, int>();

                EnumerateGroupLayers(wrk_grp_tmp, dictLayerToGroupLayer);

                foreach (KeyValuePair<IXtLayer, IXtGroupLayer> layerYGroupLayerPair in
                    dictLayerToGroupLayer)
                {
                    IXtLayer layer = layerYGroupLayerPair.Key;
                    IXtGroupLayer groupLayer1 = layerYGroupLayerPair.Value;
                    if (progress.IsCanceled)
                    {
                        return;
                    }
                    // Progress text: the base message, a line break, a second localized text, a
                    // looked-up separator and the layer's name.
                    progress.Message =
                        String.Concat(
                            Resources.LocalizedText3413,
                        Environment.NewLine,
                        Resources.LocalizedText4113,
                            StringLookup.Decrypt("", 59818),
                        layer.Name);
                    progress.Step();

                    // When the layer matched, its copy is removed from the work group so it isn't
                    // added again as leftover. A later layer over an already-used dataset also
                    // counts as applied when rules match, even though no new layer is built for
                    // it. The counters accumulate on the theme object.
                    if (ApplyThemeToLayer(
                        layer,
                        a,
                        focusMap,
                        dictAlreadyCreatedGroupLayers,
                        dictConsumerIDToUsageCount))
                    {
                        groupLayer1.RemoveLayer(layer);
                        a.SuccessLayersApplied++;
                    }
                    else
                    {
                        a.SkippedLayers++;
                    }
                }

                if (progress.IsCanceled)
                {
                    return;
                }

                progress.Message = Resources.LocalizedText3413;

                progress.MaxRange = 0;
                // Removes groups that became empty after matched copies were taken out.
                RemoveEmptyFolders(groupLayer);

                // Unmatched copies go to the bottom of the map as one group, which was created
                // with Visible set to false.
                if (groupLayer.SubLayers.Count() > 0)
                {
                    ((IMapLayers)focusMap).InsertLayer(
                        (ESRI.ArcGIS.Carto.ILayer)groupLayer.OriginalObject,
                        false,
                        focusMap.LayerCount);
                }

                // A map frame is added only in new-map mode and only when the new map received at
                // least one layer; get_Layers(null, true) also counts layers inside groups.
                if (setAsCurrentMap && EnumExtensionMethods.AsEnumerable(focusMap.get_Layers(null, true)).Count() > 0)
                {
                    IPageLayout pageLayout = mxDocument.PageLayout;

                    if (pageLayout != null)
                    {
                        // The frame covers the page minus the 0.75 margin from GetPageExtent and
                        // is executed through the document's operation stack.
                        MapFrameClass mapFrame = new MapFrameClass();
                        mapFrame.Map = focusMap;
                        mapFrame.SpatialReference = focusMap.SpatialReference;

                        IEnvelope mapFrameBounds = GetPageExtent(pageLayout);
                        mapFrameBounds.SpatialReference = focusMap.SpatialReference;
                        // Snaps the frame bounds to the map's spatial reference before they become
                        // the frame geometry.
                        mapFrameBounds.SnapToSpatialReference();

                        IElement frame = (IElement)mapFrame;

                        frame.Geometry = (IGeometry)mapFrameBounds;

                        ElementEnumerator frames = new ElementEnumerator();

                        frames.Add(frame);

                        XtNewFrameOperation newFrameOperation = new XtNewFrameOperation();
                        newFrameOperation.Name = "New Map Frame";
                        newFrameOperation.Elements = (IEnumElement)frames;

                        mxDocument.OperationStack.Do(newFrameOperation);
                    }
                }
            }
            finally
            {
                // The finally block runs on success, early return, cancel and exception alike,
                // restoring drawing and events and refreshing the view once.
                if (focusMap != null)
                {
                    focusMap.DelayDrawing(false);
                }

                ((IPageLayout3)mxDocument.PageLayout).DelayEvents = false;
                mxDocument.DelayUpdateContents = false;
                mxDocument.UpdateContents();
                mxDocument.ActiveView.Refresh();
            }
        }

        /// <summary>
        /// Removes any empty folder hierarchy contained in root.
        /// </summary>
        /// <param name="root"></param>
        private static void RemoveEmptyFolders(IXtGroupLayer root)
        {
            // Walks backwards so removing a sublayer doesn't shift the indexes of sublayers not
            // yet visited.
            int count = root.SubLayers.Count() - 1;
            for (int subLayerIndex = count; subLayerIndex >= 0; subLayerIndex--)
            {
                IXtLayer subLayer = root.SubLayers.ElementAt(subLayerIndex);

                switch (subLayer.LayerType)
                {
                    case XtLayerType.GroupLayer:
                        // Depth-first: children are pruned before the emptiness check, so a group
                        // holding only empty groups becomes empty and is removed as well. Example:
                        // G1 containing G2 containing nothing removes G2 and then G1. The root
                        // itself is never removed, and non-group layers are left untouched.
                        RemoveEmptyFolders((IXtGroupLayer)subLayer);
                        if (subLayer.SubLayers.Count() == 0)
                        {
                            root.RemoveLayer(subLayer);
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Enumerates recursively all feature layers in a group layer plus nested group layers
        /// </summary>
        /// <param name="folder"></param>
        /// <param name="collection">Maps each feature layer to the group layer that contains it</param>
        private static void EnumerateGroupLayers(
            IXtGroupLayer folder,
            Dictionary<IXtLayer, IXtGroupLayer> collection)
        {
            // Recurses into nested groups; only feature layers are recorded, so other layer types
            // stay in the work group and end up with the leftovers.
            foreach (IXtLayer layer in folder.SubLayers)
            {
                if (layer.LayerType == XtLayerType.FeatureLayer)
                {
                    // Indexer assignment, so a layer seen twice keeps the group found last.
                    collection[layer] = folder;
                }
                else if (layer.LayerType == XtLayerType.GroupLayer)
                {
                    EnumerateGroupLayers((IXtGroupLayer)layer, collection);
                }
            }
        }

        /// <summary>
        /// Primenjuje izgled tematske karte na layer
        /// </summary>
        /// <param name="layer">layer na koji se primenjuje izgled tematske karte</param>
        /// <param name="a">Tematska karta</param>
        /// <param name="map">Mapa na koju se preslikava</param>
        private static bool ApplyThemeToLayer(
            IXtLayer layer,
            Theme a,
            IMap map,
            IDictionary<Guid, IXtGroupLayer> dictAlreadyCreatedGroupLayers,
            IDictionary<string, int> dictUsage)
        {
            // A null layer counts as not matched.
            if (layer == null)
            {
                return false;
            }

            // Cancelling mid-way returns false, so the layer is left in the work group.
            IXtMahappCancelTracker progress = XtSingleton<XtMahappCancelTrackerProvider>.Instance.CancelTracker;
            if (progress.IsCanceled)
            {
                return false;
            }

            bool matchFound = false;
            if (layer.LayerType == XtLayerType.FeatureLayer)
            {
                IFeatureLayer matchedFeatureLayer = layer.OriginalObject as IFeatureLayer;
                IFeatureClass featureClass = matchedFeatureLayer.FeatureClass;

                // A layer whose data source can't be resolved doesn't match and stays with the
                // leftovers.
                if (featureClass == null)
                {
                    return false;
                }

                // Collects every theme layer at any depth whose rules match this layer.
                // CollectMatchingLayers also sets each entry's Parent, which the hierarchy rebuild
                // below relies on. One source layer can produce several styled layers, one per
                // matching theme layer.
                HashSet<ThemeBaseLayer> xtThemes = new HashSet<ThemeBaseLayer>();
                CollectMatchingLayers(a.Layers, null, themeLayer => MatchesFeatureClass(themeLayer, matchedFeatureLayer), xtThemes);

                IDataset dataset = (IDataset)featureClass;
                // Dataset identity is the workspace path joined with the dataset name; for example
                // a workspace "C:\gis\base.gdb" and dataset "Roads" give "C:\gis\base.gdb\Roads".
                string consumerID = System.IO.Path.Combine(dataset.Workspace.PathName, dataset.Name).ToString();
                int usageCount;

                // A dataset seen before only has its count raised; the result reports whether
                // rules match, but no layers are created for it again.
                if (
                    dictUsage.TryGetValue(consumerID, out usageCount)
                    )
                {
                    dictUsage[consumerID] = ++usageCount;
                    return xtThemes.Count > 0;
                }

                // Recorded before any layer is built, so further source layers over the same
                // dataset take the branch above.
                dictUsage[consumerID] = 1;

                IAnnotateLayerPropertiesCollection layerProps;
                XtGroupLayer wrkGrpLayer;
                int insertIndex;

                // The cast to ThemeLayer holds because MatchesFeatureClass returns false for
                // anything that isn't a ThemeLayer.
                foreach (ThemeLayer currentThemeLayer in xtThemes)
                {
                    if (progress.IsCanceled)
                    {
                        return false;
                    }

                    matchFound = true;

                    // The themed layer is built from scratch over the same feature class instead
                    // of copying the source layer; its settings come from the theme layer, with
                    // fallbacks from the source.
                    XtFeatureLayer layerToCopy = new XtFeatureLayer();
                    layerToCopy.Name = currentThemeLayer.Name;

                    ((IFeatureLayer)layerToCopy.OriginalObject).FeatureClass = featureClass;
                    // With no renderer stored in the theme, the new layer keeps its default
                    // renderer.
                    if (currentThemeLayer.Renderer != null)
                    {
                        ((IGeoFeatureLayer)layerToCopy.OriginalObject).Renderer =
                            currentThemeLayer.Renderer;
                    }

                    layerProps = null;
                    // Labels come from the theme's stored labeling data when it exists; otherwise
                    // only the source layer's label on/off flag is taken over.
                    if (currentThemeLayer.LabelingData != null)
                    {
                        ((IGeoFeatureLayer)layerToCopy.OriginalObject).DisplayAnnotation = currentThemeLayer.LabelingData.DisplayAnnotation;
                        layerProps = DeserializeAnnotations(currentThemeLayer.LabelingData.Data);
                    }
                    else
                    {
                        ((IGeoFeatureLayer)layerToCopy.OriginalObject).DisplayAnnotation = ((IGeoFeatureLayer)matchedFeatureLayer).DisplayAnnotation;
                    }

                    // When the theme provides no label classes, or an empty set, the source
                    // layer's annotation properties are cloned so both layers don't share one
                    // object.
                    if (layerProps != null && layerProps.Count > 0)
                    {
                        ((IGeoFeatureLayer)layerToCopy.OriginalObject).AnnotationProperties = layerProps;
                    }
                    else
                    {
                        IClone clone = ((IGeoFeatureLayer)matchedFeatureLayer).AnnotationProperties as IClone;
                        if (clone != null)
                        {
                            ((IGeoFeatureLayer)layerToCopy.OriginalObject).AnnotationProperties = clone.Clone() as IAnnotateLayerPropertiesCollection;
                        }
                    }

                    layerToCopy.Visible = currentThemeLayer.IsVisible;
                    layerToCopy.MinimumScale = currentThemeLayer.MinimumScale;
                    layerToCopy.MaximumScale = currentThemeLayer.MaximumScale;

                    // Transparency is rounded to the nearest whole value, for example 42.6 becomes
                    // 43.
                    layerToCopy.Transparency = (short)Math.Round(currentThemeLayer.Transparency);
                    ((IFeatureLayerDefinition)layerToCopy.OriginalObject).DefinitionExpression = currentThemeLayer.DefinitionQuery;

                    wrkGrpLayer = null;
                    // Parent was set by CollectMatchingLayers; null means the theme layer sits at
                    // the theme's top level.
                    ThemeGroupLayer parent = currentThemeLayer.Parent;

                    // A top-level theme layer is placed among the map's current top-level layers
                    // according to the theme's order.
                    if (parent == null)
                    {
                        insertIndex =
                            FindInsertIndex(
                            XtAoFactory.Instance.ConstructXtMap(map).Layers,
                            layerToCopy,
                            a.Layers);

                        ((IMapLayers)map).InsertLayer(
                            (ESRI.ArcGIS.Carto.ILayer)layerToCopy.OriginalObject,
                            false,
                            insertIndex);
                    }
                    else
                    {
                        IXtGroupLayer folder;
                        // When the parent group was already built for an earlier layer, the new
                        // layer goes into it at the position given by the parent's sublayer order.
                        if (dictAlreadyCreatedGroupLayers.TryGetValue(
                            parent.LayerId, out folder))
                        {
                            insertIndex =
                                FindInsertIndex(
                                folder.SubLayers,
                                layerToCopy,
                                parent.Sublayers);

                            ((IMapLayers)map).InsertLayerInGroup((ESRI.ArcGIS.Carto.IGroupLayer)folder.OriginalObject, (ESRI.ArcGIS.Carto.ILayer)layerToCopy.OriginalObject, false, insertIndex);
                        }
                        else
                        {
                            // Otherwise a group mirroring the parent's name, visibility, scales
                            // and transparency is built around the new layer and registered for
                            // later layers.
                            wrkGrpLayer =
                                new XtGroupLayer();
                            wrkGrpLayer.Name =
                                parent.Name;
                            wrkGrpLayer.Visible =
                                parent.IsVisible;
                            wrkGrpLayer.MaximumScale =
                                parent.MaximumScale;
                            wrkGrpLayer.MinimumScale =
                                parent.MinimumScale;
                            wrkGrpLayer.Transparency =
                                (short)Math.Round(parent.Transparency);

                            wrkGrpLayer.Add(layerToCopy);
                            dictAlreadyCreatedGroupLayers[parent.LayerId] = wrkGrpLayer;
                            parent = parent.Parent;

                            // Climbs the ancestors: the first one already built receives the chain
                            // and the loop stops; each one not yet built wraps the chain in a new
                            // group and is registered. Example: for theme path A/B/L with nothing
                            // built, B is created around L, A around B, parent becomes null and A
                            // is inserted at the top.
                            for (; parent != null; parent = parent.Parent)
                            {
                                if (dictAlreadyCreatedGroupLayers.TryGetValue(
                                    parent.LayerId, out folder))
                                {
                                    insertIndex = FindInsertIndex(folder.SubLayers, wrkGrpLayer, parent.Sublayers);

                                    ((IMapLayers)map).InsertLayerInGroup((ESRI.ArcGIS.Carto.IGroupLayer)folder.OriginalObject, (ESRI.ArcGIS.Carto.ILayer)wrkGrpLayer.OriginalObject, false, insertIndex);
                                    break;
                                }

                                XtGroupLayer wrk_grp_tmp =
                                    new XtGroupLayer();
                                wrk_grp_tmp.Name =
                                    parent.Name;

                                wrk_grp_tmp.Visible =
                                    parent.IsVisible;
                                wrk_grp_tmp.MaximumScale =
                                    parent.MaximumScale;
                                wrk_grp_tmp.MinimumScale =
                                    parent.MinimumScale;
                                wrk_grp_tmp.Transparency =
                                    (short)Math.Round(parent.Transparency);

                                wrk_grp_tmp.Add(wrkGrpLayer);

                                dictAlreadyCreatedGroupLayers[
                                    parent.LayerId] = wrk_grp_tmp;

                                wrkGrpLayer = wrk_grp_tmp;
                            }

                            // parent is null only when no built ancestor was found; when the loop
                            // stopped early the chain is already in the map.
                            if (parent == null)
                            {
                                insertIndex =
                                    FindInsertIndex(
                                    XtAoFactory.Instance.ConstructXtMap(map).Layers,
                                    wrkGrpLayer,
                                    a.Layers);

                                ((IMapLayers)map).InsertLayer(
                                    (ESRI.ArcGIS.Carto.ILayer)wrkGrpLayer.OriginalObject,
                                    false,
                                    insertIndex);
                            }
                        }
                    }
                }
            }
            else if (layer.LayerType == XtLayerType.GroupLayer)
            {
                    // Each sublayer is taken out of the group and processed on its own; the group
                    // counts as matched when any sublayer matched.
                    foreach (IXtLayer currentSubLayer in ((XtGroupLayer)layer).SubLayers)
                    {
                        ((XtGroupLayer)layer).RemoveLayer(currentSubLayer);
                        matchFound |=
                            ApplyThemeToLayer(
                            currentSubLayer,
                            a,
                            map,
                            dictAlreadyCreatedGroupLayers,
                            dictUsage);
                    }
            }
            return matchFound;
        }

        /// <summary>
        /// Dohvata mesto na kojem treba da se ubaci novi element
        /// </summary>
        /// <param name="layers"></param>
        /// <param name="target"></param>
        /// <param name="thematicMap"></param>
        /// <returns>Vraca poziciju</returns>
        public static int FindInsertIndex(
            IEnumerable<IXtLayer> layers,
            IXtLayer target,
            ObservableCollection<ThemeBaseLayer> thematicMap)
        {
            #region Checks

            // The layer count is also the result when there is no theme order or the target isn't
            // part of it, meaning "append at the end".
            int layersCount = layers.Count();

            if (thematicMap == null)
            {
                return layersCount;
            }

            #endregion

            // Maps each entry at this theme level (name, geometry code, group flag) to its
            // position in the theme.
            Dictionary<LayerKey, int> index =
                new Dictionary<LayerKey, int>(
                    new LayerKey.LayerKeyComparer());

            int last = 0;
            // Only the direct entries of this collection are indexed, not entries in nested
            // groups.
            foreach (ThemeBaseLayer i in thematicMap)
            {
                LayerKey key = null;

                if (i is ThemeLayer)
                {
                    key = new LayerKey(
                        i.Name,
                        (i as ThemeLayer).RuleProperties.GeometryType,
                        false);
                }
                else if (i is ThemeGroupLayer)
                {
                    key = new LayerKey(i.Name, esriGeometryType.esriGeometryNull, true);
                }

                if (key != null)
                {
                    // On a duplicate key the later entry's position wins, and last still advances,
                    // so positions keep the theme's order.
                    index[key] = last++;
                }
            }

            LayerKey targetKey = null;
            // The target is keyed the same way as theme entries, so group layers and feature
            // layers of the same name stay distinct.
            if (target is XtGroupLayer)
            {
                targetKey = new LayerKey(target.Name, esriGeometryType.esriGeometryNull, true);
            }
            else if (target is XtFeatureLayer)
            {
                targetKey = new LayerKey(target.Name, ((XtFeatureLayer)target).GeometryType, false);
            }

            int targetIndex;
            // A target that the theme doesn't mention goes to the end.
            if (targetKey == null || !index.TryGetValue(targetKey, out targetIndex))
            {
                return layersCount;
            }

            int position = 0;
            // Returns the position of the first existing layer whose theme position is at or after
            // the target's; layers unknown to the theme are stepped over. Example: theme order
            // Roads 0, Rivers 1, Parcels 2 and map [Roads, Parcels] put Rivers at position 1,
            // between them.
            foreach (IXtLayer i in layers)
            {
                LayerKey key = null;
                if (i is XtGroupLayer)
                {
                    key = new LayerKey(i.Name, esriGeometryType.esriGeometryNull, true);
                }
                else if (i is XtFeatureLayer)
                {
                    key = new LayerKey(i.Name, ((XtFeatureLayer)i).GeometryType, false);
                }

                int layerIndex;
                if (key != null && index.TryGetValue(key, out layerIndex) && layerIndex >= targetIndex)
                {
                    return position;
                }

                position++;
            }

            // No existing layer comes later in the theme, so the target is appended.
            return position;
        }

        /// <summary>
        /// Skuplja <see cref="ThemeBaseLayer"/> elemente <paramref name="layers"/> koji zadovoljavaju uslov <paramref name="predicate"/>
        /// i postavlja im roditeljsku grupu
        /// </summary>
        /// <param name="layers"></param>
        /// <param name="parent"></param>
        /// <param name="predicate"></param>
        /// <param name="result"></param>
        public static void CollectMatchingLayers(
            IEnumerable<ThemeBaseLayer> layers,
            ThemeGroupLayer parent,
            Func<ThemeBaseLayer, bool> predicate,
            HashSet<ThemeBaseLayer> result)
        {
            // Walks the theme tree in pre-order. Group entries always get their Parent set,
            // matching entries get it too, and top-level entries get null.
            foreach (ThemeBaseLayer currentThemeBaseLayer in layers)
            {
                // A null predicate collects nothing but still sets the group parents.
                if (predicate != null &&
                    predicate(currentThemeBaseLayer))
                {
                    currentThemeBaseLayer.Parent = parent;
                    // The HashSet keeps each theme entry once even if it is visited again.
                    result.Add(currentThemeBaseLayer);
                }

                ThemeGroupLayer themeGroupLayer = currentThemeBaseLayer as ThemeGroupLayer;

                if (themeGroupLayer == null)
                {
                    continue;
                }

                themeGroupLayer.Parent = parent;

                CollectMatchingLayers(themeGroupLayer.Sublayers, themeGroupLayer, predicate, result);
            }
        }

        #region Labeling

        /// <summary>
        /// Dohvata niz klasa labeliranja
        /// </summary>
        /// <param name="data">Niz bajtova</param>
        /// <returns>A helper <see cref="IAnnotateLayerPropertiesCollection"/> collection object.</returns>
        public static IAnnotateLayerPropertiesCollection DeserializeAnnotations(byte[] data)
        {
            // Null bytes mean no label classes are stored; callers treat a null result that way.
            if (data == null)
            {
                return null;
            }

            // The bytes must be in the format produced by IPersistStream.Save into an XML stream,
            // as the methods in this region write them.
            XMLStreamClass stream = new XMLStreamClass();
            stream.LoadFromBytes(ref data);

            IAnnotateLayerPropertiesCollection properties = new AnnotateLayerPropertiesCollectionClass();
            ((IPersistStream)properties).Load(stream);

            return properties;
        }

        /// <summary>
        /// Dohvata klase labeliranja
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static IEnumerable<AnnotationClass> EnumerateAnnotationClasses(LabelingData data)
        {
            // An iterator, so deserialization happens on the first MoveNext, not when the method
            // is called; null data yields an empty sequence.
            if (data == null)
            {
                yield break;
            }

            IAnnotateLayerPropertiesCollection annotateCollection = DeserializeAnnotations(data.Data);
            if (annotateCollection != null)
            {
                for (int i = 0; i < annotateCollection.Count; i++)
                {
                    IElementCollection placed;
                    IElementCollection unPlaced;
                    IAnnotateLayerProperties annotateLayerProp;
                    annotateCollection.QueryItem(i, out annotateLayerProp, out placed, out unPlaced);

                    // Empty slots are skipped, so the number of classes yielded can be lower than
                    // Count.
                    if (annotateLayerProp == null)
                    {
                        continue;
                    }

                    // Each stored entry is read as label-engine properties to get its expression
                    // and symbol; the symbol is null when it isn't an ISymbol.
                    yield return new AnnotationClass()
                    {
                        ClassName = annotateLayerProp.Class,
                        Expression = ((ILabelEngineLayerProperties)annotateLayerProp).Expression,
                        Symbol = ((ILabelEngineLayerProperties)annotateLayerProp).Symbol as ISymbol,
                        LabelFeature = annotateLayerProp.DisplayAnnotation
                    };
                }
            }
        }

        /// <summary>
        /// Dodaje grupne slojeve teme u mapu
        /// </summary>
        /// <param name="map"></param>
        /// <param name="layers"></param>
        private static void AddThemeGroupLayers(XtMap map, IEnumerable<ThemeBaseLayer> layers)
        {
            // Only top-level group entries are added, as empty groups with the theme's name,
            // visibility, scales and rounded transparency; feature entries and nested groups are
            // not added.
            foreach (ThemeBaseLayer currentThemeBaseLayer in layers)
            {
                ThemeGroupLayer themeGroupLayer = currentThemeBaseLayer as ThemeGroupLayer;

                if (themeGroupLayer == null)
                {
                    continue;
                }

                XtGroupLayer groupLayer = new XtGroupLayer();
                groupLayer.Name = themeGroupLayer.Name;
                groupLayer.Visible = themeGroupLayer.IsVisible;
                groupLayer.MaximumScale = themeGroupLayer.MaximumScale;
                groupLayer.MinimumScale = themeGroupLayer.MinimumScale;
                groupLayer.Transparency = (short)Math.Round(themeGroupLayer.Transparency);

                map.AddLayer(groupLayer);
            }
        }

        /// <summary>
        /// Dodaje klasu labeliranja
        /// </summary>
        /// <param name="hWnd">Roditeljski prozor dijaloga</param>
        /// <param name="data"></param>
        /// <param name="annotationClass"></param>
        /// <param name="selectSymbol">Ako je true, simbol se bira preko dijaloga</param>
        public static bool TryStoreAnnotationClass(int hWnd, LabelingData data, AnnotationClass annotationClass, bool selectSymbol = false)
        {
            // With selectSymbol set, the dialog starts from the document's default text symbol.
            // Cancelling returns false and leaves data unchanged; when the symbol can't be added,
            // the class keeps its existing symbol.
            if (selectSymbol)
            {
                ISymbol textSymbol = (ArcGisUtils.Application.Document as IDocumentDefaultSymbols).TextSymbol as ISymbol;

                ISymbolSelector symbolSelector =
                    new SymbolSelectorClass();

                if (symbolSelector.AddSymbol(textSymbol))
                {
                    if (!symbolSelector.SelectSymbol(hWnd))
                    {
                        return false;
                    }

                    annotationClass.Symbol = symbolSelector.GetSymbolAt(0);
                }
            }

            // Missing stored data starts a new empty collection, so the first class can be added
            // to an empty labeling set.
            IAnnotateLayerPropertiesCollection annotateCollection = DeserializeAnnotations(data.Data) ?? new AnnotateLayerPropertiesCollectionClass();

            // The label-on flag of annotationClass is not copied here, and a symbol that isn't a
            // text symbol ends up as null.
            IAnnotateLayerProperties annotateLayerProperties =
                new LabelEngineLayerPropertiesClass()
                {
                    Class = annotationClass.ClassName,
                    Expression = annotationClass.Expression,
                    Symbol = annotationClass.Symbol == null ? null : annotationClass.Symbol as ITextSymbol
                };

            // Appended at the end without checking for an existing class of the same name.
            annotateCollection.Add(annotateLayerProperties);

            XMLStreamClass outputStream = new XMLStreamClass();
            ((IPersistStream)annotateCollection).Save(outputStream, 0);
            // The whole collection is serialized again and replaces the stored bytes.
            data.Data = outputStream.SaveToBytes();

            return true;
        }

        /// <summary>
        /// Uklanja klasu labeliranja
        /// </summary>
        /// <param name="data"></param>
        /// <param name="annotationClass"></param>
        public static void RemoveStaleAnnotations(LabelingData data, AnnotationClass annotationClass)
        {
            IAnnotateLayerPropertiesCollection l_annotateLayerPropsList = DeserializeAnnotations(data.Data);
            IElementCollection placedElements, unplacedElements;
            IAnnotateLayerProperties annotateLayerProperties;

            // When nothing is stored the call has no effect.
            if (l_annotateLayerPropsList != null)
            {
                for (int i = 0; i < l_annotateLayerPropsList.Count; i++)
                {
                    l_annotateLayerPropsList.QueryItem(
                        i,
                        out annotateLayerProperties,
                        out placedElements,
                        out unplacedElements);

                    // A class is removed only when both its name and its expression equal those of
                    // annotationClass, compared with case-sensitive ordinal string equality.
                    if (annotateLayerProperties.Class != annotationClass.ClassName ||
                        ((ILabelEngineLayerProperties)annotateLayerProperties).Expression != annotationClass.Expression)
                    {
                        continue;
                    }

                    l_annotateLayerPropsList.Remove(annotateLayerProperties);

                    XMLStreamClass outputStream = new XMLStreamClass();

                    ((IPersistStream)l_annotateLayerPropsList).Save(outputStream, 0);
                    // The bytes are rewritten after each removal; when nothing matches, data.Data
                    // is left as it was.
                    data.Data = outputStream.SaveToBytes();
                }
            }
        }

        /// <summary>
        /// Menja simbol selektovane klase labeliranja
        /// </summary>
        /// <param name="hWnd">Roditeljski prozor dijaloga</param>
        /// <param name="data"></param>
        /// <param name="index"></param>
        public static void UpdateAnnotationSymbol(int hWnd, LabelingData data, int index)
        {
            // Null data is rejected with an ArgumentException before anything is read.
            if (data == null)
            {
                throw new ArgumentException("The index cannot be negative.");
            }

            IAnnotateLayerPropertiesCollection l_annotateLayerPropsList =
                DeserializeAnnotations(data.Data);

            IElementCollection placed, unplaced;
            IAnnotateLayerProperties annotateLayerProp;

            // The loop runs at most once, because every path ends in break; it only gives early
            // exits. Null stored data skips everything.
            while (l_annotateLayerPropsList != null)
            {
                l_annotateLayerPropsList.QueryItem(index, out annotateLayerProp, out placed, out unplaced);

                if (annotateLayerProp == null)
                {
                    break;
                }

                ISymbolSelector symbolSelector =
                    new SymbolSelectorClass();

                // If the current symbol can't be added, or the user cancels the dialog, the stored
                // bytes are left unchanged.
                if (!symbolSelector.AddSymbol(((ILabelEngineLayerProperties)annotateLayerProp).Symbol as ISymbol))
                {
                    break;
                }

                if (!symbolSelector.SelectSymbol(hWnd))
                {
                    break;
                }

                // Index 0 is the single symbol added above; a chosen symbol that isn't a text
                // symbol is stored as null.
                ISymbol newSymbol = symbolSelector.GetSymbolAt(0);
                ((ILabelEngineLayerProperties)annotateLayerProp).Symbol = newSymbol as ITextSymbol;

                XMLStreamClass outputStream = new XMLStreamClass();
                ((IPersistStream)l_annotateLayerPropsList).Save(outputStream, 0);
                // The whole collection is serialized again so the changed symbol is stored.
                data.Data = outputStream.SaveToBytes();

                break;
            }
        }

        /// <summary>
        /// Podesava klasu labeliranja
        /// </summary>
        /// <param name="data"></param>
        /// <param name="index"></param>
        /// <param name="annotationClass"></param>
        public static void UpdateAnnotationClass(LabelingData data, int index, AnnotationClass annotationClass)
        {
            IAnnotateLayerPropertiesCollection l_annotateLayerPropsList =
                DeserializeAnnotations(data.Data);

            IElementCollection unplaced;
            IAnnotateLayerProperties annotateLayerProp;
            IElementCollection placed;
            // Runs at most once, as in UpdateAnnotationSymbol; an empty slot or no stored data
            // leaves the bytes unchanged.
            while (l_annotateLayerPropsList != null)
            {
                l_annotateLayerPropsList.QueryItem(index, out annotateLayerProp, out placed, out unplaced);

                if (annotateLayerProp == null)
                {
                    break;
                }

                // Postavljanje klase labeliranja
                annotateLayerProp.Class = annotationClass.ClassName;

                // Postavljanje izraza za labeliranje
                ((ILabelEngineLayerProperties)annotateLayerProp).Expression = annotationClass.Expression;

                // Postavljanje da li je potrebno prikazati labelu
                annotateLayerProp.DisplayAnnotation = annotationClass.LabelFeature;

                // Class name, expression and label-on flag are replaced; the symbol is kept, and
                // the whole collection is stored again.
                XMLStreamClass outputStream = new XMLStreamClass();
                ((IPersistStream)l_annotateLayerPropsList).Save(outputStream, 0);
                data.Data = outputStream.SaveToBytes();

                break;
            }
        }
        #endregion

        /// <summary>
        /// Postavlja projekciju teme
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        public static void SetThemeSpatialReference(Theme a, IXtSpatialReference b)
        {
            // A null wrapper clears the theme's spatial reference, and so does a wrapped object
            // that isn't an ISpatialReference.
            a.SpatialReference =
                b == null ?
                null :
                b.OriginalObject as ISpatialReference;
        }

        /// <summary>
        /// Dohvata projekciju teme
        /// </summary>
        /// <param name="a"></param>
        /// <returns></returns>
        public static IXtSpatialReference GetThemeSpatialReference(Theme a)
        {
            // Wraps the theme's spatial reference even when it is null.
            return XtAoFactory.Instance.ConstructXtSpatialReference(a.SpatialReference);
        }

        /// <summary>
        /// Poredi tipove geometrija
        /// </summary>
        /// <param name="input"></param>
        /// <param name="target"></param>
        /// <returns>
        /// Vraca true ako tip geometrije teme odgovara tipu geometrije feature klase
        /// </returns>
        public static bool IsGeometryCompatible(GeometryType input, esriGeometryType target)
        {
            // One theme geometry matches exactly one Esri shape type; for example Line matches
            // only polylines. Any other value returns false, so such a rule never matches a layer.
            switch (input)
            {
                case GeometryType.Point:
                    return target == esriGeometryType.esriGeometryPoint;
                case GeometryType.Polygon:
                    return target == esriGeometryType.esriGeometryPolygon;
                case GeometryType.Multipoint:
                    return target == esriGeometryType.esriGeometryMultipoint;
                case GeometryType.Line:
                    return target == esriGeometryType.esriGeometryPolyline;
                case GeometryType.Multipatch:
                    return target == esriGeometryType.esriGeometryMultiPatch;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Upoređuje elemente tematske karte sa layerima
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static bool MatchesFeatureClass(ThemeBaseLayer a, ESRI.ArcGIS.Carto.IFeatureLayer b)
        {
            IFeatureClass featureClass = b.FeatureClass;
            // The display table includes joined fields, so the field checks below also see fields
            // from joins.
            IDisplayTable sourceDisplayTable = b as IDisplayTable;

            ThemeLayer themeLayer = a as ThemeLayer;
            // Group entries of a theme never match a feature layer.
            if (themeLayer == null)
            {
                return false;
            }

            IWorkspace workspace = ((IDataset)featureClass).Workspace;
            // In a database workspace the dataset name is reduced to its unqualified form before
            // comparison; other workspaces compare the name as stored.
            string layerName = workspace is ISQLSyntax ?

            // Remove owner name from layer name.
                DatasetUtils.GetUnqualifiedDatasetName(workspace, ((IDataset)featureClass).Name) :

                ((IDataset)featureClass).Name;

            // An empty name rule skips the name test. Each condition is tested on its own, and a
            // condition not listed below adds no restriction.
            if (!string.IsNullOrEmpty(themeLayer.RuleProperties.FeatureClassName))
            {
                if (themeLayer.RuleProperties.FeatureClassNameCondition == RuleConditionType.Contains)
                {
                    // Contains lowercases both sides; EndWith and StartWith ignore case; Equal is
                    // case-sensitive. Example: the rule "road" with Contains matches "MainRoads",
                    // while Equal "roads" does not match "Roads".
                    if (!layerName.ToLower().Contains(themeLayer.RuleProperties.FeatureClassName.ToLower()))
                    {
                        return false;
                    }
                }

                if (themeLayer.RuleProperties.FeatureClassNameCondition == RuleConditionType.EndWith)
                {
                    if (!layerName.EndsWith(themeLayer.RuleProperties.FeatureClassName, StringComparison.InvariantCultureIgnoreCase))
                    {
                        return false;
                    }
                }

                if (themeLayer.RuleProperties.FeatureClassNameCondition == RuleConditionType.StartWith)
                {
                    if (!layerName.StartsWith(themeLayer.RuleProperties.FeatureClassName, StringComparison.InvariantCultureIgnoreCase))
                    {
                        return false;
                    }
                }

                if (themeLayer.RuleProperties.FeatureClassNameCondition == RuleConditionType.Equal)
                {
                    if (!layerName.Equals(themeLayer.RuleProperties.FeatureClassName))
                    {
                        return false;
                    }
                }

                if (themeLayer.RuleProperties.FeatureClassNameCondition == RuleConditionType.MatchRegEx)
                {
                    // The regex is built on every call, is case-sensitive and unanchored, so "Ro"
                    // matches anywhere in the name; an invalid pattern throws out of this method.
                    if (!new Regex(themeLayer.RuleProperties.FeatureClassName).IsMatch(layerName))
                    {
                        return false;
                    }
                }
            }

            // The alias rule works like the name rule, applied to the feature class alias; an
            // empty alias rule skips it.
            if (!string.IsNullOrEmpty(themeLayer.RuleProperties.FeatureClassAlias))
            {
                string featureClassName = featureClass.AliasName;

                if (themeLayer.RuleProperties.FeatureClassAliasCondition == RuleConditionType.Contains)
                {
                    if (!featureClassName.ToLower().Contains(themeLayer.RuleProperties.FeatureClassAlias.ToLower()))
                    {
                        return false;
                    }
                }

                if (themeLayer.RuleProperties.FeatureClassAliasCondition == RuleConditionType.EndWith)
                {
                    if (!featureClassName.EndsWith(themeLayer.RuleProperties.FeatureClassAlias, StringComparison.InvariantCultureIgnoreCase))
                    {
                        return false;
                    }
                }

                if (themeLayer.RuleProperties.FeatureClassAliasCondition == RuleConditionType.StartWith)
                {
                    if (!featureClassName.StartsWith(themeLayer.RuleProperties.FeatureClassAlias, StringComparison.InvariantCultureIgnoreCase))
                    {
                        return false;
                    }
                }
                if (themeLayer.RuleProperties.FeatureClassAliasCondition == RuleConditionType.Equal)
                {
                    if (!featureClassName.Equals(themeLayer.RuleProperties.FeatureClassAlias))
                    {
                        return false;
                    }
                }
                if (themeLayer.RuleProperties.FeatureClassAliasCondition == RuleConditionType.MatchRegEx)
                {
                    if (!new Regex(themeLayer.RuleProperties.FeatureClassAlias).IsMatch(featureClassName))
                    {
                        return false;
                    }
                }
            }

            // The rule's geometry must correspond to the feature class's shape type.
            if (!IsGeometryCompatible(themeLayer.RuleProperties.GeometryType, featureClass.ShapeType))
            {
                return false;
            }

            int fieldIndex;

            // Every field listed in the rule must exist with the same type; an empty list passes.
            foreach (TMField i in themeLayer.RuleProperties.Fields)
            {
                string fieldName = i.FieldName;

                ITable displayTable = sourceDisplayTable != null ? sourceDisplayTable.DisplayTable : featureClass as ITable;

                fieldIndex = displayTable.FindField(fieldName);

                if (fieldIndex < 0)
                {
                    // A field not found under the given name is looked up again among unqualified
                    // field names, so a rule field such as "TYPE" can still find a qualified
                    // joined field.
                    fieldIndex =
                        FieldExtensionMethods.GetUnqualifiedFields(displayTable).FindField(fieldName);
                }

                // A missing field or a field of a different type rejects the layer.
                if (fieldIndex < 0 || displayTable.Fields.get_Field(fieldIndex).Type != XtFieldUtils.ToEsriFieldType(i.FieldType))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Pakuje slojeve fokusne mape u tematsku kartu
        /// </summary>
        /// <param name="theme"></param>
        /// <param name="doc"></param>
        public static void SetThemeLayers(Theme theme, IXtDocument doc)
        {
            #region License check

            // The same host and validity-window check as in ApplyThemeToDocument runs before the
            // map is read, with different exception types on failure.
            if (License.TimeLimitedLicense.Lic.NeedHostID &&
                (!License.TimeLimitedLicense.Lic.HostID.HasValue ||
                    License.TimeLimitedLicense.Lic.HostID.Value != MachineIdentity.MachineCode))
            {
                throw new NullRefFault003();
            }

            // Narrows the same validity window from the protection, creation, activation and
            // expiration dates and the day limits as in ApplyThemeToDocument.
            if ((License.TimeLimitedLicense.Lic.UsageType == LicenseUsageType.Perpetual) || (License.TimeLimitedLicense.Lic.UsageType == LicenseUsageType.Trial))
            {
                DateTime protectedFrom = License.TimeLimitedLicense.Lic.ProtectionData.ProtectionDate.HasValue ? License.TimeLimitedLicense.Lic.ProtectionData.ProtectionDate.Value : new DateTime(1, 1, 1);
                DateTime notBefore = DateTime.MinValue;
                DateTime notAfter = DateTime.MaxValue;
                if (notBefore < protectedFrom)
                {
                    notBefore = protectedFrom;
                }
                if (License.TimeLimitedLicense.Lic.CreationDate.HasValue)
                {
                    if (notBefore < License.TimeLimitedLicense.Lic.CreationDate.Value)
                    {
                        notBefore = License.TimeLimitedLicense.Lic.CreationDate.Value;
                    }
                }
                if (License.TimeLimitedLicense.Lic.ActivationDate != null)
                {
                    if (notBefore < License.TimeLimitedLicense.Lic.ActivationDate.Value)
                    {
                        notBefore = License.TimeLimitedLicense.Lic.ActivationDate.Value;
                    }

                    if (License.TimeLimitedLicense.Lic.ActivationLimit != null && License.TimeLimitedLicense.Lic.ActivationLimit.Value > 0)
                    {
                        if (notAfter > License.TimeLimitedLicense.Lic.ActivationDate.Value.AddDays(License.TimeLimitedLicense.Lic.ActivationLimit.Value))
                        {
                            notAfter = License.TimeLimitedLicense.Lic.ActivationDate.Value.AddDays(License.TimeLimitedLicense.Lic.ActivationLimit.Value);
                        }
                    }
                }
                if (License.TimeLimitedLicense.Lic.ExpirationDate != null)
                {
                    if (License.TimeLimitedLicense.Lic.UseExpirationDate)
                    {
                        if (notAfter > License.TimeLimitedLicense.Lic.ExpirationDate.Value)
                        {
                            notAfter = License.TimeLimitedLicense.Lic.ExpirationDate.Value;
                        }
                    }
                }
                if (License.TimeLimitedLicense.Lic.DayLimit != null && License.TimeLimitedLicense.Lic.DayLimit.Value > 0)
                {
                    if (notAfter > protectedFrom.AddDays(License.TimeLimitedLicense.Lic.DayLimit.Value))
                    {
                        notAfter = protectedFrom.AddDays(License.TimeLimitedLicense.Lic.DayLimit.Value);
                    }
                }
                // A start date up to one day in the future is still accepted; outside the window
                // the call throws.
                TimeSpan maxHourOffset = new TimeSpan(1, 0, 0, 0);
                DateTime licenseNow = DateTime.Now;
                DateTime now = licenseNow.ToUniversalTime();
                if (notBefore > now + maxHourOffset || now > notAfter)
                {
                    throw new NotSupportedException();
                }

                if (License.TimeLimitedLicense.Lic.UsageType == LicenseUsageType.None)
                {
                    throw new NullReferenceException();
                }
            }
            else if (License.TimeLimitedLicense.Lic.UsageType == LicenseUsageType.Subscription)
            {
                // A subscription fails only when its remaining time is known, used up and has no
                // positive extra time.
                if (License.TimeLimitedLicense.Lic.DaysLeftByUsageType != null)
                {
                    TimeSpan timeSpan = License.TimeLimitedLicense.Lic.DaysLeftByUsageType.Value;
                    if (timeSpan.TotalSeconds <= 0)
                    {
                        if (License.TimeLimitedLicense.Lic.ExtraDaysLeftByUsageType == null || License.TimeLimitedLicense.Lic.ExtraDaysLeftByUsageType.Value.TotalSeconds <= 0)
                        {
                            throw new OutOfMemoryException();
                        }
                    }
                }
            }
            else if (License.TimeLimitedLicense.Lic.UsageType == LicenseUsageType.None)
            {
                // A license without a usage type, or with any other type, is rejected.
                throw new NotImplementedException();
            }
            else
            {
                throw new InvalidOperationException();
            }
            #endregion

            // projekcija teme je projekcija fokusne mape
            theme.SpatialReference = ((IMap)doc.FocusMap.OriginalObject).SpatialReference;

            // Zove se rekurzivno ako postoje grupni slojevi
            CollectThemeLayers(theme, doc.FocusMap.Layers, null);
        }

        /// <summary>
        /// Pakuje slojeve u tematsku kartu
        /// </summary>
        /// <param name="a"></param>
        /// <param name="sourcelLayers"></param>
        /// <param name="directory"></param>
        private static void CollectThemeLayers(Theme a, IEnumerable<IXtLayer> sourcelLayers, ThemeGroupLayer directory)
        {
            foreach (IXtLayer currentLayer in sourcelLayers)
            {
                IXtLayer xtLayer = currentLayer;
                // Null entries in the source sequence are skipped.
                if (xtLayer == null)
                {
                    continue;
                }

                if (xtLayer.LayerType == XtLayerType.FeatureLayer)
                {
                    // ako je feature klasa i ako nije anotacija, pakuj u temu

                    IFeatureLayer matchedFeatureLayer = xtLayer.OriginalObject as IFeatureLayer;
                    // Layers whose data source can't be resolved, and feature layers that aren't
                    // geo feature layers, are not added to the theme.
                    if (matchedFeatureLayer == null ||
                        matchedFeatureLayer.FeatureClass == null ||
                        !(xtLayer.OriginalObject is IGeoFeatureLayer))
                    {
                        continue;
                    }
                    IFeatureClass featureClass = matchedFeatureLayer.FeatureClass;

                    ThemeLayer targetLayer = new ThemeLayer();
                    // The rule is built so that applying the theme finds the same dataset again:
                    // its bare name with an exact, case-sensitive comparison.
                    targetLayer.Name = currentLayer.Name;

                    IWorkspace workspace = ((IDataset)featureClass).Workspace;
                    if (workspace is ISQLSyntax)
                    {
                        targetLayer.RuleProperties.FeatureClassName = DatasetUtils.GetUnqualifiedDatasetName(workspace, ((IDataset)featureClass).Name);
                    }
                    else
                    {
                        targetLayer.RuleProperties.FeatureClassName = ((IDataset)featureClass).Name;
                    }

                    targetLayer.RuleProperties.FeatureClassNameCondition = RuleConditionType.Equal;
                    // The alias rule is left empty, so the alias test in MatchesFeatureClass is
                    // skipped.
                    targetLayer.RuleProperties.FeatureClassAliasCondition = RuleConditionType.All;
                    targetLayer.MinimumScale = currentLayer.MinimumScale;
                    targetLayer.IsVisible = currentLayer.Visible;
                    targetLayer.MaximumScale = currentLayer.MaximumScale;
                    // Transparency is 0 when the layer wrapper has no effects interface.
                    targetLayer.Transparency = currentLayer is IXtLayerEffects ? ((IXtLayerEffects)currentLayer).Transparency : 0;

                    // An empty definition query is stored when the layer doesn't expose one.
                    targetLayer.DefinitionQuery = matchedFeatureLayer is IFeatureLayerDefinition ? ((IFeatureLayerDefinition)matchedFeatureLayer).DefinitionExpression : string.Empty;

                    // Labeling is stored only when the layer has at least one annotation class;
                    // the label on/off flag is stored with it.
                    if (SerializeLayerAnnotations(currentLayer) != null)
                    {
                        targetLayer.LabelingData = new LabelingData()
                        {
                            Data = SerializeLayerAnnotations(currentLayer),
                            DisplayAnnotation = ((IGeoFeatureLayer)matchedFeatureLayer).DisplayAnnotation
                        };
                    }

                    // The shape type becomes the rule's geometry type; any other shape type leaves
                    // the rule's geometry type as the new ThemeLayer has it.
                    if (featureClass.ShapeType == esriGeometryType.esriGeometryPolygon)
                    {
                        targetLayer.RuleProperties.GeometryType = GeometryType.Polygon;
                    }
                    else if (featureClass.ShapeType == esriGeometryType.esriGeometryPolyline)
                    {
                        targetLayer.RuleProperties.GeometryType = GeometryType.Line;
                    }
                    else if (featureClass.ShapeType == esriGeometryType.esriGeometryPoint)
                    {
                        targetLayer.RuleProperties.GeometryType = GeometryType.Point;
                    }
                    else if (featureClass.ShapeType == esriGeometryType.esriGeometryMultipoint)
                    {
                        targetLayer.RuleProperties.GeometryType = GeometryType.Multipoint;
                    }
                    else if (featureClass.ShapeType == esriGeometryType.esriGeometryMultiPatch)
                    {
                        targetLayer.RuleProperties.GeometryType = GeometryType.Multipatch;
                    }

                    IFeatureRenderer renderer = null;
                    IFeatureRenderer currentRenderer = ((IGeoFeatureLayer)matchedFeatureLayer).Renderer;

                    // The renderer is cloned so the field renaming below doesn't change the layer
                    // in the map. If cloning throws, it is copied through its persist stream, and
                    // if neither works it stays null and no renderer is stored.
                    try
                    {
                        renderer = ((IClone)currentRenderer).Clone() as IFeatureRenderer;
                    }
                    catch
                    {
                        IPersistStream persistStream = currentRenderer as IPersistStream;

                        if (persistStream != null)
                        {
                            renderer = ArcGisExtensions.CopyPersistStream(persistStream) as IFeatureRenderer;
                        }
                    }

                    ISQLSyntax workspaceSqlSyntax = workspace as ISQLSyntax;

                    IDisplayTable displayTable = matchedFeatureLayer as IDisplayTable;

                    ITable table = displayTable == null ? featureClass as ITable : displayTable.DisplayTable;

                    // For a unique-value renderer each field is renamed to its bare column name
                    // and added to the rule with its type, so applying the theme later requires
                    // those fields to exist. A class-breaks renderer only has its field renamed.
                    IUniqueValueRenderer uniqueValueRenderer = renderer as IUniqueValueRenderer;

                    if (uniqueValueRenderer != null)
                    {
                        targetLayer.RuleProperties.Fields =
                            new ObservableCollection<TMField>();
                        string clause;

                        for (
                            int currentField = 0;
                            currentField < uniqueValueRenderer.FieldCount;
                            currentField++)
                        {
                            XtFieldType fieldType = XtFieldType.Invalid;

                            // The bare column name, for example "owner.Roads.TYPE" becomes "TYPE".
                            clause =
                                GetColumnName(
                                workspaceSqlSyntax,
                                uniqueValueRenderer.get_Field(currentField));

                            // The field's type is looked up under the original, possibly qualified
                            // name before the renderer field is renamed; a field that can't be
                            // found keeps the Invalid type.
                            int fieldIndex =
                                table.FindField(uniqueValueRenderer.get_Field(currentField));

                            if (fieldIndex == -1)
                            {
                                fieldIndex =
                                    table.FindField(uniqueValueRenderer.get_Field(currentField));
                            }

                            if (fieldIndex != -1)
                            {
                                fieldType = XtFieldUtils.ToXtFieldType(table.Fields.get_Field(fieldIndex).Type);
                            }

                            // The renderer now refers to the bare name, matching the name stored
                            // in the rule.
                            uniqueValueRenderer.set_Field(currentField, clause);

                            targetLayer.RuleProperties.Fields.Add(new TMField
                            {
                                FieldName = clause,
                                FieldType = fieldType
                            });
                        }
                    }
                    else if (renderer is IClassBreaksRenderer)
                    {
                        ((IClassBreaksRenderer)renderer).Field = GetColumnName(workspaceSqlSyntax, ((IClassBreaksRenderer)renderer).Field);
                    }
                    else
                    {
                        // Any other renderer that exposes its fields has each field renamed to its
                        // bare column name, without adding rule fields.
                        IRendererFields renderers = renderer as IRendererFields;

                        if (renderers != null)
                        {
                            for (int i = 0; i < renderers.FieldCount; i++)
                            {
                                renderers.set_Field(i, GetColumnName(workspaceSqlSyntax, renderers.get_Field(i)));
                            }
                        }
                    }

                    // Only these renderer kinds are stored; for any other, applying the theme
                    // keeps the new layer's default renderer.
                    if (renderer is ISimpleRenderer ||
                        renderer is IClassBreaksRenderer ||
                        renderer is IUniqueValueRenderer ||
                        renderer is IRendererFields)
                    {
                        targetLayer.Renderer = renderer;
                    }

                    // The entry goes into the group being collected, or to the theme's top level
                    // when there is none.
                    if (directory != null)
                    {
                        directory.Sublayers.Add(targetLayer);
                    }
                    else
                    {
                        a.Layers.Add(targetLayer);
                    }
                }
                else if (xtLayer.LayerType == XtLayerType.GroupLayer)
                {
                    // The group entry is created with its parent directory, and its sublayers are
                    // collected before it is attached, so children keep the map's order. A group
                    // that yields no feature layers is still added, empty.
                    ThemeGroupLayer themeGroupLayer = 
                        new ThemeGroupLayer(directory)
                    {
                        Name = currentLayer.Name,
                        MaximumScale = currentLayer.MaximumScale,
                        IsVisible = currentLayer.Visible,
                        MinimumScale = currentLayer.MinimumScale,
                        Transparency = (currentLayer is IXtLayerEffects) ? ((IXtLayerEffects)currentLayer).Transparency : 0,
                    };

                    CollectThemeLayers(a, currentLayer.SubLayers, themeGroupLayer);

                    if (directory != null)
                    {
                        directory.Sublayers.Add(themeGroupLayer);
                    }
                    else
                    {
                        a.Layers.Add(themeGroupLayer);
                    }
                }
            }
        }

        /// <summary>
        /// Dohvata naziv kolone bez kvalifikatora
        /// </summary>
        /// <param name="workspaceSqlSyntax"></param>
        /// <param name="fullName"></param>
        /// <returns></returns>
        private static string GetColumnName(ESRI.ArcGIS.Geodatabase.ISQLSyntax workspaceSqlSyntax, string fullName)
        {
            string dbName, ownerName, tableName;
            // Starts empty so the fallback below also covers workspaces without SQL syntax.
            string fieldName = string.Empty;

            if (workspaceSqlSyntax != null)
            {
                // Splits a qualified column name into its parts; only the field part is used.
                workspaceSqlSyntax.ParseColumnName(fullName, out dbName, out ownerName, out tableName, out fieldName);
            }

            if (string.IsNullOrEmpty(fieldName))
            {
                // Fallback: the text after the last dot, for example "Roads.TYPE" gives "TYPE",
                // and a name without dots is returned whole.
                fieldName = fullName.Split(new char[] { '.' }).Last() ?? fullName;
            }

            return fieldName;
        }

        /// <summary>
        /// Dohvata podrazumevani simbol dokumenta za tip geometrije
        /// </summary>
        /// <param name="geometryType"></param>
        /// <returns></returns>
        private static ISymbol GetDefaultSymbol(GeometryType geometryType)
        {
            IDocumentDefaultSymbols defaultSymbols = ArcGisUtils.Application.Document as IDocumentDefaultSymbols;

            // Default symbols are cloned so changes to the returned symbol don't alter the
            // document's defaults. Points and multipoints share the marker symbol, polygons and
            // multipatches share the fill symbol, and any other type gives null.
            switch (geometryType)
            {
                case GeometryType.Point:
                case GeometryType.Multipoint:
                    return ((IClone)defaultSymbols.MarkerSymbol).Clone() as ISymbol;
                case GeometryType.Line:
                    return ((IClone)defaultSymbols.LineSymbol).Clone() as ISymbol;
                case GeometryType.Polygon:
                case GeometryType.Multipatch:
                    return ((IClone)defaultSymbols.FillSymbol).Clone() as ISymbol;
                default:
                    return null;
            }
        }

        #region Legend

        /// <summary>
        /// Dohvata simbol prvog feature-a featureLayer-a
        /// </summary>
        /// <param name="xfl"></param>
        /// <returns></returns>
        private static ISymbol GetFirstFeatureSymbol(XtFeatureLayer xfl)
        {
            IGeoFeatureLayer geoFeatureLayer = xfl.OriginalObject as IGeoFeatureLayer;

            // The loop runs at most once: it either returns from the try or breaks; without a geo
            // feature layer or display feature class the result is null.
            while (geoFeatureLayer != null && geoFeatureLayer.DisplayFeatureClass != null)
            {
                IFeatureCursor featureCursor = null;

                try
                {
                    // A null filter searches all features; the recycling cursor is released in the
                    // finally block, including after the return.
                    featureCursor = geoFeatureLayer.DisplayFeatureClass.Search(null, true);

                    if (featureCursor == null)
                    {
                        break;
                    }

                    return geoFeatureLayer.Renderer.get_SymbolByFeature(featureCursor.NextFeature());
                }
                finally
                {
                    if (featureCursor != null && Marshal.IsComObject(featureCursor))
                    {
                        Marshal.ReleaseComObject(featureCursor);
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Dohvata praznu geometriju za simbol
        /// </summary>
        /// <param name="symbol"></param>
        /// <returns></returns>
        private static ESRI.ArcGIS.Geometry.IGeometry CreateGeometryForSymbol(ESRI.ArcGIS.Display.ISymbol symbol)
        {
            // Marker, fill and line symbols get an empty point, polygon or polyline; any other
            // symbol kind, text included, gives null.
            if (symbol is IMarkerSymbol)
            {
                return new ESRI.ArcGIS.Geometry.PointClass();
            }

            if (symbol is IFillSymbol)
            {
                return new ESRI.ArcGIS.Geometry.PolygonClass();
            }

            if (symbol is ILineSymbol)
            {
                return new ESRI.ArcGIS.Geometry.PolylineClass();
            }

            return null;
        }

        /// <summary>
        /// Dohvata geometriju za prikaz layer-a u okviru zadate sirine i visine
        /// </summary>
        /// <param name="layer"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <returns></returns>
        private static ESRI.ArcGIS.Geometry.IGeometry CreateLayerGeometry(ESRI.ArcGIS.Carto.IFeatureLayer layer, int width, int height)
        {
            ESRI.ArcGIS.Geometry.IGeometry geometry = null;

            // Builds a preview shape in the bitmap's own coordinates. Example with 16 by 16:
            // points are drawn at (8, 8), lines run from (1, 8) to (15, 8), and polygons fill the
            // box (1, 1) to (15, 15). Any other shape type throws ArgumentException.
            switch (LayerUtils.GetShapeType(layer))
            {
                case esriGeometryType.esriGeometryPoint:
                case esriGeometryType.esriGeometryMultipoint:
                    geometry = new ESRI.ArcGIS.Geometry.PointClass();
                    ((ESRI.ArcGIS.Geometry.IPoint)geometry).PutCoords(width / 2.0D, height / 2.0D);
                    break;
                case esriGeometryType.esriGeometryPolyline:
                case esriGeometryType.esriGeometryPath:
                case esriGeometryType.esriGeometryRing:
                case esriGeometryType.esriGeometryLine:
                    geometry = new ESRI.ArcGIS.Geometry.PolylineClass();
                    ESRI.ArcGIS.Geometry.IPointCollection pointCollection = geometry as ESRI.ArcGIS.Geometry.IPointCollection;
                    // Missing before and after arguments make AddPoint append each point at the
                    // end.
                    object before = Type.Missing;
                    object after = Type.Missing;

                    ESRI.ArcGIS.Geometry.IPoint point = new ESRI.ArcGIS.Geometry.PointClass();
                    point.PutCoords(1, height / 2.0);
                    pointCollection.AddPoint(point, ref before, ref after);

                    point = new ESRI.ArcGIS.Geometry.PointClass();
                    point.PutCoords(width - 1, height / 2.0);
                    pointCollection.AddPoint(point, ref before, ref after);

                    break;
                case esriGeometryType.esriGeometryPolygon:
                case esriGeometryType.esriGeometryMultiPatch:
                    geometry = new ESRI.ArcGIS.Geometry.EnvelopeClass();
                    ((ESRI.ArcGIS.Geometry.IEnvelope)geometry).PutCoords(1, 1, width - 1, height - 1);
                    break;
                default:
                    throw new ArgumentException("Unsupported geometry type", "layer");
            }

            return geometry;
        }

        /// <summary>
        /// Dohvata geometriju za prikaz simbola u okviru zadate sirine i visine
        /// </summary>
        /// <param name="symbol"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <returns></returns>
        public static ESRI.ArcGIS.Geometry.IGeometry CreateSymbolGeometry(ESRI.ArcGIS.Display.ISymbol symbol, int width, int height)
        {
            ESRI.ArcGIS.Geometry.IGeometry geometry = null;

            // Same layout as CreateLayerGeometry, chosen by symbol kind; text symbols also get a
            // centered point, and any other symbol gives null.
            if (symbol is ESRI.ArcGIS.Display.IFillSymbol)
            {
                geometry = new ESRI.ArcGIS.Geometry.EnvelopeClass();
                ((ESRI.ArcGIS.Geometry.IEnvelope)geometry).PutCoords(1, 1, width - 1, height - 1);
            }
            else if (symbol is ESRI.ArcGIS.Display.ILineSymbol)
            {
                geometry = new ESRI.ArcGIS.Geometry.PolylineClass();
                ESRI.ArcGIS.Geometry.IPointCollection pointCollection = geometry as ESRI.ArcGIS.Geometry.IPointCollection;
                object before = Type.Missing;
                object after = Type.Missing;

                ESRI.ArcGIS.Geometry.IPoint point = new ESRI.ArcGIS.Geometry.PointClass();
                point.PutCoords(1, height / 2.0);
                pointCollection.AddPoint(point, ref before, ref after);

                point = new ESRI.ArcGIS.Geometry.PointClass();
                point.PutCoords(width - 1, height / 2.0);
                pointCollection.AddPoint(point, ref before, ref after);
            }
            else if (symbol is ESRI.ArcGIS.Display.IMarkerSymbol)
            {
                geometry = new ESRI.ArcGIS.Geometry.PointClass();
                ((ESRI.ArcGIS.Geometry.IPoint)geometry).PutCoords(width / 2.0D, height / 2.0D);
            }
            else if (symbol is ESRI.ArcGIS.Display.ITextSymbol)
            {
                geometry = new ESRI.ArcGIS.Geometry.PointClass();
                ((ESRI.ArcGIS.Geometry.IPoint)geometry).PutCoords(width / 2.0D, height / 2.0D);
            }

            return geometry;
        }

        /// <summary>
        /// Serijalizuje renderer u XML
        /// </summary>
        /// <param name="renderer"></param>
        private void WriteRendererXml(IFeatureRenderer renderer)
        {
            XMLStreamClass stream = new XMLStreamClass();
            XMLWriterClass writer = new XMLWriterClass();
            writer.WriteTo(stream);

            new XMLSerializerClass().WriteObject(writer, null, null, "", "", renderer);

            string xml = stream.SaveToString();

            XmlDocument xmlDocument = new XmlDocument();
            xmlDocument.LoadXml(xml);
            XmlElement root = xmlDocument.DocumentElement;
        }

        /// <summary>
        /// Dohvata serijalizovane klase labeliranja layer-a
        /// </summary>
        /// <param name="layer"></param>
        /// <returns></returns>
        public static byte[] SerializeLayerAnnotations(IXtLayer layer)
        {
            // Returns null for layers that aren't geo feature layers and for layers without any
            // annotation class; DeserializeAnnotations reads these bytes back.
            IGeoFeatureLayer geoFeatureLayer = layer.OriginalObject as IGeoFeatureLayer;
            IAnnotateLayerPropertiesCollection annotateCollection = geoFeatureLayer != null ? geoFeatureLayer.AnnotationProperties : null;

            if (annotateCollection == null || annotateCollection.Count <= 0)
            {
                return null;
            }

            XMLStreamClass outputStream = new XMLStreamClass();
            ((IPersistStream)annotateCollection).Save(outputStream, 0);
            return outputStream.SaveToBytes();
        }
        #endregion

        #region Bitmap

        /// <summary>
        /// Dohvata bitmapu layer-a
        /// </summary>
        /// <param name="xfl"></param>
        /// <returns></returns>
        public static BitmapSource GetLayerImage(XtFeatureLayer xfl)
        {
            // Null is returned for a null wrapper, a non-layer, or when no small image or GDI
            // handle can be produced.
            ILayer layer = xfl == null ? null : xfl.OriginalObject as ILayer;
            if (layer == null)
            {
                return null;
            }

            System.Drawing.Bitmap smallImage = SoldeVik.Utils.UI.ImageUtils.GetSmallImage(layer);
            if (smallImage == null)
            {
                return null;
            }

            // GetHbitmap creates a GDI bitmap handle that the caller owns; it is deleted in the
            // finally block after WPF has built its bitmap from it.
            IntPtr zero = smallImage.GetHbitmap();
            if (zero == IntPtr.Zero)
            {
                return null;
            }

            try
            {
                return System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(zero, IntPtr.Zero, System.Windows.Int32Rect.Empty, System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
            }
            finally
            {
                SoldeVik.Utils.NativeMethods.DeleteObject(zero);
            }
        }

        /// <summary>
        /// Dohvata bitmapu featureLayer-a
        /// </summary>
        /// <param name="layer"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <returns></returns>
        public static BitmapSource GetLayerPreview(XtFeatureLayer layer, int width, int height)
        {
            #region Checks

            // A null layer throws; a layer that isn't a geo feature layer gives null.
            if (layer == null)
            {
                throw new ArgumentNullException("layer");
            }

            #endregion

            ESRI.ArcGIS.Carto.IGeoFeatureLayer geoFeatureLayer = layer.OriginalObject as ESRI.ArcGIS.Carto.IGeoFeatureLayer;
            if (geoFeatureLayer == null)
            {
                return null;
            }

            // The preview shape depends on the layer's shape type, and a type CreateLayerGeometry
            // doesn't support throws.
            ESRI.ArcGIS.Geometry.IGeometry geometry = CreateLayerGeometry((IFeatureLayer)geoFeatureLayer, width, height);
            geometry.SpatialReference = (ISpatialReference)SpatialReferences.WorldRobinson;

            // The first legend group's first symbol is drawn; a renderer without legend groups
            // leaves the symbol null.
            IEnumerable<ESRI.ArcGIS.Display.ISymbol> symbols =
                EnumerateRendererSymbols(geoFeatureLayer.Renderer);

            ESRI.ArcGIS.Display.ISymbol symbol;
            if (symbols != null && symbols.Count() != 0)
            {
                symbol = symbols.ElementAt(0);
            }
            else
            {
                symbol = null;
            }

            return RenderSymbolBitmap(symbol, geometry, width, height);
        }

        /// <summary>
        /// Dohvata bitmapu simbola nacrtanog na zadatoj geometriji
        /// </summary>
        /// <param name="symbol"></param>
        /// <param name="geometry"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <returns></returns>
        public static BitmapSource RenderSymbolBitmap(ESRI.ArcGIS.Display.ISymbol symbol, ESRI.ArcGIS.Geometry.IGeometry geometry, int width, int height)
        {
            System.Drawing.Bitmap smallImage = null;
            IntPtr zero = IntPtr.Zero;
            BitmapSource result;
            // Both the GDI handle and the drawing bitmap are released in the finally block, also
            // when the conversion throws; the exception still propagates.
            try
            {
                smallImage = DrawSymbolBitmap(symbol, geometry, width, height);
                zero = smallImage.GetHbitmap();
                result = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(zero, IntPtr.Zero, System.Windows.Int32Rect.Empty, System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
            }
            finally
            {
                if (zero != IntPtr.Zero)
                {
                    SoldeVik.Utils.NativeMethods.DeleteObject(zero);
                }
                if (smallImage != null)
                {
                    smallImage.Dispose();
                }
            }

            return result;
        }

        /// <summary>
        /// Dohvata legendu
        /// </summary>
        /// <param name="theme"></param>
        /// <returns></returns>
        public static XtLegendInfo GetLegendInfo(ThemeLayer theme)
        {
            #region Checks

            // A theme layer without a renderer has no legend; otherwise the renderer is cast to
            // ILegendInfo.
            if (theme.Renderer == null)
            {
                return null;
            }

            #endregion
            return new XtLegendInfo((ILegendInfo)theme.Renderer);
        }

        /// <summary>
        /// Dohvata bitmapu teme reprezentovanom preko themeLayera
        /// </summary>
        /// <param name="themeLayer"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <returns></returns>
        public static BitmapSource GetThemePreview(ThemeLayer themeLayer, int width, int height)
        {
            IEnumerable<ESRI.ArcGIS.Display.ISymbol> symbols =
                GetRendererSymbols(themeLayer);

            // The first legend group's symbol; a missing or empty first group gives null and
            // therefore no preview.
            ESRI.ArcGIS.Display.ISymbol symbol =
                symbols != null && symbols.Count() != 0 ? symbols.ElementAt(0) : null;

            if (symbol == null)
            {
                return null;
            }

            ESRI.ArcGIS.Geometry.IGeometry geometry =
                CreateSymbolGeometry(
                symbol, width, height);

            geometry.SpatialReference =
                (ISpatialReference)SpatialReferences.WorldRobinson;

            return RenderSymbolBitmap(symbol, geometry, width, height);
        }

        /// <summary>
        /// Dohvata bitmapu prosledjenog simbola.
        /// </summary>
        /// <param name="symbol">simbol za koji se vraca bitmapa</param>
        /// <param name="width">sirina ciljne bitmape</param>
        /// <param name="height">visina ciljne bitmape</param>
        /// <returns></returns>
        public static System.Drawing.Bitmap CreateSymbolBitmap(ESRI.ArcGIS.Display.ISymbol symbol, int width, int height)
        {
            // The caller receives a System.Drawing.Bitmap and is responsible for disposing it.
            ESRI.ArcGIS.Geometry.IGeometry geometry =
                CreateSymbolGeometry(symbol, width, height);

            geometry.SpatialReference =
                (ISpatialReference)SpatialReferences.WorldRobinson;

            return DrawSymbolBitmap(symbol, geometry, width, height);
        }

        /// <summary>
        /// Dohvata bitmapu legendClassa
        /// </summary>
        /// <param name="legendClass"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <returns></returns>
        public static BitmapSource GetLegendClassImage(XtLegendClass legendClass, int width, int height)
        {
            // The geometry is chosen by the legend class symbol's kind, as in
            // CreateSymbolGeometry.
            ESRI.ArcGIS.Geometry.IGeometry geometry =
                CreateSymbolGeometry(
                legendClass.Symbol, width, height);

            geometry.SpatialReference =
                (ISpatialReference)SpatialReferences.WorldRobinson;

            return RenderSymbolBitmap(
                legendClass.Symbol,
                geometry,
                width,
                height);
        }

        /// <summary>
        /// Dohvata bitmapu klase labeliranja
        /// </summary>
        /// <param name="annotation"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <returns></returns>
        public static BitmapSource GetAnnotationImage(AnnotationClass annotation, int width, int height)
        {
            // Without a symbol there is nothing to draw, so null is returned.
            if (annotation.Symbol == null)
            {
                return null;
            }
            else
            {
                ESRI.ArcGIS.Geometry.IGeometry geometry =
                    CreateSymbolGeometry(
                    annotation.Symbol, width, height);

                geometry.SpatialReference =
                    (ISpatialReference)SpatialReferences.WorldRobinson;
                return RenderSymbolBitmap(
                    annotation.Symbol,
                    geometry,
                    width,
                    height);
            }
        }

        /// <summary>
        /// Vraca simbole renderera prosleđenog <see cref="ThemeLayer"/>
        /// </summary>
        /// <param name="a"></param>
        /// <returns></returns>
        public static IEnumerable<ESRI.ArcGIS.Display.ISymbol> GetRendererSymbols(ThemeLayer a)
        {
            // A null theme layer gives an empty sequence.
            return EnumerateRendererSymbols(a == null ? null : a.Renderer);
        }

        /// <summary>
        /// Dohvata prvi simbol svake grupe legende renderera
        /// </summary>
        /// <param name="renderer"></param>
        /// <returns></returns>
        public static IEnumerable<ESRI.ArcGIS.Display.ISymbol> EnumerateRendererSymbols(ESRI.ArcGIS.Carto.IFeatureRenderer renderer)
        {
            // Yields lazily one entry per legend group, the symbol of that group's first class, or
            // null for a group without classes. Example: a unique-value renderer with one legend
            // group yields one symbol. A renderer without legend info yields nothing.
            if (renderer == null)
            {
                yield break;
            }

            ILegendInfo legendInfo = renderer as ILegendInfo;
            if (legendInfo == null)
            {
                yield break;
            }

            for (int i = 0; i < legendInfo.LegendGroupCount; i++)
            {
                ILegendGroup legendGroup = legendInfo.get_LegendGroup(i);
                ILegendClass legendClass = legendGroup != null && legendGroup.ClassCount > 0 ? legendGroup.get_Class(0) : null;
                ISymbol symbol = legendClass == null ? null : legendClass.Symbol;

                yield return symbol;
            }
        }

        #endregion

        /// <summary>
        /// Identity used by FindInsertIndex to pair theme entries with map layers: name, a
        /// normalized geometry code and a group flag. The constructors turn the theme, Esri and Xt
        /// geometry enumerations into the same code via GeometryType, and any unmapped geometry,
        /// including esriGeometryNull used for groups, gives -1.
        /// </summary>
        private class LayerKey
        {
            public LayerKey()
            {
                GeometryCode = -1;
            }

            public LayerKey(string name, GeometryType geometryType, bool isGroup)
            {
                Name = name;
                GeometryCode = (int)geometryType;
                IsGroup = isGroup;
            }

            public LayerKey(string name, esriGeometryType geometryType, bool isGroup)
            {
                Name = name;
                IsGroup = isGroup;
                GeometryCode = -1;

                if (geometryType == esriGeometryType.esriGeometryPolygon)
                {
                    GeometryCode = (int)GeometryType.Polygon;
                }
                else if (geometryType == esriGeometryType.esriGeometryPoint)
                {
                    GeometryCode = (int)GeometryType.Point;
                }
                else if (geometryType == esriGeometryType.esriGeometryMultipoint)
                {
                    GeometryCode = (int)GeometryType.Multipoint;
                }
                else if (geometryType == esriGeometryType.esriGeometryPolyline)
                {
                    GeometryCode = (int)GeometryType.Line;
                }
                else if (geometryType == esriGeometryType.esriGeometryMultiPatch)
                {
                    GeometryCode = (int)GeometryType.Multipatch;
                }
            }

            public LayerKey(string name, XtGeometryType geometryType, bool isGroup)
            {
                Name = name;
                IsGroup = isGroup;
                GeometryCode = -1;

                if (geometryType == XtGeometryType.Polygon)
                {
                    GeometryCode = (int)GeometryType.Polygon;
                }
                else if (geometryType == XtGeometryType.Point)
                {
                    GeometryCode = (int)GeometryType.Point;
                }
                else if (geometryType == XtGeometryType.Multipoint)
                {
                    GeometryCode = (int)GeometryType.Multipoint;
                }
                else if (geometryType == XtGeometryType.Polyline)
                {
                    GeometryCode = (int)GeometryType.Line;
                }
                else if (geometryType == XtGeometryType.Multipatch)
                {
                    GeometryCode = (int)GeometryType.Multipatch;
                }
            }

            public string Name { get; set; }

            public int GeometryCode { get; set; }

            public bool IsGroup { get; set; }

            public class LayerKeyComparer : IEqualityComparer<LayerKey>
            {
                /// <summary>
                /// Names are compared case-sensitively with invariant-culture rules; the geometry
                /// code and group flag must be equal too.
                /// </summary>
                public bool Equals(LayerKey x, LayerKey y)
                {
                    return x.Name.Equals(y.Name, StringComparison.InvariantCulture) &&
                        x.GeometryCode == y.GeometryCode &&
                        x.IsGroup == y.IsGroup;
                }

                public int GetHashCode(LayerKey x)
                {
                    // Combines the three parts with XOR; keys that are equal under Equals here get
                    // the same hash.
                    return x.Name.GetHashCode() ^ x.GeometryCode.GetHashCode() ^ x.IsGroup.GetHashCode();
                }
            }
        }
    }
}
