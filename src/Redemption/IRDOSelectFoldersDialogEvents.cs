/*
 * Declares the folder dialog events contract: the sink interface, a .NET event interface that
 * ComEventInterface binds to that sink interface and to
 * IRDOSelectFoldersDialogEvents_EventProvider, and one delegate per callback.
 */
namespace Redemption
{
    using global::System.Runtime.InteropServices;
    /// <summary>
    /// The folder dialog events sink interface; its ID is the one
    /// IRDOSelectFoldersDialogEvents_EventProvider.Init builds from bytes.
    /// </summary>
    [Guid("624EE719-855B-4232-8D1C-EEC304A84A7F")]
    public interface IRDOSelectFoldersDialogEvents
    {
        /// <summary>
        /// Each callback takes Cancel by reference, so whatever value a handler leaves in it goes
        /// back to the code that raised the event.
        /// </summary>
        void OnShowFolder(RDOFolder Folder, ref bool Cancel);
        void OnSelectFolder(RDOFolder Folder, ref bool Cancel);
        void OnBeforeClose(ref bool Cancel);
    }
    [ComEventInterface(typeof(IRDOSelectFoldersDialogEvents), typeof(IRDOSelectFoldersDialogEvents_EventProvider))]
    public interface IRDOSelectFoldersDialogEvents_Event
    {
        event IRDOSelectFoldersDialogEvents_OnShowFolderEventHandler OnShowFolder;
        event IRDOSelectFoldersDialogEvents_OnSelectFolderEventHandler OnSelectFolder;
        event IRDOSelectFoldersDialogEvents_OnBeforeCloseEventHandler OnBeforeClose;
    }
    public delegate void IRDOSelectFoldersDialogEvents_OnShowFolderEventHandler(RDOFolder Folder, ref bool Cancel);
    public delegate void IRDOSelectFoldersDialogEvents_OnSelectFolderEventHandler(RDOFolder Folder, ref bool Cancel);
    /// <summary>
    /// Before close, only Cancel is passed and no folder.
    /// </summary>
    public delegate void IRDOSelectFoldersDialogEvents_OnBeforeCloseEventHandler(ref bool Cancel);
}
