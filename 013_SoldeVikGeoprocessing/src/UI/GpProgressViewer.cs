using System;
using System.Threading;
using ObriNo.UI.Controls;
using ESRI.ArcGIS.esriSystem;
using System.Windows.Forms;
using SoldeVik.Utils.Logging;

namespace SoldeVik.Geoprocessing.UI
{
    /// <summary>
    /// This class is used to encapsulate visual proccess notification
    /// for Geprocessing modules.
    /// </summary>
    public sealed class GpProgressViewer
        : IProgessableViewer, IDisposable
    {
        #region Fields

        private ITrackCancel m_pTracker;
        private ProgressBarStyle m_eProgressStyle;
        private Thread m_pThread;
        private readonly object m_oLockObj;

        #endregion

        #region Events

        private EventHandler onCancelClick;
        public event EventHandler CancelClick
        {
            // The add and remove accessors swap the delegate without a lock. CompareExchange
            // installs the combined delegate only if no other thread replaced it in the meantime;
            // otherwise the loop retries. This is needed because CancelClick is raised from the
            // background watcher thread.
            add
            {
                EventHandler r;
                EventHandler pNewVal;
                do
                {
                    r = onCancelClick;
                    EventHandler pNew = (EventHandler)Delegate.Combine(r, value);
                    pNewVal = System.Threading.Interlocked.CompareExchange(
                            ref onCancelClick, pNew, r);
                } while (r != pNewVal);
            }
            remove
            {
                EventHandler r;
                EventHandler pNewVal;
                do
                {
                    r = onCancelClick;
                    EventHandler pNew = (EventHandler)Delegate.Remove(r, value);
                    pNewVal = System.Threading.Interlocked.CompareExchange(
                            ref onCancelClick, pNew, r);
                } while (r != pNewVal);
            }
        }

        private void OnCancelClick(EventArgs e)
        {
            // The handler is copied to a local first, so a handler removed on another thread
            // between the null check and the call cannot cause a null invocation.
            EventHandler pVal = onCancelClick;
            if (pVal != null)
                pVal(this, e);
        }
        #endregion

        #region Constructors

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="tracker">ITrackCancel object to handle visual process notification.</param>
        /// <exception cref="ArgumentNullException">if <paramref name="tracker"/> is null.</exception>
        public GpProgressViewer(ITrackCancel tracker)
        {
            if (tracker == null)
                throw new ArgumentNullException("tracker");

            m_pTracker = tracker;
            m_oLockObj = new object();
            // The tracker must also implement IStepProgressor. This setter and the progress
            // properties cast it explicitly and throw if it does not.
            this.ProgressStyle = ProgressBarStyle.Marquee;
        }

        #endregion

        #region IDisposable Members

        void IDisposable.Dispose()
        {
            // Clearing the tracker first makes the watcher loop exit on its next pass. The thread
            // is then aborted if it is still alive.
            m_pTracker = null;
            this.CloseThread();
        }

        #endregion

        #region IProgessableViewer

        /// <summary>
        /// Starts the process notification and waits until it is closed.
        /// </summary>
        /// <param name="owner">a window that will own the modal dialog box (Not used by GpProgressViewer)</param>
        /// <returns><see cref="DialogResult.None"/></returns>
        public DialogResult ShowDialog(IWin32Window owner)
        {
            // Any earlier watcher thread is stopped before the tracker is reset and a new thread
            // starts.
            this.CloseThread();

            m_pTracker.Reset();
            m_pThread = new Thread(this.HandleThreaded);
            m_pThread.Name = "ProgressEventHandler";
            m_pThread.IsBackground = true;
            m_pThread.Start();

            // The caller is blocked here until Close pulses the lock object.
            lock (m_oLockObj)
                Monitor.Wait(m_oLockObj);

            return DialogResult.None;
        }

		/// <summary>
		/// Closes the progress notification.
		/// </summary>
		public void Close()
        {
            // PulseAll releases any caller waiting in ShowDialog.
            lock (m_oLockObj)
                Monitor.PulseAll(m_oLockObj);
        }

        #region IProgessableViewer Members

        /// <summary>
		/// Specifies if the form is displayed or not.
		/// </summary>
		/// <value>Always return <lang langref="true"/> in GpProgressViewer.</value>
		public Boolean Displayed
        {
            get{return true;}
        }

		/// <summary>
		/// Gets or sets the caption in form. There is not form in GpProgressViewer.
		/// </summary>
		/// <value>Always return <lang langref="string.Empty"/> in GpProgressViewer.</value>
		public string Caption
        {
            get { return string.Empty; }
            set {}
        }

		/// <summary>
		/// Gets and sets the description of progress status.
		/// </summary>
		public String Description
        {
            get
            {
                return m_pTracker.Progressor.Message;
            }
            set
            {
                m_pTracker.Progressor.Message = value;
            }
        }

		/// <summary>
		/// Gets or sets the value in progress bar.
		/// </summary>
		public Int32 ProgressValue
        {
            get { return ((IStepProgressor)m_pTracker).Position; }
            set { ((IStepProgressor)m_pTracker).Position = value; }
        }

		/// <summary>
		/// Gets or sets the min value in progress bar.
		/// </summary>
		public Int32 ProgressMinimum
        {
            get { return ((IStepProgressor)m_pTracker).MinRange; }
            set {((IStepProgressor)m_pTracker).MinRange = value;}
        }

		/// <summary>
		/// Gets or sets the max value in progress bar.
		/// </summary>
		public Int32 ProgressMaximum
        {
            get { return ((IStepProgressor)m_pTracker).MaxRange; }
            set {((IStepProgressor)m_pTracker).MaxRange = value;}
        }

		/// <summary>
		/// Gets or sets the style of the progress bar.
		/// </summary>
		public ProgressBarStyle ProgressStyle
        {
            get{return m_eProgressStyle;}
            set
            {
                m_eProgressStyle = value;
                // A marquee style hides the step progressor, and every other style shows it.
                if (m_eProgressStyle == ProgressBarStyle.Marquee)
                    ((IStepProgressor)m_pTracker).Hide();
                else
                    ((IStepProgressor)m_pTracker).Show();
            }
        }

        #endregion

        #endregion
        #region Methods

        private void CloseThread()
        {
            // Only a live thread is aborted. A thread that already ended after a cancel is left to
            // be replaced.
            if (m_pThread != null && m_pThread.IsAlive)
            {
                m_pThread.Abort();
                m_pThread = null;
            }
        }

        private void HandleThreaded()
        {
            try
            {
                while(m_pTracker != null)
                {
                    // The tracker is polled every 50 ms. When Continue returns false, CancelClick
                    // is raised once and the thread ends.
                    const Int32 pMillisecondsTimeOut = 50;
                    Thread.Sleep(pMillisecondsTimeOut);
                    if (m_pTracker.Continue())
                        continue;

                    this.OnCancelClick(EventArgs.Empty);

                    break;
                }
            }
            catch (ThreadAbortException)
            {
                // ResetAbort lets an abort from CloseThread end the thread quietly instead of
                // being rethrown.
                Thread.ResetAbort();
            }
            catch (Exception ex)
            {
                // Any other error is logged and ends the thread without raising CancelClick.
                Logger.Error(Properties.SoldeVikUtilsCommonResources.Progressable_Viewer_Thread_Error, ex);
            }
        }

        #endregion
    }
}
