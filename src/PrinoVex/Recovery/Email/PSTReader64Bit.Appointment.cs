/*
 * Copies the fields of an appointment read from a PST file onto a Redemption appointment object,
 * one property at a time, inside a single override of the manager's conversion method. The work
 * runs in a fixed order: meeting status, then attachments, then standard properties, then
 * recipients and their resolve pass, then reminder and sender fields, and last a series of named
 * MAPI properties written through set_Fields. Embedded attachments are handed to
 * MapToRDOEmbeddedAttachmentObject, while other attachments are added and saved one by one. Most
 * source values are copied only when they look set: non-empty strings, dates other than NoDate,
 * true flags, or numbers in a range. An unset source value therefore leaves the target's own
 * value. Failures are logged through m_objLogFile, and for attachments, recipients and each named
 * property they are confined to that step, so later steps still run.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;

namespace PrinoVex.Recovery.Email
{
    public partial class PSTReader64Bit : PSTReaderManager
    {
        //
        // Summary:
        //     Convert PST File Appointment Item to RDO Appointment Item
        //
        // Parameters:
        //   apptItem:
        //     PSTFile Appointment Item
        //
        //   rdoAppObj:
        //     ref RDO Appointment Item
        //
        // Returns:
        //     true - Success
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool AppointmentItemToRDOAppt(AppointmentItem apptItem, ref Redemption.RDOAppointmentItem rdoAppObj)
        {
            // Returns false only when either argument is null. Past this check the result is
            // always true, whether or not a step threw and was logged.
            if (apptItem == null || rdoAppObj == null)
            {
                return false;
            }

            // The outer try catches anything the inner handlers do not, such as a COM error from
            // one of the plain property setters. Such an error stops the remaining copies and goes
            // straight to the logging at the end.
            try
            {
                // Set unconditionally before anything else, so every converted item is marked as a
                // meeting, whatever the source held.
                rdoAppObj.MeetingStatus = Redemption.rdoMeetingStatus.olMeeting;

                // Only a positive value is copied; zero or a negative value leaves the target
                // untouched.
                if (apptItem._Reserved4 > 0)
                {
                    rdoAppObj._Reserved4 = apptItem._Reserved4;
                }
                // Boolean fields here and below are copied only when true. A false source value
                // leaves whatever the target already had instead of writing false.
                if (apptItem.AllDayEvent)
                {
                    rdoAppObj.AllDayEvent = apptItem.AllDayEvent;
                }
                if (apptItem.AlternateRecipientAllowed)
                {
                    rdoAppObj.AlternateRecipientAllowed = apptItem.AlternateRecipientAllowed;
                }
                // A null or empty attachment list skips this whole block, including the all-inline
                // check after the loop.
                if (apptItem.Attachments != null && apptItem.Attachments.Count > 0)
                {
                    // objRdoAttach is shared by both branches and set back to null in finally, so
                    // each pass starts with null and the finally releases only what that pass
                    // produced.
                    Redemption.RDOAttachment objRdoAttach = null;
                    // blnIsInlineImage is reset for each non-embedded attachment, while
                    // iInlineCount keeps a running total across the loop for the check after it.
                    bool blnIsInlineImage = false;
                    int iInlineCount = 0;
                    foreach (Attachment fileAttach in apptItem.Attachments)
                    {
                        try
                        {
                            // An attachment that is neither embedded nor carries bytes in AsArray
                            // has nothing to add and is skipped. It still counts in
                            // Attachments.Count, so its presence keeps the all-inline check from
                            // passing.
                            if (!fileAttach.IsEmbedded && fileAttach.AsArray == null)
                            {
                                continue;
                            }

                            // Embedded attachments that carry a message go to
                            // MapToRDOEmbeddedAttachmentObject. One flagged as embedded but with a
                            // null EmbeddedMessage falls to the else branch and is added from
                            // AsArray like a file.
                            if (fileAttach.IsEmbedded && fileAttach.EmbeddedMessage != null)
                            {
                                // The target is passed as an object by ref, together with a kind
                                // code. Whatever the helper leaves in objRdoAttach is released in
                                // the finally below. Embedded attachments never add to
                                // iInlineCount.
                                int iParentKind = 2;
                                object objParentItem = rdoAppObj;
                                MapToRDOEmbeddedAttachmentObject(iParentKind, ref objParentItem, ref objRdoAttach, fileAttach);
                            }
                            else
                            {
                                // Add receives the bytes, type, position and display name. The
                                // properties below are then set again on the returned object, each
                                // only when the source has a value, and the Save call at the end
                                // of the region persists the attachment.
                                objRdoAttach = rdoAppObj.Attachments.Add(fileAttach.AsArray, fileAttach.Type, fileAttach.Position, fileAttach.DisplayName);
                                #region ----------Attach DisplayName/FileName/ContentID ---------
                                blnIsInlineImage = false;

                                if (!string.IsNullOrEmpty(fileAttach.DisplayName))
                                {
                                    objRdoAttach.DisplayName = fileAttach.DisplayName;
                                }
                                if (!string.IsNullOrEmpty(fileAttach.FileName))
                                {
                                    objRdoAttach.FileName = fileAttach.FileName;
                                }
                                if (!string.IsNullOrEmpty(fileAttach.PathName))
                                {
                                    objRdoAttach.PathName = fileAttach.PathName;
                                }
                                // A position of 0 or below is not written again after Add.
                                if (fileAttach.Position > 0)
                                {
                                    objRdoAttach.Position = fileAttach.Position;
                                }


                                // An attachment with a content ID gets that ID written as a
                                // property. It counts as inline when the appointment's HTML body
                                // contains the ID, or when HTMLBody is null. Example: ContentID
                                // "img1" with an HTML body containing "cid:img1" gives an IndexOf
                                // of 0 or more, so blnIsInlineImage becomes true and iInlineCount
                                // rises by one.
                                if (!string.IsNullOrEmpty(fileAttach.ContentID))
                                {
                                    objRdoAttach.set_Fields(0x3712001E, fileAttach.ContentID);
                                    if (apptItem.HTMLBody == null ||
                                        apptItem.HTMLBody.IndexOf(fileAttach.ContentID) != -1)
                                    {
                                        blnIsInlineImage = true;
                                        iInlineCount++;
                                    }
                                }

                                // Hidden is copied only for an attachment that counted as inline
                                // and is hidden in the source; every other attachment keeps the
                                // value that Add gave it.
                                if (blnIsInlineImage && fileAttach.Hidden)
                                {
                                    objRdoAttach.Hidden = fileAttach.Hidden;
                                }
                                // Save runs only on the non-embedded path and only after every
                                // property write. An exception before this point leaves the
                                // attachment unsaved, but finally still releases it.
                                objRdoAttach.Save();
                                #endregion
                            }
                        }
                        catch (Exception Ex)
                        {
                            // A failure on one attachment is logged and the loop moves on to the
                            // next. The finally still runs, so the COM object from that pass is
                            // released.
                            m_objLogFile.Fatal(Ex.Message);
                            m_objLogFile.Fatal(Ex.StackTrace);
                            continue;
                        }
                        finally
                        {
                            // Releasing the COM wrapper on each pass keeps one attachment's
                            // reference from living past its iteration. The null check covers a
                            // pass that was skipped or failed before an object existed.
                            if (objRdoAttach != null && System.Runtime.InteropServices.Marshal.IsComObject(objRdoAttach))
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(objRdoAttach);

                            objRdoAttach = null;
                        }
                    }

                    // The comparison counts every source attachment, including skipped and
                    // embedded ones. Example: three attachments whose content IDs all appear in
                    // HTMLBody give 3 == 3, and the flag is set; if one of them is an embedded
                    // message, 2 != 3 and the flag is not set. A failure here is swallowed without
                    // logging.
                    try
                    {
                        //When all the attachments are inline,
                        //hide the attachment indicator.
                        if (iInlineCount == apptItem.Attachments.Count)
                        {
                            rdoAppObj.set_Fields("http://schemas.microsoft.com/mapi/id/{00062008-0000-0000-C000-000000000046}/8514000B", true);
                        }
                    }
                    catch (Exception)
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
                // Body is written here, HTMLBody further down and RTFBody after the recipients.
                // When several bodies are present, the later writes reach the target after this
                // one.
                if (!string.IsNullOrEmpty(apptItem.Body))
                {
                    rdoAppObj.Body = apptItem.Body;
                }
                // Only formats 1 to 3 are copied; 0, negatives, and 4 and above leave the target's
                // format.
                if (apptItem.BodyFormat > 0 && apptItem.BodyFormat < 4)
                {
                    rdoAppObj.BodyFormat = apptItem.BodyFormat;
                }
                // 0 (olFree) to 3 are copied; 4 and above are never written.
                if (apptItem.BusyStatus >= 0 && apptItem.BusyStatus < 4)
                {
                    rdoAppObj.BusyStatus = (Redemption.rdoBusyStatus)apptItem.BusyStatus;
                    //olFree       The time in which the appointment or meeting is scheduled is free 
                    //not scheduled for any appointments or meetings. The corresponding MAPI property 
                    //is FREEBUSY_FREE.
                    //olTentative            The time in which the appointment or meeting is scheduled is 
                    //tentatively considered as busy. The corresponding MAPI property is FREEBUSY_TENTATIVE.
                    //olBusy   The time in which the appointment or meeting is scheduled is busy. 
                    //Appointments and meetings that are marked as. Busy or out of the office are blocked 
                    //and appear as busy to anyone looking at your free/busy information. The corresponding 
                    //MAPI property is FREEBUSY_BUSY.
                    //olOutOfOffice            The time in which the appointment or meeting is scheduled 
                    //will be spent out of the office. The corresponding MAPI property is FREEBUSY_OOF.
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
                // 1/1/4500 (OutlookItem.NoDate) is the marker for an unset date, and that value
                // is never copied.
                if (apptItem.DeferredDeliveryTime != OutlookItem.NoDate)
                {
                    rdoAppObj.DeferredDeliveryTime = apptItem.DeferredDeliveryTime;
                }
                if (apptItem.DeleteAfterSubmit)
                {
                    //If true, the message client deletes the message after submission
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
                // FlagIcon values 1 through 6 are copied; 0 and anything above 6 are dropped.
                if (apptItem.FlagIcon > 0 && apptItem.FlagIcon <= 6)
                {
                    rdoAppObj.FlagIcon = apptItem.FlagIcon;
                }
                if (!string.IsNullOrEmpty(apptItem.FlagRequest))
                {
                    rdoAppObj.FlagRequest = apptItem.FlagRequest;
                }
                // Any positive status is copied; unlike FlagIcon, there is no upper bound.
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
                if (!string.IsNullOrEmpty(apptItem.HTMLBody))
                {
                    rdoAppObj.HTMLBody = apptItem.HTMLBody;
                }
                // Importance values 0 to 2 are copied, so 0 is written here, while out-of-range
                // values are not.
                if (apptItem.Importance >= 0 && apptItem.Importance <= 2)
                {
                    rdoAppObj.Importance = apptItem.Importance;
                }
                // Zero or negative codepages are not written.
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

                // An empty MessageClass keeps whatever class the target object already had.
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
                // Recipients get their own try, so a failure while adding or resolving them is
                // logged without stopping the reminder, sender and named-property copies that
                // follow.
                try
                {
                    // A null list skips both the adding and the ResolveAll call.
                    if (apptItem.Recipients != null)
                    {
                        int iRecipCnt = 0;
                        long lFlag = 0;
                        // lRecipientType is set back to -1 for each non-DL recipient before the
                        // attendee lists are searched.
                        long lRecipientType = -1;// flag = -1 means non-significant
                        DistListEntry objRecipient = null;
                        #region ----------- Recpt ---------------
                        for (iRecipCnt = 0; iRecipCnt < apptItem.Recipients.Count; iRecipCnt++)
                        {
                            objRecipient = apptItem.Recipients[iRecipCnt];
                            // flags holds a string of decimal digits. A null or non-numeric value
                            // counts as 0, so the recipient is still added.
                            Int64.TryParse(objRecipient.flags, out lFlag);

                            // Every recipient is added by name, even when flags do not parse. In
                            // the 1-based collection, the entry added on pass iRecipCnt is
                            // addressed as iRecipCnt + 1; this holds when the target had no
                            // recipients before the loop. On the first pass, for example, the code
                            // adds a name and then writes to index 1.
                            rdoAppObj.Recipients.Add(objRecipient.Name);
                            rdoAppObj.Recipients[iRecipCnt + 1].Address = objRecipient.EmailID;
                            //Validate, wheter the recipient type is DL
                            if ((lFlag & 2) == 2)
                            {
                                // Flags with bit 2 set take this branch. Example: "3" parses to 3,
                                // and 3 & 2 = 2, so the flag value, address, type and entry ID are
                                // written as raw properties; "1" gives 0 and goes to the role
                                // branch. This branch writes its values without the null checks
                                // used in the other branch, and it sets no role property.
                                rdoAppObj.Recipients[iRecipCnt + 1].set_Fields("http://schemas.microsoft.com/mapi/proptag/0x5FFD0003", lFlag);
                                rdoAppObj.Recipients[iRecipCnt + 1].set_Fields("http://schemas.microsoft.com/mapi/proptag/0x3003001E", objRecipient.EmailID);
                                rdoAppObj.Recipients[iRecipCnt + 1].set_Fields("http://schemas.microsoft.com/mapi/proptag/0x3002000A", objRecipient.Type);
                                rdoAppObj.Recipients[iRecipCnt + 1].set_Fields("http://schemas.microsoft.com/mapi/proptag/0x5FF70102", objRecipient.EntryID);
                            }
                            else
                            {
                                // The role comes from the first list whose text contains the name:
                                // required gives 1, optional 2, resources 3. Matching is by
                                // substring, so a name contained in a longer name also matches.
                                // A recipient found in no list gets -1.
                                lRecipientType = -1L;
                                if (apptItem.RequiredAttendees != null && apptItem.RequiredAttendees.IndexOf(objRecipient.Name) != -1)
                                {
                                    lRecipientType = 1L;
                                }
                                else if (apptItem.OptionalAttendees != null && apptItem.OptionalAttendees.IndexOf(objRecipient.Name) != -1)
                                {
                                    lRecipientType = 2L;
                                }
                                else if (apptItem.Resources != null && apptItem.Resources.IndexOf(objRecipient.Name) != -1)
                                {
                                    lRecipientType = 3L;
                                }
                                // The role is written for every non-DL recipient, so an unmatched
                                // recipient gets -1 written explicitly.
                                rdoAppObj.Recipients[iRecipCnt + 1].set_Fields("http://schemas.microsoft.com/mapi/proptag/0x0C150003", lRecipientType);

                                // These three raw properties are written only when the source
                                // value is non-null, unlike in the DL branch above.
                                if (objRecipient.EmailID != null)
                                {
                                    rdoAppObj.Recipients[iRecipCnt + 1].set_Fields("http://schemas.microsoft.com/mapi/proptag/0x3003001E", objRecipient.EmailID);
                                }
                                if (objRecipient.Type != null)
                                {
                                    rdoAppObj.Recipients[iRecipCnt + 1].set_Fields("http://schemas.microsoft.com/mapi/proptag/0x3002000A", objRecipient.Type);
                                }
                                if (objRecipient.EntryID != null)
                                {
                                    rdoAppObj.Recipients[iRecipCnt + 1].set_Fields("http://schemas.microsoft.com/mapi/proptag/0x5FF70102", objRecipient.EntryID);
                                }
                            }
                        }
                        // Resolving comes after every recipient is added and its fields are set. A
                        // failure here is logged with the rest of the recipient block.
                        rdoAppObj.Recipients.ResolveAll(false, null);
                        #endregion
                    }
                }
                catch (Exception ex)
                {
                    m_objLogFile.Fatal(ex.Message);
                    m_objLogFile.Fatal(ex.StackTrace);
                }
                //---------------------Appt Properties------------------------------

                //Reminder Properties
                if (apptItem.ReminderMinutesBeforeStart > 0)
                {
                    // A zero or negative minute count leaves the target's own value.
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
                // ReminderSet is written in both cases, so a false source clears any reminder
                // already set on the target.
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
                // RTFBody is written after both HTMLBody and Body.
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
                // Sensitivity values 0 to 3 are copied, so 0 is written; negatives and 4 and above
                // are not.
                if (apptItem.Sensitivity >= 0 && apptItem.Sensitivity < 4)
                {
                    rdoAppObj.Sensitivity = apptItem.Sensitivity;
                    //olConfidential   The item has been marked as confidential. 
                    //The corresponding MAPI property value is 3.
                    //olNormal         No special treatment for the item. The corresponding 
                    //MAPI property value is 0.
                    //olPersonal       The item has been marked as personal. 
                    //The corresponding MAPI property value is 1.
                    //olPrivate        The item has been marked as private. The corresponding 
                    //MAPI property value is 2.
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
                // Duration is written before Start and End, so when all three are set, End is the
                // last of them to reach the target.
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
                // UnRead is copied whatever its value, so a read source item clears the unread
                // state on the target.
                rdoAppObj.UnRead = apptItem.UnRead;
                if (!string.IsNullOrEmpty(apptItem.VotingOptions))
                {
                    rdoAppObj.VotingOptions = apptItem.VotingOptions;
                }
                if (!string.IsNullOrEmpty(apptItem.VotingResponse))
                {
                    rdoAppObj.VotingResponse = apptItem.VotingResponse;
                }
                // Message flags are always written, cast to long. This call sits only inside the
                // outer try, so a failure here skips every named property below.
                rdoAppObj.set_Fields(PropertyTagCollection.PR_MESSAGE_FLAGS, (long)apptItem.Flags);

                #region ----------Appt PROPS ---------
                // From here on, each named property has its own try, so one rejected value is
                // logged and the rest are still written. Booleans are written only when true,
                // numbers only when positive or in range, strings only when non-empty, and dates
                // only when not NoDate.
                try
                {
                    //MeetingRequestWasSent
                    if (apptItem.MeetingRequestWasSent)
                    rdoAppObj.set_Fields("http://schemas.microsoft.com/mapi/id/{00062002-0000-0000-C000-000000000046}/8229000B", apptItem.MeetingRequestWasSent);
                }
                catch (Exception Ex)
                {
                    m_objLogFile.Fatal(Ex.Message);
                    m_objLogFile.Fatal(Ex.StackTrace);
                }
                // ApptColor values 1 to 10 are written; 0 is treated as unset.
                try
                {
                    //ApptColor
                    if (apptItem.ApptColor > 0 && apptItem.ApptColor <= 10)
                        rdoAppObj.set_Fields("http://schemas.microsoft.com/mapi/id/{00062002-0000-0000-C000-000000000046}/82140003", apptItem.ApptColor);
                }
                catch (Exception Ex)
                {
                    m_objLogFile.Fatal(Ex.Message);
                    m_objLogFile.Fatal(Ex.StackTrace);
                }
                // IntendedBusyStatus is written only for 1 to 4, so 0 is never written here, even
                // though BusyStatus above accepts 0.
                try
                {
                    //IntendedBusyStatus
                    if (apptItem.IntendedBusyStatus > 0 && apptItem.IntendedBusyStatus <= 4)
                        rdoAppObj.set_Fields("http://schemas.microsoft.com/mapi/id/{00062002-0000-0000-C000-000000000046}/82240003", apptItem.IntendedBusyStatus);
                }
                catch (Exception Ex)
                {
                    m_objLogFile.Fatal(Ex.Message);
                    m_objLogFile.Fatal(Ex.StackTrace);
                }
                try
                {
                    //ApptCounterProposalDuration
                    if (apptItem.ApptCounterProposalDuration > 0)
                        rdoAppObj.set_Fields("http://schemas.microsoft.com/mapi/id/{00062002-0000-0000-C000-000000000046}/82560003", apptItem.ApptCounterProposalDuration);
                }
                catch (Exception Ex)
                {
                    m_objLogFile.Fatal(Ex.Message);
                    m_objLogFile.Fatal(Ex.StackTrace);
                }
                try
                {
                    //ApptAuxFlags
                    if (apptItem.ApptAuxFlags > 0)
                        rdoAppObj.set_Fields("http://schemas.microsoft.com/mapi/id/{00062002-0000-0000-C000-000000000046}/82070003", apptItem.ApptAuxFlags);
                }
                catch (Exception Ex)
                {
                    m_objLogFile.Fatal(Ex.Message);
                    m_objLogFile.Fatal(Ex.StackTrace);
                }
                try
                {
                    //ApptCounterProposal
                    if (apptItem.ApptCounterProposal)
                        rdoAppObj.set_Fields("http://schemas.microsoft.com/mapi/id/{00062002-0000-0000-C000-000000000046}/8257000B", apptItem.ApptCounterProposal);
                }
                catch (Exception Ex)
                {
                    m_objLogFile.Fatal(Ex.Message);
                    m_objLogFile.Fatal(Ex.StackTrace);
                }
                // A failure on ApptProposalNum is dropped silently, while the neighbouring blocks
                // log theirs.
                try
                {
                    //ApptProposalNum
                    if (apptItem.ApptProposalNum > 0)
                        rdoAppObj.set_Fields("http://schemas.microsoft.com/mapi/id/{00062002-0000-0000-C000-000000000046}/82590003", apptItem.ApptProposalNum);
                }
                catch (Exception)
                {
                }
                try
                {
                    //AllowNewTimeProposal
                    if (apptItem.AllowNewTimeProposal)
                        rdoAppObj.set_Fields("http://schemas.microsoft.com/mapi/id/{00062002-0000-0000-C000-000000000046}/825A000B", apptItem.AllowNewTimeProposal);
                }
                catch (Exception Ex)
                {
                    m_objLogFile.Fatal(Ex.Message);
                    m_objLogFile.Fatal(Ex.StackTrace);
                }
                // IsRecurring, RecurrenceType, RecurrencePattern and RecurrenceState are written
                // independently, each only when set, so a source that has only some of them passes
                // on only those.
                try
                {
                    //IsRecurring
                    if (apptItem.IsRecurring)
                        rdoAppObj.set_Fields("http://schemas.microsoft.com/mapi/id/{00062002-0000-0000-C000-000000000046}/8223000B", apptItem.IsRecurring);
                }
                catch (Exception Ex)
                {
                    m_objLogFile.Fatal(Ex.Message);
                    m_objLogFile.Fatal(Ex.StackTrace);
                }
                try
                {
                    //RecurrenceType
                    if (apptItem.RecurrenceType > 0)
                        rdoAppObj.set_Fields("http://schemas.microsoft.com/mapi/id/{00062002-0000-0000-C000-000000000046}/82310003", apptItem.RecurrenceType);
                }
                catch (Exception Ex)
                {
                    m_objLogFile.Fatal(Ex.Message);
                    m_objLogFile.Fatal(Ex.StackTrace);
                }
                try
                {
                    //RecurrencePattern
                    if (!string.IsNullOrEmpty(apptItem.RecurrencePattern))
                        rdoAppObj.set_Fields("http://schemas.microsoft.com/mapi/id/{00062002-0000-0000-C000-000000000046}/8232001F", apptItem.RecurrencePattern);
                }
                catch (Exception Ex)
                {
                    m_objLogFile.Fatal(Ex.Message);
                    m_objLogFile.Fatal(Ex.StackTrace);
                }
                try
                {
                    //RecurrenceState
                    if (!string.IsNullOrEmpty(apptItem.RecurrenceState))
                        rdoAppObj.set_Fields("http://schemas.microsoft.com/mapi/id/{00062002-0000-0000-C000-000000000046}/82160102", apptItem.RecurrenceState);
                }
                catch (Exception Ex)
                {
                    m_objLogFile.Fatal(Ex.Message);
                    m_objLogFile.Fatal(Ex.StackTrace);
                }
                try
                {
                    //TimeZone
                    if (!string.IsNullOrEmpty(apptItem.TimeZone))
                        rdoAppObj.set_Fields("http://schemas.microsoft.com/mapi/id/{00062002-0000-0000-C000-000000000046}/8234001F", apptItem.TimeZone);
                }
                catch (Exception Ex)
                {
                    m_objLogFile.Fatal(Ex.Message);
                    m_objLogFile.Fatal(Ex.StackTrace);
                }
                // ClipStart and ClipEnd use the same NoDate test as the plain date fields, and
                // each is written on its own.
                try
                {
                    //ClipStart
                    if (apptItem.ClipStart != OutlookItem.NoDate)
                        rdoAppObj.set_Fields("http://schemas.microsoft.com/mapi/id/{00062002-0000-0000-C000-000000000046}/82350040", apptItem.ClipStart);
                }
                catch (Exception Ex)
                {
                    m_objLogFile.Fatal(Ex.Message);
                    m_objLogFile.Fatal(Ex.StackTrace);
                }
                try
                {
                    //ClipEnd
                    if (apptItem.ClipEnd != OutlookItem.NoDate)
                        rdoAppObj.set_Fields("http://schemas.microsoft.com/mapi/id/{00062002-0000-0000-C000-000000000046}/82360040", apptItem.ClipEnd);
                }
                catch (Exception Ex)
                {
                    m_objLogFile.Fatal(Ex.Message);
                    m_objLogFile.Fatal(Ex.StackTrace);
                }
                try
                {
                    //AutoStartWhen
                    if (apptItem.AutoStartWhen > 0)
                        rdoAppObj.set_Fields("http://schemas.microsoft.com/mapi/id/{00062002-0000-0000-C000-000000000046}/82450003", apptItem.AutoStartWhen);
                }
                catch (Exception Ex)
                {
                    m_objLogFile.Fatal(Ex.Message);
                    m_objLogFile.Fatal(Ex.StackTrace);
                }
                // CommonStart, CommonEnd, TaskMode and Contacts use a different property-set GUID
                // from the blocks above: the same one used for the hide-attachment flag.
                try
                {
                    //CommonStart
                    if (apptItem.CommonStart != OutlookItem.NoDate)
                        rdoAppObj.set_Fields("http://schemas.microsoft.com/mapi/id/{00062008-0000-0000-C000-000000000046}/85160040", apptItem.CommonStart);
                }
                catch (Exception Ex)
                {
                    m_objLogFile.Fatal(Ex.Message);
                    m_objLogFile.Fatal(Ex.StackTrace);
                }
                try
                {
                    //CommonEnd
                    if (apptItem.CommonEnd != OutlookItem.NoDate)
                        rdoAppObj.set_Fields("http://schemas.microsoft.com/mapi/id/{00062008-0000-0000-C000-000000000046}/85170040", apptItem.CommonEnd);
                }
                catch (Exception Ex)
                {
                    m_objLogFile.Fatal(Ex.Message);
                    m_objLogFile.Fatal(Ex.StackTrace);
                }
                try
                {
                    //TaskMode
                    if (apptItem.TaskMode > 0)
                        rdoAppObj.set_Fields("http://schemas.microsoft.com/mapi/id/{00062008-0000-0000-C000-000000000046}/85180003", apptItem.TaskMode);
                }
                catch (Exception Ex)
                {
                    m_objLogFile.Fatal(Ex.Message);
                    m_objLogFile.Fatal(Ex.StackTrace);
                }
                // Contacts is passed to set_Fields as the single source string, only when it is
                // non-empty.
                try
                {
                    //Contacts
                    if (!string.IsNullOrEmpty(apptItem.Contacts))
                        rdoAppObj.set_Fields("http://schemas.microsoft.com/mapi/id/{00062008-0000-0000-C000-000000000046}/853A101F", apptItem.Contacts);
                }
                catch (Exception Ex)
                {
                    m_objLogFile.Fatal(Ex.Message);
                    m_objLogFile.Fatal(Ex.StackTrace);
                }
                #endregion ------Appt PROPS ---------------
            }
            catch (Exception Ex)
            {
                // This logging covers any exception not caught by an inner block; execution then
                // continues to the return.
                m_objLogFile.Fatal(Ex.Message);
                m_objLogFile.Fatal(Ex.StackTrace);
            }
            // Reached after success or after any caught failure, so true means the inputs were
            // non-null, not that every property was copied.
            return true;
        }
    }
}
