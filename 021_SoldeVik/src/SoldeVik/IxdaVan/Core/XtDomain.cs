using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using SoldeVik;

namespace SoldeVik.IxdaVan.Core
{
    /// <summary>
    /// Abstract base class for the domain types.
    /// </summary>
    /// <remarks>
    /// <para>Instances of <see cref="T:SoldeVik.IxdaVan.Core.XtDomain"/> are never passed to public methods; instead an instance of an <see cref="T:SoldeVik.IxdaVan.Core.XtDomain"/> derived instance is passed. i.a. <see cref="SoldeVik.IxdaVan.Core.XtRangeDomain"/> or <see cref="SoldeVik.IxdaVan.Core.XtCodedValueDomain"/>.</para>
	/// </remarks>
    [DebuggerDisplay("Type = {Type}")]
    public abstract class XtDomain
    {
        private static readonly Type fieldTypeType = typeof(XtFieldType);
        
        private XtFieldType pv_FieldType;
        private XtDomainMergePolicy pv_MergePolicy;
        private XtDomainSplitPolicy pv_SplitPolicy;

        /// <summary>
        /// Gets the corresponding comparer for the values in a domain.
        /// </summary>
        /// <remarks>
        /// The returned comparer is capable of comparing the values of a domain of the given <see cref="SoldeVik.IxdaVan.Core.XtFieldType"/>. When a domain is created the comparer is set to to comparer of the first field-type enum value,
        /// for which the domain type is supported.
        /// </remarks>
        /// <value>A <see cref="T:System.Collections.IComparer"/> object.</value>
        public IComparer Comparer { get; private set; }
        
        /// <summary>
        /// Gets or sets the description of the domain.
        /// </summary>
        /// <value>A string value.</value>
        public string Description { get; set; }
        /// <summary>
        /// Gets or sets the name of the domain.
        /// </summary>
        /// <value>A string value.</value>
        public string Name { get; set; }
        /// <summary>
        /// Gets the type of the domain (coded-value or range).
        /// </summary>
        public XtDomainType Type { get; private set; }
        /// <summary>
        /// Gets or sets the ID number of the domain.
        /// </summary>
        /// <value>An integer number.</value>
        public int Id { get; set; }
        /// <summary>
        /// Gets or sets the owner of the domain.
        /// </summary>
        /// <value>
        /// A string value.
        /// </value>
        public string Owner { get; set; }

        /// <summary>
        /// Format to use when displaying DateTime values. Useful when reading/writing coded value domains to xml file.
        /// </summary>
        public const string DateTimeFormat = "dd/MM/yyyy HH:mm:ss";

        /// <summary>
        /// Gets the field type that the values of the domain can consist of.
        /// </summary>
        /// <remarks>You change the <see cref="P:SoldeVik.IxdaVan.Core.XtDomain.FieldType"/> property to indicate that the domain should no longer contain values of the previous field-type. The domain might clean itself to prevent any invalid
/// values.</remarks>
        public XtFieldType FieldType
        {
            get { return this.pv_FieldType; }
            set
            {
                // validate the set value
                const Int32 COND_1_ON = 1;
                const Int32 COND_2_ON = 2;
                Boolean cond0 = Enum.IsDefined(fieldTypeType, value);
                Int32 condition = 0;
                if (!cond0)
                {
                    condition = COND_1_ON;
                }
                else if (!IsFieldTypeSupported(value))
                {
                    condition = COND_2_ON;
                }
                if (condition != 0)
                    throw new InvalidEnumArgumentException("value", (Int32)value, fieldTypeType);
                
                // set the value
                this.pv_FieldType = value;
                
                // let derived domains react
                this.FieldTypeChanged();
            }
        }
        
