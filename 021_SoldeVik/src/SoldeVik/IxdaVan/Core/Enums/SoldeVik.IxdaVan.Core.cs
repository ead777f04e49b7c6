namespace SoldeVik.IxdaVan.Core.Enums {
    using SoldeVik.Utils.Configurator.Attributes;
    using SoldeVik.IxdaVan.Core.Properties;
    
    
    /// <summary>
    /// Specifies a raster format.
    /// </summary>
    [System.SerializableAttribute()]
    public enum XtRasterType {
        
        /// <summary>
        /// Represents ESRI GRID raster format.
        /// </summary>
        [DisplayNameLocalizableAttribute(typeof(EnumRes), "XtRasterType_ESRI_GRID_Description")]
        [DescriptionLocalizableAttribute(typeof(EnumRes), "XtRasterType_ESRI_GRID")]
        ESRI_GRID = 1,
        
        /// <summary>
        /// Represents TIFF raster format.
        /// </summary>
        [DescriptionLocalizableAttribute(typeof(EnumRes), "XtRasterType_TIFF")]
        [DisplayNameLocalizableAttribute(typeof(EnumRes), "XtRasterType_TIFF_Description")]
        TIFF = 2,
        /// <summary>
        /// Represents ERDAS IMAGINE raster format.
        /// </summary>
        [DisplayNameLocalizableAttribute(typeof(EnumRes), "XtRasterType_ERDAS_IMAGINE_Description")]
        [DescriptionLocalizableAttribute(typeof(EnumRes), "XtRasterType_ERDAS_IMAGINE")]
        ERDAS_IMAGINE = 3,
    }
    
    /// <summary>
    /// Specifies an attribute operator.
    /// </summary>
    [System.SerializableAttribute()]
    public enum XtSqlAttributeOperator {
        /// <summary>
        /// Attribute is equal to the operand.
        /// </summary>
        [DescriptionLocalizableAttribute(typeof(EnumRes), "XtSqlAttributeOperator_Equal_Description")]
        [DisplayNameLocalizableAttribute(typeof(EnumRes), "XtSqlAttributeOperator_Equal_DisplayName")]
        Equal = 0,
        
        /// <summary>
        /// Attribute is not equal to the operand.
        /// </summary>
        [DescriptionLocalizableAttribute(typeof(EnumRes), "XtSqlAttributeOperator_NotEqual_Description")]
        [DisplayNameLocalizableAttribute(typeof(EnumRes), "XtSqlAttributeOperator_NotEqual_DisplayName")]
        NotEqual = 1,
        
        /// <summary>
        /// Attribute is greater than the operand.
        /// </summary>
        [DescriptionLocalizableAttribute(typeof(EnumRes), "XtSqlAttributeOperator_GreaterThan_Description")]
        [DisplayNameLocalizableAttribute(typeof(EnumRes), "XtSqlAttributeOperator_GreaterThan_DisplayName")]
        GreaterThan = 2,
        
        /// <summary>
        /// Attribute is greater than or equal to the operand.
        /// </summary>
        [DisplayNameLocalizableAttribute(typeof(EnumRes), "XtSqlAttributeOperator_GreaterOrEqual_DisplayName")]
        [DescriptionLocalizableAttribute(typeof(EnumRes), "XtSqlAttributeOperator_GreaterOrEqual_Description")]
        GreaterOrEqual = 3,
        
        /// <summary>
        /// Attribute is less than the operand.
        /// </summary>
        [DescriptionLocalizableAttribute(typeof(EnumRes), "XtSqlAttributeOperator_LessThan_Description")]
        [DisplayNameLocalizableAttribute(typeof(EnumRes), "XtSqlAttributeOperator_LessThan_DisplayName")]
        LessThan = 4,
        
        /// <summary>
        /// Attribute is less than or equal to the operand.
        /// </summary>
        [DescriptionLocalizableAttribute(typeof(EnumRes), "XtSqlAttributeOperator_LessOrEqual_Description")]
        [DisplayNameLocalizableAttribute(typeof(EnumRes), "XtSqlAttributeOperator_LessOrEqual_DisplayName")]
        LessOrEqual = 5,
        
        /// <summary>
        /// Begin with operator.
        /// </summary>
        [DescriptionLocalizableAttribute(typeof(EnumRes), "XtSqlAttributeOperator_StartsWith_Description")]
        [DisplayNameLocalizableAttribute(typeof(EnumRes), "XtSqlAttributeOperator_StartsWith_DisplayName")]
        StartsWith = 6,
        
        /// <summary>
        /// Does not begin with operator.
        /// </summary>
        [DescriptionLocalizableAttribute(typeof(EnumRes), "XtSqlAttributeOperator_DoesNotStartWith_Description")]
        [DisplayNameLocalizableAttribute(typeof(EnumRes), "XtSqlAttributeOperator_DoesNotStartWith_DisplayName")]
        DoesNotStartWith = 7,
        
        /// <summary>
        /// End with operator.
        /// </summary>
        [DescriptionLocalizableAttribute(typeof(EnumRes), "XtSqlAttributeOperator_EndsWith_Description")]
        [DisplayNameLocalizableAttribute(typeof(EnumRes), "XtSqlAttributeOperator_EndsWith_DisplayName")]
        EndsWith = 8,
        
        /// <summary>
        /// Does not end with operator.
        /// </summary>
        [DescriptionLocalizableAttribute(typeof(EnumRes), "XtSqlAttributeOperator_DoesNotEndWith_Description")]
        [DisplayNameLocalizableAttribute(typeof(EnumRes), "XtSqlAttributeOperator_DoesNotEndWith_DisplayName")]
        DoesNotEndWith = 9,
        
        /// <summary>
        /// Contains operator.
        /// </summary>
        [DescriptionLocalizableAttribute(typeof(EnumRes), "XtSqlAttributeOperator_Contains_Description")]
        [DisplayNameLocalizableAttribute(typeof(EnumRes), "XtSqlAttributeOperator_Contains_DisplayName")]
        Contains = 10,
        
        /// <summary>
        /// Does not contain operator.
        /// </summary>
        [DescriptionLocalizableAttribute(typeof(EnumRes), "XtSqlAttributeOperator_DoesNotContain_Description")]
        [DisplayNameLocalizableAttribute(typeof(EnumRes), "XtSqlAttributeOperator_DoesNotContain_DisplayName")]
        DoesNotContain = 11,
        
        /// <summary>
        /// Represents the In operator for custom queries.
        /// </summary>
        [DisplayNameLocalizableAttribute(typeof(EnumRes), "XtSqlAttributeOperator_IncludesValues_DisplayName")]
        [DescriptionLocalizableAttribute(typeof(EnumRes), "XtSqlAttributeOperator_IncludesValues_Description")]
        IncludesValues = 12,
        
        /// <summary>
        /// Represents the Not In operator for custom queries.
        /// </summary>
        [DisplayNameLocalizableAttribute(typeof(EnumRes), "XtSqlAttributeOperator_DoesNotIncludeValues_DisplayName")]
        [DescriptionLocalizableAttribute(typeof(EnumRes), "XtSqlAttributeOperator_DoesNotIncludeValues_Description")]
        DoesNotIncludeValues = 13,
        
        /// <summary>
        /// Represents the Between operator for custom queries.
        /// </summary>
        [DisplayNameLocalizableAttribute(typeof(EnumRes), "XtSqlAttributeOperator_IsBetween_DisplayName")]
        [DescriptionLocalizableAttribute(typeof(EnumRes), "XtSqlAttributeOperator_IsBetween_Description")]
        IsBetween = 14,
        
        /// <summary>
        /// Represents the Not Between operator for custom queries.
        /// </summary>
        [DisplayNameLocalizableAttribute(typeof(EnumRes), "XtSqlAttributeOperator_IsNotBetween_DisplayName")]
        [DescriptionLocalizableAttribute(typeof(EnumRes), "XtSqlAttributeOperator_IsNotBetween_Description")]
        IsNotBetween = 15,
        
        /// <summary>
        /// Represents the greater than stats operator for custom queries.
        /// </summary>
        [DisplayNameLocalizableAttribute(typeof(EnumRes), "XtSqlAttributeOperator_IsAboveAverage_DisplayName")]
        [DescriptionLocalizableAttribute(typeof(EnumRes), "XtSqlAttributeOperator_IsAboveAverage_Description")]
        IsAboveAverage = 16,
        
        /// <summary>
        /// Represents the less than stats operator for custom queries.
        /// </summary>
        [DisplayNameLocalizableAttribute(typeof(EnumRes), "XtSqlAttributeOperator_IsBelowAverage_DisplayName")]
        [DescriptionLocalizableAttribute(typeof(EnumRes), "XtSqlAttributeOperator_IsBelowAverage_Description")]
        IsBelowAverage = 17,
        
        /// <summary>
        /// Represents the Is Null operator for custom queries.
        /// </summary>
        [DisplayNameLocalizableAttribute(typeof(EnumRes), "XtSqlAttributeOperator_IsNull_DisplayName")]
        [DescriptionLocalizableAttribute(typeof(EnumRes), "XtSqlAttributeOperator_IsNull_Description")]
        IsNull = 18,
        
        /// <summary>
        /// Represents the Is Not Null operator for custom queries.
        /// </summary>
        [DisplayNameLocalizableAttribute(typeof(EnumRes), "XtSqlAttributeOperator_IsNotNull_DisplayName")]
        [DescriptionLocalizableAttribute(typeof(EnumRes), "XtSqlAttributeOperator_IsNotNull_Description")]
        IsNotNull = 19,
    }
    
    /// <summary>
    /// Specifies an SQL expression type.
    /// </summary>
    [System.SerializableAttribute()]
    public enum XtSqlExpressionType {
        
        /// <summary>
        /// Attribute-based expressions.
        /// </summary>
        AttributeExpression = 0,
        
        /// <summary>
        /// Spatial-based expressions.
        /// </summary>
        SpatialExpression = 1,
        
        /// <summary>
        /// Composite-based expressions.
        /// </summary>
        CompositeExpression = 2,
    }
    
    /// <summary>
    /// Specifies a logical operator.
    /// </summary>
    [System.SerializableAttribute()]
    public enum XtSqlLogicalOperators {
        
        /// <summary>
        /// Represents the AND operator.
        /// </summary>
        AND = 0,
        
        /// <summary>
        /// Represents the OR operator.
        /// </summary>
        OR = 1,
    }
    
    /// <summary>
    /// Specifies a spatial operator.
    /// </summary>
    [System.SerializableAttribute()]
    public enum XtSqlSpatialOperator {
        
        /// <summary>
        /// Represents the ST_INTERSECTS operator.
        /// </summary>
        Intersects = 0,
        
        /// <summary>
        /// Represents the NOT ST_INTERSECTS operator.
        /// </summary>
        DoesNotIntersect = 1,
        
        /// <summary>
        /// Represents the ST_TOUCHES operator.
        /// </summary>
        Touches = 2,
        
        /// <summary>
        /// Represents the NOT ST_TOUCHES operator.
        /// </summary>
        DoesNotTouch = 3,
        
        /// <summary>
        /// Represents the ST_IDENTICAL operator.
        /// </summary>
        Identical = 4,
        
        /// <summary>
        /// Represents the NOT ST_IDENTICAL operator.
        /// </summary>
        NotIdentical = 5,
        
        /// <summary>
        /// Represents the ST_SHARES_LINE_SEGMENT operator.
        /// </summary>
        SharesLineSegment = 6,
        
        /// <summary>
        /// Represents the NOT ST_SHARES_LINE_SEGMENT operator.
        /// </summary>
        DoesNotShareLineSegment = 7,
        
        /// <summary>
        /// Represents the ST_CROSSES operator.
        /// </summary>
        Crosses = 8,
        
        /// <summary>
        /// Represents the NOT ST_CROSSES operator.
        /// </summary>
        DoesNotCross = 9,
        
        /// <summary>
        /// Represents the ST_HAS_CENTROID_IN operator.
        /// </summary>
        HasCentroidIn = 10,
        
        /// <summary>
        /// Represents the NOT ST_HAS_CENTROID_IN operator.
        /// </summary>
        DoesNotHaveCentroidIn = 11,
        
        /// <summary>
        /// Represents the ST_IS_WITHIN_DISTANCE operator.
        /// </summary>
        WithinDistance = 12,
        
        /// <summary>
        /// Represents the NOT ST_IS_WITHIN_DISTANCE operator.
        /// </summary>
        NotWithinDistance = 13,
        
        /// <summary>
        /// Represents the ST_IS_WITHIN_DISTANCE_GEODESIC operator.
        /// </summary>
        WithinDistanceGeodesic = 14,
        
        /// <summary>
        /// Represents the NOT ST_IS_WITHIN_DISTANCE_GEODESIC operator.
        /// </summary>
        NotWithinDistanceGeodesic = 15,
        
        /// <summary>
        /// Represents the ST_CONTAINS operator.
        /// </summary>
        Contains = 16,
        
        /// <summary>
        /// Represents the NOT ST_CONTAINS operator.
        /// </summary>
        DoesNotContain = 17,
        
        /// <summary>
        /// Represents the ST_CONTAINS_COMPLETELY operator.
        /// </summary>
        ContainsCompletely = 18,
        
        /// <summary>
        /// Represents the NOT ST_CONTAINS_COMPLETELY operator.
        /// </summary>
        DoesNotContainCompletely = 19,
        
        /// <summary>
        /// Represents the ST_CONTAINS_CLEMENTINI operator.
        /// </summary>
        ContainsClementini = 20,
        
        /// <summary>
        /// Represents the NOT ST_CONTAINS_CLEMENTINI operator.
        /// </summary>
        DoesNotContainClementini = 21,
        
        /// <summary>
        /// Represents the ST_WITHIN operator.
        /// </summary>
        Within = 22,
        
        /// <summary>
        /// Represents the NOT ST_WITHIN operator.
        /// </summary>
        NotWithin = 23,
        
        /// <summary>
        /// Represents the ST_WITHIN_COMPLETELY operator.
        /// </summary>
        WithinCompletely = 24,
        
        /// <summary>
        /// Represents the NOT ST_WITHIN_COMPLETELY operator.
        /// </summary>
        NotWithinCompletely = 25,
        
        /// <summary>
        /// Represents the ST_WITHIN_CLEMENTINI operator.
        /// </summary>
        WithinClementini = 26,
        
        /// <summary>
        /// Represents the NOT ST_WITHIN_CLEMENTINI operator.
        /// </summary>
        NotWithinClementini = 27,
        
        /// <summary>
        /// Represents the ST_INTERSECTS_3D operator.
        /// </summary>
        Intersects3D = 28,
        
        /// <summary>
        /// Represents the NOT ST_INTERSECTS_3D operator.
        /// </summary>
        DoesNotIntersect3D = 29,
        
        /// <summary>
        /// Represents the ST_IS_WITHIN_DISTANCE_3D operator.
        /// </summary>
        WithinDistance3D = 30,
        
        /// <summary>
        /// Represents the NOT ST_IS_WITHIN_DISTANCE_3D operator.
        /// </summary>
        NotWithinDistance3D = 31,
    }
    
    /// <summary>
    /// Z comparison flag.
    /// </summary>
    [System.SerializableAttribute()]
    public enum ZMComparison {
        
        /// <summary>
        /// ZM comparison should be performed.
        /// </summary>
        COMPARE = 0,
        
        /// <summary>
        /// ZM comparison should not be performed.
        /// </summary>
        DO_NOT_COMPARE = 1,
    }
}
namespace SoldeVik.IxdaVan.Core.GeoRss {
    
