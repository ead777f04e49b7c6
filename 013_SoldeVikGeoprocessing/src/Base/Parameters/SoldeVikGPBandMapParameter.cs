/*
 * Lets a tool user map raster bands to field names in a two-column table (band, then field), where
 * the bands offered come from the raster layers listed in another parameter this one depends on.
 * PreValidate builds the band list through SyncValuesToDependent on the first pass, and again
 * whenever that parameter changes. Each rebuild rewrites the coded-value choices and drops rows
 * whose band is no longer offered. Validate checks that every field name is filled and unique.
 * GetMapping turns the stored rows into band-index and field pairs for one raster layer, reading
 * the band list that PreValidate filled, so it needs PreValidate to have run first.
 */
namespace SoldeVik.Geoprocessing.Base.Parameters
{
    #region References

    using System;
    using System.Collections.Generic;

    using ESRI.ArcGIS.Carto;
    using ESRI.ArcGIS.esriSystem;
    using ESRI.ArcGIS.Geodatabase;
    using ESRI.ArcGIS.Geoprocessing;

    using SoldeVik.Geoprocessing.Properties;

    using BriteTra.Executors;

    #endregion

    public sealed class SoldeVikGPBandMapParameter : SoldeVikGPParameterBase
    {
        #region Fields

        /// <summary>
        /// Set when Validate reports an error, so the next Validate call repeats the checks even
        /// though the parameter is marked as validated; cleared at the start of each full check.
        /// </summary>
        private bool _fail;

        /// <summary>
        /// Bands offered for selection, one entry per band of each usable input raster; null until
        /// the first sync, then cleared and refilled in place.
        /// </summary>
        private List<RasterBandData> _rasterBandData;

        #endregion

        public SoldeVikGPBandMapParameter(string name, string displayName)
            : base(name, displayName)
        {
            // The composite holds one coded-value domain at index 0, which SyncValuesToDependent
            // replaces, so nothing may be added ahead of it.
            IGPCompositeDomain compositeDomain = new GPCompositeDomainClass();
            compositeDomain.AddDomain(new GPCodedValueDomainClass());

            Domain = (IGPDomain)compositeDomain;

            IGPDataType bandStringType = new GPStringTypeClass();

            // Column 0 is read as the band name and column 1 as the field name everywhere in this
            // class.
            IGPValueTableType valueTableType = new GPValueTableTypeClass();
            valueTableType.AddDataType(
                bandStringType,
                Resources.SoldeVikGP_Param_RasterBandFieldMap_Band,
                100,
                null);
            valueTableType.AddDataType(bandStringType, Resources.SoldeVikGP_Param_RasterBandFieldMap_Field, 100, null);

            DataType = (IGPDataType)valueTableType;

            IGPValueTable valueTable = new GPValueTableClass();
            valueTable.AddDataType(bandStringType);
            valueTable.AddDataType(bandStringType);

            GpValue = (IGPValue)valueTable;
        }

        public override void PreValidate(IArray paramValues, IGPEnvironmentManager environmentManager)
        {
            IGPParameter parameter = (IGPParameter)paramValues.get_Element(Index);

            // On the first pass the band list is built from the first parameter this one depends
            // on; later passes resync only when that parameter has changed.
            if (this._rasterBandData == null)
            {
                for (int i = 0; i < paramValues.Count; i++)
                {
                    IGPParameter dependentParam = (IGPParameter)paramValues.get_Element(i);
                    if (this.IsDependentOn(dependentParam.Name))
                    {
                        // found a multivalue parameter we are dependent on
                        this.SyncValuesToDependent(parameter, SoldeVikGPParameterBase.GpUtilities.UnpackGPValue(dependentParam) as IGPValueTable);
                        break;
                    }
                }
            }

            // When the user has edited this table, rows whose band is unknown or repeats an
            // earlier row are dropped, keeping the first occurrence; the method then returns
            // without resyncing.
            if (!parameter.HasBeenValidated)
            {
                // Remove invalid single values.
                IGPValueTable vt = (IGPValueTable)SoldeVikGPParameterBase.GpUtilities.UnpackGPValue(parameter);

                List<string> foundFiles = new List<string>();

                for (int i = 0; i < vt.RecordCount; i++)
                {
                    Predicate<RasterBandData> findFile = value => string.Equals(value.RasterBandName, vt.GetValue(i, 0).GetAsText());

                    string file = vt.GetValue(i, 0).GetAsText();

                    if (foundFiles.Contains(file) || !this._rasterBandData.Exists(findFile))
                    {
                        // Decrementing i makes the loop check the same index again, which now
                        // holds the next row: with rows A, A, B the second A at index 1 is removed
                        // and B, now at index 1, is checked next.
                        vt.RemoveRecord(i--);
                        continue;
                    }

                    foundFiles.Add(file);
                }

                return;
            }

            // This table is unchanged, so only a changed dependency starts a resync.
            for (int i = 0; i < paramValues.Count; i++)
            {
                IGPParameter dependentParam = (IGPParameter)paramValues.get_Element(i);

                if (this.IsDependentOn(dependentParam.Name) && !dependentParam.HasBeenValidated)
                {
                    IGPValueTable vt = SoldeVikGPParameterBase.GpUtilities.UnpackGPValue(dependentParam) as IGPValueTable;

                    this.SyncValuesToDependent(parameter, vt);
                    break;
                }
            }
        }

