namespace SoldeVik.IxdaVan.UI.WinFormsControls
{
	/// <summary>
	/// Work without argument and result.
	/// </summary>
	public delegate void SimpleWorkHandler();

	/// <summary>
	/// Work without argument that returns a result.
	/// </summary>
	public delegate object WorkHandler();

	/// <summary>
	/// Work with argument that returns a result.
	/// </summary>
	public delegate object ParameterizedWorkHandler(object argument);

	/// <summary>
	/// State of the Windows 7 progress bar.
	/// </summary>
	public enum Windows7ProgressBarState
	{
		/// <summary>
		/// Separate from TaskbarProgressBarState; these values are not interchangeable with its
		/// native flag values.
		/// </summary>
		Normal = 1,
		Error = 2,
		Pause = 3
	}
}
