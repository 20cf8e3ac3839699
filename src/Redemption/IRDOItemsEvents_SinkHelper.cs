/*
 * A COM-visible object implements the items events sink interface and forwards each callback to
 * the matching delegate field, returning at once when that field is null.
 * IRDOItemsEvents_EventProvider keeps these helpers in m_aEventSinkHelpers. At teardown its
 * Finalize unadvises each helper with its m_dwCookie, so the cookie has to match the advise that
 * connected the helper.
 */
namespace Redemption
{
    using global::System.Runtime.InteropServices;
    /// <summary>
    /// COM sees this helper only through the items events interface, with no generated class
    /// interface.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None), TypeLibType(TypeLibTypeFlags.FHidden)]
    public sealed class IRDOItemsEvents_SinkHelper : IRDOItemsEvents
    {
        public IRDOItemsEvents_ItemChangeEventHandler m_ItemChangeDelegate;
        public IRDOItemsEvents_ItemAddEventHandler m_ItemAddDelegate;
        public IRDOItemsEvents_ItemRemoveEventHandler m_ItemRemoveDelegate;
        public IRDOItemsEvents_CollectionModifiedEventHandler m_CollectionModifiedDelegate;
        /// <summary>
        /// Stays 0 until set. Finalize passes it to IConnectionPoint.Unadvise, which expects the
        /// cookie that Advise returned for this helper.
        /// </summary>
        public int m_dwCookie;
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void ItemChange(RDOMail Item)
        {
            // Each helper carries one delegate, so callbacks for the other item events return
            // with no effect.
            if (m_ItemChangeDelegate is null) return;
            m_ItemChangeDelegate(Item);
        }

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void ItemAdd(RDOMail Item)
        {
            if (m_ItemAddDelegate is null) return;
            m_ItemAddDelegate(Item);
        }

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void ItemRemove(string InstanceKey)
        {
            // Only the removed item's instance key arrives, not an item object.
            if (m_ItemRemoveDelegate is null) return;
            m_ItemRemoveDelegate(InstanceKey);
        }

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void CollectionModified()
        {
            if (m_CollectionModifiedDelegate is null) return;
            m_CollectionModifiedDelegate();
        }

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal IRDOItemsEvents_SinkHelper()
        {
            // The constructor is internal, so only this assembly and the test assembly named in
            // InternalsVisibleTo can create a helper. Each helper starts with no delegates and a
            // zero cookie.
            m_dwCookie = 0;
            m_ItemChangeDelegate = null;
            m_ItemAddDelegate = null;
            m_ItemRemoveDelegate = null;
            m_CollectionModifiedDelegate = null;
        }
    }
}
