/*
 * Carries the general identification fields of a service as an AbstractData item: abstract,
 * purpose, service type, version list and access properties.
 */
namespace Metadata.Standards.NAP.AL
{
    using Metadata.Standards.NAP.General;
    using MetadataEditor.Common.AL.Data;
    using System;
    using System.Collections.Generic;

    [Serializable]
    public class GeneralServiceIdentificationData : AbstractData
    {
        #region Private Fields

        private NapString _abstract;
        private NapString _purpose;
        private GenericName _serviceType;
        private List<NapString> _serviceTypeVersion;
        private MD_StandardOrderProcess _accessProperties;

        #endregion Private Fields

        #region Constructors

        /// <summary>
        /// Gives every field a non-null starting value, so editors and writers can read them
        /// without checks: both texts are converted from an empty string, the version list starts
        /// empty and the access properties get a fresh MD_StandardOrderProcess.
        /// </summary>
        public GeneralServiceIdentificationData()
        {
            this._abstract = (NapString)string.Empty;
            this._purpose = (NapString)string.Empty;
            // ServiceType is declared as GenericName but starts as a LocalName, which the language
            // only allows if LocalName derives from GenericName; the setter also accepts any other
            // GenericName subtype.
            this._serviceType = new LocalName();
            this._serviceTypeVersion = new List<NapString>();
            this._accessProperties = new MD_StandardOrderProcess();
        }

        #endregion Constructors

        #region Public Properties

        public NapString Abstract
        {
            get { return _abstract; }
            set { _abstract = value; }
        }

        public NapString Purpose
        {
            get { return _purpose; }
            set { _purpose = value; }
        }

        public GenericName ServiceType
        {
            get { return _serviceType; }
            set { _serviceType = value; }
        }

        public List<NapString> ServiceTypeVersion
        {
            get { return _serviceTypeVersion; }
            set { _serviceTypeVersion = value; }
        }

        public MD_StandardOrderProcess AccessProperties
        {
            get { return _accessProperties; }
            set { _accessProperties = value; }
        }

        #endregion Public Properties
    }
}