    /// <summary>
    /// Types of GeoRSS geometry.
    /// </summary>
    public enum GeoRssGeometryType {
        
        /// <summary>
        /// Point is 0, so an unset GeoRssGeometryType field reads as Point.
        /// </summary>
        Point = 0,
        
        Line = 1,
        
        Polygon = 2,
        
        /// <summary>
        /// Box and Circle are listed apart from Polygon, so code that switches on this type has to
        /// handle them as separate cases.
        /// </summary>
        Box = 3,
        
        Circle = 4,
        
        /// <summary>
        /// Ring is the last and highest value (5). Checking that a stored number is in range means
        /// checking 0 to 5.
        /// </summary>
        Ring = 5,
    }
}
namespace SoldeVik.IxdaVan.Core.Geoprocessing {
    using System;
    using ESRI.ArcGIS.Framework;
    using ESRI.ArcGIS.Geodatabase;

    
    /// <summary>
    /// Provides access to a list of non-standard (custom) Geoprocessing parameter values.
    /// </summary>
    public interface IXToolsGpMultipleValueParameter {
        
        /// <summary>
        /// Get a value from the underling object.
        /// </summary>
        /// <param name="index">The index of the item provided in calling GetValue.</param>
        /// <returns>An IGPValue object is returned representing the item requested from the multivalue object.</returns>
        IGPValue GetValue(int index);
    }
    
