/*
 * Supplies extent sources for the fishnet dialog. Two of them list map layers that have selected
 * features or selected graphics, and return the union envelope of that selection. A third holds a
 * user-editable rectangle seeded from the current view extent. The recursive bvz in ff walks
 * layers depth-first to build indented combo-box items, and fk replaces that walk with one limited
 * to the basic graphics layer and its direct children. The custom source attaches its handlers to
 * the form's controls in __na6e6d93557fd8f8dac766a7b, detaches them in
 * __nbc4142b606ddbf000b649052, and keeps the cell count and cell size consistent with the extent
 * height.
 */
namespace BriteTra.UI.Dialogs
{
    using ObriNo.UI.Controls;

    using ESRI.ArcGIS.Carto;
    using ESRI.ArcGIS.Framework;
    using ESRI.ArcGIS.Geodatabase;
    using ESRI.ArcGIS.Geometry;

    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.InteropServices;

    using Executors;

    using SoldeVik.Common.UI;
    using SoldeVik.Utils.AL;

    internal partial class CreateFishnetForm : CommandDialogBase
    {
        private partial class ff : fd
        {
            /// <summary>
            /// Lazy pre-order walk: the layer itself comes first, at the given level, if the filter
            /// accepts it. Then every child of a composite layer is walked at level + 1, even when
            /// the parent was rejected. For example, a group layer that fails the filter, holding a
            /// matching child, yields only the child, at level 1.
            /// </summary>
            protected IEnumerable<ObriNo.UI.Controls.SmartComboBox.ComboBoxItem<fb>> bvz(ILayer layer, Func<ILayer, bool> filter, int level)
            {
                if (filter(layer))
                {
                    ObriNo.UI.Controls.SmartComboBox.ComboBoxItem<fb> item = this.bvz(layer);
                    item.Level = level;
                    yield return item;
                }

                // Recursion only goes through composite layers, so a plain layer ends the branch
                // after its own check.
                ICompositeLayer compositeLayer = layer as ICompositeLayer;
                if (compositeLayer != null)
                {
                    int count = compositeLayer.Count;
                    for (int index = 0; index < count; index++)
                    {
                        ILayer childLayer = compositeLayer.get_Layer(index);
                        foreach (ObriNo.UI.Controls.SmartComboBox.ComboBoxItem<fb> childItem in this.bvz(childLayer, filter, level + 1))
                        {
                            yield return childItem;
                        }
                    }
                }
            }
        }

        private class fi : ff
        {
            public fi(CreateFishnetForm form)
            : base(form)
            {
                // no-op
            }

            protected override bool dnl
            {
                get
                {
                    return true;
                }
            }

            public override FishnetExtentSource dnc
            {
                get
                {
                    return FishnetExtentSource.SelectedFeaturesExtent;
                }
            }

            public override string ToString()
            {
                return BriteTra.Resources.Resource.CreateFishnet_SelectedFeaturesExtent;
            }

            /// <summary>
            /// A layer qualifies only when LayerChecker accepts it and it currently has at least
            /// one selected feature; layers without a selection set never qualify.
            /// </summary>
            protected override bool __ne2afd0550c1323c412f2f813(ILayer layer)
            {
                if (LayerChecker.IsLayerValid(layer))
                {
                    IFeatureSelection featureSelection = layer as IFeatureSelection;
                    if (featureSelection != null)
                    {
                        ISelectionSet selectionSet = featureSelection.SelectionSet;
                        if (selectionSet != null)
                        {
                            if (selectionSet.Count > 0)
                            {
                                return true;
                            }
                        }
                    }
                }

                return false;
            }

