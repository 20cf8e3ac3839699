// Stands in for Redemption (Outlook MAPI), which needs Outlook and is not on these machines.
// Own code, written from the callers in this project: a message and the kinds derived from it,
// keeping every value set on them.
namespace Redemption
{
    using System;
    using System.IO;

    public partial class RDOMail : RDOProps
    {
        /// <summary>
        /// Every property here is a plain stored value, apart from the values kept by tag, so
        /// setting Subject does not show through a tag lookup. In Redemption, these properties read
        /// and write the item's MAPI properties.
        /// </summary>
        public string MessageClass { get; set; }
        public bool AlternateRecipientAllowed { get; set; }
        public bool AutoForwarded { get; set; }
        public string BCC { get; set; }
        public string BillingInformation { get; set; }
        public string Body { get; set; }
        public int BodyFormat { get; set; }
        public string CC { get; set; }
        public string Categories { get; set; }
        public string Companies { get; set; }
        public string ConversationTopic { get; set; }
        public DateTime DeferredDeliveryTime { get; set; }
        public bool DeleteAfterSubmit { get; set; }
        public bool DownloadPictures { get; set; }
        public DateTime ExpiryTime { get; set; }
        public DateTime FlagDueBy { get; set; }
        public int FlagIcon { get; set; }
        public string FlagRequest { get; set; }
        public int FlagStatus { get; set; }
        public string HTMLBody { get; set; }
        public bool HidePaperClip { get; set; }
        public int Importance { get; set; }
        public int InternetCodepage { get; set; }
        public string Mileage { get; set; }
        public bool NoAging { get; set; }
        public bool OriginatorDeliveryReportRequested { get; set; }
        public string RTFBody { get; set; }
        public bool ReadReceiptRequested { get; set; }
        public string ReceivedByName { get; set; }
        public string ReceivedOnBehalfOfEntryID { get; set; }
        public string ReceivedOnBehalfOfName { get; set; }
        public DateTime ReceivedTime { get; set; }
        public bool RecipientReassignmentProhibited { get; set; }
        public bool ReminderOverrideDefault { get; set; }
        public bool ReminderPlaySound { get; set; }
        public bool ReminderSet { get; set; }
        public string ReminderSoundFile { get; set; }
        public DateTime ReminderTime { get; set; }
        public string SenderEmailAddress { get; set; }
        public string SenderEmailType { get; set; }
        public string SenderEntryID { get; set; }
        public string SenderName { get; set; }
        public int Sensitivity { get; set; }
        public bool Sent { get; set; }
        public DateTime SentOn { get; set; }
        public string SentOnBehalfOfEmailAddress { get; set; }
        public string SentOnBehalfOfEmailType { get; set; }
        public string SentOnBehalfOfEntryID { get; set; }
        public string SentOnBehalfOfName { get; set; }
        public string Subject { get; set; }
        public string To { get; set; }
        public bool UnRead { get; set; }
        public string VotingOptions { get; set; }
        public string VotingResponse { get; set; }
        public int _Reserved4 { get; set; }
        public RDOAttachments Attachments { get; } = new RDOAttachments();
        public RDORecipients Recipients { get; } = new RDORecipients();
        public RDOUserProperties UserProperties { get; } = new RDOUserProperties();

        /// <summary>
        /// The kind that fits the message class: IPM.Appointment* and IPM.Schedule.Meeting*,
        /// IPM.Contact*, IPM.Activity*, IPM.DistList*, else a plain message (IPM.Note when none is given).
        /// </summary>
        internal static RDOMail Create(string p_strMessageClass)
        {
            string strClass = p_strMessageClass ?? "IPM.Note";
            RDOMail objMail;
            if (strClass.StartsWith("IPM.Appointment", StringComparison.OrdinalIgnoreCase) || strClass.StartsWith("IPM.Schedule.Meeting", StringComparison.OrdinalIgnoreCase))
                objMail = new RDOAppointmentItem();
            else if (strClass.StartsWith("IPM.Contact", StringComparison.OrdinalIgnoreCase))
                objMail = new RDOContactItem();
            else if (strClass.StartsWith("IPM.Activity", StringComparison.OrdinalIgnoreCase))
                objMail = new RDOJournalItem();
            else if (strClass.StartsWith("IPM.DistList", StringComparison.OrdinalIgnoreCase))
                objMail = new RDODistListItem();
            else
                objMail = new RDOMail();
            objMail.MessageClass = strClass;
            return objMail;
        }
    }