    /// <summary>
    /// Provides a progress tracker for canceling a custom tool. 
    /// </summary>
    public interface IXtMahappCancelTracker {
        
        /// <summary>
        /// Gets the value that indicates whether an <see cref="T:ESRI.ArcGIS.Framework.ICancelTracker"></see> object has been canceled. 
        /// </summary>
        bool IsCanceled
        {
            // IsCanceled is read-only here, so a caller can poll for cancellation through this
            // interface but cannot raise it.
            get;
        }
        
        /// <summary>
        /// Sets a string that describes the current action. 
        /// </summary>
        string Message
        {
            // Message is write-only, so the last text shown cannot be read back through this
            // interface. Callers that need it must keep their own copy.
            set;
        }
        
        /// <summary>
        /// Sets the cancel tracker to indeterminate mode.
        /// </summary>
        void SetIndeterminate();
        
        /// <summary>
        /// Gets or sets the current position of the tracker in relation to the whole association.
        /// </summary>
        int CurrentPosition
        {
            // CurrentPosition is measured against MinRange and MaxRange, so set the range before
            // positioning or stepping.
            get;set;
        }
        
        /// <summary>
        /// Gets or sets the lower boundary of the task or job for this cancel tracker object.
        /// </summary>
        int MinRange
        {
            // MinRange is the position that stands for no progress on the task.
            get;set;
        }
        
