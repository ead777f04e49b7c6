/*
 * Holds one coded-value entry (a code plus a description) for an owning domain view model and
 * keeps it in step with the underlying coded-value domain. Setting Code or Description writes
 * through to the domain at this entry's Index, but only when the owner is a coded-value domain and
 * the index is in bounds; the setter then re-validates. Validation records errors in Messages
 * under property-name keys, raises HasErrors and Error notifications, and asks the owner to raise
 * errors-changed for its entry collection view. Duplicate detection compares codes with the
 * domain's comparer across sibling entries, skipping empty codes and non-text codes outside the
 * owner's available range. The IEditableObject methods snapshot values on BeginEdit, restore them
 * through the setters on CancelEdit and re-validate on EndEdit.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using SoldeVik.Utils.Configurator;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.UI.Properties;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    /// <summary>
    /// A view model for <see cref="XtCodedValueEntry"/> objects.
    /// </summary>
    /// <remarks><note class="warning">This class and its property names are intended to be used only for WPF binding purpose.</note></remarks>
    [DebuggerDisplay("Index = {Index}, Code = {Code}, Description = {Description}")]
    public class XtCodedValueEntryViewModel : XtBaseVM, IEditableObject
    {
        #region Public Properties

        /// <summary>
        /// Returns a value indicating whether this object is currently being edited.
        /// </summary>
        /// <value><see langword="true"/> if this object is currently being edited; otherwise, <see langword="false"/>.</value>
        /// <remarks>
        /// Consumers typically call <see cref="IEditableObject.EndEdit"/> to apply the changes. However, the object can be reverted to its original values by calling <see cref="IEditableObject.CancelEdit"/>.
        /// </remarks>
        /// <seealso cref="IEditableObject"/>
        public bool IsBeingEdited
        {
            get { return this._isBeingEdited; }
        }

        /// <summary>
        /// Returns the associated <see cref="XtCodedValueDomain"/> object, if applicable.
        /// </summary>
        /// <value>The associated <see cref="XtCodedValueDomain"/> object.</value>
        protected XtCodedValueDomain Domain { get { return this.Owner != null && this.Owner.Type == XtDomainType.CodedValue ? this.Owner.Model as XtCodedValueDomain : null; } }

        /// <summary>
        /// Gets the (zero-based) index of this instance in the underlying collection.
        /// </summary>
        /// <value>
        /// The (zero-based) index of this instance in the underlying collection.
        /// </value>
        protected internal int Index { get; internal set; }

        /// <summary>
        /// Gets the associated <see cref="XtDomainViewModel"/> instance that owns this instance.
        /// </summary>
        /// <value>
        /// The associated <see cref="XtDomainViewModel"/> instance that owns this instance.
        /// </value>
        protected internal XtDomainViewModel Owner { get; internal set; }

        #endregion Public Properties

        #region IDataErrorInfo interface

        /// <summary>
        /// Gets the error message for the property with the given name.
        /// </summary>
        /// <value>The error message for the property. The default is <see cref="String.Empty"/>.</value>
        public string Error
        {
            get
            {
                // Joins the messages of every stored error, for Code, Description and the NewCode
                // key alike, one per line; with no errors the join yields an empty string.
                return String.Join(Environment.NewLine, this.Messages.GetErrors().Select(e => e.Message));
            }
        }

        #endregion IDataErrorInfo interface

        #region Code

        /// <summary>
        /// Gets or sets the Code of this coded value entry.
        /// </summary>
        /// <value>The Code of this coded value entry.</value>
        public object Code
        {
            get { return this._code; }
            set
            {
                // Without a coded-value domain the value is stored as given: isValid stays false,
                // so no conversion happens and nothing is written to a domain.
                XtCodedValueDomain codedValueDomain = this.Domain;
                bool isValid = false;

                if (codedValueDomain != null)
                {
                    object newValue;

                    // Conversion problems are recorded under the separate NewCode key, so a
                    // rejected value does not by itself change the Code error.
                    isValid = this.ValidateCode(value);

                    if (isValid)
                    {
                        // The result is not checked because ValidateCode has just confirmed that
                        // the same conversion succeeds; the converted form replaces value, so
                        // equality, storage and write-through all use the domain's type.
                        codedValueDomain.TryChangeType(value, out newValue);
                        value = newValue;
                    }
                }

                // Runs after conversion, so a value that converts to the stored code raises no
                // notifications and skips re-validation.
                if (Equals(this._code, value))
                    return;

                this.OnPropertyChanging(PropertyNames.Code);
                this._code = value;

                // isValid can only be true inside the domain null check, so codedValueDomain is
                // non-null whenever the index test runs. Index -1, set by the constructor, keeps a
                // detached entry from writing into the domain.
                if (isValid && this.Index >= 0 && this.Index < codedValueDomain.Count)
                    codedValueDomain.SetValue(this.Index, value);

                this.OnPropertyChanged(PropertyNames.Code);

                // Re-checks the stored code for emptiness, range and duplicates among siblings
                // after listeners have seen the change.
                this.ValidateCode();
            }
        }

        #endregion Code

        #region Description

        /// <summary>
        /// Gets or sets the Description of this coded value entry.
        /// </summary>
        /// <value>The Description of this coded value entry.</value>
        public string Description
        {
            get { return this._description; }
            set
            {
                // The comparison is ordinal, so a change in case alone counts as a change; two
                // nulls are equal and return early.
                if (String.Equals(this._description, value, StringComparison.Ordinal))
                    return;

                this.OnPropertyChanging(PropertyNames.Description);
                this._description = value;

                XtCodedValueDomain codedValueDomain = this.Domain;

                if (codedValueDomain != null)
                {
                    // As with Code, the write-through happens only for an index inside the
                    // domain's entries; a detached entry just keeps its own value.
                    if (this.Index >= 0 && this.Index < codedValueDomain.Count)
                        codedValueDomain.SetName(this.Index, value);
                }

                this.OnPropertyChanged(PropertyNames.Description);

                this.ValidateDescription();
            }
        }

        #endregion Description

        #region Validation

        ///<summary>Validates the Code.</summary>
        protected internal void ValidateForDuplicatedCodedValues(IEnumerable<XtCodedValueEntryViewModel> codedValueViewModels)
        {
            if (codedValueViewModels == null)
                throw new ArgumentNullException("codedValueViewModels");

            // An empty code is never reported as a duplicate; ValidateCode reports it as empty
            // instead.
            if (this.IsCodeEmpty())
                return;

            XtCodedValueDomain codedValueDomain = this.Domain;

            if (codedValueDomain == null)
                return;

            IComparer comparer = codedValueDomain.Comparer;

            object domainMin = this.Owner.AvailableMinimum;
            object domainMax = this.Owner.AvailableMaximum;

            bool isText = codedValueDomain.FieldType == XtFieldType.Text;

            // For text fields isOutOfRange starts false, so the && short-circuits and no range
            // comparison is made.
            bool isOutOfRange = !isText;

            // If a comparison throws, the assignment never happens and isOutOfRange keeps its
            // starting value, so a non-text code that cannot be compared is treated as out of
            // range.
            try
            {
                isOutOfRange = isOutOfRange && (comparer.Compare(this._code, domainMin) < 0 || comparer.Compare(this._code, domainMax) > 0);
            }
            catch { }

            // An out-of-range code is left to the range error from ValidateCode, and its siblings
            // are not marked.
            if (isOutOfRange)
                return;

            bool hasErrors = false, clearErrors = false;

            foreach (XtCodedValueEntryViewModel entryViewModel in codedValueViewModels)
            {
                if (ReferenceEquals(entryViewModel, this) || entryViewModel.IsCodeEmpty())
                    continue;

                bool isEntryOutOfRange = !isText;

                try
                {
                    // The same fallback applies to each sibling: a failed comparison leaves it out
                    // of range, so it is skipped.
                    isEntryOutOfRange = isEntryOutOfRange && (comparer.Compare(entryViewModel.Code, domainMin) < 0 || comparer.Compare(entryViewModel.Code, domainMax) > 0);
                }
                catch { }

                if (isEntryOutOfRange)
                    continue;

                // Siblings whose code differs under the domain comparer are skipped, so only true
                // matches go on to be flagged.
                if (ReferenceEquals(entryViewModel, this) || entryViewModel.IsCodeEmpty() || (comparer.Compare(this._code, entryViewModel.Code) != 0))
                    continue;

                if (!hasErrors)
                    hasErrors = true;

                // A sibling that already has a Code error keeps it unchanged and does not count as
                // a change needing an owner notification.
                if (entryViewModel.Messages.HasErrors(PropertyNames.Code))
                    continue;

                if (!clearErrors)
                    clearErrors = true;

                entryViewModel.Messages.SetErrors(PropertyNames.Code, Resources.XtDomainManager_DuplicatedCodeValue);
                entryViewModel.OnPropertyChanged(XtDomainViewModel.PropertyNames.HasErrors, XtCodedValueEntryViewModel.PropertyNames.Error);
            }

            // Updates this entry's own Code error only when it disagrees with the result. For
            // example, with a match and no error the duplicate message is set; with no match and
            // an existing error, passing null clears it.
            if (!((hasErrors == this.Messages.HasErrors(PropertyNames.Code))))
            {
                clearErrors = true;
                Messages.SetErrors(PropertyNames.Code, hasErrors ? Resources.XtDomainManager_DuplicatedCodeValue : null);

                this.OnPropertyChanged(XtDomainViewModel.PropertyNames.HasErrors, XtCodedValueEntryViewModel.PropertyNames.Error);
            }

            // The owner is notified once, after the loop, and only if some entry's errors were
            // changed.
            if (clearErrors)
                this.Owner.RaiseErrorsChanged(XtDomainViewModel.PropertyNames.EntryCollectionView);
        }

        /// <summary>
        /// Validates a new value for the Code.
        /// </summary>
        /// <param name="newValue">The value to validate.</param>
        /// <returns><see langword="true"/> if the value can be used as a code; otherwise, <see langword="false"/>.</returns>
        private bool ValidateCode(object newValue)
        {
            // Clearing first keeps errors from an earlier rejected value from affecting this
            // result.
            this.Messages.ClearErrors(NewCodeErrorKey);

            // A null value still goes on to the conversion check below, which may record a second
            // error under the same key.
            if (newValue == null)
                this.Messages.SetErrors(NewCodeErrorKey, Resources.XtDomainManager_EmptyRangeMaxValue);

            XtCodedValueDomain codedValueDomain = this.Domain;

            if (codedValueDomain != null)
            {
                object convertedValue;

                // Domain is non-null only when Owner is non-null, so reading the owner's available
                // range here cannot hit a null owner.
                if (!codedValueDomain.TryChangeType(newValue, out convertedValue))
                    this.Messages.SetErrors(NewCodeErrorKey, String.Format(Resources.XtDomainManager_RangeMaxValueOutOfRange, this.Owner.AvailableMinimum, this.Owner.AvailableMaximum));
            }

            this.OnPropertyChanged(XtDomainViewModel.PropertyNames.HasErrors, XtCodedValueEntryViewModel.PropertyNames.Error);

            if (this.Owner != null)
                this.Owner.RaiseErrorsChanged(XtDomainViewModel.PropertyNames.EntryCollectionView);

            // The result depends only on the NewCode key, so existing Code or Description errors
            // never block a new value.
            return !this.Messages.HasErrors(NewCodeErrorKey);
        }

        /// <summary>
        /// Validates the Code.
        /// </summary>
        protected virtual void ValidateCode()
        {
            // Holds the single error message for Code; it stays null when no problem is found and
            // is stored that way at the end.
            string code = null;

            // Emptiness is checked first, so an empty code gets only the empty-code message and no
            // range or duplicate check.
            if (this.IsCodeEmpty())
                code = Resources.XtDomainManager_EmptyCodeValue;
            else if (this.Owner != null)
            {
                XtCodedValueDomain codedValueDomain = this.Domain;

                if (codedValueDomain != null)
                {
                    IComparer comparer = codedValueDomain.Comparer;

                    object domainMin = this.Owner.AvailableMinimum;
                    object domainMax = this.Owner.AvailableMaximum;
                
                    bool isText = codedValueDomain.FieldType == XtFieldType.Text;

                    bool isOutOfRange = !isText;

                    try
                    {
                        // As in the duplicate check, a comparison that throws leaves a non-text
                        // code marked out of range.
                        isOutOfRange = isOutOfRange && (comparer.Compare(this._code, domainMin) < 0 || comparer.Compare(this._code, domainMax) > 0);
                    }
                    catch { }

                    if (isOutOfRange)
                        code = String.Format(Resources.XtDomainManager_CodeValueOutOfRange, domainMin, domainMax);
                    else
                    {
                        bool hasError = false;

                        // Groups the siblings that do not match this code, keyed by their code. If
                        // the comparer does not implement IEqualityComparer, the as cast yields
                        // null and the Hashtable falls back to default key equality.
                        Hashtable sortedCoded = new Hashtable(this.Owner.Entries.Count, comparer as IEqualityComparer);
 
                        foreach (XtCodedValueEntryViewModel entryViewModel in this.Owner.Entries)
                        {
                            if (ReferenceEquals(entryViewModel, this) || entryViewModel.IsCodeEmpty())
                                continue;

                            bool isEntryOutOfRange = !isText;

                            try
                            {
                                isEntryOutOfRange = isEntryOutOfRange && (comparer.Compare(entryViewModel.Code, domainMin) < 0 || comparer.Compare(entryViewModel.Code, domainMax) > 0);
                            }
                            catch { }

                            if (isEntryOutOfRange)
                                continue;

                            // Each sibling equal to this code gets the duplicate error and its own
                            // notifications; this entry gets the same message once.
                            if (comparer.Compare(this._code, entryViewModel.Code) == 0)
                            {
                                if (!hasError)
                                {
                                    hasError = true;
                                    code = Resources.XtDomainManager_DuplicatedCodeValue;
                                }

                                entryViewModel.Messages.SetErrors(PropertyNames.Code, Resources.XtDomainManager_DuplicatedCodeValue);
                                entryViewModel.OnPropertyChanged(XtDomainViewModel.PropertyNames.HasErrors, XtCodedValueEntryViewModel.PropertyNames.Error);
                            }
                            else
                            {
                                // Non-matching siblings are grouped by code so that siblings no
                                // longer duplicated can be found afterwards.
                                List<XtCodedValueEntryViewModel> mirrorMap = sortedCoded[entryViewModel.Code] as List<XtCodedValueEntryViewModel>;

                                if (mirrorMap == null)
                                    sortedCoded[entryViewModel.Code] = mirrorMap = new List<XtCodedValueEntryViewModel>();
                                
                                mirrorMap.Add(entryViewModel);
                            }
                        }

                        foreach (DictionaryEntry k in sortedCoded)
                        {
                            List<XtCodedValueEntryViewModel> mirrorMap = k.Value as List<XtCodedValueEntryViewModel>;

                            // Only a group holding exactly one entry that still has a Code error
                            // is cleared. For example, with A=1, B=1 and C=2, changing A to 3
                            // leaves B alone under 1, so B's duplicate error is removed. Two
                            // siblings that still share a code keep their errors.
                            if (mirrorMap.Count != 1 || !mirrorMap[0].Messages.HasErrors(PropertyNames.Code))
                                continue;

                            mirrorMap[0].Messages.ClearErrors(PropertyNames.Code);
                            mirrorMap[0].OnPropertyChanged(XtDomainViewModel.PropertyNames.HasErrors, XtCodedValueEntryViewModel.PropertyNames.Error);
                        }
                    }
                }
            }

            // Writes the result computed above, or null when none was found, under the Code key,
            // replacing any earlier duplicate flag on this entry.
            this.Messages.SetErrors(PropertyNames.Code, code);
            this.OnPropertyChanged(XtDomainViewModel.PropertyNames.HasErrors, XtCodedValueEntryViewModel.PropertyNames.Error);

            // Every validation path ends by asking the owner to refresh its entry collection view,
            // so the grid shows the new error state.
            if (Owner != null)
                this.Owner.RaiseErrorsChanged(XtDomainViewModel.PropertyNames.EntryCollectionView);
        }

        /// <summary>
        /// Validates the Description.
        /// </summary>
        protected virtual void ValidateDescription()
        {
            // A null or empty description is an error; whitespace alone passes, unlike the
            // whitespace rule for codes.
            this.Messages.SetErrors(PropertyNames.Description, String.IsNullOrEmpty(this.Description) ? Resources.XtDomainManager_EmptyCodeDescription : null);
            this.OnPropertyChanged(XtDomainViewModel.PropertyNames.HasErrors, XtCodedValueEntryViewModel.PropertyNames.Error);

            if (this.Owner != null)
                this.Owner.RaiseErrorsChanged(XtDomainViewModel.PropertyNames.EntryCollectionView);
        }

        #endregion Validation

        #region Helper Methods

        /// <summary>
        /// Verifies whether the Code is empty.
        /// </summary>
        /// <returns><see langword="true"/> if the code is empty; otherwise, <see langword="false"/></returns>
        protected internal bool IsCodeEmpty()
        {
            // A null code is always empty, whatever the field type.
            if (this._code == null)
                return true;

            // A non-string code counts as empty only for a text-field owner whose text form is
            // whitespace; for any other field type a value such as a number is never empty.
            if (!(this._code is string))
                return this.Owner != null && this.Owner.FieldType == XtFieldType.Text && String.IsNullOrWhiteSpace(Convert.ToString(this._code));

            return String.IsNullOrWhiteSpace((string)this._code);
        }

        #endregion Helper Methods

        #region Constructors

        public XtCodedValueEntryViewModel()
        {
            // Index -1 lies outside any domain range, so the setters do not write through until
            // the owner assigns a real index.
            this.Index = -1;
            // Owner is still null here, so the null code gets the empty-code error and no owner
            // notification is raised.
            this.ValidateCode();
            // The default description comes from a resource, so it fails validation only if that
            // resource string is empty.
            this.ValidateDescription();
        }

        #endregion

        #region nested classes
        /// <summary>
        /// Contains constants used as a trick to enable compile type checked XAML data bindings between this view model class and XAML view markup.
        /// </summary>
        public abstract class PropertyNames
        {
            /// <summary>Provides strongly typed and refactor friendly way to evaluate property names for <see cref="Code"/> property.</summary>
            public static readonly string Code = ReflectionUtils.GetPropertyName<XtCodedValueEntryViewModel, object>(r => r.Code);
            /// <summary>Provides strongly typed and refactor friendly way to evaluate property names for <see cref="Description"/> property.</summary>
            public static readonly string Description = ReflectionUtils.GetPropertyName<XtCodedValueEntryViewModel, string>(r => r.Description);
            /// <summary>Provides strongly typed and refactor friendly way to evaluate property names for <see cref="Error"/> property.</summary>
            public static readonly string Error = ReflectionUtils.GetPropertyName<XtCodedValueEntryViewModel, string>(r => r.Error);
        }
        #endregion

        #region IEditableObject

        void IEditableObject.BeginEdit()
        {
            // A repeated BeginEdit is ignored, so the snapshot from the first call is kept until
            // the edit ends or is cancelled.
            if (this._isBeingEdited)
                return;

            this._isBeingEdited = true;
            this._codeCached = this._code;
            this._descriptionCached = this._description;
            // ToList copies the current error lists, so later changes to Messages do not alter the
            // snapshot.
            this._codeErrorsCached = this.Messages.GetErrors(PropertyNames.Code).ToList();
            this._descriptionErrorsCached = this.Messages.GetErrors(PropertyNames.Description).ToList();
        }

        void IEditableObject.CancelEdit()
        {
            if (!this._isBeingEdited)
                return;

            // The flag is cleared before restoring so that the setters run as ordinary changes,
            // with conversion, write-through and validation.
            this._isBeingEdited = false;
            this.Code = this._codeCached;
            this._codeCached = null;

            // The cached error lists are not written back to Messages; after cancelling, the
            // errors are whatever the setters' validation produces.
            if (!this._codeErrorsCached.Any())
                this._codeErrorsCached = null;

            this.Description = this._descriptionCached;

            if (!this._descriptionErrorsCached.Any())
                this._descriptionErrorsCached = null;

            this._descriptionCached = null;
        }

        void IEditableObject.EndEdit()
        {
            if (!this._isBeingEdited)
                return;
            
            // Each call that ends an edit re-runs both validations, which refreshes duplicate
            // flags on siblings as well as on this entry.
            this._isBeingEdited = false;
            this._codeErrorsCached = null;
            this._codeCached = null;

            this.ValidateCode();

            this._descriptionErrorsCached = null;
            this._descriptionCached = null;

            this.ValidateDescription();
        }

        /// <summary>
        /// True between BeginEdit and the matching EndEdit or CancelEdit; it guards both against
        /// running without an open edit.
        /// </summary>
        private bool _isBeingEdited;
        private object _codeCached;
        private IEnumerable<XtViewModelMessage> _codeErrorsCached;
        private string _descriptionCached;
        private IEnumerable<XtViewModelMessage> _descriptionErrorsCached;

        #endregion IEditableObject

        #region fields

        /// <summary>
        /// A key kept apart from the Code property name, so errors about a rejected incoming value
        /// do not mix with errors about the stored code.
        /// </summary>
        private const string NewCodeErrorKey = "NewCode";

        /// <summary>
        /// Starts null, so a new entry is empty until a code is assigned and carries the empty-code
        /// error until then.
        /// </summary>
        private object _code;
        /// <summary>
        /// New entries start with the column display name as their description, so they pass the
        /// description check from the start.
        /// </summary>
        private string _description = Resources.XtDomainManager_CodedValuesDescriptionColumn_DisplayName;

        #endregion fields}
    }
}
