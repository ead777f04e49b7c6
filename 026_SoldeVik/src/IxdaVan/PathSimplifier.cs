/*
 * Removes small bends from every part of a polyline or polygon, editing the geometry in place. The
 * constructor first drops near-collinear vertices, then calls SimplifyPass on each part again and
 * again, and finally deletes parts whose length is zero. A pass copies the points and works out
 * the signed turning angle at each vertex. It splits the part into runs of same-direction turns
 * and scores each run by the area it encloses against the tolerance. It then deletes the inner
 * points of low-scoring runs; the counter and stop flag passed by reference carry state from one
 * pass to the next.
 */
using System;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.esriSystem;

namespace IxdaVan
{
    class PathSimplifier
    {
        public PathSimplifier(IGeometry obj, double b)
        {
            //注意通过obj.IsKnownSimple = false;来禁用对象的检查，否则当线要素是闭合的时候就无法打开对象
            (obj as ITopologicalOperator2).IsKnownSimple = false;
            //对obj进行修改
            IPolycurve pc;//当前项图形
            pc = obj as IPolycurve;
            if ((pc as IPointCollection).PointCount > 2)
            {
                // Generalize with a tolerance of 1e-10 only removes vertices lying almost exactly
                // on the line. The point-count guard leaves two-point geometries as they are.
                pc.Generalize(0.0000000001);
            }
            IGeometryCollection gc = pc as IGeometryCollection;
            //遍历当前项图形
            for (int i = gc.GeometryCount - 1; i >= 0; i--)
            {
                IPath path;//当前段落
                path = gc.get_Geometry(i) as IPath;
                bool b1 = true;
                // The starting value 100 only makes sure the loop is entered. After that, n holds
                // the point count returned by the last pass.
                int n = 100;
                int counter = 0;
                // The loop stops when a pass clears b1 (nothing removed, or no score below the
                // threshold), after 31 passes, or when two or fewer points remain. An empty part
                // returns 0, which also ends the loop.
                while (b1 && counter <= 30 && n > 2) { n = SimplifyPass(path, b, ref counter, ref b1); }
                if (path.Length == 0)
                    gc.RemoveGeometries(i, 1);
            }
        }

        private int SimplifyPass(IPath paramPath, double paramdouble, ref int paramcounter, ref bool paramboolean)
        {
            int m_ptscount, num, k;
            double d2;
            int[] ptf_inds, ptt_inds;
            double[] angs;
            double[] subdata;
            double MaxDataNorm;
            // The threshold scales with the square of b. For example, b = 1 gives 0.3927, and b =
            // 2 gives 1.5708.
            double minlen = paramdouble * paramdouble * Math.PI / 8.0;
            IPointCollection4 ptc = paramPath as IPointCollection4;
            if (ptc != null)
                m_ptscount = ptc.PointCount;
            else
                m_ptscount = 0;
            if (m_ptscount == 0)
                return m_ptscount;
            //提取出图形数据集
            IGeometryBridge2 ipGB2 = (IGeometryBridge2)SoldeVik.Utils.AL.GeometryUtils.GetGeometryEnvironment();
            WKSPoint[] ptarr = new WKSPoint[m_ptscount];
            // Copies all the part's points into the WKSPoint array in a single call. Everything
            // after this reads from the array, and only the final removals touch the part itself.
            ipGB2.QueryWKSPoints(ptc, 0, ref ptarr);
            ptf_inds = new int[m_ptscount];
            ptt_inds = new int[m_ptscount];
            //计算角度数据集
            angs = new double[m_ptscount + 1];
            AfPts_Angs(ptarr, m_ptscount, angs);
            //按角度正负划分段落
            num = AfPts_UnZeroAngs(angs, m_ptscount, ptf_inds, ptt_inds);
            AfPts_SubData(ptarr, m_ptscount, num, angs, ptf_inds, ptt_inds);
            MaxDataNorm = 100;
            //计算subdata
            subdata = new double[num + 2];
            AfPts_SubData_2(minlen, ptarr, m_ptscount, num, angs, ptf_inds, ptt_inds, subdata, ref MaxDataNorm);
            // The first pass uses the stricter threshold of 0.5, and later passes use 1.
            if (paramcounter <= 0) d2 = 0.5; else d2 = 1;
            double p = d2;
            subdata[0] = 999; subdata[num + 1] = 999;
            // Multiplying by 5 makes it harder to remove the runs at each end of the part.
            if (num > 1) { subdata[1] = subdata[1] * 5; subdata[num] = subdata[num] * 5; }

            // MaxDataNorm holds the smallest score. If even that is above p, no run can qualify,
            // so from the third pass on the loop is stopped.
            if (MaxDataNorm > p && paramcounter > 1)
            {
                paramboolean = false;return m_ptscount;
            }

            bool[] ptfles = new bool[m_ptscount];

            for (int i = 0; i < m_ptscount; i++) ptfles[i] = false;

            for (int i = 1; i <= num; i++)
            {
                int stpos = ptf_inds[i], edpos = ptt_inds[i];
                // A run is removed only if it scores below p and no higher than both neighbouring
                // runs. Its own start and end points are kept, because the loop below starts at
                // stpos+1 and stops before edpos.
                if (subdata[i] < p && subdata[i] <= subdata[i - 1] && subdata[i] <= subdata[i + 1])
                {
                    for (int j = stpos + 1; j < edpos; j++) ptfles[j] = true;
                }
            }

            k = 0;
            for (int i = 0; i < m_ptscount; i++)
            {
                if (ptfles[i])
                {
                    // Every earlier removal shifts later points left by one. For example, marks at
                    // 2 and 3 remove index 2 twice.
                    ptc.RemovePoints(i - k, 1);
                    k += 1;
                }
            }
            if (k == 0) paramboolean = false;
            paramcounter += 1;
            return m_ptscount - k;
        }

