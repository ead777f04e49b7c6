/*
 * Describes an online resource by its link, protocol, application profile, name, description and
 * function code, stored in fields and exposed through plain get/set properties; CI_Contact refers
 * to one through OnlineResource.
 */
using System;
using Metadata.Standards.NAP.General;

namespace Metadata.Standards.NAP.AL
{
    [Serializable]
    public class CI_OnlineResource
    {
        /// <summary>
        /// No field here has an initializer, so each keeps its type's default until a setter runs.
        /// </summary>
        URL _linkage;
        NapString _protocol;
        NapString _applicationProfile;
        NapString _name;
        NapString _description;
        CI_OnLineFunctionCode _function;

        public URL Linkage
        {
            get { return _linkage; }
            set { _linkage = value; }
        }

        public NapString Protocol
        {
            get { return _protocol; }
            set { _protocol = value; }
        }

        public NapString ApplicationProfile
        {
            get { return _applicationProfile; }
            set { _applicationProfile = value; }
        }

        public NapString Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public NapString Description
        {
            get { return _description; }
            set { _description = value; }
        }

        public CI_OnLineFunctionCode Function
        {
            get { return _function; }
            set { _function = value; }
        }
    }
}
