/*
 * Shows a notify window on its own STA thread whenever the DrawingWatcher raises DrawingIdle, and
 * closes it when the watcher raises DrawingBusy or when Close or Dispose is called. Show stores
 * the owner handle and starts the watcher. The current window and its dispatcher live in data,
 * which every thread swaps with Interlocked.Exchange, so each window is closed exactly once.
 */
using System;
using System.Threading;
using System.Windows.Threading;
using SoldeVik.Utils.UI;

namespace IxdaVan
{
	sealed class BlockingWindowHost : IDisposable
	{
		/// <summary>
		/// Shared between window threads and callers of Close or Dispose, and replaced or cleared
		/// only through Interlocked.Exchange.
		/// </summary>
		private WindowDispatcher data;
		private readonly DrawingWatcher barStatus;
		private readonly IBlockingUIThreadNotifyWindowCreator windowCreator;
		private IntPtr ownerWindowHandle;
		private bool disposed;

		public void Show(IntPtr ownerWindowHandle)
		{
			if (disposed)
				throw new ObjectDisposedException(null, Res.ProgressWindowHelper_ShowProgressWindow_ObjectDisposed);

			this.ownerWindowHandle = ownerWindowHandle;
			barStatus.Start();
		}

		public void Close()
		{
			if (disposed)
				throw new ObjectDisposedException(null, Res.ProgressWindowHelper_ShowProgressWindow_ObjectDisposed);

			// The watcher is stopped first so its timers stop producing idle and busy signals
			// before the window goes away.
			barStatus.Stop();
			CloseWindow();
		}

		public void Dispose()
		{
			Dispose(true);
		}

		private void Dispose(bool disposing)
		{
			if (disposed)
				return;

			if (disposing)
			{
				barStatus.Dispose();
				barStatus.DrawingBusy -= BarStatusTimerNotActive;
				barStatus.DrawingIdle -= BarStatusTaskBarTimerTick;
				CloseWindow();
			}
			disposed = true;
		}

		private void BarStatusTaskBarTimerTick(object sender, EventArgs e)
		{
			// Each idle signal gets a new thread with its own dispatcher, so the window can run
			// while the watched thread is stalled; IsBackground keeps the thread from holding the
			// process open.
			var thread = new Thread(ExecuteShowWindow);
			thread.Name = Res.ProgressBarTextBoxWindow;
			thread.TrySetApartmentState(ApartmentState.STA);
			thread.IsBackground = true;
			thread.Start();
		}

		private void BarStatusTimerNotActive(object sender, EventArgs e)
		{
			CloseWindow();
		}

		private void CloseWindow()
		{
			// Taking the reference and clearing the field in one atomic step means two callers
			// cannot close the same window; a null result means no window is shown.
			var current = Interlocked.Exchange(ref data, null);
			if (current != null)
				current.CloseOnThread();
		}

		private void ExecuteShowWindow()
		{
			INotifyWindow window = null;
			var dispatcher = Dispatcher.CurrentDispatcher;
			SynchronizationContext.SetSynchronizationContext(new DispatcherSynchronizationContext(dispatcher));
			window = windowCreator.Create();
			if (window == null)
				throw new InvalidOperationException(Res.ProgressWindowHelper_CurrentMustExist);

			// A window left from an earlier idle signal is swapped out and closed on its own
			// thread.
			var newData = Interlocked.Exchange(ref data, new WindowDispatcher(dispatcher, window));
			if (newData != null)
				newData.CloseOnThread();

			data.ShowOnThread(ownerWindowHandle);
			// Blocks until the Closed handler shuts this dispatcher down, and then the thread
			// ends.
			Dispatcher.Run();
		}

		private class WindowDispatcher
		{
			private readonly INotifyWindow window;
            private readonly Dispatcher dispatcher;

            public WindowDispatcher(Dispatcher dispatcher, INotifyWindow window) {
                this.dispatcher = dispatcher;
                this.window = window;
            }

			public INotifyWindow Window { get { return window; } }

			public Dispatcher OwnerDispatcher { get { return dispatcher; } }
						
            public void ShowOnThread(IntPtr ownerHwnd) {
                window.Closed += Closed;

                // When called from another thread, Show is posted to the window's own dispatcher
                // at Send priority.
                if (!dispatcher.CheckAccess())
                    dispatcher.BeginInvoke(new Action<INotifyWindow, IntPtr>((target, hwnd) => target.Show(hwnd))
                                  , DispatcherPriority.Send, window, ownerHwnd);
                else
                    window.Show(ownerHwnd);
            }

            public void CloseOnThread() {

                if (!dispatcher.CheckAccess())
                    dispatcher.BeginInvoke(new Action<INotifyWindow>(target => target.Close()), DispatcherPriority.Send, window);
                else
                    window.Close();
            }

            /// <summary>
            /// Shutting the dispatcher down is what lets Dispatcher.Run in ExecuteShowWindow
            /// return.
            /// </summary>
            private void Closed(object sender, EventArgs e) {
                window.Closed -= Closed;
                dispatcher.InvokeShutdown();
            }
        }
	}
}