        /// <summary>
        /// Gets or sets the desired merge policy to use when the domain absorbs another domain.
        /// </summary>
        /// <remarks>The domain might not support the desired merge policy for the current domain field-type. If so an
        /// <see cref="T:System.ComponentModel.InvalidEnumArgumentException"/> is thrown. You can call the method <see cref="M:SoldeVik.IxdaVan.Core.XtDomain.IsMergePolicySupported(SoldeVik.IxdaVan.Core.XtDomainMergePolicy)"/> to ensure that the merge policy is supported
/// by the domain.</remarks>
        public XtDomainMergePolicy MergePolicy
        {
            get { return this.pv_MergePolicy; }
            set
            {
                const Int32 COND_1_ON = 1;
                const Int32 COND_2_ON = 2;
                Boolean cond0 = Enum.IsDefined(typeof(XtDomainMergePolicy), value);
                Int32 condition = 0;
                if (!cond0)
                {
                    condition = COND_1_ON;
                }
                else if (!this.IsMergePolicySupported(value))
                {
                    condition = COND_2_ON;
                }
                if (condition != 0)
                    throw new InvalidEnumArgumentException("value", (Int32)value, typeof(XtDomainMergePolicy));
                this.pv_MergePolicy = value;
            }
        }
        /// <summary>
        /// Gets or sets the desired split policy the domain should use when being merged into another domain.
        /// </summary>
        /// <remarks>The domain might not support the desired split policy for the current domain field-type. If so an
        /// <see cref="T:System.ComponentModel.InvalidEnumArgumentException"/> is thrown. You can call the method <see cref="M:SoldeVik.IxdaVan.Core.XtDomain.IsSplitPolicySupported(SoldeVik.IxdaVan.Core.XtDomainSplitPolicy)"/> to ensure that the split policy is supported
/// by the domain.</remarks>
        public XtDomainSplitPolicy SplitPolicy
        {
            get { return this.pv_SplitPolicy; }
            set
            {
                const Int32 COND_1_ON = 1;
                const Int32 COND_2_ON = 2;
                Boolean cond0 = Enum.IsDefined(typeof(XtDomainSplitPolicy), value);
                Int32 condition = 0;
                if (!cond0)
                {
                    condition = COND_1_ON;
                }
                else if (!this.IsSplitPolicySupported(value))
                {
                    condition = COND_2_ON;
                }
                if (condition != 0)
                    throw new InvalidEnumArgumentException("value", (Int32)value, typeof(XtDomainSplitPolicy));
                this.pv_SplitPolicy = value;
            }
        }

        /// <summary>
        /// Gets the kind of values (numeric, text or date) that the domain holds for its current field type.
        /// </summary>
        public XtDomainValueType ValueType
        {
            get
            {
                switch (this.pv_FieldType)
                {
                    case XtFieldType.SmallInteger:
                    case XtFieldType.Integer:
                    case XtFieldType.Single:
                    case XtFieldType.Double:
                    case XtFieldType.OID:
                        return XtDomainValueType.Numeric;
                    case XtFieldType.String:
                    case XtFieldType.GUID:
                    case XtFieldType.GlobalID:
                        return XtDomainValueType.Text;
                    case XtFieldType.Date:
                        return XtDomainValueType.Date;
                    default:
                        return XtDomainValueType.Unknown;
                }
            }
        }
        
