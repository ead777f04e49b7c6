/*
 * Exports the attribute rows of one or more data sources to an Excel workbook, one worksheet per
 * source. ExecuteExport validates the parameters, optionally adds each source's related tables,
 * deletes any existing file, then for each source prepares a cursor, picks a unique sheet name and
 * passes the source to ExcelWorkbookWriter.WriteWorksheet. ExportRowsToSandbox is a second path
 * that writes one source cell by cell through a ClosedXML helper created in a separate sandboxed
 * AppDomain. Registry checks on installed Excel versions set the row and column limits. Both paths
 * add each written sheet name to _sheetNames, so later sources with the same name get a numeric
 * suffix.
 */
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Policy;
using SoldeVik.Common;
using SoldeVik.Common.Converters;
using SoldeVik.IxdaVan.Logging;
using BriteTra.Resources;

namespace BriteTra.Executors
{
	public class ExportAttributesToExcelFileExecutor : ExportAttributesToFileExecutor
	{
		private const string EXCEL_PROG_ID = "Excel.Application";

		/// <summary>
		/// Wraps a COM object so that a using block releases it. Dispose clears the reference, so a
		/// second call does nothing.
		/// </summary>
		private sealed class ComObjectHolder<T> : IDisposable where T : class
		{
			public ComObjectHolder(T comObject)
			{
				ComObject = comObject;
			}

			public T ComObject { get; private set; }

			public void Dispose()
			{
				if (ComObject == null) return;
				Marshal.ReleaseComObject(ComObject);
				ComObject = null;
			}
		}

		/// <summary>
		/// Derives from MarshalByRefObject, so when it is created in another AppDomain the caller
		/// works through a proxy and the ClosedXML workbook stays inside that domain.
		/// </summary>
		[Serializable]
		internal sealed class OpenXmlHelper : MarshalByRefObject, IDisposable
		{
			private ClosedXML.Excel.XLWorkbook _xlWorkbook;
			private ClosedXML.Excel.IXLWorksheet _sheet;
			private readonly string _fileName;
			private bool _disposed;

			public OpenXmlHelper(string fileName, string worksheetName)
				: this(fileName, worksheetName, false) { }
			/// <summary>
			/// An existing workbook is reopened only when the file exists and keepExistingWorkbook
			/// is true; otherwise a new empty workbook is started. Either way, a new worksheet with
			/// the given name is added and all later writes go to it.
			/// </summary>
			public OpenXmlHelper(string fileName, string worksheetName, bool keepExistingWorkbook = false)
			{
				if (fileName == null) throw new ArgumentNullException("fileName");
				if (worksheetName == null) throw new ArgumentNullException("worksheetName");

				_fileName = fileName;

				_xlWorkbook = File.Exists(fileName) && keepExistingWorkbook
					? new ClosedXML.Excel.XLWorkbook(fileName)
					: new ClosedXML.Excel.XLWorkbook();
				
				_sheet = _xlWorkbook.AddWorksheet(worksheetName);
			}

			/// <summary>
			/// Row and column are 1-based, as ClosedXML cells are. Bold applies only to this cell's
			/// font.
			/// </summary>
			public void SetCellValue(int row, int column, object value, bool bold = false)
			{
				if (_disposed) throw new ObjectDisposedException(this.GetType().FullName);
				
				var cell = _sheet.Cell(row, column);
				cell.SetValue(value);
				
				if (bold) cell.Style.Font.SetBold();
			}

			public void Save()
			{
				if (_disposed) throw new ObjectDisposedException(this.GetType().FullName);

				_xlWorkbook.SaveAs(_fileName);
			}

			#region IDisposable

			/// <summary>
			/// Implemented explicitly, so it can only be called through IDisposable, as the using
			/// block in ExportRowsToSandbox does. Repeated calls return early.
			/// </summary>
			void IDisposable.Dispose()
			{
				if (_disposed) return;

				_xlWorkbook.Dispose();
				_xlWorkbook = null;
				_sheet = null;
				
				_disposed = true;
			}

			#endregion
		}

		/// <summary>
		/// Sheet names already written by this instance. GetProperSheetName checks it to avoid
		/// reusing a name.
		/// </summary>
		protected readonly HashSet<string> _sheetNames = new HashSet<string>();
		protected string _currentSheetName;

		public override string DefaultFileExtension
		{
			get { return ".xlsm"; }
		}

