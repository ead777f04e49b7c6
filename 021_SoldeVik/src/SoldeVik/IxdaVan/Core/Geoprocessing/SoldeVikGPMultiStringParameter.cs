/*
 * Wraps a geoprocessing multi-value parameter whose members share one member data type, together
 * with a coded value domain listing the offered choices. The constructor builds the domain, the
 * multi-value data type and an empty multi-value, all using that member type. Members are added,
 * read and removed through the multi-value in GpValue, and each member edit marks the parameter as
 * altered. Add and Remove(string) change only the domain's codes, never the current members.
 */
namespace SoldeVik.IxdaVan.Core.Geoprocessing
{
    using System.Collections.Generic;
    using ESRI.ArcGIS.Geodatabase;
    using ESRI.ArcGIS.Geoprocessing;
    using ESRI.ArcGIS.esriSystem;
    using static SoldeVik.IxdaVan.Core.Utilities.XtGpUtilities;

    public sealed class SoldeVikGPMultiStringParameter : SoldeVikGPParameterBase
    {
        /// <summary>
        /// Shared by DataType, GpValue and every value from CreateIGPValue, so new members match
        /// the declared member type.
        /// </summary>
        private readonly IGPDataType _valueType;

        #region Constructors
        public SoldeVikGPMultiStringParameter()
            : this(string.Empty, string.Empty, esriGPParameterType.esriGPParameterTypeRequired)
        {
        }

        public SoldeVikGPMultiStringParameter(string name, string displayName)
            : this(name, displayName, esriGPParameterType.esriGPParameterTypeRequired)
        {
        }

        public SoldeVikGPMultiStringParameter(string name, string displayName, esriGPParameterType type)
            : this(name, displayName, type, esriGPParameterDirection.esriGPParameterDirectionInput)
        {
        }

        public SoldeVikGPMultiStringParameter(string name,
                                            string displayName,
                                            esriGPParameterType type,
                                            esriGPParameterDirection direction)
            : base(name, displayName)
        {
            // The member type is a layer type, and every value added later is created against it.
            _valueType = new GPLayerTypeClass();

            Domain = new GPCodedValueDomainClass();
            DataType = new GPMultiValueTypeClass { MemberDataType = _valueType };
            GpValue = new GPMultiValueClass { MemberDataType = _valueType };
            ControlClsid = new UIDClass { Value = "{B5513484-5715-22B6-13A1-21C4AD49ED26}" };
            ParameterType = type;
            Direction = direction;
        }
        #endregion

        #region Private properties
        /// <summary>
        /// Assumes Domain still holds the coded value domain set in the constructor, since the cast
        /// throws otherwise.
        /// </summary>
        private IGPCodedValueDomain GpCodedValueDomain
        {
            get { return (IGPCodedValueDomain)Domain; }
        }
        #endregion

        public string GetValue(int index)
        {
            return ((IGPMultiValue)GpValue).get_Value(index).GetAsText();
        }

        public ICollection<string> SelectedValues
        {
            // Builds a new set each call, so members with the same text collapse into one entry,
            // and a null or empty multi-value gives an empty set.
            get
            {
                string value;
                HashSet<string> result = new HashSet<string>();

                IGPMultiValue values = GpValue as IGPMultiValue;
                // The body runs at most once, because both paths end in break, so the loop acts as
                // a guarded block.
                while (values != null)
                {
                    if (values.Count < 1) break;

                    for (int i = 0; i < values.Count; i++)
                    {
                        value = values.get_Value(i).GetAsText();
                        result.Add(value);
                    }
                    break;
                }

                return result;
            }
        }

        public void AddValue(string value)
        {
            var gpValue = CreateIGPValue(value);
            var gpValues = GpValue as IGPMultiValue;
            gpValues.AddValue(gpValue);
            GpValue = gpValues as IGPValue;
            // Setting Altered after each edit flags the parameter as changed in code, as
            // Remove(int) also does.
            GpParameterEdit.Altered = true;
        }

        public void RemoveValue(string value)
        {
            var values = GpValue as IGPMultiValue;
            CreateIGPValue(value);

            // Only the first member whose text matches exactly is removed, so later duplicates
            // remain.
            for (int index = 0; index < values.Count; index++)
            {
                if (values.get_Value(index).GetAsText() == value)
                {
                    // Delegating to Remove(int) keeps the altered flag handling in one place.
                    Remove(index);
                    return;
                }
            }
        }

        public int Count
        {
            get { return ((IGPMultiValue)GpValue).Count; }
        }

        public void Remove(int index)
        {
            var values = GpValue as IGPMultiValue;
            values.Remove(index);
            GpValue = values as IGPValue;
            GpParameterEdit.Altered = true;
        }

        public void Add(string value, string name)
        {
            // Adds a string code to the domain, changing the offered choices but not the selected
            // members.
            GpCodedValueDomain.AddStringCode(value, name);
        }

        public void Remove(string value)
        {
            // Builds a value from the text and deletes the matching domain code, while members
            // with that text stay selected.
            IGPValue gpValue = CreateIGPValue(value);

            GpCodedValueDomain.DeleteCode(gpValue);
        }

        private IGPValue CreateIGPValue(string name)
        {
            return GpUtilities.CreateParameterValue(name, _valueType, Direction);
        }
    }
}