        /// <summary>
        /// Gets or sets the upper boundary of the task or job for this cancel tracker object.
        /// </summary>
        int MaxRange
        {
            // MaxRange is the position that stands for the whole task. For example, with MinRange
            // 0, MaxRange 200 and CurrentPosition 50, a quarter of the task is done.
            get;set;
        }
        
        /// <summary>
        /// Gets or sets the increment amount that will be used by the Step method to update the tracker's position. 
        /// </summary>
        int StepValue
        {
            // StepValue is how much each Step call adds. For example, with StepValue 10, five
            // calls to Step move CurrentPosition from 0 to 50.
            get;set;
        }
        
        /// <summary>
        /// Increments the tracker's position by the value of the StepValue property. 
        /// </summary>
        void Step();
    }
}
namespace SoldeVik.IxdaVan.Core.Validation {
    using System.Collections.Generic;

    
    /// <summary>
    /// Provides access to the validation results for collections of items.
    /// </summary>
    /// <typeparam name="TParam">The type of collection items.</typeparam>
    public interface IXtCollectionValidationResult<TParam> : IXtValidationResult {
        
        /// <summary>
        /// Gets the validation results for the specified item.
        /// </summary>
        /// <param name="parameter">The item to validate.</param>
        /// <returns>The validation results for the specified item.</returns>
        IXtValidationResult this[TParam parameter] {
            // The result is looked up by the item itself, so how the implementation compares
            // TParam values decides which item a key refers to.
            get;
        }

    }
    
