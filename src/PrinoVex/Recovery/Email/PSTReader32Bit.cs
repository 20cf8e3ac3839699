/*
 * Copies a recovered EmailItem onto a Redemption RDOMail: attachments first, then the message's
 * own properties, then extra MAPI properties addressed by schema URL through the RDOMail indexer.
 * Embedded-message attachments are handed to MapToRDOEmbeddedAttachmentObject. Other attachments
 * are added through the mail's Attachments collection and then filled in, and each attachment's
 * COM wrapper is released before the next one. Most scalar properties are copied only when the
 * source holds a non-empty string, a true flag, an in-range number or a date other than
 * OutlookItem.NoDate, so the target keeps its own value otherwise. Errors are logged through
 * m_objLogFile around each attachment and around the HTML body, and are ignored around several
 * named properties. Anywhere else they end the call with false.
 */
namespace PrinoVex.Recovery.Email
{
    using System;
    using System.Text;

    using Redemption;

    [Serializable]
    public partial class PSTReader32Bit : PSTReaderManager
    {
        #region Methods: Public

        /// <summary>
        /// Fills p_RDOMailObj in place and returns true once every step has run. It returns false
        /// on null input or on an exception that escapes the inner handlers. When false is returned
        /// after a partial run, properties already assigned stay on the target. p_bIsDraft only
        /// controls whether Sent is forced to true.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override bool EmailItemToRDOMail(EmailItem p_EmailItemObj, ref RDOMail p_RDOMailObj, bool p_bIsDraft)
        {
            // The target is neither created nor touched when either argument is null.
            if (p_EmailItemObj == null || p_RDOMailObj == null)
            {
                return false;
            }
             

            try
            {
                // set _Reserved4 property first
                if (p_EmailItemObj._Reserved4 > 0)
                    p_RDOMailObj._Reserved4 = p_EmailItemObj._Reserved4;
                // Boolean flags here and below are copied only when true, so a false source value
                // never overwrites the target.
                if (p_EmailItemObj.AlternateRecipientAllowed)
                    p_RDOMailObj.AlternateRecipientAllowed = p_EmailItemObj.AlternateRecipientAllowed;

                // Attachment pass. The counter of matched content IDs is compared with the
                // attachment count afterwards, so one RDOAttachment variable is reused across
                // iterations.
                if (p_EmailItemObj.Attachments != null && p_EmailItemObj.Attachments.Count > 0)
                {
                    RDOAttachment objRdoAttachment = null;
                    bool bIsContentIdFound = false;
                    int iContentIdCounter = 0;

                    foreach (Attachment objEmailAttachment in p_EmailItemObj.Attachments)
                    {
                        try
                        {
                            // A non-embedded attachment with no byte array has nothing to add and
                            // is skipped. Because of that skip it is never counted as a content-ID
                            // match.
                            if (objEmailAttachment.IsEmbedded == false)
                            {
                                if (objEmailAttachment.AsArray == null)
                                {
                                    continue;
                                }
                            }


                            try
                            {
                                // Embedded messages are delegated with the mail as parent object
                                // and kind 4. The continue skips the property copying below, but
                                // the finally block still runs and releases whatever the callee
                                // left in objRdoAttachment.
                                if (objEmailAttachment.IsEmbedded == true && objEmailAttachment.EmbeddedMessage != null)
                                {
                                    int iParentKind = 4;
                                    object objParentItem = p_RDOMailObj;
                                    MapToRDOEmbeddedAttachmentObject(iParentKind, ref objParentItem, ref objRdoAttachment, objEmailAttachment);
                                    continue;
                                }

                                // Resetting the flag right after a successful Add ties it to the
                                // current attachment. Hidden is then copied only when this
                                // attachment's own content ID matched.
                                objRdoAttachment = p_RDOMailObj.Attachments.Add(objEmailAttachment.AsArray, objEmailAttachment.Type, objEmailAttachment.Position, objEmailAttachment.DisplayName);
                                bIsContentIdFound = false;
                            }
                            catch (Exception exp)
                            {
                                // The failure is logged and execution falls through to the copying
                                // below with whatever objRdoAttachment holds at that point.
                                m_objLogFile.Fatal("exception while creating attachment object");
                            }



                            // Byte content, display name and file name are applied again after
                            // Add, and only when non-empty.
                            if (objEmailAttachment.AsArray != null && objEmailAttachment.AsArray.Length > 0)
                            {
                                objRdoAttachment.AsArray = objEmailAttachment.AsArray;
                            }

                            if (!string.IsNullOrEmpty(objEmailAttachment.DisplayName))
                            {
                                objRdoAttachment.DisplayName = objEmailAttachment.DisplayName;
                            }
                            if (!string.IsNullOrEmpty(objEmailAttachment.FileName))
                                objRdoAttachment.FileName = objEmailAttachment.FileName;
                            if (!string.IsNullOrEmpty(objEmailAttachment.ContentID))//get set in attachment
                            {
                                // The content ID goes into a tagged attachment property. An
                                // attachment counts as matched when the mail has no m_HTMLBody at
                                // all or the HTML text contains the ID.
                                objRdoAttachment["http://schemas.microsoft.com/mapi/proptag/0x3712001E"] = objEmailAttachment.ContentID; //set conetntID in rdoattachment
                                // Example: with HTML containing "img001" and an attachment whose
                                // ContentID is "img001", IndexOf returns a position other than -1,
                                // so the flag is set and the counter rises.
                                if (p_EmailItemObj.m_HTMLBody == null || p_EmailItemObj.m_HTMLBody.IndexOf(objEmailAttachment.ContentID) != -1)
                                {
                                    bIsContentIdFound = true;
                                    ++iContentIdCounter;
                                }
                            }

                            if (bIsContentIdFound == true)
                            {
                                // Hidden is copied only for attachments counted as content-ID
                                // matches, and only when it is true.
                                if (objEmailAttachment.Hidden == true)
                                    objRdoAttachment.Hidden = objEmailAttachment.Hidden;
                            }


                            if (!string.IsNullOrEmpty(objEmailAttachment.PathName))
                                objRdoAttachment.PathName = objEmailAttachment.PathName;

                            // Position is copied only when positive and only when the mail has
                            // more than one attachment. A sole attachment keeps the position Add
                            // gave it.
                            if (objEmailAttachment.Position > 0)
                            {
                                //Bug fix: 18th jan 2017-- Fixes Attachment full name empty issue Item_ID-A-3-FT-1-2K11_Unicode
                                if (p_EmailItemObj.Attachments.Count > 1)
                                {
                                    objRdoAttachment.Position = objEmailAttachment.Position;
                                }
                            }

                            // Same content-ID property as above, written again. ContentLocation
                            // goes to a second tagged property.
                            if (!string.IsNullOrEmpty(objEmailAttachment.ContentID))//get set in attachment
                                objRdoAttachment["http://schemas.microsoft.com/mapi/proptag/0x3712001E"] = objEmailAttachment.ContentID;

                            if (!string.IsNullOrEmpty(objEmailAttachment.ContentLocation))
                                objRdoAttachment["http://schemas.microsoft.com/mapi/proptag/0x3713001E"] = objEmailAttachment.ContentLocation;
                            // Save commits this attachment's properties. An exception anywhere in
                            // the iteration is logged, and the loop moves to the next attachment.
                            objRdoAttachment.Save();
                        }
                        catch (Exception exp)
                        {
                            m_objLogFile.Fatal(exp.Message);
                            m_objLogFile.Fatal(exp.StackTrace);
                            continue;
                        }
                        finally
                        {
                            // Releasing the COM wrapper here covers normal completion, continue
                            // and exceptions alike. Nulling the variable keeps a released object
                            // from being reused next iteration.
                            if (objRdoAttachment != null && System.Runtime.InteropServices.Marshal.IsComObject(objRdoAttachment))
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(objRdoAttachment);
                            objRdoAttachment = null;
                        }
                    }
                    try
                    {
                        // Example: three attachments, all non-embedded with content IDs found in
                        // the HTML, give a counter of 3, which equals Count, so the boolean named
                        // property is set. One embedded or unmatched attachment leaves the counter
                        // short, and the property is not written.
                        if (iContentIdCounter == p_EmailItemObj.Attachments.Count)
                        {
                            p_RDOMailObj["http://schemas.microsoft.com/mapi/id/{00062008-0000-0000-C000-000000000046}/8514000B"] = true;
                        }
                    }
                    catch (Exception exp)
                    {
                    }
                }

                if (p_EmailItemObj.AutoForwarded)
                    p_RDOMailObj.AutoForwarded = p_EmailItemObj.AutoForwarded;

                if (!string.IsNullOrEmpty(p_EmailItemObj.BCC))
                    p_RDOMailObj.BCC = p_EmailItemObj.BCC;

                if (!string.IsNullOrEmpty(p_EmailItemObj.BillingInformation))
                    p_RDOMailObj.BillingInformation = p_EmailItemObj.BillingInformation;

                // An empty Body falls back to BodyPrefix, so Body is always assigned here.
                if (!string.IsNullOrEmpty(p_EmailItemObj.Body))
                    p_RDOMailObj.Body = p_EmailItemObj.Body;
                else
                    p_RDOMailObj.Body = p_EmailItemObj.BodyPrefix;

                // BodyFormat is accepted only in 1..3. Zero or larger values leave the target's
                // format unchanged.
                if (p_EmailItemObj.BodyFormat > 0 && p_EmailItemObj.BodyFormat < 4)
                    p_RDOMailObj.BodyFormat = p_EmailItemObj.BodyFormat;

                if (!string.IsNullOrEmpty(p_EmailItemObj.Categories))
                    p_RDOMailObj.Categories = p_EmailItemObj.Categories;

                if (!string.IsNullOrEmpty(p_EmailItemObj.CC))
                    p_RDOMailObj.CC = p_EmailItemObj.CC;

                if (!string.IsNullOrEmpty(p_EmailItemObj.Companies))
                    p_RDOMailObj.Companies = p_EmailItemObj.Companies;

                if (!string.IsNullOrEmpty(p_EmailItemObj.ConversationTopic))
                    p_RDOMailObj.ConversationTopic = p_EmailItemObj.ConversationTopic;

                // DeferredDeliveryTime is copied unconditionally, including the no-date value.
                p_RDOMailObj.DeferredDeliveryTime = p_EmailItemObj.DeferredDeliveryTime;

                if (p_EmailItemObj.DeleteAfterSubmit)
                    p_RDOMailObj.DeleteAfterSubmit = p_EmailItemObj.DeleteAfterSubmit;
                if (p_EmailItemObj.DownloadPictures)
                    p_RDOMailObj.DownloadPictures = p_EmailItemObj.DownloadPictures;

                // FlagIcon is accepted only in 1..6, and FlagStatus only when positive.
                if (p_EmailItemObj.FlagIcon > 0 && p_EmailItemObj.FlagIcon <= 6)
                    p_RDOMailObj.FlagIcon = p_EmailItemObj.FlagIcon;
                if (!string.IsNullOrEmpty(p_EmailItemObj.FlagRequest))
                    p_RDOMailObj.FlagRequest = p_EmailItemObj.FlagRequest;

                if (p_EmailItemObj.FlagStatus > 0)
                    p_RDOMailObj.FlagStatus = p_EmailItemObj.FlagStatus;
                if (p_EmailItemObj.HidePaperClip)
                    p_RDOMailObj.HidePaperClip = p_EmailItemObj.HidePaperClip;
                try
                {


                    // HTML handling depends on InternetCodepage. With codepage 0 and a charset
                    // name read from the HTML, the raw bytes are re-encoded from that charset to
                    // UTF-8 and decoded into the HTMLBody string. With codepage 0, no charset and
                    // raw bytes present, the bytes go unchanged into a binary tagged property.
                    // Otherwise the HTMLBody string is copied as is.
                    string charset = getCharSet(p_EmailItemObj.HTMLBody);
                    // Encoding.GetEncoding throws for a charset name it does not know. The catch
                    // below logs that and leaves the HTML body unset while the rest of the copy
                    // goes on.
                    if (p_EmailItemObj.InternetCodepage == 0 && charset != "")// internetCodepage is not proper in many emails.
                        p_RDOMailObj.HTMLBody = Encoding.UTF8.GetString(Encoding.Convert(Encoding.GetEncoding(charset), Encoding.UTF8, p_EmailItemObj.ByteArrHtmlBody));
                    else if (p_EmailItemObj.InternetCodepage == 0 && p_EmailItemObj.ByteArrHtmlBody != null && p_EmailItemObj.ByteArrHtmlBody.Length > 0)
                    {
                        p_RDOMailObj["http://schemas.microsoft.com/mapi/proptag/0x10130102"] = p_EmailItemObj.ByteArrHtmlBody;
                    }
                    else
                        p_RDOMailObj.HTMLBody = p_EmailItemObj.HTMLBody;

                }
                catch(Exception exp)
                {
                    m_objLogFile.Fatal(exp.Message);
                    m_objLogFile.Fatal(exp.StackTrace);
                }
                // Importance is accepted in 0..2. InternetCodepage is copied only when positive,
                // after the HTML body has already been written.
                if (p_EmailItemObj.Importance >= 0 && p_EmailItemObj.Importance <= 2)
                    p_RDOMailObj.Importance = p_EmailItemObj.Importance;
                if (p_EmailItemObj.InternetCodepage > 0)
                    p_RDOMailObj.InternetCodepage = p_EmailItemObj.InternetCodepage;

                // MessageClass is copied only when non-empty, so the target otherwise keeps the
                // class it was created with.
                if (!string.IsNullOrEmpty(p_EmailItemObj.MessageClass))
                    p_RDOMailObj.MessageClass = p_EmailItemObj.MessageClass;

                if (!string.IsNullOrEmpty(p_EmailItemObj.Mileage))
                    p_RDOMailObj.Mileage = p_EmailItemObj.Mileage;

                if (p_EmailItemObj.NoAging)
                    p_RDOMailObj.NoAging = p_EmailItemObj.NoAging;
                if (p_EmailItemObj.OriginatorDeliveryReportRequested)
                    p_RDOMailObj.OriginatorDeliveryReportRequested = p_EmailItemObj.OriginatorDeliveryReportRequested;
                if (p_EmailItemObj.ReadReceiptRequested)
                    p_RDOMailObj.ReadReceiptRequested = p_EmailItemObj.ReadReceiptRequested;


                if (!string.IsNullOrEmpty(p_EmailItemObj.ReceivedByName))
                    p_RDOMailObj.ReceivedByName = p_EmailItemObj.ReceivedByName;

                if (!string.IsNullOrEmpty(p_EmailItemObj.ReceivedOnBehalfOfName))
                    p_RDOMailObj.ReceivedOnBehalfOfName = p_EmailItemObj.ReceivedOnBehalfOfName;

                // OutlookItem.NoDate (1/1/4500) serves as the "no date" marker, so dates equal to
                // it are not copied.
                if (p_EmailItemObj.ReceivedTime != OutlookItem.NoDate)
                    p_RDOMailObj.ReceivedTime = p_EmailItemObj.ReceivedTime;

                if (p_EmailItemObj.RecipientReassignmentProhibited)
                    p_RDOMailObj.RecipientReassignmentProhibited = p_EmailItemObj.RecipientReassignmentProhibited;

                if (p_EmailItemObj.ReminderOverrideDefault)
                    p_RDOMailObj.ReminderOverrideDefault = p_EmailItemObj.ReminderOverrideDefault;

                if (p_EmailItemObj.ReminderPlaySound)
                    p_RDOMailObj.ReminderPlaySound = p_EmailItemObj.ReminderPlaySound;

                // ReminderSet is the one flag written in both directions, so a false source value
                // clears it on the target.
                if (p_EmailItemObj.ReminderSet)
                    p_RDOMailObj.ReminderSet = true;
                else
                    p_RDOMailObj.ReminderSet = false;

                if (!string.IsNullOrEmpty(p_EmailItemObj.ReminderSoundFile))
                    p_RDOMailObj.ReminderSoundFile = p_EmailItemObj.ReminderSoundFile;

                // ReminderTime and SentOn use the same no-date check as ReceivedTime.
                if (p_EmailItemObj.ReminderTime != OutlookItem.NoDate)
                    p_RDOMailObj.ReminderTime = p_EmailItemObj.ReminderTime;

                // RTFBody is applied after Body and HTMLBody, and only when non-empty.
                if (!string.IsNullOrEmpty(p_EmailItemObj.RTFBody))
                {
                    p_RDOMailObj.RTFBody = p_EmailItemObj.RTFBody;
                }

                // Sender fields are copied individually, and each one is skipped when empty.
                if (!string.IsNullOrEmpty(p_EmailItemObj.SenderEmailAddress))
                    p_RDOMailObj.SenderEmailAddress = p_EmailItemObj.SenderEmailAddress;

                if (!string.IsNullOrEmpty(p_EmailItemObj.SenderEmailType))
                    p_RDOMailObj.SenderEmailType = p_EmailItemObj.SenderEmailType;

                if (!string.IsNullOrEmpty(p_EmailItemObj.SenderEntryID))
                    p_RDOMailObj.SenderEntryID = p_EmailItemObj.SenderEntryID;

                if (!string.IsNullOrEmpty(p_EmailItemObj.SenderName))
                    p_RDOMailObj.SenderName = p_EmailItemObj.SenderName;

                // Sensitivity is accepted in 0..3.
                if (p_EmailItemObj.Sensitivity >= 0 && p_EmailItemObj.Sensitivity < 4)
                    p_RDOMailObj.Sensitivity = p_EmailItemObj.Sensitivity;

                // Non-draft items are marked as sent. For drafts Sent is left as the target has
                // it.
                if (!p_bIsDraft)
                {
                    p_RDOMailObj.Sent = true;
                }

                if (p_EmailItemObj.SentOn != OutlookItem.NoDate)
                   p_RDOMailObj.SentOn = p_EmailItemObj.SentOn;

                // The sent-on-behalf fields follow the same copy-when-non-empty rule as the sender
                // fields.
                if (!string.IsNullOrEmpty(p_EmailItemObj.SentOnBehalfOfEmailAddress))
                    p_RDOMailObj.SentOnBehalfOfEmailAddress = p_EmailItemObj.SentOnBehalfOfEmailAddress;

                if (!string.IsNullOrEmpty(p_EmailItemObj.SentOnBehalfOfEmailType))
                    p_RDOMailObj.SentOnBehalfOfEmailType = p_EmailItemObj.SentOnBehalfOfEmailType;

                if (!string.IsNullOrEmpty(p_EmailItemObj.SentOnBehalfOfEntryID))
                    p_RDOMailObj.SentOnBehalfOfEntryID = p_EmailItemObj.SentOnBehalfOfEntryID;

                if (!string.IsNullOrEmpty(p_EmailItemObj.SentOnBehalfOfName))
                    p_RDOMailObj.SentOnBehalfOfName = p_EmailItemObj.SentOnBehalfOfName;
                if (!string.IsNullOrEmpty(p_EmailItemObj.Subject))
                    p_RDOMailObj.Subject = p_EmailItemObj.Subject;
                if (!string.IsNullOrEmpty(p_EmailItemObj.To))
                    p_RDOMailObj.To = p_EmailItemObj.To;

                if (p_EmailItemObj.UnRead)
                    p_RDOMailObj.UnRead = p_EmailItemObj.UnRead;
               
                
                // Voting options and response are copied only when non-empty.
                if (!string.IsNullOrEmpty( p_EmailItemObj.VotingOptions))
                    p_RDOMailObj.VotingOptions = p_EmailItemObj.VotingOptions;

                if (!string.IsNullOrEmpty(p_EmailItemObj.VotingResponse))
                    p_RDOMailObj.VotingResponse = p_EmailItemObj.VotingResponse;

                // set user defined properties 
      

                try
                {
                    // Each of these named properties is written inside its own empty catch. A
                    // failing write is ignored without stopping the remaining properties or the
                    // method.
                    if (!string.IsNullOrEmpty(p_EmailItemObj.Contacts))
                        p_RDOMailObj["http://schemas.microsoft.com/mapi/id/{00062008-0000-0000-C000-000000000046}/853A101F"] = p_EmailItemObj.Contacts;
                }
                catch (Exception)
                {
                }


                try
                {
                    if (!string.IsNullOrEmpty(p_EmailItemObj.InetAcctID))
                        p_RDOMailObj["http://schemas.microsoft.com/mapi/id/{00062008-0000-0000-C000-000000000046}/8581001F"] = p_EmailItemObj.InetAcctID;
                }
                catch (Exception)
                {
                }


                try
                {
                    if (!string.IsNullOrEmpty(p_EmailItemObj.InetAcctName))
                        p_RDOMailObj["http://schemas.microsoft.com/mapi/id/{00062008-0000-0000-C000-000000000046}/8580001F"] = p_EmailItemObj.InetAcctName;
                }
                catch (Exception)
                {
                }
                try
                {
                    if (!string.IsNullOrEmpty(p_EmailItemObj.RemoteEID))
                        p_RDOMailObj["http://schemas.microsoft.com/mapi/id/{00062014-0000-0000-C000-000000000046}/8F010102"] = p_EmailItemObj.RemoteEID;
                }
                catch (Exception)
                {
                }
                try
                {
                    if (!string.IsNullOrEmpty(p_EmailItemObj.XMailer))
                        p_RDOMailObj["http://schemas.microsoft.com/mapi/string/{00020386-0000-0000-C000-000000000046}/x-mailer"] = p_EmailItemObj.XMailer;
                }
                catch (Exception)
                {
                }
                // These tagged-property writes have no local handler. An exception here reaches
                // the outer catch and the method returns false, even though every earlier property
                // has already been assigned.
                if (!string.IsNullOrEmpty(p_EmailItemObj.NextSendAcct))
                    p_RDOMailObj["http://schemas.microsoft.com/mapi/proptag/0x0E29001F"] = p_EmailItemObj.NextSendAcct;

                if (!string.IsNullOrEmpty(p_EmailItemObj.PrimarySentAcct))
                    p_RDOMailObj["http://schemas.microsoft.com/mapi/proptag/0x0E28001F"] = p_EmailItemObj.PrimarySentAcct;

                if (!string.IsNullOrEmpty(p_EmailItemObj.TransportMessageHeader))
                    p_RDOMailObj["http://schemas.microsoft.com/mapi/proptag/0x007D001F"] = p_EmailItemObj.TransportMessageHeader;

                if (!string.IsNullOrEmpty(p_EmailItemObj.InternetMessageID))
                    p_RDOMailObj["http://schemas.microsoft.com/mapi/proptag/0x1035001F"] = p_EmailItemObj.InternetMessageID;

                if (!string.IsNullOrEmpty(p_EmailItemObj.ListUnsubscribe))
                    p_RDOMailObj["http://schemas.microsoft.com/mapi/proptag/0x1045001F"] = p_EmailItemObj.ListUnsubscribe;
                return true;
            }
            catch (Exception exp)
            {
                // The exception is discarded without logging. The caller sees only the false
                // result.
                return false;
            }
        }
        #endregion
    }
}
