/*
 * Immutable event data holding a DrawFeatureImageMode. OpenTableSettings passes it to subscribers
 * each time the preview mode is saved.
 */
using System;
using SoldeVik.AttributeInfo.Independent.Enums;

namespace AttributeTable
{
    internal class DrawFeatureImageModeEventArgs : EventArgs
    {
        #region Fields

        readonly DrawFeatureImageMode featureImageMode;

        #endregion

        public DrawFeatureImageModeEventArgs(DrawFeatureImageMode mode) { featureImageMode = mode; }



        #region Properties

        public DrawFeatureImageMode FeatureImageMode { get { return featureImageMode; } }

        #endregion
    }
}
