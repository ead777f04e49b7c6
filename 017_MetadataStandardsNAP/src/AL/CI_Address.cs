/*
 * Holds a postal address and a list of email addresses as plain settable properties, with no
 * checks or logic. It is a mutable data holder that CI_Contact references through its Address
 * property.
 */
using System.Collections.Generic;
using System;
using Metadata.Standards.NAP.General;

namespace Metadata.Standards.NAP.AL
{
    [Serializable]
    public class CI_Address
    {
        NapString _deliveryPoint;
        NapString _city;
        NapString _administrativeArea;
        NapString _postalCode;
        NapString _country;
        /// <summary>
        /// This is the only field given a starting value, so a new address exposes an empty list
        /// rather than null. The setter below can still replace it with null.
        /// </summary>
        List<NapString> _electronicMailAddress = new List<NapString>();

        public NapString DeliveryPoint
        {
            get { return _deliveryPoint; }
            set { _deliveryPoint = value; }
        }
        public NapString City
        {
            get { return _city; }
            set { _city = value; }
        }
        public NapString AdministrativeArea
        {
            get { return _administrativeArea; }
            set { _administrativeArea = value; }
        }
        public NapString PostalCode
        {
            get { return _postalCode; }
            set { _postalCode = value; }
        }
        public NapString Country
        {
            get { return _country; }
            set { _country = value; }
        }
        public List<NapString> ElectronicMailAddress
        {
            get { return _electronicMailAddress; }
            set { _electronicMailAddress = value; }
        }
    }
}
