/*
 * Holds what every kind of recovered item shares. Folder.Items lists these items, and an
 * Attachment's EmbeddedMessage can nest one item inside another. ItemToRDOItem tests the runtime
 * type against AppointmentItem, ContactItem, JournalItem and DistListItem in turn and casts
 * anything else to EmailItem. A new subclass therefore needs its own branch there, or that cast
 * throws InvalidCastException.
 */
namespace PrinoVex.Recovery.Email
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// What every kind of recovered item holds, as the conversions read it.
    /// </summary>
    [Serializable]
    public abstract class OutlookItem
    {
        /// <summary>
        /// The "no date" value the conversions skip (1/1/4500 12:00:00 AM).
        /// </summary>
        public static readonly DateTime NoDate = new DateTime(4500, 1, 1);
        public bool AlternateRecipientAllowed;
        public bool AutoForwarded;
        public bool DeleteAfterSubmit;
        public bool DownloadPictures;
        public bool HidePaperClip;
        public bool NoAging;
        public bool OriginatorDeliveryReportRequested;
        public bool ReadReceiptRequested;
        public bool RecipientReassignmentProhibited;
        public bool ReminderOverrideDefault;
        public bool ReminderPlaySound;
        public bool ReminderSet;
        public bool UnRead;
        public int _Reserved4;
        public int BodyFormat;
        public int FlagIcon;
        public int FlagStatus;
        public int Flags;
        public int Importance;
        public int InternetCodepage;
        public int Sensitivity;
        /// <summary>
        /// Every date starts at NoDate, so a date the scan leaves unset is skipped rather than
        /// written.
        /// </summary>
        public DateTime CreationTime = NoDate;
        public DateTime DeferredDeliveryTime = NoDate;
        public DateTime ExpiryTime = NoDate;
        public DateTime FlagDueBy = NoDate;
        public DateTime ReceivedTime = NoDate;
        public DateTime ReminderTime = NoDate;
        public DateTime SentOn = NoDate;
        public string BCC;
        public string BillingInformation;
        public string Body;
        public string Categories;
        public string CC;
        public string Companies;
        public string Contacts;
        public string ConversationTopic;
        public string FlagRequest;
        /// <summary>
        /// MapToRDOEmbeddedAttachmentObject passes this value to Attachments.Add as the message
        /// class of the new embedded message.
        /// </summary>
        public string MessageClass;
        public string Mileage;
        public string RTFBody;
        public string ReceivedByName;
        public string ReceivedOnBehalfOfName;
        public string ReminderSoundFile;
        public string SenderEmailAddress;
        public string SenderEmailType;
        public string SenderEntryID;
        public string SenderName;
        public string SentOnBehalfOfEmailAddress;
        public string SentOnBehalfOfEmailType;
        public string SentOnBehalfOfEntryID;
        public string SentOnBehalfOfName;
        public string Subject;
        public string To;
        public string VotingOptions;
        public string VotingResponse;
        /// <summary>
        /// The HTML body is kept both as bytes and as a string; getCharSet reads a charset only
        /// from the string form.
        /// </summary>
        public byte[] ByteArrHtmlBody;
        public string m_HTMLBody;
        /// <summary>
        /// Both lists start empty rather than null. Recipients uses DistListEntry, the same type as
        /// a distribution list's Members.
        /// </summary>
        public List<Attachment> Attachments = new List<Attachment>();
        public List<DistListEntry> Recipients = new List<DistListEntry>();

        /// <summary>
        /// HTMLBody is a plain pass-through: reading or writing it reads or writes m_HTMLBody, with
        /// no conversion from ByteArrHtmlBody.
        /// </summary>
        public string HTMLBody
        {
            get { return m_HTMLBody; }
            set { m_HTMLBody = value; }
        }
    }
}