        /// <summary>
        /// Instantiates a new instance of the <see cref="T:SoldeVik.IxdaVan.Core.XtDomain"/> class from the specified <see cref="SoldeVik.IxdaVan.Core.XtDomainType"/> type.
        /// </summary>
        /// <remarks>
        /// <para>Private constructor called from derived classes only.</para>
        /// <para>This constructor sets the following properties to their default value:
        /// <list type="bullet">
        ///     <item><description><see cref="P:SoldeVik.IxdaVan.Core.XtDomain.Id"/></description></item>
        ///     <item><description><see cref="P:SoldeVik.IxdaVan.Core.XtDomain.FieldType"/></description></item>
        ///     <item><description><see cref="P:SoldeVik.IxdaVan.Core.XtDomain.SplitPolicy"/></description></item>
        ///     <item><description><see cref="P:SoldeVik.IxdaVan.Core.XtDomain.MergePolicy"/></description></item>
        /// </list>
        /// </para>
        /// </remarks>
        protected XtDomain(XtDomainType domainType)
        {
            const Int32 COND_1_ON = 1;
            Boolean cond0 = Enum.IsDefined(typeof(XtDomainType), domainType);
            Int32 condition = 0;
            if (!cond0)
            {
                condition = COND_1_ON;
            }
            if (condition != 0)
                throw new InvalidEnumArgumentException("domainType", (Int32)domainType, typeof(XtDomainType));
            this.Type = domainType;
            this.Id = -1;
            this.pv_MergePolicy = XtDomainMergePolicy.DefaultValue;
            this.pv_SplitPolicy = XtDomainSplitPolicy.DefaultValue;
            
            this.FieldType = Enum.GetValues(fieldTypeType).Cast<XtFieldType>().First<XtFieldType>(this.IsFieldTypeSupported);
        }

        /// <summary>
        /// Instantiates a new instance of the <see cref="T:SoldeVik.IxdaVan.Core.XtDomain"/> class from the specified <see cref="SoldeVik.IxdaVan.Core.IXtDomainBridge"/> instance.
        /// </summary>
        /// <remarks>
        /// <para>Private constructor called from derived classes only.</para>
        /// <para>This constructor sets the following properties to their respective values:
        /// <list type="bullet">
        ///     <item><description><see cref="P:SoldeVik.IxdaVan.Core.XtDomain.Id"/></description></item>
        ///     <item><description><see cref="P:SoldeVik.IxdaVan.Core.XtDomain.Name"/></description></item>
        ///     <item><description><see cref="P:SoldeVik.IxdaVan.Core.XtDomain.Description"/></description></item>
        ///     <item><description><see cref="P:SoldeVik.IxdaVan.Core.XtDomain.FieldType"/></description></item>
        ///     <item><description><see cref="P:SoldeVik.IxdaVan.Core.XtDomain.SplitPolicy"/></description></item>
        ///     <item><description><see cref="P:SoldeVik.IxdaVan.Core.XtDomain.MergePolicy"/></description></item>
        ///     <item><description><see cref="P:SoldeVik.IxdaVan.Core.XtDomain.Owner"/></description></item>
        /// </list>
        /// </para>
        /// </remarks>
        /// <param name="domainBridge">The <see cref="SoldeVik.IxdaVan.Core.IXtDomainBridge"/> instance from which to initialize the domain instance.</param>
        /// <exception cref="T:System.ArgumentNullException"><i>domainBridge</i> is <b>null</b>.</exception>
        protected XtDomain(IXtDomainBridge domainBridge)
        {
            if (domainBridge == null)
                throw new ArgumentNullException("domainBridge");
            this.Name = domainBridge.Name;
            this.Description = domainBridge.Description;
            this.Id = domainBridge.Id;
            this.Type = domainBridge.Type;
            this.Owner = domainBridge.Owner;
            this.pv_MergePolicy = domainBridge.MergePolicy;
            this.pv_SplitPolicy = domainBridge.SplitPolicy;
            this.FieldType = domainBridge.FieldType;
        }

