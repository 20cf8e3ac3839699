/*
 * Copies a recovered journal item or distribution list onto a Redemption RDO object of the
 * matching kind, property by property, along with its attachments and, for a distribution list,
 * its members. Most properties are written only when the source holds a meaningful value, such as
 * a true flag, a non-empty string, a positive or in-range number, or a date other than the no-date
 * sentinel, so the target otherwise keeps its own default. Each attachment is added, filled in,
 * saved and has its COM wrapper released in the same loop pass. Errors are logged through
 * m_objLogFile and swallowed rather than rethrown. Both methods return false only for null
 * arguments. Attachments are saved here, but the item object itself is only changed, not saved.
 */
using System;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using System.Runtime.CompilerServices;

namespace PrinoVex.Recovery.Email
{
    public partial class PSTReader64Bit : PSTReaderManager
    {
        /// <summary>
        /// Fills the caller's journal RDO object from the recovered journal item; the target must
        /// already exist, since a null target returns false before anything is written.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool JournalItemToRDOJrnl(JournalItem JrnlItem, ref Redemption.RDOJournalItem rdoJrnlObj)
        {
            try
            {
                // Either argument null gives false; any later failure still ends in true, so true
                // means only that copying was attempted.
                if (JrnlItem == null || rdoJrnlObj == null)
                {
                    return false;
                }

                #region "Checking for Reserved Properties and Setting Values"
                // Copied only when positive; zero or negative leaves the target's value alone.
                if (JrnlItem._Reserved4 > 0)
                {
                    rdoJrnlObj._Reserved4 = JrnlItem._Reserved4;
                }
                #endregion

                #region "JournalItem Properties"

                //AlternateRecipientAllowed
                if (JrnlItem.AlternateRecipientAllowed)
                {
                    // Boolean properties follow one rule throughout: they are written only when
                    // true. A false source never writes false, so a target that starts with true
                    // keeps it; ReminderSet further down is the one exception.
                    rdoJrnlObj.AlternateRecipientAllowed = JrnlItem.AlternateRecipientAllowed;
                }

                //Attachments
                if (JrnlItem.Attachments != null && JrnlItem.Attachments.Count > 0)
                {
                    // Declared outside the loop so the finally block of each pass can release
                    // whichever wrapper that pass produced, whether from Attachments.Add or from
                    // the embedded-message helper.
                    Redemption.RDOAttachment rdoAttachmentObj = null;
                    // Reset to false after each successful Add, so the inline decision for one
                    // attachment never carries over from the one before.
                    bool IsInlineAttachment = false;
                    // Counts attachments judged inline across the whole loop; it is compared with
                    // the full attachment count after each ordinary pass.
                    int iInlineImageCount = 0;
                    // One failing attachment is logged and skipped; the others are still copied.
                    foreach (Attachment attachmentObj in JrnlItem.Attachments)
                    {
                        try
                        {
                            // A non-embedded attachment with no byte content is treated as corrupt
                            // and dropped. The continue still runs the finally block, but it also
                            // skips the inline-image check for this pass.
                            if (!attachmentObj.IsEmbedded && attachmentObj.AsArray == null)
                            {
                                //Attachment is Corrupt
                                continue;
                            }
                            // An embedded attachment is handed to the embedded-message helper only
                            // when its message is present; an embedded one whose message is null
                            // falls through to the ordinary Add path below.
                            if (attachmentObj.IsEmbedded && attachmentObj.EmbeddedMessage != null)
                            {
                                int iParentKind = 13;
                                // The target is put in an object local because the helper takes
                                // its parent by ref as object, and a C# ref argument must match
                                // the parameter type exactly.
                                object objParentItem = rdoJrnlObj;
                                // rdoAttachmentObj is passed by ref, so any wrapper the helper
                                // leaves in it is released by this pass's finally block.
                                MapToRDOEmbeddedAttachmentObject(iParentKind, ref objParentItem, ref rdoAttachmentObj, attachmentObj);
                                // Leaving here skips the Save below and the inline-image check
                                // after the finally block; embedded attachments never add to
                                // iInlineImageCount.
                                continue;
                            }
                            // The content, type, position and display name go in at creation;
                            // display name and position are set again below only when the source
                            // has non-empty or positive values.
                            rdoAttachmentObj = rdoJrnlObj.Attachments.Add(attachmentObj.AsArray, attachmentObj.Type, attachmentObj.Position, attachmentObj.DisplayName);
                            IsInlineAttachment = false;
                            if (!string.IsNullOrEmpty(attachmentObj.DisplayName))
                            {
                                rdoAttachmentObj.DisplayName = attachmentObj.DisplayName;
                            }
                            if (!string.IsNullOrEmpty(attachmentObj.FileName))
                            {
                                rdoAttachmentObj.FileName = attachmentObj.FileName;
                            }
                            if (!string.IsNullOrEmpty(attachmentObj.PathName))
                            {
                                rdoAttachmentObj.PathName = attachmentObj.PathName;
                            }
                            // Position is copied only when positive, so zero keeps whatever Add
                            // assigned.
                            if (attachmentObj.Position > 0)
                            {
                                rdoAttachmentObj.Position = attachmentObj.Position;
                            }
                            if (!string.IsNullOrEmpty(attachmentObj.ContentID))
                            {
                                // The content ID is written through a raw MAPI property tag rather
                                // than a named accessor on the attachment.
                                rdoAttachmentObj[(uint)0x3712001E] = attachmentObj.ContentID;
                                // With a null source HTML body, any attachment that has a content
                                // ID counts as inline. With a non-null body, the ID must appear in
                                // it: for example, ID "img1" and a body containing "cid:img1"
                                // gives a match. An empty but non-null body never matches a
                                // non-empty ID.
                                if (JrnlItem.HTMLBody == null || JrnlItem.HTMLBody.IndexOf(attachmentObj.ContentID) != -1)
                                {
                                    IsInlineAttachment = true;
                                    iInlineImageCount++;
                                }
                            }
                            // Hidden is carried over only for attachments judged inline; a hidden
                            // attachment that is not inline is added visible.
                            if (IsInlineAttachment && attachmentObj.Hidden)
                            {
                                rdoAttachmentObj.Hidden = attachmentObj.Hidden;
                            }
                            // Saved inside the try, so an attachment that fails before this point
                            // is not saved, while items set before the failure stay on the unsaved
                            // attachment.
                            rdoAttachmentObj.Save();
                        }
                        catch (Exception ex)
                        {
                            // Logs message and stack trace, then continues with the next
                            // attachment. The continue skips the inline-image check for this pass,
                            // but finally still releases the wrapper.
                            m_objLogFile.Fatal(ex.Message);
                            m_objLogFile.Fatal(ex.StackTrace);
                            continue;
                        }
                        finally
                        {
                            // Releasing the COM wrapper here, rather than waiting for garbage
                            // collection, keeps one reference alive per pass at most, even when
                            // Add or Save throws.
                            if (rdoAttachmentObj != null && Marshal.IsComObject(rdoAttachmentObj))
                            {
                                Marshal.ReleaseComObject(rdoAttachmentObj);
                            }
                            // Clearing the variable matters when the next pass fails inside Add
                            // before assigning it: without this line, that pass's finally would
                            // release the previous, already released wrapper again.
                            rdoAttachmentObj = null;
                        }
                        try
                        {
                            // The flag is set only when every attachment in the source list was
                            // counted as inline. For example, two attachments whose content IDs
                            // both appear in the HTML body give 2 == 2 and set it. With three
                            // attachments where one is embedded or corrupt, the count stops at 2
                            // and the flag is never set.
                            if (iInlineImageCount == JrnlItem.Attachments.Count)
                            {
                                //Inline Image Present
                                rdoJrnlObj["http://schemas.microsoft.com/mapi/id/{00062008-0000-0000-C000-000000000046}/8514000B"] = true;
                            }
                        }
                        catch (Exception)
                        {
                            //No Need to Handle
                        }
                    }
                }

                //AutoForwarded
                if (JrnlItem.AutoForwarded)
                {
                    // Like every guarded copy in this method, a failure in a setter jumps to the
                    // outer catch, and the properties after it are not written.
                    rdoJrnlObj.AutoForwarded = JrnlItem.AutoForwarded;
                }

                //BCC
                if (!string.IsNullOrEmpty(JrnlItem.BCC))
                {
                    // String properties are copied only when non-empty; null and "" leave the
                    // target untouched, so a target value cannot be cleared by an empty source.
                    rdoJrnlObj.BCC = JrnlItem.BCC;
                }

                //BillingInformation
                if (!string.IsNullOrEmpty(JrnlItem.BillingInformation))
                {
                    rdoJrnlObj.BillingInformation = JrnlItem.BillingInformation;
                }

                //Body
                if (!string.IsNullOrEmpty(JrnlItem.Body))
                {
                    // Body, HTMLBody and RTFBody are each set separately in this order when
                    // present, and all run after the attachments were added.
                    rdoJrnlObj.Body = JrnlItem.Body;
                }

                //BodyFormat
                if (JrnlItem.BodyFormat > 0 && JrnlItem.BodyFormat < 4)
                {
                    // Only 1 to 3 are accepted; for example, 0 or 4 is skipped and the target
                    // keeps its own body format.
                    rdoJrnlObj.BodyFormat = JrnlItem.BodyFormat;
                }

                //Categories
                if (!string.IsNullOrEmpty(JrnlItem.Categories))
                {
                    rdoJrnlObj.Categories = JrnlItem.Categories;
                }

                //CC
                if (!string.IsNullOrEmpty(JrnlItem.CC))
                {
                    rdoJrnlObj.CC = JrnlItem.CC;
                }

                //Companies
                if (!string.IsNullOrEmpty(JrnlItem.Companies))
                {
                    rdoJrnlObj.Companies = JrnlItem.Companies;
                }

                //ConversationTopic
                if (!string.IsNullOrEmpty(JrnlItem.ConversationTopic))
                {
                    rdoJrnlObj.ConversationTopic = JrnlItem.ConversationTopic;
                }
                //DeferredDeliveryTime
                if (JrnlItem.DeferredDeliveryTime != OutlookItem.NoDate)
                {
                    // Date properties are copied only when they differ from this sentinel, which
                    // marks "no date" in the source; with the sentinel, the target keeps its own
                    // default.
                    rdoJrnlObj.DeferredDeliveryTime = JrnlItem.DeferredDeliveryTime;
                }

                //DeleteAfterSubmit
                if (JrnlItem.DeleteAfterSubmit)
                {
                    rdoJrnlObj.DeleteAfterSubmit = JrnlItem.DeleteAfterSubmit;
                }

                //DocPosted
                if (JrnlItem.DocPosted)
                {
                    rdoJrnlObj.DocPosted = JrnlItem.DocPosted;
                }

                //DocPrinted
                if (JrnlItem.DocPrinted)
                {
                    rdoJrnlObj.DocPrinted = JrnlItem.DocPrinted;
                }

                //DocRouted
                if (JrnlItem.DocRouted)
                {
                    rdoJrnlObj.DocRouted = JrnlItem.DocRouted;
                }

                //DocSaved
                if (JrnlItem.DocSaved)
                {
                    rdoJrnlObj.DocSaved = JrnlItem.DocSaved;
                }

                //DownloadPictures
                if (JrnlItem.DownloadPictures)
                {
                    rdoJrnlObj.DownloadPictures = JrnlItem.DownloadPictures;
                }

                //Duration
                if (JrnlItem.Duration > 0)
                {
                    // Zero or negative durations are not written.
                    rdoJrnlObj.Duration = JrnlItem.Duration;
                }

                //ExpiryTime
                if (JrnlItem.ExpiryTime != OutlookItem.NoDate)
                {
                    rdoJrnlObj.ExpiryTime = JrnlItem.ExpiryTime;
                }

                //FlagDueBy
                if (JrnlItem.FlagDueBy != OutlookItem.NoDate)
                {
                    rdoJrnlObj.FlagDueBy = JrnlItem.FlagDueBy;
                }

                //FlagIcon
                if (JrnlItem.FlagIcon > 0 && JrnlItem.FlagIcon <= 6)
                {
                    // Accepted range is 1 to 6 inclusive; 0, meaning no value here, and anything
                    // above 6 are skipped.
                    rdoJrnlObj.FlagIcon = JrnlItem.FlagIcon;
                }

                //FlagRequest
                if (!string.IsNullOrEmpty(JrnlItem.FlagRequest))
                {
                    rdoJrnlObj.FlagRequest = JrnlItem.FlagRequest;
                }

                //FlagStatus
                if (JrnlItem.FlagStatus > 0)
                {
                    // Any positive status is passed through without an upper bound, unlike
                    // FlagIcon above.
                    rdoJrnlObj.FlagStatus = JrnlItem.FlagStatus;
                }

                //HidePaperClip
                if (JrnlItem.HidePaperClip)
                {
                    rdoJrnlObj.HidePaperClip = JrnlItem.HidePaperClip;
                }

                //HTMLBody
                if (!string.IsNullOrEmpty(JrnlItem.HTMLBody))
                {
                    rdoJrnlObj.HTMLBody = JrnlItem.HTMLBody;
                }

                //Importance
                if (JrnlItem.Importance >= 0 && JrnlItem.Importance <= 2)
                {
                    // Range 0 to 2 inclusive, so 0 is copied here, unlike the positive-only
                    // checks; for example, 3 is skipped.
                    rdoJrnlObj.Importance = JrnlItem.Importance;
                }

                //InternetCodepage
                if (JrnlItem.InternetCodepage > 0)
                {
                    // Any positive code page is copied as is; 0 or negative is skipped.
                    rdoJrnlObj.InternetCodepage = JrnlItem.InternetCodepage;
                }

                //MessageClass
                if (!string.IsNullOrEmpty(JrnlItem.MessageClass))
                {
                    rdoJrnlObj.MessageClass = JrnlItem.MessageClass;
                }

                //Mileage
                if (!string.IsNullOrEmpty(JrnlItem.Mileage))
                {
                    rdoJrnlObj.Mileage = JrnlItem.Mileage;
                }

                //NoAging
                if (JrnlItem.NoAging)
                {
                    rdoJrnlObj.NoAging = JrnlItem.NoAging;
                }

                //OriginatorDeliveryReportRequested
                if (JrnlItem.OriginatorDeliveryReportRequested)
                {
                    rdoJrnlObj.OriginatorDeliveryReportRequested = JrnlItem.OriginatorDeliveryReportRequested;
                }

                //ReadReceiptRequested
                if (JrnlItem.ReadReceiptRequested)
                {
                    rdoJrnlObj.ReadReceiptRequested = JrnlItem.ReadReceiptRequested;
                }

                //ReceivedByName
                if (!string.IsNullOrEmpty(JrnlItem.ReceivedByName))
                {
                    rdoJrnlObj.ReceivedByName = JrnlItem.ReceivedByName;
                }

                //ReceivedOnBehalfOfEntryID
                if (!string.IsNullOrEmpty(JrnlItem.ReceivedOnBehalfOfEntryID))
                {
                    rdoJrnlObj.ReceivedOnBehalfOfEntryID = JrnlItem.ReceivedOnBehalfOfEntryID;
                }

                //ReceivedOnBehalfOfName
                if (!string.IsNullOrEmpty(JrnlItem.ReceivedOnBehalfOfName))
                {
                    rdoJrnlObj.ReceivedOnBehalfOfName = JrnlItem.ReceivedOnBehalfOfName;
                }

                //ReceivedTime
                if (JrnlItem.ReceivedTime != OutlookItem.NoDate)
                {
                    rdoJrnlObj.ReceivedTime = JrnlItem.ReceivedTime;
                }

                //RecipientReassignmentProhibited
                if (JrnlItem.RecipientReassignmentProhibited)
                {
                    rdoJrnlObj.RecipientReassignmentProhibited = JrnlItem.RecipientReassignmentProhibited;
                }

                //ReminderOverrideDefault
                if (JrnlItem.ReminderOverrideDefault)
                {
                    rdoJrnlObj.ReminderOverrideDefault = JrnlItem.ReminderOverrideDefault;
                }

                //ReminderPlaySound
                if (JrnlItem.ReminderPlaySound)
                {
                    rdoJrnlObj.ReminderPlaySound = JrnlItem.ReminderPlaySound;
                }

                //ReminderSet
                if (JrnlItem.ReminderSet)
                {
                    // Unlike the other flags, ReminderSet is always written, so a false source
                    // clears a reminder the target may have had.
                    rdoJrnlObj.ReminderSet = true;
                }
                else
                {
                    rdoJrnlObj.ReminderSet = false;
                }

                //ReminderSoundFile
                if (!string.IsNullOrEmpty(JrnlItem.ReminderSoundFile))
                {
                    rdoJrnlObj.ReminderSoundFile = JrnlItem.ReminderSoundFile;
                }

                //ReminderTime
                if (JrnlItem.ReminderTime != OutlookItem.NoDate)
                {
                    rdoJrnlObj.ReminderTime = JrnlItem.ReminderTime;
                }

                //RTFBody
                if (!string.IsNullOrEmpty(JrnlItem.RTFBody))
                {
                    rdoJrnlObj.RTFBody = JrnlItem.RTFBody;
                }

                //SenderEmailAddress
                if (!string.IsNullOrEmpty(JrnlItem.SenderEmailAddress))
                {
                    rdoJrnlObj.SenderEmailAddress = JrnlItem.SenderEmailAddress;
                }

                //SenderEmailType
                if (!string.IsNullOrEmpty(JrnlItem.SenderEmailType))
                {
                    rdoJrnlObj.SenderEmailType = JrnlItem.SenderEmailType;
                }

                //SenderEntryID
                if (!string.IsNullOrEmpty(JrnlItem.SenderEntryID))
                {
                    rdoJrnlObj.SenderEntryID = JrnlItem.SenderEntryID;
                }

                //SenderName
                if (!string.IsNullOrEmpty(JrnlItem.SenderName))
                {
                    rdoJrnlObj.SenderName = JrnlItem.SenderName;
                }

                //Sensitivity
                if (JrnlItem.Sensitivity >= 0 && JrnlItem.Sensitivity < 4)
                {
                    // Range 0 to 3 inclusive; 4 or a negative value leaves the target's
                    // sensitivity unchanged.
                    rdoJrnlObj.Sensitivity = JrnlItem.Sensitivity;
                }

                //SentOn
                if (JrnlItem.SentOn != OutlookItem.NoDate)
                {
                    rdoJrnlObj.SentOn = JrnlItem.SentOn;
                }

                //SentOnBehalfOfEmailAddress
                if (!string.IsNullOrEmpty(JrnlItem.SentOnBehalfOfEmailAddress))
                {
                    rdoJrnlObj.SentOnBehalfOfEmailAddress = JrnlItem.SentOnBehalfOfEmailAddress;
                }

                //SentOnBehalfOfEmailType
                if (!string.IsNullOrEmpty(JrnlItem.SentOnBehalfOfEmailType))
                {
                    rdoJrnlObj.SentOnBehalfOfEmailType = JrnlItem.SentOnBehalfOfEmailType;
                }

                //SentOnBehalfOfEntryID
                if (!string.IsNullOrEmpty(JrnlItem.SentOnBehalfOfEntryID))
                {
                    rdoJrnlObj.SentOnBehalfOfEntryID = JrnlItem.SentOnBehalfOfEntryID;
                }

                //SentOnBehalfOfName
                if (!string.IsNullOrEmpty(JrnlItem.SentOnBehalfOfName))
                {
                    rdoJrnlObj.SentOnBehalfOfName = JrnlItem.SentOnBehalfOfName;
                }

                //Start
                if (JrnlItem.Start != OutlookItem.NoDate)
                {
                    // Start and End are checked separately, so one can be copied while the other
                    // keeps the target's default.
                    rdoJrnlObj.Start = JrnlItem.Start;
                }

                //End
                if (JrnlItem.End != OutlookItem.NoDate)
                {
                    rdoJrnlObj.End = JrnlItem.End;
                }

                //Subject
                if (!string.IsNullOrEmpty(JrnlItem.Subject))
                {
                    rdoJrnlObj.Subject = JrnlItem.Subject;
                }

                //To
                if (!string.IsNullOrEmpty(JrnlItem.To))
                {
                    rdoJrnlObj.To = JrnlItem.To;
                }

                //Type
                if (!string.IsNullOrEmpty(JrnlItem.Type))
                {
                    rdoJrnlObj.Type = JrnlItem.Type;
                }

                //UnRead

                if (JrnlItem.UnRead)
                {
                    // Only true is copied; a false source leaves the target's read state as it
                    // was.
                    rdoJrnlObj.UnRead = JrnlItem.UnRead;
                }

                //VotingOptions
                if (!string.IsNullOrEmpty(JrnlItem.VotingOptions))
                {
                    rdoJrnlObj.VotingOptions = JrnlItem.VotingOptions;
                }

                //VotingResponse
                if (!string.IsNullOrEmpty(JrnlItem.VotingResponse))
                {
                    rdoJrnlObj.VotingResponse = JrnlItem.VotingResponse;
                }

                //Flags
                rdoJrnlObj[PropertyTagCollection.PR_MESSAGE_FLAGS] = (long)JrnlItem.Flags;

                // Message flags have just been written unconditionally, including zero, after
                // every other property. Contacts gets its own try so that a failure writing this
                // named property is logged without reaching the outer catch.
                try
                {
                    if (!string.IsNullOrEmpty(JrnlItem.Contacts))
                    {
                        // Stored under a named MAPI property in the same property set as the
                        // inline-image flag above, assigned the source's contacts string as is.
                        rdoJrnlObj["http://schemas.microsoft.com/mapi/id/{00062008-0000-0000-C000-000000000046}/853A101F"] = JrnlItem.Contacts;
                    }
                }
                catch (Exception ex)
                {
                    // Logged only; the method still returns true.
                    m_objLogFile.Fatal(ex.Message);
                    m_objLogFile.Fatal(ex.StackTrace);
                }
                #endregion
            }
            catch (Exception ex)
            {
                // Any exception escaping the blocks above stops the copy at that property;
                // everything written before it stays on the target.
                m_objLogFile.Fatal(ex.Message);
                m_objLogFile.Fatal(ex.StackTrace);
            }
            // Reached both after a full copy and after a logged failure, so callers cannot tell
            // the two apart from the return value.
            return true;
        }

