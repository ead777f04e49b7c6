using System;
using System.Windows.Forms;

namespace SoldeVik.IxdaVan.UI.WinFormsControls
{
	/// <summary>
	/// Common interface for all custom forms that show progress.
	/// </summary>
	public interface IProgessableViewer : IDisposable
	{
		string Caption { get; set; }

		string Description { get; set; }

		/// <summary>
		/// ProgessableWorker waits for this to become true before calling Close from its work
		/// thread.
		/// </summary>
		bool Displayed { get; }

		int ProgressValue { get; set; }

		int ProgressMinimum { get; set; }

		int ProgressMaximum { get; set; }

		ProgressBarStyle ProgressStyle { get; set; }

		event EventHandler CancelClick;

		DialogResult ShowDialog(IWin32Window owner);

		void Close();
	}
}
