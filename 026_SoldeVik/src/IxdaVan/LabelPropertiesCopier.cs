/*
 * Copies a feature layer's labeling onto other layers. Reading a source layer captures its
 * geometry type, its label display flag and a clone of its label class collection, both into
 * fields and into a property set. Applying to a target first saves the target's own labeling,
 * keyed by the layer, so it can be put back later, and then writes the captured values. If the
 * target's shape type matches the captured one, the whole collection is assigned. Otherwise each
 * captured label class is placed on the target while keeping the target's placement settings.
 * Reset clears the captured values and the saved originals.
 */
using System;
using System.Collections.Generic;

using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geometry;

using SoldeVik.Utils;

using SoldeVik.IxdaVan.Logging;


namespace IxdaVan
{
	internal class LabelPropertiesCopier : LayerPropertiesTool
	{
		public const string LabelingKey = "LABELING";

		protected const string GeometryTypeKey = "GEOMETRY_TYPE";

		protected const string DisplayAnnotationKey = "DISPLAY_ANNOTATION";

		protected const string AnnotationPropertiesKey = "ANNOTATION_PROPERTIES_COLLECTION";

		private bool displayAnnotation;

		private IAnnotateLayerPropertiesCollection annotationProperties;

		private esriGeometryType geometryType;

		/// <summary>
		/// Keyed by the layer object passed to ApplyProperties; RestoreLayerState looks entries up
		/// by the same object, so a layer has to be applied before it is restored.
		/// </summary>
		private readonly Dictionary<object, bool> originalDisplayAnnotation = new Dictionary<object, bool>();

		private readonly Dictionary<object, IAnnotateLayerPropertiesCollection> originalAnnotationProperties = new Dictionary<object, IAnnotateLayerPropertiesCollection>();

		public LabelPropertiesCopier() : base("LABELING")
		{
		}

		public override string Caption
		{
			get
			{
				return BriteTra.Resources.Resource.CopyLayerProperties_Labels;
			}
		}

		public override bool IsLayerSupported(object a)
		{
			if (base.IsLayerSupported(a))
			{
				// The loop body returns at once, so this acts as a single check that the layer is
				// an IGeoFeatureLayer.
				while ((a as IGeoFeatureLayer) != null)
				{
					return true;
				}
			}
			return false;
		}

		public override bool CanRead(object a)
		{
			if (base.CanRead(a))
			{
				if ((a as IGeoFeatureLayer) != null)
				{
					// A layer whose shape type resolves to esriGeometryNull is not accepted as a
					// labeling source.
					return SoldeVik.Utils.AL.LayerUtils.GetShapeType(a as IFeatureLayer) != esriGeometryType.esriGeometryNull;
				}
			}
			return false;
		}

		public override bool CanRestore(object a)
		{
			if (base.CanRestore(a))
			{
				while ((a as IGeoFeatureLayer) != null)
				{
					return true;
				}
			}
			return false;
		}

		protected override bool ApplyProperties(object a)
		{
			IGeoFeatureLayer geoFeatureLayer = a as IGeoFeatureLayer;
			if (geoFeatureLayer != null)
			{
				IFeatureLayer featureLayer = a as IFeatureLayer;
				if (featureLayer != null)
				{
					// Saves the target's current labeling before it is overwritten; the collection
					// is cloned so later changes on the layer do not alter the saved copy.
					this.originalDisplayAnnotation[a] = geoFeatureLayer.DisplayAnnotation;
					this.originalAnnotationProperties[a] = LabelPropertiesCopier.CloneOrDefault<IAnnotateLayerPropertiesCollection>(geoFeatureLayer.AnnotationProperties);
					// When the geometry types match, the captured collection is assigned as a
					// whole.
					if (featureLayer.FeatureClass.ShapeType == this.geometryType)
					{
						geoFeatureLayer.AnnotationProperties = this.annotationProperties;
					}
					else
					{
						// When the geometry types differ, the target collection is edited class by
						// class, pairing source and target label classes by index.
						IAnnotateLayerPropertiesCollection2 targetCollection = (IAnnotateLayerPropertiesCollection2)geoFeatureLayer.AnnotationProperties;
						IAnnotateLayerPropertiesCollection2 sourceCollection = (IAnnotateLayerPropertiesCollection2)this.annotationProperties;
						int count = sourceCollection.Count;
						for (int i = 0; i < count; i++)
						{
							IAnnotateLayerProperties targetProperties;
							int targetId;
							// When the target has fewer label classes than the source, target
							// class 0 is cloned and added to make room. Example: source has 2
							// classes and target has 1; at i=0 target class 0 is used, at i=1 a
							// clone of target class 0 is added and its new id is taken.
							if (i >= targetCollection.Count)
							{
								targetCollection.QueryItem(0, out targetProperties, out targetId);
								targetProperties = LabelPropertiesCopier.CloneOrDefault<IAnnotateLayerProperties>(targetProperties);
								targetId = targetCollection.Add(targetProperties);
							}
							else
							{
								targetCollection.QueryItem(i, out targetProperties, out targetId);
							}
							IAnnotateLayerProperties sourceProperties;
							int sourceId;
							sourceCollection.QueryItem(i, out sourceProperties, out sourceId);
							IAnnotateLayerProperties propertiesCopy = LabelPropertiesCopier.CloneOrDefault<IAnnotateLayerProperties>(sourceProperties);
							ILabelEngineLayerProperties2 labelEngineLayerProperties = (ILabelEngineLayerProperties2)targetProperties;
							ILabelEngineLayerProperties2 copyLabelEngineLayerProperties = (ILabelEngineLayerProperties2)propertiesCopy;
							// The copy keeps the source's label settings but takes cloned
							// placement properties from the target class, so the target keeps its
							// own placement while getting the source's labeling.
							copyLabelEngineLayerProperties.BasicOverposterLayerProperties = LabelPropertiesCopier.CloneOrDefault<IBasicOverposterLayerProperties>(labelEngineLayerProperties.BasicOverposterLayerProperties);
							copyLabelEngineLayerProperties.OverposterLayerProperties = LabelPropertiesCopier.CloneOrDefault<IOverposterLayerProperties>(labelEngineLayerProperties.OverposterLayerProperties);
							// Replace works by the class id returned from QueryItem or Add, not by
							// index.
							targetCollection.Replace(targetId, propertiesCopy);
						}
					}
					geoFeatureLayer.DisplayAnnotation = this.displayAnnotation;
					return true;
				}
			}
			return false;
		}

