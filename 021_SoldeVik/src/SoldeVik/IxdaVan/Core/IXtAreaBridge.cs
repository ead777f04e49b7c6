namespace SoldeVik.IxdaVan.Core
{
    /// <summary>
    /// Bridge for a platform-neutral area
    /// </summary>
    public interface IXtAreaBridge
    {
        /// <summary>
        /// Same members as IXtArea, implemented by the platform-specific side.
        /// </summary>
        double Area { get; }

        XtPoint Centroid { get; }

        XtPoint LabelPoint { get; }

        void QueryCentroid(XtPoint Center);

        void QueryLabelPoint(XtPoint LabelPoint);
    }
}