		private IReadOnlyList<ExportAttributesDataSource> _dataSources;
		public IReadOnlyList<ExportAttributesDataSource> DataSources
		{
			get { return _dataSources; }
			set { _dataSources = value; }
		}

		private bool _exportRelatedTables;
		public bool ExportRelatedTables
		{
			get { return _exportRelatedTables; }
			set { _exportRelatedTables = value; }
		}

		///<summary>
		///Excel specification: Worksheet: Row 1,048,576, column 16,384
		///</summary>
		public static int GetMaxRowCount()
		{
			// If no version is found, DefaultIfEmpty yields 0, so Max is 0 and the limit stays at
			// 65,536. A found version of 12 or higher gives 1,048,576.
			return IsExcelInstalled() && TryGetExcelVersionNumbers().DefaultIfEmpty().Max() > 11
				? 1048576
				: 65536;
		}
		public static int GetMaxColumnCount()
		{
			// Uses the same version test as GetMaxRowCount: 16,384 columns for versions above 11,
			// otherwise 256.
			return IsExcelInstalled() && TryGetExcelVersionNumbers().DefaultIfEmpty().Max() > 11
				? 16384
				: 256;
		}
		/// <summary>
		/// True only if the Excel ProgID is registered and at least one version found in the
		/// registry is 11 or higher.
		/// </summary>
		public static bool IsSupportedExcelVersionInstalled()
		{
			return IsExcelInstalled() && TryGetExcelVersionNumbers().Any(Internal_SupportedVersion);
		}

		#region Utils
		private static bool Internal_SupportedVersion(int x)
		{
			return x >= 11;
		}

		private static bool IsExcelInstalled()
		{
			var excelType = Type.GetTypeFromProgID(EXCEL_PROG_ID);
			return excelType != null;
		}