        public static double PointDistance(IPoint ipt1, IPoint ipt2)
        {
            // A null point on either side gives a distance of 0 instead of an error.
            if (ipt1 == null || ipt2 == null) return 0;
            WKSPoint pt1, pt2;
            //提取出图形数据集
            ipt1.QueryCoords(out pt1.X, out pt1.Y);
            ipt2.QueryCoords(out pt2.X, out pt2.Y);
            return AfPts_PtPtDis(pt1, pt2);

        }
        /// <summary>
        /// 计算两点之间距离
        /// </summary>
        private static double AfPts_PtPtDis(WKSPoint pt1, WKSPoint pt2)
        {
            double dx = pt2.X - pt1.X;
            double dy = pt2.Y - pt1.Y;
            return Math.Sqrt(dy * dy + dx * dx);
        }

        /// <summary>
        /// 计算两个向量的夹角
        /// </summary>
        /// <param name="a1">向量 2D</param>
        /// <param name="a2">向量 2D</param>
        /// <returns>2个向量的夹角，　返回弧度</returns>
        private double AfPts_DotAngData(WKSPoint a1, WKSPoint a2)
        {
            // atan2(cross, dot) gives the signed angle from a1 to a2, in the range -π to π.
            return Math.Atan2((a1.X * a2.Y) - (a1.Y * a2.X), a1.X * a2.X + a1.Y * a2.Y);
        }

