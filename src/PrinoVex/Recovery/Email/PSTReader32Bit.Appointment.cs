/*
 * Copies an appointment read from a 32-bit file onto an RDO appointment object that the caller has
 * already created, one property at a time. Attachments go first, then plain scalar properties,
 * then recipients with their roles, then appointment named properties written through the MAPI
 * property indexer. Most values are copied only when they look set: strings must be non-empty,
 * dates must differ from OutlookItem.NoDate, numbers must be positive or in range, and booleans
 * must be true. Errors in attachments and recipients are logged to m_objLogFile, and errors in the
 * named properties are ignored. The method saves each attachment but never calls Save on the
 * appointment itself.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Linq;
using Microsoft.Win32;

using Redemption;
#pragma warning disable CS0618

namespace PrinoVex.Recovery.Email
{
    /// <summary>
    /// The reader for 32-bit (ANSI) files: the appointment conversion.
    /// </summary>
    /// <remarks></remarks>
    public partial class PSTReader32Bit : PSTReaderManager
    {
        #region "AppointmentItem to RDO Item Conversion"

        /// <summary>
        /// The JIT never inlines this method, so it always runs as its own frame. The method
        /// returns false only for null input; true means the copy ran, not that every property was
        /// written.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override bool AppointmentItemToRDOAppt(AppointmentItem apptItem, ref RDOAppointmentItem rdoAppObj)
        {
            // When either side is null, nothing is written to the target.
            if (apptItem == null || rdoAppObj == null)
            {
                return false;
            }
            // The target is marked as a meeting before anything else, whatever the source status
            // is.
            rdoAppObj.MeetingStatus = rdoMeetingStatus.olMeeting;
            // Only a positive value is copied; zero or a negative value keeps the target's own
            // value.
            if (apptItem._Reserved4 > 0)
            {
                rdoAppObj._Reserved4 = apptItem._Reserved4;
            }
            // Booleans here and below are copied only when true, so a false source leaves the
            // target's default, whatever that default is.
            if (apptItem.AllDayEvent)
            {
                rdoAppObj.AllDayEvent = apptItem.AllDayEvent;
            }
            if (apptItem.AlternateRecipientAllowed)
            {
                rdoAppObj.AlternateRecipientAllowed = apptItem.AlternateRecipientAllowed;
            }
            if (apptItem.Attachments != null && apptItem.Attachments.Count > 0)
            {
                // rdoAtt is shared across iterations and cleared in the finally block.
                // intInlineCount keeps its running total across the whole loop.
                RDOAttachment rdoAtt = null;
                bool blnInline = false;
                int intInlineCount = 0;
                foreach (Attachment att in apptItem.Attachments)
                {
                    try
                    {
                        // An attachment that is neither embedded nor has byte content is skipped
                        // with no write, but it still counts in Attachments.Count for the
                        // all-inline check after the loop.
                        if (att.IsEmbedded || att.AsArray != null)
                        {
                            // An embedded message is handed to MapToRDOEmbeddedAttachmentObject
                            // with the target passed by ref as an object. The continue still runs
                            // the finally block, which releases whatever rdoAtt holds.
                            if (att.IsEmbedded && att.EmbeddedMessage != null)
                            {
                                int iParentKind = 2;
                                object objParentItem = rdoAppObj;
                                MapToRDOEmbeddedAttachmentObject(iParentKind, ref objParentItem, ref rdoAtt, att);
                                continue;
                            }
                            // An embedded attachment with no message object also reaches this line
                            // and is added from its byte content, with type, position and display
                            // name given at creation.
                            rdoAtt = rdoAppObj.Attachments.Add(att.AsArray, att.Type, att.Position, att.DisplayName);
                            // The flag is reset per attachment because it is declared outside the
                            // loop; without the reset, one inline attachment would mark every
                            // later one inline.
                            blnInline = false;
                            if (!string.IsNullOrEmpty(att.DisplayName))
                            {
                                rdoAtt.DisplayName = att.DisplayName;
                            }
                            if (!string.IsNullOrEmpty(att.FileName))
                            {
                                rdoAtt.FileName = att.FileName;
                            }
                            if (!string.IsNullOrEmpty(att.PathName))
                            {
                                rdoAtt.PathName = att.PathName;
                            }
                            // Position is written again only when positive; zero or a negative
                            // value keeps what Add set.
                            if (att.Position > 0)
                            {
                                rdoAtt.Position = att.Position;
                            }
                            // The content ID is written by raw property tag. An attachment counts
                            // as inline when the HTML body is null or contains the ID. For
                            // example, ID "img1" with an HTML body containing "cid:img1" is
                            // inline. With a null HTML body, every attachment that has a content
                            // ID counts.
                            if (!string.IsNullOrEmpty(att.ContentID))
                            {
                                ((IRDOAttachment)rdoAtt)[0x3712001E] = att.ContentID;
                                if (apptItem.HTMLBody == null || apptItem.HTMLBody.IndexOf(att.ContentID) != -1)
                                {
                                    blnInline = true;
                                    intInlineCount++;
                                }
                            }
                            // The hidden flag is copied only for attachments judged inline; a
                            // hidden attachment without a matching content ID stays visible.
                            if (blnInline && att.Hidden)
                            {
                                rdoAtt.Hidden = att.Hidden;
                            }
                            // Each attachment is saved on its own. A throw anywhere above skips
                            // the save for that attachment only.
                            rdoAtt.Save();
                        }
                    }
                    catch (Exception excpt)
                    {
                        // The error is logged and the loop goes on with the next attachment.
                        m_objLogFile.Fatal(excpt.Message);
                        m_objLogFile.Fatal(excpt.StackTrace);
                    }
                    finally
                    {
                        // Releasing the COM wrapper in finally frees it on every path: normal,
                        // continue and exception.
                        if (rdoAtt != null && Marshal.IsComObject(rdoAtt))
                        {
                            Marshal.ReleaseComObject(rdoAtt);
                        }
                        rdoAtt = null;
                    }
                }
                try
                {
                    // The named property is set to true only when every source attachment was
                    // counted inline. For example, three attachments with two inline images and
                    // one embedded message give 2 against 3, so nothing is written. A failure in
                    // this write is ignored.
                    if (intInlineCount == apptItem.Attachments.Count)
                    {
                        ((IRDOAppointmentItem)rdoAppObj)["http://schemas.microsoft.com/mapi/id/{00062008-0000-0000-C000-000000000046}/8514000B"] = true;
                    }
                }
                catch (Exception excpt)
                {
                }
            }
            if (apptItem.AutoForwarded)
            {
                rdoAppObj.AutoForwarded = apptItem.AutoForwarded;
            }
            if (!string.IsNullOrEmpty(apptItem.BillingInformation))
            {
                rdoAppObj.BillingInformation = apptItem.BillingInformation;
            }
            if (!string.IsNullOrEmpty(apptItem.Body))
            {
                rdoAppObj.Body = apptItem.Body;
            }
            // Only body formats 1 to 3 are copied; 0 and larger values keep the target default.
            if (apptItem.BodyFormat > 0 && apptItem.BodyFormat < 4)
            {
                rdoAppObj.BodyFormat = apptItem.BodyFormat;
            }
            // Busy status 0 ("free") to 3 is copied. Anything above 3 is skipped, so such a
            // source keeps the default status on the new item.
            if (apptItem.BusyStatus >= 0 && apptItem.BusyStatus < 4)
            {
                rdoAppObj.BusyStatus = (rdoBusyStatus)apptItem.BusyStatus;
            }
            if (!string.IsNullOrEmpty(apptItem.Categories))
            {
                rdoAppObj.Categories = apptItem.Categories;
            }
            if (!string.IsNullOrEmpty(apptItem.Companies))
            {
                rdoAppObj.Companies = apptItem.Companies;
            }
            if (apptItem.ConferenceServerAllowExternal)
            {
                rdoAppObj.ConferenceServerAllowExternal = apptItem.ConferenceServerAllowExternal;
            }
            if (!string.IsNullOrEmpty(apptItem.ConferenceServerPassword))
            {
                rdoAppObj.ConferenceServerPassword = apptItem.ConferenceServerPassword;
            }
            if (!string.IsNullOrEmpty(apptItem.ConversationTopic))
            {
                rdoAppObj.ConversationTopic = apptItem.ConversationTopic;
            }
            // 1/1/4500 midnight (OutlookItem.NoDate) is the Outlook value for "no date". Any other
            // value is copied, including DateTime.MinValue.
            if (apptItem.DeferredDeliveryTime != OutlookItem.NoDate)
            {
                rdoAppObj.DeferredDeliveryTime = apptItem.DeferredDeliveryTime;
            }
            if (apptItem.DeleteAfterSubmit)
            {
                rdoAppObj.DeleteAfterSubmit = apptItem.DeleteAfterSubmit;
            }
            if (apptItem.DownloadPictures)
            {
                rdoAppObj.DownloadPictures = apptItem.DownloadPictures;
            }
            if (apptItem.ExpiryTime != OutlookItem.NoDate)
            {
                rdoAppObj.ExpiryTime = apptItem.ExpiryTime;
            }
            if (apptItem.FlagDueBy != OutlookItem.NoDate)
            {
                rdoAppObj.FlagDueBy = apptItem.FlagDueBy;
            }
            // Only flag icons 1 to 6 are copied.
            if (apptItem.FlagIcon > 0 && apptItem.FlagIcon <= 6)
            {
                rdoAppObj.FlagIcon = apptItem.FlagIcon;
            }
            if (!string.IsNullOrEmpty(apptItem.FlagRequest))
            {
                rdoAppObj.FlagRequest = apptItem.FlagRequest;
            }
            // Only a positive flag status is copied; 0 keeps the target default.
            if (apptItem.FlagStatus > 0)
            {
                rdoAppObj.FlagStatus = apptItem.FlagStatus;
            }
            if (apptItem.ForceUpdateToAllAttendees)
            {
                rdoAppObj.ForceUpdateToAllAttendees = apptItem.ForceUpdateToAllAttendees;
            }
            if (!string.IsNullOrEmpty(apptItem.GlobalAppointmentID))
            {
                rdoAppObj.GlobalAppointmentID = apptItem.GlobalAppointmentID;
            }
            if (apptItem.HidePaperClip)
            {
                rdoAppObj.HidePaperClip = apptItem.HidePaperClip;
            }
            // Body, HTMLBody and RTFBody are written in that order, so of the non-empty ones,
            // RTFBody is written last.
            if (!string.IsNullOrEmpty(apptItem.HTMLBody))
            {
                rdoAppObj.HTMLBody = apptItem.HTMLBody;
            }
            // Importance 0 to 2 is copied; anything else keeps the target default.
            if (apptItem.Importance >= 0 && apptItem.Importance <= 2)
            {
                rdoAppObj.Importance = apptItem.Importance;
            }
            // A zero or negative code page is not copied.
            if (apptItem.InternetCodepage > 0)
            {
                rdoAppObj.InternetCodepage = apptItem.InternetCodepage;
            }
            if (apptItem.IsOnlineMeeting)
            {
                rdoAppObj.IsOnlineMeeting = apptItem.IsOnlineMeeting;
            }
            if (!string.IsNullOrEmpty(apptItem.Location))
            {
                rdoAppObj.Location = apptItem.Location;
            }
            if (!string.IsNullOrEmpty(apptItem.MeetingWorkspaceURL))
            {
                rdoAppObj.MeetingWorkspaceURL = apptItem.MeetingWorkspaceURL;
            }
            if (!string.IsNullOrEmpty(apptItem.MessageClass))
            {
                rdoAppObj.MessageClass = apptItem.MessageClass;
            }
            if (!string.IsNullOrEmpty(apptItem.Mileage))
            {
                rdoAppObj.Mileage = apptItem.Mileage;
            }
            if (apptItem.NetMeetingAutoStart)
            {
                rdoAppObj.NetMeetingAutoStart = apptItem.NetMeetingAutoStart;
            }
            if (!string.IsNullOrEmpty(apptItem.NetMeetingDocPathName))
            {
                rdoAppObj.NetMeetingDocPathName = apptItem.NetMeetingDocPathName;
            }
            if (!string.IsNullOrEmpty(apptItem.NetMeetingOrganizerAlias))
            {
                rdoAppObj.NetMeetingOrganizerAlias = apptItem.NetMeetingOrganizerAlias;
            }
            if (!string.IsNullOrEmpty(apptItem.NetMeetingServer))
            {
                rdoAppObj.NetMeetingServer = apptItem.NetMeetingServer;
            }
            if (!string.IsNullOrEmpty(apptItem.NetShowURL))
            {
                rdoAppObj.NetShowURL = apptItem.NetShowURL;
            }
            if (apptItem.NoAging)
            {
                rdoAppObj.NoAging = apptItem.NoAging;
            }
            if (apptItem.OriginatorDeliveryReportRequested)
            {
                rdoAppObj.OriginatorDeliveryReportRequested = apptItem.OriginatorDeliveryReportRequested;
            }
            if (apptItem.ReadReceiptRequested)
            {
                rdoAppObj.ReadReceiptRequested = apptItem.ReadReceiptRequested;
            }
            if (!string.IsNullOrEmpty(apptItem.ReceivedByName))
            {
                rdoAppObj.ReceivedByName = apptItem.ReceivedByName;
            }
            if (!string.IsNullOrEmpty(apptItem.ReceivedOnBehalfOfName))
            {
                rdoAppObj.ReceivedOnBehalfOfName = apptItem.ReceivedOnBehalfOfName;
            }
            if (apptItem.ReceivedTime != OutlookItem.NoDate)
            {
                rdoAppObj.ReceivedTime = apptItem.ReceivedTime;
            }
            if (apptItem.RecipientReassignmentProhibited)
            {
                rdoAppObj.RecipientReassignmentProhibited = apptItem.RecipientReassignmentProhibited;
            }
            {
                // i, lFlags and the role are declared outside the loop and reused for every
                // recipient.
                int i = 0;
                long lFlags = 0;
                // The role is declared outside the loop and reset for each recipient, so one that
                // matches none of the attendee lists gets -1.
                long lRecipientType = -1;
                try
                {
                    if (apptItem.Recipients != null)
                    {
                        // RDO collections are 1-based, so source index i maps to target index i +
                        // 1. This matches the recipient just added only when the target starts
                        // with no recipients.
                        for (i = 0; i < apptItem.Recipients.Count; i++)
                        {
                            DistListEntry dle = apptItem.Recipients[i];
                            // The recipient flags arrive as a decimal string. A missing or
                            // non-numeric value counts as 0, so the recipient is still added.
                            long.TryParse(dle.flags, out lFlags);
                            rdoAppObj.Recipients.Add(dle.Name);
                            rdoAppObj.Recipients[i + 1].Address = dle.EmailID;
                            // When bit 2 of the flags is set, the raw flags and the address, type
                            // and entry ID are written even if null, and no role is set. For
                            // example, flags "3" gives 3 & 2 = 2 and takes this branch, while "4"
                            // takes the else branch.
                            if ((lFlags & 2) == 2)
                            {
                                rdoAppObj.Recipients[i + 1]["http://schemas.microsoft.com/mapi/proptag/0x5FFD0003"] = lFlags;
                                rdoAppObj.Recipients[i + 1]["http://schemas.microsoft.com/mapi/proptag/0x3003001E"] = dle.EmailID;
                                rdoAppObj.Recipients[i + 1]["http://schemas.microsoft.com/mapi/proptag/0x3002000A"] = dle.Type;
                                rdoAppObj.Recipients[i + 1]["http://schemas.microsoft.com/mapi/proptag/0x5FF70102"] = dle.EntryID;
                            }
                            else
                            {
                                lRecipientType = -1;
                                // The first list containing the name wins, in the order required
                                // (1), optional (2), resources (3). For example, a name found in
                                // both the required and optional lists gets 1.
                                if (apptItem.RequiredAttendees != null && apptItem.RequiredAttendees.IndexOf(dle.Name) != -1)
                                {
                                    lRecipientType = 1;
                                }
                                else if (apptItem.OptionalAttendees != null && apptItem.OptionalAttendees.IndexOf(dle.Name) != -1)
                                {
                                    lRecipientType = 2;
                                }
                                else if (apptItem.Resources != null && apptItem.Resources.IndexOf(dle.Name) != -1)
                                {
                                    lRecipientType = 3;
                                }
                                // The role is always written in this branch, -1 included.
                                rdoAppObj.Recipients[i + 1]["http://schemas.microsoft.com/mapi/proptag/0x0C150003"] = lRecipientType;
                                // Unlike the flagged branch, only non-null address, type and entry
                                // ID values are written here.
                                if (dle.EmailID != null)
                                {
                                    rdoAppObj.Recipients[i + 1]["http://schemas.microsoft.com/mapi/proptag/0x3003001E"] = dle.EmailID;
                                }
                                if (dle.Type != null)
                                {
                                    rdoAppObj.Recipients[i + 1]["http://schemas.microsoft.com/mapi/proptag/0x3002000A"] = dle.Type;
                                }
                                if (dle.EntryID != null)
                                {
                                    rdoAppObj.Recipients[i + 1]["http://schemas.microsoft.com/mapi/proptag/0x5FF70102"] = dle.EntryID;
                                }
                            }
                        }
                        // Resolution runs once, after all recipients are added, so the index
                        // mapping above stays stable while properties are written. A failure
                        // here is logged with the rest of the recipient block.
                        rdoAppObj.Recipients.ResolveAll(false, null);
                    }
                }
                catch (Exception ex)
                {
                    // A failure ends the whole recipient loop: later recipients are not added and
                    // ResolveAll is not reached. The remaining appointment properties are still
                    // copied.
                    m_objLogFile.Fatal(ex.Message);
                    m_objLogFile.Fatal(ex.StackTrace);
                }
            }
            // A reminder of 0 minutes is not copied, so the target keeps its default lead time.
            if (apptItem.ReminderMinutesBeforeStart > 0)
            {
                rdoAppObj.ReminderMinutesBeforeStart = apptItem.ReminderMinutesBeforeStart;
            }
            if (apptItem.ReminderOverrideDefault)
            {
                rdoAppObj.ReminderOverrideDefault = apptItem.ReminderOverrideDefault;
            }
            if (apptItem.ReminderPlaySound)
            {
                rdoAppObj.ReminderPlaySound = apptItem.ReminderPlaySound;
            }
            // ReminderSet is always written, true or false, so the target never keeps its own
            // default here.
            if (apptItem.ReminderSet)
            {
                rdoAppObj.ReminderSet = true;
            }
            else
            {
                rdoAppObj.ReminderSet = false;
            }
            if (!string.IsNullOrEmpty(apptItem.ReminderSoundFile))
            {
                rdoAppObj.ReminderSoundFile = apptItem.ReminderSoundFile;
            }
            if (apptItem.ReminderTime != OutlookItem.NoDate)
            {
                rdoAppObj.ReminderTime = apptItem.ReminderTime;
            }
            if (apptItem.ReplyTime != OutlookItem.NoDate)
            {
                rdoAppObj.ReplyTime = apptItem.ReplyTime;
            }
            if (apptItem.ResponseRequested)
            {
                rdoAppObj.ResponseRequested = apptItem.ResponseRequested;
            }
            if (!string.IsNullOrEmpty(apptItem.RTFBody))
            {
                rdoAppObj.RTFBody = apptItem.RTFBody;
            }
            if (apptItem.SendAsICal)
            {
                rdoAppObj.SendAsICal = apptItem.SendAsICal;
            }
            if (!string.IsNullOrEmpty(apptItem.SenderEmailAddress))
            {
                rdoAppObj.SenderEmailAddress = apptItem.SenderEmailAddress;
            }
            if (!string.IsNullOrEmpty(apptItem.SenderEmailType))
            {
                rdoAppObj.SenderEmailType = apptItem.SenderEmailType;
            }
            if (!string.IsNullOrEmpty(apptItem.SenderEntryID))
            {
                rdoAppObj.SenderEntryID = apptItem.SenderEntryID;
            }
            if (!string.IsNullOrEmpty(apptItem.SenderName))
            {
                rdoAppObj.SenderName = apptItem.SenderName;
            }
            // Sensitivity 0 to 3 is copied; other values keep the target default.
            if (apptItem.Sensitivity >= 0 && apptItem.Sensitivity < 4)
            {
                rdoAppObj.Sensitivity = apptItem.Sensitivity;
            }
            if (apptItem.SentOn != OutlookItem.NoDate)
            {
                rdoAppObj.SentOn = apptItem.SentOn;
            }
            if (!string.IsNullOrEmpty(apptItem.SentOnBehalfOfEmailAddress))
            {
                rdoAppObj.SentOnBehalfOfEmailAddress = apptItem.SentOnBehalfOfEmailAddress;
            }
            if (!string.IsNullOrEmpty(apptItem.SentOnBehalfOfEmailType))
            {
                rdoAppObj.SentOnBehalfOfEmailType = apptItem.SentOnBehalfOfEmailType;
            }
            if (!string.IsNullOrEmpty(apptItem.SentOnBehalfOfEntryID))
            {
                rdoAppObj.SentOnBehalfOfEntryID = apptItem.SentOnBehalfOfEntryID;
            }
            if (!string.IsNullOrEmpty(apptItem.SentOnBehalfOfName))
            {
                rdoAppObj.SentOnBehalfOfName = apptItem.SentOnBehalfOfName;
            }
            // Duration is copied only when positive and is written before Start and End, which are
            // each copied only when not NoDate.
            if (apptItem.Duration > 0)
            {
                rdoAppObj.Duration = apptItem.Duration;
            }
            if (apptItem.Start != OutlookItem.NoDate)
            {
                rdoAppObj.Start = apptItem.Start;
            }
            if (apptItem.End != OutlookItem.NoDate)
            {
                rdoAppObj.End = apptItem.End;
            }
            if (!string.IsNullOrEmpty(apptItem.Subject))
            {
                rdoAppObj.Subject = apptItem.Subject;
            }
            // UnRead is copied both ways, unlike most booleans here.
            rdoAppObj.UnRead = apptItem.UnRead;
            if (!string.IsNullOrEmpty(apptItem.VotingOptions))
            {
                rdoAppObj.VotingOptions = apptItem.VotingOptions;
            }
            if (!string.IsNullOrEmpty(apptItem.VotingResponse))
            {
                rdoAppObj.VotingResponse = apptItem.VotingResponse;
            }
            ((IRDOAppointmentItem)rdoAppObj)[PropertyTagCollection.PR_MESSAGE_FLAGS] = (long)apptItem.Flags;
            // The message flags just above are written unconditionally, cast to long. From here
            // each named property is written in its own try, so a failed write skips only that
            // property and the next one is still tried.
            try
            {
                if (apptItem.MeetingRequestWasSent)
                {
                    ((IRDOAppointmentItem)rdoAppObj)["http://schemas.microsoft.com/mapi/id/{00062002-0000-0000-C000-000000000046}/8229000B"] = apptItem.MeetingRequestWasSent;
                }
            }
            catch (Exception exp)
            {
            }
            try
            {
                // Only colour values 1 to 10 are written.
                if (apptItem.ApptColor > 0 && apptItem.ApptColor <= 10)
                {
                    ((IRDOAppointmentItem)rdoAppObj)["http://schemas.microsoft.com/mapi/id/{00062002-0000-0000-C000-000000000046}/82140003"] = apptItem.ApptColor;
                }
            }
            catch (Exception exp)
            {
            }
            try
            {
                // Only 1 to 4 is written here, while the busy status above takes 0 to 3, so 0 is
                // never written to this property.
                if (apptItem.IntendedBusyStatus > 0 && apptItem.IntendedBusyStatus <= 4)
                {
                    ((IRDOAppointmentItem)rdoAppObj)["http://schemas.microsoft.com/mapi/id/{00062002-0000-0000-C000-000000000046}/82240003"] = apptItem.IntendedBusyStatus;
                }
            }
            catch (Exception exp)
            {
            }
            try
            {
                // Only a positive counter-proposal duration is written.
                if (apptItem.ApptCounterProposalDuration > 0)
                {
                    ((IRDOAppointmentItem)rdoAppObj)["http://schemas.microsoft.com/mapi/id/{00062002-0000-0000-C000-000000000046}/82560003"] = apptItem.ApptCounterProposalDuration;
                }
            }
            catch (Exception exp)
            {
            }
            try
            {
                // Auxiliary flags of 0 are not written, so the target keeps its own value.
                if (apptItem.ApptAuxFlags > 0)
                {
                    ((IRDOAppointmentItem)rdoAppObj)["http://schemas.microsoft.com/mapi/id/{00062002-0000-0000-C000-000000000046}/82070003"] = apptItem.ApptAuxFlags;
                }
            }
            catch (Exception exp)
            {
            }
            try
            {
                // Written only when true, like the other booleans.
                if (apptItem.ApptCounterProposal)
                {
                    ((IRDOAppointmentItem)rdoAppObj)["http://schemas.microsoft.com/mapi/id/{00062002-0000-0000-C000-000000000046}/8257000B"] = apptItem.ApptCounterProposal;
                }
            }
            catch (Exception exp)
            {
            }
            try
            {
                // Only a positive proposal count is written.
                if (apptItem.ApptProposalNum > 0)
                {
                    ((IRDOAppointmentItem)rdoAppObj)["http://schemas.microsoft.com/mapi/id/{00062002-0000-0000-C000-000000000046}/82590003"] = apptItem.ApptProposalNum;
                }
            }
            catch (Exception exp)
            {
            }
            try
            {
                // Written only when true; a false source leaves the target value unchanged.
                if (apptItem.AllowNewTimeProposal)
                {
                    ((IRDOAppointmentItem)rdoAppObj)["http://schemas.microsoft.com/mapi/id/{00062002-0000-0000-C000-000000000046}/825A000B"] = apptItem.AllowNewTimeProposal;
                }
            }
            catch (Exception exp)
            {
            }
            try
            {
                // Only a true recurrence flag is written; a false source leaves the target
                // unchanged.
                if (apptItem.IsRecurring)
                {
                    ((IRDOAppointmentItem)rdoAppObj)["http://schemas.microsoft.com/mapi/id/{00062002-0000-0000-C000-000000000046}/8223000B"] = apptItem.IsRecurring;
                }
            }
            catch (Exception exp)
            {
            }
            try
            {
                // Only a positive recurrence type is written; 0 keeps the target value.
                if (apptItem.RecurrenceType > 0)
                {
                    ((IRDOAppointmentItem)rdoAppObj)["http://schemas.microsoft.com/mapi/id/{00062002-0000-0000-C000-000000000046}/82310003"] = apptItem.RecurrenceType;
                }
            }
            catch (Exception exp)
            {
            }
            try
            {
                // The pattern text is written as given, only when non-empty.
                if (!string.IsNullOrEmpty(apptItem.RecurrencePattern))
                {
                    ((IRDOAppointmentItem)rdoAppObj)["http://schemas.microsoft.com/mapi/id/{00062002-0000-0000-C000-000000000046}/8232001F"] = apptItem.RecurrencePattern;
                }
            }
            catch (Exception exp)
            {
            }
            try
            {
                // The state is written as given from its string form, only when non-empty.
                if (!string.IsNullOrEmpty(apptItem.RecurrenceState))
                {
                    ((IRDOAppointmentItem)rdoAppObj)["http://schemas.microsoft.com/mapi/id/{00062002-0000-0000-C000-000000000046}/82160102"] = apptItem.RecurrenceState;
                }
            }
            catch (Exception exp)
            {
            }
            try
            {
                // The time zone text is written only when non-empty.
                if (!string.IsNullOrEmpty(apptItem.TimeZone))
                {
                    ((IRDOAppointmentItem)rdoAppObj)["http://schemas.microsoft.com/mapi/id/{00062002-0000-0000-C000-000000000046}/8234001F"] = apptItem.TimeZone;
                }
            }
            catch (Exception exp)
            {
            }
            try
            {
                // Clip start and end follow the same NoDate rule as the dates above.
                if (apptItem.ClipStart != OutlookItem.NoDate)
                {
                    ((IRDOAppointmentItem)rdoAppObj)["http://schemas.microsoft.com/mapi/id/{00062002-0000-0000-C000-000000000046}/82350040"] = apptItem.ClipStart;
                }
            }
            catch (Exception exp)
            {
            }
            try
            {
                if (apptItem.ClipEnd != OutlookItem.NoDate)
                {
                    ((IRDOAppointmentItem)rdoAppObj)["http://schemas.microsoft.com/mapi/id/{00062002-0000-0000-C000-000000000046}/82360040"] = apptItem.ClipEnd;
                }
            }
            catch (Exception exp)
            {
            }
            try
            {
                // Only a positive value is written.
                if (apptItem.AutoStartWhen > 0)
                {
                    ((IRDOAppointmentItem)rdoAppObj)["http://schemas.microsoft.com/mapi/id/{00062002-0000-0000-C000-000000000046}/82450003"] = apptItem.AutoStartWhen;
                }
            }
            catch (Exception exp)
            {
            }
            try
            {
                // Common start and end use the same property set as the all-inline attachment
                // flag, not the appointment set used above.
                if (apptItem.CommonStart != OutlookItem.NoDate)
                {
                    ((IRDOAppointmentItem)rdoAppObj)["http://schemas.microsoft.com/mapi/id/{00062008-0000-0000-C000-000000000046}/85160040"] = apptItem.CommonStart;
                }
            }
            catch (Exception exp)
            {
            }
            try
            {
                if (apptItem.CommonEnd != OutlookItem.NoDate)
                {
                    ((IRDOAppointmentItem)rdoAppObj)["http://schemas.microsoft.com/mapi/id/{00062008-0000-0000-C000-000000000046}/85170040"] = apptItem.CommonEnd;
                }
            }
            catch (Exception exp)
            {
            }
            try
            {
                // Only a positive task mode is written.
                if (apptItem.TaskMode > 0)
                {
                    ((IRDOAppointmentItem)rdoAppObj)["http://schemas.microsoft.com/mapi/id/{00062008-0000-0000-C000-000000000046}/85180003"] = apptItem.TaskMode;
                }
            }
            catch (Exception exp)
            {
            }
            try
            {
                // The contacts string is written as one value when non-empty.
                if (!string.IsNullOrEmpty(apptItem.Contacts))
                {
                    ((IRDOAppointmentItem)rdoAppObj)["http://schemas.microsoft.com/mapi/id/{00062008-0000-0000-C000-000000000046}/853A101F"] = apptItem.Contacts;
                }
            }
            catch (Exception exp)
            {
            }
            // Reached whenever both inputs were non-null, even if attachment, recipient or named
            // property writes failed along the way.
            return true;
        }
        #endregion
    }
}