        /// <summary>
        /// Fills the caller's distribution-list RDO object from the recovered list: attachments
        /// first, then the header properties, with members added in the middle of the property
        /// sequence. The shared rules are the same as in the journal copy above.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool DistListItemToRDODistLst(DistListItem distListItem, ref Redemption.RDODistListItem rdoDistLstObj)
        {
            // The null check sits outside the try here; the outcome matches the journal method,
            // false for a null argument and true otherwise.
            if (distListItem == null || rdoDistLstObj == null)
            {
                return false;
            }
            try
            {
                #region "Checking for Reserved Properties and Setting Values"
                // Copied only when positive, the same rule as the journal copy.
                if (distListItem._Reserved4 > 0)
                {
                    rdoDistLstObj._Reserved4 = distListItem._Reserved4;
                }
                #endregion

                #region "DistList Properties"
                //AlternateRecipientAllowed
                if (distListItem.AlternateRecipientAllowed)
                {
                    // True-only copying applies to booleans here as well; ReminderSet again is the
                    // exception.
                    rdoDistLstObj.AlternateRecipientAllowed = distListItem.AlternateRecipientAllowed;
                }

                //Attachments
                if (distListItem.Attachments != null && distListItem.Attachments.Count > 0)
                {
                    // Shared across passes so the finally block can release whatever the current
                    // pass created.
                    Redemption.RDOAttachment rdoAttachmentObj = null;
                    // There is no corrupt-attachment or inline-image check in this loop, and no
                    // inline-image flag is set on the list.
                    foreach (Attachment attachmentObj in distListItem.Attachments)
                    {
                        try
                        {
                            // Unlike the journal copy, this path does not check for missing
                            // content or embedded messages: every attachment goes through
                            // Attachments.Add. A failure on one attachment drops only that
                            // attachment and is logged.
                            rdoAttachmentObj = rdoDistLstObj.Attachments.Add(attachmentObj.AsArray, attachmentObj.Type, attachmentObj.Position, attachmentObj.DisplayName);
                            // Display name and file name are copied only when non-empty, so the
                            // value given to Add stays otherwise.
                            if (!string.IsNullOrEmpty(attachmentObj.DisplayName))
                            {
                                rdoAttachmentObj.DisplayName = attachmentObj.DisplayName;
                            }
                            if (!string.IsNullOrEmpty(attachmentObj.FileName))
                            {
                                rdoAttachmentObj.FileName = attachmentObj.FileName;
                            }
                            // Hidden is copied whenever true here, with no inline condition,
                            // unlike the journal path.
                            if (attachmentObj.Hidden)
                            {
                                rdoAttachmentObj.Hidden = attachmentObj.Hidden;
                            }
                            if (!string.IsNullOrEmpty(attachmentObj.PathName))
                            {
                                rdoAttachmentObj.PathName = attachmentObj.PathName;
                            }
                            // Only a positive position replaces the one given to Add.
                            if (attachmentObj.Position > 0)
                            {
                                rdoAttachmentObj.Position = attachmentObj.Position;
                            }
                            if (!string.IsNullOrEmpty(attachmentObj.ContentID))
                            {
                                // Same raw content-ID tag as the journal path, but the HTML body
                                // is not searched here.
                                rdoAttachmentObj[(uint)0x3712001E] = attachmentObj.ContentID;
                            }
                            // The contact-photo marker is written only when set; a false source
                            // value writes nothing.
                            if (attachmentObj.AttachmentContactPhoto)
                            {
                                rdoAttachmentObj[PropertyTagCollection.PR_ATTACHMENT_CONTACTPHOTO] = attachmentObj.AttachmentContactPhoto;
                            }
                            // The link ID depends on the photo marker: it is written only for
                            // contact-photo attachments, and 0 is accepted. For example, photo
                            // true with ID 0 writes 0, and photo false with ID 5 writes nothing.
                            if (attachmentObj.AttachmentContactPhoto && attachmentObj.AttachmentLinkID >= 0)
                            {
                                rdoAttachmentObj[PropertyTagCollection.PR_ATTACHMENT_LINKID] = attachmentObj.AttachmentLinkID;
                            }
                            // Saving happens per attachment inside the try, so a throw before this
                            // line leaves that attachment unsaved.
                            rdoAttachmentObj.Save();
                        }
                        catch (Exception ex)
                        {
                            // Logged and the loop continues to the next attachment.
                            m_objLogFile.Fatal(ex.Message);
                            m_objLogFile.Fatal(ex.StackTrace);
                        }
                        finally
                        {
                            // As on the journal path, the attachment's COM reference is released
                            // after each pass.
                            if (rdoAttachmentObj != null && Marshal.IsComObject(rdoAttachmentObj))
                            {
                                Marshal.ReleaseComObject(rdoAttachmentObj);
                            }
                            // Clearing stops a later pass whose Add throws from releasing this
                            // wrapper a second time.
                            rdoAttachmentObj = null;
                        }
                    }
                }

                //AutoForwarded
                if (distListItem.AutoForwarded)
                {
                    rdoDistLstObj.AutoForwarded = distListItem.AutoForwarded;
                }

                //BCC
                if (!string.IsNullOrEmpty(distListItem.BCC))
                {
                    rdoDistLstObj.BCC = distListItem.BCC;
                }

                //BillingInformation
                if (!string.IsNullOrEmpty(distListItem.BillingInformation))
                {
                    rdoDistLstObj.BillingInformation = distListItem.BillingInformation;
                }

                //Body
                if (!string.IsNullOrEmpty(distListItem.Body))
                {
                    rdoDistLstObj.Body = distListItem.Body;
                }

                //BodyFormat
                if (distListItem.BodyFormat > 0 && distListItem.BodyFormat < 4)
                {
                    // Same 1 to 3 body-format range as the journal copy.
                    rdoDistLstObj.BodyFormat = distListItem.BodyFormat;
                }

                //Categories
                if (!string.IsNullOrEmpty(distListItem.Categories))
                {
                    rdoDistLstObj.Categories = distListItem.Categories;
                }

                //CC
                if (!string.IsNullOrEmpty(distListItem.CC))
                {
                    rdoDistLstObj.CC = distListItem.CC;
                }

                //CheckSum
                if (distListItem.CheckSum > 0)
                {
                    // Only a positive checksum is copied; 0 leaves the target's own value.
                    rdoDistLstObj.CheckSum = distListItem.CheckSum;
                }

                //Companies
                if (!string.IsNullOrEmpty(distListItem.Companies))
                {
                    rdoDistLstObj.Companies = distListItem.Companies;
                }

                //ConversationTopic
                if (!string.IsNullOrEmpty(distListItem.ConversationTopic))
                {
                    rdoDistLstObj.ConversationTopic = distListItem.ConversationTopic;
                }

                //DeferredDeliveryTime
                if (distListItem.DeferredDeliveryTime != OutlookItem.NoDate)
                {
                    rdoDistLstObj.DeferredDeliveryTime = distListItem.DeferredDeliveryTime;
                }

                //DeleteAfterSubmit
                if (distListItem.DeleteAfterSubmit)
                {
                    rdoDistLstObj.DeleteAfterSubmit = distListItem.DeleteAfterSubmit;
                }

                //DLName
                if (!string.IsNullOrEmpty(distListItem.DLName))
                {
                    // The list name is copied only when non-empty.
                    rdoDistLstObj.DLName = distListItem.DLName;
                }

                //DownloadPictures
                if (distListItem.DownloadPictures)
                {
                    rdoDistLstObj.DownloadPictures = distListItem.DownloadPictures;
                }

                //ExpiryTime
                if (distListItem.ExpiryTime != OutlookItem.NoDate)
                {
                    rdoDistLstObj.ExpiryTime = distListItem.ExpiryTime;
                }

                //FlagDueBy
                if (distListItem.FlagDueBy != OutlookItem.NoDate)
                {
                    rdoDistLstObj.FlagDueBy = distListItem.FlagDueBy;
                }

                //FlagIcon
                if (distListItem.FlagIcon > 0 && distListItem.FlagIcon <= 6)
                {
                    // Same 1 to 6 range as the journal copy.
                    rdoDistLstObj.FlagIcon = distListItem.FlagIcon;
                }

                //FlagRequest
                if (!string.IsNullOrEmpty(distListItem.FlagRequest))
                {
                    rdoDistLstObj.FlagRequest = distListItem.FlagRequest;
                }

                //FlagStatus
                if (distListItem.FlagStatus > 0)
                {
                    rdoDistLstObj.FlagStatus = distListItem.FlagStatus;
                }

                //HidePaperClip
                if (distListItem.HidePaperClip)
                {
                    rdoDistLstObj.HidePaperClip = distListItem.HidePaperClip;
                }

                //HTMLBody
                if (!string.IsNullOrEmpty(distListItem.HTMLBody))
                {
                    rdoDistLstObj.HTMLBody = distListItem.HTMLBody;
                }

                //Importance
                if (distListItem.Importance >= 0 && distListItem.Importance <= 2)
                {
                    // Range 0 to 2 inclusive, matching the journal copy.
                    rdoDistLstObj.Importance = distListItem.Importance;
                }

                //InternetCodepage
                if (distListItem.InternetCodepage > 0)
                {
                    rdoDistLstObj.InternetCodepage = distListItem.InternetCodepage;
                }

                //Members
                if (distListItem.Members != null)
                {
                    // A null member list adds nothing; an empty list also adds nothing. Members
                    // are added to what the target already holds, never replacing it.
                    foreach (DistListEntry dlEntry in distListItem.Members)
                    {
                        // Each entry is added in list order with its name, e-mail ID and type,
                        // with no filtering or duplicate check in this loop. An exception here
                        // jumps to the outer catch, which skips the remaining members and every
                        // property after them.
                        rdoDistLstObj.AddMemberEx(dlEntry.Name, dlEntry.EmailID, dlEntry.Type);
                    }
                }

                //MessageClass
                if (!string.IsNullOrEmpty(distListItem.MessageClass))
                {
                    rdoDistLstObj.MessageClass = distListItem.MessageClass;
                }

                //Mileage
                if (!string.IsNullOrEmpty(distListItem.Mileage))
                {
                    rdoDistLstObj.Mileage = distListItem.Mileage;
                }

                //NoAging
                if (distListItem.NoAging)
                {
                    rdoDistLstObj.NoAging = distListItem.NoAging;
                }

                //OriginatorDeliveryReportRequested
                if (distListItem.OriginatorDeliveryReportRequested)
                {
                    rdoDistLstObj.OriginatorDeliveryReportRequested = distListItem.OriginatorDeliveryReportRequested;
                }

                //ReadReceiptRequested
                if (distListItem.ReadReceiptRequested)
                {
                    rdoDistLstObj.ReadReceiptRequested = distListItem.ReadReceiptRequested;
                }

                //ReceivedByName
                if (!string.IsNullOrEmpty(distListItem.ReceivedByName))
                {
                    rdoDistLstObj.ReceivedByName = distListItem.ReceivedByName;
                }

                //ReceivedOnBehalfOfEntryID
                if (!string.IsNullOrEmpty(distListItem.ReceivedOnBehalfOfEntryID))
                {
                    rdoDistLstObj.ReceivedOnBehalfOfEntryID = distListItem.ReceivedOnBehalfOfEntryID;
                }

                //ReceivedOnBehalfOfName
                if (!string.IsNullOrEmpty(distListItem.ReceivedOnBehalfOfName))
                {
                    rdoDistLstObj.ReceivedOnBehalfOfName = distListItem.ReceivedOnBehalfOfName;
                }

                //ReceivedTime
                if (distListItem.ReceivedTime != OutlookItem.NoDate)
                {
                    rdoDistLstObj.ReceivedTime = distListItem.ReceivedTime;
                }

                //RecipientReassignmentProhibited
                if (distListItem.RecipientReassignmentProhibited)
                {
                    rdoDistLstObj.RecipientReassignmentProhibited = distListItem.RecipientReassignmentProhibited;
                }

                //ReminderOverrideDefault
                if (distListItem.ReminderOverrideDefault)
                {
                    rdoDistLstObj.ReminderOverrideDefault = distListItem.ReminderOverrideDefault;
                }

                //ReminderPlaySound
                if (distListItem.ReminderPlaySound)
                {
                    rdoDistLstObj.ReminderPlaySound = distListItem.ReminderPlaySound;
                }

                //ReminderSet
                if (distListItem.ReminderSet)
                {
                    // Always written, as in the journal copy, so a false source clears any
                    // reminder on the target.
                    rdoDistLstObj.ReminderSet = true;
                }
                else
                {
                    rdoDistLstObj.ReminderSet = false;
                }

                //ReminderSoundFile
                if (!string.IsNullOrEmpty(distListItem.ReminderSoundFile))
                {
                    rdoDistLstObj.ReminderSoundFile = distListItem.ReminderSoundFile;
                }

                //ReminderTime
                if (distListItem.ReminderTime != OutlookItem.NoDate)
                {
                    rdoDistLstObj.ReminderTime = distListItem.ReminderTime;
                }

                //RTFBody
                if (!string.IsNullOrEmpty(distListItem.RTFBody))
                {
                    rdoDistLstObj.RTFBody = distListItem.RTFBody;
                }

                //SenderEmailAddress
                if (!string.IsNullOrEmpty(distListItem.SenderEmailAddress))
                {
                    rdoDistLstObj.SenderEmailAddress = distListItem.SenderEmailAddress;
                }

                //SenderEmailType
                if (!string.IsNullOrEmpty(distListItem.SenderEmailType))
                {
                    rdoDistLstObj.SenderEmailType = distListItem.SenderEmailType;
                }

                //SenderEntryID
                if (!string.IsNullOrEmpty(distListItem.SenderEntryID))
                {
                    rdoDistLstObj.SenderEntryID = distListItem.SenderEntryID;
                }

                //SenderName
                if (!string.IsNullOrEmpty(distListItem.SenderName))
                {
                    rdoDistLstObj.SenderName = distListItem.SenderName;
                }

                //Sensitivity
                if (distListItem.Sensitivity >= 0 && distListItem.Sensitivity < 4)
                {
                    // Range 0 to 3 inclusive; out-of-range values are skipped.
                    rdoDistLstObj.Sensitivity = distListItem.Sensitivity;
                }

                //Sent
                rdoDistLstObj.Sent = true;

                //SentOn
                if (distListItem.SentOn != OutlookItem.NoDate)
                {
                    // The target's sent state has just been forced to true regardless of the
                    // source, before the sent date is copied.
                    rdoDistLstObj.SentOn = distListItem.SentOn;
                }

                //SentOnBehalfOfEmailAddress
                if (!string.IsNullOrEmpty(distListItem.SentOnBehalfOfEmailAddress))
                {
                    rdoDistLstObj.SentOnBehalfOfEmailAddress = distListItem.SentOnBehalfOfEmailAddress;
                }

                //SentOnBehalfOfEmailType
                if (!string.IsNullOrEmpty(distListItem.SentOnBehalfOfEmailType))
                {
                    rdoDistLstObj.SentOnBehalfOfEmailType = distListItem.SentOnBehalfOfEmailType;
                }

                //SentOnBehalfOfEntryID
                if (!string.IsNullOrEmpty(distListItem.SentOnBehalfOfEntryID))
                {
                    rdoDistLstObj.SentOnBehalfOfEntryID = distListItem.SentOnBehalfOfEntryID;
                }

                //SentOnBehalfOfName
                if (!string.IsNullOrEmpty(distListItem.SentOnBehalfOfName))
                {
                    rdoDistLstObj.SentOnBehalfOfName = distListItem.SentOnBehalfOfName;
                }

                //Subject
                if (!string.IsNullOrEmpty(distListItem.Subject))
                {
                    rdoDistLstObj.Subject = distListItem.Subject;
                }

                //To
                if (!string.IsNullOrEmpty(distListItem.To))
                {
                    rdoDistLstObj.To = distListItem.To;
                }

                //VotingOptions
                if (!string.IsNullOrEmpty(distListItem.VotingOptions))
                {
                    rdoDistLstObj.VotingOptions = distListItem.VotingOptions;
                }

                //VotingResponse
                if (!string.IsNullOrEmpty(distListItem.VotingResponse))
                {
                    rdoDistLstObj.VotingResponse = distListItem.VotingResponse;
                }

                //Flags
                rdoDistLstObj[PropertyTagCollection.PR_MESSAGE_FLAGS] = (long)distListItem.Flags;

                //Contacts
                try
                {
                    // Message flags were written unconditionally just above. The contacts string
                    // goes to the same named property as on the journal path, inside its own try.
                    if (!string.IsNullOrEmpty(distListItem.Contacts))
                    {
                        rdoDistLstObj["http://schemas.microsoft.com/mapi/id/{00062008-0000-0000-C000-000000000046}/853A101F"] = distListItem.Contacts;
                    }
                }
                catch (Exception ex)
                {
                    // A failure writing contacts is only logged.
                    m_objLogFile.Fatal(ex.Message);
                    m_objLogFile.Fatal(ex.StackTrace);
                }
                #endregion
            }
            catch (Exception ex)
            {
                // Any earlier failure ends the copy at that property and is logged; the properties
                // already written remain.
                m_objLogFile.Fatal(ex.Message);
                m_objLogFile.Fatal(ex.StackTrace);
            }
            // True is returned whether or not the outer catch ran.
            return true;
        }
    }
}
