/*
 * Pairs a sink class with an event provider for a folder-selection dialog's three COM events. The
 * provider looks up the source's connection point when the first handler is added. It creates,
 * advises and lists one sink helper per handler, in a list shared by all three events. Removing a
 * handler unadvises its sink, and removing the last sink releases the connection point so a later
 * add starts over. The COM source calls the sink helper, and each of its methods forwards to the
 * single delegate it holds or does nothing when that delegate is null.
 */
namespace Redemption
{
    using global::System;
    using global::System.Collections;
    using global::System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;
    /// <summary>
    /// No class interface is generated and the type is hidden in type libraries, so COM reaches it
    /// only through the event interface it implements.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None), TypeLibType(TypeLibTypeFlags.FHidden)]
    public sealed class IRDOSelectFoldersDialogEvents_SinkHelper : IRDOSelectFoldersDialogEvents
    {
        /// <summary>
        /// The provider sets exactly one of these three delegates on each helper, the one for the
        /// event being added. The other two stay null from the constructor.
        /// </summary>
        public IRDOSelectFoldersDialogEvents_OnShowFolderEventHandler m_OnShowFolderDelegate;
        public IRDOSelectFoldersDialogEvents_OnSelectFolderEventHandler m_OnSelectFolderDelegate;
        public IRDOSelectFoldersDialogEvents_OnBeforeCloseEventHandler m_OnBeforeCloseDelegate;
        /// <summary>
        /// Cookie returned by Advise, kept so the provider can Unadvise this particular sink.
        /// </summary>
        public int m_dwCookie;
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void OnShowFolder(RDOFolder Folder, ref bool Cancel)
        {
            // Helpers made for the other two events have no delegate here, so the call is ignored.
            if (m_OnShowFolderDelegate is null) return;
            // Cancel is passed by reference, so a handler that sets it changes the value the COM
            // caller sees afterwards.
            m_OnShowFolderDelegate(Folder, ref Cancel);
        }

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void OnSelectFolder(RDOFolder Folder, ref bool Cancel)
        {
            if (m_OnSelectFolderDelegate is null) return;
            m_OnSelectFolderDelegate(Folder, ref Cancel);
        }

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void OnBeforeClose(ref bool Cancel)
        {
            // With no handler attached, Cancel is left exactly as the caller passed it.
            if (m_OnBeforeCloseDelegate is null) return;
            m_OnBeforeCloseDelegate(ref Cancel);
        }

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal IRDOSelectFoldersDialogEvents_SinkHelper()
        {
            // Every field starts empty. The provider fills in the cookie and one delegate right
            // after Advise succeeds.
            m_dwCookie = 0;
            m_OnShowFolderDelegate = null;
            m_OnSelectFolderDelegate = null;
            m_OnBeforeCloseDelegate = null;
        }
    }
    internal sealed partial class IRDOSelectFoldersDialogEvents_EventProvider : IRDOSelectFoldersDialogEvents_Event, IDisposable
    {
        /// <summary>
        /// Source object from the constructor. Init uses it to find the connection point, and it
        /// survives cleanup.
        /// </summary>
        private IConnectionPointContainer m_ConnectionPointContainer;
        /// <summary>
        /// One helper per added handler across all three events. It is null before the first add
        /// and after the last remove.
        /// </summary>
        private ArrayList m_aEventSinkHelpers;
        /// <summary>
        /// A null value here tells add to run Init first.
        /// </summary>
        private IConnectionPoint m_ConnectionPoint;
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void Init()
        {
            IConnectionPoint pCP = default;
            global::System.Guid _param_1 = default(global::System.Guid);
            // These bytes make the interface ID that selects which of the container's connection
            // points FindConnectionPoint returns.
            byte[] Value = new byte[] { 25, 231, 78, 98, 91, 133, 50, 66, 141, 28, 238, 195, 4, 168, 74, 127 };
            _param_1 = new global::System.Guid(Value);
            m_ConnectionPointContainer.FindConnectionPoint(ref _param_1, out pCP);
            m_ConnectionPoint = (IConnectionPoint)pCP;
            // The list is recreated only here, so it exists exactly while a connection point is
            // held.
            m_aEventSinkHelpers = new ArrayList();
        }
        public event IRDOSelectFoldersDialogEvents_OnShowFolderEventHandler OnShowFolder
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            add
            {
                // The lock on the provider keeps lazy setup, Advise and list changes from
                // interleaving with other adds or removes.
                global::System.Threading.Monitor.Enter(this);
                try
                {
                    if (m_ConnectionPoint == null)
                    {
                        // Runs on the first add, or on the first add after the last remove
                        // released everything.
                        Init();
                    }
                    var rdoEventSinkHelper = new IRDOSelectFoldersDialogEvents_SinkHelper();
                    int pdwCookie = default;
                    // Each add gets its own subscription, so adding one handler twice yields two
                    // sinks.
                    m_ConnectionPoint.Advise(rdoEventSinkHelper, out pdwCookie);
                    rdoEventSinkHelper.m_dwCookie = pdwCookie;
                    rdoEventSinkHelper.m_OnShowFolderDelegate = value;
                    // A helper is listed only after Advise succeeded, so every listed sink has a
                    // valid cookie.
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
                    // Nothing has been added, or everything was already removed.
                    if (m_aEventSinkHelpers == null)
                        return;
                    int count = m_aEventSinkHelpers.Count;
                    for (int index = 0; index < count; index++)
                    {
                        var nextSink = (IRDOSelectFoldersDialogEvents_SinkHelper)m_aEventSinkHelpers[index];
                        // Helpers for OnSelectFolder or OnBeforeClose have a null OnShowFolder
                        // delegate and are skipped. Only the first equal delegate is removed per
                        // call.
                        if (nextSink.m_OnShowFolderDelegate is null || !nextSink.m_OnShowFolderDelegate.Equals(value))
                            continue;
                        m_aEventSinkHelpers.RemoveAt(index);
                        m_ConnectionPoint.Unadvise(nextSink.m_dwCookie);
                        // count was taken before RemoveAt. For example, with two sinks listed
                        // count is 2, one sink remains and the connection point is kept. With one
                        // sink, the list is now empty and cleanup follows.
                        if (count > 1)
                            break;
                        // Releasing the wrapper and clearing both fields lets the next add look
                        // the connection point up again.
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
        public event IRDOSelectFoldersDialogEvents_OnSelectFolderEventHandler OnSelectFolder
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
                    var rdoEventSinkHelper = new IRDOSelectFoldersDialogEvents_SinkHelper();
                    int pdwCookie = default;
                    m_ConnectionPoint.Advise(rdoEventSinkHelper, out pdwCookie);
                    rdoEventSinkHelper.m_dwCookie = pdwCookie;
                    rdoEventSinkHelper.m_OnSelectFolderDelegate = value;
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
                        var nextSink = (IRDOSelectFoldersDialogEvents_SinkHelper)m_aEventSinkHelpers[index];
                        // Matching uses delegate equality, so an equivalent delegate instance
                        // removes the one that was added.
                        if (nextSink.m_OnSelectFolderDelegate is null || !nextSink.m_OnSelectFolderDelegate.Equals(value))
                            continue;
                        m_aEventSinkHelpers.RemoveAt(index);
                        m_ConnectionPoint.Unadvise(nextSink.m_dwCookie);
                        // Whichever event the last remaining sink belonged to, removing it
                        // triggers the release below.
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
        public event IRDOSelectFoldersDialogEvents_OnBeforeCloseEventHandler OnBeforeClose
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
                    var rdoEventSinkHelper = new IRDOSelectFoldersDialogEvents_SinkHelper();
                    int pdwCookie = default;
                    // OnBeforeClose handlers are advised the same way and share the list with the
                    // folder events.
                    m_ConnectionPoint.Advise(rdoEventSinkHelper, out pdwCookie);
                    rdoEventSinkHelper.m_dwCookie = pdwCookie;
                    rdoEventSinkHelper.m_OnBeforeCloseDelegate = value;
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
                        var nextSink = (IRDOSelectFoldersDialogEvents_SinkHelper)m_aEventSinkHelpers[index];
                        if (nextSink.m_OnBeforeCloseDelegate is null || !nextSink.m_OnBeforeCloseDelegate.Equals(value))
                            continue;
                        m_aEventSinkHelpers.RemoveAt(index);
                        // Unadvise uses the cookie stored on this sink when it was added.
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

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public IRDOSelectFoldersDialogEvents_EventProvider(object RaisingComponent)
        {
            // The cast throws if the object is not a connection point container. The lookup itself
            // waits until the first add.
            m_ConnectionPointContainer = (IConnectionPointContainer)RaisingComponent;
        }
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            Finalize();
            // Keeps the finalizer from repeating the cleanup that was just run.
            GC.SuppressFinalize(this);
        }
    }
}
