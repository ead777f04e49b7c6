using System;

namespace SoldeVik.MultipleLayouts.Events
{
    /// <summary>
    /// Dispose comes from IDisposable while Release is declared separately, so implementers must
    /// define both.
    /// </summary>
    public interface IEventManager : IDisposable
    {
        /// <summary>
        /// Suspends the firing of events until Resume method is called.
        /// </summary>
        void Suspend();

        /// <summary>
        /// Whether or not the firing of events has been suspended with the Suspend method.
        /// </summary>
        bool IsSuspended { get; }

        /// <summary>
        /// Resumes the firing of events after Suspend has been called.
        /// </summary>
        void Resume();

        /// <summary>
        /// Releases all the resources used by the event manager, including any events that are not hooked via the EventManager. 
        /// </summary>
        void Release();
    }
}
