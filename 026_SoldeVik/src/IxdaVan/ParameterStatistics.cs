/*
 * Records facts about tool parameters in StatisticsRegistry under a property name and a property
 * type: where the data lives (workspace factory ProgID and connection DBMS), object counts, units,
 * enum values, value comparisons, raster band sizes and chosen parameters. Most workspace-backed
 * parameters resolve to an ESRI IWorkspace and funnel into WriteWorkspaceStatistics, which stores
 * the ProgID under one property type and the DBMS under another. Collection inputs gather these
 * values per item and store them as quoted, space-separated strings. Many short named writers only
 * fix the property-type pair for one role, such as input, mask, overlay or output. Most writers
 * throw argument exceptions for a null parameter or a blank name before doing any work, then log
 * other failures through Logger.Error instead of throwing. The class keeps no state of its own;
 * the registry is the only thing calls share.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Logging;
using SoldeVik.IxdaVan.Statistics;
using SoldeVik.IxdaVan.Utilities;

using XtStatisticsPropertyType = SoldeVik.IxdaVan.Statistics.StatisticsPropertyType;
using esriConnectionDBMS = ESRI.ArcGIS.Geodatabase.esriConnectionDBMS;



namespace IxdaVan
{
    /// <summary>
    /// Static and without fields, so separate calls affect each other only through the values they
    /// leave in StatisticsRegistry.
    /// </summary>
    internal static class ParameterStatistics
    {


        /// <summary>
        /// 获取工作空间连接名称。
        /// </summary>
        /// <param name="a">工作空间对象。</param>
        /// <returns>工作空间连接名称。</returns>
        static string GetWorkspaceFactoryProgId(ESRI.ArcGIS.Geodatabase.IWorkspace a)
        {
            // Reads the ProgID through the workspace's name object. The workspace must implement
            // IDataset and its FullName must be an IWorkspaceName; otherwise a null is
            // dereferenced and the NullReferenceException goes to the caller, whose try block logs
            // it.
            ESRI.ArcGIS.Geodatabase.IDataset b = a as ESRI.ArcGIS.Geodatabase.IDataset;
            ESRI.ArcGIS.Geodatabase.IWorkspaceName c = b.FullName as ESRI.ArcGIS.Geodatabase.IWorkspaceName;
            return c.WorkspaceFactoryProgID;
        }

        /// <summary>
        /// 获取工作空间连接数据库类型。
        /// </summary>
        /// <param name="a">工作空间对象。</param>
        /// <returns>工作空间连接数据库类型。</returns>
        static esriConnectionDBMS? GetConnectionDbms(ESRI.ArcGIS.Geodatabase.IWorkspace a)
        {
            // Any failure here returns null instead of throwing, including a workspace that passes
            // the check but does not implement IDatabaseConnectionInfo2. Callers can therefore
            // always pass the result straight to the registry.
            try
            {
                // The body runs at most once, because every branch ends in return or break, so
                // this works as an if on a non-null workspace. A null workspace skips it and
                // yields null.
                for (; a != null; )
                {
                    // The connection DBMS is read only when the IsSdeWorkspace check succeeds. Any
                    // workspace that fails the check falls through to the null result.
                    switch (!a.IsSdeWorkspace())
                    {
                        case true:
                            break;

                        default:
                            return (a as ESRI.ArcGIS.Geodatabase.IDatabaseConnectionInfo2).ConnectionDBMS;
                    }
                    break;
                }
                return null;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 设置指定统计属性名称的属性值(IWorkspace转为String和esriConnectionDBMS)。
        /// </summary>
        /// <param name="a">工作空间对象。</param>
        /// <param name="b">统计属性名称。</param>
        /// <param name="c">统计属性类型：路径(string)。</param>
        /// <param name="d">统计属性类型：工作空间连接数据库类型(esriConnectionDBMS)。</param>
        public static void WriteWorkspaceStatistics(ESRI.ArcGIS.Geodatabase.IWorkspace a, string b, XtStatisticsPropertyType c, XtStatisticsPropertyType d)
        {
            // Both argument checks sit outside the try, so these exceptions reach the caller,
            // while failures after this point are only logged. The other writers in this class
            // follow the same split.
            if (a == null) throw new ArgumentNullException("workspace");
            if (string.IsNullOrWhiteSpace(b)) throw new ArgumentException("指定的属性名称不正确！", "name");
            try
            {
                // The ProgID is stored before the DBMS is looked up, so if reading it throws,
                // neither value is written. GetConnectionDbms catches its own errors, so once the
                // ProgID is stored the DBMS entry always follows; for a workspace that fails the
                // SDE check, that entry is a null value.
                string m = GetWorkspaceFactoryProgId(a);
                StatisticsRegistry.SetValue(b, c, m);
                var n = ParameterStatistics.GetConnectionDbms(a);
                StatisticsRegistry.SetValue(b, d, n);
            }
            catch (Exception ex) { Logger.Error(ex, "缓存属性失败。"); }
        }


        /// <summary>
        /// 设置指定统计属性名称的属性值(XtFeatureLayerParameter转为String和esriConnectionDBMS)。
        /// </summary>
        /// <param name="a">要素图层参数对象。</param>
        /// <param name="b">统计属性名称。</param>
        /// <param name="c">统计属性类型：路径(string)。</param>
        /// <param name="d">统计属性类型：工作空间连接数据库类型(esriConnectionDBMS)。</param>
        public static void WriteFeatureLayerStatistics(XtFeatureLayerParameter a, string b, XtStatisticsPropertyType c, XtStatisticsPropertyType d)
        {
            if (a == null) throw new ArgumentNullException("featureLayerParameter");
            if (string.IsNullOrWhiteSpace(b)) throw new ArgumentException("指定的属性名称不正确！", "name");
            try
            {
                // A layer that is not an IDataset, or has no workspace, makes the method return
                // without writing. WriteWorkspaceStatistics has its own try, so this outer one
                // mainly covers reading FeatureLayer and Workspace.
                var e = a.FeatureLayer as ESRI.ArcGIS.Geodatabase.IDataset;
                var f = e?.Workspace;
                if (f == null) return;
                ParameterStatistics.WriteWorkspaceStatistics(f, b, c, d);
            }
            catch (Exception ex) { Logger.Error(ex, "缓存属性失败。"); }
        }

        /// <summary>
        /// 设置指定统计属性名称的属性值(ILayer转为String和esriConnectionDBMS，参数类型：图层集合)。
        /// </summary>
        /// <param name="a">图层集合。</param>
        /// <param name="b">统计属性名称。</param>
        /// <param name="c">统计属性类型：路径(string)。</param>
        /// <param name="d">统计属性类型：工作空间连接数据库类型(esriConnectionDBMS)。</param>
        static void WriteLayersStatistics(IEnumerable<IXtLayer> a, string b, XtStatisticsPropertyType c, XtStatisticsPropertyType d)
        {
            if (string.IsNullOrWhiteSpace(b)) throw new ArgumentException("指定的属性名称不正确！", "name");
            // The projection is lazy. OriginalObject is read only while the ILayer overload
            // enumerates inside its try, so a failure on a null item is logged there rather than
            // thrown here. Items whose OriginalObject is not an ILayer become null and are skipped
            // by that overload.
            if (a != null) ParameterStatistics.WriteLayersStatistics(a?.Select(l => l.OriginalObject as ESRI.ArcGIS.Carto.ILayer), b, c, d);
        }

        /// <summary>
        /// 设置指定统计属性名称的属性值(ILayer转为String和esriConnectionDBMS)。
        /// </summary>
        /// <param name="a">底层对象图层集合。</param>
        /// <param name="b">统计属性名称。</param>
        /// <param name="c">统计属性类型：路径(string)。</param>
        /// <param name="d">统计属性类型：工作空间连接数据库类型(esriConnectionDBMS)。</param>
        public static void WriteLayersStatistics(IEnumerable<ESRI.ArcGIS.Carto.ILayer> a, string b, XtStatisticsPropertyType c, XtStatisticsPropertyType d)
        {
            if (string.IsNullOrWhiteSpace(b)) throw new ArgumentException("指定的属性名称不正确！", "name");
            // A null collection is ignored silently, whereas most single-object writers throw for
            // a null parameter.
            if (a == null) return;
            try
            {
                // ProgIDs and DBMS values go into two separate lists that fill independently. They
                // can end up with different lengths, and their positions need not refer to the
                // same layer.
                var e = new List<string>();
                var f = new List<esriConnectionDBMS>();
                foreach (var g in a)
                {
                    var h = g as ESRI.ArcGIS.Geodatabase.IDataset;
                    var i = h?.Workspace;
                    // A layer that is not an IDataset, or whose workspace is null, contributes to
                    // neither list.
                    switch (i != null)
                    {
                        case false:
                            continue;

                        default:
                            var j = ParameterStatistics.GetWorkspaceFactoryProgId(i);
                            // An empty ProgID is dropped, but the DBMS lookup below still runs for
                            // the same workspace.
                            switch (string.IsNullOrEmpty(j))
                            {
                                case false:
                                    e.Add(j);
                                    break;
                            }

                            var k = ParameterStatistics.GetConnectionDbms(i);
                            // A null DBMS adds nothing. Both the continue and the breaks just move
                            // on to the next layer.
                            switch (k.HasValue)
                            {
                                case false:
                                    continue;

                                default:
                                    f.Add(k.Value);
                                    break;
                            }
                            break;
                    }
                }
                var l = String.Empty;
                // Each value is wrapped in double quotes and followed by a space, then the pieces
                // are joined with no separator. For example, ProgIDs X and Y become "X" "Y" with a
                // trailing space. Duplicates are kept, so two layers from the same workspace
                // appear twice.
                var m = string.Join(l, e?.Select(x => $@"""{x}"" "));
                // If no layer produced a ProgID, this property type is not written at all.
                switch (string.IsNullOrEmpty(m))
                {
                    case false:
                        StatisticsRegistry.SetValue(b, c, m);
                        break;
                }
                var n = String.Empty;
                // DBMS values are rendered by string interpolation, which uses the enum member's
                // name, and are quoted and spaced the same way as the ProgIDs.
                var o = string.Join(n, f?.Select(x => $@"""{x}"" "));
                // The DBMS entry is written independently of the ProgID entry: either one can be
                // stored while the other is skipped.
                switch (string.IsNullOrEmpty(o))
                {
                    case false:
                        StatisticsRegistry.SetValue(b, d, o);
                        break;
                }
            }
            catch (Exception ex) { Logger.Error(ex, "缓存属性失败。"); }
        }

        /// <summary>
        /// 设置指定统计属性名称的属性值(XtFeatureLayersParameter转为String和esriConnectionDBMS)。
        /// </summary>
        /// <param name="a">底层对象图层参数集合。</param>
        /// <param name="b">统计属性名称。</param>
        /// <param name="c">统计属性类型：路径(string)。</param>
        /// <param name="d">统计属性类型：工作空间连接数据库类型(esriConnectionDBMS)。</param>
        public static void WriteFeatureLayersStatistics(XtFeatureLayersParameter a, string b, XtStatisticsPropertyType c, XtStatisticsPropertyType d)
        {
            if (a == null) throw new ArgumentNullException("featureLayers");
            // Only the arguments are checked; no registry call follows in this method.
            if (string.IsNullOrWhiteSpace(b)) throw new ArgumentException("指定的属性名称不正确！", "name");
        }

        /// <summary>
        /// 设置指定统计属性名称的属性值(XtMultipleRasterDatasetParameter转为String和esriConnectionDBMS)。
        /// </summary>
        /// <param name="a">多个栅格数据参数对象。</param>
        /// <param name="b">统计属性名称。</param>
        /// <param name="c">统计属性类型：路径(string)。</param>
        /// <param name="d">统计属性类型：工作空间连接数据库类型(esriConnectionDBMS)。</param>
        public static void WriteMultipleRasterStatistics(XtMultipleRasterDatasetParameter a, string b, XtStatisticsPropertyType c, XtStatisticsPropertyType d)
        {
            if (a == null) throw new ArgumentNullException("multipleRasterDatasetParameter");
            if (string.IsNullOrWhiteSpace(b)) throw new ArgumentException("指定的属性名称不正确！", "name");
            // Passes the parameter's Layers to whichever WriteLayersStatistics overload matches
            // their declared type. Both overloads ignore a null collection after checking the
            // name.
            ParameterStatistics.WriteLayersStatistics(a.Layers, b, c, d);
        }

        /// <summary>
        /// 设置指定统计属性名称的属性值(XtFeatureLayerAndRasterDatasetParameter转为String和esriConnectionDBMS)。
        /// </summary>
        /// <param name="a">要素层和栅格数据集参数对象。</param>
        /// <param name="b">统计属性名称。</param>
        /// <param name="c">统计属性类型：路径(string)。</param>
        /// <param name="d">统计属性类型：工作空间连接数据库类型(esriConnectionDBMS)。</param>
        public static void WriteFeatureLayerAndRasterStatistics(XtFeatureLayerAndRasterDatasetParameter a, string b, XtStatisticsPropertyType c, XtStatisticsPropertyType d)
        {
            if (a == null) throw new ArgumentNullException("featureLayerAndRasterDatasetParameter");
            if (string.IsNullOrWhiteSpace(b)) throw new ArgumentException("指定的属性名称不正确！", "name");
            try
            {
                // The loop runs exactly once and acts as a guard. It returns when the layer's
                // original object is not an IDataset and breaks out otherwise. A null Layer throws
                // NullReferenceException, which the catch below logs.
                for (var e = a; ; e = null)
                {
                    switch ((a != null) && ((a.Layer.OriginalObject as ESRI.ArcGIS.Geodatabase.IDataset) != null))
                    {
                        case false:
                            return;
                    }
                    break;
                }
                // Casts again to reach the workspace. A dataset without a workspace ends the
                // method with nothing written.
                var f = (a.Layer.OriginalObject as ESRI.ArcGIS.Geodatabase.IDataset)?.Workspace;
                if (f == null) return;
                ParameterStatistics.WriteWorkspaceStatistics(f, b, c, d);
            }
            catch (Exception ex) { Logger.Error(ex, "缓存属性失败。"); }
        }

        /// <summary>
        /// 设置指定统计属性名称的属性值(XtRasterDatasetParameter转为String和esriConnectionDBMS)。
        /// </summary>
        /// <param name="a">栅格数据集参数对象。</param>
        /// <param name="b">统计属性名称。</param>
        /// <param name="c">统计属性类型：路径(string)。</param>
        /// <param name="d">统计属性类型：工作空间连接数据库类型(esriConnectionDBMS)。</param>
        public static void WriteRasterDatasetStatistics(XtRasterDatasetParameter a, string b, XtStatisticsPropertyType c, XtStatisticsPropertyType d)
        {
            if (a == null) throw new ArgumentNullException("rasterDatasetParameter");
            if (string.IsNullOrWhiteSpace(b)) throw new ArgumentException("指定的属性名称不正确！", "name");
            try
            {
                // A single-pass loop used as a guard; after the argument check above it always
                // reaches the break.
                for (var e = a; ; e = null)
                {
                    switch (a != null)
                    {
                        case false:
                            return;
                    }
                    break;
                }
                var f = a.Workspace;
                // The null-conditional on Bridge means a missing Bridge or Bridge workspace
                // returns quietly instead of throwing. The bridged object must be an ESRI
                // IWorkspace, otherwise it is treated as absent.
                var g = (f != null) ? f.Bridge?.Workspace as ESRI.ArcGIS.Geodatabase.IWorkspace : null;
                if (g == null) return;
                ParameterStatistics.WriteWorkspaceStatistics(g, b, c, d);
            }
            catch (Exception ex) { Logger.Error(ex, "缓存属性失败。"); }
        }

        /// <summary>
        /// 设置指定统计属性名称的属性值(XtFileParameter转为String)。
        /// </summary>
        /// <param name="a">文件参数对象。</param>
        /// <param name="b">统计属性名称。</param>
        /// <param name="c">统计属性类型：路径(string)。</param>
        public static void WriteFileStatistics(XtFileParameter a, string b, XtStatisticsPropertyType c)
        {
            if (a == null) throw new ArgumentNullException("filePath");
            if (string.IsNullOrWhiteSpace(b)) throw new ArgumentException("指定的属性名称不正确！", "name");
            try
            {
                // Only the file's extension is recorded, never its path. For a FullName ending in
                // roads.shp, GetExtension gives .shp, and that value passes through TrimExtension
                // before it is stored.
                var d = a.FullName;
                var e = !string.IsNullOrWhiteSpace(d) ? System.IO.Path.GetExtension(d) : null;
                // A blank FullName, or a name with no extension, leaves the registry untouched for
                // this type.
                switch (!string.IsNullOrEmpty(e))
                {
                    case true:
                        StatisticsRegistry.SetValue(b, c, e.TrimExtension());
                        break;
                }
            }
            catch (Exception ex) { Logger.Error(ex, "缓存属性失败。"); }
        }

        /// <summary>
        /// 设置指定统计属性名称的属性值(XtRasterLayerParameter转为String和esriConnectionDBMS)。
        /// </summary>
        /// <param name="a">栅格图层参数对象。</param>
        /// <param name="b">统计属性名称。</param>
        /// <param name="c">统计属性类型：路径(string)。</param>
        /// <param name="d">统计属性类型：工作空间连接数据库类型(esriConnectionDBMS)。</param>
        public static void WriteRasterLayerStatistics(XtRasterLayerParameter a, string b, XtStatisticsPropertyType c, XtStatisticsPropertyType d)
        {
            if (a == null) throw new ArgumentNullException("rasterLayerParameter");
            if (string.IsNullOrWhiteSpace(b)) throw new ArgumentException("指定的属性名称不正确！", "name");
            try
            {
                // Same flow as the feature-layer writer, but starts from RasterLayer. Non-dataset
                // layers and layers without a workspace write nothing.
                var e = a.RasterLayer as ESRI.ArcGIS.Geodatabase.IDataset;
                var f = e?.Workspace;
                if (f == null) return;
                ParameterStatistics.WriteWorkspaceStatistics(f, b, c, d);
            }
            catch (Exception ex) { Logger.Error(ex, "缓存属性失败。"); }
        }



        #region 输入数据集：XtFeatureLayerParameter

        /// <summary>
        /// 设置指定统计属性名称的属性值(XtFeatureLayerParameter转为InputDataType和InputDataDBMSType)。
        /// </summary>
        /// <param name="a">要素图层参数对象。</param>
        /// <param name="b">统计属性名称。</param>
        public static void WriteFeatureLayerInput(XtFeatureLayerParameter a, string b)
        {
            // Fixes the input-data property pair. Null checks and error logging happen in
            // WriteFeatureLayerStatistics.
            WriteFeatureLayerStatistics(a, b,
                XtStatisticsPropertyType.InputDataType,       //输入数据集路径属性类型
                XtStatisticsPropertyType.InputDataDBMSType);  //输入数据集DBMS类型属性类型
        }

        #endregion

        #region 输入数据集：XtRasterLayerParameter

        /// <summary>
        /// 设置指定统计属性名称的属性值(XtRasterLayerParameter转为InputDataType和InputDataDBMSType)。
        /// </summary>
        /// <param name="a">栅格图层参数对象。</param>
        /// <param name="b">统计属性名称。</param>
        public static void WriteRasterLayerInput(XtRasterLayerParameter a, string b)
        {
            // Raster-layer counterpart of the input writer above, using the same input-data
            // property pair.
            WriteRasterLayerStatistics(a, b,
                XtStatisticsPropertyType.InputDataType,       //输入数据集路径属性类型
                XtStatisticsPropertyType.InputDataDBMSType);  //输入数据集DBMS类型属性类型
        }

        #endregion

        #region 输入掩盖数据集：XtFeatureLayerParameter

        /// <summary>
        /// 设置指定统计属性名称的属性值(XtFeatureLayerParameter转为MaskDataType和MaskDataDBMSType)。
        /// </summary>
        /// <param name="a">要素图层参数对象。</param>
        /// <param name="b">统计属性名称。</param>
        public static void WriteFeatureLayerMask(XtFeatureLayerParameter a, string b)
        {
            // Records the layer's location under the mask-data property pair instead of the input
            // pair.
            WriteFeatureLayerStatistics(a, b,
                XtStatisticsPropertyType.MaskDataType,       //输入要素掩盖数据集
                XtStatisticsPropertyType.MaskDataDBMSType);  //输入要素掩盖数据集DBMS类型
        }

        #endregion

        #region XtFeatureLayersParameter

        /// <summary>
        /// 设置指定统计属性名称的属性值(XtFeatureLayersParameter转为CandidateDataType和CandidateDataDBMSType)。
        /// </summary>
        /// <param name="a">底层对象图层参数集合。</param>
        /// <param name="b">统计属性名称。</param>
        public static void WriteFeatureLayersCandidates(XtFeatureLayersParameter a, string b)
        {
            // Goes through WriteFeatureLayersStatistics, which throws for a null parameter or a
            // blank name.
            WriteFeatureLayersStatistics(a, b,
                XtStatisticsPropertyType.CandidateDataType,       //生成图形的要素数据集路径属性类型
                XtStatisticsPropertyType.CandidateDataDBMSType);  //生成图形的要素数据集DBMS类型属性类型
        }

        /// <summary>
        /// 设置指定统计属性名称的属性值(XtFeatureLayersParameter转为MultipleInputDataType和MultipleInputDataDBMSType)。
        /// </summary>
        /// <param name="a">底层对象图层参数集合。</param>
        /// <param name="b">统计属性名称。</param>
        public static void WriteFeatureLayersMultipleInput(XtFeatureLayersParameter a, string b)
        {
            // Same entry point as the candidate writer, using the multiple-input property pair.
            WriteFeatureLayersStatistics(a, b,
                XtStatisticsPropertyType.MultipleInputDataType,        //输入数据集路径统计属性类型
                XtStatisticsPropertyType.MultipleInputDataDBMSType);   //输入数据集DBMS类型统计属性类型
        }

        #endregion

        #region XtMultipleRasterDatasetParameter

        /// <summary>
        /// 设置指定统计属性名称的属性值(XtMultipleRasterDatasetParameter转为MultipleInputDataType统计属性类型和MultipleInputDataDBMSType统计属性)。
        /// </summary>
        /// <param name="a">多个栅格数据参数对象。</param>
        /// <param name="b">统计属性名称。</param>
        public static void WriteMultipleRasterInput(XtMultipleRasterDatasetParameter a, string b)
        {
            // Records the raster collection's layers under the multiple-input property pair, as a
            // quoted, space-separated list.
            WriteMultipleRasterStatistics(a, b,
                XtStatisticsPropertyType.MultipleInputDataType,       //输入数据集路径属性类型
                XtStatisticsPropertyType.MultipleInputDataDBMSType);  //输入数据集DBMS类型属性类型
        }

        #endregion

        #region XtFeatureLayerAndRasterDatasetParameter

        /// <summary>
        /// 设置指定统计属性名称的属性值(XtFeatureLayerAndRasterDatasetParameter转为InputDataType和InputDataDBMSType)。
        /// </summary>
        /// <param name="a">要素层和栅格数据集参数对象。</param>
        /// <param name="b">统计属性名称。</param>
        public static void WriteFeatureLayerOrRasterInput(XtFeatureLayerAndRasterDatasetParameter a, string b)
        {
            // Uses the input-data pair. The layer's original object must be an IDataset for
            // anything to be written.
            WriteFeatureLayerAndRasterStatistics(a, b,
                XtStatisticsPropertyType.InputDataType,       //输入数据集路径属性类型
                XtStatisticsPropertyType.InputDataDBMSType);  //输入数据集DBMS类型属性类型
        }

        #endregion

        #region 确定要计算点统计量的图层：XtFeatureLayerParameter

        /// <summary>
        /// 设置指定统计属性名称的属性值(XtFeatureLayerParameter转为OverlayDataType和OverlayDataDBMSType)。
        /// </summary>
        /// <param name="a">要素图层参数对象。</param>
        /// <param name="b">统计属性名称。</param>
        public static void WriteFeatureLayerOverlay(XtFeatureLayerParameter a, string b)
        {
            // Records the layer under the overlay-data property pair.
            WriteFeatureLayerStatistics(a, b,
                XtStatisticsPropertyType.OverlayDataType,       //确定要计算点统计量的图层路径属性类型
                XtStatisticsPropertyType.OverlayDataDBMSType);  //确定要计算点统计量的图层DBMS类型属性类型
        }

        #endregion

        #region 分割数据图层：XtFeatureLayerParameter

        /// <summary>
        /// 设置指定统计属性名称的属性值(XtFeatureLayerParameter转为SplitDataType和SplitDataDBMSType)。
        /// </summary>
        /// <param name="a">要素图层参数对象。</param>
        /// <param name="b">统计属性名称。</param>
        public static void WriteFeatureLayerSplit(XtFeatureLayerParameter a, string b)
        {
            // Records the layer under the split-data property pair.
            WriteFeatureLayerStatistics(a, b,
                XtStatisticsPropertyType.SplitDataType,       //分割数据图层路径属性类型
                XtStatisticsPropertyType.SplitDataDBMSType);  //分割数据图层DBMS类型属性类型
        }

        #endregion

        #region 确定标注要素的图层：XtFeatureLayerParameter

        /// <summary>
        /// 设置指定统计属性名称的属性值(XtFeatureLayerParameter转为LabelDataType和LabelDataDBMSType)。
        /// </summary>
        /// <param name="a">要素图层参数对象。</param>
        /// <param name="b">统计属性名称。</param>
        public static void WriteFeatureLayerLabel(XtFeatureLayerParameter a, string b)
        {
            // Records the layer under the label-data property pair.
            WriteFeatureLayerStatistics(a, b,
                XtStatisticsPropertyType.LabelDataType,       //确定标注要素的图层路径属性类型
                XtStatisticsPropertyType.LabelDataDBMSType);  //确定标注要素的图层DBMS类型属性类型
        }

        #endregion

        #region 目标数据集：XtFeatureLayerParameter

        /// <summary>
        /// 设置指定统计属性名称的属性值(XtFeatureLayerParameter转为DestinationDataType和DestinationDataDBMSType)。
        /// </summary>
        /// <param name="a">要素图层参数对象。</param>
        /// <param name="b">统计属性名称。</param>
        public static void WriteFeatureLayerDestination(XtFeatureLayerParameter a, string b)
        {
            // Records the layer under the destination-data property pair.
            WriteFeatureLayerStatistics(a, b,
                XtStatisticsPropertyType.DestinationDataType,       //目标项目要素类路径属性类型
                XtStatisticsPropertyType.DestinationDataDBMSType);  //目标项目要素类DBMS类型属性类型
        }

        #endregion

        #region 泛型参数转为字符串

        /// <summary>
        /// 设置指定统计属性名称的属性值(泛型：XtEnumValueParameter转为String)。
        /// </summary>
        /// <typeparam name="T0">XtEnumValueParameter泛型参数类型。</typeparam>
        /// <param name="a">泛型枚举值参数对象。</param>
        /// <param name="b">统计属性名称。</param>
        /// <param name="c">统计属性类型：路径(string)。</param>
        public static void WriteEnumValue<T0>(XtEnumValueParameter<T0> a, string b, XtStatisticsPropertyType c) where T0 : struct
        {
            // This writer has no try block, so an exception from SetValue reaches the caller. The
            // parameter's Value is passed to the registry unchanged.
            if (a == null) throw new ArgumentNullException("enumValue");
            if (string.IsNullOrWhiteSpace(b)) throw new ArgumentException("指定的属性名称不正确！", "name");
            StatisticsRegistry.SetValue(b, c, a.Value);
        }

        #endregion

        #region getting table view path.

        /// <summary>
        /// 设置指定统计属性名称的属性值(XtTableViewParameter转为String和esriConnectionDBMS)。
        /// </summary>
        /// <param name="a">关系表参数对象。</param>
        /// <param name="b">统计属性名称。</param>
        /// <param name="c">统计属性类型：路径(string)。</param>
        /// <param name="d">统计属性类型：工作空间连接数据库类型(esriConnectionDBMS)。</param>
        public static void WriteTableViewStatistics(XtTableViewParameter a, string b, XtStatisticsPropertyType c, XtStatisticsPropertyType d)
        {
            if (a == null) throw new ArgumentNullException("tableViewParameter");
            if (string.IsNullOrWhiteSpace(b)) throw new ArgumentException("指定的属性名称不正确！", "name");
            try
            {
                var f = a.Workspace;
                // Unlike the raster-dataset writer, Bridge is dereferenced directly. A null Bridge
                // raises a NullReferenceException that the catch logs, and a bridged object that
                // is not an ESRI IWorkspace writes nothing.
                var g = (f != null) ? f.Bridge.Workspace as ESRI.ArcGIS.Geodatabase.IWorkspace : null;
                if (g == null) return;
                ParameterStatistics.WriteWorkspaceStatistics(g, b, c, d);
            }
            catch (Exception ex) { Logger.Error(ex, "缓存属性失败。"); }
        }

        /// <summary>
        /// 设置指定统计属性名称的属性值(XtTableViewsParameter转为String和esriConnectionDBMS)。
        /// </summary>
        /// <param name="a">关系表参数集合。</param>
        /// <param name="b">统计属性名称。</param>
        /// <param name="c">统计属性类型：路径(string)。</param>
        /// <param name="d">统计属性类型：工作空间连接数据库类型(esriConnectionDBMS)。</param>
        public static void WriteTableViewsStatistics(XtTableViewsParameter a, string b, XtStatisticsPropertyType c, XtStatisticsPropertyType d)
        {
            if (a == null) throw new ArgumentNullException("tableViews");
            if (string.IsNullOrWhiteSpace(b)) throw new ArgumentException("指定的属性名称不正确！", "name");
            try
            {
                var e = new List<string>();
                var f = new List<esriConnectionDBMS>();
                // Each element is converted to IAttributeTable by the foreach. A conversion
                // failure stops the loop before any value is written, and the exception is logged.
                foreach (ESRI.ArcGIS.Carto.IAttributeTable i in a.AttributeTables)
                {
                    // The rest mirrors the ILayer collection writer. Per-table ProgIDs and DBMS
                    // values are gathered into separate lists, with duplicates kept.
                    var g = i as ESRI.ArcGIS.Geodatabase.IDataset;
                    var h = g?.Workspace;
                    switch (h != null)
                    {
                        case false:
                            continue;

                        default:
                            var j = ParameterStatistics.GetWorkspaceFactoryProgId(h);
                            switch (string.IsNullOrEmpty(j))
                            {
                                case false:
                                    e.Add(j);
                                    break;
                            }

                            var k = ParameterStatistics.GetConnectionDbms(h);
                            switch (k.HasValue)
                            {
                                case false:
                                    continue;

                                default:
                                    f.Add(k.Value);
                                    break;
                            }
                            break;
                    }
                }
                var l = String.Empty;
                // The result is quoted and space-separated: two tables from one workspace with
                // ProgID X give "X" "X" followed by a trailing space.
                var m = string.Join(l, e?.Select(x => $@"""{x}"" "));
                switch (string.IsNullOrEmpty(m))
                {
                    case false:
                        StatisticsRegistry.SetValue(b, c, m);
                        break;
                }
                var n = String.Empty;
                var o = string.Join(n, f?.Select(x => $@"""{x}"" "));
                // The DBMS list is written only when at least one table's workspace passed the SDE
                // check.
                switch (string.IsNullOrEmpty(o))
                {
                    case false:
                        StatisticsRegistry.SetValue(b, d, o);
                        break;
                }
            }
            catch (Exception ex) { Logger.Error(ex, "缓存属性失败。"); }
        }

        #endregion

        #region XtTableViewParameter

        /// <summary>
        /// 设置指定统计属性名称的属性值(XtTableViewParameter转为InputDataType和InputDataDBMSType)。
        /// </summary>
        /// <param name="a">关系表参数对象。</param>
        /// <param name="b">统计属性名称。</param>
        public static void WriteTableViewInput(XtTableViewParameter a, string b)
        {
            // Single table view, recorded under the input-data property pair.
            WriteTableViewStatistics(a, b,
                XtStatisticsPropertyType.InputDataType,       //输入数据集路径属性类型
                XtStatisticsPropertyType.InputDataDBMSType);  //输入数据集DBMS类型属性类型
        }

        #endregion

        #region XtTableViewsParameter

        /// <summary>
        /// 设置指定统计属性名称的属性值(XtTableViewsParameter转为MultipleInputDataType和MultipleInputDataDBMSType)。
        /// </summary>
        /// <param name="a">关系表参数集合。</param>
        /// <param name="b">统计属性名称。</param>
        public static void WriteTableViewsInput(XtTableViewsParameter a, string b)
        {
            // Table-view collection, recorded under the multiple-input property pair.
            WriteTableViewsStatistics(a, b,
                XtStatisticsPropertyType.MultipleInputDataType,        //输入数据集路径统计属性类型
                XtStatisticsPropertyType.MultipleInputDataDBMSType);   //输入数据集DBMS类型统计属性类型
        }

        #endregion

        #region XtFeatureClassParameter

        /// <summary>
        /// 设置指定统计属性名称的属性值(XtFeatureClassParameter转为OutputDataType和OutputDataDBMSType)。
        /// </summary>
        /// <param name="a">要素类参数对象。</param>
        /// <param name="b">统计属性名称。</param>
        public static void WriteFeatureClassInput(XtFeatureClassParameter a, string b)
        {
            // Records the feature class under the output-data property pair.
            WriteFeatureClassStatistics(a, b,
                XtStatisticsPropertyType.OutputDataType,       //输出数据集路径属性类型
                XtStatisticsPropertyType.OutputDataDBMSType);  //输出数据集DBMS类型属性类型
        }

        /// <summary>
        /// 设置指定统计属性名称的属性值(XtFeatureClassParameter转为String和esriConnectionDBMS)。
        /// </summary>
        /// <param name="a">要素类参数对象。</param>
        /// <param name="b">统计属性名称。</param>
        /// <param name="c">统计属性类型：路径(string)。</param>
        /// <param name="d">统计属性类型：工作空间连接数据库类型(esriConnectionDBMS)。</param>
        public static void WriteFeatureClassStatistics(XtFeatureClassParameter a, string b, XtStatisticsPropertyType c, XtStatisticsPropertyType d)
        {
            if (a == null) throw new ArgumentNullException("featureClassParameter");
            if (string.IsNullOrWhiteSpace(b)) throw new ArgumentException("指定的属性名称不正确！", "name");
            try
            {
                var f = a.Workspace;
                // Same bridged-workspace lookup as the table-view writer. A null Bridge is logged
                // by the catch rather than skipped quietly.
                var g = (f != null) ? f.Bridge.Workspace as ESRI.ArcGIS.Geodatabase.IWorkspace : null;
                if (g == null) return;
                ParameterStatistics.WriteWorkspaceStatistics(g, b, c, d);
            }
            catch (Exception ex) { Logger.Error(ex, "缓存属性失败。"); }
        }

        #endregion

        #region XtFeatureLayerParameter

        /// <summary>
        /// 设置指定统计属性名称的属性值(XtFeatureLayerParameter转为OutputDataType和OutputDataDBMSType)。
        /// </summary>
        /// <param name="a">要素图层参数对象。</param>
        /// <param name="b">统计属性名称。</param>
        public static void WriteFeatureLayerOutput(XtFeatureLayerParameter a, string b)
        {
            // Feature layer recorded under the output-data property pair.
            WriteFeatureLayerStatistics(a, b,
                XtStatisticsPropertyType.OutputDataType,       //输出数据集路径属性类型
                XtStatisticsPropertyType.OutputDataDBMSType);  //输出数据集DBMS类型属性类型
        }

        #endregion

        #region XtFeatureClassParameter

        /// <summary>
        /// 设置指定统计属性名称的属性值(XtFeatureClassParameter转为OutputLinesDataType和OutputLinesDataDBMSType)。
        /// </summary>
        /// <param name="a">要素类参数对象。</param>
        /// <param name="b">统计属性名称。</param>
        public static void WriteFeatureClassOutputLines(XtFeatureClassParameter a, string b)
        {
            // Feature class recorded under the output-lines property pair.
            WriteFeatureClassStatistics(a, b,
                XtStatisticsPropertyType.OutputLinesDataType,       //输出线要素类数据集路径属性类型
                XtStatisticsPropertyType.OutputLinesDataDBMSType);  //输出线要素类数据集DBMS类型属性类型
        }

        #endregion

        #region XtFileParameter

        /// <summary>
        /// 设置指定统计属性名称的属性值(XtFileParameter转为OutputDataType)。
        /// </summary>
        /// <param name="a">文件参数对象。</param>
        /// <param name="b">统计属性名称。</param>
        public static void WriteFileOutput(XtFileParameter a, string b)
        {
            // Writes only the path property type. A file parameter has no DBMS counterpart.
            WriteFileStatistics(a, b,
                XtStatisticsPropertyType.OutputDataType);      //输出数据集路径属性类型
        }

        #endregion

        #region XtDatasetParameter

        /// <summary>
        /// 设置指定统计属性名称的属性值(XtDatasetParameter转为String和esriConnectionDBMS)。
        /// </summary>
        /// <param name="a">数据集参数对象。</param>
        /// <param name="b">统计属性名称。</param>
        /// <param name="c">统计属性类型：路径(string)。</param>
        /// <param name="d">统计属性类型：工作空间连接数据库类型(esriConnectionDBMS)。</param>
        public static void WriteDatasetStatistics(XtDatasetParameter a, string b, XtStatisticsPropertyType c, XtStatisticsPropertyType d)
        {
            if (a == null) throw new ArgumentNullException("datasetParameter");
            if (string.IsNullOrWhiteSpace(b)) throw new ArgumentException("指定的属性名称不正确！", "name");
            try
            {
                var f = a.Workspace;
                // A null parameter Workspace returns without writing. A null Bridge throws inside
                // the try and is logged.
                var g = (f != null) ? f.Bridge.Workspace as ESRI.ArcGIS.Geodatabase.IWorkspace : null;
                if (g == null) return;
                ParameterStatistics.WriteWorkspaceStatistics(g, b, c, d);
            }
            catch (Exception ex) { Logger.Error(ex, "缓存属性失败。"); }
        }

        /// <summary>
        /// 设置指定统计属性名称的属性值(XtDatasetParameter转为OutputDataType和OutputDataDBMSType)。
        /// </summary>
        /// <param name="a">数据集参数对象。</param>
        /// <param name="b">统计属性名称。</param>
        public static void WriteDatasetOutput(XtDatasetParameter a, string b)
        {
            // Dataset recorded under the output-data property pair.
            WriteDatasetStatistics(a, b,
                XtStatisticsPropertyType.OutputDataType,       //输出数据集路径属性类型
                XtStatisticsPropertyType.OutputDataDBMSType);  //输出数据集DBMS类型属性类型
        }

        #endregion

        #region XtTableParameter

        /// <summary>
        /// 设置指定统计属性名称的属性值(XtTableParameter转为String和esriConnectionDBMS)。
        /// </summary>
        /// <param name="a">表参数对象。</param>
        /// <param name="b">统计属性名称。</param>
        /// <param name="c">统计属性类型：路径(string)。</param>
        /// <param name="d">统计属性类型：工作空间连接数据库类型(esriConnectionDBMS)。</param>
        public static void WriteTableStatistics(XtTableParameter a, string b, XtStatisticsPropertyType c, XtStatisticsPropertyType d)
        {
            if (a == null) throw new ArgumentNullException("tableParameter");
            if (string.IsNullOrWhiteSpace(b)) throw new ArgumentException("指定的属性名称不正确！", "name");
            try
            {
                var f = a.Workspace;
                // Same bridged-workspace lookup as the dataset writer, applied to a table
                // parameter.
                var g = (f != null) ? f.Bridge.Workspace as ESRI.ArcGIS.Geodatabase.IWorkspace : null;
                if (g == null) return;
                ParameterStatistics.WriteWorkspaceStatistics(g, b, c, d);
            }
            catch (Exception ex) { Logger.Error(ex, "缓存属性失败。"); }
        }

        /// <summary>
        /// 设置指定统计属性名称的属性值(XtTableParameter转为OutputDataType和OutputDataDBMSType)。
        /// </summary>
        /// <param name="a">表参数对象。</param>
        /// <param name="b">统计属性名称。</param>
        public static void WriteTableOutput(XtTableParameter a, string b)
        {
            // Table recorded under the output-data property pair.
            WriteTableStatistics(a, b,
                XtStatisticsPropertyType.OutputDataType,       //输出数据集路径属性类型
                XtStatisticsPropertyType.OutputDataDBMSType);  //输出数据集DBMS类型属性类型
        }

        #endregion

        #region XtWorkspaceParameter

        /// <summary>
        /// 设置指定统计属性名称的属性值(XtWorkspaceParameter转为String和esriConnectionDBMS)。
        /// </summary>
        /// <param name="a">工作空间参数对象。</param>
        /// <param name="b">统计属性名称。</param>
        /// <param name="c">统计属性类型：路径(string)。</param>
        /// <param name="d">统计属性类型：工作空间连接数据库类型(esriConnectionDBMS)。</param>
        public static void WriteWorkspaceParameterStatistics(XtWorkspaceParameter a, string b, XtStatisticsPropertyType c, XtStatisticsPropertyType d)
        {
            if (a == null) throw new ArgumentNullException("workspaceParameter");
            if (string.IsNullOrWhiteSpace(b)) throw new ArgumentException("指定的属性名称不正确！", "name");
            try
            {
                var f = a.Workspace;
                // The parameter's workspace wrapper is unwrapped through Bridge to reach the ESRI
                // IWorkspace that WriteWorkspaceStatistics needs.
                var g = (f != null) ? f.Bridge.Workspace as ESRI.ArcGIS.Geodatabase.IWorkspace : null;
                if (g == null) return;
                ParameterStatistics.WriteWorkspaceStatistics(g, b, c, d);
            }
            catch (Exception ex) { Logger.Error(ex, "缓存属性失败。"); }
        }

        /// <summary>
        /// 设置指定统计属性名称的属性值(XtWorkspaceParameter转为OutputDataType和OutputDataDBMSType)。
        /// </summary>
        /// <param name="a">工作空间参数对象。</param>
        /// <param name="b">统计属性名称。</param>
        public static void WriteWorkspaceOutput(XtWorkspaceParameter a, string b)
        {
            // Workspace parameter recorded under the output-data property pair.
            WriteWorkspaceParameterStatistics(a, b,
                XtStatisticsPropertyType.OutputDataType,       //输出数据集路径属性类型
                XtStatisticsPropertyType.OutputDataDBMSType);  //输出数据集DBMS类型属性类型
        }

        #endregion

        #region XtRasterDatasetParameter

        /// <summary>
        /// 设置指定统计属性名称的属性值(XtRasterDatasetParameter转为OutputDataType和OutputDataDBMSType)。
        /// </summary>
        /// <param name="a">栅格数据集参数对象。</param>
        /// <param name="b">统计属性名称。</param>
        public static void WriteRasterDatasetOutput(XtRasterDatasetParameter a, string b)
        {
            // Raster dataset recorded under the output-data property pair. A missing Bridge is
            // skipped quietly here.
            WriteRasterDatasetStatistics(a, b,
                XtStatisticsPropertyType.OutputDataType,       //输出数据集路径属性类型
                XtStatisticsPropertyType.OutputDataDBMSType);  //输出数据集DBMS类型属性类型
        }

        #endregion

        #region 数据个数

        /// <summary>
        /// 设置指定统计属性名称的属性值(数据源参数转为数量)。
        /// </summary>
        /// <param name="a">数据源参数。</param>
        /// <param name="b">统计属性名称。</param>
        /// <param name="c">统计属性类型：数据集计数(int)。</param>
        /// <param name="d">指示，是否仅使用已选择对象数量。</param>
        public static void WriteDataSourceCount(IXtDataSourceParameter a, string b, XtStatisticsPropertyType c, bool d)
        {
            if (a == null) throw new ArgumentNullException("dataSource");
            if (string.IsNullOrWhiteSpace(b)) throw new ArgumentException("指定的属性名称不正确！", "name");
            try
            {
                int e;
                // When d is true, the selected count is used even if it is zero. The
                // multiple-source writer below differs: it uses a source's selected count only
                // when that source actually has a selection.
                switch (d)
                {
                    case true:
                        e = a.SelectedObjectsCount;
                        break;

                    default:
                        e = a.TotalObjectsCount;
                        break;
                }
                // The count is stored as an int. Exceptions from the count getters or from
                // SetValue are caught and logged.
                StatisticsRegistry.SetValue(b, c, e);
            }
            catch (Exception ex) { Logger.Error(ex, "缓存属性失败。"); }
        }

        /// <summary>
        /// Sums object counts over every sub-source of a multiple data source and stores the total
        /// as one int. When d is true, a sub-source contributes its selected count only if it has
        /// selected objects, and its total count otherwise.
        /// </summary>
        public static void WriteMultipleDataSourceCount(IXtMultipleDataSourceParameter a, string b, XtStatisticsPropertyType c, bool d)
        {
            if (a == null) throw new ArgumentNullException("multipleDataSource");
            if (string.IsNullOrWhiteSpace(b)) throw new ArgumentException("指定的属性名称不正确！", "name");
            try
            {
                // Example with two sources, totals 10 and 20, where only the first has 3 selected
                // and d is true: 3 + 20 = 23. Enumerable.Sum over ints is checked, so a total
                // beyond int.MaxValue throws OverflowException, which is logged and nothing is
                // written.
                int e = Enumerable.Range(0, a.DataSourcesCount).Select(m =>
                {
                    switch (a[m].HasSelectedObjects && d)
                    {
                        case true:
                            return a[m].SelectedObjectsCount;
                    }
                    return a[m].TotalObjectsCount;
                }).DefaultIfEmpty().Sum();
                StatisticsRegistry.SetValue(b, c, e);
            }
            catch (Exception ex) { Logger.Error(ex, "缓存属性失败。"); }
        }

        #region 输入数据集个数：XtFeatureLayerParameter
        /// <summary>
        /// 设置指定统计属性名称的属性值(XtFeatureLayerParameter转InputDataCount)。
        /// </summary>
        /// <param name="a">要素图层参数对象。</param>
        /// <param name="b">统计属性名称。</param>
        /// <param name="d">指示，是否仅使用已选择对象数量。</param>
        public static void WriteFeatureLayerInputCount(XtFeatureLayerParameter a, string b, bool d)
        {
            // The feature-layer parameter is passed as an IXtDataSourceParameter and counted under
            // InputDataCount.
            WriteDataSourceCount(a, b,
                XtStatisticsPropertyType.InputDataCount,
                d);
        }

        #endregion

        #region 掩盖数据集个数：XtFeatureLayerParameter

        /// <summary>
        /// 设置指定统计属性名称的属性值(XtFeatureLayerParameter转MaskDataCount)。
        /// </summary>
        /// <param name="a">要素图层参数对象。</param>
        /// <param name="b">统计属性名称。</param>
        /// <param name="d">指示，是否仅使用已选择对象数量。</param>
        public static void WriteFeatureLayerMaskCount(XtFeatureLayerParameter a, string b, bool d)
        {
            // Counted under MaskDataCount, with d choosing selected or total objects.
            WriteDataSourceCount(a, b,
                XtStatisticsPropertyType.MaskDataCount,
                d);
        }

        #endregion

        #region 输入数据集个数：XtFeatureLayerAndRasterDatasetParameter

        /// <summary>
        /// 设置指定统计属性名称的属性值(XtFeatureLayerAndRasterDatasetParameter转InputDataCount)。
        /// </summary>
        /// <param name="a">要素层和栅格数据集参数对象。</param>
        /// <param name="b">统计属性名称。</param>
        /// <param name="d">指示，是否仅使用已选择对象数量。</param>
        public static void WriteFeatureLayerOrRasterCount(XtFeatureLayerAndRasterDatasetParameter a, string b, bool d)
        {
            // Combined feature-layer and raster parameter, counted under InputDataCount.
            WriteDataSourceCount(a, b,
                XtStatisticsPropertyType.InputDataCount,
                d);
        }

        #endregion

        #region 目标数据集个数：XtFeatureLayerParameter

        /// <summary>
        /// 设置指定统计属性名称的属性值(XtFeatureLayerParameter转OutputDataCount)。
        /// </summary>
        /// <param name="a">要素图层参数对象。</param>
        /// <param name="b">统计属性名称。</param>
        /// <param name="d">指示，是否仅使用已选择对象数量。</param>
        public static void WriteFeatureLayerOverlayCount(XtFeatureLayerParameter a, string b, bool d)
        {
            // Counted under OutputDataCount.
            WriteDataSourceCount(a, b,
                XtStatisticsPropertyType.OutputDataCount,
                d);
        }

        #endregion

        #region 输入数据集个数：XtTableViewParameter

        /// <summary>
        /// 设置指定统计属性名称的属性值(XtTableViewParameter转InputDataCount)。
        /// </summary>
        /// <param name="a">数据源参数。</param>
        /// <param name="b">统计属性名称。</param>
        /// <param name="d">指示，是否仅使用已选择对象数量。</param>
        public static void WriteTableViewCount(XtTableViewParameter a, string b, bool d)
        {
            // Table view counted under InputDataCount.
            WriteDataSourceCount(a, b,
                XtStatisticsPropertyType.InputDataCount,
                d);
        }

        #endregion

        #region 叠加数据集个数：XtFeatureLayerParameter

        /// <summary>
        /// 设置指定统计属性名称的属性值(XtFeatureLayerParameter转OverlayDataCount)。
        /// </summary>
        /// <param name="a">要素图层参数对象。</param>
        /// <param name="b">统计属性名称。</param>
        /// <param name="d">指示，是否仅使用已选择对象数量。</param>
        public static void WriteFeatureLayerSplitCount(XtFeatureLayerParameter a, string b, bool d)
        {
            // Counted under OverlayDataCount.
            WriteDataSourceCount(a, b,
                XtStatisticsPropertyType.OverlayDataCount,
                d);
        }

        #endregion

        #region 分割数据图层个数：XtFeatureLayerParameter

        /// <summary>
        /// 设置指定统计属性名称的属性值(XtFeatureLayerParameter转SplitDataCount)。
        /// </summary>
        /// <param name="a">要素图层参数对象。</param>
        /// <param name="b">统计属性名称。</param>
        /// <param name="d">指示，是否仅使用已选择对象数量。</param>
        public static void WriteFeatureLayerLabelCount(XtFeatureLayerParameter a, string b, bool d)
        {
            // Counted under SplitDataCount.
            WriteDataSourceCount(a, b,
                XtStatisticsPropertyType.SplitDataCount,
                d);
        }

        #endregion

        #region 分割数据图层个数：XtFeatureLayerParameter

        /// <summary>
        /// 设置指定统计属性名称的属性值(XtFeatureLayerParameter转SplitDataCount)。
        /// </summary>
        /// <param name="a">要素图层参数对象。</param>
        /// <param name="b">统计属性名称。</param>
        /// <param name="d">指示，是否仅使用已选择对象数量。</param>
        public static void WriteFeatureLayerDestinationCount(XtFeatureLayerParameter a, string b, bool d)
        {
            // Also counted under SplitDataCount, so it writes the same property type as the writer
            // above.
            WriteDataSourceCount(a, b,
                XtStatisticsPropertyType.SplitDataCount,
                d);
        }

        #endregion

        #region XtFeatureLayersParameter

        /// <summary>
        /// 设置指定统计属性名称的属性值(XtFeatureLayersParameter转为InputDataCount)。
        /// </summary>
        /// <param name="a">底层对象图层参数集合。</param>
        /// <param name="b">统计属性名称。</param>
        public static void WriteFeatureLayersCount(XtFeatureLayersParameter a, string b, bool c)
        {
        }

        #endregion

        #endregion

        #region 容差单位：XtLengthValueParameter

        /// <summary>
        /// 设置指定统计属性名称的属性值(XtLengthValueParameter转为ToleranceUnits)。
        /// </summary>
        /// <param name="a">长度参数对象。</param>
        /// <param name="b">统计属性名称。</param>
        /// <param name="c">统计属性类型：单位类型(LinearUnitType)。</param>
        public static void WriteLengthValue(XtLengthValueParameter a, string b, XtStatisticsPropertyType c)
        {
            if (a == null) throw new ArgumentNullException("lengthValue");
            if (string.IsNullOrWhiteSpace(b)) throw new ArgumentException("指定的属性名称不正确！", "name");
            // Stores the length parameter's XtUnits unchanged. There is no try block, so an
            // exception from SetValue goes to the caller.
            StatisticsRegistry.SetValue(b, c, a.XtUnits);
        }

        /// <summary>
        /// 设置指定统计属性名称的属性值(XtAreaParameter转为MinAreaUnits)。
        /// </summary>
        /// <param name="a">面积参数对象。</param>
        /// <param name="b">统计属性名称。</param>
        /// <param name="c">统计属性类型：单位类型(esriUnits)。</param>
        public static void WriteAreaValue(XtAreaParameter a, string b, XtStatisticsPropertyType c)
        {
            if (a == null) throw new ArgumentNullException("areaValue");
            if (string.IsNullOrWhiteSpace(b)) throw new ArgumentException("指定的属性名称不正确！", "name");
            // Stores XtAreaUnits unchanged. As with the length writer, registry errors are not
            // caught here.
            StatisticsRegistry.SetValue(b, c, a.XtAreaUnits);
        }

        #endregion

        #region 容差单位：XtLengthValueParameter

        /// <summary>
        /// 设置指定统计属性名称的属性值(XtLengthValueParameter转为ToleranceUnits)。
        /// </summary>
        /// <param name="a">长度参数对象。</param>
        /// <param name="b">统计属性名称。</param>
        public static void WriteToleranceUnits(XtLengthValueParameter a, string b)
        {
            // Length units recorded as ToleranceUnits.
            WriteLengthValue(a, b,
                XtStatisticsPropertyType.ToleranceUnits);
        }

        #endregion

        #region 半径单位：XtLengthValueParameter

        /// <summary>
        /// 设置指定统计属性名称的属性值(XtLengthValueParameter转为RadiusUnits)。
        /// </summary>
        /// <param name="a">长度参数对象。</param>
        /// <param name="b">统计属性名称。</param>
        public static void WriteRadiusUnits(XtLengthValueParameter a, string b)
        {
            // Length units recorded as RadiusUnits.
            WriteLengthValue(a, b,
                XtStatisticsPropertyType.RadiusUnits);
        }

        #endregion

        #region 最小面积单位：XtAreaParameter

        /// <summary>
        /// 设置指定统计属性名称的属性值(XtAreaParameter转为MinAreaUnits)。
        /// </summary>
        /// <param name="a">面积参数对象。</param>
        /// <param name="b">统计属性名称。</param>
        public static void WriteMinAreaUnits(XtAreaParameter a, string b)
        {
            // Area units recorded as MinAreaUnits.
            WriteAreaValue(a, b,
                XtStatisticsPropertyType.MinAreaUnits);
        }

        #endregion

        #region 缓冲区单位：XtLengthValueParameter

        /// <summary>
        /// 设置指定统计属性名称的属性值(XtLengthValueParameter转为BufferUnits)。
        /// </summary>
        /// <param name="a">长度参数对象。</param>
        /// <param name="b">统计属性名称。</param>
        public static void WriteBufferUnits(XtLengthValueParameter a, string b)
        {
            // Length units recorded as BufferUnits.
            WriteLengthValue(a, b,
                XtStatisticsPropertyType.BufferUnits);
        }

        #endregion

        #region 标注位置：ValuePositionType
        /// <summary>
        /// 设置指定统计属性名称的属性值(Double转为ValuePositionType)。
        /// </summary>
        /// <param name="a">统计属性名称。</param>
        /// <param name="b">要比较的值1。</param>
        /// <param name="c">要比较的值2。</param>
        /// <param name="d">统计属性类型：标注位置(ValuePositionType)。</param>
        public static void WriteValuePosition(string a, double b, double c, XtStatisticsPropertyType d)
        {
            if (string.IsNullOrWhiteSpace(a)) throw new ArgumentException("指定的属性名称不正确！", "name");
            // Position1 is the default and stays when neither comparison holds. That happens when
            // the values are equal, or when either one is NaN, since every comparison with NaN is
            // false. b = 1, c = 2 gives Position2; b = 3, c = 2 gives Position3.
            var e = SoldeVik.IxdaVan.Core.Enums.ValuePositionType.Position1;
            switch (b < c)
            {
                case true:
                    e = SoldeVik.IxdaVan.Core.Enums.ValuePositionType.Position2;
                    break;

                default:
                    switch (b > c)
                    {
                        case true:
                            e = SoldeVik.IxdaVan.Core.Enums.ValuePositionType.Position3;
                            break;
                    }
                    break;
            }
            // Stored with SetValue, whereas WriteValueRange, which classifies the same way, stores
            // its result with AppendValue.
            StatisticsRegistry.SetValue(a, d, e);
        }

        #endregion

        #region 值范围：ValuePositionType
        /// <summary>
        /// 设置指定统计属性名称的属性值(Double转为ValuePositionType)。
        /// </summary>
        /// <param name="a">统计属性名称。</param>
        /// <param name="b">要比较的值1。</param>
        /// <param name="c">要比较的值2。</param>
        /// <param name="d">统计属性类型：标注位置(ValuePositionType)。</param>
        public static void WriteValueRange(string a, double b, double c, XtStatisticsPropertyType d)
        {
            if (string.IsNullOrWhiteSpace(a)) throw new ArgumentException("指定的属性名称不正确！", "name");
            var e = SoldeVik.IxdaVan.Core.Enums.ValuePositionType.Position1;
            // The body runs once and ends in break. Because e starts as Position1, the first check
            // always takes the default branch, so the result matches WriteValuePosition for the
            // same b and c.
            for (; ; )
            {
                switch (e != SoldeVik.IxdaVan.Core.Enums.ValuePositionType.Position1)
                {
                    case true:
                        break;

                    default:
                        switch (b < c)
                        {
                            case true:
                                e = SoldeVik.IxdaVan.Core.Enums.ValuePositionType.Position2;
                                break;

                            default:
                                switch (b > c)
                                {
                                    case true:
                                        e = SoldeVik.IxdaVan.Core.Enums.ValuePositionType.Position3;
                                        break;
                                }
                                break;
                        }
                        break;
                }
                // The result goes through AppendValue with an extra argument of 1. There is no try
                // block, so a registry failure reaches the caller.
                StatisticsRegistry.AppendValue(a, d, e, 1);
                break;
            }
        }
        #endregion

        #region 栅格宽度和高度

        /// <summary>
        /// Collects the pixel width and height of each band that implements IRasterProps, and
        /// stores them as two quoted, space-separated strings under c and d. A band without
        /// IRasterProps is left out of both lists, so widths and heights stay paired by position.
        /// </summary>
        static void WriteRasterBandSizes(string a, IEnumerable<ESRI.ArcGIS.DataSourcesRaster.IRasterBand> b, XtStatisticsPropertyType c, XtStatisticsPropertyType d)
        {
            if (string.IsNullOrWhiteSpace(a)) throw new ArgumentException("指定的属性名称不正确！", "name");
            // A null band sequence writes nothing. The name is still checked first, so a blank
            // name throws even then.
            if (b == null) return;
            try
            {
                List<int> e = new List<int>(), f = new List<int>();
                foreach (var g in b)
                {
                    var h = g as ESRI.ArcGIS.DataSourcesRaster.IRasterProps;
                    switch (h != null)
                    {
                        case true:
                            e.Add(h.Width);
                            f.Add(h.Height);
                            break;
                    }
                }
                var i = String.Empty;
                // Example: two bands of 400 by 300 give "400" "400" for width and "300" "300" for
                // height, each with a trailing space.
                var j = string.Join(i, e?.Select(x => $@"""{x}"" "));
                // If no band exposed IRasterProps, both strings are empty and neither property
                // type is written.
                switch (string.IsNullOrEmpty(j))
                {
                    case false:
                        StatisticsRegistry.SetValue(a, c, j);
                        break;
                }

                var k = String.Empty;
                var l = string.Join(k, f?.Select(x => $@"""{x}"" "));
                switch (string.IsNullOrEmpty(l))
                {
                    case false:
                        StatisticsRegistry.SetValue(a, d, l);
                        break;
                }
            }
            catch (Exception ex) { Logger.Error(ex, "缓存属性失败。"); }
        }

        /// <summary>
        /// 设置指定统计属性名称的属性值(栅格数据集转宽度和高度)。
        /// </summary>
        /// <param name="a">统计属性名称。</param>
        /// <param name="b">栅格数据集。</param>
        /// <param name="c">统计属性类型：宽度。</param>
        /// <param name="d">统计属性类型：高度。</param>
        public static void WriteRasterDatasetSizes(string a, ESRI.ArcGIS.Geodatabase.IRasterDataset b, XtStatisticsPropertyType c, XtStatisticsPropertyType d)
        {
            if (string.IsNullOrWhiteSpace(a)) throw new ArgumentException("指定的属性名称不正确！", "name");
            // A null dataset is ignored after the name check. Its bands come from GetBands and are
            // measured by WriteRasterBandSizes.
            if (b == null) return;
            WriteRasterBandSizes(a, b.GetBands(), c, d);
        }

        /// <summary>
        /// 设置指定统计属性名称的属性值(栅格数据集转宽度和高度)。
        /// </summary>
        /// <param name="a">统计属性名称。</param>
        /// <param name="b">栅格数据集。</param>
        public static void WriteRasterSizes(string a, ESRI.ArcGIS.Geodatabase.IRasterDataset b)
        {
            // Writes under the RasterWidth and RasterHeight property types.
            WriteRasterDatasetSizes(a, b,
                XtStatisticsPropertyType.RasterWidth,                        //栅格宽度
                XtStatisticsPropertyType.RasterHeight);                      //栅格高度
        }

        /// <summary>
        /// 设置指定统计属性名称的属性值(多个栅格数据集转宽度和高度)。
        /// </summary>
        /// <param name="a">多个栅格数据参数对象。</param>
        /// <param name="b">统计属性名称。</param>
        public static void WriteRasterBandsInput(XtMultipleRasterDatasetParameter a, string b)
        {
            // c stays null when the parameter or its RasterDatasets is null. WriteRasterBandSizes
            // then returns right after validating the name.
            IEnumerable<ESRI.ArcGIS.DataSourcesRaster.IRasterBand> c = null;
            // A single-pass loop used as an if; it always ends at the break below.
            for (var d = a; ; d = null)
            {
                switch ((a != null) && (a.RasterDatasets != null))
                {
                    case true:
                        // SelectMany is lazy, so GetBands runs only while WriteRasterBandSizes
                        // enumerates inside its try. A failing dataset is therefore logged there,
                        // not thrown here, and the bands of all datasets end up in one flat list.
                        c = a.RasterDatasets.SelectMany(m => m.GetBands());
                        break;
                }
                break;
            }
            WriteRasterBandSizes(b, c,
                XtStatisticsPropertyType.RasterWidth,          //栅格宽度统计属性类型
                XtStatisticsPropertyType.RasterHeight          //栅格高度统计属性类型
                );
        }

        #endregion

        #region 保存参数

        /// <summary>
        /// 设置指定统计属性名称的属性值(泛型：IXtParametersParameter<TParam>转为多个String)。
        /// </summary>
        /// <typeparam name="TParam">IXtParametersParameter<TParam>泛型参数类型。</typeparam>
        /// <param name="a">统计属性名称。</param>
        /// <param name="b">参数参数对象。</param>
        /// <param name="c">统计属性类型：已选择的参数。</param>
        /// <param name="d">统计属性类型：字段名称已修改的参数。</param>
        public static void WriteSelectedParameters<TParam>(string a, IXtParametersParameter<TParam> b, XtStatisticsPropertyType c, XtStatisticsPropertyType d) where TParam : struct
        {
            if (b == null) throw new ArgumentNullException("parameters");
            if (string.IsNullOrWhiteSpace(a)) throw new ArgumentException("指定的属性名称不正确！", "name");
            try
            {
                // A null selection writes nothing for either property type.
                var e = b.SelectedParameters;
                if (e == null) return;
                var f = new List<TParam>();
                var g = new List<TParam>();
                // Maps each described parameter to its default field name. ToDictionary throws on
                // a duplicate key, and the lookup below throws when a selected key has no
                // description. In both cases the catch logs the error and neither list is written,
                // because both writes come after the loop.
                var h = b.Descriptions.ToDictionary(w => w.Key, w => w.Value.DefaultFieldName);
                foreach (var i in e)
                {
                    TParam j = i.Key;
                    f.Add(j);
                    // A parameter counts as renamed when its chosen field name differs from the
                    // default, ignoring case. Area against AREA is unchanged, Area against Area2
                    // is changed, and a null name against a non-null default also counts as
                    // changed.
                    switch (string.Equals(i.Value, h[j], StringComparison.OrdinalIgnoreCase))
                    {
                        case false:
                            g.Add(j);
                            break;
                    }
                }
                // All selected keys go under c, and only the renamed ones go under d.
                // OfType<Object> boxes each struct value for joining. An empty list leaves its
                // property type unwritten.
                WriteJoinedValues(a, f.OfType<Object>(), c);

                WriteJoinedValues(a, g.OfType<Object>(), d);
            }
            catch (Exception ex) { Logger.Error(ex, "缓存属性失败。"); }
        }

        /// <summary>
        /// 设置指定统计属性名称的属性值(泛型：IXtParametersParameter<TParam>转为SelectedParameters和SelectedParametersFieldNameChanged)。
        /// </summary>
        /// <typeparam name="TParam">IXtParametersParameter<TParam>泛型参数类型。</typeparam>
        /// <param name="a">统计属性名称。</param>
        /// <param name="b">参数参数对象。</param>
        public static void WriteSelectedParameterNames<TParam>(string a, IXtParametersParameter<TParam> b) where TParam : struct
        {
            // Fixes the SelectedParameters and SelectedParametersFieldNameChanged property types.
            WriteSelectedParameters(a, b,
                SoldeVik.IxdaVan.Statistics.StatisticsPropertyType.SelectedParameters,
                SoldeVik.IxdaVan.Statistics.StatisticsPropertyType.SelectedParametersFieldNameChanged);
        }

        /// <summary>
        /// 设置指定统计属性名称的属性值(对象集合转为字符串)。
        /// </summary>
        /// <param name="a">统计属性名称。</param>
        /// <param name="b">对象集合。</param>
        /// <param name="c">统计属性类型：字符串(string)。</param>
        static void WriteJoinedValues(string a, IEnumerable<Object> b, SoldeVik.IxdaVan.Statistics.StatisticsPropertyType c)
        {
            // JoinValues returns an empty string for a null or empty sequence, and in that case
            // nothing is stored.
            var d = JoinValues(b);
            switch (!string.IsNullOrEmpty(d))
            {
                case false:
                    break;

                default:
                    StatisticsRegistry.SetValue(a, c, d);
                    break;
            }
        }

        /// <summary>
        /// 将对象集合转为字符串。
        /// </summary>
        /// <param name="a">对象集合。</param>
        static string JoinValues(IEnumerable<Object> a)
        {
            string b = String.Empty;
            // Each value's ToString is wrapped in quotes and followed by a space: values 1 and 2
            // give "1" "2" with a trailing space. A null element renders as an empty pair of
            // quotes, and a null sequence falls back to an empty one, giving an empty string.
            return string.Join(b, a?.Select(v => $@"""{v}"" ") ?? Enumerable.Empty<String>());
        }

        #endregion
    }
}
