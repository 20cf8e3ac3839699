/*
 * Bridges a COM connection point to four .NET events. Adding a handler to any event creates its
 * own sink helper, advises it on the connection point and keeps the returned cookie, so removing
 * that handler can unadvise exactly that sink. Init looks the connection point up lazily on the
 * first add. All sinks of all four events share one list. When a remove takes out the only sink
 * left in that list, the connection point is released and both fields go back to null, so a later
 * add runs Init again. Every add and remove locks on the provider instance.
 */
namespace Redemption
{
    using global::System;
    using global::System.Collections;
    using global::System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;
    internal sealed partial class IRDOItemsEvents_EventProvider : IRDOItemsEvents_Event, IDisposable
    {
        /// <summary>
        /// Source object given to the constructor. Only Init reads it, to find the connection
        /// point, and it is kept after cleanup so a later add can look the connection point up
        /// again.
        /// </summary>
        private IConnectionPointContainer m_ConnectionPointContainer;
        /// <summary>
        /// Holds one sink helper per added handler, for all four events together. It is null before
        /// the first add and again after the last sink is removed.
        /// </summary>
        private ArrayList m_aEventSinkHelpers;
        /// <summary>
        /// Null until the first add, and set back to null by remove when the last sink goes. Add
        /// uses that null to decide whether Init must run.
        /// </summary>
        private IConnectionPoint m_ConnectionPoint;
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void Init()
        {
            IConnectionPoint pCP = default;
            global::System.Guid _param_1 = default(global::System.Guid);
            // These 16 bytes form the interface ID handed to FindConnectionPoint, which picks
            // which of the container's connection points is used.
            byte[] Value = new byte[] { 208, 92, 91, 14, 99, 124, 63, 78, 184, 6, 83, 114, 198, 130, 67, 202 };
            _param_1 = new global::System.Guid(Value);
            // Through the interop interface a failing lookup surfaces as an exception, so the add
            // that called Init throws before any sink is advised.
            m_ConnectionPointContainer.FindConnectionPoint(ref _param_1, out pCP);
            m_ConnectionPoint = (IConnectionPoint)pCP;
            // A fresh list is made each time Init runs, which happens only while no connection
            // point is held.
            m_aEventSinkHelpers = new ArrayList();
        }
        public event IRDOItemsEvents_ItemChangeEventHandler ItemChange
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            add
            {
                // Locking on the provider makes Init, Advise and the list update one step with
                // respect to every other add and remove on this instance.
                global::System.Threading.Monitor.Enter(this);
                try
                {
                    if (m_ConnectionPoint == null)
                    {
                        // Runs on the very first add, and again on the first add after the last
                        // remove released the connection point.
                        Init();
                    }
                    var rdoEventSinkHelper = new IRDOItemsEvents_SinkHelper();
                    int pdwCookie = default;
                    // Every add advises a new sink, even for a delegate already added. Adding the
                    // same handler twice therefore gives two sinks and two cookies.
                    m_ConnectionPoint.Advise(rdoEventSinkHelper, out pdwCookie);
                    // Remove reads this cookie back from the helper to call Unadvise.
                    rdoEventSinkHelper.m_dwCookie = pdwCookie;
                    rdoEventSinkHelper.m_ItemChangeDelegate = value;
                    // If Advise throws, the helper is never listed, so the list holds only sinks
                    // that were advised.
                    m_aEventSinkHelpers.Add(rdoEventSinkHelper);
                }
                finally
                {
                    global::System.Threading.Monitor.Exit(this);
                }
            }
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            remove
            {
                global::System.Threading.Monitor.Enter(this);
                try
                {
                    // Null means nothing was ever added or the last sink was already removed, so
                    // there is nothing to unadvise.
                    if (m_aEventSinkHelpers == null)
                        return;
                    // Count covers the sinks of all four events, not only ItemChange ones, because
                    // they share the list.
                    int count = m_aEventSinkHelpers.Count;
                    for (int index = 0; index < count; index++)
                    {
                        var nextSink = (IRDOItemsEvents_SinkHelper)m_aEventSinkHelpers[index];
                        // Sinks for other events have no ItemChange delegate and are skipped. Only
                        // the first sink whose delegate equals value is removed, so a handler
                        // added twice needs two removes, and a value never added changes nothing.
                        if (nextSink.m_ItemChangeDelegate is null || !nextSink.m_ItemChangeDelegate.Equals(value))
                            continue;
                        // Removing inside the loop is fine because every path after this point
                        // leaves the loop.
                        m_aEventSinkHelpers.RemoveAt(index);
                        m_ConnectionPoint.Unadvise(nextSink.m_dwCookie);
                        // count is the size before RemoveAt. With 3 sinks listed it is 3, two
                        // remain and the connection point stays. With 1 the list is now empty, so
                        // cleanup follows.
                        if (count > 1)
                            break;
                        // Releasing the runtime wrapper and nulling both fields returns the
                        // provider to its state before the first add.
                        Marshal.ReleaseComObject(m_ConnectionPoint);
                        m_ConnectionPoint = null;
                        m_aEventSinkHelpers = null;
                        break;
                    }
                }
                finally
                {
                    global::System.Threading.Monitor.Exit(this);
                }
            }
        }
        public event IRDOItemsEvents_ItemAddEventHandler ItemAdd
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            add
            {
                global::System.Threading.Monitor.Enter(this);
                try
                {
                    if (m_ConnectionPoint == null)
                    {
                        Init();
                    }
                    var rdoEventSinkHelper = new IRDOItemsEvents_SinkHelper();
                    int pdwCookie = default;
                    m_ConnectionPoint.Advise(rdoEventSinkHelper, out pdwCookie);
                    rdoEventSinkHelper.m_dwCookie = pdwCookie;
                    // Only the ItemAdd delegate is set on this helper. Remove for ItemAdd matches
                    // on this field alone.
                    rdoEventSinkHelper.m_ItemAddDelegate = value;
                    m_aEventSinkHelpers.Add(rdoEventSinkHelper);
                }
                finally
                {
                    global::System.Threading.Monitor.Exit(this);
                }
            }
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            remove
            {
                global::System.Threading.Monitor.Enter(this);
                try
                {
                    if (m_aEventSinkHelpers == null)
                        return;
                    int count = m_aEventSinkHelpers.Count;
                    for (int index = 0; index < count; index++)
                    {
                        var nextSink = (IRDOItemsEvents_SinkHelper)m_aEventSinkHelpers[index];
                        // Delegate equality is used, so a different delegate instance built from
                        // the same method and target still matches the one that was added.
                        if (nextSink.m_ItemAddDelegate is null || !nextSink.m_ItemAddDelegate.Equals(value))
                            continue;
                        m_aEventSinkHelpers.RemoveAt(index);
                        m_ConnectionPoint.Unadvise(nextSink.m_dwCookie);
                        // Release happens whenever the sink removed was the only one listed,
                        // whichever event it belonged to.
                        if (count > 1)
                            break;
                        Marshal.ReleaseComObject(m_ConnectionPoint);
                        m_ConnectionPoint = null;
                        m_aEventSinkHelpers = null;
                        break;
                    }
                }
                finally
                {
                    global::System.Threading.Monitor.Exit(this);
                }
            }
        }
        public event IRDOItemsEvents_ItemRemoveEventHandler ItemRemove
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            add
            {
                global::System.Threading.Monitor.Enter(this);
                try
                {
                    if (m_ConnectionPoint == null)
                    {
                        Init();
                    }
                    var rdoEventSinkHelper = new IRDOItemsEvents_SinkHelper();
                    int pdwCookie = default;
                    // Advise runs before the delegate is stored, so the sink is already attached
                    // while its delegate is still unset.
                    m_ConnectionPoint.Advise(rdoEventSinkHelper, out pdwCookie);
                    rdoEventSinkHelper.m_dwCookie = pdwCookie;
                    rdoEventSinkHelper.m_ItemRemoveDelegate = value;
                    m_aEventSinkHelpers.Add(rdoEventSinkHelper);
                }
                finally
                {
                    global::System.Threading.Monitor.Exit(this);
                }
            }
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            remove
            {
                global::System.Threading.Monitor.Enter(this);
                try
                {
                    if (m_aEventSinkHelpers == null)
                        return;
                    int count = m_aEventSinkHelpers.Count;
                    for (int index = 0; index < count; index++)
                    {
                        var nextSink = (IRDOItemsEvents_SinkHelper)m_aEventSinkHelpers[index];
                        if (nextSink.m_ItemRemoveDelegate is null || !nextSink.m_ItemRemoveDelegate.Equals(value))
                            continue;
                        m_aEventSinkHelpers.RemoveAt(index);
                        // Uses the cookie saved when this sink was added.
                        m_ConnectionPoint.Unadvise(nextSink.m_dwCookie);
                        if (count > 1)
                            break;
                        Marshal.ReleaseComObject(m_ConnectionPoint);
                        m_ConnectionPoint = null;
                        m_aEventSinkHelpers = null;
                        break;
                    }
                }
                finally
                {
                    global::System.Threading.Monitor.Exit(this);
                }
            }
        }
        public event IRDOItemsEvents_CollectionModifiedEventHandler CollectionModified
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            add
            {
                global::System.Threading.Monitor.Enter(this);
                try
                {
                    if (m_ConnectionPoint == null)
                    {
                        Init();
                    }
                    var rdoEventSinkHelper = new IRDOItemsEvents_SinkHelper();
                    int pdwCookie = default;
                    // Each CollectionModified handler gets its own subscription on the same
                    // connection point as the other three events.
                    m_ConnectionPoint.Advise(rdoEventSinkHelper, out pdwCookie);
                    rdoEventSinkHelper.m_dwCookie = pdwCookie;
                    rdoEventSinkHelper.m_CollectionModifiedDelegate = value;
                    m_aEventSinkHelpers.Add(rdoEventSinkHelper);
                }
                finally
                {
                    global::System.Threading.Monitor.Exit(this);
                }
            }
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            remove
            {
                global::System.Threading.Monitor.Enter(this);
                try
                {
                    if (m_aEventSinkHelpers == null)
                        return;
                    int count = m_aEventSinkHelpers.Count;
                    for (int index = 0; index < count; index++)
                    {
                        var nextSink = (IRDOItemsEvents_SinkHelper)m_aEventSinkHelpers[index];
                        if (nextSink.m_CollectionModifiedDelegate is null || !nextSink.m_CollectionModifiedDelegate.Equals(value))
                            continue;
                        m_aEventSinkHelpers.RemoveAt(index);
                        m_ConnectionPoint.Unadvise(nextSink.m_dwCookie);
                        if (count > 1)
                            break;
                        // m_ConnectionPointContainer is left as is, which is what lets Init find
                        // the connection point again later.
                        Marshal.ReleaseComObject(m_ConnectionPoint);
                        m_ConnectionPoint = null;
                        m_aEventSinkHelpers = null;
                        break;
                    }
                }
                finally
                {
                    global::System.Threading.Monitor.Exit(this);
                }
            }
        }

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public IRDOItemsEvents_EventProvider(object RaisingComponent)
        {
            // The cast throws InvalidCastException if RaisingComponent does not implement
            // IConnectionPointContainer. Nothing is looked up here, only on the first add.
            m_ConnectionPointContainer = (IConnectionPointContainer)RaisingComponent;
        }
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            Finalize();
            // Suppressing finalization after the explicit cleanup call keeps the finalizer from
            // running it a second time.
            GC.SuppressFinalize(this);
        }
    }
}
