namespace IxdaVan
{
    using System;
    using Configurator = SoldeVik.Utils.Configurator;
    /// <summary>
    /// Event args to use for the draw feature image changes.
    /// </summary>
    /// <seealso cref="System.EventArgs" />
    internal class FeatureImageModeEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FeatureImageModeEventArgs"/> class.
        /// </summary>
        /// <param name="current"></param>
        public FeatureImageModeEventArgs(Configurator.Configs.Interfaces.DrawFeatureImageMode current)
        {
            this.Mode = current;
        }
        /// <summary>
        /// Gets the current mode.
        /// </summary>
        /// <value>The current mode.</value>
        public Configurator.Configs.Interfaces.DrawFeatureImageMode Mode { get; private set; }
    }
}
