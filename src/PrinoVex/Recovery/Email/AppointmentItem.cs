/*
 * Holds the calendar-specific fields of a recovered appointment as plain serializable data.
 * ItemToRDOItem hands an AppointmentItem to AppointmentItemToRDOAppt, which writes it onto an
 * RDOAppointmentItem.
 */
namespace PrinoVex.Recovery.Email
{
    using System;

    /// <summary>
    /// A recovered calendar item; the fields it shares with the other kinds sit in OutlookItem.
    /// </summary>
    [Serializable]
    public class AppointmentItem : OutlookItem
    {
        /// <summary>
        /// A flag that was never recovered defaults to false, so it reads as off.
        /// </summary>
        public bool AllDayEvent;
        public bool AllowNewTimeProposal;
        public bool ApptCounterProposal;
        public bool ConferenceServerAllowExternal;
        public bool ForceUpdateToAllAttendees;
        public bool IsOnlineMeeting;
        public bool IsRecurring;
        public bool MeetingRequestWasSent;
        public bool NetMeetingAutoStart;
        public bool ResponseRequested;
        public bool SendAsICal;
        /// <summary>
        /// These ints have no marker for absence: one that was never recovered stays 0, the same as
        /// a recovered zero.
        /// </summary>
        public int ApptAuxFlags;
        public int ApptColor;
        public int ApptCounterProposalDuration;
        public int ApptProposalNum;
        public int AutoStartWhen;
        public int BusyStatus;
        public int Duration;
        public int IntendedBusyStatus;
        public int RecurrenceType;
        public int ReminderMinutesBeforeStart;
        public int TaskMode;
        /// <summary>
        /// Each date starts at OutlookItem.NoDate rather than default(DateTime), so a date the scan
        /// never fills matches the value the conversions skip.
        /// </summary>
        public DateTime ClipEnd = NoDate;
        public DateTime ClipStart = NoDate;
        public DateTime CommonEnd = NoDate;
        public DateTime CommonStart = NoDate;
        public DateTime End = NoDate;
        public DateTime ReplyTime = NoDate;
        public DateTime Start = NoDate;
        /// <summary>
        /// A string stays null until it is recovered.
        /// </summary>
        public string ConferenceServerPassword;
        public string GlobalAppointmentID;
        public string Location;
        public string MeetingWorkspaceURL;
        public string NetMeetingDocPathName;
        public string NetMeetingOrganizerAlias;
        public string NetMeetingServer;
        public string NetShowURL;
        public string OptionalAttendees;
        public string RecurrencePattern;
        public string RecurrenceState;
        public string RequiredAttendees;
        public string Resources;
        public string TimeZone;
    }
}
