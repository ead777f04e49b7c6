/*
 * Three copiers built on LayerPropertiesTool each carry one layer setting from one layer to
 * others: contrast through ILayerEffects, credit text through the property set of a server layer
 * extension, and description through ILayerGeneralProperties. They all follow the same cycle.
 * WriteProperties reads the value from a source layer into a field and into a property set, and
 * ReadProperties loads that field back from such a set. StoreAndApply saves a target's current
 * value in a per-layer dictionary before overwriting it, and RestoreLayerState puts the saved
 * value back. ResetValues empties the field and the dictionary, so a restore only works for layers
 * applied since the last reset.
 */
namespace IxdaVan
{
    internal class ContrastPropertyCopier : LayerPropertiesTool
    {
        public const string ContrastTag = "CONTRAST";

        protected const string ValueKey = "VALUE";

        /// <summary>
        /// Value captured by WriteProperties or ReadProperties; StoreAndApply writes it to every
        /// target, so one of those must run first.
        /// </summary>
        private short contrast;

        /// <summary>
        /// Contrast each target had before StoreAndApply, keyed by the layer object;
        /// RestoreLayerState reads it back and ResetValues clears it.
        /// </summary>
        private readonly System.Collections.Generic.Dictionary<object, short> originalContrasts = new System.Collections.Generic.Dictionary<object, short>();

        public ContrastPropertyCopier() : base(StringLookup.Decrypt("", 60034))
        {
        }

        public override string Caption { get { return BriteTra.Resources.Resource.
            CopyLayerProperties_Contrast; } }

        /// <summary>
        /// Readable only for layers with effects that are neither feature nor basemap layers;
        /// unlike IsLayerSupported, this does not check SupportsContrastChange.
        /// </summary>
        public override bool CanRead(object layer) =>
                base.CanRead(layer) && (layer is ESRI.ArcGIS.Carto.ILayerEffects) &&
                !(layer is ESRI.ArcGIS.Carto.IFeatureLayer) && !(layer is ESRI.ArcGIS.Carto.IBasemapLayer);

        public override bool IsLayerSupported(object layer) => base.
            IsLayerSupported(layer) && SupportsContrast(layer) && !(layer is ESRI.ArcGIS.Carto.IFeatureLayer);

        public override bool CanRestore(object layer) => base.
            CanRestore(layer) && SupportsContrast(layer) && !(layer is ESRI.ArcGIS.Carto.IFeatureLayer);

        protected override bool StoreAndApply(object layer)
        {
            ESRI.ArcGIS.Carto.ILayerEffects le = (layer as ESRI.ArcGIS.Carto.ILayerEffects);

            if (le != null)
            {
                // The previous contrast is saved before being replaced; applying twice to the same
                // layer without a reset saves the already-applied value as the original.
                originalContrasts[layer] = le.Contrast; le.Contrast = contrast; return true;
            }

            return false;
        }

        protected override void RestoreLayerState(object layer)
        {
            ESRI.ArcGIS.Carto.ILayerEffects le = (layer as ESRI.ArcGIS.Carto.ILayerEffects);

            if (le != null)
            {
                // The layer must have gone through StoreAndApply since the last ResetValues,
                // otherwise the dictionary indexer throws KeyNotFoundException.
                le.Contrast = originalContrasts[layer];
            }
        }

        protected override bool WriteProperties(object layer,
            ESRI.ArcGIS.esriSystem.IPropertySet properties)
        {
            ESRI.ArcGIS.Carto.ILayerEffects le = (layer as ESRI.ArcGIS.Carto.ILayerEffects);

            if (le != null)
            {
                // The field is updated as a side effect, so the same instance can apply this
                // contrast afterwards without a ReadProperties call.
                contrast = le.Contrast;

                properties.SetProperty(StringLookup.Decrypt("", 60900), contrast); return true;
            }

            return false;
        }

        protected override bool ReadProperties(
            ESRI.ArcGIS.esriSystem.IPropertySet properties)
        {
            try
            {
                // Unboxing needs a boxed short exactly: a boxed Int32 holding 50 cannot unbox to
                // short, lands in the catch, is logged and returns false.
                contrast = (short)properties.GetProperty(StringLookup.Decrypt("", 60900)); return true;
            }
            catch (System.Exception ex) { SoldeVik.IxdaVan.Logging.Logger.
                Error(ex, StringLookup.Decrypt("", 57771)); }

            return false;
        }

        protected bool SupportsContrast(object layer)
        {
            ESRI.ArcGIS.Carto.ILayerEffects le = (layer as ESRI.ArcGIS.Carto.ILayerEffects);

            // Both the interface and the layer's own flag must allow a change; a layer without
            // ILayerEffects yields false.
            return le != null && le.SupportsContrastChange;
        }

        protected override void ResetValues()
        {
            // Clears the captured value and all saved originals before the base reset, so earlier
            // targets can no longer be restored.
            contrast = DefaultValue<short>(); originalContrasts.Clear(); base.ResetValues();
        }
    }
    internal class CreditsPropertyCopier : LayerPropertiesTool
    {
        public const string CreditsTag = "CREDITS";

