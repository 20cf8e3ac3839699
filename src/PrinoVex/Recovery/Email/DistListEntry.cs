namespace PrinoVex.Recovery.Email
{
    using System;

    /// <summary>
    /// A recipient of an item or a member of a distribution list.
    /// </summary>
    [Serializable]
    public class DistListEntry
    {
        public string EmailID;
        public string EntryID;
        /// <summary>
        /// The recipient flags as a decimal string (bit 2: a distribution list).
        /// </summary>
        public string flags;
        public string Name;
        public string Type;
    }
}
