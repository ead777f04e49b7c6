using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using SoldeVik.Common;
using SoldeVik.Common.Converters;
using SoldeVik.Utils.AL;
using SoldeVik.Utils.Logging;
using BriteTra.Resources;

namespace BriteTra.Executors
{
	/// <summary>
	/// Deletes the named fields from Table one at a time. A failure on one field does not stop the
	/// loop; all failures are rethrown together as one SoldeVikAggregateException after the schema
	/// lock is restored.
	/// </summary>
	public sealed class DropMultipleFieldsExecutor
	{
		private const int NoSchemaLicenseError = -2147220960;
		private const int DeleteWeightFieldError = -2147219878;
		private const int DeleteRequiredFieldError = -2147219877;
		private const int DeleteSubtypeFieldError = -2147219876;
		private const int DeleteLastFieldError = -2147219875;
		private const int DeleteRelKeyFieldError = -2147219873;
		private const int DbmsNotSupportedError = -2147215862;

		/// <summary>
		/// Kept as a long and changed only through Interlocked, so DeletedFieldCount can be read
		/// from another thread while Execute runs.
		/// </summary>
		private long _deletedFieldCount;

		#region Input parameters

		/// <summary> Table to drop fields from </summary>
		public ITable Table { get; set; }

		/// <summary> Fields to drop from the Table </summary>
		public ICollection<string> Fields { get; set; }

		#endregion

		/// <summary> Number of fields deleted </summary>
		public int DeletedFieldCount
		{
			get
			{
				return (int) Interlocked.Read(ref _deletedFieldCount);
			}
		}

