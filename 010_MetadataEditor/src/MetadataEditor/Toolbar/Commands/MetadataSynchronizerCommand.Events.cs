namespace MetadataEditor.Toolbar.Commands
{
	/// <summary>
	/// The command's document events, which its creation names: a new or opened document gets the command on its
	/// menus and the synchronize extension found (<see cref="InitializeCommandBars"/>).
	/// </summary>
	public sealed partial class MetadataSynchronizerCommand
	{
		private void RegisterEvents()
		{
			_docEvents.NewDocument += InitializeCommandBars;
			_docEvents.OpenDocument += InitializeCommandBars;
		}
	}
}
