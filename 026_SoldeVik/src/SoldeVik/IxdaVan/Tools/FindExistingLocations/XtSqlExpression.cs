using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

using SoldeVik.IxdaVan.Core.Enums;
using ESRI.ArcGIS.Geodatabase;
using static SoldeVik.IxdaVan.Core.Utilities.XtGpUtilities;

namespace SoldeVik.IxdaVan.Tools.FindExistingLocations
{
    /// <summary>
    /// An abstract class of spatial and other SQL expressions.
    /// </summary>
    public abstract class XtSqlExpression : IComparable<XtSqlExpression>
    {
        /// <summary>
        /// The expression type enumeration value of the expression.
        /// </summary>
        public abstract XtSqlExpressionType ExpressionType { get; }

        /// <summary>
        /// Negate the expression.
        /// </summary>
        public abstract void Negate();

        public XtSqlExpression(string dataSourcePath)
        {
            _dataSourcePath = dataSourcePath;
        }


        /// <summary>
        /// Determine whether the query expression is equal to another. 
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            XtSqlExpression rhs = obj as XtSqlExpression;
            if (rhs == null)
            {
                return false;
            }
            return (this.ExpressionType == rhs.ExpressionType && this.DataSourcePath == rhs.DataSourcePath && this.Text == rhs.Text);
        }


        /// <summary>
        /// Determine whether two query expressions are equal. Operator "==" overload
        /// </summary>
        public static bool operator ==(XtSqlExpression lhs, XtSqlExpression rhs)
        {
            // If both are null, or both are same instance, return true.
            if (System.Object.ReferenceEquals(lhs, rhs))
            {
                return true;
            }
            // If one is null, but not both, return false.
            if (((object)lhs == null) || ((object)rhs == null))
            {
                return false;
            }
            // Must compare the same fields as Equals so that == and Equals agree.
            return (lhs.ExpressionType == rhs.ExpressionType && lhs.DataSourcePath == rhs.DataSourcePath && lhs.Text == rhs.Text);
        }


        /// <summary>
        /// Determine whether two query expressions are unequal. Operator "!=" overload.
        /// </summary>
        public static bool operator !=(XtSqlExpression lhs, XtSqlExpression rhs)
        {
            return !(lhs == rhs);
        }
        

        public int CompareTo(XtSqlExpression other)
        {
            if (other == null)
            {
                return 1;
            }
            // Orders by data source path only, ignoring case, so expressions on one source sort
            // together. A result of 0 does not mean Equals is true, since Equals also compares
            // type and Text and is case-sensitive.
            return string.Compare(this.DataSourcePath, other.DataSourcePath, true);
        }

        /// <summary>
        /// The copy shares the cached feature class with the original. A clone taken before first
        /// access opens its own.
        /// </summary>
        public virtual XtSqlExpression Clone()
        {
            // This is a private member-wise memory copy, so subclasses will reference the same
            // backing objects.

            return this.MemberwiseClone() as XtSqlExpression;
        }


        public virtual bool SpatialExpressionPresent(string dataSourcePath)
        {
            return false;
        }


        /// <summary>
        /// The base matches no records; subclasses supply the query.
        /// </summary>
        public virtual IEnumerable<int> Execute(CancellationToken cancellationToken)
        {
            return Enumerable.Empty<int>();
        }


        /// <summary>
        /// The base Text is always empty and its setter discards the value, so base instances
        /// compare equal on type and path alone.
        /// </summary>
        public virtual string Text
        {
            get { return string.Empty; }
            protected set { }
        }


        public virtual string DataSourcePath
        {
            get { return _dataSourcePath; }
        }

        public virtual string OtherDataSourcePath
        {
            get { return string.Empty; }
        }

        private string _dataSourcePath;

        private IFeatureClass _sourceFeatureClass;
        public IFeatureClass SourceFeatureClass
        {
            get 
            {
                try
                {
                    if (_sourceFeatureClass == null)
                    {
                        // Opened only on first access and then cached. If opening throws, the
                        // field stays null, this getter returns null, and the next access tries
                        // again.
                        _sourceFeatureClass = GpUtilities.OpenFeatureClassFromString(_dataSourcePath);
                    }
                }
                catch (Exception)
                {
                    // Suppress exceptions until executed.
                }
                return _sourceFeatureClass;
            }
        }
        

    }
}