    public interface IRDOAppointmentItem
    {
        object this[object PropTag] { get; set; }
    }

    public class RDOAppointmentItem : RDOMail, IRDOAppointmentItem
    {
        public bool AllDayEvent { get; set; }
        public rdoBusyStatus BusyStatus { get; set; }
        public bool ConferenceServerAllowExternal { get; set; }
        public string ConferenceServerPassword { get; set; }
        /// <summary>
        /// Duration, Start and End are stored apart and never kept in step here. In Redemption,
        /// Duration follows End minus Start in minutes.
        /// </summary>
        public int Duration { get; set; }
        public DateTime End { get; set; }
        public bool ForceUpdateToAllAttendees { get; set; }
        public string GlobalAppointmentID { get; set; }
        public bool IsOnlineMeeting { get; set; }
        public string Location { get; set; }
        public rdoMeetingStatus MeetingStatus { get; set; }
        public string MeetingWorkspaceURL { get; set; }
        public bool NetMeetingAutoStart { get; set; }
        public string NetMeetingDocPathName { get; set; }
        public string NetMeetingOrganizerAlias { get; set; }
        public string NetMeetingServer { get; set; }
        public string NetShowURL { get; set; }
        public int ReminderMinutesBeforeStart { get; set; }
        public DateTime ReplyTime { get; set; }
        public bool ResponseRequested { get; set; }
        public bool SendAsICal { get; set; }
        public DateTime Start { get; set; }
    }

