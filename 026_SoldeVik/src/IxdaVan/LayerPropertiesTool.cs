/*
 * Base for tools that copy one group of properties between map members. Read on a layer or table
 * makes a subclass write its properties into a property set tagged with the tool's Name. Read on a
 * property set checks that tag and then loads the values back. Apply writes the values onto
 * another member, and Restore undoes Apply. Subclasses supply the four protected steps, while the
 * base checks the map member first and tracks IsApplied and IsAnnotated.
 */
using System;

using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;

namespace IxdaVan
{
	internal abstract class LayerPropertiesTool
	{
		public const string PropertyNameKey = "PROPERTY_NAME";

		public abstract string Caption
		{
			get;
		}

		/// <summary>
		/// The name must be non-null and non-empty; it is stored under PROPERTY_NAME so that a
		/// property set can be matched to the tool that made it.
		/// </summary>
		protected LayerPropertiesTool(string a)
		{
			if (a != null)
			{
				if (a.Length != 0)
				{
					Name = a;
					return;
				}
				throw new ArgumentException("The property name cannot be empty or an empty string.", "a");
			}
			throw new ArgumentNullException("a");
		}

		public virtual bool IsLayerSupported(object a)
		{
			return LayerPropertiesTool.IsValidMapMember(a);
		}

		public virtual bool CanRead(object a)
		{
			return LayerPropertiesTool.IsValidMapMember(a);
		}

		public virtual bool CanRestore(object a)
		{
			// Restoring is allowed only after the last Apply succeeded.
			if (this.IsApplied)
			{
				if (LayerPropertiesTool.IsValidMapMember(a))
				{
					return true;
				}
			}
			return false;
		}

		protected abstract bool ApplyProperties(object p0);

		protected abstract bool WriteProperties(object p0, IPropertySet p1);

		protected abstract bool ReadProperties(IPropertySet a);

		protected abstract void RestoreLayerState(object p0);

		public void Apply(object mapMember)
		{
			if (IsLayerSupported(mapMember))
			{
				// IsApplied takes the subclass's result; an unsupported member sets it to false.
				this.IsApplied = ApplyProperties(mapMember);
				return;
			}
			this.IsApplied = false;
		}

		public IPropertySet Read(object mapMember)
		{
			// Cleared first so that a failed read does not leave an earlier success in place.
			IsAnnotated = false;
			if (this.CanRead(mapMember))
			{
				IPropertySet propertySet = new PropertySetClass();
				propertySet.SetProperty("PROPERTY_NAME", this.Name);
				this.IsAnnotated = WriteProperties(mapMember, propertySet);
				if (this.IsAnnotated)
				{
					return propertySet;
				}
			}
			// Null means the member cannot be read or the subclass wrote nothing.
			return null;
		}

		public void Read(IPropertySet properties)
		{
			if (properties == null)
			{
				throw new ArgumentNullException("properties");
			}
			// A property set made by a tool with another name is rejected before any values are
			// read.
			if (!string.Equals(properties.GetProperty("PROPERTY_NAME") as string, Name))
			{
				throw new ArgumentException("The specified property set does not match the copier.", "properties");
			}
			this.IsAnnotated = ReadProperties(properties);
		}

		public void Restore(object a)
		{
			if (this.CanRestore(a))
			{
				RestoreLayerState(a);
			}
		}

		/// <summary>
		/// Only layers and standalone tables qualify, each judged by its own checker; anything else
		/// gives false.
		/// </summary>
		public static bool IsValidMapMember(object a)
		{
			ILayer layer = a as ILayer;
			if (layer != null)
			{
				return SoldeVik.Utils.AL.LayerChecker.IsLayerValid(layer, forApplyPropertiesTool: true);
			}
			IStandaloneTable table = a as IStandaloneTable;
			if (table != null)
			{
				return SoldeVik.Utils.AL.TableChecker.IsTableValid(table, forApplyPropertiesTool: true);
			}
			return false;
		}

		public string Name { get; private set; }

		public bool IsApplied { get; private set; }

		public bool IsAnnotated { get; private set; }

		protected static T0 DefaultValue<T0>()
		{
			return default(T0);
		}

		protected virtual void Reset()
		{
			IsApplied = false;
			IsAnnotated = false;
		}
	}
}
