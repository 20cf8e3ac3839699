/*
 * Declares the stores events sink interface and one delegate per callback. Unlike the items and
 * folder dialog contracts, it has no Guid and no event interface. StoreRemove passes only the
 * store ID string.
 */
namespace Redemption
{
    /// <summary>
    /// The stores events sink interface that IRDOStoresEvents_SinkHelper implements.
    /// </summary>
    public interface IRDOStoresEvents
    {
        void StoreChange(RDOStore Store);
        void StoreAdd(RDOStore Store);
        void StoreRemove(string StoreID);
        void CollectionModified();
    }
    public delegate void IRDOStoresEvents_StoreChangeEventHandler(RDOStore Store);
    public delegate void IRDOStoresEvents_StoreAddEventHandler(RDOStore Store);
    public delegate void IRDOStoresEvents_StoreRemoveEventHandler(string StoreID);
    public delegate void IRDOStoresEvents_CollectionModifiedEventHandler();
}