    public class RDOContactItem : RDOMail
    {
        public DateTime Anniversary { get; set; }
        public string AssistantName { get; set; }
        public string AssistantTelephoneNumber { get; set; }
        public DateTime Birthday { get; set; }
        public string Business2TelephoneNumber { get; set; }
        public string BusinessAddress { get; set; }
        public string BusinessAddressCity { get; set; }
        public string BusinessAddressCountry { get; set; }
        public string BusinessAddressPostOfficeBox { get; set; }
        public string BusinessAddressPostalCode { get; set; }
        public string BusinessAddressState { get; set; }
        public string BusinessAddressStreet { get; set; }
        public string BusinessFaxNumber { get; set; }
        public string BusinessHomePage { get; set; }
        public string BusinessTelephoneNumber { get; set; }
        public string CallbackTelephoneNumber { get; set; }
        public string CarTelephoneNumber { get; set; }
        public string Children { get; set; }
        public string CompanyMainTelephoneNumber { get; set; }
        public string CompanyName { get; set; }
        public string ComputerNetworkName { get; set; }
        public string ContactAccount { get; set; }
        public string CustomerID { get; set; }
        public string Department { get; set; }
        public string Email1Address { get; set; }
        public string Email1AddressType { get; set; }
        public string Email1DisplayName { get; set; }
        public string Email1EntryID { get; set; }
        public string Email2Address { get; set; }
        public string Email2AddressType { get; set; }
        public string Email2DisplayName { get; set; }
        public string Email2EntryID { get; set; }
        public string Email3Address { get; set; }
        public string Email3AddressType { get; set; }
        public string Email3DisplayName { get; set; }
        public string Email3EntryID { get; set; }
        public string FTPSite { get; set; }
        public string FileAs { get; set; }
        public string FirstName { get; set; }
        public string FullName { get; set; }
        public rdoGender Gender { get; set; }
        public string GovernmentIDNumber { get; set; }
        public string Hobby { get; set; }
        public string Home2TelephoneNumber { get; set; }
        public string HomeAddress { get; set; }
        public string HomeAddressCity { get; set; }
        public string HomeAddressCountry { get; set; }
        public string HomeAddressPostOfficeBox { get; set; }
        public string HomeAddressPostalCode { get; set; }
        public string HomeAddressState { get; set; }
        public string HomeAddressStreet { get; set; }
        public string HomeFaxNumber { get; set; }
        public string HomeTelephoneNumber { get; set; }
        public string IMAddress { get; set; }
        public string ISDNNumber { get; set; }
        public string Initials { get; set; }
        public string InternetFreeBusyAddress { get; set; }
        public string JobTitle { get; set; }
        public bool Journal { get; set; }
        public string Language { get; set; }
        public string LastName { get; set; }
        public string MailingAddress { get; set; }
        public string MailingAddressCity { get; set; }
        public string MailingAddressCountry { get; set; }
        public string MailingAddressPostOfficeBox { get; set; }
        public string MailingAddressPostalCode { get; set; }
        public string MailingAddressState { get; set; }
        public string MailingAddressStreet { get; set; }
        public string ManagerName { get; set; }
        public string MiddleName { get; set; }
        public string MobileTelephoneNumber { get; set; }
        public string NetMeetingAlias { get; set; }
        public string NetMeetingServer { get; set; }
        public string NickName { get; set; }
        public string OfficeLocation { get; set; }
        public string OrganizationalIDNumber { get; set; }
        public string OtherAddress { get; set; }
        public string OtherAddressCity { get; set; }
        public string OtherAddressCountry { get; set; }
        public string OtherAddressPostOfficeBox { get; set; }
        public string OtherAddressPostalCode { get; set; }
        public string OtherAddressState { get; set; }
        public string OtherAddressStreet { get; set; }
        public string OtherFaxNumber { get; set; }
        public string OtherTelephoneNumber { get; set; }
        public string PagerNumber { get; set; }
        public string PersonalHomePage { get; set; }
        public string PrimaryTelephoneNumber { get; set; }
        public string Profession { get; set; }
        public string RadioTelephoneNumber { get; set; }
        public string ReferredBy { get; set; }
        public rdoMailingAddress SelectedMailingAddress { get; set; }
        public string Spouse { get; set; }
        public string Suffix { get; set; }
        public string TTYTDDTelephoneNumber { get; set; }
        public string TelexNumber { get; set; }
        public string Title { get; set; }
        public string User1 { get; set; }
        public string User2 { get; set; }
        public string User3 { get; set; }
        public string User4 { get; set; }
        public string UserCertificate { get; set; }
        public string WebPage { get; set; }
        public string YomiCompanyName { get; set; }
        public string YomiFirstName { get; set; }
        public string YomiLastName { get; set; }

        /// <summary>
        /// Reads the picture file now (callers delete it right after) and keeps it as the
        /// contact's photo attachment, as Outlook stores one.
        /// </summary>
        public void AddPicture(string Path)
        {
            RDOAttachment objAttachment = Attachments.Add(File.ReadAllBytes(Path), 1, 0, "ContactPicture.jpg");
            objAttachment.FileName = "ContactPicture.jpg";
            objAttachment[0x7FFF000B] = true;
        }
    }

    public class RDOJournalItem : RDOMail
    {
        public bool DocPosted { get; set; }
        public bool DocPrinted { get; set; }
        public bool DocRouted { get; set; }
        public bool DocSaved { get; set; }
        public int Duration { get; set; }
        public DateTime End { get; set; }
        public DateTime Start { get; set; }
        public string Type { get; set; }
    }

    public class RDODistListItem : RDOMail
    {
        public int CheckSum { get; set; }
        public string DLName { get; set; }
        public RDORecipients Members { get; } = new RDORecipients();

        public void AddMemberEx(string Name, string Address, string AddrType)
        {
            RDORecipient objMember = Members.Add(Name);
            objMember.Address = Address;
            objMember[0x3002001F] = AddrType;
        }
    }
}
