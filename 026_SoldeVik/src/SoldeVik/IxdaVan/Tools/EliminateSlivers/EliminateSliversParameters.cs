/*
 * Adds the settings for sliver elimination to the shared feature conversion parameters. They cover
 * whether to add an origin field and what to name it, a maximum area, a shape factor type with its
 * minimum and maximum, and how slivers are modified. The properties only store values, and none is
 * range-checked here. EliminateSliversExecutor reads OriginFieldName only when AddOriginField is
 * true.
 */
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Tools.Properties;

namespace SoldeVik.IxdaVan.Tools.EliminateSlivers
{
    public sealed class EliminateSliversParameters : FeatureConversionParameters
    {
        private bool _addOriginField;
        private string _originFieldName;
        private double _maxArea;
        private ShapeFactorType _shapeFactor;
        private double _shapeFactorMin;
        private double _shapeFactorMax;
        private SliverModificationType _sliverModification;

        public bool AddOriginField
        {
            get { return _addOriginField; }
            set { _addOriginField = value; }
        }

        public string OriginFieldName
        {
            get { return _originFieldName; }
            set { _originFieldName = value; }
        }
        
        public double MaxArea
        {
            get { return _maxArea; }
            set { _maxArea = value; }
        }
        
        public ShapeFactorType ShapeFactor
        {
            get { return _shapeFactor; }
            set { _shapeFactor = value; }
        }
        
        public double ShapeFactorMin
        {
            get { return _shapeFactorMin; }
            set { _shapeFactorMin = value; }
        }

        public double ShapeFactorMax
        {
            get { return _shapeFactorMax; }
            set { _shapeFactorMax = value; }
        }

        public SliverModificationType SliverModification
        {
            get { return _sliverModification; }
            set { _sliverModification = value; }
        }
    }
}