            /// <summary>
            /// Unions the envelopes of all selected features whose shapes are not null or empty,
            /// then projects the result into the layer's own spatial reference. Returns null when
            /// the layer has no selection or no usable shape.
            /// </summary>
            protected override IEnvelope __nc52c5cb159fd21bc7eede5ba(ILayer layer)
            {
                IFeatureSelection featureSelection = layer as IFeatureSelection;
                if (featureSelection != null)
                {
                    ISelectionSet selectionSet = featureSelection.SelectionSet;
                    if (selectionSet != null)
                    {
                        if (selectionSet.Count > 0)
                        {
                            // The cursor is released in the finally block, so the COM object is
                            // freed even when reading rows throws.
                            ICursor cursor = null;
                            try
                            {
                                selectionSet.Search(null, true, out cursor);
                                if (cursor != null)
                                {
                                    IEnvelope envelope = null;
                                    IFeature feature;
                                    while ((feature = (cursor.NextRow() as IFeature)) != null)
                                    {
                                        IGeometry shape = feature.Shape;
                                        if (!GeometryUtils.IsNullOrEmpty(shape))
                                        {
                                            // The first non-empty envelope seeds the result, and
                                            // later ones are merged into it with Union.
                                            if (envelope == null)
                                            {
                                                envelope = shape.Envelope;
                                            }
                                            else
                                            {
                                                envelope.Union(shape.Envelope);
                                            }
                                        }
                                    }

                                    if (!GeometryUtils.IsNullOrEmpty(envelope))
                                    {
                                        // The projection targets the layer's dataset reference,
                                        // unlike the graphics source, which projects into
                                        // dmy.dll's reference.
                                        envelope.Project(((IGeoDataset)layer).SpatialReference);
                                        return envelope;
                                    }
                                }
                            }
                            finally
                            {
                                if (cursor != null)
                                {
                                    Marshal.ReleaseComObject(cursor);
                                }
                            }
                        }
                    }
                }

                return null;
            }
        }

        private class fk : ff
        {
            public fk(CreateFishnetForm form)
            : base(form)
            {
                // no-op
            }

            protected override bool dnl
            {
                get
                {
                    return true;
                }
            }

            public override FishnetExtentSource dnc
            {
                get
                {
                    return FishnetExtentSource.SelectedGraphicsExtent;
                }
            }

            public override string ToString()
            {
                return BriteTra.Resources.Resource.CreateFishnet_SelectedGraphicsExtent;
            }

            /// <summary>
            /// A graphics layer qualifies when it passes LayerChecker and at least one of its
            /// elements is selected.
            /// </summary>
            protected override bool __ne2afd0550c1323c412f2f813(ILayer layer)
            {
                return LayerChecker.IsLayerValid(layer) && GetSelectedElements(layer).Any();
            }

            /// <summary>
            /// Lists only the map's basic graphics layer and its immediate children, with no deeper
            /// recursion. If the graphics layer itself is listed at level 0, its children are
            /// listed at level 1; if it is filtered out, the children stay at level 0.
            /// </summary>
            protected override IEnumerable<ObriNo.UI.Controls.SmartComboBox.ComboBoxItem<fb>> __n56b1b445ab45c1c1c7dfb72f(IMap map, Func<ILayer, bool> filter, int level)
            {
                ILayer graphicsLayer = (map.BasicGraphicsLayer as ILayer);
                if (graphicsLayer == null)
                {
                    // A map without a basic graphics layer contributes no items.
                    yield break;
                }

                if (filter(graphicsLayer))
                {
                    ObriNo.UI.Controls.SmartComboBox.ComboBoxItem<fb> item = this.bvz(graphicsLayer);
                    item.Level = level;
                    yield return item;
                    // The level is raised only after the parent is yielded, so children indent
                    // under a visible parent only.
                    level++;
                }

                ICompositeLayer compositeLayer = graphicsLayer as ICompositeLayer;
                if (compositeLayer == null)
                {
                    yield break;
                }

                int count = compositeLayer.Count;
                for (int index = 0; index < count; index++)
                {
                    ILayer childLayer = compositeLayer.get_Layer(index);
                    if (filter(childLayer))
                    {
                        ObriNo.UI.Controls.SmartComboBox.ComboBoxItem<fb> childItem = this.bvz(childLayer);
                        childItem.Level = level;
                        yield return childItem;
                    }
                }
            }

