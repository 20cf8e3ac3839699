/*
 * Declares the items events contract in three forms: the sink interface whose methods a COM source
 * calls, a .NET event interface tied by ComEventInterface to that sink interface and to
 * IRDOItemsEvents_EventProvider, and one delegate per callback with the same parameters.
 */
namespace Redemption
{
    using global::System.Runtime.InteropServices;
    /// <summary>
    /// The items events sink interface; its ID is the one IRDOItemsEvents_EventProvider.Init
    /// builds from bytes.
    /// </summary>
    [Guid("0E5B5CD0-7C63-4E3F-B806-5372C68243CA")]
    public interface IRDOItemsEvents
    {
        void ItemChange(RDOMail Item);
        void ItemAdd(RDOMail Item);
        void ItemRemove(string InstanceKey);
        void CollectionModified();
    }
    /// <summary>
    /// The first type is the source interface whose calls raise these events, and the second is the
    /// class that adds and removes handlers for them.
    /// </summary>
    [ComEventInterface(typeof(IRDOItemsEvents), typeof(IRDOItemsEvents_EventProvider))]
    public interface IRDOItemsEvents_Event
    {
        event IRDOItemsEvents_ItemChangeEventHandler ItemChange;
        event IRDOItemsEvents_ItemAddEventHandler ItemAdd;
        event IRDOItemsEvents_ItemRemoveEventHandler ItemRemove;
        event IRDOItemsEvents_CollectionModifiedEventHandler CollectionModified;
    }
    public delegate void IRDOItemsEvents_ItemChangeEventHandler(RDOMail Item);
    public delegate void IRDOItemsEvents_ItemAddEventHandler(RDOMail Item);
    public delegate void IRDOItemsEvents_ItemRemoveEventHandler(string InstanceKey);
    public delegate void IRDOItemsEvents_CollectionModifiedEventHandler();
}
