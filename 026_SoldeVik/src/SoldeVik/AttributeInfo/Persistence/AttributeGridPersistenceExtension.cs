/*
 * ArcGIS extension that saves column state with the document through IPersistVariant and lazily
 * provides an AttributeTableManager. Startup creates the ColumnStateHolder only when an
 * Application is present. Load and Save hand the stream to that holder, log each step and release
 * the stream in finally. The Config getter builds the manager once both the application and the
 * holder exist, then caches it.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Framework;
using SoldeVik.Common.Extensions;
using SoldeVik.IxdaVan.Logging;
using IxdaVan;

namespace SoldeVik.AttributeInfo.Persistence
{
	[ProgId("SoldeVik.AttributeInfo.Persistence.AttributeGridPersistenceExtension"), Guid("93e1502b-5c2d-40ce-9e55-332dc4f09e73"), ComVisible(true), ClassInterface(ClassInterfaceType.None)]
	public sealed class AttributeGridPersistenceExtension : SoldeVikBaseExtension, IPersistVariant, global::IxdaVan.IConfigHolder, global::IxdaVan.IProfileHolder
	{
		private global::IxdaVan.ColumnStateHolder columnStateHolder;

		private global::IxdaVan.AttributeTableManager tableManager;

		public override string Name => StringLookup.Decrypt("", 59625);

		protected override void Startup()
		{
			if (base.Application != null)
			{
				columnStateHolder = new global::IxdaVan.ColumnStateHolder();
				Logger.Info(StringLookup.Decrypt("", 59017), Name);
			}
		}

		protected override void Shutdown()
		{
			// After this, the Profile property returns null.
			columnStateHolder = null;
			Logger.Info(StringLookup.Decrypt("", 63539), Name);
		}

		void IPersistVariant.Load(IVariantStream stream)
		{
			Logger.Info(StringLookup.Decrypt("", 60165), Name);
			try
			{
				// Exceptions are logged and not rethrown, including a NullReferenceException when
				// Startup found no Application and left the holder null.
				columnStateHolder.Load(stream);
			}
			catch (Exception ex)
			{
				Trace.WriteLine(ex.ToString());
				Logger.Error(ex, StringLookup.Decrypt("", 57779), Name);
			}
			finally
			{
				// Runs whether or not Load succeeded and decrements the runtime wrapper's
				// reference count on the stream.
				Marshal.ReleaseComObject(stream);
			}
			Logger.Info(StringLookup.Decrypt("", 57867), Name);
		}

		void IPersistVariant.Save(IVariantStream stream)
		{
			Logger.Info(StringLookup.Decrypt("", 63130), Name);
			try
			{
				columnStateHolder.Save(stream);
			}
			catch (Exception ex)
			{
				Trace.WriteLine(ex.ToString());
				Logger.Error(ex, StringLookup.Decrypt("", 58794), Name);
			}
			finally
			{
				Marshal.ReleaseComObject(stream);
			}
			Logger.Info(StringLookup.Decrypt("", 63174), Name);
		}

		UID IPersistVariant.ID => ExtensionUid;

		/// <summary>
		/// Each read creates a new UIDClass whose Value is this class's Guid attribute, formatted
		/// with a looked-up format string.
		/// </summary>
		public static UID ExtensionUid => new UIDClass
		{
			Value = (object)typeof(AttributeGridPersistenceExtension).GUID.ToString(StringLookup.Decrypt("", 59038))
		};

		global::IxdaVan.ColumnStateHolder global::IxdaVan.IProfileHolder.Profile => columnStateHolder;

		global::IxdaVan.AttributeTableManager global::IxdaVan.IConfigHolder.Config
		{
			get
			{
				// While the application or holder is null, this returns null and tries again on
				// the next call; once built, the manager is never rebuilt.
				if (tableManager == null)
				{
					bool flag = base.Application != null;
					if (flag)
					{
						bool flag2 = columnStateHolder != null;
						if (flag2)
						{
							tableManager = global::IxdaVan.AttributeTableManager.GetInstance(base.Application, columnStateHolder);
						}
					}
				}
				return tableManager;
			}
		}
	}
}
