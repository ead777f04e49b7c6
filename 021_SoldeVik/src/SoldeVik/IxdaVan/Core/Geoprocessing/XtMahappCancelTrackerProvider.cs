namespace SoldeVik.IxdaVan.Core.Geoprocessing
{
    /// <summary>
    /// Holds the cancel tracker for the Mahapp bouncy busy message.
    /// </summary>
    public sealed class XtMahappCancelTrackerProvider
    {
        private IXtMahappCancelTracker m_cancelTracker;

        public IXtMahappCancelTracker CancelTracker
        {
            get { return m_cancelTracker; }
            set { m_cancelTracker = value; }
        }


    }
}
