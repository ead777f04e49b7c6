/*
 * Wraps a field bridge so that every field property reads and writes through it, and keeps no
 * state here beyond the bridge reference. Domain, geometry and raster definitions are converted
 * between the bridge's objects and wrapper types on each access. Equality and cloning also defer
 * to the bridge, and FieldCloneOptions carries the flags handed to the bridge's Clone.
 */
using System;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using IxdaVan;

namespace SoldeVik.IxdaVan.Core {
	public class XtField : IXtField {
		private readonly IXtFieldBridge _bridge;

		public XtField( IXtFieldBridge fieldBridge ) {
			if( fieldBridge == null ) {
				throw new ArgumentNullException(nameof(fieldBridge));
			}
			_bridge = fieldBridge;
		}
		
		public IXtFieldBridge Bridge {
			get { return _bridge; }
		}

		public string Alias {
			get { return Bridge.Alias; }
			set { Bridge.Alias = value; }
		}

		public string Alias2 {
			get { return Bridge.Alias2; }
			set { Bridge.Alias2 = value; }
		}

		public object DefaultValue {
			get { return Bridge.DefaultValue; }
			set { Bridge.DefaultValue = value; }
		}

		public XtDomain Domain {
			// Each read builds a new XtDomain from the bridge's domain, so two reads give distinct
			// objects; a null domain reads as null, and assigning null clears the bridge's domain.
			get { return Bridge.Domain != null ? XtDomain.CreateXtDomain(Bridge.Domain) : null; }
			set { Bridge.Domain = value != null ? XtAoFactory.Instance.CreateDomainBridge(WorkspaceDomainManager.ToEsriDomain(value)) : null; }
		}

		public bool Editable {
			get { return Bridge.Editable; }
			set { Bridge.Editable = value; }
		}

		public XtGeometryDef GeometryDef {
			get {
				var geomDef = Bridge.GeometryDef;
				// Read-only; a fresh XtGeometryDef wraps the bridge value on every read, and it is
				// null when the bridge has none.
				return geomDef != null ? new XtGeometryDef(geomDef) : null;
			}
		}

		public IXtRasterDef RasterDef {
			get {
				var byref = Bridge.RasterDef;
				return byref != null ? new XtRasterDef(byref) : null;
			}
			set {
				IXtRasterDef rasterDef = value;
				// Only a value whose OriginalObject is an IRasterDef is kept; a null value, a null
				// OriginalObject or any other object type all clear the bridge's raster
				// definition.
				IRasterDef rasterDef2 = (rasterDef != null && rasterDef.OriginalObject != null) ? (rasterDef.OriginalObject as IRasterDef) : null;
				Bridge.RasterDef = rasterDef2 != null ? new RasterDefBridge(rasterDef2) : null;
			}
		}

		public bool IsNullable {
			get { return Bridge.IsNullable; }
			set { Bridge.IsNullable = value; }
		}

		public int Length {
			get { return Bridge.Length; }
			set { Bridge.Length = value; }
		}

		public string Name {
			get { return Bridge.Name; }
			set { Bridge.Name = value; }
		}

		public int Precision {
			get { return Bridge.Precision; }
			set { Bridge.Precision = value; }
		}

		public bool Required {
			get { return Bridge.Required; }
			set { Bridge.Required = value; }
		}

		public int Scale {
			get { return Bridge.Scale; }
			set { Bridge.Scale = value; }
		}

		public XtFieldType Type {
			get { return Bridge.Type; }
			set { Bridge.Type = value; }
		}

		public string ModelName {
			get { return Bridge.ModelName; }
			set { Bridge.ModelName = value; }
		}

		public bool? Readonly {
			get { return Bridge.Readonly; }
			set { Bridge.Readonly = value; }
		}

		public bool IsVisible {
			get { return Bridge.IsVisible; }
			set { Bridge.IsVisible = value; }
		}

		public object OriginalObject {
			get { return Bridge.OriginalObject; }
		}

		public override bool Equals( object obj ) {
			if(ReferenceEquals(this,obj)) {
				return true;
			}
			var other = obj as XtField;
			// Two wrappers are equal when their bridges are equal, even if they are separate
			// XtField instances; any argument that is not an XtField gives false.
			return other != null && Bridge.Equals(other.Bridge);
		}

		public IXtField Clone( FieldCloneOptions options = null ) {
			// The options, null included, go to the bridge unchanged, and the bridge's copy gets a
			// new wrapper, so the clone is a separate XtField instance.
			return new XtField(Bridge.Clone(options));
		}
	}

	/// <summary>
	/// Every flag defaults to false, and the object is only passed through to the bridge's Clone.
	/// </summary>
	public sealed class FieldCloneOptions {
		private bool _editable = false;
		private bool _forceSetEditable = false;
		private bool _turnOidIntoInteger = false;

		public bool Editable {
			get { return _editable; }
			set { _editable = value; }
		}

		public bool ForceSetEditable {
			get { return _forceSetEditable; }
			set { _forceSetEditable = value; }
		}

		public bool TurnOidIntoInteger {
			get { return _turnOidIntoInteger; }
			set { _turnOidIntoInteger = value; }
		}
	}
}
