namespace SoldeVik.IxdaVan.Core.Geoprocessing {
	using ESRI.ArcGIS.Geodatabase;
	using ESRI.ArcGIS.Geoprocessing;
	using System.Diagnostics.CodeAnalysis;

    /// <summary>Geoprocessing field parameter custom control.</summary>
    public sealed class SoldeVikGPFieldParameter : SoldeVikGPParameterBase {
		/// <summary>Initializes a new instance of the <see cref="SoldeVikGPFieldParameter" /> class.</summary>
		public SoldeVikGPFieldParameter()
			: this(string.Empty, string.Empty) {
		}

        /// <summary>Initializes a new instance of the <see cref="SoldeVikGPFieldParameter" /> class.</summary>
        public SoldeVikGPFieldParameter(string name, string displayName)
			: this(name, displayName, esriGPParameterType.esriGPParameterTypeRequired) {
		}

        /// <summary>Initializes a new instance of the <see cref="SoldeVikGPFieldParameter" /> class.</summary>
        public SoldeVikGPFieldParameter(string name, string displayName, esriGPParameterType type)
			: this(name, displayName, type, esriGPParameterDirection.esriGPParameterDirectionInput) {
		}

        /// <summary>Initializes a new instance of the <see cref="SoldeVikGPFieldParameter" /> class.</summary>
        public SoldeVikGPFieldParameter(string name, string displayName, esriGPParameterType type, esriGPParameterDirection direction) : base(name, displayName){
			Domain = new GPFieldDomainClass();
			DataType = new FieldTypeClass();
			GpValue = new FieldClass();
			ParameterType = type;
			Direction = direction;
		}

        private IGPFieldDomain FieldDomain {
            get { return (IGPFieldDomain)Domain; }
        }

        #region Public Properties

        /// <summary>Gets or sets the selected field.</summary>
        public IField SelectedField {
			get {
				IGPValue gpValue = GpValue;
				return gpValue.IsEmpty() ? null : (IField)gpValue;
			}
			set { GpValue = (IGPValue)value; }
		}

        /// <summary>Gets or sets the selected field.</summary>
        public string SelectedFieldName {
			get {
				IGPValue gpValue = GpValue;
				if (gpValue != null){
					return gpValue.IsEmpty() ? null : gpValue.GetAsText();
				}
				return null;
			}
			set{
                var gpValue = GpValue;
                if (gpValue == null){
                    return;
                }
                if (string.IsNullOrWhiteSpace(value) == false){
                    SetAsText(ref gpValue, value);
                } else{
                    EmptyGpValue(ref gpValue);    
                }
                GpValue = gpValue;
            }
		}

        /// <summary>Gets the type.</summary>
        public esriFieldType this[int index] {
			get { return FieldDomain.get_Type(index); }
		}

		/// <summary>Gets the type count.</summary>
		public int TypeCount {
			get { return FieldDomain.Count; }
		}

		#endregion Public Properties

		/// <summary>Adds a filter.</summary>
		public void AddFilter(esriFieldType type) {
			FieldDomain.AddType(type);
		}

		/// <summary>Removes a filter.</summary>
		public void RemoveFilter(esriFieldType type) {
			FieldDomain.DeleteType(type);
		}

        /// <summary>
        /// Empties the GP value.
        /// </summary>
        /// <param name="gpValue">The gp value.</param>
        protected internal override void EmptyGpValue(ref IGPValue gpValue) {
            gpValue = new FieldClass();
        }

        /// <summary>
        /// Sets the GP value using a specified text representation.
        /// </summary>
        /// <param name="gpValue">The GP value.</param>
        /// <param name="text">The text representation of the GP value to be set.</param>
        protected internal override void SetAsText(ref IGPValue gpValue, string text){
            EmptyGpValue(ref gpValue);
            base.SetAsText(ref gpValue, text);
        }
    }
}
