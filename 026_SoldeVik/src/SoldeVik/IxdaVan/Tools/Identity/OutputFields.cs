/*
 * Builds an output field set together with two index maps back to source fields. Each Add appends
 * one field and one entry to both InputMapping and OverlayMapping, so position i in all three
 * refers to the same output field. That entry is the source field index in the map matching the
 * given layer type and -1 in the other map. CorrectFieldNames then runs the field set through
 * FieldHelpers.ValidateFieldNames for the target workspace and table type and keeps the set it
 * returns.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using ESRI.ArcGIS.Geodatabase;
using SoldeVik.IxdaVan.Tools.Many2One;

namespace SoldeVik.IxdaVan.Tools.Identity
{
    public class OutputFields
    {
        private readonly IFieldsEdit fieldsEdit;
        private IFields fields;
        private List<int> inputMapping;
        private List<int> overlayMapping;

        public IFields Fields
        {
            get
            {
                return this.fields;
            }
            private set
            {
                this.fields = value;
            }
        }

        public List<int> InputMapping
        {
            get
            {
                return this.inputMapping;
            }
            private set
            {
                this.inputMapping = value;
            }
        }

        public List<int> OverlayMapping
        {
            get
            {
                return this.overlayMapping;
            }
            private set
            {
                this.overlayMapping = value;
            }
        }
        
        /// <summary>
        /// maxFieldsCount only sets the initial capacity of the lists; more fields can still be
        /// added.
        /// </summary>
        public OutputFields(int maxFieldsCount)
        {
            this.Fields = new FieldsClass();
            this.fieldsEdit = (IFieldsEdit) this.Fields;
            this.InputMapping = new List<int>(maxFieldsCount);
            this.OverlayMapping = new List<int>(maxFieldsCount);
        }

        public void Add(IFieldEdit field, int inputFieldIndex, global::IxdaVan.SwitchOption? inputLayerType)
        {
            this.fieldsEdit.AddField(field);
            // A null layer type stores -1 in both maps.
            this.InputMapping.Add((inputLayerType == global::IxdaVan.SwitchOption.Input) ? inputFieldIndex : -1);
            this.OverlayMapping.Add((inputLayerType == global::IxdaVan.SwitchOption.Overlay) ? inputFieldIndex : -1);
        }
        
        public ReadOnlyCollection<string> CorrectFieldNames(OutputStorage outputStorage)
        {
            IFields correctedFields = this.Fields;
            // Fields is passed by ref, so the helper may return a different IFields, which is
            // stored below; the helper's name list is returned wrapped read-only.
            ReadOnlyCollection<string> result = global::IxdaVan.FieldHelpers.ValidateFieldNames(outputStorage.Workspace, outputStorage.TableType, ref correctedFields).AsReadOnly();
            this.Fields = correctedFields;
            return result;
        }
    }
}
