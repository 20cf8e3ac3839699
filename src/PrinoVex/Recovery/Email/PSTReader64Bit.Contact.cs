/*
 * Copies every populated field of a parsed ContactItem onto a Redemption RDOContactItem, including
 * its attachments, contact photo and a set of named MAPI properties, and supplies the temp-file
 * path helper that the photo step uses. ContactItemToRDOCont runs in three phases: an attachment
 * loop that sends each attachment down a photo, embedded-message or plain-attachment path; a long
 * run of guarded copies that skip unset source values; and a custom-mapping block in which each
 * property write has its own try. A photo is written to a temp file named by GetTempPhotoFilePath,
 * passed to AddPicture and then deleted. A failure inside one attachment or one custom property is
 * logged through m_objLogFile and skipped, while any other failure ends the copy and makes the
 * method return false.
 */
using System;
using System.IO;
using System.Diagnostics;
using Redemption;
using PrinoVex.Email;
using log4net;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;


namespace PrinoVex.Recovery.Email
{
    public partial class PSTReader64Bit : PSTReaderManager
    {
        #region ContactItemToRDOCont
        /// <summary>
        /// The attribute stops the JIT from inlining the method, so it keeps its own frame in the
        /// stack traces logged below. The method fills the caller's rdoContObj in place. It returns
        /// true when it reaches the end, even if some attachments or custom properties failed and
        /// were only logged. It returns false when either argument is null or when an exception
        /// escapes the guarded sections. In that case rdoContObj keeps whatever was written before
        /// the failure.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public override bool ContactItemToRDOCont(ContactItem p_ContactItemObj, ref RDOContactItem rdoContObj)
        {
            // The null check runs before any COM call, so a missing source or target costs nothing
            // and never reaches the log.
            if (p_ContactItemObj == null || rdoContObj == null)
                return false;

            // rdoAtt is shared by every loop iteration. The per-attachment finally releases it and
            // sets it back to null, so one attachment's COM wrapper never leaks into the next
            // iteration.
            RDOAttachment rdoAtt = null;
            // iParentKind is set only on the embedded-message path and is passed to
            // MapToRDOEmbeddedAttachmentObject.
            int iParentKind;
            // bIsInline is a per-attachment flag. It is reset only on the plain-attachment path,
            // which is also the only path that reads it.
            bool bIsInline;
            // iInlineCount runs across the whole loop and is compared with the source attachment
            // count once the loop ends.
            int iInlineCount;
            // strFilePath can be replaced by a GetTempFileName path if the named temp file cannot
            // be created, so the later AddPicture and Delete calls always use the file that was
            // actually opened.
            string strFilePath;
            // fStream and bw are reused for each photo. Each is set to null once closed, so the
            // finally block does not close it a second time.
            FileStream fStream;
            BinaryWriter bw;
            // Exceptions from the property copies outside the inner try blocks land in the outer
            // catch. Those copies include a bad ContactItemData entry and a failing UserProperties
            // add. The outer catch logs and returns false, so every property after the failing
            // line is left unwritten.
            try
            {
                #region ContactItem
                // _Reserved4 is copied only when positive. Zero or a negative value leaves the
                // target's existing value alone.
                if (p_ContactItemObj._Reserved4 > 0)
                    rdoContObj._Reserved4 = p_ContactItemObj._Reserved4;

                // Boolean fields follow one rule throughout: only true is copied. A false source
                // value leaves the target as it was, not forced to false. ReminderSet, further
                // down, is the one field written in both cases.
                if (p_ContactItemObj.AlternateRecipientAllowed)
                    rdoContObj.AlternateRecipientAllowed = p_ContactItemObj.AlternateRecipientAllowed;

                // 1/1/4500 midnight (OutlookItem.NoDate) marks an unset date in the source.
                if (p_ContactItemObj.Anniversary != OutlookItem.NoDate)
                    rdoContObj.Anniversary = p_ContactItemObj.Anniversary;

                // String fields are copied only when non-null and non-empty. An empty source value
                // therefore never clears a value the target already holds.
                if (!string.IsNullOrEmpty(p_ContactItemObj.AssistantName))
                    rdoContObj.AssistantName = p_ContactItemObj.AssistantName;

                if (!string.IsNullOrEmpty(p_ContactItemObj.AssistantTelephoneNumber))
                    rdoContObj.AssistantTelephoneNumber = p_ContactItemObj.AssistantTelephoneNumber;

                // Attachment work and the inline-flag check both sit inside this block. A contact
                // with a null or empty collection skips them and never gets the flag set.
                if (p_ContactItemObj.Attachments != null && p_ContactItemObj.Attachments.Count > 0)
                {
                    // The counters are reset before the loop, so only this contact's attachments
                    // contribute to iInlineCount.
                    rdoAtt = null;
                    bIsInline = false;
                    iInlineCount = 0;

                    // Each attachment is handled on its own. The try inside the loop keeps one bad
                    // attachment from stopping the rest or the property copies that follow.
                    foreach (Attachment objAtt in p_ContactItemObj.Attachments)
                    {
                        // An exception from any of the three branches goes to the catch below and
                        // is logged. The finally then releases rdoAtt, and the loop moves on to
                        // the next attachment.
                        try
                        {
                            #region Attachments
                            // Only attachments that are embedded or carry a byte array are mapped.
                            // Any other attachment is passed over silently but still counts in
                            // Attachments.Count, so its presence alone keeps the inline flag after
                            // the loop from being set.
                            if (objAtt.IsEmbedded || objAtt.AsArray != null)
                            {
                                // The photo test comes first. An attachment flagged as the contact
                                // photo takes this path even when it is also embedded.
                                if (objAtt.AttachmentContactPhoto)
                                {
                                    #region ContactAttachment

                                    // The photo is staged in the temp directory under its own file
                                    // name, or under a fresh temp name when that name is unusable.
                                    // For example, "C:\pics\me.jpg" becomes "<temp>\me.jpg".
                                    strFilePath = GetTempPhotoFilePath(objAtt.FileName);
                                    fStream = null;
                                    bw = null;
                                    try
                                    {
                                        // FileMode.CreateNew throws when the file already exists.
                                        // This happens for a leftover file of the same name, and
                                        // always for a path from GetTempFileName, which creates
                                        // the file.
                                        fStream = new FileStream(strFilePath, FileMode.CreateNew, FileAccess.Write);
                                    }
                                    catch (System.Exception)
                                    {
                                        // The second attempt deletes the existing file and creates
                                        // it again. fStream is still null here because the failed
                                        // constructor never assigned it.
                                        try
                                        {
                                            if (fStream == null)
                                            {
                                                // File.Delete does not throw when the file is
                                                // missing. A failure here is therefore about access
                                                // or path validity, and it moves on to the fallback
                                                // below.
                                                System.IO.File.Delete(strFilePath);
                                                fStream = new FileStream(strFilePath, FileMode.CreateNew, FileAccess.Write);
                                            }
                                        }
                                        catch (System.Exception)
                                        {
                                            // The fallback takes a fresh unique temp name.
                                            // GetTempFileName has already created that file empty,
                                            // which is why it is opened with Append rather than
                                            // CreateNew.
                                            strFilePath = System.IO.Path.GetTempFileName();
                                            fStream = new FileStream(strFilePath, FileMode.Append, FileAccess.Write);
                                            // In Append mode a seek before the current end throws
                                            // an IOException. The file is zero-length here, so
                                            // offset 0 is both its start and its end, and the seek
                                            // succeeds. If this fallback also fails, the exception
                                            // goes to the per-attachment catch.
                                            fStream.Seek(0, SeekOrigin.Begin);
                                        }
                                    }

                                    // The writer wraps the stream only when a stream was opened,
                                    // and the check below needs both of them.
                                    if (fStream != null)
                                    {
                                        bw = new BinaryWriter(fStream);
                                    }

                                    // With both objects available, the photo bytes go to disk and
                                    // then to AddPicture. Otherwise the photo is stored as an
                                    // ordinary attachment that carries the photo and link-id
                                    // properties.
                                    if (fStream != null && bw != null)
                                    {
                                        try
                                        {
                                            // The whole AsArray buffer is written in one call. No
                                            // length prefix is added, because
                                            // BinaryWriter.Write(byte[]) writes the raw bytes
                                            // only.
                                            bw.Write(objAtt.AsArray);
                                            // Both are closed before AddPicture so the data is
                                            // flushed to disk and no handle of ours is still open
                                            // on the file when it is read by path.
                                            bw.Close();
                                            fStream.Close();
                                            // AddPicture gets the path, not the bytes. That is why
                                            // the temp file has to exist and be complete at this
                                            // point, and why it is deleted only afterwards.
                                            rdoContObj.AddPicture(strFilePath);
                                            System.IO.File.Delete(strFilePath);
                                            // Nulling both references tells the finally block that
                                            // the close has already been done.
                                            bw = null;
                                            fStream = null;
                                        }
                                        catch (System.IO.IOException ex)
                                        {
                                            // Only IOException is caught here. Other exceptions
                                            // still run the finally cleanup and then go to the
                                            // per-attachment catch.
                                            m_objLogFile.Fatal(ex.Message);
                                            m_objLogFile.Fatal(ex.StackTrace);
                                        }
                                        finally
                                        {
                                            // Closes whatever is still open after a failed write,
                                            // so the file handle is not held until collection,
                                            // and removes the photo's file.
                                            if (bw != null)
                                                bw.Close();

                                            // Closing the stream after the writer is harmless,
                                            // because closing a FileStream twice does not throw.
                                            if (fStream != null)
                                                fStream.Close();

                                            // This second delete removes the file on the failure
                                            // path. On the success path the file is already gone,
                                            // and File.Delete does nothing for a missing file.
                                            System.IO.File.Delete(strFilePath);
                                        }
                                    }
                                    else
                                    {
                                        // Attachments.Add receives the raw bytes, type, position
                                        // and display name. The fields below then overwrite those
                                        // values, or add to them, only when the source holds a
                                        // usable value.
                                        rdoAtt = rdoContObj.Attachments.Add(objAtt.AsArray, objAtt.Type, objAtt.Position, objAtt.DisplayName);

                                        if (!string.IsNullOrEmpty(objAtt.DisplayName))
                                            rdoAtt.DisplayName = objAtt.DisplayName;

                                        if (!string.IsNullOrEmpty(objAtt.FileName))
                                            rdoAtt.FileName = objAtt.FileName;

                                        if (objAtt.Hidden)
                                            rdoAtt.Hidden = objAtt.Hidden;

                                        if (!string.IsNullOrEmpty(objAtt.PathName))
                                            rdoAtt.PathName = objAtt.PathName;

                                        // Position is copied only when positive, so a zero
                                        // position keeps the value that Add assigned.
                                        if (objAtt.Position > 0)
                                            rdoAtt.Position = objAtt.Position;

                                        // The Content-ID is written straight to property tag
                                        // 0x3712001E because no named setter is used for it.
                                        if (!string.IsNullOrEmpty(objAtt.ContentID))
                                            rdoAtt[0x3712001E] = objAtt.ContentID;

                                        if (objAtt.AttachmentContactPhoto)
                                            rdoAtt[PropertyTagCollection.PR_ATTACHMENT_CONTACTPHOTO] = objAtt.AttachmentContactPhoto;

                                        // The link id is written for any value of zero or more, so
                                        // 0 is stored while negative values are skipped.
                                        if (objAtt.AttachmentContactPhoto && objAtt.AttachmentLinkID >= 0)
                                            rdoAtt[PropertyTagCollection.PR_ATTACHMENT_LINKID] = objAtt.AttachmentLinkID;
                                    }
                                    #endregion
                                }
                                else if (objAtt.IsEmbedded && objAtt.EmbeddedMessage != null)
                                {
                                    // Embedded messages are handed off with parent kind 1; the contact
                                    // is passed as object because the helper takes a ref object.
                                    iParentKind = 1;
                                    // MapToRDOEmbeddedAttachmentObject takes the parent as ref
                                    // object, so the contact reference is placed in a local object
                                    // variable to pass it.
                                    object objContactItem = rdoContObj;
                                    // rdoAtt is passed by ref, so whatever wrapper the helper
                                    // leaves in it is released by the per-attachment finally
                                    // below.
                                    this.MapToRDOEmbeddedAttachmentObject(iParentKind, ref objContactItem, ref rdoAtt, objAtt);
                                }
                                else
                                {
                                    // Plain attachments are added with the same four arguments as
                                    // the photo fallback. Unlike that branch, they are saved
                                    // explicitly at the end.
                                    rdoAtt = rdoContObj.Attachments.Add(objAtt.AsArray, objAtt.Type, objAtt.Position, objAtt.DisplayName);
                                    // The flag is reset for each plain attachment, so an earlier
                                    // inline attachment cannot mark this one as inline.
                                    bIsInline = false;

                                    if (!string.IsNullOrEmpty(objAtt.DisplayName))
                                        rdoAtt.DisplayName = objAtt.DisplayName;

                                    if (!string.IsNullOrEmpty(objAtt.FileName))
                                        rdoAtt.FileName = objAtt.FileName;

                                    if (!string.IsNullOrEmpty(objAtt.PathName))
                                        rdoAtt.PathName = objAtt.PathName;

                                    if (objAtt.Position > 0)
                                        rdoAtt.Position = objAtt.Position;

                                    if (!string.IsNullOrEmpty(objAtt.ContentID))
                                    {
                                        // The same tag as in the photo branch holds the
                                        // Content-ID.
                                        rdoAtt[0x3712001E] = objAtt.ContentID;
                                        // An attachment counts toward iInlineCount when it has a Content-ID
                                        // and either there is no HTML body or the body refers to
                                        // that id. Only this branch increments iInlineCount, so photos and
                                        // embedded messages never count.
                                        if ((p_ContactItemObj.HTMLBody == null) || (p_ContactItemObj.HTMLBody.IndexOf(objAtt.ContentID) != -1))
                                        {
                                            // IndexOf(string) does a culture-sensitive search. For
                                            // an HTMLBody that contains "cid:logo" and a ContentID
                                            // of "logo", the match counts the attachment. An empty
                                            // but non-null HTMLBody never matches a non-empty ID.
                                            bIsInline = true;
                                            iInlineCount++;
                                        }
                                    }

                                    // Hidden is carried over only for attachments counted as
                                    // inline. A hidden non-inline attachment is stored without
                                    // that flag.
                                    if (bIsInline && objAtt.Hidden)
                                        rdoAtt.Hidden = objAtt.Hidden;

                                    if (objAtt.AttachmentContactPhoto)
                                        rdoAtt[PropertyTagCollection.PR_ATTACHMENT_CONTACTPHOTO] = objAtt.AttachmentContactPhoto;

                                    // Save commits this attachment's property changes before the
                                    // finally releases the wrapper.
                                    rdoAtt.Save();
                                }
                            }
                            #endregion
                        }
                        catch (Exception exception)
                        {
                            // The attachment is logged and dropped, and the loop continues with
                            // the next one.
                            m_objLogFile.Fatal(exception.Message);
                            m_objLogFile.Fatal(exception.StackTrace);
                        }
                        finally
                        {
                            // Releasing each wrapper right away stops COM references from piling
                            // up on contacts with many attachments. The IsComObject check is
                            // needed because ReleaseComObject throws ArgumentException for an
                            // object that is not a COM object.
                            if (rdoAtt != null && Marshal.IsComObject(rdoAtt))
                                Marshal.ReleaseComObject(rdoAtt);

                            rdoAtt = null;
                        }
                    }

                    // With a null HTMLBody, every plain attachment that has a Content-ID counts.
                    // For example, two such attachments out of two give iInlineCount == 2, which
                    // equals Count, so the flag is set.
                    try
                    {
                        // The named flag is set only when every source attachment was counted as
                        // referenced from the HTML body. For example 3 attachments with iInlineCount == 3
                        // sets it; one photo among them keeps iInlineCount below the count. A failure here is
                        // ignored.
                        if (iInlineCount == p_ContactItemObj.Attachments.Count)
                            rdoContObj["http://schemas.microsoft.com/mapi/id/{00062008-0000-0000-C000-000000000046}/8514000B"] = true;
                    }
                    catch (Exception)
                    {

                    }
                }

                if (p_ContactItemObj.AutoForwarded)
                    rdoContObj.AutoForwarded = p_ContactItemObj.AutoForwarded;

                if (!string.IsNullOrEmpty(p_ContactItemObj.BCC))
                    rdoContObj.BCC = p_ContactItemObj.BCC;

                if (!string.IsNullOrEmpty(p_ContactItemObj.BillingInformation))
                    rdoContObj.BillingInformation = p_ContactItemObj.BillingInformation;

                // Dates are copied only when they differ from OutlookItem.NoDate. This applies to
                // Birthday, DeferredDeliveryTime, ExpiryTime, FlagDueBy, ReceivedTime,
                // ReminderTime and SentOn.
                if (p_ContactItemObj.Birthday != OutlookItem.NoDate)
                    rdoContObj.Birthday = p_ContactItemObj.Birthday;

                if (!string.IsNullOrEmpty(p_ContactItemObj.Body))
                    rdoContObj.Body = p_ContactItemObj.Body;

                // Only BodyFormat values 1 to 3 are copied. Zero and anything of 4 or more leave
                // the target's format unchanged.
                if (p_ContactItemObj.BodyFormat > 0 && p_ContactItemObj.BodyFormat < 4)
                    rdoContObj.BodyFormat = p_ContactItemObj.BodyFormat;

                if (!string.IsNullOrEmpty(p_ContactItemObj.Business2TelephoneNumber))
                    rdoContObj.Business2TelephoneNumber = p_ContactItemObj.Business2TelephoneNumber;

                if (!string.IsNullOrEmpty(p_ContactItemObj.BusinessAddressCity))
                    rdoContObj.BusinessAddressCity = p_ContactItemObj.BusinessAddressCity;

                if (!string.IsNullOrEmpty(p_ContactItemObj.BusinessAddressCountry))
                    rdoContObj.BusinessAddressCountry = p_ContactItemObj.BusinessAddressCountry;

                if (!string.IsNullOrEmpty(p_ContactItemObj.BusinessAddressPostalCode))
                    rdoContObj.BusinessAddressPostalCode = p_ContactItemObj.BusinessAddressPostalCode;

                if (!string.IsNullOrEmpty(p_ContactItemObj.BusinessAddressPostOfficeBox))
                    rdoContObj.BusinessAddressPostOfficeBox = p_ContactItemObj.BusinessAddressPostOfficeBox;

                if (!string.IsNullOrEmpty(p_ContactItemObj.BusinessAddressState))
                    rdoContObj.BusinessAddressState = p_ContactItemObj.BusinessAddressState;

                if (!string.IsNullOrEmpty(p_ContactItemObj.BusinessAddressStreet))
                    rdoContObj.BusinessAddressStreet = p_ContactItemObj.BusinessAddressStreet;

                // The combined BusinessAddress is assigned after its parts, so when both are
                // present the combined value is the last one written.
                if (!string.IsNullOrEmpty(p_ContactItemObj.BusinessAddress))
                    rdoContObj.BusinessAddress = p_ContactItemObj.BusinessAddress;

                if (!string.IsNullOrEmpty(p_ContactItemObj.BusinessFaxNumber))
                    rdoContObj.BusinessFaxNumber = p_ContactItemObj.BusinessFaxNumber;

                if (!string.IsNullOrEmpty(p_ContactItemObj.BusinessHomePage))
                    rdoContObj.BusinessHomePage = p_ContactItemObj.BusinessHomePage;

                if (!string.IsNullOrEmpty(p_ContactItemObj.BusinessTelephoneNumber))
                    rdoContObj.BusinessTelephoneNumber = p_ContactItemObj.BusinessTelephoneNumber;

                if (!string.IsNullOrEmpty(p_ContactItemObj.CallbackTelephoneNumber))
                    rdoContObj.CallbackTelephoneNumber = p_ContactItemObj.CallbackTelephoneNumber;

                if (!string.IsNullOrEmpty(p_ContactItemObj.CarTelephoneNumber))
                    rdoContObj.CarTelephoneNumber = p_ContactItemObj.CarTelephoneNumber;

                if (!string.IsNullOrEmpty(p_ContactItemObj.Categories))
                    rdoContObj.Categories = p_ContactItemObj.Categories;

                if (!string.IsNullOrEmpty(p_ContactItemObj.CC))
                    rdoContObj.CC = p_ContactItemObj.CC;

                if (!string.IsNullOrEmpty(p_ContactItemObj.Children))
                    rdoContObj.Children = p_ContactItemObj.Children;

                if (!string.IsNullOrEmpty(p_ContactItemObj.Companies))
                    rdoContObj.Companies = p_ContactItemObj.Companies;

                if (!string.IsNullOrEmpty(p_ContactItemObj.CompanyMainTelephoneNumber))
                    rdoContObj.CompanyMainTelephoneNumber = p_ContactItemObj.CompanyMainTelephoneNumber;

                if (!string.IsNullOrEmpty(p_ContactItemObj.CompanyName))
                    rdoContObj.CompanyName = p_ContactItemObj.CompanyName;

                if (!string.IsNullOrEmpty(p_ContactItemObj.ComputerNetworkName))
                    rdoContObj.ComputerNetworkName = p_ContactItemObj.ComputerNetworkName;

                // Contacts has no typed setter here and is written as a named multi-valued string
                // property. The custom-mapping block writes the same value again under its own
                // try.
                if (!string.IsNullOrEmpty(p_ContactItemObj.Contacts))
                    rdoContObj["http://schemas.microsoft.com/mapi/id/{00062008-0000-0000-C000-000000000046}/853A101F"] = p_ContactItemObj.Contacts;

                if (!string.IsNullOrEmpty(p_ContactItemObj.ContactAccount))
                    rdoContObj.ContactAccount = p_ContactItemObj.ContactAccount;

                if (!string.IsNullOrEmpty(p_ContactItemObj.ConversationTopic))
                    rdoContObj.ConversationTopic = p_ContactItemObj.ConversationTopic;

                if (!string.IsNullOrEmpty(p_ContactItemObj.CustomerID))
                    rdoContObj.CustomerID = p_ContactItemObj.CustomerID;

                // ContactItemData is a comma-separated list of integers that is stored as one
                // multi-valued named property.
                if (!string.IsNullOrEmpty(p_ContactItemObj.ContactItemData))
                {
                    // Split never returns null and always gives at least one element, so the null
                    // and length checks below always pass for the non-empty string that reaches
                    // them.
                    string[] strArrContItemData = p_ContactItemObj.ContactItemData.Split(',');

                    if (strArrContItemData != null && strArrContItemData.Length > 0)
                    {
                        // The values are boxed into an object array so the property setter
                        // receives a variant array of 64-bit integers. For example, "5, 12"
                        // becomes {5L, 12L}, because Int64.Parse allows surrounding white space.
                        object[] objvar = new object[strArrContItemData.Length];

                        int r = 0;
                        foreach (string str in strArrContItemData)
                        {
                            // An entry that is not numeric, or out of range, throws
                            // FormatException or OverflowException. Nothing catches it locally, so
                            // the outer catch returns false and every property from
                            // DeferredDeliveryTime onward is skipped.
                            objvar[r++] = Int64.Parse(str);
                        }

                        rdoContObj["http://schemas.microsoft.com/mapi/id/{00062004-0000-0000-C000-000000000046}/80071003"] = objvar;
                    }
                }

                if (p_ContactItemObj.DeferredDeliveryTime != OutlookItem.NoDate)
                    rdoContObj.DeferredDeliveryTime = p_ContactItemObj.DeferredDeliveryTime;

                if (p_ContactItemObj.DeleteAfterSubmit)
                    rdoContObj.DeleteAfterSubmit = p_ContactItemObj.DeleteAfterSubmit;

                if (!string.IsNullOrEmpty(p_ContactItemObj.Department))
                    rdoContObj.Department = p_ContactItemObj.Department;

                if (p_ContactItemObj.DownloadPictures)
                    rdoContObj.DownloadPictures = p_ContactItemObj.DownloadPictures;

                if (!string.IsNullOrEmpty(p_ContactItemObj.Email1Address))
                    rdoContObj.Email1Address = p_ContactItemObj.Email1Address;

                if (!string.IsNullOrEmpty(p_ContactItemObj.Email1AddressType))
                    rdoContObj.Email1AddressType = p_ContactItemObj.Email1AddressType;

                if (!string.IsNullOrEmpty(p_ContactItemObj.Email1DisplayName))
                    rdoContObj.Email1DisplayName = p_ContactItemObj.Email1DisplayName;

                if (!string.IsNullOrEmpty(p_ContactItemObj.Email1EntryID))
                    rdoContObj.Email1EntryID = p_ContactItemObj.Email1EntryID;

                if (!string.IsNullOrEmpty(p_ContactItemObj.Email2Address))
                    rdoContObj.Email2Address = p_ContactItemObj.Email2Address;

                if (!string.IsNullOrEmpty(p_ContactItemObj.Email2AddressType))
                    rdoContObj.Email2AddressType = p_ContactItemObj.Email2AddressType;

                if (!string.IsNullOrEmpty(p_ContactItemObj.Email2DisplayName))
                    rdoContObj.Email2DisplayName = p_ContactItemObj.Email2DisplayName;

                if (!string.IsNullOrEmpty(p_ContactItemObj.Email2EntryID))
                    rdoContObj.Email2EntryID = p_ContactItemObj.Email2EntryID;

                if (!string.IsNullOrEmpty(p_ContactItemObj.Email3Address))
                    rdoContObj.Email3Address = p_ContactItemObj.Email3Address;

                if (!string.IsNullOrEmpty(p_ContactItemObj.Email3AddressType))
                    rdoContObj.Email3AddressType = p_ContactItemObj.Email3AddressType;

                if (!string.IsNullOrEmpty(p_ContactItemObj.Email3DisplayName))
                    rdoContObj.Email3DisplayName = p_ContactItemObj.Email3DisplayName;

                if (!string.IsNullOrEmpty(p_ContactItemObj.Email3EntryID))
                    rdoContObj.Email3EntryID = p_ContactItemObj.Email3EntryID;

                if (p_ContactItemObj.ExpiryTime != OutlookItem.NoDate)
                    rdoContObj.ExpiryTime = p_ContactItemObj.ExpiryTime;

                if (!string.IsNullOrEmpty(p_ContactItemObj.FileAs))
                    rdoContObj.FileAs = p_ContactItemObj.FileAs;

                if (!string.IsNullOrEmpty(p_ContactItemObj.FirstName))
                    rdoContObj.FirstName = p_ContactItemObj.FirstName;

                if (p_ContactItemObj.FlagDueBy != OutlookItem.NoDate)
                    rdoContObj.FlagDueBy = p_ContactItemObj.FlagDueBy;

                // FlagIcon is copied only for values 1 to 6, and FlagStatus below only when
                // positive. Zero, the unset value, is never written.
                if (p_ContactItemObj.FlagIcon > 0 && p_ContactItemObj.FlagIcon <= 6)
                    rdoContObj.FlagIcon = p_ContactItemObj.FlagIcon;

                if (!string.IsNullOrEmpty(p_ContactItemObj.FlagRequest))
                    rdoContObj.FlagRequest = p_ContactItemObj.FlagRequest;

                if (p_ContactItemObj.FlagStatus > 0)
                    rdoContObj.FlagStatus = p_ContactItemObj.FlagStatus;

                if (!string.IsNullOrEmpty(p_ContactItemObj.FTPSite))
                    rdoContObj.FTPSite = p_ContactItemObj.FTPSite;

                if (!string.IsNullOrEmpty(p_ContactItemObj.FullName))
                    rdoContObj.FullName = p_ContactItemObj.FullName;

                // Only gender values 1 and 2 are cast to rdoGender. Zero and any other value leave
                // the target's gender unchanged.
                if (p_ContactItemObj.Gender > 0 && p_ContactItemObj.Gender < 3)
                    rdoContObj.Gender = (rdoGender)p_ContactItemObj.Gender;

                if (!string.IsNullOrEmpty(p_ContactItemObj.GovernmentIDNumber))
                    rdoContObj.GovernmentIDNumber = p_ContactItemObj.GovernmentIDNumber;

                if (p_ContactItemObj.HidePaperClip)
                    rdoContObj.HidePaperClip = p_ContactItemObj.HidePaperClip;

                if (!string.IsNullOrEmpty(p_ContactItemObj.Hobby))
                    rdoContObj.Hobby = p_ContactItemObj.Hobby;

                if (!string.IsNullOrEmpty(p_ContactItemObj.Home2TelephoneNumber))
                    rdoContObj.Home2TelephoneNumber = p_ContactItemObj.Home2TelephoneNumber;

                if (!string.IsNullOrEmpty(p_ContactItemObj.HomeAddressCity))
                    rdoContObj.HomeAddressCity = p_ContactItemObj.HomeAddressCity;

                if (!string.IsNullOrEmpty(p_ContactItemObj.HomeAddressCountry))
                    rdoContObj.HomeAddressCountry = p_ContactItemObj.HomeAddressCountry;

                if (!string.IsNullOrEmpty(p_ContactItemObj.HomeAddressPostalCode))
                    rdoContObj.HomeAddressPostalCode = p_ContactItemObj.HomeAddressPostalCode;

                if (!string.IsNullOrEmpty(p_ContactItemObj.HomeAddressPostOfficeBox))
                    rdoContObj.HomeAddressPostOfficeBox = p_ContactItemObj.HomeAddressPostOfficeBox;

                if (!string.IsNullOrEmpty(p_ContactItemObj.HomeAddressState))
                    rdoContObj.HomeAddressState = p_ContactItemObj.HomeAddressState;

                if (!string.IsNullOrEmpty(p_ContactItemObj.HomeAddressStreet))
                    rdoContObj.HomeAddressStreet = p_ContactItemObj.HomeAddressStreet;

                if (!string.IsNullOrEmpty(p_ContactItemObj.HomeAddress))
                    rdoContObj.HomeAddress = p_ContactItemObj.HomeAddress;

                if (!string.IsNullOrEmpty(p_ContactItemObj.HomeFaxNumber))
                    rdoContObj.HomeFaxNumber = p_ContactItemObj.HomeFaxNumber;

                if (!string.IsNullOrEmpty(p_ContactItemObj.HomeTelephoneNumber))
                    rdoContObj.HomeTelephoneNumber = p_ContactItemObj.HomeTelephoneNumber;

                // HTMLBody is assigned after Body, and RTFBody later still, so the three body
                // forms are written in the order plain, HTML, RTF.
                if (!string.IsNullOrEmpty(p_ContactItemObj.HTMLBody))
                    rdoContObj.HTMLBody = p_ContactItemObj.HTMLBody;

                if (!string.IsNullOrEmpty(p_ContactItemObj.IMAddress))
                    rdoContObj.IMAddress = p_ContactItemObj.IMAddress;

                // Importance is copied only for 1 and 2, so a source value of 0 is never written.
                if (p_ContactItemObj.Importance > 0 && p_ContactItemObj.Importance <= 2)
                    rdoContObj.Importance = p_ContactItemObj.Importance;

                if (!string.IsNullOrEmpty(p_ContactItemObj.Initials))
                    rdoContObj.Initials = p_ContactItemObj.Initials;

                // A zero code page is treated as unset and skipped.
                if (p_ContactItemObj.InternetCodepage > 0)
                    rdoContObj.InternetCodepage = p_ContactItemObj.InternetCodepage;

                if (!string.IsNullOrEmpty(p_ContactItemObj.InternetFreeBusyAddress))
                    rdoContObj.InternetFreeBusyAddress = p_ContactItemObj.InternetFreeBusyAddress;

                if (!string.IsNullOrEmpty(p_ContactItemObj.ISDNNumber))
                    rdoContObj.ISDNNumber = p_ContactItemObj.ISDNNumber;

                if (!string.IsNullOrEmpty(p_ContactItemObj.JobTitle))
                    rdoContObj.JobTitle = p_ContactItemObj.JobTitle;

                if (p_ContactItemObj.Journal)
                    rdoContObj.Journal = p_ContactItemObj.Journal;

                if (!string.IsNullOrEmpty(p_ContactItemObj.Language))
                    rdoContObj.Language = p_ContactItemObj.Language;

                if (!string.IsNullOrEmpty(p_ContactItemObj.LastName))
                    rdoContObj.LastName = p_ContactItemObj.LastName;

                if (!string.IsNullOrEmpty(p_ContactItemObj.MailingAddressCity))
                    rdoContObj.MailingAddressCity = p_ContactItemObj.MailingAddressCity;

                if (!string.IsNullOrEmpty(p_ContactItemObj.MailingAddressCountry))
                    rdoContObj.MailingAddressCountry = p_ContactItemObj.MailingAddressCountry;

                if (!string.IsNullOrEmpty(p_ContactItemObj.MailingAddressPostalCode))
                    rdoContObj.MailingAddressPostalCode = p_ContactItemObj.MailingAddressPostalCode;

                if (!string.IsNullOrEmpty(p_ContactItemObj.MailingAddressPostOfficeBox))
                    rdoContObj.MailingAddressPostOfficeBox = p_ContactItemObj.MailingAddressPostOfficeBox;

                if (!string.IsNullOrEmpty(p_ContactItemObj.MailingAddressState))
                    rdoContObj.MailingAddressState = p_ContactItemObj.MailingAddressState;

                if (!string.IsNullOrEmpty(p_ContactItemObj.MailingAddressStreet))
                    rdoContObj.MailingAddressStreet = p_ContactItemObj.MailingAddressStreet;

                if (!string.IsNullOrEmpty(p_ContactItemObj.MailingAddress))
                    rdoContObj.MailingAddress = p_ContactItemObj.MailingAddress;

                if (!string.IsNullOrEmpty(p_ContactItemObj.ManagerName))
                    rdoContObj.ManagerName = p_ContactItemObj.ManagerName;

                if (!string.IsNullOrEmpty(p_ContactItemObj.MessageClass))
                    rdoContObj.MessageClass = p_ContactItemObj.MessageClass;

                if (!string.IsNullOrEmpty(p_ContactItemObj.MiddleName))
                    rdoContObj.MiddleName = p_ContactItemObj.MiddleName;

                if (!string.IsNullOrEmpty(p_ContactItemObj.Mileage))
                    rdoContObj.Mileage = p_ContactItemObj.Mileage;

                if (!string.IsNullOrEmpty(p_ContactItemObj.MobileTelephoneNumber))
                    rdoContObj.MobileTelephoneNumber = p_ContactItemObj.MobileTelephoneNumber;

                if (!string.IsNullOrEmpty(p_ContactItemObj.NetMeetingAlias))
                    rdoContObj.NetMeetingAlias = p_ContactItemObj.NetMeetingAlias;

                if (!string.IsNullOrEmpty(p_ContactItemObj.NetMeetingServer))
                    rdoContObj.NetMeetingServer = p_ContactItemObj.NetMeetingServer;

                if (!string.IsNullOrEmpty(p_ContactItemObj.NickName))
                    rdoContObj.NickName = p_ContactItemObj.NickName;

                if (p_ContactItemObj.NoAging)
                    rdoContObj.NoAging = p_ContactItemObj.NoAging;

                if (!string.IsNullOrEmpty(p_ContactItemObj.OfficeLocation))
                    rdoContObj.OfficeLocation = p_ContactItemObj.OfficeLocation;

                if (!string.IsNullOrEmpty(p_ContactItemObj.OrganizationalIDNumber))
                    rdoContObj.OrganizationalIDNumber = p_ContactItemObj.OrganizationalIDNumber;

                if (p_ContactItemObj.OriginatorDeliveryReportRequested)
                    rdoContObj.OriginatorDeliveryReportRequested = p_ContactItemObj.OriginatorDeliveryReportRequested;

                if (!string.IsNullOrEmpty(p_ContactItemObj.OtherAddressCity))
                    rdoContObj.OtherAddressCity = p_ContactItemObj.OtherAddressCity;

                if (!string.IsNullOrEmpty(p_ContactItemObj.OtherAddressCountry))
                    rdoContObj.OtherAddressCountry = p_ContactItemObj.OtherAddressCountry;

                if (!string.IsNullOrEmpty(p_ContactItemObj.OtherAddressPostalCode))
                    rdoContObj.OtherAddressPostalCode = p_ContactItemObj.OtherAddressPostalCode;

                if (!string.IsNullOrEmpty(p_ContactItemObj.OtherAddressPostOfficeBox))
                    rdoContObj.OtherAddressPostOfficeBox = p_ContactItemObj.OtherAddressPostOfficeBox;

                if (!string.IsNullOrEmpty(p_ContactItemObj.OtherAddressState))
                    rdoContObj.OtherAddressState = p_ContactItemObj.OtherAddressState;

                if (!string.IsNullOrEmpty(p_ContactItemObj.OtherAddressStreet))
                    rdoContObj.OtherAddressStreet = p_ContactItemObj.OtherAddressStreet;

                if (!string.IsNullOrEmpty(p_ContactItemObj.OtherAddress))
                    rdoContObj.OtherAddress = p_ContactItemObj.OtherAddress;

                if (!string.IsNullOrEmpty(p_ContactItemObj.OtherFaxNumber))
                    rdoContObj.OtherFaxNumber = p_ContactItemObj.OtherFaxNumber;

                if (!string.IsNullOrEmpty(p_ContactItemObj.OtherTelephoneNumber))
                    rdoContObj.OtherTelephoneNumber = p_ContactItemObj.OtherTelephoneNumber;

                if (!string.IsNullOrEmpty(p_ContactItemObj.PagerNumber))
                    rdoContObj.PagerNumber = p_ContactItemObj.PagerNumber;

                if (!string.IsNullOrEmpty(p_ContactItemObj.PersonalHomePage))
                    rdoContObj.PersonalHomePage = p_ContactItemObj.PersonalHomePage;

                if (!string.IsNullOrEmpty(p_ContactItemObj.PrimaryTelephoneNumber))
                    rdoContObj.PrimaryTelephoneNumber = p_ContactItemObj.PrimaryTelephoneNumber;

                if (!string.IsNullOrEmpty(p_ContactItemObj.Profession))
                    rdoContObj.Profession = p_ContactItemObj.Profession;

                if (!string.IsNullOrEmpty(p_ContactItemObj.RadioTelephoneNumber))
                    rdoContObj.RadioTelephoneNumber = p_ContactItemObj.RadioTelephoneNumber;

                if (p_ContactItemObj.ReadReceiptRequested)
                    rdoContObj.ReadReceiptRequested = p_ContactItemObj.ReadReceiptRequested;

                if (!string.IsNullOrEmpty(p_ContactItemObj.ReceivedByName))
                    rdoContObj.ReceivedByName = p_ContactItemObj.ReceivedByName;

                if (!string.IsNullOrEmpty(p_ContactItemObj.ReceivedOnBehalfOfName))
                    rdoContObj.ReceivedOnBehalfOfName = p_ContactItemObj.ReceivedOnBehalfOfName;

                if (p_ContactItemObj.ReceivedTime != OutlookItem.NoDate)
                    rdoContObj.ReceivedTime = p_ContactItemObj.ReceivedTime;

                if (p_ContactItemObj.RecipientReassignmentProhibited)
                    rdoContObj.RecipientReassignmentProhibited = p_ContactItemObj.RecipientReassignmentProhibited;

                if (!string.IsNullOrEmpty(p_ContactItemObj.ReferredBy))
                    rdoContObj.ReferredBy = p_ContactItemObj.ReferredBy;

                if (p_ContactItemObj.ReminderOverrideDefault)
                    rdoContObj.ReminderOverrideDefault = p_ContactItemObj.ReminderOverrideDefault;

                if (p_ContactItemObj.ReminderPlaySound)
                    rdoContObj.ReminderPlaySound = p_ContactItemObj.ReminderPlaySound;

                // ReminderSet is the only boolean written in both cases. A false source value
                // clears a reminder flag the target may already hold.
                if (p_ContactItemObj.ReminderSet)
                    rdoContObj.ReminderSet = true;
                else
                    rdoContObj.ReminderSet = false;

                if (!string.IsNullOrEmpty(p_ContactItemObj.ReminderSoundFile))
                    rdoContObj.ReminderSoundFile = p_ContactItemObj.ReminderSoundFile;

                if (p_ContactItemObj.ReminderTime != OutlookItem.NoDate)
                    rdoContObj.ReminderTime = p_ContactItemObj.ReminderTime;

                if (!string.IsNullOrEmpty(p_ContactItemObj.RTFBody))
                    rdoContObj.RTFBody = p_ContactItemObj.RTFBody;

                // Only SelectedMailingAddress values 1 to 3 are cast to rdoMailingAddress. Zero
                // and values of 4 or more are skipped.
                if (p_ContactItemObj.SelectedMailingAddress > 0 &&
                    p_ContactItemObj.SelectedMailingAddress < 4)
                    rdoContObj.SelectedMailingAddress = (rdoMailingAddress)p_ContactItemObj.SelectedMailingAddress;

                if (!string.IsNullOrEmpty(p_ContactItemObj.SenderEmailAddress))
                    rdoContObj.SenderEmailAddress = p_ContactItemObj.SenderEmailAddress;

                if (!string.IsNullOrEmpty(p_ContactItemObj.SenderEmailType))
                    rdoContObj.SenderEmailType = p_ContactItemObj.SenderEmailType;

                if (!string.IsNullOrEmpty(p_ContactItemObj.SenderEntryID))
                    rdoContObj.SenderEntryID = p_ContactItemObj.SenderEntryID;

                if (!string.IsNullOrEmpty(p_ContactItemObj.SenderName))
                    rdoContObj.SenderName = p_ContactItemObj.SenderName;

                // Sensitivity accepts 0 as a real value, unlike the other enum fields, so the
                // range copied is 0 to 3.
                if (p_ContactItemObj.Sensitivity >= 0 && p_ContactItemObj.Sensitivity < 4)
                    rdoContObj.Sensitivity = p_ContactItemObj.Sensitivity;

                if (p_ContactItemObj.SentOn != OutlookItem.NoDate)
                    rdoContObj.SentOn = p_ContactItemObj.SentOn;

                if (!string.IsNullOrEmpty(p_ContactItemObj.SentOnBehalfOfEmailAddress))
                    rdoContObj.SentOnBehalfOfEmailAddress = p_ContactItemObj.SentOnBehalfOfEmailAddress;

                if (!string.IsNullOrEmpty(p_ContactItemObj.SentOnBehalfOfEmailType))
                    rdoContObj.SentOnBehalfOfEmailType = p_ContactItemObj.SentOnBehalfOfEmailType;

                if (!string.IsNullOrEmpty(p_ContactItemObj.SentOnBehalfOfEntryID))
                    rdoContObj.SentOnBehalfOfEntryID = p_ContactItemObj.SentOnBehalfOfEntryID;

                if (!string.IsNullOrEmpty(p_ContactItemObj.SentOnBehalfOfName))
                    rdoContObj.SentOnBehalfOfName = p_ContactItemObj.SentOnBehalfOfName;

                if (!string.IsNullOrEmpty(p_ContactItemObj.Spouse))
                    rdoContObj.Spouse = p_ContactItemObj.Spouse;

                if (!string.IsNullOrEmpty(p_ContactItemObj.Subject))
                    rdoContObj.Subject = p_ContactItemObj.Subject;

                if (!string.IsNullOrEmpty(p_ContactItemObj.Suffix))
                    rdoContObj.Suffix = p_ContactItemObj.Suffix;

                if (!string.IsNullOrEmpty(p_ContactItemObj.TelexNumber))
                    rdoContObj.TelexNumber = p_ContactItemObj.TelexNumber;

                if (!string.IsNullOrEmpty(p_ContactItemObj.Title))
                    rdoContObj.Title = p_ContactItemObj.Title;

                if (!string.IsNullOrEmpty(p_ContactItemObj.To))
                    rdoContObj.To = p_ContactItemObj.To;

                if (!string.IsNullOrEmpty(p_ContactItemObj.TTYTDDTelephoneNumber))
                    rdoContObj.TTYTDDTelephoneNumber = p_ContactItemObj.TTYTDDTelephoneNumber;

                if (p_ContactItemObj.UnRead)
                    rdoContObj.UnRead = p_ContactItemObj.UnRead;

                if (!string.IsNullOrEmpty(p_ContactItemObj.User1))
                    rdoContObj.User1 = p_ContactItemObj.User1;

                if (!string.IsNullOrEmpty(p_ContactItemObj.User2))
                    rdoContObj.User2 = p_ContactItemObj.User2;

                if (!string.IsNullOrEmpty(p_ContactItemObj.User3))
                    rdoContObj.User3 = p_ContactItemObj.User3;

                if (!string.IsNullOrEmpty(p_ContactItemObj.User4))
                    rdoContObj.User4 = p_ContactItemObj.User4;

                if (!string.IsNullOrEmpty(p_ContactItemObj.UserCertificate))
                    rdoContObj.UserCertificate = p_ContactItemObj.UserCertificate;

                // Each user-defined property is added as text, whatever its source type, and then
                // given its value. The adds are not guarded individually, so one failure sends the
                // method to the outer catch and leaves VotingOptions and the custom block
                // unwritten.
                if (p_ContactItemObj.UserProperties != null)
                {
                    RDOUserProperty rdoUser;
                    foreach (UDefProp UserDefinedProp in p_ContactItemObj.UserProperties)
                    {
                        rdoUser = rdoContObj.UserProperties.Add(UserDefinedProp.name, rdoUserPropertyType.olText, null, rdoUserPropertyType.olText);
                        rdoUser.Value = UserDefinedProp.value;
                    }
                }

                if (!string.IsNullOrEmpty(p_ContactItemObj.VotingOptions))
                    rdoContObj.VotingOptions = p_ContactItemObj.VotingOptions;

                if (!string.IsNullOrEmpty(p_ContactItemObj.VotingResponse))
                    rdoContObj.VotingResponse = p_ContactItemObj.VotingResponse;

                if (!string.IsNullOrEmpty(p_ContactItemObj.WebPage))
                    rdoContObj.WebPage = p_ContactItemObj.WebPage;

                if (!string.IsNullOrEmpty(p_ContactItemObj.YomiCompanyName))
                    rdoContObj.YomiCompanyName = p_ContactItemObj.YomiCompanyName;

                if (!string.IsNullOrEmpty(p_ContactItemObj.YomiFirstName))
                    rdoContObj.YomiFirstName = p_ContactItemObj.YomiFirstName;

                if (!string.IsNullOrEmpty(p_ContactItemObj.YomiLastName))
                    rdoContObj.YomiLastName = p_ContactItemObj.YomiLastName;

                // Message flags are always written, even when zero, and are cast to long for the
                // property setter.
                rdoContObj[PropertyTagCollection.PR_MESSAGE_FLAGS] = (long)p_ContactItemObj.Flags;
                #endregion

                #region Actual Custom Mapping

                // From here on, every property write has its own try. A rejected tag or value is
                // logged and the next property is still attempted, so none of these can make the
                // method return false.
                try
                {
                    // Only a true ReplyRequested is written, under the string property tag shown.
                    if (p_ContactItemObj.ReplyRequested)
                        rdoContObj["0x0C17000B"] = p_ContactItemObj.ReplyRequested;
                }
                catch (Exception ex)
                {
                    m_objLogFile.Fatal(ex.Message);
                    m_objLogFile.Fatal(ex.StackTrace);
                }

                try
                {
                    // ResponseRequested follows the same rule: only true is written.
                    if (p_ContactItemObj.ResponseRequested)
                        rdoContObj["0x0063000B"] = p_ContactItemObj.ResponseRequested;
                }
                catch (Exception ex)
                {
                    m_objLogFile.Fatal(ex.Message);
                    m_objLogFile.Fatal(ex.StackTrace);
                }

                try
                {
                    // A reminder lead time of zero or less is skipped.
                    if (p_ContactItemObj.ReminderMinutesBeforeStart > 0)
                        rdoContObj["http://schemas.microsoft.com/mapi/id/{00062008-0000-0000-C000-000000000046}/85010003"] = p_ContactItemObj.ReminderMinutesBeforeStart;
                }
                catch (Exception ex)
                {
                    m_objLogFile.Fatal(ex.Message);
                    m_objLogFile.Fatal(ex.StackTrace);
                }

                try
                {
                    // TaskMode is written only when positive.
                    if (p_ContactItemObj.TaskMode > 0)
                        rdoContObj["http://schemas.microsoft.com/mapi/id/{00062008-0000-0000-C000-000000000046}/85180003"] = p_ContactItemObj.TaskMode;
                }
                catch (Exception ex)
                {
                    m_objLogFile.Fatal(ex.Message);
                    m_objLogFile.Fatal(ex.StackTrace);
                }

                try
                {
                    // The three fax entries are written in the order 2, 3, 1 for each field. Every
                    // write is independent, so a missing one does not affect the others.
                    if (!string.IsNullOrEmpty(p_ContactItemObj.Fax2EmailAddress))
                        rdoContObj["http://schemas.microsoft.com/mapi/id/{00062004-0000-0000-C000-000000000046}/80C3001F"] = p_ContactItemObj.Fax2EmailAddress;
                }
                catch (Exception ex)
                {
                    m_objLogFile.Fatal(ex.Message);
                    m_objLogFile.Fatal(ex.StackTrace);
                }

                try
                {
                    if (!string.IsNullOrEmpty(p_ContactItemObj.Fax3EmailAddress))
                        rdoContObj["http://schemas.microsoft.com/mapi/id/{00062004-0000-0000-C000-000000000046}/80D3001F"] = p_ContactItemObj.Fax3EmailAddress;
                }
                catch (Exception ex)
                {
                    m_objLogFile.Fatal(ex.Message);
                    m_objLogFile.Fatal(ex.StackTrace);
                }

                try
                {
                    if (!string.IsNullOrEmpty(p_ContactItemObj.Fax1EmailAddress))
                        rdoContObj["http://schemas.microsoft.com/mapi/id/{00062004-0000-0000-C000-000000000046}/80B3001F"] = p_ContactItemObj.Fax1EmailAddress;
                }
                catch (Exception ex)
                {
                    m_objLogFile.Fatal(ex.Message);
                    m_objLogFile.Fatal(ex.StackTrace);
                }

                try
                {
                    // The fax address types follow the same pattern, one guarded write per fax
                    // slot.
                    if (!string.IsNullOrEmpty(p_ContactItemObj.Fax2AddrType))
                        rdoContObj["http://schemas.microsoft.com/mapi/id/{00062004-0000-0000-C000-000000000046}/80C2001F"] = p_ContactItemObj.Fax2AddrType;
                }
                catch (Exception ex)
                {
                    m_objLogFile.Fatal(ex.Message);
                    m_objLogFile.Fatal(ex.StackTrace);
                }

                try
                {
                    if (!string.IsNullOrEmpty(p_ContactItemObj.Fax3AddrType))
                        rdoContObj["http://schemas.microsoft.com/mapi/id/{00062004-0000-0000-C000-000000000046}/80D2001F"] = p_ContactItemObj.Fax3AddrType;
                }
                catch (Exception ex)
                {
                    m_objLogFile.Fatal(ex.Message);
                    m_objLogFile.Fatal(ex.StackTrace);
                }

                try
                {
                    if (!string.IsNullOrEmpty(p_ContactItemObj.Fax1AddrType))
                        rdoContObj["http://schemas.microsoft.com/mapi/id/{00062004-0000-0000-C000-000000000046}/80B2001F"] = p_ContactItemObj.Fax1AddrType;
                }
                catch (Exception ex)
                {
                    m_objLogFile.Fatal(ex.Message);
                    m_objLogFile.Fatal(ex.StackTrace);
                }

                try
                {
                    // The fax display names follow the same pattern.
                    if (!string.IsNullOrEmpty(p_ContactItemObj.Fax2OriginalDisplayName))
                        rdoContObj["http://schemas.microsoft.com/mapi/id/{00062004-0000-0000-C000-000000000046}/80C4001F"] = p_ContactItemObj.Fax2OriginalDisplayName;
                }
                catch (Exception ex)
                {
                    m_objLogFile.Fatal(ex.Message);
                    m_objLogFile.Fatal(ex.StackTrace);
                }

                try
                {
                    if (!string.IsNullOrEmpty(p_ContactItemObj.Fax3OriginalDisplayName))
                        rdoContObj["http://schemas.microsoft.com/mapi/id/{00062004-0000-0000-C000-000000000046}/80D4001F"] = p_ContactItemObj.Fax3OriginalDisplayName;
                }
                catch (Exception ex)
                {
                    m_objLogFile.Fatal(ex.Message);
                    m_objLogFile.Fatal(ex.StackTrace);
                }

                try
                {
                    if (!string.IsNullOrEmpty(p_ContactItemObj.Fax1OriginalDisplayName))
                        rdoContObj["http://schemas.microsoft.com/mapi/id/{00062004-0000-0000-C000-000000000046}/80B4001F"] = p_ContactItemObj.Fax1OriginalDisplayName;
                }
                catch (Exception ex)
                {
                    m_objLogFile.Fatal(ex.Message);
                    m_objLogFile.Fatal(ex.StackTrace);
                }

                try
                {
                    // ReferredBy2 goes to a named property, separate from the ReferredBy setter
                    // used earlier.
                    if (!string.IsNullOrEmpty(p_ContactItemObj.ReferredBy2))
                        rdoContObj["http://schemas.microsoft.com/mapi/id/{00062004-0000-0000-C000-000000000046}/800E001F"] = p_ContactItemObj.ReferredBy2;
                }
                catch (Exception ex)
                {
                    m_objLogFile.Fatal(ex.Message);
                    m_objLogFile.Fatal(ex.StackTrace);
                }

                try
                {
                    // Each address country code is written to its own named property, and only
                    // when non-empty.
                    if (!string.IsNullOrEmpty(p_ContactItemObj.WorkAddressCountryCode))
                        rdoContObj["http://schemas.microsoft.com/mapi/id/{00062004-0000-0000-C000-000000000046}/80DB001F"] = p_ContactItemObj.WorkAddressCountryCode;
                }
                catch (Exception ex)
                {
                    m_objLogFile.Fatal(ex.Message);
                    m_objLogFile.Fatal(ex.StackTrace);
                }

                try
                {
                    if (!string.IsNullOrEmpty(p_ContactItemObj.HomeAddressCountryCode))
                        rdoContObj["http://schemas.microsoft.com/mapi/id/{00062004-0000-0000-C000-000000000046}/80DA001F"] = p_ContactItemObj.HomeAddressCountryCode;
                }
                catch (Exception ex)
                {
                    m_objLogFile.Fatal(ex.Message);
                    m_objLogFile.Fatal(ex.StackTrace);
                }

                try
                {
                    if (!string.IsNullOrEmpty(p_ContactItemObj.OtherAddressCountryCode))
                        rdoContObj["http://schemas.microsoft.com/mapi/id/{00062004-0000-0000-C000-000000000046}/80DC001F"] = p_ContactItemObj.OtherAddressCountryCode;
                }
                catch (Exception ex)
                {
                    m_objLogFile.Fatal(ex.Message);
                    m_objLogFile.Fatal(ex.StackTrace);
                }

                try
                {
                    if (!string.IsNullOrEmpty(p_ContactItemObj.AddressCountryCode))
                        rdoContObj["http://schemas.microsoft.com/mapi/id/{00062004-0000-0000-C000-000000000046}/80DD001F"] = p_ContactItemObj.AddressCountryCode;
                }
                catch (Exception ex)
                {
                    m_objLogFile.Fatal(ex.Message);
                    m_objLogFile.Fatal(ex.StackTrace);
                }

                try
                {
                    // Location is written under the string property tag shown.
                    if (!string.IsNullOrEmpty(p_ContactItemObj.Location))
                        rdoContObj["0x3A0D001F"] = p_ContactItemObj.Location;
                }
                catch (Exception ex)
                {
                    m_objLogFile.Fatal(ex.Message);
                    m_objLogFile.Fatal(ex.StackTrace);
                }

                try
                {
                    // The character set is written only when positive.
                    if (p_ContactItemObj.ContactCharSet > 0)
                        rdoContObj["http://schemas.microsoft.com/mapi/id/{00062004-0000-0000-C000-000000000046}/80230003"] = p_ContactItemObj.ContactCharSet;
                }
                catch (Exception ex)
                {
                    m_objLogFile.Fatal(ex.Message);
                    m_objLogFile.Fatal(ex.StackTrace);
                }

                try
                {
                    // The default server index uses >= 0, so index 0 is written and only negative
                    // values are skipped.
                    if (p_ContactItemObj.ConfDefServerIndex >= 0)
                        rdoContObj["http://schemas.microsoft.com/mapi/id/{00062004-0000-0000-C000-000000000046}/80570003"] = p_ContactItemObj.ConfDefServerIndex;
                }
                catch (Exception ex)
                {
                    m_objLogFile.Fatal(ex.Message);
                    m_objLogFile.Fatal(ex.StackTrace);
                }

                try
                {
                    // ConfServerNames is passed as a single string to a multi-valued string
                    // property.
                    if (!string.IsNullOrEmpty(p_ContactItemObj.ConfServerNames))
                        rdoContObj["http://schemas.microsoft.com/mapi/id/{00062004-0000-0000-C000-000000000046}/8056101F"] = p_ContactItemObj.ConfServerNames;
                }
                catch (Exception ex)
                {
                    m_objLogFile.Fatal(ex.Message);
                    m_objLogFile.Fatal(ex.StackTrace);
                }

                try
                {
                    // This writes the same named property and value as the earlier Contacts copy,
                    // but a failure here is only logged.
                    if (!string.IsNullOrEmpty(p_ContactItemObj.Contacts))
                        rdoContObj["http://schemas.microsoft.com/mapi/id/{00062008-0000-0000-C000-000000000046}/853A101F"] = p_ContactItemObj.Contacts;
                }
                catch (Exception ex)
                {
                    m_objLogFile.Fatal(ex.Message);
                    m_objLogFile.Fatal(ex.StackTrace);
                }

                #endregion

                // Reaching this line means every unguarded step succeeded. Attachment and
                // custom-property failures may still appear in the log.
                return true;
            }
            catch (Exception ex)
            {
                // Message and stack trace are logged separately, matching the other catch blocks,
                // and false tells the caller that rdoContObj may be only partly filled.
                m_objLogFile.Fatal(ex.Message);
                m_objLogFile.Fatal(ex.StackTrace);
                return false;
            }
        }
        #endregion    

        /// <summary>
        /// Builds the temp path used to stage a contact photo. Any directory part of p_FileName is
        /// dropped, and the leaf name is placed in the temp directory. A null, empty or unusable
        /// name gets a new temp file from GetTempFileName instead. That file already exists, so the
        /// caller's CreateNew attempt fails and its delete-and-retry path is taken.
        /// </summary>
        private static string GetTempPhotoFilePath(string p_FileName)
        {
            string strName = null;
            try
            {
                // GetFileName keeps only the text after the last directory separator. A trailing
                // separator gives an empty string, and a null input gives null; both lead to the
                // GetTempFileName fallback.
                strName = System.IO.Path.GetFileName(p_FileName);
            }
            catch (ArgumentException)
            {
            }

            // "." and ".." are rejected because combining them with the temp path would name the
            // temp directory itself or its parent, not a file.
            if (string.IsNullOrEmpty(strName) || strName == "." || strName == "..")
                return System.IO.Path.GetTempFileName();

            // Path.Combine joins the temp directory and the leaf name. For example, "photo.jpg"
            // becomes "<temp>\photo.jpg", and the same name from two contacts gives the same path.
            return System.IO.Path.Combine(System.IO.Path.GetTempPath(), strName);
        }
    }
}