            /// <summary>
            /// Builds the union of the envelopes of the selected elements, skipping null or empty
            /// geometries, and projects it into dmy.dll's spatial reference. Returns null when
            /// nothing usable is selected.
            /// </summary>
            protected override IEnvelope __nc52c5cb159fd21bc7eede5ba(ILayer layer)
            {
                IEnvelope envelope = null;

                foreach (IElement element in GetSelectedElements(layer))
                {
                    IGeometry geometry = element.Geometry;
                    if (GeometryUtils.IsNullOrEmpty(geometry))
                    {
                        continue;
                    }

                    if (envelope == null)
                    {
                        envelope = geometry.Envelope;
                        continue;
                    }

                    envelope.Union(geometry.Envelope);
                }

                if (!GeometryUtils.IsNullOrEmpty(envelope))
                {
                    envelope.Project(this.dmy.dll.SpatialReference);
                    return envelope;
                }

                return null;
            }

            /// <summary>
            /// Returns a lazily filtered sequence of the elements that the layer reports as
            /// selected. A layer that is not both a graphics container and a selectable container
            /// yields an empty sequence, not null.
            /// </summary>
            private static IEnumerable<IElement> GetSelectedElements(ILayer layer)
            {
                IGraphicsContainer graphicsContainer = layer as IGraphicsContainer;
                if (graphicsContainer != null)
                {
                    IGraphicsContainerSelect containerSelect = layer as IGraphicsContainerSelect;
                    if (containerSelect != null)
                    {
                        return LayerUtils.GetElements(graphicsContainer).Where(containerSelect.ElementSelected);
                    }
                }

                return Enumerable.Empty<IElement>();
            }
        }

        private partial class fm : fd
        {
            /// <summary>
            /// Spatial reference of the seeding extent. When it is null, dnf returns the raw
            /// coordinates without clamping or snapping.
            /// </summary>
            private ISpatialReference bym;
            /// <summary>
            /// byn, byo, byp and byq hold XMin, YMin, XMax and YMax, in that order, as filled by
            /// QueryCoords in the constructor.
            /// </summary>
            private double byn;
            private double byo;
            private double byp;
            private double byq;

            public fm(CreateFishnetForm form)
            : base(form)
            {
                // Seeds the rectangle from the active view's extent, falling back to dut() when
                // that extent is null.
                IEnvelope extent = ((IActiveView)this.dmy.dll).Extent ?? dut();
                extent.QueryCoords(out byn, out byo, out byp, out byq);
                bym = extent.SpatialReference;
            }

            protected override bool dna
            {
                get
                {
                    return true;
                }
            }

            protected override bool dnb
            {
                get
                {
                    return true;
                }
            }

            public override FishnetExtentSource dnc
            {
                get
                {
                    return FishnetExtentSource.CustomExtent;
                }
            }

            public override bool dne
            {
                get
                {
                    return true;
                }
            }

            /// <summary>
            /// Builds a new envelope on each read, clamping every stored coordinate into the domain
            /// of bym. With a domain x range of 0..100, byn = -50 becomes left 0 and byp = 150
            /// becomes right 100. The envelope is then snapped to the reference.
            /// </summary>
            public override IEnvelope dnf
            {
                get
                {
                    IEnvelope envelope = new EnvelopeClass();
                    if (bym != null)
                    {
                        ISpatialReference spatialReference = bym;

                        double xMin, yMin, xMax, yMax;

                        // GetDomain returns the x pair before the y pair (xMin, xMax, yMin, yMax),
                        // unlike the min/min/max/max order of QueryCoords.
                        spatialReference.GetDomain(out xMin, out xMax, out yMin, out yMax);

                        double left = Math.Min(Math.Max(byn, xMin), xMax);
                        double bottom = Math.Min(Math.Max(byo, yMin), yMax);
                        double right = Math.Max(Math.Min(byp, xMax), xMin);
                        double top = Math.Max(Math.Min(byq, yMax), yMin);

                        envelope.PutCoords(left, bottom, right, top);
                        envelope.SpatialReference = bym;

                        envelope.SnapToSpatialReference();
                    }
                    else
                    {
                        envelope.PutCoords(byn, byo, byp, byq);
                    }

                    return envelope;
                }
            }

            public override ISpatialReference dng
            {
                get
                {
                    return bym;
                }
            }

            public override string ToString()
            {
                return BriteTra.Resources.Resource.CreateFishnet_CustomExtent;
            }