		protected override void RestoreLayerState(object a)
		{
			IGeoFeatureLayer geoFeatureLayer = a as IGeoFeatureLayer;
			if (geoFeatureLayer != null)
			{
				// Assigns a clone so the saved original stays unchanged if restore runs again.
				geoFeatureLayer.AnnotationProperties = LabelPropertiesCopier.CloneOrDefault<IAnnotateLayerPropertiesCollection>(this.originalAnnotationProperties[a]);
				geoFeatureLayer.DisplayAnnotation = this.originalDisplayAnnotation[a];
			}
		}

		protected override bool WriteProperties(object a, IPropertySet b)
		{
			IGeoFeatureLayer geoFeatureLayer = a as IGeoFeatureLayer;
			if (geoFeatureLayer != null)
			{
				this.geometryType = SoldeVik.Utils.AL.LayerUtils.GetShapeType(geoFeatureLayer);
				// Stored as an int; ReadProperties turns it back into the enum with Enum.ToObject.
				b.SetProperty("GEOMETRY_TYPE", (int)this.geometryType);
				this.displayAnnotation = geoFeatureLayer.DisplayAnnotation;
				b.SetProperty("DISPLAY_ANNOTATION", this.displayAnnotation);
				// Cloned so later edits to the source layer do not change the captured labeling.
				this.annotationProperties = LabelPropertiesCopier.CloneOrDefault<IAnnotateLayerPropertiesCollection>(geoFeatureLayer.AnnotationProperties);
				b.SetProperty("ANNOTATION_PROPERTIES_COLLECTION", this.annotationProperties);
				return true;
			}
			return false;
		}

		protected override bool ReadProperties(IPropertySet a)
		{
			bool result = false;
			// A missing key or a value of the wrong type ends in the catch, which logs it and
			// returns false; fields set before the failure keep their new values.
			try
			{
				this.geometryType = (esriGeometryType)Enum.ToObject(typeof(esriGeometryType), a.GetProperty("GEOMETRY_TYPE"));
				this.displayAnnotation = (bool)a.GetProperty("DISPLAY_ANNOTATION");
				this.annotationProperties = (IAnnotateLayerPropertiesCollection)a.GetProperty("ANNOTATION_PROPERTIES_COLLECTION");
				result = true;
			}
			catch (Exception ex)
			{
				Logger.Error(ex);
			}
			return result;
		}

		protected override void Reset()
		{
			this.geometryType = esriGeometryType.esriGeometryNull;
			this.originalDisplayAnnotation.Clear();
			this.originalAnnotationProperties.Clear();
			this.displayAnnotation = false;
			this.annotationProperties = null;
			base.Reset();
		}

		/// <summary>
		/// Returns default for null; otherwise the value is cast to IClone, cloned, and the clone
		/// is cast back to T0.
		/// </summary>
		protected static T0 CloneOrDefault<T0>(T0 a)
		{
			if (a != null)
			{
				return (T0)(a as IClone).Clone();
			}
			return default(T0);
		}
	}
}