        /// <summary>
        /// 计算向量a1-a2
        /// </summary>
        private WKSPoint AfPts_DoPtSubPt(WKSPoint a1, WKSPoint a2)
        {
            WKSPoint pt = a1;
            pt.X = pt.X - a2.X;
            pt.Y = pt.Y - a2.Y;
            return pt;
        }
        private void AfPts_Angs(WKSPoint[] ptarr, int totalcount, double[] ptangs)
        {
            ptangs[0] = 0;
            for (int i = 1; i < totalcount - 1; i++)
            {
                double dang = AfPts_DotAngData(AfPts_DoPtSubPt(ptarr[i - 1], ptarr[i]), AfPts_DoPtSubPt(ptarr[i + 1], ptarr[i]));
                // This turns the angle between the vectors to the previous and next points into a
                // turning angle, where a straight line gives 0. For (0,0), (1,0), (1,1): the
                // vectors (-1,0) and (0,1) give -π/2, which becomes +π/2, that is, a left turn of
                // 90°.
                ptangs[i] = dang < 0 ? Math.PI + dang : dang - Math.PI;//弧度
                ptangs[i] = ptangs[i] * 180 / Math.PI;                 //计算角度
            }
            // The end points have no turn, so they are set to 0. Because of this, no sign change
            // can start at the last point.
            ptangs[totalcount - 1] = 0;
        }
        private int AfPts_UnZeroAngs(double[] angs, int pointcount, int[] ptf_inds, int[] ptt_inds)
        {
            int num = 1;
            int last_pos = 1;
            ptf_inds[0] = 0;
            ptt_inds[0] = 0;
            double last_ang = angs[1];
            for (int i = 2; i < pointcount; i++)
            {
                // Only a strict sign change starts a new run, so zero angles join the current run.
                // Example with 6 points and angles +,+,-,- at vertices 1 to 4: the runs are [0,3]
                // and [2,5], which overlap by two points.
                if (angs[i] * last_ang < 0)
                {
                    ptf_inds[num] = last_pos - 1;
                    ptt_inds[num] = i;
                    num++;
                    last_pos = i;
                    last_ang = angs[i];
                }
            }
            ptf_inds[num] = last_pos - 1;
            ptt_inds[num] = pointcount - 1;
            return num;
        }

        private void AfPts_SubData(WKSPoint[] ptarr, int pointcount, int num, double[] ptangs, int[] ptf_inds, int[] ptt_inds)
        {
            double suma = 0;
            for (int k = 1; k < num; k++)
            {
                int stpos = ptf_inds[k], edpos = ptt_inds[k];
                // This check skips the first run, whose start is point 0. The last run is never
                // visited, because the loop stops before num.
                if (stpos > 0 && edpos < pointcount)
                {
                    suma = AfPts_SumAngData(ptangs, stpos, edpos);
                    // If the start vertex is nearly straight (under 15°) but the run turns more
                    // than 30° overall, the run grows back by one point. For turns above 140°,
                    // this happens only when the earlier point is closer to the run's end.
                    if (Math.Abs(ptangs[stpos]) < 15 && Math.Abs(suma) > 30)
                    {
                        double dis = AfPts_PtPtDis(ptarr[stpos], ptarr[edpos]);
                        double dis2 = AfPts_PtPtDis(ptarr[stpos - 1], ptarr[edpos]);
                        if (Math.Abs(suma) < 140 || (Math.Abs(suma) > 140 && dis2 < dis))
                            ptf_inds[k] = stpos - 1;
                    }
                    if ((Math.Abs(ptangs[edpos]) < 15) && (Math.Abs(suma) > 30))
                    {
                        double dis = AfPts_PtPtDis(ptarr[stpos], ptarr[edpos]);
                        double dis2 = AfPts_PtPtDis(ptarr[stpos], ptarr[edpos + 1]);
                        if (Math.Abs(suma) < 140 || (Math.Abs(suma) > 140 && dis2 < dis))
                            ptt_inds[k] = edpos + 1;
                    }
                }

                // For inner runs that turn more than 180°, the turn is recomputed over the
                // adjusted ends.
                if (k > 1 && k < num && (Math.Abs(suma) > 180))
                {
                    stpos = ptf_inds[k];
                    edpos = ptt_inds[k];
                    double sumd = AfPts_SumAngData(ptangs, stpos, edpos);
                    if (Math.Abs(sumd) > 180 && stpos > 0 && edpos < pointcount - 1)
                    {
                        int sumsgn = sumd >= 0 ? 1 : -1;
                        // The start moves only when the next point lies on the turning side of the
                        // chord and the previous point on the other side. It then moves to the
                        // point of the previous run nearest the end point.
                        if ((AfPts_AddPtsAngle(ptarr[stpos], ptarr[edpos], ptarr[stpos + 1]) * sumsgn == 1) &&
                            (AfPts_AddPtsAngle(ptarr[stpos], ptarr[edpos], ptarr[stpos - 1]) * sumsgn == -1))
                        {
                            ptf_inds[k] = AfPts_GetPt2(ptarr, ptarr[edpos], ptf_inds[k - 1] + 1, ptt_inds[k - 1]);
                        }

                        if ((AfPts_AddPtsAngle(ptarr[stpos], ptarr[edpos], ptarr[edpos - 1]) * sumsgn == 1) &&
                            (AfPts_AddPtsAngle(ptarr[stpos], ptarr[edpos], ptarr[edpos + 1]) * sumsgn == -1))
                        {
                            ptt_inds[k] = AfPts_GetPt2(ptarr, ptarr[stpos], ptf_inds[k + 1] + 1, ptt_inds[k + 1]);
                        }
                    }
                }

            }

        }

