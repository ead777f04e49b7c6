/*
 * Runs a compound filter over a main feature class: attribute conditions become a where clause,
 * nested composites are evaluated recursively, and spatial conditions are tested against quad
 * trees built over the other data sources. Sub-expressions are grouped by data source path through
 * Add, and the position of each path among the dictionary keys must match its segment in Text.
 * Execute first checks the license and then calls Evaluate, which fills resultIds and combines
 * each partial result with the single And/Or operator. BuildQuadTrees fills quadTrees,
 * featureClasses, intersectingDataSources and projectedDataSources, which
 * SatisfiesSpatialExpression and GetPredeterminedResult then read; geometryCache lives as long as
 * the instance.
 */
using System;



using ESRI.ArcGIS.Carto;



using ESRI.ArcGIS.Geometry;


using ESRI.ArcGIS.Geodatabase;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using SoldeVik.Algorithms.Core;
using SoldeVik.Algorithms.ArcGIS;
using SoldeVik.Common.Licensing;
using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Core.Utilities;
using IxdaVan;

namespace SoldeVik.IxdaVan.Tools.FindExistingLocations {
/// <summary>
/// Node of an expression tree whose children are joined by one logical operator; a child may itself
/// be a composite, which gives nesting.
/// </summary>
public class XtSqlCompositeExpression : XtSqlExpression {
/// <summary>
/// Running result of Evaluate. It starts as the attribute selection on the main source and is
/// narrowed or widened by CombineResult.
/// </summary>
private SortedSet<int> resultIds;
private SpheroidDistance spheroidDistance;
private string mainDataSourcePath;
private IFeatureLayer mainFeatureLayer;
private IFeatureClass mainFeatureClass;
private bool useSelection;
private string text;
/// <summary>
/// Set only for point feature classes in Evaluate; otherwise it stays 0 when
/// SatisfiesSpatialExpression passes it to EnvelopeHelpers.WithDefaultSize.
/// </summary>
private double defaultExtentSize;
/// <summary>
/// Main class extent, tested against each quad tree rectangle to fill intersectingDataSources.
/// </summary>
private XtRectangle mainExtent;
private XtSqlLogicalOperators logicalOperator;
private ISpatialReference spatialReference;
/// <summary>
/// Same separator character as the literal that BuildText writes between per-source segments and
/// that the splitting code looks for.
/// </summary>
private const string ExpressionSeparator ="\b";
/// <summary>
/// Layer in serialized form, so that MainFeatureLayer can rebuild the layer on first use.
/// </summary>
private readonly byte[] serializedFeatureLayer;
/// <summary>
/// Chains to the path constructor, which sets the operator and main path, then stores the layer as
/// bytes and the selection flag. With useSelection, only features already selected in the layer are
/// candidates.
/// </summary>
public XtSqlCompositeExpression(IFeatureLayer featureLayer,

																			bool useSelection =false,

																			XtSqlLogicalOperators logicalOp = XtSqlLogicalOperators.And)


: this(XtGpUtilities.GetDataSourceFullPath(featureLayer as IDataLayer), logicalOp)
{

this.mainDataSourcePath = XtGpUtilities.GetDataSourceFullPath(featureLayer as IDataLayer);


this.serializedFeatureLayer = SqlOperatorLookup.SerializeFeatureLayer(featureLayer);

this.useSelection = useSelection;
}

/// <summary>
/// Children keyed by their DataSourcePath. BuildText, GetMainExpressionText and BuildQuadTrees all
/// map a key's enumeration position to a Text segment, so the keys must not change between
/// BuildText and the later splits.
/// </summary>
private Dictionary<string, List<XtSqlExpression>> expressionsByDataSource =new Dictionary<string, List<XtSqlExpression>>();
/// <summary>
/// One quad tree of feature envelopes per other data source, in the main spatial reference. A
/// source with an empty extent gets no tree.
/// </summary>
private Dictionary<string, QuadTree<BoundsInfo>> quadTrees = new Dictionary<string, QuadTree<BoundsInfo>>();
/// <summary>
/// Feature class opened for each quad tree path. SatisfiesSpatialExpression uses it to fetch the
/// geometries behind quad tree hits.
/// </summary>
private Dictionary<string, IFeatureClass> featureClasses =new Dictionary<string, IFeatureClass>();
/// <summary>
/// Per feature class, OID to shape. A geometry is read once and reused for every main feature that
/// hits it.
/// </summary>
private Dictionary<IFeatureClass, Dictionary<int, IGeometry>> geometryCache =new Dictionary<IFeatureClass, Dictionary<int, IGeometry>>();
/// <summary>
/// Other sources whose bounds meet the main extent. Sources that are not listed here get the gap
/// offset in SatisfiesSpatialExpression and may get a fixed answer from GetPredeterminedResult.
/// </summary>
private HashSet<string> intersectingDataSources =new HashSet<string>();
/// <summary>
/// Sources whose coordinate system differs from the main one, ignoring the vertical part. Their
/// envelopes and geometries are projected before use.
/// </summary>
private HashSet<string> projectedDataSources =new HashSet<string>();
/// <summary>
/// Builds a composite with no layer: the base text is empty until BuildText runs, and
/// serializedFeatureLayer stays null.
/// </summary>
public XtSqlCompositeExpression(string mainDataSource,

							XtSqlLogicalOperators logicalOp = XtSqlLogicalOperators.And)


: base(string.Empty)
{
this.mainDataSourcePath = mainDataSource;



this.logicalOperator = logicalOp;
}

/// <summary>
/// Lazily deserializes the layer once and then returns the cached instance.
/// </summary>
private IFeatureLayer MainFeatureLayer
{
get
{
IFeatureLayer featureLayer=this.mainFeatureLayer;



if (featureLayer==null)


featureLayer = this.mainFeatureLayer = SqlOperatorLookup.DeserializeFeatureLayer(this.serializedFeatureLayer);
return featureLayer;
}
}
/// <summary>
/// Evaluation only starts after the license checks below pass. A null from Evaluate is returned as
/// an empty sequence.
/// </summary>
public override IEnumerable<int> Execute(CancellationToken cancellationToken)
{
// A license bound to a host must report a host ID equal to this machine's code, or evaluation
// stops.
if (License.TimeLimitedLicense.Lic.NeedHostID)
{
int? hostId=License.TimeLimitedLicense.Lic.HostID;


if (!hostId.HasValue || hostId.Value != MachineIdentity.MachineCode)


throw new NullRefFault080();
}
switch (License.TimeLimitedLicense.Lic.UsageType)
{
case ObriNo.Licensing.Core.LicenseUsageType.Perpetual:
case ObriNo.Licensing.Core.LicenseUsageType.Trial:
// Perpetual and trial licenses are valid in a window [start, end]. The window begins at the latest
// of the protection date, creation date and activation date, and ends at the earliest limit that
// applies.
DateTime creationDate =License.TimeLimitedLicense.Lic.ProtectionData.ProtectionDate??new DateTime(1, 1, 1);


DateTime start=DateTime.MinValue;
DateTime end=DateTime.MaxValue;

if (start<creationDate)
start = creationDate;


if (License.TimeLimitedLicense.Lic.CreationDate.HasValue && start<License.TimeLimitedLicense.Lic.CreationDate.Value)


start = License.TimeLimitedLicense.Lic.CreationDate.Value;


if (License.TimeLimitedLicense.Lic.ActivationDate.HasValue)

{

if (start<License.TimeLimitedLicense.Lic.ActivationDate.Value)

start = License.TimeLimitedLicense.Lic.ActivationDate.Value;

// With an activation limit of 30, end becomes the activation date plus 30 days unless an earlier
// bound already applies.
if (License.TimeLimitedLicense.Lic.ActivationLimit.HasValue && License.TimeLimitedLicense.Lic.ActivationLimit.Value>0 &&

end>License.TimeLimitedLicense.Lic.ActivationDate.Value.AddDays(License.TimeLimitedLicense.Lic.ActivationLimit.Value))


end = License.TimeLimitedLicense.Lic.ActivationDate.Value.AddDays(License.TimeLimitedLicense.Lic.ActivationLimit.Value);

}

if (License.TimeLimitedLicense.Lic.ExpirationDate.HasValue &&

License.TimeLimitedLicense.Lic.UseExpirationDate &&end>License.TimeLimitedLicense.Lic.ExpirationDate.Value)


end = License.TimeLimitedLicense.Lic.ExpirationDate.Value;

// The day limit counts from the protection date (creationDate), not from activation.
if (License.TimeLimitedLicense.Lic.DayLimit.HasValue &&

License.TimeLimitedLicense.Lic.DayLimit.Value>0 &&end>creationDate.AddDays(License.TimeLimitedLicense.Lic.DayLimit.Value))

end = creationDate.AddDays(License.TimeLimitedLicense.Lic.DayLimit.Value);


// Now is compared in UTC, and a start lying up to one day after the current time is still
// accepted.
TimeSpan threshold=new TimeSpan(1, 0, 0, 0);
DateTime now=DateTime.Now;

DateTime nowUtc=now.ToUniversalTime();

if (start>nowUtc+threshold || nowUtc>end)


throw new InvalidOperationException();
if (License.TimeLimitedLicense.Lic.UsageType==ObriNo.Licensing.Core.LicenseUsageType.None)


throw new OutOfMemoryException();
break;
case ObriNo.Licensing.Core.LicenseUsageType.Subscription:
{
// A subscription with no remaining days falls back to the extra days. If neither is positive,
// evaluation stops; a null day count passes.
TimeSpan? days=License.TimeLimitedLicense.Lic.DaysLeftByUsageType;

if (days.HasValue && days.Value.TotalSeconds<=0)
{
days = License.TimeLimitedLicense.Lic.ExtraDaysLeftByUsageType;

if (!days.HasValue || days.Value.TotalSeconds<=0)

throw new InvalidOpFault081();

}
break;
}
case ObriNo.Licensing.Core.LicenseUsageType.None:

throw new OutOfMemoryException();
default:
throw new MemberAccessException();
}


IEnumerable<int> enumerable=Evaluate(cancellationToken);
return enumerable??Enumerable.Empty<int>();
}
/// <summary>
/// The order of steps matters: Text must exist before the main where clause and the quad tree
/// queries are taken from it, and the main class and spatial reference must be set before the trees
/// are built and spatial tests run.
/// </summary>
private SortedSet<int> Evaluate(CancellationToken cancellationToken)
{
cancellationToken.ThrowIfCancellationRequested();

this.BuildText();

string expression=this.GetMainExpressionText();

// A null filter means the main source has no attribute condition, so the selection returns every
// candidate.
IQueryFilter selectionFilter = null;
if (!string.IsNullOrEmpty(expression))
selectionFilter = new QueryFilterClass
{ WhereClause = expression };


this.mainFeatureClass = this.MainFeatureLayer != null ? this.MainFeatureLayer.FeatureClass : XtGpUtilities.GpUtilities.OpenFeatureClassFromString(this.mainDataSourcePath);

this.spatialReference = (this.mainFeatureClass as IGeoDataset).SpatialReference;

cancellationToken.ThrowIfCancellationRequested();

IDisplayTable displayTable = this.MainFeatureLayer as IDisplayTable;

// With useSelection, the query runs inside the layer's current selection; otherwise it runs over
// the layer's whole display table.
ISelectionSet mainDataSourceSelection =this.useSelection
? displayTable.DisplaySelectionSet.Select(selectionFilter, esriSelectionType.esriSelectionTypeIDSet, esriSelectionOption.esriSelectionOptionNormal, null)
: displayTable.SelectDisplayTable(selectionFilter, esriSelectionType.esriSelectionTypeIDSet, esriSelectionOption.esriSelectionOptionNormal, null);

this.resultIds = new SortedSet<int>(mainDataSourceSelection.IDs.AsEnumerable());

this.spheroidDistance = new SpheroidDistance(this.spatialReference, true);


IEnvelope extent=((IGeoDataset)this.mainFeatureClass).Extent;


// An empty main extent cannot hold features, so the result is empty.
if (extent.IsEmpty)
return new SortedSet<int>();



this.mainExtent = GeometryHelper.EnvelopeToRectangle(extent);
if (this.HasSpatialExpressions())
this.BuildQuadTrees(cancellationToken);

cancellationToken.ThrowIfCancellationRequested();

// Sets the default envelope size for point queries. For a 1000 by 500 extent with 100 features: 4
// * max(5, 10) = 40. A zero result falls back to 0.04.
if (this.mainFeatureClass.ShapeType == esriGeometryType.esriGeometryPoint)
{
int srcFeatureCount =this.mainFeatureClass.FeatureCount(null);

this.defaultExtentSize = 4 * Math.Max(extent.Height / srcFeatureCount, extent.Width / srcFeatureCount);
if (this.defaultExtentSize == 0)
this.defaultExtentSize = 0.04;
}

// With no attribute filter, resultIds holds all candidates, so a union under Or would keep
// everything; intersecting instead leaves exactly the nested matches.
SortedSet<int> nestedIds =this.EvaluateNestedExpressions(cancellationToken);

this.CombineResult(nestedIds, selectionFilter == null);

cancellationToken.ThrowIfCancellationRequested();

// Under Or, a feature rejected by the attribute filter can still pass through a spatial condition.
// Spatial tests therefore run on every candidate, and their matches are added by union.
if (selectionFilter != null && this.logicalOperator == XtSqlLogicalOperators.Or)
{
ISelectionSet allFeatures = this.useSelection
? ((IDisplayTable)this.MainFeatureLayer).DisplaySelectionSet
: this.mainFeatureClass.Select(null, esriSelectionType.esriSelectionTypeIDSet, esriSelectionOption.esriSelectionOptionNormal, null);

SortedSet<int> candidateIds = new SortedSet<int>(allFeatures.IDs.AsEnumerable());

SortedSet<int> spatialIds = this.EvaluateSpatialExpressions(candidateIds, cancellationToken);

this.CombineResult(spatialIds, false);
}
else
{
// Otherwise spatial tests only refine the current result. If there is neither an attribute filter
// nor a nested result, resultIds is the full candidate set, so intersecting keeps just the spatial
// matches.
SortedSet<int> spatialIds = this.EvaluateSpatialExpressions(this.resultIds, cancellationToken);

this.CombineResult(spatialIds, selectionFilter == null && nestedIds == null);
}

cancellationToken.ThrowIfCancellationRequested();

return this.resultIds;
}

/// <summary>
/// A null set means the category had no expressions and leaves the result untouched. And always
/// intersects; Or unions unless intersect is forced.
/// </summary>
private void CombineResult(SortedSet<int> featureIds, bool intersect)
{
if (featureIds == null)
return;

if (this.logicalOperator == XtSqlLogicalOperators.And || intersect)
this.resultIds.IntersectWith(featureIds);

else
this.resultIds.UnionWith(featureIds);
}





/// <summary>
/// Returns the Text segment at the main path's key position. With keys [A, Main], position 1 gives
/// the second segment. The path match ignores case, and the result is empty when the main path has
/// no expressions.
/// </summary>
private string GetMainExpressionText()
{

bool foundMatch = false;
int textIndex = 0;

string[] expressionTexts =this.Text.Split("\x08"[0]);



foreach (string path in this.expressionsByDataSource.Keys)

if (string.Compare(path, this.mainDataSourcePath, true) == 0)

{

foundMatch = true;
break;
}

else
textIndex++;


if (!foundMatch)

return string.Empty;
return expressionTexts [textIndex];
}
/// <summary>
/// Answers for the main data source: it is true when any expression under the main path reports a
/// spatial part for that path, which recurses into nested composites.
/// </summary>
public override bool SpatialExpressionPresent(string dataSourcePath)
{

return this.expressionsByDataSource.TryGetValue(this.mainDataSourcePath, out List<XtSqlExpression> expressions) && expressions.Any(this.ContainsSpatialExpression);
}

/// <summary>
/// Only composites listed under the main path are evaluated, each with its own state, and their
/// sets are joined with this operator. The method returns null when there are none; a returned set
/// may be empty.
/// </summary>
private SortedSet<int> EvaluateNestedExpressions(CancellationToken cancellationToken)
{
if (!this.HasNestedExpressions())
return null;


SortedSet<int> featureIds =null;
foreach (XtSqlExpression expression in this.expressionsByDataSource [this.mainDataSourcePath])
{

cancellationToken.ThrowIfCancellationRequested();
XtSqlCompositeExpression compositeExpression =expression as XtSqlCompositeExpression;

if (compositeExpression==null)
continue;
SortedSet<int> innerFeatureIds =compositeExpression.Evaluate(cancellationToken);

if (innerFeatureIds == null)
continue;
if (featureIds == null)

featureIds = innerFeatureIds;

else if (this.logicalOperator == XtSqlLogicalOperators.And)


featureIds.IntersectWith(innerFeatureIds);
else featureIds.UnionWith(innerFeatureIds);
}

if (featureIds!=null)


return featureIds;
return new SortedSet<int>();
}
/// <summary>
/// The method returns null when there are no spatial expressions, so CombineResult skips the step.
/// Otherwise it returns the candidate IDs whose feature satisfies the spatial conditions.
/// </summary>
private SortedSet<int> EvaluateSpatialExpressions(SortedSet<int> featureIds, CancellationToken cancellationToken)

{
if (!this.HasSpatialExpressions())

return null;



// The geodatabase helper fetches all candidate features in one cursor from the ID array.
IGeoDatabaseBridge2 bridge =(IGeoDatabaseBridge2)Activator.CreateInstance(


Type.GetTypeFromCLSID(typeof(GeoDatabaseHelperClass).GUID));
int[] ids = featureIds.ToArray<int>();
IFeatureCursor cursor =bridge.GetFeatures(
this.mainFeatureClass, ref ids, false);

SortedSet<int> matchingIds = new SortedSet<int>();

List<XtSqlSpatialExpression> spatialExpressions = new List<XtSqlSpatialExpression>();

// Spatial expressions are collected from every data source, but only those whose other source got
// a quad tree; the others are not evaluated at all.
foreach (string path in this.expressionsByDataSource.Keys)
foreach (XtSqlExpression expression in this.expressionsByDataSource [path])
{
XtSqlSpatialExpression spatialExpression =expression as XtSqlSpatialExpression;

if (spatialExpression != null)
{
string otherDataSourcePath = expression.OtherDataSourcePath;

if (this.quadTrees.ContainsKey(otherDataSourcePath))
spatialExpressions.Add(spatialExpression);
}
}

IFeature feature = cursor.NextFeature();

while (feature != null)
{

List<bool> results =new List<bool>();

int index = 0;

while (index < spatialExpressions.Count)
{
cancellationToken.ThrowIfCancellationRequested();
XtSqlSpatialExpression spatialExpression =spatialExpressions [index];

string dataSourcePath=spatialExpression.OtherDataSourcePath;
// A fixed answer for a source outside the main extent is recorded, and the loop ends for this
// feature right away.
bool? satisfiesOuter = this.GetPredeterminedResult(dataSourcePath, spatialExpression.SpatialOperator);
if (satisfiesOuter.HasValue)

{

results.Add(satisfiesOuter.Value);

break;
}

QuadTree<BoundsInfo> outerQuadTree=this.quadTrees [dataSourcePath];


bool satisfiesExpression = this.SatisfiesSpatialExpression(outerQuadTree, feature.Shape, spatialExpression.IsSelfContained ? feature.OID : -1, spatialExpression);

results.Add(satisfiesExpression);

// Short-circuit: under Or the first true decides, and under And the first false decides.
if (satisfiesExpression && this.logicalOperator == XtSqlLogicalOperators.Or ||!satisfiesExpression && this.logicalOperator == XtSqlLogicalOperators.And)
break;

index++;
}



// If no spatial expression produced a result, the feature does not match.
if(results.Count > 0 && this.CombineConditions(results))


matchingIds.Add(feature.OID);


feature = cursor.NextFeature();

}

return matchingIds;
}
/// <summary>
/// Looks only at direct children of every data source; spatial expressions inside nested composites
/// are not counted.
/// </summary>
private bool HasSpatialExpressions()
{
return this.expressionsByDataSource.Values.SelectMany(v => v).OfType<XtSqlSpatialExpression>().Any();
}

private bool HasNestedExpressions()
{
return this.expressionsByDataSource.TryGetValue(this.mainDataSourcePath, out List<XtSqlExpression> expressions ) && expressions.OfType<XtSqlCompositeExpression>().Any();
}
/// <summary>
/// And needs every recorded result to be true and Or needs any; any other operator throws.
/// </summary>
private bool CombineConditions(List<bool> conditionFulfillments)
{

switch (this.logicalOperator)
{
case XtSqlLogicalOperators.And:
return conditionFulfillments.All(r => r);

case XtSqlLogicalOperators.Or:
return conditionFulfillments.Any(r => r);

}
throw new InvalidOperationException(string.Format("Logical operator {0} is not supported", this.logicalOperator));
}
/// <summary>
/// Returns whether the main shape stands in the given relation to at least one feature of the other
/// source. Candidates are first narrowed by a quad tree query around the shape, then each candidate
/// is tested exactly.
/// </summary>
private bool SatisfiesSpatialExpression(QuadTree<BoundsInfo> quadTree, IGeometry mainFeatureShape, int selfContainedMainFeatureId, XtSqlSpatialExpression expression)

{




// A null or empty main shape never matches, not even for the negated operators.
if (mainFeatureShape.IsNullOrEmpty())

return false;




string otherDataSourcePath = expression.OtherDataSourcePath;

IFeatureClass otherFeatureClass = featureClasses[otherDataSourcePath];
esriGeometryType otherShapeType = otherFeatureClass.ShapeType;

// For exclusive operators, multipatches on both sides are replaced by their XY footprints, so the
// tests run in 2D.
bool useFootprints = SqlOperatorLookup.IsExclusiveSpatialOperator(expression.SpatialOperator);


if (mainFeatureShape is IMultiPatch && useFootprints)

mainFeatureShape = (mainFeatureShape as IMultiPatch).XYFootprint;

double distance =expression.GetDistance(spatialReference);


bool projectionNeeded = projectedDataSources.Contains(otherDataSourcePath);

// The point form of the main shape, used by the geodesic distance tests.
VpPoint mainFeaturePoint = this.spheroidDistance.ToVpPoint(mainFeatureShape, false);

IEnvelope mainFeatureExtent = EnvelopeHelpers.WithDefaultSize(mainFeatureShape, defaultExtentSize);

double expansionFactor = 1.2;

bool result = false;


XtSqlSpatialOperator spatialOperator = expression.SpatialOperator;

EnvelopeHelpers.SquareEnvelope(mainFeatureExtent);


// When the other source's bounds miss the main extent, the search envelope is shifted by the gap
// toward the tree's rectangle and grown faster (1.4 instead of 1.2).
if (!intersectingDataSources.Contains(otherDataSourcePath))

{

IEnvelope quadTreeEnvelope = new EnvelopeClass();


XtRectangle XtQuadTreeExtent = quadTree.Rectangle;


quadTreeEnvelope.PutCoords(


XtQuadTreeExtent.XMin,

XtQuadTreeExtent.YMin,

XtQuadTreeExtent.XMax,

XtQuadTreeExtent.YMax);

EnvelopeHelpers.GetEnvelopeGap(mainFeatureExtent, quadTreeEnvelope, out double xOffset, out double yOffset);


mainFeatureExtent.Offset(xOffset, yOffset);

expansionFactor = 1.4;
}

List<BoundsInfo> qtFeaturesOnMainExtent;

// Repeats the tree query until it finds candidates or the operator settles the answer from an
// empty neighbourhood.
while (true)
{
// Supported operators rebuild the envelope from the shape each pass and grow it by the distance on
// each side; a distance of 10 becomes 15 for relation operators or footprint tests.
if (SqlOperatorLookup.IsSupportedSpatialOperator(spatialOperator))

{
double distance3D = distance;


mainFeatureExtent = mainFeatureShape.Envelope;


EnvelopeHelpers.SquareEnvelope(mainFeatureExtent);


if (SqlOperatorLookup.IsRelationSpatialOperator(spatialOperator) || useFootprints)


distance3D *= 1.5;
mainFeatureExtent.Expand(distance3D, distance3D, false);
}

else


mainFeatureExtent.Expand(expansionFactor, expansionFactor, true);

qtFeaturesOnMainExtent =quadTree.Query(GeometryHelper.EnvelopeToRectangle(mainFeatureExtent));


// Under a self-contained expression the main feature also sits in the tree and must not be
// compared with itself.
RemoveSelf(qtFeaturesOnMainExtent, selfContainedMainFeatureId);

if (qtFeaturesOnMainExtent.Count!=0)
break;

// With no candidates nearby, secondary operators are satisfied and primary ones are not.
if (SqlOperatorLookup.IsSecondarySpatialOperator(spatialOperator))
return true;

if (SqlOperatorLookup.IsPrimarySpatialOperator(spatialOperator))
return false;
}

IRelationalOperator2 mainShapeOperator =mainFeatureShape as IRelationalOperator2;

// Overlap and cross tests compare the main shape's boundary: a polyline as it is, a polygon's
// boundary. For other shapes the operator is null, and the null checks in those cases skip the
// candidate.
if (spatialOperator == XtSqlSpatialOperator.Overlaps ||spatialOperator == XtSqlSpatialOperator.DoesNotOverlap ||spatialOperator == XtSqlSpatialOperator.Crosses ||spatialOperator == XtSqlSpatialOperator.DoesNotCross)

mainShapeOperator = GetBoundaryOperator(mainFeatureShape);


int index = 0;

while (index < qtFeaturesOnMainExtent.Count)

{


BoundsInfo node = qtFeaturesOnMainExtent [index];

// The quad tree entry's Offset holds the OID of the other feature.
IGeometry otherFeatureShapeOuter = this.GetGeometry(otherFeatureClass, node.Offset);
if (projectionNeeded)
otherFeatureShapeOuter.Project(this.spatialReference);


if (otherFeatureShapeOuter is IMultiPatch && useFootprints)


otherFeatureShapeOuter = (otherFeatureShapeOuter as IMultiPatch).XYFootprint;




// Positive operators return true at the first matching candidate. Their negated forms return false
// at the first match, and otherwise set result to true, so they hold only if at least one
// candidate was checked and none matched.
switch (spatialOperator)
{




case XtSqlSpatialOperator.NearPlanar:
if (mainShapeOperator.IsNear(otherFeatureShapeOuter, distance))
return true;
break;




case XtSqlSpatialOperator.FarPlanar:
if (mainShapeOperator.IsNear(otherFeatureShapeOuter, distance))
return false;
result = true;
break;


// Geodesic nearness holds either when the shapes meet or when the spheroid distance between their
// point forms is within the distance.
case XtSqlSpatialOperator.NearGeodesic:
if (!mainShapeOperator.Disjoint(otherFeatureShapeOuter))
return true;
if (this.spheroidDistance.DistanceBetween(mainFeaturePoint, this.spheroidDistance.ToVpPoint(otherFeatureShapeOuter, false)) <= distance)
return true;
break;


case XtSqlSpatialOperator.FarGeodesic:
if (!mainShapeOperator.Disjoint(otherFeatureShapeOuter))
return false;
if (this.spheroidDistance.DistanceBetween(mainFeaturePoint, this.spheroidDistance.ToVpPoint(otherFeatureShapeOuter, false)) <= distance)
return false;
result = true;
break;


case XtSqlSpatialOperator.Intersects:
if (!mainShapeOperator.Disjoint(otherFeatureShapeOuter))
return true;
break;


case XtSqlSpatialOperator.Disjoint:
if (!mainShapeOperator.Disjoint(otherFeatureShapeOuter))
return false;
result = true;
break;


case XtSqlSpatialOperator.Touches:
if (!mainShapeOperator.Disjoint(otherFeatureShapeOuter) && mainShapeOperator.Touches(otherFeatureShapeOuter))


return true;
break;


case XtSqlSpatialOperator.DoesNotTouch:
if (!mainShapeOperator.Disjoint(otherFeatureShapeOuter) && mainShapeOperator.Touches(otherFeatureShapeOuter))


return false;
result = true;
break;


case XtSqlSpatialOperator.Overlaps:


if (mainShapeOperator != null && !mainShapeOperator.Disjoint(otherFeatureShapeOuter) && OverlapsOther(mainShapeOperator, otherFeatureShapeOuter, otherShapeType))

return true;
break;


case XtSqlSpatialOperator.DoesNotOverlap:
if (mainShapeOperator != null && !mainShapeOperator.Disjoint(otherFeatureShapeOuter) && OverlapsOther(mainShapeOperator, otherFeatureShapeOuter, otherShapeType))

return false;
result = true;
break;


case XtSqlSpatialOperator.Crosses:


if (mainShapeOperator != null && !mainShapeOperator.Disjoint(otherFeatureShapeOuter) && CrossesOther(mainShapeOperator, otherFeatureShapeOuter, otherShapeType))

return true;
break;


case XtSqlSpatialOperator.DoesNotCross:
if (mainShapeOperator != null && !mainShapeOperator.Disjoint(otherFeatureShapeOuter) && CrossesOther(mainShapeOperator, otherFeatureShapeOuter, otherShapeType))

return false;
result = true;
break;


// A main shape with no center point skips this candidate.
case XtSqlSpatialOperator.HaveTheirCenterIn:

IPoint pointOnMainFeatureShape =mainFeatureShape.GetCenterPoint();

if (pointOnMainFeatureShape == null)
break;
if ((pointOnMainFeatureShape as IRelationalOperator).Within(otherFeatureShapeOuter))
return true;
break;


case XtSqlSpatialOperator.DoNotHaveTheirCenterIn:
IPoint centerOfMainFeatureShape =mainFeatureShape.GetCenterPoint();

if (centerOfMainFeatureShape != null && (centerOfMainFeatureShape as IRelationalOperator).Within(otherFeatureShapeOuter))
return false;
result = true;
break;


case XtSqlSpatialOperator.IsIdenticalTo:
if (mainShapeOperator.Equals(otherFeatureShapeOuter))
return true;
break;


case XtSqlSpatialOperator.IsNotIdenticalTo:
if (mainShapeOperator.Equals(otherFeatureShapeOuter))
return false;
result = true;
break;


case XtSqlSpatialOperator.Contains:
if (!mainShapeOperator.Disjoint(otherFeatureShapeOuter) && mainShapeOperator.ContainsEx(otherFeatureShapeOuter, esriSpatialRelationExEnum.esriSpatialRelationExClementini))


return true;
break;


case XtSqlSpatialOperator.DoesNotContain:
if (!mainShapeOperator.Disjoint(otherFeatureShapeOuter) && mainShapeOperator.ContainsEx(otherFeatureShapeOuter, esriSpatialRelationExEnum.esriSpatialRelationExClementini))


return false;
result = true;
break;


case XtSqlSpatialOperator.ContainsProperly:
if (!mainShapeOperator.Disjoint(otherFeatureShapeOuter) && mainShapeOperator.ContainsEx(otherFeatureShapeOuter, esriSpatialRelationExEnum.esriSpatialRelationExProper))


return true;
break;


case XtSqlSpatialOperator.DoesNotProperlyContain:
if (!mainShapeOperator.Disjoint(otherFeatureShapeOuter) && mainShapeOperator.ContainsEx(otherFeatureShapeOuter, esriSpatialRelationExEnum.esriSpatialRelationExProper))


return false;
result = true;
break;


case XtSqlSpatialOperator.ContainsClementini:
if (!mainShapeOperator.Disjoint(otherFeatureShapeOuter) && mainShapeOperator.ContainsEx(otherFeatureShapeOuter, esriSpatialRelationExEnum.esriSpatialRelationExKGIS))

return true;
break;


case XtSqlSpatialOperator.DoesNotContainClementini:
if (!mainShapeOperator.Disjoint(otherFeatureShapeOuter) && mainShapeOperator.ContainsEx(otherFeatureShapeOuter, esriSpatialRelationExEnum.esriSpatialRelationExKGIS))

return false;
result = true;
break;




case XtSqlSpatialOperator.Within:
if (!mainShapeOperator.Disjoint(otherFeatureShapeOuter) && mainShapeOperator.WithinEx(otherFeatureShapeOuter, esriSpatialRelationExEnum.esriSpatialRelationExClementini))

return true;
break;


case XtSqlSpatialOperator.NotWithin:
if (!mainShapeOperator.Disjoint(otherFeatureShapeOuter) && mainShapeOperator.WithinEx(otherFeatureShapeOuter, esriSpatialRelationExEnum.esriSpatialRelationExClementini))

return false;
result = true;
break;


case XtSqlSpatialOperator.IsProperlyEnclosedBy:
if (!mainShapeOperator.Disjoint(otherFeatureShapeOuter) && mainShapeOperator.WithinEx(otherFeatureShapeOuter, esriSpatialRelationExEnum.esriSpatialRelationExProper))


return true;
break;


case XtSqlSpatialOperator.IsNotProperlyEnclosedBy:
if (!mainShapeOperator.Disjoint(otherFeatureShapeOuter) && mainShapeOperator.WithinEx(otherFeatureShapeOuter, esriSpatialRelationExEnum.esriSpatialRelationExProper))


return false;
result = true;
break;


case XtSqlSpatialOperator.IsEnclosedByClementini:
if (!mainShapeOperator.Disjoint(otherFeatureShapeOuter) && mainShapeOperator.WithinEx(otherFeatureShapeOuter, esriSpatialRelationExEnum.esriSpatialRelationExKGIS))


return true;
break;


case XtSqlSpatialOperator.IsNotEnclosedByClementini:
if (!mainShapeOperator.Disjoint(otherFeatureShapeOuter) && mainShapeOperator.WithinEx(otherFeatureShapeOuter, esriSpatialRelationExEnum.esriSpatialRelationExKGIS))


return false;
result = true;
break;


// The 3D cases use the 3D relational interfaces of the main shape, not the boundary operator.
case XtSqlSpatialOperator.Intersects3D:
if (!(mainFeatureShape as IRelationalOperator3D).Disjoint3D(otherFeatureShapeOuter))
return true;
break;


case XtSqlSpatialOperator.Disjoint3D:
if (!(mainFeatureShape as IRelationalOperator3D).Disjoint3D(otherFeatureShapeOuter))
return false;
result = true;
break;


case XtSqlSpatialOperator.NearPlanar3D:
if ((mainFeatureShape as IRelationalOperator3D2).IsNear3D(otherFeatureShapeOuter, distance))
return true;
break;


case XtSqlSpatialOperator.FarPlanar3D:
if ((mainFeatureShape as IRelationalOperator3D2).IsNear3D(otherFeatureShapeOuter, distance))
return false;
result = true;
break;
}

index++;
}

return result;
}
/// <summary>
/// Each feature class and OID is read from the source once, and the geometry is kept for the
/// instance's lifetime.
/// </summary>
private IGeometry GetGeometry(IFeatureClass featureClass, int OID)
{

if (!geometryCache.ContainsKey(featureClass))


geometryCache [featureClass] = new Dictionary<int, IGeometry>();
if (!geometryCache[featureClass].ContainsKey(OID))


geometryCache[featureClass][OID] = featureClass.GetFeature(OID).Shape;
return geometryCache[featureClass][OID];
}
/// <summary>
/// Returns the polyline itself, a polygon's boundary, or null for any other shape.
/// </summary>
private static IRelationalOperator2 GetBoundaryOperator(IGeometry shape)
{

if (shape as IPolyline != null)


return shape as IRelationalOperator2;
if (shape is IPolygon)
return (shape as ITopologicalOperator).Boundary as IRelationalOperator2;

return null;
}
/// <summary>
/// A polyline is tested directly. A polygon is tested ring by ring against its exterior ring
/// outlines, so touching an interior ring does not count. Any other shape type gives false.
/// </summary>
private static bool OverlapsOther(IRelationalOperator a, IGeometry otherFeatureShapeOuter, esriGeometryType otherShapeType)
{

switch(otherShapeType)
{

case esriGeometryType.esriGeometryPolyline:
return a.Overlaps(otherFeatureShapeOuter);

case esriGeometryType.esriGeometryPolygon:

List<IPolyline> lines =GetExteriorRingOutlines(otherFeatureShapeOuter);
for (int index=0, numLines=lines.Count; index < numLines; index++)

if (a.Overlaps(lines[index]))
return true;
break;
}
return false;


}
private static bool CrossesOther(IRelationalOperator a, IGeometry otherFeatureShapeOuter, esriGeometryType otherShapeType)
{

switch(otherShapeType)
{

case esriGeometryType.esriGeometryPolyline:
return a.Crosses(otherFeatureShapeOuter);

case esriGeometryType.esriGeometryPolygon:

List<IPolyline> lines =GetExteriorRingOutlines(otherFeatureShapeOuter);
for (int index=0, numLines=lines.Count; index < numLines; index++)

if (a.Crosses(lines[index]))
return true;
break;
}
return false;


}
/// <summary>
/// Each exterior ring becomes a polyline built on that ring's segments. A shape that is not a
/// polygon gives an empty list.
/// </summary>
private static List<IPolyline> GetExteriorRingOutlines(IGeometry shape)
{

List<IPolyline> polylines =new List<IPolyline>();

IPolygon4 polygon = shape as IPolygon4;
if (polygon == null)
return polylines;

IGeometryCollection rings = polygon.ExteriorRingBag as IGeometryCollection;
int numRings = rings.GeometryCount;

for (int ringIndex = 0; ringIndex < numRings; ringIndex++)
{
ISegmentCollection ringAsSegmentCollection =rings.get_Geometry(ringIndex) as IRing as ISegmentCollection;

IPolyline polyline =new PolylineClass();

(polyline as ISegmentCollection).SetSegmentCollection(ringAsSegmentCollection);

polylines.Add(polyline);
}

return polylines;
}

/// <summary>
/// A value below 0 disables the removal. Otherwise only the first entry with that OID is dropped.
/// </summary>
private static void RemoveSelf(List<BoundsInfo> qtFeaturesOnMainExtent, int selfContainedMainFeatureId)

{
if (selfContainedMainFeatureId >= 0)
{
int i=qtFeaturesOnMainExtent.FindIndex(node => node.Offset == selfContainedMainFeatureId);


if (i>=0)

qtFeaturesOnMainExtent.RemoveAt(i);
}
}
/// <summary>
/// The answer can be fixed only for sources whose bounds miss the main extent, since then no
/// feature can meet any main feature. Under Or, the "not meeting" operators hold for every feature;
/// under And, Contains, Intersects and Within fail for every feature. Null means the expression is
/// tested normally.
/// </summary>
private bool? GetPredeterminedResult(string dataSourcePath, XtSqlSpatialOperator spatialOperator)
{
bool? result=null;

if (this.intersectingDataSources.Contains(dataSourcePath))
return result;

if (this.logicalOperator == XtSqlLogicalOperators.Or)
{
switch (spatialOperator)
{

case XtSqlSpatialOperator.DoesNotContain:

case XtSqlSpatialOperator.Disjoint:

case XtSqlSpatialOperator.NotWithin:
result = true;
break;

}

}
else if (this.logicalOperator == XtSqlLogicalOperators.And &&

(spatialOperator == XtSqlSpatialOperator.Contains ||

spatialOperator == XtSqlSpatialOperator.Intersects ||

spatialOperator == XtSqlSpatialOperator.Within))

result = false;
return result;
}
/// <summary>
/// The first pass builds a tree for each non-main key, with that key's Text segment as its where
/// clause. The second pass covers each other source named by an expression that still lacks a tree
/// and uses the expression's definition query. A path built in the first pass keeps its first-pass
/// where clause.
/// </summary>
private void BuildQuadTrees(CancellationToken cancellationToken)
{
string[] expressionTexts =this.Text.Split("\x08"[0]);
int textIndex = -1;
foreach (string path in this.expressionsByDataSource.Keys)
{

// The index is advanced before the main path is skipped, so it keeps matching the key's segment
// position.
textIndex++;

if (string.Compare(path, this.mainDataSourcePath, true) == 0)

continue;




this.BuildQuadTree(path, expressionTexts [textIndex], null, cancellationToken);
}

foreach (string path in this.expressionsByDataSource.Keys)
foreach (XtSqlExpression expression in this.expressionsByDataSource [path])
{
string otherDataSourcePath = expression.OtherDataSourcePath;


if (string.IsNullOrEmpty(otherDataSourcePath))
continue;

if (this.quadTrees.ContainsKey(otherDataSourcePath))
continue;
XtSqlSpatialExpression spatialExpression =expression as XtSqlSpatialExpression;

this.BuildQuadTree(otherDataSourcePath, spatialExpression.DefinitionQuery,

spatialExpression, cancellationToken);
}
}
private void BuildQuadTree(string dataSourcePath, string definitionQuery, XtSqlSpatialExpression expression, CancellationToken cancellationToken)


{

cancellationToken.ThrowIfCancellationRequested();

IQueryFilter selectionFilter = new QueryFilterClass()
{ WhereClause = definitionQuery };

IFeatureClass featureClass =XtGpUtilities.GpUtilities.OpenFeatureClassFromString(dataSourcePath);



IGeoDataset geoDataset = (IGeoDataset)featureClass;

IEnvelope extent=geoDataset.Extent;


// A source with an empty extent gets no tree, and expressions against it are dropped by
// EvaluateSpatialExpressions.
if (extent.IsEmpty)
return;

if (!(this.spatialReference as ICompareCoordinateSystems).IsEqualNoVCS(geoDataset.SpatialReference))
{

this.projectedDataSources.Add(dataSourcePath);

extent.Project(spatialReference);
}


IFeatureCursor outerFeatureCursor = null;

// With an expression, features come through the other layer's display table selection; without
// one, they come straight from the feature class.
if (expression != null)

{
(expression.OtherFeatureLayer as IDisplayTable).SelectDisplayTable(selectionFilter,
esriSelectionType.esriSelectionTypeIDSet,
esriSelectionOption.esriSelectionOptionNormal, null).Search(selectionFilter, false, out ICursor outerCursor);


outerFeatureCursor = outerCursor as IFeatureCursor;
}

else

outerFeatureCursor = featureClass.Search(selectionFilter, false);

cancellationToken.ThrowIfCancellationRequested();
extent.QueryCoords(out double xMin, out double yMin, out double xMax, out double yMax);

List<BoundsInfo> qtNodeList =new List<BoundsInfo>();

try
{

bool projectionNeeded=projectedDataSources.Contains(dataSourcePath);
IEnvelope outerFeatureExtent = new EnvelopeClass();
IFeature outerFeature;


while ((outerFeature = outerFeatureCursor.NextFeature()) != null)
{

cancellationToken.ThrowIfCancellationRequested();
IGeometry outerFeatureShape =outerFeature.Shape;

if (outerFeatureShape.IsNullOrEmpty())
continue;

outerFeatureShape.QueryEnvelope(outerFeatureExtent);







// For projected sources, the bounds are widened to cover each projected feature envelope, so the
// tree rectangle encloses every entry even where the projected dataset extent alone falls short.
if (projectionNeeded)
{

outerFeatureExtent.Project(spatialReference);


outerFeatureExtent.QueryCoords(out double outerFeatureXMin, out double outerFeatureYMin, out double outerFeatureXMax, out double outerFeatureYMax);
if (xMin > outerFeatureXMin)
xMin = outerFeatureXMin;
if (yMin > outerFeatureYMin)
yMin = outerFeatureYMin;
if (xMax < outerFeatureXMax)
xMax = outerFeatureXMax;
if (yMax < outerFeatureYMax)
yMax = outerFeatureYMax;
}

if (!outerFeatureExtent.IsEmpty)




qtNodeList.Add(new BoundsInfo() { Bounds3 = GeometryHelper.EnvelopeToRectangle(outerFeatureExtent), Offset = outerFeature.OID });
}
}

finally
{
// Releases the COM cursor even if cancellation or an error interrupts the loop.
if (outerFeatureCursor!=null)
if (Marshal.IsComObject(outerFeatureCursor))
Marshal.ReleaseComObject(outerFeatureCursor);
}

extent.PutCoords(xMin, yMin, xMax, yMax);

XtRectangle qtRectangle =GeometryHelper.EnvelopeToRectangle(extent);

if (XtRectangle.Intersect(mainExtent, qtRectangle))
{

if (!intersectingDataSources.Contains(dataSourcePath))

intersectingDataSources.Add(dataSourcePath);
}

// The tree tolerance comes from the source's own spatial reference, even when its envelopes were
// projected.
QuadTree<BoundsInfo> qt =new QuadTree<BoundsInfo>(qtRectangle,

(geoDataset.SpatialReference as ISpatialReferenceTolerance).XYTolerance);
int index =0;

while (index < qtNodeList.Count)

qt.Insert(qtNodeList [index++]);
// Dictionary.Add throws if the path already has an entry, so each path must be built only once per
// instance.
this.quadTrees.Add(dataSourcePath, qt);

this.featureClasses.Add(dataSourcePath, featureClass);
}
/// <summary>
/// Expressions without a data source path are ignored. A new path is appended as a key, which fixes
/// its segment position in Text.
/// </summary>
public void Add(XtSqlExpression expression)
{
string dataSourcePath = expression.DataSourcePath;
if (string.IsNullOrEmpty(dataSourcePath))

return;

if (this.expressionsByDataSource.ContainsKey(dataSourcePath))
{

this.expressionsByDataSource[dataSourcePath].Add(expression);
return;
}


List<XtSqlExpression> filterExpressions =new List<XtSqlExpression>();

filterExpressions.Add(expression);

this.expressionsByDataSource.Add(dataSourcePath, filterExpressions);
}
public override XtSqlExpressionType ExpressionType


{
get



{

return XtSqlExpressionType.Table;
}
}
/// <summary>
/// This is the main path when it has expressions; otherwise it is the first key, or null when
/// nothing has been added.
/// </summary>
public override string DataSourcePath
{
get
{

if (this.expressionsByDataSource.ContainsKey(this.mainDataSourcePath))
return this.mainDataSourcePath;

return expressionsByDataSource.Keys.FirstOrDefault();
}
}

public override string Text
{
get

{

return this.text;
}

protected set


{


this.text = value;
}
}
/// <summary>
/// Applies De Morgan's law: every child is negated and And and Or are swapped, so "A And B" becomes
/// "not A Or not B".
/// </summary>
public override void Negate()
{
foreach (string key in this.expressionsByDataSource.Keys)
foreach (XtSqlExpression expression in this.expressionsByDataSource[key])
expression.Negate();
this.logicalOperator = negatedOperators[logicalOperator];
}
/// <summary>
/// Children are cloned one by one, and the main path and operator are copied. The clone is built
/// without a layer, so it has no serialized layer and useSelection is false.
/// </summary>
public override XtSqlExpression Clone()

{


XtSqlCompositeExpression composite=new XtSqlCompositeExpression(this.mainDataSourcePath, this.logicalOperator);
foreach (string key in expressionsByDataSource.Keys)
foreach (XtSqlExpression expression in expressionsByDataSource [key])
composite.Add(expression.Clone());



return composite;
}

/// <summary>
/// Builds one where clause segment per key, in key order, joined by the separator. Only attribute
/// expressions with text contribute, and they are joined by the operator's enum name, for example
/// "A=1 Or B=2".
/// </summary>
private void BuildText()
{
string expressionText=string.Empty;

this.text = expressionText;
int keyIndex = 0;
foreach (string path in this.expressionsByDataSource.Keys)
{
string dataSourceExpressionText=string.Empty;
List<XtSqlExpression> expressions =this.expressionsByDataSource [path];
string operand =" " + this.logicalOperator + " ";
int index = 0;

while (index < expressions.Count)
{

if (expressions [index] is XtSqlAttributeExpression)
{
string attributeExpressionText = expressions [index].Text;

if (!string.IsNullOrEmpty(attributeExpressionText))

{
dataSourceExpressionText += attributeExpressionText;
if (index < expressions.Count - 1)


dataSourceExpressionText += operand;

}
}
index++;
}
// Drops a trailing operator, which is left behind when the last expressions add no text.
if (dataSourceExpressionText.EndsWith(operand))
dataSourceExpressionText =dataSourceExpressionText.Substring(0, dataSourceExpressionText.Length - operand.Length);

// Under Or, a list of several expressions is wrapped, giving "(A=1 Or B=2)".
if (this.logicalOperator == XtSqlLogicalOperators.Or)



if (!string.IsNullOrEmpty(dataSourceExpressionText) && expressions.Count > 1)
dataSourceExpressionText = "(" + dataSourceExpressionText + ")";
this.text += dataSourceExpressionText;
if (expressions.Count > 0)

if (keyIndex < this.expressionsByDataSource.Keys.Count - 1)


this.text += "\x08";

keyIndex++;
}
}
/// <summary>
/// Maps each operator to its De Morgan dual; Negate throws for an operator that has no entry here.
/// </summary>
private static Dictionary<XtSqlLogicalOperators, XtSqlLogicalOperators> negatedOperators


= new Dictionary<XtSqlLogicalOperators, XtSqlLogicalOperators>


{

{ XtSqlLogicalOperators.And, XtSqlLogicalOperators.Or},

{ XtSqlLogicalOperators.Or, XtSqlLogicalOperators.And}

};
private bool ContainsSpatialExpression(XtSqlExpression expression)
{
return expression.SpatialExpressionPresent(this.mainDataSourcePath);
}
}
}
