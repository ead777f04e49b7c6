using System;


using System.Diagnostics;

using System.Linq;



using System.Net.Sockets;

using App.Holders;



namespace ObriNo.Licensing.Core

{
    /// <summary>

    /// This object represents a specific license installed in the protection

    /// </summary>

    public partial class License : IDisposable

    {

        /// <summary>
        /// This address is in the IPv4 multicast range, and every instance that should spot
        /// duplicates must join this same group.
        /// </summary>
        private const string MULTICAST_ADDRESS = "225.6.7.8";

        /// <summary>
        /// Used together with the group above; a peer listening on a different port never sees
        /// these announcements.
        /// </summary>
        private const int MULTICAST_PORT = 7410;



        /// <summary>

        /// The information about the license

        /// </summary>

        private ILicenseEntry inf;

        /// <summary>

        /// The protection of the license

        /// </summary>

        private ProtectionPublic m_prt;

        /// <summary>

        /// The state of the license

        /// </summary>

        private LicenseState state;

        /// <summary>

        /// Handler to be called when a license that already exists is trying to register in the LicenseServer

        /// </summary>

        private DuplicateLicenseHandler handler;

        /// <summary>

        /// Timer helper

        /// </summary>

        private System.Threading.Timer timer;

        /// <summary>

        /// A thread for listening to notifications from the LicenseServer

        /// </summary>

        private System.Threading.Thread listenThread;

        /// <summary>

        /// A flag to control when to finish the listening

        /// </summary>

        private bool end;

        /// <summary>

        /// The Global unique id of the License

        /// </summary>

public Guid GlobalId { get; }

        /// <summary>
        /// Looks up a license field by numeric id; the result is untyped, so callers must cast it.
        /// </summary>
        public object this[int id] { [DebuggerHidden] get { try { return inf.GetAttribute(id); } catch { return null; } } }

        public string User { [DebuggerHidden] get; }

        public DateTime? ExpirationDate { [DebuggerHidden] get; }

        public int? MaxActivations { [DebuggerHidden] get; }

        public int? DayLimit { [DebuggerHidden] get; }

        public DateTime? CreationDate { [DebuggerHidden] get; }

        public DateTime? ActivationDate { [DebuggerHidden] get; }

        public int? ActivationLimit { [DebuggerHidden] get; }

        public string Product { [DebuggerHidden] get; }

        public LicenseType Type { get; }

        public string Company { [DebuggerHidden] get; }

        public bool UseExpirationDate { [DebuggerHidden] get; }

        public int? HostID { [DebuggerHidden] get; }

        public bool NeedHostID { [DebuggerHidden] get; }

        /// <summary>
        /// Nullable like the other limits, so callers must handle a missing value before doing date
        /// arithmetic.
        /// </summary>
        public TimeSpan? DaysLeft { [DebuggerHidden] get; }

        public bool Expired { get; }

        public LicenseState State { get; }

        public event DuplicateLicenseHandler DuplicateLicense;



        public string LicenseCode { get; }

        /// <summary>
        /// Ends the listening for duplicate licenses and stops the timer.
        /// </summary>
        public void Dispose()
        {
            end = true;
            if (timer != null)
                timer.Dispose();
        }

    }

}
