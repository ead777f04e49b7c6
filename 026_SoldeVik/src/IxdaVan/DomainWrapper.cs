/*
 * Wraps an Esri geodatabase domain and, in the constructor, records whether it is a coded-value
 * domain, a range domain, or neither, caching the coded entries as combo box items or the range
 * bounds. GetComboBoxItems builds lists for a grid editor from the cached entries, with the
 * presenter's IsFilteredView deciding whether each item shows the coded name or the code itself.
 * IsValueInRange parses a text value according to the domain's field type and tests it against the
 * cached bounds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.Geodatabase;
using SoldeVik.AttributeInfo.Independent.Entities;

namespace IxdaVan;

/// <summary>
///     Wrapper to simplify Esri domains' usage.
/// </summary>
internal class DomainWrapper
{
    #region Constructors and Destructor

    /// <summary>
    ///     Initializes a new instance of the <see cref="DomainWrapper" /> class.
    /// </summary>
    /// <param name="presenter">The presenter.</param>
    /// <param name="domain">The domain.</param>
    /// <exception cref="ArgumentNullException">domain</exception>
    internal DomainWrapper(AttributeGridPresenter presenter, IDomain domain)
    {
        // The wrapper cannot be built without a domain, but the presenter is stored without a null
        // check even though GetComboBoxItems reads it.
        if (domain == null) throw new ArgumentNullException(nameof(domain));
        Domain = domain;
        IsCodedValueDomain = domain is ICodedValueDomain;
        if (IsCodedValueDomain)
        {
            CodedValueDomain = (ICodedValueDomain)domain;
            // Entries are copied once here in domain order, so later calls to GetComboBoxItems
            // reuse this list instead of querying the domain again.
            _comboBoxItems = new List<ComboBoxItem>(CodedValueCount);
            for (var i = 0; i < CodedValueCount; i++)
                _comboBoxItems.Add(new ComboBoxItem
                {
                    Key = CodedValueDomain.Value[i],
                    Value = CodedValueDomain.Name[i]
                });
        }

        // The two type checks are independent; for a domain that is neither kind both flags stay
        // false and the related properties stay null.
        IsRangeDomain = domain is IRangeDomain;
        if (IsRangeDomain)
        {
            RangeDomain = (IRangeDomain)domain;
            MaximumValue = RangeDomain.MaxValue;
            MinimumValue = RangeDomain.MinValue;
        }

        _parent = presenter;
    }

    #endregion

    #region Properties

    internal IDomain Domain { get; private set; }
    internal bool IsCodedValueDomain { get; private set; }

    internal static bool HasCodedValues(DomainWrapper w)
    {
        return w != null && w.IsCodedValueDomain;
    }

    internal ICodedValueDomain CodedValueDomain { get; private set; }

    /// <summary>
    ///     List of coded values.
    /// </summary>
    /// <param name="includeNull">
    ///     if set to <c>true</c> a null entry is put first in the list.
    /// </param>
    /// <returns>List&lt;Item&gt;.</returns>
    internal IList<ComboBoxItem> GetComboBoxItems(bool includeNull)
    {
        // Capacity covers the optional leading null entry plus one slot per code.
        var comboBoxItems = includeNull
            ? new List<ComboBoxItem>(CodedValueCount + 1)
            : new List<ComboBoxItem>(CodedValueCount);
        // The null entry uses DBNull.Value as its key, so it stands for a database null rather
        // than any coded value.
        if (includeNull)
            comboBoxItems.Add(new ComboBoxItem
            {
                Key = DBNull.Value,
                Value = SoldeVik.AttributeInfo.Properties.Resources.DomainWrapper_GetValues_NULL
            });
        // In a filtered view the cached items are added as they are, showing the domain names;
        // otherwise new items are made whose display text is the code's string form, e.g. a code 3
        // named "Paved" shows as "3".
        if (_parent.IsFilteredView)
            comboBoxItems.AddRange(_comboBoxItems);
        else
            comboBoxItems.AddRange(
                _comboBoxItems.Select(comboBoxItem => new ComboBoxItem
                {
                    Key = comboBoxItem.Key,
                    Value = comboBoxItem.Key.ToString()
                }));
        return comboBoxItems;
    }

    /// <summary>
    /// Reads the domain on each call; on a wrapper that is not a coded-value domain
    /// CodedValueDomain is null, so this property and GetComboBoxItems fail with
    /// NullReferenceException.
    /// </summary>
    internal int CodedValueCount => CodedValueDomain.CodeCount;
    internal bool IsRangeDomain { get; private set; }

    internal static bool HasRangeDomain(DomainWrapper w)
    {
        return w != null && w.IsRangeDomain;
    }

    internal IRangeDomain RangeDomain { get; private set; }
    internal object MaximumValue { get; private set; }
    internal object MinimumValue { get; private set; }

    #endregion

    #region Methods

    internal bool IsValueInRange(string value)
    {
        // Callers should check IsRangeDomain or HasRangeDomain before calling.
        if (!IsRangeDomain) throw new ApplicationException("not a range domain.");
        if (FieldTypeFormatter.akgh(value))
            throw new ArgumentNullException(
                "Range domain is null. Initialize the instance with a Domain that is a Range!");

        var fieldType = ((IDomain)RangeDomain).FieldType;
        switch (fieldType)
        {
            case esriFieldType.esriFieldTypeDate:
            {
                if (!DateTime.TryParse(value, out var date))
                    throw new InvalidCastException(SoldeVik.AttributeInfo.Properties.Resources
                        .DomainWrapper_RangeValidate_NotDateTime);
                // Both bounds are inclusive, and the text is parsed with the current culture.
                return date >= (DateTime)MinimumValue && date <= (DateTime)MaximumValue;
            }
            case esriFieldType.esriFieldTypeSingle:
            case esriFieldType.esriFieldTypeDouble:
            case esriFieldType.esriFieldTypeInteger:
            case esriFieldType.esriFieldTypeSmallInteger:
                // Integer fields are compared as doubles too, so "3.5" against a range of 1 to 10
                // returns true.
                if (!double.TryParse(value, out var doubleValue))
                    throw new InvalidCastException(SoldeVik.AttributeInfo.Properties.Resources
                        .DomainWrapper_RangeValidate_NotNumericType);
                return doubleValue >= Convert.ToDouble(MinimumValue) &&
                       doubleValue <= Convert.ToDouble(MaximumValue);
            // Any other field type, such as text, is reported as out of range rather than
            // throwing.
            default:
                return false;
        }
    }

    #endregion

    private readonly IList<ComboBoxItem> _comboBoxItems;
    private readonly AttributeGridPresenter _parent;
}
