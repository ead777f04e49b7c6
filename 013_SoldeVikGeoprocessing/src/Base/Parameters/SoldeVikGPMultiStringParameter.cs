/*
 * Defines a multi-select string parameter whose allowed choices are the codes in a coded value
 * domain. The constructor builds a multi-value data type and value that share one string member
 * type, and sets a custom control CLSID from a string. Add and Remove change the list of choices,
 * while SelectedValues reads back what the user picked.
 */
using System.Collections.Generic;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;

namespace SoldeVik.Geoprocessing.Base.Parameters
{
    public sealed class SoldeVikGPMultiStringParameter : SoldeVikGPParameterBase
    {
        /// <summary>
        /// This one member type is shared by the data type, the value, and the values built by
        /// CreateValue, so that all three match.
        /// </summary>
        private readonly IGPDataType memberDataType;

        public SoldeVikGPMultiStringParameter(string name, string displayName)
            : this(name, displayName, esriGPParameterType.esriGPParameterTypeRequired)
        {
        }

        public SoldeVikGPMultiStringParameter(string name, string displayName, esriGPParameterType type)
            : this(name, displayName, type, esriGPParameterDirection.esriGPParameterDirectionInput)
        {
        }

        public SoldeVikGPMultiStringParameter(string name, string displayName, esriGPParameterType type, esriGPParameterDirection direction)
            : base(name, displayName)
        {
            memberDataType = new GPStringTypeClass();
            Domain = new GPCodedValueDomainClass();
            GPMultiValueTypeClass dataType = new GPMultiValueTypeClass();
            dataType.MemberDataType = memberDataType;
            DataType = dataType;
            GPMultiValueClass value = new GPMultiValueClass();
            value.MemberDataType = memberDataType;
            GpValue = value;
            UIDClass uIDClass = new UIDClass();
            uIDClass.Value = a.j.jt(8506);
            ControlClsid = uIDClass;
            ParameterType = type;
            Direction = direction;
        }

        private IGPCodedValueDomain CodedValueDomain
        {
            get { return (IGPCodedValueDomain)Domain; }
        }

        /// <summary>
        /// Gets a collection containing only the codes that are selected.
        /// </summary>
        public ICollection<string> SelectedValues
        {
            get
            {
                // A set is used, so repeated selections appear only once, and a GpValue that is
                // not a multi-value gives an empty set.
                HashSet<string> hashSet = new HashSet<string>();
                IGPMultiValue multiValue = GpValue as IGPMultiValue;
                if (multiValue == null)
                    return hashSet;
                for (int i = 0; i < multiValue.Count; i++)
                {
                    string asText = multiValue.get_Value(i).GetAsText();
                    hashSet.Add(asText);
                }
                return hashSet;
            }
        }

        /// <summary>
        /// Adds a choice to the domain, where value is the code and name is the text shown to the
        /// user.
        /// </summary>
        public void Add(string value, string name)
        {
            CodedValueDomain.AddStringCode(value, name);
        }

        /// <summary>
        /// Removing a choice needs a GP value instead of a string, so one is built with the member
        /// type and this parameter's direction before the code is deleted.
        /// </summary>
        public void Remove(string value)
        {
            IGPValue gPValue = this.CreateValue(value);
            CodedValueDomain.DeleteCode(gPValue);
        }

        private IGPValue CreateValue(string value)
        {
            IGPValue iGPValue = SoldeVikGPParameterBase.GpUtilities.CreateParameterValue(value, memberDataType, Direction);
            return iGPValue;
        }
    }
}
