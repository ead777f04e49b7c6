/*
 * Base class for types that attach handlers to one replaceable event source. Subclasses supply
 * WireEvents and UnwireEvents, and this class decides when each runs. ChangeEventSource unwires
 * and clears the previous source before storing the new one, and wires it only when not suspended.
 * Suspend and Resume toggle wiring without dropping the source. Disposal or finalization releases
 * the source once.
 */
using System;
using App.Documents;

namespace SoldeVik.MultipleLayouts.Events
{
  public abstract class EventManager<TEventSource> : IEventManager, IDisposable where TEventSource : class
  { 
    private bool isSuspended;
    private bool isDisposed;
    private TEventSource currentEventSource;

    public bool IsSuspended
    {
      get
      {
        return isSuspended;
      }
      private set
      {
        isSuspended = value;
      }
    }

    protected bool IsDisposed
    {
      get
      {
        return isDisposed;
      }
      private set
      {
        isDisposed = value;
      }
    }

    protected TEventSource EventSource
    {
      get
      {
        return currentEventSource;
      }
      private set
      {
        currentEventSource = value;
      }
    }

    protected EventManager()
    {
    }

    public void ChangeEventSource(TEventSource eventSource)
    {
      if (eventSource == null)
      {
        throw new ArgumentNullException(StartupLoader.GetSharedString(15496));
      }
      Release();
      EventSource = eventSource;
      if (!IsSuspended)
      {
        WireEvents();
      }
    }

    /// <summary>
    /// This calls UnwireEvents even when no source is held, for example on a second Release or on
    /// Suspend before any source is set. Overrides of UnwireEvents must therefore handle a null
    /// EventSource.
    /// </summary>
    public virtual void Release()
    {
      UnwireEvents();
      EventSource = default(TEventSource);
    }

    public void Resume()
    {
      if (!IsSuspended)
      {
        throw new InvalidOperationException();
      }
      IsSuspended = false;
      WireEvents();
    }

    public void Suspend()
    {
      IsSuspended = true;
      UnwireEvents();
    }

    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing)
    {
      if (!IsDisposed)
      {
        Release();
        IsDisposed = true;
      }
    }

    protected abstract void WireEvents();

    protected abstract void UnwireEvents();

    ~EventManager()
    {
      Dispose(false);
    }
  }
}
