/*
 * Presents a fields bridge as an indexable, enumerable collection of field wrappers and caches one
 * XtField per position, so repeated lookups of an index return the same instance. The cache list
 * is sized to the bridge at construction and grows with every Add, keeping it the same length as
 * the bridge.
 */
using System.Collections.Generic;

namespace SoldeVik.IxdaVan.Core {
	public class XtFields : IXtFields {
		public XtFields( IXtFieldsBridge fieldsBridge ) {
			Bridge = fieldsBridge;
			// Filled with nulls, one slot per existing bridge field; the indexer creates wrappers
			// on first access.
			_managedFields = new List<IXtField>(new IXtField[fieldsBridge.Count]);
		}
		
		public IXtFieldsBridge Bridge { get; }

		public int Count {
			get { return Bridge.Count; }
		}
		public IXtField this[ int index ] {
			get {
				if(index<0 || index>=Count)
					throw new System.ArgumentOutOfRangeException();
				IXtField field = _managedFields[index];
				if(field==null) {
					_managedFields[index] = field = new XtField(Bridge[index]);
				}
				return field;
			}
		}
		public IXtField this[ string name ] {
			get {
				int num = Find(name);
				// A negative Find result means no match and gives null instead of throwing.
				return num>=0 ? this[num] : null;
			}
		}

		public int Find( string name ) {
			return Bridge.Find(name);
		}

		public int FindByAliasName( string name ) {
			return Bridge.FindByAliasName(name);
		}

		public IEnumerator<IXtField> GetEnumerator() {
			for(int index=0; index<Count; ++index)
				yield return this[index];
		}
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
			return GetEnumerator();
		}

		public IXtFields Clone() {
			// The clone starts with its own empty cache, so it never returns this collection's
			// wrappers.
			return new XtFields(Bridge.Clone());
		}

		public void Add( IEnumerable<IXtField> fields ) {
			foreach(var field in fields)
				Add(field);
		}

		public void Add( IXtField field ) {
			// Both appends happen together so cache index i keeps matching bridge index i; the
			// caller's wrapper is stored as given, and the indexer later returns that same object.
			Bridge.Add(field.Bridge);
			_managedFields.Add(field);
		}

		public IEnumerable<XtFieldValidationResult> Validate( IXtWorkspace validateWorkspace, IXtWorkspace inputWorkspace = null, int existingFieldsCount = 0, IXtFieldsCustomValidator customValidator = null, XtFieldsValidator.Options options = null ) {
			return XtFieldsValidator.Validate(this, validateWorkspace, inputWorkspace, existingFieldsCount, customValidator, options);
		}

		readonly List<IXtField> _managedFields;
	}
}