        public override void Validate(IArray paramValues, IGPEnvironmentManager environmentManager, IGPMessages messages)
        {
            IGPParameter parameter = (IGPParameter)paramValues.get_Element(this.Index);

            // The checks are skipped only when the table is unchanged and the previous run passed.
            if (parameter.HasBeenValidated && !this._fail)
            {
                return;
            }

            this._fail = false;

            IGPValueTable layers = (IGPValueTable)SoldeVikGPParameterBase.GpUtilities.UnpackGPValue(parameter);
            var foundNames = new List<string>();

            // Stops at the first problem, so only one error is shown at a time; the row number in
            // the message is zero-based, e.g. field names X, Y, X fail at row 2 with X.
            for (int i = 0; i < layers.RecordCount; i++)
            {
                string name =
                    (layers.GetValue(i, 1)).GetAsText();
                if (string.IsNullOrEmpty(name))
                {
                    this._fail = true;
                    messages.ReplaceError(
                        this.Index,
                        0,
                        string.Format(Resources.SoldeVikGP_Param_RasterBandFieldMap_InvalidLayerName, i));
                    return;
                }

                if (foundNames.Contains(name))
                {
                    this._fail = true;
                    messages.ReplaceError(
                        this.Index,
                        0,
                        string.Format(Resources.SoldeVikGP_Param_RasterBandFieldMap_DuplicateLayerName, name, i));
                    return;
                }

                foundNames.Add(name);
            }
        }

        /// <summary>
        /// Rows whose band name matches no known band, or whose band belongs to a different layer,
        /// are skipped; the returned band index is zero-based.
        /// </summary>
        public ICollection<RasterBandFieldPair> GetMapping(IRasterLayer rasterLayer)
        {
            List<RasterBandFieldPair> result = new List<RasterBandFieldPair>();

            IGPValueTable vt = (IGPValueTable)this.GpValue;
            for (int i = 0; i < vt.RecordCount; i++)
            {
                var bandName = vt.GetValue(i, 0).GetAsText();
                var fieldName = vt.GetValue(i, 1).GetAsText();

                var datum = this._rasterBandData.Find((d) => (string.Equals(d.RasterBandName, bandName)));
                if (datum != null && datum.RasterDataset.GetRasterLayer() == rasterLayer)
                {
                    result.Add(new RasterBandFieldPair(datum.RasterBandIndex, fieldName));
                }
            }

            return result;
        }

        #region Private Methods

        /// <summary>
        /// Rebuilds the band list and coded choices from the first column of valueTable, then drops
        /// rows of this parameter that name a band no longer present.
        /// </summary>
        private void SyncValuesToDependent(IGPParameter @param, IGPValueTable valueTable)
        {
            if (this._rasterBandData == null)
            {
                this._rasterBandData = new List<RasterBandData>();
            }
            else
            {
                this._rasterBandData.Clear();
            }

            IGPCompositeDomain compDomain = (IGPCompositeDomain)@param.Domain;
            // Removing index 0 and then adding the new domain keeps the coded domain at index 0,
            // because the composite holds only that one domain.
            compDomain.RemoveDomain(0);

            IGPCodedValueDomain codedDomain = new GPCodedValueDomainClass();
            for (int i = 0; i < valueTable.RecordCount; i++)
            {
                IGPValue value = valueTable.GetValue(i, 0);

                if (value.IsEmpty())
                {
                    continue;
                }

                IRasterLayer rasterLayer = value.GetRasterLayer();

                // Build codedDomain table with input dependencies.
                if (rasterLayer == null)
                {
                    // Invalid file input.
                    continue;
                }

                var file = value.GetAsText();

                for (int band = 0; band < rasterLayer.BandCount; band++)
                {
                    // The appended " - {0}" takes the one-based band number, while RasterBandIndex
                    // keeps the zero-based index; file is passed as the second format argument.
                    // The same string is the code, the display name and the key that rows are
                    // matched on.
                    var itemName = string.Format(Resources.SoldeVikGP_Param_RasterBandFieldMap_BandName + " - {0}", band + 1, file);
                    var newRasterBand = new RasterBandData { RasterBandIndex = band, RasterBandName = itemName, RasterDataset = value };

                    this._rasterBandData.Add(newRasterBand);
                    codedDomain.AddStringCode(itemName, itemName);
                }
            }

            compDomain.AddDomain((IGPDomain)codedDomain);

            IGPValueTable vt = (IGPValueTable)SoldeVikGPParameterBase.GpUtilities.UnpackGPValue(@param);
            // Walks backwards so a removal does not shift rows still to be checked.
            for (int i = vt.RecordCount - 1; i >= 0; i--)
            {
                Predicate<RasterBandData> findBandName = (data) => (string.Equals(data.RasterBandName, vt.GetValue(i, 0).GetAsText()));

                if (!this._rasterBandData.Exists(findBandName))
                {
                    vt.RemoveRecord(i);
                }
            }
        }

        #endregion

        /// <summary>
        /// Ties a band's display name to its zero-based index and to the input value it came from,
        /// which GetMapping uses to tell layers apart.
        /// </summary>
        private class RasterBandData
        {
            #region Fields

            private int _rasterBandIndex;

            private string _rasterBandName;

            private IGPValue _rasterDataset;

            #endregion

            #region Properties

            public int RasterBandIndex
            {
                get
                {
                    return this._rasterBandIndex;
                }

                set
                {
                    this._rasterBandIndex = value;
                }
            }

            public string RasterBandName
            {
                get
                {
                    return this._rasterBandName;
                }

                set
                {
                    this._rasterBandName = value;
                }
            }

            public IGPValue RasterDataset
            {
                get
                {
                    return this._rasterDataset;
                }

                set
                {
                    this._rasterDataset = value;
                }
            }

            #endregion
        }
    }
}
