/*
 * Turns GPX routes, tracks and their points into LINQ to XML elements and reads them back. A route
 * holds route points directly, while a track holds segments that each hold track points. On
 * reading, each container first checks the element with DeserializeChild. It then builds a
 * SchemaDefinition from the first child point if none is set, and creates points that carry
 * sequential IDs and their parents' IDs. A track passes a running point ID and its schema from one
 * segment to the next, so point IDs continue across segments and later segments reuse the first
 * segment's schema.
 */
namespace SoldeVik.GPX {
    
    
    /// <summary>
    /// Mutable holder for the reflected service fields and the attribute lists of one feature type.
    /// A single instance is shared by every point built from it during deserialization.
    /// </summary>
    public class SchemaDefinition {
        
        private FieldInfo[] serviceFields;
        
        private SoldeVik.GPX.GpxAttribute[] mainAttributes;
        
        private SoldeVik.GPX.GpxAttribute[] additionalAttributes;
        
        private SoldeVik.GPX.GpxAttribute[] linkAttributes;
        
        public FieldInfo[] ServiceFields {
            get {
                return this.serviceFields;
            }
            set {
                this.serviceFields = value;
            }
        }
        
        public SoldeVik.GPX.GpxAttribute[] MainAttributes {
            get {
                return this.mainAttributes;
            }
            set {
                this.mainAttributes = value;
            }
        }
        
        public SoldeVik.GPX.GpxAttribute[] AdditionalAttributes {
            get {
                return this.additionalAttributes;
            }
            set {
                this.additionalAttributes = value;
            }
        }
        
        public SoldeVik.GPX.GpxAttribute[] LinkAttributes {
            get {
                return this.linkAttributes;
            }
            set {
                this.linkAttributes = value;
            }
        }
        
        public SoldeVik.GPX.GpxExtension[] Extensions {
            get {
                return this.extensions;
            }
            set {
                this.extensions = value;
            }
        }
        /// <summary>
        /// Unlike the other arrays, which start as null, the extensions list starts empty, so
        /// readers can enumerate it without a null check.
        /// </summary>
        private GpxExtension[] extensions = new GpxExtension[0];
    }

    /// <summary>
    /// Route element whose children are route points, stored as IGeoPoint and written out after the
    /// base element content.
    /// </summary>
    public sealed class GpxRoute : GpxLine, global::IxdaVan.IPointCollection2 {
        
        internal const string Tag = "rte";
        
        private System.Collections.Generic.IList<global::IxdaVan.IGeoPoint> points;
        
        private SchemaDefinition routeSchema;

        public GpxRoute(SchemaDefinition schemaDefinition) : 
                base(schemaDefinition) {
        }

        protected override string ElementTag {
            get {
                string value = "rte";
                return value;
            }
        }

        public override GpxFeatureType FeatureType {
            get {
                return GpxFeatureType.Route;
            }
        }
        
        public System.Collections.Generic.IList<global::IxdaVan.IGeoPoint> Points {
            get {
                return this.points;
            }
            set {
                this.points = value;
            }
        }

        /// <summary>
        /// Appends one child element per point after the content written by the base class; a null
        /// Points list adds no children.
        /// </summary>
        public override System.Xml.Linq.XElement Serialize(
                    System.Xml.Linq.XNamespace ns = null) {
            System.Xml.Linq.XElement value = base.Serialize(ns);
            System.Collections.Generic.IList<global::IxdaVan.IGeoPoint> points = this.Points;
            if ((points != null)) {
                // Points that do not implement IXmlPersistable are dropped here and are silently
                // left out of the output.
                System.Collections.Generic.IEnumerable<global::IxdaVan.IXmlPersistable> points2 = System.Linq.Enumerable.OfType<global::IxdaVan.IXmlPersistable>(points);
                System.Collections.Generic.IEnumerable<System.Xml.Linq.XElement> points3 = System.Linq.Enumerable.Select(points2, 
                            (p => p.Serialize(ns)));
                value.Add(points3);
            }
            return value;
        }

