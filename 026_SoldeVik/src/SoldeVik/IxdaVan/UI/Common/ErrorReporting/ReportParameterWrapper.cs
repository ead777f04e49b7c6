namespace SoldeVik.IxdaVan.UI.Common.ErrorReporting
{
    using System.Collections.Generic;
    using System.Threading.Tasks;

    public abstract class ReportParameterWrapper
    {
        protected readonly string EmptyValue = "<keine>";

        /// <summary>
        /// Collects information about object its describes.
        /// </summary>
        public abstract Task<List<ReportPart>> CollectInfo();
    }
}
