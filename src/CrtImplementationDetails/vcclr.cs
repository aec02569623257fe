/*
 * Keeps one process-wide stack of EventHandler callbacks and runs them when the current AppDomain
 * unloads or the process exits. The static constructor builds the single instance, and that
 * instance's constructor subscribes to both events. AddHandler pushes callbacks and
 * SingletonDomainUnload invokes them, both while holding the shared lock_. Callbacks run newest
 * first, because enumerating a Stack starts at the top.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.Serialization;
using System.Security;
using System.Security.Permissions;
using System.Security.Policy;
using System.Threading;

namespace CrtImplementationDetails
{
    /// <summary>
    /// Serializable exception with the protected (SerializationInfo, StreamingContext) constructor
    /// that deserialization needs; it adds no fields of its own.
    /// </summary>
    [Serializable()]
    class OpenMPWithMultipleAppdomainsException : Exception
    {
        protected OpenMPWithMultipleAppdomainsException(SerializationInfo info, StreamingContext context) : base(info,context) { }
        public OpenMPWithMultipleAppdomainsException() { }
    }

    class ModuleUninitializer : System.Collections.Stack 
    {
        [SecuritySafeCritical]
        internal void AddHandler(EventHandler handler) 
        {
            // Monitor.Enter sets success only once the lock is actually held, so the finally block
            // releases lock_ only when it was taken.
            bool success = false;
            RuntimeHelpers.PrepareConstrainedRegions();
            try 
            {
                RuntimeHelpers.PrepareConstrainedRegions();
                Monitor.Enter(lock_, ref success);
                // Preparing the delegate here readies its code before the unload handler calls it
                // inside a constrained region.
                RuntimeHelpers.PrepareDelegate(handler);
                Push(handler);
            }
            finally
            {
                if (success) Monitor.Exit(lock_);
            }
        }

        [SecurityCritical]
        static ModuleUninitializer()
        {
            // The initializer for lock_ runs before this body, so the lock already exists when the
            // instance subscribes to any event.
            _ModuleUninitializer = new ModuleUninitializer();
        }

        [SecuritySafeCritical]
        ModuleUninitializer()
        {
            // One delegate instance is attached to both DomainUnload and ProcessExit.
            EventHandler SingletonDomainUnloadHandler = new EventHandler(SingletonDomainUnload);
            AppDomain.CurrentDomain.DomainUnload += SingletonDomainUnloadHandler;
            AppDomain.CurrentDomain.ProcessExit += SingletonDomainUnloadHandler;
        }

        [PrePrepareMethod]
        [SecurityCritical]
        void SingletonDomainUnload(Object source, EventArgs arguments) 
        {
            bool success = false;
            RuntimeHelpers.PrepareConstrainedRegions();
            try 
            {
                RuntimeHelpers.PrepareConstrainedRegions();
                Monitor.Enter(lock_, ref success);

                IEnumerator e = this.GetEnumerator();
                try
                {
                    // Handlers run while lock_ is held, so an AddHandler call from another thread
                    // waits until enumeration finishes.
                    while(e.MoveNext())
                       ((EventHandler)e.Current)(source, arguments);   
                }
                finally
                {
                    // The enumerator is disposed only if it implements IDisposable.
                    IDisposable disposable = e as IDisposable;
                    if (disposable != null) 
                        disposable.Dispose();
                }
            }
            finally
            {
                if (success) Monitor.Exit(lock_);
            }
        }

        static internal ModuleUninitializer _ModuleUninitializer;
        static object lock_ = new object();
    }
}
