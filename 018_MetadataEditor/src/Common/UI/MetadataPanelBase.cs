using System;
using System.Windows.Forms;
using MetadataEditor.Common.AL;
using MetadataEditor.Common.AL.Data;
using SoldeVik.IxdaVan.Logging;

namespace MetadataEditor.Common.UI
{
	/// <summary>
	/// Base class for metadata panel.
	/// </summary>
	/// <remarks>
	/// Provide common behavior for all metadata panels. Also extend standard panel API with useful methods:
	/// virtual method <c>InitMetadata</c> for metadata initialization and set dirty flag and virtual metod <c>Cleanup</c>
	/// for cleaning up data in panel.
	/// </remarks>
	public abstract class MetadataPanelBase : UserControl
	{
		private bool isDirty;
		private bool isInitializationMetadata;
		private int isInitializationMetadataCounter;

		/// <summary>
		/// Returns related metadata part for given manager.
		/// </summary>
		/// <param name="manager">Manager.</param>
		/// <returns>Related metadata part for given manager.</returns>
		public abstract AbstractData GetRelatedDataFrom(MetadataManagerBase manager);
		/// <summary>
		/// Sets metadata part back to manager.
		/// </summary>
		/// <param name="manager">Manager.</param>
		/// <param name="data">Metadata part.</param>
		public abstract void SetRelatedDataTo(MetadataManagerBase manager, AbstractData data);

		/// <summary>
		/// Occurs after metadata is changed.
		/// </summary>
		public event EventHandler<MetadataChangedEventArgs> MetadataChanged;

		/// <summary>
		/// Initialize <c>HelpProvider</c>.
		/// </summary>
		/// <param name="helper">Help provider</param>
		public virtual void InitHelpProvider(HelpProvider helper) { }
		/// <summary>
		/// Performs initialization of panel by metadata using <see cref="DefaultData" /> object if <paramref name="data" />
		/// is <see langword="null" />.
		/// </summary>
		/// <param name="data">Metadata.</param>
		public virtual void InitMetadata(AbstractData data)
		{
			if (data == null)
				data = DefaultData;

			SetMetadata(data);

			CheckInitializationDataOnDefaut(data);
		}
		/// <summary>
		/// Cleanup data in panel, set clean metadata and set data dirty to inform configurator that
		/// data in panel has to be updated.
		/// </summary>
		public virtual void Cleanup()
		{
			// This is to figure out, whether a parameterless constructor exists
			var constructor = this.DataType.GetConstructor(Type.EmptyTypes);
			if (constructor == null)
				return;

			// Instance of data type should implement <c>AbstractData</c>
			var instance = constructor.Invoke(new object[] { }) as AbstractData;
			if (instance == null)
				return;

			// Clean data
			SetMetadata(instance);

			ControlContentChanged(this, EventArgs.Empty);
		}

		/// <summary>
		/// Event handler wrapper for <c>MetadataManagerBase.BeforeMetadataSave</c> event. Performs update metadata in panel before save.
		/// </summary>
		/// <param name="sender">Event sender.</param>
		/// <param name="args">Event arguments.</param>
		public virtual void BeforeMetadataSave(object sender, BeforeMetadataSaveEventArgs args)
		{
		}

		/// <summary>
		/// Gets or sets flag whether panel data has changed by user.
		/// </summary>
		/// <value>
		/// <see langword="true" /> if panel data has changed by user; otherwise, <see langword="false" />.
		/// </value>
		public bool IsDataDirty
		{
			get { return this.isDirty; }
			set { this.isDirty = value; }
		}

		/// <summary>
		/// Gets a value indicating whether this instance is not during metadata initialization.
		/// </summary>
		/// <value>
		/// 	<c>true</c> if this instance is not during metadata initialization; otherwise, <c>false</c>.
		/// </value>
		public bool IsNotInitializing
		{
			get { return this.isInitializationMetadataCounter == 0; }
		}

		/// <summary>
		/// Gets a value indicating whether panel supports encryption of its content.
		/// </summary>
		/// <value>
		/// 	<c>true</c> if panel supports encryption of its content; otherwise, <c>false</c>.
		/// </value>
		public virtual bool CanEncrypt
		{
			get { return true; }
		}

		/// <summary>
		/// Gets a value indicating whether panel supports modifications of its content.
		/// </summary>
		/// <value>
		/// 	<c>true</c> if panel supports modifications of its content; otherwise, <c>false</c>.
		/// </value>
		public virtual bool CanEdit
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Gets type of metadata.
		/// </summary>
		/// <value>
		/// Type of metadata.
		/// </value>
		public virtual Type DataType
		{
			get
			{
				return typeof(AbstractData);
			}
		}

		private AbstractData defaultData;
		/// <summary>
		/// Gets or sets the default data. Use in metadata initialization if null reference is passed.
		/// </summary>
		/// <value>
		/// Default data for initialization if initialization data are set to null.
		/// </value>
		public AbstractData DefaultData
		{
			get
			{
				return this.defaultData;
			}

			set
			{
				this.defaultData = value;
			}
		}

		#region Interface

		/// <summary>
		/// Sets metadata to panel.
		/// </summary>
		/// <param name="data">Metadata.</param>
		public virtual void SetMetadata(AbstractData data)
		{
		}
		/// <summary>
		/// Gets metadata from panel.
		/// </summary>
		public virtual AbstractData GetMetadata()
		{
			return DefaultData;
		}

		#endregion

		/// <summary>
		/// Raises the <see cref="E:MetadataChanged" /> event.
		/// </summary>
		/// <param name="args"><see cref="MetadataChangedEventArgs" /> instance containing the event data.</param>
		protected virtual void OnMetadataChanged(MetadataChangedEventArgs args)
		{
			if (this.MetadataChanged != null) // ensure we have at least one consumer...
			{
				var invocationList = this.MetadataChanged.GetInvocationList();
				for (int i = 0; i < invocationList.Length; i++)
				{
					try
					{
						EventHandler<MetadataChangedEventArgs> handler =
						   (EventHandler<MetadataChangedEventArgs>)invocationList[i];
						handler(this, args);
					}
					catch (Exception ex)
					{
						Logger.Error(ex);
					}
				}
			}
		}

		/// <summary>
		/// Begins the initialization of metadata.
		/// </summary>
		protected void BeginInitMetadata()
		{
			this.isInitializationMetadataCounter++;
		}

		/// <summary>
		/// Ends the initialization of metadata.
		/// </summary>
		protected void EndInitMetadata()
		{
			this.isInitializationMetadataCounter--;
		}

		/// <summary>
		/// Generic event handler when content has changed (it's checking initializing process).
		/// </summary>
		/// <param name="sender">Event sender.</param>
		/// <param name="e">Event arguments.</param>
		protected void ControlContentChanged(object sender, EventArgs e)
		{
			if (this.IsNotInitializing) // Is not initializing
			{
				this.IsDataDirty = true;

				OnMetadataChanged(new MetadataChangedEventArgs(this));
			}
		}

		/// <summary>
		/// Generic method for default data checking.
		/// </summary>
		/// <param name="data">Data to check.</param>
		protected void CheckInitializationDataOnDefaut(AbstractData data)
		{
			if (data == DefaultData && data != null)
				ControlContentChanged(this, EventArgs.Empty);
		}		
	}
}
