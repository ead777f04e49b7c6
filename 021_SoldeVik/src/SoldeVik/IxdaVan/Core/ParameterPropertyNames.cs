/*
 * Resolves the names of properties on a set of parameter interfaces and keeps them as static
 * strings, so callers can compare names against fields instead of hand-written literals. Each
 * nested class covers one interface group. Its static constructor builds an expression tree of the
 * form p => p.Property from the interface's getter method and passes it to
 * ReflectionUtils.GetPropertyName, storing whatever name that returns. The runtime runs each
 * nested constructor once, on first use of that class, independently of the other nested classes.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;

using SoldeVik.Utils.Configurator;
using SoldeVik.IxdaVan.Core.Enums;

namespace SoldeVik.IxdaVan.Core
{
	/// <summary>
	/// The outer class has no state of its own. A getter that cannot be found or built makes only
	/// the nested class that asks for it fail to initialise.
	/// </summary>
	public static class ParameterPropertyNames
	{
		#region Parameter

		/// <summary>
		/// Names on IXtParameter, plus IsValueChanged, which classifies a property name against two
		/// of them.
		/// </summary>
		public static class Parameter
		{
			// Properties.
			public static readonly string ValueAsText;
			public static readonly string Enabled;
			public static readonly string DisplayValue;
				
			// Static constructor.
			static Parameter()
			{
				// The same ParameterExpression object has to appear both inside
				// Expression.Property and as the lambda's parameter, so each lambda is completed
				// before the variable is reassigned.
				ParameterExpression expression = Expression.Parameter(typeof(IXtParameter), "");
				// GetMethod returns null for a missing getter, and Expression.Property then
				// throws. Inside a static constructor that surfaces as a
				// TypeInitializationException on first access. The TResult type argument must
				// match the property's type, or Expression.Lambda throws in the same way.
				ValueAsText = ReflectionUtils.GetPropertyName<IXtParameter, string>(
					Expression.Lambda<Func<IXtParameter, string>>(Expression.Property(expression, typeof(IXtParameter).GetMethod("get_ValueAsText")), 
					expression));
				// A fresh parameter is created for each lambda rather than sharing one across the
				// three trees.
				expression = Expression.Parameter(typeof(IXtParameter), "");
				Enabled = ReflectionUtils.GetPropertyName<IXtParameter, bool>(
					Expression.Lambda<Func<IXtParameter, bool>>(Expression.Property(expression, typeof(IXtParameter).GetMethod("get_Enabled")), 
					expression));
				expression = Expression.Parameter(typeof(IXtParameter), "");
				DisplayValue = ReflectionUtils.GetPropertyName<IXtParameter, string>(
					Expression.Lambda<Func<IXtParameter, string>>(Expression.Property(expression, typeof(IXtParameter).GetMethod("get_DisplayValue")), 
					expression));
			}
				
			// Methods.
			public static bool IsValueChanged(string parameterPropertyName)
			{
				// Returns true for null or "", or for a name equal to ValueAsText or DisplayValue.
				// For example, passing Enabled returns false.
				return string.IsNullOrEmpty(parameterPropertyName) || parameterPropertyName == ValueAsText || parameterPropertyName == DisplayValue;
			}
		}

		#endregion
		#region Bool

		/// <summary>
		/// Only the Value name of IXtBooleanParameter.
		/// </summary>
		public static class Bool
		{
			// Properties.
			public static readonly string Value;
			
			// Static constructor.
			static Bool()
			{
				ParameterExpression expression = Expression.Parameter(typeof(IXtBooleanParameter), "");
				// The result type is bool here, so the getter has to return a plain bool and not a
				// nullable one.
				Value = ReflectionUtils.GetPropertyName<IXtBooleanParameter, bool>(
					Expression.Lambda<Func<IXtBooleanParameter, bool>>(Expression.Property(expression, typeof(IXtBooleanParameter).GetMethod("get_Value")), 
					expression));
			}
		}

		#endregion
		#region AttributeTable

		/// <summary>
		/// Fields on IXtAttributeTableParameter, typed as IXtFields rather than as an enumerable of
		/// fields.
		/// </summary>
		public static class AttributeTable
		{
			// Properties.
			public static readonly string Fields;
			
			// Static constructor.
			static AttributeTable()
			{
				ParameterExpression expression = Expression.Parameter(typeof(IXtAttributeTableParameter), "");
				// If the getter's return type changes, the IXtFields arguments in this call must
				// change with it.
				Fields = ReflectionUtils.GetPropertyName<IXtAttributeTableParameter, IXtFields>(
					Expression.Lambda<Func<IXtAttributeTableParameter, IXtFields>>(Expression.Property(expression, typeof(IXtAttributeTableParameter).GetMethod("get_Fields")), 
					expression));
			}
		}

		#endregion
		#region DataSource

		/// <summary>
		/// Three names on IXtDataSourceParameter: two string getters and one bool getter.
		/// </summary>
		public static class DataSource
		{
			// Properties.
			public static readonly string DataSourcePath;
			public static readonly string DatasetName;
			public static readonly string UseSelectedObjects;
			
			// Static constructor.
			static DataSource()
			{
				ParameterExpression expression = Expression.Parameter(typeof(IXtDataSourceParameter), "");
				DataSourcePath = ReflectionUtils.GetPropertyName<IXtDataSourceParameter, string>(
					Expression.Lambda<Func<IXtDataSourceParameter, string>>(Expression.Property(expression, typeof(IXtDataSourceParameter).GetMethod("get_DataSourcePath")), 
					expression));
				expression = Expression.Parameter(typeof(IXtDataSourceParameter), "");
				DatasetName = ReflectionUtils.GetPropertyName<IXtDataSourceParameter, string>(
					Expression.Lambda<Func<IXtDataSourceParameter, string>>(Expression.Property(expression, typeof(IXtDataSourceParameter).GetMethod("get_DatasetName")), 
					expression));
				expression = Expression.Parameter(typeof(IXtDataSourceParameter), "");
				// UseSelectedObjects uses bool as TResult, unlike the two string-typed names above
				// it.
				UseSelectedObjects = ReflectionUtils.GetPropertyName<IXtDataSourceParameter, bool>(
					Expression.Lambda<Func<IXtDataSourceParameter, bool>>(Expression.Property(expression, typeof(IXtDataSourceParameter).GetMethod("get_UseSelectedObjects")), 
					expression));
			}
		}

		#endregion
		#region File

		/// <summary>
		/// The single FullName name of IXtFileParameter.
		/// </summary>
		public static class File
		{
			// Properties.
			public static readonly string FullName;
			
			// Static constructor.
			static File()
			{
				ParameterExpression expression = Expression.Parameter(typeof(IXtFileParameter), "");
				FullName = ReflectionUtils.GetPropertyName<IXtFileParameter, string>(
					Expression.Lambda<Func<IXtFileParameter, string>>(Expression.Property(expression, typeof(IXtFileParameter).GetMethod("get_FullName")), 
					expression));
			}
		}

		#endregion
		#region FieldsBased

		/// <summary>
		/// Gathers names from three different interfaces, IXtFieldsBasedParameter,
		/// IXtFieldsParameter and IXtFieldParameter, under one class.
		/// </summary>
		public static class FieldsBased
		{
			// Properties.
			public static readonly string Fields;
			public static readonly string SelectedField;
			public static readonly string SelectedFields;
			
			// Static constructor.
			static FieldsBased()
			{
				ParameterExpression expression = Expression.Parameter(typeof(IXtFieldsBasedParameter), "");
				// Fields comes from IXtFieldsBasedParameter and returns IEnumerable<IXtField>.
				Fields = ReflectionUtils.GetPropertyName<IXtFieldsBasedParameter, IEnumerable<IXtField>>(
					Expression.Lambda<Func<IXtFieldsBasedParameter, IEnumerable<IXtField>>>(Expression.Property(expression, typeof(IXtFieldsBasedParameter).GetMethod("get_Fields")), 
					expression));
				// A new parameter of a different type is needed here because the getter now
				// belongs to IXtFieldsParameter. Reusing the previous one would not match the
				// method's declaring type.
				expression = Expression.Parameter(typeof(IXtFieldsParameter), "");
				SelectedFields = ReflectionUtils.GetPropertyName<IXtFieldsParameter, IEnumerable<IXtField>>(
					Expression.Lambda<Func<IXtFieldsParameter, IEnumerable<IXtField>>>(Expression.Property(expression, typeof(IXtFieldsParameter).GetMethod("get_SelectedFields")), 
					expression));
				// SelectedField returns a single IXtField from IXtFieldParameter. The fields are
				// assigned in a different order from their declarations, which has no effect
				// because each one is independent.
				expression = Expression.Parameter(typeof(IXtFieldParameter), "");
				SelectedField = ReflectionUtils.GetPropertyName<IXtFieldParameter, IXtField>(
					Expression.Lambda<Func<IXtFieldParameter, IXtField>>(Expression.Property(expression, typeof(IXtFieldParameter).GetMethod("get_SelectedField")), 
					expression));
			}
		}

		#endregion
		#region LayerName

		/// <summary>
		/// The Layer name of IXtLayerParameter, whose getter returns one IXtLayer.
		/// </summary>
		public static class LayerName
		{
			// Properties.
			public static readonly string Layer;
			
			// Static constructor.
			static LayerName()
			{
				ParameterExpression expression = Expression.Parameter(typeof(IXtLayerParameter), "");
				Layer = ReflectionUtils.GetPropertyName<IXtLayerParameter, IXtLayer>(
					Expression.Lambda<Func<IXtLayerParameter, IXtLayer>>(Expression.Property(expression, typeof(IXtLayerParameter).GetMethod("get_Layer")), 
					expression));
			}
		}

		#endregion
		#region Lyrs

		/// <summary>
		/// The Layers name of IXtLayersParameter, whose getter returns IEnumerable&lt;IXtLayer&gt;.
		/// </summary>
		public static class Lyrs
		{
			// Properties.
			public static readonly string Layers;
			
			// Static constructor.
			static Lyrs()
			{
				ParameterExpression expression = Expression.Parameter(typeof(IXtLayersParameter), "");
				Layers = ReflectionUtils.GetPropertyName<IXtLayersParameter, IEnumerable<IXtLayer>>(
					Expression.Lambda<Func<IXtLayersParameter, IEnumerable<IXtLayer>>>(Expression.Property(expression, typeof(IXtLayersParameter).GetMethod("get_Layers")), 
					expression));
			}
		}

		#endregion
		#region Numeric

		/// <summary>
		/// Five names on IXtNumericParameter. Value is nullable, while the bounds and step are
		/// plain doubles.
		/// </summary>
		public static class Numeric
		{
			// Properties.
			public static readonly string Interval;
			public static readonly string Maximum;
			public static readonly string Minimum;
			public static readonly string NumericFormat;
			public static readonly string Value;
			
			// Static constructor.
			static Numeric()
			{
				ParameterExpression expression = Expression.Parameter(typeof(IXtNumericParameter), "");
				// Value is built with double? as TResult. Declaring it as double would make
				// Expression.Lambda reject the tree, because value-type results must match
				// exactly.
				Value = ReflectionUtils.GetPropertyName<IXtNumericParameter, double?>(
					Expression.Lambda<Func<IXtNumericParameter, double?>>(Expression.Property(expression, typeof(IXtNumericParameter).GetMethod("get_Value")), 
					expression));
				expression = Expression.Parameter(typeof(IXtNumericParameter), "");
				// Maximum, Minimum and Interval each use double as TResult.
				Maximum = ReflectionUtils.GetPropertyName<IXtNumericParameter, double>(
					Expression.Lambda<Func<IXtNumericParameter, double>>(Expression.Property(expression, typeof(IXtNumericParameter).GetMethod("get_Maximum")), 
					expression));
				expression = Expression.Parameter(typeof(IXtNumericParameter), "");
				Minimum = ReflectionUtils.GetPropertyName<IXtNumericParameter, double>(
					Expression.Lambda<Func<IXtNumericParameter, double>>(Expression.Property(expression, typeof(IXtNumericParameter).GetMethod("get_Minimum")), 
					expression));
				expression = Expression.Parameter(typeof(IXtNumericParameter), "");
				// NumericFormat is the only string-typed getter in this group.
				NumericFormat = ReflectionUtils.GetPropertyName<IXtNumericParameter, string>(
					Expression.Lambda<Func<IXtNumericParameter, string>>(Expression.Property(expression, typeof(IXtNumericParameter).GetMethod("get_NumericFormat")), 
					expression));
				expression = Expression.Parameter(typeof(IXtNumericParameter), "");
				Interval = ReflectionUtils.GetPropertyName<IXtNumericParameter, double>(
					Expression.Lambda<Func<IXtNumericParameter, double>>(Expression.Property(expression, typeof(IXtNumericParameter).GetMethod("get_Interval")), 
					expression));
			}
		}

		#endregion
		#region OutputProperties

		/// <summary>
		/// Two names on IXtOutputProperties: a nullable XtDatasetType and an IXtWorkspace.
		/// </summary>
		public static class OutputProperties
		{
			// Properties.
			public static readonly string OutputDatasetType;
			public static readonly string OutputWorkspace;
			
			// Static constructor.
			static OutputProperties()
			{
				ParameterExpression expression = Expression.Parameter(typeof(IXtOutputProperties), "");
				// The result type is the nullable enum XtDatasetType?, which must match the
				// getter's declared type exactly.
				OutputDatasetType = ReflectionUtils.GetPropertyName<IXtOutputProperties, XtDatasetType?>(
					Expression.Lambda<Func<IXtOutputProperties, XtDatasetType?>>(Expression.Property(expression, typeof(IXtOutputProperties).GetMethod("get_OutputDatasetType")), 
					expression));
				expression = Expression.Parameter(typeof(IXtOutputProperties), "");
				OutputWorkspace = ReflectionUtils.GetPropertyName<IXtOutputProperties, IXtWorkspace>(
					Expression.Lambda<Func<IXtOutputProperties, IXtWorkspace>>(Expression.Property(expression, typeof(IXtOutputProperties).GetMethod("get_OutputWorkspace")), 
					expression));
			}
		}

		#endregion
		#region Tab

		/// <summary>
		/// Two names on IXtTableParameter, one returning IXtTable and one returning
		/// IXtStandaloneTable.
		/// </summary>
		public static class Tab
		{
			// Properties.
			public static readonly string Table;
			public static readonly string StandaloneTable;
			
			// Static constructor.
			static Tab()
			{
				ParameterExpression expression = Expression.Parameter(typeof(IXtTableParameter), "");
				Table = ReflectionUtils.GetPropertyName<IXtTableParameter, IXtTable>(
					Expression.Lambda<Func<IXtTableParameter, IXtTable>>(Expression.Property(expression, typeof(IXtTableParameter).GetMethod("get_Table")), 
					expression));
				expression = Expression.Parameter(typeof(IXtTableParameter), "");
				// StandaloneTable is resolved from the same interface as Table but with
				// IXtStandaloneTable as the result type.
				StandaloneTable = ReflectionUtils.GetPropertyName<IXtTableParameter, IXtStandaloneTable>(
					Expression.Lambda<Func<IXtTableParameter, IXtStandaloneTable>>(Expression.Property(expression, typeof(IXtTableParameter).GetMethod("get_StandaloneTable")), 
					expression));
			}
		}

		#endregion
		#region Tabs

		/// <summary>
		/// The Tables name of IXtTablesParameter, whose getter returns IEnumerable&lt;IXtTable&gt;.
		/// </summary>
		public static class Tabs
		{
			// Properties.
			public static readonly string Tables;
			
			// Static constructor.
			static Tabs()
			{
				ParameterExpression expression = Expression.Parameter(typeof(IXtTablesParameter), "");
				// Follows the same pattern as every other name here: build the tree, pass it to
				// GetPropertyName, and keep the resulting string for the life of the process.
				Tables = ReflectionUtils.GetPropertyName<IXtTablesParameter, IEnumerable<IXtTable>>(
					Expression.Lambda<Func<IXtTablesParameter, IEnumerable<IXtTable>>>(Expression.Property(expression, typeof(IXtTablesParameter).GetMethod("get_Tables")), 
					expression));
			}
		}

		#endregion
	}
}