		public void Execute(ITrackCancel trackCancel = null)
		{
			using (var trackCancelHelper = new TrackCancelHelper(trackCancel))
			{
				try
				{
					// Reset before validation, so a reused instance starts from zero and an early
					// return reports 0.
					Interlocked.Exchange(ref _deletedFieldCount, 0);

					var table = Table;
					if (table == null)
						throw new RequiredParameterNullException("Table");

					var fieldNames = Fields;
					if (fieldNames == null)
						throw new RequiredParameterNullException("Fields");

					if (fieldNames.Count == 0)
						throw new InvalidRequiredParameterException("Fields");

					var dataset = table as IDataset;
					if (dataset != null)
					{
						// Check if the input dataset is ReadOnly
						if (dataset.IsReadOnly())
							throw new InvalidRequiredParameterException("Table", Resource.DropMultipleFieldsExecutor_ReadonlyDataset);

						// Check if the input dataset is being edited
						if (dataset.IsBeingEdited())
							throw new InvalidRequiredParameterException("Table", Resource.DropMultipleFieldsExecutor_DatasetIsBeingEdited);
					}

					// If the table has no deletable fields then there is nothing left to do
					if (!table.HasDeletableFields())
						return;

					// Names that are null, empty, not found or not deletable are dropped silently.
					// Duplicate names are kept, so the same field is passed to DeleteField more
					// than once.
					var fields = fieldNames.Select(n => TryGetDeletableField(table.Fields, n)).Where(f => f != null).ToList();

					// If the fields collection is empty then there is nothing left to do
					if (fields.Count == 0) return;

					// Check if cancel was requested
					if (trackCancelHelper.CancellationPending)
						return;

					// The range follows the filtered list, not Fields. For example, 5 names with 2
					// unknown give a maximum of 3, with one Step per attempted field.
					trackCancelHelper.SetProgressorValues(0, fields.Count, 1);

					var exceptions = new List<Exception>(fieldNames.Count);

					// Check if the input dataset implements ISchemaLock
					var schemaLock = table as ISchemaLock;
					try
					{
						// If the input dataset implements ISchemaLock, lock it exclusively
						if (schemaLock != null)
						{
							// The exclusive lock is taken before the first DeleteField and set
							// back to shared in the finally block, whether the loop ends normally,
							// by cancel or by exception.
							schemaLock.ChangeSchemaLock(esriSchemaLock.esriExclusiveSchemaLock);
						}

						foreach (var field in fields)
						{
							// A cancel returns here, but the finally block still restores the lock
							// and throws the errors gathered so far. Fields already deleted stay
							// deleted.
							if (trackCancelHelper.CancellationPending)
								return;

							trackCancelHelper.Message = string.Format(Resource.DropMultipleFieldsExecutor_DeletingField, field.Name);

							try
							{
								table.DeleteField(field);
								Interlocked.Increment(ref _deletedFieldCount);
							}
							catch (COMException ex)
							{
								// The COM ErrorCode selects a specific exception for each known
								// constant; any other code gets the default one.
								int fdoErr = ex.ErrorCode;
								Exception deleteExp;
								switch (fdoErr)
								{
									case DeleteLastFieldError:
										deleteExp = DeleteFieldException.CreateDeleteLastFieldException(field.Name, ex);
										break;

									case NoSchemaLicenseError:
										deleteExp = DeleteFieldException.CreateNoSchemaLicenseDeleteFieldException(field.Name, ex);
										break;

									case DbmsNotSupportedError:
										deleteExp = DeleteFieldException.CreateDbmsNotSupportDeleteFieldException(field.Name, ex);
										break;

									case DeleteRelKeyFieldError:
										deleteExp = DeleteFieldException.CreateDeleteRelKeyFieldException(field.Name, ex);
										break;

									case DeleteRequiredFieldError:
										deleteExp = DeleteFieldException.CreateDeleteRequiredFieldException(field.Name, ex);
										break;

									case DeleteSubtypeFieldError:
										deleteExp = DeleteFieldException.CreateDeleteSubtypeFieldException(field.Name, ex);
										break;

									case DeleteWeightFieldError:
										deleteExp = DeleteFieldException.CreateDeleteWeightFieldException(field.Name, ex);
										break;

									default:
										deleteExp = DeleteFieldException.CreateDefaultDeleteFieldException(field.Name, ex);
										break;
								}
								exceptions.Add(deleteExp);
							}
							catch (Exception ex)
							{
								// Failures that are not COM errors are also recorded, and the loop
								// goes on.
								exceptions.Add(DeleteFieldException.CreateDefaultDeleteFieldException(field.Name, ex));
							}

							trackCancelHelper.Step();
						}
					}
					finally
					{
						// If the input dataset implements ISchemaLock we need to change the lock on it back to shared
						if (schemaLock != null)
						{
							schemaLock.ChangeSchemaLock(esriSchemaLock.esriSharedSchemaLock);
						}

						// Check if the cancel was not requested and set proper messages on ProgressDialog
						if (!trackCancelHelper.CancellationPending)
						{
							// Forced to the maximum only when not cancelled, so a cancelled run
							// leaves the bar where it stopped.
							trackCancelHelper.Position = trackCancelHelper.MaxRange;
							trackCancelHelper.Message = Resource.OperationComplete;
						}

						// If any exceptions were caught, we want to make sure that the information is communicated to the user
						if (exceptions.Count > 0)
						{
							// An exception thrown from finally replaces any exception already
							// propagating, such as one from ChangeSchemaLock.
							throw new SoldeVikAggregateException(exceptions);
						}
					}
				}
				catch (Exception exception)
				{
					// Logged with the class name, then rethrown unchanged. This includes the
					// parameter checks above.
					Logger.Error(exception, MethodBase.GetCurrentMethod().ReflectedType.FullName);
					throw;
				}
			}
		}

		/// <summary> Tries to get a <see cref="IField"/> that is deletable by its name </summary>
		private static IField TryGetDeletableField(IFields fields, string name)
		{
			if (string.IsNullOrEmpty(name)) return null;

			// FindField returns -1 for an unknown name, so the loop body never runs. Otherwise
			// only the field at idx is examined, because every path leaves after one pass.
			var idx = fields.FindField(name);

			// If the requested fileld is not exists
			for (int i = idx; i >= 0; i--)
			{
				var candidate = fields.Field[i];
				if (candidate == null) break;

				if (candidate.IsDeletable()) return candidate;
				break;
			}

			return null;
		}
	}
}
