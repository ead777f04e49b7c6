/*
 * Copies the map graphics that match the output feature class's shape type into that feature class
 * as new rows. All the work happens in DoFinish, since DoOperate ignores individual input rows.
 * For each element, from every graphics container or only the selected ones, the geometry is
 * cloned and projected to the output spatial reference. Its true curves are then replaced by
 * straight segments before the shape is written. An optional sequential id and the element's text
 * are stored before the row buffer is inserted through the inherited cursor.
 */
using System;
using System.Linq;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using SoldeVik.Common;
using SoldeVik.Common.Converters;
using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.Tools;
using BriteTra.Resources;

namespace IxdaVan
{
    /// <summary>
    /// GraphicsSaver keeps the converter with its concrete type, so DoFinish can read the graphics
    /// settings that the base RowWriter does not expose.
    /// </summary>
    internal sealed class GraphicsSaverWorker : AttributeTableOutput.RowWriter
    {
        public readonly GraphicsSaverConverter GraphicsSaver;

        public GraphicsSaverWorker(GraphicsSaverConverter converter) : base(converter)
        {
            GraphicsSaver = converter;
        }

        /// <summary>
        /// Works in place on the geometry it is given, so the caller must pass its own copy.
        /// Geometries that are not segment collections, such as points, are left as they are.
        /// </summary>
        private void DensifyCurves(IGeometry geometry, TrackCancelHelper tracker)
        {
            ISegmentCollection segments = geometry as ISegmentCollection;
            if (segments == null)
                return;

            IGeometryBridge bridge = (IGeometryBridge) GeometryUtils.GetGeometryEnvironment();
            int segmentCount = segments.SegmentCount;

            for (int index = 0; index < segmentCount; index++)
            {
                ISegment segment = segments.get_Segment(index);
                // Only Bezier, circular and elliptic segments are replaced; straight segments are
                // kept unchanged.
                if (segment is IBezierCurve || segment is ICircularArc || segment is IEllipticArc)
                {
                    // The clone gives the temporary polyline its own segment, apart from the one
                    // being replaced in the original collection.
                    segment = GeometryUtils.Clone<ISegment>(segment);

                    ISegmentCollection densified = new PolylineClass { SpatialReference = segment.SpatialReference };
                    object before = Type.Missing;
                    object after = Type.Missing;
                    densified.AddSegment(segment, ref before, ref after);
                    ((IPolycurve) densified).Densify(-1.0, -1.0);

                    ISegment[] parts = Enumerable.ToArray(Enumerable.Select(Enumerable.Range(0, densified.SegmentCount), i => densified.get_Segment(i)));
                    // Swaps the single curved segment at index for every straight segment produced
                    // by Densify, which makes the collection longer.
                    bridge.ReplaceSegments(segments, index, 1, ref parts);

                    // Skips past the new segments and extends the limit to match, so the loop goes
                    // on with the next original segment. Example: with 5 segments, an arc at index
                    // 1 densified into 8 pieces moves index to 8 (9 after ++) and segmentCount to
                    // 12, leaving the old segments 2 to 4 at 9 to 11.
                    index += densified.SegmentCount - 1;
                    segmentCount += densified.SegmentCount - 1;
                }

                tracker.VerifyCancellation<UserCancelException>();
            }
        }

        /// <summary>
        /// Left empty because rows are produced from graphics in DoFinish, not from input rows.
        /// </summary>
        protected override void DoOperate(IRow row, TrackCancelHelper tracker)
        {
        }

        protected override void DoFinish(TrackCancelHelper trackCancelHelper)
        {
            trackCancelHelper.HideStepProgressor();

            esriGeometryType shapeType = (GraphicsSaver.OutputTable as IFeatureClass).ShapeType;
            ISpatialReference spatialReference = ((IGeoDataset) GraphicsSaver.OutputTable).SpatialReference;

            IGraphicsContainer[] containers = GraphicsSaver.GraphicsContainers;
            int idFieldIndex = GraphicsSaver.IdFieldIndex;
            int textFieldIndex = GraphicsSaver.TextFieldIndex;
            bool useSelection = GraphicsSaver.UseSelection;
            int featureIndex = 0;

            trackCancelHelper.MaxRange = GraphicsSaver.ElementCount;
            if (GraphicsSaver.DeleteGraphics)
            {
                // When graphics are to be deleted, the range is doubled, so this loop's steps fill
                // at most half the bar.
                trackCancelHelper.MaxRange *= 2;
            }

            foreach (IGraphicsContainer container in containers)
            {
                trackCancelHelper.VerifyCancellation<UserCancelException>();

                // The element list is materialized with ToList before any rows are inserted, and
                // groups are expanded by EnumerateGroups.
                foreach (IElement item in Enumerable.ToList(LayerUtils.EnumerateGroups(useSelection ? LayerUtils.GetSelectedElements(container) : LayerUtils.GetElements(container))))
                {
                    IGeometry geometry = item.Geometry;
                    if (GeometryUtils.IsNullOrEmpty(geometry))
                    {
                        continue;
                    }
                    // An element whose geometry type differs from the feature class shape type is
                    // skipped without a progress step, so Position can end below ElementCount.
                    if (geometry.GeometryType != shapeType)
                    {
                        continue;
                    }

                    trackCancelHelper.Step();
                    // The message is refreshed only at positions 100, 200, 300 and so on, to keep
                    // UI updates rare.
                    if (trackCancelHelper.Position % 100 == 0)
                    {
                        trackCancelHelper.Message = string.Format(Resource.Msg_ExtractingFeatures, trackCancelHelper.Position, GraphicsSaver.ElementCount);
                    }
                    trackCancelHelper.VerifyCancellation<UserCancelException>();

                    // Projecting a clone keeps the element's own geometry unchanged, and
                    // DensifyCurves then edits this clone.
                    geometry = GeometryUtils.CloneAndProject<IGeometry>(geometry, spatialReference);
                    trackCancelHelper.VerifyCancellation<UserCancelException>();

                    DensifyCurves(geometry, trackCancelHelper);
                    trackCancelHelper.VerifyCancellation<UserCancelException>();

                    WriteShape(geometry);

                    if (idFieldIndex >= 0)
                    {
                        // Ids start at 0 and keep counting across all containers. Only written
                        // rows take a number, so skipped elements leave no gaps.
                        SetRowValue(idFieldIndex, featureIndex++);
                    }
                    if (textFieldIndex >= 0)
                    {
                        // Non-text elements get null in the text field. Any exception from setting
                        // the value is swallowed, so the row is still inserted.
                        ITextElement textElement = item as ITextElement;
                        try
                        {
                            if (textElement != null)
                            {
                                SetRowValue(textFieldIndex, textElement.Text);
                            }
                            else
                            {
                                SetRowValue(textFieldIndex, null);
                            }
                        }
                        catch
                        {
                        }
                    }

                    trackCancelHelper.VerifyCancellation<UserCancelException>();
                    // RowBuffer is reused for every element, so each field written above is
                    // overwritten for the next insert.
                    Cursor.InsertRow(RowBuffer);
                }
            }
        }
    }
}
