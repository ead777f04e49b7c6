/*
 * Exports a feature layer to a GeoRSS feed file after checking the current license. ExportFeed
 * validates the license by usage type, reads its inputs from ExportSettings and builds the feed
 * header. It then resolves the entry attribute field indexes once through FieldIndexes and walks a
 * cursor over the layer, turning each feature into an entry with CreateGeoRssEntryFromFeature.
 * Progress and cancellation are checked every 100 features, the entries are saved in the chosen
 * format, and the cursor is released in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.ServiceModel.Syndication;

using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;

using SoldeVik;
using SoldeVik.Common;
using SoldeVik.Common.Converters;
using static SoldeVik.Common.Licensing.License;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.GeoRss;
using SoldeVik.IxdaVan.Core.Enums;

using GeoRssGeometry = SoldeVik.IxdaVan.Core.GeoRss.GeoRssGeometry;

namespace IxdaVan
{
	internal sealed class GeoRssFeedExporter
	{
		/// <summary>
		/// Runs the whole export on the caller's thread; trackCancel may be used for progress
		/// messages and for stopping the run through a UserCancelException.
		/// </summary>
		public void ExportFeed(ExportSettings parms, ESRI.ArcGIS.esriSystem.ITrackCancel trackCancel)
		{
            var license = TimeLimitedLicense.Lic;
            // A license tied to a host must match this machine's code before any date checks run.
            if (license.NeedHostID && license.HostID != MachineIdentity.MachineCode)
                throw new InvalidOperationException();

            switch (license.UsageType)
            {
                case ObriNo.Licensing.Core.LicenseUsageType.Trial:
                case ObriNo.Licensing.Core.LicenseUsageType.Perpetual:
                    // A missing protection date becomes DateTime.MinValue, so it does not narrow
                    // the start of the window.
                    var licenseExpires = license.ProtectionData.ProtectionDate ?? new DateTime();
                    var allowStart = DateTime.MinValue;
                    var allowEnd = DateTime.MaxValue;
                    // allowStart ends up as the latest of the protection, creation and activation
                    // dates, and allowEnd as the earliest of the applicable limits.
                    if (allowStart < licenseExpires)
                        allowStart = licenseExpires;
                    if (license.CreationDate != null && allowStart < license.CreationDate)
                        allowStart = (DateTime)license.CreationDate;
                    if (license.ActivationDate != null)
                    {
                        if (allowStart < license.ActivationDate)
                            allowStart = (DateTime)license.ActivationDate;
                        // With an activation limit of 30, allowEnd becomes the activation day plus
                        // 30 days, unless an earlier end is already set.
                        if (license.ActivationLimit != null && license.ActivationLimit > 0 && allowEnd > ((DateTime)license.ActivationDate).AddDays((double)license.ActivationLimit))
                            allowEnd = ((DateTime)license.ActivationDate).AddDays((double)license.ActivationLimit);
                    }
                    if (license.ExpirationDate != null && license.UseExpirationDate && allowEnd > license.ExpirationDate)
                        allowEnd = (DateTime)license.ExpirationDate;
                    // DayLimit counts from the protection date, not from the activation date.
                    if (license.DayLimit != null && license.DayLimit > 0 && allowEnd > licenseExpires.AddDays((double)license.DayLimit))
                        allowEnd = licenseExpires.AddDays((double)license.DayLimit);

                    var offset = new TimeSpan(24, 0, 0);
                    var now = DateTime.Now.ToUniversalTime();
                    // The start may lie up to 24 hours in the future and still pass; anything past
                    // allowEnd fails.
                    if (allowStart > now + offset || now > allowEnd)
                    {
                        throw new GenericFault059();
                    }
                    // A Trial license that passes the window still throws here, so only Perpetual
                    // licenses reach the export.
                    if (license.UsageType == ObriNo.Licensing.Core.LicenseUsageType.Trial)
                    {
                        throw new NotImplFault060();
                    }
                    break;
               case ObriNo.Licensing.Core.LicenseUsageType.Subscription:
                    // A null days-left value lets the subscription through without a check.
                    if (license.DaysLeftByUsageType != null)
                    {
                        var tsLeft = (TimeSpan)license.DaysLeftByUsageType;
                        if (tsLeft.TotalSeconds <= 0d)
                        {
                            if (license.ExtraDaysLeftByUsageType != null)
                            {
                                // Extra days are only used once the regular days are used up; if
                                // they are null, tsLeft keeps its non-positive value and the next
                                // check throws.
                                tsLeft = (TimeSpan)license.ExtraDaysLeftByUsageType;
                            }
                            if (tsLeft.TotalSeconds <= 0d)
                            {
                                throw new InvalidOpFault061();
                            }
                        }
                    }
                    break;
                case ObriNo.Licensing.Core.LicenseUsageType.None:
                    // A license with no usage type stops the export with NullReferenceException.
                    throw new NullReferenceException();
                default:
                    throw new NotSupportedFault062();
            }

			using (var tcHelper = new TrackCancelHelper(trackCancel))
			{
				GeoRssFeed.FeedInfo feedInfo = parms.Feed;
				GeoRssEntry.EntryInfo entryInfo = parms.Entry;
				GeoRssGeometry.GeometryInfo geomInfo = parms.Geometry;
				IFeatureLayer lyr = parms.Layer;
				GeoRssFeedFormat format = parms.Format;
				string outputPath = parms.OutputPath;
				bool useSelection = parms.UseSelection;

				// The feed title is required; Id, authors and links may be empty.
				if (string.IsNullOrEmpty(feedInfo.Title))
					throw new ArgumentException(BriteTra.Resources.Resource.GeoRssFeed_CreateFromLayerNullOrEmptyTitle, BriteTra.Resources.Resource.ArgumentException_ParameterNullOrEmpty);

				var feed = new GeoRssFeed
				{
					Title = new TextSyndicationContent(feedInfo.Title),
					Id = feedInfo.Id
				};
				// Blank author names and links are skipped, and links that are not valid relative
				// or absolute URIs are dropped.
				foreach (var author in feedInfo.Authors.Where(a => !string.IsNullOrEmpty(a)))
					feed.Authors.Add(new SyndicationPerson { Name = author });
				foreach (var link in feedInfo.Links.Where(l => !string.IsNullOrEmpty(l)))
				{
					Uri uriResult = null;
					if (Uri.TryCreate(link, UriKind.RelativeOrAbsolute, out uriResult))
						feed.Links.Add(new SyndicationLink(uriResult));
				}

				var fc = lyr.FeatureClass;
				var gd = fc.Fields.get_Field(fc.FindField(fc.ShapeFieldName)).GeometryDef;
				// GeometryInfo is a reference type, so this change also sticks on parms.Geometry.
				// For example, UseZ true with a shape field without Z becomes false.
				geomInfo.UseZ &= gd.HasZ;

				// Field indexes are looked up once against the layer's display table, so the
				// per-feature loop only reads values by index.
				FieldIndexes entryFieldIndexes = FieldIndexes.FromEntryInfo(((IDisplayTable)lyr).DisplayTable, entryInfo);
				// The title field is the only entry field that must exist; all other missing
				// fields give -1 and are left out per entry.
				if (entryFieldIndexes.TitleIndex < 0)
					throw new ArgumentException(BriteTra.Resources.Resource.GeoRssFeed_CreateFromLayerEntryTitleFieldNotInFeatureClass, BriteTra.Resources.Resource.ArgumentException_ParameterInvalid);

				var inputCursor = new SelectionInputCursorCreator();
				inputCursor.Table = (IAttributeTable)lyr;
				inputCursor.UseSelection = useSelection;
				inputCursor.Recycling = true;
				inputCursor.Filter = null;

				int i = 0, total = 0;
				// total receives the count from the cursor creator and is only used in the
				// progress message.
				var cursor = (IFeatureCursor)inputCursor.CreateCursor(tcHelper, out total);
				try
				{
					var entries = new List<GeoRssEntry>();
					for (IFeature f = cursor.NextFeature(); f != null; f = cursor.NextFeature())
					{
						// All values are read from f before NextFeature is called again, which
						// matters because the cursor is created with recycling on.
						var tempEntry = CreateGeoRssEntryFromFeature(f, entryFieldIndexes, geomInfo);
						entries.Add(tempEntry);
						i++;

						//Report the progress of conversion
						if (i % 100 == 0)
						{
							tcHelper.Message = String.Format(BriteTra.Resources.Resource.GeoRssFeed_CreateFromLayerProgress, i, total);
							tcHelper.VerifyCancellation<UserCancelException>();
						}
					}

					// All entries are held in memory until the whole layer has been read; the feed
					// only sees them as SyndicationItem.
					feed.Items = entries.Cast<SyndicationItem>();

					feed.Save(format, outputPath);
				}
				finally
				{
					// Releasing the COM cursor in finally frees it even when cancellation or the
					// save throws.
					if (cursor != null) Marshal.ReleaseComObject(cursor);
				}
			}
		}

		static GeoRssEntry CreateGeoRssEntryFromFeature(IFeature feature, FieldIndexes entryFieldIndexes, GeoRssGeometry.GeometryInfo geometryInfo)
		{
			// The title index is known to be valid because ExportFeed rejects a negative
			// TitleIndex.
			var entry = new GeoRssEntry
			{
				Title = new TextSyndicationContent(feature.get_Value(entryFieldIndexes.TitleIndex).ToString())
			};
			// Optional fields with index -1 become empty strings rather than being left unset.
			entry.Id = (entryFieldIndexes.IdIndex >= 0) ? feature.get_Value(entryFieldIndexes.IdIndex).ToString() : string.Empty;
			entry.Summary = new TextSyndicationContent((entryFieldIndexes.SummaryIndex >= 0) ? feature.get_Value(entryFieldIndexes.SummaryIndex).ToString() : string.Empty);
			entry.Geometries = GeoRssGeometry.CreateGeometry(XtAoFactory.Instance.ConstructXtGeometry(feature.Shape), geometryInfo);

			DateTime updatedTime;
			// The updated time is set only when the field exists and its text parses as a date;
			// otherwise the entry keeps its default.
			if (entryFieldIndexes.UpdatedTimeIndex >= 0 && DateTime.TryParse(feature.get_Value(entryFieldIndexes.UpdatedTimeIndex).ToString(), out updatedTime))
			{
				entry.LastUpdatedTime = updatedTime;
			}

			// An author email is only written together with an author name, and it is empty when
			// its field is missing.
			if (entryFieldIndexes.AuthorNameIndex >= 0)
				entry.Authors.Add(new SyndicationPerson { Name = feature.get_Value(entryFieldIndexes.AuthorNameIndex).ToString(), Email = (entryFieldIndexes.AuthorEmailIndex >= 0) ? feature.get_Value(entryFieldIndexes.AuthorEmailIndex).ToString() : string.Empty });
			if (entryFieldIndexes.LinkIndex >= 0)
			{
				Uri linkUri;
				// Entry links must be absolute URIs, unlike feed links, which also accept relative
				// ones.
				if (Uri.TryCreate(feature.get_Value(entryFieldIndexes.LinkIndex).ToString(), UriKind.Absolute, out linkUri))
					entry.Links.Add(new SyndicationLink(linkUri));
			}

			return entry;
		}

        public sealed class ExportSettings
        {
            /// <summary>
            /// Export from the layer's selection is the default; set UseSelection to false to read
            /// all features.
            /// </summary>
            public ExportSettings()
            {
                UseSelection = true;
            }

            public GeoRssFeed.FeedInfo Feed
            {
                get { return _dataFeedInfo; }
                // Assigning null stores a fresh default object, so Feed, Entry and Geometry are
                // never null; Layer and OutputPath have no such guard.
                set { _dataFeedInfo = value ?? new GeoRssFeed.FeedInfo(); }
            }

            public GeoRssEntry.EntryInfo Entry
            {
                get { return _dataEntryInfo; }
                set { _dataEntryInfo = value ?? new GeoRssEntry.EntryInfo(); }
            }

            public GeoRssGeometry.GeometryInfo Geometry
            {
                get { return _dataGeometryInfo; }
                set { _dataGeometryInfo = value ?? new GeoRssGeometry.GeometryInfo(); }
            }

            public IFeatureLayer Layer
            {
                get { return _layer; }
                set { _layer = value; }
            }

            public bool UseSelection
            {
                get { return _useSelection; }
                set { _useSelection = value; }
            }

            public GeoRssFeedFormat Format
            {
                get { return _outputFormat; }
                set { _outputFormat = value; }
            }

            public string OutputPath
            {
                get { return _outputFolder; }
                set { _outputFolder = value; }
            }

            GeoRssFeed.FeedInfo _dataFeedInfo = new GeoRssFeed.FeedInfo();
            GeoRssEntry.EntryInfo _dataEntryInfo = new GeoRssEntry.EntryInfo();
            GeoRssGeometry.GeometryInfo _dataGeometryInfo = new GeoRssGeometry.GeometryInfo();
            IFeatureLayer _layer;
            bool _useSelection;
            GeoRssFeedFormat _outputFormat;
            string _outputFolder;
        }
		// 用于将要素中属性表的数据填充到GeoRss的Entry对象中。
		// 这个类优化了过程中的字段索引查找操作。
		private sealed class FieldIndexes
		{
			// 属性表特征类的特征实体标题的字段索引。
			public int TitleIndex { get; set; }
			// 属性表特征类的特征实体作者姓名的字段索引。。
			public int AuthorNameIndex { get; set; }
			// 属性表特征类的特征实体作者邮箱地址的字段索引。
			public int AuthorEmailIndex { get; set; }
			// 属性表特征类的特征实体的链接的字段索引。
			public int LinkIndex { get; set; }
			// 属性表特征类的特征实体标识符的字段索引。
			public int IdIndex { get; set; }
			// 属性表特征类的特征实体摘要信息的字段索引。
			public int SummaryIndex { get; set; }
			// 属性表特征类的特征实体更新时间的字段索引。
			public int UpdatedTimeIndex { get; set; }

			// 使用属性表特征类中特征实体中的数据和EntryInfo对象中标识的字段名称创建适用于将属性表中的数据填充到GeoRssEntry对象中的对象。
			public static FieldIndexes FromEntryInfo(ITable featureClass, GeoRssEntry.EntryInfo entryInfo)
			{
				// Every name in EntryInfo is resolved once, each one either to a field index or to
				// -1.
				return new FieldIndexes
				{
					TitleIndex = FindField(featureClass, entryInfo.TitleFieldName),
					AuthorNameIndex = FindField(featureClass, entryInfo.AuthorNameFieldName),
					AuthorEmailIndex = FindField(featureClass, entryInfo.AuthorEmailFieldName),
					LinkIndex = FindField(featureClass, entryInfo.LinkFieldName),
					IdIndex = FindField(featureClass, entryInfo.IdFieldName),
					SummaryIndex = FindField(featureClass, entryInfo.SummaryFieldName),
					UpdatedTimeIndex = FindField(featureClass, entryInfo.UpdatedTimeFieldName),
				};
			}

			// 查找名为fieldName的字段的字段索引。
			// 如果查找到，则返回字段名为fieldName的字段的字段索引，否则返回-1。
			static int FindField(ITable featureClass, string fieldName)
			{
				// Empty or null names give -1 without asking the table, so unset options behave
				// like missing fields.
				if (string.IsNullOrEmpty(fieldName))
					return -1;
				else
					return featureClass.FindField(fieldName);
			}
		}
    }
}
