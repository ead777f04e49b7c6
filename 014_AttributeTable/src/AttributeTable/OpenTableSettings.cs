/*
 * Stores two user choices through ConfigurationManager in common application data: how attribute
 * tables open and how feature image previews draw. Each getter reads the raw stored value. It
 * returns a default when nothing is stored or when the value is not a defined member of the enum.
 * Each setter rejects undefined enum values and saves the enum's underlying integer. The
 * preview-mode setter then notifies DrawFeatureImageModeChanged subscribers.
 */
using System;
using System.ComponentModel;
using SoldeVik.AttributeInfo.Independent.Enums;
using SoldeVik.Utils.AL;

namespace AttributeTable
{
    internal static class OpenTableSettings
    {
        #region Fields

        internal const string OpenTableKey = "OpenTable";

        const string DefaultOpenTableModeKey = "DefaultOpenTableMode";

        const string DrawFeatureImageModeKey = "DrawFeatureImageMode";

        #endregion



        #region Properties

        internal static OpenAttributeTableMode OpenTableMode
        {
            get
            {
                object value = ConfigurationManager.LoadSettings(ConfigurationType.CommonApplicationData, ResourceLoader.LookupString(15210), ResourceLoader.LookupString(15184));
                // A missing value, or a number with no matching member such as 99, falls back to
                // ArcMapAttributeTable.
                if (value == null || !Enum.IsDefined(typeof(OpenAttributeTableMode), value))
                    return OpenAttributeTableMode.ArcMapAttributeTable;

                return (OpenAttributeTableMode)Enum.ToObject(typeof(OpenAttributeTableMode), value);
            }
            set
            {
                // A cast such as (OpenAttributeTableMode)99 throws InvalidEnumArgumentException,
                // and nothing is saved.
                if (!Enum.IsDefined(typeof(OpenAttributeTableMode), value))
                    throw new InvalidEnumArgumentException(ResourceLoader.LookupString(3174), (int)value, typeof(OpenAttributeTableMode));

                // Convert.ChangeType stores the plain underlying integer, which the getter turns
                // back into the enum with Enum.ToObject.
                ConfigurationManager.SaveSettings(ConfigurationType.CommonApplicationData, ResourceLoader.LookupString(15210), ResourceLoader.LookupString(15184), Convert.ChangeType(value, Enum.GetUnderlyingType(typeof(OpenAttributeTableMode))));
            }
        }



        internal static DrawFeatureImageMode FeatureImagePreviewMode
        {
            get
            {
                object value = ConfigurationManager.LoadSettings(ConfigurationType.CommonApplicationData, ResourceLoader.LookupString(15210), ResourceLoader.LookupString(15181));
                if (value == null || !Enum.IsDefined(typeof(DrawFeatureImageMode), value))
                    return DrawFeatureImageMode.NoPreview;

                return (DrawFeatureImageMode)Enum.ToObject(typeof(DrawFeatureImageMode), value);
            }
            set
            {
                if (!Enum.IsDefined(typeof(DrawFeatureImageMode), value))
                    throw new InvalidEnumArgumentException(ResourceLoader.LookupString(3174), (int)value, typeof(DrawFeatureImageMode));

                ConfigurationManager.SaveSettings(ConfigurationType.CommonApplicationData, ResourceLoader.LookupString(15210), ResourceLoader.LookupString(15181), Convert.ChangeType(value, Enum.GetUnderlyingType(typeof(DrawFeatureImageMode))));
                // The event follows every successful save, even when the new value equals the old
                // one.
                RaiseDrawFeatureImageModeChanged(value);
            }
        }

        #endregion

        #region Events

        internal static event EventHandler<DrawFeatureImageModeEventArgs> DrawFeatureImageModeChanged;

        #endregion

        #region Methods

        internal static void RaiseDrawFeatureImageModeChanged(DrawFeatureImageMode mode)
        {
            // Copying the delegate to a local keeps the null check and the call on the same list.
            // The sender is null because the class is static.
            EventHandler<DrawFeatureImageModeEventArgs> handler = DrawFeatureImageModeChanged;

            if (handler != null)
                handler(null, new DrawFeatureImageModeEventArgs(mode));
        }

        #endregion
    }
}
