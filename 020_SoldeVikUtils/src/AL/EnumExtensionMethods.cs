/*
 * Turns ArcObjects COM enumerators and indexed collections into lazy .NET sequences, and turns
 * .NET sequences back into COM enumerator or array objects. Most wrappers call Reset when
 * iteration starts and then pull Next until it returns null, so every foreach over the result
 * restarts the underlying enumerator, and two interleaved loops over one enumerator share its
 * cursor. Because these are iterator methods, their null checks only throw on the first MoveNext,
 * not at the call. The layer, GP value and table wrappers also treat a COMException with error
 * code 1 as the end of the sequence. EnumLayerAdapter throws exactly that, so a ToEnum result can
 * be read back through AsEnumerable.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Catalog;
using ESRI.ArcGIS.DataSourcesGDB;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geoprocessing;

namespace SoldeVik.Utils.AL
{
	public static class EnumExtensionMethods
	{
		/// <summary>
		/// Items come out untyped as object, and a null element can't be told apart from the end,
		/// so the sequence stops at the first null.
		/// </summary>
		public static IEnumerable AsEnumerable(this ISet set)
		{
			if (set == null)
				throw new ArgumentNullException();

			// Reset runs on every new iteration, so the sequence always starts from the set's
			// first item.
			set.Reset();
			object item;
			while ((item = set.Next()) != null)
			{
				yield return item;
			}
		}

		/// <summary>
		/// Reads by index from 0 to Count - 1 and re-reads Count on each step, so null elements are
		/// yielded rather than ending the loop. A null array fails with NullReferenceException on
		/// the first MoveNext, because there is no guard.
		/// </summary>
		public static IEnumerable AsEnumerable(this IArray array)
		{
			for (int i = 0; i < array.Count; i++)
			{
				yield return array.Element[i];
			}
		}

		public static IEnumerable<IIndex> AsEnumerable(this IEnumIndex enumIndex)
		{
			if (enumIndex == null)
				throw new ArgumentNullException();

			enumIndex.Reset();

			IIndex index;
			while ((index = enumIndex.Next()) != null)
			{
				yield return index;
			}
		}

		public static IEnumerable<int> AsEnumerable(this IEnumIDs enumIds)   // enum can't be null
		{
			if (enumIds == null)
				throw new ArgumentNullException();

			enumIds.Reset();

			int id;
			// Next signals the end with -1, so the comparison stops on any negative value while
			// still yielding 0 as a valid id.
			while ((id = enumIds.Next()) > -1)
				yield return id;
		}

		public static IEnumerable<IFieldError> AsEnumerable(this IEnumFieldError enumFieldErrors)
		{
			if (enumFieldErrors == null)
				throw new ArgumentNullException();

			enumFieldErrors.Reset();

			IFieldError fieldError;
			while ((fieldError = enumFieldErrors.Next()) != null)
			{
				yield return fieldError;
			}
		}

		public static IEnumerable<IElement> AsEnumerable(this IEnumElement enumElement)
		{
			if (enumElement == null)
				throw new ArgumentNullException();

			enumElement.Reset();

			IElement element;
			while ((element = enumElement.Next()) != null)
			{
				yield return element;
			}
		}

		public static IEnumerable<ILayer> AsEnumerable(this IEnumLayer layers)
		{
			if (layers == null)
				throw new ArgumentNullException();

			layers.Reset();

			ILayer layer = null;

			while (true)
			{
				try
				{
					// Next can end the enumeration either by returning null or by throwing a
					// COMException with code 1, and both cases are handled below.
					layer = layers.Next();
				}
				catch (COMException e)
				{
					// Only code 1 means "no more items"; any other COM error reaches the caller
					// mid-iteration.
					if (e.ErrorCode != 1)
						throw;

					yield break;
				}

				if (layer == null)
					break;

				yield return layer;
			}
		}
		
		/// <summary>
		/// Indexed from 0 to Count - 1 without Reset. Any exception while reading a map silently
		/// ends the sequence, while a null map is skipped and the loop goes on.
		/// </summary>
		public static IEnumerable<IMap> AsEnumerable(this IMaps maps)
		{
			if (maps == null)
				throw new ArgumentNullException();

			IMap map = null;

			for (int m = 0; m < maps.Count; m++)
			{
				try
				{
					map = maps[m];
				}
				catch (Exception)
				{
					yield break;
				}
				if (map != null)
					yield return map;
			}
		}

		public static IEnumerable<IGPValue> AsEnumerable(this IEnumGPValue values)
		{
			if (values == null)
				throw new ArgumentNullException();

			values.Reset();

			IGPValue value = null;

			while (true)
			{
				try
				{
					value = values.Next();
				}
				catch (COMException e)
				{
					if (e.ErrorCode != 1)
						throw;

					yield break;
				}

				if (value == null)
					break;

				yield return value;
			}
		}

		public static IEnumerable<ITable> AsEnumerable(this IEnumTable tables)
		{
			if (tables == null)
				throw new ArgumentNullException();

			tables.Reset();

			ITable table = null;

			while (true)
			{
				try
				{
					table = tables.Next();
				}
				catch (COMException e)
				{
					if (e.ErrorCode != 1)
						throw;

					yield break;
				}

				if (table == null)
					break;

				yield return table;
			}
		}

		public static IEnumerable<IGxObject>AsEnumerable(this IEnumGxObject enumGxObject)
		{
			if (enumGxObject == null)
				throw new ArgumentNullException();

			enumGxObject.Reset();

			IGxObject gxObject;
			while ((gxObject = enumGxObject.Next()) != null)
			{
				yield return gxObject;
			}
		}

		public static IEnumerable<IDomain> AsEnumerable(this IEnumDomain enumDomain)
		{
			if (enumDomain == null)
				throw new ArgumentNullException();

			enumDomain.Reset();

			IDomain domain;
			while ((domain = enumDomain.Next()) != null)
			{
				yield return domain;
			}
		}

		public static IEnumerable<IDatasetName> AsEnumerable(this IEnumDatasetName enumDatasetName)
		{
			if (enumDatasetName == null)
				throw new ArgumentNullException();

			enumDatasetName.Reset();

			IDatasetName datasetName;
			while ((datasetName = enumDatasetName.Next()) != null)
			{
				yield return datasetName;
			}
		}

		public static IEnumerable<IDataset> AsEnumerable(this IEnumDataset enumDataset)
		{
			if (enumDataset == null)
				throw new ArgumentNullException();

			enumDataset.Reset();

			IDataset dataset;
			while ((dataset = enumDataset.Next()) != null)
			{
				yield return dataset;
			}
		}

		public static IEnumerable<IRelationshipClass> AsEnumerable(this IEnumRelationshipClass enumRelationshipClass)
		{
			if (enumRelationshipClass == null)
				throw new ArgumentNullException();

			enumRelationshipClass.Reset();

			IRelationshipClass relationshipClass;
			while ((relationshipClass = enumRelationshipClass.Next()) != null)
			{
				yield return relationshipClass;
			}
		}

		public static IEnumerable<IRelationship> AsEnumerable(this IEnumRelationship enumRelationship)
		{
			if (enumRelationship == null)
				throw new ArgumentNullException();

			enumRelationship.Reset();

			IRelationship relationship;
			while ((relationship = enumRelationship.Next()) != null)
			{
				yield return relationship;
			}
		}

		public static IEnumerable<IAttachment> AsEnumerable(this IEnumAttachment enumAttachment)
		{
			if (enumAttachment == null)
				throw new ArgumentNullException();

			enumAttachment.Reset();

			IAttachment attachment;
			while ((attachment = enumAttachment.Next()) != null)
			{
				yield return attachment;
			}
		}

		public static IEnumerable<IGeometry> AsEnumerable(this IEnumGeometry enumGeometry)
		{
			if (enumGeometry == null)
				throw new ArgumentNullException();

			enumGeometry.Reset();

			IGeometry geometry;
			while ((geometry = enumGeometry.Next()) != null)
			{
				yield return geometry;
			}
		}

		/// <summary>
		/// Copies eagerly, and because each item is inserted at index 0 the order comes out
		/// reversed: A, B, C becomes C, B, A.
		/// </summary>
		public static IEnumGxObject ToEnum(this IEnumerable<IGxObject> objects)
		{
			GxObjectArrayClass objArray = new GxObjectArrayClass();
			foreach (var o in objects)
			{
				objArray.Insert(0, o);
			}
			
			return objArray;
		}

		public static IEnumLayer ToEnum(this IEnumerable<ILayer> objects)
		{
			// Lazy: the source is not enumerated until the adapter's Next is called.
			return new EnumLayerAdapter(objects);
		}

		private sealed class EnumLayerAdapter : IEnumLayer
		{
			/// <summary>
			/// Source sequence, kept so that Reset can enumerate it again from the start.
			/// </summary>
			private readonly IEnumerable<ILayer> _e;
			/// <summary>
			/// Cursor that Next reads; it is replaced on every Reset and is null when there is no
			/// source.
			/// </summary>
			private IEnumerator<ILayer> _enum;

			/// <summary>
			/// Leaves both fields null, so the first Next immediately signals end of enumeration.
			/// </summary>
			public EnumLayerAdapter() { }

			public EnumLayerAdapter(IEnumerable<ILayer> e)
			{
				this._e = e;
				((IEnumLayer)this).Reset();
			}

			ILayer IEnumLayer.Next()
			{
				// Falls through to the end-of-items exception when there is no cursor or the
				// cursor is exhausted.
				if (_enum != null && this._enum.MoveNext()) return this._enum.Current;
				throw new COMException(string.Empty, 1); // 1 == IEnumLayer.Next() expects this exception to be thrown when the enum does not contain any more items
			}

			void IEnumLayer.Reset()
			{
				// Calls GetEnumerator on the source again, so after Reset the layers are produced
				// once more from the first one.
				this._enum = this._e == null ? null : this._e.GetEnumerator();
			}
		}

		/// <summary>
		/// Unlike the other wrappers, a null enumerator yields an empty sequence instead of
		/// throwing.
		/// </summary>
		public static IEnumerable<string> AsEnumerable(this IEnumBSTR enumBSTR)
		{
			if (enumBSTR == null)
				yield break;

			enumBSTR.Reset();

			string value;
			while ((value = enumBSTR.Next()) != null)
			{
				yield return value;
			}
		}

		#region Utility

		/// <summary>
		/// Copies the items eagerly, in enumeration order, into a new ArrayClass; a null enumerable
		/// throws NullReferenceException at the foreach.
		/// </summary>
		public static IArray ToEsriArray(this IEnumerable enumerable)
		{
			IArray array = new ESRI.ArcGIS.esriSystem.ArrayClass();
			foreach(object o in enumerable)
			{
				array.Add(o);
			}

			return array;
		}

		#endregion
	}
}