		/// <summary>
		/// Lazy iterator: the Office key stays open while the caller enumerates. Example: subkey
		/// "16.0" parses to 16.0, truncates to 16, needs an Excel subkey under "16.0" and the key
		/// "Excel.Application\CurVer16" in HKCR, then yields 16. Non-numeric subkeys are skipped.
		/// </summary>
		private static IEnumerable<int> TryGetExcelVersionNumbers()
		{
			using (var rootkey = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Office", false))
			{
				if (rootkey == null) yield break;

				var versionSubkeys = rootkey.GetSubKeyNames();
				foreach (var versionSubkey in versionSubkeys)
				{
					// only numerical
					double versionNumber;
					// The invariant culture makes "16.0" parse the same way under any locale.
					if (!double.TryParse(versionSubkey, NumberStyles.Float, CultureInfo.InvariantCulture, out versionNumber)) continue;

					// office installed / been used?
					using (var excelSubkey = rootkey.OpenSubKey(versionSubkey + @"\Excel", false))
						if (excelSubkey == null) continue;

					// proper excel version is being registered?
					int testnx = (int)Math.Truncate(versionNumber);
					using (var testsubkey = Registry.ClassesRoot.OpenSubKey(@"Excel.Application\CurVer" + testnx, false))
						if (testsubkey == null) continue;

					yield return testnx;
				}
			}
		}

		#endregion

		protected override void ValidateParameters()
		{
			if (DataSource == null 
				&& DataSources == null)
				throw new RequiredParameterNullException("DataSources");

			// With no file name, the limit comes from the installed Excel. With a file name, it is
			// fixed at 16,384.
			var maxColumns = (string.IsNullOrEmpty(FileName))
				? GetMaxColumnCount()
				: 16384;

			// When only DataSource is set, it is wrapped in an array so that the single source is
			// checked too. Any source with more fields than the limit fails validation.
			if ((DataSources ?? new[] { DataSource })
				.Any(ds =>
				{
					var fl = ds.FieldsToExport;
					return fl != null && fl.Count > maxColumns;
				}))
				throw new InvalidRequiredParameterException("FieldsToExport",
					string.Format(Resource.ExportAttributesToExcelFileExecutor_TooManyFieldsError, maxColumns));
		}

		internal override void ExecuteExport(TrackCancelHelper track)
		{
			track.Message = Resource.Executor_ValidatingParameters;
			ValidateParameters();

			// Promotes the single DataSource to a list so that the loop below handles both cases.
			if (DataSources == null)
				DataSources = new[] { DataSource };

			ExportAttributesToFileExecutor.CheckForCancellation(track);

			if (!string.IsNullOrEmpty(FileName) && System.IO.File.Exists(FileName))
				System.IO.File.Delete(FileName);

			if (ExportRelatedTables)
			{
				var dataSources = new List<ExportAttributesDataSource>();
				// Each original source is followed by its related tables. If looking up the
				// related tables fails, the error is logged and the source is still exported.
				foreach (var ds in DataSources.ToList())
				{
					dataSources.Add(ds);
					try
					{
						dataSources.AddRange(GetRelatedTables(ds.Table).Select(x => new ExportAttributesDataSource(x)));
					}
					catch (Exception ex)
					{
						Logger.Error(ex, "Failed to get the table's related tables.");
					}
				}

				DataSources = dataSources;
			}

			using (var excel = new IxdaVan.ExcelWorkbookWriter(FileName))
			{
				foreach (var ds in DataSources)
				{
					// DataSource is set to the current source because PrepareDataSource and the
					// other inherited members read it.
					DataSource = ds;

					track.Message = Resource.PrepareSourceData;

					ICursor cursor;
					int maxCount;
					PrepareDataSource(out cursor, out maxCount);

					_currentSheetName = GetProperSheetName(DataSource.Name);

					try
					{
						ExportAttributesToFileExecutor.CheckForCancellation(track);
						track.MinRange = 0;
						track.MaxRange = 100;
						track.StepValue = 1;

						// When FileName is empty, the cursor is still prepared and released, but
						// nothing is written.
						if (!string.IsNullOrEmpty(FileName))
						{
							var fields = GetSupportedFields(ds);
							excel.WriteWorksheet(ds, _currentSheetName, fields, track, ExportFieldAliases, DomainAndSubtypeDescriptions);
						}
					}
					finally
					{
						// The cursor is released even when cancellation or a write throws.
						if (cursor != null)
							Marshal.ReleaseComObject(cursor);
					}

					// Recorded only after the source is processed, so a later source with the same
					// name gets a "(1)" suffix.
					_sheetNames.Add(_currentSheetName);
				}
			}
		}

		#region Utilities

		/// <summary>
		/// Returns nothing unless the underlying table is an IObjectClass. Relates from the layer's
		/// relationship collection are merged with Union, which drops duplicates, and classes that
		/// are not tables are filtered out.
		/// </summary>
		protected static IEnumerable<IAttributeTable> GetRelatedTables(IAttributeTable table)
		{
			var objectClass = table.AttributeTable as IObjectClass;
			if (objectClass == null) return Enumerable.Empty<IAttributeTable>();

			var relatedObjectClasses = SoldeVik.Utils.AL.RelationshipUtilities.GetRelatedClasses(objectClass);

			var relationshipCollection = table as IRelationshipClassCollection;
			if (relationshipCollection != null)
			{
				relatedObjectClasses = relatedObjectClasses
					.Union(SoldeVik.Utils.AL.RelationshipUtilities.GetRelatedClasses(SoldeVik.Utils.AL.RelationshipUtilities.GetRelates(relationshipCollection),
						objectClass));
			}

			return relatedObjectClasses.Select(GetRelatedTable).Where(x => x != null);
		}

		private static IAttributeTable GetRelatedTable(IObjectClass relatedClass)
		{
			var table = relatedClass as ITable;
			if (table == null) return null;

			string name;
			try
			{
				// Some classes throw NotImplementedException for AliasName; the dataset name is
				// used instead.
				name = relatedClass.AliasName;
			}
			catch (NotImplementedException)
			{
				name = ((IDataset) relatedClass).Name;
			}

			var featureClass = relatedClass as IFeatureClass;
			// Feature classes are wrapped in a feature layer and other tables in a standalone
			// table, so both can be exported as IAttributeTable.
			return featureClass != null
				? (IAttributeTable) new FeatureLayerClass {FeatureClass = featureClass, Name = name}
				: new StandaloneTableClass {Table = table, Name = name};
		}

		internal void ExportRowsToSandbox(TrackCancelHelper trackCancel, ICursor cursor, int maxCount)
		{
			var fields = GetSupportedFields(DataSource);

			int maxColumns = Math.Min(16384, fields.Count);
			// Row 1 holds the headers, so the data is capped at 1,048,575 rows, which fills
			// exactly 1,048,576 rows.
			int maxRows = Math.Min(1048575, maxCount);

			trackCancel.Message = string.Format(Resource.ExportAttributesExecutor_Message, 0, maxRows);
			var appDomainSetup = new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory, };
			var evidence = new Evidence();
			evidence.AddHostEvidence(new Zone(SecurityZone.MyComputer));
			var sandbox = SecurityManager.GetStandardSandbox(evidence);
			string openxmlAssemblyCodeBase = System.Reflection.Assembly.GetExecutingAssembly().CodeBase;
			var appDomain = AppDomain.CreateDomain(string.Format("{0} Sandbox", "ClosedXML"), evidence, appDomainSetup, sandbox);
			// While attached, any failed assembly resolution in the current domain is answered by
			// loading this assembly from its code base. The finally block detaches the handler and
			// unloads the sandbox domain.
			ResolveEventHandler resolveHandler = 
				(_, args) => System.Reflection.Assembly.LoadFrom(openxmlAssemblyCodeBase);
			try
			{
				AppDomain.CurrentDomain.AssemblyResolve += resolveHandler;
				
				var table = DataSource.Table;
				var featureLayer = table as IFeatureLayer;
				var standaloneTable = table as IStandaloneTable;
				var sheetName = GetProperSheetName(
					(featureLayer != null ? featureLayer.Name : null)
					?? (standaloneTable != null ? standaloneTable.Name : null)
					?? Resource.ExportAttributesToExcelFileExecutor_ExcelWorkbookSheetName);
				
				// The third constructor argument, true, reopens an existing file, so repeated
				// calls add sheets to the same workbook instead of replacing it.
				using (var xlWriter = (OpenXmlHelper) appDomain.CreateInstanceFromAndUnwrap(
					openxmlAssemblyCodeBase,
					typeof (OpenXmlHelper).FullName, true,
					System.Reflection.BindingFlags.Default, null, new object[] {FileName, sheetName, true}, null, null))
				{
					// Writes the header row in bold, using aliases or field names depending on
					// ExportFieldAliases.
					for (var i = 0; i < maxColumns; i++)
						xlWriter.SetCellValue(1, i + 1, ExportFieldAliases ? fields[i].Alias : fields[i].Field.Name, true);

					if (cursor != null)
					{
						var valueManager = new ValueManager(DomainAndSubtypeDescriptions,
							DataSource.Table.AttributeTable as ISubtypes, fields);
						var values = new object[maxColumns];
						int r = 0;
						var writeStart = DateTime.UtcNow;
						IRow iRow;
						while ((iRow = cursor.NextRow()) != null)
						{
							// Stops at the same data-row cap as maxRows, even if the cursor has
							// more rows.
							if (r >= 1048575) break;

							ExportAttributesToFileExecutor.CheckForCancellation(trackCancel);
							bool[] valueFlags;
							valueManager.FillWithValues(values, iRow, false, out valueFlags);

							for (var c = 0; c < values.Length; c++)
								xlWriter.SetCellValue(r + 2, c + 1, values[c]);

							r++;

							var writeElapsed = DateTime.UtcNow - writeStart;
							// Progress is reported at most about every 100 ms. Example: r = 500
							// and maxRows = 2000 gives Position 25.
							if (writeElapsed.TotalMilliseconds > 100)
							{
								writeStart = DateTime.UtcNow;
								trackCancel.Message = string.Format(Resource.ExportAttributesExecutor_Message, r, maxRows);
								trackCancel.Position = (100*r)/maxRows;
							}
						}
						trackCancel.Message = string.Format(Resource.ExportAttributesExecutor_Message, r, maxRows);
					}

					trackCancel.Position = 100;
					// The whole workbook is written to FileName only here, after all rows.
					xlWriter.Save();
				}

				_sheetNames.Add(sheetName);
			}
			finally
			{
				AppDomain.CurrentDomain.AssemblyResolve -= resolveHandler;
				if (appDomain != null) AppDomain.Unload(appDomain);
			}
		}
		
		/// <summary>
		/// Truncating to 26 characters leaves room for a suffix such as "(99)" within Excel's
		/// 31-character sheet-name limit. Example: if "Roads" and "Roads(1)" are taken, this
		/// returns "Roads(2)".
		/// </summary>
		protected string GetProperSheetName(string name)
		{
			if (name.Length > 26) name = name.Substring(0, 26);

			if (!_sheetNames.Contains(name)) return name;

			int i = 1;
			while (_sheetNames.Contains(string.Format(@"{0}({1})", name, i)))
			{
				i++;
			}
			return string.Format("{0}({1})", name, i);
		}

		#endregion
	}
}
