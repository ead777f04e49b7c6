/*
 * Runs one delegate on a background thread while the calling thread shows a modal progress viewer.
 * It then returns the delegate's result or rethrows its exception on the caller. The viewer's
 * CancelClick only sets a flag: the work keeps running, the caller still waits for it, and the
 * caller then gets null. The worker closes the viewer when the work ends, after waiting until the
 * viewer reports it is displayed.
 */
using System;
using System.ComponentModel;
using System.Threading;
using System.Windows.Forms;
using SoldeVik.IxdaVan.UI.WinFormsControls;
using ObriNo.UI.Controls;

namespace SoldeVik.IxdaVan.UI.WinFormsControls
{
	/// <summary>
	/// Simple single-threaded worker with progress bar.
	/// </summary>
	public class ProgessableWorker : Component
	{
		#region -----[ Fields ]-----
		bool _isBusy;
		object _result;
		Exception _exception;
		/// <summary>
		/// Holds one of the four handler delegate types; DoWork decides how to call it by testing
		/// its type.
		/// </summary>
		Delegate _workHandler;
		bool _cancellationPending;

		readonly IWin32Window _parent;
		IProgessableViewer _progressViewer;
		#endregion

		public bool IsBusy
		{
			get { return _isBusy; }
		}

		public bool CancellationPending
		{
			get { return _cancellationPending; }
		}

		public IProgessableViewer ProgressViewer
		{
			get { return _progressViewer; }
			set
			{
				if (value == null) throw new ArgumentNullException("value");
				// Moves the cancel subscription from the old viewer to the new one, so cancels
				// keep reaching this worker.
				_progressViewer.CancelClick -= CancelClick;
				_progressViewer = value;
				_progressViewer.CancelClick += CancelClick;
			}
		}

		[Obsolete]
		public string ProgressText
		{
			get { return _progressViewer.Description; }
			set { _progressViewer.Description = value; }
		}

		public ProgessableWorker()
			: this(null) { }

		public ProgessableWorker(IWin32Window parent)
		{
			_parent = parent;
			_progressViewer = new ProgressForm
			                  {
			                  	ProgressStyle = ProgressBarStyle.Marquee,
			                  	Description = "Progress is coming..."
			                  };
			_progressViewer.CancelClick += CancelClick;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && _progressViewer != null)
			{
				_progressViewer.Dispose();
				_progressViewer = null;
			}
			base.Dispose(disposing);
		}

		#region -----[ RunWork* methods family ]-----
		public void RunWork(SimpleWorkHandler handler)
		{
			RunWorkInternal(handler, null);
		}

		public void RunWork(Action<object> handler, object argument)
		{
			RunWorkInternal(handler, argument);
		}

		public object RunWork(WorkHandler handler)
		{
			return RunWorkInternal(handler, null);
		}

		public object RunWork(ParameterizedWorkHandler handler, object argument)
		{
			return RunWorkInternal(handler, argument);
		}

		void DoWork(object argument)
		{
			try
			{
				_result = null;
				_exception = null;
				if (_workHandler is SimpleWorkHandler)
				{
					((SimpleWorkHandler)_workHandler)();
				}
				else if (_workHandler is WorkHandler)
				{
					_result = ((WorkHandler)_workHandler)();
				}
				else if (_workHandler is ParameterizedWorkHandler)
				{
					_result = ((ParameterizedWorkHandler)_workHandler)(argument);
				}
				else if (_workHandler is Action<object>)
				{
					((Action<object>)_workHandler)(argument);
				}
			}
			catch (Exception e)
			{
				_exception = e;
			}

			// Waits until the viewer has loaded, so the Close below reaches a form that ShowDialog
			// has actually shown.
			while (!_progressViewer.Displayed)
			{
				Application.DoEvents();
				Thread.Sleep(0);
			}
			_progressViewer.Close();
		}

		object RunWorkInternal(Delegate handler, object argument)
		{
			if (handler == null) throw new ArgumentNullException("handler");
			if (_isBusy) throw new Exception("Another work executing yet.");
			_isBusy = true;
			try
			{
				_workHandler = handler;
				// The worker thread copies the caller's culture, so formatting and resources in
				// the handler match the UI thread.
				var thread = new Thread(DoWork) { CurrentCulture = Thread.CurrentThread.CurrentCulture, CurrentUICulture = Thread.CurrentThread.CurrentUICulture };
				thread.Start(argument);
				// Blocks here with a modal message loop until the viewer closes, either from
				// DoWork or from the user.
				_progressViewer.ShowDialog(_parent);
				thread.Join();
				// A cancel discards both the result and any exception the work threw.
				if (_cancellationPending) return null;
				if (_exception != null) throw _exception;
				return _result;
			}
			finally
			{
				// Cleared in finally, so a thrown exception still leaves the worker ready for
				// another run.
				_workHandler = null;
				_isBusy = false;
			}
		}


		void CancelClick(object sender, EventArgs e)
		{
			_cancellationPending = true;
		}
		#endregion
	}
}
