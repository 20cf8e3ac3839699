namespace PrinoVex.Recovery.Email
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// A recovered distribution list; the fields it shares with the other kinds sit in OutlookItem.
    /// </summary>
    [Serializable]
    public class DistListItem : OutlookItem
    {
        public int CheckSum;
        public string DLName;
        public string ReceivedOnBehalfOfEntryID;
        public List<DistListEntry> Members = new List<DistListEntry>();
    }
}
