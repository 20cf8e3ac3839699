namespace PrinoVex.Recovery.Email
{
    using System;

    /// <summary>
    /// A recovered journal entry; the fields it shares with the other kinds sit in OutlookItem.
    /// </summary>
    [Serializable]
    public class JournalItem : OutlookItem
    {
        public bool DocPosted;
        public bool DocPrinted;
        public bool DocRouted;
        public bool DocSaved;
        public int Duration;
        public DateTime End = NoDate;
        public DateTime Start = NoDate;
        public string ReceivedOnBehalfOfEntryID;
        public string Type;
    }
}