        public const string CopyrightKey = "CopyrightText";

        protected const string ValueKey = "VALUE";

        private string credits;

        private readonly System.Collections.Generic.Dictionary<object, string> originalCredits =
            new System.Collections.Generic.Dictionary<object, string>();

        public CreditsPropertyCopier() : base(StringLookup.Decrypt("", 59184))
        {
        }

        public override string Caption { get { return BriteTra.Resources.Resource.
            CopyLayerProperties_Credits; } }

        /// <summary>
        /// Only layers that already carry non-empty credit text count as a source.
        /// </summary>
        public override bool CanRead(object layer)
        {
            return HasCredits(layer);
        }

        /// <summary>
        /// Any object is accepted as a target; SetCredits adds a server extension when needed and
        /// does nothing for objects without ILayerExtensions.
        /// </summary>
        public override bool IsLayerSupported(object layer)
        {
            return true;
        }

        /// <summary>
        /// Depends only on IsApplied, not on the given layer; RestoreLayerState still needs that
        /// layer to be in originalCredits.
        /// </summary>
        public override bool CanRestore(object layer)
        {
            return IsApplied;
        }

        protected override bool StoreAndApply(object layer)
        {
            // The original comes from GetCredits, so a layer without credits is saved as an empty
            // string; restoring it later finds the key set during apply and sets it to an empty
            // string rather than removing it.
            originalCredits[layer] = GetCredits(layer); SetCredits(layer, credits); return true;
        }

        protected override void RestoreLayerState(object layer)
        {
            SetCredits(layer, originalCredits[layer]);
        }

        protected override bool WriteProperties(object layer,
            ESRI.ArcGIS.esriSystem.IPropertySet properties)
        {
            // There is no type check here: a layer without extensions gives an empty string, which
            // is still written and reported as success.
            credits = GetCredits(layer); properties.SetProperty(StringLookup.Decrypt("", 60900), credits); return true;
        }

        protected override bool ReadProperties(
            ESRI.ArcGIS.esriSystem.IPropertySet properties)
        {
            try
            {
                // A stored value that is not a string throws InvalidCastException and is logged
                // below; a stored null casts to null.
                credits = (string)properties.GetProperty(StringLookup.Decrypt("", 60900)); return true;
            }
            catch (System.Exception ex) { SoldeVik.IxdaVan.Logging.Logger.
                Error(ex, StringLookup.Decrypt("", 62288)); }

            return false;
        }

        protected bool HasCredits(object layer)
        {
            return !System.String.IsNullOrEmpty(GetCredits(layer));
        }

        /// <summary>
        /// Scans extensions in order and returns the value of the first server extension whose
        /// property names match the key ignoring case; a non-string value comes back as null and no
        /// match gives an empty string.
        /// </summary>
        protected string GetCredits(object layer)
        {
            ESRI.ArcGIS.Carto.ILayerExtensions le = (layer as ESRI.ArcGIS.Carto.ILayerExtensions);

            if (le == null)
            {
                return System.String.Empty;
            }
            for (int ext = 0, c = le.ExtensionCount; ext < c; ext++)
            {
                ESRI.ArcGIS.Carto.IServerLayerExtension serverExtension =
                    (le.get_Extension(ext)) as
                ESRI.ArcGIS.Carto.IServerLayerExtension; if (serverExtension != null)
                {
                    ESRI.ArcGIS.esriSystem.IPropertySet serverProperties = serverExtension.ServerProperties; int i = 0; object nameValues,
                        values;

                    // Names and values come back as parallel arrays, so the index of a matching
                    // name also selects its value.
                    serverProperties.GetAllProperties(out nameValues, out values); string[] names = (string[])nameValues;

                    for (i = 0; i < names.Length; i++)
                    {
                        if (System.String.Equals(names[i], StringLookup.Decrypt("", 57517),
                            System.StringComparison.InvariantCultureIgnoreCase))
                        {
                            return (values as System.Array).GetValue(i) as string;
                        }
                    }
                }
            }

            return System.String.Empty;
        }