    /// <summary>
    /// Provides access to the results of the validation of parameters.
    /// </summary>
    public interface IXtValidationResult {
        
        /// <summary>
        /// Gets the list of errors found while validating parameters.
        /// </summary>
        IEnumerable<string> Errors
        {
            // XtErrorType and XtWarningType reuse member names but not numbers:
            // DatasetNameIsTooLong is 2 as an error and 1 as a warning. Convert between them by
            // name, never by casting the number.
            get;
        }
        
        /// <summary>
        /// Gets the list of warnings found while validating parameters.
        /// </summary>
        IEnumerable<string> Warnings
        {
            // Warnings are kept apart from Errors. A result can have warnings only and still have
            // HasErrors false.
            get;
        }
        
        /// <summary>
        /// Gets a value indicating whether any errors were found.
        /// </summary>
        bool HasErrors
        {
            // HasErrors reports whether any error was found. Check it before relying on the
            // validated parameters.
            get;
        }
        
        /// <summary>
        /// Gets a value indicating whether any warnings were found.
        /// </summary>
        bool HasWarnings
        {
            // HasWarnings reports whether any warning was found. Warnings alone leave HasErrors
            // false.
            get;
        }
        
        /// <summary>
        /// Adds an error to the list of errors.
        /// </summary>
        /// <param name="error">Error message.</param>
        /// <param name="type">Error type.</param>
        void AddError(string error, XtErrorType type= XtErrorType.UnknownError);
        