        /// <summary>
        /// A null element, or one that DeserializeChild rejects for this tag, leaves the route
        /// unchanged.
        /// </summary>
        public override void Deserialize(System.Xml.Linq.XElement element) {
            if ((element == null)) {
                return;
            }
            if ((global::IxdaVan.XElementExtensions.DeserializeChild(element, this.ElementTag) == false)) {
                return;
            }
            base.Deserialize(element);
            System.Collections.Generic.IEnumerable<System.Xml.Linq.XElement> points = global::IxdaVan.XElementExtensions.ChildrenNamed(element, "rtept");
            // Point IDs run from InitialPointID + 1 upward in document order; with InitialPointID
            // 0 and three rtept children, the IDs are 1, 2 and 3.
            int baseID = (this.InitialPointID + 1);
            // The schema is derived once from the first rtept element and then shared by every
            // point; an already assigned RouteSchema is kept.
            if ((this.RouteSchema == null)) {
                this.RouteSchema = global::IxdaVan.GpxSchemaBuilder.BuildSchema(System.Linq.Enumerable.FirstOrDefault(points), global::SoldeVik.GPX.GpxFeatureType.RoutePoint);
            }
            // The index overload of Select supplies i, and ToList forces the whole projection
            // right away, so every point is built and deserialized before the description length
            // is computed.
            System.Collections.Generic.List<GpxRoutePoint> points2 = System.Linq.Enumerable.ToList(System.Linq.Enumerable.Select(points, (n, i) => {
                    GpxRoutePoint point = new GpxRoutePoint(this.RouteSchema);
                    point.ID = (baseID + i);
                    point.RouteID = this.ID;
                    point.Deserialize(n);
                    return point;
                }));
            // Checking for a first point also keeps Max from running on an empty list, where it
            // would throw; otherwise the first point's Description attribute length is set to the
            // longest description among all points.
            GpxRoutePoint first = System.Linq.Enumerable.FirstOrDefault(points2);
            if ((first != null)) {
                first.SetAttributeLength(GpxFeature.CommonAttributeNames.Description, System.Linq.Enumerable.Max(points2, (x => x.Description.Length)));
            }
            // The list is copied into a new List of IGeoPoint, so Points does not share storage
            // with the list of concrete points.
            this.Points = System.Linq.Enumerable.ToList<global::IxdaVan.IGeoPoint>(points2);
        }
        
        internal SchemaDefinition RouteSchema {
            get {
                return this.routeSchema;
            }
            set {
                this.routeSchema = value;
            }
        }
    }

    public class GpxRoutePoint : GpxPoint {
        
        internal const string Tag = "rtept";
        
        private int routeID;
        
        /// <summary>
        /// Names the service fields in the same order that ServiceValues returns and reads them.
        /// </summary>
        public static string[] ServiceFieldNames = new string[] {
                "RouteID"};

        public GpxRoutePoint(SchemaDefinition schemaDefinition) : 
                base(schemaDefinition) {
        }

        protected override string ElementTag {
            get {
                string value = "rtept";
                return value;
            }
        }

        public override GpxFeatureType FeatureType {
            get {
                return GpxFeatureType.RoutePoint;
            }
        }
        
        public int RouteID {
            get {
                return this.routeID;
            }
            set {
                this.routeID = value;
            }
        }
        
        /// <summary>
        /// Exposes RouteID as a one-element array so it can be written and read like the other
        /// service fields.
        /// </summary>
        public override object[] ServiceValues {
            get {
                object[] value = new object[] {
                        this.RouteID};
                return value;
            }
            set {
                // An array that is null, or whose length differs from ServiceFields.Length, is
                // ignored as a whole, and no field changes.
                if (((value == null) 
                            || (value.Length != this.ServiceFields.Length))) {
                    return;
                }
                // A value that Convert.ToInt32 cannot handle, such as "abc", is swallowed and
                // leaves RouteID as it was; a null entry is skipped; a double is rounded to the
                // nearest integer, with ties going to even, so 2.5 becomes 2.
                try {
                    if ((value[0] != null)) {
                        this.RouteID = System.Convert.ToInt32(value[0]);
                    }
                }
                catch {
                }
            }
        }
    }

    /// <summary>
    /// Track element whose children are track segments; each segment holds its own track points.
    /// </summary>
    public sealed class GpxTrack : GpxLine, global::IxdaVan.ISegmentCollection2 {
        
        internal const string Tag = "trk";
        
        private System.Collections.Generic.IList<global::IxdaVan.ISegment2> segments;
        
        private SchemaDefinition trackSchema;

        public GpxTrack(SchemaDefinition schemaDefinition) : 
                base(schemaDefinition) {
        }

        protected override string ElementTag {
            get {
                string value = "trk";
                return value;
            }
        }

        public override GpxFeatureType FeatureType {
            get {
                return GpxFeatureType.Track;
            }
        }
        
        public System.Collections.Generic.IList<global::IxdaVan.ISegment2> Segments {
            get {
                return this.segments;
            }
            set {
                this.segments = value;
            }
        }

