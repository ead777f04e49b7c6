using System;
using System.Collections.Generic;
using System.Linq;
using SoldeVik.IxdaVan.Core.Validation;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    /// <summary>
    /// A helper class that enables the <see cref="XtViewModel"/> and related types to keep track of informational, warning, and error messages associated with their properties.
    /// </summary>
    public sealed class XtViewModelMessages
    {
        private readonly IXtNotifyDataErrors _notifyDataErrors;
        private readonly Dictionary<string, ICollection<XtViewModelMessage>> _messages = new Dictionary<string, ICollection<XtViewModelMessage>>();

        /// <summary>
        /// Initializes a new instance of the <see cref="XtViewModelMessages"/> class.
        /// </summary>
        /// <param name="notifyDataErrors">The <see cref="IXtNotifyDataErrors"/> type to be notified when errors are added or changed.</param>
        public XtViewModelMessages(IXtNotifyDataErrors notifyDataErrors)
        {
            _notifyDataErrors = notifyDataErrors;
        }

        #region Queries

        /// <summary>
        /// Gets a value indicating whether the current instance has messages for the specified <paramref name="propertyName"/>.
        /// </summary>
        /// <param name="propertyName">A valid <see cref="String"/> reference that represents the property name to check for messages for.</param>
        /// <returns><c>true</c> if the current instance has messages for the specified <paramref name="propertyName"/>; otherwise <c>false</c>.</returns>
        public bool HasMessages(string propertyName)
        {
            if (propertyName == null) throw new ArgumentNullException("propertyName");
            if (String.IsNullOrEmpty(propertyName)) throw new ArgumentException("propertyName cannot be null or empty.", "propertyName");

            return GetMessages(propertyName).Any();
        }

        /// <summary>
        /// Gets a value indicating whether the current instance has messages.
        /// </summary>
        /// <returns><c>true</c> if the current instance has informational, errors, and/or warnings; otherwise <c>false</c>.</returns>
        public bool HasMessages()
        {
            return GetMessages().Any();
        }

        /// <summary>
        /// Gets a value indicating whether the current instance has errors for the specified <paramref name="propertyName"/>.
        /// </summary>
        /// <param name="propertyName">A valid <see cref="String"/> reference that represents the property name to check for errors for.</param>
        /// <returns><c>true</c> if the current instance has errors for the specified <paramref name="propertyName"/>; otherwise <c>false</c>.</returns>
        public bool HasErrors(string propertyName)
        {
            if (propertyName == null) throw new ArgumentNullException("propertyName");
            if (String.IsNullOrEmpty(propertyName)) throw new ArgumentException("propertyName cannot be null or empty.", "propertyName");

            return GetErrors(propertyName).Any();
        }

        /// <summary>
        /// Gets a value indicating whether the current instance has errors.
        /// </summary>
        /// <returns><c>true</c> if the current instance has errors; otherwise <c>false</c>.</returns>
        public bool HasErrors()
        {
            return GetErrors().Any();
        }

        /// <summary>
        /// Gets a value indicating whether the current instance has warnings for the specified <paramref name="propertyName"/>.
        /// </summary>
        /// <param name="propertyName">A valid <see cref="String"/> reference that represents the property name to check for warnings for.</param>
        /// <returns><c>true</c> if the current instance has warnings for the specified <paramref name="propertyName"/>; otherwise <c>false</c>.</returns>
        public bool HasWarnings(string propertyName)
        {
            if (propertyName == null) throw new ArgumentNullException("propertyName");
            if (String.IsNullOrEmpty(propertyName)) throw new ArgumentException("propertyName cannot be null or empty.", "propertyName");

            return GetWarnings(propertyName).Any();
        }

        /// <summary>
        /// Gets a value indicating whether the current instance has warnings.
        /// </summary>
        /// <returns><c>true</c> if the current instance has warnings; otherwise <c>false</c>.</returns>
        public bool HasWarnings()
        {
            return GetWarnings().Any();
        }

        /// <summary>
        /// Gets a value indicating whether the current instance has informational messages for the specified <paramref name="propertyName"/>.
        /// </summary>
        /// <param name="propertyName">A valid <see cref="String"/> reference that represents the property name to check for informational messages for.</param>
        /// <returns><c>true</c> if the current instance has informational messages for the specified <paramref name="propertyName"/>; otherwise <c>false</c>.</returns>
        public bool HasInfo(string propertyName)
        {
            if (propertyName == null) throw new ArgumentNullException("propertyName");
            if (String.IsNullOrEmpty(propertyName)) throw new ArgumentException("propertyName cannot be null or empty.", "propertyName");

            return GetInfo(propertyName).Any();
        }

        /// <summary>
        /// Gets a value indicating whether the current instance has informational messages.
        /// </summary>
        /// <returns><c>true</c> if the current instance has informational messages; otherwise <c>false</c>.</returns>
        public bool HasInfo()
        {
            return GetInfo().Any();
        }

        /// <summary>
        /// Gets all messages for the specified <paramref name="propertyName"/>.
        /// </summary>
        /// <param name="propertyName">A valid <see cref="String"/> reference that represents the property name to get messages for.</param>
        /// <returns>An <see cref="IEnumerable{T}"/>> of type <see cref="XtViewModelMessage"/> that contains the messages for the specified <paramref name="propertyName"/>.</returns>
        public IEnumerable<XtViewModelMessage> GetMessages(string propertyName)
        {
            if (propertyName == null) throw new ArgumentNullException("propertyName");
            if (String.IsNullOrEmpty(propertyName)) throw new ArgumentException("propertyName cannot be null or empty.", "propertyName");

            ICollection<XtViewModelMessage> messages;
            return _messages.TryGetValue(propertyName, out messages) ? messages : Enumerable.Empty<XtViewModelMessage>();
        }

        /// <summary>
        /// Gets all messages.
        /// </summary>
        /// <returns>An <see cref="IEnumerable{T}"/> of type <see cref="XtViewModelMessage"/> that contains the messages.</returns>
        public IEnumerable<XtViewModelMessage> GetMessages()
        {
            return _messages.SelectMany(kv => kv.Value);
        }

        /// <summary>
        /// Gets the error messages for the specified <paramref name="propertyName"/>.
        /// </summary>
        /// <param name="propertyName">A valid <see cref="String"/> reference that represents the property name to get error messages for.</param>
        /// <returns>An <see cref="IEnumerable{T}"/>> of type <see cref="XtViewModelMessage"/> that contains the error messages for the specified <paramref name="propertyName"/>.</returns>
        public IEnumerable<XtViewModelMessage> GetErrors(string propertyName)
        {
            return GetMessages(propertyName, XtViewModelMessageSeverity.Error);
        }

        /// <summary>
        /// Gets the error messages.
        /// </summary>
        /// <returns>An <see cref="IEnumerable{T}"/> of type <see cref="XtViewModelMessage"/> that contains the error messages.</returns>
        public IEnumerable<XtViewModelMessage> GetErrors()
        {
            return GetMessages(XtViewModelMessageSeverity.Error);
        }

        /// <summary>
        /// Gets the warning messages for the specified <paramref name="propertyName"/>.
        /// </summary>
        /// <param name="propertyName">A valid <see cref="String"/> reference that represents the property name to get warning messages for.</param>
        /// <returns>An <see cref="IEnumerable{T}"/>> of type <see cref="XtViewModelMessage"/> that contains the warning messages for the specified <paramref name="propertyName"/>.</returns>
        public IEnumerable<XtViewModelMessage> GetWarnings(string propertyName)
        {
            return GetMessages(propertyName, XtViewModelMessageSeverity.Warning);
        }

        /// <summary>
        /// Gets the warning messages.
        /// </summary>
        /// <returns>An <see cref="IEnumerable{T}"/> of type <see cref="XtViewModelMessage"/> that contains the warning messages.</returns>
        public IEnumerable<XtViewModelMessage> GetWarnings()
        {
            return GetMessages(XtViewModelMessageSeverity.Warning);
        }

        /// <summary>
        /// Gets the informational messages for the specified <paramref name="propertyName"/>.
        /// </summary>
        /// <param name="propertyName">A valid <see cref="String"/> reference that represents the property name to get informational messages for.</param>
        /// <returns>An <see cref="IEnumerable{T}"/>> of type <see cref="XtViewModelMessage"/> that contains the informational messages for the specified <paramref name="propertyName"/>.</returns>
        public IEnumerable<XtViewModelMessage> GetInfo(string propertyName)
        {
            return GetMessages(propertyName, XtViewModelMessageSeverity.Info);
        }

        /// <summary>
        /// Gets the informational messages.
        /// </summary>
        /// <returns>An <see cref="IEnumerable{T}"/> of type <see cref="XtViewModelMessage"/> that contains the informational messages.</returns>
        public IEnumerable<XtViewModelMessage> GetInfo()
        {
            return GetMessages(XtViewModelMessageSeverity.Info);
        }
        #endregion


        #region Settors
        /// <summary>
        /// Sets one or more error messages for the specified <paramref name="propertyName"/>.
        /// </summary>
        /// <param name="propertyName">A valid <see cref="String"/> reference that represents the property name to set errors for.</param>
        /// <param name="messages">An array of <see cref="string"/> references representing the error messages.</param>
        /// <remarks>A successful call to this method will raise a <see cref="INotifyDataErrorInfo.ErrorsChanged"/> event for the <paramref name="propertyName"/>.</remarks>
        public void SetErrors(string propertyName, IEnumerable<string> messages)
        {
            SetMessages(propertyName, messages, XtViewModelMessageSeverity.Error);
        }

        /// <summary>
        /// Sets one or more error messages for the specified <paramref name="propertyName"/>.
        /// </summary>
        /// <param name="propertyName">A valid <see cref="String"/> reference that represents the property name to set errors for.</param>
        /// <param name="messages">An array of <see cref="string"/> references representing the error messages.</param>
        /// <remarks>A successful call to this method will raise a <see cref="INotifyDataErrorInfo.ErrorsChanged"/> event for the <paramref name="propertyName"/>.</remarks>
        public void SetErrors(string propertyName, params string[] messages)
        {
            SetMessages(propertyName, messages, XtViewModelMessageSeverity.Error);
        }

        /// <summary>
        /// Sets one or more warning messages for the specified <paramref name="propertyName"/>.
        /// </summary>
        /// <param name="propertyName">A valid <see cref="String"/> reference that represents the property name to set warnings for.</param>
        /// <param name="messages">An array of <see cref="string"/> references representing the warning messages.</param>        
        /// <remarks>A successful call to this method will raise a <see cref="INotifyDataErrorInfo.ErrorsChanged"/> event for the <paramref name="propertyName"/>.</remarks>
        public void SetWarnings(string propertyName, IEnumerable<string> messages)
        {
            SetMessages(propertyName, messages, XtViewModelMessageSeverity.Warning);
        }

        /// <summary>
        /// Sets one or more warning messages for the specified <paramref name="propertyName"/>.
        /// </summary>
        /// <param name="propertyName">A valid <see cref="String"/> reference that represents the property name to set warnings for.</param>
        /// <param name="messages">An array of <see cref="string"/> references representing the warning messages.</param>        
        /// <remarks>A successful call to this method will raise a <see cref="INotifyDataErrorInfo.ErrorsChanged"/> event for the <paramref name="propertyName"/>.</remarks>
        public void SetWarnings(string propertyName, params string[] messages)
        {
            SetMessages(propertyName, messages, XtViewModelMessageSeverity.Warning);
        }

        /// <summary>
        /// Sets one or more informational messages for the specified <paramref name="propertyName"/>.
        /// </summary>
        /// <param name="propertyName">A valid <see cref="String"/> reference that represents the property name to set information for.</param>
        /// <param name="messages">An array of <see cref="string"/> references representing the informational messages.</param>        
        /// <remarks>A successful call to this method will raise a <see cref="INotifyDataErrorInfo.ErrorsChanged"/> event for the <paramref name="propertyName"/>.</remarks>
        public void SetInfo(string propertyName, IEnumerable<string> messages)
        {
            SetMessages(propertyName, messages, XtViewModelMessageSeverity.Info);
        }

        /// <summary>
        /// Sets one or more informational messages for the specified <paramref name="propertyName"/>.
        /// </summary>
        /// <param name="propertyName">A valid <see cref="String"/> reference that represents the property name to set information for.</param>
        /// <param name="messages">An array of <see cref="string"/> references representing the informational messages.</param>        
        /// <remarks>A successful call to this method will raise a <see cref="INotifyDataErrorInfo.ErrorsChanged"/> event for the <paramref name="propertyName"/>.</remarks>
        public void SetInfo(string propertyName, params string[] messages)
        {
            SetMessages(propertyName, messages, XtViewModelMessageSeverity.Info);
        }
        #endregion

        #region Clear methods
        /// <summary>
        /// Clears the errors for the specified <paramref name="propertyName"/>.
        /// </summary>
        /// <param name="propertyName">A valid <see cref="String"/> reference that represents the property name to clear errors for.</param>
        /// <remarks>A successful call to this method will raise a <see cref="INotifyDataErrorInfo.ErrorsChanged"/> event for the <paramref name="propertyName"/>.</remarks>
        public void ClearErrors(string propertyName)
        {
            SetErrors(propertyName, (string[])null);
        }

        /// <summary>
        /// Clears the warnings for the specified <paramref name="propertyName"/>.
        /// </summary>
        /// <param name="propertyName">A valid <see cref="String"/> reference that represents the property name to clear warnings for.</param>
        /// <remarks>A successful call to this method will raise a <see cref="INotifyDataErrorInfo.ErrorsChanged"/> event for the <paramref name="propertyName"/>.</remarks>
        public void ClearWarnings(string propertyName)
        {
            SetWarnings(propertyName, (string[])null);
        }

        /// <summary>
        /// Clears the informational messages for the specified <paramref name="propertyName"/>.
        /// </summary>
        /// <param name="propertyName">A valid <see cref="String"/> reference that represents the property name to clear informational messages for.</param>
        /// <remarks>A successful call to this method will raise a <see cref="INotifyDataErrorInfo.ErrorsChanged"/> event for the <paramref name="propertyName"/>.</remarks>
        public void ClearInfo(string propertyName)
        {
            SetInfo(propertyName, (string[])null);
        }

        /// <summary>
        /// Clears all information, warning, and error messages that the current instance has.
        /// </summary>
        /// <remarks>A successful call to this method will raise a <see cref="INotifyDataErrorInfo.ErrorsChanged"/> event with an empty string as the property name.</remarks>
        public void Clear()
        {
            _messages.Clear();

            if (_notifyDataErrors != null)
            {
                _notifyDataErrors.OnErrorsChanged(String.Empty);
            }
        }
        #endregion

        public void SetMessages(string propertyName, IXtValidationResult validationResult)
        {
            SetErrors(propertyName, validationResult != null ? validationResult.Errors : null);
            SetWarnings(propertyName, validationResult != null ? validationResult.Warnings : null);
        }

        #region Private helper methods 
        private IEnumerable<XtViewModelMessage> GetMessages(string propertyName, XtViewModelMessageSeverity severity)
        {
            if (propertyName == null) throw new ArgumentNullException("propertyName");
            if (String.IsNullOrEmpty(propertyName)) throw new ArgumentException("propertyName cannot be null or empty.", "propertyName");

            ICollection<XtViewModelMessage> messages;
            return _messages.TryGetValue(propertyName, out messages) ? messages.Where(m => m.Severity == severity) : Enumerable.Empty<XtViewModelMessage>();
        }

        private IEnumerable<XtViewModelMessage> GetMessages(XtViewModelMessageSeverity severity)
        {
            return _messages.SelectMany(kv => kv.Value).Where(m => m.Severity == severity);
        }

        private void SetMessages(string propertyName, IEnumerable<string> messages, XtViewModelMessageSeverity severity)
        {
            if (propertyName == null) throw new ArgumentNullException("propertyName");
            if (String.IsNullOrEmpty(propertyName)) throw new ArgumentException("propertyName cannot be null or empty.", "propertyName");

            //all existing information, errors and warnings, minus the severity we are updating
            ICollection<XtViewModelMessage> viewModelMessages;
            if (!_messages.TryGetValue(propertyName, out viewModelMessages))
            {
                viewModelMessages = new List<XtViewModelMessage>();
            }
            
            var updatedMessages = viewModelMessages.Where(m => m.Severity != severity).ToList();
            var needsUpdating = updatedMessages.Count != viewModelMessages.Count;

            //only add a new message if it is non-empty
            foreach (var message in (messages ?? Enumerable.Empty<string>()).Where(m => !String.IsNullOrWhiteSpace(m)))
            {
                updatedMessages.Add(new XtViewModelMessage(message, severity));
                needsUpdating = true;
            }

            if (updatedMessages.Any())
            {
                _messages[propertyName] = updatedMessages;
            }
            else
            {
                _messages.Remove(propertyName);
            }

            //notify listeners when messages changed
            if (needsUpdating)
            {
                if (_notifyDataErrors != null)
                {
                    _notifyDataErrors.OnErrorsChanged(propertyName);
                }
            }
        }
        #endregion
    }

}
