/*
 * WCF service contract with two operations taking raw byte arrays: listing available versions and
 * activating.
 */
using System.ServiceModel;

namespace ObriNo.Licensing.Core
{
    [ServiceContract]
    public interface ILicenseActivator
    {
        [OperationContract]
        AvailableVersionInfo[] GetAvailableVersions(byte[] clientInfo);

        [OperationContract]
        ActivationInfo Activate(byte[] activationInfo);
    }
}
