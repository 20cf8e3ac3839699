namespace PrinoVex.Recovery.Email
{
    using System;

    /// <summary>
    /// A recovered message (or any item of another class kept as a message); the fields it shares with the other kinds sit in OutlookItem.
    /// </summary>
    [Serializable]
    public class EmailItem : OutlookItem
    {
        public string BodyPrefix;
        public string InetAcctID;
        public string InetAcctName;
        public string InternetMessageID;
        public string ListUnsubscribe;
        public string NextSendAcct;
        public string PrimarySentAcct;
        public string RemoteEID;
        public string TransportMessageHeader;
        public string XMailer;
    }
}
