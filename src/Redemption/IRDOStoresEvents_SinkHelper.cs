/*
 * Receives the four store-collection events from COM and forwards each one to the single delegate
 * stored for it, doing nothing when that delegate is null.
 */
namespace Redemption
{
    using global::System.Runtime.InteropServices;
    /// <summary>
    /// Exposes no class interface and is hidden in type libraries, so COM reaches it only through
    /// IRDOStoresEvents.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None), TypeLibType(TypeLibTypeFlags.FHidden)]
    public sealed class IRDOStoresEvents_SinkHelper : IRDOStoresEvents
    {
        public IRDOStoresEvents_StoreChangeEventHandler m_StoreChangeDelegate;
        public IRDOStoresEvents_StoreAddEventHandler m_StoreAddDelegate;
        public IRDOStoresEvents_StoreRemoveEventHandler m_StoreRemoveDelegate;
        public IRDOStoresEvents_CollectionModifiedEventHandler m_CollectionModifiedDelegate;
        /// <summary>
        /// Holds the cookie from Advise, for the code that attached this sink to unadvise it.
        /// </summary>
        public int m_dwCookie;
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void StoreChange(RDOStore Store)
        {
            if (m_StoreChangeDelegate is null) return;
            m_StoreChangeDelegate(Store);
        }

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void StoreAdd(RDOStore Store)
        {
            if (m_StoreAddDelegate is null) return;
            m_StoreAddDelegate(Store);
        }

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void StoreRemove(string StoreID)
        {
            // Only the store's ID string is passed on for a removal, not an RDOStore object.
            if (m_StoreRemoveDelegate is null) return;
            m_StoreRemoveDelegate(StoreID);
        }

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void CollectionModified()
        {
            if (m_CollectionModifiedDelegate is null) return;
            // Takes no arguments, so handlers learn only that the collection changed.
            m_CollectionModifiedDelegate();
        }

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal IRDOStoresEvents_SinkHelper()
        {
            // All delegates start null, so every event is ignored until one is assigned.
            m_dwCookie = 0;
            m_StoreChangeDelegate = null;
            m_StoreAddDelegate = null;
            m_StoreRemoveDelegate = null;
            m_CollectionModifiedDelegate = null;
        }
    }
}