        /// <summary>
        /// Determines whether the specified error occurred.
        /// </summary>
        /// <param name="type">Error type to look for.</param>
        /// <returns>true if the error has occurred; otherwise false.</returns>
        bool HasError(XtErrorType type);
        
        /// <summary>
        /// Adds a warning to a collection of warnings.
        /// </summary>
        /// <param name="warning">Warning message.</param>
        /// <param name="type">Warning type.</param>
        void AddWarning(string warning, XtWarningType type= XtWarningType.UnknownWarning);
        
        /// <summary>
        /// Determine whether the specified warning was returned.
        /// </summary>
        /// <param name="type">Warning type to look for.</param>
        /// <returns>true if the warning is found; otherwise false.</returns>
        bool HasWarning(XtWarningType type);
        
        /// <summary>
        /// Creates a new result object that is a copy of the current instance.
        /// </summary>
        /// <returns>A copy of interface IXtValidationResult.</returns>
        IXtValidationResult Clone();
    }
    
    /// <summary>
    /// Specifies an error type.
    /// </summary>
    public enum XtErrorType {
        
        /// <summary>
        /// Represents an unknown error.
        /// </summary>
        UnknownError = -1,
        
        /// <summary>
        /// An output dataset already exists.
        /// </summary>
        OutputDatasetExists = 0,
        
        /// <summary>
        /// Invalid dataset path.
        /// </summary>
        InvalidDatasetPath = 1,
        
        /// <summary>
        /// Dataset name is too long.
        /// </summary>
        DatasetNameIsTooLong = 2,
        
        /// <summary>
        /// Output location is invalid.
        /// </summary>
        InvalidOutputLocation = 3,
        Generic_Feature_Error = 4,
    }
    
    /// <summary>
    /// Specifies a warning type.
    /// </summary>
    public enum XtWarningType {
        
        /// <summary>
        /// Represents an unknown warning.
        /// </summary>
        UnknownWarning = -1,
        
        /// <summary>
        /// Represents a warning about output dataset already existing.
        /// </summary>
        OutputDatasetExists = 0,
        
        /// <summary>
        /// Represents a warning about dataset name being too long.
        /// </summary>
        DatasetNameIsTooLong = 1,
        
        /// <summary>
        /// Represents a collection with no records.
        /// </summary>
        NoRecords = 2,
    }
}
namespace IxdaVan {
    
    
    /// <summary>
    /// In these delegates the first type parameter is the return type and the rest are the argument
    /// types, in order. For example, ValueConverter&lt;int, string&gt; takes a string and returns
    /// an int.
    /// </summary>
    internal delegate T0 ValueFactory<T0>();
    
    internal delegate T0 ValueConverter<T0, T1>(T1 p0);
    
    /// <summary>
    /// T1 and T2 are the types of the first and second arguments, and T0 is the type of the
    /// combined result.
    /// </summary>
    internal delegate T0 BinaryCombiner<T0, T1, T2>(T1 p0, T2 p1);

    /// <summary>
    /// T1, T2 and T3 are the argument types in order, and T0 is the type of the result.
    /// </summary>
    internal delegate T0 TernaryCombiner<T0, T1, T2, T3>(T1 p0, T2 p1, T3 p2);
    
