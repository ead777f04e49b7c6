/*
 * Wraps an IFields collection together with a list of field bridges built one per field in index
 * order. The indexer reads the list, while Count and the find methods read the underlying IFields.
 * The two stay aligned because Add appends to both and Clone rebuilds both together.
 */
using System;
using System.Collections.Generic;

using ESRI.ArcGIS.Geodatabase;

using SoldeVik.IxdaVan.Core;


namespace IxdaVan {
	internal sealed class FieldsBridge : IXtFieldsBridge {
		private IFields fields;

		private List<IXtFieldBridge> fieldBridges = new List<IXtFieldBridge>();

		protected FieldsBridge() {
		}

		public FieldsBridge(IFields sourceFields, Func<IField, IFieldInfo> fieldInfoProvider) {
			Initialize(sourceFields, fieldInfoProvider);
		}


		public FieldsBridge(IFields sourceFields, IFieldInfo[] fieldInfos) {
			Initialize(sourceFields, fieldInfos);
		}


		public FieldsBridge(IFields sourceFields) {
			Initialize(sourceFields, (Func<IField, IFieldInfo>)null);
		}


		public int Count {
			get {
				return fields.FieldCount;
			}
		}

		public int Find(string name) {
			return fields.FindField(name);
		}

		public int FindByAliasName(string name) {
			return fields.FindFieldByAliasName(name);
		}

		public IXtFieldBridge this[int index] {
			get {
				return fieldBridges[index];
			}
		}

		public object OriginalObject {
			get {
				return fields;
			}
		}

		private void Initialize(IFields sourceFields, Func<IField, IFieldInfo> fieldInfoProvider = null) {
			if (sourceFields == null) {
				throw new ArgumentNullException(StringLookup.GetMessage("", 59694));
			}

			fields = sourceFields;
			int i = 0;
			while (true) {
				if (i >= fields.FieldCount) {
					return;
				}

				IField f = fields.get_Field(i);

				// With no provider every bridge gets null field info.
				IFieldInfo g = fieldInfoProvider?.Invoke(f);

				fieldBridges.Add(new FieldBridge(f, g));
				i++;
			}
		}

		/// <summary>
		/// The array is read by field position, so it needs at least as many entries as there are
		/// fields; fieldInfos[2] pairs with field 2.
		/// </summary>
		private void Initialize(IFields sourceFields, IFieldInfo[] fieldInfos) {
			if (sourceFields == null) {
				throw new ArgumentNullException(StringLookup.GetMessage("", 59694));
			}

			fields = sourceFields;
			int i = 0;

			while (true) {
				int e = fields.FieldCount;
				if (i >= e) {
					break;
				}

				IField f = fields.get_Field(i);

				IFieldInfo g = fieldInfos[i];

				fieldBridges.Add(new FieldBridge(f, g));
				i++;
			}
		}

		public void Add(IXtFieldBridge field) {
			((IFieldsEdit)fields).AddField((IField)field.OriginalObject);
			fieldBridges.Add(field);
		}


		/// <summary>
		/// Copies each field bridge through Clone with no options and collects the copied fields
		/// into a new FieldsClass, so the result holds its own field objects.
		/// </summary>
		public IXtFieldsBridge Clone() {
			var iXtFieldsBridge = new FieldsBridge();

			IFieldsEdit iFieldsEdit = new FieldsClass();

			for (int i = 0; i < fieldBridges.Count; i++) {
				IXtFieldBridge clonedField = fieldBridges[i].Clone(null);
				iFieldsEdit.AddField(clonedField.OriginalObject as IField);
				iXtFieldsBridge.fieldBridges.Add(clonedField);
			}

			iXtFieldsBridge.fields = iFieldsEdit;

			return iXtFieldsBridge;
		}
	}

}
