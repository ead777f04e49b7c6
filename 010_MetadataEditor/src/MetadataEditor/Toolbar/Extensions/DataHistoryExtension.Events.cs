using ESRI.ArcGIS.Editor;
using SoldeVik.Utils.AL;

namespace MetadataEditor.Toolbar.Extensions
{
	/// <summary>
	/// The extension's editor events, which its start and shut-down name: when an edit session stops, the history
	/// of the edited layers is asked for (<see cref="RegisterEvents(bool)"/>, given whether the edits were saved).
	/// </summary>
	public sealed partial class DataHistoryExtension
	{
		private void RegisterEvents()
		{
			_editor = ArcGisUtils.FindEditorExtension(Application);
			_editEvents = _editor as IEditEvents_Event;
			if (_editEvents != null)
			{
				_editEvents.OnStopEditing += RegisterEvents;
			}
		}

		private void UnregisterEvents()
		{
			if (_editEvents != null)
			{
				_editEvents.OnStopEditing -= RegisterEvents;
			}
			_editEvents = null;
			_editor = null;
		}
	}
}