            /// <summary>
            /// Every handler attached here is removed in __nbc4142b606ddbf000b649052. Removal works
            /// with a new delegate because delegates compare equal by target and method, so the two
            /// must stay paired or the controls keep firing into a stale source.
            /// </summary>
            public override void __na6e6d93557fd8f8dac766a7b()
            {
                this.dmy.bsr.Click += new EventHandler(byr);
                // The four coordinate controls share one Validated handler, bys.
                this.dmy.brl.Validated += new EventHandler(bys);
                this.dmy.brm.Validated += new EventHandler(bys);
                this.dmy.brk.Validated += new EventHandler(bys);
                this.dmy.brn.Validated += new EventHandler(bys);

                base.__na6e6d93557fd8f8dac766a7b();
            }

            public override void __nbc4142b606ddbf000b649052()
            {
                this.dmy.bsr.Click -= new EventHandler(byr);
                this.dmy.brl.Validated -= new EventHandler(bys);
                this.dmy.brm.Validated -= new EventHandler(bys);
                this.dmy.brk.Validated -= new EventHandler(bys);
                this.dmy.brn.Validated -= new EventHandler(bys);

                base.__nbc4142b606ddbf000b649052();
            }

            /// <summary>
            /// Pushes the stored coordinates into the controls: brl gets XMin, brn YMin, brm XMax
            /// and brk YMax. It then passes all four to bvy.
            /// </summary>
            protected override void __n5caa7590fe6c77b43b244ca8()
            {
                this.dmy.brl.Value = byn;
                this.dmy.brk.Value = byq;
                this.dmy.brm.Value = byp;
                this.dmy.brn.Value = byo;

                this.bvy(byn, byo, byp, byq);
            }

            /// <summary>
            /// Keeps cell count and cell size consistent over the extent height (byq - byo). When
            /// dmy.dmb is set, the count drives the size; otherwise the size drives the count. The
            /// edited value gets an error message when it is out of range, and an empty message
            /// otherwise.
            /// </summary>
            public override void __n31f3e944208936b5ff53cfaf()
            {
                if (this.dmy.dmb)
                {
                    double cellCount = this.dmy.dmc;
                    {
                        // A height of 1000 with a count of 4 gives a size of 250, which is then
                        // clamped to the range of bsd. A count of zero or less yields a size of 0
                        // instead of dividing.
                        double cellSize = cellCount > 0d ? (byq - byo) / cellCount : 0d;

                        this.dmy.dmi = fd.bvy(cellSize, this.dmy.bsd.MinValue, this.dmy.bsd.MaxValue);

                        string countError = string.Empty;
                        // The count is checked against 1..10000 and any message is shown on bse.
                        if (!buj(cellCount, 1, 10000))
                        {
                            countError = string.Format(BriteTra.Resources.Resource.CreateFishnetForm_ValueOutOfRange, 1, 10000);
                        }

                        // The icon padding is set to minus the icon's width, which pulls the error
                        // icon back over the control.
                        this.dmy.btl.SetIconPadding(this.dmy.bse, -this.dmy.btl.Icon.Width);
                        this.dmy.btl.SetError(this.dmy.bse, countError);
                    }
                }
                else
                {
                    double size = this.dmy.dmi;
                    {
                        // The count is the number of whole cells that fit the height. A height of
                        // 1000 with a size of 300 gives floor(3.33) = 3, which is then clamped to
                        // 1..10000.
                        int count = (int)Math.Floor((byq - byo) / size);

                        this.dmy.dmc = (int)fd.bvy(count, 1, 10000);

                        string sizeError = string.Empty;
                        if (bym != null)
                        {
                            double domainXMin, domainXMax, domainYMin, domainYMax;
                            bym.GetDomain(out domainXMin, out domainXMax, out domainYMin, out domainYMax);
                            // The size is validated against the y range of bym's domain, and only
                            // when a spatial reference is known.
                            if (!buj(size, domainYMin, domainYMax))
                            {
                                sizeError = string.Format(BriteTra.Resources.Resource.CreateFishnetForm_ValueOutOfRange, domainYMin, domainYMax);
                            }
                        }

                        this.dmy.btl.SetIconPadding(this.dmy.bsd, -this.dmy.btl.Icon.Width);
                        this.dmy.btl.SetError(this.dmy.bsd, sizeError);
                    }
                }
            }
        }
    }
}
