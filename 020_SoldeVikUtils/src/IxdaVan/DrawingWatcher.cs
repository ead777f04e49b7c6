/*
 * Watches whether a dispatcher thread keeps up. A DispatcherTimer on that thread ticks every 200
 * ms and stamps the stopwatch time. A one-shot thread-pool Timer is re-armed by each tick, so it
 * fires only if those stamps stop arriving, and it then raises DrawingIdle. When ticks come back
 * promptly, DrawingBusy is raised. Both threads share mainTimerActive, so each signal is raised
 * once per change.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Windows.Threading;
using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.Logging;

namespace IxdaVan
{
	sealed class DrawingWatcher : IDisposable
	{
		private readonly DispatcherTimer taskbarTimer;
		private readonly Timer mainTimer;
		private readonly Stopwatch stopWatch = new Stopwatch();
		private long prevMainTimerElapsedTime;
		private long statusInvalidateElapsedTime;
		private bool disposed;
		/// <summary>
		/// Volatile because the dispatcher tick and the thread-pool callback both use it; true
		/// means DrawingIdle was the last signal.
		/// </summary>
		private volatile bool mainTimerActive;
		private readonly WaitCallback onMainTimerCallback;
		private readonly WaitCallback onMainTimerNotActiveCallback;
		private readonly DrawingStatusMonitor statusSource;

		public event EventHandler DrawingIdle;
		public event EventHandler DrawingBusy;

		public DrawingWatcher(Dispatcher dispatcher, IDrawingStatus status = null)
		{
			if (dispatcher == null)
				throw new ArgumentNullException("dispatcher");

			onMainTimerCallback = ExecuteProcessTaskbarTimerTick;
			onMainTimerNotActiveCallback = OnNotActiveMainTimerTick;

			statusSource = new DrawingStatusMonitor(status, true);

			taskbarTimer = new DispatcherTimer(DispatcherPriority.Send, dispatcher);
			taskbarTimer.Interval = TimeSpan.FromMilliseconds(200);

			mainTimer = new Timer(new TimerCallback(OnMainTimerTick), null, Timeout.Infinite, Timeout.Infinite);

			taskbarTimer.Tick += OnTaskbarTimerTick;
		}

		public void Start()
		{
			if (disposed)
				throw new ObjectDisposedException(null, Res.ProgressBarStatusClass_QueueToStart_ObjectDisposed);

			// Stopwatch.Start resumes instead of resetting, so stamps taken before a Stop stay
			// comparable.
			stopWatch.Start();

			mainTimer.Change(400, Timeout.Infinite);
			taskbarTimer.Start();
		}

		public void Stop()
		{
			if (disposed)
				throw new ObjectDisposedException(null, Res.ProgressBarStatusClass_QueueToStart_ObjectDisposed);

			mainTimer.Change(Timeout.Infinite, Timeout.Infinite);
			taskbarTimer.Stop();
			stopWatch.Stop();
		}

		public void Dispose()
		{
			Dispose(true);
		}

		private void OnTaskbarTimerTick(object sender, EventArgs e)
		{
			try
			{
				var currTimeMs = stopWatch.ElapsedMilliseconds;
				var deltaTime = currTimeMs - prevMainTimerElapsedTime;
				// The status source is polled at most every 3000 ms, and Drawing stays false until
				// the first poll.
				if (currTimeMs - statusInvalidateElapsedTime >= 3000)
				{
					statusSource.Update();
					statusInvalidateElapsedTime = stopWatch.ElapsedMilliseconds;
				}

				var drawing = statusSource.Drawing;
				// Worked example: with a previous stamp of 1000 and this tick at 1600, delta is
				// 600. If the status is not drawing, the else branch raises DrawingIdle unless the
				// watchdog already did.
				var notUpdate = (deltaTime < 400) | drawing;
				if (notUpdate)
				{
					if (mainTimerActive)
					{
						mainTimerActive = false;
						ThreadPool.QueueUserWorkItem(onMainTimerNotActiveCallback);
					}

					var timerInterval = drawing ? statusSource.TimerInterval : 400;
					// Re-arming moves the watchdog's deadline past the next expected tick; while
					// drawing, the status source's interval is used instead.
					mainTimer.Change(timerInterval, Timeout.Infinite);
				}
				else
				{
					if (!mainTimerActive)
					{
						mainTimerActive = true;
						ThreadPool.QueueUserWorkItem(onMainTimerCallback);
					}
				}

				prevMainTimerElapsedTime = stopWatch.ElapsedMilliseconds;
			}
			catch (Exception ex)
			{
				// After a failure both timers stop, and if idle was signaled, DrawingBusy is still
				// sent so listeners can close.
				Stop();
				Logger.Error(ex, Res.ProgressBarStatusClass_Exception_Error_Main_Timer);

				if (mainTimerActive)
				{
					mainTimerActive = false;
					ThreadPool.QueueUserWorkItem(onMainTimerNotActiveCallback);
				}
			}
		}


		private void OnMainTimerTick(object state)
		{
			// Runs on a thread-pool thread. With a stamp of 1000 and a firing at 1450, delta is
			// 450 > 400, so DrawingIdle is raised synchronously here.
			var deltaTime = stopWatch.ElapsedMilliseconds - prevMainTimerElapsedTime;
			const long deltaTimeForUpdate = 400;
			if (deltaTime > deltaTimeForUpdate)
			{
				if (!mainTimerActive)
				{
					mainTimerActive = true;
					OnTaskBarItemTimerTick(EventArgs.Empty);
				}
			}
		}

		private void OnTaskBarItemTimerTick(EventArgs e)
		{
			var tick = DrawingIdle;
			if (tick == null)
				return;

			tick(this, e);
		}

		private void OnTimerNotActive(EventArgs e)
		{
			var active = DrawingBusy;
			if (active == null)
				return;

			active(this, e);
		}

		private void Dispose(bool disposing)
		{
			if (disposed)
				return;

			if (disposing)
			{
				mainTimer.Dispose();
				taskbarTimer.Tick -= OnTaskbarTimerTick;
				taskbarTimer.Stop();
				stopWatch.Reset();
			}
			disposed = true;
		}

		private void OnNotActiveMainTimerTick(object state)
		{
			OnTimerNotActive(EventArgs.Empty);
		}

		private void ExecuteProcessTaskbarTimerTick(object state)
		{
			OnTaskBarItemTimerTick(EventArgs.Empty);
		}

		private sealed class DrawingStatusMonitor
		{
			private readonly IDrawingStatus status;
			private readonly bool lazyInit;
			private bool drawing;
			private int timerInterval;
			public DrawingStatusMonitor(IDrawingStatus status, bool lazyInit)
			{
				this.status = status;
				this.lazyInit = lazyInit;
			}

			public bool Drawing { get { return drawing; } }

			public int TimerInterval { get { return timerInterval; } }

			public void Update()
			{
				var st = status;
				if (st == null)
				{
					drawing = false;
					timerInterval = 400;
					return;
				}

				drawing = st.Drawing;
				// DrawingWatcher always passes true for lazyInit, so a status that reports drawing
				// is asked to cancel, and Drawing is then read again.
				if (drawing && lazyInit)
				{
					st.CancelDrawing();
					drawing = st.Drawing;
				}

				if (!drawing)
				{
					timerInterval = 400;
					return;
				}

				var iv = st.TimerInterval;
				// The result is the magnitude plus 10%, truncated, so -300 gives 330; a null value
				// gives 400.
				timerInterval = (iv == null) ? 400 : (int)(Math.Abs(iv.Value) * 1.1);
			}
		}
	}
}