        /// <summary>
        /// Creates an instance of a <see cref="T:SoldeVik.IxdaVan.Core.XtDomain"/> derived class from the specified bridge instance.
        /// </summary>
        /// <remarks>The <i>domainBridge</i> instance must also implement <see cref="T:SoldeVik.IxdaVan.Core.IXtCodedValueDomainBridge"/> or <see cref="T:SoldeVik.IxdaVan.Core.IXtRangeDomainBridge"/>, according to its domain type.</remarks>
        /// <param name="domainBridge">A <see cref="T:SoldeVik.IxdaVan.Core.IXtDomainBridge"/> object.</param>
        /// <returns>A <see cref="T:SoldeVik.IxdaVan.Core.XtDomain"/> object or <b>null</b> if the enum value specified in the bridge is not supported.</returns>
        public static XtDomain CreateXtDomain(IXtDomainBridge domainBridge)
        {
            switch (domainBridge.Type)
            {
                case XtDomainType.CodedValue:
                    return new XtCodedValueDomain((IXtCodedValueDomainBridge) domainBridge);
                case XtDomainType.Range:
                    return new XtRangeDomain((IXtRangeDomainBridge) domainBridge);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Indicates whether the domain contains the specified value.
        /// </summary>
        /// <remarks>This method only returns <b>true</b> if the supplied value <see cref="T:System.Type"/> is compatible with the values of the domain.</remarks>
        /// <param name="value">The value to check the domain for.</param>
        /// <returns>A value of <b>true</b> if the domain does contain the corresponding value; otherwise <b>false</b>.</returns>
        public abstract Boolean MemberOf(Object value);
        
        /// <summary>
        /// Determines whether the specified field type is supported by the domain.
        /// </summary>
        /// <remarks>Default field types supported are: <see cref="F:SoldeVik.IxdaVan.Core.XtFieldType.SmallInteger"/>, <see cref="F:SoldeVik.IxdaVan.Core.XtFieldType.Integer"/>, <see cref="F:SoldeVik.IxdaVan.Core.XtFieldType.Single"/>, <see cref="F:SoldeVik.IxdaVan.Core.XtFieldType.Double"/>, <see cref="F:SoldeVik.IxdaVan.Core.XtFieldType.String"/> and
        /// <see cref="F:SoldeVik.IxdaVan.Core.XtFieldType.Date"/>.</remarks>
        /// <param name="fieldType">The field type to determine whether the domain supports.</param>
        /// <returns><b>true</b> if the given field type is supported by the domain; otherwise <b>false</b>.</returns>
        public virtual Boolean IsFieldTypeSupported(XtFieldType fieldType)
        {
            return (UInt32) (Int32) fieldType <= 5u;
        }
        
        /// <summary>
        /// Determines whether the given merge policy is supported by the domain for the current field type.
        /// </summary>
        /// <param name="mergePolicy">The merge policy to determine whether the domain support for the current field type.</param>
        /// <returns><b>true</b> if the given merge policy is supported by the domain for the current field type; otherwise <b>false</b></returns>
        public abstract Boolean IsMergePolicySupported(XtDomainMergePolicy mergePolicy);
        /// <summary>
        /// Determines whether the given split policy is supported by the domain for the current field type.
        /// </summary>
        /// <param name="splitPolicy">The split policy to determine whether the domain support for the current field type.</param>
        /// <returns><b>true</b> if the given split policy is supported by the domain for the current field type; otherwise <b>false</b></returns>
        public abstract Boolean IsSplitPolicySupported(XtDomainSplitPolicy splitPolicy);

        protected static TypeCode GetTypeCode(XtFieldType fieldType)
        {
            switch (fieldType)
            {
                case XtFieldType.SmallInteger:
                    return TypeCode.Int16;
                case XtFieldType.Integer:
                    return TypeCode.Int32;
                case XtFieldType.Single:
                    return TypeCode.Single;
                case XtFieldType.Double:
                    return TypeCode.Double;
                case XtFieldType.String:
                    return TypeCode.String;
                case XtFieldType.Date:
                    return TypeCode.DateTime;
                case XtFieldType.GUID:
                case XtFieldType.OID:
                case XtFieldType.GlobalID:
                case XtFieldType.Geometry:
                case XtFieldType.Blob:
                case XtFieldType.Raster:
                    return TypeCode.Object;
                default:
                    return TypeCode.Object;
            }
        }

        /// <summary>
        /// Verifies that a specified value is compatible with the current field type.
        /// </summary>
        /// <param name="value">The value to verify for type. Allowed values (.NET type - XtFieldType): <see cref="short"/> - <see cref="XtFieldType.SmallInteger"/>,
        /// <see cref="int"/> - <see cref="XtFieldType.Integer"/>, <see cref="float"/> - <see cref="XtFieldType.Single"/>,
        /// <see cref="double"/> - <see cref="XtFieldType.Double"/>, <see cref="string"/> - <see cref="XtFieldType.String"/> and <see cref="DateTime"/> - <see cref="XtFieldType.Date"/>.</param>
        /// <returns><b>true</b> when the given value is compatible with the current field-type otherwise <b>false</b>.</returns>
        public Boolean TryChangeType(Object value, out Object convertedValue)
        {
            convertedValue = null;
            TypeCode typeCode;
            if (value == null)
                typeCode = TypeCode.Empty;
            else
                typeCode = Convert.GetTypeCode(value);
            Boolean cond5 = typeCode == TypeCode.Empty;
            Int32 condition = 0;
            if (cond5)
            {
                condition = 1;
            }
            if (condition != 0)
            {
                return true;
            }
            switch (typeCode)
            {
                case TypeCode.Int16:
                    return this.TryChangeValue((Int16)value, out convertedValue);
                case TypeCode.Int32:
                    return this.TryChangeValue((Int32)value, out convertedValue);
                case TypeCode.Int64:
                    return this.TryChangeValue((Int64)value, out convertedValue);
                case TypeCode.Single:
                    return this.TryChangeValue((Single)value, out convertedValue);
                case TypeCode.Double:
                    return this.TryChangeValue((Double)value, out convertedValue);
                case TypeCode.String:
                    return this.TryChangeValue((String)value, out convertedValue);
                case TypeCode.DateTime:
                    return this.TryChangeValue((DateTime)value, out convertedValue);
                default:
                    return false;
            }
        }
        
        /// <summary>
        /// Notifies the domain that the field-type has changed.
        /// </summary>
        /// <remarks>Derived domains needing to do something in this situation should override this method.&#160; Note that when completed the
        /// current comparer, <see cref="P:SoldeVik.IxdaVan.Core.XtDomain.Comparer"/>, value must be able to compare values of the given field type. E.g. when overriding
        /// this method to change the field type, using the <see cref="P:SoldeVik.IxdaVan.Core.XtDomain.FieldType"/> property. Even when overriding, this base method must
        /// be called in order to set the comparer.</remarks>
        protected virtual void FieldTypeChanged()
        {
            switch (this.pv_FieldType)
            {
                case XtFieldType.SmallInteger:
                    this.Comparer = Comparer<Int16>.Default;
                    break;
                case XtFieldType.Integer:
                    this.Comparer = Comparer<Int32>.Default;
                    break;
                case XtFieldType.Single:
                    this.Comparer = Comparer<Single>.Default;
                    break;
                case XtFieldType.Double:
                    this.Comparer = Comparer<Double>.Default;
                    break;
                case XtFieldType.String:
                    this.Comparer = StringComparer.Ordinal;
                    break;
                case XtFieldType.Date:
                    this.Comparer = Comparer<DateTime>.Default;
                    break;
                default:
                    this.Comparer = System.Collections.Comparer.Default;
                    break;
            }
            if (!this.IsMergePolicySupported(this.pv_MergePolicy))
                this.pv_MergePolicy = Enum.GetValues(typeof(XtDomainMergePolicy)).Cast<XtDomainMergePolicy>().First<XtDomainMergePolicy>(this.IsMergePolicySupported);
            if (!this.IsSplitPolicySupported(this.pv_SplitPolicy))
                this.pv_SplitPolicy = Enum.GetValues(typeof(XtDomainSplitPolicy)).Cast<XtDomainSplitPolicy>().First<XtDomainSplitPolicy>(this.IsSplitPolicySupported);
        }

        protected Boolean IsCompatible(Object value)
        {
            TypeCode typeCode = Convert.GetTypeCode(value);
            switch (typeCode)
            {
                case TypeCode.Empty:
                    return true;
                default:
                    return typeCode == GetTypeCode(this.pv_FieldType);
            }
        }

        /// <summary>
        /// Verifies that a specified value is compatible with the current field type.
        /// </summary>
        /// <param name="value">The value to verify for type. Allowed values are <seealso cref="T:System.Int16"/>, <seealso cref="T:System.Int32"/>, <seealso cref="T:System.Single"/>, <seealso cref="T:System.Double"/>, <seealso cref="T:System.String"/> and <seealso cref="T:System.DateTime"/>.</param>
        /// <exception cref="T:System.ArgumentException">The type of <i>value</i> is not compatible with the current field type of the domain.</exception>
        protected void VerifyValueType(Object value)
        {
            const Int32 COND_1_ON = 1;
            Boolean cond0 = this.IsCompatible(value);
            Int32 condition = 0;
            if (!cond0)
            {
                condition = COND_1_ON;
            }
            if (condition != 0)
                throw new ArgumentException("Domain does not support value with type.", "value");
        }
        
        /// <summary>
        /// Get the default value for the domain field type.
        /// </summary>
        /// <returns>Null or a default value for the correct field type.</returns>
        public Object GetDefaultValue()
        {
            switch (FieldType)
            {
                case XtFieldType.SmallInteger:
                    return default(Int16);
                case XtFieldType.OID:
                case XtFieldType.Integer:
                    return default(Int32);
                case XtFieldType.Single:
                    return default(Single);
                case XtFieldType.Double:
                    return default(Double);
                case XtFieldType.String:
                    return null;
                case XtFieldType.Date:
                    return DefaultDate;
                default:
                    return null;
            }
        }
        
        private Boolean TryChangeValue(String value, out Object convertedValue)
        {
            convertedValue = null;
            switch (FieldType)
            {
                case XtFieldType.SmallInteger:
                    Int16 v1;
                    if (!Int16.TryParse(value, out v1)) return false;
                    convertedValue = v1;
                    break;
                case XtFieldType.Integer:
                    Int32 v2;
                    if (!Int32.TryParse(value, out v2)) return false;
                    convertedValue = v2;
                    break;
                case XtFieldType.Single:
                    Single v3;
                    if (!Single.TryParse(value, out v3)) return false;
                    convertedValue = v3;
                    break;
                case XtFieldType.Double:
                    Double v4;
                    if (!Double.TryParse(value, out v4)) return false;
                    convertedValue = v4;
                    break;
                case XtFieldType.String:
                    convertedValue = value;
                    break;
                case XtFieldType.Date:
                    var formatter = DateTimeFormatInfo.CurrentInfo;
                    
                    var formats = formatter.GetAllDateTimePatterns().Concat(new[]{ DateTimeFormat }).ToArray();
                    
                    DateTime v5;
                    if (!DateTime.TryParseExact(value, formats, formatter, DateTimeStyles.NoCurrentDateDefault, out v5)) return false;
                    convertedValue = v5;
                    break;
                case XtFieldType.GUID:
                case XtFieldType.GlobalID:
                    Guid v6;
                    if (!Guid.TryParse(value, out v6)) return false;
                    convertedValue = value;
                    break;
                case XtFieldType.OID:
                    return false;
                case XtFieldType.Geometry:
                    return false;
                case XtFieldType.Blob:
                    return false;
                case XtFieldType.Raster:
                    return false;
                default:
                    return false;
            }
            return true;
        }
        
        private Boolean TryChangeValue(DateTime dateTime, out Object convertedValue)
        {
            convertedValue = null;
            switch (FieldType)
            {
                case XtFieldType.String:
                    convertedValue = dateTime.ToString(DateTimeFormat, CultureInfo.CurrentCulture.DateTimeFormat);
                    break;
                case XtFieldType.Date:
                    convertedValue = dateTime;
                    break;
                default:
                    return false;
            }
            return true;
        }

        private Boolean TryChangeValue(Double value, out Object convertedValue)
        {
            convertedValue = null;
            switch (FieldType)
            {
                case XtFieldType.SmallInteger:
                    if (!(value >= Int16.MinValue && value <= Int16.MaxValue))
                        return false;
                    convertedValue = (Int16) value;
                    break;
                case XtFieldType.Integer:
                    if (!(value >= Int32.MinValue && value <= Int32.MaxValue))
                        return false;
                    convertedValue = (Int32)value;
                    break;
                case XtFieldType.Single:
                    if (!(value >= Single.MinValue && value <= Single.MaxValue))
                        return false;
                    convertedValue = (Single)value;
                    break;
                case XtFieldType.Double:
                    convertedValue = value;
                    break;
                case XtFieldType.String:
                    convertedValue = value.ToString(CultureInfo.CurrentCulture.NumberFormat);
                    break;
                default:
                    return false;
            }
            return true;
        }
        
        private Boolean TryChangeValue(Int16 value, out Object convertedValue)
        {
            convertedValue = null;
            switch (FieldType)
            {
                case XtFieldType.SmallInteger:
                    convertedValue = value;
                    break;
                case XtFieldType.Integer:
                    convertedValue = (Int32)value;
                    break;
                case XtFieldType.Single:
                    convertedValue = (Single)value;
                    break;
                case XtFieldType.Double:
                    convertedValue = (Double)value;
                    break;
                case XtFieldType.String:
                    convertedValue = value.ToString(CultureInfo.CurrentCulture.NumberFormat);
                    break;
                default:
                    return false;
            }
            return true;
        }

        private Boolean TryChangeValue(Int32 value, out Object convertedValue)
        {
            convertedValue = null;
            switch (this.FieldType)
            {
                case XtFieldType.SmallInteger:
                    if (value < Int16.MinValue || value > Int16.MaxValue)
                        return false;
                    convertedValue = (Int16) value;
                    break;
                case XtFieldType.Integer:
                    convertedValue = value;
                    break;
                case XtFieldType.Single:
                    convertedValue = (Single)value;
                    break;
                case XtFieldType.Double:
                    convertedValue = (Double)value;
                    break;
                case XtFieldType.String:
                    convertedValue = value.ToString(CultureInfo.CurrentCulture.NumberFormat);
                    break;
                default:
                    return false;
            }
            return true;
        }
        
        private Boolean TryChangeValue(Int64 value, out Object convertedValue)
        {
            convertedValue = null;
            switch (this.FieldType)
            {
                case XtFieldType.SmallInteger:
                    if (value < Int16.MinValue || value > Int16.MaxValue)
                        return false;
                    convertedValue = (Int16)value;
                    break;
                case XtFieldType.Integer:
                    if (value < Int32.MinValue || value > Int32.MaxValue)
                        return false;
                    convertedValue = (Int32)value;
                    break;
                case XtFieldType.Single:
                    convertedValue = (Single)value;
                    break;
                case XtFieldType.Double:
                    convertedValue = (Double)value;
                    break;
                case XtFieldType.String:
                    convertedValue = value.ToString(CultureInfo.CurrentCulture.NumberFormat);
                    break;
                default:
                    return false;
            }
            return true;
        }
        
        private Boolean TryChangeValue(Single value, out Object convertedValue)
        {
            convertedValue = null;
            switch (this.FieldType)
            {
                case XtFieldType.SmallInteger:
                    if (!(value >= Int16.MinValue && value <= Int16.MaxValue))
                        return false;
                    convertedValue = (Int16)value;
                    break;
                case XtFieldType.Integer:
                    if (!(value >= Int32.MinValue && value <= Int32.MaxValue))
                        return false;
                    convertedValue = (Int32)value;
                    break;
                case XtFieldType.Single:
                    convertedValue = value;
                    break;
                case XtFieldType.Double:
                    convertedValue = (Double)value;
                    break;
                case XtFieldType.String:
                    convertedValue = value.ToString(CultureInfo.CurrentCulture.NumberFormat);
                    break;
                default:
                    return false;
            }
            return true;
        }

        protected static readonly DateTime DefaultDate = DateTime.Today;
    }
}
