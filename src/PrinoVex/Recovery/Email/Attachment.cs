namespace PrinoVex.Recovery.Email
{
    using System;

    /// <summary>
    /// A recovered attachment: file data, or an embedded message as an item of its own.
    /// </summary>
    [Serializable]
    public class Attachment
    {
        public byte[] AsArray;
        public bool AttachmentContactPhoto;
        /// <summary>
        /// Negative when absent; the conversions write only values of zero or above.
        /// </summary>
        public int AttachmentLinkID = -1;
        public string ContentID;
        public string ContentLocation;
        public string DisplayName;
        public OutlookItem EmbeddedMessage;
        public string FileName;
        public bool Hidden;
        public bool IsEmbedded;
        public string PathName;
        public int Position;
        public int Type;
    }
}