        protected void SetCredits(object layer, string value)
        {
            ESRI.ArcGIS.Carto.ILayerExtensions le = (layer as ESRI.ArcGIS.Carto.ILayerExtensions);

            if (le == null)
            {
                return;
            }

            // Walks extensions in the same order as GetCredits, so the first server extension
            // holding the key is the one updated.
            for (int ext = 0, c = le.ExtensionCount; ext < c; ext++)
            {
                ESRI.ArcGIS.Carto.IServerLayerExtension serverExtension =
                    (le.get_Extension(ext)) as
                ESRI.ArcGIS.Carto.IServerLayerExtension; if (serverExtension != null)
                {
                    ESRI.ArcGIS.esriSystem.IPropertySet serverProperties = serverExtension.ServerProperties; int i = 0; object nameValues,
                        values;

                    serverProperties.GetAllProperties(out nameValues, out values); string[] names = (string[])nameValues;

                    for (i = 0; i < names.Length; i++)
                    {
                        if (System.String.Equals(names[i], StringLookup.Decrypt("", 57517),
                            System.StringComparison.InvariantCultureIgnoreCase))
                        {
                            // The modified set is assigned back to ServerProperties before
                            // returning.
                            serverProperties.SetProperty(StringLookup.Decrypt("", 57517), value); serverExtension.ServerProperties = serverProperties;
                            return;
                        }
                    }

                    // A server extension without the key gets a new property set holding only the
                    // credit text, which replaces all its earlier server properties; an empty
                    // value skips it and the loop moves to the next extension.
                    if (!System.String.IsNullOrEmpty(value))
                    {
                        ESRI.ArcGIS.esriSystem.IPropertySet newProperties =
                            new ESRI.ArcGIS.esriSystem.PropertySetClass();

                        newProperties.SetProperty(StringLookup.Decrypt("", 57517), value); serverExtension.ServerProperties = newProperties; return;
                    }
                }
            }

            // Reached when no server extension took the value, for example a layer with no server
            // extensions, or one whose extensions lack the key while value is empty; a new
            // extension is added even then, holding the value as given.
            ESRI.ArcGIS.Carto.IServerLayerExtension addedExtension =
                new ESRI.ArcGIS.Carto.ServerLayerExtensionClass();

            le.AddExtension(addedExtension);

            ESRI.ArcGIS.esriSystem.IPropertySet addedProperties = new ESRI.ArcGIS.esriSystem.PropertySetClass();


            addedProperties.SetProperty(StringLookup.Decrypt("", 57517), value); addedExtension.ServerProperties = addedProperties;
        }

        protected override void ResetValues()
        {
            // Clears the captured credits and all saved originals before the base reset.
            credits = DefaultValue<string>(); originalCredits.Clear(); base.ResetValues();
        }
    }
    internal class DescriptionPropertyCopier : LayerPropertiesTool
    {
        public const string DescriptionKey = "DESCRIPTION";

        protected const string ValueKey = "VALUE";

        private string description;

        private readonly System.Collections.Generic.Dictionary<object, string> originalDescriptions = new
            System.Collections.Generic.Dictionary<object, string>();

        public DescriptionPropertyCopier() : base(StringLookup.Decrypt("", 58338))
        {
        }

        public override string Caption { get { return BriteTra.Resources.Resource.
            CopyLayerProperties_Description; } }

        /// <summary>
        /// Source and target checks are the same interface test; CanRestore also requires
        /// IsApplied.
        /// </summary>
        public override bool CanRead(object layer) =>
            layer is ESRI.ArcGIS.Carto.ILayerGeneralProperties;

        public override bool IsLayerSupported(object layer) =>
            layer is ESRI.ArcGIS.Carto.ILayerGeneralProperties;

        public override bool CanRestore(object layer) => IsApplied &&
            layer is ESRI.ArcGIS.Carto.ILayerGeneralProperties;

        protected override bool StoreAndApply(object layer)
        {
            ESRI.ArcGIS.Carto.ILayerGeneralProperties le = (layer as
                ESRI.ArcGIS.Carto.ILayerGeneralProperties);

            if (le != null)
            {
                // The current description is saved before being replaced, so RestoreLayerState has
                // something to put back.
                originalDescriptions[layer] = le.LayerDescription; le.LayerDescription = description; return true;
            }

            return false;
        }

        protected override void RestoreLayerState(object layer)
        {
            ESRI.ArcGIS.Carto.ILayerGeneralProperties le = (layer as
                ESRI.ArcGIS.Carto.ILayerGeneralProperties);

            if (le != null)
            {
                // Like the contrast copier, this throws KeyNotFoundException for a layer that was
                // not applied since the last reset.
                le.LayerDescription = originalDescriptions[layer];
            }
        }

        protected override bool WriteProperties(object layer,
            ESRI.ArcGIS.esriSystem.IPropertySet properties)
        {
            ESRI.ArcGIS.Carto.ILayerGeneralProperties le = (layer as
                ESRI.ArcGIS.Carto.ILayerGeneralProperties);

            if (le != null)
            {
                // Captured into the field so a later StoreAndApply on this instance uses it.
                description = le.LayerDescription;

                properties.SetProperty(StringLookup.Decrypt("", 60900), description); return true;
            }

            return false;
        }

        protected override bool ReadProperties(
            ESRI.ArcGIS.esriSystem.IPropertySet properties)
        {
            try
            {
                // A stored value that is not a string throws InvalidCastException, which is logged
                // and turned into false.
                description = (string)properties.GetProperty(StringLookup.Decrypt("", 60900)); return true;
            }
            catch (System.Exception ex) { SoldeVik.IxdaVan.Logging.Logger.
                Error(ex, StringLookup.Decrypt("", 62824)); }

            return false;
        }

        protected override void ResetValues()
        {
            // Clears the captured description and saved originals before the base reset.
            description = DefaultValue<string>(); originalDescriptions.Clear(); base.ResetValues();
        }
    }
}