    /// <summary>
    /// There is no zero member, so default(Outcome) and an unset field hold 0, which is neither
    /// Success nor Failure. Check explicitly for Success rather than treating anything other than
    /// Failure as success.
    /// </summary>
    internal enum Outcome {
        
        Success = 1,
        
        Failure = 2,
    }
    
    [System.FlagsAttribute()]
    internal enum OptionFlags {
        
        /// <summary>
        /// The three low bits form one code from 0 to 7, not independent flags; read that code as
        /// (value &amp; LowBitsMask). For example, Append | Hidden is 3 + 16 = 19, and 19 &amp; 7
        /// gives back 3.
        /// </summary>
        LowBitsMask = 7,
        
        None = 0,
        
        Read = 1,
        
        Write = 2,
        
        /// <summary>
        /// Append equals Read | Write numerically, so HasFlag(Read) and HasFlag(Write) are both
        /// true for Append. Compare the masked code for equality instead of using HasFlag.
        /// </summary>
        Append = 3,
        
        Create = 4,
        
        /// <summary>
        /// Exclusive (5) shares bits with Read (1) and Create (4), and Shared (6) shares bits with
        /// Write (2) and Create (4). A bitwise test for either of those members alone gives a false
        /// match.
        /// </summary>
        Exclusive = 5,
        
        Shared = 6,
        
        /// <summary>
        /// Hidden and the members after it each use a single bit above LowBitsMask, so they combine
        /// freely with each other and with any low code.
        /// </summary>
        Hidden = 16,
        
        Compressed = 32,
        
        Archive = 64,
        
        Temporary = 128,
    }
    
    /// <summary>
    /// The byte backing type holds 0 to 255, so a cast from a wider integer outside that range
    /// loses its high bits silently. Only 0 to 16 are named here.
    /// </summary>
    internal enum ItemCategory : byte {
        
        Item0 = 0,
        
        Item1 = 1,
        
        Item2 = 2,
        
        Item3 = 3,
        
        Item4 = 4,
        
        Item5 = 5,
        
        Item6 = 6,
        
        Item7 = 7,
        
        Item8 = 8,
        
        Item9 = 9,
        
        Item10 = 10,
        
        Item11 = 11,
        
        Item12 = 12,
        
        Item13 = 13,
        
        Item14 = 14,
        
        Item15 = 15,
        
        Item16 = 16,
    }
    
    /// <summary>
    /// The values are distinct bits (1, 2, 4), so members can be OR-ed together, such as Read |
    /// Write = 3. Without the Flags attribute, ToString on a combination prints the number rather
    /// than the names.
    /// </summary>
    internal enum AccessMode {
        
        None = 0,
        
        Read = 1,
        
        Write = 2,
        
        Execute = 4,
    }
    
    /// <summary>
    /// The values rise with severity, so a threshold check such as level &gt;= LogLevel.Warning
    /// selects Warning, Error and Fatal. Reordering or renumbering the members would change the
    /// result of such comparisons.
    /// </summary>
    internal enum LogLevel {
        
        Debug = 0,
        
        Info = 1,
        
        Warning = 2,
        
        Error = 3,
        
        Fatal = 4,
    }
    
    /// <summary>
    /// The values run in order from Start to Done, so phases can be compared by value.
    /// default(Phase) is Start.
    /// </summary>
    internal enum Phase {
        
        Start = 0,
        
        Middle = 1,
        
        End = 2,
        
        Done = 3,
    }

    /// <summary>
    /// A default or newly declared PhaseValue has Kind == Phase.Start and a null Payload, so a
    /// Start kind alone does not show that the value was set.
    /// </summary>
    internal struct PhaseValue {
        
        public Phase Kind;
        
        /// <summary>
        /// Storing a value type here boxes it, and reading it back needs a cast to the exact stored
        /// type.
        /// </summary>
        public object Payload;
    }
    
    /// <summary>
    /// default(Offset) is (0, 0). Being a struct, an Offset is copied on assignment, so a change to
    /// a copy does not reach the original.
    /// </summary>
    internal struct Offset {
        
        public int X;
        
        public int Y;
    }
}
