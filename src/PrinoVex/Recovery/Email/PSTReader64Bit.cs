/*
 * Copies the fields of an EmailItem onto an RDOMail object the caller has already created, so that
 * a recovered message can be rebuilt through the Redemption library. Attachments go first: each
 * one is either handed to MapToRDOEmbeddedAttachmentObject as an embedded message or added from
 * its byte array, and is then saved. After that come the plain header and body properties, the
 * HTML body with its character-set handling, and a set of MAPI named properties and property tags.
 * Most steps are guarded so that a single bad value is logged to m_objLogFile and skipped, and a
 * false result means only that the inputs were null or that a step outside those guards threw.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using System.Xml.Schema;
using Redemption;
using PrinoVex;
using PrinoVex.PstFileReaderDotNet32;
using PSTReaderLib;

namespace PrinoVex.Recovery.Email
{
    /// <summary>
    /// This class will help to read the content of pst file.
    /// </summary>
    [Serializable]
    public partial class PSTReader64Bit : PSTReaderManager
    {
        #region Functional implementation to convert EmailItem into Redemption RDOMail

        /// <summary>
        /// This function will convert complete eamilItem object into RDOMail object
        /// </summary>
        /// <param name="p_EmailItemObj"></param>
        /// <param name="p_RDOMailObj"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool EmailItemToRDOMail(EmailItem p_EmailItemObj, ref RDOMail p_RDOMailObj, bool p_bIsDraft)
        {
            // Both objects must exist, because the method fills in a mail the caller supplied and
            // never creates one. Although p_RDOMailObj is passed by ref, it is not reassigned
            // anywhere in this method.
            if ((p_EmailItemObj == null) || (p_RDOMailObj == null))
            {
                return false;
            }
            // The outer try catches anything that escapes the smaller guarded blocks below, logs
            // it, and turns the whole conversion into a false result.
            try
            {
                // This value is copied only when it is positive, so zero or a negative value
                // leaves the target's own value as it was.
                if (p_EmailItemObj._Reserved4 > 0)
                    p_RDOMailObj._Reserved4 = p_EmailItemObj._Reserved4;

                // Boolean flags such as this one are copied only when true, so a false source
                // value never overwrites whatever the target already holds.
                if (p_EmailItemObj.AlternateRecipientAllowed)
                    p_RDOMailObj.AlternateRecipientAllowed = p_EmailItemObj.AlternateRecipientAllowed;

                // A null or empty attachment collection skips this whole block, which also means
                // the named property tied to iContentIDInHtml below is never written.
                if (p_EmailItemObj.Attachments != null && p_EmailItemObj.Attachments.Count > 0)
                {
                    // One attachment reference is reused across all iterations, and the finally
                    // block releases and clears it after each one so that no COM object from a
                    // previous attachment survives into the next.
                    RDOAttachment objRDOAttachment = null;
                    // This flag is cleared each time an attachment is added, so it describes only
                    // the current attachment when the Hidden check below reads it.
                    bool bContentIDIsPresent = false;
                    // This counts attachments whose content ID was found in the HTML body, or
                    // whose ID was accepted because there was no HTML body at all.
                    int iContentIDInHtml = 0;
	                
                    foreach (Attachment objAttachment in p_EmailItemObj.Attachments)
                    {
                        // A non-embedded attachment with no byte content is skipped by the check
                        // below, but it still counts toward Attachments.Count in the final
                        // comparison.
                        try
                        {
                            //makin check for embedded attachment
                            if (objAttachment.IsEmbedded == false && objAttachment.AsArray == null)
                                continue;

                            try
                            {
                                // Embedded messages are mapped by a separate routine and then
                                // skipped with continue, so none of the property copying below
                                // applies to them; the finally block still runs and releases the
                                // reference.
                                if (objAttachment.IsEmbedded && objAttachment.EmbeddedMessage != null )
                                {
                                    // The parent kind 4 (mail) is passed as is to the embedded-attachment
                                    // mapper. Redemption's Add is given the mail as a boxed object
                                    // reference.
                                    int iParentKind = 4;
                                    object objParentItem = p_RDOMailObj;
                                    MapToRDOEmbeddedAttachmentObject(iParentKind, ref objParentItem, ref objRDOAttachment, objAttachment);
                                    continue;
                                }
                                else
                                {
                                    // Redemption's Attachments.Add receives the source data, type,
                                    // position and display name, and the returned attachment is
                                    // then refined by the property writes that follow.
                                    objRDOAttachment = p_RDOMailObj.Attachments.Add(objAttachment.AsArray, objAttachment.Type, objAttachment.Position, objAttachment.DisplayName);
                                    bContentIDIsPresent = false;
                                }
                            }
                            catch (Exception)
                            {
                                // A failed Add is logged here rather than rethrown, so the code
                                // goes on to the property writes below using whatever
                                // objRDOAttachment holds at this point.
                                m_objLogFile.Fatal("exception while creating attachment object");
                            }

                            // The content is written again after Add, but only when there is at
                            // least one byte.
                            if (objAttachment.AsArray != null && objAttachment.AsArray.Length > 0)
                                objRDOAttachment.AsArray = objAttachment.AsArray;

                            if (!string.IsNullOrEmpty(objAttachment.DisplayName))
                                objRDOAttachment.DisplayName = objAttachment.DisplayName;

                            if (!string.IsNullOrEmpty(objAttachment.FileName))
                                objRDOAttachment.FileName = objAttachment.FileName;

                            if (!string.IsNullOrEmpty(objAttachment.ContentID) )
                            {
                                objRDOAttachment[0x3712001E] = objAttachment.ContentID;
                                // When HTMLBody is null, any non-empty content ID counts as
                                // present. When the HTML exists, it counts only if the ID appears
                                // as an ordinal substring of it. For example, an ID "img1" inside
                                // an HTML body containing "cid:img1" is counted.
                                if (p_EmailItemObj.HTMLBody == null || p_EmailItemObj.HTMLBody.IndexOf(objAttachment.ContentID) != -1)
                                {
                                    bContentIDIsPresent = true;
                                    iContentIDInHtml++;
                                }
                            }

                            // Hidden is copied only for an attachment whose content ID was counted
                            // above and only when the source marks it hidden, so the hidden flag
                            // goes only to attachments counted as referenced by the HTML body.
                            if (bContentIDIsPresent && objAttachment.Hidden)
                                objRDOAttachment.Hidden = objAttachment.Hidden;

                            if (!string.IsNullOrEmpty(objAttachment.PathName))
                                objRDOAttachment.PathName = objAttachment.PathName;

                            if (objAttachment.Position > 0)
                                objRDOAttachment.Position = objAttachment.Position;

                            if (!string.IsNullOrEmpty(objAttachment.ContentID))
                                objRDOAttachment[0x3712001E] = objAttachment.ContentID;

                            if (!string.IsNullOrEmpty(objAttachment.ContentLocation))
                                objRDOAttachment[0x3713001E] = objAttachment.ContentLocation;

                            // Saving each attachment separately means that a later failing
                            // attachment does not undo the ones already stored on the mail.
                            objRDOAttachment.Save();
                        }
                        catch (Exception ex)
                        {
                            // Any failure within a single attachment is logged and the loop moves
                            // on, so one bad attachment does not stop the rest or make the method
                            // return false.
                            m_objLogFile.Fatal(ex.Message);
                            m_objLogFile.Fatal(ex.StackTrace);
                            continue;
                        }
                        finally
                        {
                            // The IsComObject check keeps ReleaseComObject from being called on a
                            // non-COM object, and clearing the variable stops a later iteration's
                            // finally from releasing the same reference twice.
                            if (objRDOAttachment != null && Marshal.IsComObject(objRDOAttachment))
                                Marshal.ReleaseComObject(objRDOAttachment);
                            objRDOAttachment = null;
                        }
                    }
                    try
                    {
                        // The named property below is set only when every attachment's content ID
                        // was counted in iContentIDInHtml, and a failure to set it is ignored so
                        // the rest of the message still converts.
                        if (iContentIDInHtml == p_EmailItemObj.Attachments.Count)
                        {
                            // Worked example: with three attachments that all carry content IDs
                            // found in the HTML, the count is 3 and matches Count. If one of the
                            // three is skipped for lack of bytes or is embedded, the count is 2,
                            // and this property is not set.
                            p_RDOMailObj["http://schemas.microsoft.com/mapi/id/{00062008-0000-0000-C000-000000000046}/8514000B"] = true;
                        }
                    }
                    catch (Exception)
                    {
                    }

                }

                if (p_EmailItemObj.AutoForwarded)
                    p_RDOMailObj.AutoForwarded = p_EmailItemObj.AutoForwarded;

                if (!string.IsNullOrEmpty(p_EmailItemObj.BCC))
                    p_RDOMailObj.BCC = p_EmailItemObj.BCC;

                if (!string.IsNullOrEmpty(p_EmailItemObj.BillingInformation))
                    p_RDOMailObj.BillingInformation = p_EmailItemObj.BillingInformation;

                // When Body is empty, BodyPrefix is written instead, even if it is also empty or
                // null, so the target's Body is always assigned.
                if (!string.IsNullOrEmpty(p_EmailItemObj.Body))
                    p_RDOMailObj.Body = p_EmailItemObj.Body;
                else
                    p_RDOMailObj.Body = p_EmailItemObj.BodyPrefix;

                // Only format values 1, 2 and 3 are accepted; for example, 0 or 4 leaves the
                // target's format unchanged.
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

                // Unlike ReceivedTime, SentOn and ReminderTime, this date is copied with no check
                // against OutlookItem.NoDate, so even an unset value is written.
                p_RDOMailObj.DeferredDeliveryTime = p_EmailItemObj.DeferredDeliveryTime;

                if (p_EmailItemObj.DeleteAfterSubmit)
                    p_RDOMailObj.DeleteAfterSubmit = p_EmailItemObj.DeleteAfterSubmit;

                if (p_EmailItemObj.DownloadPictures)
                    p_RDOMailObj.DownloadPictures = p_EmailItemObj.DownloadPictures;

                // FlagIcon is copied only in the range 1 to 6, so 0 or 7 is ignored.
                if (p_EmailItemObj.FlagIcon > 0 && p_EmailItemObj.FlagIcon <= 6)
                    p_RDOMailObj.FlagIcon = p_EmailItemObj.FlagIcon;

                if (!string.IsNullOrEmpty(p_EmailItemObj.FlagRequest))
                    p_RDOMailObj.FlagRequest = p_EmailItemObj.FlagRequest;

                // FlagStatus is copied only when positive, so a zero status leaves the target's
                // value as it was.
                if (p_EmailItemObj.FlagStatus > 0)
                    p_RDOMailObj.FlagStatus = p_EmailItemObj.FlagStatus;

                if (p_EmailItemObj.HidePaperClip)
                    p_RDOMailObj.HidePaperClip = p_EmailItemObj.HidePaperClip;

                // Failures in the HTML handling, such as Encoding.GetEncoding throwing on an
                // unknown charset name, are logged here and do not stop the remaining fields.
                try
                {
                    // getCharSet reads a charset name out of the HTML text, and the three branches
                    // below compare its result with an empty string.
                    string strCharSet = getCharSet(p_EmailItemObj.HTMLBody);
                    // With no code page and a known charset, the raw HTML bytes are re-encoded
                    // from that charset to UTF-8 and decoded, so the HTML text is rebuilt from the
                    // bytes rather than taken from HTMLBody.
                    if (p_EmailItemObj.InternetCodepage == 0 && strCharSet != "")
                        p_RDOMailObj.HTMLBody = Encoding.UTF8.GetString(Encoding.Convert(Encoding.GetEncoding(strCharSet), Encoding.UTF8, p_EmailItemObj.ByteArrHtmlBody));
                    else if (p_EmailItemObj.InternetCodepage == 0 && p_EmailItemObj.ByteArrHtmlBody != null && p_EmailItemObj.ByteArrHtmlBody.Length > 0)
                        p_RDOMailObj["http://schemas.microsoft.com/mapi/proptag/0x10130102"] = p_EmailItemObj.ByteArrHtmlBody;
                    else
                        p_RDOMailObj.HTMLBody = p_EmailItemObj.HTMLBody;
                }
                catch (Exception ex)
                {
                    m_objLogFile.Fatal(ex.Message);
                    m_objLogFile.Fatal(ex.StackTrace);
                }

                // Importance is copied only for values 0, 1 or 2, so for example -1 or 3 is
                // ignored.
                if (p_EmailItemObj.Importance >= 0 && p_EmailItemObj.Importance <= 2)
                    p_RDOMailObj.Importance = p_EmailItemObj.Importance;

                // The code page is written after the HTML body, and only when positive, which
                // matches the zero-code-page branches above that handle the HTML without one.
                if (p_EmailItemObj.InternetCodepage > 0)
                    p_RDOMailObj.InternetCodepage = p_EmailItemObj.InternetCodepage;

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

                // OutlookItem.NoDate marks an unset date, so the target's received time is left
                // alone when the source has none. SentOn and ReminderTime below follow the same
                // rule.
                if (p_EmailItemObj.ReceivedTime != OutlookItem.NoDate)
                    p_RDOMailObj.ReceivedTime = p_EmailItemObj.ReceivedTime;

                if (p_EmailItemObj.RecipientReassignmentProhibited)
                    p_RDOMailObj.RecipientReassignmentProhibited = p_EmailItemObj.RecipientReassignmentProhibited;

                if (p_EmailItemObj.ReminderOverrideDefault)
                    p_RDOMailObj.ReminderOverrideDefault = p_EmailItemObj.ReminderOverrideDefault;

                if (p_EmailItemObj.ReminderPlaySound)
                    p_RDOMailObj.ReminderPlaySound = p_EmailItemObj.ReminderPlaySound;

                // ReminderSet, unlike the other boolean flags, is written in both cases, so a
                // false source clears a reminder the target may already have.
                if (p_EmailItemObj.ReminderSet)
                    p_RDOMailObj.ReminderSet = true;
                else
                    p_RDOMailObj.ReminderSet = false;

                if (!string.IsNullOrEmpty(p_EmailItemObj.ReminderSoundFile))
                    p_RDOMailObj.ReminderSoundFile = p_EmailItemObj.ReminderSoundFile;

                if (p_EmailItemObj.ReminderTime != OutlookItem.NoDate)
                    p_RDOMailObj.ReminderTime = p_EmailItemObj.ReminderTime;

                if (!string.IsNullOrEmpty(p_EmailItemObj.RTFBody))
                    p_RDOMailObj.RTFBody = p_EmailItemObj.RTFBody;

                if (!string.IsNullOrEmpty(p_EmailItemObj.SenderEmailAddress))
                    p_RDOMailObj.SenderEmailAddress = p_EmailItemObj.SenderEmailAddress;

                if (!string.IsNullOrEmpty(p_EmailItemObj.SenderEmailType))
                    p_RDOMailObj.SenderEmailType = p_EmailItemObj.SenderEmailType;

                if (!string.IsNullOrEmpty(p_EmailItemObj.SenderEntryID))
                    p_RDOMailObj.SenderEntryID = p_EmailItemObj.SenderEntryID;

                if (!string.IsNullOrEmpty(p_EmailItemObj.SenderName))
                    p_RDOMailObj.SenderName = p_EmailItemObj.SenderName;

                // Sensitivity is copied only for values 0 to 3, so 4 or a negative value is
                // ignored.
                if (p_EmailItemObj.Sensitivity >= 0 && p_EmailItemObj.Sensitivity < 4)
                    p_RDOMailObj.Sensitivity = p_EmailItemObj.Sensitivity;

                // Drafts leave Sent untouched, while every other message is marked as sent.
                if (!p_bIsDraft)
                    p_RDOMailObj.Sent = true;

                if (p_EmailItemObj.SentOn != OutlookItem.NoDate)
                    p_RDOMailObj.SentOn = p_EmailItemObj.SentOn;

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

                // Because UnRead is copied only when true, a read message leaves the target's
                // unread state as it was on entry.
                if (p_EmailItemObj.UnRead)
                    p_RDOMailObj.UnRead = p_EmailItemObj.UnRead;

                if (!string.IsNullOrEmpty(p_EmailItemObj.VotingOptions))
                p_RDOMailObj.VotingOptions = p_EmailItemObj.VotingOptions;

                if (!string.IsNullOrEmpty(p_EmailItemObj.VotingResponse))
                    p_RDOMailObj.VotingResponse = p_EmailItemObj.VotingResponse;

                #region Additional header fields

                //Contacts
                try
                {
                    // Each named-property write below sits in its own try block, so a failure on
                    // one of them is logged without skipping the others.
                    if (!string.IsNullOrEmpty(p_EmailItemObj.Contacts))
                        p_RDOMailObj["http://schemas.microsoft.com/mapi/id/{00062008-0000-0000-C000-000000000046}/853A101F"] = p_EmailItemObj.Contacts;
                }
                catch (Exception ex)
                {
                    m_objLogFile.Fatal(ex.Message);
                    m_objLogFile.Fatal(ex.StackTrace);
                }

                //InetAcctID
                try
                {
                    if (!string.IsNullOrEmpty(p_EmailItemObj.InetAcctID))
                        p_RDOMailObj["http://schemas.microsoft.com/mapi/id/{00062008-0000-0000-C000-000000000046}/8581001F"] = p_EmailItemObj.InetAcctID;
                }
                catch (Exception ex)
                {
                    m_objLogFile.Fatal(ex.Message);
                    m_objLogFile.Fatal(ex.StackTrace);
                }

                //InetAcctName
                try
                {
                    if (!string.IsNullOrEmpty(p_EmailItemObj.InetAcctName))
                        p_RDOMailObj["http://schemas.microsoft.com/mapi/id/{00062008-0000-0000-C000-000000000046}/8580001F"] = p_EmailItemObj.InetAcctName;
                }
                catch (Exception ex)
                {
                    m_objLogFile.Fatal(ex.Message);
                    m_objLogFile.Fatal(ex.StackTrace);
                }

                //RemoteEID
                try
                {
                    // Unlike the fields above, RemoteEID is written under a different property-set
                    // GUID.
                    if (!string.IsNullOrEmpty(p_EmailItemObj.RemoteEID))
                        p_RDOMailObj["http://schemas.microsoft.com/mapi/id/{00062014-0000-0000-C000-000000000046}/8F010102"] = p_EmailItemObj.RemoteEID;
                }
                catch (Exception ex)
                {
                    m_objLogFile.Fatal(ex.Message);
                    m_objLogFile.Fatal(ex.StackTrace);
                }

                //x-mailer
                try
                {
                    // X-Mailer is written as a string-named property rather than one with a
                    // numeric id.
                    if (!string.IsNullOrEmpty(p_EmailItemObj.XMailer))
                        p_RDOMailObj["http://schemas.microsoft.com/mapi/string/{00020386-0000-0000-C000-000000000046}/x-mailer"] = p_EmailItemObj.XMailer;
                }
                catch (Exception ex)
                {
                    m_objLogFile.Fatal(ex.Message);
                    m_objLogFile.Fatal(ex.StackTrace);
                }
                //NextSendAcct

                if (!string.IsNullOrEmpty(p_EmailItemObj.NextSendAcct))
                    p_RDOMailObj[0x0E29001F] = p_EmailItemObj.NextSendAcct;

                //PrimarySentAcct
                if (!string.IsNullOrEmpty(p_EmailItemObj.PrimarySentAcct))
                    p_RDOMailObj[0x0E28001F] = p_EmailItemObj.PrimarySentAcct;

                //TransportMessageHeader
                if (!string.IsNullOrEmpty(p_EmailItemObj.TransportMessageHeader))
                    p_RDOMailObj[0x007D001F] = p_EmailItemObj.TransportMessageHeader;

                //InternetMessageID
                if (!string.IsNullOrEmpty(p_EmailItemObj.InternetMessageID))
                    p_RDOMailObj[0x1035001F] = p_EmailItemObj.InternetMessageID;

                //ListUnsubscribe
                if (!string.IsNullOrEmpty(p_EmailItemObj.ListUnsubscribe))
                    p_RDOMailObj[0x1045001F] = p_EmailItemObj.ListUnsubscribe;

                #endregion

                // Reaching this line means every unguarded write succeeded, including the
                // property-tag writes just above, which have no try block of their own. A true
                // result does not mean every attachment was converted.
                return true;
            }
            catch (Exception ex)
            {
                // Any exception that reaches here, for example from one of the unguarded
                // property-tag writes, leaves p_RDOMailObj partly filled and reports false.
                m_objLogFile.Fatal(ex.Message);
                m_objLogFile.Fatal(ex.StackTrace);
                return false;
            }
        }
        #endregion
    }
}
