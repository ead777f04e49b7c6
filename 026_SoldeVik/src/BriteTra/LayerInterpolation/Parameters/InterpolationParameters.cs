namespace BriteTra.LayerInterpolation.Parameters
{
    using System;

    using ESRI.ArcGIS.esriSystem;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Параметры регрессионного анализа
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    [Guid("539758be-696c-4544-a6d2-ad154bdcd7bd")]
    public class InterpolationParameters : IInterpolationParameters
    {
        /// <summary>
        /// Метод регрессии
        /// </summary>
        [ComVisible(true)]
        [Guid("df45b32c-392e-4c35-bdab-f43584900499")]
        public enum RegressionMethod : int
        {
            /// <summary>Линейная модель: константное насыщение вблизи скважин и линейная зависимость при увеличении расстояния до скважин</summary>
            LinearRadialConstantTending,
            /// <summary>Линейная модель: линейное насыщение вблизи скважин и линейная зависимость при увеличении расстояния до скважин</summary>
            LinearRadialLinearTending,
            /// <summary>Квадратичная модель: константное насыщение вблизи скважин и линейная зависимость при увеличении расстояния до скважин</summary>
            QuadraticRadialLinearTending,
            /// <summary>Кубическая модель: константное насыщение вблизи скважин и линейная зависимость при увеличении расстояния до скважин</summary>
            CubicRadialLinearTending,
            /// <summary>Многомерная линейная регрессия: насыщение вблизи сважинй описывается определнно положительной квадратичной функцией</summary>
            MultiLinearPositiveDefinite
        }

        /// <summary>
        /// Рекомендуемое количество узлов, при котором фильтрация не требуется
        /// </summary>
        public static int RecommendedNodesCount { get { return 1000; } }

        /// <summary>
        /// Точность по умолчанию
        /// </summary>
        public static double DefaultAccuracy { get { return 0.75; } }

        /// <summary>
        /// Минимальная вероятность появления "резко выделяющихся" значений
        /// </summary>
        public static double MinOutlierProbability { get { return 0.5; } }

        /// <summary>
        /// Thins large point sets toward RecommendedNodesCount. Above 1000 nodes the result is n ·
        /// accuracy^log0.75(1000/n), truncated and at least 1. At accuracy 0.75 this comes to about
        /// 1000. With n = 2000 and accuracy 0.9 the exponent is about 2.41, leaving about 1552
        /// nodes, so higher accuracy keeps more nodes.
        /// </summary>
        public static int GetFilteringNodesCount(int nodesCount, double accuracy)
        {
            // Sets of fewer than 1000 nodes, including zero, are returned unchanged.
            if (nodesCount < RecommendedNodesCount)
                return nodesCount;

            // The base 0.75 equals DefaultAccuracy, which is why the default accuracy lands on
            // RecommendedNodesCount. The exponent is positive because n exceeds 1000.
            var exp = Math.Log((double)RecommendedNodesCount / nodesCount, 0.75);
            var count = (int)(Math.Pow(accuracy, exp) * nodesCount);
            return count <= 1 ? 1 : count;
        }

        /// <summary>
        /// Возвращает количества соседей, необходимое для полного покрытия области
        /// с учетом заданной точности посчета. Предотвращает появление "пропусков" в 
        /// области, когда часть точек лежит за пределами окрестностей других точек
        /// </summary>
        public static int CalculateRecommendedNeighboursCount(int nodesCount, double accuracy)
        {
            // Accuracy must lie in (0, 1], and both bounds report the same message.
            if (accuracy > 1)
                throw new ArgumentOutOfRangeException(ResManager.ResManager.GetString(30127), accuracy, ResManager.ResManager.GetString(30116));
            if (accuracy <= 0)
                throw new ArgumentOutOfRangeException(ResManager.ResManager.GetString(30127), accuracy, ResManager.ResManager.GetString(30116));
            var searchableNodes = GetFilteringNodesCount(nodesCount, accuracy);
            // This is the square of the thinning ratio, computed in double and then floored. For
            // example, 2000 nodes thinned to 1000 gives (2000/1000)² = 4 neighbours. Under 1000
            // nodes the ratio is 1, so the result is 1.
            var meanNeighbours = (int)Math.Floor((double)nodesCount / searchableNodes * nodesCount / searchableNodes);
            // Capped so more neighbours than there are nodes are never requested.
            if (meanNeighbours >= nodesCount)
                return nodesCount;
            return meanNeighbours;
        }

        /// <summary>
        /// Возвращает оцененное количество точек, которые нужно отфильтровать с маскировкой выделения аномалий
        /// </summary>
        public int GetFilteringNodesCount(int nodesCount)
        {
            // Uses the accuracy checked in the constructor, so it is always in (0, 1] here.
            return GetFilteringNodesCount(nodesCount, accuracy);
        }

        private double cellSize;
        private int meanNeighbours;
        /// <summary>
        /// Accuracy has no public getter and is reached only through the instance
        /// GetFilteringNodesCount.
        /// </summary>
        private double accuracy;
        private double outlierProbability;
        private RegressionMethod method;

        /// <summary>
        /// Параметры регрессионного анализа
        /// </summary>
        /// <param name="method">Метод регрессии</param>
        /// <param name="meanNodes">Количество соседей для определения окрестности, в которой делается спай</param>
        /// <param name="cellSize">Размер стороны ячейки результирующего растра</param>
        internal InterpolationParameters(RegressionMethod method, int meanNodes, double accuracy, double outlierProbability, double cellSize)
        {
            // Accuracy has the same range as in CalculateRecommendedNeighboursCount.
            // OutlierProbability must lie in [MinOutlierProbability, 1), that is [0.5, 1).
            if (accuracy > 1 || accuracy <= 0)
                throw new ArgumentOutOfRangeException(ResManager.ResManager.GetString(30127), accuracy, ResManager.ResManager.GetString(30116));
            if (outlierProbability < MinOutlierProbability || outlierProbability >= 1)
                throw new ArgumentOutOfRangeException(ResManager.ResManager.GetString(30083), outlierProbability, ResManager.ResManager.GetString(30070));
            this.cellSize = cellSize;
            this.meanNeighbours = meanNodes;
            this.accuracy = accuracy;
            this.outlierProbability = outlierProbability;
            this.method = method;
        }

        /// <summary>
        /// Размер ячейки
        /// </summary>
        public double CellSize
        { get { return cellSize; } }

        /// <summary>
        /// Количество соседей для определения окрестности, в которой делается спай
        /// </summary>
        public int MeanNeighbours
        { get { return meanNeighbours; } }

        /// <summary>
        /// Вероятность появления "резко выделяющихся" значений
        /// </summary>
        public double OutlierProbability
        { get { return outlierProbability; } }

        /// <summary>
        /// Метод регрессии
        /// </summary>
        public RegressionMethod Method
        { get { return method; } }
    }
}