        /// <summary>
        /// Appends one trkseg element per segment that implements IXmlPersistable; a null Segments
        /// list adds no children.
        /// </summary>
        public override System.Xml.Linq.XElement Serialize(
                    System.Xml.Linq.XNamespace ns = null) {
            System.Xml.Linq.XElement value = base.Serialize(ns);
            System.Collections.Generic.IList<global::IxdaVan.ISegment2> segments = this.Segments;
            if ((segments != null)) {
                System.Collections.Generic.IEnumerable<global::IxdaVan.IXmlPersistable> segments2 = System.Linq.Enumerable.OfType<global::IxdaVan.IXmlPersistable>(segments);
                System.Collections.Generic.IEnumerable<System.Xml.Linq.XElement> elements = System.Linq.Enumerable.Select(segments2, 
                            (x => x.Serialize(ns)));
                value.Add(elements);
            }
            return value;
        }

        public override void Deserialize(System.Xml.Linq.XElement element) {
            if ((element == null)) {
                return;
            }
            if ((global::IxdaVan.XElementExtensions.DeserializeChild(element, this.ElementTag) == false)) {
                return;
            }
            base.Deserialize(element);
            // Running ID that the segment lambda captures; it advances by each segment's point
            // count, so numbering carries on from one segment to the next.
            int pointID = InitialPointID;
            // ToList enumerates the Select in document order, which the mutation of pointID and
            // TrackSchema inside the lambda depends on; a deferred or reordered enumeration would
            // give wrong IDs.
            this.Segments = System.Linq.Enumerable.ToList<global::IxdaVan.ISegment2>(System.Linq.Enumerable.Select(global::IxdaVan.XElementExtensions.ChildrenNamed(element, "trkseg"), 
                            (e, i) => {
                                global::SoldeVik.GPX.GpxTrackSegment segment = new GpxTrackSegment();
                                // Segment IDs are 1-based positions among the trkseg children.
                                segment.ID = (i + 1);
                                segment.TrackID = this.ID;
                                // With InitialPointID 0, a first segment of 3 points gets IDs 1 to
                                // 3, pointID becomes 3, and a second segment's points start at 4.
                                segment.InitialPointID = pointID;
                                // The first segment receives a null schema and builds its own from
                                // its first trkpt; the check below then keeps that schema, so
                                // later segments are handed it.
                                segment.SegmentSchema = this.TrackSchema;
                                segment.Deserialize(e);
                                pointID = (pointID + segment.Points.Count);
                                if ((this.TrackSchema == null)) {
                                    this.TrackSchema = segment.SegmentSchema;
                                }
                                return segment;
                            }));
        }
        
        internal SchemaDefinition TrackSchema {
            get {
                return this.trackSchema;
            }
            set {
                this.trackSchema = value;
            }
        }
    }
    
    /// <summary>
    /// One trkseg element. Its ID, TrackID and InitialPointID are set by the owning track before
    /// Deserialize runs, because the point IDs are derived from them.
    /// </summary>
    public sealed class GpxTrackSegment : global::IxdaVan.IXmlPersistable, global::IxdaVan.ISegment2 {
        
        internal const string Tag = "trkseg";
        
        private int id;
        
        private int trackID;
        
        private System.Collections.Generic.IList<global::IxdaVan.IGeoPoint> points;
        
        private SchemaDefinition segmentSchema;
        
        private int initialPointID;
        
        public int ID {
            get {
                return this.id;
            }
            set {
                this.id = value;
            }
        }
        
        public int TrackID {
            get {
                return this.trackID;
            }
            set {
                this.trackID = value;
            }
        }
        
        public System.Collections.Generic.IList<global::IxdaVan.IGeoPoint> Points {
            get {
                return this.points;
            }
            set {
                this.points = value;
            }
        }

        /// <summary>
        /// The trkseg element itself comes from GpxSchemaBuilder.CreateElement; ns is passed only
        /// to the point serializers.
        /// </summary>
        public System.Xml.Linq.XElement Serialize(
                    System.Xml.Linq.XNamespace ns = null) {
            System.Xml.Linq.XElement value = global::IxdaVan.GpxSchemaBuilder.CreateElement("trkseg");
            System.Collections.Generic.IList<global::IxdaVan.IGeoPoint> points = this.Points;
            if ((points != null)) {
                System.Collections.Generic.IEnumerable<global::IxdaVan.IXmlPersistable> points2 = System.Linq.Enumerable.OfType<global::IxdaVan.IXmlPersistable>(points);
                System.Collections.Generic.IEnumerable<System.Xml.Linq.XElement> elements = System.Linq.Enumerable.Select(points2, 
                            (p => p.Serialize(ns)));
                value.Add(elements);
            }
            return value;
        }

