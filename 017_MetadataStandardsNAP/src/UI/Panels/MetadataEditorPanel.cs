using System;
using MetadataEditor.Common;
using System.Windows.Forms;

namespace Metadata.Standards.NAP.UI.Panels
{
	/// <summary>
	/// Empty control that define the properties that a control just have to contain to be a MetadataEditor.Common.EditorPanel
	/// </summary>
	public partial class MetadataEditorPanel : UserControl
	{
		#region Events

		/// <summary>
		/// Event fire just before a metadata is set on the window
		/// </summary>
		public event EventHandler BeginInitMetadata;

		/// <summary>
		/// Event fire just after a metadata have been set on the window
		/// </summary>
		public event EventHandler EndInitMetadata;

		#endregion

		public MetadataEditorPanel()
		{
			InitializeComponent();
		}

		/// <summary>Shows the given metadata object in the panel</summary>
		public virtual void EditMetadataObject(object md) { }

		/// <summary>Reads the metadata object from the panel</summary>
		public virtual object GetMetadataObject() { return null; }

		/// <summary>Empties the panel</summary>
		public virtual void ClearEditor() { }

		/// <summary>Calls the handler when the data in the panel changes</summary>
		public virtual void SubscribeToChangeData(EventHandler handler) { }

		#region Call Events

		protected void RaiseBeginInitMetadata()
		{
			if (BeginInitMetadata != null)
				BeginInitMetadata(this, null);
		}

		protected void RaiseEndInitMetadata()
		{
			if (EndInitMetadata != null)
				EndInitMetadata(this, null);
		}

		#endregion
	}
}