        private double AfPts_SumAngData(double[] ptangs, int spos, int epos)
        {
            double rtdata = 0;
            // The sum covers only the vertices strictly between the ends, which is the run's net
            // turn in degrees.
            for (int i = spos + 1; i < epos; i++)
            {
                rtdata = rtdata + ptangs[i];
            }
            return rtdata;
        }
        private int AfPts_AddPtsAngle(WKSPoint aPoint1, WKSPoint aPoint2, WKSPoint aPoint3)
        {
            // The sign of the cross product of (p2-p1) and (p3-p1) tells which side of the line
            // p1→p2 the point p3 is on: +1 for left, and -1 for right or on the line.
            if ((((aPoint2.X - aPoint1.X) * (aPoint3.Y - aPoint1.Y)) - ((aPoint3.X - aPoint1.X) * (aPoint2.Y - aPoint1.Y))) > 0)
                return 1;
            return -1;

        }
        private int AfPts_GetPt2(WKSPoint[] ptarr, WKSPoint wksPoint1, int stpos, int edpos)
        {
            // The search covers [stpos, edpos). If that range is empty, index 0 is returned.
            double distance = 1.0E11;
            int index = 0;
            for (int i = stpos; i < edpos; i++)
            {
                double dis0 = AfPts_PtPtDis(ptarr[i], wksPoint1);
                if (dis0 < distance)
                {
                    distance = dis0;
                    index = i;
                }
            }
            return index;
        }

        private void AfPts_SubData_2(double maxdis, WKSPoint[] ptarr, int pointcount, int num, double[] ptangs, int[] ptf_inds, int[] ptt_inds,
                                  double[] subdata, ref double MaxDataNorm)
        {
            for (int k = 1; k <= num; k++)
            {
                int stpos = ptf_inds[k];
                int edpos = ptt_inds[k];
                double disk, ldk;
                Path_AF_l_NewAf_wh(ptarr, pointcount, stpos, edpos, out ldk, out disk);
                // 12.566... is 4π, so disk²/4π is the area of a circle with the same perimeter,
                // and the ratio measures how round the run is. Example: a unit square gives a
                // ratio of 0.785, a score of about 0.977, and divided by 0.3927 (b = 1) about
                // 2.49.
                subdata[k] = Math.Abs(ldk) * (0.866 / Math.Sqrt(Math.Abs(ldk) / (disk * disk / 12.566370614359172))) / maxdis;
                // MaxDataNorm ends up as the smallest run score, capped at its starting value.
                if (subdata[k] < MaxDataNorm)
                {
                    MaxDataNorm = subdata[k];
                }

            }
        }
        private void Path_AF_l_NewAf_wh(WKSPoint[] ptarr, int pointcount, int stpos, int edpos, out double ddl2, out double disk)
        {
            ddl2 = 0;
            disk = 0;
            for (int i = stpos; i < edpos; i++)
            {
                // The trapezoid (shoelace) terms along the run, plus the closing chord on the next
                // lines, give the signed area of the run closed back on itself. disk is the
                // perimeter of that closed shape.
                ddl2 = ddl2 + (ptarr[i + 1].X - ptarr[i].X) * (ptarr[i + 1].Y + ptarr[i].Y) / 2;
                disk = disk + AfPts_PtPtDis(ptarr[i], ptarr[i + 1]);
            }
            ddl2 = ddl2 + (ptarr[stpos].X - ptarr[edpos].X) * (ptarr[stpos].Y + ptarr[edpos].Y) / 2;
            disk = disk + AfPts_PtPtDis(ptarr[edpos], ptarr[stpos]);
        }
    }
}