        /// <summary>
        /// A null element, or a rejected trkseg element, leaves the points unchanged and Points
        /// stays as it was.
        /// </summary>
        public void Deserialize(System.Xml.Linq.XElement element) {
            if ((element == null)) {
                return;
            }
            if ((global::IxdaVan.XElementExtensions.DeserializeChild(element, "trkseg") == false)) {
                return;
            }
            System.Collections.Generic.IEnumerable<System.Xml.Linq.XElement> points = global::IxdaVan.XElementExtensions.ChildrenNamed(element, "trkpt");
            // The schema is built from the first trkpt only when the track did not supply one.
            if ((this.SegmentSchema == null)) {
                this.SegmentSchema = global::IxdaVan.GpxSchemaBuilder.BuildSchema(System.Linq.Enumerable.FirstOrDefault(points), GpxFeatureType.TrackPoint);
            }
            System.Collections.Generic.List<GpxTrackPoint> points2 = System.Linq.Enumerable.ToList(System.Linq.Enumerable.Select(points, (n, i) => {
                    global::SoldeVik.GPX.GpxTrackPoint point = new GpxTrackPoint(this.SegmentSchema);
                    // Point IDs are InitialPointID plus the 1-based position, so they continue on
                    // from the previous segment's last ID.
                    point.ID = (this.InitialPointID + (i + 1));
                    point.SegmentID = this.ID;
                    point.TrackID = this.TrackID;
                    point.Deserialize(n);
                    return point;
                }));
            // The first-point check guards Max against an empty list, and the widened Description
            // length is stored on the first point only.
            GpxTrackPoint first = System.Linq.Enumerable.FirstOrDefault(points2);
            if ((first != null)) {
                first.SetAttributeLength(GpxFeature.CommonAttributeNames.Description, System.Linq.Enumerable.Max(points2, (x => x.Description.Length)));
            }
            this.Points = System.Linq.Enumerable.ToList<global::IxdaVan.IGeoPoint>(points2);
        }
        
        internal SchemaDefinition SegmentSchema {
            get {
                return this.segmentSchema;
            }
            set {
                this.segmentSchema = value;
            }
        }
        
        /// <summary>
        /// Number of track points that come before this segment in the track; it is set by the
        /// track before Deserialize.
        /// </summary>
        public int InitialPointID {
            get {
                return this.initialPointID;
            }
            set {
                this.initialPointID = value;
            }
        }
    }
    
    public class GpxTrackPoint : GpxPoint {
        
        internal const string Tag = "trkpt";
        
        private int segmentID;
        
        private int trackID;
        
        /// <summary>
        /// Field order here, TrackID then SegmentID, matches the order of the arrays used by
        /// ServiceValues.
        /// </summary>
        public static string[] ServiceFieldNames = new string[] {
                "TrackID",
                "SegmentID"};

        public GpxTrackPoint(SchemaDefinition schemaDefinition) : 
                base(schemaDefinition) {
        }

        protected override string ElementTag {
            get {
                string value = "trkpt";
                return value;
            }
        }

        public override GpxFeatureType FeatureType {
            get {
                return GpxFeatureType.TrackPoint;
            }
        }
        
        public int SegmentID {
            get {
                return this.segmentID;
            }
            set {
                this.segmentID = value;
            }
        }
        
        public int TrackID {
            get {
                return this.trackID;
            }
            set {
                this.trackID = value;
            }
        }
        
        /// <summary>
        /// The getter returns TrackID and then SegmentID, in ServiceFieldNames order.
        /// </summary>
        public override object[] ServiceValues {
            get {
                object[] value = new object[] {
                        this.TrackID,
                        this.SegmentID};
                return value;
            }
            // The setter needs an array exactly as long as ServiceFields; otherwise nothing is
            // assigned.
            set {
                if (((value == null) 
                            || (value.Length != this.ServiceFields.Length))) {
                    return;
                }
                try {
                    if ((value[0] != null)) {
                        this.TrackID = System.Convert.ToInt32(value[0]);
                    }
                }
                catch {
                }
                // Each field converts inside its own try, so for an input of { 7, "x" } TrackID
                // becomes 7 and SegmentID keeps its old value.
                try {
                    if ((value[1] != null)) {
                        this.SegmentID = System.Convert.ToInt32(value[1]);
                    }
                }
                catch {
                }
            }
        }
    }
    
    /// <summary>
    /// Standalone wpt point; it adds no service fields of its own and only fixes the tag and
    /// feature type.
    /// </summary>
    public class GpxWayPoint : GpxPoint {
        
        internal const string Tag = "wpt";

        public GpxWayPoint(SchemaDefinition schemaDefinition) : 
                base(schemaDefinition) {
        }

        protected override string ElementTag {
            get {
                string value = "wpt";
                return value;
            }
        }

        public override GpxFeatureType FeatureType {
            get {
                return GpxFeatureType.WayPoint;
            }
        }
    }
}
