namespace PrinoVex.Recovery.Email
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// A recovered folder with its subfolders and items.
    /// </summary>
    [Serializable]
    public class Folder
    {
        public string Name;
        /// <summary>
        /// The container class, such as "IPF.Note".
        /// </summary>
        public string DefaultFolderType;
        public List<Folder> SubFolders = new List<Folder>();
        public List<OutlookItem> Items = new List<OutlookItem>();

        public int TotalRecoverableEmails
        {
            get { return Items.Count; }
        }

        public int TotalRecoverableSubfolders
        {
            get { return SubFolders.Count; }
        }

        public bool GetFolder(int p_iIndex, out Folder p_FolderObj)
        {
            p_FolderObj = p_iIndex >= 0 && p_iIndex < SubFolders.Count ? SubFolders[p_iIndex] : null;
            return p_FolderObj != null;
        }
    }
}
